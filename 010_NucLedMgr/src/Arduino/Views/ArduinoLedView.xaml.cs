using System.Windows.Controls;

namespace NucLedMgr.Arduino.Views
{
    /// <summary>
    /// Interaction logic for ArduinoLedView.xaml
    /// </summary>
    public partial class ArduinoLedView : UserControl
    {
        public ArduinoLedView()
        {
            // Loads the XAML and creates named elements such as ProfEditor.
            InitializeComponent();
        }
    }
}
