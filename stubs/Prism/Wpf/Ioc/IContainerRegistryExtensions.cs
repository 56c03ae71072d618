// Stand-in for Prism's navigation registration: a view is registered as object under its
// navigation name, which is how the regions resolve it.
namespace Prism.Ioc
{
    public static class IContainerRegistryExtensions
    {
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null)
            => containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
    }
}
