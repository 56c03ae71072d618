// Stand-in for Prism's region manager and regions: the RegionName attached property makes a region of
// a ContentControl (shows the active view) or an ItemsControl (shows every view), and views reach a
// region by RegisterViewWithRegion or by navigation. The program has one global region manager.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Mvvm;
using Prism.Unity;

namespace Prism.Regions
{
    public class RegionManager : IRegionManager, IRegionCollection
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        private static RegionManager _current;
        private readonly UnityContainerExtension _container;
        private readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();
        private readonly Dictionary<string, List<Type>> _registeredViews = new Dictionary<string, List<Type>>();

        internal RegionManager(UnityContainerExtension container)
        {
            _container = container;
            _current = this;
        }

        public IRegionCollection Regions => this;

        IRegion IRegionCollection.this[string regionName]
            => _regions.TryGetValue(regionName, out Region region)
                ? region
                : throw new KeyNotFoundException("The region manager does not contain the " + regionName + " region.");

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        /// <summary>The view is added to the region now if it exists, else when its host appears.</summary>
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!_registeredViews.TryGetValue(regionName, out List<Type> types))
                _registeredViews[regionName] = types = new List<Type>();
            types.Add(viewType);
            if (_regions.TryGetValue(regionName, out Region region))
                region.Add(CreateView(viewType, null));
            return this;
        }

        /// <summary>
        /// A region is usable as soon as its host has the name, also when the name is bound inside a
        /// template. A host that takes a name again (a view made anew) gets a new region, filled from
        /// the views registered with that name.
        /// </summary>
        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (_current == null || !(e.NewValue is string name) || name.Length == 0)
                return;
            var region = new Region(d, _current);
            _current._regions[name] = region;
            if (_current._registeredViews.TryGetValue(name, out List<Type> types))
            {
                foreach (Type type in types.ToList())
                    region.Add(_current.CreateView(type, null));
            }
        }

        internal Type GetNavigationType(string name) => _container.GetNavigationType(name);

        /// <summary>Resolves a view through the container and wires its view model by convention.</summary>
        internal object CreateView(Type type, string name)
        {
            object view = name == null ? _container.Resolve(type) : _container.Resolve(type, name);
            ViewModelLocator.AutoWire(view);
            return view;
        }
    }

    internal class Region : IRegion
    {
        private readonly DependencyObject _host;
        private readonly RegionManager _manager;
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private object _activeView;

        public Region(DependencyObject host, RegionManager manager)
        {
            _host = host;
            _manager = manager;
            if (host is ItemsControl itemsControl)
                itemsControl.ItemsSource = _views;
        }

        public void Add(object view)
        {
            _views.Add(view);
            if (_activeView == null)
                Activate(view);
        }

        public void RequestNavigate(string target) => RequestNavigate(target, null);

        /// <summary>
        /// Shows the view registered for navigation under target, reusing a view of that type already
        /// in the region whose view or view model accepts the navigation. A name nothing registered
        /// leaves the region as it is.
        /// </summary>
        public void RequestNavigate(string target, NavigationParameters navigationParameters)
        {
            Type viewType = _manager.GetNavigationType(target);
            if (viewType == null)
                return;
            var context = new NavigationContext(new Uri(target, UriKind.Relative), navigationParameters);
            if (_activeView != null)
                ForViewAndViewModel(_activeView, aware => aware.OnNavigatedFrom(context));

            object view = _views.FirstOrDefault(v => v.GetType() == viewType && IsNavigationTarget(v, context));
            if (view == null)
            {
                view = _manager.CreateView(typeof(object), target);
                _views.Add(view);
            }
            Activate(view);
            ForViewAndViewModel(view, aware => aware.OnNavigatedTo(context));
        }

        private void Activate(object view)
        {
            _activeView = view;
            if (_host is ContentControl contentControl)
                contentControl.Content = view;
        }

        private static bool IsNavigationTarget(object view, NavigationContext context)
        {
            if (view is INavigationAware aware && !aware.IsNavigationTarget(context))
                return false;
            return !((view as FrameworkElement)?.DataContext is INavigationAware viewModel) || viewModel.IsNavigationTarget(context);
        }

        private static void ForViewAndViewModel(object view, Action<INavigationAware> action)
        {
            if (view is INavigationAware aware)
                action(aware);
            if ((view as FrameworkElement)?.DataContext is INavigationAware viewModel)
                action(viewModel);
        }
    }
}
