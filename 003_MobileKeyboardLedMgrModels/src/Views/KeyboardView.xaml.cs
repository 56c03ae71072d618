using MobileKeyboardLedMgr.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MobileKeyboardLedMgr.Views
{
    public partial class KeyboardView : UserControl
    {
        public KeyboardView(IKeyboardProfileManager profileManager)
        {
            InitializeComponent();
            DataContext = profileManager;
        }

        /// <summary>
        /// A slider stores its value while it moves; on release its command (its Tag) sends it.
        /// </summary>
        private void OnSliderReleased(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.Tag as ICommand)?.Execute(null);
        }
    }
}
