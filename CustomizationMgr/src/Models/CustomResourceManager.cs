/*
 * One lock keeps the cached file content, its read flag and the registered types consistent. The
 * getter reads only while the flag is clear. A new type or a freshly written default file clears
 * it, so the next get reads again with the wider type list. Title, logo and culture id share that
 * cached content. Failed dictionary, file and logo loads are logged, leaving no dictionary, null
 * settings or the default logo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Logging;
using Windows.Storage;

namespace CustomizationMgr.Models
{
    /// <summary>
    /// Reads the customisation file (settings.json in the profile folder) and merges the components'
    /// dictionaries into the application's resources. Modules register their setting types while
    /// they initialise, before LoadCustomResources runs, so the file is read when first asked and
    /// read again once a new type is registered; an entry whose type is not registered yet is
    /// skipped.
    /// </summary>
    public class CustomResourceManager : ICustomResourceManager
    {
        public const string CUSTOMIZATION_FILE_NAME = "settings.json";
        /// <summary>
        /// Only the en-US strings dictionary is merged for a component, at this path inside its
        /// assembly.
        /// </summary>
        private const string STRINGS_PATH = "Strings/en-US.xaml";
        private const string FIRST_LAUNCH_KEY = "FirstLaunch";
        private const string APP_TITLE_KEY = "MainTitleBarAppName";

        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;
        private readonly string _filePath;
        /// <summary>
        /// Guards the type list, the defaults, the cached content and the read flag; every path
        /// that touches them takes it.
        /// </summary>
        private readonly object _lock = new object();
        private readonly List<Type> _knownTypes = new List<Type>();
        private readonly Dictionary<Type, object> _defaultSettings = new Dictionary<Type, object>();
        private CustomAppSettings _customAppSettings;
        /// <summary>
        /// True with null content means there was no file or it failed to read, and nothing is read
        /// again until the flag is cleared.
        /// </summary>
        private bool _fileRead;

        public CustomResourceManager(IEventAggregator events, ILoggerFacade logger)
        {
            _events = events;
            _logger = logger;
            _filePath = Path.Combine(ApplicationConstants.GetProfileFolderPath(), CUSTOMIZATION_FILE_NAME);
        }

        public CustomAppSettings CustomAppSettings
        {
            get
            {
                lock (_lock)
                {
                    // For example, a module registers a type after a first read: AddKnownType
                    // clears the flag, so this get reads again and keeps that type's entries.
                    if (!_fileRead)
                    {
                        _customAppSettings = ReadFile();
                        _fileRead = true;
                    }
                    return _customAppSettings;
                }
            }
        }

        /// <summary>
        /// A custom title replaces the title bar's app name; CustomAppTitleEvent tells whether one
        /// was given. LogoLoadedEvent follows, for AppLogo and the culture id.
        /// </summary>
        public void LoadCustomResources()
        {
            // With no file the title is null, so the app's own name stays and false is published.
            string title = CustomAppSettings?.AppTitle;
            bool customTitle = !string.IsNullOrEmpty(title);
            if (customTitle)
            {
                Application.Current.Resources[APP_TITLE_KEY] = title;
            }
            _events.GetEvent<CustomAppTitleEvent>().Publish(customTitle);
            _events.GetEvent<LogoLoadedEvent>().Publish();
        }

        /// <summary>
        /// Writes the file anew with the defaults of every setting type registered so far.
        /// </summary>
        public void GenerateDefaultFile()
        {
            lock (_lock)
            {
                // Only types registered with a default get an entry; those from
                // AddKnownCustomSettingTypes are known to the binder but get none.
                var defaults = new CustomAppSettings { Settings = _defaultSettings.Values.ToList() };
                SeltezaJsonSerializer.SerializeWithBinding(defaults, _filePath, new List<Type>(_knownTypes));
                // The next get reads back the file just written.
                _fileRead = false;
            }
        }

        public void LoadComponentStrings(string componentName)
        {
            LoadComponentStyleDictionary(AssemblyNames.ApplicationPackFromAssemblyName(componentName) + STRINGS_PATH);
        }

        public void LoadComponentStyleDictionary(string packUri)
        {
            try
            {
                // A dictionary that fails to load is logged and skipped, and the app runs on
                // without its keys.
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(packUri, UriKind.Absolute) });
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }

        public void AddKnownCustomSettingType(Type type, object defaultValue)
        {
            lock (_lock)
            {
                AddKnownType(type);
                // Registering a known type again only replaces its default; the file is not read
                // again.
                _defaultSettings[type] = defaultValue;
            }
        }

        public void AddKnownCustomSettingTypes(List<Type> types)
        {
            lock (_lock)
            {
                types.ForEach(AddKnownType);
            }
        }

        /// <summary>
        /// True until the app has once written FirstLaunch false, on close or exit.
        /// </summary>
        public bool IsFirstLaunch()
        {
            // A missing key, a value that is not a bool, or a stored true counts as a first
            // launch; only a stored false gives false.
            return !(ApplicationData.Current.LocalSettings.Values[FIRST_LAUNCH_KEY] is bool firstLaunch) || firstLaunch;
        }

        /// <summary>
        /// A custom logo whose image cannot be read falls back to the default logo.
        /// </summary>
        public KeyValuePair<AppLogoType, BitmapSource> AppLogo()
        {
            CustomAppSettings settings = CustomAppSettings;
            // Null settings, from no file or an unreadable one, take the default branch.
            switch (settings?.LogoType)
            {
                case AppLogoType.Custom:
                    // OEM in the file is the same value and lands here. A LogoPath that fails to
                    // load gives Intel with no bitmap.
                    BitmapSource logo = ReadLogo(settings.LogoPath);
                    return logo == null
                        ? new KeyValuePair<AppLogoType, BitmapSource>(AppLogoType.Intel, null)
                        : new KeyValuePair<AppLogoType, BitmapSource>(AppLogoType.Custom, logo);
                case AppLogoType.Customer:
                    return new KeyValuePair<AppLogoType, BitmapSource>(AppLogoType.Customer, null);
                default:
                    return new KeyValuePair<AppLogoType, BitmapSource>(AppLogoType.Intel, null);
            }
        }

        public string GetCustomDefaultCultureId()
        {
            // Never null: no file and a null id both give an empty string.
            return CustomAppSettings?.DefaultCultureId ?? "";
        }

        private void AddKnownType(Type type)
        {
            if (!_knownTypes.Contains(type))
            {
                _knownTypes.Add(type);
                _fileRead = false;
            }
        }

        private CustomAppSettings ReadFile()
        {
            if (!File.Exists(_filePath))
            {
                return null;
            }
            var knownTypes = new List<Type>(_knownTypes);
            // Every deserialisation error is marked handled, so an entry that fails to bind or
            // parse is dropped while the rest of the file loads.
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = new KnownTypesBinder { KnownTypes = knownTypes },
                Error = (sender, args) => args.ErrorContext.Handled = true
            };
            try
            {
                return SeltezaJsonSerializer.DeserializeWithBinding<CustomAppSettings>(_filePath, knownTypes, settings);
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                return null;
            }
        }

        private BitmapSource ReadLogo(string logoPath)
        {
            try
            {
                var logo = new BitmapImage();
                logo.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the file is not held open and
                // a missing or broken file throws inside this try.
                logo.CacheOption = BitmapCacheOption.OnLoad;
                // Path.Combine keeps an absolute LogoPath as it is; a relative one resolves from
                // the settings file's folder.
                logo.UriSource = new Uri(Path.Combine(Path.GetDirectoryName(_filePath), logoPath), UriKind.Absolute);
                logo.EndInit();
                logo.Freeze();
                return logo;
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                return null;
            }
        }
    }
}
