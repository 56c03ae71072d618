/*
 * Wraps the Arduino client for the LED module. Commands and patterns pass straight through to it,
 * and what it reports comes back as Prism events, so models and views listen on the event
 * aggregator instead of on the client. GetCurrentPattern returns at once, and the patterns arrive
 * later through the forwarded event. Zone and channel numbers differ by one because the zone enum
 * keeps 0 for Error.
 */
using System.Collections.Generic;
using System.Linq;
using MelbeLio.Arduino.Interface;
using MelbeLio.ArduinoService;
using NucLedMgr.Arduino.Enums;
using NucLedMgr.Arduino.Events;
using Prism.Events;
using Prism.Logging;

namespace NucLedMgr.Arduino.Models
{
    /// <summary>
    /// Sends commands and patterns to the Arduino controller and publishes what it reports:
    /// CurrentArduinoPatternsEvent and CurrentArduinoButtonStatusEvent. Channels 0 to 3 are the
    /// zones Skull, BottomFront, BottomRight and BottomLeft.
    /// </summary>
    public class SerialDeviceClient
    {
        private readonly IEventAggregator _events;
        private readonly IArduinoClient _client;

        public SerialDeviceClient(IEventAggregator events, ILoggerFacade logger, IArduinoClient client)
        {
            _events = events;
            _client = client;
            // Both handlers are attached once here, so every report the client raises after
            // construction is republished on the aggregator.
            _client.PatternsReported += status => _events.GetEvent<CurrentArduinoPatternsEvent>().Publish(status);
            _client.ButtonStatusChanged += status => _events.GetEvent<CurrentArduinoButtonStatusEvent>().Publish(status);
        }

        /// <summary>
        /// With wholeBottomZone, each pattern goes to the three bottom channels.
        /// </summary>
        public void SetLedPattern(List<LedPattern> patterns, bool wholeBottomZone)
        {
            if (wholeBottomZone)
            {
                // Each input pattern becomes three copies, on channels 1, 2 and 3, and the input
                // pattern's own Channel is ignored: one Skull pattern in gives three patterns out.
                // The copies share the source pattern's Palette array, and the caller's list is
                // left unchanged.
                patterns = patterns.SelectMany(p => new[] { MonsterCoveZone.BottomFront, MonsterCoveZone.BottomRight, MonsterCoveZone.BottomLeft }
                    .Select(zone => new LedPattern { Channel = ConvertZoneToChannel(zone), PatternIndex = p.PatternIndex, Palette = p.Palette, MaxBrightness = p.MaxBrightness, RainBow = p.RainBow, Speed = p.Speed }))
                    .ToList();
            }
            _client.SetLedPattern(patterns.ToArray());
        }

        public void EnableAll()
        {
            _client.ArdCommand("EnableAll");
        }

        public void DisableAll()
        {
            _client.ArdCommand("DisableAll");
        }

        /// <summary>
        /// The controller answers with CurrentArduinoPatternsEvent.
        /// </summary>
        public void GetCurrentPattern()
        {
            _client.GetCurrentPatterns();
        }

        public void Reset()
        {
            _client.ArdCommand("Reset");
        }

        public void Disconnect()
        {
            _client.Disconnect();
        }

        public static MonsterCoveZone ConvertChannelToZone(int channel)
        {
            // Channel 2 gives 2 + 1 = 3, which is BottomRight. Channel -1 or 4 gives Error.
            return channel >= 0 && channel <= 3 ? (MonsterCoveZone)(channel + 1) : MonsterCoveZone.Error;
        }

        public static int ConvertZoneToChannel(MonsterCoveZone zone)
        {
            // Error maps to -1, and ConvertChannelToZone turns -1 back into Error.
            return (int)zone - 1;
        }
    }
}
