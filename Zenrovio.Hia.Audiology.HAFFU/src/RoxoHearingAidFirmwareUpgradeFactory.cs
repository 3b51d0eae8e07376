namespace Zenrovio.Hia.Audiology.HAFFU
{
    using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
    using Zenrovio.Hia.Engineering.InstrumentCommunications;

    /// <summary>
    /// The bios upgrade factory.
    /// </summary>
    public class RoxoHearingAidFirmwareUpgradeFactory : HearingAidFirmwareUpgradeFactory
    {
        /// <summary>
        /// Creates a firmware upgrade operation for the instrument programmer.
        /// </summary>
        /// <param name="instrumentProgrammer">The instrument programmer.</param>
        /// <returns>
        /// A BIOS Upgrade Operation.
        /// </returns>
        public override IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            // Each call returns a new operation bound to the programmer passed in, so no instance
            // is reused across calls or programmers.
            return new RoxoHearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }
}
