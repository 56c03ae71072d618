using MobileKeyboardLedMgr.Models.KeyMaps.ISO;
using MobileKeyboardLedMgr.Models.KeyMaps.JIS;
using MobileKeyboardLedMgr.Models.KeyMaps.US;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Constants
{
    /// <summary>
    /// The keys of each layout, read from its key map. Keys are numbered row by row from the top
    /// left; a key two rows tall is two keys, the lower one in the row below.
    /// </summary>
    public static class KeyboardCapabilities
    {
        /// <summary>
        /// The keyboard's per-key buffer is 6 rows of 21: a key's slot is its row times 21 plus its
        /// place in the row.
        /// </summary>
        public const int BUFFER_COLUMNS = 21;

        /// <summary>
        /// One key: Above is the index of the key whose lower half this is, or -1.
        /// </summary>
        internal struct Key
        {
            public int Index;
            public int Row;
            public int Column;
            public string Label;
            public double Span;
            public int Above;
        }

        /// <summary>
        /// A row of a key map lists its keys as "label", "label:span", or "^n" for the lower half of
        /// the key at place n of the row above.
        /// </summary>
        internal static List<Key> GetKeys(RGBKeyboardCapabilities keyboardType)
        {
            string[] rows = keyboardType switch
            {
                RGBKeyboardCapabilities.KEYBOARD_COLOR_ISO => KeyMapIso.ROWS,
                RGBKeyboardCapabilities.KEYBOARD_COLOR_JIS => KeyMapJis.ROWS,
                _ => KeyMapUS.ROWS
            };
            var keys = new List<Key>();
            int firstInRow = 0;
            for (int row = 0; row < rows.Length; row++)
            {
                string[] tokens = rows[row].Split(' ');
                for (int column = 0; column < tokens.Length; column++)
                {
                    var key = new Key { Index = firstInRow + column, Row = row, Column = column, Label = tokens[column], Span = 1, Above = -1 };
                    int colon = key.Label.LastIndexOf(':');
                    if (key.Label.StartsWith("^") && int.TryParse(key.Label.Substring(1), out int above))
                    {
                        Key upper = keys.First(k => k.Row == row - 1 && k.Column == above);
                        key.Above = upper.Index;
                        key.Span = upper.Span;
                    }
                    else if (colon > 0 && double.TryParse(key.Label.Substring(colon + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double span))
                    {
                        key.Label = key.Label.Substring(0, colon);
                        key.Span = span;
                    }
                    keys.Add(key);
                }
                firstInRow += tokens.Length;
            }
            return keys;
        }

        /// <summary>
        /// Each key two rows tall, by its upper index, with the index of its lower half.
        /// </summary>
        public static Dictionary<int, List<int>> GetMultiRowKeys(RGBKeyboardCapabilities keyboardType)
        {
            return GetKeys(keyboardType).Where(k => k.Above >= 0).GroupBy(k => k.Above).ToDictionary(g => g.Key, g => g.Select(k => k.Index).ToList());
        }

        public static int GetFirstKeyInRow(RGBKeyboardCapabilities keyboardType, int row)
        {
            return GetKeys(keyboardType).First(k => k.Row == row).Index;
        }

        public static int GetLastKeyInRow(RGBKeyboardCapabilities keyboardType, int row)
        {
            return GetKeys(keyboardType).Last(k => k.Row == row).Index;
        }

        /// <summary>
        /// The buffer slot of a key; none for an index the layout does not have.
        /// </summary>
        internal static List<int> GetBufferIndices(RGBKeyboardCapabilities keyboardType, int keyIndex)
        {
            return GetKeys(keyboardType).Where(k => k.Index == keyIndex).Select(k => k.Row * BUFFER_COLUMNS + k.Column).ToList();
        }
    }
}
