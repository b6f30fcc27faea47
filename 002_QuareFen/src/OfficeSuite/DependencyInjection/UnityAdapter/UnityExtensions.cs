/*
 * Registers the collection, and its provider under both the suite's IServiceProvider and
 * System.IServiceProvider, as container-controlled instances, so either interface resolves to the
 * same object in that container.
 */
using Unity;
using Unity.Lifetime;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

public static class UnityExtensions
{
    internal static ServiceCollection AddServiceProviderAdapter(this IUnityContainer container)
    {
        var collection = new ServiceCollection(container);

        container.RegisterInstance<IServiceCollection>(collection, new ContainerControlledLifetimeManager());
        container.RegisterInstance<IServiceProvider>(collection.ServiceProvider, new ContainerControlledLifetimeManager());
        container.RegisterInstance<System.IServiceProvider>(collection.ServiceProvider, new ContainerControlledLifetimeManager());

        return collection;
    }
}
