// Stand-in for the laptop vendor's SDK client and its device: a feature the device reports and where
// its card goes on the home page.
using System.Collections.Generic;
using Infrastructure.Models;

namespace UniwillSdkClient.UniwillService
{
    /// <summary>
    /// Same numbering as Infrastructure.Models.FeatureMgr.FeatureInterfaceType, which it is cast to.
    /// </summary>
    public enum FeatureInterface
    {
        System = 0,
        Overdrive = 1
    }

    public class SupportedFeature
    {
        public FeatureType Type { get; set; }

        public List<FeatureInterface> SupportedInterfaces { get; set; }

        /// <summary>
        /// Home page row: 0 buttons, 1 primary, 2 secondary.
        /// </summary>
        public int PriorityLevel { get; set; }

        /// <summary>
        /// Place in the row; features with the same row and place share one card.
        /// </summary>
        public int Index { get; set; }
    }
}
