using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using Prism.Modularity;
using FeatureMgr.Interfaces;

namespace FeatureMgr.Models
{
    using FeatureMgr.Enums;
    using Infrastructure.Models;
    using Infrastructure.Models.FeatureMgr;
    using AllFeaturesEvent = Infrastructure.Events.FeaturesEvent;
    using ContentRegionsEvent = Events.ContentRegionsEvent;
    using UnsupportedPlatformEvent = Infrastructure.Events.UnsupportedPlatformEvent;
    
    /// <summary>
    /// This class determine which features are supported and which underlying
    /// Sdk(s) will be used to implement support for these features.
    /// </summary>
    public class FeatureManager : IFeatureManager
    {
        #region Members

        private readonly ISdkManager _sdkManager;
        private readonly IEventAggregator _events;
        private readonly IModuleManager _moduleManager;
        private List<Feature> _supported = new List<Feature>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the FeatureMgr.Models.FeatureManager class
        /// </summary>
        /// <param name="events">Event Aggregator</param>
        /// <param name="moduleManager">Prism's Module Manager interface</param>
        /// <param name="sdkManager">The class that Initializes the SDKs in the background.</param>
        public FeatureManager(IEventAggregator events, IModuleManager moduleManager,
            ISdkManager sdkManager)
        {
            _sdkManager = sdkManager;
            _events = events;
            _moduleManager = moduleManager;
        }
        #endregion

        #region IFeatureManager Implementation
        /// <summary>
        /// Determines which features are supported and calls for their modules to be loaded
        /// </summary>
        public void LoadFeatures()
        {
            GetSupportedFeatures();

            // With nothing supported, only the unsupported event goes out and no regions or
            // modules are loaded.
            if (_supported == null || _supported.Count == 0)
            {
                _events.GetEvent<UnsupportedPlatformEvent>().Publish();
                return;
            }

            // Publish the content regions list to the profiles view model.
            _events.GetEvent<ContentRegionsEvent>().Publish(GetContentRegions());

            // Load both feature page and card modules
            LoadFeatureModules();
        }

        /// <summary>
        /// Dynamically generate request content regions for proper placments of cards on ProfilesView 
        /// </summary>
        /// <returns>Returns a list of content regions to be used by ProfilesViewModel</returns>
        private List<Tuple<int, List<string>>> GetContentRegions()
        {
            List<Tuple<int, List<string>>> regions = new List<Tuple<int, List<string>>>();
            List<string> buttonContentRegions = new List<string>();
            List<string> primaryContentRegions = new List<string>();
            List<string> secondaryContentRegions = new List<string>();
            //Process each of the supported features content regions and create a new list to
            //send to the ProfileViewModel about content regions
            List<Feature> supportedFeatures = _supported.OrderBy(f => f.PriorityLevel).ThenBy(f => f.Index).ToList();
            for (int i = 0; i < supportedFeatures.Count; i++)
            {
                // Two features with the same priority and index share one region, so only the
                // first adds its name. For example priority 1 index 0 gives "ContentRegion10"
                // once.
                if (i > 0 && supportedFeatures[i].PriorityLevel == supportedFeatures[i - 1].PriorityLevel && supportedFeatures[i].Index == supportedFeatures[i - 1].Index)
                    continue;
                // Only priorities 0, 1 and 2 get a region; any other level is skipped and its card
                // has no place on the page.
                switch(supportedFeatures[i].PriorityLevel)
                {
                    case 0:
                        buttonContentRegions.Add("ContentRegion" + supportedFeatures[i].PriorityLevel.ToString() + supportedFeatures[i].Index.ToString());
                        break;
                    case 1:
                        primaryContentRegions.Add("ContentRegion" + supportedFeatures[i].PriorityLevel.ToString() + supportedFeatures[i].Index.ToString());
                        break;
                    case 2:
                        secondaryContentRegions.Add("ContentRegion" + supportedFeatures[i].PriorityLevel.ToString() + supportedFeatures[i].Index.ToString());
                        break;
                }
            }
            //If there are less than 4 cards total and the number of secondary cards is equal to 1
            //Set the final secondary card as a primary card
            //This is done to make the design more appealling by making use of the entire viewport space
            //Making the final card take up the entire secondary card column makes the column and overall design look unbalanced
            if(buttonContentRegions.Count + primaryContentRegions.Count + secondaryContentRegions.Count < 4 
                && secondaryContentRegions.Count == 1)
            {
                // The new name uses the primary count before the add, so it follows the existing
                // primary regions; the features are then moved to that same index.
                primaryContentRegions.Add("ContentRegion" + 1 + primaryContentRegions.Count.ToString());
                for(int i = 0; i < supportedFeatures.Count; i++)
                {
                    if(supportedFeatures[i].PriorityLevel == 2)
                    {
                        // This changes the Feature objects themselves, not a copy, so the shared
                        // supported list reflects the promotion for later consumers.
                        supportedFeatures[i].PriorityLevel = 1;
                        supportedFeatures[i].Index = primaryContentRegions.Count - 1;
                    }
                }
                secondaryContentRegions.Clear();
            }
            // The tuple key is the row, 0 buttons, 1 primary, 2 secondary;
            // ProfilesViewModel.LoadRegions switches on these same numbers.
            regions.Add(new Tuple<int, List<string>>(0, buttonContentRegions));
            regions.Add(new Tuple<int, List<string>>(1, primaryContentRegions));
            regions.Add(new Tuple<int, List<string>>(2, secondaryContentRegions));
            return regions;
        }

