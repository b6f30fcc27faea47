namespace QuareFen.AppCenter.Payload;

/// <summary>
/// Reads the install configuration text embedded in a file; false when there is none.
/// </summary>
public interface IPayloadReader
{
    bool TryReadPayload(string filePath, out string payload);
}
