using System.Linq;
using QuareFen.AppCenter.Configuration;
using QuareFen.Constants;

namespace QuareFen.AppCenter;

/// <summary>
/// The flow follows the first product of the install configuration, as the prioritized product and
/// the slideshow do; ElranexOffice when there is none.
/// </summary>
internal class UserFlowProvider(IInstallConfigurationDataProvider installConfigurationDataProvider) : IUserFlowProvider
{
    public UserFlow GetUserFlow()
    {
        return installConfigurationDataProvider.GetInstallConfigurationData().Products.FirstOrDefault() switch
        {
            InstallConfigurationDataConstants.ElranexPdf => UserFlow.ElranexPDF,
            InstallConfigurationDataConstants.ElranexDrive => UserFlow.ElranexDrive,
            _ => UserFlow.ElranexOffice,
        };
    }
}
