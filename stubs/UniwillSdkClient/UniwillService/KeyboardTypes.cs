// Stand-in for the laptop vendor's SDK client and its device: the keyboard's key states, on-screen
// notices and backlight patterns.
namespace UniwillSdkClient.UniwillService
{
    public enum KeyType
    {
        WIN_LOCK,
        TOUCHPAD_KEY_DISABLE,
        FUNCLOCK,
        NUMLOCK
    }

    public class KeyState
    {
        public KeyType Type { get; set; }

        public bool State { get; set; }
    }

    public enum OsdType
    {
        PerformanceMode
    }

    /// <summary>
    /// The keyboard layout, which decides where each key sits in a per-key colour buffer.
    /// </summary>
    public enum RGBKeyboardCapabilities
    {
        KEYBOARD_COLOR_US,
        KEYBOARD_COLOR_ISO,
        KEYBOARD_COLOR_JIS
    }

    /// <summary>
    /// The per-key (user) effect has three names of one value.
    /// </summary>
    public enum RGBKeyboardEffect
    {
        Monocolor,
        Rainbow,
        Gaming,
        Breathing,
        Raindrop,
        Marquee,
        Music,
        Wave,
        Reactive,
        Ripple,
        Spark,
        Aurora,
        UserMode,
        KEYBOARD_MODE_USER = UserMode,
        KC = UserMode,
        KEYBOARD_MODE_RANDOM,
        KEYBOARD_MODE_STACK
    }

    public enum RGBKeyboardDirection
    {
        None,
        Auto,
        PressAnyKey,
        Left,
        Right,
        Direction_Up,
        Direction_Down
    }

    /// <summary>
    /// A struct, so a new array of them can be filled in place.
    /// </summary>
    public struct RGB
    {
        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }
    }

    /// <summary>
    /// One backlight pattern: brightness per power source, the effect's colours (ColorLength of them)
    /// and, for the user effect, one colour per key position.
    /// </summary>
    public class KeyboardLedProfile
    {
        public int Brightness_AC { get; set; }

        public int Brightness_DC { get; set; }

        public RGB[] Color { get; set; }

        public int ColorLength { get; set; }

        public RGB[] KeyColor { get; set; }

        public RGBKeyboardDirection Direction { get; set; }

        public RGBKeyboardEffect Effect { get; set; }

        public int Speed { get; set; }
    }
}
