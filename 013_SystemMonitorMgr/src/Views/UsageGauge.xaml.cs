namespace SystemMonitorMgr.Views
{
    /// <summary>
    /// The ring gauge of one category's usage and temperature.
    /// </summary>
    public partial class UsageGauge
    {
        public UsageGauge()
        {
            InitializeComponent();
        }
    }
}
