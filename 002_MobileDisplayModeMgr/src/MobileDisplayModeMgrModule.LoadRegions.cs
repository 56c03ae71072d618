using System.Collections.Generic;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MobileDisplayModeMgr.Views;
using Prism.Ioc;

namespace MobileDisplayModeMgr
{
    public partial class MobileDisplayModeMgrModule
    {
        private const string DETAIL_VIEW_NAME = "MobileDisplayModeView";

        /// <summary>
        /// For the first display-mode feature, registers the detail page for navigation and puts the
        /// card in the feature's place, "ContentRegion" + PriorityLevel + Index.
        /// </summary>
        private void LoadRegions(List<Feature> features)
        {
            foreach (var feature in features)
            {
                if (feature.Type == FeatureType.MobileDisplayMode)
                {
                    _containerRegistry.RegisterForNavigation<MobileDisplayModeView>(DETAIL_VIEW_NAME);
                    _regionMgr.RegisterViewWithRegion("ContentRegion" + feature.PriorityLevel + feature.Index, typeof(MobileDisplayModeSummaryView));
                    break;
                }
            }
        }
    }
}
