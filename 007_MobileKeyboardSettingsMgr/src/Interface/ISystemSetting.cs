/*
 * Shared shape for a settings row: a display label and an on/off value.
 */
namespace MobileKeyboardSettingsMgr.Interface
{
    interface ISystemSetting
    {
        string Label { get; }
        bool Value { get; }
    }
}
