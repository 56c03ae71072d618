/*
 * Read-only copy of a colour slot, written to and read from profile files.
 */
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Models.Profiles
{
    /// <summary>
    /// A colour slot as a profile file holds it.
    /// </summary>
    public class SerializableColorPickerColors
    {
        public int Index { get; }

        public Color SelectedColor { get; }

        public bool Selected { get; }

        public bool Enabled { get; }

        public SerializableColorPickerColors(ColorPickerColors color)
            : this(color.Index, color.SelectedColor, color.Selected, color.Enabled)
        {
        }

        /// <summary>
        /// Newtonsoft.Json calls this private constructor on load, matching its parameter names to
        /// the property names, so the get-only properties can still be filled.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        private SerializableColorPickerColors(int index, Color selectedColor, bool selected, bool enabled)
        {
            Index = index;
            SelectedColor = selectedColor;
            Selected = selected;
            Enabled = enabled;
        }
    }
}
