using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Rainbow: the colours side by side from left to right.
    /// </summary>
    public static class RainbowPattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, List<Color> colors)
        {
            return PatternKeys.Bands(keyboardType, colors, RGBKeyboardDirection.Right);
        }
    }
}
