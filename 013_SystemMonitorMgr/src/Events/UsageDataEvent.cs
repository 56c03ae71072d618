/*
 * Prism event carrying one UsageData. Each UsageGaugeDataContext drops any payload whose Type
 * differs from its own.
 */
using Prism.Events;
using SystemMonitorMgr.Models;

namespace SystemMonitorMgr.Events
{
    public class UsageDataEvent: PubSubEvent<UsageData>
    { }
}
