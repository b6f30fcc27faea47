using System;

namespace QuareFen.Packages;

public interface IExternalPackageInstallationDetector
{
    bool IsInstalled(string packageId, Version minVersion);
}

/// <summary>
/// Only WebView2 can be found outside the package system; for any other id nothing is known to
/// be installed, since the dependency check has already found no package for it.
/// </summary>
public class ExternalPackageInstallationDetector : IExternalPackageInstallationDetector
{
    private readonly IWebView2InstallationDetector webView2InstallationDetector;

    public ExternalPackageInstallationDetector(IWebView2InstallationDetector webView2InstallationDetector)
    {
        this.webView2InstallationDetector = webView2InstallationDetector;
    }

    public bool IsInstalled(string packageId, Version minVersion)
    {
        return packageId == ExternalPackageNames.WebView2
            && webView2InstallationDetector.IsWebView2Installed(out var installedVersion)
            && installedVersion >= minVersion;
    }
}
