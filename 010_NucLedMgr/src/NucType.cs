namespace NucLedMgr
{
    /// <summary>
    /// The machine model, read from its product name. Both LED stacks see it here.
    /// </summary>
    public enum NucType
    {
        Error,
        Hades,
        Phantom,
        Panther,
        Frost,
        Beast,
        Dragon
    }
}
