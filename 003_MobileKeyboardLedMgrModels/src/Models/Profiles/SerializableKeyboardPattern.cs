/*
 * Flattens a KeyboardPattern into plain settable properties for a profile file. The public
 * constructor takes a copy when saving. Loading goes through the private parameterless constructor
 * and then the setters.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.Profiles
{
    /// <summary>
    /// A pattern as a profile file holds it: its settings, key colours, colours and colour slots.
    /// </summary>
    public class SerializableKeyboardPattern
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<KeyColorData> Keys { get; set; }
        public List<RGBKeyboardDirection> Directions { get; set; }
        public RGBKeyboardDirection SelectedDirection { get; set; }
        public RGBKeyboardEffect SelectedEffect { get; set; }
        public int ACBrightness { get; set; }
        public int DCBrightness { get; set; }
        public int Speed { get; set; }
        public bool Preset { get; set; }
        public bool FrequencySupported { get; set; }
        public List<KeyValuePair<int, Color>> AvailableColors { get; set; }
        public List<SerializableColorPickerColors> SelectedColors { get; set; }
        public bool EditingEnabled { get; set; }
        public int TotalColorCount { get; set; }
        public bool SpeedEnabled { get; set; }
        public bool KeyGroupEnabled { get; set; }

        public SerializableKeyboardPattern(KeyboardPattern pattern)
        {
            Id = pattern.Id;
            Name = pattern.Name;
            // Keys and AvailableColors are new lists, so adding to or removing from the pattern's
            // collections later leaves this snapshot unchanged. Directions, by contrast, is the
            // same list object as the pattern's.
            Keys = pattern.Keys.ToList();
            Directions = pattern.Directions;
            SelectedDirection = pattern.SelectedDirection;
            SelectedEffect = pattern.SelectedEffect;
            ACBrightness = pattern.ACBrightness;
            DCBrightness = pattern.DCBrightness;
            Speed = pattern.Speed;
            Preset = pattern.Preset;
            FrequencySupported = pattern.FrequencySupported;
            AvailableColors = pattern.AvailableColors.ToList();
            // Each colour slot is turned into its own serializable form, whose constructor
            // Newtonsoft.Json can call on load.
            SelectedColors = pattern.SelectedColors.Select(c => c.GetSerializableColorPickerColors()).ToList();
            EditingEnabled = pattern.EditingEnabled;
            TotalColorCount = pattern.TotalColorCount;
            SpeedEnabled = pattern.SpeedEnabled;
            KeyGroupEnabled = pattern.KeyGroupEnabled;
        }

        /// <summary>
        /// The attribute makes Newtonsoft.Json use this private constructor, then fill every
        /// property through its public setter. A property missing from the file keeps its default
        /// value: null, 0 or false.
        /// </summary>
        [JsonConstructor]
        private SerializableKeyboardPattern()
        {
        }
    }
}
