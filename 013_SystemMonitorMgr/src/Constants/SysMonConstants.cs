/*
 * Holds fixed strings for this module: the Units values are looked up from the resource
 * dictionary, and the SysMonConstants values are compile-time keys and label names. Neither class
 * has behaviour, so they matter only in how callers use them.
 */
using static Infrastructure.Converters.ResourceDictionaryConverter;

namespace SystemMonitorMgr.Constants
{
    /// <summary>
    /// Each field is static readonly, so GetString runs once, in the type initializer, on the first
    /// access to any member of Units. A resource changed later is not seen here.
    /// UsageGaugeDataContext looks up "Celsius" and "PercentSymbol" directly, so renaming either
    /// resource key means changing both places.
    /// </summary>
    internal static class Units
    {
        public static readonly string MEGAHERTZ = GetString("Megahertz");
        public static readonly string GIGABYTE = GetString("Gigabyte");
        public static readonly string GIBIBYTE = GetString("Gibibyte");
        public static readonly string CELSIUS = GetString("Celsius");
        public static readonly string PERCENT = GetString("PercentSymbol");
    }

    /// <summary>
    /// Every member here is const, so its value is copied into each caller at compile time.
    /// Changing a value only reaches other assemblies once they are rebuilt.
    /// </summary>
    public static class SysMonConstants
    {
        /* System Info Keys. */
        public const string MANUFACTURER_KEY                = "Manufacturer";
        public const string PRODUCT_NAME_KEY                = "ProductName";
        public const string BIOS_VERSION_KEY                = "BiosVersion";
        public const string EC_FIRMWARE_VERSION_KEY         = "ECFirmwareVersion";
        public const string SYSTEM_SKU_KEY                  = "SystemSKU";
        public const string SYSTEM_VERSION_KEY              = "SystemVersion";
        
        /* Storage Info Keys. */
        public const string STORAGE_NAME_KEY                = "Name";
        /// <summary>
        /// Several keys share one text: STORAGE_NAME_KEY, PROCESSOR_NAME_KEY and GPU_NAME_KEY are
        /// all "Name", and the storage, GPU and memory usage keys are all "Usage". They compare
        /// equal, so the constant's name, not its value, tells which component a key belongs to.
        /// </summary>
        public const string STORAGE_LOGICAL_DISK_NAME_KEY   = "LogicalDiskName";
        public const string STORAGE_FREE_SPACE_KEY          = "FreeSpace";
        public const string STORAGE_TOTAL_SIZE_KEY          = "TotalSize";
        public const string STORAGE_INTERFACE_TYPE_KEY      = "InterfaceType";
        public const string STORAGE_USAGE_KEY               = "Usage";

        /* Battery Info Keys */
        public const string ESTIMATED_CHARGE_REMAINING_KEY  = "EstimatedChargeRemaining";
        public const string BATTERY_SUPPORTED_KEY           = "IsBatterySupported";

        /* CPU Info Keys */
        public const string PROCESSOR_NAME_KEY              = "Name";
        public const string PROCESSOR_CURRENT_USAGE_KEY     = "CurrentUsage";
        public const string PROCESSOR_CURRENT_TEMPERATURE_KEY = "CurrentTemperature";
        public const string PROCESSOR_CURRENT_CLOCK_SPEED_KEY = "CurrentClockSpeed";
        public const string PROCESSOR_MAX_CLOCK_SPEED_KEY   = "MaxClockSpeed";

        /* GPU Info Keys */
        public const string GPU_NAME_KEY                    = "Name";
        public const string GPU_USAGE_KEY                   = "Usage";
        public const string GPU_TEMPERATURE_KEY             = "Temperature";
        public const string GPU_CORE_CLOCK_SPEED_KEY        = "CoreClockSpeed";
        public const string GPU_MEMORY_CLOCK_SPEED_KEY      = "MemoryClockSpeed";
        public const string GPU_MEMORY_KEY                  = "Memory";

        /* Memory Info Keys */
        public const string MEMORY_AVAILABLE_KEY            = "AvailableMemory";
        public const string MEMORY_USAGE_KEY                = "Usage";
        public const string MEMORY_TOTAL_KEY                = "TotalMemory";

        /* Tray Item Label Strings. */
        public const string PRODUCT_NAME_LABEL              = "SystemModel";
        /// <summary>
        /// A label does not always match the key for the same item. For example, PRODUCT_NAME_KEY
        /// is "ProductName" while PRODUCT_NAME_LABEL is "SystemModel", so keys and labels cannot be
        /// swapped for one another.
        /// </summary>
        public const string MANUFACTURER_LABEL              = "SystemManufacturer";
        public const string BIOS_VERSION_LABEL              = "BiosVersion";
        public const string EC_FIRMWARE_VERSION_LABEL       = "EcVersion";
        public const string SYSTEM_SKU_LABEL                = "SystemSku";
        public const string SYSTEM_VERSION_LABEL            = "BaseBoardVersion";
        /// <summary>
        /// STORAGE_NAME_LABEL, PROCESSOR_NAME_LABEL and GPU_NAME_LABEL share the text "Name", so
        /// they are indistinguishable at run time.
        /// </summary>
        public const string STORAGE_NAME_LABEL              = "Name";
        public const string STORAGE_LABEL                   = "Storage";
        public const string STORAGE_FREE_SPACE_LABEL        = "FreeSpace";
        public const string STORAGE_TOTAL_SIZE_LABEL        = "TotalSize";
        public const string STORAGE_INTERFACE_TYPE_LABEL    = "Interface";
        public const string PROCESSOR_NAME_LABEL            = "Name";
        public const string CPU_NAME_LABEL                  = "Cpu";
        public const string PROCESSOR_CURRENT_CLOCK_SPEED_LABEL = "CurrentClock";
        public const string PROCESSOR_MAX_CLOCK_SPEED_LABEL = "MaxClock";
        public const string GPU_NAME_LABEL                  = "Name";
        public const string IGPU_LABEL                      = "iGpu";
        public const string DGPU_LABEL                      = "dGpu";
        public const string GPU_CORE_CLOCK_SPEED_LABEL      = "CoreClockSpeed";
        public const string GPU_MEMORY_CLOCK_SPEED_LABEL    = "MemoryClockSpeed";
        public const string GPU_MEMORY_LABEL                = "Memory";
        public const string MEMORY_AVAILABLE_LABEL          = "AvailableMemory";
        public const string MEMORY_TOTAL_LABEL              = "TotalMemory";
    }
}
