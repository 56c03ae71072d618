using System.Collections.Generic;

namespace Infrastructure.Models.FeatureMgr
{
    /// <summary>
    /// Same numbering as the SDKs' interface enums, which are cast to it.
    /// </summary>
    public enum FeatureInterfaceType
    {
        System,
        Overdrive
    }

    /// <summary>
    /// A supported feature and where its card goes: PriorityLevel picks the row, Index the place in it.
    /// </summary>
    public class Feature
    {
        public Feature(FeatureType type, List<FeatureInterfaceType> interfaces, int priorityLevel, int index)
        {
            Type = type;
            SupportedInterfaces = interfaces;
            PriorityLevel = priorityLevel;
            Index = index;
        }

        public FeatureType Type { get; }

        public List<FeatureInterfaceType> SupportedInterfaces { get; }

        public int PriorityLevel { get; set; }

        public int Index { get; set; }
    }
}
