using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// The hash of a downloaded update file (SHA-256 of its content), compared with the
    /// HashValue the update server gives for the file. Serializable so it can cross the
    /// remoting boundary between the service and the service manager.
    /// </summary>
    [Serializable]
    public sealed class FileHash : IEquatable<FileHash>
    {
        private readonly byte[] value;

        private FileHash(byte[] value)
        {
            this.value = value;
        }

        public static FileHash ComputeFileHash(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var sha = SHA256.Create())
            {
                return new FileHash(sha.ComputeHash(stream));
            }
        }

        public static explicit operator FileHash(byte[] value)
        {
            return value == null ? null : new FileHash((byte[])value.Clone());
        }

        public static explicit operator byte[](FileHash hash)
        {
            return (byte[])hash?.value.Clone();
        }

        public bool Equals(FileHash other)
        {
            return other != null && value.SequenceEqual(other.value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FileHash);
        }

        public override int GetHashCode()
        {
            return value.Aggregate(17, (hash, b) => hash * 31 + b);
        }
    }
}
