using System;
using System.Globalization;
using System.Linq;

namespace Infrastructure.Constants.Localization
{
    public static class SupportedLocales
    {
        public const string DEFAULT_LOCALE = "en-US";

        /// <summary>
        /// Locales the program has texts for (the licence agreement's languages).
        /// </summary>
        public static readonly string[] LOCALES =
        {
            "en-US", "de-DE", "es-ES", "fr-FR", "it-IT", "ja-JP", "ko-KR", "pt-PT", "ru-RU", "zh-CN", "zh-TW"
        };

        /// <summary>
        /// The OS UI culture when it is supported, else the supported one of its language, else en-US.
        /// </summary>
        public static string GetOsLocale()
        {
            CultureInfo culture = CultureInfo.InstalledUICulture;
            string exact = LOCALES.FirstOrDefault(l => string.Equals(l, culture.Name, StringComparison.OrdinalIgnoreCase));
            if (exact != null)
                return exact;
            return LOCALES.FirstOrDefault(l => l.StartsWith(culture.TwoLetterISOLanguageName + "-", StringComparison.OrdinalIgnoreCase)) ?? DEFAULT_LOCALE;
        }
    }
}
