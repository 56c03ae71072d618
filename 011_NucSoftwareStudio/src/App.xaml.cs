/*
 * Starts the WPF application through Prism, lets only one instance run through a named mutex,
 * registers the shared services as singletons and lists the feature modules. Prism calls
 * CreateShell before OnInitialized, so MainWindow is already set when OnInitialized casts it and
 * hands it to the error handler and the tray icon. The first command-line argument chooses how the
 * app starts: with no argument the window is shown, with the tray argument it stays hidden, and
 * with the defaults argument a customization file is written and the process exits. Session end
 * and exit both publish SubscribeEvent with false and set the FirstLaunch local setting to false.
 */
using CustomizationMgr.Interfaces;
using CustomizationMgr.Models;
using FeatureMgr;
using Infrastructure.ErrorHandling;
using NucSoftwareStudio.Interfaces;
using NucSoftwareStudio.Models;
using NucSoftwareStudio.WcfService;
using NucSoftwareStudio.Views;
using Prism.Events;
using Prism.Ioc;
using Prism.Logging;
using Prism.Modularity;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using UniwillSdkClient.Events;
using Unity;
using System.Windows.Controls;
using Windows.Storage;

namespace NucSoftwareStudio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Name of the system-wide mutex that marks a running instance; any second process that
        /// opens the same name exits.
        /// </summary>
        private const string MUTEX_NAME = "NucSoftwareStudio";
        /// <summary>
        /// Public so the same text is used to find the running instance's window when a second
        /// launch happens.
        /// </summary>
        public const string APP_NAME = "Intel® NUC Software Studio";
        /// <summary>
        /// Compared case-sensitively with the first user argument, so "Tray" does not start in tray
        /// mode.
        /// </summary>
        private const string TRAY_COMMANDLINE_ARG = "tray";
        private const string LOEM_CUSTOMIZATION_DEFAULTS_COMMANDLINE_ARG = "GenerateDefaultCustomizationFile";
        /// <summary>
        /// Kept in a field so the mutex object stays referenced, and so held, for the life of the
        /// process.
        /// </summary>
        private Mutex _mutex;
        private IEventAggregator _events;

        protected override Window CreateShell()
        {
            // The out value is true only when this call created the mutex; false means another
            // process already holds the name.
            _mutex = new Mutex(true, MUTEX_NAME, out bool notOpen);
            if (!notOpen)
            {
                // When the running window cannot be brought forward, a message is sent instead;
                // either way this process then exits without creating a window.
                if (!MainWindowLauncher.SetRunningAppToForeground(APP_NAME))
                {
                    SeltezaAppServiceManager.SendTrayAppLaunchMessage();
                }

                Environment.Exit(0);
            }
            return Container.Resolve<MainWindow>();
        }

        protected override void OnInitialized()
        {
            ErrorHandler.SetPrompt(((MainWindow)MainWindow).ErrorPrompt);
            // Result discarded: the resolve only makes the singleton exist now, so later resolves
            // get the same instance.
            Container.Resolve<ISeltezaAppServiceManager>();

            Container.Resolve<ICustomResourceManager>().LoadCustomResources();

            // Gives the tray the window it shows on click and the view model whose licence state
            // decides the menu contents.
            Container.Resolve<ITrayApp>().SetMainWindow(MainWindow);
            _events = Container.Resolve<IEventAggregator>();

            // Element 0 is the program path, so args[1] is the first argument the user passed.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1 && args[1].Equals(TRAY_COMMANDLINE_ARG))
            {
                // Tray start returns before base.OnInitialized, which is the call that shows the
                // main window, so the app runs from the tray icon only.
                _events.GetEvent<SubscribeEvent>().Publish(false);
                return;
            }
            else if (args.Length > 1 && args[1].Equals(LOEM_CUSTOMIZATION_DEFAULTS_COMMANDLINE_ARG))
            {
                Container.Resolve<ICustomResourceManager>().GenerateDefaultFile();
                // The process ends here; the return after it is never reached.
                Environment.Exit(0);
                return;
            }
            base.OnInitialized();
        }

        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            // Any exception, including a null _events when initialization did not finish, is
            // discarded so the base handler still runs.
            try
            {
                _events.GetEvent<SubscribeEvent>().Publish(false);
                ApplicationData.Current.LocalSettings.Values["FirstLaunch"] = false;
            }
            catch (Exception) { }

            base.OnSessionEnding(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                _events.GetEvent<SubscribeEvent>().Publish(false);
                ApplicationData.Current.LocalSettings.Values["FirstLaunch"] = false;
            }
            catch (Exception) { }

            base.OnExit(e);
        }

        /// <summary>
        /// Each interface maps to one shared instance; TrayApp has to stay alive as a singleton for
        /// its event subscriptions to keep working.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ISeltezaAppServiceManager, SeltezaAppServiceManager>();
            containerRegistry.RegisterSingleton<ICustomResourceManager, CustomResourceManager>();
            containerRegistry.RegisterSingleton<ILoggerFacade, Infrastructure.Models.SeltezaDebugLogger>();
            containerRegistry.RegisterSingleton<ITrayApp, TrayApp>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            // FeatureMgr loads at startup; the eight modules below load only when requested by
            // their ModuleName, the type's simple name, and are found through the
            // assembly-qualified type name.
            moduleCatalog.AddModule<FeatureMgrModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(MobileBatterySettingsMgr.MobileBatterySettingsMgrModule).Name,
                    ModuleType = typeof(MobileBatterySettingsMgr.MobileBatterySettingsMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(MobileDisplayModeMgr.MobileDisplayModeMgrModule).Name,
                    ModuleType = typeof(MobileDisplayModeMgr.MobileDisplayModeMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(MobileKeyboardLedMgr.MobileKeyboardLedMgrModule).Name,
                    ModuleType = typeof(MobileKeyboardLedMgr.MobileKeyboardLedMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(MobileKeyboardSettingsMgr.MobileKeyboardSettingsMgrModule).Name,
                    ModuleType = typeof(MobileKeyboardSettingsMgr.MobileKeyboardSettingsMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(MobilePerformanceMgr.MobilePerformanceMgrModule).Name,
                    ModuleType = typeof(MobilePerformanceMgr.MobilePerformanceMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(NucLedMgr.NucLedMgrModule).Name,
                    ModuleType = typeof(NucLedMgr.NucLedMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(SystemMonitorMgr.SystemMonitorMgrModule).Name,
                    ModuleType = typeof(SystemMonitorMgr.SystemMonitorMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
            moduleCatalog.AddModule(
                new ModuleInfo()
                {
                    ModuleName = typeof(SystemPerformanceMgr.SystemPerformanceMgrModule).Name,
                    ModuleType = typeof(SystemPerformanceMgr.SystemPerformanceMgrModule).AssemblyQualifiedName,
                    InitializationMode = InitializationMode.OnDemand
                }
                );
        }
    }
}
