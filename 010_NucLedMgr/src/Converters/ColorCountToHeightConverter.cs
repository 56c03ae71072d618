/*
 * Turns a colour-picker collection into a row height by sharing 60 units equally among its
 * entries.
 */
using NucLedMgr.Arduino.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace NucLedMgr.Converters
{
    public class ColorCountToHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type check is exact, so only these two collection types match; anything else,
            // including null, gives 0.
            if (value?.GetType() == typeof(ObservableCollection<Models.ColorPickerData>))
            {
                var colors = value as ObservableCollection<Models.ColorPickerData>;
                if (colors == null || colors.Count == 0) return 0;
                // Integer division: 4 colours give 15, 7 give 8, and more than 60 give 0.
                return 60 / colors.Count;
            }
            else if (value?.GetType() == typeof(ObservableCollection<Arduino.Models.ArduinoColorPickerData>))
            {
                var colors = value as ObservableCollection<Arduino.Models.ArduinoColorPickerData>;
                if (colors == null || colors.Count == 0) return 0;
                return 60 / colors.Count;
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way only, and binding back throws.
            throw new NotSupportedException();
        }
    }
}
