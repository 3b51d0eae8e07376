namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Platform IDs of FirmwareConfig.PlatformID by platform, as the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia) switches on
    /// them. ROXO 12, TATRA1 5, TATRA2 6 are those of the audiology FirmwarePlatformID; TATRA3 7, FARADAY1 10 and
    /// HOPPER1 11 those of FirmwareConfig's family checks (which give 8 to Tesla and 9 to Turing);
    /// TATRA4 and TATRA5 take 13 and 14, above the other platforms.
    /// </summary>
    public static class FirmwarePlatformID
    {
        public const int TATRA1 = 5;
        public const int TATRA2 = 6;
        public const int TATRA3 = 7;
        public const int TATRA4 = 13;
        public const int TATRA5 = 14;
        public const int FARADAY1 = 10;
        public const int HOPPER1 = 11;
        public const int ROXO = 12;
    }
}
