/*
 * Converts an untyped value to type T.
 */
namespace QuareFen;

public interface IValueConverter<T>
{
    T Convert(object value);
}
