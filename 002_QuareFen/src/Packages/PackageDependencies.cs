/*
 * Splits dependencies into app installer ones and other manifest dependencies.
 */
using System.Collections.Generic;

namespace QuareFen.Packages;

public record PackageDependencies(
    IReadOnlyList<DependencyPackage> AppInstallerDependencies,
    IReadOnlyList<AppxManifestDependency> OtherDependencies);
