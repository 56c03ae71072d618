using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Ripple: a few keys in each colour.
    /// </summary>
    public static class RipplePattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors)
        {
            return PresetPatternsKC.GenerateRandomKeysFromColors(keyboardType, colors.Values.ToList(), 2);
        }
    }
}
