/*
 * Manages CPU power profiles and fan modes through a performance tuning client, and restores the
 * last choices from JSON files in the profile folder. The constructor does all setup in a fixed
 * order: it loads the saved tuple, subscribes to driver error keys, builds the power profile list
 * with an added Custom entry and picks the active one, then builds fan modes and fan types when
 * the hardware reports fan support. After that it fills the Tau list and fan limits, publishes
 * tray menu entries and detects the NucType through WMI. Each setter method first updates local
 * state and raises change events, then calls the client and returns its result. The finalizer
 * writes the current choices back to disk.
 */
using CustomizationMgr.Interfaces;
using Infrastructure.Converters;
using Infrastructure.Models;
using MelbeLio.PerformanceTuning.Interface;
using MelbeLio.PerformanceTuningService;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Logging;
using Prism.Mvvm;
using SystemPerformanceMgr.Enums;
using SystemPerformanceMgr.Events;
using SystemPerformanceMgr.Models.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Media;
using Infrastructure.Events;
using MelbeLio.Events;
using SystemPerformanceMgr.Interfaces;
using static SystemPerformanceMgr.Constants.PerformanceTuningConstants;

namespace SystemPerformanceMgr.Models
{
    /// <summary>
    /// Derives from BindableBase, so most properties raise PropertyChanged; a few setters publish
    /// Prism events instead, or raise no notification at all.
    /// </summary>
    public class SeltezaPerformanceModeManager : BindableBase, INucPerformanceModeManager
    {
        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;
        private readonly ICustomResourceManager _customResourceManager;

        private readonly IPerformanceTuningClient _performanceTuningClient;

        /// <summary>
        /// PowerProfile is a value type, as the PowerProfile? parameter shows, so _currentPowerMode
        /// is a copy, and changes to it do not reach the matching item in SupportedCpuModes.
        /// </summary>
        private PowerProfile _currentPowerMode;
        private FanProfile _fanProfile;
        private ObservableCollection<PowerProfile> _supportedCpuModes;
        private string _currentFanMode;
        private FanSetting[] _fanSettings;
        private NucType _nucType;
        private bool _isFanOff;
        private int _fanOffTempMinValue;
        private int _fanOffTempMaxValue;
        /// <summary>
        /// CUSTOM has two uses: for power profiles it is a resource key passed to
        /// ResourceDictionaryConverter, and in the fan code it is compared directly as the raw fan
        /// mode name.
        /// </summary>
        private const string CUSTOM = "Custom";
        private PowerProfile _custom;
        private string _performanceDriverError;

        /// <summary>
        /// The setter publishes PowerModeChangedEvent instead of raising PropertyChanged; the
        /// constructor writes _currentPowerMode directly, so no event fires during setup.
        /// </summary>
        public PowerProfile CurrentPowerMode
        {
            get { return _currentPowerMode; }
            set
            {
                _currentPowerMode = value;
                _events.GetEvent<PowerModeChangedEvent>().Publish();
            }
        }
        public FanProfile CurrentFanProfile
        {
            get { return _fanProfile; }
            set
            {
                _fanProfile = value;
            }
        }

        public ObservableCollection<PowerProfile> SupportedCpuModes
        {
            get { return _supportedCpuModes; }
            set { SetProperty(ref _supportedCpuModes, value); }
        }

        public PowerSetting CurrentBiosPowerSetting { get; private set; }

        /// <summary>
        /// Every assignment publishes FanModeChangedEvent, even when the value is unchanged or is
        /// null because Find matched no mode.
        /// </summary>
        public string CurrentFanMode
        {
            get { return _currentFanMode; }
            private set
            {
                _currentFanMode = value;
                _events.GetEvent<FanModeChangedEvent>().Publish();
            }
        }
        public FanSetting[] FanSettings
        {
            get { return _fanSettings; }
            set { SetProperty(ref _fanSettings, value); }
        }

        public NucType NucType
        {
            get { return _nucType; }
            set { SetProperty(ref _nucType, value); }
        }

        public bool IsFanOff
        {
            get { return _isFanOff; }
            set { SetProperty(ref _isFanOff, value); }
        }

        public int FanOffTempMinValue
        {
            get { return _fanOffTempMinValue; }
            set { SetProperty(ref _fanOffTempMinValue, value); }
        }

        public int FanOffTempMaxValue
        {
            get { return _fanOffTempMaxValue; }
            set { SetProperty(ref _fanOffTempMaxValue, value); }
        }

