using System;
using System.Windows;

namespace Infrastructure.Helpers
{
    public static class WindowHelper
    {
        /// <summary>
        /// Runs the action on the application's main window, on the UI thread; without a main window
        /// nothing runs.
        /// </summary>
        public static void AccessMainWindow(Action<Window> action)
        {
            Application application = Application.Current;
            application?.Dispatcher.Invoke(() =>
            {
                if (application.MainWindow != null)
                {
                    action(application.MainWindow);
                }
            });
        }
    }
}
