using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Infrastructure.Models;
using NucLedMgr.WMI.Models.Indicators;
using Prism.Logging;

namespace NucLedMgr.WMI.CpuUsage
{
    /// <summary>
    /// Client to the WCF service - Provides methods to invoke on the
    /// CpuService to send LED objects and update CPU-LED settings
    /// </summary>
    public class CpuServiceClient
    {
        private readonly ILoggerFacade _logger;
        private readonly EndpointAddress _endpoint;
        /// <summary>
        /// These are built lazily and rebuilt after faults. Null means no live connection.
        /// </summary>
        private IChannelFactory<ICpuService>? _factory;
        private ICpuService? _proxy;

        public CpuServiceClient(ILoggerFacade logger)
        {
            _endpoint = new EndpointAddress($"{CpuServiceConstants.SERVICE_URI}/{CpuServiceConstants.ENDPOINT_NAME}");
            _logger = logger;
            CreateProxy();
        }

        /// <summary>
        /// Add a LED to the CPU service
        /// </summary>
        public void AddLed(CpuIndicator setting)
        {
            // This retries when an earlier connection attempt failed. If it fails again, _proxy
            // stays null, the call below throws and the exception is logged.
            if (_proxy == null) CreateProxy();
            try { _proxy!.AddSetting(setting); }
            catch (EndpointNotFoundException ex) { _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High); }
            catch (Exception ex) { _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High); }
        }

        public void RemoveLed(CpuIndicator setting)
        {
            if (_proxy == null) CreateProxy();
            try { _proxy!.RemoveSetting(setting); }
            catch (EndpointNotFoundException ex) { _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High); }
            catch (Exception ex) { _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High); }
        }

        /// <summary>
        /// Establish connection with the CPU-Service
        /// </summary>
        private void CreateProxy()
        {
            // The factory is reused across proxies and is only created when none exists.
            if (_factory == null)
            {
                _factory = new ChannelFactory<ICpuService>(new NetNamedPipeBinding(), _endpoint);
                _factory.Faulted += FactoryFaulted;
            }
            try
            {
                _proxy = _factory.CreateChannel(_endpoint);
                ((ICommunicationObject)_proxy).Faulted += ProxyFaulted;
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                _proxy = null;
            }
        }

        /// <summary>
        /// Close lets pending work finish, while Abort tears the channel down at once when Close
        /// throws. Both fields are cleared, so the next call builds a new factory and proxy.
        /// </summary>
        public void CloseConnection()
        {
            if (_proxy != null)
            {
                try
                {
                    ((IClientChannel)_proxy).Close();
                }
                catch (Exception ex)
                {
                    _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                    (_proxy as IClientChannel)?.Abort();
                }
            }
            if (_factory != null)
            {
                try
                {
                    _factory.Close();
                }
                catch (Exception ex)
                {
                    _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                    _factory?.Abort();
                }
            }
            _proxy = null;
            _factory = null;
        }

        /// <summary>
        /// CPU-Service Proxy has faulted - Close the connection and create a
        /// new connection between the Client <-> Server
        /// </summary>
        private void ProxyFaulted(object sender, EventArgs e)
        {
            // A faulted channel can be neither closed nor reused, so it is aborted and a new
            // channel is requested.
            try { ((IClientChannel)_proxy!).Abort(); }
            catch (Exception ex) { _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High); }
            CreateProxy();
        }

        /// <summary>
        /// CPU-Service ChannelFactory has faulted - Close the connection and
        /// create a new connection between the Client <-> Server
        /// </summary>
        private void FactoryFaulted(object sender, EventArgs e)
        {
            // A faulted factory cannot create channels, so both the proxy and the factory are
            // aborted, and the factory is dropped so that a new one is built.
            try { ((IClientChannel)_proxy!).Abort(); }
            catch(Exception ex) { _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High); }
            try { _factory!.Abort(); }
            catch (Exception ex) { _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High); }
            _factory = null;
            CreateProxy();
        }
    }
}
