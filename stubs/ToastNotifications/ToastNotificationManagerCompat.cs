// Stand-in for Microsoft.Toolkit.Uwp.Notifications' ToastNotificationManagerCompat and its activation
// arguments: OnActivated is raised when the user clicks a toast of this app, on the toast's thread.
namespace Microsoft.Toolkit.Uwp.Notifications
{
    public delegate void OnActivated(ToastNotificationActivatedEventArgsCompat e);

    public static class ToastNotificationManagerCompat
    {
        public static event OnActivated OnActivated;

        internal static void Activate(string argument)
        {
            OnActivated?.Invoke(new ToastNotificationActivatedEventArgsCompat { Argument = argument });
        }
    }

    public class ToastNotificationActivatedEventArgsCompat
    {
        /// <summary>
        /// The clicked toast's arguments, as ToastArguments.Parse reads them.
        /// </summary>
        public string Argument { get; internal set; }
    }
}