        /// <summary>
        /// SupportedFanModes stays null when fan modes are unsupported, which is why the
        /// constructor and CheckNucType check it for null before use.
        /// </summary>
        public List<string> SupportedFanModes { get; private set; }
        public List<string> SupportedFanTypes { get; private set; }

        public DoubleCollection TauValues { get; private set; }
        public bool PowerModesSupported { get; private set; }
        public bool FanModesSupported { get; private set; }

        /// <summary>
        /// Both paths are computed once, when the type is first used.
        /// </summary>
        private static readonly string PROFILES_PATH = Path.Combine(ApplicationConstants.GetProfileFolderPath(), "PerformanceTuningProfile.json");
        private static readonly string CUSTOM_PROFILE_PATH = Path.Combine(ApplicationConstants.GetProfileFolderPath(),
            "PerformanceTuningCustomProfile.json");
        public PowerProfile Custom
        {
            get
            {
                return _custom;
            }
            set
            {
                // Change notification is raised under the name in CUSTOM, "Custom", which is also
                // this property's name.
                SetProperty(ref _custom, value, CUSTOM);
            }
        }

        /// <summary>
        /// These limits are plain auto-properties without notification: the Max values come from
        /// the MAX PERFORMANCE profile, and the Temp and Duty values from SetDefaultTemperature.
        /// </summary>
        public int Max_PL1 { get; set; }
        public int Max_PL2 { get; set; }
        public int Max_Tau { get; set; }
        public int Temp_Min { get; set; }
        public int Temp_Max { get; set; }
        public int Duty_Min { get; set; }
        
        public int Duty_Max { get; set; }
        
        public string PerformanceDriverError
        {
            get { return _performanceDriverError; }
            set { SetProperty(ref _performanceDriverError, value); }
        }
        /// <summary>
        /// Saved settings are read before the power and fan lists are built, so that those lists
        /// can select the saved entries. The error subscription is made before any Publish, so with
        /// Prism's default publisher-thread delivery the constructor's own error keys reach
        /// _performanceDriverError.
        /// </summary>
        public SeltezaPerformanceModeManager(IEventAggregator events, ILoggerFacade logger,
            ICustomResourceManager customResourceManager,
            IPerformanceTuningClient performanceTuningClient)
        {
            _events = events;
            _logger = logger;
            _customResourceManager = customResourceManager;
            _performanceTuningClient = performanceTuningClient;

            PowerProfile? savedPowerProfile = null;
            string savedFanProfileName = null;

            // Load previously saved settings if any
            var savedSettings = GetSavedSettings();
            if (savedSettings != null)
            {
                savedPowerProfile = savedSettings.Item1;
                savedFanProfileName = savedSettings.Item2;
            }

            _events.GetEvent<PerformanceDriverErrorEvent>().Subscribe(OnPerformanceDriverError);

            // Without power level control no profile list is built, so SupportedCpuModes stays
            // null and PublishTrayAppMenuItems publishes nothing.
            if (_performanceTuningClient.GetPowerLevelControlSupported() == true)
            {
                PowerModesSupported = true;
                GetSupportedPowerModes(savedPowerProfile);
            }
            else
            {
                PowerModesSupported = false;
                _events.GetEvent<PerformanceDriverErrorEvent>().Publish("PowerModeNotSupportedError");
            }

            // Fan modes need both EC fan support and fan profile support; without both,
            // SupportedFanModes and SupportedFanTypes stay null.
            if (_performanceTuningClient.IsFanEcSupported() == true && _performanceTuningClient.IsFanProfilesSupported() == true)
            {
                FanModesSupported = true;
                GetSupportedFanModes(savedFanProfileName);
                GetSupportedFanTypes();
                // This must run after GetSupportedFanModes, because it reads the _currentFanMode
                // chosen there.
                _fanProfile = GetFanProfileData(_currentFanMode);
            }
            else
            {
                FanModesSupported = false;
            }

            // SetDefaultTemperature reads SupportedFanModes, which stays null when fan modes are
            // unsupported, so it runs only when the list is built.
            AllTauValues();
            if (SupportedFanModes != null)
                SetDefaultTemperature();
            PublishTrayAppMenuItems();

            CheckNucType();
        }

