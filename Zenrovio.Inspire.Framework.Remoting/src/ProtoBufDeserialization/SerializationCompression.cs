/*
 * Turns a base64 string holding gzip data back into raw bytes. It decodes the base64, inflates the
 * result through GZipStream and copies the output in 4096-byte chunks into a growing MemoryStream.
 * Malformed base64 throws FormatException before any inflation starts.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization
{
    public static class SerializationCompression
    {
        public static byte[] Decompress(string compressedInputString)
        {
            using (var zipStream = new GZipStream(
                new MemoryStream(Convert.FromBase64String(compressedInputString)), CompressionMode.Decompress))
            {
                var buffer = new byte[4096];

                using (var memoryStream = new MemoryStream())
                {
                    int numRead;

                    do
                    {
                        // Read may return fewer than 4096 bytes, and only a return of 0 ends the
                        // loop; for example, 10,000 bytes could arrive as 4096, 4096, 1808 and
                        // then 0.
                        numRead = zipStream.Read(buffer, 0, 4096);

                        if (numRead > 0)
                        {
                            memoryStream.Write(buffer, 0, numRead);
                        }
                    } while (numRead > 0);

                    return memoryStream.ToArray();
                }
            }
        }
    }
}
