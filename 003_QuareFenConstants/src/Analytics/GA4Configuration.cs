using System.Collections.Generic;

namespace QuareFen.Constants.Analytics;

public record GA4Configuration(string MeasurementId, string ApiSecret, string NickName);

/// <summary>
/// GA4 streams by nickname, then by environment. The measurement ids and API secrets are
/// placeholders: the real ones are not part of this source.
/// </summary>
public static class GA4Configurations
{
    public static readonly IReadOnlyDictionary<string, IReadOnlyDictionary<EnvironmentType, GA4Configuration>> GA4ConfigurationMap =
        new Dictionary<string, IReadOnlyDictionary<EnvironmentType, GA4Configuration>>
        {
            ["quarefen"] = Create("quarefen", "QUAREFEN"),
            ["officesuite"] = Create("officesuite", "OFFICESUITE"),
            ["pdfextra"] = Create("pdfextra", "PDFEXTRA"),
            ["mobidrive"] = Create("mobidrive", "MOBIDRIVE"),
        };

    private static IReadOnlyDictionary<EnvironmentType, GA4Configuration> Create(string nickName, string stream) =>
        new Dictionary<EnvironmentType, GA4Configuration>
        {
            [EnvironmentType.Production] = new($"YOUR_GA4_{stream}_MEASUREMENT_ID", $"YOUR_GA4_{stream}_API_SECRET", nickName),
            [EnvironmentType.Test] = new($"YOUR_GA4_{stream}_TEST_MEASUREMENT_ID", $"YOUR_GA4_{stream}_TEST_API_SECRET", nickName),
        };
}
