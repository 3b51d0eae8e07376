/*
 * Encrypts and decrypts bytes, streams and files by Deflate-compressing the data and then
 * DES-encrypting it, behind the 16-byte type header written by DataEncryptor. Every entry point
 * first requires a password of at least 8 characters. It then derives the DES key and IV with
 * Rfc2898DeriveBytes, using the password's first 8 characters as salt. Encryption writes the
 * header in clear and pipes data through a DeflateStream into a CryptoStream. Decryption seeks
 * past the header and reverses the chain, so both sides must derive the key and IV in the same
 * order.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;
using System.IO.Compression;

namespace Zenrovio.Framework.Encryption
{
   internal class CompressedDesEncryptor : IEncryptor
   {
      #region Class Constants
      ///////////////////////////////////////////////////////////////////
      //////////////////////// Class Constants //////////////////////////
      ///////////////////////////////////////////////////////////////////

      private static readonly int m_bufferSize = 4096;
      /// <summary>
      /// Eight is also the salt length. password.Substring(0, 8) in every method relies on this
      /// check having run first, or it would throw for shorter passwords.
      /// </summary>
      private static readonly int m_minPasswordLength = 8;

      #endregion Class Constants

      #region IEncryptor Members

      /// <summary>
      /// DataEncryptor reads this to report the detected type back through its ref parameter.
      /// </summary>
      public EncryptionType EncryptionType
      {
         get { return EncryptionType.CompressedDES; }
      }

      public Stream Encrypt(Stream input, string password)
      {
         if (string.IsNullOrEmpty(password))
         {
            throw new ArgumentNullException("password");
         }
         if (password.Length < m_minPasswordLength)
         {
            throw new ArgumentOutOfRangeException("password", string.Format(CultureInfo.InvariantCulture, "password must be {0} characters or more", m_minPasswordLength));
         }

         // The whole input is read into memory from position 0, whatever the stream's current
         // position was.
         input.Flush();
         input.Seek(0, SeekOrigin.Begin);
         var sourceBytes = new Byte[input.Length];
         input.Read(sourceBytes, 0, sourceBytes.Length);

         var provider = new DESCryptoServiceProvider();
         // For a password such as "abcdefgh12" the salt is the ASCII bytes of "abcdefgh".
         // Characters outside ASCII become '?' bytes under this encoding.
         var salt = Encoding.ASCII.GetBytes(password.Substring(0, 8));
         var keygen = new Rfc2898DeriveBytes(password, salt);
         // DES has a 64-bit key and a 64-bit block, so KeySize / 8 and BlockSize / 8 are both 8.
         // The first 8 derived bytes become the key and the next 8 the IV, and decryption must
         // request them in the same order to get the same pair.
         provider.Key = keygen.GetBytes((provider.KeySize / 8));
         provider.IV = keygen.GetBytes((provider.BlockSize / 8));

         var workStream = new MemoryStream();
         // The header goes into workStream directly, before the CryptoStream is attached, so it
         // stays readable for DataEncryptor's type detection.
         new DataEncryptor().WriteEncryptionType(workStream, EncryptionType.CompressedDES);
         // Disposing this CryptoStream also closes workStream, but MemoryStream.ToArray still
         // returns its contents afterwards. The result is wrapped in a fresh stream positioned at
         // 0.
         using (var cryptoStream = new CryptoStream(workStream, provider.CreateEncryptor(), CryptoStreamMode.Write))
         {
            // Disposal order matters. Closing the DeflateStream first flushes the last compressed
            // bytes into the CryptoStream, and disposing the CryptoStream then writes the final
            // padded block. Reading workStream before both are closed would lose the tail.
            using (var zipStream = new DeflateStream(cryptoStream, CompressionMode.Compress))
            {
               zipStream.Write(sourceBytes, 0, sourceBytes.Length);
            }
         }

         //Return the encrypted data
         return new MemoryStream(workStream.ToArray());
      }

      public byte[] Encrypt(byte[] input, string password)
      {
         if (string.IsNullOrEmpty(password))
         {
            throw new ArgumentNullException("password");
         }
         if (password.Length < m_minPasswordLength)
         {
            throw new ArgumentOutOfRangeException("password", string.Format(CultureInfo.InvariantCulture, "password must be {0} characters or more", m_minPasswordLength));
         }

         var provider = new DESCryptoServiceProvider();
         var salt = Encoding.ASCII.GetBytes(password.Substring(0, 8));
         var keygen = new Rfc2898DeriveBytes(password, salt);
         provider.Key = keygen.GetBytes((provider.KeySize / 8));
         provider.IV = keygen.GetBytes((provider.BlockSize / 8));

         // Same format as the stream overload: the returned array is the 16-byte header followed
         // by the ciphertext.
         using (var workStream = new MemoryStream())
         {
            new DataEncryptor().WriteEncryptionType(workStream, EncryptionType.CompressedDES);
            using (var cryptoStream = new CryptoStream(workStream, provider.CreateEncryptor(), CryptoStreamMode.Write))
            {
               using (var zipStream = new DeflateStream(cryptoStream, CompressionMode.Compress))
               {
                  zipStream.Write(input, 0, input.Length);
               }

            }

            //Return the encrypted data
            return workStream.ToArray();
         }
      }

      public Stream Decrypt(Stream input, string password)
      {
         if (string.IsNullOrEmpty(password))
         {
            throw new ArgumentNullException("password");
         }
         if (password.Length < m_minPasswordLength)
         {
            throw new ArgumentOutOfRangeException("password", string.Format(CultureInfo.InvariantCulture, "password must be {0} characters or more", m_minPasswordLength));
         }

         var provider = new DESCryptoServiceProvider();
         var salt = Encoding.ASCII.GetBytes(password.Substring(0, 8));
         var keygen = new Rfc2898DeriveBytes(password, salt);
         var encryptionTypeSize = new DataEncryptor().GetEncryptionTypeSize();
         provider.Key = keygen.GetBytes((provider.KeySize / 8));
         provider.IV = keygen.GetBytes((provider.BlockSize / 8));

         // Decryption starts just past the header, whatever the input's position after detection.
         // The caller owns the returned DeflateStream and reads plaintext from it. Disposing it
         // also closes the crypto stream and, through it, input.
         input.Seek(encryptionTypeSize, SeekOrigin.Begin);
         var cryptoStream = new CryptoStream(input, provider.CreateDecryptor(), CryptoStreamMode.Read);
         var deflateStream = new DeflateStream(cryptoStream, CompressionMode.Decompress);

         return deflateStream;
      }

      public byte[] Decrypt(byte[] input, string password)
      {
         if (string.IsNullOrEmpty(password))
         {
            throw new ArgumentNullException("password");
         }
         if (password.Length < m_minPasswordLength)
         {
            throw new ArgumentOutOfRangeException("password", string.Format(CultureInfo.InvariantCulture, "password must be {0} characters or more", m_minPasswordLength));
         }

         var provider = new DESCryptoServiceProvider();
         var salt = Encoding.ASCII.GetBytes(password.Substring(0, 8));
         var keygen = new Rfc2898DeriveBytes(password, salt);
         provider.Key = keygen.GetBytes((provider.KeySize / 8));
         provider.IV = keygen.GetBytes((provider.BlockSize / 8));

         using(var workStream = new MemoryStream(input))
         {
            // Skipping GetEncryptionTypeSize() bytes leaves only ciphertext for the CryptoStream
            // to read.
            workStream.Seek(new DataEncryptor().GetEncryptionTypeSize(), SeekOrigin.Begin);
            using (var uncompressedStream = new MemoryStream())
            {
               using (var cryptoStream = new CryptoStream(workStream, provider.CreateDecryptor(), CryptoStreamMode.Read))
               {
                  using (var zipStream = new DeflateStream(cryptoStream, CompressionMode.Decompress))
                  {
                     // The decompressed size is not known in advance, so the loop copies 4096-byte
                     // chunks until Read returns 0, which marks the end of the Deflate data.
                     byte[] bytes = new byte[m_bufferSize];
                     int length = 0;
                     do
                     {
                        length = zipStream.Read(bytes, 0, bytes.Length);
                        if (length > 0)
                        {
                           uncompressedStream.Write(bytes, 0, length);
                        }
                     } while (length > 0);
                  }
               }

               return uncompressedStream.ToArray();
            }
         }
      }

      public void Encrypt(string inputFile, string outputFile, string password)
      {
         if (string.IsNullOrEmpty(password))
         {
            throw new ArgumentNullException("password");
         }
         if (password.Length < m_minPasswordLength)
         {
            throw new ArgumentOutOfRangeException("password", string.Format(CultureInfo.InvariantCulture, "password must be {0} characters or more", m_minPasswordLength));
         }

         var buffer = new byte[m_bufferSize];
         var provider = new DESCryptoServiceProvider();
         var salt = Encoding.ASCII.GetBytes(password.Substring(0, 8));
         var keygen = new Rfc2898DeriveBytes(password, salt);
         provider.Key = keygen.GetBytes((provider.KeySize / 8));
         provider.IV = keygen.GetBytes((provider.BlockSize / 8));

         using (var inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
         {
            // FileMode.Create overwrites an existing output file.
            using (var outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            {
               // The header is written to the file before the CryptoStream wraps it, as in the
               // in-memory overloads. The nested usings again close Deflate before the
               // CryptoStream, so the final block reaches the file.
               new DataEncryptor().WriteEncryptionType(outputStream, EncryptionType.CompressedDES);
               using (var cryptoStream = new CryptoStream(outputStream, provider.CreateEncryptor(), CryptoStreamMode.Write))
               {
                  using (var deflateStream = new DeflateStream(cryptoStream, CompressionMode.Compress))
                  {
                     int length;
                     do
                     {
                        // The input file is streamed in 4096-byte pieces rather than loaded whole.
                        length = inputStream.Read(buffer, 0, buffer.Length);
                        if (length > 0)
                        {
                           deflateStream.Write(buffer, 0, length);
                        }
                     } while (length > 0);
                  }
               }
            }
         }
      }

      public void Decrypt(string inputFile, string outputFile, string password)
      {
         if (string.IsNullOrEmpty(password))
         {
            throw new ArgumentNullException("password");
         }
         if (password.Length < m_minPasswordLength)
         {
            throw new ArgumentOutOfRangeException("password", string.Format(CultureInfo.InvariantCulture, "password must be {0} characters or more", m_minPasswordLength));
         }

         var buffer = new byte[m_bufferSize];
         var provider = new DESCryptoServiceProvider();
         var salt = Encoding.ASCII.GetBytes(password.Substring(0, 8));
         var keygen = new Rfc2898DeriveBytes(password, salt);
         provider.Key = keygen.GetBytes((provider.KeySize / 8));
         provider.IV = keygen.GetBytes((provider.BlockSize / 8));

         using (var inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
         {
            using (var outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            {
               // Seeking past the header leaves the decryptor positioned at the first ciphertext
               // byte.
               inputStream.Seek(new DataEncryptor().GetEncryptionTypeSize(), SeekOrigin.Begin);
               using (var cryptoStream = new CryptoStream(inputStream, provider.CreateDecryptor(), CryptoStreamMode.Read))
               {
                  using (var deflateStream = new DeflateStream(cryptoStream, CompressionMode.Decompress))
                  {
                     int length;
                     do
                     {
                        // Each Read pulls ciphertext from the file through the decryptor and
                        // decompressor on demand; 0 means the Deflate data has ended.
                        length = deflateStream.Read(buffer, 0, buffer.Length);
                        if (length > 0)
                        {
                           outputStream.Write(buffer, 0, length);
                        }
                     } while (length > 0);
                  }
               }
            }
         }
      }

      #endregion
   }
}
