namespace CustomizationMgr.Enums
{
    /// <summary>
    /// Which logo the app shows. Custom and OEM are one value under two names: a custom logo with
    /// its own bitmap. Customer hides the default logo without showing a bitmap.
    /// </summary>
    public enum AppLogoType
    {
        Intel,
        Custom,
        OEM = Custom,
        Customer
    }
}
