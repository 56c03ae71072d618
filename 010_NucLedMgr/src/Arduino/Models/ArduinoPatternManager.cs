using NucLedMgr.Arduino.Enums;
using NucLedMgr.Arduino.Events;
using NucLedMgr.Arduino.Interfaces;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.Models;
using Prism.Events;
using Prism.Logging;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.IO;
using Newtonsoft.Json;
using MelbeLio.ArduinoService;
using MelbeLio.Arduino.Interface;
using System.Management;
using Infrastructure.Models;
using Infrastructure.Events;

namespace NucLedMgr.Arduino.Models
{
    /// <summary>
    /// Keeps the four lighting zones, the saved profiles and the on/off state in step with the LED
    /// controller. Profiles are stored as one JSON file per profile, named after the profile, in
    /// the LedProfiles folder.
    /// </summary>
    public class ArduinoPatternManager : BindableBase, IArduinoPatternManager
    {
        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;
        private readonly IArduinoClient _arduinoClient;
        private readonly SerialDeviceClient _client;
        private readonly IColorManager _colorManager;
        public static readonly int BRIGHTNESS_MIN = 0;
        public static readonly int BRIGHTNESS_MAX = 5;
        public static readonly int SPEED_MIN = 0;
        public static readonly int SPEED_MAX = 5;
        public static readonly int DEFAULT_SPEED = 3;
        public static readonly Color DEFAULT_COLOR1 = ArduinoColorPickerData.ColorFromFastLedHsv(0);
        public static readonly Color DEFAULT_COLOR2 = ArduinoColorPickerData.ColorFromFastLedHsv(96);
        public static readonly Color DEFAULT_COLOR3 = ArduinoColorPickerData.ColorFromFastLedHsv(160);
        private const string JSON_FILE_EXTENSION = ".json";
        private static readonly string _profilesDirectory = Path.Combine(ApplicationConstants.GetProfileFolderPath(), "LedProfiles\\");
        private List<LedPattern> _ledPatterns;
        private ArduinoLedData _selectedZone;
        private ObservableCollection<ArduinoLedData> _arduinoZones;
        private NucType _nucType;
        private bool _on;
        private LedProfile _currentProfile;
        private string _serialPortError;

        public List<LedPattern> CurrentLedPatterns
        {
            get => _ledPatterns;
            set => SetProperty(ref _ledPatterns, value);
        }

        public ArduinoLedData SelectedZone
        {
            get => _selectedZone;
            set => SetProperty(ref _selectedZone, value);
        }

        public ObservableCollection<ArduinoLedData> ArduinoZones
        {
            get => _arduinoZones;
            set => SetProperty(ref _arduinoZones, value);
        }

        public NucType NucType
        {
            get => _nucType;
            set => SetProperty(ref _nucType, value);
        }

        public bool On
        {
            get => _on;
            set
            {
                SetProperty(ref _on, value);
                this.EnableAll(_on);
            }
        }

        public ObservableCollection<LedProfile> Profiles { get; }

        public LedProfile CurrentProfile
        {
            get => _currentProfile;
            set
            {
                // Assigning the profile that is already current does nothing: no pattern is sent
                // and no change event is published.
                if (_currentProfile != value)
                {
                    SetProperty(ref _currentProfile, value);

                    // A null assignment never leaves the property null while profiles exist. It
                    // falls back to the Default profile, or else to the first profile in the list.
                    if (value == null)
                    {
                        if (GetProfileByName(LedConstants.DEFAULT) != null)
                        {
                            SetProperty(ref _currentProfile, GetProfileByName(LedConstants.DEFAULT));
                        }
                        else if (Profiles.Count > 0)
                        {
                            SetProperty(ref _currentProfile, Profiles[0]);
                        }
                    }

                    // Only an explicit non-null assignment pushes its patterns to the device. A
                    // fallback chosen for null is stored and published but not sent.
                    if (value != null && _client != null)
                    {
                        _client.SetLedPattern(_currentProfile.Leds, false);
                    }

                    _events.GetEvent<ArduinoProfileChangedEvent>().Publish(_currentProfile.Name);
                }
            }
        }

