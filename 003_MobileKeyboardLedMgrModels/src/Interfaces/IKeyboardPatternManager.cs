using MobileKeyboardLedMgr.Models;
using MobileKeyboardLedMgr.Models.DormeNo;
using MobileKeyboardLedMgr.Models.Profiles;
using System.Collections.Generic;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Interfaces
{
    /// <summary>
    /// Sends the selected pattern and the backlight settings to the keyboard and keeps its preview.
    /// </summary>
    public interface IKeyboardPatternManager
    {
        /// <summary>
        /// True when the keyboard could not be reached; nothing else is set up then.
        /// </summary>
        bool ErrorMessage { get; }

        bool On { get; set; }

        bool ProjectAuroraEnabled { get; set; }

        bool ProjectAuroraInstalled { get; }

        RGBKeyboardCapabilities KeyboardType { get; }

        List<KeyboardPattern> DefaultPatterns { get; }

        PresetPatternsKC PresetPatterns { get; }

        KeyboardPattern SelectedPattern { get; set; }

        int AcBrightness { set; }

        int DcBrightness { set; }

        KeyboardUiData KeyboardUiData { get; }

        void ApplySelectedPattern();

        void UpdateIdleTimer(int index, bool ac);

        void ApplyBrightness(bool ac);
    }
}
