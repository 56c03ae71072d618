/*
 * A keyboard toggle row that shows a localized label and passes user changes to the device through
 * the setState callback. With invert set, the stored value is the opposite of the device state in
 * both directions: the constructor and UpdateValue flip what comes in, and the setter flips what
 * goes out.
 */
using System;
using Infrastructure.Converters;
using MobileKeyboardSettingsMgr.Interface;
using Prism.Mvvm;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardSettingsMgr.Models
{
    class KeyStateModel : BindableBase, ISystemSetting
    {
        public string Label
        {
            get
            {
                switch (_type)
                {
                    case KeyType.WIN_LOCK:
                        return ResourceDictionaryConverter.GetString("WinKeyString");

                    case KeyType.TOUCHPAD_KEY_DISABLE:
                        return ResourceDictionaryConverter.GetString("TrackPadString");

                    case KeyType.FUNCLOCK:
                        return ResourceDictionaryConverter.GetString("FunctionKeyLockString");

                    case KeyType.NUMLOCK:
                        return ResourceDictionaryConverter.GetString("NumPadString");
                }
                // Key types without a string resource fall back to the enum name.
                return _type.ToString();
            }
        }
        
        KeyType _type;
        public KeyType Type { get { return _type; } }
        bool _invert;

        bool _value = true;
        public bool Value
        {
            get => _value;
            set
            {
                // The shown value is stored, as the constructor and UpdateValue do; with invert set,
                // the opposite is sent to setState.
                SetProperty(ref _value, value);

                // With a null callback the change is only stored and raised. Example with invert:
                // setting Value to true sends State false.
                _setState?.Invoke(new KeyState
                {
                    Type = _type,
                    State = _invert ? !_value : _value
                });
            }
        }

        private Action<KeyState> _setState;

        public KeyStateModel(KeyType type, bool value, Action<KeyState> setState)
        {
            _type = type;
            _value = value;
            _setState = setState;
        }

        /// <summary>
        /// Example: invert true and a device value of true give a stored Value of false.
        /// </summary>
        public KeyStateModel(KeyType type, bool value, bool invert, Action<KeyState> setState) : this(type, invert ? !value : value, setState)
        {
            _invert = invert;
        }

        /// <summary>
        /// Updates from the device pass through here without calling setState, so they are not sent
        /// back.
        /// </summary>
        public void UpdateValue(bool newValue)
        {
            _value = _invert ? !newValue : newValue;
            RaisePropertyChanged(nameof(Value));
        }
    }
}
