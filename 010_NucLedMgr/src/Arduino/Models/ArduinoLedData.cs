using System;
using System.Collections.ObjectModel;
using System.Linq;
using MelbeLio.ArduinoService;
using NucLedMgr.Arduino.Enums;
using NucLedMgr.Arduino.Events;
using NucLedMgr.Interfaces;
using Prism.Events;
using Prism.Mvvm;

namespace NucLedMgr.Arduino.Models
{
    /// <summary>
    /// One Arduino LED zone: its pattern's colours, brightness and speed. Edits go to the
    /// controller through ArduinoZoneSettingChangeEvent.
    /// </summary>
    public class ArduinoLedData : BindableBase
    {
        private readonly IEventAggregator _events;

        /// <summary>
        /// The zone's pattern: the one from the previous session until the controller reports
        /// one, then the controller's; the pattern manager saves it when it is finalized.
        /// </summary>
        public LedPattern PreviousPattern { get; private set; }

        public MonsterCoveZone Index { get; }

        /// <summary>
        /// One colour slot per palette entry of the pattern.
        /// </summary>
        public ObservableCollection<ArduinoColorPickerData> Colors { get; }

        public int Brightness
        {
            get { return PreviousPattern.MaxBrightness; }
            set
            {
                PreviousPattern.MaxBrightness = Math.Max(ArduinoPatternManager.BRIGHTNESS_MIN, Math.Min(ArduinoPatternManager.BRIGHTNESS_MAX, value));
                RaisePropertyChanged();
                SendPattern();
            }
        }

        public int Speed
        {
            get { return PreviousPattern.Speed; }
            set
            {
                PreviousPattern.Speed = Math.Max(ArduinoPatternManager.SPEED_MIN, Math.Min(ArduinoPatternManager.SPEED_MAX, value));
                RaisePropertyChanged();
                SendPattern();
            }
        }

        public ArduinoLedData(IEventAggregator events, IColorManager colorMgr, MonsterCoveZone index, LedPattern previousPattern)
        {
            _events = events;
            Index = index;
            PreviousPattern = previousPattern ?? new LedPattern { Channel = SerialDeviceClient.ConvertZoneToChannel(index) };
            Colors = new ObservableCollection<ArduinoColorPickerData>(PreviousPattern.Palette.Select((hue, i) =>
                new ArduinoColorPickerData(i, false, colorMgr, ArduinoColorPickerData.ColorFromFastLedHsv(hue), ColorChanged)));
        }

        /// <summary>
        /// Shows the pattern the controller reported, without sending anything back.
        /// </summary>
        public void UpdateFromArduinoLedPattern(LedPattern pattern)
        {
            PreviousPattern = pattern;
            for (int i = 0; i < Colors.Count && i < pattern.Palette.Length; i++)
            {
                Colors[i].UpdateUiColorHsv(pattern.Palette[i]);
            }
            RaisePropertyChanged(nameof(Brightness));
            RaisePropertyChanged(nameof(Speed));
            _events.GetEvent<ArduinoZoneColorPatternChangeEvent>().Publish(Index);
        }

        /// <summary>
        /// The colour slots' hues become the palette; unless setOnly, the pattern is sent.
        /// </summary>
        private void ColorChanged(bool setOnly)
        {
            for (int i = 0; i < Colors.Count; i++)
            {
                PreviousPattern.Palette[i] = Colors[i].SelectedColorValue;
            }

            if (!setOnly)
            {
                SendPattern();
            }
            _events.GetEvent<ArduinoZoneColorPatternChangeEvent>().Publish(Index);
        }

        private void SendPattern()
        {
            _events.GetEvent<ArduinoZoneSettingChangeEvent>().Publish(Tuple.Create(PreviousPattern, false));
        }
    }
}
