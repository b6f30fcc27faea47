/*
 * Gives the service collection one overload per registration shape for each of three lifetimes
 * (hierarchical, singleton and transient) and sends every one of them to the same six-argument Add
 * call. The arguments keep a fixed order: service type, implementation type, instance, lifetime,
 * factory, key. Overloads differ only in which slots they fill and which they leave null. A change
 * to how a shape is registered belongs in Add, while a change here only reroutes arguments. Each
 * overload returns what Add returns, so registrations can be chained.
 */
using System;
using Unity.Extension;
namespace OfficeSuite.DependencyInjection;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Maps an abstraction to a concrete type given as Type values; with no factory or instance,
    /// Add is left to build the object. The key defaults to null, as in every overload here.
    /// </summary>
    public static IServiceCollection AddHierarchical(this IServiceCollection services, Type serviceType, Type implementationType, string key = null)
        => services.Add(serviceType, implementationType, null, RegistrationLifetime.Hierarchical, null, key);

    /// <summary>
    /// Same mapping as the overload above, but Add also gets a factory that receives an
    /// IServiceProvider. Both types still go in, so the registration keeps the abstraction next to
    /// the factory.
    /// </summary>
    public static IServiceCollection AddHierarchical(this IServiceCollection services, Type serviceType, Type implementationType, Func<IServiceProvider, object> implementation, string key = null)
        => services.Add(serviceType, implementationType, null, RegistrationLifetime.Hierarchical, implementation, key);

    /// <summary>
    /// Factory registration without an abstraction: the service-type slot is null and the given
    /// type fills the implementation slot.
    /// </summary>
    public static IServiceCollection AddHierarchical(this IServiceCollection services, Type implementationType, Func<IServiceProvider, object> implementation, string key = null)
        => services.Add(null, implementationType, null, RegistrationLifetime.Hierarchical, implementation, key);

    /// <summary>
    /// Generic form of the type-to-type mapping. The constraint TImplementation : class, TService
    /// makes the compiler reject an implementation that cannot be assigned to the service type,
    /// which the Type-based overloads cannot check.
    /// </summary>
    public static IServiceCollection AddHierarchical<TService, TImplementation>(this IServiceCollection services, string key = null)
        where TService : class
        where TImplementation : class, TService
        => services.Add(typeof(TService), typeof(TImplementation), null, RegistrationLifetime.Hierarchical, null, key);

    /// <summary>
    /// Despite its parameter name, the single type goes into the implementation slot with a null
    /// service type, the same shape as the generic AddHierarchical&lt;TService&gt; below.
    /// </summary>
    public static IServiceCollection AddHierarchical(this IServiceCollection services, Type serviceType, string key = null)
        => services.Add(null, serviceType, null, RegistrationLifetime.Hierarchical, null, key);

    public static IServiceCollection AddHierarchical<TService>(this IServiceCollection services, string key = null)
        where TService : class
        => services.Add(null, typeof(TService), null, RegistrationLifetime.Hierarchical, null, key);

    public static IServiceCollection AddHierarchical<TService>(this IServiceCollection services, Func<IServiceProvider, TService> implementation, string key = null)
        where TService : class
        => services.Add(null, typeof(TService), null, RegistrationLifetime.Hierarchical, implementation, key);

    /// <summary>
    /// Singleton overloads match the hierarchical ones argument for argument; only the lifetime
    /// value passed to Add changes.
    /// </summary>
    public static IServiceCollection AddSingleton(this IServiceCollection services, Type serviceType, Type implementationType, string key = null)
        => services.Add(serviceType, implementationType, null, RegistrationLifetime.Singleton, null, key);

    public static IServiceCollection AddSingleton(this IServiceCollection services, Type serviceType, Type implementationType, Func<IServiceProvider, object> implementation, string key = null)
        => services.Add(serviceType, implementationType, null, RegistrationLifetime.Singleton, implementation, key);

    public static IServiceCollection AddSingleton(this IServiceCollection services, Type implementationType, Func<IServiceProvider, object> implementation, string key = null)
        => services.Add(null, implementationType, null, RegistrationLifetime.Singleton, implementation, key);

    public static IServiceCollection AddSingleton<TService, TImplementation>(this IServiceCollection services, string key = null)
        where TService : class
        where TImplementation : class, TService
        => services.Add(typeof(TService), typeof(TImplementation), null, RegistrationLifetime.Singleton, null, key);

    public static IServiceCollection AddSingleton(this IServiceCollection services, Type implementationType, string key = null)
        => services.Add(null, implementationType, null, RegistrationLifetime.Singleton, null, key);

    public static IServiceCollection AddSingleton<TService>(this IServiceCollection services, string key = null)
        where TService : class
        => services.Add(null, typeof(TService), null, RegistrationLifetime.Singleton, null, key);

    public static IServiceCollection AddSingleton<TService>(this IServiceCollection services, Func<IServiceProvider, TService> implementation, string key = null)
        where TService : class
        => services.Add(null, typeof(TService), null, RegistrationLifetime.Singleton, implementation, key);

    /// <summary>
    /// Only the instance overloads fill the third slot: the object goes to Add with no factory and
    /// always with singleton lifetime, since the transient and hierarchical groups have no instance
    /// overloads.
    /// </summary>
    public static IServiceCollection AddSingleton(this IServiceCollection services, Type implementationType, object implementationInstance, string key = null)
        => services.Add(null, implementationType, implementationInstance, RegistrationLifetime.Singleton, null, key);

    /// <summary>
    /// Registers under the static type TService, not the runtime type of the instance, so a derived
    /// object passed as its base type is registered as the base.
    /// </summary>
    public static IServiceCollection AddSingleton<TService>(this IServiceCollection services, TService implementationInstance, string key = null)
        where TService : class
        => services.Add(null, typeof(TService), implementationInstance, RegistrationLifetime.Singleton, null, key);

    /// <summary>
    /// Transient overloads repeat the same shapes once more with RegistrationLifetime.Transient,
    /// keeping the hierarchical argument layout.
    /// </summary>
    public static IServiceCollection AddTransient(this IServiceCollection services, Type serviceType, Type implementationType, string key = null)
        => services.Add(serviceType, implementationType, null, RegistrationLifetime.Transient, null, key);

    public static IServiceCollection AddTransient(this IServiceCollection services, Type serviceType, Type implementationType, Func<IServiceProvider, object> implementation, string key = null)
        => services.Add(serviceType, implementationType, null, RegistrationLifetime.Transient, implementation, key);

    public static IServiceCollection AddTransient(this IServiceCollection services, Type implementationType, Func<IServiceProvider, object> implementation, string key = null)
        => services.Add(null, implementationType, null, RegistrationLifetime.Transient, implementation, key);

    public static IServiceCollection AddTransient<TService, TImplementation>(this IServiceCollection services, string key = null)
        where TService : class
        where TImplementation : class, TService
        => services.Add(typeof(TService), typeof(TImplementation), null, RegistrationLifetime.Transient, null, key);

    /// <summary>
    /// As with AddHierarchical(Type, string), the type lands in the implementation slot and the
    /// service-type slot stays null.
    /// </summary>
    public static IServiceCollection AddTransient(this IServiceCollection services, Type serviceType, string key = null)
        => services.Add(null, serviceType, null, RegistrationLifetime.Transient, null, key);

    public static IServiceCollection AddTransient<TService>(this IServiceCollection services, string key = null)
        where TService : class
        => services.Add(null, typeof(TService), null, RegistrationLifetime.Transient, null, key);

    public static IServiceCollection AddTransient<TService>(this IServiceCollection services, Func<IServiceProvider, TService> implementation, string key = null)
        where TService : class
        => services.Add(null, typeof(TService), null, RegistrationLifetime.Transient, implementation, key);
}
