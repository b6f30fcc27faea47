namespace QuareFen.AppCenter.Payload;

/// <summary>
/// Reads the payload appended to the executable.
/// </summary>
public interface IExePayloadReader : IPayloadReader
{
}
