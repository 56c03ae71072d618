using System.Collections.Generic;
using System.Runtime.Serialization;
using Infrastructure.Models;

namespace FeatureMgr.Models
{
    /// <summary>
    /// This class contains data for the Profile management feature.
    /// Instances of this class will be serialized into .json files
    /// that represent a profile.
    /// </summary>
    /// <remarks>
    /// This class has [DataMember] attributes because we want the entire
    /// object to be serialized.
    /// </remarks>
    [DataContract]
    public class ProfileFeatureList
    {
        /// <summary>
        /// The profile name associated with this list
        /// </summary>
        [DataMember]
        public string ProfileName { get; set; }

        /// <summary>
        /// Contains all of the FeatureSettings associated with this profile
        /// </summary>
        [DataMember]
        public List<FeatureSettings> FeatureSettings { get; set; } =
            new List<FeatureSettings>();

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public ProfileFeatureList() {}

        /// <summary>
        /// Used when creating new profiles.
        /// </summary>
        /// <param name="profileName"></param>
        public ProfileFeatureList(string profileName)
        {
            // FeatureSettings starts as an empty list from its initializer, so a new profile
            // serializes with no settings rather than null.
            ProfileName = profileName;
        }

        /// <summary>
        /// Adds a FeatureSettings object to the FeatureSettings list.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public void AddFeatureSettings(FeatureSettings settings)
        {
            // Settings are keyed by Type, so a profile holds at most one entry per feature type; a
            // second save of the same type replaces the earlier entry in place and keeps its
            // position in the list.
            int idx = FeatureSettings.FindIndex(f => f.Type == settings.Type);
            if (idx == -1)
            {
                FeatureSettings.Add(settings);
            }
            else
            {
                FeatureSettings[idx] = settings;
            }
        }
    }
}
