namespace NucLedMgr.WMI.Models
{
    /// <summary>
    /// The default profile's name, which is also its file name, and the LEDs' names.
    /// </summary>
    public static class LedConstants
    {
        public const string DEFAULT = "Default";

        public const string POWER_BUTTON_NAME = "Power button";
        public const string FRONT1_NAME = "Front 1";
        public const string FRONT2_NAME = "Front 2";
        public const string FRONT3_NAME = "Front 3";
        public const string SKULL_NAME = "Skull";
        public const string EYES_NAME = "Eyes";
        public const string HDD_NAME = "HDD";
    }
}
