namespace Zenrovio.Framework.Encryption
{
    /// <summary>
    /// The enumberation of supported encryptors.
    /// </summary>
    public enum EncryptionType
    {
        /// <summary>
        /// This encryption type is unknown.
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// The PlainText encryptor does not encrypt anything.
        /// </summary>
        PlainText = 1,

        /// <summary>
        /// DES encryption.
        /// </summary>
        DES = 2,

        /// <summary>
        /// Compress and DES.
        /// </summary>
        CompressedDES = 3
    }
}
