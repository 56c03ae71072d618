/*
 * Prism pub-sub event carrying a dictionary from SystemDataType to a string.
 */
using Prism.Events;
using SystemMonitorMgr.Enums;
using System.Collections.Generic;

namespace SystemMonitorMgr.Events
{
    public class SystemComponentNamesEvent : PubSubEvent<Dictionary<SystemDataType, string>>
    { }
}
