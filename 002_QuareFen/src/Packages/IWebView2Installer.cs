/*
 * Separates installing the WebView2 runtime from detecting whether it is installed, and which
 * version.
 */
using System;
using System.Threading.Tasks;

namespace QuareFen.Packages;

public interface IWebView2Installer
{
    Task InstallWebView2();
}

public interface IWebView2InstallationDetector
{
    bool IsWebView2Installed(out Version installedVersion);
}
