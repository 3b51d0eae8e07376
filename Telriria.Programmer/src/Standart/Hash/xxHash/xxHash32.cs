namespace Standart.Hash.xxHash
{
    /// <summary>
    /// 32-bit xxHash (XXH32) of a byte buffer, the member of the vendored xxHash library that this folder lacks;
    /// the hashing is handed on to the K4os.Hash.xxHash package.
    /// </summary>
    internal static class xxHash32
    {
        public static uint ComputeHash(byte[] data, int length, uint seed = 0)
        {
            var hasher = new K4os.Hash.xxHash.XXH32(seed);
            hasher.Update(data, 0, length);
            return hasher.Digest();
        }
    }
}
