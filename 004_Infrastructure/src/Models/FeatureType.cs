namespace Infrastructure.Models
{
    /// <summary>
    /// Features the device SDKs report; both SDK clients give these values.
    /// </summary>
    public enum FeatureType
    {
        AffirmationLed,
        BackLightPresence,
        BatteryStatePresenceMobile,
        BonobonMk1,
        BonobonMk1_Confirmed,
        KeyboardColor,
        Led,
        MobileDisplayMode,
        MobileDisplayModeNotifications,
        MobileLightBarAlert,
        MobileLightBarColor,
        MobilePerformanceMode,
        MobilePerformanceModeNotifications,
        PerfPresenceMobile,
        PowerStatePresenceMobile,
        SullyMk2,
        SystemMonitor,
        SystemPerformanceMode,
        UserPresence,
        UtilizationRatio,
        WhisperMode
    }

    public enum ClientState
    {
        Subscribed,
        NotSubscribed,
        FailedSDKConnection
    }

    /// <summary>
    /// Settings of one feature, as a profile holds them.
    /// </summary>
    public class FeatureSettings
    {
        public FeatureSettings()
        {
        }

        public FeatureSettings(FeatureType type)
        {
            Type = type;
        }

        public FeatureType Type { get; set; }
    }
}
