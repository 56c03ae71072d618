// Stand-in for the laptop vendor's SDK client and its device: the events between the app and the
// device's client.
using System.Collections.Generic;
using Prism.Events;
using UniwillSdkClient.UniwillService;

namespace UniwillSdkClient.Events
{
    /// <summary>
    /// App to device: true starts the periodic system readings, false stops them.
    /// </summary>
    public class SubscribeEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// Device to app: one system reading; the subscriber may change its Data.
    /// </summary>
    public class MobileSystemDataChangeEvent : PubSubEvent<SystemMonitorData>
    {
    }

    /// <summary>
    /// Device to app: a key state changed on the device.
    /// </summary>
    public class KeyStateNotificationEvent : PubSubEvent<KeyState>
    {
    }

    /// <summary>
    /// Device to app: a battery condition worth a notice.
    /// </summary>
    public class BatteryStateEvent : PubSubEvent<BatteryState>
    {
    }

    /// <summary>
    /// Device to app: the device switched to another performance profile.
    /// </summary>
    public class CurrentPerformanceProfileEvent : PubSubEvent<ProfileIndex>
    {
    }

    /// <summary>
    /// Device to app: passive cooling changed; the payload is true when it is disabled.
    /// </summary>
    public class PassiveCoolingEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// Device to app: the settings of one performance profile changed.
    /// </summary>
    public class ProfileSettingEvent : PubSubEvent<PerformanceProfile>
    {
    }

    /// <summary>
    /// Device to app: the settings of one saved display mode changed.
    /// </summary>
    public class DisplayModeChangedEvent : PubSubEvent<DisplayMode>
    {
    }

    /// <summary>
    /// Shows the on-screen notice for a type and its value (for PerformanceMode, the profile index).
    /// </summary>
    public class OsdNotificationEvent : PubSubEvent<KeyValuePair<OsdType, int>>
    {
    }

    /// <summary>
    /// The user turned the on-screen notices on or off.
    /// </summary>
    public class OsdEnabledEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// Device to app: the keyboard backlight brightness changed on the device.
    /// </summary>
    public class KeyboardBrightnessEvent : PubSubEvent<(int acBrightness, int dcBrightness)>
    {
    }
}
