/*
 * Adapts a Unity container to the suite's service provider. Plain lookups go straight to Resolve.
 * Calls that carry IObjectOverride values first turn them into Unity resolver overrides, then pass
 * those to Resolve or ResolveAll. Teardown disposes the wrapped container, and a guard makes any
 * repeated call do nothing.
 */
using System;
using System.Collections.Generic;
using Unity;
using Unity.Resolution;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

internal sealed class ServiceProvider : IServiceProvider
{
    private readonly IUnityContainer unityContainer;
    /// <summary>
    /// Set on the first Dispose call and never cleared.
    /// </summary>
    private bool disposed;

    public ServiceProvider(IUnityContainer unityContainer)
    {
        this.unityContainer = unityContainer;
    }

    private void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;

            if (disposing)
            {
                unityContainer.Dispose();
            }
        }
    }

    public object GetService(Type serviceType)
    {
        object res = unityContainer.Resolve(serviceType);
        return res;
    }

    /// <summary>
    /// Keeps the input order. Each DependencyOverride becomes a Unity DependencyOverride keyed by
    /// type, and each ConstructorParameterOverride becomes a ParameterOverride keyed by name. Any
    /// other IObjectOverride is silently dropped, and an empty array gives an empty override array.
    /// </summary>
    private ResolverOverride[] GetResolverOverrides(IObjectOverride[] objectOverrides)
    {
        var resolverOverrides = new List<ResolverOverride>();

        foreach (var objectOverride in objectOverrides)
        {
            if (objectOverride is DependencyOverride dependencyOverride)
            {
                var resolverOverride = new Unity.Resolution.DependencyOverride(
                    dependencyOverride.OverrideType,
                    dependencyOverride.Implementation);
                resolverOverrides.Add(resolverOverride);
            }
            else if (objectOverride is ConstructorParameterOverride paramOverride)
            {
                var resolverOverride = new ParameterOverride(
                    paramOverride.ParamterName,
                    paramOverride.Implementation);
                resolverOverrides.Add(resolverOverride);
            }
        }

        return resolverOverrides.ToArray();
    }

    public object GetService(Type serviceType, string key, params IObjectOverride[] objectOverrides)
    {
        var convertedOverrides = GetResolverOverrides(objectOverrides);

        // The key is passed as Unity's registration name, so null asks for the unnamed
        // registration.
        var res = unityContainer.Resolve(serviceType, key, convertedOverrides);
        return res;
    }

    /// <summary>
    /// Resolves every registration of the type with the overrides, as GetAllServices&lt;T&gt; does;
    /// ResolveAll takes no key.
    /// </summary>
    public object GetAllServices(Type serviceType, string key, params IObjectOverride[] objectOverrides)
    {
        var convertedOverrides = GetResolverOverrides(objectOverrides);

        var res = unityContainer.ResolveAll(serviceType, convertedOverrides);
        return res;
    }

    /// <summary>
    /// The public way into Dispose(true); ServiceProvider has no public Dispose, so the container
    /// is disposed only through this call.
    /// </summary>
    public void Teardown()
    {
        Dispose(true);
    }

    public IEnumerable<T> GetAllServices<T>(params IObjectOverride[] objectOverrides)
    {
        var convertedOverrides = GetResolverOverrides(objectOverrides);

        return unityContainer.ResolveAll<T>(convertedOverrides);
    }
}
