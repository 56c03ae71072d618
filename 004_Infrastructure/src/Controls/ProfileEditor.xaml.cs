using System.Windows.Controls;

namespace Infrastructure.Controls
{
    /// <summary>
    /// Adds, renames and deletes a page's profiles through the page's view model.
    /// </summary>
    public partial class ProfileEditor : UserControl
    {
        public ProfileEditor()
        {
            InitializeComponent();
        }
    }
}
