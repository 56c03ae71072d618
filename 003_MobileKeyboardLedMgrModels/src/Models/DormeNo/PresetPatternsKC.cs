/*
 * Builds the preset keyboard lighting patterns offered for one keyboard type, with one pattern per
 * lighting effect. Each pattern is seeded from the saved custom default settings when an entry
 * with the matching effect string exists, and from fixed defaults otherwise. The constructor
 * stores its dependencies, fills Effects and Patterns in matching order, then builds a separate
 * DefaultPattern from the saved default effect name. Each private builder finds its saved entry,
 * turns its colours into numbered slots, gets key colours from the matching pattern generator,
 * builds picker entries for the slots, and hands all of it to a new KeyboardPattern along with
 * this object. The two static helpers work on key colour collections: one copies a multi-row key's
 * first-index colour onto its other indices, and the other scatters colours over random keys and
 * then applies that copy.
 */
using Infrastructure.Helpers;
using MobileKeyboardLedMgr.Constants;
using MobileKeyboardLedMgr.Interfaces;
using MobileKeyboardLedMgr.Models.Profiles;
using Prism.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo;

/// <summary>
/// Holds the preset set for a single keyboard type. Every builder passes this instance into the
/// KeyboardPattern it creates, so each pattern keeps a reference back to the set that made it.
/// </summary>
public class PresetPatternsKC
{
    /// <summary>
    /// Six key rows, numbered 0 to 5. The random layout helper below draws over that same row
    /// range.
    /// </summary>
    public const int KEYBOARD_ROW_COUNT_KC = 6;

    /// <summary>
    /// All thirteen presets are built eagerly here. The saved settings are searched once per
    /// builder call, including the extra call made for the default.
    /// </summary>
    public PresetPatternsKC(IKeyboardColorManager colorMgr, IEventAggregator events, ISettingsFileManager settingsFileManager, RGBKeyboardCapabilities keyboardType)
    {
        // These fields are assigned before any builder runs because every builder reads
        // _settingsFileManager, _events, KeyboardType and the two colour collections. Moving the
        // list construction above these lines would hand the builders unset values.
        _colorMgr = colorMgr;
        _events = events;
        _settingsFileManager = settingsFileManager;
        KeyboardType = keyboardType;
        StandardColors = _colorMgr.StandardColors;
        RecentColors = _colorMgr.RecentColors;

        // UserMode is last here and pairs with the Custom builder, which is last in Patterns.
        Effects = new List<RGBKeyboardEffect>
            {
                RGBKeyboardEffect.Monocolor,
                RGBKeyboardEffect.Rainbow,
                RGBKeyboardEffect.Gaming,
                RGBKeyboardEffect.Breathing,
                RGBKeyboardEffect.Raindrop,
                RGBKeyboardEffect.Marquee,
                RGBKeyboardEffect.Music,
                RGBKeyboardEffect.Wave,
                RGBKeyboardEffect.Reactive,
                RGBKeyboardEffect.Ripple,
                RGBKeyboardEffect.Spark,
                RGBKeyboardEffect.Aurora,
                RGBKeyboardEffect.UserMode
            };

        // This order must match Effects, so that an index in one list refers to the same effect in
        // the other.
        Patterns = new List<KeyboardPattern>{
            Monocolor(),
            Rainbow(),
            Gaming(),
            Breathing(),
            Raindrop(),
            Marquee(),
            Music(),
            Wave(),
            Reactive(),
            Ripple(),
            Spark(),
            Aurora(),
            Custom()
        };

        // Each pattern is built a second time for DefaultPattern, so it is a separate instance
        // from the matching entry in Patterns.
        if (_settingsFileManager.CustomDefaultSettings != null)
        {
            // The names must match the Effect strings used for lookup in each builder, such as
            // "GamingMode", not "Gaming".
            switch (_settingsFileManager.CustomDefaultSettings.DefaultEffect)
            {
                case "Monocolor":
                    DefaultPattern = Monocolor();
                    break;
                case "Rainbow":
                    DefaultPattern = Rainbow();
                    break;
                case "GamingMode":
                    DefaultPattern = Gaming();
                    break;
                case "Breathing":
                    DefaultPattern = Breathing();
                    break;
                case "Raindrop":
                    DefaultPattern = Raindrop();
                    break;
                case "Marquee":
                    DefaultPattern = Marquee();
                    break;
                case "Music":
                    DefaultPattern = Music();
                    break;
                case "Wave":
                    DefaultPattern = Wave();
                    break;
                case "Reactive":
                    DefaultPattern = Reactive();
                    break;
                case "Ripple":
                    DefaultPattern = Ripple();
                    break;
                case "Spark":
                    DefaultPattern = Spark();
                    break;
                case "Aurora":
                    DefaultPattern = Aurora();
                    break;
                // An unknown name, and "UserMode", fall back to Monocolor.
                default:
                    DefaultPattern = Monocolor();
                    break;
            }
        }
        else
        {
            // With no custom settings at all, every builder's lookup yields null, so this
            // Monocolor uses DefaultColors.MONOCOLOR, BrightnessAc 100, BrightnessDc 50 and speed
            // 0.
            DefaultPattern = Monocolor();
        }
    }

