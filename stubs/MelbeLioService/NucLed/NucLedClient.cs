// Stand-in for the LED Windows service behind MelbeLio.NucLed.Interface.INucLedManager and the
// chassis LEDs it drives: each LED keeps in memory the indicator and settings it is sent and
// answers the WMI LED commands from them.
using System.Collections.Generic;
using System.Linq;
using MelbeLio.NucLed.Interface;

namespace MelbeLio.NucLed
{
    public class NucLedClient : INucLedManager
    {
        private class Led
        {
            public byte ColorType;
            public byte IndicatorMask;
            public byte Indicator;
            public readonly Dictionary<byte, byte[]> Settings = new Dictionary<byte, byte[]>();
        }

        private readonly object _lock = new object();
        private readonly Dictionary<byte, Led> _leds = new Dictionary<byte, Led>();

        /// <summary>
        /// The chassis: LEDs 1 to 7 (power button, front 1 to 3, skull, eyes, drive activity), all
        /// RGB (colour type 3), each able to show indicators 1 to 7 (mask bits 1 to 7). The power
        /// button starts on the power state (2), the drive LED on drive activity (4), the others
        /// disabled (5). No settings are held until some are sent.
        /// </summary>
        public NucLedClient()
        {
            for (byte number = 1; number <= 7; number++)
            {
                _leds[number] = new Led { ColorType = 3, IndicatorMask = 0xFE, Indicator = (byte)(number == 1 ? 2 : number == 7 ? 4 : 5) };
            }
        }

        /// <summary>
        /// GetLeds: four bytes per LED (number, colour type, indicator mask, indicator shown).
        /// GetControlItems [LED, indicator]: that indicator's settings as index/value pairs.
        /// SetLed [LED, indicator, index/value pairs]: the LED shows that indicator with those
        /// settings; answers 1, or 0 for an LED or indicator it does not have.
        /// </summary>
        public byte[] Wmi(string CommandName, byte[] Parameters)
        {
            lock (_lock)
            {
                Led led;
                switch (CommandName)
                {
                    case "GetLeds":
                        return _leds.SelectMany(l => new[] { l.Key, l.Value.ColorType, l.Value.IndicatorMask, l.Value.Indicator }).ToArray();
                    case "GetControlItems":
                        return _leds.TryGetValue(Parameters[0], out led) && led.Settings.TryGetValue(Parameters[1], out byte[] settings) ? settings : new byte[0];
                    case "SetLed":
                        if (!_leds.TryGetValue(Parameters[0], out led) || (led.IndicatorMask & (1 << Parameters[1])) == 0)
                        {
                            return new byte[] { 0 };
                        }
                        led.Indicator = Parameters[1];
                        led.Settings[Parameters[1]] = Parameters.Skip(2).ToArray();
                        return new byte[] { 1 };
                    default:
                        return new byte[0];
                }
            }
        }
    }
}
