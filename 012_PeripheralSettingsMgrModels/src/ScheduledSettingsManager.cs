/*
 * Holds the two scheduled power entries, sleep first and then wake, each built with the shared
 * event aggregator, a localized label from resource strings, and false as its last argument.
 */
using System.Collections.ObjectModel;
using Infrastructure.Converters;
using Prism.Events;
using PeripheralSettingsMgr.Interfaces;

namespace PeripheralSettingsMgr.Models
{
    public class ScheduledSettingsManager : IScheduledSettingsManager
    {
        #region Members

        private const SleepWakeType _scheduledWake = SleepWakeType.Wake;
        private const SleepWakeType _scheduledSleep = SleepWakeType.Sleep;

        #endregion

        #region Properties

        /// <summary>
        /// The setter is public, so the whole collection can be replaced after construction, not
        /// only its items.
        /// </summary>
        public ObservableCollection<ScheduledSettingsData> ScheduledSettings { get; set; }

        #endregion

        #region Public Constructor

        public ScheduledSettingsManager(IEventAggregator events)
        {
            ScheduledSettings = new ObservableCollection<ScheduledSettingsData>
                { new ScheduledSettingsData(events, _scheduledSleep, ResourceDictionaryConverter.GetString("ScheduledSleepString"), false),
                  new ScheduledSettingsData(events, _scheduledWake, ResourceDictionaryConverter.GetString("ScheduledWakeString"), false) };
        }

        #endregion
    }
}
