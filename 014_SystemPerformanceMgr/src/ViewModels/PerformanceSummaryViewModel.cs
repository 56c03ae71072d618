/*
 * The card keeps no copy of its own values. Both texts are read from the shared performance mode
 * manager on each get. The manager's change events only make the card raise the matching property
 * change, so the binding reads again.
 */
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using CustomizationMgr.ViewModels;
using Prism.Events;
using Prism.Regions;
using SystemPerformanceMgr.Interfaces;
using SystemPerformanceMgr.Models.Events;
using static SystemPerformanceMgr.Constants.PerformanceTuningConstants;

namespace SystemPerformanceMgr.ViewModels
{
    /// <summary>
    /// The performance card: the power profile and fan mode in force, and the way to the
    /// performance page.
    /// </summary>
    public class PerformanceSummaryViewModel : NavBaseSummaryViewModel
    {
        private readonly INucPerformanceModeManager _performanceModeManager;

        public PerformanceSummaryViewModel(IRegionManager regionMgr, IEventAggregator events, ICustomResourceManager resourceManager,
            INucPerformanceModeManager performanceModeManager)
            : base(regionMgr, resourceManager, "PerformanceCardTitleString", PERFORMANCE_VIEW, IconType.MonitorCog)
        {
            _performanceModeManager = performanceModeManager;
            // Neither event carries a value; the handlers just notify the bindings.
            events.GetEvent<PowerModeChangedEvent>().Subscribe(PowerModeChanged);
            events.GetEvent<FanModeChangedEvent>().Subscribe(FanModeChanged);
        }

        public string CurrentPowerMode
        {
            // The profile's name, read fresh on each get.
            get { return _performanceModeManager.CurrentPowerMode.Name; }
        }

        public string CurrentFanMode
        {
            get { return _performanceModeManager.CurrentFanMode; }
        }

        private void PowerModeChanged()
        {
            RaisePropertyChanged(nameof(CurrentPowerMode));
        }

        private void FanModeChanged()
        {
            RaisePropertyChanged(nameof(CurrentFanMode));
        }
    }
}
