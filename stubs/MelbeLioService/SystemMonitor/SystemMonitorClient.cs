// Stand-in for the desktop-side service's system monitor client (MelbeLio.SystemMonitor): the
// duplex connection to the service, whose pushes it hands on as SystemMonitorDataEvent.
using System;
using MelbeLio.SystemMonitorService;
using Prism.Events;

namespace MelbeLio.SystemMonitor
{
    /// <summary>
    /// One push of the service: the fan speeds and the system data.
    /// </summary>
    public class SystemMonitorDataEvent : PubSubEvent<Tuple<FanSpeed[], SystemMonitorData>>
    {
    }

    public class SystemMonitorClient : ISystemMonitorServiceContractCallback
    {
        private readonly IEventAggregator _events;

        /// <summary>
        /// The service; after Subscribe it pushes its readings to this client's callback.
        /// </summary>
        public ISystemMonitorServiceContract Client { get; }

        public SystemMonitorClient(IEventAggregator events)
        {
            _events = events;
            Client = new LocalSystemMonitorService(this);
        }

        public void SystemMonitorDataCallback(FanSpeed[] FanData, SystemMonitorData SystemData)
        {
            _events.GetEvent<SystemMonitorDataEvent>().Publish(Tuple.Create(FanData, SystemData));
        }
    }
}
