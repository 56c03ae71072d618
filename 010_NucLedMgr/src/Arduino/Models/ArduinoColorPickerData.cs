/*
 * Backs one color picker whose value is a FastLED-style hue number and whose color is one of a
 * fixed set of rainbow colors. Hue and color are kept in step: each setter or update method writes
 * the other backing field directly rather than through its property, so the setters never call
 * each other. It then raises change notifications for both names. Each change is also pushed to
 * the shared color manager's CurrentColor. The callback given at construction is invoked with true
 * from the two property setters and with false from the slider handler and UpdateColor; the
 * UpdateUi methods refresh without invoking it.
 */
using System;
using Prism.Mvvm;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using NucLedMgr.Interfaces;
using NucLedMgr.Models;
using System.Threading.Tasks;

namespace NucLedMgr.Arduino.Models
{
    public class ArduinoColorPickerData : ColorPickerData
    {
        #region Delegates
        public delegate void ColorChangeDelegate(bool SetOnly);
        private readonly ColorChangeDelegate _colorChangeDelegate;
        #endregion Delegates

        #region Properties
        private const string SELECTED_COLOR_VALUE_PROPERTY = "SelectedColorValue";
        int _selectedColorValue;
        public int SelectedColorValue
        {
            get { return _selectedColorValue; }
            set
            {
                SetProperty(ref _selectedColorValue, value, SELECTED_COLOR_VALUE_PROPERTY);
                // Hue numbers missing from the table in ColorFromFastLedHsv come back as red: a
                // value of 50 yields red while the stored value stays 50.
                _selectedColor = ColorFromFastLedHsv(value);
                _colorMgr.CurrentColor = _selectedColor;
                RaisePropertyChanged(SELECTED_COLOR_PROPERTY);
                _colorChangeDelegate(true);
            }
        }
        private const string SELECTED_COLOR_PROPERTY = "SelectedColor";
        public override Color SelectedColor
        {
            get { return base._selectedColor; }
            set
            {
                SetProperty(ref _selectedColor, value, SELECTED_COLOR_PROPERTY);
                _colorMgr.CurrentColor = value;
                // Colors that do not match a palette entry convert to hue 0, so SelectedColorValue
                // then reads 0 while SelectedColor keeps the exact color.
                _selectedColorValue = FastLedHueFromColor(value);
                RaisePropertyChanged(SELECTED_COLOR_VALUE_PROPERTY);
                _colorChangeDelegate(true);
            }
        }
        #endregion Properties

        public ArduinoColorPickerData(int index, bool rainbow, IColorManager colorMgr, System.Windows.Media.Color selectedColor, ColorChangeDelegate delegateFunction) :
            base(index, rainbow, colorMgr, selectedColor)
        {
            // The initial value is derived from the color, so it is always a key the table in
            // ColorFromFastLedHsv maps (255 for white).
            _selectedColorValue = FastLedHueFromColor(selectedColor);
            _colorChangeDelegate = delegateFunction;
        }

        /// <summary>
        /// Value Changed event handler. Triggered on colors change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void SelectedColorValueChanged(object sender, EventArgs args)
        {
            // Get slider value
            MouseButtonEventArgs arg = (MouseButtonEventArgs)args;
            // The handler requires mouse button event args whose Source is the Slider itself; any
            // other wiring fails these casts with InvalidCastException.
            Slider slider = (Slider)arg.Source;
            var value = slider.Value;

            // Only the color and the manager are updated here; _selectedColorValue is left
            // unchanged and no change notification is raised.
            _selectedColor = ColorFromFastLedHsv((int)value);
            _colorMgr.CurrentColor = _selectedColor; // Update color to that data could be used to update profile in manager
            _colorChangeDelegate(false);
        }

        #region Data updates
        public void UpdateUiColorHsv(int ColorValue)
        {
            this._selectedColorValue = ColorValue;
            this._selectedColor = ColorFromFastLedHsv(ColorValue);
            _colorMgr.CurrentColor = _selectedColor; // Update color to that data could be used to update profile in manager
            RaisePropertyChanged(SELECTED_COLOR_VALUE_PROPERTY);
            RaisePropertyChanged(SELECTED_COLOR_PROPERTY);
        }

