using MobileKeyboardLedMgr.Constants;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// The preview of Monocolor: every key in the colour, lit or not.
    /// </summary>
    public static class MonocolorPattern
    {
        public static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, Color color, bool on)
        {
            return new ObservableCollection<KeyColorData>(KeyboardCapabilities.GetKeys(keyboardType).Select(k => new KeyColorData(k.Index, color, on)));
        }
    }
}
