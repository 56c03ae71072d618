// Stand-in for the laptop vendor's SDK client and its device: the system readings the device sends
// while the app is subscribed, taken from what .NET Framework can read of this machine (Environment,
// DriveInfo, network statistics, performance counters and WMI). A value this machine does not give
// is left out, and a reading with no values is not sent. The keys of each reading (units as sent):
//   HardwareInfo: OSVersion, Manufacturer, ProductName, BiosVersion, ProcessorType,
//                 ProcessorL2CacheSize (KB), iGpuType, dGpuType
//   Cpu: Usage, Temperature (degrees Celsius), CurrentClockSpeed (MHz), MaxClockSpeed (MHz)
//   IGpu: Usage
//   Memory: Usage, TotalMemory (GB), AvailableMemory (GB)
//   Network: SendRate (Kbps), ReceiveRate (Kbps)
//   Storage: Index, Usage, Name, TotalSize (GB), FreeSpace (GB)
//   BatteryRemainingCapacity: Percent, RemainingCapacity (mWh), FullChargeCapacity (mWh)
//   BatteryFuelGauge: TimeRemaining (minutes, -1 on mains power), DesignVoltage (V), Current (A),
//                     Abnormal (0 while the battery reports OK)
//   Fan: CpuFanSpeed, GpuFanSpeed (rpm)
// Numbers are in invariant culture; Usage is in percent.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Threading;
using Infrastructure.Utilities;
using UniwillSdkClient.Enums;
using UniwillSdkClient.Events;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        private static readonly TimeSpan READING_INTERVAL = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Win32_Battery.EstimatedRunTime when no estimate exists, as on mains power.
        /// </summary>
        private const uint NO_RUN_TIME_ESTIMATE = 71582788;
        private const int MAX_STORAGE_READINGS = 4;
        private const double KELVIN_AT_ZERO_CELSIUS = 273.15;
        private const string WMI_SCOPE = @"root\WMI";

        private readonly object _readingGate = new object();
        private Timer _readingTimer;
        private bool _readingsOn;
        private volatile bool _hardwareInfoDue;
        private PerformanceCounter _cpuCounter;
        private readonly Dictionary<string, PerformanceCounter> _gpuCounters = new Dictionary<string, PerformanceCounter>();
        private long _lastBytesSent;
        private long _lastBytesReceived;
        private DateTime _lastNetworkReading;

        /// <summary>
        /// True starts the readings, hardware info first; each start sends it again, so a subscriber
        /// that came later gets it before any processor reading. False stops them.
        /// </summary>
        private void OnSubscribe(bool subscribe)
        {
            lock (_lock)
            {
                _readingsOn = subscribe;
                if (subscribe)
                {
                    _hardwareInfoDue = true;
                    _lastNetworkReading = default;
                    if (_readingTimer == null)
                    {
                        _readingTimer = new Timer(_ => TakeReadings());
                    }
                    _readingTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    _readingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                }
            }
        }

        /// <summary>
        /// One round of readings; a tick that comes while a round runs does nothing, and the round
        /// sets the next tick when it ends.
        /// </summary>
        private void TakeReadings()
        {
            if (!Monitor.TryEnter(_readingGate))
            {
                return;
            }
            try
            {
                bool hardwareInfoDue;
                lock (_lock)
                {
                    hardwareInfoDue = _hardwareInfoDue;
                    _hardwareInfoDue = false;
                }
                if (hardwareInfoDue)
                {
                    SendReading(SysMonType.HardwareInfo, ReadHardwareInfo());
                }
                SendReading(SysMonType.Cpu, ReadCpu());
                SendReading(SysMonType.IGpu, ReadGpu());
                SendReading(SysMonType.Memory, ReadMemory());
                SendReading(SysMonType.Network, ReadNetwork());
                foreach (var storage in ReadStorage())
                {
                    SendReading(SysMonType.Storage, storage);
                }
                ReadBattery();
                SendReading(SysMonType.Fan, ReadFans());
            }
            finally
            {
                Monitor.Exit(_readingGate);
                lock (_lock)
                {
                    if (_readingsOn)
                    {
                        _readingTimer.Change(_hardwareInfoDue ? TimeSpan.Zero : READING_INTERVAL, Timeout.InfiniteTimeSpan);
                    }
                }
            }
        }

        /// <summary>
        /// After a start that came during this round nothing more is sent until the next round, which
        /// begins with the hardware info.
        /// </summary>
        private void SendReading(SysMonType type, Dictionary<string, string> data)
        {
            if (data.Count > 0 && !_hardwareInfoDue)
            {
                PublishSafely(() => _events.GetEvent<MobileSystemDataChangeEvent>().Publish(new SystemMonitorData { DataType = type, Data = data }));
            }
        }

        /// <summary>
        /// The device's events come from its own thread; a subscriber that fails there must not stop
        /// the device.
        /// </summary>
        private static void PublishSafely(Action publish)
        {
            try
            {
                publish();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private Dictionary<string, string> ReadHardwareInfo()
        {
            var data = new Dictionary<string, string> { ["OSVersion"] = Environment.OSVersion.VersionString };
            var system = Query("SELECT Manufacturer, Model FROM Win32_ComputerSystem").FirstOrDefault();
            Add(data, "Manufacturer", system?["Manufacturer"]);
            Add(data, "ProductName", system?["Model"]);
            Add(data, "BiosVersion", Query("SELECT SMBIOSBIOSVersion FROM Win32_BIOS").FirstOrDefault()?["SMBIOSBIOSVersion"]);
            var processor = Query("SELECT Name, L2CacheSize FROM Win32_Processor").FirstOrDefault();
            Add(data, "ProcessorType", processor?["Name"] ?? Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"));
            Add(data, "ProcessorL2CacheSize", processor?["L2CacheSize"], " KB");
            // The first graphics adapter is taken as the integrated one, a second as the discrete one.
            var adapters = Query("SELECT Name FROM Win32_VideoController").Select(a => a["Name"]).ToList();
            Add(data, "iGpuType", adapters.ElementAtOrDefault(0));
            Add(data, "dGpuType", adapters.ElementAtOrDefault(1));
            return data;
        }

        private Dictionary<string, string> ReadCpu()
        {
            var data = new Dictionary<string, string>();
            try
            {
                _cpuCounter = _cpuCounter ?? new PerformanceCounter("Processor", "% Processor Time", "_Total");
                data["Usage"] = Number(_cpuCounter.NextValue());
            }
            catch (Exception)
            {
                // No such counter here: no usage.
            }
            var zone = Query("SELECT Temperature FROM Win32_PerfFormattedData_Counters_ThermalZoneInformation").FirstOrDefault();
            if (zone?["Temperature"] != null)
            {
                data["Temperature"] = Number(Convert.ToDouble(zone["Temperature"]) - KELVIN_AT_ZERO_CELSIUS);
            }
            var processor = Query("SELECT CurrentClockSpeed, MaxClockSpeed FROM Win32_Processor").FirstOrDefault();
            Add(data, "CurrentClockSpeed", processor?["CurrentClockSpeed"], " MHz");
            Add(data, "MaxClockSpeed", processor?["MaxClockSpeed"], " MHz");
            return data;
        }

        /// <summary>
        /// The 3D engine load of all graphics adapters together, from the GPU Engine counters; sent
        /// as the integrated GPU's reading.
        /// </summary>
        private Dictionary<string, string> ReadGpu()
        {
            var data = new Dictionary<string, string>();
            try
            {
                var instances = new PerformanceCounterCategory("GPU Engine").GetInstanceNames().Where(n => n.EndsWith("engtype_3D")).ToList();
                foreach (var gone in _gpuCounters.Keys.Except(instances).ToList())
                {
                    _gpuCounters[gone].Dispose();
                    _gpuCounters.Remove(gone);
                }
                float usage = 0;
                foreach (var instance in instances)
                {
                    if (!_gpuCounters.TryGetValue(instance, out var counter))
                    {
                        _gpuCounters[instance] = counter = new PerformanceCounter("GPU Engine", "Utilization Percentage", instance, true);
                    }
                    usage += counter.NextValue();
                }
                if (instances.Count > 0)
                {
                    data["Usage"] = Number(Math.Min(usage, 100));
                }
            }
            catch (Exception)
            {
                // No GPU counters here, or an engine went away while being read: no usage this time.
            }
            return data;
        }

        private Dictionary<string, string> ReadMemory()
        {
            var data = new Dictionary<string, string>();
            var os = Query("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem").FirstOrDefault();
            double totalKb = Convert.ToDouble(os?["TotalVisibleMemorySize"]);
            double freeKb = Convert.ToDouble(os?["FreePhysicalMemory"]);
            if (totalKb > 0)
            {
                data["Usage"] = Number((totalKb - freeKb) / totalKb * 100);
                data["TotalMemory"] = Gigabytes(totalKb * 1024);
                data["AvailableMemory"] = Gigabytes(freeKb * 1024);
            }
            return data;
        }

        /// <summary>
        /// The send and receive rates of the connected adapters together since the round before; none
        /// in the first round after a start.
        /// </summary>
        private Dictionary<string, string> ReadNetwork()
        {
            var data = new Dictionary<string, string>();
            long sent = 0;
            long received = 0;
            try
            {
                foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                {
                    var statistics = adapter.GetIPv4Statistics();
                    sent += statistics.BytesSent;
                    received += statistics.BytesReceived;
                }
            }
            catch (NetworkInformationException)
            {
                // No network statistics here: no reading.
                return data;
            }
            DateTime now = DateTime.UtcNow;
            double seconds = (now - _lastNetworkReading).TotalSeconds;
            if (_lastNetworkReading != default && seconds > 0)
            {
                data["SendRate"] = Number(Math.Max(sent - _lastBytesSent, 0) * 8 / 1000.0 / seconds) + " Kbps";
                data["ReceiveRate"] = Number(Math.Max(received - _lastBytesReceived, 0) * 8 / 1000.0 / seconds) + " Kbps";
            }
            _lastBytesSent = sent;
            _lastBytesReceived = received;
            _lastNetworkReading = now;
            return data;
        }

        /// <summary>
        /// One reading per fixed drive that is ready, at most four, numbered by Index from 0.
        /// </summary>
        private List<Dictionary<string, string>> ReadStorage()
        {
            var readings = new List<Dictionary<string, string>>();
            try
            {
                foreach (var drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady && d.TotalSize > 0).Take(MAX_STORAGE_READINGS))
                {
                    readings.Add(new Dictionary<string, string>
                    {
                        ["Index"] = readings.Count.ToString(CultureInfo.InvariantCulture),
                        ["Usage"] = Number((double)(drive.TotalSize - drive.TotalFreeSpace) / drive.TotalSize * 100),
                        ["Name"] = drive.Name,
                        ["TotalSize"] = Gigabytes(drive.TotalSize),
                        ["FreeSpace"] = Gigabytes(drive.TotalFreeSpace)
                    });
                }
            }
            catch (Exception)
            {
                // A drive that went away while being read: the readings taken so far are sent.
            }
            return readings;
        }

        /// <summary>
        /// The charge (Percent) and the capacities as the remaining-capacity reading, then the fuel
        /// gauge: minutes left on battery or -1 on mains power, design voltage in volts, the current
        /// in amperes, and Abnormal "0" while the battery reports OK. No battery, no battery readings.
        /// </summary>
        private void ReadBattery()
        {
            var battery = Query("SELECT EstimatedChargeRemaining, EstimatedRunTime, DesignVoltage, Status FROM Win32_Battery").FirstOrDefault();
            if (battery?["EstimatedChargeRemaining"] == null)
            {
                return;
            }
            int percent = Convert.ToInt32(battery["EstimatedChargeRemaining"]);
            bool pluggedIn;
            try
            {
                pluggedIn = PowerUtil.IsPluggedIn();
            }
            catch (Exception)
            {
                pluggedIn = false;
            }
            var status = Query("SELECT RemainingCapacity, ChargeRate, DischargeRate, Voltage FROM BatteryStatus", WMI_SCOPE).FirstOrDefault();
            var capacity = new Dictionary<string, string> { ["Percent"] = percent.ToString(CultureInfo.InvariantCulture) };
            Add(capacity, "RemainingCapacity", status?["RemainingCapacity"], " mWh");
            Add(capacity, "FullChargeCapacity", Query("SELECT FullChargedCapacity FROM BatteryFullChargedCapacity", WMI_SCOPE).FirstOrDefault()?["FullChargedCapacity"], " mWh");
            SendReading(SysMonType.BatteryRemainingCapacity, capacity);

            var gauge = new Dictionary<string, string>();
            object runTime = battery["EstimatedRunTime"];
            if (pluggedIn)
            {
                gauge["TimeRemaining"] = "-1";
            }
            else if (runTime != null && Convert.ToUInt32(runTime) != NO_RUN_TIME_ESTIMATE)
            {
                gauge["TimeRemaining"] = Convert.ToUInt32(runTime).ToString(CultureInfo.InvariantCulture);
            }
            if (battery["DesignVoltage"] != null)
            {
                gauge["DesignVoltage"] = Number(Convert.ToDouble(battery["DesignVoltage"]) / 1000);
            }
            // The charge or discharge rate (mW) over the voltage (mV).
            double voltage = Convert.ToDouble(status?["Voltage"] ?? 0);
            if (voltage > 0)
            {
                gauge["Current"] = Number(Convert.ToDouble((pluggedIn ? status["ChargeRate"] : status["DischargeRate"]) ?? 0) / voltage);
            }
            if (battery["Status"] != null)
            {
                gauge["Abnormal"] = Equals(battery["Status"], "OK") ? "0" : "1";
            }
            SendReading(SysMonType.BatteryFuelGauge, gauge);

            CheckBatteryState(percent, pluggedIn);
        }

        /// <summary>
        /// Fan speeds where the machine reports fans to WMI: the first as the CPU fan, a second as the
        /// GPU fan.
        /// </summary>
        private Dictionary<string, string> ReadFans()
        {
            var speeds = Query("SELECT DesiredSpeed FROM Win32_Fan").Select(f => f["DesiredSpeed"]).Where(s => s != null).ToList();
            var data = new Dictionary<string, string>();
            Add(data, "CpuFanSpeed", speeds.ElementAtOrDefault(0));
            Add(data, "GpuFanSpeed", speeds.ElementAtOrDefault(1));
            return data;
        }

        /// <summary>
        /// The objects a WMI query finds; none where this machine has no WMI or no such class.
        /// </summary>
        private static List<ManagementBaseObject> Query(string query, string scope = null)
        {
            try
            {
                using (var searcher = scope == null ? new ManagementObjectSearcher(query) : new ManagementObjectSearcher(scope, query))
                {
                    return searcher.Get().Cast<ManagementBaseObject>().ToList();
                }
            }
            catch (Exception)
            {
                return new List<ManagementBaseObject>();
            }
        }

        private static void Add(Dictionary<string, string> data, string key, object value, string unit = "")
        {
            string text = value?.ToString().Trim();
            if (!string.IsNullOrEmpty(text))
            {
                data[key] = text + unit;
            }
        }

        private static string Number(double value)
        {
            return value.ToString("0.#", CultureInfo.InvariantCulture);
        }

        private static string Gigabytes(double bytes)
        {
            return Number(bytes / (1024 * 1024 * 1024)) + " GB";
        }
    }
}
