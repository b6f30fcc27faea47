/*
 * Holds the WebView2 package id that triggers the installer's MSI fallback.
 */
namespace QuareFen.Packages;

public class ExternalPackageNames
{
    public const string WebView2 = "Microsoft.WebView2";
}
