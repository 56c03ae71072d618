/*
 * Identifies which SDK supplies feature data; Unknown means none is usable.
 */
namespace FeatureMgr.Enums
{
    public enum SdkType
    {
        Unknown = -1,
        Intel = 0,
        Uniwill = 1
    }
}
