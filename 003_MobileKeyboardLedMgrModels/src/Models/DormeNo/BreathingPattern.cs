using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Breathing: every key in the first colour.
    /// </summary>
    public static class BreathingPattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors)
        {
            return PatternKeys.Generate(keyboardType, k => colors.Count > 0 ? colors.Values[0] : (Color?)null);
        }
    }
}
