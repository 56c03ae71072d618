// Stand-in for Prism's module abstractions: the module interface, the catalog and the manager.
using System;
using System.Collections.Generic;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public enum ModuleState
    {
        NotStarted,
        Initialized
    }

    public class ModuleInfo
    {
        public ModuleInfo()
        {
        }

        public ModuleInfo(string name, string type)
        {
            ModuleName = name;
            ModuleType = type;
        }

        public string ModuleName { get; set; }

        /// <summary>Assembly-qualified name of the module class.</summary>
        public string ModuleType { get; set; }

        public InitializationMode InitializationMode { get; set; } = InitializationMode.WhenAvailable;

        public ModuleState State { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        IModuleCatalog AddModule(ModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules => _modules;

        public IModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            _modules.Add(moduleInfo);
            return this;
        }
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode = InitializationMode.WhenAvailable) where T : IModule
            => catalog.AddModule(new ModuleInfo(typeof(T).Name, typeof(T).AssemblyQualifiedName) { InitializationMode = mode });
    }

    public interface IModuleManager
    {
        void Run();

        void LoadModule(string moduleName);
    }

    /// <summary>
    /// Loads modules synchronously: RegisterTypes, then OnInitialized; a module already loaded is
    /// not loaded again.
    /// </summary>
    public class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog _catalog;
        private readonly IContainerExtension _container;

        public ModuleManager(IModuleCatalog catalog, IContainerExtension container)
        {
            _catalog = catalog;
            _container = container;
        }

        /// <summary>
        /// Modules load in catalog order; Prism would also order them by dependencies and reject
        /// duplicate names first.
        /// </summary>
        public void Run()
        {
            foreach (var module in new List<ModuleInfo>(_catalog.Modules))
            {
                if (module.InitializationMode == InitializationMode.WhenAvailable)
                    Load(module);
            }
        }

        public void LoadModule(string moduleName)
        {
            foreach (var module in _catalog.Modules)
            {
                if (module.ModuleName == moduleName)
                {
                    Load(module);
                    return;
                }
            }
            // Prism throws ModuleNotFoundException here, not ArgumentException.
            throw new ArgumentException("Module not found in the catalog: " + moduleName, nameof(moduleName));
        }

        private void Load(ModuleInfo module)
        {
            if (module.State == ModuleState.Initialized)
                return;
            module.State = ModuleState.Initialized;
            // A module that fails to resolve or initialize lets its own exception through, where
            // Prism wraps it in a ModuleInitializeException.
            var instance = (IModule)_container.Resolve(Type.GetType(module.ModuleType, true));
            instance.RegisterTypes(_container);
            instance.OnInitialized(_container);
        }
    }
}
