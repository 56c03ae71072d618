using MobileDisplayModeMgr.Interfaces;

namespace MobileDisplayModeMgr.Views
{
    /// <summary>
    /// Interaction logic for MobileDisplayModeSummaryView.xaml
    /// </summary>
    public partial class MobileDisplayModeSummaryView
    {
        public MobileDisplayModeSummaryView(IMobileDisplayModeSettingsMgr settingsMgr)
        {
            InitializeComponent();
            // The injected settings manager is the binding source for every slider in this view.
            DataContext = settingsMgr;
        }
    }
}
