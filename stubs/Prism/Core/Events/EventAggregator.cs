// Stand-in for Prism's event aggregator: one event instance per type, created on first request.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        // The context of the thread that made the aggregator; UIThread subscribers run through it.
        private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out EventBase existing))
                {
                    existing = new TEventType { SynchronizationContext = _syncContext };
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }
}
