using NucLedMgr.WMI.Models;
using Prism.Events;

namespace NucLedMgr.WMI.Events
{
    /// <summary>
    /// An LED's colour, indicator or behaviour changed.
    /// </summary>
    public class LedColorBehaviorChangeEvent : PubSubEvent<Led> { }

    /// <summary>
    /// True once the LEDs are read and set up, so commands can be sent.
    /// </summary>
    public class LedsLoadedEvent : PubSubEvent<bool> { }

    /// <summary>
    /// The LED service gave no LEDs; the model is then Error.
    /// </summary>
    public class LedErrorEvent : PubSubEvent<NucType> { }

    public class UpdateUIEvent : PubSubEvent { }

    /// <summary>
    /// False while a reset, disable or restore runs, true when it is done.
    /// </summary>
    public class ProcessingCompleteEvent : PubSubEvent<bool> { }

    /// <summary>
    /// True when the reset settings reached the LED service.
    /// </summary>
    public class ResetEvent : PubSubEvent<bool> { }

    public class AllLedsEnabledEvent : PubSubEvent<bool> { }

    public class ProfileChangedEvent : PubSubEvent<LedProfile> { }
}
