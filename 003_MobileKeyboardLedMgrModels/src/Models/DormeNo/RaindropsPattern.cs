using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Raindrop: a few keys in each colour.
    /// </summary>
    public static class RaindropsPattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors)
        {
            return PresetPatternsKC.GenerateRandomKeysFromColors(keyboardType, colors.Values.ToList(), 3);
        }
    }
}
