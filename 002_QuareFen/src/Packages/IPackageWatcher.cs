/*
 * Declares the events raised when a package is installed or uninstalled.
 */
using System;

namespace QuareFen.Packages;

public interface IPackageWatcher
{
    event EventHandler<InstallPackageStateEventArgs> PackageInstalled;

    event EventHandler<InstallPackageStateEventArgs> PackageUninstalled;
}
