/*
 * Logo file name and optional extra description shown for an installation source.
 */
namespace QuareFen.AppCenter;

public record InstallationSourceUiDescriptor(string LogoFileName, string AdditionalSourceDescription);
