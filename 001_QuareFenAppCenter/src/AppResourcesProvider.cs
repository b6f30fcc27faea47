/*
 * Looks up localized strings by key in the application resource table; an unknown key yields null
 * from ResourceManager.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.AppCenter.Link;
    using QuareFen.AppCenter.Resources;

    internal class AppResourcesProvider : IAppResourcesProvider
    {
        public string GetString(string resourceKey)
        {
            return AppResources.ResourceManager.GetString(resourceKey);
        }
    }
}
