/*
 * Keeps all of the Quebec wireless discovery behaviour, including the four member channel entries,
 * and changes only the MDA size written into the discovery block.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class FaradayTulumProgrammingService : FaradayQuebecProgrammingService
    {
        public FaradayTulumProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer) : base(programmingService, instrumentProgrammer)
        {
		}

        internal override void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            // The base writes the Quebec size first, and the next line overwrites it. Reversing
            // the order would leave the Quebec size in the block.
            base.FillWirelessDiscoveryMdaBlock(engineeringInstrument);

			engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MDASize, 0, (double)WirelessDiscoveryMDASize.TULUM);
        }
    }
}
