using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using MobileDisplayModeMgr.Interfaces;

namespace MobileDisplayModeMgr.Views
{
    /// <summary>
    /// Interaction logic for MobileDisplayModeView.xaml
    /// </summary>
    public partial class MobileDisplayModeView
    {
        public MobileDisplayModeView(IMobileDisplayModeSettingsMgr settingsMgr)
        {
            InitializeComponent();
            DataContext = settingsMgr;
            // An edit ends when a slider or text box lets go of the mouse or of a key; the edited
            // mode then goes to the device.
            SliderGrid.LostMouseCapture += settingsMgr.UpdateSdk;
            SliderGrid.KeyUp += settingsMgr.UpdateSdk;
        }

        /// <summary>
        /// Rejects typed text containing any non-digit, so a minus sign or decimal point never
        /// reaches the bound text.
        /// </summary>
        private void IntegerValidation_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        
        /// <summary>
        /// Reloads the text from the source, so text the validation rule rejected is replaced by
        /// the last accepted value.
        /// </summary>
        private void RefreshTextBoxValue(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                var binding = textBox.GetBindingExpression(TextBox.TextProperty);
                binding?.UpdateTarget();
            }
        }

        /// <summary>
        /// Clicking the background requests focus for the grid, taking it from a text box being
        /// edited.
        /// </summary>
        private void ChangeFocus(object sender, MouseButtonEventArgs e)
        {
            (sender as Grid)?.Focus();
        }
    }
}
