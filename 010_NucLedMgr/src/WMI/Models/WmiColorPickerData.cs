using System;
using System.Windows.Media;
using NucLedMgr.Interfaces;
using NucLedMgr.Models;

namespace NucLedMgr.WMI.Models
{
    /// <summary>
    /// A colour slot of a chassis LED. A picked colour goes to the LED through colorChanged; the
    /// placeholder shows another power state's colour.
    /// </summary>
    public class WmiColorPickerData : ColorPickerData
    {
        private readonly Action<Color> _colorChanged;
        private Color _placeholderColor;

        public WmiColorPickerData(int index, bool rainbow, bool gradient, IColorManager colorMgr, Color selectedColor, Action<Color> colorChanged) :
            base(index, rainbow, colorMgr, selectedColor)
        {
            Gradient = gradient;
            _colorChanged = colorChanged;
        }

        public bool Gradient { get; }

        public Color PlaceholderColor
        {
            get { return _placeholderColor; }
            set { SetProperty(ref _placeholderColor, value); }
        }

        protected override void UpdateColor(Color? newColor)
        {
            base.UpdateColor(newColor);
            if (newColor.HasValue)
            {
                _colorChanged(newColor.Value);
            }
        }
    }
}
