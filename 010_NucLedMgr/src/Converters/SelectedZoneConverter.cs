/*
 * Tells a multi-binding whether its two bound values are equal, which is used to mark the selected
 * zone.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace NucLedMgr.Converters
{
    public class SelectedZoneConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert SelectedZone (UI) -> matching LED (DataContext)
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than exactly two values gives false; static Equals treats two nulls
            // as equal.
            if (values == null || values.Count() != 2) return false;
            if (!Equals(values[0], values[1])) return false;
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Nothing is written back to the sources.
            return new object[] { Binding.DoNothing };
        }
    }
}
