// Stand-in for Prism's region and navigation abstractions.
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegion
    {
        void RequestNavigate(string target);

        void RequestNavigate(string target, NavigationParameters navigationParameters);
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>
    /// A missing key or a repeated Add throws here; Prism's parameters give null and keep both.
    /// </summary>
    public class NavigationParameters : Dictionary<string, object>
    {
    }

    public class NavigationContext
    {
        public NavigationContext(Uri uri, NavigationParameters parameters)
        {
            Uri = uri;
            Parameters = parameters ?? new NavigationParameters();
        }

        public Uri Uri { get; }

        public NavigationParameters Parameters { get; }
    }
}
