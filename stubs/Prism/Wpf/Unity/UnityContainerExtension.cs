// Stand-in for Prism's Unity container extension: the container abstractions on the served Unity package.
using System;
using System.Linq;
using Prism.Ioc;
using Unity;

namespace Prism.Unity
{
    internal sealed class UnityContainerExtension : IContainerExtension
    {
        public IUnityContainer Instance { get; } = new UnityContainer();

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, string name) => Instance.Resolve(type, name);

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
            return this;
        }

        /// <summary>The view type registered for navigation under this name, or null.</summary>
        public Type GetNavigationType(string name)
            => Instance.Registrations.LastOrDefault(r => r.RegisteredType == typeof(object) && r.Name == name)?.MappedToType;
    }
}
