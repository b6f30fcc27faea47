/*
 * Event data carrying the package whose install or uninstall has completed.
 */
using System;

namespace QuareFen.Packages;

public class InstallPackageStateEventArgs : EventArgs
{
    public global::Windows.ApplicationModel.Package Package { get; set; }
}
