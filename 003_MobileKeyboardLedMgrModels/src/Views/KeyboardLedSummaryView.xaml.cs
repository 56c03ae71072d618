using MobileKeyboardLedMgr.Interfaces;
using System.Windows.Controls;

namespace MobileKeyboardLedMgr.Views
{
    public partial class KeyboardLedSummaryView : UserControl
    {
        public KeyboardLedSummaryView(IKeyboardProfileManager profileManager)
        {
            InitializeComponent();
            // The card binds to the same profile manager as the page.
            DataContext = profileManager;
        }
    }
}
