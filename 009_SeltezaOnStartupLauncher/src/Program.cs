/*
 * Starts one of two programs depending on the command line. With no arguments it runs a hidden
 * command prompt, feeds it one line that starts a program in tray mode, and exits without waiting.
 * With the single argument "aurora" it first tries to bring an existing Aurora window to the front
 * through SetRunningAppToForeground. Only if that reports no running process and the install
 * folder exists does it start the executable elevated. Any other arguments do nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace SeltezaOnStartupLauncher
{
    class Program
    {
        private const string LAUNCH_AS_ADMIN_VERB = "runas";
        private const string COMMAND_PROMPT_EXECUTABLE_NAME = "cmd.exe";
        private const string LAUNCH_SELTEZA_TO_TRAY_PARAMETERS = "NucSoftwareStudio.exe tray";
        private const string LAUNCH_PROJECT_AURORA_PARAMETER = "aurora";
        private const string PROJECT_AURORA_INSTALL_DIRECTORY = @"C:\Program Files\Aurora\";
        /// <summary>
        /// Resolves to C:\Program Files\Aurora\Aurora.exe; the constant it uses may be declared
        /// below because constants do not depend on field initialization order.
        /// </summary>
        private static readonly string PROJECT_AURORA_EXECUTABLE = Path.Combine(PROJECT_AURORA_INSTALL_DIRECTORY, PROJECT_AURORA_PROCESS_NAME + ".exe");
        private const string PROJECT_AURORA_PROCESS_NAME = "Aurora";
        private const string PROJECT_AURORA_MAIN_WINDOW_NAME = "Aurora";
        /// <summary>
        /// Win32 show command that restores a minimized window to its previous size and position.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("USER32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                // Run through cmd instead of launching Selteza directly, to start it minimized to the tray
                Process seltezaProcess = new Process
                {
                    StartInfo =
                    {
                        FileName = COMMAND_PROMPT_EXECUTABLE_NAME,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true,
                        UseShellExecute = false
                    }
                };

                seltezaProcess.Start();
                // cmd runs this line as if it were typed, so the executable is found through cmd's
                // working directory and PATH.
                seltezaProcess.StandardInput.WriteLine(LAUNCH_SELTEZA_TO_TRAY_PARAMETERS);
                seltezaProcess.StandardInput.Flush();
                // Closing input gives cmd end of input, so it exits after the one command; the
                // redirected output is never read.
                seltezaProcess.StandardInput.Close();
                return;
            }

            // Launch Project Aurora
            if (args.Length == 1 && args[0] == LAUNCH_PROJECT_AURORA_PARAMETER && Directory.Exists(PROJECT_AURORA_INSTALL_DIRECTORY) && !SetRunningAppToForeground(PROJECT_AURORA_MAIN_WINDOW_NAME, PROJECT_AURORA_PROCESS_NAME)) // Launch/Show Project Aurora
            {
                // The elevation verb only takes effect with shell execute, which is why
                // UseShellExecute is true here.
                Process auroraProcess = new Process
                {
                    StartInfo =
                    {
                        FileName = PROJECT_AURORA_EXECUTABLE,
                        UseShellExecute = true,
                        Verb = LAUNCH_AS_ADMIN_VERB
                    }
                };

                auroraProcess.Start();
            }
        }

        /// <summary>
        /// Set a processes window to the foreground.
        /// </summary>
        public static bool SetRunningAppToForeground(string MainWindowTitle, string ProcessName)
        {
            // The caller treats any process with this name as already handled, even when no window
            // title matched.
            bool bProcessExists = false;

            try
            {
                Process[] processes = Process.GetProcessesByName(ProcessName);
                if (processes.Length > 0)
                {
                    bProcessExists = true;
                }
                foreach (Process process in processes)
                {
                    // The title must match exactly, so a process with the right name but a
                    // different or empty title is skipped.
                    if (process.MainWindowTitle.Equals(MainWindowTitle))
                    {
                        // Get the main window handle.
                        IntPtr p = process.MainWindowHandle;

                        // Show window if minimized / hidden to system tray.
                        ShowWindow(p, SW_RESTORE);

                        // Switch to this window.
                        SetForegroundWindow(p);
                        // Returns on the first matching window, so only one instance is brought
                        // forward.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the result is whatever was known before it, so a process found
                // earlier still counts as running.
                return bProcessExists;
            }

            return bProcessExists;
        }
    }
}
