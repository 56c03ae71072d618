using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using Infrastructure.Converters;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace CustomizationMgr.ViewModels
{
    /// <summary>
    /// Base of a summary card that opens its detail view: OpenDetailView shows the shared
    /// DetailView in the main region with the card's title, then the named view in its detail
    /// region. A card that cannot open sets OpenDetailView to null.
    /// </summary>
    public class NavBaseSummaryViewModel : BindableBase
    {
        private const string MAIN_CONTENT_REGION = "MainContentRegion";
        private const string DETAIL_CONTENT_REGION = "DetailContentRegion";
        private const string DETAIL_VIEW = "DetailView";
        private const string CARD_TITLE_PARAMETER = "CardTitle";

        private readonly IRegionManager _regionMgr;
        private readonly string _titleKey;
        private readonly string _navigateViewName;
        private DelegateCommand _openDetailView;

        public DelegateCommand OpenDetailView
        {
            get => _openDetailView;
            set => SetProperty(ref _openDetailView, value);
        }

        /// <summary>
        /// Whether the card is selected; a card raises it with its other bound values.
        /// </summary>
        public bool Selected { get; set; }

        public NavBaseSummaryViewModel(IRegionManager regionMgr, ICustomResourceManager resourceManager, string titleKey, string navigateViewName, IconType iconType)
        {
            _regionMgr = regionMgr;
            _titleKey = titleKey;
            _navigateViewName = navigateViewName;
            _openDetailView = new DelegateCommand(NavToDetailView);
        }

        private void NavToDetailView()
        {
            // The title is read at navigation time, so it follows the loaded resources.
            var navParams = new NavigationParameters
            {
                { CARD_TITLE_PARAMETER, ResourceDictionaryConverter.GetString(_titleKey) }
            };
            _regionMgr.Regions[MAIN_CONTENT_REGION].RequestNavigate(DETAIL_VIEW, navParams);
            _regionMgr.Regions[DETAIL_CONTENT_REGION].RequestNavigate(_navigateViewName);
        }
    }
}
