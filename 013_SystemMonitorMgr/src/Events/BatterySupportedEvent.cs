/*
 * Prism pub-sub event carrying a single bool, visible only inside this assembly.
 */
using Prism.Events;

namespace SystemMonitorMgr.Events
{
    internal class BatterySupportedEvent : PubSubEvent<bool>
    { }
}
