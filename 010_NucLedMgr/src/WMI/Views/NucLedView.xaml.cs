using System.Windows.Controls;

namespace NucLedMgr.WMI.Views
{
    /// <summary>
    /// Interaction logic for NucLedView.xaml
    /// </summary>
    public partial class NucLedView : UserControl
    {
        public NucLedView()
        {
            InitializeComponent();
        }
    }
}
