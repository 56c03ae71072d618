using System.Drawing;

namespace FeatureMgr.Properties
{
    /// <summary>
    /// FeatureMgr's resources. NUC_icon is the app's icon: the same file as
    /// NucSoftwareStudio.Properties.Resources.NUC_icon, embedded here too.
    /// </summary>
    internal static class Resources
    {
        internal static Icon NUC_icon
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("FeatureMgr.Properties.NUC_icon.ico")); }
        }
    }
}
