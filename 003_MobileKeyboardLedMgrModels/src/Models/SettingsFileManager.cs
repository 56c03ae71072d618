/*
 * Looks up the keyboard LED entry among the customisation file's settings.
 */
using CustomizationMgr.Interfaces;
using MobileKeyboardLedMgr.Interfaces;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// Reads the maker's defaults from the customisation file.
    /// </summary>
    public class SettingsFileManager : ISettingsFileManager
    {
        private readonly ICustomResourceManager _resourceManager;

        public SettingsFileManager(ICustomResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        /// <summary>
        /// Evaluated on each access. It is null when any link is missing or no entry is exactly
        /// this type, since GetType().Equals ignores subclasses; the first match wins.
        /// </summary>
        public MobileKeyboardLedCustomSettings CustomDefaultSettings =>
            _resourceManager?.CustomAppSettings?.Settings?.Find(x => x.GetType().Equals(typeof(MobileKeyboardLedCustomSettings))) as MobileKeyboardLedCustomSettings;
    }
}
