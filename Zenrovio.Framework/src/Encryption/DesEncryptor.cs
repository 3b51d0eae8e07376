/*
 * Encrypts and decrypts bytes, streams and files with DES and no compression, writing the same
 * 16-byte type header that DataEncryptor reads. The key and IV come from PasswordDeriveBytes,
 * salted with the ASCII digits of the password's length. The first 8 derived bytes become the key
 * and the next 8 the IV, and encryption and decryption must request them in that order. Encryption
 * writes the header in clear with the ciphertext after it. Decryption skips the header and feeds
 * the rest through a decrypting CryptoStream.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;

namespace Zenrovio.Framework.Encryption
{
   internal class DesEncryptor : IEncryptor
   {
      #region IEncryptor Members

      public EncryptionType EncryptionType
      {
         get { return EncryptionType.DES; }
      }

      public Stream Encrypt(Stream input, string password)
      {
         // The whole input is read into memory from position 0, and the caller's position is not
         // restored.
         input.Flush();
         input.Seek(0, SeekOrigin.Begin);
         var sourceBytes = new byte[input.Length];
         input.Read(sourceBytes, 0, sourceBytes.Length);

         CryptoStream cryptoStream = null;
         MemoryStream workStream = null;
         try
         {
            var provider = DES.Create();
            // For a 12-character password the salt is the two bytes of "12"; for 9 characters it
            // is the single byte of "9".
            var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));
            var keygen = new PasswordDeriveBytes(password, salt);
            // DES takes an 8-byte key and an 8-byte block, so two successive 8-byte requests give
            // the key and then the IV.
            provider.Key = keygen.GetBytes(8);
            provider.IV = keygen.GetBytes(8);

            workStream = new MemoryStream();
            new DataEncryptor().WriteEncryptionType(workStream, EncryptionType.DES);
            // The header is written to workStream before the CryptoStream attaches, so it stays in
            // clear.
            cryptoStream = new CryptoStream(workStream, provider.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(sourceBytes, 0, sourceBytes.Length);
            // Close writes the final padded block and also closes workStream. ToArray still reads
            // a closed MemoryStream, so the copy below is complete.
            cryptoStream.Close();
            cryptoStream = null; // do not close the stream another time!

            //Return the encrypted data
            return new MemoryStream(workStream.ToArray());
         }
         finally
         {
            // On the success path cryptoStream is already null, so only workStream is closed again
            // here, which MemoryStream tolerates. After an exception, both streams are closed
            // here.
            if (cryptoStream != null)
            {
               cryptoStream.Close();
            }
            if (workStream != null)
            {
               workStream.Close();
            }
         }
      }

      public byte[] Encrypt(byte[] input, string password)
      {
         CryptoStream cryptoStream = null;
         MemoryStream workStream = null;
         try
         {
            var provider = DES.Create();
            var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));
            var keygen = new PasswordDeriveBytes(password, salt);
            provider.Key = keygen.GetBytes(8);
            provider.IV = keygen.GetBytes(8);

            workStream = new MemoryStream();
            new DataEncryptor().WriteEncryptionType(workStream, EncryptionType.DES);
            cryptoStream = new CryptoStream(workStream, provider.CreateEncryptor(), CryptoStreamMode.Write);
            // The returned array is the 16-byte header followed by ciphertext padded to a multiple
            // of 8. A 10-byte input gives 16 bytes of ciphertext and 32 bytes in all.
            cryptoStream.Write(input, 0, input.Length);
            cryptoStream.Close();
            cryptoStream = null; // do not close the stream another time!

            //Return the encrypted data
            return workStream.ToArray();
         }
         finally
         {
            if (cryptoStream != null)
            {
               cryptoStream.Close();
            }
            if (workStream != null)
            {
               workStream.Close();
            }
         }
      }

      public Stream Decrypt(Stream input, string password)
      {
         CryptoStream cryptoStream;
         var provider = DES.Create();
         var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));
         var keygen = new PasswordDeriveBytes(password, salt);
         var encryptionTypeSize = new DataEncryptor().GetEncryptionTypeSize();
         provider.Key = keygen.GetBytes(8);
         provider.IV = keygen.GetBytes(8);

         // This seeks past the header whatever the stream's position after detection. The caller
         // owns the returned CryptoStream and reads plaintext from it; disposing it also closes
         // input.
         input.Seek(new DataEncryptor().GetEncryptionTypeSize(), SeekOrigin.Begin);
         cryptoStream = new CryptoStream(input, provider.CreateDecryptor(), CryptoStreamMode.Read);

         return cryptoStream;
      }

      public byte[] Decrypt(byte[] input, string password)
      {
         CryptoStream cryptoStream = null;
         MemoryStream workStream = null;
         try
         {
            var provider = DES.Create();
            var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));
            var keygen = new PasswordDeriveBytes(password, salt);
            var encryptionTypeSize = new DataEncryptor().GetEncryptionTypeSize();
            provider.Key = keygen.GetBytes(8);
            provider.IV = keygen.GetBytes(8);

            workStream = new MemoryStream();
            cryptoStream = new CryptoStream(workStream, provider.CreateDecryptor(), CryptoStreamMode.Write);
            // The first encryptionTypeSize (16) bytes are the header and are skipped, so a 40-byte
            // input gives 24 bytes of ciphertext, three DES blocks. DataEncryptor only picks this
            // encryptor for inputs of at least 16 bytes, so the count is not negative on that
            // path.
            cryptoStream.Write(input, encryptionTypeSize, input.Length - encryptionTypeSize);
            // Close decrypts the last block and strips its padding, so ToArray returns exactly the
            // plaintext.
            cryptoStream.Close();
            cryptoStream = null; // do not close the stream another time!

            //Return the unencrypted data
            return workStream.ToArray();
         }
         finally
         {
            if (cryptoStream != null)
            {
               cryptoStream.Close();
            }
            if (workStream != null)
            {
               workStream.Close();
            }
         }
      }

      public void Encrypt(string inputFile, string outputFile, string password)
      {
         // Open the files and encrypt...
         var buffer = new byte[1024];
         FileStream fileStreamInput = null;
         FileStream fileStreamOutput = null;
         CryptoStream cryptoStream = null;
         try
         {
            var provider = DES.Create();
            var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));
            var keygen = new PasswordDeriveBytes(password, salt);
            provider.Key = keygen.GetBytes(8);
            provider.IV = keygen.GetBytes(8);
            fileStreamInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
            // FileMode.Create replaces any existing output file.
            fileStreamOutput = new FileStream(outputFile, FileMode.Create, FileAccess.Write);
            // The header goes straight to the file before the CryptoStream wraps it.
            new DataEncryptor().WriteEncryptionType(fileStreamOutput, EncryptionType.DES);
            cryptoStream = new CryptoStream(fileStreamOutput, provider.CreateEncryptor(), CryptoStreamMode.Write);
            int length = -1;
            do
            {
               // The input is copied in 1024-byte chunks until Read returns 0.
               length = fileStreamInput.Read(buffer, 0, buffer.Length);
               if (length > 0)
               {
                  cryptoStream.Write(buffer, 0, length);
               }
            } while (length > 0);
         }
         finally
         {
            if (fileStreamInput != null)
            {
               fileStreamInput.Close();
            }
            // cryptoStream closes before fileStreamOutput, because closing it writes the final
            // padded block into the output file. It also closes fileStreamOutput, so the last
            // Close repeats it.
            if (cryptoStream != null)
            {
               cryptoStream.Close();
            }
            if (fileStreamOutput != null)
            {
               fileStreamOutput.Close();
            }
         }
      }

      public void Decrypt(string inputFile, string outputFile, string password)
      {
         // Open the files and decrypt...
         var buffer = new byte[1024];
         FileStream fileStreamInput = null;
         FileStream fileStreamOutput = null;
         CryptoStream cryptoStream = null;
         try
         {
            var provider = DES.Create();
            var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));
            var keygen = new PasswordDeriveBytes(password, salt);
            provider.Key = keygen.GetBytes(8);
            provider.IV = keygen.GetBytes(8);

            fileStreamInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
            fileStreamOutput = new FileStream(outputFile, FileMode.Create, FileAccess.Write);
            // Skipping the 16-byte header means only ciphertext reaches the decryptor.
            fileStreamInput.Seek(new DataEncryptor().GetEncryptionTypeSize(), SeekOrigin.Begin);
            // Here the CryptoStream decrypts on write and wraps the output file, so plaintext
            // lands in the file as ciphertext chunks are written in.
            cryptoStream = new CryptoStream(fileStreamOutput, provider.CreateDecryptor(), CryptoStreamMode.Write);
            int length = -1;
            do
            {
               length = fileStreamInput.Read(buffer, 0, buffer.Length);
               if (length > 0)
               {
                  cryptoStream.Write(buffer, 0, length);
               }
            } while (length > 0);
         }
         finally
         {
            if (fileStreamInput != null)
            {
               fileStreamInput.Close();
            }
            // Closing cryptoStream decrypts the last block and removes its padding before the
            // output file is closed.
            if (cryptoStream != null)
            {
               cryptoStream.Close();
            }
            if (fileStreamOutput != null)
            {
               fileStreamOutput.Close();
            }
         }
      }

      #endregion
   }
}