    /// <summary>
    /// Rebuilds everything from the settings rather than copying, so any changes made to the
    /// current patterns are not carried over.
    /// </summary>
    public PresetPatternsKC DeepCopy()
    {
        // The same manager, aggregator and settings objects are reused. The copy therefore
        // reflects whatever the settings hold at the moment it is called, and it reads the colour
        // collections from the same manager again.
        return new PresetPatternsKC(_colorMgr, _events, _settingsFileManager, KeyboardType);
    }

    private readonly IKeyboardColorManager _colorMgr;
    private readonly IEventAggregator _events;
    private readonly ISettingsFileManager _settingsFileManager;
    /// <summary>
    /// Taken from the colour manager once, in the constructor, and handed to every pattern and
    /// every picker entry built here.
    /// </summary>
    private readonly ObservableCollection<Color> StandardColors;
    private readonly ObservableCollection<Color> RecentColors;
    /// <summary>
    /// Public and writable. Replacing it after construction leaves Patterns as it was built.
    /// </summary>
    public List<RGBKeyboardEffect> Effects;
    /// <summary>
    /// Read by every builder and generator during construction. Assigning a new value later does
    /// not regenerate Patterns or DefaultPattern.
    /// </summary>
    public RGBKeyboardCapabilities KeyboardType;

    public KeyboardPattern DefaultPattern { get; }
    /// <summary>
    /// The property is get-only, but callers can still change the contents of the list it returns.
    /// </summary>
    public List<KeyboardPattern> Patterns { get; }

    /// <summary>
    /// Builds the single-colour preset from the saved "Monocolor" entry, if there is one. Speed
    /// stays disabled, with a default of 0.
    /// </summary>
    private KeyboardPattern Monocolor()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Monocolor");
        SortedList<int, Color> colors;
        // The lifted comparison is false when the pattern, its colour list or its count is
        // missing, so null and empty both fall back to DefaultColors.MONOCOLOR. For saved colours
        // [red, blue], slot 0 is red, blue is dropped and totalColorCount is 1.
        if (pattern?.Colors?.Count > 0)
            colors = new SortedList<int, Color> { { 0, pattern.Colors[0] } };
        else
            colors = new SortedList<int, Color> { { 0, DefaultColors.MONOCOLOR } };

