// Stand-in for the laptop vendor's SDK client and its device: the kinds of system reading the device
// sends on MobileSystemDataChangeEvent.
namespace UniwillSdkClient.Enums
{
    public enum SysMonType
    {
        HardwareInfo,
        OS,
        Cpu,
        IGpu,
        DGpu,
        DGpu2,
        Memory,
        Storage,
        Network,
        BatteryRemainingCapacity,
        BatteryFuelGauge,
        Fan
    }
}
