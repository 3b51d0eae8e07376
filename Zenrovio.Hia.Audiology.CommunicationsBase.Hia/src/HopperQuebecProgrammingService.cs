/*
 * Adjusts the Paris programming service for one device family. The wireless discovery block gets a
 * different device count, and the blocks saved and restored across a firmware download include a
 * patient service block.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System.Collections.Generic;
    using Audiology.Instrument;
    using Engineering.Firmware;
    using Engineering.Firmware.Memory;
    using Engineering.Instrument;
    using Engineering.InstrumentCommunications;

    public class HopperQuebecProgrammingService : FaradayParisProgrammingService
    {
        public HopperQuebecProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer)
                : base (programmingService, instrumentProgrammer)
        {
        }

        internal override void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            base.FillWirelessDiscoveryMdaBlock(engineeringInstrument);

            // This is written after the base fill, so the count of 7 replaces whatever the base
            // set at index 0.
            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_DISCOVERY_DEVICE_COUNT, 0, 7);        
        }

        public override FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            // The work starts from the base's hybrid download set, which is then added to.
            FirmwareRestoreParameters restoreParameters = base.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);

            // Audio apply sync
            List<MemoryTypeID> patientServices = DetermineTheActiveMemory(aidOnWireState, new List<MemoryTypeID> { MemoryTypeID.Spro_PatientServiceLeftBao, MemoryTypeID.Spro_PatientServiceRightBao  });
            
            // Only the first block returned is added, and only when the instrument's firmware data
            // has the left patient service block; a null result adds nothing.
            if (patientServices != null && aidOnWireState.FirmwareData.FindMemoryBlock(MemoryTypeID.Spro_PatientServiceLeftBao) != null)
            {
                restoreParameters.Add(aidOnWireState.FirmwareData, patientServices[0]);
            }

            return restoreParameters;
        }
    }
}
