// Stand-in for the desktop-side Windows service's system monitor: once subscribed, it pushes the
// readings of this machine to the subscriber's callback every two seconds, taken from what .NET
// Framework can read here (WMI, performance counters, DriveInfo). A part the machine lacks (battery,
// graphics adapter) is null; a value the machine does not give is empty, a temperature null.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using MelbeLio.SystemMonitorService;

namespace MelbeLio.SystemMonitor
{
    internal class LocalSystemMonitorService : ISystemMonitorServiceContract
    {
        private static readonly TimeSpan READING_INTERVAL = TimeSpan.FromSeconds(2);
        private const double KELVIN_AT_ZERO_CELSIUS = 273.15;
        private const double BYTES_PER_GIGABYTE = 1024 * 1024 * 1024;

        private readonly ISystemMonitorServiceContractCallback _callback;
        private readonly object _lock = new object();
        private Timer _timer;
        private PerformanceCounter _cpuCounter;
        private readonly Dictionary<string, PerformanceCounter> _gpuCounters = new Dictionary<string, PerformanceCounter>();

        public LocalSystemMonitorService(ISystemMonitorServiceContractCallback callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// The first push comes at once; a second call changes nothing.
        /// </summary>
        public void Subscribe()
        {
            lock (_lock)
            {
                if (_timer == null)
                {
                    _timer = new Timer(_ => Push());
                    _timer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
                }
            }
        }

        /// <summary>
        /// One push; the next is timed from its end, so pushes never overlap.
        /// </summary>
        private void Push()
        {
            try
            {
                var gpus = ReadGpus();
                var data = new SystemMonitorData
                {
                    SystemInformation = ReadSystem(),
                    BatteryInformation = ReadBattery(),
                    ProcessorInformation = ReadProcessor(),
                    IntegratedGpuInformation = gpus.ElementAtOrDefault(0),
                    DiscreteGpuInformation = gpus.ElementAtOrDefault(1),
                    MemoryInformation = ReadMemory(),
                    StorageInformation = ReadStorage()
                };
                _callback.SystemMonitorDataCallback(ReadFans(), data);
            }
            catch (Exception ex)
            {
                // A client that fails on a push must not stop the service.
                Trace.WriteLine(ex);
            }
            _timer.Change(READING_INTERVAL, Timeout.InfiniteTimeSpan);
        }

        private Dictionary<string, string> ReadSystem()
        {
            var system = Query("SELECT * FROM Win32_ComputerSystem").FirstOrDefault();
            var bios = Query("SELECT * FROM Win32_BIOS").FirstOrDefault();
            // 255 means the machine reports no embedded controller version.
            string ecMajor = Text(bios, "EmbeddedControllerMajorVersion");
            return new Dictionary<string, string>
            {
                ["ProductName"] = Text(system, "Model"),
                ["Manufacturer"] = Text(system, "Manufacturer"),
                ["BiosVersion"] = Text(bios, "SMBIOSBIOSVersion"),
                ["SystemSKU"] = Text(system, "SystemSKUNumber"),
                ["ECFirmwareVersion"] = ecMajor == "" || ecMajor == "255" ? "" : ecMajor + "." + Text(bios, "EmbeddedControllerMinorVersion"),
                ["SystemVersion"] = Text(Query("SELECT Version FROM Win32_BaseBoard").FirstOrDefault(), "Version")
            };
        }

        private Dictionary<string, string> ReadBattery()
        {
            string charge = Text(Query("SELECT EstimatedChargeRemaining FROM Win32_Battery").FirstOrDefault(), "EstimatedChargeRemaining");
            if (charge == "")
            {
                return null;
            }
            return new Dictionary<string, string> { ["EstimatedChargeRemaining"] = charge, ["IsBatterySupported"] = bool.TrueString };
        }

        /// <summary>
        /// Temperature and usage come with every reading, as the monitor reads them without a check;
        /// an unknown temperature is null, which the monitor shows as none (text it cannot read shows -1).
        /// </summary>
        private Dictionary<string, string> ReadProcessor()
        {
            var processor = Query("SELECT Name, CurrentClockSpeed, MaxClockSpeed FROM Win32_Processor").FirstOrDefault();
            string usage = "";
            try
            {
                _cpuCounter = _cpuCounter ?? new PerformanceCounter("Processor", "% Processor Time", "_Total");
                usage = Number(_cpuCounter.NextValue()) + " %";
            }
            catch (Exception)
            {
                // No such counter here: no usage.
            }
            string kelvin = Text(Query("SELECT Temperature FROM Win32_PerfFormattedData_Counters_ThermalZoneInformation").FirstOrDefault(), "Temperature");
            return new Dictionary<string, string>
            {
                ["Name"] = Text(processor, "Name"),
                ["CurrentClockSpeed"] = Text(processor, "CurrentClockSpeed"),
                ["MaxClockSpeed"] = Text(processor, "MaxClockSpeed"),
                ["CurrentTemperature"] = kelvin == "" ? null : Number(double.Parse(kelvin, CultureInfo.InvariantCulture) - KELVIN_AT_ZERO_CELSIUS) + " C",
                ["CurrentUsage"] = usage
            };
        }

        /// <summary>
        /// The first graphics adapter is taken as the integrated one, a second as the discrete one;
        /// the 3D engine load of all adapters together is the first one's usage.
        /// </summary>
        private List<Dictionary<string, string>> ReadGpus()
        {
            var gpus = Query("SELECT Name, AdapterRAM FROM Win32_VideoController").Select(adapter => new Dictionary<string, string>
            {
                ["Name"] = Text(adapter, "Name"),
                ["Memory"] = double.TryParse(Text(adapter, "AdapterRAM"), NumberStyles.Float, CultureInfo.InvariantCulture, out double bytes) ? Gigabytes(bytes) : "",
                ["Temperature"] = null,
                ["Usage"] = ""
            }).ToList();
            if (gpus.Count > 0)
            {
                gpus[0]["Usage"] = ReadGpuUsage();
            }
            return gpus;
        }

        private string ReadGpuUsage()
        {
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
                return instances.Count > 0 ? Number(Math.Min(usage, 100)) + " %" : "";
            }
            catch (Exception)
            {
                // No GPU counters here, or an engine went away while being read: no usage this time.
                return "";
            }
        }

