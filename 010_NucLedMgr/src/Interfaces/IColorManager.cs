using System.Collections.ObjectModel;
using System.Windows.Media;

namespace NucLedMgr.Interfaces
{
    /// <summary>
    /// The colour picked last and the palettes the colour pickers offer.
    /// </summary>
    public interface IColorManager
    {
        Color CurrentColor { get; set; }

        Color First { get; set; }

        Color Second { get; set; }

        Color Third { get; set; }

        ObservableCollection<Color> StandardColors { get; set; }

        ObservableCollection<Color> RecentColors { get; set; }

        ObservableCollection<Color> PantherPowerColors { get; set; }
    }
}
