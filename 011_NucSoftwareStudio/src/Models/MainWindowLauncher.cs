/*
 * Brings an already running instance's window to the front. It scans processes with a fixed name
 * for one whose main window title matches exactly, restores that window if minimized, gives it
 * focus and reports whether a match was found.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace NucSoftwareStudio.Models
{
    public static class MainWindowLauncher
    {
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("USER32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        private const int SW_RESTORE = 9;

        public static bool SetRunningAppToForeground(string MainWindowTitle)
        {
            IntPtr hWnd;

            // Try to find and force it into the foreground (SW_RESTORE)
            try
            {
                foreach (Process proc in Process.GetProcessesByName("NucSoftwareStudio"))
                {
                    // Equals is an exact, case-sensitive match; a process with no main window has
                    // an empty title.
                    if (proc.MainWindowTitle.Equals(MainWindowTitle))
                    {
                        hWnd = proc.MainWindowHandle;
                        ShowWindow(hWnd, SW_RESTORE);
                        SetForegroundWindow(hWnd);
                        return true;
                    }

                }
            }

            catch (Exception) { return false; }

            return false;
        }
    }
}
