// Stand-in for the Arduino LED controller on its serial port and the service between: the
// controller keeps the patterns and the button state it is sent and answers every command with
// its status, as it does over the serial line.
using System;
using System.Linq;
using MelbeLio.ArduinoService;

namespace MelbeLio.Arduino.Interface
{
    public class ArduinoSerialClient : IArduinoClient
    {
        /// <summary>
        /// The controller's firmware: versions after 1.16 also show white.
        /// </summary>
        private const string FIRMWARE_VERSION = "1.17";
        private const int CHANNEL_COUNT = 4;

        private readonly object _lock = new object();
        private readonly LedPattern[] _patterns = new LedPattern[CHANNEL_COUNT];
        private BntStatus _button = BntStatus.On;
        private bool _open = true;

        public event Action<LedStatus> PatternsReported;
        public event Action<BntStatus> ButtonStatusChanged;

        public ArduinoSerialClient()
        {
            ResetPatterns();
        }

        public string CheckSeriportConnection()
        {
            return _open ? string.Empty : "The LED controller's serial port is closed.";
        }

        public string GetLEDFirmwareVersion()
        {
            return FIRMWARE_VERSION;
        }

        public void ArdCommand(string CommandName)
        {
            BntStatus button;
            lock (_lock)
            {
                switch (CommandName)
                {
                    case "EnableAll":
                        _button = BntStatus.On;
                        break;
                    case "DisableAll":
                        _button = BntStatus.Off;
                        break;
                    case "Reset":
                        ResetPatterns();
                        break;
                }
                button = _button;
            }

            if (CommandName == "EnableAll" || CommandName == "DisableAll")
            {
                ButtonStatusChanged?.Invoke(button);
            }
            GetCurrentPatterns();
        }

        /// <summary>
        /// Each pattern replaces the one of its channel; patterns for other channels are dropped.
        /// </summary>
        public void SetLedPattern(LedPattern[] ledPattern)
        {
            lock (_lock)
            {
                foreach (LedPattern pattern in ledPattern.Where(p => p.Channel >= 0 && p.Channel < CHANNEL_COUNT))
                {
                    _patterns[pattern.Channel] = Copy(pattern);
                }
            }
            GetCurrentPatterns();
        }

        public void GetCurrentPatterns()
        {
            LedStatus status;
            lock (_lock)
            {
                status = new LedStatus { ButtonStatus = _button, LedPatternList = _patterns.Select(Copy).ToArray() };
            }
            PatternsReported?.Invoke(status);
        }

        public void Disconnect()
        {
            _open = false;
        }

        /// <summary>
        /// The controller's start-up patterns: one per channel over the hues 0, 96 and 160.
        /// </summary>
        private void ResetPatterns()
        {
            for (int channel = 0; channel < CHANNEL_COUNT; channel++)
            {
                _patterns[channel] = new LedPattern { Channel = channel, PatternIndex = 1, Palette = new[] { 0, 96, 160 }, MaxBrightness = 3, Speed = 3 };
            }
        }

        /// <summary>
        /// What crosses the serial line is a copy.
        /// </summary>
        private static LedPattern Copy(LedPattern pattern)
        {
            return new LedPattern
            {
                Channel = pattern.Channel,
                PatternIndex = pattern.PatternIndex,
                Palette = pattern.Palette?.ToArray(),
                MaxBrightness = pattern.MaxBrightness,
                RainBow = pattern.RainBow,
                Speed = pattern.Speed
            };
        }
    }
}
