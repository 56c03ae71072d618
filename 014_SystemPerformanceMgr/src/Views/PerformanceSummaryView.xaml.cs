namespace SystemPerformanceMgr.Views
{
    /// <summary>
    /// The performance card on the home page.
    /// </summary>
    public partial class PerformanceSummaryView
    {
        public PerformanceSummaryView()
        {
            InitializeComponent();
        }
    }
}
