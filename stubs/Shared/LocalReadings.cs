// Stand-in readings of this machine, shared by the two system-monitor stand-ins and compiled into both
// (stubs/MelbeLioService/SystemMonitor/LocalSystemMonitorService.cs, the desktop service's, and
// stubs/UniwillSdkClient/UniwillService/UniwillServiceClient.SystemMonitor.cs, the laptop device's):
// WMI queries, the processor's counter and thermal zone, the GPU engine counters, memory and fixed
// drives, as far as .NET Framework can read them here. A value the machine does not give is null.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;

namespace Stubs.Shared
{
    internal class LocalReadings
    {
        private const double KELVIN_AT_ZERO_CELSIUS = 273.15;

        private PerformanceCounter _cpuCounter;
        private readonly Dictionary<string, PerformanceCounter> _gpuCounters = new Dictionary<string, PerformanceCounter>();

        /// <summary>
        /// The processor load in percent.
        /// </summary>
        public string CpuUsage()
        {
            try
            {
                _cpuCounter = _cpuCounter ?? new PerformanceCounter("Processor", "% Processor Time", "_Total");
                return Number(_cpuCounter.NextValue());
            }
            catch (Exception)
            {
                // No such counter here: no usage.
                return null;
            }
        }

        /// <summary>
        /// The first thermal zone's temperature in degrees Celsius.
        /// </summary>
        public static string CpuTemperature()
        {
            string kelvin = Text(Query("SELECT Temperature FROM Win32_PerfFormattedData_Counters_ThermalZoneInformation").FirstOrDefault(), "Temperature");
            return kelvin == "" ? null : Number(double.Parse(kelvin, CultureInfo.InvariantCulture) - KELVIN_AT_ZERO_CELSIUS);
        }

        /// <summary>
        /// The 3D engine load of all graphics adapters together in percent, from the GPU Engine counters.
        /// </summary>
        public string GpuUsage()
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
                return instances.Count > 0 ? Number(Math.Min(usage, 100)) : null;
            }
            catch (Exception)
            {
                // No GPU counters here, or an engine went away while being read: no usage this time.
                return null;
            }
        }

        /// <summary>
        /// The physical memory in bytes, total and free; false where the machine reports none.
        /// </summary>
        public static bool Memory(out double totalBytes, out double freeBytes)
        {
            var os = Query("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem").FirstOrDefault();
            double.TryParse(Text(os, "TotalVisibleMemorySize"), NumberStyles.Float, CultureInfo.InvariantCulture, out double totalKb);
            double.TryParse(Text(os, "FreePhysicalMemory"), NumberStyles.Float, CultureInfo.InvariantCulture, out double freeKb);
            totalBytes = totalKb * 1024;
            freeBytes = freeKb * 1024;
            return totalKb > 0;
        }

        /// <summary>
        /// The fixed drives that are ready, with their sizes in bytes; where a drive goes away while
        /// being read, the drives read so far.
        /// </summary>
        public static List<(string Name, long TotalSize, long FreeSpace)> FixedDrives()
        {
            var drives = new List<(string, long, long)>();
            try
            {
                foreach (var drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady && d.TotalSize > 0))
                {
                    drives.Add((drive.Name, drive.TotalSize, drive.TotalFreeSpace));
                }
            }
            catch (Exception)
            {
                // A drive that went away while being read.
            }
            return drives;
        }

        /// <summary>
        /// The objects a WMI query finds; none where this machine has no WMI or no such class.
        /// </summary>
        public static List<ManagementBaseObject> Query(string query, string scope = null)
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

        /// <summary>
        /// The property's text; empty where the object, the property or its value is missing.
        /// </summary>
        public static string Text(ManagementBaseObject obj, string property)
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

        public static string Number(double value)
        {
            return value.ToString("0.#", CultureInfo.InvariantCulture);
        }

        public static string Percent(double part, double whole)
        {
            return Number(part / whole * 100);
        }

        public static string Gigabytes(double bytes, string format = "0.#")
        {
            return (bytes / (1024 * 1024 * 1024)).ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
