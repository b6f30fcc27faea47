/*
 * Builds the banner image URIs for the installed product. GetUris takes a base URL chosen by build
 * type and relative paths chosen by the first configured product, then joins each pair into an
 * absolute URI. Any URI that fails to build is logged and dropped. An unsupported build type or
 * product throws NotSupportedException out of GetUris.
 */
using QuareFen.AppCenter.Configuration;
using QuareFen.Constants;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using QuareFen.Telemetry;
using System.Collections.Generic;
using System.Linq;
using QuareFen.Constants.Environment;


namespace QuareFen.AppCenter;

internal class ImageUrisProvider(
    QuareFen.Core.Contracts.Interfaces.ILogger logger,
    ITelemetry telemetry,
    IEnvironmentContext environmentContext,
    IInstallConfigurationDataProvider installConfigurationDataProvider)
    : IImageUrisProvider
{
    /// <summary>
    /// Relative paths per product, selected in GetRelativeUris; the order here is the order of the
    /// returned URIs.
    /// </summary>
    private readonly IReadOnlyList<string> elranexOfficeRelativeUris =
    [
        "202503/mobioffice_screen1.png",
        "202503/mobioffice_screen2.png",
        "202503/mobioffice_screen3.png",
        "202503/mobioffice_screen4.png"
    ];

    private readonly IReadOnlyList<string> elranexPdfRelativeUris =
    [
        "202503/mobipdf_screen1.png",
        "202503/mobipdf_screen2.png",
        "202503/mobipdf_screen3.png",
        "202503/mobipdf_screen4.png"
    ];

    private readonly IReadOnlyList<string> elranexDriveRelativeUris =
    [
        "202503/mobidrive_screen1.png",
        "202503/mobidrive_screen2.png",
        "202503/mobidrive_screen3.png",
        "202503/mobidrive_screen4.png"
    ];

    /// <summary>
    /// The install configuration is read only on first use of Value and reused afterwards; with the
    /// default Lazy mode, an exception from that read is cached and rethrown on later calls.
    /// </summary>
    private readonly System.Lazy<InstallConfigurationData> installConfigurationDataLazy = new(installConfigurationDataProvider.GetInstallConfigurationData);

    public IReadOnlyList<System.Uri> GetUris()
    {
        List<System.Uri> urisList = [];
        // The base URL is resolved before the product list, so an unsupported build type throws
        // even when no product is configured.
        string baseUrl = GetBaseUrl();
        IReadOnlyList<string> relativeUris = GetRelativeUris();

        foreach (var relativeUri in relativeUris)
        {
            if (TryBuildImageUri(baseUrl, relativeUri, out System.Uri? imageUri))
            {
                urisList.Add(imageUri);
            }
        }

        return urisList;
    }

    private string GetBaseUrl()
    {
        // Experimental, Night and Development builds share one base URL; Production and Test each
        // have their own.
        switch (environmentContext.BuildType)
        {
            case BuildType.Production:
                return @"https://cfg.quarefen.example/_data/banners/";
            case BuildType.Test:
                return @"https://storage.googleapis.com/ms-apps-bucket-test/_data/banners/";
            case BuildType.Experimental:
                return @"https://storage.googleapis.com/ms-apps-bucket-exp/_data/banners/";
            case BuildType.Night:
                return @"https://storage.googleapis.com/ms-apps-bucket-exp/_data/banners/";
            case BuildType.Development:
                return @"https://storage.googleapis.com/ms-apps-bucket-exp/_data/banners/";
            default:
                throw new System.NotSupportedException(string.Format("BuildType {0} is not supported", environmentContext.BuildType));
        }
    }

    private bool TryBuildImageUri(string baseUrl, string relativePath, out System.Uri? uri)
    {
        bool success = false;
        uri = null;

        try
        {
            // Trimming both sides leaves exactly one slash at the join: base "a/" and path
            // "/b.png" become "a/b.png".
            string validBaseUrl = baseUrl.TrimEnd('/');
            string validRelativeUri = relativePath.TrimStart('/');
            string fullImageUrl = $"{validBaseUrl}/{validRelativeUri}";

            // A string that does not parse as an absolute URI makes TryCreate fail and leaves uri
            // null, and the else branch logs an error and sends a warning to telemetry.
            if (System.Uri.TryCreate(fullImageUrl, System.UriKind.Absolute, out uri))
            {
                success = true;
            }
            else
            {
                logger.LogError($"The URL '{fullImageUrl}' is not a valid URI.");
                telemetry.SendMessage($"The URL '{fullImageUrl}' is not a valid URI.", SeverityLevel.Warning);
            }
        }
        catch (System.Exception ex)
        {
            // Any exception while building the URL is logged and reported here instead of
            // propagating, and the method returns false.
            logger.LogError(ex);
            telemetry.SendException(ex);
        }
        return success;
    }

    private IReadOnlyList<string> GetRelativeUris()
    {
        IReadOnlyList<string> relativeUris = [];
        InstallConfigurationData installConfigurationData = installConfigurationDataLazy.Value;

        var products = installConfigurationData.Products.ToList();

        // With no products, the empty list is returned and GetUris yields no URIs; only the first
        // product is ever considered.
        if (products.Count > 0)
        {
            var product = products[0];
            // Matching is exact and case-sensitive.
            relativeUris = product switch
            {
                "mobioffice" => elranexOfficeRelativeUris,
                "mobipdf" => elranexPdfRelativeUris,
                "mobidrive" => elranexDriveRelativeUris,
                _ => throw new System.NotSupportedException($"Product '{product}' is not supported.")
            };
        }

        return relativeUris;
    }
}
