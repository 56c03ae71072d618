/*
 * Loads, keeps and applies LED profiles: each profile is a JSON file in the profile folder, and
 * the LEDs of the current profile are pushed to a shared NucLedManager. The constructor detects
 * the machine type through WMI, then either builds and saves a first DEFAULT profile or loads the
 * saved files, making the most recently written one current. That choice works because
 * SetLastUsedProfile touches a profile file's write time whenever it is applied. Assigning
 * CurrentProfile copies its LEDs into CurrentSettings, which sorts them and refreshes the named
 * LED properties through PopulateLeds, then publishes profile-changed and UI events. Reset,
 * ResetPanther and DisableAll do their work on background tasks and marshal UI updates to the WPF
 * dispatcher, publishing ProcessingCompleteEvent false before the work and true after it. Every
 * change to the Profiles list rebuilds the tray menu through UpdateTrayApp.
 */
using Infrastructure.Events;
using Infrastructure.Models;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.CpuUsage;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Events;
using NucLedMgr.WMI.Interfaces;
using NucLedMgr.WMI.Models.ColorTypes;
using NucLedMgr.WMI.Models.Indicators;
using Prism.Events;
using Prism.Logging;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using MelbeLio.NucLed;

namespace NucLedMgr.WMI.Models
{
    public partial class SettingsManager : BindableBase, ISettingsManager
    {
        #region params

        /// <summary>
        /// Used to publish every LED, profile and UI event from this class and to subscribe SendLed
        /// in the constructor.
        /// </summary>
        private readonly IEventAggregator _events;
        private readonly IColorManager _colorMgr;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Created once here and handed to LEDs through SetInterfaces, so the LEDs and this class
        /// talk to the same manager instance.
        /// </summary>
        private readonly NucLedManager _ledService = new NucLedManager();

        /// <summary>
        /// Set while Reset or ResetPanther is working; a second call made while it is true returns
        /// at once without doing anything.
        /// </summary>
        private bool _processingChanges { get; set; }
        /// <summary>
        /// Both this and _cpuData are filled in by OpenCpuService.
        /// </summary>
        private ServiceHost _serviceHost;
        private CpuService _cpuData;

        /// <summary>
        /// Passed to LEDs along with the other services through SetInterfaces.
        /// </summary>
        private readonly CpuServiceClient _client;

        /// <summary>
        /// The trailing backslash matters because several paths below are built by plain string
        /// concatenation (folder + name + extension) rather than Path.Combine.
        /// </summary>
        private static readonly string _profilesDirectory = Path.Combine(ApplicationConstants.GetProfileFolderPath(), "LedProfiles\\");

        /// <summary>
        /// The same list is passed to SerializeWithBinding and DeserializeWithBinding, so saving
        /// and loading a profile work with one set of types.
        /// </summary>
        private readonly List<Type> types = new List<Type>
        {
            typeof(EthernetIndicator_Multi),
            typeof(HDDIndicator_Multi),
            typeof(HDDIndicator_Single),
            typeof(PowerLimitIndicator_Multi),
            typeof(PowerStateIndicator_Multi),
            typeof(PowerStateIndicator_Single),
            typeof(PowerState_Multi),
            typeof(PowerState_Single),
            typeof(SoftwareIndicator_Multi),
            typeof(WifiIndicator_Multi),
            typeof(DisableIndicator),
            typeof(RGBColor),
            typeof(SingleColor),
            typeof(DualColor_Amber),
            typeof(DualColor_White),
            typeof(LedProfile),
            typeof(Led),
            typeof(ControlItem),
            typeof(WmiColorPickerData),
            typeof(NucType)
        };

        /// <summary>
        /// A profile's file name is its name plus this extension, which is why loading treats the
        /// file name without extension as the profile name.
        /// </summary>
        private const string JSON_FILE_EXTENSION = ".json";
        /// <summary>
        /// Positions come in groups of six per state, in the order brightness, behavior, frequency,
        /// red, green, blue: S0 starts at 0, S3 at 6, RM at 12 and S5 at 18.
        /// </summary>
        private const int S0_BRIGHTNESS_INDEX = 0;
        private const int S0_BEHAVIOR_INDEX = 1;
        private const int S0_FREQUENCY_INDEX = 2;
        private const int S0_COLOR_RED_INDEX = 3;
        private const int S0_GREEN_INDEX = 4;
        private const int S0_BLUE_INDEX = 5;
        private const int S3_BRIGHTNESS_INDEX = 6;
        private const int S3_BEHAVIOR_INDEX = 7;
        private const int S3_FREQUENCY_INDEX = 8;
        private const int S3_COLOR_RED_INDEX = 9;
        private const int S3_GREEN_INDEX = 10;
        private const int S3_BLUE_INDEX = 11;
        private const int RM_BRIGHTNESS_INDEX = 12;
        private const int RM_BEHAVIOR_INDEX = 13;
        private const int RM_FREQUENCY_INDEX = 14;
        private const int RM_COLOR_RED_INDEX = 15;
        private const int RM_GREEN_INDEX = 16;
        private const int RM_BLUE_INDEX = 17;
        private const int S5_BRIGHTNESS_INDEX = 18;
        private const int S5_BEHAVIOR_INDEX = 19;
        private const int S5_FREQUENCY_INDEX = 20;
        private const int S5_COLOR_RED_INDEX = 21;
        private const int S5_GREEN_INDEX = 22;
        private const int S5_BLUE_INDEX = 23;

        /// <summary>
        /// Reset and ResetPanther give every LED this brightness along with the Solid behavior.
        /// </summary>
        private const int DEFAULT_BRIGHTNESS = 50;
        /// <summary>
        /// Behavior positions 0 to 3, in the order solid, breathing, pulsing, strobing.
        /// </summary>
        private const int SOLID_BEHAVIOR_INDEX = 0;
        private const int BREATHING_BEHAVIOR_INDEX = 1;
        private const int PULSING_BEHAVIOR_INDEX = 2;
        private const int STROBING_BEHAVIOR_INDEX = 3;

