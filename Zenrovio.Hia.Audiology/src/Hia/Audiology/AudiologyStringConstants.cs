namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Keys of audiology strings looked up by text through AudiologyTranslator.GetString(string).
    /// Each key is its own name.
    /// </summary>
    public static class AudiologyStringConstants
    {
        public const string DataLogHours = "DataLogHours";
        public const string Translation1636975 = "Translation1636975";
        public const string Translation1636976 = "Translation1636976";
        public const string Translation1636977 = "Translation1636977";
        public const string Translation1636978 = "Translation1636978";
        public const string Translation1636979 = "Translation1636979";
        public const string Translation1637369 = "Translation1637369";
    }
}
