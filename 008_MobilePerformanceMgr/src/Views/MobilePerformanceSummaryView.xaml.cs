/*
 * Builds the summary view from its markup and binds it to the injected settings manager, so its
 * XAML bindings read that manager's properties.
 */
using MobilePerformanceMgr.Models;

/**
 * Code-Behind file for MobilePerformanceSummaryView.xaml.
 **/
namespace MobilePerformanceMgr.Views;

public partial class MobilePerformanceSummaryView
{
    public MobilePerformanceSummaryView(IMobilePerformanceSettingsMgr settingsMgr)
    {
        InitializeComponent();
        this.DataContext = settingsMgr;
    }
}
