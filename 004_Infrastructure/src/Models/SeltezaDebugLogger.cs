using System;
using System.IO;
using Prism.Logging;

namespace Infrastructure.Models
{
    /// <summary>
    /// The program's logger: appends each entry to a log file in the profile folder.
    /// </summary>
    public class SeltezaDebugLogger : ILoggerFacade
    {
        public const string LOG_FILE_NAME = "NucSoftwareStudio.log";
        private static readonly object _fileLock = new object();
        private readonly string _logFilePath = Path.Combine(ApplicationConstants.GetProfileFolderPath(), LOG_FILE_NAME);

        public void Log(string message, Category category, Priority priority)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{category}] [{priority}] {message}{Environment.NewLine}";
            try
            {
                lock (_fileLock)
                {
                    File.AppendAllText(_logFilePath, line);
                }
            }
            catch (IOException)
            {
                // A log that can't be written must not stop the program.
            }
        }

        /// <summary>
        /// The exception's type, message and stack, with those of its inner exceptions.
        /// </summary>
        public static string ExceptionMessageFormatter(Exception ex)
        {
            if (ex == null)
                return string.Empty;
            string text = $"{ex.GetType().FullName}: {ex.Message}{Environment.NewLine}{ex.StackTrace}";
            return ex.InnerException == null ? text : text + Environment.NewLine + "Inner: " + ExceptionMessageFormatter(ex.InnerException);
        }
    }
}
