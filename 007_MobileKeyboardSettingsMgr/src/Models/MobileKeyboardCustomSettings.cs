/*
 * JSON-serialized record of five keyboard and display toggles, with a factory for the defaults
 * handed to the resource manager as a known setting type.
 */
using Newtonsoft.Json;

namespace MobileKeyboardSettingsMgr.Models
{
    [JsonObject(Title = "MobileKeyboardSettings")]
    public class MobileKeyboardCustomSettings
    {
        private const bool DORMENO_DEFAULT_FNKEY = false;
        private const bool DORMENO_DEFAULT_NUMPAD = false;
        private const bool DORMENO_DEFAULT_WINKEY = false;
        private const bool DORMENO_DEFAULT_TOUCHPAD_KEY_DISABLED = false;
        private const bool DORMENO_DEFAULT_ONSCREEN_DISPLAY = false;

        [JsonProperty] public bool FnKey { get; set; }
        [JsonProperty] public bool NumPad { get; set; }
        [JsonProperty] public bool WinKey { get; set; }
        [JsonProperty] public bool TouchPadKeyDisabled { get; set; }
        [JsonProperty] public bool OnScreenDisplay { get; set; }

        /// <summary>
        /// Newtonsoft matches these parameter names to the JSON property names when reading, so
        /// renaming a parameter without its property breaks loading.
        /// </summary>
        [JsonConstructor]
        public MobileKeyboardCustomSettings(bool fnKey, bool numPad, bool winKey, bool touchPadKeyDisabled, bool onScreenDisplay)
        {
            FnKey = fnKey;
            NumPad = numPad;
            WinKey = winKey;
            TouchPadKeyDisabled = touchPadKeyDisabled;
            OnScreenDisplay = onScreenDisplay;
        }

        /// <summary>
        /// Every value here is false, including OnScreenDisplay.
        /// </summary>
        public static MobileKeyboardCustomSettings GetDefaultSettingDormeNo()
        {
            return new MobileKeyboardCustomSettings(DORMENO_DEFAULT_FNKEY, DORMENO_DEFAULT_NUMPAD, DORMENO_DEFAULT_WINKEY, DORMENO_DEFAULT_TOUCHPAD_KEY_DISABLED, DORMENO_DEFAULT_ONSCREEN_DISPLAY);
        }
    }
}
