using System.Windows;

namespace NucSoftwareStudio.Interfaces
{
    /// <summary>
    /// The notification-area icon and its menu; it opens the main window it is given.
    /// </summary>
    public interface ITrayApp
    {
        void SetMainWindow(Window MainWindow);
    }
}
