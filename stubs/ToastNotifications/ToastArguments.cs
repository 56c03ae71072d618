// Stand-in for Microsoft.Toolkit.Uwp.Notifications' ToastArguments: a toast's key=value arguments,
// written as one string "key1=value1;key2=value2", which activation hands back.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastArguments
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        internal void Add(string key, int value)
        {
            _values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static ToastArguments Parse(string argument)
        {
            var arguments = new ToastArguments();
            foreach (string pair in (argument ?? string.Empty).Split(';').Where(p => p.Length > 0))
            {
                int equals = pair.IndexOf('=');
                arguments._values[equals < 0 ? pair : pair.Substring(0, equals)] = equals < 0 ? string.Empty : pair.Substring(equals + 1);
            }
            return arguments;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the toast has no such argument, FormatException when it
        /// is no number.
        /// </summary>
        public int GetInt(string key)
        {
            return int.Parse(_values[key], CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return string.Join(";", _values.Select(v => v.Key + "=" + v.Value));
        }
    }
}