        public void UpdateUiColor(System.Windows.Media.Color newColor)
        {
            _selectedColorValue = FastLedHueFromColor(newColor);
            _selectedColor = newColor;
            _colorMgr.CurrentColor = _selectedColor; // Update color to that data could be used to update profile in manager

            base.RaisePropertyChanged(SELECTED_COLOR_VALUE_PROPERTY);
            base.RaisePropertyChanged(SELECTED_COLOR_PROPERTY);
        }

        protected override void UpdateColor(System.Windows.Media.Color? newColor)
        {
            // Runs on a worker thread, so the callback and the notifications below are issued off
            // the caller's thread.
            Task.Run(() =>
            {
                if(newColor.HasValue)
                {
                    // Converting to a hue and back snaps the color to its palette entry; any color
                    // whose truncated hue is not in the conversion table becomes red.
                    _selectedColorValue = FastLedHueFromColor(newColor.Value);
                    _selectedColor = ColorFromFastLedHsv(_selectedColorValue);
                    _colorMgr.CurrentColor = _selectedColor; // Update color to that data could be used to update profile in manager

                    // Trigger update
                    _colorChangeDelegate(false);
                    RaisePropertyChanged(SELECTED_COLOR_VALUE_PROPERTY);
                    RaisePropertyChanged(SELECTED_COLOR_PROPERTY);
                    // RECENT_COLORS_PROPERTY comes from the base class; it is raised because
                    // setting CurrentColor above can add to the manager's recent list.
                    RaisePropertyChanged(RECENT_COLORS_PROPERTY);
                }
            });
        }

        /// <summary>
        /// Keys are the hue numbers ConvertFastLedRainbowHue produces, plus 255 for white; any
        /// other number gives the same red as key 0.
        /// </summary>
        public static System.Windows.Media.Color ColorFromFastLedHsv(int FastLedHue)
        {
            switch (FastLedHue)
            {
                case 0:
                    return System.Windows.Media.Color.FromArgb(255, 255, 0, 000);
                case 32:
                    return System.Windows.Media.Color.FromArgb(255, 255, 165, 000);
                case 70:
                    return System.Windows.Media.Color.FromArgb(255, 255, 255, 000);
                case 96:
                    return System.Windows.Media.Color.FromArgb(255, 000, 255, 000);
                case 128:
                    return System.Windows.Media.Color.FromArgb(255, 000, 255, 255);
                case 160:
                    return System.Windows.Media.Color.FromArgb(255, 000, 000, 255);
                case 192:
                    return System.Windows.Media.Color.FromArgb(255, 85, 000, 171);
                case 224:
                    return System.Windows.Media.Color.FromArgb(255, 255, 105, 180);
                case 255:
                    return System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
                default:
                    return System.Windows.Media.Color.FromArgb(255, 255, 0, 000);
            }
        }

        public static int FastLedHueFromColor(System.Windows.Media.Color color)
        {
            // Converted to System.Drawing.Color for its GetHue, which returns degrees from 0 up to
            // 360.
            System.Drawing.Color convert = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

            // Only fully opaque white gets 255; other grays have hue 0 and end up as 0.
            if (convert.A == 255 && convert.R == 255 && convert.G == 255 && convert.B == 255)
                return 255;

            // Degrees are scaled to 0-255 and truncated. For orange (255,165,0), the hue is about
            // 38.8 degrees, which scales to about 27.5, truncates to 27, and the table maps to 32.
            return ConvertFastLedRainbowHue((int)(convert.GetHue() / 360.0f * 255.0f));
        }

        /// <summary>
        /// Maps the truncated hue of each palette color to the hue number its palette entry uses.
        /// For hot pink (255,105,180), the hue is 330 degrees, which scales to 233.75, truncates to
        /// 233, and becomes 224. Any other input returns 0.
        /// </summary>
        public static int ConvertFastLedRainbowHue(int FastLedHue)
        {
            int val = 0;
            switch (FastLedHue)
            {
                case 0:
                    val = 0;
                    break;
                case 27:
                    val = 32;
                    break;
                case 42:
                    val = 70;
                    break;
                case 85:
                    val = 96;
                    break;
                case 127:
                    val = 128;
                    break;
                case 170:
                    val = 160;
                    break;
                case 191:
                    val = 192;
                    break;
                case 233:
                    val = 224;
                    break;
                default:
                    val = 0;
                    break;
            }
            return val;
        }
        #endregion Data updates
    }
}
