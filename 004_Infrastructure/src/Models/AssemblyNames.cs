/*
 * Holds the assembly names of the application's feature libraries, the module names built from
 * them, and the pieces of WPF pack URIs that reach resources compiled into those assemblies. Every
 * value is a compile-time constant. The only method joins these pieces into a pack URI base for a
 * given assembly.
 */
namespace Infrastructure.Models
{
    public static class AssemblyNames
    {
        public const string INFRASTRUCTURE_ASSEMBLY_NAME = "Infrastructure";
        public const string ALEXA_LIGHTBAR_ASSEMBLY_NAME = "AlexaLightBarMgr";
        public const string MOBILE_BATTERY_SETTINGS_ASSEMBLY_NAME = "MobileBatterySettingsMgr";
        public const string MOBILE_DISPLAY_MODE_ASSEMBLY_NAME = "MobileDisplayModeMgr";
        public const string MOBILE_KEYBOARD_LED_ASSEMBLY_NAME = "MobileKeyboardLedMgr";
        public const string MOBILE_KEYBOARD_SETTINGS_ASSEMBLY_NAME = "MobileKeyboardSettingsMgr";
        public const string MOBILE_LIGHT_BAR_LED_ASSEMBLY_NAME = "MobileLightBarLedMgr";
        public const string MOBILE_PERFORMANCE_ASSEMBLY_NAME = "MobilePerformanceMgr";
        public const string NUC_LED_MGR_ASSEMBLY_NAME = "NucLedMgr";
        public const string PERIPHERAL_SETTINGS_ASSEMBLY_NAME = "PeripheralSettingsMgr";
        public const string SYSTEM_MONITOR_ASSEMBLY_NAME = "SystemMonitorMgr";
        public const string SYSTEM_PERFORMANCE_ASSEMBLY_NAME = "SystemPerformanceMgr";
        public const string UPDATE_MANAGER_ASSEMBLY_NAME = "UpdateMgr";
        public const string USER_PRESENCE_ASSEMBLY_NAME = "UserPresenceMgr";
        public const string FEATURE_MANAGER_ASSEMBLY_NAME = "FeatureMgr";

        /// <summary>
        /// Each module name is its assembly name plus this suffix, so NucLedMgr gives
        /// NucLedMgrModule, and renaming an assembly constant also renames its module. Because
        /// these are const, their values are copied into referencing assemblies at compile time, so
        /// those assemblies must be rebuilt after a change.
        /// </summary>
        private const string MODULE = "Module";
        public const string ALEXA_LIGHTBAR_MODULE = ALEXA_LIGHTBAR_ASSEMBLY_NAME + MODULE;
        public const string MOBILE_BATTERY_SETTINGS_MODULE = MOBILE_BATTERY_SETTINGS_ASSEMBLY_NAME + MODULE;
        public const string MOBILE_DISPLAY_MODE_MODULE = MOBILE_DISPLAY_MODE_ASSEMBLY_NAME + MODULE;
        public const string MOBILE_KEYBOARD_LED_MODULE = MOBILE_KEYBOARD_LED_ASSEMBLY_NAME + MODULE;
        public const string MOBILE_KEYBOARD_SETTINGS_MODULE = MOBILE_KEYBOARD_SETTINGS_ASSEMBLY_NAME + MODULE;
        public const string MOBILE_LIGHT_BAR_LED_MODULE = MOBILE_LIGHT_BAR_LED_ASSEMBLY_NAME + MODULE;
        public const string MOBILE_PERFORMANCE_MODULE = MOBILE_PERFORMANCE_ASSEMBLY_NAME + MODULE;
        public const string NUC_LED_MODULE = NUC_LED_MGR_ASSEMBLY_NAME + MODULE;
        public const string PERIPHERAL_SETTINGS_MODULE = PERIPHERAL_SETTINGS_ASSEMBLY_NAME + MODULE;
        public const string SYSTEM_MONITOR_MODULE = SYSTEM_MONITOR_ASSEMBLY_NAME + MODULE;
        public const string SYSTEM_PERFORMANCE_MODULE = SYSTEM_PERFORMANCE_ASSEMBLY_NAME + MODULE;
        public const string UPDATE_MANAGER_MODULE = UPDATE_MANAGER_ASSEMBLY_NAME + MODULE;
        public const string USER_PRESENCE_MODULE = USER_PRESENCE_ASSEMBLY_NAME + MODULE;
        public const string FEATURE_MANAGER_MODULE = FEATURE_MANAGER_ASSEMBLY_NAME + MODULE;

        /// <summary>
        /// Together with COMPONENT_RESOURCE_PATH this makes the pack URI form for another assembly:
        /// the application authority, then the assembly name, then ;component/.
        /// </summary>
        public const string APPLICATION_PACK_PATH = "pack://application:,,,/";
        public const string COMPONENT_RESOURCE_PATH = ";component/";

        public static string ApplicationPackFromAssemblyName(string AssemblyName)
        {
            return APPLICATION_PACK_PATH + AssemblyName + COMPONENT_RESOURCE_PATH;
        }
    }
}
