using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    /// <summary>
    /// The factory Zenrovio.Hia.Audiology.CommunicationsBase.Hia's programming service asks for by "Tatra1" (and when no platform is known).
    /// </summary>
    public class Tatra1HearingAidFirmwareUpgradeFactory : HearingAidFirmwareUpgradeFactory
    {
        public override IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            return new Tatra1HearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }
}
