/*
 * Holds the display state of one on-screen key: its id, LED colour, selection, on/off state, label
 * and the size, margin and border used to draw it. The constructor works out the width from a span
 * multiplier and picks one of two layouts, depending on whether the key is the lower half of a key
 * that spans two rows. Setting On to false replaces the colour with the UI off colour. DeepCopy
 * builds a new instance through the property setters.
 */
using MobileKeyboardLedMgr.Constants;
using Prism.Mvvm;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Models
{
    public class KeyUiData : BindableBase
    {
        #region Constants

        /// <summary>
        /// Base unit for the key height and for each unit of span in the width.
        /// </summary>
        private const int HEIGHT = 25;
        private const int MARGIN = 1;

        #endregion Constants

        #region Fields

        public int _id;
        private Color _ledColor;
        private bool _selected;
        private bool? _on;

        #endregion Fields

        #region Properties

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public Color LedColor
        {
            get { return _ledColor; }
            set { SetProperty(ref _ledColor, value); }
        }

        public bool Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }

        public string Label { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public System.Windows.Thickness Margin { get; set; }

        public System.Windows.Thickness BorderThickness { get; set; }

        public bool? On
        {
            get { return _on; }
            set
            {
                SetProperty(ref _on, value);
                // Only an explicit false overwrites the colour; setting true or null leaves
                // LedColor as it was.
                if (_on == false) LedColor = DefaultColors.OFF_COLOR_UI;
            }
        }

        public bool SecondRow { get; set; }

        #endregion Properties

        #region Constructors

        public KeyUiData(int id, Color ledColor, bool selected, string label, double span, bool on, bool secondRow = false)
        {
            _id = id;
            // Written to the field, not the property, so an off key keeps the ledColor passed in
            // instead of being forced to the off colour.
            _on = on;
            SecondRow = secondRow;

            LedColor = ledColor;
            Selected = selected;
            Width = HEIGHT * span;
            if (span > 1)
            {
                // Adds 2 for each extra span unit, e.g. span 2 gives 25*2 + 2 = 52 and span 1.5
                // gives 37.5 + 1 = 38.5, while span 1 stays 25.
                Width += (2 * (span - 1));
            }
            if (!secondRow)
            {
                Height = HEIGHT;
                Margin = new System.Windows.Thickness(.5);
                BorderThickness = new System.Windows.Thickness(.75);
                Label = label;
            }
            else
            {
                // The lower half of a two-row key is slightly taller, moves up 1.5 through a
                // negative top margin, has no top border and shows no label.
                Height = 27.25;
                Margin = new System.Windows.Thickness(.5, -1.5, .5, .5);
                BorderThickness = new System.Windows.Thickness(0.75, 0, 0.75, 0.75);
                Label = "";
            }
        }

        private KeyUiData()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The initializer runs in order, so On is set after LedColor; when the key is off, the On
        /// setter replaces the copied colour with the off colour.
        /// </summary>
        public KeyUiData DeepCopy()
        {
            return new KeyUiData()
            {
                Id = _id,
                LedColor = Color.FromArgb(_ledColor.A, _ledColor.R, _ledColor.G, _ledColor.B),
                Selected = _selected,
                Label = Label,
                Width = Width,
                Height = Height,
                On = _on
            };
        }

        #endregion Methods
    }
}
