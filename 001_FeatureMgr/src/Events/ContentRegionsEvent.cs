/*
 * Prism event whose payload pairs each integer with a list of strings.
 */
namespace FeatureMgr.Events
{
    using Prism.Events;
    using System.Collections.Generic;

    public class ContentRegionsEvent : PubSubEvent<List<System.Tuple<int, List<string>>>>
    {
    }
}