        public string SerialPortError
        {
            get => _serialPortError;
            set => SetProperty(ref _serialPortError, value);
        }

        public ArduinoPatternManager(IEventAggregator events, IColorManager colorMgr, ILoggerFacade logger, IArduinoClient arduinoClient)
        {
            _events = events;
            _logger = logger;
            _arduinoClient = arduinoClient;
            // The serial client is created here and disconnected only in the finalizer.
            _client = new SerialDeviceClient(events, logger, arduinoClient);
            _colorManager = colorMgr;
            _events.GetEvent<SerialPortAvailable>().Subscribe(UpdateSerialPortError);
            _events.GetEvent<CurrentArduinoPatternsEvent>().Subscribe(UpdateFromDevice);
            _events.GetEvent<CurrentArduinoButtonStatusEvent>().Subscribe(DisableFromDevice);
            _events.GetEvent<ArduinoZoneSettingChangeEvent>().Subscribe(UpdateZoneSetting);

            colorMgr.First = DEFAULT_COLOR1;
            colorMgr.Second = DEFAULT_COLOR2;
            colorMgr.Third = DEFAULT_COLOR3;

            // The collection must exist before any profile is loaded or saved, because every add
            // or remove rebuilds the tray menu through this handler.
            Profiles = new ObservableCollection<LedProfile>();
            Profiles.CollectionChanged += (s, e) => UpdateTrayApp();
            _nucType = GetNucType();
            // The previous patterns only seed each zone's PreviousPattern. ApplyPrevious sends
            // them to the device only when the user asks for it.
            var prevLedPatterns = GetPreviousPatterns();
            // A zone with no matching channel in the previous file gets null from Find.
            var skull = prevLedPatterns.Find(x => SerialDeviceClient.ConvertChannelToZone(x.Channel) == MonsterCoveZone.Skull);
            var bf = prevLedPatterns.Find(x => SerialDeviceClient.ConvertChannelToZone(x.Channel) == MonsterCoveZone.BottomFront);
            var br = prevLedPatterns.Find(x => SerialDeviceClient.ConvertChannelToZone(x.Channel) == MonsterCoveZone.BottomRight);
            var bl = prevLedPatterns.Find(x => SerialDeviceClient.ConvertChannelToZone(x.Channel) == MonsterCoveZone.BottomLeft);

            _arduinoZones = new ObservableCollection<ArduinoLedData>
            {
               new ArduinoLedData(events, colorMgr, MonsterCoveZone.Skull, skull),
               new ArduinoLedData(events, colorMgr, MonsterCoveZone.BottomFront, bf),
               new ArduinoLedData(events, colorMgr, MonsterCoveZone.BottomRight,br), 
               new ArduinoLedData(events, colorMgr, MonsterCoveZone.BottomLeft, bl),
            };

            _selectedZone = _arduinoZones.First();
            // Refresh the UI
            Refresh();
            Directory.CreateDirectory(_profilesDirectory);
            // Subdirectories also count as entries, so a folder that holds only a subfolder is not
            // treated as empty.
            if (IsDirectoryEmpty(_profilesDirectory))
            {
                // On first run, the device's current patterns become the Default profile.
                // CurrentLedPatterns may still be unset here, because the device reply is
                // asynchronous.
                CreateFirstProfile();
            }
            else
            {
                GetSavedProfiles();
                // GetSavedProfiles normally sets the current profile from the newest file. This is
                // the fallback when that name could not be matched.
                if (_currentProfile == null && Profiles.Count > 0)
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
            }
            // Subscribers learn the starting profile name here. On first run this is the Default
            // profile.
            _events.GetEvent<ArduinoProfileChangedEvent>().Publish(_currentProfile.Name);
        }

        /// <summary>
        /// Update Serial Port connection failure from Infrastructure
        /// </summary>
        /// <param name="error">the connection failure message</param>
        private void UpdateSerialPortError(string error)
        {
            // The backing field is written directly, so no change notification is raised.
            _serialPortError = error;
        }

