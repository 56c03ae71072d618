/*
 * Prism pub-sub event whose payload is a whole List of FanData.
 */
using Prism.Events;
using SystemMonitorMgr.Models;
using System.Collections.Generic;

namespace SystemMonitorMgr.Events
{
    public class FanStatusEvent : PubSubEvent<List<FanData>>
    { }
}
