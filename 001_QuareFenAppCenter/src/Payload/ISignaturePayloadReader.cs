namespace QuareFen.AppCenter.Payload;

/// <summary>
/// Reads the payload from the stamp certificate in the file's Authenticode signature.
/// </summary>
public interface ISignaturePayloadReader : IPayloadReader
{
}
