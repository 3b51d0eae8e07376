/*
 * Encrypts and decrypts byte arrays, streams and files with DES, using a key and IV derived only
 * from the password. Every encrypt path writes DataEncryptor's 16-byte type header in the clear
 * and then the ciphertext. Every decrypt path skips those 16 bytes before decrypting, so the
 * output of any encrypt overload can be read by any decrypt overload with the same password. Each
 * method repeats the same key setup: the salt is the password length written as ASCII decimal
 * digits, the first 8 derived bytes become the key and the next 8 become the IV.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

namespace Zenrovio.DataTracking.Encryption
{
   class DesEncryptor : IEncryptor
   {
      #region IEncryptor Members

      public EncryptionType EncryptionType
      {
         get { return EncryptionType.DES; }
      }

      public Stream Encrypt(Stream input, string password)
      {
         // Flushes and rewinds so encryption starts at the first byte whatever the current
         // position is. The stream must therefore be seekable and able to report its Length.
         input.Flush();
         input.Seek(0, SeekOrigin.Begin);
         byte[] inputData = new byte[input.Length];
         int totalRead = 0;
         int bytesRead;
         // Read may return fewer bytes than requested, so the loop runs until the buffer is full
         // or the stream ends.
         while (totalRead < inputData.Length &&
            (bytesRead = input.Read(inputData, totalRead, inputData.Length - totalRead)) > 0)
         {
            totalRead += bytesRead;
         }
         // Create the streams used for encryption.
         CryptoStream cs = null;
         MemoryStream ms = null;
         try
         {
            // Create a new key from our password to use
            DES des = DES.Create();
            // Example: the password "secret" has length 6, so the salt is the single ASCII byte
            // for '6'. Two passwords of the same length share a salt.
            byte[] salt = Encoding.ASCII.GetBytes(
               password.Length.ToString(CultureInfo.InvariantCulture));
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);

            // Order matters. The IV is the 8 bytes the same generator yields after the key, so
            // swapping these lines changes both values and existing data no longer decrypts.
            des.Key = pdb.GetBytes(8);
            des.IV = pdb.GetBytes(8);

            // Create crytographic stream for our transformation
            ms = new MemoryStream();
            // The header is written to the MemoryStream before the CryptoStream wraps it, so it
            // stays unencrypted.
            new DataEncryptor().WriteEncryptionType(ms, EncryptionType.DES);
            cs = new CryptoStream(ms, des.CreateEncryptor(),
               CryptoStreamMode.Write);
            cs.Write(inputData, 0, inputData.Length);
            // Closing flushes the final padded block into ms. Setting cs to null then keeps the
            // finally block from closing it a second time.
            cs.Close();
            cs = null;
            // ms is closed in finally, so its bytes are copied into a new MemoryStream, positioned
            // at 0, that the caller gets.
            return new MemoryStream(ms.ToArray());
         }
         finally
         {
            if (cs != null)
            {
               cs.Close();
            }
            if (ms != null)
            {
               ms.Close();
            }
         }
      }

      /// <summary>
      /// Writes the same layout as the stream overload (header, then ciphertext) but takes the
      /// input as an array and returns one.
      /// </summary>
      public byte[] Encrypt(byte[] input, string password)
      {
         // Create the streams used for encryption.
         CryptoStream cs = null;
         MemoryStream ms = null;
         try
         {
            // Create a new key from our password to use
            DES des = DES.Create();
            byte[] salt = Encoding.ASCII.GetBytes(
               password.Length.ToString(CultureInfo.InvariantCulture));
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);

            des.Key = pdb.GetBytes(8);
            des.IV = pdb.GetBytes(8);

            // Create crytographic stream for our transformation
            ms = new MemoryStream();
            new DataEncryptor().WriteEncryptionType(ms, EncryptionType.DES);
            cs = new CryptoStream(ms, des.CreateEncryptor(),
               CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);
            cs.Close();
            cs = null;
            // Taken after cs.Close, so the final block is included. With the default PKCS7
            // padding, the ciphertext is the input length raised to the next multiple of 8 above
            // it. Example: 20 bytes become 24, and 16 bytes also become 24, so both results are 40
            // bytes with the header.
            return ms.ToArray();
         }
         finally
         {
            if (cs != null)
            {
               cs.Close();
            }
            if (ms != null)
            {
               ms.Close();
            }
         }
      }

      public Stream Decrypt(Stream input, string password)
      {
         // Returns a read-mode CryptoStream over input, which decrypts as the caller reads. The
         // caller owns it and must dispose it, and input must be seekable.
         DES des = DES.Create();
         byte[] salt = Encoding.ASCII.GetBytes(
            password.Length.ToString(CultureInfo.InvariantCulture));
         PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);

         int encryptionSize = new DataEncryptor().GetEncryptionTypeSize();

         des.Key = pdb.GetBytes(8);
         des.IV = pdb.GetBytes(8);

         // Moves past the 16-byte header so reading starts at the first cipher block, whatever the
         // stream's earlier position was.
         input.Seek(new DataEncryptor().GetEncryptionTypeSize(), SeekOrigin.Begin);

         CryptoStream cs = new CryptoStream(input, des.CreateDecryptor(), CryptoStreamMode.Read);

         return cs;
      }

      public byte[] Decrypt(byte[] input, string password)
      {
         // Create the streams used for encryption.
         CryptoStream cs = null;
         MemoryStream ms = null;
         try
         {
            DES des = DES.Create();
            byte[] salt = System.Text.Encoding.ASCII.GetBytes(
               password.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);
            int encryptionSize = new DataEncryptor().GetEncryptionTypeSize();

            des.Key = pdb.GetBytes(8);
            des.IV = pdb.GetBytes(8);
            ms = new MemoryStream();

            cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            // Input must hold at least the 16 header bytes. They are skipped by offset and are not
            // compared with the DES tag.
            cs.Write(input, encryptionSize, input.Length - encryptionSize);
            // Closing decrypts the last block and strips its padding, so ms holds the complete
            // plaintext only after this call.
            cs.Close();
            cs = null;
            return ms.ToArray();
         }
         finally
         {
            if (cs != null)
            {
               cs.Close();
            }
            if (ms != null)
            {
               ms.Close();
            }
         }
      }

      /// <summary>
      /// Encrypts in 1024-byte chunks, so the whole file is never held in memory. The output file
      /// is created or truncated before any data is read.
      /// </summary>
      public void Encrypt(string inputFile, string outputFile, string password)
      {
         byte[] buffer = new byte[1024];

         FileStream instream = null;
         FileStream outstream = null;
         CryptoStream encStream = null;
         try
         {
            // Create a new key from our password to use
            DES des = DES.Create();
            byte[] salt = System.Text.Encoding.ASCII.GetBytes(password.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);


            des.Key = pdb.GetBytes(8);
            des.IV = pdb.GetBytes(8);

            instream = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
            outstream = new FileStream(outputFile, FileMode.Create, FileAccess.Write);
            // The header goes straight to the file, ahead of the CryptoStream and outside it.
            new DataEncryptor().WriteEncryptionType(outstream, EncryptionType.DES);
            // Create crytographic stream for our transformation
            encStream = new CryptoStream(
               outstream,
               des.CreateEncryptor(),
               CryptoStreamMode.Write);

            // Do the encryption
            int bytesRead;

            do
            {
               bytesRead = instream.Read(buffer, 0, buffer.Length);
               if (bytesRead > 0)
               {
                  encStream.Write(buffer, 0, bytesRead);
               }
            } while (bytesRead > 0);



         }
         finally
         {
            // Cleanup our open streams
            if (instream != null)
               instream.Close();

            // encStream must close before outstream so the final padded block reaches the file.
            // The later outstream.Close covers a failure that happens after the file is opened but
            // before the CryptoStream exists.
            if (encStream != null)
               encStream.Close();

            if (outstream != null)
               outstream.Close();
         }
      }

      /// <summary>
      /// Mirrors the file Encrypt. The output file is created or truncated as soon as it is opened.
      /// </summary>
      public void Decrypt(string inputFile, string outputFile, string password)
      {
         byte[] buffer = new byte[1024];

         FileStream instream = null;
         FileStream outstream = null;
         CryptoStream encStream = null;
         try
         {
            // Create a new key from our password to use
            DES des = DES.Create();
            byte[] salt = System.Text.Encoding.ASCII.GetBytes(password.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);

            des.Key = pdb.GetBytes(8);
            des.IV = pdb.GetBytes(8);

            instream = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
            outstream = new FileStream(outputFile, FileMode.Create, FileAccess.Write);

            // SKIP the DataEncryptor Type, we've already read it to get to this type of encryptor
            instream.Seek(new DataEncryptor().GetEncryptionTypeSize(), SeekOrigin.Begin);
            // Create crytographic stream for our transformation
            encStream = new CryptoStream(outstream,
               des.CreateDecryptor(),
               CryptoStreamMode.Write);

            // Do the encryption
            int bytesRead;

            do
            {
               // Reads only the bytes after the header, and the write-mode CryptoStream writes the
               // decrypted bytes to outputFile.
               bytesRead = instream.Read(buffer, 0, buffer.Length);
               if (bytesRead > 0)
               {
                  encStream.Write(buffer, 0, bytesRead);
               }
            } while (bytesRead > 0);
         }
         finally
         {
            // Cleanup our open streams
            if (instream != null)
               instream.Close();

            // Uses the same close order as Encrypt, so the last block is decrypted and unpadded
            // before the file is closed.
            if (encStream != null)
               encStream.Close();

            if (outstream != null)
               outstream.Close();
         }
      }
      #endregion
   }
}
