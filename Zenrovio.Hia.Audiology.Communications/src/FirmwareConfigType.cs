namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Firmware configuration types
    /// </summary>
    public enum FirmwareConfigType
    {
        /// <summary>
        /// Production is 0, the default value.
        /// </summary>
        Production = 0,
        Development = 1,
        // Configuration named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia) for hybrid lab images.
        ConfigA = 2,
    }
}
