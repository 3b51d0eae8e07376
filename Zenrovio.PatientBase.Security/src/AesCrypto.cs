/*
 * Encrypts and decrypts UTF-8 text with AES in CBC mode with PKCS7 padding, as the
 * ISymmetricCrypto implementation. Both directions get their cipher from Create. Create derives
 * the AES key from the caller's key and salt with PBKDF2 at 1000 iterations, and it uses the
 * caller's vector as given. Decryption therefore works only with the same key, vector and salt
 * that encrypted the data.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenrovio.PatientBase.Security
{
    /// <summary>
    /// AES (CBC, PKCS7) over UTF-8 text. The cipher key is derived from the given key and salt (PBKDF2), so data
    /// stored for one record (salt) can't be read with another's.
    /// </summary>
    public class AesCrypto : ISymmetricCrypto
    {
        private const int Iterations = 1000;

        public byte[] Encrypt(string plainText, byte[] key, byte[] iv, byte[] salt)
        {
            using (Aes aes = Create(key, iv, salt))
            using (MemoryStream output = new MemoryStream())
            {
                // The CryptoStream is disposed before output.ToArray runs. Disposing it flushes
                // the last block and its padding, and without it the returned bytes would lack
                // their final block.
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        public string Decrypt(byte[] encryptedData, byte[] key, byte[] iv, byte[] salt)
        {
            try
            {
                using (Aes aes = Create(key, iv, salt))
                using (MemoryStream input = new MemoryStream(encryptedData))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (CryptographicException)
            {
                // When the padding check fails, the CryptographicException is turned into null, as
                // ISymmetricCrypto promises. A wrong key, vector or salt usually ends here.
                return null;
            }
        }

        private static Aes Create(byte[] key, byte[] iv, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(key, salt, Iterations))
            {
                // The derived key has the same length as the given key. For example, a 32-byte key
                // gives AES-256 and a 16-byte key gives AES-128, so only lengths of 16, 24 or 32
                // bytes are accepted.
                aes.Key = derived.GetBytes(key.Length);
            }
            aes.IV = iv;
            return aes;
        }
    }
}
