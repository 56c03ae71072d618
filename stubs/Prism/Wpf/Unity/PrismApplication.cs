// Stand-in for Prism's PrismApplication on the Unity container: builds the container, the module
// catalog and the shell, starts the modules, then calls OnInitialized. App.xaml reaches it, and the
// regions and view-model locator, through the xmlns http://prismlibrary.com/.
using System.Windows;
using System.Windows.Markup;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        private UnityContainerExtension _container;

        public IContainerProvider Container => _container;

        /// <summary>
        /// Start order: the stand-in's own services, RegisterTypes, ConfigureModuleCatalog,
        /// CreateShell, the WhenAvailable modules, then OnInitialized.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _container = new UnityContainerExtension();
            var moduleCatalog = new ModuleCatalog();
            _container.RegisterInstance(typeof(IContainerExtension), _container);
            _container.RegisterInstance(typeof(IContainerProvider), _container);
            _container.RegisterInstance(typeof(IContainerRegistry), _container);
            // Made here, on the UI thread, so UIThread subscribers run through its context.
            _container.RegisterInstance(typeof(IEventAggregator), new EventAggregator());
            // Made before any view, so every RegionName set from then on joins it.
            _container.RegisterInstance(typeof(IRegionManager), new RegionManager(_container));
            _container.RegisterInstance(typeof(IModuleCatalog), moduleCatalog);
            _container.RegisterSingleton(typeof(IModuleManager), typeof(ModuleManager));
            ViewModelLocator.ViewModelFactory = _container.Resolve;

            RegisterTypes(_container);
            ConfigureModuleCatalog(moduleCatalog);
            // The shell's regions joined the region manager as its XAML set their names.
            Window shell = CreateShell();
            if (shell != null)
            {
                ViewModelLocator.AutoWire(shell);
                MainWindow = shell;
            }
            _container.Resolve<IModuleManager>().Run();
            OnInitialized();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        /// <summary>Shows the shell.</summary>
        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
