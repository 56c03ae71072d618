using System;
using System.Collections.Generic;
using System.Windows;
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MelbeLio.Arduino.Interface;
using NucLedMgr.Arduino.Interfaces;
using NucLedMgr.Arduino.Models;
using NucLedMgr.Arduino.Views;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.Interfaces;
using NucLedMgr.WMI.Models;
using NucLedMgr.WMI.Views;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace NucLedMgr
{
    /// <summary>
    /// Chassis LED module. The models that only the Arduino stack knows get the Arduino LED
    /// controller; every other model gets the LEDs of the WMI LED service. Only one stack is
    /// registered, since both keep their profiles in the same LedProfiles folder.
    /// </summary>
    public class NucLedMgrModule : IModule
    {
        private IRegionManager _regionMgr;
        private IContainerRegistry _containerRegistry;
        private IContainerProvider _containerProvider;
        private bool _arduino;

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Kept because navigation registration happens when the feature list arrives.
            _containerRegistry = containerRegistry;

            NucType nucType = ArduinoPatternManager.GetNucType();
            _arduino = nucType == NucType.Beast || nucType == NucType.Dragon;

            // Single instances: the card and the detail page share the manager and the colours.
            if (_arduino)
            {
                containerRegistry.RegisterSingleton<IArduinoClient, ArduinoSerialClient>();
                containerRegistry.RegisterSingleton<IColorManager, ArduinoColorManager>();
                containerRegistry.RegisterSingleton<IArduinoPatternManager, ArduinoPatternManager>();
            }
            else
            {
                containerRegistry.RegisterSingleton<IColorManager, WmiColorManager>();
                containerRegistry.RegisterSingleton<ISettingsManager, SettingsManager>();
            }
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
            _regionMgr = containerProvider.Resolve<IRegionManager>();
            containerProvider.Resolve<IEventAggregator>().GetEvent<FeaturesEvent>().Subscribe(LoadRegions, true);
            containerProvider.Resolve<ICustomResourceManager>()?.LoadComponentStrings("NucLedMgr");
        }

        /// <summary>
        /// The manager is made once the app's start-up is done (the tray exists then), not with
        /// the card, so the tray gets the LED profiles also when the app starts in the tray.
        /// </summary>
        private void LoadRegions(List<Feature> features)
        {
            foreach (var feature in features)
            {
                if (feature.Type == FeatureType.AffirmationLed)
                {
                    string region = "ContentRegion" + feature.PriorityLevel + feature.Index;
                    if (_arduino)
                    {
                        _containerRegistry.RegisterForNavigation<ArduinoLedView>("ArduinoLedView");
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => _containerProvider.Resolve<IArduinoPatternManager>()));
                        _regionMgr.RegisterViewWithRegion(region, typeof(ArduinoLedSummaryView));
                    }
                    else
                    {
                        _containerRegistry.RegisterForNavigation<NucLedView>("NucLedView");
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => _containerProvider.Resolve<ISettingsManager>()));
                        _regionMgr.RegisterViewWithRegion(region, typeof(WmiLedSummaryView));
                    }
                    break;
                }
            }
        }
    }
}
