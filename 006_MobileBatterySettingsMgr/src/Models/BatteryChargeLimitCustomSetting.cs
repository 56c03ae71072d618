/*
 * A JSON-serializable custom setting that holds the charge limit a device should start with. It
 * also provides a factory for the default of 100.
 */
using Newtonsoft.Json;

namespace MobileBatterySettingsMgr.Models
{
    [JsonObject(Title = "BatteryChargeLimit")]
    public class BatteryChargeLimitCustomSetting
    {
        #region constants
        private const int DEFAULT_LIMIT_DORMENO = 100;
        #endregion

        [JsonProperty]
        public int DefaultLimit { get; set; }

        /// <summary>
        /// Newtonsoft builds instances through this constructor, matching the defaultLimit
        /// parameter to the DefaultLimit property by name.
        /// </summary>
        [JsonConstructor]
        public BatteryChargeLimitCustomSetting(int defaultLimit)
        {
            DefaultLimit = defaultLimit;
        }

        public static BatteryChargeLimitCustomSetting GetDefaultSettingDormeNo()
        {
            return new BatteryChargeLimitCustomSetting(DEFAULT_LIMIT_DORMENO);
        }
    }
}
