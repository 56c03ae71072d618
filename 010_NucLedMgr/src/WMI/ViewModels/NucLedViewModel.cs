/*
 * Presents the LED settings page and the profile editor popup. Nearly all LED and profile state
 * lives in the settings manager, and this view model exposes it as bindable properties that
 * forward to it. Because those getters only forward, changes reach the view through
 * property-change notifications raised by name after aggregator events or commands run. The
 * constructor builds the commands, picks the brand logo and subscribes to events. It then starts a
 * background task that sorts the LED list by type, selects its first LED, subscribes the remaining
 * events and refreshes every binding. Turning the LEDs on or off clears ProcessComplete until a
 * ProcessingCompleteEvent sets it again.
 */
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Events;
using NucLedMgr.WMI.Interfaces;
using NucLedMgr.WMI.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace NucLedMgr.WMI.ViewModels
{
    public class NucLedViewModel : BindableBase
    {
        private readonly IEventAggregator _events;

        /// <summary>
        /// Owns the LED list, profiles, current profile and enabled state; most properties below
        /// read or write straight through it.
        /// </summary>
        private readonly ISettingsManager _settingsMgr;
        private readonly IColorManager _colorMgr;

        #region -----------------------    Startup    -----------------------           
        private bool _open;
        /// <summary>
        /// Whether the profile editor popup is shown: OpenEditor sets it true and CloseEditor sets
        /// it false.
        /// </summary>
        public bool Open
        {
            get
            {
                return _open;
            }

            set
            {
                SetProperty(ref _open, value);
            }
        }


        /// <summary>
        /// Reads as the inverse of the manager's Disabled flag. The setter first clears
        /// ProcessComplete and then writes Disabled on a thread-pool task, so it returns before the
        /// write. It raises no notification itself; EnableEvent, UpdateUiPattern and RefreshUI
        /// raise On.
        /// </summary>
        public bool On
        {
            get
            {
                return (!_settingsMgr.Disabled);
            }
            set
            {
                ProcessComplete = false;

                Task.Run(() => { _settingsMgr.Disabled = !value; }).ConfigureAwait(false);
            }
        }

        private bool _processComplete = true;
        /// <summary>
        /// Starts true, goes false when On is set, and is set again by EnableToggle from
        /// ProcessingCompleteEvent.
        /// </summary>
        public bool ProcessComplete
        {
            get
            {
                return _processComplete;
            }

            set
            {
                SetProperty(ref _processComplete, value);
            }
        }
        #endregion

        public bool Initialization
        {
            get
            {
                return _initialization;
            }

            set
            {
                SetProperty(ref _initialization, value);
            }
        }
        private bool _initialization = true;

        private LedProfile _newProfileBase;
        /// <summary>
        /// Profile that AddProfiles copies a new profile from; the startup task sets it to the
        /// current profile, and AddProfiles does nothing while it is null.
        /// </summary>
        public LedProfile NewProfileBase
        {
            get
            {
                return _newProfileBase;
            }

            set
            {
                SetProperty(ref _newProfileBase, value);
            }
        }
        
        /// <summary>
        /// The setter replaces the manager's CurrentSettings and also refills the current profile's
        /// Leds list with the same items in the same order, so a sorted copy assigned here reorders
        /// both. SetProperty is not used, so "Leds" is raised by hand.
        /// </summary>
        public ObservableCollection<Led> Leds
        {
            get
            {
                return _settingsMgr.CurrentSettings;
            }
            set
            {
                _settingsMgr.CurrentSettings = value;

                _settingsMgr.CurrentProfile.Leds.Clear();
                _settingsMgr.CurrentProfile.Leds.AddRange(value);
                RaisePropertyChanged("Leds");
            }
        }


        /// <summary>
        /// Forwards to the manager without raising a notification, so callers such as
        /// UpdateSelectedLed and RefreshUI raise "SelectedLed" themselves.
        /// </summary>
        public Led SelectedLed
        {
            get 
            { 
                return _settingsMgr.SelectedSetting; 
            }
            set 
            { 
                _settingsMgr.SelectedSetting = value; 
            }
        }

        public ObservableCollection<LedProfile> Profiles => _settingsMgr.Profiles;
        /// <summary>
        /// Switching profile also raises "Leds" so the LED list binding rereads the manager's
        /// current settings after the change.
        /// </summary>
        public LedProfile SelectedProfile
        {
            get
            {
                return _settingsMgr.CurrentProfile;
            }

            set
            {
                _settingsMgr.CurrentProfile = value;

                RaisePropertyChanged("SelectedProfile");
                RaisePropertyChanged("Leds");
            }
        }

        #region-----------------------    PopUp     -----------------------
        private bool _profilesSelected;
        /// <summary>
        /// True when at least one profile has Selected set, as computed by Update; opening and
        /// closing the editor reset it to false.
        /// </summary>
        public bool ProfilesSelected
        {
            get
            {
                return _profilesSelected;
            }

            set
            {
                SetProperty(ref _profilesSelected, value);
            }
        }

        private bool _smallLoadScreen;
        /// <summary>
        /// Loading overlay flag for AddProfiles: true once its input check passes, false after the
        /// sorted LED list is assigned on the dispatcher.
        /// </summary>
        public bool SmallLoadScreen
        {
            get
            {
                return _smallLoadScreen;
            }

            set
            {
                SetProperty(ref _smallLoadScreen, value);
            }
        }


        private string _newProfileName;
        /// <summary>
        /// Name typed for a new profile; cleared when the editor opens or closes, and AddProfiles
        /// ignores empty or whitespace names.
        /// </summary>
        public string NewProfileName
        {
            get
            {
                return _newProfileName;
            }

            set
            {
                SetProperty(ref _newProfileName, value);
            }
        }

        #endregion----------------------- PopUp -----------------------

        #region-----------------------    Connecting Message -----------------------
        public NucType NucType { get => _settingsMgr.NucType; }
        #endregion-----------------------    Connecting Message -----------------------

        #region -----------------------    Leds     -----------------------
        /// <summary>
        /// Each zone property returns the manager's LED object for that zone; RefreshUI and
        /// UpdateUiPattern raise these names so bindings reread them.
        /// </summary>
        public Led PowerButton { get => _settingsMgr.PowerButton; set { } }

        public Led Front1 { get => _settingsMgr.Front1; set { } }
        public Led Front2 { get => _settingsMgr.Front2; set { } }
        public Led Front3 { get => _settingsMgr.Front3; set { } }
        public Led Skull { get => _settingsMgr.Skull; set { } }
        public Led Eyes { get => _settingsMgr.Eyes; set { } }
        public Led Hdd { get => _settingsMgr.Hdd; set { } }

        /// <summary>
        /// Auto-property without notification, so each change here is followed by an explicit
        /// RaisePropertyChanged; it stays false until the startup task or a LedsLoadedEvent sets
        /// it.
        /// </summary>
        public bool LedsAvailable { get; set; }
        #endregion-----------------------    Led     -----------------------
        #region-----------------------    BrandLogo     -----------------------
        /// <summary>
        /// Set only in the constructor from the logo type returned by the resource manager.
        /// </summary>
        public bool ShowIntelLogo { get; private set; } = false;
        public BitmapSource AppLogo { get; private set; }
        #endregion-----------------------    BrandLogo     -----------------------

        #region-----------------------    Commands     -----------------------
        private DelegateCommand<Led> _selectedLedChanged;
        /// <summary>
        /// Runs UpdateSelectedLed with the LED passed from the view.
        /// </summary>
        public DelegateCommand<Led> SelectedLedChanged
        {
            get
            {
                return _selectedLedChanged;
            }

            set
            {
                SetProperty(ref _selectedLedChanged, value);
            }
        }

        private DelegateCommand _openEditor;
        public DelegateCommand OpenEditor
        {
            get
            {
                return _openEditor;
            }

            set
            {
                SetProperty(ref _openEditor, value);
            }
        }

        private DelegateCommand _closeEditor;
        public DelegateCommand CloseEditor
        {
            get
            {
                return _closeEditor;
            }

            set
            {
                SetProperty(ref _closeEditor, value);
            }
        }
        private DelegateCommand _addProfile;
        public DelegateCommand AddProfile
        {
            get
            {
                return _addProfile;
            }

            set
            {
                SetProperty(ref _addProfile, value);
            }
        }



        private DelegateCommand _selectItem;
        public DelegateCommand SelectItem
        {
            get
            {
                return _selectItem;
            }

            set
            {
                SetProperty(ref _selectItem, value);
            }
        }
        private DelegateCommand _updateSelection;
        public DelegateCommand UpdateSelection
        {
            get
            {
                return _updateSelection;
            }

            set
            {
                SetProperty(ref _updateSelection, value);
            }
        }

        private DelegateCommand _deleteSelectedProfiles;
        public DelegateCommand DeleteSelectedProfiles
        {
            get
            {
                return _deleteSelectedProfiles;
            }

            set
            {
                SetProperty(ref _deleteSelectedProfiles, value);
            }
        }

        private DelegateCommand _reset;
        public DelegateCommand Reset
        {
            get
            {
                return _reset;
            }

            set
            {
                SetProperty(ref _reset, value);
            }
        }

        private DelegateCommand<LedType?> _ledSelected;
        /// <summary>
        /// Takes a nullable zone type and runs NewZone, which ignores null.
        /// </summary>
        public DelegateCommand<LedType?> LedSelected
        {
            get
            {
                return _ledSelected;
            }

            set
            {
                SetProperty(ref _ledSelected, value);
            }
        }
        public ICommand WindowClosing { get; private set; }
        #endregion-----------------------    Commands     -----------------------


        public NucLedViewModel(IEventAggregator events, ISettingsManager settingsMgr, IColorManager colorMgr, ICustomResourceManager resourceManager)
        {
            LedsAvailable = false;
            _events = events;
            _settingsMgr = settingsMgr;
            _colorMgr = colorMgr;

            //View Commands
            _openEditor = new DelegateCommand(OpenedProfileEditorWindow);
            _closeEditor = new DelegateCommand(ClosedProfileEditorWindow);
            _open = false;
            _smallLoadScreen = false;
            //Get Model logo
            #region-----------------------    BrandLogo     -----------------------
            var appLogo = resourceManager.AppLogo();
            // The position of default does not matter in a C# switch: any key other than Customer
            // or OEM shows the Intel logo. Customer shows neither logo, because AppLogo stays
            // null, and only OEM supplies a bitmap.
            switch (appLogo.Key)
            {
                default:
                    ShowIntelLogo = true;
                    break;
                case AppLogoType.Customer:
                    ShowIntelLogo = false;
                    break;
                case AppLogoType.OEM:
                    ShowIntelLogo = false;
                    AppLogo = appLogo.Value;
                    break;
            }
            #endregion-----------------------    BrandLogo     -----------------------

            //View Commands
            _addProfile = new DelegateCommand(AddProfiles);
            _updateSelection = new DelegateCommand(Update);
            _deleteSelectedProfiles = new DelegateCommand(DeleteProfiles);
            _selectItem = new DelegateCommand(ItemSelected);
            _selectedLedChanged = new DelegateCommand<Led>(UpdateSelectedLed);
            _ledSelected = new DelegateCommand<LedType?>(NewZone);


            // LedsLoadedEvent is delivered on the UI thread; ProcessingCompleteEvent uses the
            // default option and runs on the publisher's thread.
            _events.GetEvent<LedsLoadedEvent>().Subscribe(LoadingScreenVisible, ThreadOption.UIThread);
            _reset = new DelegateCommand(ResetToDefaults);
            _events.GetEvent<ProcessingCompleteEvent>().Subscribe(EnableToggle);

            //Load ProfileDictionary
            Task.Run(() => 
            {
                // Runs on the thread pool. The LED list is replaced by a copy ordered by LedType
                // value, which through the Leds setter reorders the profile's list too. First then
                // selects the lowest type and throws if the list is empty. The subscriptions below
                // start only after this, so those events published earlier are not received here.
                NewProfileBase = SelectedProfile;

                Leds = new ObservableCollection<Led>(Leds.OrderBy(Led => Led.LedType));
                SelectedLed = Leds.First();

                events.GetEvent<AllLedsEnabledEvent>().Subscribe(EnableEvent);
                events.GetEvent<LedColorBehaviorChangeEvent>().Subscribe(UpdateUiPattern);
                events.GetEvent<UpdateUIEvent>().Subscribe(RefreshUI);
                events.GetEvent<ProfileChangedEvent>().Subscribe(ChangeProfile);

                LedsAvailable = true;
                RefreshUI();
            });
        }
        /// <summary>
        /// Handler for ProcessingCompleteEvent; re-enables the toggle once the manager reports the
        /// On change is done.
        /// </summary>
        private void EnableToggle(bool completed)
        {
            ProcessComplete = completed;
        }
        /// <summary>
        /// Runs on the UI thread; shows or hides the LEDs as reported, then rereads every binding.
        /// </summary>
        private void LoadingScreenVisible(bool b)
        {
            LedsAvailable = b;
            RaisePropertyChanged("LedsAvailable");
            RefreshUI();
        }

        /// <summary>
        /// The manager restores the defaults; only "Leds" is raised here.
        /// </summary>
        private void ResetToDefaults()
        {
            _settingsMgr.Reset();
            RaisePropertyChanged("Leds");
        }

        /// <summary>
        /// Raises every bound name so the view rereads all forwarded values from the manager. Used
        /// after startup, loading, UpdateUIEvent and closing the editor. The strings must match the
        /// property names exactly.
        /// </summary>
        private void RefreshUI()
        {
            RaisePropertyChanged("PowerButton");
            RaisePropertyChanged("Skull");
            RaisePropertyChanged("Eyes");
            RaisePropertyChanged("Front1");
            RaisePropertyChanged("Front2");
            RaisePropertyChanged("Front3");
            RaisePropertyChanged("Hdd");

            RaisePropertyChanged("LedsAvailable");
            RaisePropertyChanged("SelectedLed");
            RaisePropertyChanged("Leds");
            RaisePropertyChanged("On");
            RaisePropertyChanged("SelectedProfile");
            RaisePropertyChanged("Profiles");
        }

        /// <summary>
        /// Lets the LED refresh its own display, then raises only the zone property matching its
        /// type; a type outside these cases raises no zone name. The current profile is then saved
        /// with the dirty flag true before SelectedLed and On are raised.
        /// </summary>
        private void UpdateUiPattern(Led led)
        {
            led.RefreshUi();

            switch (led.LedType)
            {
                case LedType.PowerButton:
                    RaisePropertyChanged("PowerButton");
                    break;
                case LedType.Hdd:
                    RaisePropertyChanged("Hdd");
                    break;
                case LedType.Front1:
                    RaisePropertyChanged("Front1");
                    break;
                case LedType.Front2:
                    RaisePropertyChanged("Front2");
                    break;
                case LedType.Front3:
                    RaisePropertyChanged("Front3");
                    break;
                case LedType.Skull:
                    RaisePropertyChanged("Skull");
                    break;
                case LedType.Eyes:
                    RaisePropertyChanged("Eyes");
                    break;
            }
            //All led pattern changes should result in a dirty profile
            _settingsMgr.SaveProfile(_settingsMgr.CurrentProfile, true);

            RaisePropertyChanged("SelectedLed");
            RaisePropertyChanged(nameof(On));

        }

        private void ChangeProfile(LedProfile newProf)
        {
            SelectedProfile = newProf;

            RaisePropertyChanged("SelectedProfile");
            RaisePropertyChanged("Leds");
        }

        /// <summary>
        /// Clears the selection flag and the name before the popup shows, so a previous edit does
        /// not carry over.
        /// </summary>
        private void OpenedProfileEditorWindow()
        {
            ProfilesSelected = false;
            NewProfileName = "";
            Open = true;
        }
        private void ClosedProfileEditorWindow()
        {
            ProfilesSelected = false;
            NewProfileName = "";
            Open = false;

            // Rewrites every profile on a background task. The profile list and the current
            // profile are captured first because the manager's collection is emptied below.
            Task.Run(() =>
            {
                var tempProfiles = Profiles.ToList();
                var oldProfile = SelectedProfile;

                // Waits until all profile files are removed before any profile is saved again.
                _settingsMgr.RemoveAllProfileFiles().Wait();

                System.Windows.Application.Current.Dispatcher.Invoke(() => 
                {
                    // Profiles is a bound ObservableCollection, so it is cleared on the UI
                    // dispatcher.
                    _settingsMgr.Profiles.Clear();
                });

                // Saves each captured profile in turn, in the captured order, waiting for each
                // save to finish before the next.
                foreach (var item in tempProfiles)
                {
                    //Since the one we are on is dirty we save it as dirty
                    if (item == oldProfile)
                    {
                        _settingsMgr.SaveProfile(item, true).Wait();
                    }
                    else
                    {
                        _settingsMgr.SaveProfile(item, false).Wait();
                    }
                }
                // Makes the captured profile current again, then raises the profile names and
                // refreshes every binding.
                _settingsMgr.CurrentProfile = oldProfile;
                
                
                RaisePropertyChanged("SelectedProfile");
                RaisePropertyChanged("Profiles");
                RefreshUI();
            });
        }

        private void AddProfiles()
        {
            // Nothing is created when no base profile is chosen or no name is given. The loading
            // overlay is only shown once that check has passed.
            if (NewProfileBase == null || string.IsNullOrWhiteSpace(NewProfileName))
                return;
            SmallLoadScreen = true;

            Task.Run(() =>
            {
                // The new profile is made from the base profile's file under the new name. It is
                // then looked up by that name and made current; when it could not be made, the
                // current profile stays.
                _settingsMgr.ProcessJsonFile(NewProfileBase.Name, NewProfileName);
                _settingsMgr.CurrentProfile = _settingsMgr.GetProfileByName(NewProfileName) ?? _settingsMgr.CurrentProfile;
                _settingsMgr.SaveProfile(_settingsMgr.CurrentProfile, true);
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // Runs on the dispatcher because the Leds setter replaces a bound collection;
                    // the list is reordered by LedType as at startup.
                    Leds = new ObservableCollection<Led>(Leds.OrderBy(Led => Led.LedType));
                    SmallLoadScreen = false;
                } );

                RaisePropertyChanged("SelectedProfile");
            });
        }

        private void ItemSelected()
        {
        }

        /// <summary>
        /// For a zone whose LED object is not null, selects the entry of Leds at that LED's
        /// position. Hdd and any other type leave the selection unchanged.
        /// </summary>
        private void NewZone(LedType? ledType)
        {
            if (ledType == null)
                return;

            switch (ledType)
            {
                case LedType.Hdd:
                    break;
                case LedType.PowerButton:
                    if (PowerButton != null)
                        UpdateSelectedLed(Leds.ElementAt(Leds.IndexOf(PowerButton)));
                    break;
                case LedType.Front1:
                    if (Front1 != null)
                        UpdateSelectedLed(Leds.ElementAt(Leds.IndexOf(Front1)));
                    break;
                case LedType.Front2:
                    if (Front2 != null)
                        UpdateSelectedLed(Leds.ElementAt(Leds.IndexOf(Front2)));
                    break;
                case LedType.Front3:
                    if (Front3 != null)
                        UpdateSelectedLed(Leds.ElementAt(Leds.IndexOf(Front3)));
                    break;
                case LedType.Skull:
                    if (Skull != null)
                        UpdateSelectedLed(Leds.ElementAt(Leds.IndexOf(Skull)));
                    break;
                case LedType.Eyes:
                    if (Eyes != null)
                        UpdateSelectedLed(Leds.ElementAt(Leds.IndexOf(Eyes)));
                    break;
                default:
                    break;
            }
        }
        #region GridView Model

        /// <summary>
        /// Handler for AllLedsEnabledEvent. Setting On clears ProcessComplete and writes Disabled
        /// in the background; On is then raised because its setter does not raise it.
        /// </summary>
        private void EnableEvent(bool enabled)
        {
            On = enabled;
            RaisePropertyChanged("On");
        }

        /// <summary>
        /// Sets the selection in the manager and raises the name, since SelectedLed's setter does
        /// not.
        /// </summary>
        private void UpdateSelectedLed(Led newSelection)
        {
            SelectedLed = newSelection;
            RaisePropertyChanged("SelectedLed");
        }

        #endregion
        #region Profile Editor Model

        /// <summary>
        /// Stops at the first selected profile; with none selected, or an empty list,
        /// ProfilesSelected ends false.
        /// </summary>
        private void Update()
        {
            foreach (var item in Profiles)
            {
                if (item.Selected)
                {
                    ProfilesSelected = true;
                    return;
                }
            }
            ProfilesSelected = false;
        }
        /// <summary>
        /// On a background task, collects the names of all selected profiles and passes them to the
        /// manager in one call; with nothing selected the list is empty.
        /// </summary>
        private void DeleteProfiles()
        {
            Task.Run(() =>
            {
                var updatedList = new System.Collections.Generic.List<string>();

                foreach (var profile in Profiles)
                {
                    if (profile.Selected)
                    {
                        updatedList.Add(profile.Name);
                    }
                }

                _settingsMgr.RemoveProfiles(updatedList);
                RaisePropertyChanged("SelectedProfile");
            });
        }
        #endregion
    }
}
