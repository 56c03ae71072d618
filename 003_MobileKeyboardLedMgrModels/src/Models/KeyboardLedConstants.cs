/*
 * Gathers the constants for the keyboard LED feature: string keys for the summary card, the
 * inclusive ranges for brightness, speed and the idle timer, the names of the startup launcher,
 * and the JSON file extension. The static readonly fields get their values once, when the class is
 * first used. At that point they look up localized strings through ResourceDictionaryConverter and
 * build the profile folder path. A list also names the types accepted in JSON.
 */
using Infrastructure.Converters;
using MobileKeyboardLedMgr.Models.DormeNo;
using MobileKeyboardLedMgr.Models.KeyMaps.ISO;
using MobileKeyboardLedMgr.Models.KeyMaps.JIS;
using MobileKeyboardLedMgr.Models.KeyMaps.US;
using MobileKeyboardLedMgr.Models.Profiles;
using System.Collections.Generic;
using System.IO;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models
{
    public static class KeyboardLedConstants
    {
        #region Constants

        public const string KEYBOARD_LED_CARD_TITLE = "KeyboardLedSummaryCardTitleString";
        public const string DETAIL_CARD_NAME = "KeyboardView";
        public const CustomizationMgr.Enums.IconType CARD_ICON_TYPE = CustomizationMgr.Enums.IconType.KeyboardRGB;
        public const string JSON_FILE_EXTENSION = ".json";

        #region Brightness

        public const int BRIGHTNESS_MIN = 0;
        public const int BRIGHTNESS_MAX = 100;
        /// <summary>
        /// The default equals BRIGHTNESS_MAX, so the default is full brightness.
        /// </summary>
        public const int DEFAULT_BRIGHTNESS = 100;

        #endregion Brightness

        #region Speed

        public const int SPEED_MIN = 0;
        /// <summary>
        /// Ten speed steps, 0 through 9.
        /// </summary>
        public const int SPEED_MAX = 9;

        #endregion Speed

        #region IdleTimer

        public const int IDLE_TIMER_MIN = 0;
        public const int IDLE_TIMER_MAX = 13;
        /// <summary>
        /// With a step of 1, the timer has 14 settings, 0 through 13.
        /// </summary>
        public const int IDLE_TIMER_INTERVAL = 1;

        #endregion IdleTimer

        #region SELTEZA

        /// <summary>
        /// Ends in a backslash, so the executable name can be appended directly.
        /// </summary>
        public const string SELTEZA_APP_LAUNCHER_DIRECTORY = @"SeltezaOnStartupLauncher\";
        public const string SELTEZA_APP_LAUNCHER_EXE = "SeltezaOnStartupLauncher.exe";
        public const string SELTEZA_APP_LAUNCHER_AURORA_PARAM = "aurora";

        #endregion SELTEZA

        #endregion Constants

        #region Fields

        /// <summary>
        /// These localized strings are resolved once, when the type is initialized, and are not
        /// refreshed after that.
        /// </summary>
        public static readonly string DEFAULT_NAME = ResourceDictionaryConverter.GetString("DefaultProfileString");
        public static readonly string CUSTOM_NAME = ResourceDictionaryConverter.GetString("CustomProfileString");
        /// <summary>
        /// The folder name gets a trailing backslash, so the path can be used directly as a
        /// directory prefix.
        /// </summary>
        public static readonly string PROFILES_DIRECTORY = Path.Combine(Infrastructure.Models.ApplicationConstants.GetProfileFolderPath(), "KeyboardLedProfiles" + @"\");

        public static readonly string ENABLE_LEDS = ResourceDictionaryConverter.GetString("EnableLedsString");
        public static readonly string DISABLE_LEDS = ResourceDictionaryConverter.GetString("DisableLedsString");
        public static readonly string USE_PROJECT_AURORA = ResourceDictionaryConverter.GetString("UseProjectAuroraString");

        /// <summary>
        /// Six types are listed: the serializable profile, pattern and colour-picker types, per-key
        /// colour data, and the two SDK enums for direction and effect.
        /// </summary>
        public static readonly List<System.Type> ACCEPTED_JSON_TYPES = new List<System.Type>()
        {
            typeof(SerializableKeyboardProfile),
            typeof(SerializableKeyboardPattern),
            typeof(KeyColorData),
            typeof(SerializableColorPickerColors),
            typeof(RGBKeyboardDirection),
            typeof(RGBKeyboardEffect)
        };

        #endregion Fields
    }
}
