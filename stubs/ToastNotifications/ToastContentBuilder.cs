// Stand-in for Microsoft.Toolkit.Uwp.Notifications' ToastContentBuilder: builds a toast of text lines
// and arguments. Shown as a balloon of a notification-area icon (WinForms NotifyIcon), the first line
// as its title and the others as its text; clicking the balloon raises
// ToastNotificationManagerCompat.OnActivated with the toast's arguments.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastContentBuilder
    {
        /// <summary>
        /// Windows decides how long a balloon stays; this is only the time asked for.
        /// </summary>
        private const int BALLOON_TIMEOUT_MS = 10000;

        private readonly ToastArguments _arguments = new ToastArguments();
        private readonly List<string> _texts = new List<string>();

        public ToastContentBuilder AddArgument(string key, int value)
        {
            _arguments.Add(key, value);
            return this;
        }

        public ToastContentBuilder AddText(string text)
        {
            _texts.Add(text);
            return this;
        }

        /// <summary>
        /// The balloon's icon lives on a thread of its own with a message loop, which ends when the
        /// balloon is clicked or closed, so it can be shown from any thread.
        /// </summary>
        public void Show()
        {
            string title = _texts.FirstOrDefault() ?? string.Empty;
            string text = string.Join(Environment.NewLine, _texts.Skip(1).Where(t => !string.IsNullOrEmpty(t)));
            string argument = _arguments.ToString();
            var thread = new Thread(() =>
            {
                using (var icon = new NotifyIcon { Icon = SystemIcons.Information, Visible = true })
                {
                    icon.BalloonTipClicked += (s, e) =>
                    {
                        ToastNotificationManagerCompat.Activate(argument);
                        Application.ExitThread();
                    };
                    icon.BalloonTipClosed += (s, e) => Application.ExitThread();
                    // A balloon must have text: a toast of a title alone shows the title as its text.
                    icon.ShowBalloonTip(BALLOON_TIMEOUT_MS, text.Length > 0 ? title : string.Empty, text.Length > 0 ? text : title, ToolTipIcon.Info);
                    Application.Run();
                    icon.Visible = false;
                }
            })
            { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
