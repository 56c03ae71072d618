/*
 * View model for a performance card. It keeps a local copy of the device's performance profiles,
 * passive cooling, benchmark and whisper mode state, and sends user changes to the SDK client. The
 * constructor loads defaults from custom settings or from the client. It then either pushes those
 * defaults to the device or reads the device's current state, and only after that subscribes to
 * the aggregator events. Setters call the client, while the event callbacks mostly write the
 * backing fields directly and call RefreshUI, so state reported by the device is not sent back to
 * it. RestoreDefaults compares the defaults with the device state and sends only what differs.
 */
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using CustomizationMgr.ViewModels;
using Infrastructure.Constants;
using Infrastructure.ErrorHandling;
using Infrastructure.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using UniwillSdkClient.UniwillService;
using UniwillSdkClient.Interfaces;
using UniwillSdkClient.Events;
using Infrastructure.Models;
using Infrastructure.Converters;
using MobilePerformanceMgr.Consts;

namespace MobilePerformanceMgr.Models
{
    internal class MobilePerformanceSettingsMgr : NavBaseSummaryViewModel, IMobilePerformanceSettingsMgr
    {
        #region UI Regions

        /// <summary>
        /// Each region property returns a fixed string, and some strings differ from their property
        /// names (DetailedCpuUsageRegion is "RightCpuUsageRegion"), so code that looks a region up
        /// by string must use the value, not the name.
        /// </summary>
        public string CpuUsageRegion => "CpuUsageRegion";
        public string dGpuUsageRegion => "DgpuUsageRegion";
        public string DetailedCpuUsageRegion => "RightCpuUsageRegion";
        public string DetaileddGpuUsageRegion => "RightDgpuUsageRegion";
        public string FullFanRegion => "FullFanRegion";
        public string IconFanRegion => "IconFanRegion";
        public string RpmFanRegion => "RpmFanRegion";
        public string PerfTuningFanRegion => "PerformanceTuningFanRegion";
        public string HorizontalFanRegion => "HorizontalFanRegion";

        #endregion

        public bool ErrorMessage 
        {
            get => _errorMessage;
            set
            {
                // SetProperty raises the change for this property, and RefreshUI then raises it
                // for the seven state properties it lists.
                SetProperty(ref _errorMessage, value);
                RefreshUI();
            }
        }

        #region ViewModel Properties
        /// <summary>
        /// Passive Cooling modeproperty which toggles passive cooling mode upon change.
        /// </summary>
        private UniwillServiceClient _client;
        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;

        private bool _errorMessage = false;

        /// <summary>
        /// Set only by OsdEnabledEvent. It decides whether profile switches publish an
        /// OsdNotificationEvent.
        /// </summary>
        private bool osdEnabled = false;

        /// <summary>
        /// The _default fields hold the state that RestoreDefaults returns to, filled by
        /// LoadCustomDefaults or LoadClientDefaults.
        /// </summary>
        private bool _defaultPassiveCoolingMode;
        private bool _passiveCoolingMode;
        public bool PassiveCoolingMode
        {
            get => _passiveCoolingMode;
            set
            {
                // The early return keeps the client from being called when the value has not
                // changed, for example when PassiveCoolingCallback reports the state already held.
                if(_passiveCoolingMode == value)
                {
                    return;
                }

                SetProperty(ref _passiveCoolingMode, value);
                // The client call takes a disable flag, so the value is inverted: setting
                // PassiveCoolingMode to true sends DisablePassiveCoolingMode(false).
                _client.DisablePassiveCoolingMode(!value);
            }
        }

        private bool _defaultBenchmarkMode;
        private bool _benchmarkMode;
        /// <summary>
        /// Benchmark mode property which toggles benchmark mode upon change.
        /// </summary>
        public bool BenchmarkMode 
        {
            get => _benchmarkMode;
            set
            {
                if (BenchmarkMode == value)
                {
                    return;
                }
                SetProperty(ref _benchmarkMode, value);
                _client.ApplyBenchmarkMode(value);
                // When benchmark mode is turned off and a profile is selected, the current passive
                // cooling state is sent to the client again, still inverted.
                if(_selectedProfile != null && !value)
                {
                    _client.DisablePassiveCoolingMode(!_passiveCoolingMode);
                }
            }
        }

