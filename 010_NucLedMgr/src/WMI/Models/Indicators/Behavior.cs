namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// LED behaviours as settings. Behaviour sits at index 1 of the power-state (s0) and software
    /// indicators; 0 is solid, 1 breathing, 2 pulsing and 3 strobing.
    /// </summary>
    public static class Behavior
    {
        public static ControlItem Solid => new ControlItem(1, 0);

        public static ControlItem Breathing => new ControlItem(1, 1);

        public static ControlItem Pulsing => new ControlItem(1, 2);

        public static ControlItem Strobing => new ControlItem(1, 3);
    }
}
