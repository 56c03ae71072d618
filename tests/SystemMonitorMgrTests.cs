using SystemMonitorMgr.Enums;
using SystemMonitorMgr.Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Only the parsing of usage and temperature texts runs under Mono: both monitors make
    /// SystemMonitorData entries, whose gauge type holds WPF structs, and read their strings
    /// through the WPF application.
    /// </summary>
    public class SystemMonitorMgrTests
    {
        [Fact]
        public void UsageTextWithUnitsGivesRoundedUsageAndTemperature()
        {
            var usage = GenericSystemMonitor.GenerateUsageData(SystemDataType.Cpu, "45.6 C", "33.4 %");

            Assert.Equal(SystemDataType.Cpu, usage.Type);
            Assert.Equal(46, usage.Temp);
            Assert.Equal(33, usage.Usage);
        }

        [Fact]
        public void UnreadableOrMissingTemperatureGivesUsageWithoutTemperature()
        {
            Assert.Null(GenericSystemMonitor.GenerateUsageData(SystemDataType.iGpu, "", "5").Temp);
            Assert.Null(GenericSystemMonitor.GenerateUsageData(SystemDataType.Memory, null, "50").Temp);
        }

        [Fact]
        public void UnreadableOrMissingUsageGivesNoUsageData()
        {
            Assert.Null(GenericSystemMonitor.GenerateUsageData(SystemDataType.Cpu, "40 C", "n/a"));
            Assert.Null(GenericSystemMonitor.GenerateUsageData(SystemDataType.Cpu, null, null));
        }
    }
}
