namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// LED behaviours as settings, offered by the detail page's picker: 0 is solid, 1 breathing,
    /// 2 pulsing and 3 strobing. Led.SelectedBehavior writes a picked one into the behaviour
    /// setting of the indicator and power state shown.
    /// </summary>
    public static class Behavior
    {
        public static ControlItem Solid => new BehaviorItem(0);

        public static ControlItem Breathing => new BehaviorItem(1);

        public static ControlItem Pulsing => new BehaviorItem(2);

        public static ControlItem Strobing => new BehaviorItem(3);

        /// <summary>
        /// Matches a behaviour setting of the same value at any index, so the picker shows the
        /// behaviour of whichever power state is shown. Index 1 is the s0 and software behaviour.
        /// </summary>
        private class BehaviorItem : ControlItem
        {
            public BehaviorItem(int value) : base(1, value)
            {
            }

            public override bool Equals(object obj) => obj is ControlItem item && item.Value == Value;

            public override int GetHashCode() => Value;
        }
    }
}
