namespace QuareFen.Packages;

/// <summary>
/// Which manifest element declared a dependency: a package (PackageDependency) or a Win32
/// component outside the package system (ExternalDependency).
/// </summary>
public enum DependencyType
{
    PackageDependency,
    ExternalDependency,
}
