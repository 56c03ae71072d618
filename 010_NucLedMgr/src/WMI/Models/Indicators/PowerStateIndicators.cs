using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models.ColorTypes;
using Newtonsoft.Json;

namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// One power state of a single-colour LED: the LED's one colour.
    /// </summary>
    public class PowerState_Single
    {
        public LedColor Color { get; set; } = new SingleColor();
    }

    /// <summary>
    /// One power state of a multi-colour LED, with the colour its settings hold.
    /// </summary>
    public class PowerState_Multi
    {
        public LedColor ColorSetting { get; set; }
    }

    /// <summary>
    /// A single-colour LED shows s0 and s3, each at 0 and 6 with the power-state layout.
    /// </summary>
    public class PowerStateIndicator_Single : Indicator
    {
        public PowerStateIndicator_Single()
        {
        }

        public PowerStateIndicator_Single(ColorType colorType, List<ControlItem> controlItems) : base(colorType, controlItems, 12)
        {
        }

        public PowerStateIndicator_Single(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
        }

        public override IndicatorType IndicatorType => IndicatorType.PowerState;

        public bool S0Supported { get; set; } = true;

        public bool S3Supported { get; set; } = true;

        public PowerState_Single S0 { get; set; } = new PowerState_Single();

        public PowerState_Single S3 { get; set; } = new PowerState_Single();
    }

    /// <summary>
    /// The colour of each power state is read from its settings (the red index is 3 from the
    /// state's start), the way Led.InitializeColor writes it for the LED's colour type and model.
    /// The states are the indicator's own: a colour written into one is kept until the settings
    /// give the state another colour.
    /// </summary>
    public class PowerStateIndicator_Multi : Indicator
    {
        private readonly PowerState_Multi[] _states = new PowerState_Multi[4];
        private readonly Color[] _settingsColors = new Color[4];

        public PowerStateIndicator_Multi()
        {
        }

        public PowerStateIndicator_Multi(ColorType colorType, List<ControlItem> controlItems, NucType nucType, LedType ledType) : base(colorType, controlItems, 24)
        {
            ColorType = colorType;
            NucType = nucType;
        }

        public PowerStateIndicator_Multi(ColorType colorType, BitArray controlItems, Color color) : base(colorType, controlItems, color)
        {
            ColorType = colorType;
        }

        public override IndicatorType IndicatorType => IndicatorType.PowerState;

        public ColorType ColorType { get; set; }

        public NucType NucType { get; set; }

        public bool S0Supported { get; set; } = true;

        public bool S3Supported { get; set; } = true;

        public bool ReadyModeSupported { get; set; } = true;

        public bool S5Supported { get; set; } = true;

        [JsonIgnore]
        public PowerState_Multi S0 => GetState(3);

        [JsonIgnore]
        public PowerState_Multi S3 => GetState(9);

        [JsonIgnore]
        public PowerState_Multi ReadyMode => GetState(15);

        [JsonIgnore]
        public PowerState_Multi S5 => GetState(21);

        private PowerState_Multi GetState(int redIndex)
        {
            LedColor color = LedColor.For(ColorType);
            int red = GetValue(redIndex);
            switch (ColorType)
            {
                case ColorType.RGB:
                    color.CurrentColor = NucType == NucType.Panther
                        ? LedColor.Palette[red < LedColor.Palette.Length ? red : 5]
                        : Color.FromRgb((byte)red, (byte)GetValue(redIndex + 1), (byte)GetValue(redIndex + 2));
                    break;
                case ColorType.DualAmber:
                case ColorType.DualWhite:
                    color.CurrentColor = red == 0 ? DualColor.ColorBlue : red == 1 ? DualColor.ColorWhiteAmber : Colors.Black;
                    break;
            }
            int state = redIndex / 6;
            if (_states[state] == null || _settingsColors[state] != color.CurrentColor)
            {
                _settingsColors[state] = color.CurrentColor;
                _states[state] = new PowerState_Multi { ColorSetting = color };
            }
            return _states[state];
        }

        private int GetValue(int index)
        {
            return ControlItems.Find(i => i.Index == index)?.Value ?? 0;
        }
    }
}
