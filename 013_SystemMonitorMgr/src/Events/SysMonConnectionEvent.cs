/*
 * Prism pub-sub event that delivers a ClientState value to its subscribers.
 */
using Infrastructure.Models;
using Prism.Events;

namespace SystemMonitorMgr.Events
{
    public class SysMonConnectionEvent : PubSubEvent<ClientState>
    { }
}
