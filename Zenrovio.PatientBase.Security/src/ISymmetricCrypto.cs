namespace Zenrovio.PatientBase.Security
{
    /// <summary>
    /// Encrypts text for storage and decrypts it again with the same key, initialisation vector and salt.
    /// </summary>
    public interface ISymmetricCrypto
    {
        byte[] Encrypt(string plainText, byte[] key, byte[] iv, byte[] salt);

        /// <summary>
        /// Returns null when the data can't be decrypted with the given key, vector and salt.
        /// </summary>
        string Decrypt(byte[] encryptedData, byte[] key, byte[] iv, byte[] salt);
    }
}
