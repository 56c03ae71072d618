using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models.ColorTypes;
using Prism.Events;

namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// The settings of an indicator are index/value pairs. Layouts (index: setting):
    /// power state, per state s0/s3/readyMode/s5 from 0/6/12/18: +0 brightness, +1 behaviour,
    /// +2 frequency, +3 to +5 colour; drive activity: 0 brightness, 1-3 colour, 4 behaviour and
    /// scheme; Ethernet and power limit: 0 scheme, 1 brightness, 2-4 colour; Wi-Fi: 0 brightness,
    /// 1-3 colour, 4 scheme; software: 0 brightness, 1 behaviour, 2 frequency, 3-5 colour.
    /// </summary>
    public abstract class Indicator : IIndicator
    {
        /// <summary>
        /// Json.NET fills the settings and the colour.
        /// </summary>
        protected Indicator()
        {
        }

        /// <summary>
        /// Without settings from the LED service, the indicator starts with its layout's settings
        /// at 0.
        /// </summary>
        protected Indicator(ColorType colorType, List<ControlItem> controlItems, int count)
        {
            ControlItems = controlItems != null && controlItems.Count > 0 ? controlItems : Enumerable.Range(0, count).Select(i => new ControlItem(i, 0)).ToList();
            ColorSetting = LedColor.For(colorType);
        }

        /// <summary>
        /// Each byte of the bit array is one setting, in order.
        /// </summary>
        protected Indicator(ColorType colorType, BitArray controlItems, Color color) : this(colorType, ToControlItems(controlItems), 0)
        {
            ColorSetting.CurrentColor = color;
        }

        public abstract IndicatorType IndicatorType { get; }

        public string IndicatorName => IndicatorType.ToString();

        public List<ControlItem> ControlItems { get; set; }

        public LedColor ColorSetting { get; set; }

        /// <summary>
        /// Index of the colour scheme setting; -1 where there is none.
        /// </summary>
        protected virtual int SchemeIndex => -1;

        public int SelectedProfileIndex
        {
            set
            {
                ControlItem scheme = ControlItems.Find(i => i.Index == SchemeIndex);
                if (scheme != null)
                {
                    scheme.Value = value;
                }
            }
        }

        public List<ControlItem> GetControlItems()
        {
            return ControlItems;
        }

        /// <summary>
        /// The indicators keep no colour manager or events of their own.
        /// </summary>
        public void SetInterfaces(IColorManager colorMgr, IEventAggregator events)
        {
        }

        private static List<ControlItem> ToControlItems(BitArray bits)
        {
            if (bits == null)
            {
                return null;
            }

            byte[] bytes = new byte[(bits.Length + 7) / 8];
            bits.CopyTo(bytes, 0);
            return bytes.Select((value, index) => new ControlItem(index, value)).ToList();
        }
    }
}
