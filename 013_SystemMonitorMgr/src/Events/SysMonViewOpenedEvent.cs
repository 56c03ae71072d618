using Prism.Events;

namespace SystemMonitorMgr.Events
{
    /// <summary>
    /// True when the monitor view opens, false when it closes.
    /// </summary>
    public class SysMonViewOpenedEvent : PubSubEvent<bool>
    { }
}
