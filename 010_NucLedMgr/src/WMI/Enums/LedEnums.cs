namespace NucLedMgr.WMI.Enums
{
    /// <summary>
    /// The chassis LEDs. The numbers are the LED service's LED numbers; sorting by them puts the
    /// power button first. Error is also "no LED highlighted".
    /// </summary>
    public enum LedType
    {
        Error,
        PowerButton,
        Front1,
        Front2,
        Front3,
        Skull,
        Eyes,
        Hdd
    }

    /// <summary>
    /// The colours an LED can show, as the LED service numbers them.
    /// </summary>
    public enum ColorType
    {
        SingleColor,
        DualAmber,
        DualWhite,
        RGB
    }

    /// <summary>
    /// What an LED indicates, as the LED service numbers it; the numbers also order the list of
    /// indicators.
    /// </summary>
    public enum IndicatorType
    {
        Error,
        Ethernet,
        PowerState,
        Wifi,
        HddActivity,
        Disable,
        PowerLimit,
        Software
    }

    /// <summary>
    /// The power state whose settings a power-state indicator shows; none for other indicators.
    /// </summary>
    public enum PowerStateOptions
    {
        none,
        s0,
        s3,
        readyMode,
        s5
    }

    /// <summary>
    /// Whether an LED's indicators are the single-colour or the multi-colour kind.
    /// </summary>
    public enum NucLedType
    {
        Single,
        Multi
    }

    /// <summary>
    /// The LED service's colour codes, numbered as its palette (LedColor.Palette).
    /// </summary>
    public enum SeltezaMessageColors : byte
    {
        SELTEZA_LED_COLOR_TYPE_RED = 1,
        SELTEZA_LED_COLOR_TYPE_AMBER,
        SELTEZA_LED_COLOR_TYPE_YELLOW,
        SELTEZA_LED_COLOR_TYPE_GREEN,
        SELTEZA_LED_COLOR_TYPE_BLUE,
        SELTEZA_LED_COLOR_TYPE_IRIDIUM,
        SELTEZA_LED_COLOR_TYPE_VIOLET,
        SELTEZA_LED_COLOR_TYPE_WHITE
    }
}
