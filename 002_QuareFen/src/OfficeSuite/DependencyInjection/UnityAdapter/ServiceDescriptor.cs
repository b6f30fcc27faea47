/*
 * Reads a Unity registration into a fixed record of lifetime, service type, implementation type
 * and name. Descriptors are compared to each other by hash, or to raw registrations field by
 * field.
 */
using System;
using Unity;
using Unity.Lifetime;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

public class ServiceDescriptor : IServiceDescriptor, IEquatable<IContainerRegistration>
{
    public ServiceDescriptor(IContainerRegistration containerRegistration)
    {
        Lifetime = GetRegistrationLifetime(containerRegistration.LifetimeManager);
        ServiceType = containerRegistration.RegisteredType;
        ImplementationType = containerRegistration.MappedToType;
        Name = containerRegistration.Name;
    }

    public Type ImplementationType { get; }
    public RegistrationLifetime Lifetime { get; }
    public string Name { get; }
    public Type ServiceType { get; }

    /// <summary>
    /// Maps Unity lifetime managers to the three lifetimes by type test, so subclasses match too.
    /// Any other manager throws, and so does the constructor that calls this.
    /// </summary>
    private RegistrationLifetime GetRegistrationLifetime(LifetimeManager lifetimeManagerType)
    {
        if (lifetimeManagerType is TransientLifetimeManager)
            return RegistrationLifetime.Transient;
        if (lifetimeManagerType is HierarchicalLifetimeManager)
            return RegistrationLifetime.Hierarchical;
        if (lifetimeManagerType is ContainerControlledLifetimeManager)
            return RegistrationLifetime.Singleton;
        // Matched by simple type name rather than by type, and treated as a singleton.
        if (lifetimeManagerType.GetType().Name == "ContainerLifetimeManager")
            return RegistrationLifetime.Singleton;
        else
            throw new InvalidOperationException($"LifetimeManager type {lifetimeManagerType.GetType().Name} is not yet supported.");
    }

    public override bool Equals(object obj)
    {
        if (obj is not ServiceDescriptor serviceDescriptor)
            return false;

        // Equality here rests only on equal hash codes of the four fields.
        return GetHashCode() == obj.GetHashCode();
    }

    /// <summary>
    /// A differing implementation type still counts as equal when the registration maps its type to
    /// itself.
    /// </summary>
    public bool Equals(IContainerRegistration other)
        => Lifetime == GetRegistrationLifetime(other.LifetimeManager)
        && ServiceType == other.RegisteredType
        && (ImplementationType == other.MappedToType || other.RegisteredType == other.MappedToType)
        && Name == other.Name;

    public override int GetHashCode()
    {
        // unchecked lets the multiply-add wrap on overflow instead of throwing. The result is
        // (((17·23 + lifetime)·23 + service)·23 + implementation)·23 + name, with a null name
        // adding 0.
        unchecked
        {
            var hashCode = 17;
            hashCode = hashCode * 23 + Lifetime.GetHashCode();
            hashCode = hashCode * 23 + ServiceType.GetHashCode();
            hashCode = hashCode * 23 + ImplementationType.GetHashCode();
            hashCode = hashCode * 23 + (Name?.GetHashCode() ?? 0);
            return hashCode;
        }
    }
}
