/*
 * Toggle row for the function-key on-screen display, whose value is also kept in a JSON file under
 * the profile folder. Setting Value stores it, calls the enable delegate, publishes
 * OsdEnabledEvent and then writes the file. The static reader lets callers restore the last saved
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Infrastructure.Converters;
using Infrastructure.Models;
using MobileKeyboardSettingsMgr.Interface;
using Prism.Events;
using Prism.Mvvm;
using UniwillSdkClient.Events;

namespace MobileKeyboardSettingsMgr.Models
{
    class OsdStateModel : BindableBase, ISystemSetting
    {
        public string Label { get { return ResourceDictionaryConverter.GetString("FuncKeyOnScreenDisplayString"); } }
        bool _value = true;
        private IEventAggregator _events;
        private EnableOsdDelegate _enableOsd;
        private const string OSD_SETTINGS_FILE = "OSDSettings.json";
        /// <summary>
        /// The trailing backslash lets GetPreviousOsdState build the file path by plain string
        /// joining.
        /// </summary>
        public static readonly string OSD_SETTINGS_DIRECTORY = (Path.Combine(ApplicationConstants.GetProfileFolderPath(), @"OSDSettings\"));

        public bool Value
        {
            get => _value;
            set
            {
                SetProperty(ref _value, value);
                _enableOsd(value);
                _events.GetEvent<OsdEnabledEvent>().Publish(value);
                SerializeOsdState(value);
            }
        }

        public OsdStateModel(IEventAggregator events, bool value, EnableOsdDelegate enableOsd)
        {
            _events = events;
            _value = value;
            _enableOsd = enableOsd;
            // Creating the folder here means a later Value change can write the file; the call
            // does nothing when the folder already exists.
            Directory.CreateDirectory(OSD_SETTINGS_DIRECTORY);
        }

        public delegate bool EnableOsdDelegate(bool state);

        public static void SerializeOsdState(bool state)
        {
            SeltezaJsonSerializer.Serialize(state, Path.Combine(OSD_SETTINGS_DIRECTORY, OSD_SETTINGS_FILE));
        }

        public static bool GetPreviousOsdState()
        {
            return SeltezaJsonSerializer.Deserialize<bool>(OSD_SETTINGS_DIRECTORY + OSD_SETTINGS_FILE, new List<Type> { typeof(bool) }, null);
        }
    }
}
