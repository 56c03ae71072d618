/*
 * Turns raw readings from the SDK service client into the per-component tables and gauges that the
 * monitor binds to. The constructor creates one SystemMonitorData per component in a fixed order
 * and subscribes UpdateData to MobileSystemDataChangeEvent. It then reports on
 * SysMonConnectionEvent whether the SDK client was obtained. UpdateData routes each SDK record by
 * its data type: battery records go through UpdateBatteryData, most others through
 * UpdateDataWithGauge, fan speeds through PublishFanData, and the one-off hardware record through
 * ParseSystemInfo and LocalizeSystemInfo. Usage and temperature are split out of the tables and
 * published on UsageDataEvent, so the matching SystemMonitorData can build its gauge. The CPU and
 * GPU name rows come from the hardware record, so that record has to be parsed before CPU and GPU
 * records can fill their panels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Infrastructure.Helpers;
using Infrastructure.Converters;
using Infrastructure.Events;
using Infrastructure.Models;
using MelbeLio.SystemMonitorService;
using Prism.Events;
using Prism.Logging;
using SystemMonitorMgr.Enums;
using SystemMonitorMgr.Events;
using UniwillSdkClient.Enums;
using UniwillSdkClient.UniwillService;
using UniwillSdkClient;
using UniwillSdkClient.Events;
using System.Linq;
using SystemMonitorMgr.Interfaces;
using UniwillSdkClient.Interfaces;

namespace SystemMonitorMgr.Models
{
    public class UniwillSystemMonitor : ISystemMonitor
    {
        #region Members

        /// <summary>
        /// Name rows built by ParseSystemInfo from the hardware record and appended to the iGpu,
        /// dGpu and CPU tables. LocalizeSystemInfo and UpdateData later replace their keys with
        /// localized labels.
        /// </summary>
        private OrderedKeyValuePair _igpuType;
        private OrderedKeyValuePair _dgpuType;
        private OrderedKeyValuePair _cpuType;
        private OrderedKeyValuePair _processorL2CacheSize;
        private readonly UniwillServiceClient _client;
        private readonly SystemMonitorData _battery;
        private readonly SystemMonitorData _hardwareFuelGauge;
        private readonly SystemMonitorData _cpu;
        private readonly SystemMonitorData _dgpu;
        private readonly SystemMonitorData _fan;
        private readonly SystemMonitorData _igpu;
        private readonly SystemMonitorData _memory;
        private readonly SystemMonitorData _network;
        private readonly SystemMonitorData _storageZero;
        private readonly SystemMonitorData _storageOne;
        private readonly SystemMonitorData _storageTwo;
        private readonly SystemMonitorData _storageThree;
        private readonly ILoggerFacade _logger;
        private readonly IEventAggregator _events;
        /// <summary>
        /// Set after the first HardwareInfo record, so any later hardware records are ignored.
        /// </summary>
        private bool _isSystemInfoInitialized;
        private readonly SystemMonitorData _systemInfo;
        /// <summary>
        /// Component names (iGpu, dGpu, CPU) found in the hardware record, keyed by component type.
        /// They are published with SystemComponentNamesEvent, and LocalizeSystemInfo uses them to
        /// decide which name rows to relabel.
        /// </summary>
        private readonly Dictionary<SystemDataType, string> SystemInformation;

        #endregion

        #region Constants

        /// <summary>
        /// Appended to an SDK key to form its resource lookup name; for example, key "Current" is
        /// shown with the text of resource "CurrentKey".
        /// </summary>
        private const string KEY = "Key";
        /// <summary>
        /// Already the localized text, not a resource name; UpdateBatteryData compares table labels
        /// against it to find the percentage row.
        /// </summary>
        private static readonly string PERCENT_KEY = ResourceDictionaryConverter.GetString("PercentKey");
        /// <summary>
        /// SDK values use '.' as the decimal separator, and it is swapped for the localized
        /// separator text before display.
        /// </summary>
        private const string DECIMAL_SEPARATOR = ".";
        private const string USAGE_KEY = "Usage";
        private const string TEMPERATURE_KEY = "Temperature";
        private const string KBPS_KEY = "Kbps";
        private const string GB_KEY = "GB";
        private const string MHZ_KEY = "Mhz";
        private const string KB_KEY = "KB";
        private const string MWH_KEY = "mWh";
        private const string DESIGN_VOLT_KEY = "DesignVoltage";
        private const string INDEX_KEY = "Index";
        private const string NAME_KEY = "Name";
        private const string TIME_REMAIN_KEY = "TimeRemaining";
        private const string ABNORMAL_KEY = "Abnormal";
        private const string CURRENT_KEY = "Current";
        private const string MINUTES_KEY = "Minutes";
        private const string HOURS_KEY = "Hours";
        private const string VOLTS_KEY = "Volts";
        private const string AMPS_KEY = "Amps";
        private const string MWH_UNIT_KEY = "MwhUnitKey";
        private const string PERC_KEY = "PercentKey";
        private const string KBS_UNIT_KEY = "KbpsUnitKey";
        private const string KB_UNIT_KEY = "KbUnitKey";
        private const string GB_UNIT_KEY = "GbUnitKey";
        private const string MGHZ_KEY = "Megahertz";
        private const string NORM_STR_KEY = "NormalString";
        private const string ABNORMAL_STR_KEY = "AbnormalString";
        private const string CHARGE_STR_KEY = "ChargingString";
        private const string CPU_FAN_SPEED_KEY = "CpuFanSpeed";
        private const string GPU_FAN_SPEED_KEY = "GpuFanSpeed";
        private const string IGPU_TYPE_KEY = "iGpuType";
        private const string DGPU_TYPE_KEY = "dGpuType";
        private const string CPU_TYPE_KEY = "ProcessorType";
        private const string L2_CACHE_SIZE_KEY = "ProcessorL2CacheSize";
        private const string DECIMAL_SEPARATOR_KEY = "DecimalSeperator";

        #endregion

        #region Properties

        /// <summary>
        /// Rebuilt by PublishFanData on every fan record, holding only fans whose speed parsed as
        /// an integer.
        /// </summary>
        public List<FanData> FanData { get; set; }
        public string CpuName { get; set; }
        public string GpuName { get; set; }

        public ObservableCollection<SystemMonitorData> Data { get; set; }

        /// <summary>
        /// Subscribed when the SDK client was obtained and the panels were created,
        /// FailedSDKConnection otherwise.
        /// </summary>
        public ClientState Subscribed { get; set; }

        #endregion

        #region Public Methods

        public UniwillSystemMonitor(ILoggerFacade logger, IEventAggregator events, IUniwillClient client)
        {
            // Assigned before the try so that Data is an empty collection, not null, if the SDK
            // connection fails.
            Data = new ObservableCollection<SystemMonitorData>();
            _logger = logger;
            _events = events;
            // Subscribed before the try, so the handler stays registered even when connecting to
            // the SDK fails.
            events.GetEvent<MobileSystemDataChangeEvent>().Subscribe(UpdateData);
            try
            {
                _client = client.Client;
                if (_client == null)
                {
                    // Any exception in this block, this one included, goes to the catch, which
                    // marks the connection as failed and logs it; the panel fields and the list
                    // built below may then stay unassigned.
                    throw new ArgumentNullException("Unable to connect to SDK");
                }
                _battery = new SystemMonitorData(SystemDataType.Battery, events.GetEvent<UsageDataEvent>());
                _hardwareFuelGauge = new SystemMonitorData(SystemDataType.HwFuelGauge, events.GetEvent<UsageDataEvent>());
                _cpu = new SystemMonitorData(SystemDataType.Cpu, events.GetEvent<UsageDataEvent>());
                _dgpu = new SystemMonitorData(SystemDataType.dGpu, events.GetEvent<UsageDataEvent>());
                _fan = new SystemMonitorData(SystemDataType.Fan, events.GetEvent<UsageDataEvent>());
                _igpu = new SystemMonitorData(SystemDataType.iGpu, events.GetEvent<UsageDataEvent>());
                _memory = new SystemMonitorData(SystemDataType.Memory, events.GetEvent<UsageDataEvent>());
                _network = new SystemMonitorData(SystemDataType.Network, events.GetEvent<UsageDataEvent>());
                _storageZero = new SystemMonitorData(SystemDataType.SSD0, events.GetEvent<UsageDataEvent>());
                _storageOne = new SystemMonitorData(SystemDataType.SSD1, events.GetEvent<UsageDataEvent>());
                _storageTwo = new SystemMonitorData(SystemDataType.SSD2, events.GetEvent<UsageDataEvent>());
                _storageThree = new SystemMonitorData(SystemDataType.SSD3, events.GetEvent<UsageDataEvent>());
                _systemInfo = new SystemMonitorData(SystemDataType.Hardware, events.GetEvent<UsageDataEvent>());
                SystemInformation = new Dictionary<SystemDataType, string>();
                // The order here is the order of Data. All panels share one UsageDataEvent and
                // each takes only readings of its own type.
                Data = new ObservableCollection<SystemMonitorData>
                {
                    _systemInfo,
                    _hardwareFuelGauge,
                    _fan,
                    _cpu,
                    _memory,
                    _igpu,
                    _dgpu,
                    _network,
                    _storageZero,
                    _storageOne,
                    _storageTwo,
                    _storageThree,
                    _battery
                };
                events.GetEvent<SubscribeEvent>().Publish(true);
                Subscribed = ClientState.Subscribed;
            }
            catch (Exception ex)
            {
                Subscribed = ClientState.FailedSDKConnection;
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
            // Published whether or not the connection worked, carrying the resulting state.
            events.GetEvent<SysMonConnectionEvent>().Publish(Subscribed);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Converts a battery record into display rows, giving each key its localized label and
        /// each value the localized decimal separator. Keys are checked before values.
        /// TimeRemaining -1 shows the charging text, and other values go through GetTimeString.
        /// Abnormal 0 shows the normal text, and anything else shows the abnormal text.
        /// DesignVoltage and Current get volt and amp units. Any other value containing mWh has
        /// that unit localized.
        /// </summary>
        private ObservableCollection<OrderedKeyValuePair> UpdateBatteryData(UniwillSdkClient.UniwillService.SystemMonitorData BatteryData)
        {
            var returnData = new ObservableCollection<OrderedKeyValuePair>();
            foreach (var data in BatteryData.Data)
            {
                var valueWithLocElements = data.Value;
                if(valueWithLocElements.Contains(DECIMAL_SEPARATOR))
                {
                    valueWithLocElements = valueWithLocElements.Replace(DECIMAL_SEPARATOR, ResourceDictionaryConverter.GetString( DECIMAL_SEPARATOR_KEY));
                }
                if (data.Key == TIME_REMAIN_KEY)
                {
                    if (valueWithLocElements == "-1")
                    {
                        returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), ResourceDictionaryConverter.GetString(CHARGE_STR_KEY)));
                    }
                    else
                    {
                        // GetTimeString parses the value with int.Parse, so a non-integer time
                        // throws here.
                        returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), GetTimeString(valueWithLocElements)));
                    }                   
                }
                else if (data.Key == ABNORMAL_KEY)
                {
                    if(valueWithLocElements == "0")
                    {
                        returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), ResourceDictionaryConverter.GetString(NORM_STR_KEY)));
                    }
                    else
                    {
                        returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), ResourceDictionaryConverter.GetString(ABNORMAL_STR_KEY)));
                    }                   
                }
                else if (data.Key == DESIGN_VOLT_KEY)
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY),valueWithLocElements + " " + ResourceDictionaryConverter.GetString(VOLTS_KEY)));
                }
                else if (data.Key == CURRENT_KEY)
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements + " " + ResourceDictionaryConverter.GetString(AMPS_KEY)));
                }
                else if (valueWithLocElements.Contains(MWH_KEY))
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements.Replace(MWH_KEY, ResourceDictionaryConverter.GetString(MWH_UNIT_KEY) )));
                }
                else
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements));
                }
            }
            // For remaining-capacity records, the percentage row leaves the table and drives the
            // gauge instead; fuel-gauge records keep all their rows.
            if (BatteryData.DataType == SysMonType.BatteryRemainingCapacity)
            {
                // Matches a label equal to the localized PercentKey text, which is what an SDK key
                // "Percent" becomes above, or the text looked up a second time from that localized
                // text.
                var percent = returnData.FirstOrDefault((x) => x.Key.Equals(PERCENT_KEY) || x.Key.Equals(ResourceDictionaryConverter.GetString(PERCENT_KEY)));
                if (percent != null)
                {
                    // int.Parse runs on the value after decimal localization, so a value such as
                    // "85" works while a non-integer value throws.
                    _events.GetEvent<BatteryStatusEvent>().Publish(int.Parse(percent.Value));
                    // The percentage is passed with no temperature. Only a non-null result is
                    // published, and only then is the battery reported as supported.
                    var usage = GenericSystemMonitor.GenerateUsageData(SystemDataType.Battery, null, percent.Value); 
                    if (usage != null)
                    {
                        _events.GetEvent<UsageDataEvent>().Publish( usage );
                        _events.GetEvent<BatterySupportedEvent>().Publish(true);
                    }
                }
                // When no row matched, percent is null and nothing is removed.
                returnData.Remove(percent);
            }
            return returnData;
        }

        /// <summary>
        /// Formats whole minutes as localized hours and minutes. For example, 135 gives 2, the
        /// HOURS_KEY text, 15 and the MINUTES_KEY text, and 45 gives 45 and the MINUTES_KEY text.
        /// Values below 60, negatives included, take the minutes-only form.
        /// </summary>
        private string GetTimeString(string minutesString)
        {
            var totalMinutes = int.Parse(minutesString);
            if (totalMinutes >= 60)
            {
                return (totalMinutes / 60).ToString() + " " + ResourceDictionaryConverter.GetString(HOURS_KEY) + " " + (totalMinutes % 60).ToString() + " " + ResourceDictionaryConverter.GetString(MINUTES_KEY);
            }
            else
            {
                return totalMinutes.ToString() + " " + ResourceDictionaryConverter.GetString(MINUTES_KEY);
            }
        }

        /// <summary>
        /// Splits one SDK record into a gauge reading and table rows. Usage, Temperature and Index
        /// are removed from the record's own dictionary, so the caller's record is changed; a
        /// missing entry leaves its variable null. Usage and temperature go to
        /// GenericSystemMonitor.GenerateUsageData, and when that returns a reading it goes out on
        /// UsageDataEvent for the panel of the same type. Every remaining entry becomes a row with
        /// a localized label, and AdditionalData rows are appended after them.
        /// </summary>
        private ObservableCollection<OrderedKeyValuePair> UpdateDataWithGauge(SystemDataType Type, UniwillSdkClient.UniwillService.SystemMonitorData Data, ObservableCollection<OrderedKeyValuePair> AdditionalData = null)
        {
            if (Data.Data.TryGetValue(USAGE_KEY, out string usageStr))
            {
                Data.Data.Remove(USAGE_KEY); 
            }
            if (Data.Data.TryGetValue(TEMPERATURE_KEY, out string temp))
            {
                Data.Data.Remove(TEMPERATURE_KEY); 
            }

            // Index only selects the storage panel, and UpdateData reads it before this call; it
            // is dropped here so it never shows as a row.
            if (Data.Data.TryGetValue(INDEX_KEY, out string indexStr))
            {
                Data.Data.Remove(INDEX_KEY);
            }

            var UsageData = GenericSystemMonitor.GenerateUsageData(Type, temp, usageStr);
            if (UsageData != null)
            {
                _events.GetEvent<UsageDataEvent>().Publish(UsageData);
            }

            var returnData = new ObservableCollection<OrderedKeyValuePair>();
            foreach (var data in Data.Data)
            {
                var valueWithLocElements = data.Value;
                if (valueWithLocElements.Contains(DECIMAL_SEPARATOR))
                {
                    valueWithLocElements = valueWithLocElements.Replace(DECIMAL_SEPARATOR, ResourceDictionaryConverter.GetString(DECIMAL_SEPARATOR_KEY));
                }
                // Only the first matching unit is localized, checked in the order Kbps, GB, Mhz,
                // MHz; for example, "1.5 GB" becomes 1, the localized separator, 5 and the
                // GbUnitKey text.
                if (valueWithLocElements.Contains(KBPS_KEY))
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements.Replace(KBPS_KEY, ResourceDictionaryConverter.GetString(KBS_UNIT_KEY))));
                }
                else if (valueWithLocElements.Contains(GB_KEY))
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements.Replace(GB_KEY, ResourceDictionaryConverter.GetString(GB_UNIT_KEY))));

                }
                else if (valueWithLocElements.Contains(MHZ_KEY))
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements.Replace(MHZ_KEY, ResourceDictionaryConverter.GetString(MGHZ_KEY))));
                }
                else if (valueWithLocElements.Contains("MHz"))
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements.Replace("MHz", ResourceDictionaryConverter.GetString(MGHZ_KEY))));
                }

                else
                {
                    returnData.Add(new OrderedKeyValuePair(ResourceDictionaryConverter.GetString(data.Key + KEY), valueWithLocElements));
                }
            }
            if (AdditionalData != null)
            {
                // The additional rows land after the SDK rows, which is why UpdateData moves the
                // name row to the front afterwards.
                returnData = (ObservableCollection<OrderedKeyValuePair>)returnData.AddRange(AdditionalData);
            }
            return returnData;
        }

        /// <summary>
        /// Routes each SDK record to its panel by data type and ignores records with no entries.
        /// Each panel gets a new Data collection rather than edits to the old one. After the
        /// switch, SystemMonitorDataChangeEvent and SystemComponentNamesEvent are published. The
        /// fan and hardware branches return early and skip this, while OS records and unmatched
        /// storage records publish without changing anything.
        /// </summary>
        private void UpdateData(UniwillSdkClient.UniwillService.SystemMonitorData data)
        {
            if(data.Data == null || data.Data.Count == 0)
            {
                return;
            }
            switch (data.DataType)
            {
                case SysMonType.BatteryFuelGauge:
                    _hardwareFuelGauge.Data = UpdateBatteryData(data);
                    break;

                case SysMonType.BatteryRemainingCapacity:
                    _battery.Data = UpdateBatteryData(data);
                    break;

                case SysMonType.Cpu:
                    // Appends the CPU name and L2 cache rows taken from the hardware record, which
                    // must have been parsed before a CPU record arrives so that these fields hold
                    // pairs.
                    _cpu.Data = UpdateDataWithGauge(SystemDataType.Cpu, data,
                        new ObservableCollection<OrderedKeyValuePair>() { _cpuType, _processorL2CacheSize });
                    // Moves the name row to the top and relabels it with the localized Name text.
                    // The key is set on the shared _cpuType object itself, so the new label stays
                    // on it for later updates.
                    _cpu.Data.Move(_cpu.Data.IndexOf(_cpuType), 0);
                    _cpu.Data[_cpu.Data.IndexOf(_cpuType)].Key = ResourceDictionaryConverter.GetString(NAME_KEY);
                    break;

                case SysMonType.DGpu:
                    _dgpu.Data = UpdateDataWithGauge(SystemDataType.dGpu, data, new ObservableCollection<OrderedKeyValuePair>() { _dgpuType });
                    _dgpu.Data.Move(_dgpu.Data.IndexOf(_dgpuType), 0);
                    _dgpu.Data[_dgpu.Data.IndexOf(_dgpuType)].Key = ResourceDictionaryConverter.GetString(NAME_KEY);
                    break;
                // Both discrete GPU record types fill the same dGpu panel, so whichever arrived
                // last is shown.
                case SysMonType.DGpu2:
                    _dgpu.Data = UpdateDataWithGauge(SystemDataType.dGpu, data, new ObservableCollection<OrderedKeyValuePair>() { _dgpuType });
                    _dgpu.Data.Move(_dgpu.Data.IndexOf(_dgpuType), 0);
                    _dgpu.Data[_dgpu.Data.IndexOf(_dgpuType)].Key = ResourceDictionaryConverter.GetString(NAME_KEY);
                    break;

                case SysMonType.Fan:
                    // Fan speeds have no panel table; they go out on FanStatusEvent, and the
                    // change events are skipped.
                    PublishFanData(data.Data);
                    return;

                case SysMonType.IGpu:
                    _igpu.Data = UpdateDataWithGauge(SystemDataType.iGpu, data, new ObservableCollection<OrderedKeyValuePair>() { _igpuType });
                    _igpu.Data.Move(_igpu.Data.IndexOf(_igpuType), 0);
                    _igpu.Data[_igpu.Data.IndexOf(_igpuType)].Key = ResourceDictionaryConverter.GetString(NAME_KEY);
                    break;

                case SysMonType.Memory:
                    _memory.Data = UpdateDataWithGauge(SystemDataType.Memory, data);
                    break;

                case SysMonType.Network:
                    _network.Data = UpdateDataWithGauge(SystemDataType.Network, data);
                    break;

                case SysMonType.OS:
                    break;

                case SysMonType.Storage:
                    // Index is read here, before UpdateDataWithGauge strips it. Indexes 0 to 3
                    // pick SSD0 to SSD3, and a missing or other index updates no panel.
                    var hasIndex = data.Data.TryGetValue(INDEX_KEY, out var storageIndex);
                    if (hasIndex)
                    {
                        if (storageIndex.Equals("0"))
                        {
                            _storageZero.Data = UpdateDataWithGauge(SystemDataType.SSD0, data);
                        }
                        else if (storageIndex.Equals("1"))
                        {
                            _storageOne.Data = UpdateDataWithGauge(SystemDataType.SSD1, data);
                        }
                        else if (storageIndex.Equals("2"))
                        {
                            _storageTwo.Data = UpdateDataWithGauge(SystemDataType.SSD2, data);
                        }
                        else if (storageIndex.Equals("3"))
                        {
                            _storageThree.Data = UpdateDataWithGauge(SystemDataType.SSD3, data);
                        }
                    }
                    break;

                case SysMonType.HardwareInfo:
                    // Only the first hardware record is used; later ones return without effect.
                    if (!_isSystemInfoInitialized)
                    {
                        ParseSystemInfo(data);
                        // ParseSystemInfo always sets _igpuType with the raw iGpuType key, so this
                        // check holds right after parsing and the labels are localized once.
                        if (_igpuType.Key == IGPU_TYPE_KEY) 
                        {
                            LocalizeSystemInfo();
                        }
                        _isSystemInfoInitialized = true;
                    }
                    return; //no data update for system info--removed from return data type enumerator.
            }
            // The same SystemInformation dictionary is sent every time, holding whatever names the
            // hardware record supplied.
            _events.GetEvent<SystemMonitorDataChangeEvent>().Publish();
            _events.GetEvent<SystemComponentNamesEvent>().Publish(SystemInformation);
        }

        /// <summary>
        /// Gives the name rows and the system info table their localized labels. Only components
        /// recorded in SystemInformation get a new name pair with the localized key and the same
        /// value. The others keep their raw key and possibly null value.
        /// </summary>
        private void LocalizeSystemInfo()
        {
            string iGpuKey = ResourceDictionaryConverter.GetString("iGpuTypeKey");
            string dGpuKey = ResourceDictionaryConverter.GetString("dGpuTypeKey");
            string cpuKey = ResourceDictionaryConverter.GetString("ProcessorTypeKey");
            string l2CacheSizeKey = ResourceDictionaryConverter.GetString("ProcessorL2CacheSizeKey");
            foreach (var newlyLocalizedType in SystemInformation.Keys)
            {
                switch (newlyLocalizedType)
                {
                    case SystemDataType.iGpu:
                        _igpuType = new OrderedKeyValuePair(iGpuKey, _igpuType.Value);
                        break;
                    case SystemDataType.dGpu:
                        _dgpuType = new OrderedKeyValuePair(dGpuKey, _dgpuType.Value);
                        // If dGpu readings have not filled the panel yet, the name row alone is
                        // shown so the panel is not empty; the next dGpu record replaces the whole
                        // table.
                        if(_dgpu.Data.Count == 0)
                        {
                            _dgpu.Data.Add(_dgpuType);
                        }
                        break;
                    case SystemDataType.Cpu:
                        _cpuType = new OrderedKeyValuePair(cpuKey, _cpuType.Value);
                        _processorL2CacheSize = new OrderedKeyValuePair(l2CacheSizeKey, _processorL2CacheSize.Value);
                        break;
                }
            }
            foreach(var pair in _systemInfo.Data)
            {
                // Each system info label is looked up from its raw key plus "Key"; this runs once
                // because UpdateData calls this method only for the first hardware record.
                pair.Key = ResourceDictionaryConverter.GetString(pair.Key + KEY);
            }
        }

        /// <summary>
        /// Pulls the iGpu, dGpu and CPU names and the L2 cache size out of the hardware record's
        /// dictionary, records the names it finds in SystemInformation, and builds the name pairs
        /// with raw keys. A missing entry still gets a pair, with a null value. The entries that
        /// remain are copied into new rows for the system info panel, and then the change and names
        /// events are published.
        /// </summary>
        private void ParseSystemInfo(UniwillSdkClient.UniwillService.SystemMonitorData data)
        {
            string iGpuType;
            var iGpuFound = data.Data.TryGetValue(IGPU_TYPE_KEY, out iGpuType);
            if (iGpuFound)
            {
                data.Data.Remove(IGPU_TYPE_KEY);
                SystemInformation[SystemDataType.iGpu] = iGpuType;
            }
            // Built even when no iGpu name was found, so _igpuType is not null after parsing and
            // the key check in UpdateData can read it.
            _igpuType = new OrderedKeyValuePair(IGPU_TYPE_KEY, iGpuType);

            string dGpuType;
            var dGpuFound = data.Data.TryGetValue(DGPU_TYPE_KEY, out dGpuType);
            if (dGpuFound)
            {
                data.Data.Remove(DGPU_TYPE_KEY);
                SystemInformation[SystemDataType.dGpu] = dGpuType;
            }
            _dgpuType = new OrderedKeyValuePair(DGPU_TYPE_KEY, dGpuType);

            string cpuType;
            var cpuFound = data.Data.TryGetValue(CPU_TYPE_KEY, out cpuType);
            if (cpuFound)
            {
                data.Data.Remove(CPU_TYPE_KEY);
                SystemInformation[SystemDataType.Cpu] = cpuType;
            }
            _cpuType = new OrderedKeyValuePair(CPU_TYPE_KEY, cpuType);

            if (data.Data.TryGetValue(L2_CACHE_SIZE_KEY, out string l2CacheSize))
            {
                data.Data.Remove(L2_CACHE_SIZE_KEY);
            }
            // The "KB" unit is swapped for the localized KbUnitKey text; a missing cache size
            // stays null.
            l2CacheSize = l2CacheSize?.Replace(KB_KEY, ResourceDictionaryConverter.GetString(KB_UNIT_KEY));
            _processorL2CacheSize = new OrderedKeyValuePair(L2_CACHE_SIZE_KEY, l2CacheSize);

            var rows = new ObservableCollection<OrderedKeyValuePair>();
            foreach (var pair in data.Data)
            {
                rows.Add(new OrderedKeyValuePair(pair.Key, pair.Value));
            }
            _systemInfo.Data = rows;

            _events.GetEvent<SystemMonitorDataChangeEvent>().Publish();
            _events.GetEvent<SystemComponentNamesEvent>().Publish(SystemInformation);
        }

        /// <summary>
        /// Collects the CPU and GPU fan speeds from a fan record and publishes them on
        /// FanStatusEvent. A value that does not parse as an invariant-culture integer, or a key
        /// other than CpuFanSpeed and GpuFanSpeed, leaves the type at None and is skipped. For
        /// example, CpuFanSpeed "2400" with GpuFanSpeed "n/a" gives one CpuFan entry of 2400. The
        /// list is published even when it is empty.
        /// </summary>
        private void PublishFanData(Dictionary<string, string> fanData)
        {
            FanData = new List<FanData>();
            foreach (var fan in fanData)
            {
                FanType fantype = FanType.None;
                if (int.TryParse(fan.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var val))
                {
                    switch (fan.Key)
                    {
                        case CPU_FAN_SPEED_KEY:
                            fantype = FanType.CpuFan;
                            break;

                        case GPU_FAN_SPEED_KEY:
                            fantype = FanType.GpuFan;
                            break;

                        default:
                            break;
                    }
                }
                if (fantype != FanType.None)
                {
                    FanData.Add(new FanData(fantype, val));
                }
            }
            _events.GetEvent<FanStatusEvent>().Publish(FanData);
        }

        #endregion
    }
}
