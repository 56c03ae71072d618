/*
 * Defines the localized labels, numeric mode codes, view names and tray-app resource keys for
 * performance tuning, plus the JSON-serializable settings object. GetDefaultSettingsDormeNo builds
 * that object with passive cooling on and benchmark off. It fills in three profiles whose CpuMode,
 * DGpuMode and FanMode are all 1, 2 or 3 in both Ac and Dc, and selects profile two.
 * PreviousSettings is a separate flat record of benchmark, passive cooling and profile index, with
 * a parameterless constructor for Newtonsoft.Json.
 */
using Infrastructure.Converters;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using UniwillSdkClient.UniwillService;

/**
 * Custom settings object for the performance tuning feature.
 * The user of the application can specify default custom settings
 * values in the settings.json.
 **/
namespace MobilePerformanceMgr.Models;

public static class MobilePerformanceTuningConstants
{
    /// <summary>
    /// Each string is looked up once, when the class is first used. A later change of the loaded
    /// resource strings does not reach these fields.
    /// </summary>
    public static readonly string PERFORMANCE_CARD_TITLE_STRING = ResourceDictionaryConverter.GetString("PerformanceCardTitleString");
    public static readonly string PERFORMANCE_STRING = ResourceDictionaryConverter.GetString("PerformanceString");
    public static readonly string BENCHMARK_STRING = ResourceDictionaryConverter.GetString("Benchmark");
    public static readonly string BATTERY_SAVER_STRING = ResourceDictionaryConverter.GetString("BatterySaverString");
    public static readonly string BALANCED_STRING = ResourceDictionaryConverter.GetString("Balanced");
    public static readonly string QUIET_STRING = ResourceDictionaryConverter.GetString("Quiet");
    public static readonly string STANDARD_STRING = ResourceDictionaryConverter.GetString("StandardString");

    /// <summary>
    /// These mode codes are shared by CpuMode, DGpuMode and FanMode. In the defaults, profile one
    /// uses 1 for all three, profile two uses 2 and profile three uses 3.
    /// </summary>
    public const int PERFORMANCE_MODE = 1;
    public const int BALANCED_STANDARD_MODE = 2;
    public const int BATTERY_SAVER_QUIET_MODE = 3;

    public const bool BENCHMARK_MODE_DEFAULT = false;
    public const bool PASSIVE_COOLING_MODE_DEFAULT = true;

    public const string MOBILE_PERFORMANCE_VIEW = "MobilePerformanceView";
    public const string MOBILE_PERFORMANCE_SUMMARY_VIEW = "MobilePerformanceSummaryView";

    /// <summary>
    /// These are resource keys rather than looked-up text, unlike the strings at the top of this
    /// class.
    /// </summary>
    public const string PERFORMANCE_TRAY_APP_KEY = "SwitchToPerformanceString";
    public const string BALANCED_TRAY_APP_KEY = "SwitchToBalancedString";
    public const string BATTERY_SAVER_TRAY_APP_KEY = "SwitchToBatterySaverString";
}

