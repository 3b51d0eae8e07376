namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1
{
    /// <summary>
    /// Memory type codes that Faraday1WirelessFirmwareProtocol sends for the DSP-vector and OTPNV
    /// memory groups. They run on in sequence after the last Faraday MemoryType code (9).
    /// </summary>
    public static class MemoryTypeCodeMonet
    {
        public const ulong Dsp1 = 10;
        public const ulong Otpnv = 11;
        public const ulong Dsp2 = 12;
        public const ulong Dsp5 = 13;
        public const ulong Dsp6 = 14;
    }

    /// <summary>
    /// Memory groups of the Faraday1 wireless protocol that MemoryGroupID does not name. The
    /// product serial-number group takes the next value after the last MemoryGroupID.
    /// </summary>
    public enum PharosMemoryGroups
    {
        MAC_PRODUCT_SERIAL_NUMBER = 104,
    }
}
