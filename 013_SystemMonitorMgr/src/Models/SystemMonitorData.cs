/*
 * Holds what one monitored component shows: a usage gauge, a table of labelled readings, a summary
 * table and, when a fan event is passed in, a fan reading. The constructor subscribes to the
 * shared usage event. The first usage reading whose type matches builds the gauge, hands it that
 * event and ends this object's own subscription. Fan readings are filtered by the fan type picked
 * from the component type. The owner replaces the tables wholesale by assigning new collections.
 */
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using SystemMonitorMgr.Enums;

namespace SystemMonitorMgr.Models
{
    public class SystemMonitorData : BindableBase
    {
        #region Members

        /// <summary>
        /// Set once in the constructor: Cpu maps to CpuFan and dGpu to GpuFan, while any other
        /// type, or a missing fan event, leaves the enum's default value.
        /// </summary>
        private readonly MelbeLio.SystemMonitorService.FanType _fanType;
        private UsageGaugeDataContext _gauge;
        private ObservableCollection<OrderedKeyValuePair> _data;
        private ObservableCollection<OrderedKeyValuePair> _summaryData;
        private readonly PubSubEvent<UsageData> _usageChangeEvent;
        /// <summary>
        /// Token for the constructor's usage subscription, kept so that UpdateUsage can unsubscribe
        /// itself after the first matching reading.
        /// </summary>
        private readonly SubscriptionToken _subscriptionToken;
        private FanData _fan;

        #endregion

        #region properties

        public SystemDataType Type { get; private set; }

        public UsageGaugeDataContext Gauge
        {
            get => _gauge;
            set => SetProperty(ref _gauge, value);
        }

        public ObservableCollection<OrderedKeyValuePair> Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }
        public ObservableCollection<OrderedKeyValuePair> SummaryData
        {
            get => _summaryData;
            set => SetProperty(ref _summaryData, value);
        }

        public FanData Fan
        {
            get => _fan;
            set => SetProperty(ref _fan, value);
        }

        #endregion

        #region Public Methods

        public SystemMonitorData(SystemDataType type, PubSubEvent<UsageData> usageChangeEvent, PubSubEvent<FanData> fanEvent = null, ObservableCollection<OrderedKeyValuePair> data = null)
        {
            Type = type;
            Gauge = null;
            _usageChangeEvent = usageChangeEvent;
            _subscriptionToken = usageChangeEvent.Subscribe(UpdateUsage);
            if (fanEvent != null)
            {
                switch (type)
                {
                    case SystemDataType.Cpu:
                        _fanType = MelbeLio.SystemMonitorService.FanType.CpuFan;
                        break;

                    case SystemDataType.dGpu:
                        _fanType = MelbeLio.SystemMonitorService.FanType.GpuFan;
                        break;
                }
                // The fan starts at 0 rpm until a FanChange with the matching fan type arrives.
                Fan = new FanData(_fanType, 0);
                fanEvent.Subscribe(FanChange);
            }
            else
            {
                Fan = null;
            }
            Data = data ?? new ObservableCollection<OrderedKeyValuePair>();
            SummaryData = new ObservableCollection<OrderedKeyValuePair>();
        }

        #endregion

        #region Private Methods

        private void UpdateUsage(UsageData data)
        {
            if (data.Type == Type)
            {
                // Runs at most once per object because the next step removes this handler; the
                // gauge starts at 0.0 and 0 and is then drawn with the reading that triggered it.
                Gauge = new UsageGaugeDataContext(Type, _usageChangeEvent, 0.0, 0);
                _usageChangeEvent.Unsubscribe(_subscriptionToken);
                Gauge.RenderArc(data.Usage);
                Gauge.Temp = data.Temp;
            }
        }

        /// <summary>
        /// Readings for other fan types are ignored; this handler is only subscribed when a fanEvent
        /// was given, so Fan is non-null here.
        /// </summary>
        private void FanChange(FanData data)
        {
            if (data.Type == _fanType)
            {
                Fan.Rpm = data.Rpm;
            }
        }

        #endregion
    }
}
