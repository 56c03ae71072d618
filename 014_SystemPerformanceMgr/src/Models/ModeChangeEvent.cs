/*
 * Prism pub-sub event carrying an integer payload; the class adds no members of its own.
 */
using Prism.Events;

namespace SystemPerformanceMgr.Models
{

    public class ModeChangeEvent : PubSubEvent<int>
    {
        // Empty Implementation
    }
}
