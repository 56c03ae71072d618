// Stand-in for the Windows Runtime's Windows.Storage.ApplicationData: the app's local settings and
// local cache folder. Both sit in a package folder under the user's local application data, named
// after the running program, and the settings are kept in a file there so they survive restarts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        private static readonly Lazy<ApplicationData> _current = new Lazy<ApplicationData>(() => new ApplicationData());

        public static ApplicationData Current => _current.Value;

        public ApplicationDataContainer LocalSettings { get; }

        public StorageFolder LocalCacheFolder { get; }

        private ApplicationData()
        {
            string packageName = Assembly.GetEntryAssembly()?.GetName().Name ?? AppDomain.CurrentDomain.FriendlyName;
            string packageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages", packageName);
            LocalSettings = new ApplicationDataContainer(Path.Combine(packageFolder, "Settings", "settings.json"));
            LocalCacheFolder = new StorageFolder(Path.Combine(packageFolder, "LocalCache"));
        }
    }

    public sealed class ApplicationDataContainer
    {
        public ApplicationDataContainerSettings Values { get; }

        internal ApplicationDataContainer(string filePath)
        {
            Values = new ApplicationDataContainerSettings(filePath);
        }
    }

    /// <summary>
    /// A key that was never set reads as null. Every set writes the whole file again.
    /// </summary>
    public sealed class ApplicationDataContainerSettings
    {
        private readonly string _filePath;
        private readonly Dictionary<string, object> _values;

        internal ApplicationDataContainerSettings(string filePath)
        {
            _filePath = filePath;
            _values = File.Exists(filePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(filePath))
                : new Dictionary<string, object>();
        }

        public object this[string key]
        {
            get
            {
                lock (_values)
                {
                    return _values.TryGetValue(key, out object value) ? value : null;
                }
            }
            set
            {
                lock (_values)
                {
                    _values[key] = value;
                    Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                    File.WriteAllText(_filePath, JsonConvert.SerializeObject(_values, Formatting.Indented));
                }
            }
        }
    }

    public sealed class StorageFolder
    {
        public string Path { get; }

        internal StorageFolder(string path)
        {
            Path = path;
        }
    }
}
