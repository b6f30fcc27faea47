namespace QuareFen.AppCenter.Configuration
{
    using System;

    /// <summary>
    /// Provides application's configuration.
    /// </summary>
    internal class ConfigurationManager : IConfigurationProvider, IConfigurationStorage
    {
        /// <summary>
        /// Set once per process, and every later read returns this same instance.
        /// </summary>
        private AppCenterConfiguration? configuration;

        /// <summary>
        /// Gets the configuration to use while running the application.
        /// </summary>
        public AppCenterConfiguration GetConfiguration()
        {
            if (configuration == null)
            {
                // Reading before SetConfiguration is a startup ordering error.
                throw new InvalidOperationException("AppCenterConfiguration not set.");
            }
            return configuration;
        }

        /// <summary>
        /// Sets the configuration to be used while running the application.
        /// </summary>
        /// <param name="configuration">Configuration to set.</param>
        public void SetConfiguration(AppCenterConfiguration configuration)
        {
            // A second set throws even with the same instance, so the configuration cannot change
            // after startup.
            if (this.configuration != null)
            {
                throw new InvalidOperationException("AppCenterConfiguration already set.");
            }
            
            if (configuration == null)
            {
                throw new InvalidOperationException("Cannot set AppCenterConfiguration to null.");
            }

            this.configuration = configuration;
        }
    }
}
