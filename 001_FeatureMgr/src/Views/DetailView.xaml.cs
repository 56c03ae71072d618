namespace FeatureMgr.Views
{
    /// <summary>
    /// The frame of every feature page: its title, the way back home and the page itself.
    /// </summary>
    public partial class DetailView
    {
        public DetailView()
        {
            InitializeComponent();
        }
    }
}
