using System;
using System.Security.Cryptography;
using System.Text;

namespace Zenrovio.PatientBase.Security
{
    /// <summary>
    /// Key, vector and pass-phrase generation, password hashing, and decryption of the Base64 values (such as
    /// account passwords) that the settings keep encrypted.
    /// </summary>
    public static class SecurityUtil
    {
        private const int InitVectorSize = 16;
        private const string PassphraseCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";

        public static byte[] GenerateAesEncryptionKey(int size)
        {
            return RandomBytes(size);
        }

        public static byte[] GenerateAesInitVector()
        {
            return RandomBytes(InitVectorSize);
        }

        /// <summary>
        /// Base64 of the SHA-256 hash of the UTF-8 password.
        /// </summary>
        public static string HashPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)));
            }
        }

        public static string SimpleRandomPassphraseGenerator(int length)
        {
            byte[] random = RandomBytes(length);
            StringBuilder passphrase = new StringBuilder(length);
            foreach (byte b in random)
            {
                passphrase.Append(PassphraseCharacters[b % PassphraseCharacters.Length]);
            }
            return passphrase.ToString();
        }

        /// <summary>
        /// Decrypts AES (CBC, PKCS7) data given as Base64 with a key array that holds the AES key followed by its
        /// 16-byte initialisation vector. Returns null for empty or undecryptable input.
        /// </summary>
        public static string DecryptFromBase64String(string encryptedBase64, byte[] keyAndInitVector)
        {
            if (string.IsNullOrEmpty(encryptedBase64) || keyAndInitVector == null || keyAndInitVector.Length <= InitVectorSize)
            {
                return null;
            }
            try
            {
                byte[] key = new byte[keyAndInitVector.Length - InitVectorSize];
                byte[] iv = new byte[InitVectorSize];
                Array.Copy(keyAndInitVector, key, key.Length);
                Array.Copy(keyAndInitVector, key.Length, iv, 0, InitVectorSize);
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
                {
                    byte[] data = Convert.FromBase64String(encryptedBase64);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static byte[] RandomBytes(int count)
        {
            byte[] bytes = new byte[count];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }
    }
}
