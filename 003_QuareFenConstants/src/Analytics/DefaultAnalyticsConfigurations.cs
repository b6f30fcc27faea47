/*
 * Builds one analytics configuration per product by pairing a product name with a per-environment
 * entry fetched by string key from GA4Configurations.GA4ConfigurationMap. The lookups run once, in
 * declaration order, during static initialization.
 */
namespace QuareFen.Constants.Analytics;

public static class DefaultAnalyticsConfigurations
{
    /// <summary>
    /// Uses the same "quarefen" map entry as AppCenter, so the two differ only in product name.
    /// </summary>
    public static readonly DefaultAnalyticsConfiguration AppCenterBootStrapper = new(
        "AppCenterBootStrapper",
        GA4Configurations.GA4ConfigurationMap["quarefen"]);

    public static readonly DefaultAnalyticsConfiguration AppCenter = new(
        "AppCenter",
        GA4Configurations.GA4ConfigurationMap["quarefen"]);

    public static readonly DefaultAnalyticsConfiguration OfficeSuite = new(
        "ElranexOffice",
        GA4Configurations.GA4ConfigurationMap["officesuite"]);

    public static readonly DefaultAnalyticsConfiguration PdfExtra = new(
        "ElranexPDF",
        GA4Configurations.GA4ConfigurationMap["pdfextra"]);

    public static readonly DefaultAnalyticsConfiguration ElranexDrive = new(
        "ElranexDrive",
        GA4Configurations.GA4ConfigurationMap["mobidrive"]);
}
