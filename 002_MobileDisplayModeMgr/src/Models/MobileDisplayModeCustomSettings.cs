using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UniwillSdkClient.UniwillService;

namespace MobileDisplayModeMgr.Models
{
    /// <summary>
    /// Serialized under the title "MobileDisplayModeSettings" in the custom settings: the display
    /// modes pushed to the device on first launch, the one selected then, and the defaults a mode
    /// is reset to.
    /// </summary>
    [JsonObject(Title = "MobileDisplayModeSettings")]
    public class MobileDisplayModeCustomSettings
    {
        #region constants
        /// <summary>
        /// The panel's neutral settings, the same for every mode by default.
        /// </summary>
        private const int DORMENO_DEFAULT_BRIGHTNESS = 100;
        private const float DORMENO_DEFAULT_CONTRAST = 50;
        private const int DORMENO_DEFAULT_COLOR_TEMP = 6500;
        private const int DORMENO_DEFAULT_COLOR = 255;
        private const int DORMENO_DEFAULT_CURRENT_INDEX = 0;
        #endregion

        [JsonProperty]
        public List<DisplayMode> DisplayModes { get; set; }

        [JsonProperty]
        public int CurrentDisplayModeIndex { get; set; }

        /// <summary>
        /// Newtonsoft uses this constructor; a file without modes gives an empty list.
        /// </summary>
        [JsonConstructor]
        public MobileDisplayModeCustomSettings(List<DisplayMode> displayModes, int currentDisplayModeIndex)
        {
            DisplayModes = displayModes ?? new List<DisplayMode>();
            CurrentDisplayModeIndex = currentDisplayModeIndex;
        }

        public IEnumerable<DisplayMode> GetCustomDisplayModes()
        {
            return DisplayModes;
        }

        /// <summary>
        /// One mode of each type at the neutral settings, indexed in the order of the type's values,
        /// with the first selected.
        /// </summary>
        public static MobileDisplayModeCustomSettings GetDefaultSettingsDormeNo()
        {
            var modes = Enum.GetValues(typeof(DisplayModeType)).Cast<DisplayModeType>().Select((type, index) => new DisplayMode
            {
                Type = type,
                Index = index,
                Red = DORMENO_DEFAULT_COLOR,
                Green = DORMENO_DEFAULT_COLOR,
                Blue = DORMENO_DEFAULT_COLOR,
                BrightnessAC = DORMENO_DEFAULT_BRIGHTNESS,
                BrightnessDC = DORMENO_DEFAULT_BRIGHTNESS,
                ColorTemp = DORMENO_DEFAULT_COLOR_TEMP,
                Contrast = DORMENO_DEFAULT_CONTRAST
            });
            return new MobileDisplayModeCustomSettings(modes.ToList(), DORMENO_DEFAULT_CURRENT_INDEX);
        }
    }
}
