/*
 * Backs both the summary card and the detail page for the display modes, holding the mode list,
 * the selected mode and one backing field per adjustable value. At construction it subscribes to
 * the UI refresh and device change events. It then connects to the SDK client on a worker thread,
 * enables display mode management, picks the reset command, and fills the list from custom
 * settings on first launch or from the device's saved modes otherwise. Selecting a mode switches
 * the device, copies the mode's values into the backing fields, enables the controls its type
 * allows, and publishes a refresh so bound properties are re-read on the UI thread. Value setters
 * write straight into the current mode object, and views call UpdateSdk when an edit ends to send
 * that object to the device.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Events;
using Prism.Logging;
using Prism.Commands;
using Prism.Regions;
using System.Linq;
using System.Windows;
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using CustomizationMgr.ViewModels;
using Infrastructure.Models;
using MobileDisplayModeMgr.Interfaces;
using MobileDisplayModeMgr.Models;
using MobileDisplayModeMgr.Events;
using UniwillSdkClient.Events;
using UniwillSdkClient.Interfaces;
using UniwillSdkClient.UniwillService;
using DisplayModeType = UniwillSdkClient.UniwillService.DisplayModeType;

namespace MobileDisplayModeMgr.ViewModels
{
    internal class MobileDisplayModeSettingsMgr : NavBaseSummaryViewModel, IMobileDisplayModeSettingsMgr
    {
        private const string DETAIL_CARD_NAME = "MobileDisplayModeView";
        private const IconType CARD_ICON_TYPE = IconType.MonitorCog;
        private static readonly string CARD_TITLE_STRING = "DisplayModeCardTitleString";
        
        private UniwillServiceClient _client;
        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;
        private MobileDisplayModeCustomSettings _customSettings;
        
        /// <summary>
        /// Set only when connecting to the SDK fails.
        /// </summary>
        private bool _errorMessage;


        #region PublicParameters
        // UI ENABLING VARIABLES
        private bool _brightnessSupported;
        private bool _contrastSupported;
        private bool _redSupported;
        private bool _greenSupported;
        private bool _blueSupported;
        private bool _colorTemperatureSupported;

        // NAVIGATION
        private ObservableCollection<DisplayMode> _modes;
        private DisplayMode _currentMode;

        // DISPLAY BRIGHTNESS
        private int _acBrightness;
        private int _dcBrightness;
        
        // DISPLAY CONTRAST
        private float _currentContrast;

        // COLOR TEMPERATURE
        private int _currentTemp;

        // RGB
        private int _currentRed;
        private int _currentGreen;
        private int _currentBlue;

        // DELEGATE COMMAND
        private DelegateCommand<DisplayMode> _selectMode;
        private DelegateCommand _resetMode;

        public bool ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        // UI ENABLING VARIABLES
        public bool BrightnessSupported
        {
            get => _brightnessSupported;
            set => SetProperty(ref _brightnessSupported, value);
        }

        public bool ContrastSupported
        {
            get => _contrastSupported;
            set => SetProperty(ref _contrastSupported, value);
        }

        /// <summary>
        /// Fixed bounds for the brightness and contrast controls; these getters never change, so
        /// they raise no notifications.
        /// </summary>
        public int BrightnessContrastMin { get => 0; }
        public int BrightnessContrastMax { get => 100; }

        public bool RedSupported
        {
            get => _redSupported;
            set => SetProperty(ref _redSupported, value);
        }

        public bool GreenSupported
        {
            get => _greenSupported;
            set => SetProperty(ref _greenSupported, value);
        }

        public bool BlueSupported
        {
            get => _blueSupported;
            set => SetProperty(ref _blueSupported, value);
        }
        /// <summary>
        /// Range of one RGB channel value.
        /// </summary>
        public int ColorMin { get => 0; }
        public int ColorMax { get => 255; }

        public bool ColorTemperatureSupported
        {
            get => _colorTemperatureSupported;
            set => SetProperty(ref _colorTemperatureSupported, value);
        }
        #region color temp units
        /// <summary>
        /// With a step of 100, this range holds (9500 - 2400) / 100 + 1 = 72 allowed temperatures.
        /// </summary>
        public int ColorTempMin { get => 2400; }
        public int ColorTempMax { get => 9500; }
        public int ColorTempInterval { get => 100; }
        #endregion


        // NAVIGATION
        public ObservableCollection<DisplayMode> Modes
        {
            get => _modes;
            set => SetProperty(ref _modes, value);
        }
        public DisplayMode CurrentMode
        {
            get => _currentMode;
            set
            {
                // A null value, such as a FirstOrDefault with no match, leaves the previous mode
                // selected.
                if (value == null)
                    return;
                // A mode is applied only when some field differs. The service is switched to its
                // index, the backing fields are reloaded without change notifications and the
                // controls the mode allows are enabled; UpdateUi then raises the notifications.
                if (CurrentMode == null || (CurrentMode != null && !AreTheSame(CurrentMode, value)))
                {
                    SetProperty(ref _currentMode, value);
                    // The device is switched by index before the backing fields are reloaded from
                    // the new mode.
                    _client.SetDisplayMode(_currentMode.Index);
                    SetCurrentModeVariables();
                    SetEnablingVariables();
                    _events.GetEvent<DisplayModeUiUpdateEvent>().Publish();
                }
            }
        }
        
        // DISPLAY BRIGHTNESS
        public int AcBrightness
        {
            get => _acBrightness;
            set
            {
                SetProperty(ref _acBrightness, value);
                // Requires a selected mode. The value is only written into the mode object and
                // reaches the device when UpdateSdk sends the whole mode.
                _currentMode.BrightnessAC = value;
            }
        }

        public int DcBrightness
        {
            get => _dcBrightness;
            set
            {
                SetProperty(ref _dcBrightness, value);
                    _currentMode.BrightnessDC = value;
            }
        }

        // DISPLAY CONTRAST
        public float CurrentContrast
        {
            get => _currentContrast;
            set
            {
                SetProperty(ref _currentContrast, value);
                // Contrast is a float here while its bounds are the integer 0 to 100.
                _currentMode.Contrast = value;
            }
        }

        // COLOR TEMP
        public int CurrentTemp
        {
            get => _currentTemp;
            set
            {
                SetProperty(ref _currentTemp, value);
                _currentMode.ColorTemp = value;
            }
        }

        // RGB
        public int CurrentRed
        {
            get => _currentRed;
            set
            {
                SetProperty(ref _currentRed, value);
                    _currentMode.Red = value;
            }
        }

        public int CurrentGreen
        {
            get => _currentGreen;
            set
            {
                SetProperty(ref _currentGreen, value);

                _currentMode.Green = value;
            }
        }

        public int CurrentBlue
        {
            get => _currentBlue;
            set
            {
                SetProperty(ref _currentBlue, value);
                _currentMode.Blue = value;
            }
        }

        public DelegateCommand<DisplayMode> SelectMode
        {
            get => _selectMode;
            set => SetProperty(ref _selectMode, value);
        }
        public DelegateCommand ResetMode
        {
            get => _resetMode;
            set => SetProperty(ref _resetMode, value);
        }
        #endregion

        /// <summary>
        /// The base class receives the card title string key, the detail view name and the icon.
        /// </summary>
        public MobileDisplayModeSettingsMgr(IRegionManager regionMgr, IEventAggregator events, ILoggerFacade logger, IUniwillClient client, ICustomResourceManager resourceManager)
            : base(regionMgr, resourceManager, CARD_TITLE_STRING, DETAIL_CARD_NAME, CARD_ICON_TYPE)
        {
            _events = events;
            _logger = logger;
            // ResetMode is not created here but in ConnectToSdk, once it is known whether custom
            // settings exist; until then it is null.
            _selectMode = new DelegateCommand<DisplayMode>(ChangeMode);

            // UpdateUi raises the bound properties' notifications on the UI thread; SelectedMode
            // takes a mode the device changed itself.
            _events.GetEvent<DisplayModeUiUpdateEvent>().Subscribe(UpdateUi, ThreadOption.UIThread);
            // Subscribed with Prism's default thread option, so SelectedMode runs on the
            // publisher's thread; it uses the dispatcher itself for the list change.
            _events.GetEvent<DisplayModeChangedEvent>().Subscribe(SelectedMode);

            // The device is set up off the UI thread; LoadCustomDefaults goes back to it for the
            // bound list.
            Task.Run(() => ConnectToSdk(client, resourceManager));
        }

        #region Functions

        private void ConnectToSdk(IUniwillClient client, ICustomResourceManager resourceManager)
        {
            try
            {
                _client = client.Client;
                if (_client == null)
                {
                    // A missing client becomes an exception so it takes the same error path as any
                    // other connection failure.
                    throw new ArgumentNullException("Unable to connect to SDK");
                }
                _client.EnableDisplayModeManagement(true);

                // Takes the first settings entry whose exact type is
                // MobileDisplayModeCustomSettings; a null settings object or list gives null here.
                var customSettings = resourceManager.CustomAppSettings?.Settings?.Find(x => x.GetType().Equals(typeof(MobileDisplayModeCustomSettings))) as MobileDisplayModeCustomSettings;
                if (customSettings != null)
                {
                    _customSettings = customSettings;
                    // The backing field is set directly, so the notification is raised by hand for
                    // bindings made while it was still null.
                    _resetMode = new DelegateCommand(ResetCurrentModeToCustomDefaults);
                    RaisePropertyChanged(nameof(ResetMode));
                    // Custom modes are written to the device only on first launch. Later launches
                    // read the device's saved modes, but reset still restores the custom values.
                    if (resourceManager.IsFirstLaunch())
                    {
                        LoadCustomDefaults(customSettings);
                        return;
                    }
                }
                else
                {
                    _resetMode = new DelegateCommand(ResetCurrentModeToClientDefaults);
                    RaisePropertyChanged(nameof(ResetMode));
                }
                // Reached when there are no custom settings, or on a later launch with them.
                LoadClientDefaults();
            }
            catch (Exception ex)
            {
                // On any failure the error flag is shown and OpenDetailView is cleared, then the
                // exception is logged at high priority.
                ErrorMessage = true;
                OpenDetailView = null;
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Copies the nine fields AreTheSame compares into a new object, so edits through the
        /// setters change the listed copy and not the object the settings enumeration yielded.
        /// </summary>
        private DisplayMode CopyMode(DisplayMode mode)
        {
            return new DisplayMode
            {
                Type = mode.Type,
                Index = mode.Index,
                Red = mode.Red,
                Green = mode.Green,
                Blue = mode.Blue,
                BrightnessAC = mode.BrightnessAC,
                BrightnessDC = mode.BrightnessDC,
                ColorTemp = mode.ColorTemp,
                Contrast = mode.Contrast,
    };
        }

        private void LoadCustomDefaults(MobileDisplayModeCustomSettings customSettings)
        {
            // This runs from the worker thread started in the constructor, and the bound list is
            // created and filled on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Modes = new ObservableCollection<DisplayMode>();
                foreach (var mode in customSettings.GetCustomDisplayModes())
                {
                    // Each custom mode is written to the device before its copy is listed.
                    _client.UpdateDisplayMode(mode);
                    Modes.Add(CopyMode(mode));
                }

                // If no listed mode has the stored index, the setter ignores the null and no mode
                // is selected.
                CurrentMode = Modes.FirstOrDefault(x => x.Index == customSettings.CurrentDisplayModeIndex);
            });
        }

        private void LoadClientDefaults()
        {
            // The list wraps the device's saved modes themselves, not copies.
            Modes = new ObservableCollection<DisplayMode>(_client.GetSavedDisplayModes());
            // The device's current mode is selected from the list, so edits change the list's entry.
            CurrentMode = Modes.FirstOrDefault(x => x.Index == _client.GetCurrentDisplayMode()?.Index);
        }
        private void ResetCurrentModeToCustomDefaults()
        {
            // Finds the custom mode with the selected mode's index; for example, selected index 2
            // sends the custom mode with index 2.
            _client.UpdateDisplayMode(_customSettings.GetCustomDisplayModes().FirstOrDefault(x => x.Index == CurrentMode.Index ));
            // The device reports no change the app makes, so the mode is read back to show the reset.
            SelectedMode(_client.GetCurrentDisplayMode());
        }
        private void ResetCurrentModeToClientDefaults()
        {
            // Unlike the custom reset, no read-back follows this call.
            _client.RecoverDisplayMode(CurrentMode.Index);
        }
        private void ChangeMode(DisplayMode mode)
        {
            // Matching is by Type, not Index, so if two listed modes share a type, the first one
            // wins.
            CurrentMode = Modes.FirstOrDefault(x => x.Type == mode.Type );
        }

        private void SetEnablingVariables()
        {
            // Custom and Gaming enable all six controls, Movie enables brightness and color
            // temperature, TopsUp adds blue to those, and None disables all six.
            switch (CurrentMode.Type)
            {
                case DisplayModeType.None:
                    BrightnessSupported = false;
                    ContrastSupported = false;
                    ColorTemperatureSupported = false;
                    RedSupported = false;
                    GreenSupported = false;
                    BlueSupported = false;
                    break;
                case DisplayModeType.Custom:
                case DisplayModeType.Gaming:
                    BrightnessSupported = true;
                    ContrastSupported = true;
                    ColorTemperatureSupported = true;
                    RedSupported = true;
                    GreenSupported = true;
                    BlueSupported = true;
                    break;
                case DisplayModeType.Movie:
                    BrightnessSupported = true;
                    ContrastSupported = false;
                    ColorTemperatureSupported = true;
                    RedSupported = false;
                    GreenSupported = false;
                    BlueSupported = false;
                    break;
                case DisplayModeType.TopsUp:
                    BrightnessSupported = true;
                    ContrastSupported = false;
                    ColorTemperatureSupported = true;
                    RedSupported = false;
                    GreenSupported = false;
                    BlueSupported = true;
                    break;
                // Any other type leaves the flags as the previous mode set them.
                default:
                    break;
            }
        }

        /// <summary>
        /// Has the shape of an event handler so views can attach it directly to slider and grid
        /// events. It sends the whole current mode without awaiting the returned task.
        /// </summary>
        public void UpdateSdk(object sender, EventArgs args)
        {
            _client.UpdateDisplayModeAsync(CurrentMode);
        }

        /// <summary>
        /// Looks up the listed mode with the same Index. A mode with no listed match changes
        /// nothing.
        /// </summary>
        private void SelectedMode(DisplayMode Mode)
        {
            for (int i = 0; i < Modes.Count; i++)
            {
                if (Modes[i].Index == Mode.Index)
                {
                    if (!AreTheSame(Modes[i], Mode))
                    {
                        // Invoke is synchronous, so the loop index captured by the lambda still
                        // holds the matched position when the entry is replaced.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Modes[i] = Mode;
                            RaisePropertyChanged(nameof(Modes));
                        });
                    }
                    // Assigns the field and not the property, so the device is not told to switch
                    // to a mode it just reported.
                    _currentMode = Modes[i];
                    SetCurrentModeVariables();
                    SetEnablingVariables();
                    // The refresh is published even when the entry was unchanged, so the controls
                    // show the reported values either way.
                    _events.GetEvent<DisplayModeUiUpdateEvent>().Publish();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false if either mode is null, so a first selection always counts as a change.
        /// Otherwise all nine fields must match exactly; for example, equal index and type with Red
        /// 10 against 11 gives false.
        /// </summary>
        private bool AreTheSame(DisplayMode source, DisplayMode target)
        {
            if (source == null || target == null)
            {
                return false;
            }   
            if (source.Red != target.Red
                || source.Green != target.Green
                || source.Blue != target.Blue
                || source.BrightnessAC != target.BrightnessAC
                || source.BrightnessDC != target.BrightnessDC
                || source.Contrast != target.Contrast
                || source.ColorTemp != target.ColorTemp
                || source.Index != target.Index
                || source.Type != target.Type)
            {
                return false;
            }
            return true;
        }

        private void SetCurrentModeVariables()
        {
            // Fields are written directly so the setters neither write the values back into the
            // mode nor raise one notification each; UpdateUi raises them together.
            _acBrightness = _currentMode.BrightnessAC;
            _dcBrightness = _currentMode.BrightnessDC;
            _currentContrast = _currentMode.Contrast;
            _currentTemp = _currentMode.ColorTemp;
            _currentRed = _currentMode.Red;
            _currentGreen = _currentMode.Green;
            _currentBlue = _currentMode.Blue;
        }

        /// <summary>
        /// Raises the list, the selection and the seven value properties. The six enabling flags
        /// are not included because their setters already notify through SetProperty.
        /// </summary>
        private void UpdateUi()
        {
            RaisePropertyChanged(nameof(Modes));
            RaisePropertyChanged(nameof(CurrentMode));
            RaisePropertyChanged(nameof(AcBrightness));
            RaisePropertyChanged(nameof(DcBrightness));
            RaisePropertyChanged(nameof(CurrentContrast));
            RaisePropertyChanged(nameof(CurrentTemp));
            RaisePropertyChanged(nameof(CurrentRed));
            RaisePropertyChanged(nameof(CurrentGreen));
            RaisePropertyChanged(nameof(CurrentBlue));
        }
        #endregion
    }
}
