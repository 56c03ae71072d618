using MobileKeyboardLedMgr.Constants;
using System.Collections.Generic;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.KeyMaps.JIS
{
    /// <summary>
    /// The JIS layout with a number pad: a two-row Enter, the yen and ro keys and the conversion
    /// keys beside a short space bar; its rows are read as KeyboardCapabilities describes.
    /// </summary>
    public static class KeyMapJis
    {
        internal static readonly string[] ROWS =
        {
            "Esc F1 F2 F3 F4 F5 F6 F7 F8 F9 F10 F11 F12 PrtSc Ins Del Home End PgUp PgDn",
            "半/全 1 2 3 4 5 6 7 8 9 0 - ^ ¥ Back Num / * -",
            "Tab:1.5 Q W E R T Y U I O P @ [ Enter:1.5 7 8 9 +",
            "Caps:1.75 A S D F G H J K L ; : ] ^13 4 5 6 ^17",
            @"Shift:2.25 Z X C V B N M , . / \ Shift ↑ 1 2 3 Enter",
            "Ctrl Fn Win Alt 無変換 Space:3 変換 かな Ctrl ← ↓ → 0:2 . ^17"
        };

        public static List<int> GetIndicesForKey(int keyIndex)
        {
            return KeyboardCapabilities.GetBufferIndices(RGBKeyboardCapabilities.KEYBOARD_COLOR_JIS, keyIndex);
        }
    }
}
