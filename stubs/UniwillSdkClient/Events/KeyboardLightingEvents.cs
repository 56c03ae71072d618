// Stand-in for the laptop vendor's SDK client and its device: the events of the keyboard backlight.
using Prism.Events;

namespace UniwillSdkClient.Events
{
    /// <summary>
    /// Device to app: Aurora took over the backlight or gave it back.
    /// </summary>
    public class ProjectAuroraEvent : PubSubEvent
    {
    }
}
