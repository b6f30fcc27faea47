/*
 * Reads a UTF-8 string payload from a stamp in a file's signature, which SignaturePayloadExtractor
 * finds by certificate subject name and extension OID.
 */
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuareFen.AppCenter.Payload;

/// <summary>
/// Reads the payload written in stamp
/// </summary>
internal class SignaturePayloadReader : ISignaturePayloadReader
{
    /// <summary>
    /// Together these select the certificate and the extension that hold the stamp.
    /// </summary>
    private const string certSubjectName = "CN=QuareFen";
    private const string extensionOid = "1.3.6.1.4.1.35432.134517";

    private readonly ILogger logger;
    private readonly ITelemetry telemetry;

    public SignaturePayloadReader(ILogger logger, ITelemetry telemetry)
    {
        this.logger = logger;
        this.telemetry = telemetry;
    }

    public bool TryReadPayload(string filePath, out string payload)
    {
        payload = default;

        try
        {
            logger.LogInfo("Reading Signature payload...");
            byte[] foundPayload = SignaturePayloadExtractor.ReadStampFromFile(filePath, certSubjectName, extensionOid);

            // A null result from the extractor throws here and ends in the general catch.
            payload = Encoding.UTF8.GetString(foundPayload);

            logger.LogInfo("Signature payload was read successfully");
            return true;
        }
        catch (KeyNotFoundException ex)
        {
            // A missing key and a missing certificate are expected outcomes, so they are logged as
            // info with no telemetry. Only other exceptions count as errors.
            logger.LogInfo(ex.Message + ", FilePath: " + filePath);
        }
        catch (CertificateNotFoundException)
        {
            logger.LogInfo($"Stamp signature not found on file '{filePath}'");
        }
        catch (Exception e)
        {
            logger.LogError(e);
            telemetry.SendException(e, false);
        }

        return false;
    }
}
