/*
 * Decides which vendor SDK serves this machine and collects that SDK's features, all during
 * construction. The first two characters of the BIOS string are looked up in two comma-separated
 * app settings, Intel's list first. The matching Windows service must then be installed and
 * running, with up to a minute allowed for it to reach Running. If any of these checks fails, an
 * error goes out through ErrorHandler and Sdk stays Unknown. Features are then read from the
 * chosen client and copied into Feature objects; Unknown gives an empty list.
 */
namespace FeatureMgr.Models
{
    using Infrastructure.ErrorHandling;
    using Infrastructure.Models;
    using Infrastructure.Models.FeatureMgr;
    using Infrastructure.Utilities;
    using MelbeLio.SupportedFeatures;
    using FeatureMgr.Enums;
    using FeatureMgr.Interfaces;
    using Prism.Events;
    using Prism.Logging;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.ServiceProcess;
    using UniwillSdkClient.Interfaces;
    using System.Linq;

    public class SdkManager : ISdkManager
    {
        private const string UNIWILL_SERVICE_NAME = "UniwillService";
        /// <summary>
        /// Service checked for every supported device that is not Uniwill.
        /// </summary>
        private const string SELTEZA_SERVICE_NAME = "NucSoftwareStudioService";
        /// <summary>
        /// Longest wait for the service to reach Running; this wait blocks the constructor.
        /// </summary>
        private static readonly TimeSpan SERVICE_WAIT_TIMEOUT = TimeSpan.FromMinutes(1);
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Assigned only when Sdk is Uniwill; otherwise it stays null, which is harmless because
        /// only the Uniwill path reads it.
        /// </summary>
        private readonly IUniwillClient _uniwillClient;

        public SdkType Sdk { get; }

        public List<Feature> SupportedFeatures { get; }

        // constructor
        public SdkManager(IUniwillClient uniwillClient, IEventAggregator events, ILoggerFacade logger)
        {
            // Must be set first, because GetSdkType passes it to ErrorHandler and ServiceRunning
            // logs through it.
            _logger = logger;
            Sdk = GetSdkType(events);

            if (Sdk == SdkType.Uniwill)
            {
                _uniwillClient = uniwillClient;
                // Initialize runs before GetFeaturesFromSdk, because UniwillFeatures queries this
                // client.
                _uniwillClient.Initialize();
            }

            // Never null: Unknown gives an empty list.
            SupportedFeatures = GetFeaturesFromSdk(Sdk);
        }

        private SdkType GetSdkType(IEventAggregator events)
        {
            // Runs before any PublishError call below.
            ErrorHandler.SetEvent(events, _logger);

            var supportedDevice = GetSupportedSdk();
            if (supportedDevice == SdkType.Unknown)
            {
                ErrorHandler.PublishError("DeviceNotSupported", ErrorType.Warning, true, true);
                return SdkType.Unknown;
            }

            // The service name also builds the error keys, e.g. RunUniwillService or
            // InstallNucSoftwareStudioService.
            var serviceName = supportedDevice == SdkType.Uniwill ? UNIWILL_SERVICE_NAME : SELTEZA_SERVICE_NAME;
            
            if (ServiceInstalled(serviceName, out var svcCtl))
            {
                if (ServiceRunning(svcCtl))
                {
                    return supportedDevice;
                }
                // Reached when the service exists but did not reach Running within the timeout.
                ErrorHandler.PublishError($"Run{serviceName}", ErrorType.ServiceNotRunning, true, true);
            }
            else
            {
                ErrorHandler.PublishError($"Install{serviceName}", ErrorType.SdkNotInstalled, true, true);
            }
            return SdkType.Unknown;

        }