        private bool _whisperModeSupported;
        /// <summary>
        /// Checks if Whisper mode is supported
        /// </summary>
        public bool WhisperModeSupported
        {
            get => _whisperModeSupported;
            set
            {
                SetProperty(ref _whisperModeSupported, value);
            }
        }

        private bool _whisperMode;
        /// <summary>
        /// Adjusts fan settings if whisper mode is toggled
        /// </summary>
        public bool WhisperMode
        {
            get => _whisperMode;
            set
            {
                // There is no equality guard, so every assignment calls the client. On enable, the
                // frame cap is sent before the stored level, which is cast to WhisperModeType.
                SetProperty(ref _whisperMode, value);
                if(value)
                {
                    _client.SetWhisperModeFps(WhisperModeFps);
                    _client.SetWhisperModeType((WhisperModeType)WhisperModeSetting);
                }
                else
                {
                    _client.SetWhisperModeType(WhisperModeType.Off);
                }
            }
        }

        private int _whisperModeSetting;
        public int WhisperModeSetting
        {
            get => _whisperModeSetting;
            set
            {
                // Values that are equal or outside the SETTING_MIN to SETTING_MAX range are
                // dropped silently and the old level stays. Storing a level does not reach the
                // device until ApplyWhisperModeType runs.
                if(WhisperModeSetting == value || value < WhisperModeConsts.SETTING_MIN || value > WhisperModeConsts.SETTING_MAX)
                {
                    return;
                }
                SetProperty(ref _whisperModeSetting, value);
            }
        }

        private int _whisperModeFps;

        public int WhisperModeFps
        {
            get => _whisperModeFps;
            set
            {
                // Frame caps that are equal or outside MIN_FPS_MIN to MIN_FPS_MAX are dropped
                // silently, and nothing is sent to the client here.
                if(WhisperModeFps == value || value < WhisperModeConsts.MIN_FPS_MIN || value > WhisperModeConsts.MIN_FPS_MAX)
                {
                    return;
                }
                SetProperty(ref _whisperModeFps, value);
            }
        }

        /// <summary>
        /// Fan mode choices offered when fan options are limited. UpdateProfile turns fan mode 3
        /// into 1 whenever CPU mode is 1.
        /// </summary>
        public readonly List<int> _performanceLimitedFanOptions = new List<int> { 1, 3 };

        private readonly List<int> _profileOptions = new List<int> { 1, 2, 3, 4 };

        public List<int> ProfileOptions => _profileOptions;

        public List<int> PerformanceLimitedFanOptions => _performanceLimitedFanOptions;

        /// <summary>
        /// Public PerformanceProfile object representing the performance profile currently applied.
        /// </summary>
        private PerformanceProfile _defaultSelectedProfile;
        private PerformanceProfile _selectedProfile;
        public PerformanceProfile SelectedProfile
        {
            get => _selectedProfile;
            set
            {
                // Skips the client calls when the same profile is set again.
                if (SelectedProfile == value)
                {
                    return;
                }
                SetProperty(ref _selectedProfile, value);
                // The profile's AC and DC settings are stored on the device first, then its index
                // is applied.
                _client.UpdateProfile(_selectedProfile.Index, _selectedProfile.Ac, _selectedProfile.Dc);
                _client.ApplyProfile(_selectedProfile.Index);
                if (osdEnabled)
                {
                    // The OSD payload is the profile index cast to int.
                    _events.GetEvent<OsdNotificationEvent>().Publish(
                        new KeyValuePair<OsdType, int>(OsdType.PerformanceMode, (int)_selectedProfile.Index));
                }
            }
        }

        /// <summary>
        /// Defaults hold their own copies. RestoreDefaults copies them again, so edits to current
        /// profiles never reach the defaults.
        /// </summary>
        private ObservableCollection<PerformanceProfile> _defaultCurrentProfiles;
        private ObservableCollection<PerformanceProfile> _currentProfiles;
        public ObservableCollection<PerformanceProfile> CurrentProfiles
        {
            get => _currentProfiles;
            set
            {
                SetProperty(ref _currentProfiles, value);
            }
        }

