using System.Windows.Controls;

namespace NucLedMgr.WMI.Views
{
    /// <summary>
    /// Interaction logic for WmiLedSummaryView.xaml
    /// </summary>
    public partial class WmiLedSummaryView : UserControl
    {
        public WmiLedSummaryView()
        {
            InitializeComponent();
        }
    }
}
