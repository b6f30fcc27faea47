using System;

namespace OfficeSuite.DependencyInjection;

/// <summary>
/// The override replaces every dependency of type TAbstraction while one object graph is resolved,
/// whatever the parameter name.
/// </summary>
public class DependencyOverride : IObjectOverride
{
    /// <summary>
    /// Override implemented dependencies from inside, by using a specific instance.
    /// </summary>
    /// <typeparam name="TAbstraction">Dependency interface to override.</typeparam>
    /// <param name="implementation">Implementation.</param>
    /// <returns>Dependency override mapping.</returns>
    public static DependencyOverride With<TAbstraction>(TAbstraction implementation)
        => new(implementation, typeof(TAbstraction));

    /// <summary>
    /// Construction goes only through With, so OverrideType is always the generic argument, never
    /// the runtime type of the implementation.
    /// </summary>
    private DependencyOverride(object implementation, Type overrideType)
    {
        Implementation = implementation;
        OverrideType = overrideType;
    }

    public object Implementation { get; }
    public Type OverrideType { get; }
}

/// <summary>
/// Matches a constructor parameter by name, so renaming that parameter in the target class makes
/// the override silently stop applying.
/// </summary>
public class ConstructorParameterOverride : IObjectOverride
{
    /// <summary>
    /// Override implemented dependencies from inside, by using a specific constructor parameter name and an instance.
    /// </summary>
    /// <param name="parameterName">Parameter name to override</param>
    /// <param name="dependency">Dependency instance to implement.</param>
    /// <returns>Constructor parameter override mapping.</returns>
    public static ConstructorParameterOverride With(string parameterName, object dependency)
        => new(dependency, parameterName);

    private ConstructorParameterOverride(object implementation, string parameterName)
    {
        Implementation = implementation;
        // ParamterName is part of the public surface and is read by ServiceProvider, so renaming
        // it means updating both.
        ParamterName = parameterName;
    }

    public object Implementation { get; }
    public string ParamterName { get; }
}
