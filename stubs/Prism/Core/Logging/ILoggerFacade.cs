// Stand-in for Prism's logging facade.
namespace Prism.Logging
{
    /// <summary>
    /// Prism also has Debug, Warn.
    /// </summary>
    public enum Category
    {
        Exception,
        Info
    }

    public enum Priority
    {
        High,
        Medium
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