        /// <summary>
        /// Determines which features are supported in the current platform and sets list
        /// of supported features.
        /// </summary>
        private void GetSupportedFeatures()
        {
            // This takes the SDK manager's list by reference, so the removals below also change
            // that list.
            _supported = _sdkManager.SupportedFeatures;

            // Do additional filtering here to remove supported features that are not reqired to be
            // supported in SELTEZA
            RemoveFeaturesNotYetSupportedInSelteza();
        }

        /// <summary>
        /// Removes the features from the supported features list that are not yet supported or
        /// required for SELTEZA
        /// </summary>
        private void RemoveFeaturesNotYetSupportedInSelteza()
        {
            // NUC supports Mobile Display Mode on both SDKs
            // Due to the above, it was possible that NUC could be listed as 
            // happy. This prevented the happy user page from displaying. Here,
            // we make sure Mobile Display Mode is only kept when it is supported in overdrive.
            _supported.RemoveAll(x => x.Type == FeatureType.MobileDisplayMode &&
            !x.SupportedInterfaces.Contains(FeatureInterfaceType.Overdrive));

            // Neither SDK has the ability to sync LEDs to the system execution speed, yet
            // the feature is reported as supported.
            _supported.RemoveAll(x => x.Type == FeatureType.UtilizationRatio);

            // We cannot listen for Mobile Display Mode changers on either Sdk
            // We get the feature anyway, because we implement support for it in NUC.
            _supported.RemoveAll(x => x.Type == FeatureType.MobileDisplayModeNotifications);

            //There are dependencies on performance mode support for system monitor
            //move the system monitor card out of the button row when few features are supported

            if (_supported.Count <= 5)
            {
                var systemMonitor = _supported.Find(f => f.Type == FeatureType.SystemMonitor);
                if (systemMonitor?.PriorityLevel == 0)
                {
                    systemMonitor.PriorityLevel = 2;
                }
            }
        }

        /// <summary>
        /// Ask Prism's Module Manager to load Feature Modules
        /// </summary>
        private void LoadFeatureModules()
        {
            // Several feature types load the same module, so a module may be requested more than
            // once in this loop.
            foreach (var feature in _supported)
            {
                //switch on the feature type and find and load the associated module.
                //Once they find the correct instance, the module populates the card 
                //representing management of the supported feature and notifies the feature manager
                //that it is supported and tell use what interface is supported in the current platform.
                switch (feature.Type)
                {
                    case FeatureType.UserPresence:
                        _moduleManager.LoadModule("UserPresenceMgrModule");
                        break;
                    case FeatureType.MobileDisplayMode:
                        // The first test is implied by the second; the module loads only for the
                        // Uniwill SDK.
                        if (_sdkManager.Sdk != SdkType.Intel && 
                            _sdkManager.Sdk == SdkType.Uniwill)
                        {
                            _moduleManager.LoadModule("MobileDisplayModeMgrModule");
                        }
                        break;
                    case FeatureType.PerfPresenceMobile:
                    case FeatureType.PowerStatePresenceMobile:
                    case FeatureType.BatteryStatePresenceMobile:
                    case FeatureType.BackLightPresence:
                        _moduleManager.LoadModule("MobileKeyboardSettingsMgrModule");
                        _moduleManager.LoadModule("MobileBatterySettingsMgrModule");
                        break;
                    case FeatureType.KeyboardColor:
                        _moduleManager.LoadModule("MobileKeyboardLedMgrModule");
                        break;
                    case FeatureType.MobileLightBarColor:
                        _moduleManager.LoadModule("MobileLightBarLedMgrModule");
                        break;
                    case FeatureType.MobilePerformanceMode:
                    case FeatureType.MobilePerformanceModeNotifications:
                    case FeatureType.SystemPerformanceMode:
                        // The module depends on the SDK: Intel loads the system module,
                        // Uniwill the mobile one, and any other value loads nothing.
                        if (_sdkManager.Sdk == SdkType.Intel)
                        {
                            _moduleManager.LoadModule("SystemPerformanceMgrModule");
                        }
                        else if (_sdkManager.Sdk == SdkType.Uniwill)
                        {
                            _moduleManager.LoadModule("MobilePerformanceMgrModule");
                        }
                        break;
                    case FeatureType.SystemMonitor:
                        _moduleManager.LoadModule("SystemMonitorMgrModule");
                        break;
                    case FeatureType.MobileLightBarAlert:
                        if(_sdkManager.Sdk == SdkType.Intel)
                        {
                            _moduleManager.LoadModule("AlexaLightBarMgrModule");
                        }
                        break;
                    case FeatureType.AffirmationLed:
                        _moduleManager.LoadModule("NucLedMgrModule");
                        break;
                    default:
                        break;
                }//end switch()
            }//end foreach() loop

            // The full list is published after all load requests, including types that loaded no
            // module.
            _events.GetEvent<AllFeaturesEvent>().Publish(_supported);

        }// end private void LoadFeatureModules()

        /// <summary>
        /// Get the current list or supported features
        /// </summary>
        /// <returns>Supported feature list</returns>
        public List<Feature> GetFeatureList()
        {
            return _supported;
        }

        #endregion
    }
}
