namespace Zenrovio.Framework.Encryption
{
    /// <summary>
    /// This interface is used to support an encryption/decryption scheme that 
    /// is capable of handling strings.  
    /// </summary>
    public interface IStringEncrypter
    {
        /// <summary>
        /// This method is used to encrypt a string without the requirement to understand how 
        /// the string is supposed to be encrypted.  The methodology used to encrypt is left 
        /// up to the implementation of the class.
        /// </summary>
        /// <param name="unencryptedString">string to be encrypted</param>
        /// <returns>encrypted bytes</returns>
        byte[] Encrypt(string unencryptedString);

        /// <summary>
        /// This method is used to decrypt a string of bytes.  The methodology is left up to the 
        /// implementing class.
        /// </summary>
        /// <param name="encryptedBytes">encrypted bytes</param>
        string Decrypt(byte[] encryptedBytes);
    }
}
