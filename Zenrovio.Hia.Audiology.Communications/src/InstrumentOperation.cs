namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Operations sent to an instrument; a member's position is its integer value.
    /// </summary>
    public enum InstrumentOperation
    {
        Detect,
        Identify,
        Read,
        RealTimeDataStart,
        RealTimeDataStop,
        WriteToVolatileOnly,
        WriteToVolatileAndNonVolatile,
        /// <summary>
        /// This is a multi-step initialization operation to establish both hearing aid wireless connection and remote control wireless connections with their respective wireless endpoints.
        /// </summary>
        InitiateWirelessConnection,
    }
}
