namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Types of firmware block images
    /// </summary>
    public enum FirmwareBlockImageType
    {
        /// <summary>
        /// Numbering starts at 1, so a default 0 matches no image type.
        /// </summary>
        Code = 1,
        Bootloader = 2,
        Params = 3,
        // Image type named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        ApolloBootloader = 4,
    }
}