        /// <summary>
        /// Check whether directory is empty or not
        /// </summary>
        /// <param name="path">directory path we want to check</param>
        /// <returns>indicate that if the directory is empty</returns>
        private bool IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>
        /// Create a default profile from current Arduino device status
        /// </summary>
        private void CreateFirstProfile()
        {
            // simply create a new default profile
            _currentProfile = new LedProfile(LedConstants.DEFAULT, CurrentLedPatterns);
            SaveProfile(CurrentProfile, true);
        }

        /// <summary>
        /// Save the input profile in JSON format
        /// </summary>
        /// <param name="profile">Profile we want to save</param>
        /// <param name="setAsCurrentProfile">Indicate that if the saved profile should be selected</param>
        public Task SaveProfile(LedProfile profile, bool setAsCurrentProfile)
        {
            // Serialization runs on a worker thread. The collection is changed only through the
            // dispatcher, because it is bound to the UI.
            return Task.Run(() =>
            {
                // Save the profile as Json
                try
                {
                    SeltezaJsonSerializer.Serialize(profile, Path.Combine(_profilesDirectory, profile.Name + JSON_FILE_EXTENSION));
                }
                catch (Exception e)
                {
                    _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
                    // If the file could not be written, the profile is not added to the list and
                    // is not selected.
                    return;
                }

                // Add it to the observable collection so the UI can update
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // A name already in the list (case-insensitive) only overwrites the file. The
                    // object in the list stays the one already there.
                    if (!Profiles.Contains(GetProfileByName(profile.Name)))
                    {
                        Profiles.Add(profile);
                    }
                });

                // If specified, call the method to select the profile
                if (setAsCurrentProfile && CurrentProfile != null && !profile.Name.Equals(CurrentProfile.Name))
                {
                    // Set the current profile to the new Profile.
                    CurrentProfile = GetProfileByName(profile.Name);
                }
            });
        }

        /// <summary>
        /// Remove all the profile files from the json directory
        /// </summary>
        public Task RemoveAllProfileFiles()
        {
            return Task.Run(() =>
            {
                // loop through and get all the files and delete them
                foreach (var file in Directory.GetFiles(_profilesDirectory).ToList())
                {
                    System.IO.File.Delete(file);
                }
            });
        }

        /// <summary>
        /// Get profile by its name
        /// </summary>
        /// <param name="name">Provide name of the profile we want</param>
        /// <returns></returns>
        public LedProfile GetProfileByName(string name)
        {
            if (Profiles == null || Profiles.Count == 0)
            {
                return null;
            }

            // Names are matched case-insensitively, so "Default" and "default" refer to the same
            // profile.
            return Profiles.FirstOrDefault(f => f.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Get the profiles from Json
        /// </summary>
        private void GetSavedProfiles()
        {
            List<string> profiles;

            try
            {
                // contents of directory
                profiles = Directory.GetFiles(_profilesDirectory).ToList<string>();

                // Gets the most recently modified file in the directory - we will process this first
                // so it will be what our current config is.
                var d = new DirectoryInfo(_profilesDirectory);
                // The newest file by write time is loaded first and made current. Every save
                // touches the file it writes, so the profile saved last is restored on the next
                // start.
                var latestFilePath = _profilesDirectory + d.GetFiles().OrderByDescending(f => f.LastWriteTime).First().ToString();
                var latestFileJsonName = Path.GetFileNameWithoutExtension(latestFilePath);

                // Synchronize the load of the last selected profile so we don't have unexpected behavior.
                ProcessJsonFile(latestFilePath);
                // The newest file is removed from the list so it is not processed twice. The
                // remaining files load in the background and appear in the list later.
                profiles.Remove(latestFilePath);
                _currentProfile = GetProfileByName(latestFileJsonName);

                // Now asynchronously process the others.
                Task.Run(() =>
                {
                    foreach (var fileName in profiles)
                    {
                        ProcessJsonFile(fileName);
                    }
                });
            }
            catch (Exception e)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(e), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Process input json file and add it to the profile collection
        /// </summary>
        /// <param name="fileName">Json file we want to process</param>
        /// <param name="newName">Optional new name for the profile</param>
        public void ProcessJsonFile(string fileName, string newName = null)
        {
            LedProfile ledProf;
            // The profile name is taken from the file name.
            var name = Path.GetFileNameWithoutExtension(fileName);
            // If a new name is given, build the file path and use the new name.
            if (newName != null)
            {
                fileName = _profilesDirectory + fileName + JSON_FILE_EXTENSION;
                name = newName;
            }

            try
            {
                // Make sure we don't have it already.
                if (GetProfileByName(name) == null)
                {
                    // Deserialized to an led profile and make sure it isn't null
                    ledProf = SeltezaJsonSerializer.DeserializeWithBinding<LedProfile>(fileName, new List<Type> { typeof(LedProfile) });
                    if (ledProf != null)
                    {
                        // Add it to the collection for the UI to use.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (newName != null)
                            {
                                ledProf.Name = newName;
                            }
                            // The default flag is set from the name, since a stored flag may be wrong and cause two Default Profiles.
                            if (ledProf.Name == LedConstants.DEFAULT)
                            {
                                ledProf.Default = true;
                            }
                            else
                            {
                                ledProf.Default = false;
                            }
                            Profiles.Add(ledProf);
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
        /// Remove profiles by name
        /// </summary>
        /// <param name="names">Names of the profiles we want to remove</param>
        public void RemoveProfiles(List<string> names)
        {
            var firstPass = Task.Run(() =>
            {
                foreach (var name in names)
                {
                    var profile = this.GetProfileByName(name);
                    // The last remaining profile is never removed, so the list always keeps at
                    // least one entry.
                    if (profile != null && Profiles.Count > 1)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Profiles.Remove(profile);
                        });

                        // If the removed profile was current, selection moves to Default, or to
                        // the first profile when Default is gone.
                        if (profile.Name.Equals(CurrentProfile.Name))
                        {
                            CurrentProfile = GetProfileByName(LedConstants.DEFAULT) ?? Profiles[0];
                        }

                        File.Delete(_profilesDirectory + profile.Name + JSON_FILE_EXTENSION);
                    }
                }
            });

            // This second pass runs after the first one and deletes files only for names that are
            // still in the list.
            firstPass.ContinueWith(t =>
            {
                foreach (var name in names)
                {
                    var profile = this.GetProfileByName(name);
                    if (profile != null && Profiles.Count > 1)
                    {
                        File.Delete(_profilesDirectory + profile.Name + JSON_FILE_EXTENSION);
                    }
                }
            });
        }

        /// <summary>
        /// Get the Nuc type
        /// </summary>
        /// <returns></returns>
        public static NucType GetNucType()
        {
            // Do check to see if it contains the right character in the model product name
            string productName = null;
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\WMI",
                    "SELECT * FROM MS_SystemInformation"))
                {
                    // When several objects are returned, the last one decides. The BIOS version is
                    // used only when the product name is empty.
                    foreach (ManagementObject queryObj in searcher.Get().OfType<ManagementObject>())
                    {
                        productName = queryObj["SystemProductName"].ToString();
                        if (string.IsNullOrEmpty(productName))
                        {
                            productName = queryObj["BIOSVersion"].ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return NucType.Error;
            }

            if (productName == null)
            {
                return NucType.Error;
            }

            // We need to support variants, so this check uses contains.
            if (productName.Contains("HVK"))
            {
                return NucType.Hades;
            }
            else if (productName.Contains("PH"))
            {
                return NucType.Phantom;
            }
            else if (productName.Contains("PA"))
            {
                return NucType.Panther;
            }
            else if (productName.Contains("FR"))
            {
                return NucType.Frost;
            }
            else if (productName.Contains("BT"))
            {
                return NucType.Beast;
            }
            else if (productName.Contains("ED") || productName.Contains("DC"))
            {
                return NucType.Dragon;
            }

            return NucType.Error;
        }

        /// <summary>
        /// Update the tray app logo's sub menu
        /// </summary>
        private void UpdateTrayApp()
        {
            var profileDict = new Dictionary<string, EventHandler>();
            foreach (var profile in Profiles)
            {
                // Dictionary.Add throws when two profiles share the exact same name, so names must
                // be unique for the menu to build.
                profileDict.Add(profile.Name, (s, e) =>
                {
                    // Each menu entry captures its own profile, so clicking it selects that
                    // profile through the CurrentProfile setter.
                    CurrentProfile = profile;
                });
            }
            _events.GetEvent<ArduinoLedProfilesChangedEvent>().Publish(profileDict);
        }

        private static string GetPreviousProfilePath()
        {
            return Path.Combine(ApplicationConstants.GetProfileFolderPath(), "PreviousLedProfile.json");
        }

        /// <summary>
        /// Get the previous Led patterns status from Json file
        /// We do not set these values to current status directly, since we figure that the better UX is that 
        /// user can see previous settings and select it again if he want to
        /// </summary>
        /// <returns></returns>
        private List<LedPattern> GetPreviousPatterns()
        {
            if (File.Exists(GetPreviousProfilePath()))
            {
                return SeltezaJsonSerializer.Deserialize<List<LedPattern>>(GetPreviousProfilePath(), new List<Type> { typeof(LedPattern) });
            }
            else
            {
                return new List<LedPattern>();
            }
        }

        /// <summary>
        /// Apply the previous status using the current status programmatically
        /// </summary>
        public void ApplyPrevious()
        {
            // A pattern index of 0 in every zone is taken to mean there is no usable previous
            // state.
            var allSame = true;
            foreach (var zone in ArduinoZones)
            {
                if (zone.PreviousPattern.PatternIndex != 0)
                {
                    allSame = false;
                    break;
                }
            }

            List<LedPattern> pat = new List<LedPattern>();
            if (allSame)
            {
                // In that case every zone is set to pattern 1, rainbow, at full brightness and
                // speed, starting the palette at hue 0.
                foreach (var zone in ArduinoZones)
                {
                    var p = new LedPattern() { Channel = zone.PreviousPattern.Channel, PatternIndex = 1 };
                    p.Palette[0] = 0;
                    p.MaxBrightness = BRIGHTNESS_MAX;
                    p.RainBow = 1;
                    p.Speed = SPEED_MAX;
                    pat.Add(p);
                }
            }
            else
            {
                foreach (var zone in ArduinoZones)
                {
                    pat.Add(zone.PreviousPattern);
                }
            }

            _client.SetLedPattern(pat, false);
        }

        /// <summary>
        /// Send enable command from our C# client
        /// </summary>
        /// <param name="Enable">Indicate that if we want to turn the led on or off</param>
        public void EnableAll(bool Enable)
        {
            Task.Run(() =>
            {
                // LedAvailable is published as false before each command. It goes back to true
                // only when UpdateFromDevice receives a non-empty pattern list.
                _events.GetEvent<LedAvailable>().Publish(false);
                if (Enable)
                {
                    _client.EnableAll();
                }
                else
                {
                    _client.DisableAll();
                }
            });
        }

        /// <summary>
        /// Send refresh command from our C# client
        /// </summary>
        public void Refresh()
        {
            Task.Run(() =>
            {
                _events.GetEvent<LedAvailable>().Publish(false);
                _client.GetCurrentPattern();
            });
        }

        /// <summary>
        /// Send reset command from our C# client
        /// </summary>
        public void Reset()
        {
            Task.Run(() =>
            {
                _events.GetEvent<LedAvailable>().Publish(false);
                _colorManager.First = DEFAULT_COLOR1;
                _colorManager.Second = DEFAULT_COLOR2;
                _colorManager.Third = DEFAULT_COLOR3;
                _client.Reset();
            });
        }

        /// <summary>
        /// Update LedPattern and Refresh the UI in our Arduino Ui
        /// </summary>
        /// <param name="Data">
        ///     Item1: LedPattern, Item2: Indicate that if the whole zone(bottom zone includes Front, Left and Right) should be updated
        /// </param>
        private void UpdateZoneSetting(Tuple<LedPattern, bool> Data)
        {
            // Item2 set to true applies the pattern to the whole bottom zone (front, left and
            // right) rather than a single channel.
            _client.SetLedPattern(new List<LedPattern> { Data.Item1 }, Data.Item2);
            _events.GetEvent<RefreshArduinoUiEvent>().Publish(On);
        }

        /// <summary>
        /// Callback function while receive led status from the device
        /// </summary>
        /// <param name="status">LedStatus we get from device</param>
        private void UpdateFromDevice(LedStatus status)
        {
            Task.Run(() =>
            {
                if (status == null)
                {
                    return;
                }

                // The field is written directly instead of through On, because the On setter would
                // send an enable or disable command back to the device.
                _on = status.ButtonStatus != 0;
                foreach (var pat in status.LedPatternList)
                {
                    MonsterCoveZone index = SerialDeviceClient.ConvertChannelToZone(pat.Channel);
                    ArduinoZones.FirstOrDefault(x => x.Index == index)?.UpdateFromArduinoLedPattern(pat);
                }

                _events.GetEvent<RefreshArduinoUiEvent>().Publish(On);
                // Every device report is written into the current profile and saved. This makes
                // the selected profile track what the device actually shows.
                CurrentLedPatterns = status.LedPatternList.ToList();
                SaveAsCurrentProfile();

                if (status.LedPatternList.Count() > 0)
                {
                    _events.GetEvent<LedAvailable>().Publish(true);
                }
                else
                {
                    _events.GetEvent<LedAvailable>().Publish(false);
                }
            });
        }

        /// <summary>
        /// Used whenever we pull the current pattern from the Device,  or when we select a saved profile.
        /// </summary>
        private void SaveAsCurrentProfile()
        {
            if (CurrentProfile != null)
            {
                CurrentProfile.Leds = this.CurrentLedPatterns;
                SaveProfile(CurrentProfile, true);
            }
        }

        /// <summary>
        /// Callback function while receive button status from the device
        /// </summary>
        /// <param name="status"></param>
        private void DisableFromDevice(BntStatus status)
        {
            // The field is set directly for the same reason as in UpdateFromDevice: the button
            // state comes from the device and must not be echoed back.
            _on = status != 0;
            _events.GetEvent<RefreshArduinoUiEvent>().Publish(On);
        }

        /// <summary>
        /// Save the current status as Json at destructor
        /// </summary>
        ~ArduinoPatternManager()
        {
            // Each zone's PreviousPattern is saved to PreviousLedProfile.json, which
            // GetPreviousPatterns reads on the next start.
            List<LedPattern> prevPattern = new List<LedPattern>();
            foreach (var zone in ArduinoZones)
            {
                prevPattern.Add(zone.PreviousPattern);
            }

            SeltezaJsonSerializer.Serialize(prevPattern, GetPreviousProfilePath());
            _client.Disconnect();
        }
    }

    public class LedProfile : FeatureSettings
    {
        public const FeatureType FEATURE_TYPE = FeatureType.Led;

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public List<LedPattern> Leds { get; set; }

        /// <summary>
        /// Selected, InterfacesSet and Default have no JsonProperty attribute. Default is
        /// recomputed from the name whenever a profile is loaded.
        /// </summary>
        public bool Selected { get; set; }
        public bool InterfacesSet { get; set; }
        public bool Default { get; set; }

        /// <summary>
        /// Copy profile
        /// </summary>
        /// <param name="profile"></param>
        public LedProfile(LedProfile profile)
        {
            Name = profile.Name;
            Leds = profile.Leds.ToList();
            Selected = profile.Selected;
        }
        
        public LedProfile(string name, List<LedPattern> leds) : base(FEATURE_TYPE)
        {
            Name = name;
            Leds = leds;
            Selected = false;
            InterfacesSet = true;
            // A profile counts as default only when its name equals LedConstants.DEFAULT exactly
            // (case-sensitive).
            if (Name == LedConstants.DEFAULT)
            {
                Default = true;
            }
            else
            {
                Default = false;
            }
        }

        /// <summary>
        /// Newtonsoft.Json uses this constructor, so a loaded profile starts with InterfacesSet set
        /// to false.
        /// </summary>
        [JsonConstructor]
        public LedProfile()
        {
            Selected = false;
            InterfacesSet = false;
        }
    }
}
