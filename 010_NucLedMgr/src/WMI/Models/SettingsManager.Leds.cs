using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models.Indicators;

namespace NucLedMgr.WMI.Models
{
    public partial class SettingsManager
    {
        /// <summary>
        /// The LED service gets every LED of the current settings.
        /// </summary>
        private void SetLeds()
        {
            _ledService.UpdateCollectionSettings(_currentSettings.ToList());
        }

        /// <summary>
        /// The LEDs the LED service reports become the current settings, ready for use.
        /// </summary>
        private void GetSupportedLeds()
        {
            List<Led> leds = _ledService.GetLeds(NucType);
            foreach (Led led in leds)
            {
                led.SetInterfaces(_events, _colorMgr, _client, _ledService);
            }
            CurrentSettings = new ObservableCollection<Led>(leds);
        }

        /// <summary>
        /// Every change published for an LED goes to the LED service once the LEDs are loaded.
        /// </summary>
        private void SendLed(Led led)
        {
            if (LedsLoaded)
            {
                _ledService.UpdateCollectionSettings(new List<Led> { led });
            }
        }

        /// <summary>
        /// One LED back to its default, as Reset sets it (the drive LED orange on Panther, as
        /// ResetPanther sets it).
        /// </summary>
        private void Reset(Led led)
        {
            switch (led.LedType)
            {
                case LedType.Hdd:
                    led.SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Hdd);
                    led.SelectedColor = NucType == NucType.Panther ? Colors.Orange : Colors.Green;
                    break;
                case LedType.PowerButton:
                case LedType.Skull:
                    led.SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.PowerState);
                    led.SelectedColor = Color.FromRgb(0, 0, 255);
                    break;
                case LedType.Eyes:
                case LedType.Front1:
                    led.SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Wifi);
                    led.SelectedColor = Color.FromRgb(255, 0, 0);
                    break;
                case LedType.Front2:
                case LedType.Front3:
                    led.SetAndGetDefaultIndicator(NucLedType.Multi, NucLedManager.NUCLED_VALUEMASK.Ethernet);
                    led.SelectedColor = Color.FromRgb(0, 128, 0);
                    break;
            }

            led.SelectedBehavior = Behavior.Solid;
            led.Brightness = DEFAULT_BRIGHTNESS;
            led.GetSelectedIndicatorStates();
        }

        /// <summary>
        /// Keeps, under the current profile's name, the LED as it was before it was switched off;
        /// ApplyPrevious restores these.
        /// </summary>
        private void SetPreviousSetting(LedType ledType)
        {
            if (!PreviousProfiles.ContainsKey(CurrentProfile.Name))
            {
                PreviousProfiles[CurrentProfile.Name] = new ObservableCollection<Led>();
            }

            ObservableCollection<Led> previous = PreviousProfiles[CurrentProfile.Name];
            previous.Remove(previous.FirstOrDefault(l => l.LedType == ledType));
            previous.Add(_currentSettings.First(l => l.LedType == ledType).GetPreviousSetting());
            PreviousSettings = previous;
        }
    }
}
