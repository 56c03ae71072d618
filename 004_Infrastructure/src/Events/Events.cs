using System;
using System.Collections.Generic;
using Infrastructure.ErrorHandling;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using Prism.Events;

namespace Infrastructure.Events
{
    /// <summary>The settings type that profiles hold.</summary>
    public class FeatureProfileTypeEvent : PubSubEvent<Type> { }

    /// <summary>The features of this device, with their card regions.</summary>
    public class FeaturesEvent : PubSubEvent<List<Feature>> { }

    public class UnsupportedPlatformEvent : PubSubEvent { }

    public class ApplyFeatureSettingsEvent : PubSubEvent<FeatureSettings> { }

    public class SaveFeatureSettingsEvent : PubSubEvent<FeatureSettings> { }

    /// <summary>True when a custom title is shown, with the "powered by" line.</summary>
    public class CustomAppTitleEvent : PubSubEvent<bool> { }

    public class LogoLoadedEvent : PubSubEvent { }

    public class NavigateToHomeEvent : PubSubEvent { }

    public class NavigateToProfilesView : PubSubEvent { }

    /// <summary>Tray menu items by their text, each with its click handler.</summary>
    public class AddTrayAppMenuItemsEvent : PubSubEvent<Dictionary<string, EventHandler>> { }

    public class WmiProfileChangedEvent : PubSubEvent<string> { }

    public class ArduinoProfileChangedEvent : PubSubEvent<string> { }

    public class WmiLedProfilesChangedEvent : PubSubEvent<Dictionary<string, EventHandler>> { }

    public class ArduinoLedProfilesChangedEvent : PubSubEvent<Dictionary<string, EventHandler>> { }

    /// <summary>Battery charge in percent.</summary>
    public class BatteryStatusEvent : PubSubEvent<int> { }

    public class ErrorEvent : PubSubEvent<ErrorInfo> { }
}
