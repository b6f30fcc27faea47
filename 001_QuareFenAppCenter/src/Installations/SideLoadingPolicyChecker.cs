/*
 * Reports whether the machine allows sideloading apps by reading values under the AppModelUnlock
 * registry key. On Windows 10, but not Windows 11, the AllowAllTrustedApps value decides the
 * result directly. When that gives no answer, developer mode being on is reported as sideloading
 * enabled. This fallback applies on other versions, or when the value is missing or not an
 * integer.
 */
namespace QuareFen.AppCenter.Installations;

using System;

using Microsoft.Win32;

using QuareFen.Windows;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;

internal class SideLoadingPolicyChecker : ISideLoadingPolicyChecker
{
    private const string AppModelUnlockKeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\AppModelUnlock";
    private const string AllowAllTrustedAppsValueName = "AllowAllTrustedApps";
    private const string AllowDevelopmentWithoutDevLicenseValueName = "AllowDevelopmentWithoutDevLicense";

    private readonly ILogger logger;
    private readonly ITelemetry telemetry;

    public SideLoadingPolicyChecker(ILogger logger, ITelemetry telemetry)
    {
        this.logger = logger;
        this.telemetry = telemetry;
    }

    public SideLoadingCheckResult CheckSideLoading()
    {
        SideLoadingCheckResult checkResult = SideLoadingCheckResult.Unknown;

        try
        {
            // checkResult is assigned only after a call returns, so an exception at any step
            // leaves the result Unknown.
            checkResult = this.CheckSideLoadingWindows10();

            if (checkResult == SideLoadingCheckResult.Unknown)
            {
                bool isDeveloperMode = this.GetIsDeveloperMode();
                // Developer mode being off does not make the result disabled; it stays Unknown.
                if (isDeveloperMode)
                {
                    checkResult = SideLoadingCheckResult.SideLoadingEnabled;
                }
            }
        }
        catch (Exception ex)
        {
            this.logger.LogError(ex);
            this.telemetry.SendException(ex, false);
        }

        return checkResult;
    }

    // https://learn.microsoft.com/en-us/windows/win32/uxguide/winenv-stores
    private SideLoadingCheckResult CheckSideLoadingWindows10()
    {
        SideLoadingCheckResult sideLoadingCheckResult = SideLoadingCheckResult.Unknown;

        // Windows 11 and versions before Windows 10 skip this read and return Unknown, which sends
        // CheckSideLoading on to the developer-mode check.
        if (WindowsVersion.IsWindows10OrHigher() && !WindowsVersion.IsWindows11)
        {
            // GetValue returns null when the key or value is missing. A DWORD value comes back as
            // an int; other value types fail the pattern below and leave Unknown.
            object? value = Registry.GetValue(AppModelUnlockKeyName, AllowAllTrustedAppsValueName, null);

            if (value is int intValue)
            {
                // Any integer other than 1, such as 0 or 2, counts as disabled.
                sideLoadingCheckResult = intValue == 1
                    ? SideLoadingCheckResult.SideLoadingEnabled
                    : SideLoadingCheckResult.SideLoadingDisabled;
            }
        }

        return sideLoadingCheckResult;
    }

    private bool GetIsDeveloperMode()
    {
        bool isDeveloperMode = false;

        object? value = Registry.GetValue(AppModelUnlockKeyName, AllowDevelopmentWithoutDevLicenseValueName, null);
        // Only an integer value of exactly 1 means developer mode is on.
        if (value is int intValue && intValue == 1)
        {
            isDeveloperMode = true;
        }

        return isDeveloperMode;
    }
}
