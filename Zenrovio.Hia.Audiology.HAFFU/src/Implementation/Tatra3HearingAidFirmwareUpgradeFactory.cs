namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
    using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
    using Zenrovio.Hia.Engineering.InstrumentCommunications;

    /// <summary>
    /// Factory for creating Tatra3HearingAidFirmwareUpgrade.
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.CommunicationsBase.Hia.HearingAidFirmwareUpgradeFactory" />
    internal class Tatra3HearingAidFirmwareUpgradeFactory : HearingAidFirmwareUpgradeFactory
    {
        /// <summary>
        /// Creates the specified instrument programmer.
        /// </summary>
        /// <param name="instrumentProgrammer">Instrument programmer.</param>
        /// <returns>New object supporting IHearingAidFirmwareUpgrade.</returns>
        public override IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            // Nothing is cached here: each call returns a new upgrade object bound to the given
            // programmer.
            return new Tatra3HearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }
}
