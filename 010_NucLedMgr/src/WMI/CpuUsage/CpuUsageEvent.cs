/*
 * Prism publish/subscribe event whose payload is a single float.
 */
using Prism.Events;

namespace NucLedMgr.WMI.CpuUsage
{
    class CpuUsageEvent : PubSubEvent<float>
    { }
}
