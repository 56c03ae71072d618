// Stand-in for the laptop vendor's SDK client and its device: battery charge modes and notices.
namespace UniwillSdkClient.UniwillService
{
    /// <summary>
    /// How far the device charges the battery: Best and MaxCharge are fixed limits, Custom uses the
    /// charging level.
    /// </summary>
    public enum BatteryMode
    {
        Best,
        Custom,
        MaxCharge
    }

    public enum BatteryState
    {
        At100Percent,
        ELMTimeThresholdME
    }
}
