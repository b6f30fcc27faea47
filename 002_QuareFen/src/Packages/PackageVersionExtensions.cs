using System;
using Windows.ApplicationModel;

namespace QuareFen.Packages;

public static class PackageVersionExtensions
{
    public static Version ToSystemVersion(this PackageVersion packageVersion)
    {
        return new Version($"{packageVersion.Major}.{packageVersion.Minor}.{packageVersion.Build}.{packageVersion.Revision}");
    }
}
