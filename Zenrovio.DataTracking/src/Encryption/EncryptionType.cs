namespace Zenrovio.DataTracking.Encryption
{
    /// <summary>
    /// Lists the encryption modes; Unknown is 0, the enum's default value.
    /// </summary>
    internal enum EncryptionType : int
    {
        Unknown,
        PlainText,
        Rijndael,
        CompressedRijndael,
        DES,
        CompressedDES
    }
}
