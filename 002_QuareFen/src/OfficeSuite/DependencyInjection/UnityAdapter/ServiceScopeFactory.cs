/*
 * Creates the root scope on a new or given Unity container, and builds child scopes on child
 * containers. Each container gets its own service collection through AddServiceProviderAdapter,
 * and its factory is then resolved from that same container, so every scope level has a factory
 * tied to its own container. A child scope goes to the caller's callback for registration, and the
 * caller gets back the child collection's provider.
 */
using System;
using Unity;
using Unity.Resolution;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

public static class ServiceScope
{
    public static ApplicationServiceScope CreateApplicationScope()
    {
        var container = new UnityContainer();

        // Points the process-wide CommonServiceLocator at this new container; a later call
        // replaces it.
        CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => new Unity.ServiceLocation.UnityServiceLocator(container));

        return CreateApplicationScope(container);
    }

    public static ApplicationServiceScope CreateApplicationScope(IUnityContainer container)
    {
        var collection = container.AddServiceProviderAdapter();

        var scopeFactory = container.Resolve<IServiceScopeFactory>();

        return new ApplicationServiceScope(container, collection, scopeFactory);
    }
}

internal class ServiceScopeFactory : IServiceScopeFactory
{
    private readonly IUnityContainer unityContainer;

    public ServiceScopeFactory(IUnityContainer unityContainer, IServiceProvider provider)
    {
        this.unityContainer = unityContainer;
        CurrentProvider = provider;
    }

    public IServiceProvider CurrentProvider { get; }

    private (ServiceCollection Collection, IServiceScopeFactory ScopeFactory, IUnityContainer Container) CreateChildServiceCollection()
    {
        var childContainer = unityContainer.CreateChildContainer();

        var collection = childContainer.AddServiceProviderAdapter();

        var scopeFactory = childContainer.Resolve<IServiceScopeFactory>();

        return (collection, scopeFactory, childContainer);
    }

    public IServiceProvider CreateScope<T>(IServiceScope currentScope, Action<IServiceScope<T>> registerScope)
    {
        var (collection, scopeFactory, childContainer) = CreateChildServiceCollection();

        var scope = new ServiceScope<T>(childContainer, collection, scopeFactory, CurrentProvider, currentScope);
        // The callback runs before the provider is returned, so its registrations on the child
        // scope are in place by then.
        registerScope(scope);

        return collection.ServiceProvider;
    }
}
