using MobileKeyboardLedMgr.Models;
using System.Collections.Generic;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Interfaces
{
    /// <summary>
    /// Keeps the named key groups in a file.
    /// </summary>
    public interface IKeyGroupsFileManager
    {
        IEnumerable<KeyGroup> ReadSavedKeyGroups(Color defaultColor);

        void SaveKeyGroups(List<KeyGroup> keyGroups);
    }
}
