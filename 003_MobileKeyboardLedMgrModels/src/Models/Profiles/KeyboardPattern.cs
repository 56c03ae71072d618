/*
 * Models a keyboard lighting pattern: name, per-key colours, effect and direction, brightness on
 * AC and on DC power, speed, and a palette keyed by slot index, with one ColorPickerColors slot
 * per palette entry. UpdateColorList writes a palette colour, moves it to the end of RecentColors
 * and rebuilds the slots. It then regenerates Keys with the preset generator chosen by the
 * pattern's name. ToUniwillPatternData turns this state into the SDK's KeyboardLedProfile and
 * replaces the UI off colour with the LED off colour. In user mode it also fills a per-LED buffer
 * through the key map for the keyboard layout.
 */
using MobileKeyboardLedMgr.Constants;
using MobileKeyboardLedMgr.Events;
using MobileKeyboardLedMgr.Models.KeyMaps.ISO;
using MobileKeyboardLedMgr.Models.KeyMaps.JIS;
using MobileKeyboardLedMgr.Models.KeyMaps.US;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UniwillSdkClient.UniwillService;
using MobileKeyboardLedMgr.Models.DormeNo;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Models.Profiles
{
    /// <summary>
    /// Represents colors and the LED pattern used for a single keyboard illumination profile.
    /// </summary>
    public class KeyboardPattern : BindableBase
    {
        /// <summary>
        /// Length of the per-LED buffer sent in user mode; key-map indices are written straight
        /// into an array of this size.
        /// </summary>
        private const int KEY_COLOR_BUFFER_SIZE = 126;

        private readonly IEventAggregator _events;
        private readonly string _patternId;
        /// <summary>
        /// Supplies the KeyboardType passed to the preset generators. The user-mode buffer uses
        /// _keyboardType instead.
        /// </summary>
        private readonly PresetPatternsKC _presetPatterns;
        private readonly RGBKeyboardCapabilities _keyboardType;

        private string _name;
        private List<RGBKeyboardDirection> _directions;
        private RGBKeyboardDirection _selectedDirection;
        private RGBKeyboardEffect _selectedEffect;
        /// <summary>
        /// Keyed by slot index. SortedList enumerates in key order, which sets both the order of
        /// colours sent to the SDK and the order in which slots are created.
        /// </summary>
        private SortedList<int, Color> _availableColors;
        private bool _preset;
        private int _acBrightness;
        private int _dcBrightness;
        private int _speed;
        private bool _editingEnabled;
        private bool _speedEnabled;
        private ObservableCollection<ColorPickerColors> _selectedColors;
        private int _totalColorCount;
        private bool _keyGroupEnabled;

        public string Id { get { return _patternId; } }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Replaced with a new collection whenever UpdatePresetPatternKeysWithColors matches a
        /// preset name.
        /// </summary>
        public ObservableCollection<KeyColorData> Keys { get; set; }

        public List<RGBKeyboardDirection> Directions
        {
            get { return _directions; }
            set { SetProperty(ref _directions, value); }
        }

        public RGBKeyboardDirection SelectedDirection
        {
            get { return _selectedDirection; }
            set { SetProperty(ref _selectedDirection, value); }
        }

        public string SelectedDirectionString
        {
            get { return _selectedDirection.ToString(); }
            // Compares against each direction's ToString. The last match wins, and no match leaves
            // the direction unchanged. The field is written directly, so no SelectedDirection
            // notification is raised.
            set
            {
                foreach (RGBKeyboardDirection direction in _directions)
                {
                    if (direction.ToString() == value) _selectedDirection = direction;
                }
            }
        }

        /// <summary>
        /// Filled once by the constructor from the directions passed in; assigning Directions later
        /// does not refill it.
        /// </summary>
        public ObservableCollection<string> DirectionStrings = new ObservableCollection<string>();

        public RGBKeyboardEffect SelectedEffect
        {
            get { return _selectedEffect; }
            set { SetProperty(ref _selectedEffect, value); }
        }

        public ObservableCollection<Color> StandardColors { get; set; }

        public ObservableCollection<Color> RecentColors { get; set; }

        public SortedList<int, Color> AvailableColors
        {
            get { return _availableColors; }
            set { SetProperty(ref _availableColors, value); }
        }

        public bool Preset
        {
            get { return _preset; }
            set { SetProperty(ref _preset, value); }
        }

        public int ACBrightness
        {
            get { return _acBrightness; }
            set { SetProperty(ref _acBrightness, value); }
        }

        public int DCBrightness
        {
            get { return _dcBrightness; }
            set { SetProperty(ref _dcBrightness, value); }
        }

        public int Speed
        {
            get { return _speed; }
            set { SetProperty(ref _speed, value); }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public bool FrequencySupported { get; private set; }

        public bool EditingEnabled
        {
            get { return _editingEnabled; }
            set { SetProperty(ref _editingEnabled, value); }
        }

        public bool SpeedEnabled
        {
            get { return _speedEnabled; }
            set { SetProperty(ref _speedEnabled, value); }
        }

        public ObservableCollection<ColorPickerColors> SelectedColors
        {
            get { return _selectedColors; }
            set { SetProperty(ref _selectedColors, value); }
        }

        public int TotalColorCount
        {
            get { return _totalColorCount; }
            set { SetProperty(ref _totalColorCount, value); }
        }

        public bool KeyGroupEnabled
        {
            get { return _keyGroupEnabled; }
            set { SetProperty(ref _keyGroupEnabled, value); }
        }

        /// <summary>
        /// The default constructor for KeyboardPattern (typically to be used when the pattern is custom.)
        /// </summary>
        public KeyboardPattern(IEventAggregator events, PresetPatternsKC presetPatterns, 
            string id, string name, RGBKeyboardCapabilities keyboardType, ObservableCollection<KeyColorData> keys, List<RGBKeyboardDirection> directions, RGBKeyboardDirection selectedDirection, RGBKeyboardEffect selectedEffect, 
            int acBrightness, int dcBrightness, int speed, bool preset, bool frequencySupported, SortedList<int, Color> colors, ObservableCollection<ColorPickerColors> selectedColors,
            ObservableCollection<Color> standardColors, ObservableCollection<Color> recentColors, bool editingEnabled, int totalColorCount, bool speedEnabled, bool keyGroupEnabled)
        {
            // Most values go straight to the fields, so construction raises no change
            // notifications; Preset and FrequencySupported go through their properties.
            _events = events;
            _presetPatterns = presetPatterns;
            _patternId = id;
            _name = name;
            _keyboardType = keyboardType;
            Keys = keys;
            _directions = directions;
            _selectedDirection = selectedDirection;
            _selectedEffect = selectedEffect;
            Preset = preset;
            FrequencySupported = frequencySupported;

            // Only a null palette is rejected; an empty SortedList is accepted.
            if (colors == null) throw new InvalidOperationException("Color list cannot be empty");
            _availableColors = colors;

            _selectedColors = selectedColors;
            StandardColors = standardColors;
            RecentColors = recentColors;
            
            _editingEnabled = editingEnabled;
            _totalColorCount = totalColorCount;
            _speedEnabled = speedEnabled;
            _keyGroupEnabled = keyGroupEnabled;

            _acBrightness = acBrightness;
            _dcBrightness = dcBrightness;
            _speed = speed;

            // DirectionStrings starts empty from its initializer, so after this it holds one
            // string per direction.
            UpdateDirectionStrings(_directions);
        }

        /// <summary>
        /// Creates a deep copy of this pattern.
        /// </summary>
        public KeyboardPattern DeepCopy()
        {
            // Keys, the palette colours and the slots are copied. The directions list,
            // StandardColors, RecentColors, the event aggregator and the preset patterns are
            // shared with the original.
            return new KeyboardPattern(_events, _presetPatterns, _patternId, _name, _keyboardType, new ObservableCollection<KeyColorData>(Keys.Select(k => k.DeepCopy())), 
                _directions, _selectedDirection, _selectedEffect, 
                _acBrightness, _dcBrightness, _speed, _preset, FrequencySupported,
                new SortedList<int, Color>(_availableColors.ToDictionary(

                    // Key
                    c => c.Key,

                    // Value
                    c => Color.FromArgb(
                        c.Value.A,
                        c.Value.R,
                        c.Value.G,
                        c.Value.B
                        ))),
                new ObservableCollection<ColorPickerColors>(_selectedColors.Select(c => c.DeepCopy())),
                StandardColors, RecentColors,
                _editingEnabled, _totalColorCount,
                _speedEnabled, _keyGroupEnabled
                );
        }

        private void UpdateDirectionStrings(List<RGBKeyboardDirection> directions)
        {
            // Appends without clearing, so calling it again would add duplicates.
            foreach (RGBKeyboardDirection direction in directions) DirectionStrings.Add(direction.ToString());
        }

        /// <summary>
        /// Updates a color in the color list when it changes.
        /// </summary>
        public void UpdateColorList(KeyValuePair<int, Color> item, Color newColor)
        {
            // Does nothing when the palette is null or empty, or holds more entries than
            // TotalColorCount. For example, five entries with TotalColorCount 4 returns at once.
            if (_availableColors == null || _availableColors.Count == 0 || _availableColors.Count > TotalColorCount) return;
            // Palette edits are ignored while the random effect is selected.
            if (SelectedEffect == RGBKeyboardEffect.KEYBOARD_MODE_RANDOM) return;

            // The SortedList indexer replaces an existing key and adds a key that is absent.
            _availableColors[item.Key] = newColor;

            // The recent colour is recorded first. UpdateSelectedColors then rebuilds the slots
            // and regenerates Keys.
            UpdateRecentColors(newColor);
            UpdateSelectedColors();
        }

        /// <summary>
        /// Works in two modes. With existing slots, each old slot is deselected, then the slot
        /// whose position equals a palette key is replaced; for example, three slots and palette
        /// keys 0 to 4 replace slots 0 to 2 and skip keys 3 and 4. With no slots, one slot is
        /// appended per palette entry. Every new slot starts selected, with editing set by
        /// EditingEnabled.
        /// </summary>
        public void UpdateSelectedColors()
        {
            // If entries exist, replace them with available colors 
            if (_selectedColors.Count > 0)
            {
                // Deselect each/any selected color
                foreach (ColorPickerColors color in _selectedColors) color.Deselect();

                // At the index of the changed color, swap out ColorPickerColor using copies of the available colors (or the old color.)
                foreach (KeyValuePair<int, Color> item in _availableColors)
                {
                    if (item.Key < _selectedColors.Count) _selectedColors[item.Key] = new ColorPickerColors(
                        _events, item.Key, item.Value, _selectedEffect, StandardColors, RecentColors, EditingEnabled, true
                    );
                }
            }
            else
            {
                // Loop through the available colors and add a ColorPickerColors to the list for each.
                foreach (KeyValuePair<int, Color> item in _availableColors)
                {
                    // Each slot takes the palette key as its Index, so the slot and the palette
                    // entry share an index.
                    _selectedColors.Add(new ColorPickerColors(
                        _events, item.Key, item.Value, _selectedEffect, StandardColors, RecentColors, EditingEnabled, true
                    ));
                }
            }

            // Updates all KeyColorData colors when the list of selected colors changes
            UpdatePresetPatternKeysWithColors();

            // The palette SortedList was changed in place, so both notifications are raised by
            // hand to make bindings read it again.
            RaisePropertyChanged("SelectedColors");
            RaisePropertyChanged("AvailableColors");

            return;
        }

        /// <summary>
        /// Update recent colors.
        /// </summary>
        public void UpdateRecentColors(Color newColor)
        {
            // Neither off colour ever enters the recent list.
            if (newColor == DefaultColors.OFF_COLOR_UI || newColor == DefaultColors.OFF_COLOR_LED) return;
            if (RecentColors.Contains(newColor))
            {
                // A colour already in the list moves to the end, e.g. [A,B,C] plus B becomes
                // [A,C,B].
                RecentColors.RemoveAt(RecentColors.IndexOf(newColor));
                RecentColors.Add(newColor);
            }
            else
            {
                // A new colour evicts the oldest entry at index 0, so the count stays the same:
                // [A,B,C] plus D becomes [B,C,D]. RecentColors must not be empty here, or
                // RemoveAt(0) throws.
                RecentColors.RemoveAt(0);
                RecentColors.Add(newColor);
            }

            return;
        }

        /// <summary>
        /// Manually updates keys using the appropriate algorithm (based on pattern name.)
        /// </summary>
        public void UpdatePresetPatternKeysWithColors()
        {
            // The generator is chosen by an exact, case-sensitive match on the pattern name. A
            // name that matches no preset leaves Keys unchanged.
            if (_name.Equals(DefaultKeyboardPatterns.PATTERN_AURORA))
            {
                Keys = AuroraPattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_BREATHING))
            {
                Keys = BreathingPattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_GAMING))
            {
                Keys = GamingPattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_MARQUEE))
            {
                Keys = MarqueePattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_MONOCOLOR))
            {
                // Monocolor reads only the palette entry with key 0.
                Keys = MonocolorPattern.Generate(_presetPatterns.KeyboardType, _availableColors[0], true);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_MUSIC))
            {
                // Music and Wave are the only generators that also take the selected direction.
                Keys = MusicPattern.Generate(_presetPatterns.KeyboardType, _availableColors, _selectedDirection);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_RAINDROP))
            {
                Keys = RaindropsPattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_REACTIVE))
            {
                Keys = ReactivePattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_RIPPLE))
            {
                Keys = RipplePattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_SPARK))
            {
                Keys = SparkPattern.Generate(_presetPatterns.KeyboardType, _availableColors);
            }
            else if (_name.Equals(DefaultKeyboardPatterns.PATTERN_WAVE))
            {
                Keys = WavePattern.Generate(_presetPatterns.KeyboardType, _availableColors, _selectedDirection);
            }
        }

        /// <summary>
        /// Builds the palette array in key order, with one RGB per entry. A null palette sends a
        /// single white colour.
        /// </summary>
        public KeyboardLedProfile ToUniwillPatternData()
        {
            List<RGB> colors = new List<RGB>();
            RGB[] keyColors;

            if (AvailableColors != null)
            {
                foreach (KeyValuePair<int, Color> item in AvailableColors)
                {
                    // Replace translucent preview colors with custom.
                    if (item.Value == DefaultColors.OFF_COLOR_UI) colors.Add(new RGB { R = DefaultColors.OFF_COLOR_LED.R, G = DefaultColors.OFF_COLOR_LED.G, B = DefaultColors.OFF_COLOR_LED.B });
                    else colors.Add(new RGB { R = item.Value.R, G = item.Value.G, B = item.Value.B });
                }
            }
            else
            {
                // If colors are null, it's likely the Default image is being pushed.
                // Default for now is just white.
                colors = new List<RGB>()
                {
                    new RGB { R = 255, G = 255, B = 255 }
                };
            }

            // Only user mode sends per-key colours; every other effect sends an empty key array.
            if (SelectedEffect == RGBKeyboardEffect.KEYBOARD_MODE_USER)
            {
                keyColors = BuildKeyColorBufferForUserMode();
            }
            else
            {
                keyColors = new List<RGB>().ToArray();
            }

            // ColorLength matches the palette array, e.g. 3 palette entries give 3, and a null
            // palette gives 1.
            int len = colors.Count;

            return new KeyboardLedProfile()
            {
                Brightness_AC = ACBrightness,
                Brightness_DC = DCBrightness,
                Color = colors.ToArray(),
                ColorLength = len,
                KeyColor = keyColors,
                Direction = SelectedDirection,
                Effect = SelectedEffect,
                Speed = Speed,
            };
        }

        /// <summary>
        /// Writes each key's colour into every LED index the layout's key map returns for it; one
        /// key can drive several LEDs. Indices no key maps to keep the array's default value.
        /// </summary>
        private RGB[] BuildKeyColorBufferForUserMode()
        {

            RGB[] keyColors = new RGB[KEY_COLOR_BUFFER_SIZE];

            foreach (KeyColorData key in Keys)
            {
                List<int> index = new List<int>();

                // A layout other than US, ISO or JIS leaves the index list empty, so that key
                // writes nothing.
                switch (_keyboardType)
                {
                    case RGBKeyboardCapabilities.KEYBOARD_COLOR_US:
                        index = KeyMapUS.GetIndicesForKey(key.Index);                        
                        break;
                    case RGBKeyboardCapabilities.KEYBOARD_COLOR_ISO:
                        index = KeyMapIso.GetIndicesForKey(key.Index);
                        break;
                    case RGBKeyboardCapabilities.KEYBOARD_COLOR_JIS:
                        index = KeyMapJis.GetIndicesForKey(key.Index);
                        break;
                    default:
                        break;
                }

                foreach (int i in index)
                {
                    // Replace translucent preview colors with custom.
                    if (key.SelectedColor == DefaultColors.OFF_COLOR_UI)
                    {
                        keyColors[i].R = DefaultColors.OFF_COLOR_LED.R;
                        keyColors[i].G = DefaultColors.OFF_COLOR_LED.G;
                        keyColors[i].B = DefaultColors.OFF_COLOR_LED.B;
                    }
                    else
                    {
                        keyColors[i].R = key.SelectedColor.R;
                        keyColors[i].G = key.SelectedColor.G;
                        keyColors[i].B = key.SelectedColor.B;
                    }
                }
            }

            return keyColors;
        }

        /// <summary>
        /// Wraps this pattern in its serializable form.
        /// </summary>
        public SerializableKeyboardPattern GetSerializableKeyboardPattern() { return new SerializableKeyboardPattern(this); }
    }
}
