/*
 * Renders message text containing [text](uri) links into a WPF TextBlock, with working hyperlinks,
 * and reformats invariant-culture decimal strings for the OS locale. Splitting yields a repeating
 * pattern of plain text, link text and URI, and the TextBlock extension builds inlines from it.
 * Clicked links are opened through the shell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using Infrastructure.Constants.Localization;
using Prism.Logging;

namespace Infrastructure.Utilities
{
    public static class StringHelper
    {
        public static string[] SplitHyperlinkSupportedStr(string str)
        {
            // Regex.Split keeps captured groups in its result, so "Go [here](u) now" gives "Go ",
            // "here", "u", " now". Every link therefore adds two entries after the text before it.
            Regex rx = new Regex(@"\[(.*?)\]\((.*?)\)");
            return rx.Split(str);
        }

        public static void MakeMsgSupportHyperlinks(this TextBlock tb, string msg, ILoggerFacade logger = null)
        {
            // Literal backslash-n pairs in the message become real line breaks before splitting.
            string[] results = StringHelper.SplitHyperlinkSupportedStr(msg.Replace("\\n", "\n")); 
            string hyperlink_name = string.Empty;
            int count = 0;

            tb.Inlines.Clear();
            
            foreach (var result in results)
            {
                // The position modulo 3 gives each piece's role: 0 is plain text, 1 is link text
                // held until the next piece, and 2 is the URI that completes the link.
                switch (count++ % 3)
                {
                    case 0: tb.Inlines.Add(result);
                        break;

                    case 1: hyperlink_name = result;
                        break;

                    case 2:
                        try
                        {
                            var link = new Hyperlink();
                            link.Inlines.Add(hyperlink_name);
                            // The Uri constructor throws on text that is not a valid absolute URI.
                            // The catch then shows the link text as plain text and logs the
                            // exception.
                            link.NavigateUri = new Uri(result);
                            link.RequestNavigate += OnHyperlinkRequestNavigate;
                            tb.Inlines.Add(link);
                        }
                        catch (Exception ex)
                        {
                            tb.Inlines.Add(hyperlink_name);
                            logger?.Log(ex.ToString(), Category.Exception, Priority.High);
                        }
                        break;
                }
            }
        }

        private static void OnHyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the address with the shell's default handler and marks the event handled, so
            // WPF does no navigation of its own.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        public static string ConvToLangSpecDecStr(string key, Dictionary<string, string> lookupDic)
        {
            // Throws KeyNotFoundException when the key is absent.
            return ConvToLangSpecDecStr(lookupDic[key]);
        }

        public static string ConvToLangSpecDecStr(string strValue)
        {
            string userLocale = SupportedLocales.GetOsLocale();
            CultureInfo localCulture = new CultureInfo(userLocale, false);
            // decimal.Parse throws FormatException unless the text uses invariant notation. For
            // example, "1234.5" becomes "1234,5" under a locale that uses a comma decimal
            // separator. Format "G" adds no group separators.
            NumberFormatInfo userNumberFormatInfo = localCulture.NumberFormat;

            // Parse with the invariant culture and format to the system culture locale
            return decimal.Parse(strValue, CultureInfo.InvariantCulture).ToString("G", userNumberFormatInfo);
        }

    }
}
