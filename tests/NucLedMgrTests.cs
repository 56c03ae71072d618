/*
 * Checks two LED paths. One is a chassis LED service that keeps control items separately for each
 * LED and indicator. The other is an Arduino serial client whose pattern status arrives through an
 * aggregator event. The Controller helper captures the latest status from that event, so each call
 * on the client is checked by reading Status afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using MelbeLio.Arduino.Interface;
using MelbeLio.ArduinoService;
using NucLedMgr.Arduino.Events;
using NucLedMgr.Arduino.Models;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models;
using NucLedMgr.WMI.Models.Indicators;
using Prism.Events;
using Xunit;

namespace Tests
{
    public class NucLedMgrTests
    {
        // Chassis LEDs (WMI): the bytes an LED's indicator settings travel as.

        [Fact]
        public void IndicatorSettingsReachTheLedServicePerIndicator()
        {
            var ledService = new NucLedManager();
            // Each control item pairs an index with a value; values from 0 to 255 must come back
            // unchanged and in order.
            var wifi = new List<ControlItem> { new ControlItem(0, 50), new ControlItem(1, 255), new ControlItem(2, 128), new ControlItem(3, 0) };

            // SetLed reports success as true, and the stored items are read back as "index:value"
            // text.
            Assert.True(ledService.SetLed(LedType.Front1, IndicatorType.Wifi, wifi));

            Assert.Equal(new[] { "0:50", "1:255", "2:128", "3:0" },
                ledService.GetControlItems(LedType.Front1, IndicatorType.Wifi).Select(i => i.Index + ":" + i.Value));
            // Another indicator of the LED, or the same indicator of another LED, keeps its own settings.
            Assert.Empty(ledService.GetControlItems(LedType.Front1, IndicatorType.Ethernet));
            Assert.Empty(ledService.GetControlItems(LedType.Front2, IndicatorType.Wifi));
        }

        // Arduino LEDs: the controller.

        private class Controller
        {
            public readonly EventAggregator Events = new EventAggregator();
            public readonly SerialDeviceClient Client;
            public LedStatus Status;

            public Controller()
            {
                // The subscription exists before the client is made and keeps its reference alive,
                // so every status the client publishes lands in Status, and the latest one wins.
                Events.GetEvent<CurrentArduinoPatternsEvent>().Subscribe(s => Status = s, true);
                Client = new SerialDeviceClient(Events, null, new ArduinoSerialClient());
            }
        }

        [Fact]
        public void ZonePatternForTheWholeBottomGoesToItsThreeChannels()
        {
            var controller = new Controller();
            // Reading the current pattern first fills Status, so the skull channel's palette can
            // be saved before the change.
            controller.Client.GetCurrentPattern();
            int[] skullPalette = controller.Status.LedPatternList.Single(p => p.Channel == 0).Palette;

            // A single pattern for channel 1, sent with the true flag, is expected to reach all
            // three bottom channels.
            controller.Client.SetLedPattern(new List<LedPattern> { new LedPattern { Channel = 1, PatternIndex = 2, Palette = new[] { 32, 32, 32 }, MaxBrightness = 5 } }, true);

            // Channels are grouped with ConvertChannelToZone: every channel outside the Skull zone
            // counts as bottom, and there must be exactly three.
            var bottom = controller.Status.LedPatternList.Where(p => SerialDeviceClient.ConvertChannelToZone(p.Channel) != NucLedMgr.Arduino.Enums.MonsterCoveZone.Skull).ToList();
            Assert.Equal(3, bottom.Count);
            Assert.All(bottom, p => Assert.Equal(new[] { 32, 32, 32 }, p.Palette));
            // Channel 0's palette must be unchanged, so the zone-wide change reached nothing
            // outside the bottom.
            Assert.Equal(skullPalette, controller.Status.LedPatternList.Single(p => p.Channel == 0).Palette);
        }
    }
}
