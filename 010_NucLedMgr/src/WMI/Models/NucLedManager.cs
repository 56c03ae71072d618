using System;
using System.Collections.Generic;
using System.Linq;
using MelbeLio.NucLed;
using MelbeLio.NucLed.Interface;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models.Indicators;

namespace NucLedMgr.WMI.Models
{
    /// <summary>
    /// Sends the LEDs' settings to the LED service as WMI commands and reads the LEDs back. An LED
    /// goes by its LedType number, an indicator by its IndicatorType number, and an indicator's
    /// settings as index/value byte pairs.
    /// </summary>
    public class NucLedManager
    {
        /// <summary>
        /// The indicators an LED is switched to by type (Led.SetAndGetDefaultIndicator).
        /// </summary>
        public enum NUCLED_VALUEMASK
        {
            Ethernet = IndicatorType.Ethernet,
            PowerState = IndicatorType.PowerState,
            Wifi = IndicatorType.Wifi,
            Hdd = IndicatorType.HddActivity,
            Disable = IndicatorType.Disable
        }

        private const string GET_LEDS_COMMAND = "GetLeds";
        private const string GET_CONTROL_ITEMS_COMMAND = "GetControlItems";
        private const string SET_LED_COMMAND = "SetLed";

        private readonly INucLedManager _service = new NucLedClient();

        /// <summary>
        /// Each LED shows its selected indicator with that indicator's settings. True when the
        /// service took every LED.
        /// </summary>
        public bool UpdateCollectionSettings(List<Led> leds)
        {
            bool taken = true;
            foreach (Led led in leds)
            {
                taken &= SetLed(led.LedType, led.SelectedIndicator.IndicatorType, led.SelectedIndicator.ControlItems);
            }
            return taken;
        }

        /// <summary>
        /// The reset paths send with this and try again until it answers true.
        /// </summary>
        public bool UpdateCollectionSettings2(List<Led> leds)
        {
            return UpdateCollectionSettings(leds);
        }

        public bool SetLed(LedType led, IndicatorType indicator, List<ControlItem> controlItems)
        {
            List<byte> parameters = new List<byte> { (byte)led, (byte)indicator };
            foreach (ControlItem item in controlItems)
            {
                parameters.Add((byte)item.Index);
                parameters.Add((byte)item.Value);
            }

            byte[] answer = _service.Wmi(SET_LED_COMMAND, parameters.ToArray());
            return answer.Length > 0 && answer[0] == 1;
        }

        /// <summary>
        /// The service answers four bytes per LED: its number, colour type, the mask of the
        /// indicators it can show (bit n for indicator n) and the indicator it shows.
        /// </summary>
        public List<Led> GetLeds(NucType nucType)
        {
            List<Led> leds = new List<Led>();
            byte[] answer = _service.Wmi(GET_LEDS_COMMAND, new byte[0]);
            for (int i = 0; i + 3 < answer.Length; i += 4)
            {
                LedType ledType = (LedType)answer[i];
                byte mask = answer[i + 2];
                Dictionary<IndicatorType, List<ControlItem>> indicators = Enum.GetValues(typeof(IndicatorType)).Cast<IndicatorType>()
                    .Where(t => (mask & (1 << (int)t)) != 0)
                    .ToDictionary(t => t, t => GetControlItems(ledType, t));
                leds.Add(new Led(ledType, (ColorType)answer[i + 1], nucType, indicators, (IndicatorType)answer[i + 3]));
            }
            return leds;
        }

        /// <summary>
        /// Empty when the service holds no settings for that indicator.
        /// </summary>
        public List<ControlItem> GetControlItems(LedType led, IndicatorType indicator)
        {
            byte[] answer = _service.Wmi(GET_CONTROL_ITEMS_COMMAND, new[] { (byte)led, (byte)indicator });
            List<ControlItem> items = new List<ControlItem>();
            for (int i = 0; i + 1 < answer.Length; i += 2)
            {
                items.Add(new ControlItem(answer[i], answer[i + 1]));
            }
            return items;
        }
    }
}
