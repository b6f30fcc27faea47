/*
 * Reads install configuration data embedded in the running executable. The payload reader extracts
 * raw data from the process's own file, and the payload parser turns it into
 * InstallConfigurationData. Each failed step is logged, reported to telemetry as an error and
 * returned as false.
 */
using System;
using QuareFen.AppCenter.Payload;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Data;
using QuareFen.Telemetry;

namespace QuareFen.AppCenter.Configuration
{
    internal class PayloadInstallConfigurationDataSource : IPayloadInstallConfigurationDataSource
    {
        private readonly ILogger logger;
        private readonly ITelemetry telemetry;
        private readonly IPayloadParser payloadParser;
        private readonly IPayloadReader payloadReader;

        public PayloadInstallConfigurationDataSource(
            ILogger logger,
            ITelemetry telemetry,
            IPayloadParser payloadParser,
            IPayloadReader payloadReader)
        {
            this.logger = logger;
            this.telemetry = telemetry;
            this.payloadParser = payloadParser;
            this.payloadReader = payloadReader;
        }

        public bool Exists()
        {
            // Always reports true, whether or not a payload can actually be read.
            return true;
        }

        public bool TryRead(out InstallConfigurationData installConfigurationData)
        {
            // Stays null when the read fails; after a successful read, the parser's out value is
            // passed through even when parsing fails.
            installConfigurationData = null;

            // The payload is read from the executable file of the started process.
            var baseUri = Environment.ProcessPath;
            bool readSuccess = payloadReader.TryReadPayload(baseUri, out var configurationData);
            if (readSuccess)
            {
                // readSuccess is overwritten with the parse result, so true means both the read
                // and the parse succeeded.
                readSuccess = payloadParser.TryParse(configurationData, out installConfigurationData);
                if (!readSuccess)
                {
                    var message = $"Failed to parse json string read from the payload.";
                    logger.LogError($"{nameof(PayloadInstallConfigurationDataSource)}: {message}");
                    telemetry.SendMessage(message, SeverityLevel.Error);
                }
            }
            else
            {
                var message = $"Failed to read the payload from the executable.";
                logger.LogError($"{nameof(PayloadInstallConfigurationDataSource)}: {message}");
                telemetry.SendMessage(message, SeverityLevel.Error);
            }

            return readSuccess;
        }
    }
}
