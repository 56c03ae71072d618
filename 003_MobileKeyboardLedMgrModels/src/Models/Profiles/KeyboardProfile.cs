namespace MobileKeyboardLedMgr.Models.Profiles
{
    /// <summary>
    /// A named pattern with its idle timers; its file is named after it.
    /// </summary>
    public class KeyboardProfile
    {
        public string Name { get; set; }

        public KeyboardPattern Pattern { get; set; }

        public int AcIdleTimer { get; set; }

        public int DcIdleTimer { get; set; }

        /// <summary>
        /// The built-in default profile, which is not edited.
        /// </summary>
        public bool Default { get; set; }

        /// <summary>
        /// Ticked in the profile editor for deletion.
        /// </summary>
        public bool Selected { get; set; }

        public string Id => Name;

        public KeyboardProfile(string name, KeyboardPattern pattern, int acIdleTimer, int dcIdleTimer)
        {
            Name = name;
            Pattern = pattern;
            AcIdleTimer = acIdleTimer;
            DcIdleTimer = dcIdleTimer;
        }

        public SerializableKeyboardProfile GetSerializableKeyboardProfile()
        {
            return new SerializableKeyboardProfile(Name, Pattern.GetSerializableKeyboardPattern(), AcIdleTimer, DcIdleTimer);
        }
    }
}
