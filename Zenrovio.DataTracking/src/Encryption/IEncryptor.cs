/*
 * Defines password-based encryption for byte arrays, streams and files. Each Encrypt has a
 * matching Decrypt, and EncryptionType reports which mode is in use.
 */
using System.IO;

namespace Zenrovio.DataTracking.Encryption
{
    internal interface IEncryptor
    {
        EncryptionType EncryptionType { get; }
        byte[] Encrypt(byte[] input, string password);
        byte[] Decrypt(byte[] input, string password);
        Stream Encrypt(Stream input, string password);
        Stream Decrypt(Stream input, string password);
        void Encrypt(string inputFile, string outputFile, string password);
        void Decrypt(string inputFile, string outputFile, string password);
    }
}
