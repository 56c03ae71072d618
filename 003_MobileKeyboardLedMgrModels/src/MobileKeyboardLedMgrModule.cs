/*
 * Prism module for keyboard lighting. Prism calls RegisterTypes first; it registers the five
 * managers as singletons and keeps the registry. OnInitialized then resolves the region manager,
 * loads the component's strings, registers the custom settings type with its defaults and
 * subscribes LoadRegions to FeaturesEvent. The card and the page are placed only when that event
 * delivers a list with the feature, and LoadRegions needs both stored fields to be set by then.
 */
using System.Collections.Generic;
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MobileKeyboardLedMgr.Interfaces;
using MobileKeyboardLedMgr.Models;
using MobileKeyboardLedMgr.Views;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace MobileKeyboardLedMgr
{
    /// <summary>
    /// Keyboard lighting: one KeyboardProfileManager behind the summary card and the "KeyboardView"
    /// page, placed when the feature list holds the KeyboardColor feature.
    /// </summary>
    public class MobileKeyboardLedMgrModule : IModule
    {
        private IRegionManager _regionMgr;
        private IContainerRegistry _containerRegistry;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _regionMgr = containerProvider.Resolve<IRegionManager>();
            ICustomResourceManager manager = containerProvider.Resolve<ICustomResourceManager>();
            // If no resource manager is resolved, the null checks skip both the strings and the
            // settings type.
            manager?.LoadComponentStrings("MobileKeyboardLedMgr");
            manager?.AddKnownCustomSettingType(typeof(MobileKeyboardLedCustomSettings), MobileKeyboardLedCustomSettings.GetDefaultSettings());
            // Passing true keeps a strong reference to this handler, so the subscription does not
            // lapse when nothing else holds the module.
            containerProvider.Resolve<IEventAggregator>().GetEvent<FeaturesEvent>().Subscribe(LoadRegions, true);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Kept for the navigation registration, which waits for the feature list.
            _containerRegistry = containerRegistry;
            // Singletons, so the card, the page and the other managers share one instance of each.
            containerRegistry.RegisterSingleton<IKeyboardColorManager, KeyboardColorManager>();
            containerRegistry.RegisterSingleton<ISettingsFileManager, SettingsFileManager>();
            containerRegistry.RegisterSingleton<IKeyGroupsFileManager, KeyGroupsFileManager>();
            containerRegistry.RegisterSingleton<IKeyboardPatternManager, KeyboardPatternManager>();
            containerRegistry.RegisterSingleton<IKeyboardProfileManager, KeyboardProfileManager>();
        }

        private void LoadRegions(List<Feature> features)
        {
            foreach (var feature in features)
            {
                if (feature.Type == FeatureType.KeyboardColor)
                {
                    _containerRegistry.RegisterForNavigation<KeyboardView>("KeyboardView");
                    // The region name is built by concatenation: PriorityLevel 1 and Index 2 give
                    // "ContentRegion12".
                    _regionMgr.RegisterViewWithRegion("ContentRegion" + feature.PriorityLevel + feature.Index, typeof(KeyboardLedSummaryView));
                    // Only the first matching feature is placed; any later ones are ignored.
                    break;
                }
            }
        }
    }
}
