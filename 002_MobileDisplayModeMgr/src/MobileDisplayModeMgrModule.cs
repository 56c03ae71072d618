/*
 * Registers the display mode settings manager as one shared instance. On initialization it
 * subscribes to the features event, loads the component's style dictionary and strings, and
 * registers its custom setting types with the resource manager. Prism calls RegisterTypes before
 * OnInitialized, so the singleton is registered before any view resolves it.
 */
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Collections.Generic;
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MobileDisplayModeMgr.Interfaces;
using MobileDisplayModeMgr.Models;
using MobileDisplayModeMgr.ViewModels;
using UniwillSdkClient.UniwillService;

namespace MobileDisplayModeMgr
{
    public partial class MobileDisplayModeMgrModule : IModule
    {
        private const string STYLE_PATH = "Styles/MobileDisplayModeStyles.xaml";
        /// <summary>
        /// Pack URI of the style dictionary: the assembly's application pack prefix followed by the
        /// relative STYLE_PATH.
        /// </summary>
        private static readonly string RESOURCE_DICTIONARY_PATH = AssemblyNames.ApplicationPackFromAssemblyName("MobileDisplayModeMgr") + STYLE_PATH;
        private IRegionManager _regionMgr;
        private IContainerRegistry _containerRegistry;
        public void OnInitialized(IContainerProvider containerProvider)
        {
            _regionMgr = containerProvider.Resolve<IRegionManager>();

            var ev = containerProvider.Resolve<IEventAggregator>();
            // The second argument keeps a strong reference to the handler, so the subscription
            // stays alive without the module being referenced elsewhere.
            ev.GetEvent<FeaturesEvent>().Subscribe(LoadRegions, true);

            ICustomResourceManager resourceManager = containerProvider.Resolve<ICustomResourceManager>();
            resourceManager?.LoadComponentStyleDictionary(RESOURCE_DICTIONARY_PATH);
            resourceManager?.LoadComponentStrings("MobileDisplayModeMgr");
            resourceManager?.AddKnownCustomSettingType(typeof(MobileDisplayModeCustomSettings), MobileDisplayModeCustomSettings.GetDefaultSettingsDormeNo());

            // With no resource manager, the null-conditional calls above do nothing, and this
            // return skips registering the two display mode types.
            if (resourceManager == null)
            {
                return;
            }

            resourceManager.AddKnownCustomSettingTypes(new List<System.Type>()
            {
                typeof(DisplayMode),
                typeof(DisplayModeType)
            });
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            _containerRegistry = containerRegistry;
            // One instance for the card and the detail page, so the device is set up once.
            containerRegistry.RegisterSingleton<IMobileDisplayModeSettingsMgr, MobileDisplayModeSettingsMgr>();
        }
    }
}
