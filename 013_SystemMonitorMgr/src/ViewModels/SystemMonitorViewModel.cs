/*
 * View model for the system monitor screen, mirroring the injected ISystemMonitor into bindable
 * properties. The constructor copies the current fan list and runs UpdateData once. It then
 * subscribes to battery, data-change and fan events, so later snapshots arrive through
 * UpdateBattery, BatterySupported, UpdateData and UpdateFans. UpdateData merges the monitor's
 * containers into its own Data collection on the UI dispatcher and routes the hardware container
 * to DataHw. ReturnToMainView sends the main region back to the profiles view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using CustomizationMgr.Enums;
using CustomizationMgr.ViewModels;
using Infrastructure.Converters;
using Infrastructure.Events;
using Infrastructure.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Regions;
using SystemMonitorMgr.Events;
using SystemMonitorMgr.Interfaces;
using SystemMonitorMgr.Models;
using CustomizationMgr.Interfaces;
using SystemMonitorMgr.Enums;

namespace SystemMonitorMgr.ViewModels
{
    public class SystemMonitorViewModel : BaseDetailViewModel
    {
        private readonly IRegionManager _regionMgr;
        private readonly ISystemMonitor _monitor;
        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;
        private const IconType ICON_TYPE = IconType.Pin;
        /// <summary>
        /// Holds at most one container per Type; UpdateData replaces by Type instead of adding
        /// duplicates.
        /// </summary>
        private ObservableCollection<SystemMonitorData> _data;
        private List<FanData> _fans;
        private SystemMonitorData _dataHw;
        private const string MAIN_CONTENT_REGION = "MainContentRegion";
        private const string PROFILES_VIEW = "ProfilesView";
        private const string PERCENT_SYMBOL_KEY = "PercentSymbol";
        private const string BATTERY_PERCENT_STRING_PROPERTY_NAME = "BatteryPercentString";
        /// <summary>
        /// Resolved once in the constructor, so a later language change does not affect
        /// BatteryPercentString.
        /// </summary>
        private readonly string _localizedPercentString = null;
        public bool ShowLabel { get { return false; } }
        /// <summary>
        /// The value -1 marks that no battery reading has arrived yet.
        /// </summary>
        private int _batteryPercent = -1;
        private bool _isBatterySupported;


        /*
         *  Summary of Commands/Functions:
         *  NavBack - Functionality for back button, navigates back to main profiles view
        */
        public SystemMonitorViewModel(IRegionManager regionMgr, IEventAggregator events, ILoggerFacade logger, ISystemMonitor monitor, ICustomResourceManager resourceManager) : base(resourceManager, ICON_TYPE)
        {
            _regionMgr = regionMgr;
            _monitor = monitor;
            _events = events;
            _logger = logger;
            

            _returnToMainView = new DelegateCommand(NavBack);
            _data = new ObservableCollection<SystemMonitorData>();
            _dataHw = null;
            // Copied once here and may still be null if no fan update has arrived; later lists
            // come only through UpdateFans.
            _fans = monitor.FanData;
            _localizedPercentString = ResourceDictionaryConverter.GetString(PERCENT_SYMBOL_KEY);

            // Runs before the event subscriptions, so containers the monitor already filled are
            // shown at once.
            UpdateData();
            _events.GetEvent<BatteryStatusEvent>().Subscribe(UpdateBattery);
            _events.GetEvent<BatterySupportedEvent>().Subscribe(BatterySupported);
            _events.GetEvent<SystemMonitorDataChangeEvent>().Subscribe(UpdateData);
            _events.GetEvent<FanStatusEvent>().Subscribe(UpdateFans);
        }
        public ObservableCollection<SystemMonitorData> Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        public List<FanData> Fans
        {
            get { return _fans; }
            set { SetProperty(ref _fans, value); }
        }

        public SystemMonitorData DataHw
        {
            get { return _dataHw; }
            set { SetProperty(ref _dataHw, value); }
        }

        public int BatteryPercent
        {
            get { return _batteryPercent; }
            set { SetProperty(ref _batteryPercent, value); }
        }

        public string BatteryPercentString
        {
            // Computed from the backing field, so SetProperty on BatteryPercent does not notify
            // it; UpdateBattery raises it by name. The value 85 gives 85 followed by the localized
            // percent symbol, and -1 gives empty text.
            get { return (_batteryPercent == -1) ? "" : _batteryPercent + _localizedPercentString; }
        }

        public bool IsBatterySupported
        {
            get { return _isBatterySupported; }
            set { SetProperty(ref _isBatterySupported, value); }
        }

        /// <summary>
        /// Compares the exact runtime type, so a subclass of that monitor type gives false.
        /// </summary>
        public bool IsUniwill => _monitor.GetType() == typeof(UniwillSystemMonitor);

        private DelegateCommand _returnToMainView;
        public DelegateCommand ReturnToMainView
        {
            get => _returnToMainView;
            set => SetProperty(ref _returnToMainView, value);
        }

        /// <summary>
        /// RaisePropertyChanged forces a notification even when SetProperty sees the same list
        /// reference.
        /// </summary>
        private void UpdateFans(List<FanData> fanUpdate)
        {
            Fans = fanUpdate;
            RaisePropertyChanged(nameof(Fans));
        }

        private void UpdateData()
        {
            // Types not listed in either case, including any unexpected value, fall to default and
            // are ignored.
            foreach (SystemMonitorData d in _monitor.Data)
            {
                switch (d.Type)
                {
                    case SystemDataType.Battery:
                    case SystemDataType.Cpu:
                    case SystemDataType.dGpu:
                    case SystemDataType.iGpu:
                    case SystemDataType.HwFuelGauge:
                    case SystemDataType.Memory:
                    case SystemDataType.Network:
                    case SystemDataType.SSD0:
                    case SystemDataType.SSD1:
                    case SystemDataType.SSD2:
                    case SystemDataType.SSD3:
                    case SystemDataType.HDD0:
                        try
                        {
                            // Containers with empty Data are skipped, so a type appears only after
                            // its first populated snapshot. An existing entry of the same Type is
                            // replaced in place and keeps its position. Both changes go through
                            // Dispatcher.Invoke, which waits for the UI thread to apply them.
                            // Failures, such as a container whose Data is null, are logged and the
                            // loop continues.
                            if (d.Data.Count > 0)
                            {
                                if (!Data.Any(x => x.Type == d.Type)) Application.Current.Dispatcher.Invoke(() => { Data.Add(d); });
                                else Application.Current.Dispatcher.Invoke(() => { Data[Data.IndexOf(Data.FirstOrDefault(x => x.Type == d.Type))] = d; });
                            }
                        }
                        catch (System.Exception ex)
                        {
                            _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                        }
                        break;
                    case SystemDataType.Hardware:
                        try
                        {
                            // The hardware container goes to DataHw rather than Data, and only
                            // once it has rows.
                            if (d.Data.Count > 0)
                            {
                                DataHw = d;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                        }
                        break;
                    default:
                        break;
                }
            }
            // Raised unconditionally so bindings refresh even when only inner collections changed.
            RaisePropertyChanged(nameof(Data));
            RaisePropertyChanged(nameof(DataHw));
            RaisePropertyChanged(nameof(Fans));
        }

        private void UpdateBattery(int batteryPercent)
        {
            BatteryPercent = batteryPercent;
            RaisePropertyChanged(BATTERY_PERCENT_STRING_PROPERTY_NAME);
        }

        private void BatterySupported(bool isBatterySupported)
        {
            IsBatterySupported = isBatterySupported;
        }

        private void NavBack()
        {
            // After the navigation request, false is published on SysMonViewOpenedEvent.
            _regionMgr.Regions[MAIN_CONTENT_REGION].RequestNavigate(PROFILES_VIEW);
            _events.GetEvent<SysMonViewOpenedEvent>().Publish(false);
        }
    }
}
