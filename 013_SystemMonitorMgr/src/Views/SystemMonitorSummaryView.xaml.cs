namespace SystemMonitorMgr.Views
{
    /// <summary>
    /// The system monitor card on the home page.
    /// </summary>
    public partial class SystemMonitorSummaryView
    {
        public SystemMonitorSummaryView()
        {
            InitializeComponent();
        }
    }
}
