using MobileKeyboardLedMgr.Constants;
using MobileKeyboardLedMgr.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// The keyboard preview: one tile per key of the layout, row by row. While editable, a click
    /// paints a key in SelectedColor, or turns it off when it already has that colour; the pattern's
    /// keys take the change.
    /// </summary>
    public class KeyboardUiData : BindableBase
    {
        /// <summary>
        /// Null for a key group's preview, whose painting changes no profile.
        /// </summary>
        private readonly IEventAggregator _events;
        private readonly Dictionary<int, int> _otherHalf = new Dictionary<int, int>();
        private ObservableCollection<KeyColorData> _keys = new ObservableCollection<KeyColorData>();
        private bool _editable;

        public List<List<KeyUiData>> Rows { get; } = new List<List<KeyUiData>>();

        public Color SelectedColor { get; set; }

        public bool Editable
        {
            get { return _editable; }
            set { SetProperty(ref _editable, value); }
        }

        public DelegateCommand<KeyUiData> PaintKey { get; }

        public KeyboardUiData(IEventAggregator events, RGBKeyboardCapabilities keyboardType)
        {
            _events = events;
            foreach (var key in KeyboardCapabilities.GetKeys(keyboardType))
            {
                if (Rows.Count == key.Row)
                {
                    Rows.Add(new List<KeyUiData>());
                }
                Rows[key.Row].Add(new KeyUiData(key.Index, DefaultColors.OFF_COLOR_UI, false, key.Label, key.Span, false, key.Above >= 0));
                if (key.Above >= 0)
                {
                    _otherHalf[key.Above] = key.Index;
                    _otherHalf[key.Index] = key.Above;
                }
            }
            PaintKey = new DelegateCommand<KeyUiData>(Paint);
            _events?.GetEvent<KeyGroupSelectedEvent>().Subscribe(PaintKeyGroup);
        }

        /// <summary>
        /// Shows the keys, which later painting changes; a key the pattern lacks shows as unlit.
        /// </summary>
        public void ApplyPattern(ObservableCollection<KeyColorData> keys)
        {
            _keys = keys;
            foreach (KeyUiData tile in Rows.SelectMany(r => r))
            {
                KeyColorData key = keys.FirstOrDefault(k => k.Index == tile.Id);
                tile.On = key?.On ?? false;
                if (key != null && key.On)
                {
                    tile.LedColor = key.SelectedColor;
                }
            }
        }

        /// <summary>
        /// Greys out every key until the next pattern is shown.
        /// </summary>
        public void DisableAll()
        {
            foreach (KeyUiData tile in Rows.SelectMany(r => r))
            {
                tile.On = null;
            }
        }

        private void Paint(KeyUiData tile)
        {
            if (!Editable || tile?.On == null)
            {
                return;
            }
            bool on = !(tile.On == true && tile.LedColor == SelectedColor);
            var ids = new List<int> { tile.Id };
            if (_otherHalf.TryGetValue(tile.Id, out int otherHalf))
            {
                ids.Add(otherHalf);
            }
            Paint(ids, on);
        }

        /// <summary>
        /// A key group chosen on the page: its keys are lit in SelectedColor, as a click paints one key.
        /// </summary>
        private void PaintKeyGroup(KeyGroup group)
        {
            if (Editable)
            {
                Paint(group.Keys, true);
            }
        }

        private void Paint(List<int> ids, bool on)
        {
            foreach (KeyUiData keyTile in Rows.SelectMany(r => r).Where(t => ids.Contains(t.Id)))
            {
                keyTile.On = on;
                if (on)
                {
                    keyTile.LedColor = SelectedColor;
                }
                KeyColorData key = _keys.FirstOrDefault(k => k.Index == keyTile.Id);
                if (key == null)
                {
                    key = new KeyColorData(keyTile.Id, DefaultColors.OFF_COLOR_UI, false);
                    _keys.Add(key);
                }
                key.On = on;
                key.SelectedColor = keyTile.LedColor;
            }
            _events?.GetEvent<EnableSaveEvent>().Publish();
        }
    }
}