        /// <summary>
        /// The HDD group has five positions and puts behavior last, unlike the six-position state
        /// groups above.
        /// </summary>
        private const int HDD_BRIGHTNESS_INDEX = 0;
        private const int HDD_COLOR_RED_INDEX = 1;
        private const int HDD_GREEN_INDEX = 2;
        private const int HDD_BLUE_INDEX = 3;
        private const int HDD_BEHAVIOR_INDEX = 4;

        /// <summary>
        /// The Ethernet group begins with its type, followed by brightness and the three colour
        /// channels.
        /// </summary>
        private const int ETHERNET_TYPE_INDEX = 0;
        private const int ETHERNET_BRIGHTNESS_INDEX = 1;
        private const int ETHERNET_COLOR_RED_INDEX = 2;
        private const int ETHERNET_GREEN_INDEX = 3;
        private const int ETHERNET_BLUE_INDEX = 4;

        /// <summary>
        /// The power-limit group begins with its indication scheme, followed by brightness and the
        /// three colour channels.
        /// </summary>
        private const int POWERLIMIT_INDICATION_SCHEME_INDEX = 0;
        private const int POWERLIMIT_BRIGHTNESS_INDEX = 1;
        private const int POWERLIMIT_COLOR_RED_INDEX = 2;
        private const int POWERLIMIT_GREEN_INDEX = 3;
        private const int POWERLIMIT_BLUE_INDEX = 4;

        // Default Frequency Values

        private const int S0_DEFAULT_FREQUENCY = 1;
        private const int S3_DEFAULT_FREQUENCY = 1;
        /// <summary>
        /// RM is the only state here whose default frequency is 10 instead of 1.
        /// </summary>
        private const int RM_DEFAULT_FREQUENCY = 10;
        private const int S5_DEFAULT_FREQUENCY = 1;


        /// <summary>
        /// Values for From and To Color selections
        /// </summary>
        private const int HDD_OFF_TO_ON = 0;
        /// <summary>
        /// Reset writes HDD_OFF_TO_ON to the Hdd indicator, GREEN_TO_RED to Eyes and Front1 and
        /// LAN_ONE_AND_TWO to Front2 and Front3; ResetPanther uses HDD_DEFAULT_COLOR for Hdd
        /// instead.
        /// </summary>
        private const int LAN_ONE_AND_TWO = 2;
        private const int GREEN_TO_RED = 0;
        private const int POWER_BUTTON_DEFAULT_COLOR = 0;
        private const int HDD_DEFAULT_COLOR = 2;
        private const int POWER_BUTTON_COLOR_INDEX = 3;

        /// <summary>
        /// Recomputed whenever LEDs are loaded or a profile is applied: it turns false as soon as
        /// any LED's selected indicator is not Disable. Those places write the field rather than
        /// the Disabled property, so neither ApplyPrevious nor DisableAll runs.
        /// </summary>
        private bool _disabled = true;      // default true

        #endregion params

        #region properties

        /// <summary>
        /// These named LEDs are filled by PopulateLeds from CurrentSettings, looked up by LedType,
        /// and stay null when the current settings have no LED of that type.
        /// </summary>
        public Led PowerButton { get; set; }
        public Led Front1 { get; set; }
        public Led Front2 { get; set; }
        public Led Front3 { get; set; }
        public Led Skull { get; set; }
        public Led Eyes { get; set; }
        public Led Hdd { get; set; }

        private Led _selectedSetting;
        public Led SelectedSetting
        {
            get { return _selectedSetting; }
            set
            {
                SetProperty(ref _selectedSetting, value);
                // Indicators is rebuilt only when the LED lists supported indicators; otherwise
                // the previous list stays bound.
                if (SelectedSetting.SupportedIndicators != null)
                {
                    // Sorting by IndicatorType makes the list follow the enum order, whatever
                    // order the LED keeps them in.
                    Indicators = new ObservableCollection<IIndicator>(SelectedSetting.SupportedIndicators.OrderBy(Indicator => Indicator.IndicatorType));
                    _selectedSetting.GetIndicatorFromCollection();
                }
            }
        }

        private bool _ledsLoaded;
        /// <summary>
        /// Publishing LedsLoadedEvent on every set, including false, lets listeners hold commands
        /// until the LEDs are populated. Once it is true, the current settings go to the LED
        /// service, which gets no change published before (SendLed).
        /// </summary>
        public bool LedsLoaded             // lets LedService know when the led data has been converted and populated so commands can be sent
        {
            get { return _ledsLoaded; }
            set
            {
                SetProperty(ref _ledsLoaded, value);
                if (value)
                {
                    SetLeds();
                }
                _events.GetEvent<LedsLoadedEvent>().Publish(value);
            }
        }

        private NucType _nucType;
        /// <summary>
        /// The constructor fills this from GetNucType through the field, so no change notice is
        /// raised then; it is set to Error when no LED data could be loaded.
        /// </summary>
        public NucType NucType
        {
            get { return _nucType; }
            set { SetProperty(ref _nucType, value); }
        }

        private ObservableCollection<Led> _currentSettings;
        public ObservableCollection<Led> CurrentSettings
        {
            get { return _currentSettings; }
            set
            {
                // The sorted copy is what is stored and announced; it orders LEDs by LedType, which
                // puts the power button at index 0.
                SetProperty(ref _currentSettings, new ObservableCollection<Led>(value.OrderBy(Led => Led.LedType)));

                // The caller's collection is not kept, so later changes to it never reach
                // CurrentSettings. The sorted copy still holds the same Led objects, and
                // PopulateLeds points the named properties at them after every assignment.
                PopulateLeds();
            }
        }

