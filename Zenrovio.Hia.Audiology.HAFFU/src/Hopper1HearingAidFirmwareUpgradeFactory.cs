/*
 * Lets the inherited Faraday1 factory logic create Hopper1 upgrade objects, because Create returns
 * the Hopper1 subclass for each instrument programmer.
 */
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    internal class Hopper1HearingAidFirmwareUpgradeFactory : Faraday1HearingAidFirmwareUpgradeFactory
    {
        public override IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            return new Hopper1HearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }
}
