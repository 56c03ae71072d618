/*
 * Immutable profile record for saving. On load, Newtonsoft.Json fills it through its one
 * constructor, matching the parameter names to the properties.
 */
namespace MobileKeyboardLedMgr.Models.Profiles
{
    /// <summary>
    /// A profile as its file holds it.
    /// </summary>
    public class SerializableKeyboardProfile
    {
        public string Name { get; }

        public SerializableKeyboardPattern Pattern { get; }

        public int AcIdleTimer { get; }

        public int DcIdleTimer { get; }

        public SerializableKeyboardProfile(string name, SerializableKeyboardPattern pattern, int acIdleTimer, int dcIdleTimer)
        {
            Name = name;
            Pattern = pattern;
            AcIdleTimer = acIdleTimer;
            DcIdleTimer = dcIdleTimer;
        }
    }
}
