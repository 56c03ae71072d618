/*
 * Marquee's preview: the sorted colours, in key order, go to PatternKeys.Bands with Right, so the
 * 21 buffer columns split evenly from left to right.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Marquee: the colours in columns.
    /// </summary>
    public static class MarqueePattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors)
        {
            // With three colours, column 10 gives 10*3/21 = 1, the second colour.
            return PatternKeys.Bands(keyboardType, colors.Values.ToList(), RGBKeyboardDirection.Right);
        }
    }
}
