// Stand-in for the laptop vendor's SDK client and its device: the saved display modes and the current
// one, kept in memory.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UniwillSdkClient.Events;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        /// <summary>
        /// One mode of each type, in the type's order, all at the panel's neutral settings; the
        /// index is the slot.
        /// </summary>
        private static readonly DisplayModeType[] DISPLAY_MODE_SLOTS =
        {
            DisplayModeType.None,
            DisplayModeType.Custom,
            DisplayModeType.Gaming,
            DisplayModeType.Movie,
            DisplayModeType.TopsUp
        };

        private readonly List<DisplayMode> _displayModes = DISPLAY_MODE_SLOTS.Select((type, index) => DefaultDisplayMode(type, index)).ToList();
        private int _currentDisplayMode;
        private bool _displayModeManagement;

        public void EnableDisplayModeManagement(bool enable)
        {
            lock (_lock)
            {
                _displayModeManagement = enable;
            }
        }

        public DisplayMode[] GetSavedDisplayModes()
        {
            lock (_lock)
            {
                return _displayModes.Select(CopyDisplayMode).ToArray();
            }
        }

        /// <summary>
        /// Null when no saved mode has the current index.
        /// </summary>
        public DisplayMode GetCurrentDisplayMode()
        {
            lock (_lock)
            {
                var mode = _displayModes.FirstOrDefault(m => m.Index == _currentDisplayMode);
                return mode == null ? null : CopyDisplayMode(mode);
            }
        }

        /// <summary>
        /// Switches to a saved mode; an index no mode has changes nothing.
        /// </summary>
        public void SetDisplayMode(int index)
        {
            lock (_lock)
            {
                if (_displayModes.Any(m => m.Index == index))
                {
                    _currentDisplayMode = index;
                }
            }
        }

        /// <summary>
        /// Saves the mode under its index, replacing the one there or adding a new slot; null saves
        /// nothing.
        /// </summary>
        public void UpdateDisplayMode(DisplayMode mode)
        {
            if (mode == null)
            {
                return;
            }
            lock (_lock)
            {
                _displayModes.RemoveAll(m => m.Index == mode.Index);
                _displayModes.Add(CopyDisplayMode(mode));
                _displayModes.Sort((a, b) => a.Index.CompareTo(b.Index));
            }
        }

        public Task UpdateDisplayModeAsync(DisplayMode mode)
        {
            UpdateDisplayMode(mode);
            return Task.FromResult(0);
        }

        /// <summary>
        /// The device puts the mode back to its factory settings and reports the result, as the
        /// caller does not know them.
        /// </summary>
        public void RecoverDisplayMode(int index)
        {
            DisplayMode recovered;
            lock (_lock)
            {
                var mode = _displayModes.FirstOrDefault(m => m.Index == index);
                if (mode == null)
                {
                    return;
                }
                int slot = _displayModes.IndexOf(mode);
                _displayModes[slot] = DefaultDisplayMode(mode.Type, index);
                recovered = CopyDisplayMode(_displayModes[slot]);
            }
            PublishSafely(() => _events.GetEvent<DisplayModeChangedEvent>().Publish(recovered));
        }

        private static DisplayMode DefaultDisplayMode(DisplayModeType type, int index)
        {
            return new DisplayMode
            {
                Type = type,
                Index = index,
                Red = 255,
                Green = 255,
                Blue = 255,
                BrightnessAC = 100,
                BrightnessDC = 100,
                ColorTemp = 6500,
                Contrast = 50
            };
        }

        private static DisplayMode CopyDisplayMode(DisplayMode mode)
        {
            return new DisplayMode
            {
                Type = mode.Type,
                Index = mode.Index,
                Red = mode.Red,
                Green = mode.Green,
                Blue = mode.Blue,
                BrightnessAC = mode.BrightnessAC,
                BrightnessDC = mode.BrightnessDC,
                ColorTemp = mode.ColorTemp,
                Contrast = mode.Contrast
            };
        }
    }
}
