namespace FeatureMgr.Views
{
    /// <summary>
    /// The home page: rows of feature cards, filled through their regions.
    /// </summary>
    public partial class ProfilesView
    {
        public ProfilesView()
        {
            InitializeComponent();
        }
    }
}
