/*
 * Encrypts strings to bytes for storage and decrypts them back through AesCrypto, using a key, IV
 * and salt that the constructor derives once from an IEncryptionInfo and keeps. The key string is
 * a two-digit key length followed by Base64 of the key bytes and then the IV bytes.
 * GenerateEncryptionKey writes that form and Initialize parses it, so the two must change
 * together. The salt comes from the info's Id.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Zenrovio.PatientBase.Security;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public class DataEncryptionService
    {
        private const int KeySize = 32;
        private readonly IEncryptionInfo _encryptionInfo;
        private readonly ISymmetricCrypto _encryptor;

        private byte[] _aesKey;
        private byte[] _aesIv;
        private byte[] _salt;

        public DataEncryptionService(IEncryptionInfo encryptionInfo)
        {
            _encryptionInfo = encryptionInfo;
            _encryptor = new AesCrypto();
            // Initialize runs here, so a malformed key string makes construction throw instead of
            // the first encrypt or decrypt call.
            Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptForStorage(string dataToEncrypt)
        {
            // Null or empty input gives null, while whitespace-only input is trimmed to an empty
            // string and still encrypted.
            if (string.IsNullOrEmpty(dataToEncrypt))
            {
                return null;
            }

            return _encryptor.Encrypt(dataToEncrypt.Trim(), _aesKey, _aesIv, _salt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string DecryptFromStorage(byte[] dataToDecrypt)
        {
            if (dataToDecrypt == null)
            {
                return null;
            }

            return _encryptor.Decrypt(dataToDecrypt, _aesKey, _aesIv, _salt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GenerateEncryptionKey()
        {
            var aesKey = SecurityUtil.GenerateAesEncryptionKey(KeySize);
            var aesIv = SecurityUtil.GenerateAesInitVector();
            var keyArray = new byte[aesKey.Length + aesIv.Length];
            for (var i = 0; i < aesKey.Length; i++)
                keyArray[i] = aesKey[i];
            for (var n = 0; n < aesIv.Length; n++)
                keyArray[aesKey.Length + n] = aesIv[n];

            var key = Convert.ToBase64String(keyArray);
            // For KeySize 32 the result is "32" followed by Base64 of the 32 key bytes and the IV
            // bytes, which Initialize splits again at that length.
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", KeySize, key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HashPassword(string password) => SecurityUtil.HashPassword(password);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SimpleRandomPassphraseGenerator(int length) => SecurityUtil.SimpleRandomPassphraseGenerator(length);

        private void Initialize()
        {
            // The first two characters must parse as the key length, so a string shorter than two
            // characters or a non-numeric prefix throws here.
            var aesKeySize = Convert.ToInt32(_encryptionInfo.EncryptionKey.Substring(0, 2), CultureInfo.InvariantCulture);

            var keyArray = Convert.FromBase64String(_encryptionInfo.EncryptionKey.Substring(2, _encryptionInfo.EncryptionKey.Length - 2));
            _aesKey = new byte[aesKeySize];

            for (var x = 0; x < aesKeySize; x++)
            {
                _aesKey[x] = keyArray[x];
            }

            // The IV takes every byte after the key: with prefix 32 and 48 decoded bytes, bytes
            // 0-31 become the key and bytes 32-47 the IV.
            _aesIv = new byte[keyArray.Length - aesKeySize];

            for (var x = 0; x < keyArray.Length - aesKeySize; x++)
            {
                _aesIv[x] = keyArray[aesKeySize + x];
            }

            // Guid.ToString() gives 32 hex digits with hyphens; once the hyphens are removed, the
            // first 16 characters become a 16-byte UTF-8 salt.
            var idHex = _encryptionInfo.Id.ToString().Replace("-", "");
            _salt = System.Text.Encoding.UTF8.GetBytes(idHex.Substring(0, 16));
        }
    }
}
