// Stores a waveform (.wfm) for Zenrovio.Inspire.Main's media player and audio-file management next to the media player's files and the
// MD5 checksum (.md5) that tells whether a custom audio file changed since.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenrovio.Inspire.Framework.WaveForm
{
    /// <summary>
    /// A .wfm file holds Minimum, Maximum, the point count and then each point's minimum and maximum, as 32-bit
    /// integers; a .md5 file holds the audio file's MD5 checksum as hexadecimal text.
    /// </summary>
    public static class WaveFormGenerator
    {
        private const string WfmExtension = ".wfm";

        /// <summary>
        /// Writes the waveform into the folder: a standard audio file's waveform under the name given (with its .wfm
        /// extension), a custom audio file's under the audio file's name without folder or extension.
        /// </summary>
        public static void WriteWFMData(string fileName, WFMData wfm, string folder, bool isStandardAudioFile = false)
        {
            string name = isStandardAudioFile ? Path.GetFileName(fileName) : Path.GetFileNameWithoutExtension(fileName) + WfmExtension;
            Directory.CreateDirectory(folder);
            int count = wfm.MinimumData == null || wfm.MaximumData == null ? 0 : Math.Min(wfm.MinimumData.Length, wfm.MaximumData.Length);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(folder, name))))
            {
                writer.Write(wfm.Minimum);
                writer.Write(wfm.Maximum);
                writer.Write(count);
                for (int i = 0; i < count; i++)
                {
                    writer.Write(wfm.MinimumData[i]);
                    writer.Write(wfm.MaximumData[i]);
                }
            }
        }

        /// <summary>
        /// Reads a waveform written by WriteWFMData; a missing file gives the default value (no waveform).
        /// </summary>
        public static WFMData ReadWFMData(string path)
        {
            WFMData wfm = new WFMData();
            if (!File.Exists(path))
            {
                return wfm;
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                wfm.Minimum = reader.ReadInt32();
                wfm.Maximum = reader.ReadInt32();
                int count = reader.ReadInt32();
                wfm.MinimumData = new int[count];
                wfm.MaximumData = new int[count];
                for (int i = 0; i < count; i++)
                {
                    wfm.MinimumData[i] = reader.ReadInt32();
                    wfm.MaximumData[i] = reader.ReadInt32();
                }
            }
            return wfm;
        }

        /// <summary>The MD5 checksum of the file's contents, as hexadecimal text.</summary>
        public static string GetCheckSum(string filePath)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(filePath))
            {
                StringBuilder checkSum = new StringBuilder();
                foreach (byte hashByte in md5.ComputeHash(stream))
                {
                    checkSum.Append(hashByte.ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
                }
                return checkSum.ToString();
            }
        }

        public static void CreateCheckSumFile(string filePath, string checkSumFilePath)
        {
            File.WriteAllText(checkSumFilePath, GetCheckSum(filePath));
        }

        /// <summary>The checksum stored in a .md5 file; null when there is none.</summary>
        public static string ReadMD5File(string checkSumFilePath)
        {
            return File.Exists(checkSumFilePath) ? File.ReadAllText(checkSumFilePath).Trim() : null;
        }
    }
}
