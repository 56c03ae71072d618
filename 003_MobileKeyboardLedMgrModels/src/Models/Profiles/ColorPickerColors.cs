/*
 * Represents one colour slot in a pattern's colour picker: its index, colour, selection and
 * editing state, the effect it belongs to, and the commands the view binds to. A colour picked
 * from a swatch through SelectColor or from the Windows Forms dialog through OpenColorPicker sets
 * SelectedColor. It then publishes UpdateColorFromColorPickerEvent carrying this slot. Selecting a
 * slot or running ToggleColor publishes ToggleColorEvent instead. Selected and Enabled are kept
 * equal: setting either one updates the other's backing field.
 */
using MobileKeyboardLedMgr.Events;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;
using ColorDialog = System.Windows.Forms.ColorDialog; // Needed to ensure Windows Forms.ColorDialog is used for color picking

namespace MobileKeyboardLedMgr.Models.Profiles
{
    /// <summary>
    /// OptIn limits JSON to the members marked JsonProperty: Index, SelectedColor, Selected and
    /// Enabled. Effect, the commands and the colour lists are not serialized.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ColorPickerColors: BindableBase
    {

        #region Fields

        /// <summary>
        /// Used to publish both events; DeepCopy passes the same aggregator to the copy.
        /// </summary>
        protected readonly IEventAggregator _events;
        private int _index;
        private bool _selected;
        private RGBKeyboardEffect _effect;
        private bool _enabled;
        private DelegateCommand<Color?> _selectColor;
        private DelegateCommand _openColorPicker;
        private DelegateCommand _toggleColor;

        protected Color _selectedColor;

        #endregion Fields

        #region Properties

        [JsonProperty]
        public int Index
        {
            get { return _index; }
            // The setter is private, so Index is fixed by the constructor.
            private set { SetProperty(ref _index, value); }
        }

        [JsonProperty]
        public virtual Color SelectedColor { 
            get { return _selectedColor; } 
            set { SetProperty(ref _selectedColor, value); }
        }

        [JsonProperty]
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // After storing the value, the setter always publishes ToggleColorEvent, even when
                // the value did not change, and then copies the value into Enabled.
                SetProperty(ref _selected, value);
                ToggleCurrentColor();
                Enabled = value;
            }
        }

        public RGBKeyboardEffect Effect
        {
            get { return _effect; }
            set { SetProperty(ref _effect, value); }
        }

        /// <summary>
        /// Decides whether the slot can be picked from its index and effect. In stack mode slots 0
        /// and 1 are fixed; in every other effect only slot 0 is. For example, index 1 gives false
        /// under KEYBOARD_MODE_STACK and true under any other effect.
        /// </summary>
        public bool IsSelectable
        {
            get
            {
                bool isSelectable = true;

                if (_effect == RGBKeyboardEffect.KEYBOARD_MODE_STACK)
                {
                    switch (_index)
                    {
                        case 0: isSelectable = false; break;
                        case 1: isSelectable = false; break;

                        default: isSelectable = true; break;
                    }
                }
                else
                {
                    if (_index == 0)
                    {
                        isSelectable = false;
                    }
                    else
                    {
                        isSelectable = true;
                    }
                }
                
                return isSelectable;
            }
        }

        [JsonProperty]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                SetProperty(ref _enabled, value);
                // Writes _selected directly and raises the notification by hand. Going through the
                // Selected property would call back into Enabled without end and would publish
                // ToggleColorEvent again.
                this._selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        public DelegateCommand<Color?> SelectColor
        {
            get { return _selectColor; }
            set { SetProperty(ref _selectColor, value); }
        }

        /// <summary>
        /// Passed in by reference; DeepCopy hands the same instances to the copy, so slots and
        /// copies share these lists.
        /// </summary>
        public ObservableCollection<Color> StandardColors { get; private set; }

        public ObservableCollection<Color> RecentColors { get; private set; }

        public DelegateCommand OpenColorPicker
        {
            get { return _openColorPicker; }
            set { SetProperty(ref _openColorPicker, value); }
        }

        public DelegateCommand ToggleColor
        {
            get { return _toggleColor; }
            set { SetProperty(ref _toggleColor, value); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Assigns the fields directly, bypassing the setters, so constructing a slot publishes no
        /// event and raises no change notification.
        /// </summary>
        public ColorPickerColors(IEventAggregator events, int index, Color selectedColor, RGBKeyboardEffect effect, 
            ObservableCollection<Color> standardColors, ObservableCollection<Color> recentColors, bool editingEnabled, bool selected)
        {
            _events = events;
            _index = index;
            _selectedColor = selectedColor;
            _enabled = editingEnabled;
            _selected = selected;
            _effect = effect;

            _selectColor = new DelegateCommand<Color?>(UpdateColor);
            _openColorPicker = new DelegateCommand(SelectFromColorPicker);
            _toggleColor = new DelegateCommand(ToggleCurrentColor);

            StandardColors = standardColors;
            RecentColors = recentColors;
        }

        /// <summary>
        /// Copies the colour value, but shares the event aggregator and both colour lists with the
        /// original.
        /// </summary>
        public ColorPickerColors DeepCopy()
        {
            return new ColorPickerColors(_events, _index, Color.FromArgb(_selectedColor.A, _selectedColor.R, _selectedColor.G, _selectedColor.B),
                _effect, StandardColors, RecentColors, _enabled, _selected);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Enabled = false also clears _selected and raises Selected, but publishes no
        /// ToggleColorEvent, unlike setting Selected.
        /// </summary>
        public void Deselect()
        {
            _selected = false;
            Enabled = false;
        }

        public void Select()
        {
            _selected = true;
            Enabled = true;
        }

        /// <summary>
        /// A null parameter is ignored. The colour is stored before the event is published, so
        /// subscribers read the new value from the slot. The RecentColors notification comes after
        /// the publish.
        /// </summary>
        protected virtual void UpdateColor(Color? newColor)
        {
            if (newColor == null) return;

            SelectedColor = (Color)newColor;

            _events.GetEvent<UpdateColorFromColorPickerEvent>().Publish(this); // Send this to observers.
            RaisePropertyChanged("RecentColors");
        }

        private void SelectFromColorPicker()
        {
            // The Windows Forms dialog works with System.Drawing.Color, so the colour is converted
            // both ways channel by channel, including alpha. The using block disposes the dialog;
            // Cancel publishes nothing.
            using (var newColor = new ColorDialog
            {
                FullOpen = true,
                Color = System.Drawing.Color.FromArgb(SelectedColor.A, SelectedColor.R, SelectedColor.G, SelectedColor.B)
            })
            {
                if (newColor.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                var color = newColor.Color;
                UpdateColor(Color.FromArgb(color.A, color.R, color.G, color.B));
            }
        }

        /// <summary>
        /// Shared by the Selected setter and the ToggleColor command; subscribers receive this
        /// slot.
        /// </summary>
        private void ToggleCurrentColor()
        {
            _events.GetEvent<ToggleColorEvent>().Publish(this);
        }

        /// <summary>
        /// Wraps this slot in its serializable form.
        /// </summary>
        public SerializableColorPickerColors GetSerializableColorPickerColors() { return new SerializableColorPickerColors(this); }

        #endregion Methods
    }
}
