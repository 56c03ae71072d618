using CustomizationMgr.Interfaces;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace FeatureMgr
{
    /// <summary>
    /// Feature Manager module. Use a pub-sub event to pass the supported features into interested modules.
    /// </summary>
    public partial class FeatureMgrModule : IModule
    {
        /// <summary>
        /// Publis the supported feature types to interested modules.
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Publish that profile manager uses the FeatureSettings type for profiles data
            containerProvider.Resolve<IEventAggregator>().GetEvent<Infrastructure.Events.FeatureProfileTypeEvent>().Publish(typeof(Infrastructure.Models.FeatureSettings));

            // Load Localized Content
            // before the navigation below: the profiles page reads its text as it is built.
            containerProvider.Resolve<ICustomResourceManager>()?.LoadComponentStrings("FeatureMgr");

            // Navigate to the profiles feature page
            containerProvider.Resolve<IRegionManager>().Regions["MainContentRegion"].RequestNavigate("ProfilesView");
        }
    }
}
