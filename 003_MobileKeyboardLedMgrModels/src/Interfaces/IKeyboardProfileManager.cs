namespace MobileKeyboardLedMgr.Interfaces
{
    /// <summary>
    /// The keyboard LED page's view model, shared by the summary card and the detail page.
    /// </summary>
    public interface IKeyboardProfileManager
    {
    }
}
