using System;

namespace MobileDisplayModeMgr.Interfaces
{
    /// <summary>
    /// The display-mode settings manager that the card and the detail page share as their data
    /// context.
    /// </summary>
    public interface IMobileDisplayModeSettingsMgr
    {
        /// <summary>
        /// Sends the current mode, with the user's edits, to the device; the views call it when an
        /// edit ends.
        /// </summary>
        void UpdateSdk(object sender, EventArgs args);
    }
}
