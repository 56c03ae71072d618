/*
 * Prism pub-sub event whose payload is a string error key, such as CPUModesError.
 */
using Prism.Events;

namespace SystemPerformanceMgr.Events
{
    class PerformanceDriverErrorEvent : PubSubEvent<string> { }
}
