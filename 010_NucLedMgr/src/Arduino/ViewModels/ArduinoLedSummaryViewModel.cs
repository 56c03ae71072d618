/*
 * Backs the chassis LED summary card. It reads the five chassis zones, the profile list and the
 * on/off state from the shared pattern manager and exposes them for binding. Most properties pass
 * straight through to that manager, so the view model holds little state of its own. It listens
 * for profile navigation, zone pattern changes and refresh requests, and answers each one by
 * raising change notifications so that bindings re-read the manager's current objects. Its two
 * commands either navigate to the detail view or publish the serial port error.
 */
using Infrastructure.Converters;
using Infrastructure.ErrorHandling;
using Infrastructure.Events;
using NucLedMgr.Arduino.Enums;
using NucLedMgr.Arduino.Events;
using NucLedMgr.Arduino.Interfaces;
using NucLedMgr.Arduino.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;

namespace NucLedMgr.Arduino.ViewModels
{
    public class ArduinoLedSummaryViewModel : BindableBase
    {
        private readonly IRegionManager _regionMgr;
        private readonly IEventAggregator _events;
        private readonly IArduinoPatternManager _patternMgr;
        private DelegateCommand _openDetailView;
        private DelegateCommand _openErrorMessageBox;
        
        public NucType NucType { get; set; }
        public ArduinoLedData PowerButton { get; set; }
        public ArduinoLedData FrontPanel { get; set; }
        public ArduinoLedData FrontConnectors { get; set; }
        public ArduinoLedData LeftSide { get; set; }
        public ArduinoLedData RightSide { get; set; }
        public ObservableCollection<LedProfile> Profiles { get => _patternMgr.Profiles; }
        /// <summary>
        /// Writes the choice into the pattern manager first and then notifies, so bindings read
        /// back whatever the manager now holds as current.
        /// </summary>
        public LedProfile SelectedProfile { get => _patternMgr.CurrentProfile; set { _patternMgr.CurrentProfile = value; RaisePropertyChanged(nameof(SelectedProfile)); } }
        public string SerialPortError => _patternMgr.SerialPortError;
        /// <summary>
        /// The setter raises no notification; bindings see a new value only when RefreshUi(bool)
        /// raises On.
        /// </summary>
        public bool On { get => _patternMgr.On; set { _patternMgr.On = value; } }
        public DelegateCommand OpenDetailView { get => _openDetailView; set => SetProperty(ref _openDetailView, value); }
        public DelegateCommand OpenErrorMessageBox { get => _openErrorMessageBox; set => SetProperty(ref _openErrorMessageBox, value); }
        public bool ShowIntelLogo { get; private set; }
        public BitmapSource? AppLogo { get; private set; }

