/*
 * Maps each of three environment types to the update host URL from HostUrls, not from
 * BannerHostUrls. The backing Dictionary's indexer throws KeyNotFoundException for any
 * EnvironmentType value not listed.
 */
using QuareFen.Constants.Environment;
using System.Collections.Generic;

namespace QuareFen.Constants
{
    public static class EnvironmentData
    {
        public static readonly IReadOnlyDictionary<EnvironmentType, string> EnvironmentUrlMap = new Dictionary<EnvironmentType, string>()
        {
            { EnvironmentType.Production, HostUrls.ProductionUrl },
            { EnvironmentType.Test, HostUrls.TestUrl },
            { EnvironmentType.Experimental, HostUrls.ExperimentalUrl },
        };
    }
}
