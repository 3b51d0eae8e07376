/*
 * Chooses an IEncryptor for each call and marks encrypted output with a 16-byte header naming the
 * scheme. Encrypt takes the scheme from the caller's EncryptionType. Decrypt instead reads the
 * first 16 bytes of the stream, array or file, trims the padding and matches the text. It falls
 * back to the plain-text encryptor for short or unrecognised data. The concrete encryptors call
 * back into WriteEncryptionType and GetEncryptionTypeSize, and encryptor instances are created
 * lazily and cached per DataEncryptor.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Zenrovio.Framework.Encryption
{
   public class DataEncryptor
   {
      #region Class Constants
      ///////////////////////////////////////////////////////////////////
      //////////////////////// Class Constants //////////////////////////
      ///////////////////////////////////////////////////////////////////
      private const int ENCRYPTOR_TYPE_SIZE = 16;
      /// <summary>
      /// Header tags are stored as UTF-8 and then space-padded to ENCRYPTOR_TYPE_SIZE. The doubled
      /// braces are literal characters, so "{{CDES}}" is 8 bytes followed by 8 spaces.
      /// </summary>
      private const string DES_ENCRYPTOR_TYPE = "{{DES}}";
      private const string RIJNDAEL_ENCRYPTOR_TYPE = "{{Rijndael}}";
      private const string COMPRESSED_DES_ENCRYPTOR_TYPE = "{{CDES}}";
      private const string COMPRESSED_RIJNDAEL_ENCRYPTOR_TYPE = "{{CRijndael}}";
      #endregion Class Constants

      #region Private Members
      /// <summary>
      /// These are filled lazily by the properties below, and each DataEncryptor instance holds its
      /// own set.
      /// </summary>
      private IEncryptor _plainTextEncryptor;
      private IEncryptor _desEncryptor;
      private IEncryptor _compressedDesEncryptor;
      #endregion Private Members

      #region Properties
      ///////////////////////////////////////////////////////////////////
      /////////////////////////// Properties ///////////////////////////
      ///////////////////////////////////////////////////////////////////
      public IEncryptor PlainTextEncryptor
      {
         get
         {
            if (_plainTextEncryptor == null)
            {
               _plainTextEncryptor = new PlainTextEncryptor();
            }
            return _plainTextEncryptor;
         }
      }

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

      public IEncryptor CompressedDesEncryptor
      {
         get
         {
            if (_compressedDesEncryptor == null)
            {
               _compressedDesEncryptor = new CompressedDesEncryptor();
            }
            return _compressedDesEncryptor;
         }
      }
      #endregion Properties

      #region Utilities
      ///////////////////////////////////////////////////////////////////
      /////////////////////////// Utilities ////////////////////////////
      ///////////////////////////////////////////////////////////////////
      private IEncryptor GetEncryptor(string fileName)
      {
         FileStream inputStream = null;
         try
         {
            // The file is opened only to read its header. It is closed in finally whether or not
            // detection succeeds, and the chosen encryptor then reopens it by name.
            inputStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            return GetEncryptor(inputStream);
         }
         finally
         {
            if (inputStream != null)
            {
               inputStream.Close();
            }
         }
      }

      private IEncryptor GetEncryptor(Stream input)
      {
         // Under 16 bytes no header can exist, so a 10-byte stream, for example, is treated as
         // plain text without being read.
         if (input.Length < ENCRYPTOR_TYPE_SIZE)
         {
            // return the plain text encryptor; this stream is not going to be decrypted...
            return PlainTextEncryptor;
         }

         var sourceBytes = new byte[ENCRYPTOR_TYPE_SIZE];
         input.Flush();
         // Detection always reads from position 0 and leaves the stream positioned after the
         // header. Each encryptor's Decrypt therefore seeks for itself: the DES variants to
         // GetEncryptionTypeSize(), plain text back to 0.
         input.Seek(0, SeekOrigin.Begin);
         input.Read(sourceBytes, 0, ENCRYPTOR_TYPE_SIZE);

         return GetEncryptor(sourceBytes);
      }

      private IEncryptor GetEncryptor(byte[] input)
      {
         if (input.Length < ENCRYPTOR_TYPE_SIZE)
         {
            // return the plain text encryptor; this stream is not going to be decrypted...
            return PlainTextEncryptor;
         }

         // Trim strips the padding spaces written by WriteEncryptionType, so "{{DES}}" plus 9
         // spaces becomes "{{DES}}". Only the DES and compressed-DES tags are matched. Anything
         // else, including plain data of 16 bytes or more, goes to the plain-text encryptor and
         // comes back unchanged.
         var type = Encoding.UTF8.GetString(input, 0, ENCRYPTOR_TYPE_SIZE);
         switch (type.Trim())
         {
            case DES_ENCRYPTOR_TYPE:
               return DesEncryptor;
            case COMPRESSED_DES_ENCRYPTOR_TYPE:
               return CompressedDesEncryptor;
            default:
               // return the plain text encryptor; this stream is not going to be decrypted...
               return PlainTextEncryptor;
         }
      }

      private IEncryptor GetEncryptor(EncryptionType type)
      {
         // Unlike header detection, an EncryptionType with no case here, such as Unknown, throws
         // instead of falling back to plain text.
         switch (type)
         {
            case EncryptionType.DES:
               return DesEncryptor;
            case EncryptionType.CompressedDES:
               return CompressedDesEncryptor;
            case EncryptionType.PlainText:
               return PlainTextEncryptor;
            default:
               throw new ApplicationException("Unable to perform " + type + " encryption type.");
         }
      }

      internal int GetEncryptionTypeSize()
      {
         return ENCRYPTOR_TYPE_SIZE;
      }
      internal void WriteEncryptionType(Stream stream, EncryptionType type)
      {
         // Plain text gets no header at all, so its output is byte-for-byte the input. A type not
         // listed leaves typeString empty and writes 16 spaces, which detection later trims to an
         // empty string and maps to plain text.
         var typeString = string.Empty;
         switch (type)
         {
            case EncryptionType.DES:
               typeString = DES_ENCRYPTOR_TYPE;
               break;
            case EncryptionType.CompressedDES:
               typeString = COMPRESSED_DES_ENCRYPTOR_TYPE;
               break;
            case EncryptionType.PlainText:
               return;
         }

         var bytes = new byte[ENCRYPTOR_TYPE_SIZE];
         var stringBytes = Encoding.UTF8.GetBytes(typeString);
         // Character count equals UTF-8 byte count for these ASCII-only tags, so copying
         // typeString.Length bytes takes the whole encoded tag.
         for (int i = 0; i < typeString.Length; ++i)
         {
            bytes[i] = stringBytes[i];
         }
         for (int i = typeString.Length; i < ENCRYPTOR_TYPE_SIZE; ++i)
         {
            bytes[i] = (byte)' ';
         }

         // The header is written at the stream's current position, which is why callers write it
         // before attaching any CryptoStream.
         stream.Write(bytes, 0, ENCRYPTOR_TYPE_SIZE);
      }

      #endregion Utilities

      #region Public Methods
      ///////////////////////////////////////////////////////////////////
      ///////////////////////////// Methods /////////////////////////////
      ///////////////////////////////////////////////////////////////////
      public Stream Encrypt(Stream input, string password, EncryptionType type)
      {
         var encryptor = GetEncryptor(type);
         return encryptor.Encrypt(input, password);
      }

      public byte[] Encrypt(byte[] input, string password, EncryptionType type)
      {
         var encryptor = GetEncryptor(type);
         return encryptor.Encrypt(input, password);
      }

      public Stream Decrypt(Stream input, string password)
      {
         var type = EncryptionType.Unknown;
         // The overload overwrites this with the detected type, which this method then discards.
         return Decrypt(input, password, ref type);
      }

      public Stream Decrypt(Stream input, string password, ref EncryptionType type)
      {
         var encryptor = GetEncryptor(input);
         // The type is reported before decryption runs, so the caller's variable holds it even
         // when the encryptor's Decrypt throws.
         type = encryptor.EncryptionType;
         return encryptor.Decrypt(input, password);
      }

      public byte[] Decrypt(byte[] input, string password)
      {
         var type = EncryptionType.Unknown;
         return Decrypt(input, password, ref type);
      }

      public byte[] Decrypt(byte[] input, string password, ref EncryptionType type)
      {
         var encryptor = GetEncryptor(input);
         type = encryptor.EncryptionType;
         return encryptor.Decrypt(input, password);
      }

      public void Encrypt(string inputFile, string outputFile, string password, EncryptionType type)
      {
         var encryptor = GetEncryptor(type);
         encryptor.Encrypt(inputFile, outputFile, password);
      }

      public void Decrypt(string inputFile, string outputFile, string password)
      {
         // The input file is opened twice: once for header detection, then again by the chosen
         // encryptor.
         var encryptor = GetEncryptor(inputFile);
         encryptor.Decrypt(inputFile, outputFile, password);
      }

      public void Decrypt(string inputFile, string outputFile, string password, ref EncryptionType type)
      {
         var encryptor = GetEncryptor(inputFile);
         type = encryptor.EncryptionType;
         encryptor.Decrypt(inputFile, outputFile, password);
      }
      #endregion Public Methods
   }
}
