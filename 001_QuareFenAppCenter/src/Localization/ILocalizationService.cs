/*
 * Returns the localized text for a resource name.
 */
namespace QuareFen.AppCenter.Localization;

public interface ILocalizationService
{
    string Localize(string resourceName);
}
