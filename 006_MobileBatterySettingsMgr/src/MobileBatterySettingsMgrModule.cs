/*
 * Registers the battery charge limit feature when the module starts. It loads the module's
 * localized strings and registers the charge-limit custom setting type with a default limit of
 * 100. It then places BatteryChargeLimitView in the "BatteryChargeLimitRegion" region. No
 * container types are registered here.
 */
using MobileBatterySettingsMgr.Models;
using MobileBatterySettingsMgr.Views;
using Prism.Ioc;
using Prism.Logging;
using Prism.Modularity;
using UniwillSdkClient.Interfaces;

namespace MobileBatterySettingsMgr
{
    public class MobileBatterySettingsMgrModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var customResourcesManager = containerProvider.Resolve<CustomizationMgr.Interfaces.ICustomResourceManager>();
            
            customResourcesManager?.LoadComponentStrings("MobileBatterySettingsMgr");

            // Registering the setting type is skipped when the resource manager resolves to null.
            // The region registration below still runs.
            if (customResourcesManager != null)
            {
                customResourcesManager.AddKnownCustomSettingType(typeof(BatteryChargeLimitCustomSetting),
                    BatteryChargeLimitCustomSetting.GetDefaultSettingDormeNo());
            }
            
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            regionManager.RegisterViewWithRegion("BatteryChargeLimitRegion", typeof(BatteryChargeLimitView));
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
