/*
 * Runs the named-pipe WCF host through which another process asks this one to show its main
 * window, and provides the client call that makes that request. The host opens in the constructor
 * around one service instance and listens for as long as the manager exists.
 */
using System;
using System.ServiceModel;
using NucSoftwareStudio.Interfaces;
using System.ServiceModel.Channels;
using Prism.Events;

namespace NucSoftwareStudio.WcfService
{
    public class SeltezaAppServiceManager : ISeltezaAppServiceManager
    {
        private readonly ServiceHost _serviceHost;
        private readonly SeltezaAppService _seltezaAppService;

        public SeltezaAppServiceManager(IEventAggregator events)
        {
            _seltezaAppService = new SeltezaAppService(events);
            // Hosting an existing instance needs the service marked InstanceContextMode.Single, as
            // it is; every call then uses this one object and its event aggregator.
            _serviceHost = new ServiceHost(_seltezaAppService, new Uri(SeltezaAppService.URI));
            _serviceHost.AddServiceEndpoint(typeof(ISeltezaAppServiceContract), new NetNamedPipeBinding(), SeltezaAppService.ENDPOINT);
            _serviceHost.Open();
        }

        public static void SendTrayAppLaunchMessage()
        {
            // Create a client and request to the Service
            // Launch the Main Window
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            // Connection Address and name for the host
            EndpointAddress address = new EndpointAddress(SeltezaAppService.ADDRESS);

            ChannelFactory<ISeltezaAppServiceContract> channelFactory = new ChannelFactory<ISeltezaAppServiceContract>(binding, address);
            ISeltezaAppServiceContract proxy = channelFactory.CreateChannel();
            // Any connection failure, such as no process hosting the pipe, comes back to the
            // caller as an exception.
            proxy.ShowMainWindow();
        }
    }
}
