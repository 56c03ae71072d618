// Stand-in for the laptop vendor's SDK client and its device: performance profiles, passive cooling,
// benchmark and whisper mode, kept in memory.
using System.Linq;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        /// <summary>
        /// Each factory profile runs CPU, graphics and fan at the mode of its slot's number.
        /// </summary>
        private static readonly PerformanceProfile[] DEFAULT_PROFILES =
        {
            Profile(ProfileIndex.Performance, 1),
            Profile(ProfileIndex.Balanced, 2),
            Profile(ProfileIndex.BatterySaver, 3)
        };
        private const ProfileIndex DEFAULT_PROFILE = ProfileIndex.Balanced;

        private readonly PerformanceProfile[] _currentProfiles = DEFAULT_PROFILES.Select(CopyProfile).ToArray();
        private ProfileIndex _selectedProfile = DEFAULT_PROFILE;
        private bool _passiveCooling = true;
        private bool _benchmarkMode;
        private WhisperModeType _whisperModeType = WhisperModeType.Off;
        private int _whisperModeFps = 60;

        public PerformanceProfile[] GetDefaultProfiles()
        {
            return DEFAULT_PROFILES.Select(CopyProfile).ToArray();
        }

        public ProfileIndex GetDefaultProfile()
        {
            return DEFAULT_PROFILE;
        }

        public PerformanceProfile[] GetCurrentProfiles()
        {
            lock (_lock)
            {
                return _currentProfiles.Select(CopyProfile).ToArray();
            }
        }

        public PerformanceState GetCurrentState()
        {
            lock (_lock)
            {
                return new PerformanceState
                {
                    SelectedProfileIndex = _selectedProfile,
                    PassiveCooling = _passiveCooling,
                    BenchmarkMode = _benchmarkMode
                };
            }
        }

        /// <summary>
        /// Stores the modes of an existing slot; an unknown index changes nothing.
        /// </summary>
        public void UpdateProfile(ProfileIndex index, PerformanceMode ac, PerformanceMode dc)
        {
            lock (_lock)
            {
                var profile = _currentProfiles.FirstOrDefault(p => p.Index == index);
                if (profile != null)
                {
                    profile.Ac = CopyMode(ac);
                    profile.Dc = CopyMode(dc);
                }
            }
        }

        public void ApplyProfile(ProfileIndex index)
        {
            lock (_lock)
            {
                _selectedProfile = index;
            }
        }

        public void DisablePassiveCoolingMode(bool disable)
        {
            lock (_lock)
            {
                _passiveCooling = !disable;
            }
        }

        public void ApplyBenchmarkMode(bool enable)
        {
            lock (_lock)
            {
                _benchmarkMode = enable;
            }
        }

        public void SetWhisperModeType(WhisperModeType type)
        {
            lock (_lock)
            {
                _whisperModeType = type;
            }
        }

        public void SetWhisperModeFps(int fps)
        {
            lock (_lock)
            {
                _whisperModeFps = fps;
            }
        }

        private static PerformanceProfile Profile(ProfileIndex index, int mode)
        {
            var modes = new PerformanceMode { CpuMode = mode, DGpuMode = mode, FanMode = mode };
            return new PerformanceProfile { Index = index, Ac = modes, Dc = CopyMode(modes) };
        }

        private static PerformanceProfile CopyProfile(PerformanceProfile profile)
        {
            return new PerformanceProfile { Index = profile.Index, Ac = CopyMode(profile.Ac), Dc = CopyMode(profile.Dc) };
        }

        private static PerformanceMode CopyMode(PerformanceMode mode)
        {
            return new PerformanceMode { CpuMode = mode.CpuMode, DGpuMode = mode.DGpuMode, FanMode = mode.FanMode };
        }
    }
}
