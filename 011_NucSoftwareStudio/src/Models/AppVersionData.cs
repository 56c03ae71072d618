/*
 * Builds the app's four-part package version string for display, or an empty string when it can't
 * be read, and holds shared key names.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Windows.ApplicationModel;

namespace NucSoftwareStudio.Models
{
    public static class AppVersionData
    {
        public const string VERSION_KEY = "Version";
        public const string APP_NAME_KEY = "AppNameString";
        public const string LICENSES_KEY = "Licenses";

        public static string GetVersionString()
        {
            // Package.Current throws when the process has no package identity, and the empty catch
            // turns that into the empty result below.
            try
            {
                PackageVersion version = Package.Current.Id.Version;
                return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
            }
            catch { }

            return "";
        }
    }
}
