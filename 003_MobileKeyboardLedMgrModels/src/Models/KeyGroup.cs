using MobileKeyboardLedMgr.Constants;
using MobileKeyboardLedMgr.Events;
using MobileKeyboardLedMgr.Models.DormeNo;
using Prism.Commands;
using Prism.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// A named set of keys, chosen by painting them in the group's own preview.
    /// </summary>
    public class KeyGroup
    {
        private readonly IEventAggregator _events;
        private readonly RGBKeyboardCapabilities _keyboardType;
        private readonly ObservableCollection<KeyColorData> _keys;
        private Color _color;

        public string Name { get; set; }

        public KeyboardUiData KeyboardUiData { get; }

        /// <summary>
        /// The colour the group's preview paints with.
        /// </summary>
        public Color SelectedColor
        {
            set
            {
                _color = value;
                KeyboardUiData.SelectedColor = value;
            }
        }

        /// <summary>
        /// The indexes of the keys in the group.
        /// </summary>
        public List<int> Keys => _keys.Where(k => k.On).Select(k => k.Index).ToList();

        /// <summary>
        /// Chosen in the page's list: the keyboard preview paints the group's keys.
        /// </summary>
        public DelegateCommand Select { get; }

        public KeyGroup(IEventAggregator events, RGBKeyboardCapabilities keyboardType, string name, Color color, List<int> keys = null)
        {
            _events = events;
            _keyboardType = keyboardType;
            _color = color;
            Name = name;
            _keys = MonocolorPattern.Generate(keyboardType, DefaultColors.OFF_COLOR_UI, false);
            foreach (KeyColorData key in _keys.Where(k => keys != null && keys.Contains(k.Index)))
            {
                key.On = true;
                key.SelectedColor = color;
            }
            KeyboardUiData = new KeyboardUiData(null, keyboardType) { SelectedColor = color };
            KeyboardUiData.ApplyPattern(_keys);
            Select = new DelegateCommand(() => _events.GetEvent<KeyGroupSelectedEvent>().Publish(this));
        }

        public KeyGroup DeepCopy()
        {
            return new KeyGroup(_events, _keyboardType, Name, _color, Keys);
        }
    }
}
