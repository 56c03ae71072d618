// Stand-in for the desktop-side service's feature list (MelbeLio.SupportedFeatures): it reports
// the desktop features whose modules exist in this version.
using System.Collections.Generic;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;

namespace MelbeLio.SupportedFeatures
{
    public class FeatureClient
    {
        /// <summary>
        /// Performance and fan modes and the chassis LEDs as primary cards; the system monitor in
        /// the button row, where the feature manager's rules place it when few features are supported.
        /// </summary>
        public List<Feature> GetSupportedFeatures()
        {
            return new List<Feature>
            {
                new Feature(FeatureType.SystemPerformanceMode, new List<FeatureInterfaceType> { FeatureInterfaceType.System }, 1, 0),
                new Feature(FeatureType.AffirmationLed, new List<FeatureInterfaceType> { FeatureInterfaceType.System }, 1, 1),
                new Feature(FeatureType.SystemMonitor, new List<FeatureInterfaceType> { FeatureInterfaceType.System }, 0, 0)
            };
        }
    }
}
