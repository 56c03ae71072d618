using System.Collections.ObjectModel;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Interfaces
{
    /// <summary>
    /// The palettes the colour pickers offer and the colour currently picked.
    /// </summary>
    public interface IKeyboardColorManager
    {
        ObservableCollection<Color> StandardColors { get; }

        /// <summary>
        /// Never empty: a new colour replaces the oldest one.
        /// </summary>
        ObservableCollection<Color> RecentColors { get; }

        Color CurrentColor { get; set; }

        void SaveRecentColors(ObservableCollection<Color> recentColors);
    }
}
