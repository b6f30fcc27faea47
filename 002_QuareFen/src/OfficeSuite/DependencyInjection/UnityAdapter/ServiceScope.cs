/*
 * A child scope whose only addition to the base is its name, taken from typeof(TScope).Name, so
 * the scope type itself serves as the label. Parent links pass through unchanged.
 */
using Unity;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

internal class ServiceScope<TScope> : ServiceScopeBase, IServiceScope<TScope>
{
    internal ServiceScope(IUnityContainer unityContainer, ServiceCollection serviceCollection,
                          IServiceScopeFactory scopeFactory, IServiceProvider parentProvider, IServiceScope parentScope)
        : base(unityContainer, serviceCollection, scopeFactory, parentProvider, parentScope)
    {
        Name = typeof(TScope).Name;
    }

    public override string Name { get; }
}
