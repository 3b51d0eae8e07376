namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Wireless discovery modes
    /// </summary>
    public enum DiscoveryMode
    {
        /// <summary>
        /// Off is 0, the default of an uninitialized field.
        /// </summary>
        Off = 0,
        CallForAllAids = 1,
        CallForAllAidsPeriodic = 2,
        ListenForSelfAnnouncePeriodic = 3,
        // Aid selection modes named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        First = 4,
        Last = 5,
        Loudest = 6,
        Never = 7,
    }
}
