using System;
using System.Linq;
using System.Threading;
using MobileBatterySettingsMgr.Models;
using MobileBatterySettingsMgr.ViewModels;
using Prism.Events;
using Prism.Logging;
using UniwillSdkClient;
using UniwillSdkClient.UniwillService;
using Xunit;

namespace Tests
{
    public class MobileBatterySettingsMgrTests
    {
        private class SignallingLogger : ILoggerFacade
        {
            public readonly ManualResetEventSlim Logged = new ManualResetEventSlim();
            public void Log(string message, Category category, Priority priority) => Logged.Set();
        }

        /// <summary>
        /// ICustomResourceManager cannot be implemented under Mono (a WPF type in its signature), so the
        /// view model gets none: its set-up then stops, logged, at the preset check, after the mode
        /// buttons exist. The buttons drive the device as in the program.
        /// </summary>
        private static BatteryChargeLimitViewModel NewViewModel(UniwillClient client)
        {
            client.Initialize();
            var logger = new SignallingLogger();
            var vm = new BatteryChargeLimitViewModel(null, logger, client, new EventAggregator());
            Assert.True(logger.Logged.Wait(TimeSpan.FromSeconds(10)));
            return vm;
        }

        [Fact]
        public void ModesSetTheirLimitOnTheDeviceAndKeepTheCustomOne()
        {
            var client = new UniwillClient(new EventAggregator());
            var vm = NewViewModel(client);
            BatteryHealthMode Mode(BatteryMode type) => vm.Modes.Single(m => m.Type == type);

            Mode(BatteryMode.Custom).Value = true;
            Assert.True(vm.BatteryModeCustomActive);
            vm.BatteryChargeLimit = 80;
            Mode(BatteryMode.Best).Value = true;
            Assert.Equal(65, vm.BatteryChargeLimit);
            Assert.False(vm.BatteryModeCustomActive);
            Assert.Equal(BatteryMode.Best, client.Client.GetBatteryMode());
            Mode(BatteryMode.MaxCharge).Value = true;
            Assert.Equal(100, vm.BatteryChargeLimit);
            Assert.Equal(BatteryMode.MaxCharge, client.Client.GetBatteryMode());

            // The custom limit left two modes ago comes back.
            Mode(BatteryMode.Custom).Value = true;
            Assert.Equal(80, vm.BatteryChargeLimit);
            Assert.Equal(BatteryMode.Custom, client.Client.GetBatteryMode());
        }

        [Fact]
        public void LimitOutsideFiftyToAHundredIsDropped()
        {
            var vm = NewViewModel(new UniwillClient(new EventAggregator()));

            vm.BatteryChargeLimit = 100;
            vm.BatteryChargeLimit = 101;
            Assert.Equal(100, vm.BatteryChargeLimit);
            vm.BatteryChargeLimit = 50;
            vm.BatteryChargeLimit = 49;
            Assert.Equal(50, vm.BatteryChargeLimit);
        }
    }
}
