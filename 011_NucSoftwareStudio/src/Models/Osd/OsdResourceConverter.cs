using System.Windows.Media;
using Infrastructure.Converters;
using UniwillSdkClient.UniwillService;

namespace NucSoftwareStudio.Models.Osd
{
    /// <summary>
    /// Text and icon of the on-screen popup for a device notification. For PerformanceMode the value
    /// is the new profile's index.
    /// </summary>
    public static class OsdResourceConverter
    {
        public static string OsdTypeToMessage(OsdType type, int value)
        {
            switch (type)
            {
                case OsdType.PerformanceMode:
                    switch ((ProfileIndex)value)
                    {
                        case ProfileIndex.Performance:
                            return ResourceDictionaryConverter.GetString("OsdPerformanceString");
                        case ProfileIndex.Balanced:
                            return ResourceDictionaryConverter.GetString("OsdBalancedString");
                        case ProfileIndex.BatterySaver:
                            return ResourceDictionaryConverter.GetString("OsdBatterySaverString");
                    }
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// A gauge whose needle points left for battery saver, up for balanced and right for
        /// performance.
        /// </summary>
        public static DrawingImage OsdTypeToIcon(OsdType type, int value)
        {
            double angle = type == OsdType.PerformanceMode ? ((int)ProfileIndex.Balanced - value) * 60 : 0;
            var needle = new LineGeometry(new System.Windows.Point(16, 16), new System.Windows.Point(16, 4))
            {
                Transform = new RotateTransform(angle, 16, 16)
            };
            var group = new GeometryGroup();
            group.Children.Add(new EllipseGeometry(new System.Windows.Point(16, 16), 14, 14));
            group.Children.Add(needle);
            var icon = new DrawingImage(new GeometryDrawing(null, new Pen(Brushes.White, 2), group));
            icon.Freeze();
            return icon;
        }
    }
}
