/*
 * Declares the synchronous power and fan tuning calls a client exposes; each matches an operation
 * of the performance tuning service contract by name, parameter types and return type.
 */
using MelbeLio.PerformanceTuningService;

namespace MelbeLio.PerformanceTuning.Interface
{
    public interface IPerformanceTuningClient
    {
        /// <summary>
        /// The result is a nullable bool, so callers must handle null as well as true and false;
        /// the same holds for the two fan support checks.
        /// </summary>
        bool? GetPowerLevelControlSupported();

        PowerSetting GetCurrentPowerSettings();

        PowerProfile[] GetSupportedPowerProfiles();

        bool? IsFanEcSupported();

        bool? IsFanProfilesSupported();

        string[] GetSupportedFanModes();

        string GetCurrentBiosFanModeName();

        bool SetFanMode(string NewMode);

        bool SetCustomPowerSetting(PowerSetting powerSetting);

        bool ApplyBiosPowerProfile(string powerSettingName);

        FanProfile GetFanProfileData(string currentFanMode);

        string[] SupportedFanTypes();

        bool SetFanCustom(FanControlAllFanSettings allFanSettings);

        bool SetFanOffConfiguration(string selectedFanMode, bool isFanOff);
    }
}