        private DelegateCommand _restoreDefaultCommand;
        public DelegateCommand RestoreDefaultCommand
        {
            get => _restoreDefaultCommand;
            set
            {
                SetProperty(ref _restoreDefaultCommand, value);
            }
        }

        private DelegateCommand<PerformanceProfile> _selectedProfileChanged;
        public DelegateCommand<PerformanceProfile> SelectedProfileChanged
        {
            get => _selectedProfileChanged;
            set
            {
                SetProperty(ref _selectedProfileChanged, value);
            }
        }

        private DelegateCommand<PerformanceProfile> _updateProfiles;

        public DelegateCommand<PerformanceProfile> UpdateProfiles
        {
            get => _updateProfiles;
            set
            {
                SetProperty(ref _updateProfiles, value);
            }
        }

        public DelegateCommand ApplyWhisperModeType { get; }

        public DelegateCommand ApplyWhisperModeFps { get; }

        public DelegateCommand WhisperModeErrorAction { get; }

        #endregion
        #region Constructor

        /// <summary>
        /// Connects to the device and loads its profiles and state; on first launch an OEM
        /// customisation's profiles and modes are applied to the device instead. A failure shows the
        /// error state and leaves the card without its detail page.
        /// </summary>
        public MobilePerformanceSettingsMgr(IRegionManager regionMgr, IEventAggregator events, ILoggerFacade logger,
            ICustomResourceManager resourceManager, IUniwillClient client)
            : base(regionMgr, resourceManager, "PerformanceCardTitleString",
                  MobilePerformanceTuningConstants.MOBILE_PERFORMANCE_VIEW, IconType.Pin)
        {
            _events = events;
            _logger = logger;
            // Both collections exist before the try block because LoadCustomDefaults adds to
            // _defaultCurrentProfiles, while LoadClientDefaults replaces it.
            _currentProfiles = new ObservableCollection<PerformanceProfile>();
            _defaultCurrentProfiles = new ObservableCollection<PerformanceProfile>();
            // Whisper mode starts off with its default level and frame cap, so turning it on sends
            // a valid pair.
            _whisperModeSetting = (int)WhisperModeConsts.DEFAULT_ENABLED_TYPE;
            _whisperModeFps = WhisperModeConsts.DEFAULT_MIN_FPS;

            _restoreDefaultCommand = new DelegateCommand(RestoreDefaults);
            _selectedProfileChanged = new DelegateCommand<PerformanceProfile>(SwitchProfiles);
            _updateProfiles = new DelegateCommand<PerformanceProfile>(UpdateProfile);
            ApplyWhisperModeType = new DelegateCommand(ApplyWhisperModeTypeToSdk);
            ApplyWhisperModeFps = new DelegateCommand(ApplyWhisperModeFpsToSdk);
            WhisperModeErrorAction = new DelegateCommand(WhisperModeErrorDisplay);

            try
            {
                // A missing client throws here, and the catch below puts the card in its error
                // state.
                _client = client.Client ?? throw new ArgumentNullException("Unable to connect to SDK");

                // As in the module, a missing resource manager only means no customisation. The
                // custom settings are the defaults that RestoreDefaults goes back to.
                var customSettings = resourceManager?.CustomAppSettings?.Settings?.Find(x => x.GetType().Equals(typeof(MobilePerformanceTuningCustomSettings))) as MobilePerformanceTuningCustomSettings;
                // Exactly one defaults source is loaded. Custom settings take precedence over the
                // client's defaults.
                if (customSettings != null)
                {
                    LoadCustomDefaults(customSettings);
                }
                else
                {
                    LoadClientDefaults();
                }

                // Only with custom settings on first launch are the defaults written to the
                // device. Otherwise the device's current state is read into the view model.
                if (customSettings != null && resourceManager.IsFirstLaunch())
                {
                    RestoreDefaults();
                }
                else
                {
                    GetPerformanceState();
                }
                // The return value is unused. The call is made for the WhisperModeSupported
                // property it sets.
                IsWhisperModeSupported();

                // Subscriptions come after the state is loaded, so the callbacks find
                // CurrentProfiles and _selectedProfile already filled.
                SubscribeToCallbackEvents();
                _events.GetEvent<BenchmarkModeEvent>().Subscribe(BenchmarkModeEnabled);
                _events.GetEvent<WhisperModeTypeEvent>().Subscribe(OnWhisperModeTypeEvent);
                _events.GetEvent<WhisperModeFpsEvent>().Subscribe(OnWhisperModeFpsEvent);
                _events.GetEvent<OsdEnabledEvent>().Subscribe(ExternalOsdEnabled);

                PublishTrayAppMenuItems();
            }
            catch (Exception ex)
            {
                // If any earlier step throws, none of the subscriptions or tray items after that
                // step are made.
                ErrorMessage = true;
                OpenDetailView = null;
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }

        #endregion
        #region Event Callbacks

        private void BenchmarkModeEnabled(bool enabled)
        {
            // Goes through the setter, so a changed value reaches the client through
            // ApplyBenchmarkMode.
            BenchmarkMode = enabled;
        }

        private void OnWhisperModeTypeEvent(WhisperModeType whisperModeType)
        {
            // Off leaves WhisperModeSetting unchanged, so turning whisper mode back on reuses the
            // last level.
            if(whisperModeType == WhisperModeType.Off)
            {
                // The backing field is written directly so the setter does not send the reported
                // state back to the client.
                _whisperMode = false;
                RaisePropertyChanged(nameof(WhisperMode));
                return;
            }
            _whisperMode = true;
            RaisePropertyChanged(nameof(WhisperMode));
            // The setter range-checks the level and only stores it, without calling the client.
            WhisperModeSetting = (int)whisperModeType;
        }

        private void OnWhisperModeFpsEvent(int fps)
        {
            // Range-checked and stored only. Out-of-range frame caps reported by the event are
            // ignored.
            WhisperModeFps = fps;
        }

        #endregion

        #region Events

        private void PublishTrayAppMenuItems()
        {
            // Each tray entry is keyed by its localized label. Its handler switches profile
            // through the SelectedProfile setter, which updates and applies the profile on the
            // client and may publish an OSD notice. Only three profile indices are offered here.
            var trayMenuItems = new Dictionary<string, EventHandler>
            {
                {ResourceDictionaryConverter.GetString("SwitchToPerformanceString"), (s, e) => SwitchProfiles(ProfileIndex.Performance) },
                {ResourceDictionaryConverter.GetString("SwitchToBalancedString"), (s, e) => SwitchProfiles(ProfileIndex.Balanced) },
                {ResourceDictionaryConverter.GetString("SwitchToBatterySaverString"), (s, e) => SwitchProfiles(ProfileIndex.BatterySaver) }
            };

            _events.GetEvent<AddTrayAppMenuItemsEvent>().Publish(trayMenuItems);
        }

        private void ExternalOsdEnabled(bool enabled)
        {
            osdEnabled = enabled;
        }
        #endregion

        #region Callbacks

        private void SubscribeToCallbackEvents()
        {
            // These callbacks carry state reported back through the aggregator: the active
            // profile, passive cooling and the settings of a single profile.
            _events.GetEvent<CurrentPerformanceProfileEvent>().Subscribe(CurrentProfileCallback);
            _events.GetEvent<PassiveCoolingEvent>().Subscribe(PassiveCoolingCallback);
            _events.GetEvent<ProfileSettingEvent>().Subscribe(ProfileSettingCallback);
        }

        private void CurrentProfileCallback(ProfileIndex index)
        {
            // A profile report while benchmark mode is on turns benchmark off through the setter.
            // The locally selected profile, not the reported index, is then re-sent and
            // re-applied, and the method returns early.
            if (BenchmarkMode)
            {
                BenchmarkMode = false;
                if (osdEnabled)
                {
                    _events.GetEvent<OsdNotificationEvent>().Publish(
                    new KeyValuePair<OsdType, int>(OsdType.PerformanceMode, (int)_selectedProfile.Index));
                }
                _client.UpdateProfile(_selectedProfile.Index, _selectedProfile.Ac, _selectedProfile.Dc);
                _client.ApplyProfile(_selectedProfile.Index);
                return;
            }
            // Otherwise the reported index is adopted by writing the field directly, so no update
            // or apply call goes back to the client.
            if(_selectedProfile.Index != index)
            {
                _selectedProfile = CurrentProfiles.FirstOrDefault(p => p.Index == index);
            }
            if (osdEnabled)
            {
                _events.GetEvent<OsdNotificationEvent>().Publish(
                    new KeyValuePair<OsdType, int>(OsdType.PerformanceMode, (int)_selectedProfile.Index));
            }
            RefreshUI();
        }

        private void PassiveCoolingCallback(bool disabled)
        {
            // The event carries a disabled flag, so it is inverted before the setter, whose guard
            // skips the client when nothing changed.
            PassiveCoolingMode = !disabled;
        }

        private void ProfileSettingCallback(PerformanceProfile newProfile)
        {
            // The work runs through the WPF dispatcher because CurrentProfiles is an
            // ObservableCollection bound to the UI and is changed here.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var oldIndex = CurrentProfiles.IndexOf(CurrentProfiles.
                    FirstOrDefault(p => p.Index == newProfile.Index));
                var oldProfile = CurrentProfiles[oldIndex];
                // The profile is replaced only if at least one of the six mode values differs
                // between the old and new AC and DC settings.
                if
                (
                    oldProfile.Ac.CpuMode != newProfile.Ac.CpuMode ||
                    oldProfile.Ac.DGpuMode != newProfile.Ac.DGpuMode ||
                    oldProfile.Ac.FanMode != newProfile.Ac.FanMode ||
                    oldProfile.Dc.CpuMode != newProfile.Dc.CpuMode ||
                    oldProfile.Dc.DGpuMode != newProfile.Dc.DGpuMode ||
                    oldProfile.Dc.FanMode != newProfile.Dc.FanMode
                )
                {
                    // Replacing the item at the same position keeps the order of the list.
                    CurrentProfiles[oldIndex] = newProfile;
                    // If the selection pointed to the replaced instance, it is moved to the new
                    // one so the selection stays in the collection.
                    if (_selectedProfile == oldProfile)
                    {
                        _selectedProfile = newProfile;
                    }
                    RefreshUI();
                }
            });
        }

        #endregion
        #region Load Defaults

        //Method calls if there are no custom settings.
        private void LoadClientDefaults()
        {
            // Without custom settings, benchmark defaults to off and passive cooling to on. The
            // profiles and the selected index come from the client.
            _defaultBenchmarkMode = false;
            _defaultPassiveCoolingMode = true;
            _defaultCurrentProfiles = new ObservableCollection<PerformanceProfile>
                (_client.GetDefaultProfiles());
            _defaultSelectedProfile = _defaultCurrentProfiles.FirstOrDefault(p =>
                p.Index == (_client.GetDefaultProfile()));
        }

        /// <summary>
        /// Returns the same value it is given.
        /// </summary>
        private bool CopyMode(bool mode)
        {
            if(mode == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new profile with new AC and DC objects, so edits to the copy never touch the
        /// source. Only CpuMode, DGpuMode, FanMode and Index are carried over.
        /// </summary>
        private PerformanceProfile CopyProfile(PerformanceProfile profile)
        {
            return new PerformanceProfile
            {
                Ac = new PerformanceMode
                {
                    CpuMode = profile.Ac.CpuMode,
                    DGpuMode = profile.Ac.DGpuMode,
                    FanMode = profile.Ac.FanMode
                },
                Dc = new PerformanceMode
                {
                    CpuMode = profile.Dc.CpuMode,
                    DGpuMode = profile.Dc.DGpuMode,
                    FanMode = profile.Dc.FanMode
                },
                Index = profile.Index
            };
        }

        //Method calls if there are custom settings.
        private void LoadCustomDefaults(MobilePerformanceTuningCustomSettings customSettings)
        {
            _defaultBenchmarkMode = CopyMode(customSettings.BenchmarkMode);
            _defaultPassiveCoolingMode = CopyMode(customSettings.PassiveCoolingMode);

            // Profiles are appended to the collection created in the constructor.
            foreach(var profile in customSettings.CurrentProfiles)
            {
                _defaultCurrentProfiles.Add(CopyProfile(profile));
            }
            _defaultSelectedProfile = _defaultCurrentProfiles.FirstOrDefault(p =>
                                                (int)p.Index == customSettings.SelectedProfileIndex);
            // An unmatched SelectedProfileIndex falls back to the first profile. With no profiles,
            // indexing [0] throws, which the constructor turns into the error state.
            if(_defaultSelectedProfile == null)
            {
                _defaultSelectedProfile = _defaultCurrentProfiles[0];
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Public method called by an external resource manager, containing update logic for handling profile updates.
        /// </summary>
        /// <param name="profile"></param>
        public void UpdateProfile(PerformanceProfile profile)
        {
            // The dGPU mode is forced to follow the CPU mode. Example: AC {Cpu 1, Fan 3} becomes
            // {Cpu 1, DGpu 1, Fan 1}, because fan mode 3 is not kept with CPU mode 1.
            profile.Ac.DGpuMode = profile.Ac.CpuMode;
            profile.Dc.DGpuMode = profile.Dc.CpuMode;
            if(profile.Ac.CpuMode == 1 && profile.Ac.FanMode == 3)
            {
                profile.Ac.FanMode = 1;
            }
            if(profile.Dc.CpuMode == 1 && profile.Dc.FanMode == 3)
            {
                profile.Dc.FanMode = 1;
            }
            // The collection is rebuilt before the client is told. Afterwards the passed-in object
            // is no longer an item of CurrentProfiles.
            RefreshCurrentProfiles();
            _client.UpdateProfile(profile.Index, profile.Ac, profile.Dc);
        }

        /// <summary>
        /// Each profile is copied twice: first to a snapshot, then into fresh instances. The
        /// collection gets all new objects, so bound views read every item again. _selectedProfile
        /// is moved to the new instance with the same index, so it must not be null here.
        /// </summary>
        private void RefreshCurrentProfiles()
        {
            var newProfiles = new ObservableCollection<PerformanceProfile>();
            foreach(var profile in _currentProfiles)
            {
                newProfiles.Add(CopyProfile(profile));
            }
            _currentProfiles.Clear();
            foreach (var profile in newProfiles)
            {
                var newProfile = CopyProfile(profile);
                _currentProfiles.Add(newProfile);
                if (newProfile.Index == _selectedProfile.Index)
                {
                    _selectedProfile = newProfile;
                }
            }
            RefreshUI();
        }

        private void SwitchProfiles(PerformanceProfile newProfile)
        {
            // A null argument is ignored and leaves the selection unchanged.
            if (newProfile != null)
            {
                SelectedProfile = CurrentProfiles.FirstOrDefault(p =>
                    p.Index == newProfile.Index);
            }
        }
        //Overload created to facilitate tray bar calls to SDK.
        private void SwitchProfiles(ProfileIndex index)
        {
            // Used by the tray menu. It goes through the setter, so the profile is updated and
            // applied on the client.
            SelectedProfile = CurrentProfiles.FirstOrDefault(p =>
                    p.Index == index);
        }
        /// <summary>
        /// Public method called by an external resource maangers, restores all not custom settings back to their default new from SDK values.
        /// </summary>
        public void RestoreDefaults()
        {
            // The device state is read once before anything changes, and every later comparison
            // uses this snapshot.
            var currentState = _client.GetCurrentState();
           
            _currentProfiles.Clear();
            // Current profiles are rebuilt from copies of the defaults, and the selection follows
            // the default index.
            foreach (var profile in _defaultCurrentProfiles)
            {
                _currentProfiles.Add(CopyProfile(profile));
            }

            _selectedProfile = _currentProfiles.FirstOrDefault(p => p.Index == _defaultSelectedProfile.Index);

            foreach(var sdkProfile in _client.GetCurrentProfiles())
            {
                var localProfile = _currentProfiles.FirstOrDefault(p => p.Index == sdkProfile.Index);
                // Only profiles whose six mode values differ from the device's are sent with
                // UpdateProfile.
                if (sdkProfile.Ac.CpuMode != localProfile.Ac.CpuMode ||
                    sdkProfile.Ac.FanMode != localProfile.Ac.FanMode ||
                    sdkProfile.Ac.DGpuMode != localProfile.Ac.DGpuMode ||
                    sdkProfile.Dc.CpuMode != localProfile.Dc.CpuMode ||
                    sdkProfile.Dc.FanMode != localProfile.Dc.FanMode ||
                    sdkProfile.Dc.DGpuMode != localProfile.Dc.DGpuMode)
                {
                    _client.UpdateProfile(localProfile.Index,localProfile.Ac,localProfile.Dc);
                }
            }

            // The default profile is applied only if the device has a different one selected.
            if(currentState.SelectedProfileIndex != _selectedProfile.Index)
            {
                _client.ApplyProfile(_selectedProfile.Index); 
            }

            // Fields are written directly to skip the setters' client calls. The client is called
            // only on a mismatch. Example: default passive cooling true and device false sends
            // DisablePassiveCoolingMode(false).
            _passiveCoolingMode = _defaultPassiveCoolingMode;
            if (_passiveCoolingMode != currentState.PassiveCooling)
            {
                _client.DisablePassiveCoolingMode(!_defaultPassiveCoolingMode);
            }

            _benchmarkMode = _defaultBenchmarkMode;
            if (_benchmarkMode != currentState.BenchmarkMode)
            {
                _client.ApplyBenchmarkMode(_benchmarkMode);
            }

            // Whisper mode is always reset to off with its default level and frame cap, and Off is
            // always sent, whatever the device reported.
            _whisperMode = false;
            _whisperModeSetting = (int)WhisperModeConsts.DEFAULT_ENABLED_TYPE;
            _whisperModeFps = WhisperModeConsts.DEFAULT_MIN_FPS;
            _client.SetWhisperModeType(WhisperModeType.Off);

            RefreshUI();
        }

        /// <summary>
        /// Sends the stored level even while whisper mode is off. This command is how a level
        /// changed in WhisperModeSetting reaches the device.
        /// </summary>
        private void ApplyWhisperModeTypeToSdk()
        {
            _client.SetWhisperModeType((WhisperModeType)_whisperModeSetting);
        }

        /// <summary>
        /// Sends the stored frame cap, which the WhisperModeFps setter alone never does.
        /// </summary>
        private void ApplyWhisperModeFpsToSdk()
        {
            _client.SetWhisperModeFps(_whisperModeFps);
        }

        private void WhisperModeErrorDisplay()
        {
            // Publishes a warning identified by a resource key through the shared error handler.
            ErrorHandler.PublishError("WhisperModeUpdateInstructions", ErrorType.Warning, true, true);
        }

        private void GetPerformanceState()
        {
            var state = _client.GetCurrentState();
            // Unlike RestoreDefaults, this adds the client's profile instances directly rather
            // than copies.
            foreach (var profile in _client.GetCurrentProfiles())
            {
                _currentProfiles.Add(profile);
            }
            // The selection is matched by the index the device reports.
            _selectedProfile = CurrentProfiles.FirstOrDefault(p => p.Index == state.SelectedProfileIndex);
            _passiveCoolingMode = state.PassiveCooling;
            _benchmarkMode = state.BenchmarkMode;
            RefreshUI();
        }

        /// <summary>
        /// WhisperModeSupported and ErrorMessage are not raised here. They raise their own changes
        /// through SetProperty.
        /// </summary>
        private void RefreshUI()
        {
            RaisePropertyChanged(nameof(PassiveCoolingMode));
            RaisePropertyChanged(nameof(BenchmarkMode));
            RaisePropertyChanged(nameof(SelectedProfile));
            RaisePropertyChanged(nameof(CurrentProfiles));
            RaisePropertyChanged(nameof(WhisperMode));
            RaisePropertyChanged(nameof(WhisperModeSetting));
            RaisePropertyChanged(nameof(WhisperModeFps));
        }

        private bool IsWhisperModeSupported()
        {
            // Whisper mode counts as supported if any feature in the client's list has the
            // WhisperMode type.
            var supportedFeatures = _client.GetSupportedFeatures();
            foreach (var supportedFeature in supportedFeatures)
            {
                if (supportedFeature.Type == (FeatureType.WhisperMode))
                {
                    WhisperModeSupported = true;
                    return true;
                }
            }
            WhisperModeSupported = false;
            return false;
        }

        #endregion

        /// <summary>
        /// Explicit interface member that forwards to the base class's OpenDetailView, which the
        /// constructor sets to null on failure.
        /// </summary>
        DelegateCommand IMobilePerformanceSettingsMgr.OpenDetailView
        {
            get => OpenDetailView;
            set => OpenDetailView = value;
        }
    }
}
