using System.Windows;
using System.Windows.Media;

namespace Infrastructure.Converters
{
    /// <summary>
    /// Reads the application's resources, where each component's string dictionary is merged.
    /// </summary>
    public static class ResourceDictionaryConverter
    {
        /// <summary>
        /// The text under the key; the key itself when no dictionary holds it.
        /// </summary>
        public static string GetString(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }

        public static SolidColorBrush GetSolidColorBrush(string key)
        {
            return Application.Current?.TryFindResource(key) as SolidColorBrush;
        }
    }
}
