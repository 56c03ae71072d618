namespace MobileKeyboardSettingsMgr.Views
{
    /// <summary>
    /// Interaction logic for MobileSystemSettingsView.xaml
    /// </summary>
    public partial class MobileSystemSettingsView
    {
        public MobileSystemSettingsView()
        {
            InitializeComponent();
        }
    }
}
