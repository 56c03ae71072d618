/*
 * Contract for the app's customisation: the settings file with its title, logo and culture, the
 * components' string and style dictionaries, and the setting types the file may hold.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using CustomizationMgr.Enums;
using CustomizationMgr.Models;

namespace CustomizationMgr.Interfaces
{
    public interface ICustomResourceManager
    {
        /// <summary>
        /// The customisation file's content, or null when there is no file.
        /// </summary>
        CustomAppSettings CustomAppSettings { get; }

        void LoadCustomResources();

        void GenerateDefaultFile();

        void LoadComponentStrings(string componentName);

        void LoadComponentStyleDictionary(string packUri);

        /// <summary>
        /// The default given here is what a generated default file writes for the type.
        /// </summary>
        void AddKnownCustomSettingType(Type type, object defaultValue);

        void AddKnownCustomSettingTypes(List<Type> types);

        bool IsFirstLaunch();

        KeyValuePair<AppLogoType, BitmapSource> AppLogo();

        string GetCustomDefaultCultureId();
    }
}
