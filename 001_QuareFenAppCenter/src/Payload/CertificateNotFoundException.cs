/*
 * Exception that carries a numeric error code alongside its message and can wrap an inner
 * exception. SignaturePayloadReader catches it to log a missing stamp signature.
 */
using System;

namespace QuareFen.AppCenter.Payload;

public class CertificateNotFoundException : Exception
{
    public int ErrorCode { get; }

    public CertificateNotFoundException(string message, int errorCode) : base(message)
    {
        ErrorCode = errorCode;
    }

    public CertificateNotFoundException(string message, int errorCode, Exception innerException) : base(message, innerException)
    {
        ErrorCode = errorCode;
    }
}
