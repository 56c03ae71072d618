/*
 * One selectable battery health mode in a group of modes. It holds its mode type, a localized
 * label and a selected flag. Setting the flag to true reports the mode through the callback given
 * by the owner. This lets the owner apply the mode to the device.
 */
using System;
using Infrastructure.Converters;
using Prism.Mvvm;
using UniwillSdkClient.UniwillService;

namespace MobileBatterySettingsMgr.Models
{
    public class BatteryHealthMode : BindableBase
    {
        private Action<BatteryMode> _setMode;

        private BatteryMode _type;
        private bool _value = true;

        public string Label
        {
            get
            {
                switch(_type)
                {
                    case BatteryMode.Best:
                        return ResourceDictionaryConverter.GetString("BatteryHealth_Best");

                    case BatteryMode.Custom:
                        return ResourceDictionaryConverter.GetString("BatteryHealth_Custom");

                    case BatteryMode.MaxCharge:
                        return ResourceDictionaryConverter.GetString("BatteryHealth_MaxCharge");
                }
                // Mode values without a localized label fall back to the enum member's name.
                return _type.ToString();
            }
        }

        public BatteryMode Type => _type;

        public bool Value
        {
            get => _value;
            set
            {
                SetProperty(ref _value, value);

                // The callback fires on every assignment of true, even when the value was already
                // true. Assigning false never fires it.
                if (_value)
                    _setMode?.Invoke(_type);
            }
        }

        public BatteryHealthMode(BatteryMode modeType, bool value, Action<BatteryMode> setMode)
        {
            _setMode = setMode;
            _type = modeType;
            _value = value;
        }
    }
}
