using System.Drawing;

namespace NucSoftwareStudio.Models.TrayApp
{
    /// <summary>
    /// Text colours of the tray menu: the active LED profile stands out from the other items.
    /// </summary>
    public static class TrayAppColorTable
    {
        public static readonly Color TRAY_MENU_TEXT_COLOR = SystemColors.MenuText;
        public static readonly Color TRAY_MENU_TEXT_CURRENTLY_ACTIVE_COLOR = SystemColors.HotTrack;
    }
}
