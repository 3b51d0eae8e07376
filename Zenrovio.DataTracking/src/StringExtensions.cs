/*
 * String helpers for tracking values: they strip line breaks and tabs, swap double quotes for
 * single ones, and GZip-compress text into Base64.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Zenrovio.DataTracking
{
    /// <summary>
    /// Clean-up of the text values written into data tracking records.
    /// </summary>
    internal static class StringExtensions
    {
        public static string RemoveNewLineCharacters(this string text)
        {
            // CR and LF are removed separately, so "\r\n", a lone "\r" and a lone "\n" all
            // disappear.
            return text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        public static string RemoveTabCharacters(this string text)
        {
            return text.Replace("\t", string.Empty);
        }

        public static string ReplaceDoubleQuoteWithSingleQuote(this string text)
        {
            return text.Replace('"', '\'');
        }

        /// <summary>
        /// GZip-compresses the UTF-8 text and returns it as Base64.
        /// </summary>
        public static string CompressString(string text)
        {
            using (MemoryStream output = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so its last block and footer
                // reach the MemoryStream.
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    zip.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }
}