        private Dictionary<string, string> ReadMemory()
        {
            var os = Query("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem").FirstOrDefault();
            double.TryParse(Text(os, "TotalVisibleMemorySize"), NumberStyles.Float, CultureInfo.InvariantCulture, out double totalKb);
            double.TryParse(Text(os, "FreePhysicalMemory"), NumberStyles.Float, CultureInfo.InvariantCulture, out double freeKb);
            if (totalKb <= 0)
            {
                return null;
            }
            return new Dictionary<string, string>
            {
                ["AvailableMemory"] = Gigabytes(freeKb * 1024),
                ["TotalMemory"] = Gigabytes(totalKb * 1024),
                ["Usage"] = Number((totalKb - freeKb) / totalKb * 100) + " %"
            };
        }

        /// <summary>
        /// One entry per fixed drive that is ready, with the model and interface of the disk it is on.
        /// </summary>
        private Dictionary<string, string>[] ReadStorage()
        {
            var drives = new List<Dictionary<string, string>>();
            try
            {
                foreach (var drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady && d.TotalSize > 0))
                {
                    string letter = drive.Name.TrimEnd('\\');
                    var disk = Query($"ASSOCIATORS OF {{Win32_LogicalDisk.DeviceID='{letter}'}} WHERE AssocClass=Win32_LogicalDiskToPartition")
                        .SelectMany(partition => Query($"ASSOCIATORS OF {{Win32_DiskPartition.DeviceID='{Text(partition, "DeviceID")}'}} WHERE AssocClass=Win32_DiskDriveToDiskPartition"))
                        .FirstOrDefault();
                    drives.Add(new Dictionary<string, string>
                    {
                        ["Name"] = Text(disk, "Model"),
                        ["LogicalDiskName"] = letter,
                        ["FreeSpace"] = Gigabytes(drive.TotalFreeSpace),
                        ["TotalSize"] = Gigabytes(drive.TotalSize),
                        ["InterfaceType"] = Text(disk, "InterfaceType"),
                        ["Usage"] = Number((double)(drive.TotalSize - drive.TotalFreeSpace) / drive.TotalSize * 100) + " %"
                    });
                }
            }
            catch (Exception)
            {
                // A drive that went away while being read: the drives read so far are sent.
            }
            return drives.ToArray();
        }

        /// <summary>
        /// The fans the machine reports to WMI: the first as the processor's, the others as system fans.
        /// </summary>
        private static FanSpeed[] ReadFans()
        {
            return Query("SELECT DesiredSpeed FROM Win32_Fan")
                .Select(fan => Text(fan, "DesiredSpeed"))
                .Where(speed => speed != "")
                .Select((speed, i) => new FanSpeed { type = i == 0 ? FanType.CpuFan : FanType.SystemFan, speed = (uint)ulong.Parse(speed, CultureInfo.InvariantCulture) })
                .ToArray();
        }

        /// <summary>
        /// The objects a WMI query finds; none where this machine has no WMI or no such class.
        /// </summary>
        private static List<ManagementBaseObject> Query(string query)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    return searcher.Get().Cast<ManagementBaseObject>().ToList();
                }
            }
            catch (Exception)
            {
                return new List<ManagementBaseObject>();
            }
        }

        /// <summary>
        /// The property's text; empty where the object, the property or its value is missing.
        /// </summary>
        private static string Text(ManagementBaseObject obj, string property)
        {
            try
            {
                return obj?[property]?.ToString().Trim() ?? "";
            }
            catch (ManagementException)
            {
                return "";
            }
        }

        private static string Number(double value)
        {
            return value.ToString("0.#", CultureInfo.InvariantCulture);
        }

        private static string Gigabytes(double bytes)
        {
            return (bytes / BYTES_PER_GIGABYTE).ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