        private SdkType GetSupportedSdk()
        {
            // Values are split on commas and trimmed, so "AB, CD" yields {"AB", "CD"}; the setting
            // must exist, since Split is called on it directly.
            var seltezaSupportedConfig = new HashSet<string>(
                Array.ConvertAll(ConfigurationManager.AppSettings.Get("SeltezaServiceSupportedBiosIds").Split(','), p => p.Trim())
                );
            var uniwillSupportedConfig = new HashSet<string>(
                Array.ConvertAll(ConfigurationManager.AppSettings.Get("UniwillSupportedBiosIds").Split(','), p => p.Trim())
                );
            // Only the first two characters are compared, so the BIOS string must be at least two
            // characters long.
            var biosId = SysInfo.GetItem(SysItemName.BIOS).Substring(0, 2);

            // Intel is checked first, so an id listed in both settings resolves to Intel.
            if (seltezaSupportedConfig.Contains(biosId))
                return SdkType.Intel;

            if (uniwillSupportedConfig.Contains(biosId))
                return SdkType.Uniwill;

            return SdkType.Unknown;
        }

        private bool ServiceInstalled(string serviceName, out ServiceController svcCtl)
        {
            // Exact, case-sensitive match on ServiceName; svcCtl is null when no service matches.
            svcCtl = Array.Find(ServiceController.GetServices(), s => s.ServiceName == serviceName);
            return svcCtl != null;
        }
        private bool ServiceRunning(ServiceController svcCtl)
        {
            if (svcCtl == null)
                return false;

            // check current status
            if (svcCtl.Status == ServiceControllerStatus.Running)
                return true;
            // wait for service to start
            try
            {
                // Waits for the service to reach Running and throws a timeout after
                // SERVICE_WAIT_TIMEOUT, so a stopped service costs the full minute.
                svcCtl.WaitForStatus(ServiceControllerStatus.Running, SERVICE_WAIT_TIMEOUT);
                return true;
            }
            catch (System.ServiceProcess.TimeoutException e)
            {
                // if wait timed out, return false
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
                // Only a timeout is caught; other exceptions pass up through the constructor.
                return false;
            }
        }

        private List<Feature> GetFeaturesFromSdk(SdkType sdk)
        {
            switch (sdk)
            {
                case SdkType.Intel:
                    return IntelFeatures();
                case SdkType.Uniwill:
                    return UniwillFeatures();
                // Covers Unknown.
                default:
                    return new List<Feature>();
            }
        }

        private List<Feature> IntelFeatures()
        {
            // A new FeatureClient is created here, while the Uniwill path uses the injected
            // client.
            var features = new FeatureClient().GetSupportedFeatures();

            var supportedFeatures = new List<Feature>();
            foreach (var it in features)
            {
                List<Infrastructure.Models.FeatureMgr.FeatureInterfaceType> featureInterfaces = new List<Infrastructure.Models.FeatureMgr.FeatureInterfaceType>();
                foreach(var item in it.SupportedInterfaces)
                {
                    // Numeric cast, which relies on both enums sharing the same underlying values.
                    featureInterfaces.Add((Infrastructure.Models.FeatureMgr.FeatureInterfaceType)item);
                }

                // Type, interfaces, priority and index are copied unchanged, and the output keeps
                // the SDK's order.
                var featureRegion = new Feature(
                     it.Type,
                     featureInterfaces,
                     it.PriorityLevel,
                     it.Index
                );

                supportedFeatures.Add(featureRegion);
            }
            return supportedFeatures;
        }

        private List<Feature> UniwillFeatures()
        {
            List<Feature> FeatureList = new List<Feature>();
            // Depends on Initialize having been called in the constructor.
            var data = _uniwillClient.Client.GetSupportedFeatures();
            foreach (var it in data)
            {

                List<Infrastructure.Models.FeatureMgr.FeatureInterfaceType> featureInterfaces = new List<Infrastructure.Models.FeatureMgr.FeatureInterfaceType>();
                foreach (var item in it.SupportedInterfaces)
                {
                    // Same numeric enum cast as the Intel path.
                    featureInterfaces.Add((Infrastructure.Models.FeatureMgr.FeatureInterfaceType)item);
                }

                var featureRegion = new Feature(
                    it.Type,
                    featureInterfaces,
                    it.PriorityLevel,
                    it.Index
                );
                FeatureList.Add(featureRegion);
            }
            return FeatureList;


        }
    }
}
