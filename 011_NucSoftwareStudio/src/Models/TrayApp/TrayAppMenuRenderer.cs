using System.Drawing;
using System.Windows.Forms;

namespace NucSoftwareStudio.Models.TrayApp
{
    /// <summary>
    /// Draws the tray menu in the system's menu font; each item keeps its own text colour.
    /// </summary>
    public class TrayAppMenuRenderer : ToolStripProfessionalRenderer
    {
        public static readonly Font MenuFont = SystemFonts.MenuFont;
    }
}
