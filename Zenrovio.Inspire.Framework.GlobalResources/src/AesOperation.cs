/*
 * Encrypts a string to Base64 and decrypts it back with AES, using the default mode and padding
 * that Aes.Create provides. Both methods turn the key string into its UTF-8 bytes and build the IV
 * the same way. Text from EncryptString therefore round-trips through DecryptString only when the
 * same key string is used.
 */
namespace Zenrovio.Inspire.Framework.GlobalResources
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Runtime.Versioning;
    using System.Text;
    
    /// <summary>
    /// Provides methods to encrypt/decrypt a string using AES algorithm
    /// </summary>
    public class AesOperation
    {
        #region Public Methods
        
        /// <summary>
        /// The AES encryption
        /// </summary>
        /// <returns>string encrypted string</returns>
        /// <param name="key">string key for encryption</param>
        /// <param name="plainText">string plain text to encrypt</param>        
        public static string EncryptString(string key, string plainText) 
        {       
            byte[] iv = new byte[16];
            byte[] encrypted;

            using (Aes aes = Aes.Create())
            {
                // AES accepts only 16, 24 or 32 key bytes, and setting Key throws for any other
                // length. A 16-character ASCII key gives 16 bytes and AES-128, but a non-ASCII
                // character takes several bytes.
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = iv;

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                        {
                            streamWriter.Write(plainText);
                        }

                        // The array is read only after the writer is disposed. Disposing it closes
                        // the CryptoStream, which writes the final padded block, and ToArray still
                        // works on the closed MemoryStream. For example, "hello" is 5 UTF-8 bytes
                        // and is padded to one 16-byte block.
                        encrypted = memoryStream.ToArray();
                    }
                }
            }

            // A 16-byte block becomes 24 Base64 characters, and an empty plaintext still yields
            // one full padding block.
            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// The AES decryption
        /// </summary>        
        /// <returns>string decrypted string</returns>
        /// <param name="key">string key for decryption</param>
        /// <param name="cipherText">string cipher text to decrypt</param>
        public static string DecryptString(string key, string cipherText) 
        {
            byte[] iv = new byte[16];
            byte[] buffer = Convert.FromBase64String(cipherText);

            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = iv;
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(cryptoStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
