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
            // An edit ends when a slider lets go of the mouse or of a key; the edited mode then goes
            // to the device.
            foreach (var slider in new[] { OnBatteryBrightnessSlider, PluggedInBrightnessSlider, ColorTempSlider, ContrastSlider })
            {
                slider.LostMouseCapture += settingsMgr.UpdateSdk;
                slider.KeyUp += settingsMgr.UpdateSdk;
            }
        }
    }
}
