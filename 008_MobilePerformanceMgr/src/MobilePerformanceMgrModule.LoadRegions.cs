using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MobilePerformanceMgr.Models;
using MobilePerformanceMgr.Views;
using Prism.Ioc;
using System.Collections.Generic;

namespace MobilePerformanceMgr;

public partial class MobilePerformanceMgrModule
{
    /// <summary>
    /// For the performance mode feature: one settings manager shared by the card, the detail page
    /// and the tray items, the detail page for navigation, and the card in the feature's place.
    /// </summary>
    private void LoadRegions(List<Feature> features)
    {
        foreach (var feature in features)
        {
            if (feature.Type == FeatureType.MobilePerformanceMode)
            {
                _containerRegistry.RegisterSingleton<IMobilePerformanceSettingsMgr, MobilePerformanceSettingsMgr>();
                _containerRegistry.RegisterForNavigation<MobilePerformanceView>(MobilePerformanceTuningConstants.MOBILE_PERFORMANCE_VIEW);
                _regionMgr.RegisterViewWithRegion("ContentRegion" + feature.PriorityLevel + feature.Index, typeof(MobilePerformanceSummaryView));
                break;
            }
        }
    }
}
