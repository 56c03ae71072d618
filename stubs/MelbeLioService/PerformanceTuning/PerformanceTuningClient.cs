// Stand-in for the desktop-side performance-tuning service (MelbeLio.PerformanceTuning) and the BIOS
// behind it: the machine's power profiles and fan modes, the power limits and fan mode in force, and
// each mode's fan curve, kept in memory as they are sent.
using System.Collections.Generic;
using System.Linq;
using MelbeLio.PerformanceTuning.Interface;
using MelbeLio.PerformanceTuningService;

namespace MelbeLio.PerformanceTuning
{
    public class PerformanceTuningClient : IPerformanceTuningClient
    {
        private const string CUSTOM_FAN_MODE = "Custom";
        private const byte FAN_OFF_BIT = 0x80;

        /// <summary>
        /// The BIOS power profiles in the order the BIOS lists them.
        /// </summary>
        private static readonly PowerProfile[] BIOS_POWER_PROFILES =
        {
            new PowerProfile { Name = "MAX PERFORMANCE", PL1 = 65, PL2 = 120, Tau = 64 },
            new PowerProfile { Name = "BALANCED", PL1 = 45, PL2 = 90, Tau = 28 },
            new PowerProfile { Name = "QUIET", PL1 = 28, PL2 = 45, Tau = 16 }
        };
        private static readonly string[] FAN_TYPES = { "CpuFan", "SystemFan" };

        private readonly object _lock = new object();
        private readonly Dictionary<string, FanSetting[]> _fanCurves = new Dictionary<string, FanSetting[]>
        {
            { "Quiet", Curve(50, 90, 20, 2, 40) },
            { "Cool", Curve(40, 80, 30, 5, 30) },
            { CUSTOM_FAN_MODE, Curve(50, 90, 20, 2, 40) }
        };
        private PowerSetting _currentPowerSetting = Setting(BIOS_POWER_PROFILES[1]);
        private string _currentFanMode = "Quiet";

        public bool? GetPowerLevelControlSupported()
        {
            return BIOS_POWER_PROFILES.Length > 0;
        }

        public PowerSetting GetCurrentPowerSettings()
        {
            lock (_lock)
            {
                return _currentPowerSetting;
            }
        }

        public PowerProfile[] GetSupportedPowerProfiles()
        {
            return BIOS_POWER_PROFILES.ToArray();
        }

        public bool? IsFanEcSupported()
        {
            return FAN_TYPES.Length > 0;
        }

        public bool? IsFanProfilesSupported()
        {
            lock (_lock)
            {
                return _fanCurves.Count > 0;
            }
        }

        public string[] GetSupportedFanModes()
        {
            lock (_lock)
            {
                return _fanCurves.Keys.ToArray();
            }
        }

        public string GetCurrentBiosFanModeName()
        {
            lock (_lock)
            {
                return _currentFanMode;
            }
        }

        /// <summary>
        /// An unknown mode changes nothing.
        /// </summary>
        public bool SetFanMode(string NewMode)
        {
            lock (_lock)
            {
                if (NewMode == null || !_fanCurves.ContainsKey(NewMode))
                    return false;
                _currentFanMode = NewMode;
                return true;
            }
        }

        public bool SetCustomPowerSetting(PowerSetting powerSetting)
        {
            lock (_lock)
            {
                _currentPowerSetting = powerSetting;
                return true;
            }
        }

        /// <summary>
        /// Puts the named profile's limits in force; an unknown name changes nothing.
        /// </summary>
        public bool ApplyBiosPowerProfile(string powerSettingName)
        {
            lock (_lock)
            {
                var profile = BIOS_POWER_PROFILES.FirstOrDefault(p => p.Name == powerSettingName);
                if (profile.Name == null)
                    return false;
                _currentPowerSetting = Setting(profile);
                return true;
            }
        }

        /// <summary>
        /// A copy of the mode's curve, one setting per fan; null for an unknown mode.
        /// </summary>
        public FanProfile GetFanProfileData(string currentFanMode)
        {
            lock (_lock)
            {
                if (currentFanMode == null || !_fanCurves.TryGetValue(currentFanMode, out FanSetting[] curve))
                    return null;
                return new FanProfile { fanSettings = curve.ToArray() };
            }
        }

        public string[] SupportedFanTypes()
        {
            return FAN_TYPES.ToArray();
        }

        /// <summary>
        /// Keeps the curve as the custom mode's and puts that mode in force.
        /// </summary>
        public bool SetFanCustom(FanControlAllFanSettings allFanSettings)
        {
            lock (_lock)
            {
                if (allFanSettings?.fanSettings == null)
                    return false;
                _fanCurves[CUSTOM_FAN_MODE] = allFanSettings.fanSettings.ToArray();
                _currentFanMode = CUSTOM_FAN_MODE;
                return true;
            }
        }

        /// <summary>
        /// Sets or clears the fan-off bit (bit 7 of Configuration2) of every fan in the mode.
        /// </summary>
        public bool SetFanOffConfiguration(string selectedFanMode, bool isFanOff)
        {
            lock (_lock)
            {
                if (selectedFanMode == null || !_fanCurves.TryGetValue(selectedFanMode, out FanSetting[] curve))
                    return false;
                for (int i = 0; i < curve.Length; i++)
                {
                    curve[i].Configuration2 = (byte)(isFanOff ? curve[i].Configuration2 | FAN_OFF_BIT : curve[i].Configuration2 & ~FAN_OFF_BIT);
                }
                return true;
            }
        }

        private static PowerSetting Setting(PowerProfile profile)
        {
            return new PowerSetting { PL1 = profile.PL1, PL2 = profile.PL2, Tau = profile.Tau };
        }

        /// <summary>
        /// The same curve for each fan.
        /// </summary>
        private static FanSetting[] Curve(byte minimumTemperature, byte maximumTemperature, byte minimumDuty, byte dutyIncrement, byte fanOffTemperature)
        {
            return FAN_TYPES.Select(f => new FanSetting
            {
                PrimaryMinimumTemperature = minimumTemperature,
                PrimaryMaximumTemperature = maximumTemperature,
                PrimaryMinimumDuty = minimumDuty,
                PrimaryDutyIncrement = dutyIncrement,
                PrimaryFanOffTemperature = fanOffTemperature
            }).ToArray();
        }
    }
}
