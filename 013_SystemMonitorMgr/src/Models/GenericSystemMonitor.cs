/*
 * Turns each snapshot from the monitoring service into localized display rows and usage events.
 * The constructor builds one SystemMonitorData container per hardware category and exposes them in
 * Data. It subscribes to SystemMonitorDataEvent and starts the service client subscription on a
 * background task, which reports its outcome through SysMonConnectionEvent. Each incoming snapshot
 * flows through PublishNewData, which hands fan speeds and each snapshot section it reads to a
 * Populate method. Those methods rebuild their container's Data and SummaryData collections and
 * publish UsageDataEvent, BatteryStatusEvent or FanStatusEvent as values arrive.
 * SystemMonitorDataChangeEvent is published last, so listeners see all sections refreshed
 * together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Infrastructure.Converters;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Utilities;
using MelbeLio.SystemMonitor;
using MelbeLio.SystemMonitorService;
using Prism.Events;
using Prism.Logging;
using SystemMonitorMgr.Constants;
using SystemMonitorMgr.Events;
using SystemMonitorMgr.Enums;
using SystemMonitorMgr.Interfaces;

namespace SystemMonitorMgr.Models
{
    

    public class GenericSystemMonitor : ISystemMonitor
    {
        /// <summary>
        /// The same aggregator is used both to receive snapshots and to publish every derived
        /// event.
        /// </summary>
        private readonly IEventAggregator _events;
        private readonly SystemMonitorClient _monitor;

        #region Data Containers
        /// <summary>
        /// Containers are created once in the constructor and the fields are readonly; Populate
        /// methods swap only their inner collections, so the references held in Data stay valid for
        /// the life of this object.
        /// </summary>
        private readonly SystemMonitorData _system;
        private readonly SystemMonitorData _battery;
        private readonly SystemMonitorData _processor;
        private readonly SystemMonitorData _integratedGpu;
        private readonly SystemMonitorData _discreteGpu;
        private readonly SystemMonitorData _memory;
        private readonly SystemMonitorData _storage0;
        private readonly SystemMonitorData _storage1;
        private readonly SystemMonitorData _storage2;
        private readonly SystemMonitorData _network;
        #endregion

        /// <summary>
        /// Holds the containers in a fixed order: hardware, battery, CPU, integrated GPU, discrete
        /// GPU, memory, three storage slots, network.
        /// </summary>
        public ObservableCollection<SystemMonitorData> Data { get; set; }

        /// <summary>
        /// Written from the background subscription task and left at its default until that attempt
        /// finishes.
        /// </summary>
        public ClientState Subscribed { get; set; }
        /// <summary>
        /// Null until the first non-null fan array arrives; each update replaces it with a new list
        /// rather than changing the existing one.
        /// </summary>
        public List<FanData> FanData { get; set; }
        /// <summary>
        /// CpuName is set only once, from the first non-blank processor name, while GpuName is
        /// overwritten by every snapshot that carries a discrete GPU name.
        /// </summary>
        public string CpuName { get; set; }
        public string GpuName { get; set; }

        public GenericSystemMonitor(IEventAggregator events, ILoggerFacade logger)
        {
            _events = events;
            // Every snapshot published on SystemMonitorDataEvent is routed to PublishNewData.
            _events.GetEvent<SystemMonitorDataEvent>().Subscribe(PublishNewData);

            // Each container receives the same UsageDataEvent instance from the aggregator.
            _system = new SystemMonitorData(SystemDataType.Hardware, _events.GetEvent<UsageDataEvent>());
            _battery = new SystemMonitorData(SystemDataType.Battery, _events.GetEvent<UsageDataEvent>());
            _processor = new SystemMonitorData(SystemDataType.Cpu, _events.GetEvent<UsageDataEvent>());
            _integratedGpu = new SystemMonitorData(SystemDataType.iGpu, _events.GetEvent<UsageDataEvent>());
            _discreteGpu = new SystemMonitorData(SystemDataType.dGpu, _events.GetEvent<UsageDataEvent>());
            _memory = new SystemMonitorData(SystemDataType.Memory, _events.GetEvent<UsageDataEvent>());
            _storage0 = new SystemMonitorData(SystemDataType.SSD0, _events.GetEvent<UsageDataEvent>());
            _storage1 = new SystemMonitorData(SystemDataType.SSD1, _events.GetEvent<UsageDataEvent>());
            _storage2 = new SystemMonitorData(SystemDataType.SSD2, _events.GetEvent<UsageDataEvent>());
            _network = new SystemMonitorData(SystemDataType.Network, _events.GetEvent<UsageDataEvent>());

            Data = new ObservableCollection<SystemMonitorData> { _system, _battery, _processor, _integratedGpu, _discreteGpu, _memory, _storage0, _storage1, _storage2, _network };

            _monitor = new SystemMonitorClient(_events);
            // Task.Run lets the constructor return before the subscription completes; Subscribed
            // is set on success or failure, exceptions are logged at high priority, and the
            // resulting state is published on SysMonConnectionEvent in either case.
            Task.Run(() =>
            {
                try
                {
                    _monitor.Client.Subscribe();
                    Subscribed = ClientState.Subscribed;
                }
                catch (System.Exception ex)
                {
                    Subscribed = ClientState.NotSubscribed;
                    logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                }
                _events.GetEvent<SysMonConnectionEvent>().Publish(Subscribed);
            });
        }

        /// <summary>
        /// Item1 carries the fan speeds and Item2 the service's snapshot, whose type is fully
        /// qualified because it shares its name with the local container type; the parameter named
        /// Data hides the Data property inside this method. Sections are handled in a fixed order
        /// and the change event goes out only after all of them have run.
        /// </summary>
        private void PublishNewData(Tuple<FanSpeed[], MelbeLio.SystemMonitorService.SystemMonitorData> Data)
        {
            PublishFanData(Data.Item1);
            PopulateSystemData(Data.Item2.SystemInformation);
            PopulateBatteryData(Data.Item2.BatteryInformation);
            PopulateProcessorData(Data.Item2.ProcessorInformation);
            PopulateIntegratedGpuData(Data.Item2.IntegratedGpuInformation);
            PopulateDiscreteGpuData(Data.Item2.DiscreteGpuInformation);
            PopulateMemoryData(Data.Item2.MemoryInformation);
            PopulateStorageData(Data.Item2.StorageInformation);
           _events.GetEvent<SystemMonitorDataChangeEvent>().Publish();
        }
        /// <summary>
        /// A null array leaves FanData and subscribers untouched; otherwise a fresh list is built
        /// and published on FanStatusEvent, so each update hands listeners a different list
        /// instance.
        /// </summary>
        private void PublishFanData(FanSpeed[] fans)
        {
            if (fans == null)
                return;
           FanData = new List<FanData>();
            // When exactly two fans both report the generic system type, they are relabeled as the
            // first and second system fan so the two entries can be told apart; this writes back
            // into the incoming array. Any other count or mix of types keeps the reported types.
            if (fans != null && fans.Length == 2 && fans[0].type == FanType.SystemFan && fans[1].type == FanType.SystemFan)
            {
                fans[0].type = FanType.System1Fan;
                fans[1].type = FanType.System2Fan;
            }
            foreach(FanSpeed f in fans)
            {
                // The cast to int converts the reported speed, truncating any fractional part
                // toward zero.
                FanData.Add(new FanData(f.type, (int)f.speed));
            }
            _events.GetEvent<FanStatusEvent>().Publish(FanData);
        }
            
        /// <summary>
        /// A null section keeps the previous rows; otherwise the collection is replaced wholesale,
        /// so rows for keys that disappeared are dropped. Order values 0 to 5 fix the display
        /// sequence, and a skipped key leaves a gap instead of renumbering. Several labels differ
        /// from the service keys, e.g. SystemSKU is shown under SystemSku and SystemVersion under
        /// BaseBoardVersion.
        /// </summary>
        private void PopulateSystemData(Dictionary<string,string> systemInformation)
        {
            if (systemInformation == null)
                return;
            _system.Data = new ObservableCollection<OrderedKeyValuePair>();

            if (IsKeyWithData(systemInformation, "ProductName"))
                _system.Data.Add(GenerateLocalizedKeyValuePair(0, "SystemModel", systemInformation["ProductName"]));
            if (IsKeyWithData(systemInformation, "Manufacturer"))
                _system.Data.Add(GenerateLocalizedKeyValuePair(1, "SystemManufacturer", systemInformation["Manufacturer"]));
            if (IsKeyWithData(systemInformation, "BiosVersion"))
                _system.Data.Add(GenerateLocalizedKeyValuePair(2, "BiosVersion", systemInformation["BiosVersion"]));
            if (IsKeyWithData(systemInformation, "SystemSKU"))
                _system.Data.Add(GenerateLocalizedKeyValuePair(3, "SystemSku", systemInformation["SystemSKU"]));
            if (IsKeyWithData(systemInformation, "ECFirmwareVersion"))
                _system.Data.Add(GenerateLocalizedKeyValuePair(4, "EcVersion", systemInformation["ECFirmwareVersion"]));
            if (IsKeyWithData(systemInformation, "SystemVersion"))
                _system.Data.Add(GenerateLocalizedKeyValuePair(5, "BaseBoardVersion", systemInformation["SystemVersion"]));
        }

        /// <summary>
        /// Battery values are only published and never stored in the battery container. Nothing is
        /// sent unless the section exists and has EstimatedChargeRemaining, which is parsed as an
        /// integer percentage.
        /// </summary>
        private void PopulateBatteryData(Dictionary<string, string> batteryInformation)
        {
            if(batteryInformation?.ContainsKey("EstimatedChargeRemaining") != true)
                return;

            _events.GetEvent<BatteryStatusEvent>().Publish(int.Parse(batteryInformation["EstimatedChargeRemaining"]));

                    // IsBatterySupported is published separately and only when present;
                    // Convert.ToBoolean accepts the text true or false in any letter case.
                    if (batteryInformation?.ContainsKey("IsBatterySupported") == true)
                    _events.GetEvent<BatterySupportedEvent>().Publish(Convert.ToBoolean(batteryInformation["IsBatterySupported"]));
        }

        /// <summary>
        /// Detail rows use orders 0 to 2. Clock speeds are reformatted by
        /// StringHelper.ConvToLangSpecDecStr from the dictionary entry and then suffixed with a
        /// space and the megahertz unit.
        /// </summary>
        private void PopulateProcessorData(Dictionary<string,string> processorInformation)
        {
            if (processorInformation == null)
                return;
            _processor.Data = new ObservableCollection<OrderedKeyValuePair>();

            if (IsKeyWithData(processorInformation, "Name"))
                _processor.Data.Add(GenerateLocalizedKeyValuePair(0, "Name", processorInformation["Name"]));
            if (IsKeyWithData(processorInformation, "CurrentClockSpeed"))
            {
                string clockString = StringHelper.ConvToLangSpecDecStr("CurrentClockSpeed", processorInformation) + " " + Units.MEGAHERTZ;
                _processor.Data.Add(GenerateLocalizedKeyValuePair(1, "CurrentClock", clockString));
            }
            if (IsKeyWithData(processorInformation, "MaxClockSpeed"))
            {
                string clockString = StringHelper.ConvToLangSpecDecStr("MaxClockSpeed", processorInformation) + " " + Units.MEGAHERTZ;
                _processor.Data.Add(GenerateLocalizedKeyValuePair(2, "MaxClock", clockString));
            }
            // Summary order values 10, 11 and 12 differ across CPU, integrated GPU and discrete
            // GPU, so these entries keep a fixed relative order when sorted by Order.
            _processor.SummaryData = new ObservableCollection<OrderedKeyValuePair>();
            if (IsKeyWithData(processorInformation, "Name"))
            {
                _processor.SummaryData.Add(GenerateLocalizedKeyValuePair(10, "Cpu", processorInformation["Name"]));
                // Captured only while still blank, so the first non-blank name is kept even if
                // later snapshots report another.
                if (string.IsNullOrWhiteSpace(CpuName))
                    CpuName = processorInformation["Name"];
            }
            // A usage event is sent only when at least one detail row was produced and a
            // CurrentTemperature key exists; that text and CurrentUsage go to GenerateUsageData,
            // and a null result publishes nothing.
            if (_processor.Data.Count > 0 && processorInformation.ContainsKey("CurrentTemperature"))
            {
                UsageData cpuUsage;
                if ((cpuUsage = GenerateUsageData(_processor.Type, processorInformation["CurrentTemperature"], processorInformation["CurrentUsage"])) != null)
                    _events.GetEvent<UsageDataEvent>().Publish(cpuUsage);
            }

        }

        /// <summary>
        /// Unlike the processor, clock and memory values are shown as received with a unit appended
        /// and no locale reformatting; e.g. a CoreClockSpeed of 1100 becomes 1100, a space and
        /// Units.MEGAHERTZ. Detail rows use orders 0 to 3.
        /// </summary>
        private void PopulateIntegratedGpuData(Dictionary<string,string> integratedGpuInformation)
        {
            if (integratedGpuInformation == null)
                return;
            _integratedGpu.Data = new ObservableCollection<OrderedKeyValuePair>();

            if (IsKeyWithData(integratedGpuInformation, "Name"))
                _integratedGpu.Data.Add(GenerateLocalizedKeyValuePair(0, "Name", integratedGpuInformation["Name"]));
            if (IsKeyWithData(integratedGpuInformation, "CoreClockSpeed"))
            {
                string clockString = integratedGpuInformation["CoreClockSpeed"] + " " + Units.MEGAHERTZ;
                _integratedGpu.Data.Add(GenerateLocalizedKeyValuePair(1, "CoreClockSpeed", clockString));
            }
            if (IsKeyWithData(integratedGpuInformation, "MemoryClockSpeed"))
            {
                string clockString = integratedGpuInformation["MemoryClockSpeed"] + " " + Units.MEGAHERTZ;
                _integratedGpu.Data.Add(GenerateLocalizedKeyValuePair(2, "MemoryClockSpeed", clockString));
            }
            if (IsKeyWithData(integratedGpuInformation, "Memory"))
            {
                string gbData = integratedGpuInformation["Memory"] + " " + Units.GIGABYTE;
                _integratedGpu.Data.Add(GenerateLocalizedKeyValuePair(3, "Memory", gbData));
            }
            _integratedGpu.SummaryData = new ObservableCollection<OrderedKeyValuePair>();

            if (IsKeyWithData(integratedGpuInformation, "Name"))
                _integratedGpu.SummaryData.Add(GenerateLocalizedKeyValuePair(11, "iGpu", integratedGpuInformation["Name"]));

            // Whenever any detail row exists, Temperature and Usage are passed to
            // GenerateUsageData and a non-null result is published.
            if (_integratedGpu.Data.Count > 0)
            {
                UsageData iGpuUsage;
                if ((iGpuUsage = GenerateUsageData(_integratedGpu.Type, integratedGpuInformation["Temperature"], integratedGpuInformation["Usage"])) != null)
                   _events.GetEvent<UsageDataEvent>().Publish(iGpuUsage);
            }

        }

        /// <summary>
        /// Follows the integrated GPU handling, with the summary row at order 12 under the dGpu
        /// label.
        /// </summary>
        private void PopulateDiscreteGpuData(Dictionary<string,string> discreteGpuInformation)
        {
            if (discreteGpuInformation == null)
                return;
            _discreteGpu.Data = new ObservableCollection<OrderedKeyValuePair>();
            if (IsKeyWithData(discreteGpuInformation, "Name"))
                _discreteGpu.Data.Add(GenerateLocalizedKeyValuePair(0, "Name", discreteGpuInformation["Name"]));

            if (IsKeyWithData(discreteGpuInformation, "CoreClockSpeed"))
            {
                string clockString = discreteGpuInformation["CoreClockSpeed"] + " " + Units.MEGAHERTZ;
                _discreteGpu.Data.Add(GenerateLocalizedKeyValuePair(1, "CoreClockSpeed", clockString));
            }
            if (IsKeyWithData(discreteGpuInformation, "MemoryClockSpeed"))
            {
                string clockString = discreteGpuInformation["MemoryClockSpeed"] + " " + Units.MEGAHERTZ;
                _discreteGpu.Data.Add(GenerateLocalizedKeyValuePair(2, "MemoryClockSpeed", clockString));
            }
            if (IsKeyWithData(discreteGpuInformation, "Memory"))
            {
                string gbData = discreteGpuInformation["Memory"] + " " + Units.GIGABYTE;
                _discreteGpu.Data.Add(GenerateLocalizedKeyValuePair(3, "Memory", gbData));
            }
            _discreteGpu.SummaryData = new ObservableCollection<OrderedKeyValuePair>();
            if (IsKeyWithData(discreteGpuInformation, "Name"))
            {
                _discreteGpu.SummaryData.Add(GenerateLocalizedKeyValuePair(12, "dGpu", discreteGpuInformation["Name"]));
                GpuName = discreteGpuInformation["Name"];
            }
            if (_discreteGpu.Data.Count > 0)
            {
                UsageData dGpuUsage;
                if ((dGpuUsage = GenerateUsageData(_discreteGpu.Type, discreteGpuInformation["Temperature"], discreteGpuInformation["Usage"])) != null)
                   _events.GetEvent<UsageDataEvent>().Publish(dGpuUsage);
            }

        }

        /// <summary>
        /// Available and total memory are locale-formatted and suffixed with the gigabyte unit at
        /// orders 0 and 1.
        /// </summary>
        private void PopulateMemoryData(Dictionary<string,string> memoryInformation)
        {
            if (memoryInformation == null)
                return;
            _memory.Data = new ObservableCollection<OrderedKeyValuePair>();
            if (IsKeyWithData(memoryInformation, "AvailableMemory"))
            {
                string gbData = StringHelper.ConvToLangSpecDecStr("AvailableMemory", memoryInformation) + " " + Units.GIGABYTE;
                _memory.Data.Add(GenerateLocalizedKeyValuePair(0, "AvailableMemory", gbData));
            }
            if (IsKeyWithData(memoryInformation, "TotalMemory"))
            {
                string gbData = StringHelper.ConvToLangSpecDecStr("TotalMemory", memoryInformation) + " " + Units.GIGABYTE;
                _memory.Data.Add(GenerateLocalizedKeyValuePair(1, "TotalMemory", gbData));
            }
            // No temperature is passed, so the published usage carries a null temperature.
            if (_memory.Data.Count > 0)
            {
                UsageData usage;
                if ((usage = GenerateUsageData(_memory.Type, null, memoryInformation["Usage"])) != null)
                   _events.GetEvent<UsageDataEvent>().Publish(usage);
            }
        }

        /// <summary>
        /// Entries map by index to the three storage containers, and entries past the third are
        /// skipped. If fewer than three arrive, the remaining containers keep whatever they held
        /// from an earlier snapshot.
        /// </summary>
        private void PopulateStorageData(Dictionary<string,string>[] storageInformationList)
        {
            if (storageInformationList == null)
                return;

            for (int i = 0; i < storageInformationList.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        PopulateStorageEntry(storageInformationList[i], _storage0);
                        break;
                    case 1:
                        PopulateStorageEntry(storageInformationList[i], _storage1);
                        break;
                    case 2:
                        PopulateStorageEntry(storageInformationList[i], _storage2);
                        break;
                    default: continue;
                }
            }
        }

        /// <summary>
        /// Rows are the name, free space and total size in gigabytes, and the interface type, at
        /// orders 0 to 3; the collection is replaced on every call.
        /// </summary>
        private void PopulateStorageEntry(Dictionary<string,string> storageInformation, SystemMonitorData storageData)
        {
            storageData.Data = new ObservableCollection<OrderedKeyValuePair>();
            if (IsKeyWithData(storageInformation, "Name"))
                storageData.Data.Add(GenerateLocalizedKeyValuePair(0, "Name", storageInformation["Name"]));
            if (IsKeyWithData(storageInformation, "FreeSpace"))
            {
                string gbData = StringHelper.ConvToLangSpecDecStr("FreeSpace", storageInformation) + " " + Units.GIGABYTE;
                storageData.Data.Add(GenerateLocalizedKeyValuePair(1, "FreeSpace", gbData));
            }
            if (IsKeyWithData(storageInformation, "TotalSize"))
            {
                string gbData = StringHelper.ConvToLangSpecDecStr("TotalSize", storageInformation) + " " + Units.GIGABYTE;
                storageData.Data.Add(GenerateLocalizedKeyValuePair(2, "TotalSize", gbData));
            }
            if (IsKeyWithData(storageInformation, "InterfaceType"))
            {
                storageData.Data.Add(GenerateLocalizedKeyValuePair(3, "Interface", storageInformation["InterfaceType"]));
            }
            // The storage usage event carries no temperature, only the parsed Usage value.
            if (storageData.Data.Count > 0)
            {
                UsageData usage;
                if ((usage = GenerateUsageData(storageData.Type, null, storageInformation["Usage"])) != null)
                {
                   _events.GetEvent<UsageDataEvent>().Publish(usage);
                    // Once usage is published, the gauge label becomes the localized Storage text,
                    // a line break and the logical disk name. The Contains check rewrites it only
                    // when the current label does not already include that name, so a label
                    // already showing C: stays unchanged while snapshots keep reporting C:.
                    if(IsKeyWithData(storageInformation, "LogicalDiskName") && !storageData.Gauge.Label.Contains(storageInformation["LogicalDiskName"]))
                    {
                        storageData.Gauge.Label = ResourceDictionaryConverter.GetString("Storage") + "\n";
                    storageData.Gauge.Label += storageInformation["LogicalDiskName"];
                }
            }
        }
            
        }

        /// <summary>
        /// Generate SystemMonitorData.UsageData using parameters provided. If parameters provided are invalid, returns null.
        /// </summary>
        /// <param name="type">SystemMonitorData.SystemDataType type of data being generated.</param>
        /// <param name="tempString">Temperature as a string value with units</param>
        /// <param name="usageString">Usage as a string value with percentage</param>
        /// <returns>Valid UsageData or null</returns>
        public static UsageData GenerateUsageData(SystemDataType type, string tempString, string usageString)
        {
            // Null is returned only when both strings are missing; a missing usage string on its
            // own leaves usage at 0.
            if (tempString == null && usageString == null)
                return null;

            float temp = 0;
            // Temperature is parsed from the text before the first space with the invariant
            // culture, so "45.5 C" gives 45.5. An unparsable value becomes -1 instead of failing
            // the whole result, and a string starting with a space has firstSpace 0 and is parsed
            // whole.
            if (tempString != null)
            {
                int firstSpace = tempString.IndexOf(" ");
                temp = float.TryParse(firstSpace > 0 ? tempString.Substring(0, firstSpace) : tempString, NumberStyles.Float, CultureInfo.InvariantCulture, out temp) ? temp : -1;
            }
            float usage = 0;
            // Usage must parse, or the whole result is null; e.g. "37.6 %" yields 37.6.
            if (usageString != null)
            {
                int firstSpace = usageString.IndexOf(" ");
                if (!float.TryParse(firstSpace > 0 ? usageString.Substring(0, firstSpace) : usageString, NumberStyles.Float, CultureInfo.InvariantCulture, out usage))
                    return null;
            }
            // Math.Round uses round-half-to-even by default, so 37.6 becomes 38 and 2.5 becomes 2.
            // A null temperature string gives a null temperature rather than 0.
            return (tempString == null) ? new UsageData(type, null, (int)Math.Round(usage)) : new UsageData(type, (int)Math.Round(temp), (int)Math.Round(usage));
        }
        /// <summary>
        /// A key that is present with a null or empty value counts as missing, while
        /// whitespace-only values count as data.
        /// </summary>
        private bool IsKeyWithData(Dictionary<string,string> dict, string key)
        {
            return dict.ContainsKey(key) && !string.IsNullOrEmpty(dict[key]);
        }

        /// <summary>
        /// Only the label is looked up as a resource key; the value is displayed exactly as given.
        /// </summary>
        private OrderedKeyValuePair GenerateLocalizedKeyValuePair(int order, string label, string value)
        {
            return new OrderedKeyValuePair(order, ResourceDictionaryConverter.GetString(label), value);
        }

    }
}
