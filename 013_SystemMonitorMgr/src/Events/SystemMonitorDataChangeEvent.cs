/*
 * Prism event with no payload, so subscribers learn only that it was published.
 */
using Prism.Events;

namespace SystemMonitorMgr.Events
{
    public class SystemMonitorDataChangeEvent: PubSubEvent
    { }
}
