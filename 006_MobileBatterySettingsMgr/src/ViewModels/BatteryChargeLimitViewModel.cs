/*
 * View model for the battery charge limit screen. It reads the current mode and charge limit from
 * the SDK client, lets the user pick a health mode or step the limit, and writes changes back to
 * the client. Setup runs on a background task, so the properties stay at their initial values
 * until it finishes or fails. The three BatteryHealthMode entries share SetBatteryMode as their
 * callback. Selecting one moves BatteryChargeLimit to that mode's preset and switches the device
 * mode. Battery level and battery state events arrive through the event aggregator, which updates
 * the percentage and shows toast notifications.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Infrastructure.Converters;
using Infrastructure.Events;
using Infrastructure.Helpers;
using Infrastructure.Models;
using Microsoft.Toolkit.Uwp.Notifications;
using MobileBatterySettingsMgr.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Mvvm;
using UniwillSdkClient.Events;
using UniwillSdkClient.Interfaces;
using UniwillSdkClient.UniwillService;

namespace MobileBatterySettingsMgr.ViewModels
{
    public class BatteryChargeLimitViewModel : BindableBase
    {
        private UniwillServiceClient _client;

        private List<BatteryHealthMode> _modes;

        public List<BatteryHealthMode> Modes
        {
            get => _modes;
            set => 
                SetProperty(ref _modes, value);
        }

        /// <summary>
        /// Starts as true. SetBatteryMode sets it to true only when the chosen mode is Custom.
        /// </summary>
        private bool _batteryModeCustomActive = true;

        public bool BatteryModeCustomActive
        {
            get => _batteryModeCustomActive;
            private set =>
                SetProperty(ref _batteryModeCustomActive, value);
        }

        #region Constants
        private const int BATTERY_CHARGE_LIMIT_MIN = 50;
        /// <summary>
        /// The constants are exposed as read-only instance properties so bindings can read them.
        /// </summary>
        public int BatteryChargeLimitMin => BATTERY_CHARGE_LIMIT_MIN;
        private const int BATTERY_CHARGE_LIMIT_MAX = 100;
        public int BatteryChargeLimitMax => BATTERY_CHARGE_LIMIT_MAX;
        private const int BATTERY_CHARGE_LIMIT_INTERVAL = 10;
        public int BatteryChargeLimitInterval => BATTERY_CHARGE_LIMIT_INTERVAL;

        public const int BATTERY_CHARGE_MAX_HEIGHT = 330;
        public int BatteryChargeMaxHeight => BATTERY_CHARGE_MAX_HEIGHT;
        /// <summary>
        /// Integer division: 330 / 2 gives 165.
        /// </summary>
        private const int BATTERY_CHARGE_HALF_MAX_HEIGHT = BATTERY_CHARGE_MAX_HEIGHT / 2;
        public int BatteryChargeHalfMaxHeight => BATTERY_CHARGE_HALF_MAX_HEIGHT;

        public const int BATTERY_SLIDER_ARM_HEIGHT = 100;
        public int BatterySliderArmHeight => BATTERY_SLIDER_ARM_HEIGHT;
        private const double BATTERY_SLIDER_ARM_OFFSET = 32.0;
        public double BatterySliderArmOffset => BATTERY_SLIDER_ARM_OFFSET;

        private const int BATTERY_CHARGE_LIMIT_BEST = 65;
        public int BatteryChargeLimitBest => BATTERY_CHARGE_LIMIT_BEST;

        private const string PERCENT_SYMBOL_KEY = "PercentSymbol";
        private const int INVALID_BATTERY_PERCENT = -1;
        #endregion

        #region Private Fields
        /// <summary>
        /// -1 marks a value not yet known. The string properties render it as an empty string.
        /// </summary>
        private int _batteryPercent = INVALID_BATTERY_PERCENT;
        private int _batteryChargeLimit = INVALID_BATTERY_PERCENT;
        /// <summary>
        /// Holds the limit to restore when the user returns to Custom mode. It is saved whenever
        /// the device leaves Custom mode.
        /// </summary>
        private int _lastCustomValue;
        private string _localizedPercentString;
        private int _customDefaultBatteryChargeLimit;
        private DelegateCommand _increaseLimit;
        private DelegateCommand _decreaseLimit;
        private DelegateCommand _setBatteryChargingLevel;
        #endregion

        #region Properties

        public int BatteryPercent
        {
            get => _batteryPercent;
            set => SetProperty(ref _batteryPercent, value);
        }

        public string BatteryPercentString => _batteryPercent == INVALID_BATTERY_PERCENT
            ? ""
            : _batteryPercent + _localizedPercentString;

        public string BatteryChargeLimitString => _batteryChargeLimit == INVALID_BATTERY_PERCENT
            ? ""
            : _batteryChargeLimit + _localizedPercentString;

        public int BatteryChargeLimit
        {
            get => _batteryChargeLimit;
            set
            {
                // Equal values and values outside 50 to 100 are silently ignored. For example,
                // stepping up from 100 tries 101, which leaves the limit at 100.
                if (BatteryChargeLimit == value || value < BATTERY_CHARGE_LIMIT_MIN || value > BATTERY_CHARGE_LIMIT_MAX)
                    return;

                SetProperty(ref _batteryChargeLimit, value);
                RaisePropertyChanged(nameof(BatteryChargeLimitString));
            }
        }
        public DelegateCommand IncreaseLimit
        {
            get => _increaseLimit;
            set => SetProperty(ref _increaseLimit, value);
        }
        public DelegateCommand DecreaseLimit
        {
            get => _decreaseLimit;
            set => SetProperty(ref _decreaseLimit, value);
        }
        public DelegateCommand SetBatteryChargingLevel
        {
            get => _setBatteryChargingLevel;
            set => SetProperty(ref _setBatteryChargingLevel, value);
        }
        #endregion

        public BatteryChargeLimitViewModel(CustomizationMgr.Interfaces.ICustomResourceManager customResourceManager, ILoggerFacade logger, IUniwillClient client, IEventAggregator events)
        {
            // All setup runs off the calling thread. Any exception is logged, and the remaining
            // steps are skipped.
            Task.Run(() =>
            {
                try
                {
                    _client = client.Client;

                    // Custom starts selected only when there is no client. That case then throws
                    // just below, so it is the state shown after a failed connection.
                    Modes = new List<BatteryHealthMode>
                    {
                        new BatteryHealthMode(BatteryMode.Best, false, SetBatteryMode),
                        new BatteryHealthMode(BatteryMode.Custom, _client == null, SetBatteryMode),
                        new BatteryHealthMode(BatteryMode.MaxCharge, false, SetBatteryMode)
                    };

                    if (_client == null)
                    {
                        throw new ArgumentNullException("Unable to connect to SDK");
                    }

                    // The chained assignment sets both the displayed limit and the remembered
                    // custom value. The range check in the setter applies only to
                    // BatteryChargeLimit.
                    BatteryChargeLimit = _lastCustomValue = LoadCustomSettings(customResourceManager)
                        ? _customDefaultBatteryChargeLimit
                        : _client.GetBatteryChargingLevel();

                    var batteryMode = _client.GetBatteryMode();
                    // Assigning true to the mode the device reports runs SetBatteryMode for it.
                    // That overrides the limit loaded above with the mode's preset. For example,
                    // if the device reports Best, the limit becomes 65, while _lastCustomValue
                    // keeps the loaded value.
                    foreach (var mode in Modes)
                        mode.Value = batteryMode == mode.Type;

                    // The percent symbol is loaded only after the limit is set. This is why the
                    // string is raised again at the end.
                    _localizedPercentString = ResourceDictionaryConverter.GetString(PERCENT_SYMBOL_KEY);

                    IncreaseLimit =
                        new DelegateCommand(IncreaseBatteryLimit);

                    DecreaseLimit =
                        new DelegateCommand(DecreaseBatteryLimit);

                    SetBatteryChargingLevel =
                        new DelegateCommand(SendToSdk);

                    events.GetEvent<BatteryStatusEvent>().Subscribe(UpdateBattery);

                    events.GetEvent<BatteryStateEvent>().Subscribe(OnNotifyBatteryState);
                }
                catch (Exception ex)
                {
                    logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                }

                // This runs even after a logged exception, so the limit text is refreshed in every
                // case.
                RaisePropertyChanged(nameof(BatteryChargeLimitString));
              }).ConfigureAwait(false);
        }

        /// <summary>
        /// Throws when there is no client. When it is called through a mode's Value setter, that
        /// exception propagates to whoever set Value.
        /// </summary>
        void SetBatteryMode(BatteryMode mode)
        {
            if (_client == null)
            {
                throw new ArgumentNullException("Unable to connect to SDK");
            }

            BatteryModeCustomActive = mode == BatteryMode.Custom;

            // The device's mode is read before it is changed. If Custom is being left, the current
            // limit is saved so that returning to Custom can restore it.
            if (mode != BatteryMode.Custom && _client.GetBatteryMode() == BatteryMode.Custom) 
                _lastCustomValue = BatteryChargeLimit;

            switch (mode)
            {
                case BatteryMode.MaxCharge:
                    BatteryChargeLimit = BatteryChargeLimitMax; break;
                case BatteryMode.Best:
                    BatteryChargeLimit = BatteryChargeLimitBest; break;
                case BatteryMode.Custom:
                    BatteryChargeLimit = _lastCustomValue; break;
            }

            // The limit is changed only locally here. The device mode is switched by this call,
            // not through SendToSdk.
            _client.SetBatteryMode(mode);
        }

        void OnNotifyBatteryState(BatteryState state)
        {
            string body = string.Empty;

            // Other states leave the body empty, but a toast is still shown.
            switch (state)
            {
                case BatteryState.At100Percent:
                    body = ResourceDictionaryConverter.GetString("Toast_Message_TimeAt100");
                    break;
                case BatteryState.ELMTimeThresholdME:
                    body = ResourceDictionaryConverter.GetString("Toast_Message_ERMTimeThreshold");
                    break;
            }

            ToastManager.ShowToastNotification(
                ResourceDictionaryConverter.GetString("Toast_Title_BatteryHealth"),
                body, 1, OnActivated);
        }

        private void OnActivated(ToastNotificationActivatedEventArgsCompat args)
        {
            // Clicking the toast restores the main window from minimized and brings it to the
            // front.
            WindowHelper.AccessMainWindow(window =>
                {
                    window.WindowState = WindowState.Normal;
                    window.Activate(); //focus
                }
            );
        }

        private void IncreaseBatteryLimit()
        {
            BatteryChargeLimit += 1;
            // The limit is sent even when the setter rejected the step, so the unchanged value is
            // sent again.
            SendToSdk();
        }

        private void DecreaseBatteryLimit()
        {
            BatteryChargeLimit -= 1;
            SendToSdk();
        }

        private void SendToSdk()
        {
            // The value is taken from the backing field, so the last accepted limit is sent.
            _client.SetBatteryChargingLevelAsync(_batteryChargeLimit);
        }

        /// <summary>
        /// Only on first launch is the configured default applied. It takes the first stored
        /// setting whose exact runtime type matches, writes its limit to the device and returns
        /// true. Otherwise it returns false, and the caller reads the current level from the device
        /// instead.
        /// </summary>
        private bool LoadCustomSettings(CustomizationMgr.Interfaces.ICustomResourceManager customResourceManager)
        {
            if (customResourceManager.IsFirstLaunch())
            {
                BatteryChargeLimitCustomSetting setting = customResourceManager.CustomAppSettings?.Settings?.Find(
                        x => x.GetType().Equals(typeof(BatteryChargeLimitCustomSetting))
                    ) as BatteryChargeLimitCustomSetting;

                if (setting != null)
                {
                    _customDefaultBatteryChargeLimit = setting.DefaultLimit;
                    _client.SetBatteryChargingLevel(_customDefaultBatteryChargeLimit);
                    return true;
                }
            }

            return false;
        }

        private void UpdateBattery(int batteryPercent)
        {
            BatteryPercent = batteryPercent;
            // The BatteryPercent setter does not notify the derived string, so that is raised
            // here.
            RaisePropertyChanged(nameof(BatteryPercentString));
        }
    }
}
