// Stand-in for the laptop vendor's SDK client and its device: the features the device reports.
using System.Collections.Generic;
using Infrastructure.Models;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        /// <summary>
        /// The features of this version's modules. Features without a card of their own share the row
        /// and place of the card that shows them, so they add no empty place to the home page: whisper
        /// mode shares the performance card, and the presence features share the keyboard and battery
        /// settings card (SullyMk2).
        /// </summary>
        public SupportedFeature[] GetSupportedFeatures()
        {
            return new[]
            {
                Feature(FeatureType.SystemMonitor, 0, 0, FeatureInterface.System),
                Feature(FeatureType.MobilePerformanceMode, 1, 0, FeatureInterface.System),
                Feature(FeatureType.WhisperMode, 1, 0, FeatureInterface.System),
                Feature(FeatureType.KeyboardColor, 1, 1, FeatureInterface.System),
                Feature(FeatureType.MobileDisplayMode, 2, 0, FeatureInterface.Overdrive),
                Feature(FeatureType.SullyMk2, 2, 1, FeatureInterface.System),
                Feature(FeatureType.PerfPresenceMobile, 2, 1, FeatureInterface.System),
                Feature(FeatureType.PowerStatePresenceMobile, 2, 1, FeatureInterface.System),
                Feature(FeatureType.BatteryStatePresenceMobile, 2, 1, FeatureInterface.System),
                Feature(FeatureType.BackLightPresence, 2, 1, FeatureInterface.System)
            };
        }

        private static SupportedFeature Feature(FeatureType type, int priorityLevel, int index, FeatureInterface featureInterface)
        {
            return new SupportedFeature
            {
                Type = type,
                SupportedInterfaces = new List<FeatureInterface> { featureInterface },
                PriorityLevel = priorityLevel,
                Index = index
            };
        }
    }
}
