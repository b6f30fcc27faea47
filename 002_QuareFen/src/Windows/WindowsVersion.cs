using System;

namespace QuareFen.Windows
{
    public static class WindowsVersion
    {
        /// <summary>
        /// Windows 10 1809, the oldest Windows that the installed packages' framework dependency
        /// (Windows App Runtime) runs on.
        /// </summary>
        public static readonly Version MinSupportedVersion = new Version(10, 0, 17763);

        private const int Windows11Build = 22000;

        public static bool IsWindows11 => OperatingSystem.IsWindowsVersionAtLeast(10, 0, Windows11Build);

        public static bool IsWindows10OrHigher()
        {
            return OperatingSystem.IsWindowsVersionAtLeast(10);
        }

        public static bool IsCurrentWindowsVersionSupported()
        {
            return OperatingSystem.IsWindowsVersionAtLeast(MinSupportedVersion.Major, MinSupportedVersion.Minor, MinSupportedVersion.Build);
        }
    }
}
