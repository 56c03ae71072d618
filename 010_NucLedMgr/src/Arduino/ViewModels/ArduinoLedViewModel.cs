/*
 * Presents the LED pattern manager to the view: most bindings read and write through
 * IArduinoPatternManager, while this class adds state for the profile editor and five fixed zone
 * entries. Aggregator events drive refreshes. A full refresh re-raises the main bindings, a zone
 * pattern change refreshes one zone property, and an availability event updates LedsAvailable.
 * Commands forward to the manager or to private methods. The add, delete and close editor commands
 * do their file work on worker threads and change the bound Profiles collection through the
 * dispatcher. Closing the editor rewrites every profile file from the in-memory list.
 */
using NucLedMgr.Arduino.Enums;
using NucLedMgr.Arduino.Events;
using NucLedMgr.Arduino.Interfaces;
using NucLedMgr.Arduino.Models;
using NucLedMgr.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace NucLedMgr.Arduino.ViewModels
{
    public class ArduinoLedViewModel : BindableBase
    {
        readonly IEventAggregator _events;
        readonly IArduinoPatternManager _patternMgr;
        private bool _profilesSelected;
        private string _newProfileName;
        private bool _open;
        private bool _smallLoadScreen;
        private LedProfile _newProfileBase;

        private DelegateCommand<ArduinoLedData> _selectedZoneChanged;
        private DelegateCommand _reset;
        private DelegateCommand _refresh;
        private DelegateCommand<MonsterCoveZone?> _zoneSelected;
        private DelegateCommand _openEditor;
        private DelegateCommand _closeEditor;
        private DelegateCommand _addProfile;
        private DelegateCommand _deleteSelectedProfiles;
        private DelegateCommand _updateSelection;

        #region Bindings

        /// <summary>
        /// On/Off value
        /// </summary>
        public bool On
        {
            // Reads and writes go straight to the manager without a notification here; the view
            // picks up changes when RefreshUi re-raises this name.
            get { return _patternMgr.On; }
            set { _patternMgr.On = value; }
        }

        /// <summary>
        /// Full list of color profiles
        /// </summary>
        public ObservableCollection<LedProfile> Profiles
        {
            get { return _patternMgr.Profiles; }
        }

        /// <summary>
        /// Forwards to the manager's CurrentProfile and raises the notification itself, since no
        /// backing field of this class changes.
        /// </summary>
        public LedProfile SelectedProfile
        {
            get { return _patternMgr.CurrentProfile; }
            set
            {
                _patternMgr.CurrentProfile = value;
                RaisePropertyChanged(nameof(SelectedProfile));
            }
        }

        public bool ProfilesSelected
        {
            get { return _profilesSelected; }
            set { SetProperty(ref _profilesSelected, value); }
        }

        public string NewProfileName
        {
            get { return _newProfileName; }
            set { SetProperty(ref _newProfileName, value); }
        }

        public bool Open
        {
            get { return _open; }
            set { SetProperty(ref _open, value); }
        }

        public ArduinoLedData SelectedZone
        {
            get { return _patternMgr.SelectedZone; }
            set
            {
                _patternMgr.SelectedZone = value;
            }
        }

        public ObservableCollection<ArduinoLedData> ArduinoZones
        {
            get { return _patternMgr.ArduinoZones; }
        }

        /// <summary>
        /// Plain auto-property, so IsLedAvailable raises its notification explicitly.
        /// </summary>
        public bool LedsAvailable { get; set; }

        public bool SmallLoadScreen
        {
            get { return _smallLoadScreen; }
            set { SetProperty(ref _smallLoadScreen, value); }
        }

        public LedProfile NewProfileBase
        {
            get { return _newProfileBase; }
            set { SetProperty(ref _newProfileBase, value); }
        }

        #region Zones
        /// <summary>
        /// The five zone properties are set once in the constructor and keep the same objects. The
        /// refresh methods re-raise their names so bindings read the zone data again.
        /// </summary>
        public ArduinoLedData PowerButton { get; set; }

        public ArduinoLedData FrontPanel { get; set; }

        public ArduinoLedData FrontConnectors { get; set; }

        public ArduinoLedData LeftSide { get; set; }

        public ArduinoLedData RightSide { get; set; }

        #endregion

        #region Commands

        public DelegateCommand<ArduinoLedData> SelectedZoneChanged
        {
            get { return _selectedZoneChanged; }
            set { SetProperty(ref _selectedZoneChanged, value); }
        }

        public DelegateCommand Reset
        {
            get { return _reset; }
            set { SetProperty(ref _reset, value); }
        }

        public DelegateCommand Refresh
        {
            get { return _refresh; }
            set { SetProperty(ref _refresh, value); }
        }


        public DelegateCommand<MonsterCoveZone?> ZoneSelected
        {
            get { return _zoneSelected; }
            set { SetProperty(ref _zoneSelected, value); }
        }

        public DelegateCommand OpenEditor
        {
            get { return _openEditor; }
            set { SetProperty(ref _openEditor, value); }
        }

        public DelegateCommand CloseEditor
        {
            get { return _closeEditor; }
            set { SetProperty(ref _closeEditor, value); }
        }

        public DelegateCommand AddProfile
        {
            get { return _addProfile; }
            set { SetProperty(ref _addProfile, value); }
        }

        public DelegateCommand DeleteSelectedProfiles
        {
            get { return _deleteSelectedProfiles; }
            set { SetProperty(ref _deleteSelectedProfiles, value); }
        }

        public DelegateCommand UpdateSelection
        {
            get { return _updateSelection; }
            set { SetProperty(ref _updateSelection, value); }
        }

        #endregion

        #endregion

        public ArduinoLedViewModel(IEventAggregator events, IArduinoPatternManager patternMgr, IColorManager colorMgr)
        {
            this._events = events;
            this._events.GetEvent<RefreshArduinoUiEvent>().Subscribe(RefreshUi);
            this._events.GetEvent<ArduinoZoneColorPatternChangeEvent>().Subscribe(UpdateUiPattern);
            this._events.GetEvent<LedAvailable>().Subscribe(IsLedAvailable);

            this._patternMgr = patternMgr;

            // Setup delegate commands
            this._selectedZoneChanged = new DelegateCommand<ArduinoLedData>(UpdateSelectedZone);
            this._zoneSelected = new DelegateCommand<MonsterCoveZone?>(NewZone);
            // Reset and Refresh forward directly to the manager without touching the view model's
            // own state.
            this._reset = new DelegateCommand(_patternMgr.Reset);
            this._refresh = new DelegateCommand(_patternMgr.Refresh);
            this._openEditor = new DelegateCommand(OpenedProfileEditorWindow);
            this._closeEditor = new DelegateCommand(ClosedProfileEditorWindow);
            this._addProfile = new DelegateCommand(AddProfiles);
            this._deleteSelectedProfiles = new DelegateCommand(DeleteProfiles);
            this._updateSelection = new DelegateCommand(Update);

            // Initial data for zone dropdown selectors
            this.PowerButton = ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.Error);
            this.FrontPanel = ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.Skull);
            this.FrontConnectors = ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.BottomFront);
            this.LeftSide = ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.BottomLeft);
            this.RightSide = ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.BottomRight);

            // The current profile is the default copy source for AddProfiles, which does nothing
            // while this is null.
            this.NewProfileBase = this.SelectedProfile;

            LedsAvailable = true; // default at start but may need to be updated in future versions

            // Raises the bindings once so the view reads the manager's initial state.
            RefreshUi(true);
        }

        private void IsLedAvailable(bool available)
        {
            LedsAvailable = available;
            RaisePropertyChanged(nameof(LedsAvailable));
        }

        /// <summary>
        /// Resets the editor form on each opening, so a name or selection flag from the last
        /// session does not carry over.
        /// </summary>
        private void OpenedProfileEditorWindow()
        {
            this.ProfilesSelected = false;
            this.NewProfileName = string.Empty;

            this.Open = true;
        }

        private void ClosedProfileEditorWindow()
        {
            this.ProfilesSelected = false;
            this.NewProfileName = string.Empty;

            this.Open = false;

            // Selection marks are cleared on the calling thread before the rewrite starts, so no
            // profile stays marked when the editor reopens.
            foreach (var profile in Profiles)
                profile.Selected = false;

            Task.Run(() =>
            {
                // Save profiles in coming orders -> prioritize current profile overwriting the others
                List<LedProfile> profilesCurrent = this.Profiles.ToList();
                // The list and the current profile are captured before the collection is cleared,
                // because both are read from the manager.
                LedProfile current = this.SelectedProfile;

                // Delete all json files
                _patternMgr.RemoveAllProfileFiles().Wait();

                // Profiles is bound to the view, so it is cleared on the UI thread. Invoke blocks
                // until that is done, so the saves below start on an empty collection.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _patternMgr.Profiles.Clear();
                });

                // Profiles are saved in their former list order, each save waited on before the
                // next; only the profile that was current is saved with true.
                foreach (var profile in profilesCurrent)
                {
                    if (profile == current)
                        _patternMgr.SaveProfile(profile, true).Wait();
                    else
                        _patternMgr.SaveProfile(profile, false).Wait();
                }

                // CurrentProfile is restored from the snapshot after the rebuild, and then the
                // bindings are refreshed.
                this._patternMgr.CurrentProfile = current;
                RaisePropertyChanged(nameof(SelectedProfile));
                RaisePropertyChanged(nameof(Profiles));

                RefreshUi(true);
            });
        }

        private void AddProfiles()
        {
            // Without a base profile, the command does nothing and the loading overlay is not
            // shown.
            if (this.NewProfileBase == null)
                return;

            this.SmallLoadScreen = true;

            Task.Run(() =>
            {
                try
                {
                    // Receives the base profile's name and the new name. The profile is then
                    // looked up by the new name, made current, and saved with true.
                    this._patternMgr.ProcessJsonFile(this.NewProfileBase.Name, this.NewProfileName);
                    this._patternMgr.CurrentProfile = this._patternMgr.GetProfileByName(this.NewProfileName);
                    this._patternMgr.SaveProfile(this._patternMgr.CurrentProfile, true).Wait();
                }
                finally
                {
                    // The loading overlay is bound to the UI, so it is hidden through the dispatcher,
                    // also when the copy or the save failed.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.SmallLoadScreen = false;
                    });
                }

                // Skipped when the try block throws, because the exception leaves the task once
                // the finally block has run.
                RaisePropertyChanged(nameof(SelectedProfile));
            });
        }

        private void DeleteProfiles()
        {
            Task.Run(() =>
            {
                // Names of the profiles marked Selected are passed to the manager for removal; an
                // empty list is passed when none is marked.
                List<string> selected = new List<string>();

                foreach (var profile in Profiles)
                {
                    if (profile.Selected)
                        selected.Add(profile.Name);
                }

                this._patternMgr.RemoveProfiles(selected);

                RaisePropertyChanged(nameof(SelectedProfile));
            });
        }

        private void Update()
        {
            // Sets ProfilesSelected true at the first marked profile and stops; an empty list or
            // no marks leaves it false.
            foreach (var profile in Profiles)
            {
                if (profile.Selected)
                {
                    ProfilesSelected = true;
                    return;
                }
                    
            }

            ProfilesSelected = false;
        }

        #region UI handling

        /// <summary>
        /// This function updates all the UI objects at once
        /// </summary>
        /// <param name="Enabled">Is LED support enabled?</param>
        private void RefreshUi(bool Enabled)
        {
            // The on state, zone list, five zone entries and selected profile are re-raised
            // together, so one call refreshes them all.
            RaisePropertyChanged(nameof(On));
            RaisePropertyChanged(nameof(ArduinoZones));
            RaisePropertyChanged(nameof(PowerButton));
            RaisePropertyChanged(nameof(FrontPanel));
            RaisePropertyChanged(nameof(FrontConnectors));
            RaisePropertyChanged(nameof(LeftSide));
            RaisePropertyChanged(nameof(RightSide));
            RaisePropertyChanged(nameof(SelectedProfile));
        }

        private void UpdateUiPattern(MonsterCoveZone Zone)
        {
            // Error maps to PowerButton; zones without a property here are ignored.
            switch (Zone)
            {
                case MonsterCoveZone.Error:
                    RaisePropertyChanged(nameof(PowerButton));
                    break;
                case MonsterCoveZone.Skull:
                    RaisePropertyChanged(nameof(FrontPanel));
                    break;
                case MonsterCoveZone.BottomRight:
                    RaisePropertyChanged(nameof(RightSide));
                    break;
                case MonsterCoveZone.BottomLeft:
                    RaisePropertyChanged(nameof(LeftSide));
                    break;
                case MonsterCoveZone.BottomFront:
                    RaisePropertyChanged(nameof(FrontConnectors));
                    break;
                default:
                    break;
            }
        }
        #endregion

        private void NewZone(MonsterCoveZone? zone)
        {
            // A null parameter from the view is ignored.
            if (!zone.HasValue)
                return;

            // Positions in ArduinoZones are fixed: Skull at 0, BottomFront at 1, BottomRight at 2,
            // BottomLeft at 3. With fewer than four zones the indexer throws
            // ArgumentOutOfRangeException. Error cannot be selected through this command.
            switch (zone)
            {
                case MonsterCoveZone.Skull:
                    UpdateSelectedZone(this.ArduinoZones[0]);
                    break;
                case MonsterCoveZone.BottomRight:
                    UpdateSelectedZone(this.ArduinoZones[2]);
                    break;
                case MonsterCoveZone.BottomLeft:
                    UpdateSelectedZone(this.ArduinoZones[3]);
                    break;
                case MonsterCoveZone.BottomFront:
                    UpdateSelectedZone(this.ArduinoZones[1]);
                    break;
                default:
                    break;
            }
        }

        private void UpdateSelectedZone(ArduinoLedData newSelection)
        {
            // The SelectedZone setter only forwards to the manager, so the change notification is
            // raised here.
            SelectedZone = newSelection;
            RaisePropertyChanged(nameof(SelectedZone));
        }
    }
}
