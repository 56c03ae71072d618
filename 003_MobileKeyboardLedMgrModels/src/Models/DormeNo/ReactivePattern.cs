using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Reactive: one key in each colour, as if just pressed.
    /// </summary>
    public static class ReactivePattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, SortedList<int, Color> colors)
        {
            return PresetPatternsKC.GenerateRandomKeysFromColors(keyboardType, colors.Values.ToList());
        }
    }
}
