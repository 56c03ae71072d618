/*
 * Code-behind for the summary view; it only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace NucLedMgr.Arduino.Views
{
    /// <summary>
    /// Interaction logic for ArduinoLedSummaryView.xaml
    /// </summary>
    public partial class ArduinoLedSummaryView : UserControl
    {
        public ArduinoLedSummaryView()
        {
            InitializeComponent();
        }
    }
}
