/*
 * Two events can replace the card's rows, and whichever fires last is shown. A data change makes
 * it re-read the monitor's categories and merge their summary rows. A names event replaces the
 * rows with one row per component. The command swaps the main content region to the full monitor
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using CustomizationMgr.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SystemMonitorMgr.Converters;
using SystemMonitorMgr.Enums;
using SystemMonitorMgr.Events;
using SystemMonitorMgr.Interfaces;
using SystemMonitorMgr.Models;
using SystemMonitorMgr.Views;

namespace SystemMonitorMgr.ViewModels
{
    /// <summary>
    /// View model of the system monitor card on the home page: the names of the system's processor
    /// and graphics, and the command that opens the monitor view.
    /// </summary>
    public class SystemMonitorSummaryViewModel : BaseSummaryViewModel
    {
        private const IconType ICON_TYPE = IconType.Pin;
        private const string MAIN_CONTENT_REGION = "MainContentRegion";
        private readonly IRegionManager _regionMgr;
        private readonly ISystemMonitor _monitor;
        private List<OrderedKeyValuePair> _summary;
        private DelegateCommand _openDetailView;

        public SystemMonitorSummaryViewModel(IRegionManager regionMgr, IEventAggregator events, ISystemMonitor monitor, ICustomResourceManager resourceManager) : base(resourceManager, ICON_TYPE)
        {
            _regionMgr = regionMgr;
            _monitor = monitor;
            _openDetailView = new DelegateCommand(OpenMonitorView);

            // The desktop monitor fills the categories' summary rows, the laptop monitor publishes
            // the component names; both after every reading.
            events.GetEvent<SystemMonitorDataChangeEvent>().Subscribe(UpdateSummary);
            events.GetEvent<SystemComponentNamesEvent>().Subscribe(UpdateNames);
        }

        public List<OrderedKeyValuePair> Summary
        {
            get => _summary;
            set => SetProperty(ref _summary, value);
        }

        public DelegateCommand OpenDetailView
        {
            get => _openDetailView;
            set => SetProperty(ref _openDetailView, value);
        }

        private void UpdateSummary()
        {
            // Rows from every category are merged and then sorted by Order, so a row with Order 1
            // from the second category comes before a row with Order 2 from the first.
            var summary = _monitor.Data.SelectMany(d => d.SummaryData).OrderBy(p => p.Order).ToList();
            // A reading with no summary rows keeps the rows already shown rather than blanking the
            // card.
            if (summary.Count > 0)
            {
                Summary = summary;
            }
        }

        private void UpdateNames(Dictionary<SystemDataType, string> names)
        {
            // Rows follow the numeric order of the SystemDataType keys, each labelled by the
            // gauge-label converter; unlike UpdateSummary, an empty dictionary clears the card.
            Summary = names.OrderBy(n => n.Key).Select(n => new OrderedKeyValuePair(UsageGaugeLabelConverter.LabelFromType(n.Key), n.Value)).ToList();
        }

        private void OpenMonitorView()
        {
            // The view is asked for by its type name, the key the module registers it under for
            // navigation.
            _regionMgr.Regions[MAIN_CONTENT_REGION].RequestNavigate(nameof(SystemMonitorView));
        }
    }
}
