/*
 * Concrete indicators the LED service can report. Each one fixes the IndicatorType it stands for
 * and, through SchemeIndex, the setting that SelectedProfileIndex overwrites. Each has three
 * constructors: a parameterless one for Json.NET, a list one for settings read from the service,
 * and a bit-array one that turns each byte into a setting and sets the colour.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using NucLedMgr.WMI.Enums;
using Prism.Logging;

namespace NucLedMgr.WMI.Models.Indicators
{
    public class EthernetIndicator_Multi : Indicator
    {
        public EthernetIndicator_Multi()
        {
        }

        /// <summary>
        /// The count 5 is used only when the service sent no settings: a null or empty list becomes
        /// settings 0 to 4, each with value 0.
        /// </summary>
        public EthernetIndicator_Multi(ColorType colorType, List<ControlItem> controlItems) : base(colorType, controlItems, 5)
        {
        }

        public EthernetIndicator_Multi(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.Ethernet;

        /// <summary>
        /// The scheme comes first in this layout, so a profile index given to SelectedProfileIndex
        /// lands at index 0, ahead of brightness at index 1.
        /// </summary>
        protected override int SchemeIndex => 0;
    }

    public class HDDIndicator_Single : Indicator
    {
        public HDDIndicator_Single()
        {
        }

        public HDDIndicator_Single(ColorType colorType, List<ControlItem> controlItems) : base(colorType, controlItems, 5)
        {
        }

        public HDDIndicator_Single(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.HddActivity;

        /// <summary>
        /// Index 4 also holds the behaviour (Led reads it as such), so choosing a scheme here
        /// changes the behaviour the drive LED reports as well.
        /// </summary>
        protected override int SchemeIndex => 4;
    }

    public class HDDIndicator_Multi : Indicator
    {
        public HDDIndicator_Multi()
        {
        }

        public HDDIndicator_Multi(ColorType colorType, List<ControlItem> controlItems, NucType nucType) : base(colorType, controlItems, 5)
        {
        }

        public HDDIndicator_Multi(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.HddActivity;

        protected override int SchemeIndex => 4;
    }

    public class PowerLimitIndicator_Multi : Indicator
    {
        public PowerLimitIndicator_Multi()
        {
        }

        public PowerLimitIndicator_Multi(ColorType colorType, List<ControlItem> controlItems) : base(colorType, controlItems, 5)
        {
        }

        public PowerLimitIndicator_Multi(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.PowerLimit;

        /// <summary>
        /// Uses the same layout as Ethernet: the scheme at 0 and brightness at 1.
        /// </summary>
        protected override int SchemeIndex => 0;
    }

    public class WifiIndicator_Multi : Indicator
    {
        public WifiIndicator_Multi()
        {
        }

        public WifiIndicator_Multi(ColorType colorType, List<ControlItem> controlItems) : base(colorType, controlItems, 5)
        {
        }

        public WifiIndicator_Multi(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.Wifi;

        /// <summary>
        /// Wi-Fi keeps its scheme last, after brightness and the three colour bytes.
        /// </summary>
        protected override int SchemeIndex => 4;
    }

    public class SoftwareIndicator_Multi : Indicator
    {
        public SoftwareIndicator_Multi()
        {
        }

        /// <summary>
        /// Six settings: brightness, behaviour, frequency and three colour bytes. SchemeIndex is
        /// not overridden and stays -1, so Find matches nothing and SelectedProfileIndex changes
        /// nothing.
        /// </summary>
        public SoftwareIndicator_Multi(ColorType colorType, List<ControlItem> controlItems) : base(colorType, controlItems, 6)
        {
        }

        public SoftwareIndicator_Multi(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.Software;
    }

    /// <summary>
    /// The LED is off; it has no settings.
    /// </summary>
    public class DisableIndicator : Indicator
    {
        public DisableIndicator()
        {
        }

        /// <summary>
        /// With null bits, ToControlItems returns null and the count is 0, so the settings list
        /// ends up empty.
        /// </summary>
        public DisableIndicator(ColorType colorType, BitArray controlItems) : base(colorType, controlItems, default(Color))
        {
        }

        /// <summary>
        /// Stands for the Disable indicator when one is picked by its type.
        /// </summary>
        public DisableIndicator(ILoggerFacade logger) : this(ColorType.SingleColor, null)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.Disable;
    }
}
