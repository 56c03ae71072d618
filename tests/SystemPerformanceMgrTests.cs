using System;
using System.Collections.Generic;
using System.IO;
using Infrastructure.Models;
using MelbeLio.PerformanceTuningService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The performance mode manager and view model hold WPF types (DoubleCollection, Slider) and read
    /// strings from the WPF application, so under Mono only the files they save and read load here.
    /// </summary>
    public class SystemPerformanceMgrTests
    {
        [Fact]
        public void SavedSettingsFilesBringBackTheLastProfileFanModeAndCurve()
        {
            // Written at exit and read at start in the manager's own forms.
            string profilePath = Path.GetTempFileName();
            string curvePath = Path.GetTempFileName();
            var custom = new PowerProfile { Name = "Custom", PL1 = 50, PL2 = 100, Tau = 28, IsSelected = true };
            var curve = new[]
            {
                new FanSetting { PrimaryMinimumTemperature = 45, PrimaryMaximumTemperature = 85, PrimaryMinimumDuty = 25,
                    PrimaryDutyIncrement = 3, PrimaryFanOffTemperature = 35, Configuration2 = 0x80 },
                new FanSetting { PrimaryMinimumTemperature = 50 }
            };

            SeltezaJsonSerializer.Serialize(new Tuple<PowerProfile, string>(custom, "Custom"), profilePath);
            SeltezaJsonSerializer.Serialize(curve, curvePath);
            var saved = SeltezaJsonSerializer.Deserialize<Tuple<PowerProfile, string>>(profilePath, new List<Type> { typeof(Tuple<PowerProfile, string>) });
            var savedCurve = SeltezaJsonSerializer.Deserialize<FanSetting[]>(curvePath, new List<Type> { typeof(FanSetting[]) });

            Assert.Equal(custom, saved.Item1);
            Assert.Equal("Custom", saved.Item2);
            Assert.Equal(curve, savedCurve);
        }
    }
}
