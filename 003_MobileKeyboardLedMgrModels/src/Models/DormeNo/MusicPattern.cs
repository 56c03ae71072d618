using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Music: the colours as bars in the direction, from the bottom up by default.
    /// </summary>
    public static class MusicPattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors, RGBKeyboardDirection direction)
        {
            return PatternKeys.Bands(keyboardType, colors.Values.ToList(), direction);
        }
    }
}
