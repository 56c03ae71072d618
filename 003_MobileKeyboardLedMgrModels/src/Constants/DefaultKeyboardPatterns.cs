/*
 * Holds the preset patterns' display names, each looked up by its resource key through
 * ResourceDictionaryConverter.GetString. As static readonly fields they take the strings loaded at
 * that moment and keep them for the life of the process, so a later change of the resource
 * dictionary does not reach them.
 */
using Infrastructure.Converters;

namespace MobileKeyboardLedMgr.Constants
{
    /// <summary>
    /// The presets' names, which are their localised strings, read when the class is first used.
    /// </summary>
    public static class DefaultKeyboardPatterns
    {
        public static readonly string PATTERN_AURORA = ResourceDictionaryConverter.GetString("AuroraString");
        public static readonly string PATTERN_BREATHING = ResourceDictionaryConverter.GetString("BreathingString");
        /// <summary>
        /// The gaming preset's key is "GamingModeString", with "Mode" in it, unlike the other keys.
        /// </summary>
        public static readonly string PATTERN_GAMING = ResourceDictionaryConverter.GetString("GamingModeString");
        public static readonly string PATTERN_MARQUEE = ResourceDictionaryConverter.GetString("MarqueeString");
        public static readonly string PATTERN_MONOCOLOR = ResourceDictionaryConverter.GetString("MonocolorString");
        public static readonly string PATTERN_MUSIC = ResourceDictionaryConverter.GetString("MusicString");
        public static readonly string PATTERN_RAINDROP = ResourceDictionaryConverter.GetString("RaindropString");
        public static readonly string PATTERN_REACTIVE = ResourceDictionaryConverter.GetString("ReactiveString");
        public static readonly string PATTERN_RIPPLE = ResourceDictionaryConverter.GetString("RippleString");
        public static readonly string PATTERN_SPARK = ResourceDictionaryConverter.GetString("SparkString");
        public static readonly string PATTERN_WAVE = ResourceDictionaryConverter.GetString("WaveString");
        /// <summary>
        /// The custom pattern's name comes from the "UserModeString" key.
        /// </summary>
        public static readonly string PATTERN_CUSTOM = ResourceDictionaryConverter.GetString("UserModeString");
    }
}
