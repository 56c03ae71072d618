namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// LED behaviours as settings. Behaviour sits at index 1 of the power-state (s0) and software
    /// indicators; 0 is solid.
    /// </summary>
    public static class Behavior
    {
        public static ControlItem Solid => new ControlItem(1, 0);
    }
}
