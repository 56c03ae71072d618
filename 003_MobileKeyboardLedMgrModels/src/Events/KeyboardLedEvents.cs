using MobileKeyboardLedMgr.Models;
using MobileKeyboardLedMgr.Models.Profiles;
using Prism.Events;

namespace MobileKeyboardLedMgr.Events
{
    /// <summary>
    /// The pattern on the keyboard changed; the page shows it anew.
    /// </summary>
    public class KeyboardStatusUpdateEvent : PubSubEvent
    {
    }

    /// <summary>
    /// A key of the preview was painted, so the profile has changes to save.
    /// </summary>
    public class EnableSaveEvent : PubSubEvent
    {
    }

    /// <summary>
    /// A key group was chosen in the list; the keyboard preview paints its keys.
    /// </summary>
    public class KeyGroupSelectedEvent : PubSubEvent<KeyGroup>
    {
    }

    /// <summary>
    /// The selected pattern's colour slots were rebuilt.
    /// </summary>
    public class UpdateSelectedColorsEvent : PubSubEvent
    {
    }

    /// <summary>
    /// A colour slot was turned on or off.
    /// </summary>
    public class ToggleColorEvent : PubSubEvent<ColorPickerColors>
    {
    }

    /// <summary>
    /// A colour slot took a colour from its own picker.
    /// </summary>
    public class UpdateColorFromColorPickerEvent : PubSubEvent<ColorPickerColors>
    {
    }
}
