/*
 * Adapts a Unity container to the IServiceCollection abstraction. Registrations go straight into
 * the container, which also backs the exposed service provider and scope factory. Add chooses
 * instance, factory or type registration and maps the lifetime enum to a Unity lifetime manager.
 * After LockRegistrations sets the shared flag, every later Add throws. Enumeration lists whatever
 * the container holds, not only what went through Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

// ReSharper disable once CheckNamespace
namespace OfficeSuite.DependencyInjection.UnityAdapter
{
    public class ServiceCollection : IServiceCollection
    {
        private readonly IUnityContainer container;
        /// <summary>
        /// Nothing in this class resets the flag, so locking is one-way.
        /// </summary>
        private QuareFen.AtomicBoolean locked = new QuareFen.AtomicBoolean(false);

        public ServiceCollection(IUnityContainer container)
        {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }

            this.container = container;
            ServiceProvider = new ServiceProvider(container);
            ServiceScopeFactory = new ServiceScopeFactory(container, ServiceProvider);
            // The scope factory registers itself during construction, before any lock. Because an
            // instance is given, it is keyed by the implementationType argument, which here is the
            // IServiceScopeFactory interface.
            Add(null, typeof(IServiceScopeFactory), ServiceScopeFactory, RegistrationLifetime.Hierarchical, null, null);
        }

        public IServiceProvider ServiceProvider { get; }

        public IServiceScopeFactory ServiceScopeFactory { get; }

        private ITypeLifetimeManager GetTypeLifeTimeManager(RegistrationLifetime registrationLifeTime)
        {
            switch (registrationLifeTime) {
                case RegistrationLifetime.Transient:
                    return new TransientLifetimeManager();
                case RegistrationLifetime.Hierarchical:
                    return new HierarchicalLifetimeManager();
                case RegistrationLifetime.Singleton:
                    return new ContainerControlledLifetimeManager();
                default:
                    throw new InvalidOperationException($"Invalid Registration lifetime type: {registrationLifeTime}");
            }
        }

        /// <summary>
        /// This duplicates the type-lifetime switch because RegisterFactory takes
        /// IFactoryLifetimeManager while RegisterType takes ITypeLifetimeManager. The default case
        /// rejects enum values outside the three members.
        /// </summary>
        private IFactoryLifetimeManager GetFactoryLifeTimeManager(RegistrationLifetime registrationLifeTime)
        {
            switch (registrationLifeTime) {
                case RegistrationLifetime.Transient:
                    return new TransientLifetimeManager();
                case RegistrationLifetime.Hierarchical:
                    return new HierarchicalLifetimeManager();
                case RegistrationLifetime.Singleton:
                    return new ContainerControlledLifetimeManager();
                default:
                    throw new InvalidOperationException($"Invalid Registration lifetime type: {registrationLifeTime}");
            }
        }

        public IServiceCollection Add(
            Type abstractionType,
            Type implementationType,
            object implementationInstance,
            RegistrationLifetime registrationLifetime,
            Func<IServiceProvider, object> implementation,
            string key)
        {
            // The check runs before any branch, so a locked collection rejects every kind of
            // registration.
            if ((bool)locked) {
                throw new InvalidOperationException("The IServiceCollection is locked for new registrations.");
            }

            // Precedence is instance, then factory, then type. For an instance, abstractionType
            // and registrationLifetime are ignored and the instance is keyed by
            // implementationType.
            if (implementationInstance != null) {
                container.RegisterInstance(implementationType, key, implementationInstance);
            } else if (implementation != null) {
                IFactoryLifetimeManager ftlf = GetFactoryLifeTimeManager(registrationLifetime);
                container.RegisterFactory(
                    abstractionType ?? implementationType,
                    key,
                    (Func<IUnityContainer, object>)(c => implementation.Invoke(new ServiceProvider(c))),
                    ftlf);
            } else {
                // With abstractionType null, the type is registered as mapping to itself.
                var lfTimeManager = GetTypeLifeTimeManager(registrationLifetime);
                container.RegisterType(
                    abstractionType ?? implementationType,
                    implementationType,
                    key,
                    lfTimeManager);
            }

            return this;
        }

        public void LockRegistrations() => locked.SetValue(true);

        public IEnumerator<IServiceDescriptor> GetEnumerator()
        {
            // Each enumeration builds new descriptors lazily from the container's current
            // registrations.
            return container.Registrations.Select(r => new ServiceDescriptor(r)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
