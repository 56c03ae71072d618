using System.Collections.ObjectModel;
using System.Windows.Media;
using NucLedMgr.Interfaces;
using Prism.Commands;
using Prism.Mvvm;

namespace NucLedMgr.Models
{
    /// <summary>
    /// One colour slot of a picker: the colour chosen, and the colour manager's palettes to choose
    /// from. SelectColor takes a palette colour.
    /// </summary>
    public class ColorPickerData : BindableBase
    {
        protected const string RECENT_COLORS_PROPERTY = "RecentColors";

        protected Color _selectedColor;
        protected IColorManager _colorMgr;

        public ColorPickerData(int index, bool rainbow, IColorManager colorMgr, Color selectedColor)
        {
            Index = index;
            Rainbow = rainbow;
            _colorMgr = colorMgr;
            _selectedColor = selectedColor;
            SelectColor = new DelegateCommand<Color?>(UpdateColor);
        }

        public int Index { get; }

        public bool Rainbow { get; }

        public virtual Color SelectedColor
        {
            get { return _selectedColor; }
            set { SetProperty(ref _selectedColor, value); }
        }

        public ObservableCollection<Color> StandardColors => _colorMgr.StandardColors;

        public ObservableCollection<Color> RecentColors => _colorMgr.RecentColors;

        public DelegateCommand<Color?> SelectColor { get; }

        /// <summary>
        /// The picked colour becomes the slot's colour and the colour manager's current one.
        /// </summary>
        protected virtual void UpdateColor(Color? newColor)
        {
            if (newColor.HasValue)
            {
                SelectedColor = newColor.Value;
                _colorMgr.CurrentColor = newColor.Value;
                RaisePropertyChanged(RECENT_COLORS_PROPERTY);
            }
        }
    }
}
