using System;
using System.IO;
using System.Text;

namespace QuareFen.AppCenter.Payload
{
    /// <summary>
    /// Reads a payload stored as [payload bytes][8-byte size][marker], searching backwards from the
    /// end of the file. The search never goes below the Certificate Table offset.
    /// </summary>
    public class ExePayloadExtractor
    {
        /// <summary>
        /// This marker is used to identify the payload when it comes after the executable in its raw format.
        /// </summary>
        private const string PayloadMarker = "QuareFenPayload";
        /// <summary>
        /// The size in bytes of a 64-bit signed long integer used to store the payload size.
        /// </summary>
        private const int PayloadSizeLength = 8;
        /// <summary>
        /// The maximum number of bytes to read at once when searching the file.
        /// </summary>
        private const int BufferSize = 8192;

        /// <summary>
        /// Extracts the payload from the specified file.
        /// The payload is expected to be located after the Certificate Table offset within the file.
        /// </summary>
        /// <param name="exeFilePath">The path to the file containing the payload, typically an executable.</param>
        /// <returns>The extracted payload as a byte array, or null if no payload was found.</returns>
        /// <exception cref="FileNotFoundException">Thrown when the specified file does not exist.</exception>
        public byte[] FindPayload(string exeFilePath)
        {
            byte[] payload = null;

            if (!File.Exists(exeFilePath))
            {
                throw new FileNotFoundException("The specified file does not exist.", exeFilePath);
            }

            using (var fileStream = new FileStream(exeFilePath, FileMode.Open, FileAccess.Read))
            {
                var fileSize = fileStream.Length;
                var markerBytes = Encoding.UTF8.GetBytes(PayloadMarker);
                var markerLength = markerBytes.Length;
                var buffer = new byte[BufferSize];

                // The first window ends at the end of the file and later windows move towards its
                // start.
                var readPosition = fileSize; // Start from the end of the file

                // Determine where to start reading from, based on the Certificate Table offset
                if (TryGetCertificateTableOffset(fileStream, out var certTableOffset))
                {
                    while (readPosition >= certTableOffset)
                    {
                        if (readPosition != fileSize)
                        {
                            // Windows overlap by the marker length so that a marker split across
                            // two windows is still found. With the 15-byte marker, each later
                            // window starts 8177 bytes before the previous one.
                            readPosition += markerLength; // Overlap to avoid missing the marker after going up in position
                        }

                        // Read in reverse order so that it would preserve the discovery of the payload that is in the back 
                        readPosition = Math.Max(0, readPosition - BufferSize);
                        // The start is clamped at 0, so a file shorter than BufferSize is read in
                        // one window of fileSize bytes.
                        var bytesToRead = (int)Math.Min(BufferSize, fileSize - readPosition);

                        fileStream.Seek(readPosition, SeekOrigin.Begin);
                        fileStream.Read(buffer, 0, bytesToRead);

                        // Scanning from the end of the window means the marker nearest the end of
                        // the file wins.
                        for (var i = bytesToRead - markerLength; i >= 0; i--)
                        {
                            if (IsMarkerMatch(buffer, markerBytes, i))
                            {
                                // Found the marker, now read the size of the payload
                                var sizeOffset = readPosition + i - PayloadSizeLength;
                                fileStream.Seek(sizeOffset, SeekOrigin.Begin);
                                var sizeBytes = new byte[PayloadSizeLength];
                                fileStream.Read(sizeBytes, 0, PayloadSizeLength);
                                // This is only reached on little-endian hosts, because
                                // TryGetCertificateTableOffset returns false otherwise.
                                var payloadSize = BitConverter.ToInt64(sizeBytes, 0);

                                // Calculate where the payload starts, based on its size
                                var payloadStartPos = sizeOffset - payloadSize;
                                if (payloadStartPos >= 0)
                                {
                                    // Read the payload
                                    payload = new byte[payloadSize];
                                    fileStream.Seek(payloadStartPos, SeekOrigin.Begin);
                                    fileStream.Read(payload, 0, (int)payloadSize);

                                    return payload;
                                }

                                // A match whose size points before the file start is not used. Any
                                // remaining candidates in this window are skipped and the search
                                // moves to the earlier window.
                                break;
                            }
                        }
                    }
                }
            }

            return null; // Payload not found
        }

        /// <summary>
        /// Attempts to extract the offset of the Certificate Table from the PE header of a file.
        /// </summary>
        /// <param name="fileStream">The FileStream of the file being analyzed.</param>
        /// <param name="certTableOffset">Outputs the offset to the Certificate Table if found.</param>
        /// <returns>True if the Certificate Table offset is successfully found; otherwise, false.</returns>
        private bool TryGetCertificateTableOffset(FileStream fileStream, out long certTableOffset)
        {
            // Scans forward from the stream's current position, which is the file start for a
            // freshly opened stream, and stops at the first "PE\0\0".
            certTableOffset = 0;

            // The offset is decoded with BitConverter in host byte order, while PE fields are
            // little-endian.
            if (!BitConverter.IsLittleEndian)
            {
                return false;
            }

            var mzHeader = new byte[4];
            var peSignatureFound = false;

            while (true)
            {
                var readByte = fileStream.ReadByte();
                if (readByte == -1) // End of file
                {
                    return false;
                }
                else if (readByte == (byte)'P') // Possible start of PE signature "PE\0\0"
                {
                    var nextByte = fileStream.ReadByte();
                    if (nextByte == (byte)'E')
                    {
                        var endOfString = fileStream.ReadByte();
                        if (endOfString == 0)
                        {
                            var endOfFile = fileStream.ReadByte();
                            if (endOfFile == 0)
                            {
                                peSignatureFound = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!peSignatureFound)
            {
                return false;
            }

            // The optional header follows the 20-byte COFF header. Its Certificate Table entry
            // sits 128 bytes in for PE32 (magic 0x10b) and 144 bytes in for PE32+ (magic 0x20b).
            fileStream.Seek(20, SeekOrigin.Current);
            var magic = fileStream.ReadByte() | (fileStream.ReadByte() << 8);
            fileStream.Seek(magic == 0x20b ? 142 : 126, SeekOrigin.Current);

            var certTableOffsetBytes = new byte[4];
            if (fileStream.Read(certTableOffsetBytes, 0, certTableOffsetBytes.Length) != certTableOffsetBytes.Length)
            {
                return false; // Failed to read Certificate Table offset
            }

            // The value is an unsigned 32-bit field, so it is never negative once widened to long.
            certTableOffset = BitConverter.ToUInt32(certTableOffsetBytes, 0);

            // A zero offset means there is no certificate table, and the caller then returns null.
            return certTableOffset > 0;
        }

        /// <summary>
        /// Checks if a given part of the buffer matches the payload marker.
        /// </summary>
        /// <param name="buffer">The buffer containing the data read from the file.</param>
        /// <param name="markerBytes">The byte array of the payload marker.</param>
        /// <param name="position">The position in the buffer to check for the marker.</param>
        /// <returns>True if the buffer matches the marker at the specified position; otherwise, false.</returns>
        private bool IsMarkerMatch(byte[] buffer, byte[] markerBytes, int position)
        {
            // The caller guarantees that position plus the marker length stays within the bytes
            // read.
            for (var j = 0; j < markerBytes.Length; j++)
            {
                if (buffer[position + j] != markerBytes[j])
                {
                    return false;
                }
            }
            return true;
        }
    }

}
