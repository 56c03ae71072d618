using MelbeLio.PerformanceTuningService;
using Prism.Events;

namespace MelbeLio.Events
{
    /// <summary>
    /// A power profile chosen outside the performance page (the tray menu); the page shows it.
    /// </summary>
    public class SwitchCpuModesEvent : PubSubEvent<PowerProfile> { }
}
