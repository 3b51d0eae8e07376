namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Values start at 1, so zero is no protocol.
    /// </summary>
    public enum WirelessProtocol
    {
        Procom = 1,
        Starcom,
        Bluetooth_Low_Energy,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        Figaro450 = 4,
    }
}
