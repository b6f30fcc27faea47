/*
 * Contract that maps a resource key to its display string.
 */
namespace QuareFen.AppCenter.Link;

public interface IAppResourcesProvider
{
    string GetString(string resourceKey);
}
