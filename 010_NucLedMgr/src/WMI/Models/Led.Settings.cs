using System.Collections.Generic;
using System.Linq;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Events;
using NucLedMgr.WMI.Models.ColorTypes;
using NucLedMgr.WMI.Models.Indicators;

namespace NucLedMgr.WMI.Models
{
    public partial class Led
    {
        /// <summary>
        /// The brightness a power-state indicator of its own is lit with.
        /// </summary>
        private const int LIT_BRIGHTNESS = 50;

        /// <summary>
        /// The indicator shown before SetAndGetDefaultIndicator last switched the LED.
        /// </summary>
        private IIndicator _previousIndicator;

        /// <summary>
        /// An LED as the LED service reports it: the indicators it can show, each with its
        /// settings, and the one it shows. SetInterfaces makes it ready for use.
        /// </summary>
        public Led(LedType ledType, ColorType colorType, NucType nucType, Dictionary<IndicatorType, List<ControlItem>> indicators, IndicatorType selected) : this()
        {
            LedType = ledType;
            ColorType = colorType;
            this.nucType = nucType;
            indicatorList = indicators.Select(i => InitiatesIndicator(i.Key, i.Value)).Where(i => i != null).ToList();
            SelectedIndicator = indicatorList.First(i => i.IndicatorType == selected);
        }

        /// <summary>
        /// The selected indicator's brightness, for the power state shown.
        /// </summary>
        public int Brightness
        {
            get { return GetSetting(GetSettingIndexes().Brightness)?.Value ?? 0; }
            set
            {
                ControlItem brightness = GetSetting(GetSettingIndexes().Brightness);
                if (brightness == null)
                {
                    return;
                }

                brightness.Value = value;
                ControlItems = new List<ControlItem>(SelectedIndicator.ControlItems);
                RaisePropertyChanged();
                _events?.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
            }
        }

        public static List<Led> Clone(List<Led> leds)
        {
            return leds.Select(led => (Led)led.Clone()).ToList();
        }

        /// <summary>
        /// Keeps the colour and the indicator shown so far (PreviousColor, GetPreviousSetting) and
        /// shows the LED's own indicator of that type.
        /// </summary>
        public void SetAndGetDefaultIndicator(NucLedType type, NucLedManager.NUCLED_VALUEMASK indicator)
        {
            SetLedPreviousColor(SelectedColor);
            _previousIndicator = _selectedIndicator;
            SelectedIndicator = indicatorList.First(i => i.IndicatorType == (IndicatorType)indicator);
        }

        /// <summary>
        /// Keeps the colour and the indicator shown so far and shows a power-state indicator of its
        /// own, lit in the LED service's colour number color; the LED's indicators are untouched.
        /// </summary>
        public void SetAndGetDefaultIndicator(NucLedType type, byte color)
        {
            SetLedPreviousColor(SelectedColor);
            _previousIndicator = _selectedIndicator;
            _selectedIndicator = InitiatesIndicator(IndicatorType.PowerState, null);
            InitializeColor(LedColor.Palette[color < LedColor.Palette.Length ? color : 0], PowerStateOptions.s0);
            GetSetting(GetSettingIndexes().Brightness).Value = LIT_BRIGHTNESS;
        }

        /// <summary>
        /// A copy of the LED that shows the indicator it showed before SetAndGetDefaultIndicator
        /// last switched it.
        /// </summary>
        public Led GetPreviousSetting()
        {
            Led led = (Led)Clone();
            led._selectedIndicator = _previousIndicator ?? _selectedIndicator;
            return led;
        }

        /// <summary>
        /// Writes the LED's colour into the selected indicator's settings, for the power state
        /// shown, and shows the result.
        /// </summary>
        public void GetSelectedIndicatorStates()
        {
            InitializeColor(SelectedColor, CurrentPowerOption);
            GetSelectedColors();
            RefreshUi();
            _events?.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
        }

        /// <summary>
        /// Behaviour and frequency are the selected indicator's own settings for the power state
        /// shown.
        /// </summary>
        public void SetBehaviorAndFrequency()
        {
            (int brightness, int behavior, int frequency) = GetSettingIndexes();
            _selectedBehavior = GetSetting(behavior);
            _selectedFrequency = GetSetting(frequency);
            RaisePropertyChanged(nameof(Brightness));
        }

        /// <summary>
        /// After another indicator is selected, its colours, behaviour and frequency show, and the
        /// change is published (the settings manager sends it to the LED service).
        /// </summary>
        private void ChangeLed()
        {
            GetSelectedColors();
            SetBehaviorAndFrequency();
            RefreshUi();
            _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
        }

        /// <summary>
        /// Indexes of brightness, behaviour and frequency in the selected indicator's settings
        /// (layouts in Indicator); -1 where it has none.
        /// </summary>
        private (int Brightness, int Behavior, int Frequency) GetSettingIndexes()
        {
            switch (SelectedIndicator?.IndicatorType)
            {
                case IndicatorType.PowerState:
                    int start = CurrentPowerOption == PowerStateOptions.s3 ? 6 : CurrentPowerOption == PowerStateOptions.readyMode ? 12 : CurrentPowerOption == PowerStateOptions.s5 ? 18 : 0;
                    return (start, start + 1, start + 2);
                case IndicatorType.HddActivity:
                    return (0, 4, -1);
                case IndicatorType.Software:
                    return (0, 1, 2);
                case IndicatorType.Wifi:
                    return (0, -1, -1);
                case IndicatorType.Ethernet:
                case IndicatorType.PowerLimit:
                    return (1, -1, -1);
                default:
                    return (-1, -1, -1);
            }
        }

        private ControlItem GetSetting(int index)
        {
            return SelectedIndicator?.ControlItems.Find(i => i.Index == index);
        }
    }
}
