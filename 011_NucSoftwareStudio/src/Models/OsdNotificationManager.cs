/*
 * Shows one reused popup window for each notification event and hides it three seconds after the
 * latest one. Start must run first, since it subscribes the handler and creates the timer. Popup
 * content and visibility change only through the UI dispatcher, so the handler works whatever
 * thread raises the event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using NucSoftwareStudio.Models.Osd;
using NucSoftwareStudio.Views;
using Prism.Events;
using UniwillSdkClient.Events;
using UniwillSdkClient.UniwillService;

namespace NucSoftwareStudio.Models
{
    public class OsdNotificationManager
    {
        private readonly OsdPopUp _popup = new OsdPopUp();
        private DispatcherTimer _timer;
        /// <summary>
        /// Time from the latest notification until the popup hides.
        /// </summary>
        private static readonly TimeSpan _timerInterval = TimeSpan.FromSeconds(3);

        public void Start(IEventAggregator events)
        {
            events.GetEvent<OsdNotificationEvent>().Subscribe(ShowOsd);

            _timer = new DispatcherTimer {Interval = _timerInterval};
        }

        /// <summary>
        /// The key and the int go to both converters, which build the text and icon the popup binds
        /// to.
        /// </summary>
        private void ShowOsd(KeyValuePair<OsdType, int> notification)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _popup.DataContext = new OsdMessageData(OsdResourceConverter.OsdTypeToMessage(notification.Key, notification.Value), OsdResourceConverter.OsdTypeToIcon(notification.Key, notification.Value));
                _popup.Show();
            });

            StartCloseTimer();
        }

        private void StartCloseTimer()
        {
            // A new event while the timer runs adds the handler again and restarts the countdown;
            // the first tick stops the timer and its handlers remove every copy.
            _timer.Stop();
            _timer.Tick += TimerTick;
            _timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            _timer.Stop();
            _timer.Tick -= TimerTick;

            Application.Current.Dispatcher.Invoke(() =>
            {
                _popup.Hide();
            });
        }
    }

    /// <summary>
    /// Read-only data bound by the popup: the text and icon for one notification.
    /// </summary>
    public class OsdMessageData
    {
        public OsdMessageData(string message, DrawingImage icon)
        {
            Message = message;
            Icon = icon;
        }

        public DrawingImage Icon { get; }

        public string Message { get; }
    }
}
