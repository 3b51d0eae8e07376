/*
 * Implements IEncryptor with no transformation, and DataEncryptor uses it for data with no
 * recognised header. The password is ignored, and no header is written or removed.
 */
using System.IO;

namespace Zenrovio.Framework.Encryption
{
   internal class PlainTextEncryptor : IEncryptor
   {
      #region IEncryptor Members

      public EncryptionType EncryptionType
      {
         get { return EncryptionType.PlainText; }
      }

      public Stream Encrypt(Stream input, string password)
      {
         // The caller's own stream comes back, rewound to 0, not a copy. Flushing first makes
         // buffered writes visible to the next reader.
         input.Flush();
         input.Seek(0, SeekOrigin.Begin);

         return input;
      }

      public byte[] Encrypt(byte[] input, string password)
      {
         // The same array is returned, so changes the caller makes through one reference show in
         // the other.
         return input;
      }

      public Stream Decrypt(Stream input, string password)
      {
         input.Flush();
         input.Seek(0, SeekOrigin.Begin);

         return input;
      }

      public byte[] Decrypt(byte[] input, string password)
      {
         return input;
      }

      public void Encrypt(string inputFile, string outputFile, string password)
      {
         // Overwrites outputFile if it exists.
         File.Copy(inputFile, outputFile, true);
      }

      public void Decrypt(string inputFile, string outputFile, string password)
      {
         File.Copy(inputFile, outputFile, true);
      }

      #endregion
   }
}
