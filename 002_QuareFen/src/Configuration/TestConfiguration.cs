using System;
using System.ComponentModel;

namespace QuareFen.Configuration;

/// <summary>
/// Reads keys from the test configuration XML, one element per key under the root:
/// <code>
/// &lt;TestConfiguration&gt;
///   &lt;WriteDebugLogsInRelease&gt;true&lt;/WriteDebugLogsInRelease&gt;
///   &lt;GA4DebugView&gt;true&lt;/GA4DebugView&gt;
/// &lt;/TestConfiguration&gt;
/// </code>
/// </summary>
public class TestConfiguration : ITestConfiguration
{
    private readonly IXDocumentProvider xDocumentProvider;

    public TestConfiguration(IXDocumentProvider xDocumentProvider)
    {
        this.xDocumentProvider = xDocumentProvider;
    }

    /// <summary>
    /// The text is converted to T (bool, string, enum, number, ...); text that does not convert
    /// returns false.
    /// </summary>
    public bool TryReadValue<T>(string key, out T value)
    {
        value = default;
        if (!TryReadText(key, out var text))
        {
            return false;
        }

        try
        {
            value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public bool TryReadValue<T>(string key, IValueConverter<T> valueConverter, out T value)
    {
        value = default;
        if (!TryReadText(key, out var text))
        {
            return false;
        }

        value = valueConverter.Convert(text);
        return true;
    }

    private bool TryReadText(string key, out string text)
    {
        text = xDocumentProvider.GetDocument().Root?.Element(key)?.Value.Trim();
        return text != null;
    }
}
