/*
 * Typed shortcuts over IServiceProvider. Each one forwards to the provider's own lookup, passes a
 * null key where none is given, and casts the result to T, so a resolved object of another type
 * fails with InvalidCastException at the cast.
 */
using System;
using System.Collections.Generic;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

public static class ServiceProviderExtensions
{
    public static T GetService<T>(this IServiceProvider serviceProvider)
        => (T)serviceProvider.GetService(typeof(T));

    public static IEnumerable<T> GetAllServices<T>(this IServiceProvider serviceProvider, params IObjectOverride[] objectOverrides)
        => serviceProvider.GetAllServices<T>(objectOverrides);

    public static T GetService<T>(this IServiceProvider serviceProvider, string key, params IObjectOverride[] objectOverrides) => (T)serviceProvider.GetService(typeof(T), key, objectOverrides);

    public static T GetService<T>(this IServiceProvider serviceProvider, params IObjectOverride[] objectOverrides) => (T)serviceProvider.GetService(typeof(T), null, objectOverrides);

    public static object GetService(this IServiceProvider serviceProvider, Type serviceType, params IObjectOverride[] objectOverrides)
        => serviceProvider.GetService(serviceType, null, objectOverrides);
}
