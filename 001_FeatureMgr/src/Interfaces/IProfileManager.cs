/*
 * Contract for named profiles: listing names, adding one, selecting one by name, loading saved
 * ones and exposing the current selection.
 */
namespace FeatureMgr.Interfaces
{
    using FeatureMgr.Models;
    using System.Collections.Generic;

    public interface IProfileManager
    {
        ProfileFeatureList SelectedProfile { get; }
        List<string> GetProfileNames();

        bool SelectProfileByName(string ProfileName);

        void AddNewProfile(string ProfileName);
        void LoadSavedProfiles();
    }
}
