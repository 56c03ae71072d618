/*
 * Drives the home page where the feature cards are laid out. The constructor subscribes to the
 * feature manager's events and then calls LoadFeatures. That call publishes either the content
 * region lists, which LoadRegions sorts into button, primary and secondary rows, or an
 * unsupported-platform notice that clears Supported. A custom title event toggles the powered-by
 * text and rebuilds the icon. Each arrival on the page publishes NavigateToProfilesView.
 */
namespace FeatureMgr.ViewModels
{
    using FeatureMgr.Interfaces;
    using FeatureMgr.Events;
    using Infrastructure.Converters;
    using Infrastructure.Events;
    using Prism.Events;
    using Prism.Mvvm;
    using Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Drawing;
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// View model for the "home" or profiles page
    /// </summary>
    public class ProfilesViewModel : BindableBase, INavigationAware
    {
        private readonly IEventAggregator _events;

        #region Public Properties

        private bool _supported;
        public bool Supported
        {
            get
            {
                return _supported;
            }
            set
            {
                SetProperty(ref _supported, value);
            }
        }

        private List<string> _primaryContentRegions = new List<string>();
        public List<string> PrimaryContentRegions
        {
            get
            {
                return _primaryContentRegions;
            }
            set
            {
                SetProperty(ref _primaryContentRegions, value);
            }
        }

        private List<string> _secondaryContentRegions = new List<string>();
        public List<string> SecondaryContentRegions
        {
            get
            {
                return _secondaryContentRegions;
            }
            set
            {
                SetProperty(ref _secondaryContentRegions, value);
            }
        }

        private List<string> _buttonContentRegions = new List<string>();
        public List<string> ButtonContentRegions
        {
            get
            {
                return _buttonContentRegions;
            }
            set
            {
                SetProperty(ref _buttonContentRegions, value);
            }
        }


        /// <summary>
        /// Read from the string resources on every get, with no backing field and no change notice.
        /// </summary>
        public string PoweredByText
        {
            get { return ResourceDictionaryConverter.GetString("PoweredBySeltezaString"); }
        }

        private bool _showPoweredByText;
        public bool ShowPoweredByText
        {
            get
            {
                return _showPoweredByText;
            }
            set
            {
                SetProperty(ref _showPoweredByText, value);
            }
        }

        private ImageSource _seltezaIcon;
        public ImageSource SeltezaIcon
        {
            get
            {
                return _seltezaIcon;
            }
            set
            {
                SetProperty(ref _seltezaIcon, value);
            }
        }

        private int _selectedProfile = -1;
        public int SelectedProfile
        {
            get
            {
                return _selectedProfile;
            }
            set
            {
                SetProperty(ref _selectedProfile, value);
            }
        }
        #endregion

        /// <summary>
        /// Constructor for a ProfilesViewModel
        /// </summary>
        /// <param name="events">EventAggregator reference</param>
        /// <param name="featureMgr">Feature manager for reflecting the current device feature profile</param>
        public ProfilesViewModel(IEventAggregator events, IFeatureManager featureMgr)
        {
            _events = events;

            //Hook up event handlers.
            //Expect the service manager to announce the currently supported services

            _events.GetEvent<ContentRegionsEvent>().Subscribe(LoadRegions);
            // These subscriptions must exist before LoadFeatures runs, because it publishes these
            // events and a later subscriber would miss them. Handlers run when the event is
            // published, so this can set Supported to false inside that call. This overrides the
            // true value written to the field just before.
            _events.GetEvent<UnsupportedPlatformEvent>().Subscribe(() =>
            {
                Supported = false;
            });
            _events.GetEvent<CustomAppTitleEvent>().Subscribe(x =>
            {
                ShowPoweredByText = x;
                // The icon is rebuilt each time this event arrives, whatever the value of the
                // flag.
                GenerateSeltezaIcon();
            });

            // Setup the profile ui
            _supported = true;
            
            // Once we are hooked up to all events, start things up by notifiying the world our supported features.
            featureMgr.LoadFeatures();
        }

        /// <summary>
        /// Generate the SELTEZA Icon in it's original format
        /// </summary>
        private void GenerateSeltezaIcon()
        {
            // The embedded icon is converted to a bitmap, which is disposed once the block ends,
            // and is encoded as PNG into memory.
            using (Bitmap seltezaBitMap = Properties.Resources.NUC_icon.ToBitmap())
            {
                var stream = new MemoryStream();
                seltezaBitMap.Save(stream, ImageFormat.Png);
                // Rewinding is needed because Save leaves the position at the end, and
                // BitmapFrame.Create reads from the current position.
                stream.Position = 0;

                SeltezaIcon = BitmapFrame.Create(stream);
            }
        }

        /// <summary>
        /// Event handler that receives the content regions to be used on the ProfilesView from the FeatureMgr
        /// </summary>
        /// <param name="regions"></param>
        private void LoadRegions(List<Tuple<int, List<string>>> regions)
        {
            foreach (Tuple<int, List<string>> regionList in regions)
            {
                // Item1 picks the row using the numbering from GetContentRegions: 0 is buttons, 1
                // is primary and 2 is secondary. Any other key is ignored.
                switch (regionList.Item1)
                {
                    case 0:
                        // Backing fields are written directly, so no PropertyChanged is raised.
                        // When the lists are published during LoadFeatures, they are in place
                        // before the constructor returns.
                        _buttonContentRegions = regionList.Item2;
                        break;
                    case 1:
                        _primaryContentRegions = regionList.Item2;
                        break;
                    case 2:
                        _secondaryContentRegions = regionList.Item2;
                        break;
                }
            }
        }

        #region INavigationAware Interface
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Published on every arrival at the page, including each return through the detail
            // view's home command.
            _events.GetEvent<NavigateToProfilesView>().Publish();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true keeps a single instance, so the regions loaded in the constructor
            // stay in place across navigations.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }
        #endregion
    }
}
