/*
 * Compile-time constants for whisper mode: a key for each of its three level names, the default
 * off state and enabled mode, and bounds for the setting and for the minimum frame rate.
 */
namespace MobilePerformanceMgr.Consts
{
    using UniwillSdk = UniwillSdkClient.UniwillService;

    public static class WhisperModeConsts
    {
        public const string BALANCED_STRING_KEY = "WhisperModeBalancedString";
        public const string QUIET_STRING_KEY = "WhisperModeQuietString";
        public const string QUIETER_STRING_KEY = "WhisperModeQuieterString";
        public const bool DEFAULT_DISABLED_BOOL = false;
        public const UniwillSdk.WhisperModeType DEFAULT_ENABLED_TYPE = UniwillSdk.WhisperModeType.Quieter;
        /// <summary>
        /// The default minimum frame rate equals MIN_FPS_MAX.
        /// </summary>
        public const int DEFAULT_MIN_FPS = 60;
        public const int SETTING_MIN = 1;
        public const int SETTING_MAX = 3;
        public const int MIN_FPS_MIN = 30;
        public const int MIN_FPS_MAX = 60;
    }
}