[JsonObject(Title = "MobilePerformanceTuningSettings")]
public class MobilePerformanceTuningCustomSettings
{
    /// <summary>
    /// Made anew for every object that GetDefaultSettingsDormeNo returns, so a change to one
    /// default's CurrentProfiles leaves the others as they were.
    /// </summary>
    private static ObservableCollection<PerformanceProfile> DORMENO_DEFAULT_CURRENT_PROFILES => new()
    {
        new PerformanceProfile
        {
            // Ac and Dc hold the same codes in every default profile, so each profile starts with
            // identical values in both.
            Ac = new PerformanceMode
            {
                CpuMode = MobilePerformanceTuningConstants.PERFORMANCE_MODE,
                DGpuMode = MobilePerformanceTuningConstants.PERFORMANCE_MODE,
                FanMode = MobilePerformanceTuningConstants.PERFORMANCE_MODE
            },
            Dc = new PerformanceMode
            {
                CpuMode = MobilePerformanceTuningConstants.PERFORMANCE_MODE,
                DGpuMode = MobilePerformanceTuningConstants.PERFORMANCE_MODE,
                FanMode = MobilePerformanceTuningConstants.PERFORMANCE_MODE
            },
            Index = ProfileIndex.one
        },
        new PerformanceProfile
        {
            Ac =  new PerformanceMode
            {
                CpuMode = MobilePerformanceTuningConstants.BALANCED_STANDARD_MODE,
                DGpuMode = MobilePerformanceTuningConstants.BALANCED_STANDARD_MODE,
                FanMode = MobilePerformanceTuningConstants.BALANCED_STANDARD_MODE
            },
            Dc = new PerformanceMode
            {
                CpuMode = MobilePerformanceTuningConstants.BALANCED_STANDARD_MODE,
                DGpuMode = MobilePerformanceTuningConstants.BALANCED_STANDARD_MODE,
                FanMode = MobilePerformanceTuningConstants.BALANCED_STANDARD_MODE

            },
            Index = ProfileIndex.two
        },
        new PerformanceProfile
        {
            Ac = new PerformanceMode
            {
                CpuMode = MobilePerformanceTuningConstants.BATTERY_SAVER_QUIET_MODE,
                DGpuMode = MobilePerformanceTuningConstants.BATTERY_SAVER_QUIET_MODE,
                FanMode = MobilePerformanceTuningConstants.BATTERY_SAVER_QUIET_MODE
            },
            Dc = new PerformanceMode
            {
                CpuMode = MobilePerformanceTuningConstants.BATTERY_SAVER_QUIET_MODE,
                DGpuMode = MobilePerformanceTuningConstants.BATTERY_SAVER_QUIET_MODE,
                FanMode = MobilePerformanceTuningConstants.BATTERY_SAVER_QUIET_MODE
            },
            Index = ProfileIndex.three
        }
    };

    /// <summary>
    /// Constructor used by default for Newtonsoft.Json (JSON custom settings library)
    /// </summary>
    /// <param name="passiveCoolingMode"></param>
    /// <param name="benchmarkMode"></param>
    /// <param name="currentProfiles"></param>
    /// <param name="selectedProfileIndex"></param>
    [JsonConstructor]
    public MobilePerformanceTuningCustomSettings(bool passiveCoolingMode, 
        bool benchmarkMode, 
        ObservableCollection<PerformanceProfile> currentProfiles, 
        int selectedProfileIndex)
    {
        // No value is checked here: a null collection or an index outside the three profiles is
        // stored exactly as given.
        PassiveCoolingMode = passiveCoolingMode;
        BenchmarkMode = benchmarkMode;
        CurrentProfiles = currentProfiles;
        SelectedProfileIndex = selectedProfileIndex;
    }

    [JsonProperty]
    public bool PassiveCoolingMode { get; set; }

    [JsonProperty]
    public bool BenchmarkMode { get; set; }

    /// <summary>
    /// There will be 3 performance profiles available when the
    /// application boots in the event a profile is registered on the 
    /// embedded controller.
    /// </summary>
    [JsonProperty]
    public ObservableCollection<PerformanceProfile>? CurrentProfiles { get; set; }

    /// <summary>
    /// Holds a ProfileIndex value as an int. The default is (int)ProfileIndex.two.
    /// </summary>
    [JsonProperty]
    public int SelectedProfileIndex { get; set; }

    /// <summary>
    /// Passes the default constants to the constructor and selects profile two, the middle profile
    /// whose modes are all BALANCED_STANDARD_MODE.
    /// </summary>
    public static MobilePerformanceTuningCustomSettings GetDefaultSettingsDormeNo()
    {
        return new MobilePerformanceTuningCustomSettings(MobilePerformanceTuningConstants.PASSIVE_COOLING_MODE_DEFAULT,
                                                         MobilePerformanceTuningConstants.BENCHMARK_MODE_DEFAULT,
                                                         DORMENO_DEFAULT_CURRENT_PROFILES,
                                                         (int)ProfileIndex.two);
    }
}

[JsonObject]
public class PreviousSettings
{
    public bool Benchmark { get; set; }
    public bool PassiveCooling { get; set; }
    /// <summary>
    /// This property is a plain int, not the ProfileIndex enum type used by the profiles.
    /// </summary>
    public int ProfileIndex { get; set; }

    public PreviousSettings(bool benchmark,
                            bool passiveCooling,
                            int profileIndex)
    {
        // Values are stored as given, with no range check on the index.
        Benchmark = benchmark;
        PassiveCooling = passiveCooling;
        ProfileIndex = profileIndex;
    }

    /// <summary>
    /// Needed for Newtonsoft.Json
    /// </summary>
    [JsonConstructor]
    public PreviousSettings()
    {
    }
}
