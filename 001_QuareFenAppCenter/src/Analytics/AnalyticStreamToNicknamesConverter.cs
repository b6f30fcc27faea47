/*
 * Resolves a flags value of analytic streams into the GA4 identifiers to send to. It reads those
 * identifiers from install configuration data that is loaded lazily on the first Convert call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuareFen.AppCenter.Configuration;

namespace QuareFen.AppCenter.Analytics
{
    /// <summary>
    /// Turns a set of AnalyticStreams flags into the configured GA4 identifiers. Each set stream
    /// adds its primary, then its secondary, in the fixed order QuareFen, ElranexOffice, ElranexPdf,
    /// ElranexDrive.
    /// </summary>
    internal class AnalyticStreamToNicknamesConverter
    {
        private readonly Lazy<Data.InstallConfigurationData> configLazy;

        public AnalyticStreamToNicknamesConverter(IInstallConfigurationDataProvider installConfigurationDataProvider)
        {
            // The provider call is deferred to the first Convert, and its result is reused by
            // every later call. With this Lazy constructor, an exception from the provider is
            // cached and rethrown on each later access.
            configLazy = new Lazy<Data.InstallConfigurationData>(installConfigurationDataProvider.GetInstallConfigurationData);
        }

        public string[] Convert(AppCenterEvents.AnalyticStreams analyticStreams)
        {
            var nicknames = new List<string>();

            var config = this.configLazy.Value;

            if (analyticStreams.HasFlag(AppCenterEvents.AnalyticStreams.QuareFen))
            {
                Add(config.GA4QuareFenPrimary, config.GA4QuareFenSecondary);
            }

            if (analyticStreams.HasFlag(AppCenterEvents.AnalyticStreams.ElranexOffice))
            {
                Add(config.GA4ElranexOfficePrimary, config.GA4ElranexOfficeSecondary);
            }

            if (analyticStreams.HasFlag(AppCenterEvents.AnalyticStreams.ElranexPdf))
            {
                Add(config.GA4ElranexPdfPrimary, config.GA4ElranexPdfSecondary);
            }

            if (analyticStreams.HasFlag(AppCenterEvents.AnalyticStreams.ElranexDrive))
            {
                Add(config.GA4ElranexDrivePrimary, config.GA4ElranexDriveSecondary);
            }

            // Distinct drops identifiers shared by several streams. Example: QuareFen primary A
            // and ElranexPdf primary A with secondary B build [A, A, B], and the method returns
            // [A, B]. If no flag is set, the result is an empty array.
            return nicknames.Distinct().ToArray();

            void Add(string primary, string secondary)
            {
                // Null or empty identifiers are skipped, so a stream with no secondary adds only
                // its primary.
                if (!string.IsNullOrEmpty(primary))
                {
                    nicknames.Add(primary);
                }

                if (!string.IsNullOrEmpty(secondary))
                {
                    nicknames.Add(secondary);
                }
            }
        }
    }
}
