namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// The modes in which a wireless programmer can discover aids.
    /// </summary>
    public enum DiscoveryMode : int
    {
        /// <summary>
        /// Discovery is turned off.
        /// </summary>
        Off = 0,

        /// <summary>
        /// Calls once for all aids.
        /// </summary>
        CallForAllAids = 1,

        /// <summary>
        /// Calls for all aids periodically.
        /// </summary>
        CallForAllAidsPeriodic = 2,

        /// <summary>
        /// Listens periodically for aids announcing themselves.
        /// </summary>
        ListenForSelfAnnouncePeriodic = 3,

        /// <summary>
        /// Aids are found by connecting to them (BLE programmers).
        /// </summary>
        Connection = 4,
        // Aid selection modes named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        First = 5,
        Last = 6,
        Loudest = 7,
        Never = 8,
    }
}
