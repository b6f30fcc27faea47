/*
 * Pairs a product name with its GA4 analytics settings, keyed by environment type.
 */
using System.Collections.Generic;
using QuareFen.Constants.Environment;

namespace QuareFen.Constants.Analytics;

public record DefaultAnalyticsConfiguration(
    string ProductName,
    IReadOnlyDictionary<EnvironmentType, GA4Configuration> Configuration);
