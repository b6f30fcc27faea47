/*
 * Holds one scope's container, registration collection and factory, plus links to its parent scope
 * and parent provider (null at the root). Child scopes are made through the factory, and the
 * provider comes from BuildServiceProvider.
 */
using System;
using Unity;
using Unity.Resolution;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

public abstract class ServiceScopeBase : IServiceScope
{
    private readonly IUnityContainer unityContainer;
    protected readonly IServiceScopeFactory scopeFactory;
    protected readonly ServiceCollection services;

    public abstract string Name { get; }

    public ServiceScopeBase(IUnityContainer unityContainer, ServiceCollection serviceCollection,
                            IServiceScopeFactory scopeFactory, IServiceProvider parentProvider, IServiceScope parentScope)
    {
        this.unityContainer = unityContainer;
        this.services = serviceCollection;

        this.Parent = parentScope;
        this.ParentProvider = parentProvider;
        this.scopeFactory = scopeFactory;
    }

    public IServiceCollection Services => services;

    /// <summary>
    /// Parent scope, or <see langword="null"/> if it is a root scope.
    /// </summary>
    internal IServiceScope Parent { get; }
    public IServiceProvider ParentProvider { get; }

    public IServiceProvider CreateChildScope<TChildScope>(Action<IServiceScope<TChildScope>> registerScope) => this.scopeFactory.CreateScope(this, registerScope);

    /// <summary>
    /// The collection is locked on every call, before its provider is returned.
    /// </summary>
    public IServiceProvider BuildServiceProvider()
    {
        services.LockRegistrations();
        return services.ServiceProvider;
    }
    /// <summary>
    /// Disposes the container this scope was built with; for a child scope that is its child
    /// container.
    /// </summary>
    public void Dispose()
    {
        unityContainer.Dispose();
    }
}