        private LedProfile _currentProfile;
        /// <summary>
        /// Assigning null falls back to the DEFAULT profile, or to the first profile if DEFAULT is
        /// missing, and that profile is applied as if it had been assigned.
        /// </summary>
        public LedProfile CurrentProfile
        {
            get { return _currentProfile; }
            set
            {
                // This first store also keeps a null value, so the getter returns null if neither
                // fallback below finds a profile.
                SetProperty(ref _currentProfile, value);        // set it

                if (value == null)
                {
                    if (GetProfileByName(LedConstants.DEFAULT) != null)
                    {
                        SetProperty(ref _currentProfile, GetProfileByName(LedConstants.DEFAULT));
                    }
                    else if (Profiles.Count != 0)
                    {
                        SetProperty(ref _currentProfile, Profiles[0]);
                    }
                    // Reassigning value lets the rest of the setter treat the fallback profile as
                    // if it had been assigned; with no profiles at all value stays null and every
                    // step below is skipped.
                    value = _currentProfile;
                }

                // The null-conditional makes this true only for a non-null profile whose flag is
                // false, because a null compared with false gives false.
                if (value?.InterfacesSet == false)          // first time used
                {
                    // SetInterfaces hands each LED the event aggregator, colour manager, client
                    // and shared LED manager; the InterfacesSet flag keeps this to once per
                    // profile object.
                    foreach (Led led in value.Leds)
                    {
                        led.SetInterfaces(_events, _colorMgr, _client, _ledService);
                    }                                       // set the IIndicator collection on each led

                    RaisePropertyChanged(nameof(PowerButton));
                    RaisePropertyChanged(nameof(Hdd));
                    RaisePropertyChanged(nameof(Front1));
                    RaisePropertyChanged(nameof(Front2));
                    RaisePropertyChanged(nameof(Front3));
                    RaisePropertyChanged(nameof(Skull));
                    RaisePropertyChanged(nameof(Eyes));

                    if (value != null)
                    {
                        value.InterfacesSet = true;// prevents re-setting the indicators every time the current profile is updated
                    }
                }

                if (value != null)
                {
                    // CurrentSettings and the named LED properties end up holding the profile's
                    // own Led objects, so editing a setting edits the profile that is later saved.
                    CurrentSettings = new ObservableCollection<Led>(_currentProfile.Leds);

                    // Example: one LED on a Wifi indicator and the rest on Disable gives _disabled
                    // false; only all-Disable gives true.
                    if (CurrentSettings.Any(x => x.SelectedIndicator.IndicatorType != IndicatorType.Disable))
                    {
                        _disabled = false;
                    }
                    else
                    {
                        _disabled = true;
                    }

                    SetLeds();

                    if (CurrentSettings.Count > 0)
                    {
                        // Index 0 is the power button because the CurrentSettings setter sorts by
                        // LedType.
                        SelectedSetting = CurrentSettings[0];       // start with power. It is at 0 in CurrentSettings
                    }

                    _events.GetEvent<WmiProfileChangedEvent>().Publish(_currentProfile.Name);
                    _events.GetEvent<UpdateUIEvent>().Publish();

                    // Touching the file's write time makes this the profile GetSavedProfiles picks
                    // as current on the next start.
                    SetLastUsedProfile(value.Name);                     // most recently used profile
                }
            }
        }
        /// <summary>
        /// The result of SetProperty is ignored, so ApplyPrevious or DisableAll runs on every
        /// assignment, even when the value does not change.
        /// </summary>
        public bool Disabled                // should be for all settings on the User tab when on/off toggle is 'off'
        {
            get { return _disabled; }
            set
            {
                SetProperty(ref _disabled, value);

                if (!value)                 // back on
                {
                    ApplyPrevious();
                }
                else
                {
                    DisableAll();
                }
                _events.GetEvent<UpdateUIEvent>().Publish();
            }
        }

        private ObservableCollection<Led> _previousSettings;
        /// <summary>
        /// ApplyPrevious restores from this, after swapping in the PreviousProfiles entry for the
        /// current profile name when there is one.
        /// </summary>
        public ObservableCollection<Led> PreviousSettings
        {
            get { return _previousSettings; }
            set { SetProperty(ref _previousSettings, value); }
        }

        /// <summary>
        /// Profiles is get-only and created once in the constructor; items are added and removed
        /// through the dispatcher because the UI binds to it.
        /// </summary>
        public ObservableCollection<LedProfile> Profiles { get; }

        private ObservableCollection<IIndicator> _indicators;
        public ObservableCollection<IIndicator> Indicators
        {
            get { return _indicators; }
            set { SetProperty(ref _indicators, value); }
        }

        /// <summary>
        /// Keyed by profile name; RemoveProfiles drops the entry for each name it removes.
        /// </summary>
        private Dictionary<string, ObservableCollection<Led>> _previousProfiles;
        public Dictionary<string, ObservableCollection<Led>> PreviousProfiles
        {
            get { return _previousProfiles; }
            set { SetProperty(ref _previousProfiles, value); }
        }

        #endregion properties

