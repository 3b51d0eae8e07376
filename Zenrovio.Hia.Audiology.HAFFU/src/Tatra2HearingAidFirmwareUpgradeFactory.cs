/*
 * Builds the Tatra2 firmware upgrade for callers holding only the factory base type, handing the
 * instrument programmer straight to its constructor.
 */
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    public class Tatra2HearingAidFirmwareUpgradeFactory : HearingAidFirmwareUpgradeFactory
    {
        public override IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            // Each call makes a new upgrade object; none is cached or shared.
            return new Tatra2HearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }
}
