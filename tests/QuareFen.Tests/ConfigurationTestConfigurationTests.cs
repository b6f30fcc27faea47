/*
 * Checks TestConfiguration over ReloadingXDocumentProvider. Each element of the XML is read by
 * name and converted to the requested type, and a value that does not convert, or a missing
 * element, reads as false. The provider keeps the loaded document until its reload interval has
 * passed, and a missing file reads as having no keys.
 */
using System;
using System.IO;
using System.Threading;
using QuareFen.Configuration;
using QuareFen.Logging;
using Xunit;

namespace QuareFen.Tests;

public class ConfigurationTestConfigurationTests
{
    [Fact]
    public void ReadsValuesFromXmlAndSeesAChangedFileAfterTheReloadInterval()
    {
        var path = Path.Combine(Path.GetTempPath(), "quarefen-test-config-" + Guid.NewGuid() + ".xml");
        File.WriteAllText(path, "<TestConfiguration><WriteDebugLogsInRelease>true</WriteDebugLogsInRelease>" +
            "<UpdateChannel>Beta</UpdateChannel><GA4DebugView>yes</GA4DebugView></TestConfiguration>");
        try
        {
            var configuration = new TestConfiguration(
                new ReloadingXDocumentProvider(new XDocumentLoader(new NullLogger()), path, TimeSpan.FromMilliseconds(300)));

            Assert.True(configuration.TryReadValue("WriteDebugLogsInRelease", out bool writeDebugLogs) && writeDebugLogs);
            Assert.True(configuration.TryReadValue("UpdateChannel", out string channel));
            Assert.Equal("Beta", channel);
            // yes does not convert to bool, so the read fails.
            Assert.False(configuration.TryReadValue("GA4DebugView", out bool _));
            Assert.False(configuration.TryReadValue("Environment", out string _));

            File.WriteAllText(path, "<TestConfiguration><GA4DebugView>true</GA4DebugView></TestConfiguration>");
            // Still the old document, since the 300 ms interval has not passed.
            Assert.True(configuration.TryReadValue("WriteDebugLogsInRelease", out bool _));
            // Longer than the interval, so the next read loads the rewritten file.
            Thread.Sleep(400);
            Assert.False(configuration.TryReadValue("WriteDebugLogsInRelease", out bool _));
            Assert.True(configuration.TryReadValue("GA4DebugView", out bool debugView) && debugView);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void MissingFileReadsAsNoKeys()
    {
        var configuration = new TestConfiguration(
            new ReloadingXDocumentProvider(new XDocumentLoader(new NullLogger()), Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")));

        Assert.False(configuration.TryReadValue("WriteDebugLogsInRelease", out bool _));
    }
}
