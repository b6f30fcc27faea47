/*
 * Reads a file's payload from its signature stamp first, and reads the data appended to the
 * executable only if that fails.
 */
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.AppCenter.Payload;

internal class FallbackPayloadReader : IPayloadReader
{
    private readonly ISignaturePayloadReader signaturePayloadReader;
    private readonly IExePayloadReader exePayloadReader;
    private readonly ILogger logger;

    public FallbackPayloadReader(ISignaturePayloadReader signaturePayloadReader, IExePayloadReader exePayloadReader, ILogger logger)
    {
        this.signaturePayloadReader = signaturePayloadReader;
        this.exePayloadReader = exePayloadReader;
        this.logger = logger;
    }

    public bool TryReadPayload(string filePath, out string payload)
    {
        payload = default;

        // If the signature reader succeeds, the executable reader is never called.
        bool hasFinishedSuccesfully = signaturePayloadReader.TryReadPayload(filePath, out payload);

        if (!hasFinishedSuccesfully)
        {
            logger.LogInfo($"Signature payload failed, falling back to executable payload");
            // This overwrites whatever the failed signature attempt left in payload, so the out
            // value always comes from the last reader tried.
            hasFinishedSuccesfully = exePayloadReader.TryReadPayload(filePath, out payload);
        }

        return hasFinishedSuccesfully;
    }
}
