using System.Windows;
using System.Windows.Controls;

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
    }
}
