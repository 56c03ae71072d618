namespace MobileKeyboardLedMgr.Constants
{
    /// <summary>
    /// The 14 idle timer positions, 0 through 13, and the idle seconds each stands for; 0 keeps the
    /// backlight on.
    /// </summary>
    public static class KeyboardIdleTimer
    {
        public static readonly int[] SECONDS = { 0, 15, 30, 60, 120, 180, 240, 300, 600, 900, 1200, 1800, 2700, 3600 };

        /// <summary>
        /// The longest position that does not exceed the given seconds.
        /// </summary>
        public static int ConvertSecondsToIdleTimer(int seconds)
        {
            int index = 0;
            while (index + 1 < SECONDS.Length && SECONDS[index + 1] <= seconds)
            {
                index++;
            }
            return index;
        }
    }
}
