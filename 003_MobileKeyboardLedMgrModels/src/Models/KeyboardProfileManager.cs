/*
 * Keeps the list of keyboard LED profiles, each pairing a KeyboardPattern with AC and DC idle
 * timers, and acts as the Prism view model that bound views read and change. Each profile is
 * stored as a JSON file named after the profile in the profiles directory. At start-up the profile
 * whose file was written most recently is selected, and applying a profile refreshes its file's
 * write time, so the last applied profile is the one restored next time. Most setters write
 * through to both the selected profile's pattern and the pattern manager, which sends the active
 * pattern, brightness and idle timers onward. They then set EnableSave and call Refresh so every
 * bound property is read again. Commands and event subscriptions are created only when the pattern
 * manager reported no error at construction, and several backing fields are written directly
 * wherever a setter would re-apply a pattern or set EnableSave.
 */
using MobileKeyboardLedMgr.Constants;
using MobileKeyboardLedMgr.Events;
using MobileKeyboardLedMgr.Interfaces;
using MobileKeyboardLedMgr.Models.DormeNo;
using MobileKeyboardLedMgr.Models.Profiles;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CustomizationMgr.ViewModels;
using CustomizationMgr.Enums;
using Infrastructure.Events;
using Infrastructure.Utilities;
using UniwillSdkClient.Events;
using UniwillSdkClient.UniwillService;
using CustomizationMgr.Interfaces;
using Infrastructure.Models;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// The base constructor receives the resource key of the summary card title, the view name
    /// "KeyboardView" and the keyboard icon. INavigationAware lets Prism call OnNavigatedTo and
    /// IsNavigationTarget when that view is shown.
    /// </summary>
    public class KeyboardProfileManager : NavBaseSummaryViewModel, IKeyboardProfileManager, INavigationAware
    {
        private readonly ILoggerFacade _logger;
        private readonly IEventAggregator _events;
        /// <summary>
        /// The pattern manager owns the live pattern, the On flag and brightness, and sends them
        /// onward through ApplySelectedPattern, ApplyBrightness and UpdateIdleTimer. This class
        /// mirrors its own edits into it.
        /// </summary>
        private readonly IKeyboardPatternManager _patternMgr;
        /// <summary>
        /// The color manager holds the current color and the standard and recent color lists. Every
        /// pattern built here is given those same collections.
        /// </summary>
        private readonly IKeyboardColorManager _colorMgr;
        private readonly IKeyGroupsFileManager _keyGroupsFileManager;
        private readonly ISettingsFileManager _settingsFileManager;

        #region React Properties
        #region Setting Limits
        /// <summary>
        /// These limits are exposed for binding to slider ranges. The ACBrightness and DCBrightness
        /// setters also clamp to BrightnessMin and BrightnessMax.
        /// </summary>
        public int BrightnessMin => KeyboardLedConstants.BRIGHTNESS_MIN;
        public int BrightnessMax => KeyboardLedConstants.BRIGHTNESS_MAX;
        public int DefaultBrightness => KeyboardLedConstants.DEFAULT_BRIGHTNESS;
        public int SpeedMin => KeyboardLedConstants.SPEED_MIN;
        public int SpeedMax => KeyboardLedConstants.SPEED_MAX;
        public int IdleTimerMin => KeyboardLedConstants.IDLE_TIMER_MIN;
        public int IdleTimerMax => KeyboardLedConstants.IDLE_TIMER_MAX;
        public int IdleTimerInterval => KeyboardLedConstants.IDLE_TIMER_INTERVAL;
        #endregion Setting Limits

        private int _acIdleTimer;
        /// <summary>
        /// The setter stores the value in the selected profile but does not send it to the
        /// keyboard. That happens through the UpdateIdleTimer command or when ApplyProfile runs. It
        /// requires _selectedProfile to be set. ApplyProfile writes _acIdleTimer directly so that
        /// loading a profile does not set EnableSave.
        /// </summary>
        public int AcIdleTimer
        {
            get { return _acIdleTimer; }
            set
            {
                _acIdleTimer = value;
                _selectedProfile.AcIdleTimer = value;
                EnableSave = true;
                RaisePropertyChanged(nameof(AcIdleTimer));
                Refresh();
            }
        }

        private int _dcIdleTimer;
        /// <summary>
        /// Mirrors AcIdleTimer for battery power. The value reaches the keyboard only through
        /// SendIdleTimerToSDK, which passes false for the DC timer.
        /// </summary>
        public int DcIdleTimer
        {
            get { return _dcIdleTimer; }
            set
            {
                _dcIdleTimer = value;
                _selectedProfile.DcIdleTimer = value;
                EnableSave = true;
                RaisePropertyChanged(nameof(DcIdleTimer));
                Refresh();
            }
        }

        /// <summary>
        /// There is no backing field here: the LEDs' on/off state lives in the pattern manager, so
        /// Refresh reads whatever it currently holds.
        /// </summary>
        public bool On
        { 
            get { return _patternMgr.On; }
            set
            {
                _patternMgr.On = value;
                EnableSave = true;
                RaisePropertyChanged(nameof(On));
                Refresh();
            }
        }

        private bool _editInPaintMode;
        /// <summary>
        /// Shown while the paint-mode editor is open. OpenPaintModeEditorWindow and
        /// ClosePaintModeEditorWindow set it.
        /// </summary>
        public bool EditInPaintMode
        {
            get { return _editInPaintMode; }
            set => SetProperty(ref _editInPaintMode, value);
        }

        private bool _editKeyGroup;
        /// <summary>
        /// True while the key-group editor is open. OpenKeyGroupEditorWindow and
        /// CloseKeyGroupEditorWindow keep it in step with KeyGroupToEdit.
        /// </summary>
        public bool EditKeyGroup
        {
            get { return _editKeyGroup; }
            set => SetProperty(ref _editKeyGroup, value);
        }

        private KeyGroup _keyGroupToEdit;
        /// <summary>
        /// Holds the working copy being edited: either a new group, or a deep copy of an existing
        /// one, so that cancelling leaves the stored group unchanged.
        /// </summary>
        public KeyGroup KeyGroupToEdit
        {
            get { return _keyGroupToEdit; }
            set => SetProperty(ref _keyGroupToEdit, value);
        }

        /// <summary>
        /// Holds the stored group whose copy is being edited, so that
        /// SaveKeyGroupAndCloseEditorWindow can swap it for the copy. Null means the editor is
        /// creating a new group.
        /// </summary>
        private KeyGroup _originalKeyGroupBeingModified { get; set; }

        private KeyGroup _keyGroupToRemove;
        /// <summary>
        /// Set by ConfirmRemoveKeyGroup to show the delete confirmation. It is cleared again by
        /// either confirming or cancelling.
        /// </summary>
        public KeyGroup KeyGroupToRemove
        {
            get { return _keyGroupToRemove; }
            set => SetProperty(ref _keyGroupToRemove, value);
        }

        /// <summary>
        /// A worked case: the default profile with LEDs on gives false, and a user profile with
        /// LEDs on gives true. It throws if no profile is selected. Refresh raises it together with
        /// On.
        /// </summary>
        public bool OnAndNotDefault
        {
            get { return !SelectedProfile.Default && On; }
        }
        private bool _open;
        public bool Open
        {
            get { return _open;  }
            set => SetProperty(ref _open, value);
        }
        private bool _enableSave;
        /// <summary>
        /// Raised and cleared around nearly every change. Profile switches, saves and ApplyProfile
        /// set it to false, while edits to color, effect, brightness, speed, direction or timers
        /// set it to true.
        /// </summary>
        public bool EnableSave
        {
            get { return _enableSave; }
            set
            { 
                SetProperty(ref _enableSave, value);
            }
        }
        private bool _smallLoadScreen;
        public bool SmallLoadScreen
        {
            get { return _smallLoadScreen; }
            set => SetProperty(ref _smallLoadScreen, value);
        }

        private bool _errorMessage;
        public bool ErrorMessage
        {
            get { return _errorMessage; }
            set => SetProperty(ref _errorMessage, value);
        }

        private bool _projectAuroraInstalled;
        /// <summary>
        /// Assigning this property through its setter also resets SelectedLedControl to
        /// LedControls[0], which turns on the LEDs and turns off the USE_PROJECT_AURORA mode.
        /// OnProjectAuroraUpdate writes the backing field directly to avoid that reset.
        /// </summary>
        public bool ProjectAuroraInstalled
        {
            get { return _projectAuroraInstalled; }
            set
            {
                SetProperty(ref _projectAuroraInstalled, value);
                SelectedLedControl = LedControls[0];
            }
        }

        private bool _projectAuroraEnabled;
        /// <summary>
        /// Also written into the pattern manager, so the flag shown in the view and the flag the
        /// pattern manager acts on stay the same.
        /// </summary>
        public bool ProjectAuroraEnabled
        {
            get => _projectAuroraEnabled;
            set
            {
                SetProperty(ref _projectAuroraEnabled, value);
                _patternMgr.ProjectAuroraEnabled = value;
            }
        }

        private string _selectedLedControl;
        /// <summary>
        /// Maps the three LedControls entries onto the two flags. ENABLE_LEDS gives Aurora off and
        /// LEDs on, DISABLE_LEDS gives both off, and USE_PROJECT_AURORA gives Aurora on and LEDs
        /// off. Other strings change only the field, and a null value throws at Equals. Because the
        /// On setter runs, every recognized choice also sets EnableSave.
        /// </summary>
        public string SelectedLedControl
        {
            get => _selectedLedControl;
            set
            {
                SetProperty(ref _selectedLedControl, value);

                if (value.Equals(KeyboardLedConstants.ENABLE_LEDS))
                {
                    ProjectAuroraEnabled = false;
                    On = true;
                }
                else if (value.Equals(KeyboardLedConstants.DISABLE_LEDS))
                {
                    ProjectAuroraEnabled = false;
                    On = false;
                }
                else if (value.Equals(KeyboardLedConstants.USE_PROJECT_AURORA))
                {
                    ProjectAuroraEnabled = true;
                    On = false;
                }
            }
        }

        /// <summary>
        /// The order matters: the ProjectAuroraInstalled setter selects index 0, so ENABLE_LEDS
        /// must stay first.
        /// </summary>
        public List<string> LedControls { get; } = new List<string>
        {
            KeyboardLedConstants.ENABLE_LEDS,
            KeyboardLedConstants.DISABLE_LEDS,
            KeyboardLedConstants.USE_PROJECT_AURORA
        };

        private bool _profilesSelected;
        public bool ProfilesSelected
        {
            get { return _profilesSelected;  }
            set => SetProperty(ref _profilesSelected, value);
        }

        private ObservableCollection<KeyboardProfile> _profiles;
        public ObservableCollection<KeyboardProfile> Profiles
        {
            get { return _profiles; }
            set
            {
                SetProperty(ref _profiles, value);
            }
        }

        private KeyboardProfile _selectedProfile;
        /// <summary>
        /// A non-null value is applied by name through ApplyProfile. That call replaces
        /// _selectedProfile with the list entry whose name matches, ignoring case, so the value
        /// should be a member of Profiles. The effect and color fields are then filled directly,
        /// because the SelectedEffect setter would replace the pattern with a preset.
        /// </summary>
        public KeyboardProfile SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                if (value != null)
                {
                    SetProperty(ref _selectedProfile, value);
                    ApplyProfile(value.Name);
                    _selectedEffect = _selectedProfile.Pattern.SelectedEffect;
                    _selectedColors = _selectedProfile.Pattern.SelectedColors;
                    // Selects the first color slot, so each pattern needs at least one entry in
                    // SelectedColors.
                    _selectedColor = _selectedColors[0];
                }
                // Switching profiles counts as no unsaved change, even when the value is null and
                // nothing was applied.
                EnableSave = false;
                RaisePropertyChanged(nameof(EnableSave));
                Refresh();
            }
        }

        public List<KeyboardPattern> DefaultPatterns => _patternMgr.DefaultPatterns;

        public List<RGBKeyboardEffect> Effects
        {
            get { return _patternMgr.PresetPatterns.Effects; }
        }

        private RGBKeyboardEffect _selectedEffect;
        /// <summary>
        /// Changing the effect replaces the profile's pattern with a copy of the matching preset,
        /// through ApplyPattern. The color bindings are then reloaded from the new pattern, and the
        /// first slot is selected. Key-by-key editing is enabled only for the KC effect.
        /// </summary>
        public RGBKeyboardEffect SelectedEffect
        {
            get { return _selectedEffect; }
            set
            {
                SetProperty(ref _selectedEffect, value);
                ApplyPattern(value);
                SelectedColors = SelectedProfile.Pattern.SelectedColors;
                SelectedColor = SelectedColors[0];
                KeyboardUiData.Editable = value == RGBKeyboardEffect.KC;
                EnableSave = true;
                RaisePropertyChanged(nameof(SelectedEffect));
                Refresh();
            }
        }

        public List<RGBKeyboardDirection> Directions
        {
            // Reads the list straight from the selected profile's pattern, so it changes whenever
            // the pattern is replaced.
            get { return SelectedProfile.Pattern.Directions; }
            set
            {
                SelectedProfile.Pattern.Directions = value;
                RaisePropertyChanged(nameof(Directions));
            }
        }

        /// <summary>
        /// The direction is set on the profile's pattern, which recolors its preset keys. It is
        /// also set on the pattern manager's selected pattern before ApplySelectedPattern sends the
        /// result.
        /// </summary>
        public RGBKeyboardDirection SelectedDirection
        {
            get { return SelectedProfile.Pattern.SelectedDirection; }
            set
            {
                SelectedProfile.Pattern.SelectedDirection = value;
                SelectedProfile.Pattern.UpdatePresetPatternKeysWithColors();
                _patternMgr.SelectedPattern.SelectedDirection = value;
                _patternMgr.ApplySelectedPattern();
                EnableSave = true;
                RaisePropertyChanged(nameof(SelectedDirection));
                Refresh();
            }
        }
        public ObservableCollection<Color> StandardColors { get => _colorMgr.StandardColors; }
        public ObservableCollection<Color> RecentColors { get => _colorMgr.RecentColors; }

        private ColorPickerColors _selectedColor;
        /// <summary>
        /// Setting a slot forwards its color to CurrentColor. Picking a swatch therefore also
        /// recolors the keyboard view, the group being edited and every key group.
        /// </summary>
        public ColorPickerColors SelectedColor 
        { 
            get { return _selectedColor; }
            set
            {
                SetProperty(ref _selectedColor, value);
                CurrentColor = SelectedColor.SelectedColor;
            }
        }

        /// <summary>
        /// The color manager holds the value. The setter spreads it to the keyboard view, to the
        /// group being edited, and to each group in KeyGroups. It then saves the recent-color list.
        /// Merely selecting another slot therefore still sets EnableSave.
        /// </summary>
        public Color CurrentColor
        {
            get { return _colorMgr.CurrentColor; }
            set
            {
                _colorMgr.CurrentColor = value;
                KeyboardUiData.SelectedColor = value;
                if (KeyGroupToEdit != null)
                {
                    KeyGroupToEdit.SelectedColor = value;
                }

                foreach (KeyGroup keyGroup in KeyGroups)
                {
                    keyGroup.SelectedColor = value;
                }
                _colorMgr.SaveRecentColors(RecentColors);
                EnableSave = true;
                RaisePropertyChanged(nameof(CurrentColor));
                RaisePropertyChanged(nameof(SelectedColors));
                RaisePropertyChanged(nameof(EnableSave));
            }
        }

        private ObservableCollection<ColorPickerColors> _selectedColors;
        /// <summary>
        /// This is the same collection object as SelectedProfile.Pattern.SelectedColors. Every
        /// place that replaces the pattern therefore assigns it again: SelectedEffect, AddProfiles,
        /// ToggleColorOnOff and UpdateColorBindings.
        /// </summary>
        public ObservableCollection<ColorPickerColors> SelectedColors 
        { 
            get { return _selectedColors; }
            set
            {
                SetProperty(ref _selectedColors, value);
            }       
        }

        /// <summary>
        /// The getter reads the selected profile's pattern and needs a profile to be selected. The
        /// setter does nothing without one.
        /// </summary>
        public int ACBrightness 
        { 
            get { return _selectedProfile.Pattern.ACBrightness; }
            set
            {
                if (_selectedProfile != null)
                {
                    // Out-of-range input is clamped rather than rejected: a value below
                    // BrightnessMin is stored as BrightnessMin, and a value above BrightnessMax is
                    // stored as BrightnessMax.
                    if (value < BrightnessMin)
                    {
                        value = BrightnessMin;
                    }
                    else if (value > BrightnessMax)
                    {
                        value = BrightnessMax;
                    }
                    _selectedProfile.Pattern.ACBrightness = value;
                    // Only the pattern manager's copy of the pattern is updated here. The
                    // brightness reaches the keyboard when the UpdateBrightness command calls
                    // SendBrightnessToSDK, or when a profile is applied.
                    _patternMgr.SelectedPattern.ACBrightness = value;
                    EnableSave = true;
                    RaisePropertyChanged(nameof(ACBrightness));
                    RaisePropertyChanged(nameof(EnableSave));
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Same rules as ACBrightness for battery power: it is clamped to the same limits and is
        /// guarded against having no selected profile.
        /// </summary>
        public int DCBrightness 
        {
            get { return _selectedProfile.Pattern.DCBrightness; } 
            set
            {
                if (_selectedProfile != null)
                {
                    if (value < BrightnessMin)
                    {
                        value = BrightnessMin;
                    }
                    else if (value > BrightnessMax)
                    {
                        value = BrightnessMax;
                    }
                    _selectedProfile.Pattern.DCBrightness = value;
                    _patternMgr.SelectedPattern.DCBrightness = value;
                    EnableSave = true;
                    RaisePropertyChanged(nameof(DCBrightness));
                    RaisePropertyChanged(nameof(EnableSave));
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Comes from the pattern manager. It holds the per-key colors shown on screen and the
        /// Editable flag that several methods toggle.
        /// </summary>
        public KeyboardUiData KeyboardUiData
        {
            get { return _patternMgr.KeyboardUiData; }
        }

        private ObservableCollection<KeyGroup> _keyGroups;
        /// <summary>
        /// Reassigning the whole collection raises a single change notification.
        /// SaveKeyGroupAndCloseEditorWindow does this after sorting.
        /// </summary>
        public ObservableCollection<KeyGroup> KeyGroups
        {
            get { return _keyGroups; }
            set => SetProperty(ref _keyGroups, value);
        }

        /// <summary>
        /// Unlike brightness, speed is not clamped here. EnableSave is set even when no profile is
        /// selected.
        /// </summary>
        public int Speed 
        {
            get { return _selectedProfile.Pattern.Speed; }
            set
            {
                if (_selectedProfile != null)
                {
                    _selectedProfile.Pattern.Speed = value;
                    _patternMgr.SelectedPattern.Speed = value;
                }
                EnableSave = true;
                RaisePropertyChanged(nameof(Speed));
                RaisePropertyChanged(nameof(EnableSave));
                Refresh();
            }
        }

        private KeyboardProfile _newProfileBase;
        /// <summary>
        /// The profile whose pattern and timers AddProfiles copies into a new profile.
        /// ResetNewProfileBase resets it to the selected profile.
        /// </summary>
        public KeyboardProfile NewProfileBase 
        { 
            get { return _newProfileBase; }
            set
            {
                SetProperty(ref _newProfileBase, value);
            }
        }

        private string _newProfileName;
        /// <summary>
        /// The name for the profile AddProfiles creates. Opening or closing the profile editor
        /// clears it to "".
        /// </summary>
        public string NewProfileName 
        { 
            get { return _newProfileName; }
            set
            {
                SetProperty(ref _newProfileName, value);
            }
        }

        #endregion React Properties

        #region Commands

        /// <summary>
        /// Each command is bound by the views and wired to a private handler in the constructor.
        /// When the pattern manager reported an error, they all stay null.
        /// </summary>
        public DelegateCommand UndoPaintChanges { get; }
        public DelegateCommand DiscardPaintChanges { get; }
        public DelegateCommand<KeyGroup> OpenKeyGroupsEditor { get; }
        public DelegateCommand CloseKeyGroupsEditor { get; }
        public DelegateCommand SaveKeyGroup { get; }
        public DelegateCommand<KeyGroup> ConfirmDeleteKeyGroup { get; }
        public DelegateCommand DeleteConfirmedKeyGroup { get; }
        public DelegateCommand<KeyGroup> DeleteKeyGroup { get; }
        public DelegateCommand CancelDeleteKeyGroup { get; }
        public DelegateCommand CloseInfo { get; }
        public DelegateCommand OpenInfo { get; }
        public DelegateCommand OpenPaintModeEditor { get; }
        public DelegateCommand ClosePaintModeEditor { get; }
        public DelegateCommand DiscardChanges { get; }
        public DelegateCommand UpdateIdleTimer { get; }
        public DelegateCommand UpdateBrightness { get; }
        public DelegateCommand SendToSDK { get; }
        public DelegateCommand<ColorPickerColors> SwitchColor { get; }
        public DelegateCommand<Color?> SelectColor { get; }
        public DelegateCommand OpenColorPicker { get; }
        public DelegateCommand<KeyValuePair<int, Color>?> ColorSelectionChanged { get; }
        public DelegateCommand AddColorToColorList { get; }
        public DelegateCommand SaveProfileButtonClick { get; }
        public DelegateCommand OpenEditorButtonClick { get; }
        public DelegateCommand CloseEditor { get; }
        public DelegateCommand AddProfile { get; }
        public DelegateCommand UpdateSelection { get; }
        public DelegateCommand SelectItem { get; }
        public DelegateCommand DeleteSelectedProfiles { get; }
        public DelegateCommand RestoreDefaults { get; }
        public DelegateCommand LaunchAurora { get; }

        #endregion Commands

        #region Constructors

        public KeyboardProfileManager(ILoggerFacade logger, IEventAggregator events, IRegionManager regionMgr, 
            IKeyboardPatternManager patternMgr, IKeyboardColorManager colorMgr, IKeyGroupsFileManager keyGroupsFileManager,
            ICustomResourceManager resourceManager, ISettingsFileManager settingsFileManager) 
            : base(regionMgr, resourceManager, "KeyboardLedSummaryCardTitleString", "KeyboardView", IconType.KeyboardIcon)
        {
            _logger = logger;
            _events = events;
            _patternMgr = patternMgr;
            // The error flag is read once. When it is set, no profiles are loaded, no events are
            // subscribed and no commands are created.
            _errorMessage = patternMgr.ErrorMessage;
            _colorMgr = colorMgr;
            _keyGroupsFileManager = keyGroupsFileManager;
            _settingsFileManager = settingsFileManager;

            _profiles = new ObservableCollection<KeyboardProfile>();

            if (!ErrorMessage)
            {
                // The directory is created first, so that GetSavedProfiles and later saves do not
                // fail on a missing folder.
                if (!Directory.Exists(KeyboardLedConstants.PROFILES_DIRECTORY))
                {
                    Directory.CreateDirectory(KeyboardLedConstants.PROFILES_DIRECTORY);
                }

                // Get saved profiles
                GetSavedProfiles();
            
                // Get our profile
                if (GetProfileByName(KeyboardLedConstants.DEFAULT_NAME) == null)
                    CreateNewDefaultProfile();

                // Both named profiles are created in memory if they are missing. Their files
                // appear only once one is applied or saved.
                if (GetProfileByName(KeyboardLedConstants.CUSTOM_NAME) == null)
                    CreateNewDefaultCustomProfile();

                // GetSavedProfiles already applies the newest file's profile when it loads. This
                // branch only runs when that did not happen, for example on first start or when
                // the newest file failed to load.
                if (SelectedProfile == null)
                {

                    // A fresh setup, holding only the two built-in profiles, starts on the custom
                    // profile, so the user does not begin by editing the default one. Otherwise
                    // the first profile in the list is used. Profiles[0] is whichever file loaded
                    // first, because the defaults are added after the files.
                    if (_profiles.Count == 2 && GetProfileByName(KeyboardLedConstants.DEFAULT_NAME) != null && GetProfileByName(KeyboardLedConstants.CUSTOM_NAME) != null)
                    {
                        ApplyProfile(KeyboardLedConstants.CUSTOM_NAME);
                    }
                    else
                    {
                        ApplyProfile(Profiles[0].Name);
                    }
                }

                // The subscriptions are made after a profile has been applied, because the
                // handlers read SelectedProfile and its pattern.
                _events.GetEvent<KeyboardStatusUpdateEvent>().Subscribe(Refresh);
                _events.GetEvent<EnableSaveEvent>().Subscribe(EnableSaveEventHandler);
                _events.GetEvent<ToggleColorEvent>().Subscribe(ToggleColorOnOff);
                _events.GetEvent<UpdateSelectedColorsEvent>().Subscribe(UpdateColorBindings);
                _events.GetEvent<NavigateToHomeEvent>().Subscribe(OnNavigateToHome);
                _events.GetEvent<KeyboardBrightnessEvent>().Subscribe(OnBrightnessChange);
                _events.GetEvent<ProjectAuroraEvent>().Subscribe(OnProjectAuroraUpdate);

                UndoPaintChanges = new DelegateCommand(Undo);
                DiscardPaintChanges = new DelegateCommand(Discard);
                OpenKeyGroupsEditor = new DelegateCommand<KeyGroup>(OpenKeyGroupEditorWindow);
                CloseKeyGroupsEditor = new DelegateCommand(CloseKeyGroupEditorWindow);
                SaveKeyGroup = new DelegateCommand(SaveKeyGroupAndCloseEditorWindow);
                ConfirmDeleteKeyGroup = new DelegateCommand<KeyGroup>(ConfirmRemoveKeyGroup);
                DeleteConfirmedKeyGroup = new DelegateCommand(RemoveConfirmedKeyGroup);
                DeleteKeyGroup = new DelegateCommand<KeyGroup>(RemoveKeyGroup);
                CancelDeleteKeyGroup = new DelegateCommand(CancelRemoveKeyGroup);
                OpenInfo = new DelegateCommand(OpenInfoWindow);
                CloseInfo = new DelegateCommand(CloseInfoWindow);
                OpenPaintModeEditor = new DelegateCommand(OpenPaintModeEditorWindow);
                ClosePaintModeEditor = new DelegateCommand(ClosePaintModeEditorWindow);
                DiscardChanges = new DelegateCommand(ResetToLastSave);
                UpdateIdleTimer = new DelegateCommand(SendIdleTimerToSDK);
                UpdateBrightness = new DelegateCommand(SendBrightnessToSDK);
                SendToSDK = new DelegateCommand(UpdateSdk);
                SwitchColor = new DelegateCommand<ColorPickerColors>(UpdateSelectedColor);
                ColorSelectionChanged = new DelegateCommand<KeyValuePair<int, Color>?>(UpdateColorList);
                SelectColor = new DelegateCommand<Color?>(UpdateColor);
                OpenColorPicker = new DelegateCommand(SelectFromColorPicker);
                SaveProfileButtonClick = new DelegateCommand(SaveProfile);
                OpenEditorButtonClick = new DelegateCommand(OpenedProfileEditorWindow);
                CloseEditor = new DelegateCommand(ClosedProfileEditorWindow);
                AddProfile = new DelegateCommand(AddProfiles);
                UpdateSelection = new DelegateCommand(UpdateSelectedProfile);
                SelectItem = new DelegateCommand(ItemSelected);
                DeleteSelectedProfiles = new DelegateCommand(DeleteProfiles);
                RestoreDefaults = new DelegateCommand(ReturnToDefaults);
                LaunchAurora = new DelegateCommand(OpenProjectAuroraApp);

                // Backing fields are used so the setters do not re-apply a preset pattern or mark
                // the profile as changed during start-up.
                _selectedEffect = _selectedProfile.Pattern.SelectedEffect;
                _profilesSelected = false;
                _selectedColors = SelectedProfile.Pattern.SelectedColors;
                _selectedColor = SelectedColors[0];

                OnProjectAuroraUpdate();

                // The stored key groups are read with the current color, so a group without its
                // own color starts in the color that is selected.
                _keyGroups = new ObservableCollection<KeyGroup>(_keyGroupsFileManager.ReadSavedKeyGroups(_selectedColor.SelectedColor));
              
                ResetNewProfileBase();

                // Start-up ends with no unsaved changes and with key editing off, whatever the
                // earlier setters did.
                _enableSave = false;
                KeyboardUiData.Editable = false;
            }
            else
            {
                // With the error flag set, the detail view command is cleared, so the summary card
                // cannot open the keyboard view.
                OpenDetailView = null;
            }
        }

        /// <summary>
        /// Starts the external launcher with the argument "aurora". UseShellExecute lets the shell
        /// resolve and start the executable.
        /// </summary>
        private void OpenProjectAuroraApp()
        {
            // The launcher is looked for in a sibling folder of this executable's folder: for an
            // exe in C:\App\Bin it resolves to C:\App\SeltezaOnStartupLauncher\.
            string projectAuroraAppPath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory))?.FullName, @"SeltezaOnStartupLauncher\");

            try
            {
                using Process process = new Process
                {
                    StartInfo =
                    {
                        FileName = Path.Combine(projectAuroraAppPath, "SeltezaOnStartupLauncher.exe"),
                        Arguments = "aurora",
                        UseShellExecute = true
                    }
                };
                // Launch failures are caught and logged, so the command does nothing visible when
                // the launcher is missing.
                process.Start();
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Copies the two flags into backing fields, which skips the ProjectAuroraInstalled reset
        /// to LedControls[0]. It then picks the matching LedControls entry. When Aurora is not
        /// installed, SelectedLedControl is left as it was, and only the notifications are raised.
        /// </summary>
        private void OnProjectAuroraUpdate()
        {
            _projectAuroraInstalled = _patternMgr.ProjectAuroraInstalled;
            _projectAuroraEnabled = _patternMgr.ProjectAuroraEnabled;

            if (_projectAuroraInstalled)
            {
                if (_projectAuroraEnabled)
                {
                    SelectedLedControl = KeyboardLedConstants.USE_PROJECT_AURORA;
                    // In Aurora mode the on-screen keyboard is painted with the off color and
                    // every key is disabled, since the keys are not driven by this view.
                    ObservableCollection<KeyColorData> projectAuroraPattern = DormeNo.MonocolorPattern.Generate(_patternMgr.KeyboardType, DefaultColors.OFF_COLOR_UI, false);
                    KeyboardUiData.ApplyPattern(projectAuroraPattern);
                    KeyboardUiData.DisableAll();
                }
                else if (_patternMgr.On)
                {
                    SelectedLedControl = KeyboardLedConstants.ENABLE_LEDS;
                }
                else
                {
                    SelectedLedControl = KeyboardLedConstants.DISABLE_LEDS;
                }
            }

            RaisePropertyChanged(nameof(ProjectAuroraInstalled));
            RaisePropertyChanged(nameof(ProjectAuroraEnabled));
        }

        /// <summary>
        /// Builds the built-in default profile from a fresh set of presets. The pattern with Id
        /// "Monocolor" is used, or DefaultEffect when custom defaults supply one. The AC and DC
        /// timers are overridden only in that same case, with the configured seconds converted
        /// through ConvertSecondsToIdleTimer. If no preset has the target Id, Find returns null and
        /// the profile has no pattern.
        /// </summary>
        private void CreateNewDefaultProfile()
        {
            PresetPatternsKC presetPatterns = new(_colorMgr, _events, _settingsFileManager, _patternMgr.KeyboardType);
            string targetPatternId = "Monocolor";

            int defaultAcTimer = DefaultSettings.IDLE_TIMER_AC_VAL;
            int defaultDcTimer = DefaultSettings.IDLE_TIMER_DC_VAL;

            if (_settingsFileManager?.CustomDefaultSettings?.DefaultEffect != null)
            {
                targetPatternId = _settingsFileManager.CustomDefaultSettings.DefaultEffect;

                defaultAcTimer = KeyboardIdleTimer.ConvertSecondsToIdleTimer(_settingsFileManager.CustomDefaultSettings.DefaultIdleTimerAc);
                defaultDcTimer = KeyboardIdleTimer.ConvertSecondsToIdleTimer(_settingsFileManager.CustomDefaultSettings.DefaultIdleTimerDc);
            }

            KeyboardProfile defaultProfile = new(KeyboardLedConstants.DEFAULT_NAME, presetPatterns.Patterns.Find(p => p.Id.Equals(targetPatternId)),
                defaultAcTimer, defaultDcTimer)
            {
                // Marks the built-in default profile. OnAndNotDefault reads this flag, and when
                // the profile is reloaded from a file, the flag is set again from the name.
                Default = true
            };
            Profiles.Add(defaultProfile);
        }

        /// <summary>
        /// Builds the custom starter profile exactly as CreateNewDefaultProfile builds the default
        /// one, from the same preset and timer rules. The only differences are the CUSTOM_NAME and
        /// Default left false, so it can be edited like any user profile.
        /// </summary>
        private void CreateNewDefaultCustomProfile()
        {
            PresetPatternsKC presetPatterns = new(_colorMgr, _events, _settingsFileManager, _patternMgr.KeyboardType);
            string targetPatternId = "Monocolor";

            int defaultAcTimer = DefaultSettings.IDLE_TIMER_AC_VAL;
            int defaultDcTimer = DefaultSettings.IDLE_TIMER_DC_VAL;

            if (_settingsFileManager?.CustomDefaultSettings?.DefaultEffect != null)
            {
                targetPatternId = _settingsFileManager.CustomDefaultSettings.DefaultEffect;

                defaultAcTimer = KeyboardIdleTimer.ConvertSecondsToIdleTimer(_settingsFileManager.CustomDefaultSettings.DefaultIdleTimerAc);
                defaultDcTimer = KeyboardIdleTimer.ConvertSecondsToIdleTimer(_settingsFileManager.CustomDefaultSettings.DefaultIdleTimerDc);
            }

            KeyboardProfile defaultProfile = new(KeyboardLedConstants.CUSTOM_NAME, presetPatterns.Patterns.Find(p => p.Id.Equals(targetPatternId)),
                defaultAcTimer, defaultDcTimer)
            {
                Default = false
            };
            Profiles.Add(defaultProfile);
        }

        /// <summary>
        /// Makes sure a profile is selected, applying the default one if needed, and then uses the
        /// selection as the template for new profiles.
        /// </summary>
        private void ResetNewProfileBase()
        {
            if (SelectedProfile == null)
            {
                ApplyProfile(KeyboardLedConstants.DEFAULT_NAME);
            }
            NewProfileBase = SelectedProfile;
        }

        /// <summary>
        /// Loads every file in the profiles directory into Profiles, handling the most recently
        /// written file first. If that file yields a profile with a matching name and nothing is
        /// selected yet, it is applied right away. A worked case: with a.json written before
        /// b.json, b is loaded and applied, and then a is loaded. Failures inside ProcessJsonFile
        /// are logged there and do not stop the loop.
        /// </summary>
        private void GetSavedProfiles()
        {
            try
            {
                var fileList = Directory.GetFiles(KeyboardLedConstants.PROFILES_DIRECTORY).ToList();
                if (fileList.Count > 0)
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(KeyboardLedConstants.PROFILES_DIRECTORY);
                    // The newest file's path is built by appending the FileInfo's name to the
                    // directory constant, and then looked up again by name when it is selected.
                    var latestFile = KeyboardLedConstants.PROFILES_DIRECTORY +
                        directoryInfo.GetFiles()
                        .OrderByDescending(f => f.LastWriteTime)
                        .First();


                    string selectedProfile = Path.GetFileNameWithoutExtension(latestFile);
                    ProcessJsonFile(latestFile);
                    // The file name is used as the profile name here, so a file whose stored Name
                    // differs from its file name is loaded but not selected.
                    if (GetProfileByName(selectedProfile) != null && SelectedProfile == null)
                    {
                        ApplyProfile(selectedProfile);
                    }

                    fileList.Remove(latestFile);
                    foreach (var file in fileList)
                    {
                        ProcessJsonFile(file);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Rebinds to the pattern's current color list after another part of the code replaced it.
        /// It keeps the same slot by using the old slot's Index as a position in the new list,
        /// which relies on each Index matching its position.
        /// </summary>
        private void UpdateColorBindings()
        {
            _selectedColors = SelectedProfile.Pattern.SelectedColors;
            SelectedColor = _selectedColors[_selectedColor.Index];
            RaisePropertyChanged(nameof(_selectedColors));
        }

        /// <summary>
        /// Finds the preset pattern for the effect and copies the profile's AC and DC brightness
        /// into it. Speed is also copied, but only when both the old and the new pattern support
        /// speed. The result is deep-copied into the profile, so edits never reach the shared
        /// preset. A worked case: a profile at speed 3 switching to an effect without speed gets
        /// the preset's own speed. The effect must exist in the presets, because Find returns null
        /// otherwise.
        /// </summary>
        public void ApplyPattern(RGBKeyboardEffect effect)
        {
            KeyboardPattern pattern = _patternMgr.PresetPatterns.Patterns.Find(p => p.SelectedEffect == effect);

            // Avoid these getting overwritten
            pattern.ACBrightness = SelectedProfile.Pattern.ACBrightness;
            pattern.DCBrightness = SelectedProfile.Pattern.DCBrightness;

            if (SelectedProfile.Pattern.SpeedEnabled && pattern.SpeedEnabled)
            {
                pattern.Speed = SelectedProfile.Pattern.Speed;
            }

            // The pattern manager is pointed at the same copy the profile holds, so later edits to
            // either one affect what ApplySelectedPattern sends.
            SelectedProfile.Pattern = pattern.DeepCopy();
            _patternMgr.SelectedPattern = SelectedProfile.Pattern;
            _patternMgr.ApplySelectedPattern();
        }

        /// <summary>
        /// Selects the profile by name, ignoring case, and refreshes its file's write time. It then
        /// sends the pattern, both brightness values and both idle timers to the pattern manager.
        /// An unknown name leaves _selectedProfile null, and the next line throws. When the file is
        /// missing, UpdateProfileWriteTime saves it, and that save applies the name again. The
        /// nested call then finds the file and only refreshes its write time, and it leaves
        /// _selectedProfile as the re-created instance.
        /// </summary>
        public void ApplyProfile(string name)
        {
            _selectedProfile = Profiles.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

            UpdateProfileWriteTime(name);

            _patternMgr.SelectedPattern = SelectedProfile.Pattern;
            // The values are read through the ACBrightness and DCBrightness getters, so they come
            // from the profile's pattern just assigned above.
            _patternMgr.AcBrightness = ACBrightness;
            _patternMgr.DcBrightness = DCBrightness;
            // The backing fields are set directly, because the AcIdleTimer and DcIdleTimer setters
            // would set EnableSave.
            _acIdleTimer = _selectedProfile.AcIdleTimer;
            _dcIdleTimer = _selectedProfile.DcIdleTimer;

            SendIdleTimerToSDK();
            _patternMgr.ApplySelectedPattern();

            EnableSave = false;
            RaisePropertyChanged(nameof(EnableSave));
        }

        /// <summary>
        /// Writes a profile to disk, optionally renaming it first. The profile is taken out of the
        /// list and rebuilt as a new KeyboardProfile with the same pattern object and timers, so
        /// callers must look the profile up again by name afterwards. The Default flag is carried
        /// over only through the name check below.
        /// </summary>
        public void SaveProfilesAsJson(KeyboardProfile profile, bool isCurrent, string newName = null)
        {
            // Update name if necessary
            if (newName != null)
            {
                profile.Name = newName;
            }

            try
            {
                // Change to the new profile name.
                string name = profile.Name;
                KeyboardPattern pattern = profile.Pattern;
                _profiles.Remove(profile);
                profile = new KeyboardProfile(name, pattern, profile.AcIdleTimer, profile.DcIdleTimer);

                // The profile was just removed, so for the default name this lookup normally finds
                // nothing, and the rebuilt profile is marked as the default again.
                if (profile.Name == KeyboardLedConstants.DEFAULT_NAME && GetProfileByName(KeyboardLedConstants.DEFAULT_NAME) == null)
                {
                    profile.Default = true;
                }

                // Delete the old profile
                if (File.Exists(Path.Combine(KeyboardLedConstants.PROFILES_DIRECTORY, profile.Id + ".json")))
                {
                    File.Delete(Path.Combine(KeyboardLedConstants.PROFILES_DIRECTORY, profile.Id + ".json"));
                }

                // Serialize the new profile.
                SerializableKeyboardProfile serializableProfile = profile.GetSerializableKeyboardProfile();
                // ACCEPTED_JSON_TYPES limits which types the serializer binds to, both when
                // writing here and when reading in ProcessJsonFile.
                SeltezaJsonSerializer.SerializeWithBinding(serializableProfile,
                    Path.Combine(KeyboardLedConstants.PROFILES_DIRECTORY, serializableProfile.Name + ".json"), KeyboardLedConstants.ACCEPTED_JSON_TYPES);
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                // On failure the profile, already taken out of the list, is put back unless one
                // with its name is there.
                if (profile != null && GetProfileByName(profile.Name) == null)
                {
                    Profiles.Add(profile);
                }
                return;
            }

            // If no profile has this name, GetProfileByName returns null and Contains gives false,
            // so the profile is added. If one already exists, for example when AddProfiles reuses
            // a name, the list keeps that entry and only the file changes.
            if (!Profiles.Contains(GetProfileByName(profile.Name)))
            {
                Profiles.Add(profile);
            }
            
            // Applying the saved profile by name makes it the selection and refreshes its file
            // time, so it is also the profile restored at the next start-up.
            if (isCurrent)
            {
                ApplyProfile(profile.Name);
            }

            EnableSave = false;
            RaisePropertyChanged(nameof(EnableSave));
        }

        /// <summary>
        /// Reads one profile file and replaces any list entry with the same name. Without newName,
        /// fileName is a full path and the name comes from it. With newName, fileName is a bare
        /// name that is turned into PROFILES_DIRECTORY + name + ".json". A file that fails to read
        /// is logged and leaves the list unchanged.
        /// </summary>
        private void ProcessJsonFile(string fileName, string newName = null)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);

            if (newName != null)
            {
                fileName = KeyboardLedConstants.PROFILES_DIRECTORY + fileName + ".json";
                name = newName;
            }

            try
            {
                SerializableKeyboardProfile deserializedProfile = SeltezaJsonSerializer.DeserializeWithBinding<SerializableKeyboardProfile>(fileName,
                        KeyboardLedConstants.ACCEPTED_JSON_TYPES);

                if (deserializedProfile != null)
                {
                    KeyboardProfile profile = new KeyboardProfile(deserializedProfile.Name, this.SerializableKeyboardPatternToPattern(deserializedProfile.Pattern),
                        deserializedProfile.AcIdleTimer, deserializedProfile.DcIdleTimer);

                    // The Default flag is not restored from the file; it comes only from the name.
                    if (profile.Name == KeyboardLedConstants.DEFAULT_NAME)
                    {
                        profile.Default = true;
                    }

                    // The entry removed is found by the file name (or newName), while the entry
                    // added uses the Name stored inside the file.
                    if (GetProfileByName(name) != null)
                    {
                        Profiles.Remove(GetProfileByName(name));
                    }

                    if (profile != null && profile.Pattern != null)
                    {
                        // Loaded patterns share the color manager's standard and recent lists
                        // instead of holding their own.
                        profile.Pattern.StandardColors = _colorMgr.StandardColors;
                        profile.Pattern.RecentColors = _colorMgr.RecentColors;
                        Profiles.Add(profile);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                return;
            }
        }

        /// <summary>
        /// Deletes every file in the directory that GetDirectoryName gives for the profiles
        /// constant. An exception stops at that file, is logged, and leaves the remaining files in
        /// place. The in-memory list is not touched.
        /// </summary>
        public void RemoveAllProfileFiles()
        {
            try
            {
                List<string> fileList = Directory.GetFiles(Path.GetDirectoryName(KeyboardLedConstants.PROFILES_DIRECTORY)).ToList();
                foreach (string file in fileList)
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                return;
            }
        } 

        /// <summary>
        /// Removes the named profiles from the list and deletes their files, but a profile is
        /// removed only while more than one is left. A worked case: deleting all three of three
        /// profiles leaves the last one in place. The list change runs on the UI dispatcher because
        /// Profiles is bound. Removing the selected profile makes the default one the selection.
        /// </summary>
        public void RemoveProfiles(List<string> names)
        {
            foreach (string name in names)
            {
                KeyboardProfile profile = GetProfileByName(name);
                if (profile != null)
                {
                    if(Profiles.Count > 1)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => Profiles.Remove(profile)));
                        if (profile.Name.Equals(SelectedProfile.Name))
                        {
                            ApplyProfile(KeyboardLedConstants.DEFAULT_NAME);
                        }
                        File.Delete(KeyboardLedConstants.PROFILES_DIRECTORY + profile.Name + ".json");
                        
                    }
                }
            }

            //Going through a second time to allow the default to be set properly with the last item
            foreach (string name in names)
            {
                KeyboardProfile profile = GetProfileByName(name);
                if (profile != null)
                {
                    if (Profiles.Count > 1)
                    {
                        File.Delete(KeyboardLedConstants.PROFILES_DIRECTORY + profile.Name + ".json");
                    }
                }
            }
        }

        /// <summary>
        /// The lookup ignores case, so "Gaming" and "gaming" find the same profile. It returns null
        /// for an empty list or when nothing matches, and the first match when names differ only by
        /// case.
        /// </summary>
        public KeyboardProfile GetProfileByName(string searchName)
        {
            if (_profiles.Count == 0)
            {
                return null;
            }
            return _profiles.FirstOrDefault(p => p.Name.Equals(searchName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Another component raised EnableSaveEvent after changing the pattern, so the save button
        /// is turned on and the bindings are refreshed.
        /// </summary>
        private void EnableSaveEventHandler()
        {
            EnableSave = true;
            RaisePropertyChanged(nameof(EnableSave));
            Refresh();
        }

        /// <summary>
        /// Rebuilds a live KeyboardPattern from its serialized form, attaching a fresh preset set,
        /// the keyboard type and the color manager's shared lists. The colors go into a SortedList,
        /// so a duplicate key throws; ProcessJsonFile catches that, and the profile is skipped.
        /// Each color slot is built with this manager's current _selectedEffect, which during
        /// start-up loading still holds the enum's default value.
        /// </summary>
        public KeyboardPattern SerializableKeyboardPatternToPattern(SerializableKeyboardPattern serializedPattern)
        {
            PresetPatternsKC presetPatterns = new PresetPatternsKC(_colorMgr, _events, _settingsFileManager, _patternMgr.KeyboardType);

            ObservableCollection<KeyColorData> keys = new ObservableCollection<KeyColorData>();
            foreach (var key in serializedPattern.Keys)
            {
                keys.Add(key);
            }

            SortedList<int, Color> availableColors = new();
            foreach (var color in serializedPattern.AvailableColors)
            {
                availableColors.Add(color.Key, color.Value);
            }

            ObservableCollection<ColorPickerColors> selectedColors = new();
            foreach (var color in serializedPattern.SelectedColors)
            {
                selectedColors.Add(new ColorPickerColors(_events, color.Index, color.SelectedColor, _selectedEffect, _colorMgr.StandardColors, _colorMgr.RecentColors, color.Enabled, color.Enabled));
            }

            return new KeyboardPattern(_events, presetPatterns, serializedPattern.Id, serializedPattern.Name, _patternMgr.KeyboardType,
                keys, serializedPattern.Directions, serializedPattern.SelectedDirection, serializedPattern.SelectedEffect,
                serializedPattern.ACBrightness, serializedPattern.DCBrightness, serializedPattern.Speed, serializedPattern.Preset,
                serializedPattern.FrequencySupported, availableColors, selectedColors, _colorMgr.StandardColors, _colorMgr.RecentColors,
                serializedPattern.EditingEnabled, serializedPattern.TotalColorCount, serializedPattern.SpeedEnabled, serializedPattern.KeyGroupEnabled);
        }

        #endregion Constructors

        #region Toggles and Helper Methods

        /// <summary>
        /// The SelectItem command runs this and changes nothing. The checked state of profiles is
        /// read later by UpdateSelectedProfile and DeleteProfiles.
        /// </summary>
        private void ItemSelected()
        {
            return;
        }

        /// <summary>
        /// Saves the selected profile as the current one, so it is written, rebuilt and applied
        /// again. The bindings are then refreshed so they point at the rebuilt instance.
        /// </summary>
        private void SaveProfile()
        {
            SaveProfilesAsJson(SelectedProfile, true);

            EnableSave = false;
            RaisePropertyChanged(nameof(EnableSave));
            Refresh();
        }

        /// <summary>
        /// Creates a profile named NewProfileName from a deep copy of the base pattern, so later
        /// edits to it never change the base. It then saves it and makes it the selection. Without
        /// a base, the default profile is used. If the name already exists, the file is overwritten
        /// with the copy, but the existing list entry is kept and applied. The color and effect
        /// bindings are then reloaded from whatever is now selected.
        /// </summary>
        private void AddProfiles()
        {
            if (SelectedProfile == null)
            {
                return;
            }
            SmallLoadScreen = true;
            if (NewProfileBase == null)
            {
                NewProfileBase = GetProfileByName(KeyboardLedConstants.DEFAULT_NAME);
            }
            KeyboardProfile newProfile = new KeyboardProfile(NewProfileName, NewProfileBase.Pattern.DeepCopy(), NewProfileBase.AcIdleTimer, NewProfileBase.DcIdleTimer);
            SaveProfilesAsJson(newProfile, true, NewProfileName);
            SmallLoadScreen = false;
            ResetNewProfileBase();
            SelectedColors = SelectedProfile.Pattern.SelectedColors;
            SelectedColor = SelectedColors[0];
            _selectedEffect = _selectedProfile.Pattern.SelectedEffect;
            Refresh();
        }

        /// <summary>
        /// Sets ProfilesSelected when at least one profile is checked, and returns at the first
        /// checked one. The loading indicator is turned off on both paths.
        /// </summary>
        private void UpdateSelectedProfile()
        {
            SmallLoadScreen = true;
            foreach (KeyboardProfile profile in Profiles)
            {
                if (profile.Selected)
                {
                    ProfilesSelected = true;
                    SmallLoadScreen = false;
                    RaisePropertyChanged(nameof(Profiles));
                    RaisePropertyChanged(nameof(SelectedProfile));
                    return;
                }
            }
            ProfilesSelected = false;
            SmallLoadScreen = false;
            RaisePropertyChanged(nameof(Profiles));
            RaisePropertyChanged(nameof(SelectedProfile));
        }

        /// <summary>
        /// Collects the names of the checked profiles first, so that RemoveProfiles does not change
        /// Profiles while it is being enumerated. It then rebuilds the new-profile template, since
        /// the base may have been deleted.
        /// </summary>
        private void DeleteProfiles()
        {
            List<string> names = new();
            foreach (KeyboardProfile profile in Profiles)
            {
                if (profile.Selected)
                {
                    names.Add(profile.Name);
                }
            }

            RemoveProfiles(names);
            ResetNewProfileBase();

            ProfilesSelected = false;
            RaisePropertyChanged(nameof(Profiles));
            RaisePropertyChanged(nameof(SelectedProfile));
            Refresh();
        }

        /// <summary>
        /// Setting the file's write time to now makes this profile the newest one, which
        /// GetSavedProfiles restores at the next start-up. A null or empty name is ignored. A
        /// profile whose file is missing is saved and applied through SaveProfilesAsJson instead.
        /// </summary>
        private void UpdateProfileWriteTime(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            try
            {
                string fileName = KeyboardLedConstants.PROFILES_DIRECTORY + name + ".json";

                if (File.Exists(fileName))
                {
                    File.SetLastWriteTime(fileName, DateTime.Now);
                    return;
                }

                // profile may have been deleted, so just recreate it
                KeyboardProfile profile = GetProfileByName(name);
                SaveProfilesAsJson(profile, true);
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                return;
            }
        }

        /// <summary>
        /// The pattern updates one color slot, keyed by the pair, using the current color. Applying
        /// the profile then sends the whole pattern to the keyboard. ApplyProfile clears
        /// EnableSave, so the flag is set again afterwards.
        /// </summary>
        private void UpdateColorList(KeyValuePair<int, Color>? obj)
        {
            if (!obj.HasValue)
            {
                return;
            }

            SelectedProfile.Pattern.UpdateColorList(obj.Value, CurrentColor);
            ApplyProfile(SelectedProfile.Name);

            EnableSave = true;
            RaisePropertyChanged(nameof(SelectedColors));
            RaisePropertyChanged(nameof(KeyboardUiData));
            RaisePropertyChanged(nameof(EnableSave));
        }

        /// <summary>
        /// Goes through the CurrentColor setter, so the color reaches key groups and the recent
        /// list. Null input, from an empty selection, is ignored.
        /// </summary>
        private void UpdateColor(Color? newColor)
        {
            if (!newColor.HasValue)
            {
                return;
            }

            CurrentColor = newColor.Value;

            EnableSave = true;
            RaisePropertyChanged(nameof(RecentColors));
            RaisePropertyChanged(nameof(EnableSave));
        }

        /// <summary>
        /// Opens the Windows Forms color dialog starting at the current color. The result is
        /// converted from System.Drawing to WPF color channel by channel, alpha included, before it
        /// is applied.
        /// </summary>
        private void SelectFromColorPicker()
        {
            var colorPicker = new System.Windows.Forms.ColorDialog
            {
                FullOpen = true,
                Color = System.Drawing.Color.FromArgb(CurrentColor.A, CurrentColor.R, CurrentColor.G, CurrentColor.B)
            };
            // Cancel leaves the color and the save flag as they were.
            if (colorPicker.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            System.Drawing.Color color = colorPicker.Color;

            UpdateColor(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));

            EnableSave = true;
            RaisePropertyChanged(nameof(EnableSave));
        }

        /// <summary>
        /// Handles ToggleColorEvent. A checked slot is added to the pattern and becomes the
        /// selected slot. An unchecked slot is removed, and the pattern is sent to the keyboard
        /// again. The color bindings are reloaded from the pattern in both cases.
        /// </summary>
        private void ToggleColorOnOff(ColorPickerColors color)
        {
            if (color.Selected)
            {
                AddColorToSelectedColorsList(color);
                SelectedColors = SelectedProfile.Pattern.SelectedColors;
                SelectedColor = SelectedColors.FirstOrDefault(c => c.Index == color.Index);
            }
            else
            {
                RemoveColorSelection(color);
                SelectedColors = SelectedProfile.Pattern.SelectedColors;
                // After a removal the selection moves to another selected color; with none left,
                // it stays on the color just removed.
                SelectedColor = SelectedColors.FirstOrDefault(c => c.Index != color.Index && c.Selected) ?? color;
                _patternMgr.ApplySelectedPattern();
            }

            EnableSave = true;
            Refresh();
        }

        /// <summary>
        /// The color becomes current first, so UpdateColorList uses it for the slot. The slot is
        /// added only while AvailableColors.Count is at most TotalColorCount. A worked case: with a
        /// total of 4, counts 0 through 4 pass and 5 does not.
        /// </summary>
        private void AddColorToSelectedColorsList(ColorPickerColors color)
        {
            CurrentColor = color.SelectedColor;
            if (SelectedProfile.Pattern.AvailableColors.Count <= SelectedProfile.Pattern.TotalColorCount)
            {
                KeyValuePair<int, Color> colorValue = new KeyValuePair<int, Color>(color.Index, color.SelectedColor);
                UpdateColorList(colorValue);
            }
        }

        /// <summary>
        /// Drops the slot keyed by the color's Index from AvailableColors and rebuilds the
        /// pattern's selected colors. It repaints only the on-screen keys. ToggleColorOnOff then
        /// sends the pattern to the keyboard.
        /// </summary>
        private void RemoveColorSelection(ColorPickerColors color)
        {
            KeyValuePair<int, Color> colorValue = SelectedProfile.Pattern.AvailableColors.FirstOrDefault(c => c.Key == color.Index);
            SelectedProfile.Pattern.AvailableColors.Remove(colorValue.Key);
            SelectedProfile.Pattern.UpdateSelectedColors();
            KeyboardUiData.ApplyPattern(SelectedProfile.Pattern.Keys);
        }

        /// <summary>
        /// Opens the profile editor with an empty name field and with the selected profile as the
        /// template. The loading flag is set through its field, so no change is raised for it.
        /// </summary>
        private void OpenedProfileEditorWindow()
        {
            _smallLoadScreen = true;
            NewProfileName = "";
            Open = true;
            _smallLoadScreen = false;
            ResetNewProfileBase();
        }

        /// <summary>
        /// Closing the editor rewrites every profile file from the in-memory list. The list is
        /// copied and the files are deleted. The list is then cleared, and each profile is saved
        /// again, which adds it back. This persists renames and other edits made in the editor. If
        /// deleting the files fails partway, the remaining files stay and are overwritten by name.
        /// </summary>
        private void ClosedProfileEditorWindow()
        {
            NewProfileName = "";
            Open = false;
            List<KeyboardProfile> profiles = Profiles.ToList();
            var selectedProfile = SelectedProfile;
            RemoveAllProfileFiles();
            Profiles.Clear();
            foreach (var profile in profiles)
            {
                SmallLoadScreen = true;
                if (profile == selectedProfile)
                {
                    // Only the profile that was selected before is passed as current, so it is
                    // applied again.
                    SaveProfilesAsJson(profile, true);
                }
                else
                {
                    SaveProfilesAsJson(profile, false);
                }
                SmallLoadScreen = false;
            }
            // Profiles after the selected one were written later, so the selected one is touched
            // last to stay the one restored at the next start-up.
            UpdateProfileWriteTime(SelectedProfile?.Name);
            ProfilesSelected = false;
            ResetNewProfileBase();
            RaisePropertyChanged(nameof(Profiles));
            RaisePropertyChanged(nameof(SelectedProfile));
            Refresh();

        }

        /// <summary>
        /// Raises change notifications for every property that depends on the selected profile or
        /// the pattern manager. Setters call it after changing shared state, so views read the
        /// values again instead of each setter listing its dependents.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(nameof(KeyboardUiData));
            RaisePropertyChanged(nameof(Effects));
            RaisePropertyChanged(nameof(SelectedEffect));
            RaisePropertyChanged(nameof(SelectedColors));
            RaisePropertyChanged(nameof(SelectedColor));
            RaisePropertyChanged(nameof(CurrentColor));
            RaisePropertyChanged(nameof(Selected));
            RaisePropertyChanged(nameof(RecentColors));
            RaisePropertyChanged(nameof(On));
            RaisePropertyChanged(nameof(OnAndNotDefault));
            RaisePropertyChanged(nameof(ACBrightness));
            RaisePropertyChanged(nameof(DCBrightness));
            RaisePropertyChanged(nameof(AcIdleTimer));
            RaisePropertyChanged(nameof(DcIdleTimer));
            RaisePropertyChanged(nameof(Speed));
            RaisePropertyChanged(nameof(EnableSave));
            RaisePropertyChanged(nameof(Directions));
            RaisePropertyChanged(nameof(SelectedDirection));
            RaisePropertyChanged(nameof(Profiles));
            RaisePropertyChanged(nameof(SelectedProfile));
        }

        /// <summary>
        /// Sends the pattern manager's selected pattern to the keyboard as it currently stands.
        /// </summary>
        private void UpdateSdk()
        {
            _patternMgr.ApplySelectedPattern();
        }

        private void SendIdleTimerToSDK()
        {
            // The AC timer is sent with true and the DC timer with false, both from the values
            // ApplyProfile or the timer setters stored.
            _patternMgr.UpdateIdleTimer(_acIdleTimer, true);
            _patternMgr.UpdateIdleTimer(_dcIdleTimer, false);
        }

        /// <summary>
        /// Sends both brightness values, using what the pattern manager already holds. The
        /// brightness setters update its selected pattern beforehand.
        /// </summary>
        private void SendBrightnessToSDK()
        {
            _patternMgr.ApplyBrightness(true);
            _patternMgr.ApplyBrightness(false);
        }

        /// <summary>
        /// Disabled slots ignore clicks. The slot is looked up again by Index in SelectedColors, so
        /// the binding gets that list's instance, and through it CurrentColor changes.
        /// </summary>
        private void UpdateSelectedColor(ColorPickerColors color)
        {
            if (!color.Enabled)
            {
                return;
            }
            SelectedColor = SelectedColors.FirstOrDefault(c => c.Index == color.Index);
            EnableSave = true;
            RaisePropertyChanged(nameof(SelectedColor));
            RaisePropertyChanged(nameof(SelectedColors));
        }

        /// <summary>
        /// Replaces the selected profile with a fresh preset that has the same pattern Name,
        /// keeping the profile's name and taking the default profile's idle timers. The change is
        /// not written to disk. The SelectedProfile setter clears EnableSave, so the flag is set
        /// again afterwards to offer a save.
        /// </summary>
        private void ReturnToDefaults()
        {
            PresetPatternsKC presetPatterns = new PresetPatternsKC(_colorMgr, _events, _settingsFileManager, _patternMgr.KeyboardType);
            KeyboardProfile defaultProfile = GetProfileByName(KeyboardLedConstants.DEFAULT_NAME);
            KeyboardProfile newProfile = new KeyboardProfile(SelectedProfile.Name, 
                presetPatterns.Patterns.FirstOrDefault(p => p.Name.Equals(SelectedProfile.Pattern.Name)), defaultProfile.AcIdleTimer, defaultProfile.DcIdleTimer);

            Profiles.Remove(SelectedProfile);
            Profiles.Add(newProfile);
            SelectedProfile = Profiles.FirstOrDefault(p => p.Name == newProfile.Name);
            _selectedColors = SelectedProfile.Pattern.SelectedColors;
            _selectedColor = SelectedColors[0];
            EnableSave = true;
            Refresh();
        }

        /// <summary>
        /// With no group given, a new empty-named group starts in the selected color. With a group
        /// given, a deep copy is edited and the original is remembered for the swap on save. The
        /// main keyboard is locked while the group's own keyboard takes edits.
        /// </summary>
        private void OpenKeyGroupEditorWindow(KeyGroup keyGroup = null)
        {
            if (keyGroup == null)
            {
                KeyGroupToEdit = new KeyGroup(_events, _patternMgr.KeyboardType, "", _selectedColor.SelectedColor, null);
            }
            else
            {
                _originalKeyGroupBeingModified = keyGroup;
                KeyGroupToEdit = _originalKeyGroupBeingModified.DeepCopy();
            }

            KeyboardUiData.Editable = false;
            if (KeyGroupToEdit != null)
            {
                KeyGroupToEdit.KeyboardUiData.Editable = true;
            }

            EditKeyGroup = true;
        }

        /// <summary>
        /// Gives editing back to the main keyboard and drops both the working copy and the
        /// original. Saving calls this too, so the editor always closes in the same state.
        /// </summary>
        private void CloseKeyGroupEditorWindow()
        {
            KeyboardUiData.Editable = true;
            if (KeyGroupToEdit != null)
            {
                KeyGroupToEdit.KeyboardUiData.Editable = false;
            }
            _originalKeyGroupBeingModified = null;
            KeyGroupToEdit = null;
            EditKeyGroup = false;
        }

        /// <summary>
        /// A new group is added, while an edited group replaces its original. The list is then
        /// sorted by Name into a new collection and written through the key-group file manager
        /// before the editor closes.
        /// </summary>
        private void SaveKeyGroupAndCloseEditorWindow()
        {
            if (_originalKeyGroupBeingModified == null)
            {
                KeyGroups.Add(KeyGroupToEdit);
            }
            else
            {
                KeyGroups.Remove(_originalKeyGroupBeingModified);
                KeyGroups.Add(KeyGroupToEdit);
            }

            KeyGroups = new ObservableCollection<KeyGroup>(KeyGroups.OrderBy(x => x.Name).ToList());
            _keyGroupsFileManager.SaveKeyGroups(KeyGroups.ToList());
            CloseKeyGroupEditorWindow();
        }
        
        /// <summary>
        /// Removes the group and saves the list right away, with no confirmation. The confirmed
        /// path reaches this through RemoveConfirmedKeyGroup.
        /// </summary>
        private void RemoveKeyGroup(KeyGroup keyGroupToRemove)
        {
            KeyGroups.Remove(keyGroupToRemove);
            _keyGroupsFileManager.SaveKeyGroups(KeyGroups.ToList());
        }

        private void ConfirmRemoveKeyGroup(KeyGroup keyGroupToRemove)
        {
            KeyGroupToRemove = keyGroupToRemove;
        }

        /// <summary>
        /// Does nothing unless ConfirmRemoveKeyGroup stored a target first. The target is cleared
        /// afterwards so the confirmation closes.
        /// </summary>
        private void RemoveConfirmedKeyGroup()
        {
            if (KeyGroupToRemove == null)
            {
                return;
            }
            RemoveKeyGroup(KeyGroupToRemove);
            KeyGroupToRemove = null;
        }

        private void CancelRemoveKeyGroup()
        {
            KeyGroupToRemove = null;
        }

        private void OpenInfoWindow()
        {
        }

        private void CloseInfoWindow()
        {
        }

        /// <summary>
        /// Opening paint mode allows key-by-key edits only when the KC effect is active. For other
        /// effects the keys stay read-only.
        /// </summary>
        private void OpenPaintModeEditorWindow()
        {
            EditInPaintMode = true;
            KeyboardUiData.Editable = SelectedEffect == RGBKeyboardEffect.KC;
        }

        private void ClosePaintModeEditorWindow()
        {
            EditInPaintMode = false;
        }

        private void ResetToLastSave()
        {
            // The saved file replaces the profile in the list, and selecting it applies it again.
            string name = SelectedProfile.Name;
            // Passing the name as both arguments makes ProcessJsonFile build the file path from
            // the name, and the list entry is replaced by the saved version. Unsaved edits are
            // lost, and the SelectedProfile setter clears EnableSave.
            ProcessJsonFile(name, name);
            SelectedProfile = GetProfileByName(name);
        }

        private void Undo()
        {
        }

        private void Discard()
        {
            // Discarding paint changes and DiscardChanges behave the same: both reload the
            // selected profile from its file.
            ResetToLastSave();
        }

        #endregion Toggles

        #region Event Triggers

        /// <summary>
        /// Each time the keyboard view is shown, key editing is re-enabled for the KC effect only.
        /// The LED control choice is resynced through its backing field, so the setter does not
        /// change On or the Aurora flag, or mark the profile as changed.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Uri.Equals("KeyboardView"))
            {
                KeyboardUiData.Editable = SelectedEffect == RGBKeyboardEffect.KC;

                if (ProjectAuroraEnabled)
                {
                    _selectedLedControl = KeyboardLedConstants.USE_PROJECT_AURORA;
                }
                else
                {
                    _selectedLedControl = On ? KeyboardLedConstants.ENABLE_LEDS : KeyboardLedConstants.DISABLE_LEDS;
                }
                RaisePropertyChanged(nameof(SelectedLedControl));
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view rather
        /// than create a new one, so state persists between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            return;
        }

        /// <summary>
        /// Locks key editing when the user returns home, so the keyboard view starts read-only
        /// until OnNavigatedTo decides again.
        /// </summary>
        private void OnNavigateToHome()
        {
            if (KeyboardUiData.Editable)
            {
                KeyboardUiData.Editable = false;
            }
        }

        /// <summary>
        /// Handles brightness changes reported from outside. Only the value for the current power
        /// source is taken, and only when it differs, so an unchanged value does not set
        /// EnableSave. A worked case: on AC with ACBrightness 5, the event (5, 3) changes nothing
        /// and the DC value is ignored. The setter clamps the value that is taken.
        /// </summary>
        private void OnBrightnessChange((int acBrightness, int dcBrightness) brightnessEvent)
        {
            if (PowerUtil.IsPluggedIn())
            {
                if (brightnessEvent.acBrightness != ACBrightness)
                {
                    ACBrightness = brightnessEvent.acBrightness;
                }
            }
            else
            {
                if (brightnessEvent.dcBrightness != DCBrightness)
                {
                    DCBrightness = brightnessEvent.dcBrightness;
                }
            }
        }

        #endregion Event Triggers
    }
}
