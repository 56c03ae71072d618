namespace NucLedMgr.Arduino.Enums
{
    /// <summary>
    /// The LED zones of the Arduino controller; Error is no zone.
    /// </summary>
    public enum MonsterCoveZone
    {
        Error,
        Skull,
        BottomFront,
        BottomRight,
        BottomLeft
    }
}
