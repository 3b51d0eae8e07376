namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Off is zero, so discovery is off by default.
    /// </summary>
    public enum WirelessDiscoveryMethod
    {
        Off = 0,
        AutoDiscovery,
        ManualDiscovery,
        SelfAnnouncePeriodic,
        CallForAllAids
    }
}
