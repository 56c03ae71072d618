/*
 * Lists the device variants that GetNucType can report, with Error set to minus one.
 */
namespace SystemPerformanceMgr.Enums
{
    public enum NucType
    {
        Error = -1,
        Hades,
        Phantom,
        Panther,
        Frost,
        Beast
    }
}
