using System.Threading;
using System.Threading.Tasks;
using QuareFen.Packages;

namespace QuareFen.PackageUpdater.Service;

/// <summary>
/// Splits the dependencies a descriptor's packages still need into the descriptor's own
/// dependency packages (handed to the package manager) and the rest (installed apart).
/// </summary>
public interface IPackageDependenciesProvider
{
    Task<PackageDependencies> GetPackageDependencies(AppInstaller appInstaller, CancellationToken cancellationToken);
}
