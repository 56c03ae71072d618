/*
 * Backs a performance tuning page. At construction it loads CPU power limits, tau steps, power
 * profiles and fan modes from an INucPerformanceModeManager, exposes them as bindable properties,
 * and writes the user's choices back through that manager. Choosing a non-Custom CPU profile or
 * fan mode applies it at once. The Custom profile and the Custom fan mode are edited through the
 * slider handlers and only sent when the Save command runs. Most methods write backing fields
 * directly and then call RefreshUI or RaisePropertyChanged, so a newly bound field needs its own
 * notification.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Infrastructure.Converters;
using MelbeLio.Events;
using MelbeLio.PerformanceTuningService;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using CustomizationMgr.Interfaces;
using SystemPerformanceMgr.Enums;
using SystemPerformanceMgr.Interfaces;

namespace SystemPerformanceMgr.ViewModels
{
    /// <summary>
    /// View model that mirrors one manager's state. When the manager reports power modes
    /// unsupported, the constructor loads nothing: every field keeps its default and both commands
    /// stay null.
    /// </summary>
    public class NucPerformanceViewModel : BindableBase
    {
        /// <summary>
        /// Source of every limit, profile and fan value shown, and target of every apply and save
        /// call.
        /// </summary>
        private readonly INucPerformanceModeManager _performanceModeManager;
        /// <summary>
        /// Used only to subscribe to SwitchCpuModesEvent, so profile switches made elsewhere reach
        /// this page.
        /// </summary>
        private readonly IEventAggregator _events;
        #region Constructor

        /// <summary>
        /// Literal name of the custom fan mode, compared with fan mode strings as they are. CPU
        /// profiles are matched against the localized "Custom" string instead.
        /// </summary>
        private readonly string CustomFanMode = "Custom";

        /// <summary>
        /// Fixed at construction. The view can check it before reading any other property, since
        /// those stay unset when it is false.
        /// </summary>
        public bool Supported { get; }

        /// <summary>
        /// The four region properties return fixed strings for the view to bind to; each getter
        /// returns the same value every time.
        /// </summary>
        public string CpuUsageRegion
        {
            get { return "PerformanceTuningCpuRegion"; }
        }

        public string dGpuUsageRegion
        {
            get { return "PerformanceTuningGpuRegion"; }
        }

        public string PerformanceFanRegion
        {
            get { return "PerformanceTuningFanView"; }
        }

        public string PerformanceFanRegionPH
        {
            get { return "PerformanceTuningFanPHView"; }
        }

        /// <summary>
        /// The order of steps matters. The model type is read before SetPowerModeValues, because
        /// that method branches on NucType for the Custom profile. The fan lists are filled before
        /// SetFanData and SetFanMinMax index into them.
        /// </summary>
        public NucPerformanceViewModel(IEventAggregator events, INucPerformanceModeManager performanceModeManager, ICustomResourceManager resourceManager)
        {
            _events = events;
            _performanceModeManager = performanceModeManager;
            Supported = _performanceModeManager.PowerModesSupported;
            if (Supported)
            {
                // The BIOS setting is kept for display. SetDefault rereads it from the manager
                // rather than using this copy.
                _currentBiosSetting = _performanceModeManager.CurrentBiosPowerSetting;
                _max_PL1 = _performanceModeManager.Max_PL1;
                _max_PL2 = _performanceModeManager.Max_PL2;
                _max_Tau = _performanceModeManager.Max_Tau;
                _duty_min = _performanceModeManager.Duty_Min;
                _duty_max = _performanceModeManager.Duty_Max;
                // The local copy is kept in the manager's order, because UpdateCpuModes and
                // SaveCustomProfile use indexes found in the manager's list to replace entries
                // here.
                _cpuPowerModes = new ObservableCollection<PowerProfile>(_performanceModeManager.SupportedCpuModes);
                // The name match ignores case. One supported mode must match the current mode,
                // since the next line marks the result selected.
                _selectedCpuPowerMode = CpuPowerModes.FirstOrDefault(x =>
                    string.Equals(x.Name, _performanceModeManager.CurrentPowerMode.Name, StringComparison.OrdinalIgnoreCase));
                _selectedCpuPowerMode.IsSelected = true;
                 RaisePropertyChanged("CpuPowerModes");

                // Save runs SaveCustomProfile. UpdateSelection runs SetDefault and only acts while
                // DefaultSelected is true.
                _save = new DelegateCommand(SaveCustomProfile);
                _updateSelection = new DelegateCommand(SetDefault);

                // Without fan modes the fan lists stay unset and the fan part of the page is hidden.
                if (_performanceModeManager.SupportedFanModes != null)
                {
                    _fanModes = new ObservableCollection<string>(_performanceModeManager.SupportedFanModes);
                    _fanTypes = new ObservableCollection<string>(_performanceModeManager.SupportedFanTypes);
                    // The first fan type is selected first, so SetFanData(0) below loads the
                    // matching entry.
                    _selectedFanType = _fanTypes[0];
                    _fanSettings = _performanceModeManager.FanSettings;
                    if (_fanSettings == null)
                    {
                        // Without stored settings, an array of one default entry per fan type is
                        // created, so a fan's position in FanTypes can index it.
                        _fanSettings = new FanSetting[_fanTypes.Count];
                    }
                    // Exact, case-sensitive match. If no fan mode matches, the selected fan mode
                    // stays null.
                    _selectedFanMode = _fanModes.FirstOrDefault(x => x.Equals(_performanceModeManager.CurrentFanMode));
                }
                _nucType = _performanceModeManager.NucType;

                GetTauValues();
                // For a non-Custom profile this also calls SetPowerMode on the manager, so
                // building the page re-applies the current mode.
                SetPowerModeValues(_selectedCpuPowerMode);
                _fanProfile = _performanceModeManager.GetFanProfileData(_selectedFanMode);
                // From here on, a published profile runs SwitchPowerProfiles on this instance.
                _events.GetEvent<SwitchCpuModesEvent>().Subscribe(SwitchPowerProfiles);
                // Puts the selected instance into CpuPowerModes, so slider edits change the entry
                // the list shows.
                UpdateCpuModes();
                NucChecks();
                // The fan setup runs only when fan modes exist, because both calls index the fan
                // settings.
                if (_performanceModeManager.SupportedFanModes != null)
                {
                    SetFanData(0);
                    SetFanMinMax(0);
                }
            }
        }

        #endregion
        /// <summary>
        /// Sets the slider bounds so the three fan temperatures stay strictly ordered: off below
        /// minimum below maximum. For example, with off 30, minimum 40 and maximum 80: off may
        /// range 0–39, minimum 31–79, and maximum 41–100.
        /// </summary>
        private void SetFanMinMax(int FanIndex)
        {
            _fanOffTempMinValue = 0;
            // A non-Custom mode takes its bounds from the profile loaded for it. Custom takes them
            // from the user's edited settings.
            if (_selectedFanMode != CustomFanMode)
            {
                _fanOffTempMaxValue = _fanProfile.fanSettings[FanIndex].PrimaryMinimumTemperature - 1;
                _fanMinTempMinValue = _fanProfile.fanSettings[FanIndex].PrimaryFanOffTemperature + 1;
                _fanMinTempMaxValue = _fanProfile.fanSettings[FanIndex].PrimaryMaximumTemperature - 1;
                _fanMaxTempMinValue = _fanProfile.fanSettings[FanIndex].PrimaryMinimumTemperature + 1;
            }
            else
            {
                _fanOffTempMaxValue = _fanSettings[FanIndex].PrimaryMinimumTemperature - 1;
                _fanMinTempMinValue = _fanSettings[FanIndex].PrimaryFanOffTemperature + 1;
                _fanMinTempMaxValue = _fanSettings[FanIndex].PrimaryMaximumTemperature - 1;
                _fanMaxTempMinValue = _fanSettings[FanIndex].PrimaryMinimumTemperature + 1;
            }
            // The maximum temperature slider has a fixed upper bound of 100.
            _fanMaxTempMaxValue = 100;

            // RefreshUI raises the bound names for every bound field written above.
            RefreshUI();
        }

        /// <summary>
        /// Do some NUC model checking to determine which fileds to show
        /// and options to hide
        /// </summary>
        private void NucChecks()
        {
            // Panther and Phantom models hide the temperature detail. Every other model shows it.
            if (_nucType == NucType.Panther || _nucType == NucType.Phantom)
            {
                _isTempDetailVisible = false;
            }
            else
            {
                _isTempDetailVisible = true;
            }
        }

        /// <summary>
        /// Everytime the User changes to a different power profile, 
        /// udpate the power sliders with the valued held within that profile 
        /// </summary>
        /// <param name="powerProfile"></param>
        private void SwitchPowerProfiles(PowerProfile powerProfile)
        {
            // The field is set before the property. This makes SetProperty see no change and raise
            // nothing, yet the setter still runs SetPowerModeValues. The two raises below supply
            // the notifications.
            _selectedCpuPowerMode = powerProfile;
            _selectedCpuPowerMode.IsSelected = true;
            SelectedCpuPowerMode = powerProfile;
            UpdateCpuModes();
            RaisePropertyChanged("CpuPowerModes");
            RaisePropertyChanged("SelectedCpuPowerMode");
        }


        /// <summary>
        /// Slider handlers cast the sender to Slider and truncate its value to a byte, so 45.7
        /// becomes 45. The edit goes straight into the selected profile object and is only sent to
        /// the manager by Save.
        /// </summary>
        public void PowerLevel1SelectionChanged(object sender, EventArgs args)
        {
            _selectedCpuPowerMode.PL1 = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            // Any manual edit clears the use-BIOS-defaults choice. DefaultSelected has no
            // notification of its own, so it is raised here.
            DefaultSelected = false;
            RaisePropertyChanged("SelectedCpuPowerMode");
            RaisePropertyChanged("DefaultSelected");
            RaisePropertyChanged("CpuPowerModes");
            RaisePropertyChanged("SaveButtonEnabled");
        }

        /// <summary>
        /// Same as the PL1 handler, but only DefaultSelected and SaveButtonEnabled are raised.
        /// </summary>
        public void PowerLevel2SelectionChanged(object sender, EventArgs args)
        {
            _selectedCpuPowerMode.PL2 = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            DefaultSelected = false;
            RaisePropertyChanged("DefaultSelected");
            RaisePropertyChanged("SaveButtonEnabled");
        }

        /// <summary>
        /// Same pattern as PL2, for the tau value.
        /// </summary>
        public void TauSelectionChanged(object sender, EventArgs args)
        {
            _selectedCpuPowerMode.Tau = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            DefaultSelected = false;
            RaisePropertyChanged("DefaultSelected");
            RaisePropertyChanged("SaveButtonEnabled");
        }

        /// <summary>
        /// Fan handlers find the edited entry by the selected fan type's position in FanTypes. Each
        /// writes the value both into the settings array that Save sends and into the current fan
        /// setting the view binds to.
        /// </summary>
        public void MinimumTemperatureChange(object sender, EventArgs args)
        {
            int fanSelectedIndex = _fanTypes.IndexOf(_selectedFanType);

            _fanSettings[fanSelectedIndex].PrimaryMinimumTemperature = (byte)((Slider)sender).Value;
            _currentFanSetting.PrimaryMinimumTemperature = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            // Moving the minimum moves its neighbours' bounds. A minimum of 50 caps the off
            // temperature at 49 and starts the maximum at 51.
            _fanOffTempMaxValue = (byte)((Slider)sender).Value - 1;
            _fanMaxTempMinValue = (byte)((Slider)sender).Value + 1;
            RaisePropertyChanged("SaveButtonEnabled");
            RaisePropertyChanged("FanOffTempMaxValue");
            RaisePropertyChanged("FanMaxTempMinValue");
        }

        /// <summary>
        /// Moving the maximum moves only the minimum's upper bound. A maximum of 70 caps the
        /// minimum at 69.
        /// </summary>
        public void MaximumTemperatureChange(object sender, EventArgs args)
        {
            int fanSelectedIndex = _fanTypes.IndexOf(_selectedFanType);

            _fanSettings[fanSelectedIndex].PrimaryMaximumTemperature = (byte)((Slider)sender).Value;
            _currentFanSetting.PrimaryMaximumTemperature = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            _fanMinTempMaxValue = (byte)((Slider)sender).Value - 1;
            RaisePropertyChanged("SaveButtonEnabled");
            RaisePropertyChanged("FanMinTempMaxValue");
        }

        /// <summary>
        /// Stores the minimum duty for the selected fan. No bounds depend on it.
        /// </summary>
        public void MinimumDutySelectionChanged(object sender, EventArgs args)
        {
            int fanSelectedIndex = _fanTypes.IndexOf(_selectedFanType);

            _fanSettings[fanSelectedIndex].PrimaryMinimumDuty = (byte)((Slider)sender).Value;
            _currentFanSetting.PrimaryMinimumDuty = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            RaisePropertyChanged("SaveButtonEnabled");
        }

        /// <summary>
        /// Stores the duty increment for the selected fan. No bounds depend on it.
        /// </summary>
        public void DutyIncrementSelectionChanged(object sender, EventArgs args)
        {
            int fanSelectedIndex = _fanTypes.IndexOf(_selectedFanType);
            _fanSettings[fanSelectedIndex].PrimaryDutyIncrement = (byte)((Slider)sender).Value;
            _currentFanSetting.PrimaryDutyIncrement = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            RaisePropertyChanged("SaveButtonEnabled");

        }

        /// <summary>
        /// Moving the off temperature moves the minimum's lower bound. Off 35 lets the minimum
        /// start at 36.
        /// </summary>
        public void FanOffTemperatureSelectionChanged(object sender, EventArgs args)
        {
            int fanSelectedIndex = _fanTypes.IndexOf(_selectedFanType);

            _fanSettings[fanSelectedIndex].PrimaryFanOffTemperature = (byte)((Slider)sender).Value;
            _currentFanSetting.PrimaryFanOffTemperature = (byte)((Slider)sender).Value;
            _saveButtonEnabled = true;
            _fanMinTempMinValue = (byte)((Slider)sender).Value + 1;
            RaisePropertyChanged("SaveButtonEnabled");
            RaisePropertyChanged("FanMinTempMinValue");
        }

        #region Properties
        /// <summary>
        /// The Max and Duty limits are read once in the constructor and never change afterwards.
        /// </summary>
        public int Max_PL1
        {
            get
            {
                return _max_PL1;
            }
        }

        public int Max_PL2
        {
            get
            {
                return _max_PL2;
            }
        }

        public double Max_Tau
        {
            get
            {
                return _max_Tau;
            }
        }
        /// <summary>
        /// Set by GetTauValues to the first tau step kept. It raises no change notification.
        /// </summary>
        public double Min_Tau { get; set; }
        public int Duty_Min
        {
            get
            {
                return _duty_min;
            }
        }
        public int Duty_Max
        {
            get
            {
                return _duty_max;
            }
        }

        /// <summary>
        /// PL1, PL2 and Tau are display copies filled by SetPowerModeValues. The edited values live
        /// in SelectedCpuPowerMode.
        /// </summary>
        public int PL1
        {
            get
            {
                return _pl1;
            }
            set
            {
                SetProperty(ref _pl1, value);
            }
        }

        public int PL2
        {
            get
            {
                return _pl2;
            }
            set
            {
                SetProperty(ref _pl2, value);
            }
        }

        public double Tau
        {
            get
            {
                return _tau;
            }
            set
            {
                SetProperty(ref _tau, value);
            }
        }
        /// <summary>
        /// The tau steps the slider may snap to, filled once by GetTauValues.
        /// </summary>
        public DoubleCollection TauValues
        {
            get
            {
                return _tauValues;
            }
            set
            {
                SetProperty(ref _tauValues, value);
            }
        }

        /// <summary>
        /// Slider bounds computed by SetFanMinMax and moved by the temperature handlers.
        /// </summary>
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

        public int FanMinTempMinValue
        {
            get { return _fanMinTempMinValue; }
            set { SetProperty(ref _fanMinTempMinValue, value); }

        }
        public int FanMinTempMaxValue
        {
            get { return _fanMinTempMaxValue; }
            set { SetProperty(ref _fanMinTempMaxValue, value); }

        }
        public int FanMaxTempMinValue
        {
            get { return _fanMaxTempMinValue; }
            set { SetProperty(ref _fanMaxTempMinValue, value); }
        }

        public int FanMaxTempMaxValue
        {
            get { return _fanMaxTempMaxValue; }
            set { SetProperty(ref _fanMaxTempMaxValue, value); }
        }


        public int TemperatureMin
        {
            get
            {
                return _temperatureMin;
            }
            set
            {
                SetProperty(ref _temperatureMin, value);
            }
        }
        public int TemperatureMax
        {
            get
            {
                return _temperatureMax;
            }
            set
            {
                SetProperty(ref _temperatureMax, value);
            }
        }

        public int MinDuty
        {
            get
            {
                return _minDuty;
            }
            set
            {
                SetProperty(ref _minDuty, value);
            }
        }

        public int DutyIncrement
        {
            get
            {
                return _dutyIncrement;
            }
            set
            {
                SetProperty(ref _dutyIncrement, value);
            }
        }

        public int OffTemperature
        {
            get
            {
                return _offTemperature;
            }
            set
            {
                SetProperty(ref _offTemperature, value);
            }
        }
        /// <summary>
        /// BIOS power limits read when the page is built.
        /// </summary>
        public PowerSetting CurrentBiosSetting
        {
            get
            {
                return _currentBiosSetting;
            }
            set
            {
                SetProperty(ref _currentBiosSetting, value);
            }
        }

        public bool IsSliderEnable
        {
            get
            {
                return _isSliderEnable;
            }
            set
            {
                SetProperty(ref _isSliderEnable, value);
            }
        }

        public bool IsCheckboxVisible
        {
            get
            {
                return _isCheckboxVisible;
            }
            set
            {
                SetProperty(ref _isCheckboxVisible, value);
            }
        }
        public bool IsFanSliderEnable
        {
            get
            {
                return _isFanSliderEnable;
            }
            set
            {
                SetProperty(ref _isFanSliderEnable, value);
            }
        }

        /// <summary>
        /// Written directly by most methods and then raised by name, rather than through this
        /// setter.
        /// </summary>
        public bool SaveButtonEnabled
        {
            get
            {
                return _saveButtonEnabled;
            }
            set
            {
                SetProperty(ref _saveButtonEnabled, value);
            }
        }

        public ObservableCollection<PowerProfile> CpuPowerModes
        {
            get
            {
                return _cpuPowerModes;
            }
            set
            {
                SetProperty(ref _cpuPowerModes, value);
            }
        }

        /// <summary>
        /// Even when the value is unchanged, the setter reapplies the profile: a non-Custom profile
        /// is sent to the manager again.
        /// </summary>
        public PowerProfile SelectedCpuPowerMode
        {
            get
            {
                return _selectedCpuPowerMode;
            }
            set
            {
                SetProperty(ref _selectedCpuPowerMode, value);
                SetPowerModeValues(value);
            }
        }

        /// <summary>
        /// Auto property with no notification. Every writer raises "DefaultSelected" itself, or
        /// relies on RefreshUI to do so.
        /// </summary>
        public bool DefaultSelected { get; set; }

        public bool ShowSaveButton
        {
            get
            {
                return _showSaveButton;
            }
            set
            {
                SetProperty(ref _showSaveButton, value);
            }
        }
        /// <summary>
        /// Before anything else, the setter resets the selected fan type to the first fan, so the
        /// data loaded next is for fan 0.
        /// </summary>
        public string SelectedFanMode
        {
            get
            {
                return _selectedFanMode;
            }
            set
            {
                // Setting the FanType combobox to index 0
                _selectedFanType = FanTypes[0];
                // A non-Custom mode is stored only if the manager accepts it. On failure the
                // previous mode stays selected.
                if (value != CustomFanMode)
                {
                    if (_performanceModeManager.SetFanMode(value))
                    {
                        SetProperty(ref _selectedFanMode, value);
                        SetFanData(0);
                        SetFanMinMax(0);
                    }
                }
                else
                {
                    // Custom is not sent to the manager here. It only takes effect when Save calls
                    // SetFanCustomMode.
                    SetProperty(ref _selectedFanMode, value);
                    SetFanData(0);
                    SetFanMinMax(0);
                }
            }
        }
        
        public FanProfile CurrentFanProfile
        {
            get
            {
                return _fanProfile;
            }
            set
            {
                SetProperty(ref _fanProfile, value);
            }
        }

        public FanSetting CurrentFanSetting
        {
            get
            {
                return _currentFanSetting;
            }
            set
            {
                SetProperty(ref _currentFanSetting, value);
            }
        }
       
        public FanSetting[] FanSettings
        {
            get { return _fanSettings; }
            set { SetProperty(ref _fanSettings, value); }
        }
        

        public ObservableCollection<string> FanModes
        {
            get
            {
                return _fanModes;
            }
            set
            {
                SetProperty(ref _fanModes, value);
            }
        }

        public ObservableCollection<string> FanTypes
        {
            get
            {
                return _fanTypes;
            }

            set
            {
                SetProperty(ref _fanTypes, value);
            }
        }

        /// <summary>
        /// A value equal to the custom fan mode name loads fan 0. Any other value loads the fan at
        /// its position in FanTypes.
        /// </summary>
        public string SelectedFanType
        {
            get { return _selectedFanType; }
            set
            {
                if (value != CustomFanMode)
                {
                    SetProperty(ref _selectedFanType, value);
                    int index = FanTypes.IndexOf(_selectedFanType);
                    SetFanData(index);
                    SetFanMinMax(index);
                }
                else
                {
                    SetProperty(ref _selectedFanType, value);
                    SetFanData(0);
                    SetFanMinMax(0);
                }
            }
        }

        public bool ShowTempMaxMin
        {
            get { return _showTempMaxMin; }
            set { SetProperty(ref _showTempMaxMin, value); }
        }
        public bool IsTempDetailVisible
        {
            get { return _isTempDetailVisible; }
            set { SetProperty(ref _isTempDetailVisible, value); }
        }

        /// <summary>
        /// The setter sends the flag to the manager after every assignment, even an unchanged one.
        /// </summary>
        public bool IsFanOff
        {
            get { return _isFanOff; }
            set { SetProperty(ref _isFanOff, value); SetFanOff(); }
        }
        public bool IsBeastFanGrid
        {
            get { return _isBeastFanGrid; }
            set { SetProperty(ref _isBeastFanGrid, value); }
        }
        public bool IsPhantomFanGrid
        {
            get { return _isPhantomFanGrid; }
            set { SetProperty(ref _isPhantomFanGrid, value); }
        }

        public NucType NucType
        {
            get { return _nucType; }
            set { SetProperty(ref _nucType, value); }
        }

        /// <summary>
        /// The text of the manager's driver error; null when there is none.
        /// </summary>
        public string PerformanceDriverError
        {
            get
            {
                return _performanceModeManager.PerformanceDriverError == null ? null
                    : ResourceDictionaryConverter.GetString(_performanceModeManager.PerformanceDriverError);
            }
        }

        public string FanOffInfoText
        {
            get { return _fanOffInfoText; }
            set { SetProperty(ref _fanOffInfoText, value); }
        }

        /// <summary>
        /// Built once in the constructor; null when Supported is false.
        /// </summary>
        public DelegateCommand Save
        {
            get { return _save; }
            set { SetProperty(ref _save, value); }
        }

        public DelegateCommand UpdateSelection
        {
            get { return _updateSelection; }
            set { SetProperty(ref _updateSelection, value); }
        }



        #endregion Properties

        #region Fields
        /// <summary>
        /// The limits below are assigned only in the constructor.
        /// </summary>
        private readonly int _max_PL1;
        private readonly int _max_PL2;
        private readonly double _max_Tau;
        private readonly int _duty_min;
        private readonly int _duty_max;
        private int _pl1;
        private int _pl2;
        private double _tau;
        private DoubleCollection _tauValues;
        private int _fanOffTempMinValue;
        private int _fanOffTempMaxValue;
        private int _fanMinTempMinValue;
        private int _fanMinTempMaxValue;
        private int _fanMaxTempMinValue;
        private int _fanMaxTempMaxValue;

        private int _temperatureMin;
        private int _temperatureMax;
        private int _minDuty;
        private int _dutyIncrement;
        private int _offTemperature;
        private PowerSetting _currentBiosSetting;
        private bool _isSliderEnable;
        private bool _isCheckboxVisible;
        private bool _isFanSliderEnable;
        private bool _saveButtonEnabled;
        /// <summary>
        /// The local profile list. Its order must follow the manager's SupportedCpuModes list.
        /// </summary>
        private ObservableCollection<PowerProfile> _cpuPowerModes;
        /// <summary>
        /// After UpdateCpuModes this is the same instance stored in CpuPowerModes, so edits to it
        /// show in the list.
        /// </summary>
        private PowerProfile _selectedCpuPowerMode;
        private bool _showSaveButton;
        /// <summary>
        /// Either one of FanModes or the custom fan mode name. Several methods branch on comparing
        /// it with CustomFanMode.
        /// </summary>
        private string _selectedFanMode;
        /// <summary>
        /// Firmware profile for the selected fan mode, reloaded by every SetFanData call.
        /// </summary>
        private FanProfile _fanProfile;
        private FanSetting _currentFanSetting;
        /// <summary>
        /// The user's Custom values, one per fan type and in FanTypes order. SaveCustomProfile
        /// sends the whole array.
        /// </summary>
        private FanSetting[] _fanSettings;
        private ObservableCollection<string> _fanModes;
        private ObservableCollection<string> _fanTypes;
        private string _selectedFanType;
        private bool _showTempMaxMin;
        private bool _isTempDetailVisible;
        private bool _isFanOff;
        private bool _isBeastFanGrid;
        private bool _isPhantomFanGrid;
        private NucType _nucType;
        private string _fanOffInfoText;
        private DelegateCommand _save;
        private DelegateCommand _updateSelection;

        #endregion Fields

        /// <summary>
        /// This function gives TAU values to be populated to slider for tau values upto MAX Tau value is returned by IA CPU 
        /// Avoids showing TAU values more than MAX Tau value and limits it if the TAU is not available for all
        /// the range supplied by IA.
        /// </summary>
        private void GetTauValues()
        {
            // The collection is rebuilt on each call. The first value kept becomes Min_Tau, so the
            // manager must supply at least one value.
            _tauValues = new DoubleCollection();
            foreach (var value in _performanceModeManager.TauValues)
            {
                // The list is kept up to the last value not above Max_Tau. For example, 1, 2, 4,
                // 8, 16 with Max_Tau 8 gives 1, 2, 4, 8, and with Max_Tau 6 gives 1, 2, 4.
                if (value > Max_Tau)
                {
                    break;
                }
                _tauValues.Add(value);
                if (value == Max_Tau)
                {
                    break;
                }
            }
            Min_Tau = TauValues[0];
            RaisePropertyChanged("TauValues");
        }

        /// <summary>
        /// Finds the selected profile's position by exact name in the manager's list and puts the
        /// selected instance at that position here. The list is then rebuilt into a new collection.
        /// The field is assigned without notification, so callers raise "CpuPowerModes". When no
        /// name matches, nothing changes.
        /// </summary>
        public void UpdateCpuModes()
        {
            var index = _performanceModeManager.SupportedCpuModes.IndexOf(
                _performanceModeManager.SupportedCpuModes.FirstOrDefault(X => X.Name == _selectedCpuPowerMode.Name));
            if (index > -1)
            {
                _cpuPowerModes.RemoveAt(index);
                _cpuPowerModes.Insert(index, _selectedCpuPowerMode);
                _cpuPowerModes = new ObservableCollection<PowerProfile>(_cpuPowerModes.ToList());
            }
        }

        /// <summary>
        /// Applies a profile to the page. Custom only unlocks or locks editing, depending on the
        /// model. Any other profile is sent to the manager right away. In both cases the profile's
        /// PL1, PL2 and Tau are copied for display.
        /// </summary>
        private void SetPowerModeValues(PowerProfile profile)
        {
            // The CPU Custom profile is recognised by the localized "Custom" string, not by
            // CustomFanMode.
            if (profile.Name == ResourceDictionaryConverter.GetString("Custom"))
            {
                // On Panther and Phantom, Custom cannot be edited by slider. It offers only the
                // defaults checkbox, already ticked.
                if (NucType == NucType.Panther || NucType == NucType.Phantom)
                {
                    _isSliderEnable = false;
                    _showSaveButton = false;
                    _isCheckboxVisible = true;
                    DefaultSelected = true;
                }
                else
                {
                    _isSliderEnable = true;
                    _showSaveButton = true;
                    _saveButtonEnabled = true;
                    _isCheckboxVisible = true;
                }
            }
            else
            {
                // Sends the field, not the parameter. Every caller sets the field to this profile
                // first.
                _performanceModeManager.SetPowerMode(_selectedCpuPowerMode);
                _isSliderEnable = false;
                _isCheckboxVisible = false;
                // The save button is hidden only when the fan sliders are also locked, so editing
                // Custom fan values keeps it available.
                if (!IsFanSliderEnable && !IsSliderEnable)
                {
                    _showSaveButton = false;
                    _saveButtonEnabled = false;
                }
            }
            _pl1 = profile.PL1;
            _pl2 = profile.PL2;
            _tau = profile.Tau;
            RefreshUI();
        }


        /// <summary>
        /// Run by the Save command. It can send both the CPU Custom profile and the Custom fan
        /// settings in one press, each only if its sliders are currently enabled.
        /// </summary>
        public void SaveCustomProfile()
        {
            if (IsSliderEnable == true)
            {
                if (_performanceModeManager.SetPowerMode(_selectedCpuPowerMode))
                {
                    // After a successful save, the edited profile replaces the Custom entry at the
                    // position the manager's list gives it.
                    var index = _performanceModeManager.SupportedCpuModes.IndexOf(_performanceModeManager.SupportedCpuModes.FirstOrDefault(X => X.Name == ResourceDictionaryConverter.GetString("Custom")));
                    if (index > -1)
                    {
                        CpuPowerModes.RemoveAt(index);
                        _selectedCpuPowerMode.IsSelected = true;
                        CpuPowerModes.Insert(index, _selectedCpuPowerMode);
                        // Assigned through the property, so this replacement collection raises its
                        // own change notification.
                        CpuPowerModes = new ObservableCollection<PowerProfile>(_cpuPowerModes.ToList());
                    }

                    _saveButtonEnabled = false;
                    RaisePropertyChanged("CpuPowerModes");
                    RaisePropertyChanged("SelectedCpuPowerMode");
                }
            }
            if (IsFanSliderEnable == true)
            {
                // All fan entries are sent together. Only success disables the save button.
                if (_performanceModeManager.SetFanCustomMode(_fanSettings))
                {
                    _saveButtonEnabled = false;
                }
            }
            RaisePropertyChanged("SaveButtonEnabled");
        }

        /// <summary>
        /// Run by UpdateSelection. When DefaultSelected is ticked, the selected profile takes the
        /// BIOS PL1, PL2 and Tau, truncated to bytes, and save is enabled.
        /// </summary>
        private void SetDefault()
        {
            if (DefaultSelected)
            {
                _selectedCpuPowerMode.PL1 = (byte)_performanceModeManager.CurrentBiosPowerSetting.PL1;
                _selectedCpuPowerMode.PL2 = (byte)_performanceModeManager.CurrentBiosPowerSetting.PL2;
                _selectedCpuPowerMode.Tau = (byte)_performanceModeManager.CurrentBiosPowerSetting.Tau;
                _saveButtonEnabled = true;
                RaisePropertyChanged("SelectedCpuPowerMode");
                RaisePropertyChanged("SaveButtonEnabled");
                // Refreshes the display copies of the limits. On Panther and Phantom, Custom also
                // sets DefaultSelected back to true.
                SetPowerModeValues(_selectedCpuPowerMode);
            }
        }

        /// <summary>
        /// Passes the current fan mode and the fan-off flag to the manager.
        /// </summary>
        private void SetFanOff()
        {
            _performanceModeManager.SetFanOffConfiguration(SelectedFanMode, IsFanOff);
        }

        /// <summary>
        /// Reloads the fan profile for the selected fan mode and fills the fan display fields for
        /// the fan at this index. Which source is used, and which grid is shown, depends on the
        /// model type and on Custom.
        /// </summary>
        private void SetFanData(int index)
        {
            _fanProfile = _performanceModeManager.GetFanProfileData(_selectedFanMode);
            if (_nucType == NucType.Phantom || _nucType == NucType.Panther)
            {
                // On Panther and Phantom, the fan-off flag comes from the first fan's
                // Configuration2 byte, whatever the index.
                var configStatus = _fanProfile.fanSettings[0].Configuration2;
                // BitArray numbers a byte's bits from the least significant, so index 7 is the top
                // bit. 0x80 gives true and 0x7F gives false.
                var bitArray = new BitArray(new byte[] { configStatus });

                if (bitArray[7] == true)
                {
                    _isFanOff = true;
                }
                else
                {
                    _isFanOff = false;
                }

                _isPhantomFanGrid = true;
                _offTemperature = _fanProfile.fanSettings[index].PrimaryFanOffTemperature;
                // The localized info text is formatted with the off temperature just loaded.
                _fanOffInfoText = string.Format(ResourceDictionaryConverter.GetString("FanOffInfoText"), OffTemperature);
            }
            else
            {
                // Other models: a non-Custom mode shows the profile's values read-only.
                if (_selectedFanMode != CustomFanMode)
                {
                    _isFanSliderEnable = false;
                    _temperatureMin = _fanProfile.fanSettings[index].PrimaryMinimumTemperature;
                    _temperatureMax = _fanProfile.fanSettings[index].PrimaryMaximumTemperature;
                    _minDuty = _fanProfile.fanSettings[index].PrimaryMinimumDuty;
                    _dutyIncrement = _fanProfile.fanSettings[index].PrimaryDutyIncrement;
                    _offTemperature = _fanProfile.fanSettings[index].PrimaryFanOffTemperature;

                    if (!IsFanSliderEnable && !IsSliderEnable)
                    {
                        _showSaveButton = false;
                        _saveButtonEnabled = true;
                    }
                    // The temperature limits are shown only when the profile has a maximum above
                    // zero.
                    if (_temperatureMax > 0)
                    {
                        _showTempMaxMin = true;
                    }
                    else
                    {
                        _showTempMaxMin = false;
                    }
                }
                else
                {
                    // Custom shows the user's edited values and unlocks the fan sliders and save.
                    _isFanSliderEnable = true;
                    _saveButtonEnabled = true;
                    _showSaveButton = true;
                    _temperatureMin = _fanSettings[index].PrimaryMinimumTemperature;
                    _temperatureMax = _fanSettings[index].PrimaryMaximumTemperature;
                    _minDuty = _fanSettings[index].PrimaryMinimumDuty;
                    _dutyIncrement = _fanSettings[index].PrimaryDutyIncrement;
                    _offTemperature = _fanSettings[index].PrimaryFanOffTemperature;
                    _showTempMaxMin = true;
                }
                // Set through the property, so it is notified here as well as by RefreshUI.
                IsBeastFanGrid = true;
            }
            // The selected fan's setting, from the edited settings in Custom and the firmware profile
            // otherwise.
            _currentFanSetting = _selectedFanMode == CustomFanMode ? _fanSettings[index] : _fanProfile.fanSettings[index];
            RefreshUI();
        }

        /// <summary>
        /// Raises change notification for each display property that other methods write through
        /// backing fields, because those writes skip SetProperty. CpuPowerModes,
        /// SelectedCpuPowerMode and TauValues are not included; their writers raise them.
        /// </summary>
        private void RefreshUI()
        {
            RaisePropertyChanged("TemperatureMin");
            RaisePropertyChanged("TemperatureMax");
            RaisePropertyChanged("MinDuty");
            RaisePropertyChanged("TemperatureMax");
            RaisePropertyChanged("DutyIncrement");
            RaisePropertyChanged("OffTemperature");
            RaisePropertyChanged("IsFanSliderEnable");
            RaisePropertyChanged("CurrentFanProfile");
            RaisePropertyChanged("CurrentFanSetting");
            RaisePropertyChanged("ShowSaveButton");
            RaisePropertyChanged("PL1");
            RaisePropertyChanged("PL2");
            RaisePropertyChanged("Tau");
            RaisePropertyChanged("IsSliderEnable");
            RaisePropertyChanged("SaveButtonEnabled");
            RaisePropertyChanged("IsCheckboxVisible");
            RaisePropertyChanged("DefaultSelected");
            RaisePropertyChanged("FanTypes");
            RaisePropertyChanged("SelectedFanType");
            RaisePropertyChanged("ShowTempMaxMin");
            RaisePropertyChanged("IsFanOff");
            RaisePropertyChanged("IsBeastFanGrid");
            RaisePropertyChanged("IsPhantomFanGrid");
            RaisePropertyChanged("FanOffTempMaxValue");
            RaisePropertyChanged("FanMinTempMinValue");
            RaisePropertyChanged("FanMinTempMaxValue");
            RaisePropertyChanged("FanMaxTempMinValue");
            RaisePropertyChanged("FanMaxTempMaxValue");
            RaisePropertyChanged("FanOffInfoText");
        }
    }
}
