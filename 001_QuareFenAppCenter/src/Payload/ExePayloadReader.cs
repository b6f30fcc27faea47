/*
 * Reads a UTF-8 string payload appended to an executable through ExePayloadExtractor, and reports
 * the outcome as a Try-pattern boolean instead of throwing.
 */
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;
using System;
using System.Text;

namespace QuareFen.AppCenter.Payload;

internal class ExePayloadReader : IExePayloadReader
{
    private readonly ILogger logger;
    private readonly ITelemetry telemetry;

    public ExePayloadReader(ILogger logger, ITelemetry telemetry)
    {
        this.logger = logger;
        this.telemetry = telemetry;
    }

    public bool TryReadPayload(string executablePath, out string payload)
    {
        payload = default;
        
        var hasFinishedSuccesfully = false;

        var extractor = new ExePayloadExtractor();

        try
        {
            logger.LogInfo("Reading Executable payload...");
            // FindPayload throws if the file does not exist. It returns null when no marker with a
            // usable size is found. Both cases end in a false return.
            byte[] foundPayload = extractor.FindPayload(executablePath);

            if (foundPayload == null)
            {
                logger.LogError("No payload was found");
                return hasFinishedSuccesfully;
            }

            payload = Encoding.UTF8.GetString(foundPayload);
            hasFinishedSuccesfully = true;

            logger.LogInfo("Executable payload was read successfully");
        }
        catch (Exception e)
        {
            // Any exception, including a missing file, is logged and sent to telemetry, and
            // payload keeps its default value.
            logger.LogError(e);
            telemetry.SendException(e, false);
        }

        return hasFinishedSuccesfully;
    }
}
