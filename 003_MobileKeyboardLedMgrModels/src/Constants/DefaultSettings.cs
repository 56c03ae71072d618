namespace MobileKeyboardLedMgr.Constants
{
    /// <summary>
    /// Idle timer indexes of the built-in profiles (see KeyboardIdleTimer): never on mains power,
    /// one minute on battery.
    /// </summary>
    public static class DefaultSettings
    {
        public const int IDLE_TIMER_AC_VAL = 0;
        public const int IDLE_TIMER_DC_VAL = 3;
    }
}
