using Newtonsoft.Json;

namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// One setting of an indicator: its position in the indicator's settings and its value, sent
    /// to the LED service as one byte each.
    /// </summary>
    public class ControlItem
    {
        public ControlItem(int index, int value) : this(index, value, false)
        {
        }

        [JsonConstructor]
        public ControlItem(int index, int value, bool selected)
        {
            Index = index;
            Value = value;
            Selected = selected;
        }

        public int Index { get; }

        public int Value { get; set; }

        public bool Selected { get; }
    }
}
