/*
 * Holds one manifest dependency and flags the WebView2 runtime by exact name match.
 */
using System;

namespace QuareFen.Packages;

public record AppxManifestDependency(
    DependencyType Type,
    string Name,
    string Publisher,
    bool Optional,
    Version MinVersion)
{
    public bool IsWebView2 => Name == "Microsoft.WebView2";
}
