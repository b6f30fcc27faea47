/*
 * The root scope: it passes a null parent provider and a null parent scope to the base and fixes
 * its name to a constant.
 */
using Unity;

namespace OfficeSuite.DependencyInjection.UnityAdapter;

public class ApplicationServiceScope : ServiceScopeBase, IApplicationScope
{
    internal ApplicationServiceScope(IUnityContainer unityContainer, ServiceCollection serviceCollection,
                                     IServiceScopeFactory scopeFactory)
        : base(unityContainer, serviceCollection, scopeFactory, null, null)
    {
        Name = "Root Scope";
    }

    public override string Name { get; }
}
