using System;
using System.Collections.Generic;
using Microsoft.Toolkit.Uwp.Notifications;

namespace Infrastructure.Helpers
{
    /// <summary>
    /// Shows the app's toast notifications. Each kind of toast has its own id, carried in the toast's
    /// arguments, so a click reaches the handler of that kind; a newer toast of the same id replaces
    /// the handler.
    /// </summary>
    public static class ToastManager
    {
        private const string TOAST_ID_ARGUMENT = "toastId";

        private static readonly Dictionary<int, Action<ToastNotificationActivatedEventArgsCompat>> _onActivated = new Dictionary<int, Action<ToastNotificationActivatedEventArgsCompat>>();

        static ToastManager()
        {
            ToastNotificationManagerCompat.OnActivated += OnToastActivated;
        }

        public static void ShowToastNotification(string title, string body, int toastId, Action<ToastNotificationActivatedEventArgsCompat> onActivated)
        {
            lock (_onActivated)
            {
                _onActivated[toastId] = onActivated;
            }

            new ToastContentBuilder()
                .AddArgument(TOAST_ID_ARGUMENT, toastId)
                .AddText(title)
                .AddText(body)
                .Show();
        }

        private static void OnToastActivated(ToastNotificationActivatedEventArgsCompat args)
        {
            Action<ToastNotificationActivatedEventArgsCompat> onActivated;
            lock (_onActivated)
            {
                _onActivated.TryGetValue(ToastArguments.Parse(args.Argument).GetInt(TOAST_ID_ARGUMENT), out onActivated);
            }
            onActivated?.Invoke(args);
        }
    }
}
