using System;
using System.IO;
using System.Text;
namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Represents a base definition xml file containing defintions used to create a firmware definition for a specific firmware type as represented by the lowest common denominator firmware revision versionencompassed by that firmware
    /// </summary>
    public class FirmwareDefinitionFile
    {

        private FirmwareDefinitionFile() { }

        /// <summary>
        /// Constructs a definition file with the given file name and version regardless if the file name is valid
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="Version"></param>
        public FirmwareDefinitionFile(string FileName, int Version)
        {
            // Only the file name part is kept, so any directory in the argument is dropped and
            // must be supplied through FilePath before GenerateChecksum can find the file.
            _fileName = Path.GetFileName(FileName);
            _version = Version;
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // The setter strips directories the same way as the constructor, so FileName never
                // holds a path.
                _fileName = Path.GetFileName(value);
            }
        }
        public int Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }
        public string FilePath
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
        public string Checksum
        {
            get
            {
                return _checksum;
            }
            set
            {
                _checksum = value;
            }
        }

        /// <summary>
        /// Print out the definition file name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _fileName;
        }

        /// <summary>
        /// Generate checksum using simple SHA-1 algorithm over the bytes of an input xml file.
        /// </summary>
        public void GenerateChecksum()
        {
            // just builds a string out of the file contents
            try
            {
                // The file is opened at FilePath joined with FileName, so both must be set first.
                using (StreamReader sr = File.OpenText(Path.Combine(FilePath, FileName)))
                {
                    string fileContents = sr.ReadToEnd();
                    // Encoding as ASCII turns every non-ASCII character into '?' before hashing,
                    // so two files differing only in such characters produce the same checksum.
                    byte[] bytes = System.Text.Encoding.ASCII.GetBytes(fileContents);
                    string checksum = FirmwareDefinitionFileChecksum.GetChecksum(bytes);

                    Checksum = checksum;
                }
            }
            catch
            {
                // Any failure, including a missing file or an unset path, leaves Checksum null
                // instead of throwing, so callers must treat null as "no checksum".
                Checksum = null;                
            }
        }

        private string _fileName; /*< File name of this definition file */
        private int _version; /*< Version of the parameters in this definition file */
        private string _path;
        private string _checksum;
    }
    public class FirmwareDefinitionFileChecksum
    {
        public static string GetChecksum(string input)
        {
            return GetChecksum(System.Text.Encoding.ASCII.GetBytes(input));
        }

        /// <summary>
        /// Returns the SHA-1 digest as 40 lowercase hex characters, two per byte of the 20-byte
        /// hash.
        /// </summary>
        public static string GetChecksum(byte[] input)
        {
            System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();

            byte[] hash = sha1.ComputeHash(input);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // The "x2" format pads each byte to two digits, so 0x0A becomes "0a", never "a",
                // which keeps the string length fixed at 40.
                sb.Append(hash[i].ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
            }

            return sb.ToString();
        }
    };

}
