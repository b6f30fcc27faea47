/*
 * Reads typed configuration values by key, optionally through a supplied converter.
 */
namespace QuareFen.Configuration;

public interface ITestConfiguration
{
    bool TryReadValue<T>(string key, out T value);
    bool TryReadValue<T>(string key, IValueConverter<T> valueConverter, out T value);
}
