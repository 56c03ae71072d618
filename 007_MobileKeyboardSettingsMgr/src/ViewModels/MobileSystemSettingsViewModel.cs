/*
 * View model for the mobile system settings page. It fills SystemSettings from a background task
 * and keeps key rows in step with device notifications. The task takes the SDK client. On first
 * launch it calls LoadDefaults with the stored MobileKeyboardCustomSettings or null; otherwise it
 * calls LoadSettingsFromClient. Only after that does it subscribe to KeyStateNotificationEvent,
 * whose handler finds the KeyStateModel of the same key type and updates it. Any exception in the
 * task is logged and turns ErrorMessage on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using CustomizationMgr.ViewModels;
using Infrastructure.Models;
using MobileKeyboardSettingsMgr.Interface;
using MobileKeyboardSettingsMgr.Models;
using Prism.Events;
using Prism.Logging;
using UniwillSdkClient.Events;
using UniwillSdkClient.Interfaces;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardSettingsMgr.ViewModels
{
    partial class MobileSystemSettingsViewModel : BaseSummaryViewModel
    {
        private UniwillServiceClient _client;
        private List<ISystemSetting> _systemSettings = new List<ISystemSetting>();
        private bool _errorMessage = true;

        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;

        private const bool NUM_PAD_DEFAULT = false;
        private const bool WIN_KEY_DEFAULT = true;
        private const bool TOUCHPAD_KEY_DEFAULT = false;
        private const bool FN_KEY_DEFAULT = false;
        private const bool OSD_DEFAULT = true;
        public string BatteryChargeLimitRegion { get; } = "BatteryChargeLimitRegion";

        public List<ISystemSetting> SystemSettings
        {
            get { return _systemSettings; }
            set { SetProperty(ref _systemSettings, value); }
        }

        public bool ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public MobileSystemSettingsViewModel(IEventAggregator events, ILoggerFacade logger, ICustomResourceManager resourceManager, IUniwillClient client)
            : base(resourceManager, IconType.MOBILE_KEYBOARD)
        {
            // Cleared before the background work starts; only the catch below sets it back to
            // true.
            ErrorMessage = false;

            _events = events;
            _logger = logger;

            // The constructor returns without waiting for this work, so SystemSettings can still
            // be empty when the view first binds.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // A null Client throws here, so the catch runs and nothing is loaded or
                    // subscribed.
                    _client = client.Client ?? throw new ArgumentNullException("Unable to connect to SDK");

                    if (resourceManager.IsFirstLaunch())
                    {
                        // The match needs the exact runtime type, and the first such entry wins.
                        if (resourceManager.CustomAppSettings?.Settings?.Find(x => x.GetType().Equals(typeof(MobileKeyboardCustomSettings))) is MobileKeyboardCustomSettings customSetting) { LoadDefaults(customSetting); }
                        else { LoadDefaults(null); }
                    }
                    else { LoadSettingsFromClient(); }
                   
                    _events.GetEvent<KeyStateNotificationEvent>().Subscribe(KeyStateNotification);
                }
                catch (Exception ex)
                {
                    logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                    ErrorMessage = true;
                }
            }).ConfigureAwait(false);
        }

        private KeyStateModel FindKeyStateModel(KeyType Type)
        {
            foreach (var Model in SystemSettings)
            {
                // Subclasses of KeyStateModel and other ISystemSetting rows are skipped. The first
                // match is returned, or null when no row has that type.
                if (Model.GetType().Equals(typeof(KeyStateModel)) && ((KeyStateModel)Model).Type == Type)
                {
                    return (KeyStateModel) Model;
                }
            }
            return null;
        }

        private void KeyStateNotification(KeyState Key)
        {
            KeyStateModel Model = FindKeyStateModel(Key.Type);
            // A key type with no row is ignored.
            Model?.UpdateValue(Key.State);
        }
    }
}
