/*
 * Presents the chassis LED summary card, which opens the detailed LED view. Its LED, On and
 * profile properties forward to the same settings manager and are refreshed by aggregator events.
 * LedErrorEvent is subscribed in every case. When the device type read at construction is not
 * Error, it also subscribes the loading, navigation, pattern, update, profile and processing
 * events and creates the command that navigates to the detail view. An Error type, either at
 * construction or from a later LedErrorEvent, leaves that command null.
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
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Infrastructure.Events;
using Infrastructure.Converters;
using System.Collections.Generic;


namespace NucLedMgr.WMI.ViewModels
{
    public class WmiLedSummaryViewModel : BindableBase
    {
        private readonly IRegionManager _regionMgr;
        private readonly IEventAggregator _events;

        private readonly ISettingsManager _settingsMgr;
        private readonly IColorManager _colorMgr;
        
        public Led PowerButton { get => _settingsMgr.PowerButton; set { } }
        public Led Front1 { get => _settingsMgr.Front1; set { } }
        public Led Front2 { get => _settingsMgr.Front2; set { } }
        public Led Front3 { get => _settingsMgr.Front3; set { } }
        public Led Skull { get => _settingsMgr.Skull; set { } }
        public Led Eyes { get => _settingsMgr.Eyes; set { } }
        public Led Hdd { get => _settingsMgr.Hdd; set { } }



        /// <summary>
        /// Same toggle as the detail page: clears ProcessComplete, then writes Disabled to the
        /// manager on a thread-pool task without raising On.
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
        /// <summary>
        /// Starts false and is set true in the constructor only on the non-error path.
        /// </summary>
        private bool _processComplete;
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


        public ObservableCollection<LedProfile> Profiles => _settingsMgr.Profiles;
        /// <summary>
        /// Forwards to the manager's current profile; the setter raises only "SelectedProfile".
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
            }
        }

        /// <summary>
        /// Starts from the manager's LedsLoaded flag and is updated by ChassisVisible.
        /// </summary>
        public bool LedsAvailable { get; set; }
        /// <summary>
        /// Copied from the manager at construction and changed afterwards only by LedError.
        /// </summary>
        public NucType NucType { get; set; }

        /// <summary>
        /// Null on the Error path, so the bound control has no command to run.
        /// </summary>
        private DelegateCommand _openDetailView;
        public DelegateCommand OpenDetailView 
        { 
            get
            {
                return _openDetailView;
            }

            set
            {
                SetProperty(ref _openDetailView, value);
            }
        }
        #region-----------------------    BrandLogo     -----------------------

        public bool ShowIntelLogo { get; private set; } = false;
        public BitmapSource AppLogo { get; private set; }
        #endregion-----------------------    BrandLogo     -----------------------









        public WmiLedSummaryViewModel(IEventAggregator events, IRegionManager regionMgr, ISettingsManager settingsMgr, IColorManager colorMgr, ICustomResourceManager resourceManager)
        {
            _regionMgr = regionMgr;
            _events = events;
            _settingsMgr = settingsMgr;
            _colorMgr = colorMgr;

            LedsAvailable = _settingsMgr.LedsLoaded;
            NucType = _settingsMgr.NucType;

            #region-----------------------    BrandLogo     -----------------------
            KeyValuePair<AppLogoType, BitmapSource> appLogo = resourceManager.AppLogo();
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

            // Subscribed on both paths and delivered on the UI thread.
            _events.GetEvent<LedErrorEvent>().Subscribe(LedError, ThreadOption.UIThread);
            if (NucType != NucType.Error)
            {
                _events.GetEvent<LedsLoadedEvent>().Subscribe(ChassisVisible, ThreadOption.UIThread);

                _openDetailView = new DelegateCommand(NavToDetailView);

                _events.GetEvent<NavigateToProfilesView>().Subscribe(RefreshUI);

                _events.GetEvent<LedColorBehaviorChangeEvent>().Subscribe(UpdateUiPattern);

                _events.GetEvent<UpdateUIEvent>().Subscribe(RefreshUI);
                _events.GetEvent<ProfileChangedEvent>().Subscribe(ChangeProfile);
                _events.GetEvent<ProcessingCompleteEvent>().Subscribe(EnableToggle);
                _processComplete = true;
            }
            else
            {
                // In the Error case no LED events are subscribed, and LedsAvailable is set true.
                LedsAvailable = true;
            }
        }
        private void EnableToggle(bool completed)
        {
            ProcessComplete = completed;
        }
        private void ChangeProfile(LedProfile newProf)
        {
            SelectedProfile = newProf;
        }
        
        /// <summary>
        /// Records the reported type, drops the navigation command and raises both names so the
        /// card switches its display.
        /// </summary>
        private void LedError(NucType nucType)
        {
            NucType = nucType;
            RaisePropertyChanged(nameof(NucType));
            OpenDetailView = null;
            RaisePropertyChanged(nameof(OpenDetailView));
        }

        /// <summary>
        /// Runs on the UI thread when LedsLoadedEvent arrives; shows or hides the chassis LEDs,
        /// then rereads every binding.
        /// </summary>
        private void ChassisVisible(bool b)
        {
            LedsAvailable = b;
            RaisePropertyChanged(nameof(LedsAvailable));
            RefreshUI();
        }

        /// <summary>
        /// Navigates the main region to DetailView with a card title taken from the resource
        /// string, then loads NucLedView into the detail content region, in that order. Regions and
        /// views are named by string.
        /// </summary>
        private void NavToDetailView()
        {
            var navParams = new NavigationParameters();
            navParams.Add("CardTitle", ResourceDictionaryConverter.GetString("ChassisLedCardTitleString"));
            
            _regionMgr.Regions["MainContentRegion"].RequestNavigate("DetailView", navParams);
            _regionMgr.Regions["DetailContentRegion"].RequestNavigate("NucLedView");
        }

        private void RefreshUI()
        {
            RaisePropertyChanged("PowerButton");
            RaisePropertyChanged("Skull");
            RaisePropertyChanged("Eyes");
            RaisePropertyChanged("Front1");
            RaisePropertyChanged("Front2");
            RaisePropertyChanged("Front3");
            // The names raised here must match the bound property names exactly.
            RaisePropertyChanged("Hdd");

            RaisePropertyChanged("LedsAvailable");
            RaisePropertyChanged("SelectedLed");
            RaisePropertyChanged(nameof(On));
            RaisePropertyChanged("SelectedProfile");
            RaisePropertyChanged("Profiles");
        }

        /// <summary>
        /// Only raises the zone name for the LED's type. Unlike the detail page, it neither
        /// refreshes the LED nor saves the profile. Placing default among the cases does not change
        /// matching.
        /// </summary>
        private void UpdateUiPattern(Led led)
        {
            switch (led.LedType)
            {
                case LedType.PowerButton:
                    RaisePropertyChanged("PowerButton");
                    break;
                default:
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
                case LedType.Hdd:
                    RaisePropertyChanged("Hdd");
                    break;
            }
        }
    }
}
