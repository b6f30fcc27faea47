/*
 * Holds a fixed set of absolute download URIs for x64 framework packages, the Windows App Runtime
 * and two VCLibs packages, exposed as one shared static sequence.
 */
using System;
using System.Collections.Generic;

namespace QuareFen.AppCenter.Installations
{
    public class FrameworkDependencies
    {
        /// <summary>
        /// UriKind.Absolute makes type initialization throw if any entry does not parse as an
        /// absolute URI.
        /// </summary>
        public static readonly IEnumerable<Uri> Dependencies = new[]
        {
            new Uri("https://updates.example/update/Dependencies/Microsoft.WindowsAppRuntime.1.5/5001.70.1338.0/x64/Microsoft.WindowsAppRuntime.1.5.msix", UriKind.Absolute),
            new Uri("https://updates.example/update/Dependencies/Microsoft.VCLibs.140.00.UWPDesktop/14.0.33728.0/x64/Microsoft.VCLibs.x64.14.00.Desktop.appx", UriKind.Absolute),
            new Uri("https://updates.example/update/Dependencies/Microsoft.VCLibs.140.00/14.0.33519.0/x64/Microsoft.VCLibs.x64.14.00.appx", UriKind.Absolute),
        };
    }
}
