/*
 * Maps an EncryptionType to a 16-byte plain-text header and routes encrypt and decrypt calls to a
 * DES implementation that is created on first use. DesEncryptor calls WriteEncryptionType before
 * it writes ciphertext and GetEncryptionTypeSize to skip that header when decrypting, so both
 * sides of the format depend on the constant here. The overloads that take a ref EncryptionType
 * report back the type actually used, which is DES in every path shown.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenrovio.DataTracking.Encryption
{
   class DataEncryptor
   {
      /// <summary>
      /// Fixed header width in bytes. Every tag below is shorter and is padded with spaces to this
      /// length, so changing it means data written with the old width is read from the wrong
      /// offset.
      /// </summary>
      private const int ENCRYPTOR_TYPE_SIZE = 16;
      private const string DES_ENCRYPTOR_TYPE = "{{DES}}";
      private const string RIJNDAEL_ENCRYPTOR_TYPE = "{{Rijndael}}";
      private const string COMPRESSED_DES_ENCRYPTOR_TYPE = "{{CDES}}";
      private const string COMPRESSED_RIJNDAEL_ENCRYPTOR_TYPE = "{{CRijndael}}";
      private IEncryptor _desEncryptor = null;

      /// <summary>
      /// Created on first access and then reused for the life of this DataEncryptor instance.
      /// </summary>
      public IEncryptor DesEncryptor
      {
         get
         {
            if (_desEncryptor == null)
            {
               _desEncryptor = new DesEncryptor();
            }
            return _desEncryptor;
         }
      }

      internal int GetEncryptionTypeSize()
      {
         return ENCRYPTOR_TYPE_SIZE;
      }

      internal void WriteEncryptionType(Stream stream, EncryptionType type)
      {
         // Stays empty for an enum value not listed below, and the header is then 16 spaces.
         string encryptorType = string.Empty;
         switch (type)
         {
            case EncryptionType.DES:
               encryptorType = DES_ENCRYPTOR_TYPE;
               break;
            case EncryptionType.CompressedDES:
               encryptorType = COMPRESSED_DES_ENCRYPTOR_TYPE;
               break;
            case EncryptionType.Rijndael:
               encryptorType = RIJNDAEL_ENCRYPTOR_TYPE;
               break;
            case EncryptionType.CompressedRijndael:
               encryptorType = COMPRESSED_RIJNDAEL_ENCRYPTOR_TYPE;
               break;
            case EncryptionType.PlainText:
               // PlainText writes no header at all, so such data starts directly with its content.
               return;
         }
         byte[] outputData = new byte[ENCRYPTOR_TYPE_SIZE];
         byte[] rawOutputData = System.Text.Encoding.UTF8.GetBytes(encryptorType);
         // Copies one byte per character. The tags are ASCII, so UTF-8 gives exactly one byte for
         // each. Example: "{{DES}}" has 7 characters, giving 7 tag bytes followed by 9 spaces.
         for (int i = 0; i < encryptorType.Length; ++i)
         {
            outputData[i] = rawOutputData[i];
         }
         for (int i = encryptorType.Length; i < ENCRYPTOR_TYPE_SIZE; ++i)
         {
            outputData[i] = (byte)' ';
         }
         stream.Write(outputData, 0, ENCRYPTOR_TYPE_SIZE);
      }

      public Stream Encrypt(Stream input, string password)
      {
         return DesEncryptor.Encrypt(input, password);
      }

      public byte[] Encrypt(byte[] input, string password)
      {
         return DesEncryptor.Encrypt(input, password);
      }


      public byte[] Encrypt(byte[] input, string password, EncryptionType type)
      {
         return GetEncryptor(type).Encrypt(input, password);
      }

      /// <summary>
      /// Only DES is resolved. Any other type, including PlainText, throws ApplicationException.
      /// </summary>
      private IEncryptor GetEncryptor(EncryptionType type)
      {
         if (type == EncryptionType.DES)
            return DesEncryptor;
         throw new ApplicationException("Unable to perform " + type + " encryption type.");
      }

      public Stream Decrypt(Stream input, string password)
      {
         EncryptionType type = EncryptionType.DES;
         return Decrypt(input, password, ref type);
      }

      public Stream Decrypt(Stream input, string password, ref EncryptionType type)
      {
         // The incoming type is not read. DES is used, and DES is written back to type.
         IEncryptor decryptor = DesEncryptor;
         type = decryptor.EncryptionType;
         return decryptor.Decrypt(input, password);
      }

      public byte[] Decrypt(byte[] input, string password)
      {
         EncryptionType type = EncryptionType.DES;
         return Decrypt(input, password, ref type);
      }

      public byte[] Decrypt(byte[] input, string password, ref EncryptionType type)
      {
         // Unlike the stream overload, this one uses the caller's type, so any value other than
         // DES throws before decryption.
         IEncryptor decryptor = GetEncryptor(type);
         type = decryptor.EncryptionType;
         return decryptor.Decrypt(input, password);
      }

      public void Encrypt(string inputFile, string outputFile, string password, EncryptionType type)
      {
         // The type argument is not read here. The file always gets the DES header and cipher.
         DesEncryptor.Encrypt(inputFile, outputFile, password);
      }

      public void Decrypt(string inputFile, string outputFile, string password)
      {
         DesEncryptor.Decrypt(inputFile, outputFile, password);
      }

      public void Decrypt(string inputFile, string outputFile, string password, ref EncryptionType type)
      {
         IEncryptor decryptor = DesEncryptor;
         type = decryptor.EncryptionType;
         decryptor.Decrypt(inputFile, outputFile, password);
      }
   }
}
