using MobileKeyboardLedMgr.Models;

namespace MobileKeyboardLedMgr.Interfaces
{
    /// <summary>
    /// The maker's keyboard lighting defaults.
    /// </summary>
    public interface ISettingsFileManager
    {
        /// <summary>
        /// Null when the customisation file gives none.
        /// </summary>
        MobileKeyboardLedCustomSettings CustomDefaultSettings { get; }
    }
}
