namespace NucSoftwareStudio.Interfaces
{
    /// <summary>
    /// Hosts the pipe service through which a second start asks this instance to show its window.
    /// </summary>
    public interface ISeltezaAppServiceManager
    {
    }
}
