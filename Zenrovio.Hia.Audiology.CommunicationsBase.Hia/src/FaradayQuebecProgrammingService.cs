/*
 * Fills the wireless discovery MDA block for this firmware. FillWirelessDiscoveryMdaBlock runs the
 * inherited fill and then overwrites the MDA size with the Quebec value.
 * PopulateWirelessInformationEntries writes four consecutive member channel entries into that
 * block. Each entry holds an absolute instrument address and a size. The entries start at the
 * caller's channelIndex, which advances by four through the ref parameter. Two addresses come from
 * the link-status block and two from the internal or external master channel info block, chosen by
 * the instrument's link address mode.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class FaradayQuebecProgrammingService : FaradayParisProgrammingService
    {
        public FaradayQuebecProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer) : base(programmingService, instrumentProgrammer)
        {
		}

        internal override void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            // The base runs first so that the size written next wins. Swapping the two calls would
            // leave whatever size the base wrote.
            base.FillWirelessDiscoveryMdaBlock(engineeringInstrument);
			engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MDASize, 0, (double)WirelessDiscoveryMDASize.QUEBEC);
		}

        internal override void PopulateWirelessInformationEntries(EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {
            // Each provider channel info entry is 20 in size, and each link-status member address
            // entry is 4.
            const int memberChannelInfoSize = 20;
            const int memberMDASize = 4;
            // The switch always replaces this value, since its default branch covers every mode
            // other than 1.
            MemoryTypeID activeWirelessProviderMemId = MemoryTypeID.InvalidMemID;

            const MemoryTypeID wirelessLinkStatusMemId = MemoryTypeID.MDA_SectionID_CB0E_WirelessLinkStatus;
            // Reads the link address mode already held in FirmwareData. Nothing in this method
            // reads it from the instrument.
            double linkAddrMode = engineeringInstrument.FirmwareData.GetParamValue(MemoryTypeID.MDA_SectionID_CB0E_MasterChannelInfo_GetData, ParamIdentifier.WirelessLinkStatus_MasterChannelInfo_LinkAddrMode, 0);
            // The switch compares a double. Only a value of exactly 1 picks the internal block;
            // any other value, such as 0 or 2, picks the external one.
            switch(linkAddrMode)
            {
                case 1:
                {
                    activeWirelessProviderMemId = MemoryTypeID.MDA_SectionID_CB0E_MasterChannelInfo_Internal_GetData;
                    break;
                }
                default:
                {
                    activeWirelessProviderMemId = MemoryTypeID.MDA_SectionID_CB0E_MasterChannelInfo_External_GetData;
                    break;
                }
            }
            
            // The block data and its parent specification are fetched once here. The provider
            // block is shared by both provider entries below, and the link-status block by the
            // left and right entries.
            IMemoryBlockData wirelessMemoryBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(activeWirelessProviderMemId);
            IMemoryBlockSpecification wirelessBlockSpecification = wirelessMemoryBlock.GetParentBlockSpecification();
            IMemoryBlockData wirelessLinkStatusMemBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(wirelessLinkStatusMemId);
            IMemoryBlockSpecification wirelessLinkStatusBlockSpec= wirelessLinkStatusMemBlock.GetParentBlockSpecification();

            // Add the left side channel address
            Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition leftparamDef = engineeringInstrument.FirmwareData.GetParamDefinition(wirelessLinkStatusMemId, ParamIdentifier.WirelessLinkStatus_MasterChannelInfo_MemberInfo_1_MemAddress, 0);
            // The absolute address is the parameter's in-block offset passed through
            // CalcParentAddress, plus the block's base instrument address. For example, a result
            // of 0x10 with a base of 0x2000 gives 0x2010.
            uint templeftAddress = wirelessLinkStatusMemBlock.CalcParentAddress(leftparamDef.BlockAddressPlusOffset);
            templeftAddress += wirelessLinkStatusBlockSpec.BaseInstrumentAddress;
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemoryAddr, channelIndex, templeftAddress);
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemberMDASize, channelIndex, memberMDASize);
            // channelIndex is a ref parameter, so each increment moves the caller's next free
            // slot. Starting at 2, the caller ends at 6.
            channelIndex++;

            // Add the right side channel address
            Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition rightparamDef = engineeringInstrument.FirmwareData.GetParamDefinition(wirelessLinkStatusMemId, ParamIdentifier.WirelessLinkStatus_MasterChannelInfo_MemberInfo_2_MemAddress, 0);
            uint tempRightAddress = wirelessLinkStatusMemBlock.CalcParentAddress(rightparamDef.BlockAddressPlusOffset);
            tempRightAddress += wirelessLinkStatusBlockSpec.BaseInstrumentAddress;
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemoryAddr, channelIndex, tempRightAddress);
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemberMDASize, channelIndex, memberMDASize);
            channelIndex++;

            //Now add the specific channels for the wireless providing instrument
            Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition wirelessParamDef = engineeringInstrument.FirmwareData.GetParamDefinition(activeWirelessProviderMemId, ParamIdentifier.MasterChannelInfo_ChannelInfo_1, 0);
            // Provider entries add the provider block's own base address, not the link-status
            // block's base used above.
            uint tempProviding = wirelessMemoryBlock.CalcParentAddress(wirelessParamDef.BlockAddressPlusOffset);
            tempProviding += wirelessBlockSpecification.BaseInstrumentAddress;
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemoryAddr, channelIndex, tempProviding);
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemberMDASize, channelIndex, memberChannelInfoSize);
            channelIndex++;

            // The second provider channel is built the same way from ChannelInfo_2.
            Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition providingWirelessParamDef = engineeringInstrument.FirmwareData.GetParamDefinition(activeWirelessProviderMemId, ParamIdentifier.MasterChannelInfo_ChannelInfo_2, 0);
            uint tempProvidingWireless = wirelessMemoryBlock.CalcParentAddress(providingWirelessParamDef.BlockAddressPlusOffset);
            tempProvidingWireless += wirelessBlockSpecification.BaseInstrumentAddress;
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemoryAddr, channelIndex, tempProvidingWireless);
            engineeringInstrument.SetParamValue(MemoryTypeID.CSE1_MDA_SectionID_FE66_WirelessDiscovery, ParamIdentifier.WirelessDiscovery_ModeParameters_MemberChannel_MemberMDASize, channelIndex, memberChannelInfoSize);
            // After the last increment, channelIndex points at the first free slot for any entries
            // the caller appends next.
            channelIndex++;
		}    
    }
}
