// Stand-in for the laptop vendor's SDK client and its device: performance profiles, modes and state.
namespace UniwillSdkClient.UniwillService
{
    /// <summary>
    /// The device's three profile slots; each slot has a number name and a role name of equal value.
    /// </summary>
    public enum ProfileIndex
    {
        one = 1,
        two = 2,
        three = 3,
        Performance = one,
        Balanced = two,
        BatterySaver = three
    }

    /// <summary>
    /// Off, or one of three levels (1 to 3).
    /// </summary>
    public enum WhisperModeType
    {
        Off = 0,
        Balanced = 1,
        Quiet = 2,
        Quieter = 3
    }

    /// <summary>
    /// CPU, discrete GPU and fan modes, each 1 to 4.
    /// </summary>
    public class PerformanceMode
    {
        public int CpuMode { get; set; }

        public int DGpuMode { get; set; }

        public int FanMode { get; set; }
    }

    /// <summary>
    /// One profile slot: Ac applies on mains power, Dc on battery.
    /// </summary>
    public class PerformanceProfile
    {
        public ProfileIndex Index { get; set; }

        public PerformanceMode Ac { get; set; }

        public PerformanceMode Dc { get; set; }
    }

    public class PerformanceState
    {
        public ProfileIndex SelectedProfileIndex { get; set; }

        /// <summary>
        /// True while passive cooling is on.
        /// </summary>
        public bool PassiveCooling { get; set; }

        public bool BenchmarkMode { get; set; }
    }
}
