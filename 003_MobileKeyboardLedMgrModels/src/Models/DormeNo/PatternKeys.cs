using MobileKeyboardLedMgr.Constants;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models.DormeNo
{
    /// <summary>
    /// Builds the preview keys of the presets; a key two rows tall takes its upper half's colour.
    /// </summary>
    internal static class PatternKeys
    {
        /// <summary>
        /// Every key of the layout, lit in the colour given for it, or unlit for null.
        /// </summary>
        internal static ObservableCollection<KeyColorData> Generate(RGBKeyboardCapabilities keyboardType, Func<KeyboardCapabilities.Key, Color?> colorOf)
        {
            var keys = new ObservableCollection<KeyColorData>(KeyboardCapabilities.GetKeys(keyboardType)
                .Select(k => new KeyColorData(k.Index, colorOf(k) ?? DefaultColors.OFF_COLOR_UI, colorOf(k) != null)));
            return PresetPatternsKC.UpdateMultiRowKeys(keyboardType, keys);
        }

        /// <summary>
        /// The colours in even bands: columns for Right and Left, rows for Up and Down, rows from the
        /// bottom for any other direction. No colours leaves every key unlit.
        /// </summary>
        internal static ObservableCollection<KeyColorData> Bands(RGBKeyboardCapabilities keyboardType, List<Color> colors, RGBKeyboardDirection direction)
        {
            const int rows = PresetPatternsKC.KEYBOARD_ROW_COUNT_KC;
            const int columns = KeyboardCapabilities.BUFFER_COLUMNS;
            return Generate(keyboardType, k =>
            {
                if (colors.Count == 0)
                {
                    return null;
                }
                int band = direction switch
                {
                    RGBKeyboardDirection.Right => k.Column * colors.Count / columns,
                    RGBKeyboardDirection.Left => (columns - 1 - k.Column) * colors.Count / columns,
                    RGBKeyboardDirection.Direction_Down => k.Row * colors.Count / rows,
                    _ => (rows - 1 - k.Row) * colors.Count / rows
                };
                return colors[band];
            });
        }
    }
}
