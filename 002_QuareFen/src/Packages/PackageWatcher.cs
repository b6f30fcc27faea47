/*
 * Watches the current user's package catalog and raises PackageInstalled or PackageUninstalled,
 * passing the affected package, once Windows reports the operation complete. Both handlers are
 * attached in the constructor, so watching starts as soon as an instance exists.
 */
using System;

namespace QuareFen.Packages;

public class PackageWatcher : IPackageWatcher
{
    private readonly global::Windows.ApplicationModel.PackageCatalog packageCatalog;

    public PackageWatcher()
    {
        packageCatalog = global::Windows.ApplicationModel.PackageCatalog.OpenForCurrentUser();

        packageCatalog.PackageUninstalling += PackageCatalog_PackageUninstalling;
        packageCatalog.PackageInstalling += PackageCatalog_PackageInstalling;
    }

    public event EventHandler<InstallPackageStateEventArgs> PackageUninstalled;
    public event EventHandler<InstallPackageStateEventArgs> PackageInstalled;
    
    private void PackageCatalog_PackageUninstalling(global::Windows.ApplicationModel.PackageCatalog sender, global::Windows.ApplicationModel.PackageUninstallingEventArgs args)
    {
        // Progress notifications arrive with IsComplete false and are dropped; only the completing
        // notification is forwarded.
        if (args.IsComplete)
        {
            PackageUninstalled?.Invoke(this, new InstallPackageStateEventArgs
            {
                Package = args.Package
            });
        }
    }

    private void PackageCatalog_PackageInstalling(global::Windows.ApplicationModel.PackageCatalog sender, global::Windows.ApplicationModel.PackageInstallingEventArgs args)
    {
        // Same filter as for uninstalls: only the completing notification raises PackageInstalled.
        if (args.IsComplete)
        {
            PackageInstalled?.Invoke(this, new InstallPackageStateEventArgs
            {
                Package = args.Package
            });
        }
    }
}
