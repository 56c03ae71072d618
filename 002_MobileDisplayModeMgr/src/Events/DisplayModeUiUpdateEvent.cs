using Prism.Events;

namespace MobileDisplayModeMgr.Events
{
    /// <summary>
    /// The settings manager has loaded the current mode's values into its fields; the subscriber
    /// raises their change notifications on the UI thread.
    /// </summary>
    public class DisplayModeUiUpdateEvent : PubSubEvent
    {
    }
}
