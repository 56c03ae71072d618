namespace SystemMonitorMgr.Views
{
    /// <summary>
    /// The monitor page: hardware, fans, battery and one card per category with its usage gauge.
    /// </summary>
    public partial class SystemMonitorView
    {
        public SystemMonitorView()
        {
            InitializeComponent();
        }
    }
}
