using System.Windows;
using MobileBatterySettingsMgr.ViewModels;

namespace MobileBatterySettingsMgr.Views
{
    /// <summary>
    /// Interaction logic for BatteryChargeLimitView.xaml
    /// </summary>
    public partial class BatteryChargeLimitView
    {
        public BatteryChargeLimitView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The limit moved on the slider goes to the device when the slider is let go.
        /// </summary>
        private void CommitLimit(object sender, RoutedEventArgs e)
        {
            (DataContext as BatteryChargeLimitViewModel)?.SetBatteryChargingLevel?.Execute();
        }
    }
}
