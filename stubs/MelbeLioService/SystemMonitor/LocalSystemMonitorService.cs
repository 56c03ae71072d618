// Stand-in for the desktop-side Windows service's system monitor: once subscribed, it pushes the
// readings of this machine to the subscriber's callback every two seconds, taken from what .NET
// Framework can read here (WMI, performance counters, DriveInfo; stubs/Shared/LocalReadings.cs). A part
// the machine lacks (battery, graphics adapter) is null; a value the machine does not give is empty, a
// temperature null.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using MelbeLio.SystemMonitorService;
using Stubs.Shared;
using static Stubs.Shared.LocalReadings;

namespace MelbeLio.SystemMonitor
{
    internal class LocalSystemMonitorService : ISystemMonitorServiceContract
    {
        private static readonly TimeSpan READING_INTERVAL = TimeSpan.FromSeconds(2);
        private const string GIGABYTES_FORMAT = "0.##";

        private readonly ISystemMonitorServiceContractCallback _callback;
        private readonly object _lock = new object();
        private Timer _timer;
        private readonly LocalReadings _readings = new LocalReadings();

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
                    _timer = new Timer(_ => Push(), null, TimeSpan.Zero, READING_INTERVAL);
                }
            }
        }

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
            string usage = _readings.CpuUsage();
            string temperature = CpuTemperature();
            return new Dictionary<string, string>
            {
                ["Name"] = Text(processor, "Name"),
                ["CurrentClockSpeed"] = Text(processor, "CurrentClockSpeed"),
                ["MaxClockSpeed"] = Text(processor, "MaxClockSpeed"),
                ["CurrentTemperature"] = temperature == null ? null : temperature + " C",
                ["CurrentUsage"] = usage == null ? "" : usage + " %"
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
                ["Memory"] = double.TryParse(Text(adapter, "AdapterRAM"), NumberStyles.Float, CultureInfo.InvariantCulture, out double bytes) ? Gigabytes(bytes, GIGABYTES_FORMAT) : "",
                ["Temperature"] = null,
                ["Usage"] = ""
            }).ToList();
            if (gpus.Count > 0)
            {
                string usage = _readings.GpuUsage();
                gpus[0]["Usage"] = usage == null ? "" : usage + " %";
            }
            return gpus;
        }

        private Dictionary<string, string> ReadMemory()
        {
            if (!Memory(out double total, out double free))
            {
                return null;
            }
            return new Dictionary<string, string>
            {
                ["AvailableMemory"] = Gigabytes(free, GIGABYTES_FORMAT),
                ["TotalMemory"] = Gigabytes(total, GIGABYTES_FORMAT),
                ["Usage"] = Percent(total - free, total) + " %"
            };
        }

        /// <summary>
        /// One entry per fixed drive that is ready, with the model and interface of the disk it is on.
        /// </summary>
        private Dictionary<string, string>[] ReadStorage()
        {
            return FixedDrives().Select(drive =>
            {
                string letter = drive.Name.TrimEnd('\\');
                var disk = Query($"ASSOCIATORS OF {{Win32_LogicalDisk.DeviceID='{letter}'}} WHERE AssocClass=Win32_LogicalDiskToPartition")
                    .SelectMany(partition => Query($"ASSOCIATORS OF {{Win32_DiskPartition.DeviceID='{Text(partition, "DeviceID")}'}} WHERE AssocClass=Win32_DiskDriveToDiskPartition"))
                    .FirstOrDefault();
                return new Dictionary<string, string>
                {
                    ["Name"] = Text(disk, "Model"),
                    ["LogicalDiskName"] = letter,
                    ["FreeSpace"] = Gigabytes(drive.FreeSpace, GIGABYTES_FORMAT),
                    ["TotalSize"] = Gigabytes(drive.TotalSize, GIGABYTES_FORMAT),
                    ["InterfaceType"] = Text(disk, "InterfaceType"),
                    ["Usage"] = Percent(drive.TotalSize - drive.FreeSpace, drive.TotalSize) + " %"
                };
            }).ToArray();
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
    }
}
