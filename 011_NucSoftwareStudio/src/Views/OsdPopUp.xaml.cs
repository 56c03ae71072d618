namespace NucSoftwareStudio.Views
{
    /// <summary>
    /// Interaction logic for OsdPopUp.xaml
    /// </summary>
    public partial class OsdPopUp
    {
        /// <summary>
        /// Window that holds the brief on-screen message for a hotkey change.
        /// </summary>
        public OsdPopUp()
        {
            InitializeComponent();
        }
    }
}
