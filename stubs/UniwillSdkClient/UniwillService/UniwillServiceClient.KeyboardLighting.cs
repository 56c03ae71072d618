// Stand-in for the laptop vendor's SDK client and its device: the keyboard backlight (the pattern
// applied, brightness and idle timer per power source, on/off, the hand-off to Aurora) kept in memory,
// and the keyboard's layout and Aurora's install read from this machine.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        private KeyboardLedProfile _keyboardLedProfile;
        private int _keyboardBrightnessAc = 100;
        private int _keyboardBrightnessDc = 100;
        private int _keyboardIdleTimerAc;
        private int _keyboardIdleTimerDc;
        private bool _keyboardLedOn = true;
        private bool _projectAuroraEnabled;

        /// <summary>
        /// The layout follows the machine's language: Japanese machines have JIS keyboards, US
        /// English ones US keyboards, the others ISO keyboards.
        /// </summary>
        public RGBKeyboardCapabilities GetKeyboardCapabilities()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            if (culture.TwoLetterISOLanguageName == "ja")
            {
                return RGBKeyboardCapabilities.KEYBOARD_COLOR_JIS;
            }
            return culture.Name == "en-US" ? RGBKeyboardCapabilities.KEYBOARD_COLOR_US : RGBKeyboardCapabilities.KEYBOARD_COLOR_ISO;
        }

        /// <summary>
        /// Shows the pattern; its brightness values become the device's.
        /// </summary>
        public void SetKeyboardLedProfile(KeyboardLedProfile profile)
        {
            lock (_lock)
            {
                _keyboardLedProfile = new KeyboardLedProfile
                {
                    Brightness_AC = profile.Brightness_AC,
                    Brightness_DC = profile.Brightness_DC,
                    Color = profile.Color?.ToArray(),
                    ColorLength = profile.ColorLength,
                    KeyColor = profile.KeyColor?.ToArray(),
                    Direction = profile.Direction,
                    Effect = profile.Effect,
                    Speed = profile.Speed
                };
                _keyboardBrightnessAc = profile.Brightness_AC;
                _keyboardBrightnessDc = profile.Brightness_DC;
            }
        }

        public void SetKeyboardBrightness(int brightness, bool ac)
        {
            lock (_lock)
            {
                if (ac)
                {
                    _keyboardBrightnessAc = brightness;
                }
                else
                {
                    _keyboardBrightnessDc = brightness;
                }
            }
        }

        /// <summary>
        /// The index of the idle time after which the backlight turns off, per power source.
        /// </summary>
        public void SetKeyboardIdleTimer(int index, bool ac)
        {
            lock (_lock)
            {
                if (ac)
                {
                    _keyboardIdleTimerAc = index;
                }
                else
                {
                    _keyboardIdleTimerDc = index;
                }
            }
        }

        public bool GetKeyboardLedOn()
        {
            lock (_lock)
            {
                return _keyboardLedOn;
            }
        }

        public void SetKeyboardLedOn(bool on)
        {
            lock (_lock)
            {
                _keyboardLedOn = on;
            }
        }

        /// <summary>
        /// True while Aurora drives the backlight instead of the device's own patterns.
        /// </summary>
        public bool GetProjectAuroraEnabled()
        {
            lock (_lock)
            {
                return _projectAuroraEnabled;
            }
        }

        public void SetProjectAuroraEnabled(bool enabled)
        {
            lock (_lock)
            {
                _projectAuroraEnabled = enabled;
            }
        }

        /// <summary>
        /// Aurora is installed when its program folder exists.
        /// </summary>
        public bool IsProjectAuroraInstalled()
        {
            return Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Aurora"));
        }
    }
}
