using QuareFen.AppCenter.Resources;

namespace QuareFen.AppCenter.Localization;

/// <summary>
/// Returns the localized string for the given resource name
/// </summary>
internal class LocalizationService : ILocalizationService
{
    public string Localize(string resourceName)
    {
        // Uses the current UI culture rather than AppResources.Culture. An unknown name returns
        // null.
        return AppResources.ResourceManager.GetString(resourceName);
    }
}
