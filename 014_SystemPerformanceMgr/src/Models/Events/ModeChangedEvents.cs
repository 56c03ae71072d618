/*
 * Two Prism events with no payload that announce a change of power mode or fan mode.
 */
using Prism.Events;

namespace SystemPerformanceMgr.Models.Events
{
    class PowerModeChangedEvent : PubSubEvent { }
    class FanModeChangedEvent : PubSubEvent { }
}
