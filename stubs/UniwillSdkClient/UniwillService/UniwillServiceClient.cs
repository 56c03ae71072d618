// Stand-in for the laptop vendor's SDK client and its device: the connection to the device's service.
// The device lives in memory: what a call sets, the matching call gets back, and callers always get
// copies, as from a service. Each area of the device is in its own file of this partial class.
using System;
using System.Diagnostics;
using Prism.Events;
using UniwillSdkClient.Events;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        /// <summary>
        /// The device reports its own changes on these events.
        /// </summary>
        private readonly IEventAggregator _events;

        /// <summary>
        /// Guards the device state, which callers read and set from several threads.
        /// </summary>
        private readonly object _lock = new object();

        internal UniwillServiceClient(IEventAggregator events)
        {
            _events = events;
            _events.GetEvent<SubscribeEvent>().Subscribe(OnSubscribe, ThreadOption.PublisherThread, true);
        }

        /// <summary>
        /// The device's events come from its own thread; a subscriber that fails there must not stop
        /// the device.
        /// </summary>
        private static void PublishSafely(Action publish)
        {
            try
            {
                publish();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
