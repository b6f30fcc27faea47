/*
 * Checks that FallbackPayloadReader finds the install configuration either in a certificate
 * extension ("stamp") or in a trailer after the Certificate Table. In the cases here, a
 * CN=QuareFen certificate with a stamp yields the stamp even when a trailer is present. Under
 * CN=Publisher the trailer is read even though the certificate carries a stamp. With neither stamp
 * nor trailer, no payload is found. WriteSignedExecutable patches a real PE image so its
 * Certificate Table points at an appended certificate set, and JsonPayloadParser then extracts the
 * installer id.
 */
using System;
using System.IO;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using QuareFen.AppCenter.Payload;
using QuareFen.Logging;
using QuareFen.Telemetry;
using Xunit;

namespace QuareFen.Tests;

/// <summary>
/// Builds signed-looking executables: a copy of this test assembly (or of a small 64-bit runtime
/// image) whose Certificate Table holds a PKCS#7 certificate set, optionally followed by the
/// [payload][size][marker] trailer.
/// </summary>
public sealed class PayloadTests : IDisposable
{
    private const string StampOid = "1.3.6.1.4.1.35432.134517";
    private readonly string path = Path.Combine(Path.GetTempPath(), "quarefen-payload-" + Guid.NewGuid() + ".exe");

    public void Dispose() => File.Delete(path);

    [Theory]
    [InlineData("CN=QuareFen", true, false, "from-stamp")]
    [InlineData("CN=Publisher", true, true, "from-trailer")]
    [InlineData("CN=QuareFen", true, true, "from-stamp")]
    [InlineData("CN=QuareFen", false, false, null)]
    // A small 64-bit image: the trailer is still found from its own Certificate Table entry.
    [InlineData("CN=Publisher", false, true, "from-trailer", "System.ComponentModel.dll")]
    public void InstallConfigurationIsReadFromTheStampElseFromTheTrailer(string certificateSubject, bool stamp, bool trailer, string installerId, string runtimeImage = null)
    {
        WriteSignedExecutable(
            Certificate(certificateSubject, stamp ? """{"iid":"from-stamp","products":"mobipdf"}""" : null),
            trailer ? """{"iid":"from-trailer","products":"mobioffice","optional_modules":"documents,mail"}""" : null,
            runtimeImage == null ? typeof(PayloadTests).Assembly.Location : Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), runtimeImage));

        var logger = new NullLogger();
        var reader = new FallbackPayloadReader(new SignaturePayloadReader(logger, MsTelemetry.Instance), new ExePayloadReader(logger, MsTelemetry.Instance), logger);

        // TryReadPayload must succeed exactly in the cases that expect an installer id.
        Assert.Equal(installerId != null, reader.TryReadPayload(path, out var payload));
        if (installerId != null)
        {
            Assert.True(new JsonPayloadParser(logger, MsTelemetry.Instance).TryParse(payload, out var data));
            Assert.Equal(installerId, data.InstallerId);
        }
    }

    private static X509Certificate2 Certificate(string subject, string stampJson)
    {
        using var key = ECDsa.Create();
        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256);
        if (stampJson != null)
        {
            // The extension's raw value is the UTF-8 JSON itself, marked non-critical.
            request.CertificateExtensions.Add(new X509Extension(StampOid, Encoding.UTF8.GetBytes(stampJson), false));
        }

        return request.CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));
    }

    private void WriteSignedExecutable(X509Certificate2 certificate, string trailerJson, string imagePath)
    {
        var image = File.ReadAllBytes(imagePath);
        // Rounds the image length up to a multiple of 8, since the table must start on an 8-byte
        // boundary; for example, 1001 becomes 1008.
        var tableOffset = (image.Length + 7) & ~7;
        var pkcs7 = new X509Certificate2Collection(certificate).Export(X509ContentType.Pkcs7);
        // A WIN_CERTIFICATE entry is an 8-byte header (length, revision 0x0200, type 0x0002 for
        // PKCS#7 signed data) followed by the certificate data.
        var entryLength = 8 + pkcs7.Length;
        var table = new byte[(entryLength + 7) & ~7];
        BitConverter.GetBytes(entryLength).CopyTo(table, 0);
        BitConverter.GetBytes((ushort)0x0200).CopyTo(table, 4);
        BitConverter.GetBytes((ushort)0x0002).CopyTo(table, 6);
        pkcs7.CopyTo(table, 8);

        // The Certificate Table entry of the PE32 or PE32+ data directory: file offset and size.
        var headers = new PEHeaders(new MemoryStream(image));
        // The Certificate Table directory entry sits 128 bytes into the optional header for PE32
        // and 144 bytes for PE32+; its first field is a file offset, not an RVA.
        var entryOffset = headers.PEHeaderStartOffset + (headers.PEHeader.Magic == PEMagic.PE32Plus ? 144 : 128);
        BitConverter.GetBytes(tableOffset).CopyTo(image, entryOffset);
        BitConverter.GetBytes(table.Length).CopyTo(image, entryOffset + 4);

        using var file = File.Create(path);
        file.Write(image);
        // Zero padding fills the gap between the end of the image and the aligned table offset.
        file.Write(new byte[tableOffset - image.Length]);
        file.Write(table);
        if (trailerJson != null)
        {
            var payload = Encoding.UTF8.GetBytes(trailerJson);
            file.Write(payload);
            // The trailer ends with the payload length as an 8-byte integer followed by the marker
            // text, so a reader can work backwards from the end of the file.
            file.Write(BitConverter.GetBytes((long)payload.Length));
            file.Write(Encoding.UTF8.GetBytes("QuareFenPayload"));
        }
    }
}
