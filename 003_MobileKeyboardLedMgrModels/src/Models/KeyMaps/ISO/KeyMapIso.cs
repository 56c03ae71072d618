using MobileKeyboardLedMgr.Constants;
using System.Collections.Generic;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.KeyMaps.ISO
{
    /// <summary>
    /// The ISO layout with a number pad: a two-row Enter with the # key before it, and the \ key
    /// beside the left Shift; its rows are read as KeyboardCapabilities describes.
    /// </summary>
    public static class KeyMapIso
    {
        internal static readonly string[] ROWS =
        {
            "Esc F1 F2 F3 F4 F5 F6 F7 F8 F9 F10 F11 F12 PrtSc Ins Del Home End PgUp PgDn",
            "` 1 2 3 4 5 6 7 8 9 0 - = Back:2 Num / * -",
            "Tab:1.5 Q W E R T Y U I O P [ ] Enter:1.5 7 8 9 +",
            "Caps:1.75 A S D F G H J K L ; ' # ^13 4 5 6 ^17",
            @"Shift:1.25 \ Z X C V B N M , . / Shift:1.75 ↑ 1 2 3 Enter",
            "Ctrl Fn Win Alt Space:5 AltGr Ctrl ← ↓ → 0:2 . ^17"
        };

        public static List<int> GetIndicesForKey(int keyIndex)
        {
            return KeyboardCapabilities.GetBufferIndices(RGBKeyboardCapabilities.KEYBOARD_COLOR_ISO, keyIndex);
        }
    }
}
