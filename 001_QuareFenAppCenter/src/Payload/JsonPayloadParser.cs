/*
 * Turns the payload string into InstallConfigurationData with System.Text.Json and a
 * source-generated context, and returns false instead of throwing on failure.
 */
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using QuareFen.Telemetry;
using System;
using System.Text.Json;

namespace QuareFen.AppCenter.Payload;

public class JsonPayloadParser : IPayloadParser
{
    private readonly ILogger logger;
    private readonly ITelemetry telemetry;

    public JsonPayloadParser(ILogger logger, ITelemetry telemetry)
    {
        this.logger = logger;
        this.telemetry = telemetry;
    }

    public bool TryParse(string jsonString, out InstallConfigurationData payload)
    {
        payload = default;

        try
        {
            payload = Deserialize(jsonString);
            return true;
        }
        catch (Exception ex)
        {
            // The full raw payload text goes to the log, while only the exception goes to
            // telemetry.
            logger.LogError("Failed to parse payload " + jsonString);
            telemetry.SendException(ex, false);
        }

        return false;
    }

    private InstallConfigurationData Deserialize(string payload)
    {
        // Malformed JSON or a null string throws here, and TryParse handles the exception.
        return JsonSerializer.Deserialize(payload, JsonSourceGenerationContext.Default.InstallConfigurationData);
    }
}
