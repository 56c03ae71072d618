using System.Collections.Generic;
using System.IO;
using System.Linq;
using MobileKeyboardSettingsMgr.Interface;
using MobileKeyboardSettingsMgr.Models;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardSettingsMgr.ViewModels
{
    partial class MobileSystemSettingsViewModel
    {
        /// <summary>
        /// The Windows key and trackpad toggles are on while the device's lock or disable flag is off.
        /// </summary>
        private static readonly KeyType[] INVERTED_KEYS = { KeyType.WIN_LOCK, KeyType.TOUCHPAD_KEY_DISABLE };

        /// <summary>
        /// First launch: the OEM preset, or the defaults without one, goes to the device. The preset
        /// and the defaults say whether the Windows key is on, and whether the touchpad key is
        /// disabled.
        /// </summary>
        private void LoadDefaults(MobileKeyboardCustomSettings customSetting)
        {
            var keys = new[]
            {
                new KeyState { Type = KeyType.WIN_LOCK, State = !(customSetting?.WinKey ?? WIN_KEY_DEFAULT) },
                new KeyState { Type = KeyType.TOUCHPAD_KEY_DISABLE, State = customSetting?.TouchPadKeyDisabled ?? TOUCHPAD_KEY_DEFAULT },
                new KeyState { Type = KeyType.FUNCLOCK, State = customSetting?.FnKey ?? FN_KEY_DEFAULT },
                new KeyState { Type = KeyType.NUMLOCK, State = customSetting?.NumPad ?? NUM_PAD_DEFAULT }
            };
            foreach (var key in keys)
            {
                _client.SetKeyState(key);
            }
            LoadSettings(keys, customSetting?.OnScreenDisplay ?? OSD_DEFAULT);
        }

        /// <summary>
        /// Later launches: the keys as the device has them, and the on-screen display as it was last
        /// saved (the default when nothing was saved).
        /// </summary>
        private void LoadSettingsFromClient()
        {
            bool osdEnabled;
            try
            {
                osdEnabled = OsdStateModel.GetPreviousOsdState();
            }
            catch (IOException)
            {
                osdEnabled = OSD_DEFAULT;
            }
            LoadSettings(_client.GetKeyStates(), osdEnabled);
        }

        /// <summary>
        /// The on-screen display state is set through its model, which sends it to the device,
        /// announces it and saves it.
        /// </summary>
        private void LoadSettings(IEnumerable<KeyState> keys, bool osdEnabled)
        {
            var settings = keys.Select(key => (ISystemSetting)new KeyStateModel(key.Type, key.State, INVERTED_KEYS.Contains(key.Type), _client.SetKeyState)).ToList();
            var osd = new OsdStateModel(_events, osdEnabled, _client.EnableOsd);
            osd.Value = osdEnabled;
            settings.Add(osd);
            SystemSettings = settings;
        }
    }
}
