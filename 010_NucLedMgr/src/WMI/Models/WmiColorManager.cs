/*
 * Holds the picked colour and up to eight recent ones, and each set of CurrentColor feeds the
 * recent list. StandardColors is the palette without its first entry.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.Models.ColorTypes;

namespace NucLedMgr.WMI.Models
{
    /// <summary>
    /// Colours for the chassis LEDs: the LED service's palette, and the colours picked lately.
    /// </summary>
    public class WmiColorManager : IColorManager
    {
        private const int NUM_COLOR = 8;

        private Color _currentColor;

        public Color CurrentColor
        {
            get { return _currentColor; }
            set
            {
                _currentColor = value;
                // A colour already listed is neither added again nor moved. With eight held, the
                // oldest (first) goes before the new one is appended, so a ninth distinct colour
                // drops the first.
                if (!RecentColors.Contains(value))
                {
                    if (RecentColors.Count >= NUM_COLOR)
                    {
                        RecentColors.Remove(RecentColors.First());
                    }
                    RecentColors.Add(value);
                }
            }
        }

        public Color First { get; set; }

        public Color Second { get; set; }

        public Color Third { get; set; }

        public ObservableCollection<Color> StandardColors { get; set; } = new ObservableCollection<Color>(LedColor.Palette.Skip(1));

        public ObservableCollection<Color> RecentColors { get; set; } = new ObservableCollection<Color>();

        public ObservableCollection<Color> PantherPowerColors { get; set; }
    }
}
