using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Gaming: W, A, S, D and the arrows in the colour, the other keys unlit.
    /// </summary>
    public static class GamingPattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors)
        {
            string[] lit = { "W", "A", "S", "D", "↑", "←", "↓", "→" };
            return PatternKeys.Generate(keyboardType, k => lit.Contains(k.Label) && colors.Count > 0 ? colors.Values[0] : (Color?)null);
        }
    }
}
