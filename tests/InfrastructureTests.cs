/*
 * Checks two string helpers: splitting text with a bracketed link into its pieces, and turning an
 * invariant decimal reading looked up by key into text that uses the OS locale's decimal
 * separator.
 */
using System.Collections.Generic;
using System.Globalization;
using Infrastructure.Constants.Localization;
using Infrastructure.Utilities;
using Xunit;

namespace Tests
{
    public class InfrastructureTests
    {
        [Fact]
        public void HyperlinkTextSplitsIntoTextNameAndTarget()
        {
            // The bracketed name and the parenthesised target become their own pieces between the
            // surrounding text, so four pieces come back in order.
            Assert.Equal(new[] { "Visit ", "site", "https://example.com", " now" }, StringHelper.SplitHyperlinkSupportedStr("Visit [site](https://example.com) now"));
        }

        [Fact]
        public void InvariantNumberTextIsShownInTheOsLocale()
        {
            var culture = new CultureInfo(SupportedLocales.GetOsLocale(), false);
            var readings = new Dictionary<string, string> { ["Clock"] = "1234.50" };

            // The expected text is built from the OS culture's own separator, for example
            // "1234,50" under a comma locale, so the check holds on any machine; a key not in the
            // dictionary throws KeyNotFoundException.
            Assert.Equal("1234" + culture.NumberFormat.NumberDecimalSeparator + "50", StringHelper.ConvToLangSpecDecStr("Clock", readings));
            Assert.Throws<KeyNotFoundException>(() => StringHelper.ConvToLangSpecDecStr("Memory", readings));
        }
    }
}