        // colors[0] reads the SortedList by key, not by position. It finds the colour because slot
        // 0 is the only key set above.
        return new KeyboardPattern(
            _events,
            this,
            "Monocolor",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("MonocolorString"),
            KeyboardType,
            MonocolorPattern.Generate(KeyboardType, colors[0], true),
            new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
            RGBKeyboardDirection.None,
            RGBKeyboardEffect.Monocolor,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 0,
            true,
            false,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Monocolor),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: false,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Builds the multi-colour rainbow preset. Editing is turned off, though picker entries are
    /// still built for each slot.
    /// </summary>
    private KeyboardPattern Rainbow()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Rainbow");
        var colors = new SortedList<int, Color>();
        // This checks only for a null list, not an empty one, unlike the single-colour builders
        // that require a count above zero.
        if (pattern?.Colors != null)
        {
            // Saved colours are keyed 0..n-1 in list order, so the picker slots follow the saved
            // order. An empty list gives a pattern with no colours and totalColorCount of 0.
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            // Without saved colours the pattern gets a fresh default slot list. For example, if
            // DefaultColors.COLORS held three colours, the keys would be 0, 1 and 2.
            colors = GenerateSortedColorList7();
        }

        // RainbowPattern.Generate takes the colour values as a plain list in slot order, rather
        // than the SortedList that the other generators take.
        return new KeyboardPattern(
            _events,
            this,
            "Rainbow",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("RainbowString"),
            KeyboardType,
            RainbowPattern.Generate(KeyboardType, colors.Values.ToList()),
            new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
            RGBKeyboardDirection.None,
            RGBKeyboardEffect.Rainbow,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 0,
            true,
            false,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Rainbow),
            StandardColors,
            RecentColors,
            editingEnabled: false,
            totalColorCount: colors.Count,
            speedEnabled: false,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// The saved entry is looked up under "GamingMode", the same string used by the constructor's
    /// switch and as this pattern's name, while the enum value is Gaming.
    /// </summary>
    private KeyboardPattern Gaming()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "GamingMode");
        SortedList<int, Color> colors;
        // Same single-slot rule as Monocolor: only the first saved colour is used, and a missing
        // or empty list falls back to DefaultColors.GAMING.
        if (pattern?.Colors?.Count > 0)
            colors = new SortedList<int, Color> { { 0, pattern.Colors[0] } };
        else
            colors = new SortedList<int, Color> { { 0, DefaultColors.GAMING } };

        return new KeyboardPattern(
            _events,
            this,
            "GamingMode",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("GamingModeString"),
            KeyboardType,
            GamingPattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
            RGBKeyboardDirection.None,
            RGBKeyboardEffect.Gaming,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 0,
            true,
            false,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Gaming),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: false,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Breathing, Raindrop and Marquee share one shape: colour slots come from the saved list or
    /// the defaults, speed is enabled with a default of 5, and None is the only direction.
    /// </summary>
    private KeyboardPattern Breathing()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Breathing");
        var colors = new SortedList<int, Color>();
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }

        // Speed falls back to 5 here, where the presets with speed disabled fall back to 0.
        return new KeyboardPattern(
            _events,
            this,
            "Breathing",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("BreathingString"),
            KeyboardType,
            BreathingPattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
            RGBKeyboardDirection.None,
            RGBKeyboardEffect.Breathing,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Breathing),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Same colour-slot and speed rules as Breathing. Only the lookup name, resource string,
    /// generator and effect differ.
    /// </summary>
    private KeyboardPattern Raindrop()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Raindrop");
        var colors = new SortedList<int, Color>();
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }

        return new KeyboardPattern(
            _events,
            this,
            "Raindrop",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("RaindropString"),
            KeyboardType,
            RaindropsPattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
            RGBKeyboardDirection.None,
            RGBKeyboardEffect.Raindrop,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Raindrop),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Same shape as Breathing, with MarqueePattern as the generator and None as the only direction
    /// option.
    /// </summary>
    private KeyboardPattern Marquee()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Marquee");
        var colors = new SortedList<int, Color>();
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }

        return new KeyboardPattern(
            _events,
            this,
            "Marquee",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("MarqueeString"),
            KeyboardType,
            MarqueePattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
            RGBKeyboardDirection.None,
            RGBKeyboardEffect.Marquee,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Marquee),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Builds the music preset with speed disabled. Its colour slots follow the same
    /// saved-or-default rule as Rainbow.
    /// </summary>
    private KeyboardPattern Music()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Music");
        var colors = new SortedList<int, Color>();
        // Music is built with None, and the behaviour picker is hidden, so the Right, Left and Up
        // options are never shown.
        const RGBKeyboardDirection behavior = RGBKeyboardDirection.None;
        // A saved Behavior string is never read in this builder, so the pattern starts at None
        // whatever direction was stored.
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }

        // MusicPattern.Generate receives the same behaviour value that is set as the pattern's
        // current direction.
        return new KeyboardPattern(
            _events,
            this,
            "Music",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("MusicString"),
            KeyboardType,
            MusicPattern.Generate(KeyboardType, colors, behavior),
            new List<RGBKeyboardDirection>{
                RGBKeyboardDirection.None,
                RGBKeyboardDirection.Right,
                RGBKeyboardDirection.Left,
                RGBKeyboardDirection.Direction_Up
            },
            behavior,
            RGBKeyboardEffect.Music,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 0,
            true,
            false,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Music),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: false,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Builds the wave preset. It is the only builder here that offers four movement directions and
    /// reads a saved direction for them.
    /// </summary>
    private KeyboardPattern Wave()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Wave");
        var colors = new SortedList<int, Color>();
        var behavior = RGBKeyboardDirection.Right;
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }
        // Saved behaviour names map to directions, and any unknown name falls back to Right, the
        // same as when no behaviour is saved.
        if (pattern?.Behavior != null)
        {
            // The match is case-sensitive. A saved "Down" gives Direction_Down, while "down" or
            // "Diagonal" gives Right.
            behavior = pattern.Behavior switch
            {
                "Left" => RGBKeyboardDirection.Left,
                "Right" => RGBKeyboardDirection.Right,
                "Up" => RGBKeyboardDirection.Direction_Up,
                "Down" => RGBKeyboardDirection.Direction_Down,
                _ => RGBKeyboardDirection.Right
            };
        }

        // The option list has no None, and the default Right is its first entry. The resolved
        // direction goes to WavePattern.Generate as well as to KeyboardPattern.
        return new KeyboardPattern(
            _events,
            this,
            "Wave",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("WaveString"),
            KeyboardType,
            WavePattern.Generate(KeyboardType, colors, behavior),
            new List<RGBKeyboardDirection> {
                RGBKeyboardDirection.Right,
                RGBKeyboardDirection.Left,
                RGBKeyboardDirection.Direction_Up,
                RGBKeyboardDirection.Direction_Down
            },
            behavior,
            RGBKeyboardEffect.Wave,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Wave),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Builds the reactive preset. It shares one shape with Ripple, Spark and Aurora: the Auto and
    /// PressAnyKey behaviour pair, speed enabled with a default of 5, and saved-or-default colour
    /// slots.
    /// </summary>
    private KeyboardPattern Reactive()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Reactive");
        var colors = new SortedList<int, Color>();
        var behavior = RGBKeyboardDirection.Auto;
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }
        if (pattern?.Behavior != null)
        {
            // Only "Auto" and "PressAnyKey" are recognised, and anything else becomes Auto.
            behavior = pattern.Behavior switch
            {
                "Auto" => RGBKeyboardDirection.Auto,
                "PressAnyKey" => RGBKeyboardDirection.PressAnyKey,
                _ => RGBKeyboardDirection.Auto
            };
        }

        // The resolved behaviour goes only to KeyboardPattern. ReactivePattern.Generate is given
        // just the keyboard type and the colour slots.
        return new KeyboardPattern(
            _events,
            this,
            "Reactive",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("ReactiveString"),
            KeyboardType,
            ReactivePattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> {
                RGBKeyboardDirection.Auto,
                RGBKeyboardDirection.PressAnyKey
            },
            behavior,
            RGBKeyboardEffect.Reactive,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Reactive),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Same shape as Reactive, with RipplePattern as the generator.
    /// </summary>
    private KeyboardPattern Ripple()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Ripple");
        var colors = new SortedList<int, Color>();
        var behavior = RGBKeyboardDirection.Auto;
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }
        if (pattern?.Behavior != null)
        {
            // For example, a saved "PressAnyKey" yields PressAnyKey, while "pressanykey" yields
            // Auto because the match is case-sensitive.
            behavior = pattern.Behavior switch
            {
                "Auto" => RGBKeyboardDirection.Auto,
                "PressAnyKey" => RGBKeyboardDirection.PressAnyKey,
                _ => RGBKeyboardDirection.Auto
            };
        }

        return new KeyboardPattern(
            _events,
            this,
            "Ripple",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("RippleString"),
            KeyboardType,
            RipplePattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> {
                RGBKeyboardDirection.Auto,
                RGBKeyboardDirection.PressAnyKey
            },
            behavior,
            RGBKeyboardEffect.Ripple,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Ripple),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Same shape as Reactive, generated by SparkPattern. A missing saved entry gives Auto, the
    /// default colours and speed 5.
    /// </summary>
    private KeyboardPattern Spark()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Spark");
        var colors = new SortedList<int, Color>();
        var behavior = RGBKeyboardDirection.Auto;
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }
        if (pattern?.Behavior != null)
        {
            behavior = pattern.Behavior switch
            {
                "Auto" => RGBKeyboardDirection.Auto,
                "PressAnyKey" => RGBKeyboardDirection.PressAnyKey,
                _ => RGBKeyboardDirection.Auto
            };
        }

        return new KeyboardPattern(
            _events,
            this,
            "Spark",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("SparkString"),
            KeyboardType,
            SparkPattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> {
                RGBKeyboardDirection.Auto,
                RGBKeyboardDirection.PressAnyKey
            },
            behavior,
            RGBKeyboardEffect.Spark,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Spark),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Same shape as Reactive, with AuroraPattern as the generator.
    /// </summary>
    private KeyboardPattern Aurora()
    {
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "Aurora");
        var colors = new SortedList<int, Color>();
        var behavior = RGBKeyboardDirection.Auto;
        if (pattern?.Colors != null)
        {
            for (var i = 0; i < pattern.Colors.Count; i++)
            {
                colors.Add(i, pattern.Colors[i]);
            }
        }
        else
        {
            colors = GenerateSortedColorList7();
        }
        if (pattern?.Behavior != null)
        {
            behavior = pattern.Behavior switch
            {
                "Auto" => RGBKeyboardDirection.Auto,
                "PressAnyKey" => RGBKeyboardDirection.PressAnyKey,
                _ => RGBKeyboardDirection.Auto
            };
        }

        return new KeyboardPattern(
            _events,
            this,
            "Aurora",
            Infrastructure.Converters.ResourceDictionaryConverter.GetString("AuroraString"),
            KeyboardType,
            AuroraPattern.Generate(KeyboardType, colors),
            new List<RGBKeyboardDirection> {
                RGBKeyboardDirection.Auto,
                RGBKeyboardDirection.PressAnyKey
            },
            behavior,
            RGBKeyboardEffect.Aurora,
            pattern?.BrightnessAc ?? 100,
            pattern?.BrightnessDc ?? 50,
            pattern?.Speed ?? 5,
            true,
            true,
            colors,
            BuildColorPickerColors(colors, RGBKeyboardEffect.Aurora),
            StandardColors,
            RecentColors,
            editingEnabled: true,
            totalColorCount: colors.Count,
            speedEnabled: true,
            keyGroupEnabled: false);
    }

    /// <summary>
    /// Builds the per-key user-mode preset. It is the only preset with keyGroupEnabled set, and the
    /// only one whose display name comes from DefaultKeyboardPatterns.PATTERN_CUSTOM instead of the
    /// resource lookup.
    /// </summary>
    private KeyboardPattern Custom()
    {
        // A saved entry whose Keys is null goes to the generated layout below, but its brightness
        // and speed values are still read there through pattern?.
        var pattern = _settingsFileManager.CustomDefaultSettings?.DefaultPatterns?.Find(x => x.Effect == "UserMode");

        ObservableCollection<KeyColorData> keyColors = new();

        // Saved keys are used as listed. Keys missing from pattern.Keys get no entry, unlike the
        // generated default that covers the whole keyboard.
        if (pattern?.Keys != null)
        {
            // Each saved key is added in saved order with no check for repeats, so a duplicated id
            // gives two entries.
            foreach (var key in pattern.Keys)
            {
                // The LED off value is swapped for the UI off colour so the editor can show unlit
                // keys. Every other saved colour is kept as is.
                if (key.Color != DefaultColors.OFF_COLOR_LED)
                {
                    keyColors.Add(new KeyColorData(key.Id, key.Color, true));
                }
                else
                {
                    keyColors.Add(new KeyColorData(key.Id, DefaultColors.OFF_COLOR_UI, true));
                }
            }

            // In user mode the picker has one slot, starting at the off colour. Per-key colours
            // are held in keyColors, not in this list.
            var colors = new SortedList<int, Color> { { 0, DefaultColors.OFF_COLOR_UI } };

            // totalColorCount is fixed at 1 to match the single picker slot, however many keys the
            // layout has.
            return new KeyboardPattern(
                _events,
                this,
                "UserMode",
                DefaultKeyboardPatterns.PATTERN_CUSTOM,
                KeyboardType,
                keyColors,
                new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
                RGBKeyboardDirection.None,
                RGBKeyboardEffect.UserMode,
                pattern?.BrightnessAc ?? 100,
                pattern?.BrightnessDc ?? 50,
                pattern?.Speed ?? 0,
                true,
                false,
                colors,
                BuildColorPickerColors(colors, RGBKeyboardEffect.UserMode),
                StandardColors,
                RecentColors,
                editingEnabled: true,
                totalColorCount: 1,
                speedEnabled: false,
                keyGroupEnabled: true);
        }
        else
        {
            // Defaults
            keyColors = MonocolorPattern.Generate(KeyboardType, DefaultColors.OFF_COLOR_UI, false);
            // If no user-mode defaults exist, the layout is the whole keyboard set to the off
            // colour.
            var colors = new SortedList<int, Color> { { 0, DefaultColors.OFF_COLOR_UI } };

            // Only the source of keyColors differs from the saved-keys branch above.
            return new KeyboardPattern(
                _events,
                this,
                "UserMode",
                DefaultKeyboardPatterns.PATTERN_CUSTOM,
                KeyboardType,
                keyColors,
                new List<RGBKeyboardDirection> { RGBKeyboardDirection.None },
                RGBKeyboardDirection.None,
                RGBKeyboardEffect.UserMode,
                pattern?.BrightnessAc ?? 100,
                pattern?.BrightnessDc ?? 50,
                pattern?.Speed ?? 0,
                true,
                false,
                colors,
                BuildColorPickerColors(colors, RGBKeyboardEffect.UserMode),
                StandardColors,
                RecentColors,
                editingEnabled: true,
                totalColorCount: 1,
                speedEnabled: false,
                keyGroupEnabled: true);
        }
    }

    /// <summary>
    /// Keys run 0..COLORS.Count-1 in the order of DefaultColors.COLORS.
    /// </summary>
    private SortedList<int, Color> GenerateSortedColorList7()
    {
        // A new list is made on every call, so no two patterns share the same SortedList of slots.
        var output = new SortedList<int, Color>();
        for (var i = 0; i < DefaultColors.COLORS.Count; ++i)
        {
            output.Add(i, DefaultColors.COLORS[i]);
        }

        return output;
    }

    /// <summary>
    /// Builds one picker entry per colour slot, keeping the slot key so edits go back to the same
    /// index.
    /// </summary>
    private ObservableCollection<ColorPickerColors> BuildColorPickerColors(SortedList<int, Color> colors, RGBKeyboardEffect effect)
    {
        // An empty slot list, such as one built from an empty saved colour list, gives an empty
        // picker collection.
        var output = new ObservableCollection<ColorPickerColors>();
        // A SortedList enumerates in ascending key order, so picker entries come out as slot 0, 1,
        // 2 and so on. The two trailing true flags are passed unchanged for every entry.
        foreach (var kvp in colors)
        {
            output.Add(new ColorPickerColors(
                _events,
                kvp.Key,
                kvp.Value,
                effect,
                StandardColors,
                RecentColors,
                true,
                true));
        }

        return output;
    }

    /// <summary>
    /// Apply to the multi-row keys the color of the first represented key.
    /// </summary>
    /// <param name="keyboardType">Keyboard type</param>
    /// <param name="keys">Generated keys from a pattern</param>
    /// <returns>Key colors for all keys in a pattern</returns>
    public static ObservableCollection<KeyColorData> UpdateMultiRowKeys(RGBKeyboardCapabilities keyboardType, ObservableCollection<KeyColorData> keys)
    {
        // Each entry maps a key's first index to the other indices that same physical key covers.
        foreach (var kvp in KeyboardCapabilities.GetMultiRowKeys(keyboardType))
        {
            // Only the first key with the start index is read. For example, with an entry mapping
            // 10 to [25] and key 10 set to red, key 25 becomes red, and any later key also indexed
            // 10 is ignored.
            var key = keys.FirstOrDefault(x => x.Index == kvp.Key);
            // If the first index is missing, that multi-row key is left as it is.
            if (key != null)
            {
                foreach (var additionalKey in kvp.Value)
                {
                    // FirstOrDefault returns null when an extra index is missing from keys, and
                    // setting SelectedColor on that result throws. The key list must contain every
                    // extra index.
                    keys.FirstOrDefault(x => x.Index == additionalKey).SelectedColor = key.SelectedColor;
                }
            }
        }

        // The same collection is changed in place and also returned.
        return keys;
    }

    /// <summary>
    /// Starts every key in the off colour, places each given colour on keysPerColor distinct random
    /// indices across rows 0 to 5, and then copies colours onto multi-row keys. With colours [red,
    /// blue] and keysPerColor 2, four distinct indices are drawn: two for red, then two for blue.
    /// </summary>
    internal static ObservableCollection<KeyColorData> GenerateRandomKeysFromColors(RGBKeyboardCapabilities keyboardType, List<Color> colors, int keysPerColor = 1)
    {
        ObservableCollection<KeyColorData> kcd = new();
        // Every key starts in the UI off colour, so keys that get no random colour show as off.
        kcd.AddRange(MonocolorPattern.Generate(keyboardType, DefaultColors.OFF_COLOR_UI, true));

        // A new Random is created on each call and seeded from the clock. Two calls very close
        // together can produce the same layout.
        var rand = new System.Random();
        // Holds the indices already drawn for all colours, so a later colour never lands on an
        // index an earlier one took. Contains scans the whole list, so each check takes longer as
        // the list grows.
        List<int> updated = new();
        // With an empty colours list no draws happen, and every key keeps the off colour going
        // into the multi-row pass.
        foreach (var randColor in colors)
        {
            int randIndex;
            for (var i = 0; i < keysPerColor; ++i)
            {
                // Redraws until the index is unused, so each key gets at most one colour. If
                // colors.Count times keysPerColor is more than the keys in the range, this loop
                // never ends.
                do
                {
                    // Random.Next excludes its upper bound, hence the + 1 for the last key of row 5.
                    // Rows 0 to 5 cover the same six rows as KEYBOARD_ROW_COUNT_KC.
                    randIndex = rand.Next(KeyboardCapabilities.GetFirstKeyInRow(keyboardType, 0), KeyboardCapabilities.GetLastKeyInRow(keyboardType, 5) + 1);
                } while (updated.Contains(randIndex));

                // The index is recorded even when no key has it, so that same index is not drawn
                // again.
                updated.Add(randIndex);

                // An index in the range with no generated key just uses up its draw. That colour
                // is then placed on fewer keys than keysPerColor.
                var key = kcd.FirstOrDefault(k => k.Index == randIndex);
                if (key != null) { key.SelectedColor = randColor; }
            }
        }

        // Runs after the random pass, so a key that spans rows takes the colour drawn for its
        // first index. A colour drawn onto one of its extra indices is overwritten.
        return UpdateMultiRowKeys(keyboardType, kcd);
    }
}
