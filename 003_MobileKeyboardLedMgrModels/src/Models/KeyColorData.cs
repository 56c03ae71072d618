using System.Windows.Media;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// The colour of one key of a pattern, by the key's index in the layout (see
    /// KeyboardCapabilities). A key that is not on shows as unlit.
    /// </summary>
    public class KeyColorData
    {
        public int Index { get; }

        public Color SelectedColor { get; set; }

        public bool On { get; set; }

        public KeyColorData(int index, Color selectedColor, bool on)
        {
            Index = index;
            SelectedColor = selectedColor;
            On = on;
        }

        public KeyColorData DeepCopy()
        {
            return new KeyColorData(Index, SelectedColor, On);
        }
    }
}