        public ArduinoLedSummaryViewModel(IEventAggregator events, IRegionManager regionMgr, IArduinoPatternManager patternMgr, ICustomResourceManager resourceManager)
        {
            _regionMgr = regionMgr;
            _events = events;
            // Display the correct Chassis Logo
            var logo = resourceManager.AppLogo();
            // Intel shows the built-in logo and Custom puts its bitmap in AppLogo; any other key
            // leaves ShowIntelLogo false and AppLogo null.
            if (logo.Key == AppLogoType.Intel) ShowIntelLogo = true;
            else
            {
                ShowIntelLogo = false;
                if (logo.Key == AppLogoType.Custom) AppLogo = logo.Value;
            }

            // Set an instance of the patternMgr
            _patternMgr = patternMgr;
            NucType = _patternMgr.NucType;
            // Each zone property is looked up once here by its zone index and is null if the
            // manager has no zone with that index. Later refreshes only notify and do not look the
            // zones up again.
            PowerButton = _patternMgr.ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.Error);
            FrontPanel = _patternMgr.ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.Skull);
            FrontConnectors = _patternMgr.ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.BottomFront);
            LeftSide = _patternMgr.ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.BottomLeft);
            RightSide = _patternMgr.ArduinoZones.FirstOrDefault(x => x.Index == MonsterCoveZone.BottomRight);
             // The command fields are set directly rather than through the properties, so no
             // change notification is raised during construction.
             _openDetailView = new DelegateCommand(NavToDetailView);
            _openErrorMessageBox = new DelegateCommand(OpenErrorMessage);

            // Refresh UI Data On Profile Change and when a zone pattern changes
            _events.GetEvent<NavigateToProfilesView>().Subscribe(RefreshUi);
            // A pattern change names one zone, so only the matching property is re-notified rather
            // than all of them.
            _events.GetEvent<ArduinoZoneColorPatternChangeEvent>().Subscribe(UpdateUiPattern);
            // RefreshUi is overloaded, and each Subscribe binds the overload whose parameter
            // matches that event's payload type.
            _events.GetEvent<RefreshArduinoUiEvent>().Subscribe(RefreshUi);

            RaisePropertyChanged("LedsAvailable");
        }

        private void OpenErrorMessage()
        {
            // Reads SerialPortError from the pattern manager at the moment the command runs and
            // publishes it as a NoArduino error.
            ErrorHandler.PublishError(SerialPortError, ErrorType.NoArduino, true, true);
        }

        /// <summary>
        /// Refresh UI on Profile Load As It Causes Bindings To Be Refreshed
        /// Because The Bindings Are Using By Reference Not By Value
        /// </summary>
        private void RefreshUi()
        {
            RaisePropertyChanged(nameof(PowerButton));
            RaisePropertyChanged(nameof(FrontPanel));
            RaisePropertyChanged(nameof(FrontConnectors));
            RaisePropertyChanged(nameof(LeftSide));
            RaisePropertyChanged(nameof(RightSide));
            RaisePropertyChanged(nameof(SelectedProfile));
            RaisePropertyChanged("LedsAvailable");
        }

        /// <summary>
        /// Besides the zones and the profile, this overload also re-notifies On, SelectedZone and
        /// ArduinoZones.
        /// </summary>
        private void RefreshUi(bool Enabled)
        {
            RaisePropertyChanged(nameof(On));
            RaisePropertyChanged("ArduinoZones");
            RaisePropertyChanged(nameof(PowerButton));
            RaisePropertyChanged(nameof(FrontPanel));
            RaisePropertyChanged(nameof(FrontConnectors));
            RaisePropertyChanged(nameof(LeftSide));
            RaisePropertyChanged(nameof(RightSide));
            RaisePropertyChanged("ArduinoZones");
            RaisePropertyChanged("SelectedZone");
            RaisePropertyChanged(nameof(SelectedProfile));
            RaisePropertyChanged("LedsAvailable");
        }

        /// <summary>
        /// Zones other than the five listed fall through the switch and raise no notification.
        /// </summary>
        private void UpdateUiPattern(MonsterCoveZone Zone)
        {
            switch (Zone)
            {
                case MonsterCoveZone.Error: RaisePropertyChanged(nameof(PowerButton)); break;
                case MonsterCoveZone.Skull: RaisePropertyChanged(nameof(FrontPanel)); break;
                case MonsterCoveZone.BottomRight: RaisePropertyChanged(nameof(RightSide)); break;
                case MonsterCoveZone.BottomLeft: RaisePropertyChanged(nameof(LeftSide)); break;
                case MonsterCoveZone.BottomFront: RaisePropertyChanged(nameof(FrontConnectors)); break;
            }
        }

        /// <summary>
        /// Handle navigation to the DetailView when OpenDetailView DelegateCommand Is Called
        /// </summary>
        private void NavToDetailView()
        {
            // The card title is looked up from resources on each navigation and passed to
            // DetailView as the CardTitle parameter.
            NavigationParameters navParams = new NavigationParameters
            {
                { "CardTitle", ResourceDictionaryConverter.GetString("ChassisLedCardTitleString") }
            };
            _regionMgr.Regions["MainContentRegion"].RequestNavigate("DetailView", navParams);
            // ArduinoLedView is requested in the detail region only after DetailView has been
            // requested in the main region.
            _regionMgr.Regions["DetailContentRegion"].RequestNavigate("ArduinoLedView");
        }
    }
}