        /// <summary>
        /// SendLed is subscribed before anything is published, so the per-LED
        /// LedColorBehaviorChangeEvent publishes later in this constructor reach it.
        /// </summary>
        public SettingsManager(IEventAggregator events, IColorManager colorMgr, ILoggerFacade logger)
        {
            _events = events;
            _colorMgr = colorMgr;
            _logger = logger;
            _events.GetEvent<LedColorBehaviorChangeEvent>().Subscribe(SendLed);

            Profiles = new ObservableCollection<LedProfile>();
            // The handler is attached before any profile is loaded, so each Add made during
            // loading rebuilds the tray menu.
            Profiles.CollectionChanged += (s, e) => UpdateTrayApp();        // update the tray info
            // Going through the setter runs PopulateLeds, so the named LED properties start out
            // null.
            CurrentSettings = new ObservableCollection<Led>();
            PreviousSettings = new ObservableCollection<Led>();
            PreviousProfiles = new Dictionary<string, ObservableCollection<Led>>();

            // The machine type is found before any profile is loaded, so ProcessJsonFile can stamp
            // it onto each loaded LED.
            _nucType = GetNucType();

            Directory.CreateDirectory(_profilesDirectory);
            // An empty folder means first use, so a DEFAULT profile is built and saved instead of
            // loading files.
            if (IsDirectoryEmpty(_profilesDirectory))
            {
                CreateFirstProfile();

                // Only on a Panther machine is the new profile then given the ResetPanther
                // defaults.
                if (NucType == NucType.Panther)
                {
                    ResetPanther();
                }
            }
            else
            {
                // GetSavedProfiles sets _currentProfile to the most recently written profile, or
                // leaves it null if that file could not be matched by name.
                GetSavedProfiles();

                // At this point Profiles may hold only the newest file's profile, because the
                // other files load on a background task.
                if (_currentProfile == null && Profiles.Count > 0)               // first time use
                {
                    _currentProfile = Profiles[0];
                }
                else if (_currentProfile == null && Profiles.Count == 0)
                {
                    try
                    {
                        // No profile file could be loaded: start from a new Default profile as
                        // on first run.
                        CreateFirstProfile();
                    }
                    catch (Exception e)
                    {
                        _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
                    }
                }
                // If still no profile could be made, there are no LEDs, and the model is marked
                // Error below.
                _currentSettings = new ObservableCollection<Led>(_currentProfile?.Leds ?? new List<Led>());

                if (_currentSettings.Count > 0)                // settings collections has members
                {
                    SelectedSetting = _currentSettings.First();             // select power button            
                    // Same rule as the CurrentProfile setter: start disabled and clear the flag as
                    // soon as one LED is not on Disable.
                    _disabled = true;

                    foreach (Led l in _currentSettings)
                    {
                        if (l.SelectedIndicator.IndicatorType != IndicatorType.Disable) // if any of them are not set to disable, device settings are enabled
                        {
                            _disabled = false;
                        }
                    }
                }
                else
                {
                    NucType = NucType.Error;            // problem with LED data return from service. Do not allow changes; use default colors when applied
                    _events.GetEvent<LedErrorEvent>().Publish(NucType);
                }
            }
            
            // The name is null when no profile could be loaded.
            _events.GetEvent<WmiProfileChangedEvent>().Publish(_currentProfile?.Name);

            // Each LED gets the detected machine type, and publishing it lets subscribers such as
            // SendLed act on its current colour and behavior.
            foreach (Led led in _currentSettings)
            {
                led.nucType = NucType;
                _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(led);
            }
            // Needed in the saved-profile branch, which writes _currentSettings directly and so
            // skips the setter's PopulateLeds call.
            PopulateLeds();
            // Setting this to true sends the current settings and publishes LedsLoadedEvent, so it
            // comes after the named LEDs are filled.
            LedsLoaded = true;
            _processingChanges = false;
            RaisePropertyChanged(nameof(LedsLoaded));
        }

        /// <summary>
        /// Subfolders count as entries, so a folder holding only a subfolder is not empty;
        /// GetSavedProfiles then finds no files and logs the exception from First().
        /// </summary>
        private bool IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>
        /// GetSupportedLeds runs first, then whatever CurrentSettings holds is copied into a new
        /// DEFAULT profile.
        /// </summary>
        private void CreateFirstProfile()
        {
            GetSupportedLeds();
            List<Led> newLeds = new List<Led>(CurrentSettings);
            // Written to the field, so none of the CurrentProfile setter's side effects run here.
            _currentProfile = new LedProfile(LedConstants.DEFAULT, newLeds);

            if (_currentSettings.Count > 0)                // settings collections has members
            {
                SelectedSetting = _currentSettings.First();             // select power button
            }
            else
            {
                NucType = NucType.Error;            // problem with LED data return from service. Do not allow changes; use default colors when applied
                _events.GetEvent<LedErrorEvent>().Publish(NucType);
            }
            // SaveProfile is not awaited: the file is written and the profile added to Profiles
            // later on a background task. Because the current profile already has this name,
            // SaveProfile does not reassign CurrentProfile.
            SaveProfile(CurrentProfile, true);
        }

