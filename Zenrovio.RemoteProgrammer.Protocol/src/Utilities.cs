using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Zenrovio.RemoteProgrammer.Protocol
{
    /// <summary>
    /// Helpers of the remote programmer protocol. Deserialize turns the XML text that a programming
    /// host sends (e.g. a wireless report) back into a document. Encrypt and Decrypt turn a remote
    /// programmer password into the text that is saved per location and handed to the
    /// programming server, and back. The text is Base64 of a random IV followed by the AES-CBC cipher
    /// text of the UTF-8 password; the key is derived from the protocol's pass phrase
    /// (PASS_PHRASE).
    /// </summary>
    public static class Utilities
    {
        private const string PASS_PHRASE = "REMOTE_PROGRAMMER_PASSWORD_KEY_PLACEHOLDER";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("Zenrovio.RemoteProgrammer.Protocol");

        public static XmlDocument Deserialize(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        /// <summary>Null or empty gives an empty string.</summary>
        public static string Encrypt(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            using (Aes aes = CreateAes())
            {
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(data);
                        crypto.Write(plain, 0, plain.Length);
                    }

                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>Null or empty (no saved password) gives an empty string.</summary>
        public static string Decrypt(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            byte[] bytes = Convert.FromBase64String(data);
            using (Aes aes = CreateAes())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                if (bytes.Length <= iv.Length)
                {
                    throw new FormatException("The encrypted password is too short.");
                }

                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream input = new MemoryStream(bytes, iv.Length, bytes.Length - iv.Length))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(PASS_PHRASE, Salt, 1000))
            {
                aes.Key = derive.GetBytes(32);
            }

            return aes;
        }
    }
}
