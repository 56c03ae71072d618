namespace CustomizationMgr.Enums
{
    /// <summary>
    /// The icon a card view model is made with.
    /// </summary>
    public enum IconType
    {
        KeyboardRGB,
        KeyboardIcon,
        MonitorCog,
        Pin,
        MOBILE_KEYBOARD
    }
}
