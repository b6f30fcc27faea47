using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Reflection.PortableExecutable;
using System.Security.Cryptography.Pkcs;

namespace QuareFen.AppCenter.Payload;

/// <summary>
/// Reads the stamp of a signed executable: the Authenticode signature (PKCS#7 SignedData in the
/// PE Certificate Table) carries an extra certificate, named by its subject, whose extension holds
/// the payload bytes.
/// </summary>
public static class SignaturePayloadExtractor
{
    /// <summary>
    /// TRUST_E_NOSIGNATURE: the file has no Authenticode signature.
    /// </summary>
    private const int NoSignatureErrorCode = unchecked((int)0x800B0100);

    /// <summary>
    /// CRYPT_E_NOT_FOUND: the signature holds no certificate with that subject.
    /// </summary>
    private const int CertificateNotFoundErrorCode = unchecked((int)0x80092004);

    private const ushort WinCertTypePkcsSignedData = 0x0002;

    /// <summary>
    /// Returns the value of the extension extensionOid of the certificate certSubjectName. Throws
    /// CertificateNotFoundException when the file is unsigned or has no such certificate, and
    /// KeyNotFoundException when the certificate has no such extension.
    /// </summary>
    public static byte[] ReadStampFromFile(string filePath, string certSubjectName, string extensionOid)
    {
        using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        var certificateTable = new PEHeaders(stream).PEHeader?.CertificateTableDirectory ?? default;
        if (certificateTable.Size == 0)
        {
            throw new CertificateNotFoundException($"File '{filePath}' is not signed", NoSignatureErrorCode);
        }

        // The Certificate Table's address is a file offset. It holds WIN_CERTIFICATE entries, each
        // 8-byte aligned: dwLength (of the whole entry), wRevision, wCertificateType, bCertificate.
        var table = new byte[certificateTable.Size];
        stream.Seek(certificateTable.RelativeVirtualAddress, SeekOrigin.Begin);
        stream.ReadExactly(table);

        var offset = 0;
        while (offset + 8 <= table.Length)
        {
            var length = BinaryPrimitives.ReadInt32LittleEndian(table.AsSpan(offset));
            if (length < 8 || length > table.Length - offset)
            {
                break;
            }

            if (BinaryPrimitives.ReadUInt16LittleEndian(table.AsSpan(offset + 6)) == WinCertTypePkcsSignedData)
            {
                var signedCms = new SignedCms();
                signedCms.Decode(table.AsSpan(offset + 8, length - 8));
                foreach (var certificate in signedCms.Certificates)
                {
                    if (certificate.SubjectName.Name == certSubjectName)
                    {
                        var extension = certificate.Extensions[extensionOid]
                            ?? throw new KeyNotFoundException($"Extension {extensionOid} not found in certificate {certSubjectName}");
                        return extension.RawData;
                    }
                }
            }

            offset += (length + 7) & ~7;
        }

        throw new CertificateNotFoundException($"Certificate '{certSubjectName}' not found in the signature of '{filePath}'", CertificateNotFoundErrorCode);
    }
}
