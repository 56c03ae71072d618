using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MobilePerformanceMgr.Models;
using MobilePerformanceMgr.Views;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MobilePerformanceMgr;

public partial class MobilePerformanceMgrModule
{
    /// <summary>
    /// For the performance mode feature: one settings manager shared by the card, the detail page
    /// and the tray items, the detail page for navigation, and the card in the feature's place.
    /// The manager is made once start-up is done, when the tray listens, so the tray lists the
    /// presets also when the app starts in the tray with no page shown.
    /// </summary>
    private void LoadRegions(List<Feature> features)
    {
        foreach (var feature in features)
        {
            if (feature.Type == FeatureType.MobilePerformanceMode)
            {
                _containerRegistry.RegisterSingleton<IMobilePerformanceSettingsMgr, MobilePerformanceSettingsMgr>();
                Application.Current?.Dispatcher.BeginInvoke(new Action(() => _containerProvider.Resolve<IMobilePerformanceSettingsMgr>()));
                _containerRegistry.RegisterForNavigation<MobilePerformanceView>(MobilePerformanceTuningConstants.MOBILE_PERFORMANCE_VIEW);
                _regionMgr.RegisterViewWithRegion("ContentRegion" + feature.PriorityLevel + feature.Index, typeof(MobilePerformanceSummaryView));
                break;
            }
        }
    }
}
