using MelbeLio.PerformanceTuningService;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace SystemPerformanceMgr.Interfaces
{
    /// <summary>
    /// This class describes operations which the performance mode manager shall support.
    /// </summary>
    public interface INucPerformanceModeManager
    {
        /// <summary>
        /// This property indicates whether Performance (Power) modes are supported on NucX
        /// </summary>
        bool PowerModesSupported { get; }

        /// <summary>
        /// This property indicates MaxPl1 of devices
        /// </summary>
        int Max_PL1 { get; set; }

        /// <summary>
        /// This property indicates MaxPl2 of devices
        /// </summary>
        int Max_PL2 { get; set; }

        /// <summary>
        /// This property indicates Max Tau of devices
        /// </summary>
        int Max_Tau { get; set; }

        /// <summary>
        /// This property indicates Minimum temperature Threshold of devices
        /// </summary>
        int Temp_Min { get; set; }

        /// <summary>
        /// This property indicates Maximum temperature Threshold of devices
        /// </summary>
        int Temp_Max { get; set; }

        /// <summary>
        /// This property indicates Minimum Duty cycle of devices
        /// </summary>
        int Duty_Min { get; set; }

        /// <summary>
        /// This property indicates Maximum Duty cycle of devices
        /// </summary>
        int Duty_Max { get; set; }

        /// <summary>
        /// This property returns the current active power mode.
        /// </summary>
        PowerProfile CurrentPowerMode { get; set; }

        /// <summary>
        /// This property holds the custom power profile.
        /// </summary>
        PowerProfile Custom { get; set; }

        /// <summary>
        /// This property indicates Tau Values
        /// </summary>
        DoubleCollection TauValues { get; }

        /// <summary>
        /// This property returns a list of supported CPU power/performance modes for a platform.
        /// </summary>
        ObservableCollection<PowerProfile> SupportedCpuModes { get; set; }

        /// <summary>
        /// This property indicates Bios PL1,PL2
        /// </summary>
        PowerSetting CurrentBiosPowerSetting { get; }

        /// <summary>
        /// Sets the specified power mode on the platform
        /// </summary>
        bool SetPowerMode(PowerProfile NewMode);

        /// <summary>
        /// This property indicates whether Fan modes are supported on NucX
        /// </summary>
        bool FanModesSupported { get; }

        /// <summary>
        /// This property indicates which mode is checked
        /// </summary>
        string CurrentFanMode { get; }

        /// <summary>
        /// This property returns a list of available fan modes.
        /// </summary>
        List<string> SupportedFanModes { get; }

        /// <summary>
        /// This property returns a list of available fan types
        /// </summary>
        List<string> SupportedFanTypes { get; }

        /// <summary>
        /// This property returns Custom FanSettings.
        /// </summary>
        FanSetting[] FanSettings { get; }

        /// <summary>
        /// This method sets the fan mode selected by user.
        /// </summary>
        bool SetFanMode(string NewMode);


        /// <summary>
        /// This method indicates fan profile values.
        /// </summary>
        FanProfile GetFanProfileData(string currentFanMode);

        /// <summary>
        /// This method applies custom fan settings.
        /// </summary>
        bool SetFanCustomMode(FanSetting[] fanSettings);
        /// <summary>
        /// This property indicates NUC type.
        /// </summary>
        Enums.NucType NucType { get; }

        /// <summary>
        /// This method sets fan configurations.
        /// </summary>
        bool SetFanOffConfiguration(string selectedFanMode, bool isFanOff);

        /// <summary>
        /// To define error message for driver
        /// </summary>
        string PerformanceDriverError { get; }
    }
}
