// Stand-in for the Arduino LED service client (MelbeLio.Arduino.Interface): the calls and device
// callbacks that the LED module's serial client uses.
using System;
using MelbeLio.ArduinoService;

namespace MelbeLio.Arduino.Interface
{
    public interface IArduinoClient
    {
        /// <summary>
        /// Empty when the controller's serial port is open; otherwise the error text.
        /// </summary>
        string CheckSeriportConnection();

        string GetLEDFirmwareVersion();

        /// <summary>
        /// EnableAll, DisableAll or Reset.
        /// </summary>
        void ArdCommand(string CommandName);

        void SetLedPattern(LedPattern[] ledPattern);

        /// <summary>
        /// The controller answers through PatternsReported.
        /// </summary>
        void GetCurrentPatterns();

        void Disconnect();

        /// <summary>
        /// The controller's patterns and button state, sent after every command.
        /// </summary>
        event Action<LedStatus> PatternsReported;

        event Action<BntStatus> ButtonStatusChanged;
    }
}
