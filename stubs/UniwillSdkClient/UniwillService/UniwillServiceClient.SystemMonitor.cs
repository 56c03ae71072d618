// Stand-in for the laptop vendor's SDK client and its device: the system readings the device sends
// while the app is subscribed, taken from what .NET Framework can read of this machine (Environment,
// DriveInfo, network statistics, performance counters and WMI; stubs/Shared/LocalReadings.cs). A value
// this machine does not give is left out, and a reading with no values is not sent. The keys of each
// reading (units as sent):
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
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Infrastructure.Utilities;
using Stubs.Shared;
using static Stubs.Shared.LocalReadings;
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
        private const string WMI_SCOPE = @"root\WMI";

        private Timer _readingTimer;
        private volatile bool _hardwareInfoDue;
        private readonly LocalReadings _readings = new LocalReadings();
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
                if (subscribe)
                {
                    _hardwareInfoDue = true;
                    _lastNetworkReading = default;
                    if (_readingTimer == null)
                    {
                        _readingTimer = new Timer(_ => TakeReadings());
                    }
                    _readingTimer.Change(TimeSpan.Zero, READING_INTERVAL);
                }
                else
                {
                    _readingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                }
            }
        }

        /// <summary>
        /// One round of readings, every two seconds while subscribed.
        /// </summary>
        private void TakeReadings()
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

        /// <summary>
        /// After a start that came during this round nothing more is sent until the next round, which
        /// begins with the hardware info.
        /// </summary>
        private void SendReading(SysMonType type, Dictionary<string, string> data)
        {
            if (data.Count > 0 && !_hardwareInfoDue)
            {
                _events.GetEvent<MobileSystemDataChangeEvent>().Publish(new SystemMonitorData { DataType = type, Data = data });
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
            Add(data, "Usage", _readings.CpuUsage());
            Add(data, "Temperature", CpuTemperature());
            var processor = Query("SELECT CurrentClockSpeed, MaxClockSpeed FROM Win32_Processor").FirstOrDefault();
            Add(data, "CurrentClockSpeed", processor?["CurrentClockSpeed"], " MHz");
            Add(data, "MaxClockSpeed", processor?["MaxClockSpeed"], " MHz");
            return data;
        }

        /// <summary>
        /// The 3D engine load of all graphics adapters together, sent as the integrated GPU's reading.
        /// </summary>
        private Dictionary<string, string> ReadGpu()
        {
            var data = new Dictionary<string, string>();
            Add(data, "Usage", _readings.GpuUsage());
            return data;
        }

        private Dictionary<string, string> ReadMemory()
        {
            var data = new Dictionary<string, string>();
            if (Memory(out double total, out double free))
            {
                data["Usage"] = Percent(total - free, total);
                data["TotalMemory"] = Gigabytes(total) + " GB";
                data["AvailableMemory"] = Gigabytes(free) + " GB";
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
            return FixedDrives().Take(MAX_STORAGE_READINGS).Select((drive, index) => new Dictionary<string, string>
            {
                ["Index"] = index.ToString(CultureInfo.InvariantCulture),
                ["Usage"] = Percent(drive.TotalSize - drive.FreeSpace, drive.TotalSize),
                ["Name"] = drive.Name,
                ["TotalSize"] = Gigabytes(drive.TotalSize) + " GB",
                ["FreeSpace"] = Gigabytes(drive.FreeSpace) + " GB"
            }).ToList();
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

        private static void Add(Dictionary<string, string> data, string key, object value, string unit = "")
        {
            string text = value?.ToString().Trim();
            if (!string.IsNullOrEmpty(text))
            {
                data[key] = text + unit;
            }
        }
    }
}
