using System.Windows.Controls;

namespace MobileBatterySettingsMgr.Views
{
    /// <summary>
    /// Interaction logic for SliderArm.xaml
    /// </summary>
    public partial class SliderArm : UserControl
    {
        /// <summary>
        /// Hosts the slider arm drawn by the "Up" path.
        /// </summary>
        public SliderArm()
        {
            InitializeComponent();
        }
    }
}
