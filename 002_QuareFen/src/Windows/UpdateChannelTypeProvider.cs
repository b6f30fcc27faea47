using System;
using QuareFen.Constants;
using QuareFen.Windows.Appx;

namespace QuareFen.Windows
{
    public interface IUpdateChannelTypeProvider
    {
        EnvironmentType? GetUpdateChannelType();
    }

    /// <summary>
    /// Reads the update channel set for a product: the "UpdateChannel" value (Production, Test or
    /// Experimental, any case) of the per-user key Software\&lt;root&gt;\&lt;product&gt;, such as
    /// Software\QuareFen\AppCenter. Null when the value is missing, unknown or unreadable (no
    /// registry).
    /// </summary>
    public class UpdateChannelTypeProvider : IUpdateChannelTypeProvider
    {
        private readonly string productName;

        public UpdateChannelTypeProvider(string productName)
        {
            this.productName = productName;
        }

        public EnvironmentType? GetUpdateChannelType()
        {
            try
            {
                var keyName = new DefaultMsRegistryKeyNameProvider(DeploymentTypeDetector.DeploymentType).GetSubKeyPath(productName);
                using var key = new MsRegistryKey(keyName, writable: false);
                if (key.Open() && Enum.TryParse(key.GetValue<string>(WindowsRegistryConstants.UpdateChannelKeyName), true, out EnvironmentType channel))
                {
                    return channel;
                }
            }
            catch (Exception)
            {
                // Unreadable counts as not set.
            }

            return null;
        }
    }
}
