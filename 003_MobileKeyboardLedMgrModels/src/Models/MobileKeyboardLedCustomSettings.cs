using MobileKeyboardLedMgr.Constants;
using System.Collections.Generic;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// The maker's keyboard lighting defaults, an entry of the customisation file: the effect id and
    /// the idle timers (in seconds) of the built-in profiles, and the presets' starting values.
    /// </summary>
    public class MobileKeyboardLedCustomSettings
    {
        public string DefaultEffect { get; set; }

        public int DefaultIdleTimerAc { get; set; }

        public int DefaultIdleTimerDc { get; set; }

        /// <summary>
        /// Null keeps every preset as built in.
        /// </summary>
        public List<MobileKeyboardLedCustomPattern> DefaultPatterns { get; set; }

        public static MobileKeyboardLedCustomSettings GetDefaultSettings()
        {
            return new MobileKeyboardLedCustomSettings
            {
                DefaultEffect = "Monocolor",
                DefaultIdleTimerAc = KeyboardIdleTimer.SECONDS[DefaultSettings.IDLE_TIMER_AC_VAL],
                DefaultIdleTimerDc = KeyboardIdleTimer.SECONDS[DefaultSettings.IDLE_TIMER_DC_VAL]
            };
        }
    }

    /// <summary>
    /// One preset's starting values, by its effect id ("Monocolor", "GamingMode", "UserMode"...);
    /// a value left out keeps the built-in one.
    /// </summary>
    public class MobileKeyboardLedCustomPattern
    {
        public string Effect { get; set; }

        public List<Color> Colors { get; set; }

        public int? BrightnessAc { get; set; }

        public int? BrightnessDc { get; set; }

        public int? Speed { get; set; }

        /// <summary>
        /// "Left", "Right", "Up", "Down", "Auto" or "PressAnyKey".
        /// </summary>
        public string Behavior { get; set; }

        /// <summary>
        /// The user mode's key colours.
        /// </summary>
        public List<MobileKeyboardLedCustomKey> Keys { get; set; }
    }

    public class MobileKeyboardLedCustomKey
    {
        public int Id { get; set; }

        public Color Color { get; set; }
    }
}
