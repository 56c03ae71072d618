/*
 * Contract for reading and writing user settings: the user's feature list and the name of the
 * selected profile.
 */
namespace FeatureMgr.Interfaces
{
    using Infrastructure.Models.FeatureMgr;
    using System.Collections.Generic;

    public interface IUserSettingsManager
    {
        List<Feature> GetUserFeatures();
        string GetSelectedProfileName();
        void SetUserFeatures(List<Feature> features);
        void SetSelectedProfileName(string selectedProfile);
    }
}
