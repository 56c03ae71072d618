/*
 * Backs the main window. It sizes the window from the primary screen, decides from local app
 * settings whether the license agreement must be shown, and exposes commands for the settings
 * pane, the agreement and the licenses folder. The constructor subscribes to the events that set
 * the app title and logo, fills the version and licenses labels, and writes license files on a
 * background task so startup isn't held up by disk writes. Accepting the agreement records it in
 * local settings so later launches skip it; declining shuts the app down.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Infrastructure.Models;
using Infrastructure.Constants.Localization;
using Infrastructure.Events;
using System.IO;
using System.Runtime.InteropServices;
using Infrastructure.Controls;
using Prism.Logging;
using Windows.Storage;
using Infrastructure.Converters;
using CustomizationMgr.Interfaces;
using System.Windows.Media.Imaging;
using NucSoftwareStudio.Models;
using CustomizationMgr.Enums;
using System.Threading.Tasks;
using NucSoftwareStudio.Utilities;

namespace NucSoftwareStudio.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private double _windowWidth;
        private double _windowHeight;

        private readonly ILoggerFacade _logger;
        private readonly ICustomResourceManager _resourceManager;
        private readonly IEventAggregator _events;

        private DelegateCommand _showSettings;
        private DelegateCommand _closeSettings;
        private string _version;
        private string _licenses;
        private DelegateCommand _licensesClicked;
        private bool _settingsVisible;
        private bool _showEula;
        private DelegateCommand _closeEula;
        private DelegateCommand _acceptEula;
        private const string EULA_KEY = "EULA";
        private const string EULA_ACCEPTED_VALUE = "Accepted";

        public double WindowWidth
        {
            get { return _windowWidth; }
            set { SetProperty(ref _windowWidth, value); }
        }
        
        public double WindowHeight
        {
            get { return _windowHeight; }
            set { SetProperty(ref _windowHeight, value); }
        }

        private string _appNameString = "";
        public string AppNameString
        {
            get { return _appNameString; }
            set { SetProperty(ref _appNameString, value); }
        }

        public DelegateCommand ShowSettings
        {
            get { return _showSettings; }
            set { SetProperty(ref _showSettings, value); }
        }

        public DelegateCommand CloseSettings
        {
            get { return _closeSettings; }
            set { SetProperty(ref _closeSettings, value); }
        }

        public string Version
        {
            get { return _version; }
            set { SetProperty(ref _version, value); }
        }

        public string Licenses
        {
            get { return _licenses; }
            set { SetProperty(ref _licenses, value); }
        }

        public DelegateCommand LicensesClicked
        {
            get { return _licensesClicked; }
            set { SetProperty(ref _licensesClicked, value); }
        }

        public bool SettingsVisible
        {
            get { return _settingsVisible; }
            set { SetProperty(ref _settingsVisible, value); }
        }

        /// <summary>
        /// Auto-property with no change notification of its own; SetLogo raises PropertyChanged by
        /// hand after setting it.
        /// </summary>
        public bool ShowIntelLogo
        {
            get;
            set;
        }

        public bool ShowEula
        {
            get { return _showEula; }
            set { SetProperty(ref _showEula, value); }
        }
        /// <summary>
        /// Set only for a Custom logo, and like the flag above it raises its change by hand.
        /// </summary>
        public BitmapSource AppLogo
        {
            get;
            set;
        }

        public DelegateCommand CloseEula
        {
            get { return _closeEula; }
            set { SetProperty(ref _closeEula, value); }
        }
        public DelegateCommand AcceptEula
        {
            get { return _acceptEula; }
            set { SetProperty(ref _acceptEula, value); }
        }

        public MainWindowViewModel(ILoggerFacade logger, ICustomResourceManager resourceManager, IEventAggregator events)
        {
            _logger = logger;
            _resourceManager = resourceManager;
            _events = events;
            _events.GetEvent<LogoLoadedEvent>().Subscribe(SetLogo);
            _events.GetEvent<CustomAppTitleEvent>().Subscribe(_ =>
            {
                AppNameString = ResourceDictionaryConverter.GetString("MainTitleBarAppName");
            });

            _version = ResourceDictionaryConverter.GetString("Version") + " " + AppVersionData.GetVersionString();
            _licenses = ResourceDictionaryConverter.GetString("Licenses");
            _settingsVisible = false;

            // Settings can't open while the agreement is still showing, so the pane never appears
            // over it.
            _showSettings = new DelegateCommand(() => { if (!ShowEula) SettingsVisible = true; });
            _closeSettings = new DelegateCommand(() => SettingsVisible = false);
            // Declining the agreement closes the whole application.
            _closeEula = new DelegateCommand(Application.Current.Shutdown);
            _acceptEula = new DelegateCommand(EulaAccepted);
            _licensesClicked = new DelegateCommand(OnLicensesClicked);

            SetWindowSize();
            // Evaluated once at construction; afterwards only EulaAccepted changes it.
            _showEula = CheckEulaState();

            // If the Optimizations folder hasn't been created yet, we need it for the ngen package
            ApplicationConstants.CreateOptimizationsFolderWithMulticoreJIT();

            // Runs unawaited on the thread pool; any exception is caught and logged, so a failed
            // write never reaches the UI.
            Task.Run(() =>
            {
                try
                {
                    // Create the licenses folder outside of the Installer
                    LicensesUtil.StoreLicenses();
                }
                catch (Exception e)
                {
                    _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
                }

            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Handles LogoLoadedEvent. The logo flag is set for the first logo type and cleared for
        /// any other, and only a Custom logo also replaces AppLogo, so any other type leaves an
        /// earlier AppLogo in place.
        /// </summary>
        private void SetLogo()
        {
            KeyValuePair<AppLogoType, BitmapSource> logo = _resourceManager.AppLogo();
            if (logo.Key == AppLogoType.Intel)
            {
                ShowIntelLogo = true;
                RaisePropertyChanged("ShowIntelLogo");
            }
            else
            {
                ShowIntelLogo = false;
                RaisePropertyChanged("ShowIntelLogo");

                if (logo.Key == AppLogoType.Custom)
                {
                    AppLogo = logo.Value;
                    RaisePropertyChanged("AppLogo");
                }
            }
        }

        private void SetWindowSize()
        {
            double sh = SystemParameters.PrimaryScreenWidth;
            double sv = SystemParameters.PrimaryScreenHeight;
            // Keeps the window's shape equal to the screen's. Example: 1920x1080 gives ar
            // 1.777..., width 1920/1.4 ≈ 1371.4 and height ≈ 771.4, which is 1080/1.4.
            double ar = sh / sv;
            WindowWidth = sh / 1.4;
            WindowHeight = WindowWidth / ar;
        }

        //return true if the EULA needs to be displayed, otherwise false
        private bool CheckEulaState()
        {
            object eulaResult = null;
            try
            {
                eulaResult = ApplicationData.Current.LocalSettings.Values[EULA_KEY];
            }
            catch (Exception e)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
            }

            // Shows the agreement unless the stored value is exactly "Accepted"; a missing key or
            // a failed read leaves null and so shows it.
            return eulaResult == null || !((string)eulaResult).Equals(EULA_ACCEPTED_VALUE);
        }

        //this is a callback method from a delegate command
        private void EulaAccepted()
        {
            // The agreement is hidden even if saving fails; in that case it appears again on the
            // next launch.
            ShowEula = false;
            try
            {
                ApplicationData.Current.LocalSettings.Values[EULA_KEY] = EULA_ACCEPTED_VALUE;
            }
            catch (Exception e)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
            }
        }

        private void OnLicensesClicked()
        {
            try
            {
                // In case this directory doesn't exist
                if (!Directory.Exists(LicensesUtil.GetLicensesDirectoryRealPath()))
                {
                    // Writes into the profile folder. The path is looked up again below because
                    // the packaged cache location is preferred whenever it exists.
                    LicensesUtil.StoreLicenses();
                }
                // Starting a directory path opens it in the shell's file browser; any failure is
                // only logged.
                System.Diagnostics.Process.Start(LicensesUtil.GetLicensesDirectoryRealPath());
            }
            catch (Exception e)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
            }
        }
    }
}
