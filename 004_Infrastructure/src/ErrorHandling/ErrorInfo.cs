using Prism.Logging;

namespace Infrastructure.ErrorHandling
{
    public enum ErrorType
    {
        Warning,
        ServiceNotRunning,
        SdkNotInstalled,
        NoArduino
    }

    /// <summary>
    /// One queued error: Message is a string key when MessageIsKey is set.
    /// </summary>
    public class ErrorInfo
    {
        public ErrorType Type { get; set; }

        public string Message { get; set; }

        public bool MessageIsKey { get; set; }

        public Category Category { get; set; }

        public Priority Priority { get; set; }
    }
}
