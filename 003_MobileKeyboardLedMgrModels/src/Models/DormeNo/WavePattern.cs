using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Wave: the colours in bands across the keyboard in the direction.
    /// </summary>
    public static class WavePattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors, RGBKeyboardDirection direction)
        {
            return PatternKeys.Bands(keyboardType, colors.Values.ToList(), direction);
        }
    }
}
