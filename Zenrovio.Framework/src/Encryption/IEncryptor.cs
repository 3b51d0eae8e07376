namespace Zenrovio.Framework.Encryption
{
    using System.IO;

    /// <summary>
    /// This interface is used to define common encryption methodologies that are used to encrypt data
    /// at build time and decrypt data at runtime.
    /// </summary>
    public interface IEncryptor
    {
        /// <summary>
        /// Retrieves the type of encryption that the implementor of this method uses.
        /// </summary>
        EncryptionType EncryptionType {get;}

        /// <summary>
        /// This method is used for encryption of a byte array.
        /// </summary>
        /// <param name="input">The data to encrypt.</param>
        /// <param name="password">The password to use for the encryption.</param>
        /// <returns>The encrypted data.</returns>
        byte[] Encrypt(byte[] input, string password);

        /// <summary>
        /// This method is used for decryption of a byte array.
        /// </summary>
        /// <param name="input">The data to decrypt.</param>
        /// <param name="password">The password to use for the decryption.</param>
        /// <returns>The decrypted data.</returns>
        byte[] Decrypt(byte[] input, string password);

        /// <summary>
        /// This method is used for encryption of a Stream.
        /// </summary>
        /// <param name="input">The data to encrypt.</param>
        /// <param name="password">The password to use for the encryption.</param>
        /// <returns>The encrypted data.</returns>
        Stream Encrypt(Stream input, string password);

        /// <summary>
        /// This method is used for decryption of a Stream.
        /// </summary>
        /// <param name="input">The data to decrypt.</param>
        /// <param name="password">The password to use for the decryption.</param>
        /// <returns>The decrypted data.</returns>
        Stream Decrypt(Stream input, string password);

        /// <summary>
        /// Creates an encrypted file given an input and output file with a password.
        /// </summary>
        /// <param name="inputFile">The input file to encrypt.</param>
        /// <param name="outputFile">The output file to write encrypted data to.</param>
        /// <param name="password">The password to encrypt with.</param>
        void Encrypt(string inputFile, string outputFile, string password);
        
        /// <summary>
        /// Decrypts an input file and writes the decrypted data to an output file with a password.
        /// </summary>
        /// <param name="inputFile">The file to decrypt.</param>
        /// <param name="outputFile">The file to write decrypted data to.</param>
        /// <param name="password">The password used to decrypt the file.</param>
        void Decrypt(string inputFile, string outputFile, string password);
    }
}
