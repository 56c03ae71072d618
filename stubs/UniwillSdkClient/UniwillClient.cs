// Stand-in for the laptop vendor's SDK client and its device: the container makes one and the parts
// share it; Initialize connects to the device, which here lives in memory.
using Prism.Events;
using UniwillSdkClient.Interfaces;
using UniwillSdkClient.UniwillService;

namespace UniwillSdkClient
{
    public class UniwillClient : IUniwillClient
    {
        private readonly IEventAggregator _events;

        public UniwillServiceClient Client { get; private set; }

        public UniwillClient(IEventAggregator events)
        {
            _events = events;
        }

        /// <summary>
        /// Connects once; a second call keeps the same connection and device state.
        /// </summary>
        public void Initialize()
        {
            if (Client == null)
            {
                Client = new UniwillServiceClient(_events);
            }
        }
    }
}
