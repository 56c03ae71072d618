using System.Collections.Generic;
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using SystemMonitorMgr.Interfaces;
using SystemMonitorMgr.Models;
using SystemMonitorMgr.Views;
using UniwillSdkClient.Interfaces;

namespace SystemMonitorMgr
{
    /// <summary>
    /// System monitor module: one monitor for the device's SDK, made when the module starts so that
    /// its battery and fan readings flow before the monitor page is opened, and the card that opens
    /// the page.
    /// </summary>
    public class SystemMonitorMgrModule : IModule
    {
        private const string STYLE_PATH = "Styles/SystemMonitorStyles.xaml";
        private IRegionManager _regionMgr;
        private IContainerRegistry _containerRegistry;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _regionMgr = containerProvider.Resolve<IRegionManager>();

            // Strings first: the monitors read some of them once, when their types are first used.
            var resourceManager = containerProvider.Resolve<ICustomResourceManager>();
            resourceManager?.LoadComponentStrings(AssemblyNames.SYSTEM_MONITOR_ASSEMBLY_NAME);
            resourceManager?.LoadComponentStyleDictionary(AssemblyNames.ApplicationPackFromAssemblyName(AssemblyNames.SYSTEM_MONITOR_ASSEMBLY_NAME) + STYLE_PATH);

            // The SDK manager connects the laptop SDK's client only on a laptop, before the features'
            // modules load, so a connected client means the laptop monitor.
            if (containerProvider.Resolve<IUniwillClient>().Client != null)
            {
                _containerRegistry.RegisterSingleton<ISystemMonitor, UniwillSystemMonitor>();
            }
            else
            {
                _containerRegistry.RegisterSingleton<ISystemMonitor, GenericSystemMonitor>();
            }
            containerProvider.Resolve<ISystemMonitor>();

            containerProvider.Resolve<IEventAggregator>().GetEvent<FeaturesEvent>().Subscribe(LoadRegions, true);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Kept to register the monitor once OnInitialized knows the SDK.
            _containerRegistry = containerRegistry;
            containerRegistry.RegisterForNavigation<SystemMonitorView>(nameof(SystemMonitorView));
        }

        private void LoadRegions(List<Feature> features)
        {
            foreach (var feature in features)
            {
                if (feature.Type == FeatureType.SystemMonitor)
                {
                    _regionMgr.RegisterViewWithRegion("ContentRegion" + feature.PriorityLevel + feature.Index, typeof(SystemMonitorSummaryView));
                    break;
                }
            }
        }
    }
}
