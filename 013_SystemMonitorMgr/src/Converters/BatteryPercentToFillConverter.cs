using System;
using System.Windows.Data;
using System.Windows.Media;
using static Infrastructure.Converters.ResourceDictionaryConverter;

namespace SystemMonitorMgr.Converters
{
    public class BatteryPercentToFillConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value or parameter that is not a boxed int becomes null. A null percent matches
            // none of the comparisons below, so with level 0 it falls through to the warning
            // brush.
            int? percent = value as int?;
            int? level = parameter as int?;

            if (percent == -1)
            {
                /* This means the system does not report battery percentage. */
                return new SolidColorBrush(Colors.Transparent);
            }
            else if (level != 0)
            {
                if (percent <= level)
                {
                    /* By default, the battery percent is fully transparent. */
                    return new SolidColorBrush(Colors.Transparent);
                }
                return GetSolidColorBrush("BatteryIconBrush");
            }
            else if (percent >= 10)
            {
                /* Healthy battery level, display as standard battery; */
                return GetSolidColorBrush("BatteryIconBrush");
            }
            else
            {
                /* Less than 10%, low battery; display as low battery. */
                return GetSolidColorBrush("BatteryWarningIconBrush");
            }
        }

        /// <summary>
        /// Returning UnsetValue leaves the source unchanged instead of throwing.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            /* This IValueConvert is only used for OneWay bindings, if this method is called, it is an error. */
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
