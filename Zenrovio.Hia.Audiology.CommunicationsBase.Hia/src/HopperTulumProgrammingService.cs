/*
 * Specializes the Quebec programming service with a larger discovery device count and its own
 * wireless information entries. The entry method reads which side the instrument is on from the LR
 * resolver runtime and picks that side's pendant status block. It then writes four address and
 * length pairs into the discovery MDA block at consecutive indexes. Each address points at a
 * parameter inside either the hub common block or the chosen status block.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using Engineering.Firmware;
    using Engineering.Firmware.Interfaces;
    using Engineering.Firmware.Memory;
    using Engineering.Firmware.Memory.Interfaces;
    using Engineering.Instrument;
    using Engineering.InstrumentCommunications;

    public class HopperTulumProgrammingService : HopperQuebecProgrammingService
    {
        public HopperTulumProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer)
                : base (programmingService, instrumentProgrammer)
        {
        }

        internal override void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            base.FillWirelessDiscoveryMdaBlock(engineeringInstrument);

            // This runs after the Quebec fill, which sets 7, so 9 is the value left at index 0.
            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_DISCOVERY_DEVICE_COUNT, 0, 9);
        }

        /// <summary>
        /// The base method is not called. Entries are written at channelIndex through channelIndex
        /// + 3, and channelIndex is left advanced by four: if it comes in as 2, entries go to 2, 3,
        /// 4 and 5 and the caller sees 6.
        /// </summary>
        internal override void PopulateWirelessInformationEntries(EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {
            const int infoEntryLength = 20;

            const int maxNumPages = 4;

            MemoryTypeID activeWirelessStatusMemory = (MemoryTypeID) (-1);

            MemoryTypeID hubCommonMemory = MemoryTypeID.Spro_HubCommonBao;

            // SProSide
            double sprogamSide = engineeringInstrument.FirmwareData.GetParamValue(MemoryTypeID.Spro_LrResolverRuntime, ParamIdentifier.SPROPRIETARYRFLRRESOLVER_SPROGRAM_IS_A_SIDE, 0);
            // A value of exactly 1 selects the left block; 0 or any other value selects the right.
            activeWirelessStatusMemory = sprogamSide == 1 ? MemoryTypeID.Spro_StatusLeftTypePendant : MemoryTypeID.Spro_StatusRightTypePendant;

            IMemoryBlockData sprogramCommonBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(activeWirelessStatusMemory);
            // The parent specification of this block gives the base instrument address that is
            // added to each status parameter address below.
            IMemoryBlockSpecification sprogramSideBlockSpecification = sprogramCommonBlock.GetParentBlockSpecification();

            // Side infoentry
            IMemoryBlockData sideCommonBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(hubCommonMemory);
            IMemoryBlockSpecification sideCommonBlockSpecification = sideCommonBlock.GetParentBlockSpecification();

            IParamDefinition sideParameter = engineeringInstrument.FirmwareData.GetParamDefinition(hubCommonMemory, ParamIdentifier.SPROPRIETARYRFHUBCOMMON_WHICH_SIDE, 0);
            // A parameter's instrument address is its block offset turned into a parent address,
            // plus the parent specification's base instrument address, and each of the four
            // entries repeats this.
            uint sideParamAddress = sideCommonBlock.CalcParentAddress(sideParameter.BlockAddressPlusOffset);
            sideParamAddress += sideCommonBlockSpecification.BaseInstrumentAddress;

            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_ADDR, channelIndex, sideParamAddress);
            // The side and color entries use 4 as their length, while the two status entries below
            // use 20.
            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_LENGTH, channelIndex, maxNumPages);
            channelIndex++;

            // Color infoentry
            IParamDefinition colorParameter = engineeringInstrument.FirmwareData.GetParamDefinition(hubCommonMemory, ParamIdentifier.SPROPRIETARYRFHUBCOMMON_CASE_COLOR_NUMBER, 0);
            uint colorParamAddress = sideCommonBlock.CalcParentAddress(colorParameter.BlockAddressPlusOffset);
            colorParamAddress += sideCommonBlockSpecification.BaseInstrumentAddress;

            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_ADDR, channelIndex, colorParamAddress);
            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_LENGTH, channelIndex, maxNumPages);
            channelIndex++;    

            // Connection Quality
            IParamDefinition connectionQualityParameter = engineeringInstrument.FirmwareData.GetParamDefinition(activeWirelessStatusMemory, ParamIdentifier.SPROPRIETARYRFSTATUS_SERVICE_TYPE, 0);
            uint connectionQualityParamAddress = sprogramCommonBlock.CalcParentAddress(connectionQualityParameter.BlockAddressPlusOffset);
            connectionQualityParamAddress += sprogramSideBlockSpecification.BaseInstrumentAddress;

            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_ADDR, channelIndex, connectionQualityParamAddress);
            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_LENGTH, channelIndex, infoEntryLength);
            channelIndex++;    

            // Rssi
            IParamDefinition rssiParameter = engineeringInstrument.FirmwareData.GetParamDefinition(activeWirelessStatusMemory, ParamIdentifier.SPROPRIETARYRFSTATUS_RSSI, 0);
            uint rssiParamAddress = sprogramCommonBlock.CalcParentAddress(rssiParameter.BlockAddressPlusOffset);
            rssiParamAddress += sprogramSideBlockSpecification.BaseInstrumentAddress;

            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_ADDR, channelIndex, rssiParamAddress);
            engineeringInstrument.SetParamValue(MemoryTypeID.Spro_DiscoveryModeMda, ParamIdentifier.SPROPRIETARYRFMOD_INFOENTRY_LENGTH, channelIndex, infoEntryLength);
            channelIndex++;    
        }
    }
}
