/*
 * A Json.NET binder that writes types by short name only, with no assembly, and resolves those
 * names back against the KnownTypes list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Serialization;

namespace Infrastructure.Models
{
    class KnownTypesBinder : ISerializationBinder
    {
        public IList<Type> KnownTypes { get; set; }

        public Type BindToType(string assemblyName, string typeName)
        {
            // Returns null for an unknown name and throws if two known types share a short name.
            // KnownTypes must be assigned before any deserialization.
            return KnownTypes.SingleOrDefault(t => t.Name == typeName);
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = serializedType.Name;
        }
    }
}
