using FeatureMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Prism.Events;
using Prism.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using Infrastructure.Converters;

namespace FeatureMgr.Models
{
    /// <summary>
    /// Keeps the in-memory profiles and their .json files in the profiles folder in step. The file
    /// name is the profile name, so names are unique keys.
    /// </summary>
    public class ProfileManager : IProfileManager
    {
        #region Members

        //List of known types for ProfileFeatureList
        private readonly List<Type> types = new List<Type>();
        private readonly List<ProfileFeatureList> _profiles = new List<ProfileFeatureList>();
        private static readonly string _profilesDirectory =
            Path.Combine(ApplicationConstants.GetProfileFolderPath(), "Profiles\\");


        #endregion

        #region Properties

        /// <summary>
        /// The currently selected profile
        /// </summary>
        public ProfileFeatureList SelectedProfile { get; private set; } = null;

        private readonly ILoggerFacade _logger;
        private readonly IUserSettingsManager _userSettings;
        private readonly IEventAggregator _events;
        #endregion

        public ProfileManager(IEventAggregator events, ILoggerFacade logger, IUserSettingsManager userSettings)
        {
            _logger = logger;
            _userSettings = userSettings;
            _events = events;
            // Creating the folder here means later reads and writes can assume it exists; nothing
            // happens if it is already there.
            Directory.CreateDirectory(_profilesDirectory);
            
            //Register to receive the type of FeatureSettings interface
            _events.GetEvent<FeatureProfileTypeEvent>().Subscribe(AddKnownTypes);

            //Register to receive saved settings for feature
            _events.GetEvent<SaveFeatureSettingsEvent>().Subscribe(AddSettings);
        }

        #region IProfileManager Implementation

        /// <summary>
        /// Gets the current list of profile names
        /// </summary>
        /// <returns>List of profile names</returns>
        public List<string> GetProfileNames()
        {
            List<string> profileNames = new List<string>();
            foreach (var p in _profiles)
            {
                profileNames.Add(p.ProfileName);
            }
            return profileNames;
        }

        /// <summary>
        /// Adds a new profile with no feature settings
        /// </summary>
        /// <param name="ProfileName"></param>
        public void AddNewProfile(string ProfileName)
        {
            //Do nothing if the profile name is alrerady in the list
            if(GetProfileByName(ProfileName) != null)
            {
                return;
            }
            //Create a new profile
            ProfileFeatureList newProfile = new ProfileFeatureList(ProfileName);
            //add profile to profile collection
            _profiles.Add(newProfile);

            //serialize profile to file
            SeltezaJsonSerializer.Serialize(newProfile, Path.Combine(_profilesDirectory,
                ProfileName + ".json"));
        }

        /// <summary>
        /// Selects and applies a profile based on the profileName
        /// </summary>
        /// <param name="ProfileName"></param>
        /// <returns>bool</returns>
        public bool SelectProfileByName(string ProfileName)
        {
            //get the profile by name
            var profile = GetProfileByName(ProfileName);

            //if the profile exists, select it as the selected profile
            if(profile != null)
            {
                SelectedProfileChanged(profile);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Load Saved Profiles from their associated files
        /// </summary>
        public void LoadSavedProfiles()
        {
            //Load the saved profiles
            GetSavedProfiles();

            //If no profiles are saved, create and select a default
            //profile.
            if (_profiles.Count == 0)
            {
                // The default name comes from localized resources, so it differs between
                // languages.
                string profileName = ResourceDictionaryConverter.GetString("DefaultProfileName");
                AddNewProfile(profileName);
                SelectProfileByName(profileName);
            }
            else
            {
                GetSelectedProfile();
            }
        }

        /// <summary>
        /// Determines the currently active profile and applies it as the default profile.
        /// </summary>
        private void GetSelectedProfile()
        {
            //get the saved profile name
            var savedProfileName = _userSettings.GetSelectedProfileName();

            //get the profile by name
            ProfileFeatureList savedSettingsProfile = GetProfileByName(savedProfileName);

            //select the profile if one was defined by the user
            if (savedSettingsProfile != null)
            {
                SelectedProfileChanged(savedSettingsProfile);
            }
            
        }

        /// <summary>
        /// invoked when the selected profile changes
        /// </summary>
        /// <param name="NewSelectedProfile"></param>
        private void SelectedProfileChanged(ProfileFeatureList NewSelectedProfile)
        {
            //set the new selected profile
            SelectedProfile = NewSelectedProfile;

            //flag the profile as selected in the configuration file
            _userSettings.SetSelectedProfileName(SelectedProfile.ProfileName);

            //apply profile settings
            foreach (var featureSettings in SelectedProfile.FeatureSettings)
            {
                _events.GetEvent<ApplyFeatureSettingsEvent>().Publish(featureSettings);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Removes a profile by profile name
        /// </summary>
        /// <param name="Name"></param>
        private void RemoveProfile(string Name)
        {
            // The name match is case-sensitive, and the file is deleted only when a profile of
            // that name is loaded.
            int idx = _profiles.FindIndex(f => f.ProfileName == Name);
            if (idx != -1)
            {
                _profiles.RemoveAt(idx);
                File.Delete(Path.Combine(_profilesDirectory, Name + ".json"));
            }
        }

        /// <summary>
        /// Gets the profile by its name
        /// </summary>
        /// <param name="Name"></param>
        /// <returns>ProfileFeatureList</returns>
        private ProfileFeatureList GetProfileByName(string Name)
        {
            int idx = _profiles.FindIndex(f => f.ProfileName == Name);
            if (idx != -1)
            {
                return _profiles[idx];
            }
            return null;
        }

        /// <summary>
        /// Gets the saved profiles and loads them into the current profile collection
        /// </summary>
        private void GetSavedProfiles()
        {
            string[] files = Directory.GetFiles(_profilesDirectory);
            foreach (var file in files)
            {
                // The file name without its extension is the profile key, and files whose name is
                // already loaded are skipped. Every file in the folder is read, whatever its
                // extension.
                string profileName = Path.GetFileNameWithoutExtension(file);
                if (GetProfileByName(profileName) == null)
                {
                    ProfileFeatureList p =
                        SeltezaJsonSerializer.Deserialize<ProfileFeatureList>(file, types,null);
                    _profiles.Add(p);
                }
            }
        }

        /// <summary>
        /// Event handler that adds a type to the list of known types
        /// </summary>
        /// <param name="t">New type</param>
        private void AddKnownTypes(Type t)
        {
            types.Add(t);
        }

        /// <summary>
        /// Event handler that receives a FeatureSettings object of a concrete type
        /// and adds it to the current selected ProfileFeaturelist. This method also
        /// saves the profile to its associated .json file and publishes the settings
        /// of the profile to be applied.
        /// </summary>
        /// <param name="settings">FeatureSettings object</param>
        private void AddSettings(FeatureSettings settings)
        {
            if(SelectedProfile != null)
            {
                SelectedProfile.AddFeatureSettings(settings);
            }
            else
            {
                // With no profile selected, the settings go into the listed profile named "default",
                // made when there is none.
                AddNewProfile("default");
                SelectedProfile = GetProfileByName("default");
                SelectedProfile.AddFeatureSettings(settings);
            }

            //save profile as file
            SeltezaJsonSerializer.Serialize(SelectedProfile, Path.Combine(_profilesDirectory,
                SelectedProfile.ProfileName + ".json"));

            //apply feature settings
            foreach (var featureSettings in SelectedProfile.FeatureSettings)
            {
                _events.GetEvent<ApplyFeatureSettingsEvent>().Publish(featureSettings);
            }
        }

        #endregion
    }
}
