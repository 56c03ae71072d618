/*
 * Declares the contract for managing LED settings: the current LED collection and selected LED,
 * saved profiles and which one is current, a fixed set of named LEDs with a NUC type, and
 * operations to reset, disable, restore and load settings from JSON.
 */
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace NucLedMgr.WMI.Interfaces
{
    public interface ISettingsManager
    {
        #region Current Settings and Profile
        Led SelectedSetting { get; set; }
        ObservableCollection<Led> CurrentSettings { get; set; }
        LedProfile CurrentProfile { get; set; }
        /// <summary>
        /// Getter only, so callers can change the collection's contents but cannot replace the
        /// collection itself.
        /// </summary>
        ObservableCollection<LedProfile> Profiles { get; }
        bool LedsLoaded { get; }
        /// <summary>
        /// The flag says whether the saved profile also becomes the current profile.
        /// </summary>
        Task SaveProfile(LedProfile profile, bool setAsCurrentProfile);
        void RemoveProfiles(List<string> names);
        Task RemoveAllProfileFiles();
        LedProfile GetProfileByName(string name);
        #endregion

        #region Current Ledset
        NucType NucType { get; }
        Led PowerButton { get; }
        Led Front1 { get; }
        Led Front2 { get; }
        Led Front3 { get; }
        Led Skull { get; }
        Led Eyes { get; }
        Led Hdd { get; }
        #endregion

        #region Reset and Disable Functions
        void Reset();
        void ResetPanther();
        bool Disabled { get; set; }
        void DisableAll();
        void ApplyPrevious();
        /// <summary>
        /// The new name is optional and defaults to null when omitted.
        /// </summary>
        void ProcessJsonFile(string fileName, string newName = null);
        #endregion
    }
}
