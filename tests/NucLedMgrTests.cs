using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Infrastructure.Models;
using MelbeLio.Arduino.Interface;
using MelbeLio.ArduinoService;
using NucLedMgr.Arduino.Events;
using NucLedMgr.Arduino.Models;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models;
using NucLedMgr.WMI.Models.Indicators;
using LedProfile = NucLedMgr.Arduino.Models.LedProfile;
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
            var wifi = new List<ControlItem> { new ControlItem(0, 50), new ControlItem(1, 255), new ControlItem(2, 128), new ControlItem(3, 0) };

            Assert.True(ledService.SetLed(LedType.Front1, IndicatorType.Wifi, wifi));

            Assert.Equal(new[] { "0:50", "1:255", "2:128", "3:0" },
                ledService.GetControlItems(LedType.Front1, IndicatorType.Wifi).Select(i => i.Index + ":" + i.Value));
            // Another indicator of the LED, or the same indicator of another LED, keeps its own settings.
            Assert.Empty(ledService.GetControlItems(LedType.Front1, IndicatorType.Ethernet));
            Assert.Empty(ledService.GetControlItems(LedType.Front2, IndicatorType.Wifi));
        }

        // Arduino LEDs: profile files and the controller.

        [Fact]
        public void ArduinoProfileFileKeepsNameAndPatterns()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var pattern = new LedPattern { Channel = 2, PatternIndex = 1, Palette = new[] { 0, 96, 255 }, MaxBrightness = 4, Speed = 2 };

            // Written as SaveProfile writes it, read as ProcessJsonFile reads it.
            SeltezaJsonSerializer.Serialize(new LedProfile("Evening", new List<LedPattern> { pattern }), path);
            var read = SeltezaJsonSerializer.DeserializeWithBinding<LedProfile>(path, new List<Type> { typeof(LedProfile) });
            File.Delete(path);

            Assert.Equal("Evening", read.Name);
            Assert.Equal(FeatureType.Led, read.Type);
            var readPattern = Assert.Single(read.Leds);
            Assert.Equal(new[] { 0, 96, 255 }, readPattern.Palette);
            Assert.Equal(new[] { 2, 1, 4, 2 }, new[] { readPattern.Channel, readPattern.PatternIndex, readPattern.MaxBrightness, readPattern.Speed });
            Assert.True(new LedProfile(LedConstants.DEFAULT, new List<LedPattern>()).Default);
        }

        private class Controller
        {
            public readonly EventAggregator Events = new EventAggregator();
            public readonly SerialDeviceClient Client;
            public LedStatus Status;
            public BntStatus? Button;

            public Controller()
            {
                Events.GetEvent<CurrentArduinoPatternsEvent>().Subscribe(s => Status = s, true);
                Events.GetEvent<CurrentArduinoButtonStatusEvent>().Subscribe(b => Button = b, true);
                Client = new SerialDeviceClient(Events, null, new ArduinoSerialClient());
            }
        }

        [Fact]
        public void ZonePatternForTheWholeBottomGoesToItsThreeChannels()
        {
            var controller = new Controller();
            controller.Client.GetCurrentPattern();
            int[] skullPalette = controller.Status.LedPatternList.Single(p => p.Channel == 0).Palette;

            controller.Client.SetLedPattern(new List<LedPattern> { new LedPattern { Channel = 1, PatternIndex = 2, Palette = new[] { 32, 32, 32 }, MaxBrightness = 5 } }, true);

            var bottom = controller.Status.LedPatternList.Where(p => SerialDeviceClient.ConvertChannelToZone(p.Channel) != NucLedMgr.Arduino.Enums.MonsterCoveZone.Skull).ToList();
            Assert.Equal(3, bottom.Count);
            Assert.All(bottom, p => Assert.Equal(new[] { 32, 32, 32 }, p.Palette));
            Assert.Equal(skullPalette, controller.Status.LedPatternList.Single(p => p.Channel == 0).Palette);
        }

        [Fact]
        public void SwitchingTheControllerOffIsReportedBack()
        {
            var controller = new Controller();

            controller.Client.DisableAll();

            Assert.Equal(BntStatus.Off, controller.Button);
            Assert.Equal(BntStatus.Off, controller.Status.ButtonStatus);
            controller.Client.EnableAll();
            Assert.Equal(BntStatus.On, controller.Status.ButtonStatus);
        }
    }
}
