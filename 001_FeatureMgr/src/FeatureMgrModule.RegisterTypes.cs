using FeatureMgr.Interfaces;
using FeatureMgr.Models;
using FeatureMgr.Views;
using Prism.Ioc;
using UniwillSdkClient;
using UniwillSdkClient.Interfaces;

namespace FeatureMgr
{
    public partial class FeatureMgrModule
    {
        /// <summary>
        /// The SDK client, the SDK manager and the feature manager are single instances: the SDK
        /// manager hooks the error handler once, and the feature list is shared.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IUniwillClient, UniwillClient>();
            containerRegistry.RegisterSingleton<ISdkManager, SdkManager>();
            containerRegistry.RegisterSingleton<IFeatureManager, FeatureManager>();
            containerRegistry.RegisterForNavigation<ProfilesView>("ProfilesView");
            containerRegistry.RegisterForNavigation<DetailView>("DetailView");
        }
    }
}
