/*
 * Maps a SystemDataType to the localized caption shown on its usage gauge by passing a fixed
 * resource key to GetString. UsageGaugeDataContext calls it once, in its constructor, to set its
 * label.
 */
using SystemMonitorMgr.Enums;
using static Infrastructure.Converters.ResourceDictionaryConverter;

namespace SystemMonitorMgr.Converters
{
    public static class UsageGaugeLabelConverter
    {
        private const string CPU_LABEL = "Cpu";
        private const string dGPU_LABEL = "dGpuSystemDataType";
        private const string iGPU_LABEL = "iGpuSystemDataType";
        private const string STORAGE_LABEL = "SSD0SystemDataType";
        private const string MEMORY_LABEL = "MemorySystemDataType";

        public static string LabelFromType(SystemDataType type)
        {
            switch (type)
            {
                case SystemDataType.Cpu:
                    return GetString(CPU_LABEL);
                case SystemDataType.dGpu:
                    return GetString(dGPU_LABEL);
                case SystemDataType.iGpu:
                    return GetString(iGPU_LABEL);
                // All four SSD slots map to one resource key, so gauges for different SSDs get
                // identical captions.
                case SystemDataType.SSD0:
                case SystemDataType.SSD1:
                case SystemDataType.SSD2:
                case SystemDataType.SSD3:
                    return GetString(STORAGE_LABEL);
                case SystemDataType.Memory:
                    return GetString(MEMORY_LABEL);
                // Every other type, including Battery, Fan and the HDD values, gets an empty
                // caption rather than an error.
                default:
                    return "";
            }
        }
    }
}
