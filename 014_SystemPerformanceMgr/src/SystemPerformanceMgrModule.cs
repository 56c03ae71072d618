using System;
using System.Collections.Generic;
using System.Windows;
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MelbeLio.PerformanceTuning;
using MelbeLio.PerformanceTuning.Interface;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using SystemPerformanceMgr.Interfaces;
using SystemPerformanceMgr.Models;
using SystemPerformanceMgr.Views;
using static SystemPerformanceMgr.Constants.PerformanceTuningConstants;

namespace SystemPerformanceMgr
{
    /// <summary>
    /// Desktop performance and fan modes: the card on the home page, the performance page, and the
    /// one performance mode manager that both pages and the tray menu share.
    /// </summary>
    public class SystemPerformanceMgrModule : IModule
    {
        private IRegionManager _regionMgr;
        private IContainerProvider _containerProvider;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
            _regionMgr = containerProvider.Resolve<IRegionManager>();
            containerProvider.Resolve<IEventAggregator>().GetEvent<FeaturesEvent>().Subscribe(LoadRegions, true);
            containerProvider.Resolve<ICustomResourceManager>()?.LoadComponentStrings(AssemblyNames.SYSTEM_PERFORMANCE_ASSEMBLY_NAME);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IPerformanceTuningClient, PerformanceTuningClient>();
            containerRegistry.RegisterSingleton<INucPerformanceModeManager, SeltezaPerformanceModeManager>();
            containerRegistry.RegisterForNavigation<PerformanceView>(PERFORMANCE_VIEW);
        }

        private void LoadRegions(List<Feature> features)
        {
            foreach (var feature in features)
            {
                if (feature.Type == FeatureType.SystemPerformanceMode)
                {
                    _regionMgr.RegisterViewWithRegion("ContentRegion" + feature.PriorityLevel + feature.Index, typeof(PerformanceSummaryView));
                    // The manager restores the last profile and fan mode and lists the profiles in the
                    // tray when it is made; it is made once start-up is over, when the tray listens,
                    // also when the app starts in the tray with no page shown.
                    Application.Current?.Dispatcher.BeginInvoke(new Action(() => _containerProvider.Resolve<INucPerformanceModeManager>()));
                    break;
                }
            }
        }
    }
}
