/*
 * Models one LED as a bindable, JSON-serializable object. It holds the LED's type, colour type and
 * stored indicator list, and tracks the indicator, power state, behaviour, frequency and colours
 * the user picked. SetInterfaces supplies the event aggregator, colour manager and services, then
 * loads control items, colour pickers and supported indicators on a background thread. Colour
 * picks go through InitializeColor, and behaviour or frequency edits go through
 * UpdateControlItems; both write into the selected indicator's own control items and assign a
 * fresh ControlItems list. The property setters publish LedColorBehaviorChangeEvent with this Led
 * only once _events is set, and RefreshUi re-raises change notifications for the bound properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using MelbeLio.NucLed;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.CpuUsage;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Events;
using NucLedMgr.WMI.Interfaces;
using NucLedMgr.WMI.Models.Indicators;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Newtonsoft.Json;
using Prism.Logging;


namespace NucLedMgr.WMI.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public partial class Led : BindableBase, ICloneable
    {
        /// <summary>
        /// Colour manager handed to each indicator and to every colour picker built by
        /// GetSelectedColors. It is null until SetInterfaces runs.
        /// </summary>
        private IColorManager _colorMgr = null;
        /// <summary>
        /// Event aggregator. While it is null, the SelectedIndicator, SelectedFrequency,
        /// SelectedBehavior, CurrentPowerOption and ColorChangeOccurred paths skip ChangeLed and
        /// their publish.
        /// </summary>
        private IEventAggregator _events = null;
        private CpuServiceClient _client;

        private string _name;
        private bool _s0Supported;
        private bool _s3Supported;
        private bool _readyModeSupported;
        private bool _s5Supported;
        /// <summary>
        /// Gradient flag passed to each new colour picker in GetSelectedColors. It is set by
        /// SetGradient, and by the SelectedIndicator setter, which sets it true only for a
        /// power-limit indicator.
        /// </summary>
        private bool _gradient;

        private ObservableCollection<IIndicator> _supportedIndicators;
        private IIndicator _selectedIndicator;

        /// <summary>
        /// Mirrors the control items last written for the selected indicator. SetInterfaces fills
        /// the field directly; other paths assign a new list through ControlItems.
        /// </summary>
        private List<ControlItem> _controlItems;
        private ControlItem _selectedFrequency;
        private ControlItem _selectedBehavior;

        /// <summary>
        /// Power state whose colour and settings are shown. Choosing a power-state indicator sets
        /// it to s0; any other indicator sets it to none.
        /// </summary>
        private PowerStateOptions _currentPowerOption;

        private Color _previousColor;
        private Color _selectedColor;


        private NucType _nucType;

        private DelegateCommand _increaseFrequency;
        private DelegateCommand _decreaseFrequency;
        private DelegateCommand _highlightLed;
        private DelegateCommand _unhighlightLed;

        private DelegateCommand _updateUI;

        /// <summary>
        /// Highlight state. LedType.Error means the LED is not highlighted, and this Led's own
        /// LedType means it is. ToggleHighlight switches between the two.
        /// </summary>
        private LedType _lightup = LedType.Error;
        private NucLedManager _ledService;
        /// <summary>
        /// Set for the duration of Increase or Decrease, so that a second call arriving while one
        /// runs returns at once.
        /// </summary>
        private bool _processingChanges { get; set; }

        /// <summary>
        /// Private setter, so the value comes only from JSON. It picks the display name and the
        /// Panther power-button colour case.
        /// </summary>
        [JsonProperty]
        public LedType LedType { get; private set; }

        /// <summary>
        /// Decides whether single or multi indicator classes are built and cast, and how
        /// InitializeColor encodes a colour.
        /// </summary>
        [JsonProperty]
        public ColorType ColorType { get; private set; }

        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
            }
        }

        public bool S0Supported
        {
            get { return _s0Supported; }
            set
            {
                SetProperty(ref _s0Supported, value);
            }
        }

        public bool S3Supported
        {
            get { return _s3Supported; }
            set
            {
                SetProperty(ref _s3Supported, value);
            }
        }

        public bool ReadyModeSupported
        {
            get { return _readyModeSupported; }
            set
            {
                SetProperty(ref _readyModeSupported, value);
            }
        }

        public bool S5Supported
        {
            get { return _s5Supported; }
            set
            {
                SetProperty(ref _s5Supported, value);
            }
        }

        /// <summary>
        /// Reads through SelectedIndicator, so an indicator must be selected before this is bound
        /// or read.
        /// </summary>
        public string IndicatorName
        {
            get { return SelectedIndicator.IndicatorName; }
        }

        /// <summary>
        /// Source for SupportedIndicators, stored with the LED. When null, GetSupportedIndicators
        /// leaves the collection unchanged.
        /// </summary>
        [JsonProperty]
        private List<IIndicator> indicatorList { get; set; }
        /// <summary>
        /// Rebuilt by GetSupportedIndicators from indicatorList, sorted by IndicatorType.
        /// </summary>
        public ObservableCollection<IIndicator> SupportedIndicators
        {
            get { return _supportedIndicators; }
            set
            {
                SetProperty(ref _supportedIndicators, value);
            }
        }

        /// <summary>
        /// While SupportedIndicators is still null, for example during JSON loading, the else
        /// branch stores the value as given. Once the collection exists, value serves only as a
        /// key: the collection's own instance of the same IndicatorType is stored instead.
        /// </summary>
        [JsonProperty]
        public IIndicator SelectedIndicator
        {
            get { return _selectedIndicator; }
            set
            {
                // Name is not serialized, so it is filled from LedType the first time an indicator
                // is set.
                if (Name == null)
                {
                    this.Name = GetLedName();
                }

                if (this.SupportedIndicators != null)
                {
                    // If no supported indicator has value's IndicatorType, the selection becomes
                    // null and the type checks below fall through. value itself must not be null
                    // here, because its IndicatorType is read.
                    SetProperty(ref _selectedIndicator, SupportedIndicators.FirstOrDefault(p => p.IndicatorType.Equals(value.IndicatorType)));
                    // Reset on every selection; only the power-limit branch below turns it back
                    // on.
                    _gradient = false;

                    if (_selectedIndicator != null && _selectedIndicator.IndicatorType == IndicatorType.PowerState)
                    {
                        // A newly chosen power-state indicator always starts at s0.
                        // GetPowerStateCurrentColor then copies the s0 colour into SelectedColor.
                        _currentPowerOption = PowerStateOptions.s0;
                        GetPowerStateCurrentColor();

                        // The cast follows ColorType, as in InitiatesIndicator: SingleColor pairs
                        // with PowerStateIndicator_Single and any other type with
                        // PowerStateIndicator_Multi. The single form has no ready mode or S5, so
                        // those flags are forced false.
                        if (ColorType == ColorType.SingleColor)
                        {
                            PowerStateIndicator_Single p = (PowerStateIndicator_Single) SelectedIndicator;

                            S0Supported = p.S0Supported;
                            S3Supported = p.S3Supported;
                            ReadyModeSupported = false;
                            S5Supported = false;
                        }
                        else
                        {
                            PowerStateIndicator_Multi p = (PowerStateIndicator_Multi) SelectedIndicator;

                            S0Supported = p.S0Supported;
                            S3Supported = p.S3Supported;
                            ReadyModeSupported = p.ReadyModeSupported;
                            S5Supported = p.S5Supported;
                        }
                    }
                    else
                    {
                        _currentPowerOption = PowerStateOptions.none;

                        if (_selectedIndicator != null && _selectedIndicator.IndicatorType == IndicatorType.PowerLimit)
                        {

                            // For power limit, ControlItems is replaced by a one-item list built
                            // from ControlItem(0, 1, true).
                            ControlItems = new List<ControlItem>()
                            {
                                new ControlItem(0,1,true),

                            };

                            _gradient = true;
                        }
                    }

                    // Runs only after SetInterfaces has supplied the aggregator, so setting the
                    // indicator during deserialization does not reach ChangeLed.
                    if (_events != null)
                    {
                        ChangeLed();
                    }
                }
                else
                {
                    // Without a collection to match against, only the gradient flag is derived
                    // from the given indicator's type.
                    SetProperty(ref _selectedIndicator, value);
                    SetGradient();
                }
            }
        }

        /// <summary>
        /// Callers assign a new list rather than editing this one, so SetProperty sees a different
        /// reference and raises PropertyChanged.
        /// </summary>
        public List<ControlItem> ControlItems
        {
            get { return _controlItems; }
            set
            {
                SetProperty(ref _controlItems, value);
            }
        }

        public ControlItem SelectedFrequency
        {
            get { return _selectedFrequency; }
            set
            {
                // If the same item is set again, SetProperty raises nothing, so the explicit
                // RaisePropertyChanged below still notifies bindings. UpdateControlItems copies
                // the value into the indicator before the publish.
                SetProperty(ref _selectedFrequency, value);
                if (_events != null)
                {
                    UpdateControlItems();
                    RaisePropertyChanged(nameof(SelectedFrequency));
                    _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
                }
            }
        }

        public ControlItem SelectedBehavior
        {
            get { return _selectedBehavior; }
            set
            {
                // A picked behaviour goes into the behaviour setting of the indicator and power
                // state shown, where it has one.
                ControlItem setting = value == null ? null : GetSetting(GetSettingIndexes().Behavior);
                // When a matching setting exists, the picked value is copied into it and the
                // setting object itself becomes the stored selection, not the picked item.
                if (setting != null)
                {
                    setting.Value = value.Value;
                    value = setting;
                }
                SetProperty(ref _selectedBehavior, value);

                if (_events != null)
                {
                    UpdateControlItems();

                    // Power-limit pickers depend on the control item at index 0, where value 0
                    // gives fixed green and red, so the pickers are rebuilt after a behaviour
                    // change.
                    if (this.SelectedIndicator.IndicatorType == IndicatorType.PowerLimit)
                    {
                        this.GetSelectedColors();
                    }

                    _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
                }
            }
        }

        public PowerStateOptions CurrentPowerOption
        {
            get { return _currentPowerOption; }
            set
            {
                // SelectedIndicator must be set before this is written. Only a power-state
                // indicator accepts a new option; any other indicator keeps none. The order
                // matters: the colour of the new state is read first, then behaviour and
                // frequency, then the UI is refreshed.
                if (this.SelectedIndicator.IndicatorType == IndicatorType.PowerState)
                {
                    SetProperty(ref _currentPowerOption, value);
                    GetPowerStateCurrentColor();
                    SetBehaviorAndFrequency();
                    RefreshUi();
                }
                else
                {
                    _currentPowerOption = PowerStateOptions.none;
                }
                // Publishes in both branches, including when the option was forced to none.
                if (_events != null)
                    _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
            }
        }

        public LedType Lightup
        {
            get { return _lightup; }
            set
            {
                SetProperty(ref _lightup, value);
            }
        }

        /// <summary>
        /// Serialized. SetLedPreviousColor writes the backing field without raising a change
        /// notification.
        /// </summary>
        [JsonProperty]
        public Color PreviousColor
        {
            get { return _previousColor; }
            set
            {
                SetProperty(ref _previousColor, value);
            }
        }

        /// <summary>
        /// Main colour. GetSelectedColors sets it from picker 0, and InitializeColor sets it to the
        /// colour just encoded.
        /// </summary>
        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                SetProperty(ref _selectedColor, value);
            }
        }

        /// <summary>
        /// Serialized. Panther changes how InitializeColor encodes RGB colours and forces
        /// S0Supported in InitiatesIndicator.
        /// </summary>
        [JsonProperty]
        public NucType nucType
        {
            get { return _nucType; }
            set
            {
                SetProperty(ref _nucType, value);
            }
        }

        /// <summary>
        /// Four pickers, replaced as a whole by GetSelectedColors. For power states, slot 0 holds
        /// S0, 1 holds S3, 2 ready mode and 3 S5. It is an auto-property, so code that changes it
        /// raises PropertyChanged itself.
        /// </summary>
        public ObservableCollection<WmiColorPickerData> SelectedColors { get; set; }

        #region UI LOGIC
        public DelegateCommand IncreaseFrequency
        {
            get { return _increaseFrequency; }
            set
            {
                SetProperty(ref _increaseFrequency, value);
            }
        }

        public DelegateCommand DecreaseFrequency
        {
            get { return _decreaseFrequency; }
            set
            {
                SetProperty(ref _decreaseFrequency, value);
            }
        }

        /// <summary>
        /// HighlightLed and UnhighlightLed both run ToggleHighlight, so either one flips the state.
        /// </summary>
        public DelegateCommand HighlightLed
        {
            get { return _highlightLed; }
            set
            {
                SetProperty(ref _highlightLed, value);
            }
        }

        public DelegateCommand UnhighlightLed
        {
            get { return _unhighlightLed; }
            set
            {
                SetProperty(ref _unhighlightLed, value);
            }
        }

        public DelegateCommand UpdateUI
        {
            get { return _updateUI; }
            set
            {
                SetProperty(ref _updateUI, value);
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Creates the commands only. The services stay null until SetInterfaces, so nothing is
        /// published while Json.NET fills the properties.
        /// </summary>
        [JsonConstructor]
        public Led()
        {
            _currentPowerOption = PowerStateOptions.none;

            _highlightLed = new DelegateCommand(ToggleHighlight);
            _unhighlightLed = new DelegateCommand(ToggleHighlight);
            _updateUI = new DelegateCommand(RefreshUi);
            _increaseFrequency = new DelegateCommand(Increase);
            _decreaseFrequency = new DelegateCommand(Decrease);
        }

        /// <summary>
        /// Writes the field directly, so bindings on PreviousColor are not notified.
        /// </summary>
        public void SetLedPreviousColor(Color color)
        {
            _previousColor = color;
        }


        #region Color Logic
        /// <summary>
        /// Copies the colour stored for CurrentPowerOption into SelectedColor. Single indicators
        /// expose colours through Color and multi indicators through ColorSetting. Options a type
        /// lacks, such as none or ready mode on a single indicator, leave SelectedColor unchanged,
        /// and non-power-state indicators change nothing.
        /// </summary>
        private void GetPowerStateCurrentColor()
        {
            if (this.SelectedIndicator is PowerStateIndicator_Single)
            {
                PowerStateIndicator_Single pwr = this.SelectedIndicator as PowerStateIndicator_Single;

                switch (this.CurrentPowerOption)
                {
                    case PowerStateOptions.s0:
                        SelectedColor = pwr.S0.Color.CurrentColor;
                        break;
                    case PowerStateOptions.s3:
                        SelectedColor = pwr.S3.Color.CurrentColor;
                        break;
                }
            }
            else if (this.SelectedIndicator is PowerStateIndicator_Multi)
            {
                PowerStateIndicator_Multi pwr = this.SelectedIndicator as PowerStateIndicator_Multi;

                switch (this.CurrentPowerOption)
                {
                    case PowerStateOptions.s0:
                        SelectedColor = pwr.S0.ColorSetting.CurrentColor;
                        break;
                    case PowerStateOptions.s3:
                        SelectedColor = pwr.S3.ColorSetting.CurrentColor;
                        break;
                    case PowerStateOptions.readyMode:
                        SelectedColor = pwr.ReadyMode.ColorSetting.CurrentColor;
                        break;
                    case PowerStateOptions.s5:
                        SelectedColor = pwr.S5.ColorSetting.CurrentColor;
                        break;
                }
            }
        }

        /// <summary>
        /// gets the color(s) of the led
        /// </summary>
        public void GetSelectedColors()
        {
            // Builds four new pickers, each given Colors.Transparent, the gradient flag and
            // ColorChangeOccurred as its callback. Any pick in any of them therefore ends up in
            // ColorChangeOccurred. Slot 0 gets a SelectedColor, and the other slots get only a
            // PlaceholderColor.
            WmiColorPickerData cpd;
            WmiColorPickerData cpd2;
            WmiColorPickerData cpd3;
            WmiColorPickerData cpd4;

            ObservableCollection<WmiColorPickerData> TempSelectedColors = new ObservableCollection<WmiColorPickerData>();

            cpd = new WmiColorPickerData(0, true, _gradient, _colorMgr, Colors.Transparent, ColorChangeOccurred);
            cpd2 = new WmiColorPickerData(0, true, _gradient, _colorMgr, Colors.Transparent, ColorChangeOccurred);
            cpd3 = new WmiColorPickerData(0, true, _gradient, _colorMgr, Colors.Transparent, ColorChangeOccurred);
            cpd4 = new WmiColorPickerData(0, true, _gradient, _colorMgr, Colors.Transparent, ColorChangeOccurred);

            TempSelectedColors.Add(cpd);
            TempSelectedColors.Add(cpd2);
            TempSelectedColors.Add(cpd3);
            TempSelectedColors.Add(cpd4);

            // Assigned before filling so the branches below index into the new set. Bindings hear
            // of it only through the RaisePropertyChanged at the end.
            this.SelectedColors = TempSelectedColors;

            // one color set up
            if (SelectedIndicator is PowerStateIndicator_Single)
            {
                PowerStateIndicator_Single indicator = (PowerStateIndicator_Single)SelectedIndicator;
                if (S3Supported)
                {
                    // A stored black is replaced by blue in the indicator itself, not only in the
                    // picker, so reading colours can change the indicator's settings.
                    if (indicator.S3.Color.CurrentColor == Colors.Black)
                    {
                        indicator.S3.Color.CurrentColor = Colors.Blue;
                    }

                    SelectedColors[1].PlaceholderColor = indicator.S3.Color.CurrentColor;
                }

                if (S0Supported)
                {
                    if (indicator.S0.Color.CurrentColor == Colors.Black)
                    {
                        indicator.S0.Color.CurrentColor = Colors.Blue;
                    }
                    this.SelectedColors[0].SelectedColor = indicator.S0.Color.CurrentColor;
                }
            }

            // two color set up
            else if (SelectedIndicator is PowerStateIndicator_Multi)
            {
                PowerStateIndicator_Multi indicator = (PowerStateIndicator_Multi)SelectedIndicator;
                if (S5Supported)
                {
                    if (indicator.S5.ColorSetting.CurrentColor == Colors.Black)
                    {
                        indicator.S5.ColorSetting.CurrentColor = Colors.Blue;
                    }
                    SelectedColors[3].PlaceholderColor = indicator.S5.ColorSetting.CurrentColor;
                }

                if (ReadyModeSupported)
                {
                    if (indicator.ReadyMode.ColorSetting.CurrentColor == Colors.Black)
                    {
                        indicator.ReadyMode.ColorSetting.CurrentColor = Colors.Blue;
                    }
                    SelectedColors[2].PlaceholderColor = indicator.ReadyMode.ColorSetting.CurrentColor;
                }

                if (S3Supported)
                {
                    if (indicator.S3.ColorSetting.CurrentColor == Colors.Black)
                    {
                        indicator.S3.ColorSetting.CurrentColor = Colors.Blue;
                    }
                    SelectedColors[1].PlaceholderColor = indicator.S3.ColorSetting.CurrentColor;
                }

                if (S0Supported)
                {
                    if (indicator.S0.ColorSetting.CurrentColor == Colors.Black)
                    {
                        indicator.S0.ColorSetting.CurrentColor = Colors.Blue;
                    }
                    SelectedColors[0].SelectedColor = indicator.S0.ColorSetting.CurrentColor;
                }
            }

            // check if PowerLimit Indicator 
            else if (SelectedIndicator is PowerLimitIndicator_Multi)
            {
                PowerLimitIndicator_Multi indicator = (PowerLimitIndicator_Multi)this.SelectedIndicator;

                List<ControlItem> control = indicator.GetControlItems();

                // Checks the value of the control item with index 0. Value 0 shows green over red;
                // any other value shows the indicator's own colour with a black placeholder.
                if (control.Find(i => i.Index == 0).Value == 0)
                {
                    SelectedColors[1].PlaceholderColor = Colors.Red;
                    SelectedColors[0].SelectedColor = Colors.Green;
                }
                else
                {
                    SelectedColors[1].PlaceholderColor = Colors.Black;
                    this.SelectedColors[0].SelectedColor = indicator.ColorSetting.CurrentColor;
                }
            }

            // all other indicator types fall into here.
            else if (!(SelectedIndicator is SoftwareIndicator_Multi))
            {
                SelectedColors[0].SelectedColor = SelectedIndicator.ColorSetting.CurrentColor;
            }

            // set the selected color to the main color
            SelectedColor = SelectedColors[0].SelectedColor;

            RaisePropertyChanged(nameof(SelectedColors));
        }

        /// <summary>
        /// Encodes a colour into the selected indicator's control items. The power state, or the
        /// indicator type when the option is none, picks the byte positions. Example: s3 on a
        /// non-Panther RGB LED with colour (255, 128, 0) writes 255 to index 9, 128 to index 10 and
        /// 0 to index 11. Only indexes already present in the indicator's list are updated. Any
        /// early return leaves the items, SelectedColor and ColorSetting untouched.
        /// </summary>
        private void InitializeColor(Color color, PowerStateOptions option = PowerStateOptions.none)
        {
            byte controlByteRed;
            byte controlByteGreen;
            byte controlByteBlue;

            // set the control byte indexes for power states
            if (option == PowerStateOptions.s0)
            {
                controlByteRed = 3;
                controlByteGreen = 4;
                controlByteBlue = 5;
            }
            else if (option == PowerStateOptions.s3)
            {
                controlByteRed = 9;
                controlByteGreen = 10;
                controlByteBlue = 11;
            }
            else if (option == PowerStateOptions.readyMode)
            {
                controlByteRed = 15;
                controlByteGreen = 16;
                controlByteBlue = 17;
            }
            else if (option == PowerStateOptions.s5)
            {
                controlByteRed = 21;
                controlByteGreen = 22;
                controlByteBlue = 23;
            }
            else if (option == PowerStateOptions.none)
            {
                // With no power state, the indicator type picks the positions. Types not listed
                // here, such as Disable, or PowerState with option none, return without changes.
                switch (SelectedIndicator.IndicatorType)
                {
                    case IndicatorType.Ethernet:
                        controlByteRed = 2;
                        controlByteGreen = 3;
                        controlByteBlue = 4;
                        break;
                    case IndicatorType.PowerLimit:
                        controlByteRed = 2;
                        controlByteGreen = 3;
                        controlByteBlue = 4;
                        break;
                    case IndicatorType.Software:
                        controlByteRed = 3;
                        controlByteGreen = 4;
                        controlByteBlue = 5;
                        break;
                    case IndicatorType.HddActivity:
                        controlByteRed = 1;
                        controlByteGreen = 2;
                        controlByteBlue = 3;
                        break;
                    case IndicatorType.Wifi:
                        controlByteRed = 1;
                        controlByteGreen = 2;
                        controlByteBlue = 3;
                        break;
                    default:
                        return;
                }
            }
            else
            {
                return;
            }

            // This is the indicator's own list, so the loop below changes the indicator in place.
            var controlItems = SelectedIndicator.ControlItems;

            List<ControlItem> newControlItems = new List<ControlItem>();

            switch (ColorType)
            {
                // Dual-colour types write a single byte at the red position: 0 for
                // ColorTypes.DualColor.ColorBlue, 1 for ColorWhiteAmber, and 255 for any other
                // colour. DualWhite gives the same results; its extra break skips nothing.
                case ColorType.DualAmber:
                    if (color == ColorTypes.DualColor.ColorBlue)
                    {
                        newControlItems.Add(new ControlItem(controlByteRed, 0));
                    }
                    else if (color == ColorTypes.DualColor.ColorWhiteAmber)
                    {
                        newControlItems.Add(new ControlItem(controlByteRed, 1));
                    }
                    else
                    {
                        newControlItems.Add(new ControlItem(controlByteRed, 255));
                    }
                    break;

                case ColorType.DualWhite:
                    if (color == ColorTypes.DualColor.ColorBlue)
                    {
                        newControlItems.Add(new ControlItem(controlByteRed, 0));
                    }
                    else if (color == ColorTypes.DualColor.ColorWhiteAmber)
                    {
                        newControlItems.Add(new ControlItem(controlByteRed, 1));
                        break;
                    }
                    else
                    {
                        newControlItems.Add(new ControlItem(controlByteRed, 255));
                    }
                    break;

                case ColorType.RGB:
                    // Panther writes one byte per colour at the red position: Red 1, Orange 2,
                    // Yellow 3, Green 4, Blue 5, Indigo 6, Violet 7 and White 8. Blue becomes 0
                    // for a power-state indicator on the power-button LED. The one listed ARGB
                    // value also maps to 1, and any other colour falls back to 5.
                    if (nucType == NucType.Panther) {
                        if (color == Colors.Red) {
                            newControlItems.Add(new ControlItem(controlByteRed, 1));
                        } else if (color == Colors.Orange) {
                            newControlItems.Add(new ControlItem(controlByteRed, 2));
                        } else if (color == Colors.Yellow) {
                            newControlItems.Add(new ControlItem(controlByteRed, 3));
                        } else if (color == Colors.Green) {
                            newControlItems.Add(new ControlItem(controlByteRed, 4));
                        } else if (color == Colors.Blue) {
                            if (SelectedIndicator.IndicatorType == IndicatorType.PowerState && this.LedType == LedType.PowerButton) {
                                newControlItems.Add(new ControlItem(controlByteRed, 0));
                            } else {
                                newControlItems.Add(new ControlItem(controlByteRed, 5));
                            }
                        } else if (color == Colors.Indigo) {
                            newControlItems.Add(new ControlItem(controlByteRed, 6));
                        } else if (color == Colors.Violet) {
                            newControlItems.Add(new ControlItem(controlByteRed, 7));
                        } else if (color == Colors.White) {
                            newControlItems.Add(new ControlItem(controlByteRed, 8));
                        }  else if (color == Color.FromArgb(255, 255, 194, 0)) {
                            newControlItems.Add(new ControlItem(controlByteRed, 1));
                        } else {
                            newControlItems.Add(new ControlItem(controlByteRed, 5));    
                        }
                    }
                    else {
                        // Other RGB LEDs write each component at its own position. Example:
                        // Ethernet with option none and colour (10, 20, 30) gives index 2 = 10,
                        // index 3 = 20, index 4 = 30.
                        newControlItems.Add(new ControlItem(controlByteRed, color.R));
                        newControlItems.Add(new ControlItem(controlByteGreen, color.G));
                        newControlItems.Add(new ControlItem(controlByteBlue, color.B));
                    }
                    break;

                default:
                    return;
            }

                
            // Items are matched by Index, and only the first matching item takes the value. A new
            // item with no matching index is dropped, not added.
            foreach (var controlItem in newControlItems)
            {
                foreach (var item in controlItems)
                {
                    if (controlItem.Index == item.Index)
                    {
                        item.Value = controlItem.Value;
                        break;
                    }
                }
            }

            // A new list makes ControlItems raise its change, while its elements remain the
            // indicator's own item objects.
            this.ControlItems = new List<ControlItem>(controlItems);
            SelectedColor = color;
            // The colour is kept both on the Led and in the indicator's ColorSetting, which is
            // where GetSelectedColors reads it later.
            SelectedIndicator.ColorSetting.CurrentColor = color;
        }


        /// <summary>
        /// Sets gradient on color picker
        /// </summary>
        public void SetGradient()
        {
            // Error, Ethernet, PowerState, Wifi, HddActivity and Disable give no gradient;
            // PowerLimit and Software give one. Any other type keeps the current flag. The flag
            // only affects pickers built afterwards by GetSelectedColors.
            switch (SelectedIndicator.IndicatorType)
            {
                case IndicatorType.Error:
                case IndicatorType.Ethernet:
                case IndicatorType.PowerState:
                case IndicatorType.Wifi:
                case IndicatorType.HddActivity:
                case IndicatorType.Disable:
                    _gradient = false;

                    break;
                case IndicatorType.PowerLimit:
                case IndicatorType.Software:
                    _gradient = true;

                    break;
            }
        }

        #endregion

        #endregion

        #region private methods
        /// <summary>
        /// Call this after deserialization. SelectedIndicator must already be set, because the
        /// thread reads its control items. The method returns before setup finishes, and the
        /// property changes raised by setup come from the background thread.
        /// </summary>
        public void SetInterfaces(IEventAggregator events, IColorManager colorMgr, CpuServiceClient client, NucLedManager ledService)
        {
            _ledService = ledService;
            _events = events;
            _colorMgr = colorMgr;
            _client = client;

            new Thread(() =>
            {
                    // Repeats the setter's power-state setup: s0 and the support flags, which
                    // GetSelectedColors needs next.
                    if (this._selectedIndicator != null && this._selectedIndicator.IndicatorType == IndicatorType.PowerState)
                    {
                        this._currentPowerOption = PowerStateOptions.s0;

                        if (ColorType == ColorType.SingleColor)
                        {
                            PowerStateIndicator_Single p = (PowerStateIndicator_Single)SelectedIndicator;

                            S0Supported = p.S0Supported;
                            S3Supported = p.S3Supported;
                            ReadyModeSupported = false;
                            S5Supported = false;
                        }
                        else
                        {
                            PowerStateIndicator_Multi p = (PowerStateIndicator_Multi)SelectedIndicator;

                            S0Supported = p.S0Supported;
                            S3Supported = p.S3Supported;
                            ReadyModeSupported = p.ReadyModeSupported;
                            S5Supported = p.S5Supported;
                        }
                    }

                    // Written to the field, so no notification fires until RefreshUi. The order
                    // matters: colours need the flags set above, GetSupportedIndicators then
                    // reselects through the setter with _events already set, and behaviour and
                    // frequency are read last.
                    _controlItems = SelectedIndicator.GetControlItems();
                    GetSelectedColors();
                    GetSupportedIndicators();
                    SetBehaviorAndFrequency();

                    RefreshUi();
            })
            { IsBackground = true}.Start();

        }

        /// <summary>
        /// MemberwiseClone is shallow. The copy shares indicators, collections, services and
        /// command objects with the original, and those commands still call the original Led's
        /// methods.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Does nothing when indicatorList is null. Otherwise it rebuilds SupportedIndicators
        /// sorted by IndicatorType, gives each indicator the colour manager and aggregator, then
        /// reselects so SelectedIndicator becomes the collection's instance of its current type.
        /// SelectedIndicator must be non-null for that lookup.
        /// </summary>
        public void GetSupportedIndicators()
        {
            if (this.indicatorList != null)
            {
                ObservableCollection<IIndicator> items = new ObservableCollection<IIndicator>();

                // get back supported indicators
                var indicators = this.indicatorList.OrderBy(Indicator => Indicator.IndicatorType);
                foreach (IIndicator item in indicators)
                {
                    items.Add(item);
                }

                SupportedIndicators = items;

                foreach (var item in SupportedIndicators)
                {
                    item.SetInterfaces(_colorMgr, _events);
                }

                // Goes through the full setter, so power-state setup, gradient and ChangeLed run
                // again. The explicit raise below covers the case where the setter stored the same
                // instance and SetProperty stayed silent.
                this.SelectedIndicator = SupportedIndicators.FirstOrDefault(p => p.IndicatorType.Equals(SelectedIndicator.IndicatorType));
                RaisePropertyChanged(nameof(SelectedIndicator));
            }
        }

        #region UI Methods

        #region Frequency and Behavior logic
        /// <summary>
        /// Changes the frequency item's Value in place and does not replace the item, so
        /// SelectedFrequency's setter never runs. The explicit RaisePropertyChanged is what updates
        /// bindings. The publish needs _events from SetInterfaces.
        /// </summary>
        private void Increase()
        {
            // just in case user clicks Increase and Decrease at the same time....
            if (this._processingChanges)
            {
                return;
            }
            this._processingChanges = true;

            // adjust number
            if (SelectedFrequency != null)
            {
                // With no frequency selected, the behaviour is still written and the change still
                // published.
                SelectedFrequency.Value += 1;
            }

            UpdateControlItems();
            RaisePropertyChanged(nameof(SelectedFrequency));
            _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
            this._processingChanges = false;
        }

        /// <summary>
        /// Mirrors Increase with a step of minus one and the same guard flag.
        /// </summary>
        private void Decrease()
        {

            if (this._processingChanges)
            {
                return;
            }
            this._processingChanges = true;

            // adjust number
            if (SelectedFrequency != null)
            {
                SelectedFrequency.Value -= 1;
            }

            UpdateControlItems();
            RaisePropertyChanged(nameof(SelectedFrequency));
            _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
            this._processingChanges = false;

        }

        /// <summary>
        /// Uses the same type lookup as the setter but writes the field directly, so none of the
        /// setter's power-state, gradient or ChangeLed work runs; only notifications are raised.
        /// SupportedIndicators and SelectedIndicator must both be set.
        /// </summary>
        public void GetIndicatorFromCollection()
        {
            this._selectedIndicator = this.SupportedIndicators.FirstOrDefault(p => p.IndicatorType.Equals(SelectedIndicator.IndicatorType));
            RaisePropertyChanged(nameof(SelectedIndicator));
            RaisePropertyChanged(nameof(SupportedIndicators));
        }
        #endregion

        #region Indicator logic

        /// <summary>
        /// Creates a new indicator of the appropriate type
        /// </summary>
        /// <param name="selected">Type of the indicator</param>
        /// <param name="controlItems">Control items of the indicator</param>
        /// <returns>Appropriately derived IIndicator</returns>
        public IIndicator InitiatesIndicator(IndicatorType selected, List<ControlItem> controlItems)
        {
            // Builds an indicator from control items. Only HddActivity and PowerState have
            // single-colour forms; the other types return null for SingleColor. Disable ignores
            // the items given and passes null.
            switch (selected)
            {
                case IndicatorType.Ethernet:
                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new EthernetIndicator_Multi(this.ColorType, controlItems);
                    }

                    break;
                case IndicatorType.HddActivity:

                    if (this.ColorType == ColorType.SingleColor)
                    {
                        return new HDDIndicator_Single(this.ColorType, controlItems);
                    }
                    else
                    {
                        return new HDDIndicator_Multi(this.ColorType, controlItems, nucType);
                    }

                case IndicatorType.PowerLimit:

                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new PowerLimitIndicator_Multi(this.ColorType, controlItems);
                    }

                    break;
                // Besides building the indicator, this copies its support flags and writes s0 to
                // the power-option field when S0 is supported, without a notification. Panther
                // LEDs get S0Supported true regardless of the indicator.
                case IndicatorType.PowerState:

                    if (this.ColorType == ColorType.SingleColor)
                    {
                        PowerStateIndicator_Single myIndicator = new PowerStateIndicator_Single(this.ColorType, controlItems);

                        S0Supported = myIndicator.S0Supported;
                        S3Supported = myIndicator.S3Supported;
                        ReadyModeSupported = false;
                        S5Supported = false;
                        if (S0Supported)
                        {
                            _currentPowerOption = PowerStateOptions.s0;
                        }
                        return myIndicator;
                    }
                    else
                    {
                        PowerStateIndicator_Multi myIndicator = new PowerStateIndicator_Multi(this.ColorType, controlItems, nucType, LedType);

                        if (nucType == NucType.Panther)
                        {
                            S0Supported = true;
                        } 
                        else
                        {
                            S0Supported = myIndicator.S0Supported;
                        }
                        S3Supported = myIndicator.S3Supported;
                        ReadyModeSupported = myIndicator.ReadyModeSupported;
                        S5Supported = myIndicator.S5Supported;

                        if (S0Supported)
                        {
                            _currentPowerOption = PowerStateOptions.s0;
                        }
                        return myIndicator;
                    }

                case IndicatorType.Software:

                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new SoftwareIndicator_Multi(this.ColorType, controlItems);
                    }
                    break;

                case IndicatorType.Wifi:

                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new WifiIndicator_Multi(ColorType, controlItems);
                    }
                    break;

                case IndicatorType.Disable:
                    return new DisableIndicator(this.ColorType, null);
            }

            return null;
        }

        public void ColorChangeOccurred(Color color)
        {
            // Which picker raised the change is not passed in, so the colour always lands on the
            // bytes chosen by CurrentPowerOption, or by indicator type when that is none.
            this.InitializeColor(color, this.CurrentPowerOption);
            RaisePropertyChanged(nameof(SelectedColor));
            RaisePropertyChanged(nameof(SelectedColors));

            if (_events != null)
            {
                _events.GetEvent<LedColorBehaviorChangeEvent>().Publish(this);
            }

            RefreshUi();
        }

        /// <summary>
        /// Creates a new indicator of the appropriate type
        /// </summary>
        /// <param name="selected">Type of the indicator</param>
        /// <param name="controlItems">BitArray representation of the indicator</param>
        /// <param name="color">Color of the indicator</param>
        /// <returns>Appropriately derived IIndicator</returns>
        private IIndicator GetIndicator(IndicatorType selected, BitArray controlItems, Color color)
        {
            // Builds an indicator from a BitArray and a colour, with the same type and colour
            // rules as InitiatesIndicator. For multi power-state indicators, only S0Supported is
            // copied here.
            switch (selected)
            {
                case IndicatorType.Ethernet:
                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new EthernetIndicator_Multi(this.ColorType, controlItems, color);
                    }

                    break;
                case IndicatorType.HddActivity:

                    if (this.ColorType == ColorType.SingleColor)
                    {
                        return new HDDIndicator_Single(this.ColorType, controlItems, color);
                    }
                    else
                    {
                        return new HDDIndicator_Multi(this.ColorType, controlItems, color);
                    }

                case IndicatorType.PowerLimit:

                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new PowerLimitIndicator_Multi(this.ColorType, controlItems, color);
                    }

                    break;
                case IndicatorType.PowerState:

                    if (this.ColorType == ColorType.SingleColor)
                    {
                        return new PowerStateIndicator_Single(this.ColorType, controlItems, color);
                    }
                    else
                    {

                        PowerStateIndicator_Multi myIndicator = new PowerStateIndicator_Multi(this.ColorType, controlItems, color);
                        S0Supported = myIndicator.S0Supported;

                        return myIndicator;
                    }

                case IndicatorType.Software:

                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new SoftwareIndicator_Multi(this.ColorType, controlItems, color);
                    }

                    break;

                case IndicatorType.Wifi:

                    if (this.ColorType != ColorType.SingleColor)
                    {
                        return new WifiIndicator_Multi(ColorType, controlItems, color);
                    }
                    break;

                case IndicatorType.Disable:
                    return new DisableIndicator(this.ColorType, controlItems);
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Binded to the highlight menu item, changes the Leds lightup property to its type, or the Error, 
        /// telling it to lightup white to stand out. Fired by both the HighlightLed and UnhighlightLed delegate commands properties
        /// </summary>
        private void ToggleHighlight()
        {
            // If LedType is itself Error, both branches yield Error and the LED never shows as
            // highlighted.
            if (_lightup == LedType.Error)
            {
                this._lightup = this.LedType;
            }
            else
            {
                _lightup = LedType.Error;
            }

            RaisePropertyChanged(nameof(Lightup));
        }

        private string GetLedName()
        {
            // Any LedType not listed falls to the default text.
            switch (LedType)
            {
                case LedType.Eyes:
                    return LedConstants.EYES_NAME;

                case LedType.Front1:
                    return LedConstants.FRONT1_NAME;

                case LedType.Front2:
                    return LedConstants.FRONT2_NAME;

                case LedType.Front3:
                    return LedConstants.FRONT3_NAME;

                case LedType.Skull:
                    return LedConstants.SKULL_NAME;

                case LedType.PowerButton:
                    return LedConstants.POWER_BUTTON_NAME;

                case LedType.Hdd:
                    return LedConstants.HDD_NAME;

                default:
                    return "";
            }
        }


        /// <summary>
        /// Update the control items based off property changes
        /// </summary>
        private void UpdateControlItems()
        {
            // Wifi indicators are skipped completely, so their items and ControlItems are left
            // alone.
            if (this.SelectedIndicator.IndicatorType != IndicatorType.Wifi)
            {
                // This is the indicator's own list, so the value changes and additions below
                // change the indicator directly.
                List<ControlItem> tempControlItems = this.SelectedIndicator.ControlItems;

                byte? behaviorByte;
                // Gives the default behaviour position: 0 for PowerState, HddActivity and
                // Software, and 1 for Ethernet and PowerLimit. Other types get null, which matches
                // no item.
                switch (this.SelectedIndicator.IndicatorType)
                {
                    case IndicatorType.PowerState:
                    case IndicatorType.HddActivity:
                    case IndicatorType.Wifi:
                    case IndicatorType.Software:
                        behaviorByte = 0;
                        break;
                    case IndicatorType.Ethernet:
                    case IndicatorType.PowerLimit:
                        behaviorByte = 1;
                        break;
                    default:
                        behaviorByte = null;
                        break;
                }

                bool behaviorFound = false;

                //loop thru control items for the indicator
                foreach (var item in tempControlItems)
                {
                    // check behavior

                    if (_selectedBehavior != null && _selectedBehavior.Index == item.Index)
                    {
                        item.Value = _selectedBehavior.Value;
                        behaviorFound = true;
                        break;
                    }
                    else if (item.Index == behaviorByte)
                    {
                        item.Value = 50;
                    }
                }

                if (!behaviorFound && _selectedBehavior != null)
                {
                    // The selected behaviour object itself is appended to the indicator's list,
                    // not a copy.
                    tempControlItems.Add(_selectedBehavior);
                }

                bool frequencyFound = false;

                // Frequency follows the same match-or-append rule but has no default value.
                foreach (var item in tempControlItems)
                {
                    if (_selectedFrequency != null && _selectedFrequency.Index == item.Index)
                    {
                        item.Value = _selectedFrequency.Value;
                        frequencyFound = true;
                        break;
                    }
                }

                if (!frequencyFound && _selectedFrequency != null)
                {
                    tempControlItems.Add(_selectedFrequency);
                }

                ControlItems = new List<ControlItem>(tempControlItems);
            }

        }

        public void RefreshUi()
        {
            // Changes no state; it re-raises PropertyChanged for all eight bound properties so the
            // view rereads values that were changed in place or written to fields.
            RaisePropertyChanged(nameof(SelectedColor));
            RaisePropertyChanged(nameof(SelectedColors));
            RaisePropertyChanged(nameof(SelectedIndicator));
            RaisePropertyChanged(nameof(IndicatorName));
            RaisePropertyChanged(nameof(SelectedBehavior));
            RaisePropertyChanged(nameof(SelectedFrequency));
            RaisePropertyChanged(nameof(CurrentPowerOption));
            RaisePropertyChanged(nameof(SupportedIndicators));
        }

        #endregion
        #endregion
    }
}