        /// <summary>
        /// Maps only exact matches with the named WPF colours to a message colour byte. Example:
        /// Colors.Orange gives the AMBER value and Colors.Indigo gives IRIDIUM, while any other
        /// colour, such as Colors.Gray, falls through to AMBER.
        /// </summary>
        private Byte ColorToEnum(Color color)
        {
            if (color == Colors.Red)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_RED;
            }
            if (color == Colors.Orange)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_AMBER;
            }
            if (color == Colors.Yellow)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_YELLOW;
            }
            if (color == Colors.Green)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_GREEN;
            }
            if (color == Colors.Blue)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_BLUE;
            }
            if (color == Colors.Indigo)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_IRIDIUM;
            }
            if (color == Colors.Violet)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_VIOLET;
            }
            if (color == Colors.White)
            {
                return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_WHITE;
            }

            return (byte)SeltezaMessageColors.SELTEZA_LED_COLOR_TYPE_AMBER;
        }

        /// <summary>
        /// FirstOrDefault takes the first LED of each type, so a duplicated type keeps only its
        /// first LED and a missing type gives null.
        /// </summary>
        private void PopulateLeds()
        {
            PowerButton = CurrentSettings.FirstOrDefault(x => x.LedType == LedType.PowerButton);
            Front1 = CurrentSettings.FirstOrDefault(x => x.LedType == LedType.Front1);
            Front2 = CurrentSettings.FirstOrDefault(x => x.LedType == LedType.Front2);
            Front3 = CurrentSettings.FirstOrDefault(x => x.LedType == LedType.Front3);
            Skull = CurrentSettings.FirstOrDefault(x => x.LedType == LedType.Skull);
            Eyes = CurrentSettings.FirstOrDefault(x => x.LedType == LedType.Eyes);
            Hdd = CurrentSettings.FirstOrDefault(x => x.LedType == LedType.Hdd);
        }

        /// <summary>
        /// The host is given an existing CpuService instance; WCF accepts an instance host only for
        /// a service type marked InstanceContextMode.Single. The endpoint address is the base pipe
        /// address with the relative endpoint name appended.
        /// </summary>
        private void OpenCpuService()
        {
            _cpuData = new CpuService(_events, _logger);
            _serviceHost = new ServiceHost(_cpuData, new Uri($"net.pipe://localhost/CpuService"));
            _serviceHost.AddServiceEndpoint(typeof(ICpuService), new NetNamedPipeBinding(), "SeltezaCpuService");
            _serviceHost.Open();
        }
        
        #region profiles

        /// <summary>
        /// A serialization failure is logged and the task still completes normally, so callers
        /// cannot see the failure through the task, and the profile is not added to Profiles.
        /// </summary>
        public Task SaveProfile(LedProfile profile, bool setAsCurrentProfile)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Saving again under the same name overwrites that file.
                    SeltezaJsonSerializer.SerializeWithBinding(profile, Path.Combine(_profilesDirectory, profile.Name + JSON_FILE_EXTENSION), types);
                }
                catch (Exception e)
                {
                    _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
                    return;
                }

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // The name check ignores case, so when a profile with that name is already
                    // listed the old object stays in Profiles even though the file was rewritten.
                    if (!Profiles.Contains(GetProfileByName(profile.Name)))
                    {
                        Profiles.Add(profile);
                        PopulateLeds();
                    }
                });


                // The switch happens only when the names differ, compared with case. Example:
                // saving "Gaming" while "DEFAULT" is current makes the listed "Gaming" profile
                // current.
                if (setAsCurrentProfile && CurrentProfile != null)
                {
                    if (!profile.Name.Equals(CurrentProfile.Name))
                    {
                        CurrentProfile = GetProfileByName(profile.Name);
                    }
                }

                // Called outright because an overwrite adds nothing to Profiles and so would not
                // trigger the CollectionChanged handler.
                UpdateTrayApp();
            });
        }

        /// <summary>
        /// The newest file is loaded synchronously so it can become the current profile before the
        /// constructor goes on; the rest load later.
        /// </summary>
        private void GetSavedProfiles()         // get List and convert the json to C# classes to populate this.Profiles
        {
            List<string> profiles;
            try
            {
                profiles = Directory.GetFiles(_profilesDirectory).ToList();
                DirectoryInfo dir = new DirectoryInfo(_profilesDirectory);
                // First() throws when the folder has no files; the catch logs it and leaves
                // Profiles empty, and the constructor then builds a first profile.
                string latestFile = _profilesDirectory + dir.GetFiles().OrderByDescending(f => f.LastWriteTime).First();
                string profileName = Path.GetFileNameWithoutExtension(latestFile);

                ProcessJsonFile(latestFile);
                // ProcessJsonFile also skips a name already in Profiles, so the newest profile is
                // not added twice either way.
                profiles.Remove(latestFile);

                // The lookup uses the file name, but the loaded profile keeps the Name stored in
                // its JSON; if the two differ this gives null and the constructor falls back to
                // Profiles[0].
                _currentProfile = GetProfileByName(profileName);

                // Only the current profile is set up here; other profiles get their interfaces the
                // first time they are assigned to CurrentProfile.
                foreach (Led l in _currentProfile?.Leds ?? new List<Led>()) // prep for manipulation
                {
                    l.SetInterfaces(_events, _colorMgr, _client, _ledService);
                }

                Task.Run(() =>
                {
                    foreach (string profile in profiles)
                    {
                        ProcessJsonFile(profile);
                    }
                });             // later - not that pressing (not for current profile to load)
            }
            catch (Exception e)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// With newName set, fileName is taken as a bare profile name and expanded to a path in the
        /// profile folder, and the loaded profile is renamed. Example: ("Old", "New") reads
        /// Old.json and adds a profile named New. Any exception is logged and nothing is added.
        /// </summary>
        public void ProcessJsonFile(string fileName, string newName = null)       // newName for addition of DEFAULT
        {
            string profileName = Path.GetFileNameWithoutExtension(fileName);
            if (newName != null)
            {
                fileName = _profilesDirectory + fileName + JSON_FILE_EXTENSION;
                profileName = newName;
            }

            try
            {
                // Nothing is loaded when a profile with this name, in any case, is already listed.
                if (GetProfileByName(profileName) == null)       // shouldn't be anyway..
                {
                    LedProfile led = SeltezaJsonSerializer.DeserializeWithBinding<LedProfile>(fileName, types, null);

                    if (led != null)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (newName != null)
                            {
                                led.Name = newName;         // set json data (Name) to reflect the filename
                            }

                            // This comparison uses case, unlike the name lookup in
                            // GetProfileByName.
                            if (led.Name == LedConstants.DEFAULT)
                            {
                                led.Default = true;         // can't delete (method excludes them)
                            }
                            else
                            {
                                led.Default = false;
                            }

                            if (led.Leds != null)
                            {
                                for (int i = 0; i < led.Leds.Count; i++)
                                {
                                    // Every loaded LED is stamped with the detected machine type.
                                    led.Leds[i].nucType = NucType;
                                }
                            }

                            Profiles.Add(led);           // add to Profiles

                        });
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Returns null on an empty list, on no match, and on a null name, since Equals with null
        /// gives false.
        /// </summary>
        public LedProfile GetProfileByName(string name)
        {
            if (Profiles == null || Profiles.Count == 0)
            {
                return null;
            }

            return Profiles.FirstOrDefault(f => f.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Runs on a background task and never removes the last profile. Example: names A and B
        /// with Profiles {A, B} removes A, then skips B because only one profile is left.
        /// </summary>
        public void RemoveProfiles(List<string> names)                 // after drop-down RemoveEvent
        {
            Task.Run(() =>
            {
                foreach (string name in names)
                {
                    LedProfile profile = GetProfileByName(name);
                    if (profile != null && Profiles.Count > 1)
                    {
                        // Invoke blocks until the UI thread has removed the profile, so the Count
                        // checks for later names see the removal.
                        System.Windows.Application.Current.Dispatcher.Invoke(() => { Profiles.Remove(profile); });
                        if (profile.Name.Equals(CurrentProfile.Name))
                        {
                            // When the current profile is removed, DEFAULT becomes current, or the
                            // first remaining profile if DEFAULT is gone.
                            CurrentProfile = GetProfileByName(LedConstants.DEFAULT) ?? Profiles[0];
                        }
                        // File.Delete does not throw when the file is already gone.
                        File.Delete(_profilesDirectory + profile.Name + JSON_FILE_EXTENSION);
                    }

                    // The snapshot entry is dropped even for a name that had no loaded profile.
                    if (PreviousProfiles.ContainsKey(name))
                    {
                        PreviousProfiles.Remove(name);
                    }
                }
                // The second pass runs once this one is done. It deletes files again for any listed
                // names it still finds loaded, and it keeps the same rule of never deleting the
                // last profile.
            }).ContinueWith(t =>
            {
                foreach (string name in names)
                {
                    LedProfile profile = GetProfileByName(name);
                    if (profile != null && Profiles.Count > 1)
                    {
                        File.Delete(_profilesDirectory + profile.Name + JSON_FILE_EXTENSION);
                    }
                }
            });
        }

        /// <summary>
        /// Deletes every file in the profile folder but leaves the Profiles list and the current
        /// profile as they are.
        /// </summary>
        public Task RemoveAllProfileFiles()        // once only
        {
            return Task.Run(() =>
            {
                foreach (string file in Directory.GetFiles(_profilesDirectory).ToList())        // remove the old profile files
                {
                    File.Delete(file);
                }
            });
        }
        #endregion profiles

        /// <summary>
        /// Reads SystemProductName from the WMI MS_SystemInformation class, falling back to
        /// BIOSVersion when it is empty. If several instances come back, the last one wins. Any
        /// exception, including a null property read through ToString, gives Error.
        /// </summary>
        public NucType GetNucType()
        {
            string systemProductName = null;

            try
            {
                using (ManagementObjectSearcher objManagementObjectSearcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MS_SystemInformation"))
                {
                    foreach (ManagementObject obj in objManagementObjectSearcher.Get().OfType<ManagementObject>())
                    {
                        systemProductName = obj["SystemProductName"].ToString();

                        if (string.IsNullOrEmpty(systemProductName))
                        {
                            systemProductName = obj["BIOSVersion"].ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return NucType.Error;
            }

            if (systemProductName == null)
            {
                return NucType.Error;
            }
            // The checks are case-sensitive substring tests run in this order, so a name
            // containing both "PH" and "PA" gives Phantom; a name matching none of them gives
            // Error.
            if (systemProductName.Contains("HVK"))
            {
                return NucType.Hades;
            }
            if (systemProductName.Contains("PH"))
            {
                return NucType.Phantom;
            }
            if (systemProductName.Contains("PA"))
            {
                return NucType.Panther;
            }
            if (systemProductName.Contains("FR"))
            {
                return NucType.Frost;
            }

            return NucType.Error;
        }

        /// <summary>
        /// Each menu entry's handler captures its own profile and makes it current when clicked.
        /// Dictionary.Add throws if two profiles share exactly the same name.
        /// </summary>
        private void UpdateTrayApp()                // EventHandlers take sender param, but don't seem to need it.
        {
            Dictionary<string, EventHandler> options = new Dictionary<string, EventHandler>();
            foreach (LedProfile profile in Profiles)
            {
                options.Add(profile.Name, (s, e) =>
                {
                    CurrentProfile = profile;
                });                      // dynamically create menu items in the tray app
            }
            _events.GetEvent<WmiLedProfilesChangedEvent>().Publish(options);
        }

        /// <summary>
        /// Clears _disabled and rebuilds every LED's defaults on a background task: Hdd green,
        /// power button and Skull blue, Eyes and Front1 red, Front2 and Front3 green, all Solid at
        /// brightness 50. A LED of any other type keeps its indicator but still gets the behavior
        /// and brightness.
        /// </summary>
        public void Reset()
        {
            if (_processingChanges)
            {
                return;
            }

            _processingChanges = true;
            _disabled = false;

            Task.Run(() =>                                                  // change the back end SettingsManager items
            {
                bool allReset = false;

                for (int i = 0; i < _currentSettings.Count; i++)
                {
                    switch (_currentSettings[i].LedType)
                    {
                        case LedType.Hdd:
                            {
                                _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Hdd);
                                _currentSettings[i].SelectedColor = Colors.Green;
                                _currentSettings[i].SelectedIndicator.SelectedProfileIndex = HDD_OFF_TO_ON;
                                break;
                            }
                        case LedType.PowerButton:
                        case LedType.Skull:
                            _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.PowerState);
                            _currentSettings[i].SelectedColor = Color.FromRgb(0, 0, 255);
                            break;
                        case LedType.Eyes:
                        case LedType.Front1:
                            {
                                _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Wifi);
                                _currentSettings[i].SelectedIndicator.SelectedProfileIndex = GREEN_TO_RED;
                                _currentSettings[i].SelectedColor = Color.FromRgb(255, 0, 0);
                                break;
                            }
                        case LedType.Front2:
                        case LedType.Front3:
                            {
                                _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Ethernet);
                                _currentSettings[i].SelectedIndicator.SelectedProfileIndex = LAN_ONE_AND_TWO; // front2 light colors
                                _currentSettings[i].SelectedColor = Color.FromRgb(0, 128, 0);
                                break;
                            }
                    }

                    _currentSettings[i].SelectedBehavior = Behavior.Solid;
                    _currentSettings[i].Brightness = DEFAULT_BRIGHTNESS;

                    _currentSettings[i].GetSelectedIndicatorStates();

                    // allReset is only set when the loop reaches the last LED, so with no LEDs
                    // nothing is sent to the service.
                    if (i == _currentSettings.Count - 1)        // last one
                    {
                        allReset = true;
                    }
                }

                if (allReset)            // send to service
                {
                    // False tells listeners work is under way; the matching true is published
                    // after the service has accepted the settings.
                    _events.GetEvent<ProcessingCompleteEvent>().Publish(false);

                    // ResetRecheck runs the single-LED Reset again for any LED whose colour is not
                    // the one it expects for that type.
                    ResetRecheck();

                    // Invoke blocks this task until the UI refresh is done, so the UI shows the
                    // defaults before anything is sent to the service.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (Led led in _currentSettings)
                        {
                            led.GetSelectedColors();
                            led.GetSupportedIndicators();
                            led.RefreshUi();

                            _events.GetEvent<UpdateUIEvent>().Publish();
                        }

                        PopulateLeds();

                        RaisePropertyChanged(nameof(PowerButton));
                        RaisePropertyChanged(nameof(Hdd));
                        RaisePropertyChanged(nameof(Front1));
                        RaisePropertyChanged(nameof(Front2));
                        RaisePropertyChanged(nameof(Front3));
                        RaisePropertyChanged(nameof(Skull));
                        RaisePropertyChanged(nameof(Eyes));
                        RaisePropertyChanged(nameof(CurrentProfile));
                    });

                    bool successfulLedComms = false;
                    Thread.Sleep(1000); // can't release after 0xa1.

                    // The service gets the result of Led.Clone on the list rather than the live
                    // LEDs.
                    successfulLedComms = _ledService.UpdateCollectionSettings2(Led.Clone(_currentSettings.ToList()));

                    // This repeats every 300 ms until UpdateCollectionSettings2 returns true, so
                    // the task finishes only after the service accepts the settings; ResetEvent is
                    // therefore always published with true.
                    while (!successfulLedComms)            // couldn't connect with service
                    {
                        successfulLedComms = _ledService.UpdateCollectionSettings2(Led.Clone(_currentSettings.ToList()));
                        Thread.Sleep(300);
                    }

                    SetLeds();
                    // Touching the file keeps this profile the one picked at the next start.
                    SetLastUsedProfile(_currentProfile.Name);

                    _events.GetEvent<ResetEvent>().Publish(successfulLedComms);
                    _events.GetEvent<ProcessingCompleteEvent>().Publish(true);
                }
                // Cleared even when there were no LEDs and nothing was sent.
                _processingChanges = false;
            });
        }

        /// <summary>
        /// Works like Reset, except that Hdd gets orange with HDD_DEFAULT_COLOR, the front LEDs get
        /// no profile index, and the UI refresh runs only after the service has the settings. These
        /// colours are the ones ResetRecheck expects.
        /// </summary>
        public void ResetPanther()
        {
            if (_processingChanges)
            {
                return;
            }

            _processingChanges = true;
            _disabled = false;

            Task.Run(() =>                                                  // change the back end SettingsManager items
            {
                bool allReset = false;

                for (int i = 0; i < _currentSettings.Count; i++)
                {
                    switch (_currentSettings[i].LedType)
                    {
                        case LedType.Hdd:
                            {
                                _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Hdd);
                                _currentSettings[i].SelectedColor = Colors.Orange;
                                _currentSettings[i].SelectedIndicator.SelectedProfileIndex = HDD_DEFAULT_COLOR;
                                break;
                            }
                        case LedType.PowerButton:
                        case LedType.Skull:
                            _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.PowerState);
                            _currentSettings[i].SelectedColor = Color.FromRgb(0, 0, 255);
                            break;
                        case LedType.Eyes:
                        case LedType.Front1:
                            {
                                _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Wifi);
                                _currentSettings[i].SelectedColor = Color.FromRgb(255, 0, 0);
                                break;
                            }
                        case LedType.Front2:
                        case LedType.Front3:
                            {
                                _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Ethernet);
                                _currentSettings[i].SelectedColor = Color.FromRgb(0, 128, 0);
                                break;
                            }
                    }

                    _currentSettings[i].SelectedBehavior = Behavior.Solid;
                    _currentSettings[i].Brightness = DEFAULT_BRIGHTNESS;

                    _currentSettings[i].GetSelectedIndicatorStates();

                    if (i == _currentSettings.Count - 1)        // last one
                    {
                        allReset = true;
                    }
                }

                if (allReset)            // send to service
                {
                    _events.GetEvent<ProcessingCompleteEvent>().Publish(false);     // smoother screen slide with this here
                    ResetRecheck();

                    bool successfulLedComms = false;
                    Thread.Sleep(1000); // can't release after 0xa1.

                    successfulLedComms = _ledService.UpdateCollectionSettings2(Led.Clone(_currentSettings.ToList()));

                    while (successfulLedComms == false)            // couldn't connect with service
                    {
                        successfulLedComms = _ledService.UpdateCollectionSettings2(Led.Clone(_currentSettings.ToList()));
                        Thread.Sleep(300);
                    }

                    SetLeds();
                    SetLastUsedProfile(_currentProfile.Name);
                    _events.GetEvent<ResetEvent>().Publish(successfulLedComms);
                    _events.GetEvent<ProcessingCompleteEvent>().Publish(true);
                }
                // The flag is cleared before the UI refresh below, so a new reset can start while
                // that refresh is still running.
                _processingChanges = false;


                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (Led led in _currentSettings)
                    {
                        led.GetSelectedColors();
                        led.GetSupportedIndicators();
                        led.RefreshUi();

                        _events.GetEvent<UpdateUIEvent>().Publish();
                    }

                    PopulateLeds();

                    RaisePropertyChanged(nameof(PowerButton));
                    RaisePropertyChanged(nameof(Hdd));
                    RaisePropertyChanged(nameof(Front1));
                    RaisePropertyChanged(nameof(Front2));
                    RaisePropertyChanged(nameof(Front3));
                    RaisePropertyChanged(nameof(Skull));
                    RaisePropertyChanged(nameof(Eyes));
                    RaisePropertyChanged(nameof(CurrentProfile));
                });
            });
        }

        /// <summary>
        /// Compares each LED against a fixed colour per type: blue for the power button and Skull,
        /// orange for Hdd, red for Eyes and Front1, green (0,128,0) for Front2 and Front3. Each
        /// mismatch goes through the single-LED Reset, and the UI is refreshed only if at least one
        /// LED was reset.
        /// </summary>
        private void ResetRecheck()
        {
            // this catches an occaisional glitch where hdds
            // present as orange and leds Front1 and eyes and Front 2 and Front3 present black

            // also hdds leds present as custom green, right after setting to default orange (for example)
            int sets = 0;

            for (int i = 0; i < _currentSettings.Count; i++)
            {
                switch (_currentSettings[i].LedType)
                {
                    case LedType.PowerButton:
                    case LedType.Skull:
                        if (_currentSettings[i].SelectedColor != Color.FromRgb(0, 0, 255))
                        {
                            sets++;
                            Reset(_currentSettings[i]);
                        }
                        break;
                    case LedType.Hdd:
                        if (_currentSettings[i].SelectedColor != Colors.Orange)
                        {
                            sets++;
                            Reset(_currentSettings[i]);
                        }
                        break;
                    case LedType.Eyes:
                    case LedType.Front1:
                        if (_currentSettings[i].SelectedColor != Color.FromRgb(255, 0, 0))
                        {
                            sets++;
                            Reset(_currentSettings[i]);
                        }
                        break;
                    case LedType.Front2:
                    case LedType.Front3:
                        if (_currentSettings[i].SelectedColor != Color.FromRgb(0, 128, 0))
                        {
                            sets++;
                            Reset(_currentSettings[i]);
                        }
                        break;
                }
            }

            if (sets > 0)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (Led led in _currentSettings)
                    {
                        led.GetSelectedColors();
                    }
                    PopulateLeds();
                    // The selected LED's indicator is read again, since a reset may have changed
                    // it.
                    _selectedSetting.GetIndicatorFromCollection();

                    RaisePropertyChanged(nameof(PowerButton));
                    RaisePropertyChanged(nameof(Hdd));
                    RaisePropertyChanged(nameof(Front1));
                    RaisePropertyChanged(nameof(Front2));
                    RaisePropertyChanged(nameof(Front3));
                    RaisePropertyChanged(nameof(Skull));
                    RaisePropertyChanged(nameof(Eyes));
                });
            }
        }

        /// <summary>
        /// Works in two passes on a background task. The first pass disables every LED except the
        /// power button and sends the list to the service; after 300 ms the second pass gives every
        /// LED, the power button included, a DisableIndicator and records its previous setting.
        /// </summary>
        public void DisableAll()
        {
            _events.GetEvent<ProcessingCompleteEvent>().Publish(false);
            _disabled = true;
            Task.Run(() =>
            {
                // The flag is shared and can be cleared elsewhere, for example at the end of
                // ApplyPrevious, so each pass checks it again; when it is cleared the passes are
                // skipped but SetLeds still runs.
                if (_disabled)           // process ui items first - else animations have the same feel has that of app load - it's worse actually
                {
                    for (int i = 0; i < _currentSettings.Count; i++)
                    {
                        if (_currentSettings[i].LedType != LedType.PowerButton)
                        {
                            _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Disable);     // turn off non-essential leds - at least disable them
                            Led led = _currentSettings[i];
                            // Each LED is refreshed and published on its own task with a captured
                            // local, so the loop does not wait for the UI.
                            Task.Factory.StartNew(() =>
                            { // don't overlay UI Changes so animations aren't too smooth
                                led.GetSelectedColors();
                                led.RefreshUi();
                                _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(led);
                            });
                        }
                        else
                        {
                            // The power button keeps a lit colour: its PreviousColor mapped by
                            // ColorToEnum, so Colors.Violet gives the violet value and a custom
                            // colour gives amber.
                            _currentSettings[i].SetAndGetDefaultIndicator(NucLedType.Multi, ColorToEnum(_currentSettings[i].PreviousColor));
                        }
                    }
                }

                // This pass sends the live list with UpdateCollectionSettings, not a clone through
                // UpdateCollectionSettings2 as the reset methods do.
                _ledService.UpdateCollectionSettings(_currentSettings.ToList());
                _events.GetEvent<UpdateUIEvent>().Publish();

                Thread.Sleep(300);

                if (_disabled)
                {
                    for (int i = 0; i < _currentSettings.Count; i++)
                    {
                        _currentSettings[i].SelectedIndicator = new DisableIndicator(_logger);

                        SetPreviousSetting(_currentSettings[i].LedType);

                        Led led = _currentSettings[i];
                        Task.Factory.StartNew(() =>
                        { // don't overlay UI changes
                            led.GetIndicatorFromCollection();
                            led.RefreshUi();
                        });
                        _events.GetEvent<UpdateUIEvent>().Publish();
                    }
                }

                SetLeds();
                SetLastUsedProfile(_currentProfile.Name);

                _events.GetEvent<ProcessingCompleteEvent>().Publish(true);
            });
        }

        /// <summary>
        /// The write time set here is what GetSavedProfiles sorts by; any error, such as a missing
        /// file, is swallowed.
        /// </summary>
        private void SetLastUsedProfile(string profName)
        {
            try
            {
                File.SetLastWriteTime(_profilesDirectory + profName + JSON_FILE_EXTENSION, DateTime.Now);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Restores the snapshot kept for the current profile name; when there is none,
        /// PreviousSettings keeps whatever it last held, and an empty one falls back to Reset.
        /// </summary>
        public void ApplyPrevious()
        {
            _events.GetEvent<ProcessingCompleteEvent>().Publish(false);
            if (PreviousProfiles.ContainsKey(CurrentProfile.Name))
            {
                PreviousSettings = PreviousProfiles[CurrentProfile.Name];
            }
            if (PreviousSettings.Count == 0)
            {
                // The flag is cleared before Reset so its guard does not stop it, and true is
                // published because Reset publishes its own false and true.
                _processingChanges = false;
                _events.GetEvent<ProcessingCompleteEvent>().Publish(true);
                Reset();
                return;
            }

            LedProfile previousVersion = new LedProfile(CurrentProfile.Name, PreviousSettings.ToList());

            try
            {
                SeltezaJsonSerializer.SerializeWithBinding(previousVersion, Path.Combine(_profilesDirectory, previousVersion.Name + JSON_FILE_EXTENSION), types);
                // Reading the file back gives new Led objects, so the restored profile does not
                // share objects with the snapshot still kept in PreviousProfiles.
                previousVersion = SeltezaJsonSerializer.DeserializeWithBinding<LedProfile>(_profilesDirectory + previousVersion.Name + JSON_FILE_EXTENSION, types, null);

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // The old object is removed first so that GetProfileByName, which takes the
                    // first name match, finds the restored profile.
                    Profiles.Remove(_currentProfile);
                    Profiles.Add(previousVersion);
                    CurrentProfile = GetProfileByName(previousVersion.Name);
                });

                if (_currentProfile != null)
                {
                    CurrentProfile = GetProfileByName(_currentProfile.Name);
                }
            }
            catch (Exception e)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
                return;
            }

            // Written to the field, so the Disabled setter, which called this method, is not run
            // again.
            _disabled = false;
            _events.GetEvent<ProcessingCompleteEvent>().Publish(true);
            _processingChanges = false;
        }
    }
}
