/*
 * Declares two delegate types for converting between a Color and a byte value, one for each
 * direction.
 */
using System.Windows.Media;
using System.Windows;
using System.Management;

namespace NucLedMgr.WMI.Models
{
    public static class WmiColor
    {
        public delegate byte ColorToWmiValueConverter(Color Color);
        public delegate Color WmiValueToColorConverter(byte Value);
    }
}
