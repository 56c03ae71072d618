using System;
using MelbeLio.ArduinoService;
using NucLedMgr.Arduino.Enums;
using Prism.Events;

namespace NucLedMgr.Arduino.Events
{
    /// <summary>
    /// The serial port error text when the controller cannot be reached.
    /// </summary>
    public class SerialPortAvailable : PubSubEvent<string> { }

    /// <summary>
    /// The patterns and button state the controller reported.
    /// </summary>
    public class CurrentArduinoPatternsEvent : PubSubEvent<LedStatus> { }

    public class CurrentArduinoButtonStatusEvent : PubSubEvent<BntStatus> { }

    /// <summary>
    /// A zone's new pattern; true sends it to the whole bottom zone (front, left and right).
    /// </summary>
    public class ArduinoZoneSettingChangeEvent : PubSubEvent<Tuple<LedPattern, bool>> { }

    /// <summary>
    /// The LEDs' on state, after a change the views show.
    /// </summary>
    public class RefreshArduinoUiEvent : PubSubEvent<bool> { }

    /// <summary>
    /// False while a command to the controller is under way, true once it reported patterns.
    /// </summary>
    public class LedAvailable : PubSubEvent<bool> { }

    /// <summary>
    /// The colours of a zone changed.
    /// </summary>
    public class ArduinoZoneColorPatternChangeEvent : PubSubEvent<MonsterCoveZone> { }
}
