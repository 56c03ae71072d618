/*
 * Numbers each component kind: Unknown is -1 and the others run from 0 to 14, so values convert to
 * and from int.
 */
namespace SystemMonitorMgr.Enums
{
    public enum SystemDataType
    {
        Unknown     = -1,
        Hardware    = 0,
        Battery     = 1,
        Cpu         = 2,
        Fan         = 3,
        dGpu        = 4,
        iGpu        = 5,
        HwFuelGauge = 6,
        Memory      = 7,
        Network     = 8,
        SSD0        = 9,
        SSD1        = 10,
        SSD2        = 11,
        SSD3        = 12,
        HDD0        = 13,
        HDD1        = 14,
    }
}
