using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Threading;
using Prism.Events;
using UniwillSdkClient.Events;

namespace NucSoftwareStudio.WcfService
{
    /// <summary>
    /// A single instance serves every call, so the object handed to ServiceHost is the one that
    /// answers.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SeltezaAppService: ISeltezaAppServiceContract
    {
        /// <summary>
        /// The client joins URI and ENDPOINT into ADDRESS; the host registers the same relative
        /// name, so the two must match.
        /// </summary>
        public const string URI = "net.pipe://localhost/SeltezaTrayApp/service";
        public const string ENDPOINT = "SeltezaTrayAppEndpoint";
        public const string ADDRESS = URI + @"/" + ENDPOINT;

        private readonly IEventAggregator _events;

        public SeltezaAppService(IEventAggregator events)
        {
            _events = events;
        }

        public void ShowMainWindow()
        {
            // The work is queued until the UI is idle because the call arrives on a WCF thread;
            // restoring from minimized comes before Show and Activate. Polling resumes, as a
            // window hidden to the tray is shown again with its state unchanged.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
            new Action(() =>
            {
                _events.GetEvent<SubscribeEvent>().Publish(true);
                Application.Current.MainWindow.WindowState = WindowState.Normal;
                Application.Current.MainWindow.Show();
                Application.Current.MainWindow.Activate();
            }));
        }
    }
}