        /// <summary>
        /// Writes the backing field directly, so no PropertyChanged is raised; a later error key
        /// overwrites an earlier one.
        /// </summary>
        void OnPerformanceDriverError(string Error)
        {
            _performanceDriverError = Error;
        }
        /// <summary>
        /// Runs last in the constructor, after the default temperature and tray items have used the
        /// full lists, and removes the Custom fan mode for Panther and Phantom.
        /// </summary>
        private void CheckNucType()
        {
            // Assigns the field directly, so the NucType property raises no change notification
            // here.
            _nucType = GetNucType();
            if (_nucType.Equals(NucType.Panther) || _nucType.Equals(NucType.Phantom))
            {
                if (SupportedFanModes?.Contains(CUSTOM) == true)
                {
                    // Takes the first entry equal to Custom; Remove then drops only that first
                    // occurrence.
                    string custom = SupportedFanModes.Where(x => x == CUSTOM).ToList()[0];
                    SupportedFanModes.Remove(custom);
                }
            }
        }

        public NucType GetNucType()
        {
            try
            {
                string nucId = null;

                using (var managementObjectSearcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MS_SystemInformation"))
                {
                    var instances = managementObjectSearcher.Get().OfType<ManagementObject>();
                    // When the query returns several instances, the last one's value wins;
                    // BIOSVersion is used only when SystemProductName is empty.
                    foreach (var instance in instances)
                    {
                        // A null property value makes ToString throw, and the catch below turns
                        // that into Error.
                        nucId = instance["SystemProductName"].ToString();

                        if (string.IsNullOrEmpty(nucId))
                        {
                            nucId = instance["BIOSVersion"].ToString();
                        }
                    }
                }

                if (nucId == null)
                    return NucType.Error;

                // The checks run in this order and the first hit wins: a string containing both PH
                // and PA gives Phantom, and one containing none of the markers gives Error.
                if (nucId.Contains("HVK"))
                    return NucType.Hades;

                if (nucId.Contains("PH"))
                    return NucType.Phantom;

                if (nucId.Contains("PA"))
                    return NucType.Panther;

                if (nucId.Contains("FR"))
                    return NucType.Frost;

                if (nucId.Contains("BT"))
                    return NucType.Beast;

                return NucType.Error;
            }

            catch (Exception)
            {
                return NucType.Error;
            }
        }

        /// <summary>
        /// Maps each localized profile name to a click handler, leaving out the Custom profile, and
        /// publishes the map only when a power profile list exists.
        /// </summary>
        private void PublishTrayAppMenuItems()
        {
            var TrayAppMenuItems = new Dictionary<string, EventHandler>();
            if (SupportedCpuModes != null)
            {
                foreach (PowerProfile SupportedCpuMode in SupportedCpuModes)
                {
                    // Each foreach iteration has its own SupportedCpuMode variable, so every
                    // handler switches to its own profile name; Dictionary.Add throws if two
                    // profiles share a localized name.
                    if (SupportedCpuMode.Name != ResourceDictionaryConverter.GetString(CUSTOM))
                        TrayAppMenuItems.Add(ResourceDictionaryConverter.GetString(SupportedCpuMode.Name), (s, e) => { SwitchProfiles(SupportedCpuMode.Name); });

                }
                _events.GetEvent<AddTrayAppMenuItemsEvent>().Publish(TrayAppMenuItems);
            }
        }

        /// <summary>
        /// After applying the profile, it publishes SwitchCpuModesEvent with the new
        /// CurrentPowerMode so that other listeners can follow the tray choice.
        /// </summary>
        private void SwitchProfiles(string Name)
        {
            // The tray entry applies its profile here, whether or not the performance page is open.
            SetPowerMode(SupportedCpuModes.FirstOrDefault(x => x.Name == Name));
            _events.GetEvent<SwitchCpuModesEvent>().Publish(CurrentPowerMode);
        }

        /// <summary>
        /// Matches the Cool fan mode case-insensitively and takes Duty_Max from the
        /// PrimaryDutyIncrement of its first fan setting; the temperature range is fixed at 0 to
        /// 100 and Duty_Min at 1.
        /// </summary>
        private void SetDefaultTemperature()
        {
            FanProfile fanProfile = _performanceTuningClient.GetFanProfileData(SupportedFanModes.FirstOrDefault(x => string.Equals(x, "Cool", StringComparison.OrdinalIgnoreCase)));
            Temp_Min = 0;
            Temp_Max = 100;
            Duty_Min = 1;
            Duty_Max = fanProfile.fanSettings[0].PrimaryDutyIncrement;
        }

        public FanProfile GetFanProfileData(string currentFanMode)
        {
            return _performanceTuningClient.GetFanProfileData(currentFanMode);
        }

        /// <summary>
        /// Caches the BIOS PL1, PL2 and Tau, which GetSupportedPowerModes uses to build the default
        /// Custom profile and to find the active profile.
        /// </summary>
        private void GetCurrentBiosPowerSetting()
        {
            CurrentBiosPowerSetting = _performanceTuningClient.GetCurrentPowerSettings();
        }

        private void GetSupportedPowerModes(PowerProfile? savedSetting)
        {
            // An empty array from the client publishes CPUModesError and leaves SupportedCpuModes
            // null; a list that already exists is not rebuilt.
            if (_performanceTuningClient.GetSupportedPowerProfiles().Length != 0)
            {
                if (SupportedCpuModes == null)
                {
                    GetCurrentBiosPowerSetting();
                    SupportedCpuModes = new ObservableCollection<PowerProfile>(_performanceTuningClient.GetSupportedPowerProfiles());
                    // Reverses the first three entries, then assigns a new collection so that the
                    // setter raises PropertyChanged for the reordered list.
                    ChangePowerProfilesIndex();
                    SupportedCpuModes = new ObservableCollection<PowerProfile>(SupportedCpuModes);

                    // Get previously configured custom settings or create a default profile
                    if (savedSetting?.Name == ResourceDictionaryConverter.GetString(CUSTOM))
                    {
                        _custom = savedSetting.Value;
                        _custom.TauHt = 110; // Default value
                    }
                    else
                    {
                        _custom = new PowerProfile
                        {
                            Name = ResourceDictionaryConverter.GetString(CUSTOM),
                            PL1 = (byte)CurrentBiosPowerSetting.PL1,
                            PL2 = (byte)CurrentBiosPowerSetting.PL2,
                            Tau = (byte)CurrentBiosPowerSetting.Tau
                        };
                    }
                    // Custom is added last, as a copy of the struct held in _custom.
                    SupportedCpuModes.Add(Custom);


                    // Picks the first profile in list order that matches, or leaves the default
                    // value if none does. Without a saved setting, profiles are matched on the
                    // BIOS PL1, PL2 and Tau, so the Custom entry built from those same values
                    // matches when no built-in profile does. With a saved setting, each profile is
                    // tested by name and then by values, so a saved Custom whose values equal an
                    // earlier built-in profile selects that built-in profile.
                    foreach (var powerProfile in SupportedCpuModes)
                    {
                        if (savedSetting == null)
                        {
                            if (powerProfile.PL1.Equals((byte)CurrentBiosPowerSetting.PL1) &&
                                powerProfile.PL2.Equals((byte)CurrentBiosPowerSetting.PL2) &&
                                powerProfile.Tau.Equals((byte)CurrentBiosPowerSetting.Tau))
                            {
                                _currentPowerMode = powerProfile;
                                // IsSelected is set on the copy held in _currentPowerMode, not on
                                // the item in the list.
                                _currentPowerMode.IsSelected = true;
                                break;
                            }
                        }
                        else
                        {
                            if (string.Equals(powerProfile.Name, savedSetting.Value.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                _currentPowerMode = powerProfile;
                                _currentPowerMode.IsSelected = true;
                                break;
                            }

                            if (powerProfile.PL1.Equals(savedSetting.Value.PL1) &&
                                powerProfile.PL2.Equals(savedSetting.Value.PL2) &&
                                powerProfile.Tau.Equals(savedSetting.Value.Tau))
                            {
                                _currentPowerMode = powerProfile;
                                _currentPowerMode.IsSelected = true;
                                break;
                            }
                        }
                    }
                    // The upper limits for the sliders come from the profile named MAX
                    // PERFORMANCE, compared case-insensitively.
                    SetMaxValues(SupportedCpuModes.FirstOrDefault(x=> x.Name.Equals("MAX PERFORMANCE", StringComparison.OrdinalIgnoreCase)));
                }
            }
            else
            {
                _events.GetEvent<PerformanceDriverErrorEvent>().Publish("CPUModesError");
            }
        }

        /// <summary>
        /// With more than two entries, the two moves reverse the first three items: [A, B, C, D]
        /// becomes [B, C, A, D], then [C, B, A, D]. Lists of two or fewer entries keep their order.
        /// </summary>
        private void ChangePowerProfilesIndex()
        {
            if (SupportedCpuModes.Count > 2)
            {
                var firstItem = SupportedCpuModes[0];
                SupportedCpuModes.RemoveAt(0);
                SupportedCpuModes.Insert(2, firstItem);

                var SecondItem = SupportedCpuModes[1];
                SupportedCpuModes.RemoveAt(1);
                SupportedCpuModes.Insert(0, SecondItem);
            }

        }

        private void SetMaxValues(PowerProfile powerProfile)
        {
            Max_PL1 = powerProfile.PL1;
            Max_PL2 = powerProfile.PL2;
            Max_Tau = powerProfile.Tau;
        }

        /// <summary>
        /// CurrentPowerMode changes, and PowerModeChangedEvent fires, before the client call, so
        /// the new mode is stored even when the call returns false. The Custom profile is sent as
        /// explicit PL1, PL2 and Tau values; any other profile is applied by its name.
        /// </summary>
        public bool SetPowerMode(PowerProfile NewMode)
        {
            CurrentPowerMode = NewMode;

            if (NewMode.Name == ResourceDictionaryConverter.GetString(CUSTOM))
            {
                var CustomPowerSetting = new PowerSetting
                {
                    PL1 = (uint)NewMode.PL1,
                    PL2 = (uint)NewMode.PL2,
                    Tau = (int)NewMode.Tau
                };

                return _performanceTuningClient.SetCustomPowerSetting(CustomPowerSetting);
            }
            else
            {
                return _performanceTuningClient.ApplyBiosPowerProfile(NewMode.Name);
            }
        }

        public List<string> GetSupportedFanModes(string savedSetting)
        {
            if (_performanceTuningClient.GetSupportedFanModes().Length != 0)
            {
                if (SupportedFanModes == null)
                {
                    SupportedFanModes = new List<string>();
                    SupportedFanModes.AddRange(_performanceTuningClient.GetSupportedFanModes());
                    // The mode is first cleared and then set again below, so FanModeChangedEvent
                    // fires twice during the first call.
                    CurrentFanMode = string.Empty;
                }

                if (string.IsNullOrEmpty(savedSetting))
                {

                    string currentMode = _performanceTuningClient.GetCurrentBiosFanModeName();
                    CurrentFanMode = SupportedFanModes.Find(x => x == currentMode);
                }
                else
                {
                    CurrentFanMode = SupportedFanModes.Find(x => x == savedSetting);
                }

                // Unlike the power code, this compares with the raw Custom string. For Custom, the
                // saved custom file is reapplied to the hardware through SetFanCustomMode; when
                // there is no file, _fanSettings stays null.
                if (CurrentFanMode == CUSTOM)
                {
                    _fanSettings = GetSavedCustomSettings();
                    if (_fanSettings != null)
                    {
                        SetFanCustomMode(_fanSettings);
                    }
                }
                else
                {
                    var fanProfile = _performanceTuningClient.GetFanProfileData(CurrentFanMode);
                    _fanSettings = fanProfile.fanSettings;
                }

                // The fan-off range runs from 0 to one below the first setting's
                // PrimaryMinimumTemperature, so 45 gives 44, and an empty array gives 0. The
                // backing fields are written directly, so no PropertyChanged is raised.
                if (_fanSettings != null)
                {
                    _fanOffTempMinValue = 0;
                    _fanOffTempMaxValue = _fanSettings.Length == 0 ? 0 : _fanSettings[0].PrimaryMinimumTemperature - 1;
                }
            }
            else
            {
                // Nothing is chosen here, and the existing list, which is null on a first call, is
                // returned.
                _events.GetEvent<PerformanceDriverErrorEvent>().Publish("FanModeError");
            }
            return SupportedFanModes;
        }

        /// <summary>
        /// Each fan type is localized and every colon is stripped, so a resource text "Fan:"
        /// becomes "Fan". An empty list publishes FantypesError and leaves SupportedFanTypes empty.
        /// </summary>
        private void GetSupportedFanTypes()
        {
            SupportedFanTypes = new List<string>();
            var supportedFanTypes = _performanceTuningClient.SupportedFanTypes();
            var localizedFanTypes = supportedFanTypes?.ToList();

            if (localizedFanTypes.Count == 0)
            {
                _events.GetEvent<PerformanceDriverErrorEvent>().Publish("FantypesError");
            }
            else
            {
                foreach (var fanType in localizedFanTypes)
                {
                    SupportedFanTypes.Add(ResourceDictionaryConverter.GetString(fanType).Replace(":", ""));
                }
            }
        }

        public bool SetFanMode(string NewMode)
        {
            // The mode is stored and announced before the client call, whatever that call returns.
            CurrentFanMode = NewMode;
            return _performanceTuningClient.SetFanMode(NewMode);
        }

        public bool SetFanCustomMode(FanSetting[] fanSettings)
        {
            // The array is kept in _fanSettings, bypassing the FanSettings setter, so no
            // PropertyChanged fires; the whole array goes to the client in one
            // FanControlAllFanSettings.
            CurrentFanMode = CUSTOM;
            _fanSettings = fanSettings;
            var fanControlAllFanSettings = new FanControlAllFanSettings
            {
                fanSettings = fanSettings
            };
            return _performanceTuningClient.SetFanCustom(fanControlAllFanSettings);
        }

        // Saved settings load and save
        private Tuple<PowerProfile, string> GetSavedSettings()
        {
            // A missing file returns null, which the constructor treats as no saved choice;
            // otherwise Item1 is the power profile and Item2 is the fan mode name.
            if (!File.Exists(PROFILES_PATH))
                return null;
            return SeltezaJsonSerializer.Deserialize<Tuple<PowerProfile, string>>(PROFILES_PATH, new List<Type> { typeof(Tuple<PowerProfile, string>) });
        }

        private FanSetting[] GetSavedCustomSettings()
        {
            // A missing file returns null, which leaves a Custom fan mode with no settings to
            // reapply.
            if (!File.Exists(CUSTOM_PROFILE_PATH))
                return null;
            return SeltezaJsonSerializer.Deserialize<FanSetting[]>(CUSTOM_PROFILE_PATH, new List<Type> { typeof(FanSetting[]) });
        }

        void SaveCurrentSettings()
        {
            // Writes the power profile and fan mode name as one tuple, replacing the file each
            // time.
            SeltezaJsonSerializer.Serialize(new Tuple<PowerProfile, string>(CurrentPowerMode, CurrentFanMode), PROFILES_PATH);
        }

        void SaveCustomSettings()
        {
            // Only non-empty settings are written, so null or empty settings leave the earlier
            // file in place.
            if (FanSettings?.Length > 0)
            {
                SeltezaJsonSerializer.Serialize(FanSettings, CUSTOM_PROFILE_PATH);
            }
        }

        private void AllTauValues()
        {
            // Builds a fixed list of 32 ascending values for the TauValues property.
            TauValues = new DoubleCollection();
            TauValues.Add(1);
            TauValues.Add(1.25);
            TauValues.Add(1.5);
            TauValues.Add(1.75);
            TauValues.Add(2);
            TauValues.Add(2.5);
            TauValues.Add(3);
            TauValues.Add(3.5);
            TauValues.Add(4);
            TauValues.Add(5);
            TauValues.Add(6);
            TauValues.Add(7);
            TauValues.Add(8);
            TauValues.Add(10);
            TauValues.Add(12);
            TauValues.Add(14);
            TauValues.Add(16);
            TauValues.Add(20);
            TauValues.Add(24);
            TauValues.Add(28);
            TauValues.Add(32);
            TauValues.Add(40);
            TauValues.Add(48);
            TauValues.Add(58);
            TauValues.Add(64);
            TauValues.Add(80);
            TauValues.Add(96);
            TauValues.Add(112);
            TauValues.Add(128);
            TauValues.Add(160);
            TauValues.Add(192);
            TauValues.Add(224);
        }

        public bool SetFanOffConfiguration(string selectedFanMode, bool isFanOff)
        {
            // IsFanOff changes and notifies before the client call, whatever that call returns.
            IsFanOff = isFanOff;
            return _performanceTuningClient.SetFanOffConfiguration(selectedFanMode, isFanOff);
        }

        /// <summary>
        /// Settings are saved only when the garbage collector finalizes this object, on the
        /// finalizer thread; the power and fan choices go to one file and the custom fan settings
        /// to another.
        /// </summary>
        ~SeltezaPerformanceModeManager()
        {
            SaveCurrentSettings();
            SaveCustomSettings();
        }


    }
}
