using System.Collections.Generic;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Constants
{
    /// <summary>
    /// The colours the presets start with, and how an unlit key is shown and sent.
    /// </summary>
    public static class DefaultColors
    {
        /// <summary>
        /// An unlit key in the preview: translucent grey.
        /// </summary>
        public static readonly Color OFF_COLOR_UI = Color.FromArgb(0x40, 0x80, 0x80, 0x80);

        /// <summary>
        /// An unlit key as the keyboard gets it.
        /// </summary>
        public static readonly Color OFF_COLOR_LED = Colors.Black;

        public static readonly Color MONOCOLOR = Colors.White;

        public static readonly Color GAMING = Colors.Red;

        /// <summary>
        /// The seven colours of the multi-colour presets, in rainbow order.
        /// </summary>
        public static readonly List<Color> COLORS = new List<Color>
        {
            Colors.Red,
            Colors.Orange,
            Colors.Yellow,
            Colors.Lime,
            Colors.Blue,
            Colors.Indigo,
            Colors.Violet
        };
    }
}
