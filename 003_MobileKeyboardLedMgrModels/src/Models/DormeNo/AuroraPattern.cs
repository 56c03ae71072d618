using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Aurora: the colours in rows from the bottom up.
    /// </summary>
    public static class AuroraPattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors)
        {
            return PatternKeys.Bands(keyboardType, colors.Values.ToList(), RGBKeyboardDirection.Direction_Up);
        }
    }
}
