using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Infrastructure.Models
{
    /// <summary>
    /// Reads and writes settings files as JSON. The WithBinding forms write each object's type name
    /// and read it back through the known types only.
    /// </summary>
    public static class SeltezaJsonSerializer
    {
        public static void Serialize(object value, string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented, new JsonSerializerSettings()));
        }

        /// <summary>
        /// Type names that the file holds are bound to the known types.
        /// </summary>
        public static T Deserialize<T>(string path, List<Type> knownTypes = null, JsonSerializerSettings settings = null)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), settings ?? BindingSettings(knownTypes));
        }

        public static void SerializeWithBinding(object value, string path, List<Type> knownTypes)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented, BindingSettings(knownTypes)));
        }

        public static T DeserializeWithBinding<T>(string path, List<Type> knownTypes, JsonSerializerSettings settings = null)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), settings ?? BindingSettings(knownTypes));
        }

        private static JsonSerializerSettings BindingSettings(List<Type> knownTypes)
        {
            return new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = new KnownTypesBinder { KnownTypes = knownTypes ?? new List<Type>() }
            };
        }
    }
}
