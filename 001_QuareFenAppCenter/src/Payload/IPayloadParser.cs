/*
 * Parses a JSON string into install configuration data; returns false on failure.
 */
using QuareFen.Data;

namespace QuareFen.AppCenter.Payload;

public interface IPayloadParser
{
    bool TryParse(string jsonString, out InstallConfigurationData payload);
}
