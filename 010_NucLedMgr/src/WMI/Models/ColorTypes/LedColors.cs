using System.Windows.Media;
using NucLedMgr.WMI.Enums;

namespace NucLedMgr.WMI.Models.ColorTypes
{
    /// <summary>
    /// The colour an indicator shows, of the kind its LED can show.
    /// </summary>
    public abstract class LedColor
    {
        /// <summary>
        /// The LED service's palette by colour number; 0 is the power button's blue.
        /// </summary>
        public static readonly Color[] Palette = { Colors.Blue, Colors.Red, Colors.Orange, Colors.Yellow, Colors.Green, Colors.Blue, Colors.Indigo, Colors.Violet, Colors.White };

        public Color CurrentColor { get; set; }

        public static LedColor For(ColorType colorType)
        {
            switch (colorType)
            {
                case ColorType.DualAmber:
                    return new DualColor_Amber();
                case ColorType.DualWhite:
                    return new DualColor_White();
                case ColorType.RGB:
                    return new RGBColor();
                default:
                    return new SingleColor();
            }
        }
    }

    public class RGBColor : LedColor { }

    public class SingleColor : LedColor { }

    /// <summary>
    /// A two-colour LED shows blue, or its white or amber.
    /// </summary>
    public abstract class DualColor : LedColor
    {
        public static readonly Color ColorBlue = Colors.Blue;
        public static readonly Color ColorWhiteAmber = Colors.Orange;
    }

    public class DualColor_Amber : DualColor { }

    public class DualColor_White : DualColor { }
}
