/*
 * Immutable record of one installation attempt; InstallationErrorTypeProvider reads Error when
 * Result is Error.
 */
namespace QuareFen.AppCenter.Installations
{
    using System;

    public record InstallationResult(
        InstallationSourceSnapshot InstallationSource,
        InstallationOperation InstallationOperation,
        InstallationResultStatus Result,
        Exception Error)
    {
    }
}
