using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NucLedMgr.Arduino.Models;

namespace NucLedMgr.Arduino.Views
{
    /// <summary>
    /// Interaction logic for ArduinoLedControl.xaml
    /// </summary>
    public partial class ArduinoLedControl : UserControl
    {
        public ArduinoLedControl()
        {
            // Loads the XAML and creates named elements such as BrightnessSlider.
            InitializeComponent();
        }

        /// <summary>
        /// Dragging a hue slider only sets the colour; letting go sends the zone's colours.
        /// </summary>
        private void HueSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ((ArduinoColorPickerData)((FrameworkElement)sender).DataContext).SelectedColorValueChanged(sender, e);
        }
    }
}
