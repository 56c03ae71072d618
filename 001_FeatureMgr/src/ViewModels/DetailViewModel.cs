/*
 * Backs the detail page: it shows a title passed in with the navigation and offers a command that
 * returns to the profiles page. NavHome runs NavigateHome, which both navigates and announces the
 * return, while OnNavigatedTo refreshes the title on every arrival.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Infrastructure;
using Infrastructure.Converters;

using Infrastructure.Events;

namespace FeatureMgr.ViewModels
{
    /// <summary>
    /// This class is used by the detail view to navigate back to the home page
    /// </summary>
    public class DetailViewModel : BindableBase, INavigationAware
    {
        private readonly IRegionManager _regionMgr;
        private readonly IEventAggregator _events;

        #region Delegates
        private DelegateCommand _navHome;
        public DelegateCommand NavHome
        {
            get
            {
                return _navHome;
            }
            set
            {
                SetProperty(ref _navHome, value);
            }
        }
        #endregion

        #region Properties
        private string _cardTitle;
        public string CardTitle
        {
            get
            {
                return _cardTitle;
            }
            set
            {
                SetProperty(ref _cardTitle, value);
            }
        }
        #endregion

        public DetailViewModel(IRegionManager regionMgr, IEventAggregator events)
        {
            _regionMgr = regionMgr;
            _events = events;

            //Create all delegate commands
            _navHome = new DelegateCommand(NavigateHome);
        }

        /// <summary>
        /// The main region is asked to show ProfilesView before NavigateToHomeEvent is published,
        /// so subscribers to the event react after navigation has been requested.
        /// </summary>
        private void NavigateHome()
        {
            _regionMgr.Regions["MainContentRegion"].RequestNavigate("ProfilesView");
            _events.GetEvent<NavigateToHomeEvent>().Publish();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //Get parameters from the navigation context
            if (navigationContext.Parameters.Count > 0)
            {
                // A missing "CardTitle" key or a non-string value leaves CardTitle null; only when
                // there are no parameters at all does it become an empty string.
                CardTitle = navigationContext.Parameters["CardTitle"] as string;
            }
            else
            {
                CardTitle = "";
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for each navigation to the detail view
            // instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }
    }
}
