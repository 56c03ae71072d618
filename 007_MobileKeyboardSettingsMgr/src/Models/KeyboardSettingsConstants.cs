/*
 * Holds the navigation name under which the mobile system settings view is registered.
 */
namespace MobileKeyboardSettingsMgr.Models
{
    public static class KeyboardSettingsConstants
    {
        public const string MOBILE_SYSTEM_SETTINGS_VIEW = "MobileSystemSettingsView";
    }
}
