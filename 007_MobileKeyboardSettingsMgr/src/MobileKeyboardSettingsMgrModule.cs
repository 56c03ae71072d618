/*
 * Prism module that adds the mobile system settings page once the feature list arrives.
 * RegisterTypes keeps the container registry. OnInitialized keeps the region manager, loads this
 * component's strings, registers the custom settings type with its all-false defaults and
 * subscribes to FeaturesEvent. LoadRegions reads both stored references later, so they must be set
 * before that event is published.
 */
using System;
using System.Collections.Generic;
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MobileKeyboardSettingsMgr.Models;
using MobileKeyboardSettingsMgr.Views;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace MobileKeyboardSettingsMgr
{
    public class MobileKeyboardSettingsMgrModule : IModule
    {
        private IRegionManager _regionMgr;
        private IContainerRegistry _containerRegistry;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _regionMgr = containerProvider.Resolve<IRegionManager>();
            // The true argument keeps a strong reference to the handler, so the subscription lives
            // as long as the event aggregator does.
            containerProvider.Resolve<IEventAggregator>().GetEvent<FeaturesEvent>().Subscribe(LoadRegions, true);
            ICustomResourceManager manager = containerProvider.Resolve<ICustomResourceManager>();
            manager?.LoadComponentStrings("MobileKeyboardSettingsMgr");

            manager?.AddKnownCustomSettingType(typeof(MobileKeyboardCustomSettings),
                MobileKeyboardCustomSettings.GetDefaultSettingDormeNo());
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            _containerRegistry = containerRegistry;
        }

        private void LoadRegions(List<Feature> features)
        {
            foreach (var feature in features)
            {
                // Only the first feature of a matching type that offers the System interface gets
                // the view; the break stops the loop, so later matches add nothing.
                if ((feature.Type == FeatureType.SullyMk2 || feature.Type == FeatureType.BonobonMk1 || feature.Type == FeatureType.BonobonMk1_Confirmed) &&
                    feature.SupportedInterfaces.Contains(FeatureInterfaceType.System))
                {
                    // Navigation Pages
                    _containerRegistry.RegisterForNavigation<MobileSystemSettingsView>(KeyboardSettingsConstants.MOBILE_SYSTEM_SETTINGS_VIEW);
                    _regionMgr.RegisterViewWithRegion("ContentRegion" + feature.PriorityLevel + feature.Index, typeof(MobileSystemSettingsView));
                    break;
                }
            }
        }
    }
}
