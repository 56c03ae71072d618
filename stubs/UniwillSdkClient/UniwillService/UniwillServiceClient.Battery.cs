// Stand-in for the laptop vendor's SDK client and its device: the battery charge mode and custom
// charging level, kept in memory, and the device's notice when the battery reaches full charge.
using System.Threading.Tasks;
using UniwillSdkClient.Events;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        private BatteryMode _batteryMode = BatteryMode.MaxCharge;
        private int _batteryChargingLevel = 100;
        private int _lastBatteryPercent = -1;

        public BatteryMode GetBatteryMode()
        {
            lock (_lock)
            {
                return _batteryMode;
            }
        }

        public void SetBatteryMode(BatteryMode mode)
        {
            lock (_lock)
            {
                _batteryMode = mode;
            }
        }

        /// <summary>
        /// The level the Custom mode charges to.
        /// </summary>
        public int GetBatteryChargingLevel()
        {
            lock (_lock)
            {
                return _batteryChargingLevel;
            }
        }

        public void SetBatteryChargingLevel(int level)
        {
            lock (_lock)
            {
                _batteryChargingLevel = level;
            }
        }

        public Task SetBatteryChargingLevelAsync(int level)
        {
            SetBatteryChargingLevel(level);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Called with each battery reading: when the battery reaches 100% on mains power, the device
        /// sends At100Percent once; it sends it again only after the charge has dropped.
        /// </summary>
        private void CheckBatteryState(int percent, bool pluggedIn)
        {
            bool reachedFull = pluggedIn && percent >= 100 && _lastBatteryPercent >= 0 && _lastBatteryPercent < 100;
            _lastBatteryPercent = percent;
            if (reachedFull)
            {
                _events.GetEvent<BatteryStateEvent>().Publish(BatteryState.At100Percent);
            }
        }
    }
}
