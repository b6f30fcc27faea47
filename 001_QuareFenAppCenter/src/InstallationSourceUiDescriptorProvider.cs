/*
 * Looks up the logo and extra description to display for an installation source by its name. The
 * lookup uses a fixed map that is built once for each provider.
 */
using System.Collections.Generic;
using QuareFen.AppCenter.Localization;
using InstallationSource = QuareFen.AppCenter.Installations.InstallationSource;

namespace QuareFen.AppCenter;

internal class InstallationSourceUiDescriptorProvider(ILocalizationService localizationService) : IInstallationSourceUiDescriptorProvider
{
    /// <summary>
    /// Keys must match InstallationSource.Name exactly and case-sensitively, including the space in
    /// "ElranexPDF Reader". Descriptions are localized once, when the provider is constructed.
    /// </summary>
    private readonly Dictionary<string, InstallationSourceUiDescriptor> packageInfoToDescriptorMap = new()
    {
        [@"ElranexOffice"] = new InstallationSourceUiDescriptor(@"OSLogo",
            localizationService.Localize(@"AdditionalInstallationSourceDescription_ElranexOffice")),
        [@"ElranexDocs"] = new InstallationSourceUiDescriptor(@"DocsLogo", string.Empty),
        [@"ElranexSheets"] = new InstallationSourceUiDescriptor(@"SheetsLogo", string.Empty),
        [@"ElranexSlides"] = new InstallationSourceUiDescriptor(@"SlidesLogo", string.Empty),
        [@"ElranexMail"] = new InstallationSourceUiDescriptor(@"MailLogo", string.Empty),
        [@"ElranexPDF"] = new InstallationSourceUiDescriptor(@"PdfExtraLogo",
            localizationService.Localize(@"AdditionalInstallationSourceDescription_ElranexPDF")),
        [@"ElranexPDF Reader"] = new InstallationSourceUiDescriptor(@"PdfExtraLogo", string.Empty),
        [@"ElranexDrive"] = new InstallationSourceUiDescriptor(@"DriveLogo",
            localizationService.Localize(@"AdditionalInstallationSourceDescription_ElranexDrive"))
    };

    public InstallationSourceUiDescriptor GetUiGescriptor(InstallationSource installationSource)
    {
        // A name not in the map leaves descriptor null, so the method returns null rather than
        // throwing, and callers must handle that.
        packageInfoToDescriptorMap.TryGetValue(installationSource.Name, out InstallationSourceUiDescriptor descriptor);
        return descriptor;
    }
}
