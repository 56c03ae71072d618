// Stand-in for the laptop vendor's SDK client and its device: the client the container hands to the
// parts, whose Client is the connection to the device's service.
using UniwillSdkClient.UniwillService;

namespace UniwillSdkClient.Interfaces
{
    public interface IUniwillClient
    {
        /// <summary>
        /// Null until Initialize has connected to the service.
        /// </summary>
        UniwillServiceClient Client { get; }

        void Initialize();
    }
}
