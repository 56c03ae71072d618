using System;
using System.Collections.Generic;
using System.IO;
using Infrastructure.Models;
using NucSoftwareStudio.Properties;

namespace NucSoftwareStudio.Utilities
{
    public static class LicensesUtil
    {
        private static readonly string LICENSES_DIR_NAME = "Licenses";
        private static readonly string LOCAL_DIR_NAME = @"Local";
        /// <summary>
        /// The profile folder path is resolved once, when the class is first used.
        /// </summary>
        private static readonly string LICENSES_DIRECTORY = Path.Combine(ApplicationConstants.GetProfileFolderPath(), LICENSES_DIR_NAME);
        private static readonly string LICENSES_UWP_SUB_PATH = Path.Combine(LOCAL_DIR_NAME, "NucSoftwareStudio", LICENSES_DIR_NAME);

        private const string LIC_TXT_EXT = "-License.txt";
        private const string COMMON_SERVICE_LOCATOR_FILENAME = "CommonServiceLocator" + LIC_TXT_EXT;
        private const string FIZZLER_FILENAME = "Fizzler" + LIC_TXT_EXT;
        private const string LOG4NET_FILENAME = "log4net" + LIC_TXT_EXT;
        private const string MICROSOFT_TOOLKIT_UWP_NOTIFICATION_FILENAME = "Microsoft.Toolkit.Uwp.Notifications" + LIC_TXT_EXT;
        private const string NEWTONSON_JSON_FILENAME = "Newtonsoft.Json" + LIC_TXT_EXT;
        private const string PRISM_CORE_FILENAME = "Prism.Core" + LIC_TXT_EXT;
        private const string PRISM_UNITY_FILENAME = "Prism.Unity" + LIC_TXT_EXT;
        private const string PRISM_WPF_FILENAME = "Prism.Wpf" + LIC_TXT_EXT;
        private const string SVG_FILENAME = "Svg" + LIC_TXT_EXT;
        private const string TASK_SCHEDULER_FILENAME = "TaskScheduler" + LIC_TXT_EXT;
        private const string UNITY_ABSTRACTIONS_FILENAME = "Unity.Abstractions" + LIC_TXT_EXT;
        private const string UNITY_CONTAINER_FILENAME = "Unity.Container" + LIC_TXT_EXT;

        /// <summary>
        /// Writes each bundled third-party licence text into the profile folder; files already
        /// present are left as they are, so a file that is only partly written is not repaired on a
        /// later run.
        /// </summary>
        public static void StoreLicenses()
        {
            // Create a List of tuples
            List<(string, string)> fileListing = new List<(string, string)>()
            {
                (COMMON_SERVICE_LOCATOR_FILENAME, Resources.CommonServiceLocator_License),
                (FIZZLER_FILENAME, Resources.Fizzler_License),
                (LOG4NET_FILENAME, Resources.log4net_License),
                (MICROSOFT_TOOLKIT_UWP_NOTIFICATION_FILENAME,  Resources.Microsoft_Toolkit_Uwp_Notifications_License),
                (NEWTONSON_JSON_FILENAME, Resources.Newtonsoft_Json_License),
                (PRISM_CORE_FILENAME, Resources.Prism_Core_License),
                (PRISM_UNITY_FILENAME, Resources.Prism_Unity_License),
                (PRISM_WPF_FILENAME, Resources.Prism_Wpf_License),
                (SVG_FILENAME, Resources.Svg_License),
                (TASK_SCHEDULER_FILENAME, Resources.TaskScheduler_License),
                (UNITY_ABSTRACTIONS_FILENAME, Resources.Unity_Abstractions_License),
                (UNITY_CONTAINER_FILENAME, Resources.Unity_Container_License)
            };

            CreateLicensesDirectory();

            //Destructure tuples and create a file if it doesn't already exist. Thus this won't overwrite new versions written by new SELTEZA installs
            foreach ((string fileName, string licenseFile) in fileListing)
            {
                string filePath = Path.Combine(LICENSES_DIRECTORY, fileName);
                if (!File.Exists(filePath))
                {
                    File.WriteAllText(filePath, licenseFile);
                }
            }
            fileListing.Clear();
        }

        /// <summary>
        /// The Licenses Directory is getting referenced in a few different places. Since the UWP app is virtualized,
        /// the Licenses Dir is in a different place from the WPF app. UWP paths will be redirected at runtime.
        /// The logic:
        /// (While the WPF App is running) - The directory was made on app launch in the UserProfile so return that.
        /// (UWP App is running) - Return the updated directory.
        /// </summary>
        public static string GetLicensesDirectoryRealPath()
        {
            try
            {
                // Reading ApplicationData throws when the app runs without package identity, so
                // the catch falls back to the profile folder.
                string path = Path.Combine(Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path, LICENSES_UWP_SUB_PATH);
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                {
                    return path;
                }

                return LICENSES_DIRECTORY;
            }
            catch (Exception)
            { 
                return LICENSES_DIRECTORY; 
            }
        }

        private static void CreateLicensesDirectory()
        {
            if (!Directory.Exists(LICENSES_DIRECTORY))
            {
                Directory.CreateDirectory(LICENSES_DIRECTORY);
            }
        }
    }
}
