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
        CallForAllAids,
        // Methods named by the BLE and Sharc discovery state machines of the communications layer (Zenrovio.Inspire.Framework.Communications).
        Prestart = 5,
        Passive = 6,
        PassiveNoFilter = 7,
        AnnounceOnlyHighDuty = 8,
        AnnounceAutoOffHighDuty = 9,
        IgnoreInSession = 10,
        DiscoverOnOtherPage = 11,
        DiscoverOnGetStartedAlwaysDiscover = 12,
        DiscoverOnGetStartedOnce = 13
    }
}
