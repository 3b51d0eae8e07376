using System.Collections.Generic;
using System.Linq;
using Engineering = Zenrovio.Hia.Engineering;
using Engineering_Firmware = Zenrovio.Hia.Engineering.Firmware;
using Engineering_Firmware_Data = Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// A derived class of TuringNapaProgrammingService that implements instrument programming services for Faraday
    /// </summary>
    public class FaradayParisProgrammingService : TuringNapaProgrammingService
    {
        #region Constructor
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="programmingService"></param>
        /// <param name="instrumentProgrammer"></param>
        public FaradayParisProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer)
            : base(programmingService, instrumentProgrammer)
        {

        }

        #endregion

        #region Protected Methods

        #region Protocol Functions
        /// <summary>
        /// Read Branding Parameters for Faraday based products
        /// </summary>
        /// <param name="hiaInstrumentHandle"></param>
        /// <param name="capabilities"></param>
        /// <param name="engineeringInstrument"></param>
        protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, TatraProgrammingService.BrandCapabilities capabilities, EngineeringInstrument engineeringInstrument)
        {
            // Every block below is read into engineeringInstrument.FirmwareData, so later steps
            // that look up values from these blocks depend on this method having run first.
            FirmwareConfig firmwareConfig = engineeringInstrument.Firmware.FirmwareConfig;

            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BasicDiagnostic, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BrwsIndicatorsConfig, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.TimahChannel0, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.TimosChannel1, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.Tolerances, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BasicWirelessInformation, _ProgrammingService.ChecksumOnRead);

            // The FFU configuration block is read only when the capabilities report FFU, so a
            // device without it is never asked for that block.
            if (capabilities.FFU) // Implemented in Napa.  Don't try to read if capabilities doesn't report FFU
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.FfuConfiguration, _ProgrammingService.ChecksumOnRead);
            }

            // The extended EQ2 configuration is read only when the MaxOCLThresholds capability is
            // reported.
            if (capabilities.MaxOCLThresholds) // Implemented in Napa
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.Eq2ConfigurationExtended, _ProgrammingService.ChecksumOnRead);
            }

            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.WirelessDiscoveryBasic, _ProgrammingService.ChecksumOnRead);

            // UserAbTest holds the wireless MDA selector that PopulateWirelessInformationEntries
            // reads, so it must be read before FillWirelessDiscoveryMdaBlock runs.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.UserAbTest, _ProgrammingService.ChecksumOnRead);
            // Both the primary and Alt copies of the indirects and identity blocks are read,
            // because the selector decides later which copy supplies the addresses.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ManufacturingDataIndirects, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ManufacturingDataIndirectsAlt, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.IdentityMda, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.IdentityMdaAlt, _ProgrammingService.ChecksumOnRead);

            // Wired products with wireless firmware get a discovery block that holds only default
            // values, so no MDA entries are written for them.
            if (!capabilities.WirelessFirmwareButWiredProduct) // "normal" wireless products
            {
                FillWirelessDiscoveryMdaBlock(engineeringInstrument);
            }
            else // If the product does not have an RF Module, we need to pad without making the Wireless Discovery Block matter.
            {
                engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.WirelessDiscoveryBasic);
            }

            // Need to read in the UserABTestBasic since it is not included in the MDA List
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.UserAbTestBasic, _ProgrammingService.ChecksumOnRead);
        }

        /// <summary>
        /// Populates the entries of the Wireless Discovery block that deal with the MDA-specific sections
        /// </summary>
        /// <param name="engineeringInstrument">The instrument to update the values on</param>
        internal override void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            // Needed to keep track of the indices across all three block-types
            int channelIndex = 0;

            // Pad the section so we don't have garbage data
            engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.WirelessDiscoveryBasic);

            // When the DisableMDAv16Support setting is missing or cannot be read as a bool, it
            // counts as false, so the v16 and v45 mappings are installed.
            bool disableMDAv16 = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support") ?? false;

            // The mappings are static on HIAProgrammingService, so replacing them here changes
            // them for every later caller as well as for this one.
            if (!disableMDAv16)
	        {
                // Setting up our defaults for the Identity version
                HIAProgrammingService.IdentityMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>()
                {
                    new WirelessDiscoveryPacketDataMapping(0x02, 16), // Identity MDA v16
                };
	        }

            // Identity version
            _ProgrammingService.PopulateIdentityMDAEntries(engineeringInstrument, ref channelIndex);

            // The Identity entries must be populated before the Fitting entries, because both
            // advance the same channelIndex and the slot order follows the call order.
            if (!disableMDAv16)
            {
                // Setting up our defaults for the Fitting version
                HIAProgrammingService.FittingMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>()
                {
                    new WirelessDiscoveryPacketDataMapping(0x03, 45), // Faraday Fitting MDA v45
                };
            }

            // Fitting version
            _ProgrammingService.PopulateFittingMDAEntries(engineeringInstrument, ref channelIndex);

            // Needed to generate our offsets
            int endingIndex1 = channelIndex;

            // Identity Values Pointer
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessDiscoveryBasic, ParamIdentifier.WirelessDiscoveryBasic_AuthDataMemTypeAddrs, 0, endingIndex1);

            // Indirect Value Offset
            PopulateWirelessInformationEntries(engineeringInstrument, ref channelIndex);

            // Use the ending index to calculate the offset when compared to the the starting index
            int offset = channelIndex - endingIndex1;

            // Fitting Values Offset
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessDiscoveryBasic, ParamIdentifier.WirelessDiscoveryBasic_AuthDataMemTypeOffsets, 0, offset);

            // DSP Partition
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessDiscoveryBasic, ParamIdentifier.WirelessDiscoveryBasic_DataDestinationPartitionId, 0, 6);
        }


        /// <summary>
        /// Adds the pointers for the memory blocks that have been moved elsewhere in memory, when our manufacturing data has been modified
        /// </summary>
        /// <param name="engineeringInstrument"></param>
        /// <param name="channelIndex">The index we want to start writing at upon the first pass.  This is incremented  so it "outputs" a number to keep following calls in-sync</param>
        internal override void PopulateWirelessInformationEntries(Engineering.Instrument.EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {
            // Each pointer entry covers 0x14 (20) bytes.
            int memLength = 0x14;
            MemoryTypeID fittingMemory = (MemoryTypeID)(-1);

            // A selector value of exactly 1 picks the primary indirects block. Any other value,
            // including 0 or 2, picks the Alt block.
            double usePrimaryWirelessMda = engineeringInstrument.FirmwareData.GetParamValue(MemoryTypeID.UserAbTest, ParamIdentifier.UserAbTest_WirelessMdaSelector, 0);
            fittingMemory = usePrimaryWirelessMda == 1 ? MemoryTypeID.ManufacturingDataIndirects : MemoryTypeID.ManufacturingDataIndirectsAlt;

            // CreateOrFind returns a block even when the selected block was never read, so the
            // addresses are worked out from the definition and not from data read from the device.
            var memoryBlockData = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(fittingMemory);

            var parentBlockSpec = memoryBlockData.GetParentBlockSpecification();
            IParamDefinition paramDef = engineeringInstrument.FirmwareData.GetParamDefinition(fittingMemory, ParamIdentifier.ManufacturingDataIndirects_InfoAddress, 0);
            // The parameter offset is turned into an address in the parent block and then shifted
            // by the parent's base instrument address. For example, parent address 0x40 with base
            // 0x1000 gives 0x1040.
            uint parentAddress = memoryBlockData.CalcParentAddress(paramDef.BlockAddressPlusOffset);

            parentAddress += parentBlockSpec.BaseInstrumentAddress;

            // Each call writes exactly two slots, at channelIndex and channelIndex+1, and leaves
            // channelIndex two higher. The caller turns that change into the offset it stores.
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessDiscoveryBasic, ParamIdentifier.WirelessDiscoveryBasic_AuthDataMemAddrs, channelIndex, parentAddress);
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessDiscoveryBasic, ParamIdentifier.WirelessDiscoveryBasic_AuthDataMemSizes, channelIndex, memLength);
            channelIndex++;

            // The second slot points at the primary wireless info address inside the same selected
            // indirects block.
            IParamDefinition paramDef2 = engineeringInstrument.FirmwareData.GetParamDefinition(fittingMemory, ParamIdentifier.ManufacturingDataIndirects_WirelessPriInfoAddress, 0);
            uint parentAddress2 = memoryBlockData.CalcParentAddress(paramDef2.BlockAddressPlusOffset);
            parentAddress2 += parentBlockSpec.BaseInstrumentAddress;
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessDiscoveryBasic, ParamIdentifier.WirelessDiscoveryBasic_AuthDataMemAddrs, channelIndex, parentAddress2);
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessDiscoveryBasic, ParamIdentifier.WirelessDiscoveryBasic_AuthDataMemSizes, channelIndex, memLength);
            channelIndex++;
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Determines if a feature supported in FirmwareDefinition is available for a given instrument engineeringHandle
        /// </summary>
        /// <param name="audiologyHandle">The Audiology device that will be queried for feature support.</param>
        /// <param name="supportedFeature">Supported Feature</param>
        /// <returns>true if feature is supported, otherwise false</returns>
        public override bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            // The handle is cast directly, so a handle that is not a HiaAudiologyInstrumentHandle
            // throws InvalidCastException.
            bool isSupported = false;
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

            //Since AidSupportsFWDefinitionFeature() is called from multiple places, and calls that happen the first time during loading from firmware
            //definition seem to happen inside an invalid memory block (FirmwareFeatureBasic), we can't rely on a param to give us an invalid because the
            //the borrowing of the param actually triggers constructing the block -> need to make this check depend on things that exist by default

            var firmwareData = hiaAudiologyInstrumentHandle.FirmwareData;

            // Each check below only tests whether blocks exist and never reads a parameter,
            // because reading a parameter would construct the block that is being tested for.
            switch (supportedFeature)
            {
                case FirmwareDefinitionSupportedFeatures.UpgradeDirectional:
                    isSupported =
                        firmwareData.MemoryBlockExists(MemoryTypeID.ManufacturingDataIndirects) &&
                        firmwareData.MemoryBlockExists(MemoryTypeID.ManufacturingDataIndirectsAlt) &&
                        firmwareData.MemoryBlockExists(MemoryTypeID.CompressionConfiguration);
                    break;
                case FirmwareDefinitionSupportedFeatures.Blacklisting:
                    isSupported =
                        firmwareData.MemoryBlockExists(MemoryTypeID.IdentityMda) &&
                        firmwareData.MemoryBlockExists(MemoryTypeID.IdentityMdaAlt);
                    break;
                // This is reported as unsupported even when the firmware definition declares it.
                case FirmwareDefinitionSupportedFeatures.TelecoilNoTickUI:
                    // Not supported to have no tick mitigation, even if user can set via sharing by defining in the firmware definition
                    isSupported = false;
                    break;
                default:
                    isSupported = base.AidSupportsFWDefinitionFeature(audiologyHandle, supportedFeature);
                    break;
            }
            return isSupported;
        }

        /// <summary>
        /// This method pick the memory blocks that are potential to store during DL
        /// </summary>
        /// <param name="aidOnWireState"></param>
        /// <param name="dlFwConfig"></param>
        /// <returns></returns>
        public override FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            // The result starts from the hybrid selection, and the active Faraday blocks are added
            // on top of it.
            FirmwareRestoreParameters datasetsToSaveRestore = HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);
            // The returned list keeps the order of the active-set list in
            // DetermineTheActiveMemory. Filtered by this input, it is ManufacturingData,
            // Indirects, Spdif, Identity, Fitting, AudioTooth, Auxiliary, so the indices below
            // depend on that order.
            List<MemoryTypeID> workingMem = DetermineTheActiveMemory(aidOnWireState, new List<MemoryTypeID>() { MemoryTypeID.ManufacturingData, MemoryTypeID.ManufacturingDataAlt,
                                                                                                                MemoryTypeID.ManufacturingDataIndirects, MemoryTypeID.ManufacturingDataIndirectsAlt, 
                                                                                                                MemoryTypeID.SpdifConfiguration, MemoryTypeID.SpdifConfigurationAlt,
                                                                                                                MemoryTypeID.IdentityMda, MemoryTypeID.IdentityMdaAlt, 
                                                                                                                MemoryTypeID.FittingMda, MemoryTypeID.FittingMdaAlt, 
                                                                                                                MemoryTypeID.AudioToothMda, MemoryTypeID.AudioToothMdaAlt,
                                                                                                                MemoryTypeID.AuxiliaryMda, MemoryTypeID.AuxiliaryMdaAlt});

            // A null result means the selector was neither 1 nor 2, and then no manufacturing or
            // MDA blocks are kept.
            if (workingMem != null)
            {
 
                datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, workingMem[0]);
                datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, workingMem[1]);

                if (aidOnWireState.FirmwareData.FindMemoryBlock(MemoryTypeID.SpdifConfiguration) != null)
                {
                    // When an Spdif configuration block exists, only channel data entries 0 to 5
                    // and the extended entries 0 to 5 are kept, not the whole block.
                    datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, 
                              workingMem[2], true, new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelData, 0),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelData, 1),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelData, 2),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelData, 3),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelData, 4),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelData, 5));
                    datasetsToSaveRestore.Add(aidOnWireState.FirmwareData,
                              workingMem[2], true, new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelDataExtended, 0),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelDataExtended, 1),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelDataExtended, 2),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelDataExtended, 3),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelDataExtended, 4),
                                                  new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.SpdifConfiguration_ChannelDataExtended, 5));
                }

                // Identity, Fitting and AudioTooth are kept whether or not a Spdif block is found.
                datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, workingMem[3]);
                datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, workingMem[4]);
                datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, workingMem[5]);

                // The presence check is made on the primary AuxiliaryMda block even when the Alt
                // set is active.
                if (aidOnWireState.FirmwareData.FindMemoryBlock(MemoryTypeID.AuxiliaryMda) != null)
                {
                    datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, workingMem[6]);
                }
                
            }

            // The comparison result and status are kept only when the firmware data defines that
            // parameter.
            if (aidOnWireState.FirmwareData.GetParamDefinition(MemoryTypeID.TpmFaradayComparisonResult3, ParamIdentifier.TpmFaradayComparisonResult3_ComparisonResult, 0) != null)
            {
                datasetsToSaveRestore.Add(aidOnWireState.FirmwareData, MemoryTypeID.TpmFaradayComparisonResult3, true,
                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.TpmFaradayComparisonResult3_ComparisonResult, 0),
                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.TpmFaradayComparisonResult3_ComparisonStatus, 0));
            }

            return datasetsToSaveRestore;
        }

        /// <summary>
        /// logic to determine for memory blocks to save/restore
        /// </summary>
        /// <param name="aidOnWireState"></param>
        /// <param name="inputList"></param>
        /// <returns></returns>
        protected override List<MemoryTypeID> DetermineTheActiveMemory(HiaAudiologyInstrumentHandle aidOnWireState, List<MemoryTypeID> inputList)
        {
            List<MemoryTypeID> primaryList = null;
            List<MemoryTypeID> activeSetList = null;
            // The selector block is read again from the device here, so the choice reflects what
            // is stored now rather than an earlier read.
            _instrumentProgrammer.Read(aidOnWireState.EngineeringHandle, aidOnWireState.FirmwareData, MemoryTypeID.UserAbTest, _ProgrammingService.ChecksumOnRead);
            double mdaSel = aidOnWireState.FirmwareData.GetParamValue(MemoryTypeID.UserAbTest, ParamIdentifier.UserAbTest_WirelessMdaSelector, 0);
            if (mdaSel == 1)
            {
                primaryList = new List<MemoryTypeID>() { MemoryTypeID.ManufacturingData, MemoryTypeID.ManufacturingDataIndirects, MemoryTypeID.SpdifConfiguration,
                                                         MemoryTypeID.IdentityMda, MemoryTypeID.FittingMda, MemoryTypeID.AudioToothMda, 
                                                         MemoryTypeID.AuxiliaryMda };
            }
            else if (mdaSel == 2)
            {
                primaryList = new List<MemoryTypeID>() { MemoryTypeID.ManufacturingDataAlt, MemoryTypeID.ManufacturingDataIndirectsAlt, MemoryTypeID.SpdifConfigurationAlt,
                                                         MemoryTypeID.IdentityMdaAlt, MemoryTypeID.FittingMdaAlt, MemoryTypeID.AudioToothMdaAlt, 
                                                         MemoryTypeID.AuxiliaryMdaAlt };
            }
            else
            {
                return null;
            }

            // Intersect keeps the order of primaryList and drops any item not in inputList, so
            // callers can index the result by position.
            activeSetList = primaryList.Intersect(inputList).ToList();
            return activeSetList;
        }
        #endregion

        #region IPC Shimming
        /// <summary>
        /// BLE pair counting is not supported for this instrument family
        /// </summary>
        /// <param name="audiologyHandle">The instrument that we have loaded into the programmer</param>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <returns>Always -1</returns>
        public override int GetBLEPairCount(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            // -1 is returned as the result whenever pair counting is not supported.
            return -1;
        }

        /// <summary>
        /// Clearing invalid BLE pairs is not needed for this instrument family
        /// </summary>
        /// <param name="audiologyHandle">The instrument that we have loaded</param>
        /// <param name="audiologyInstrument">Get relevant data and provide the means to push data to the instrument</param>
        /// <param name="value808">1 of the unknowns -- PairWindowTimer</param>
        public override void ClearInvalidBLEPairs(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, ulong value808)
        {
        }

        /// <summary>
        /// BLE pairing data is not checked for this instrument family.
        /// </summary>
        /// <param name="audiologyHandle">The Audiology handle.</param>
        /// <param name="ai">The audiology instrument.</param>
        /// <returns>Always -1</returns>
        public override int CheckAndFixInvalidBLEPairingData(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai)
        {
            return -1;
        }
        #endregion

        /// <summary>
        /// Telecoil ticking mitigation is not required for this instrument family.
        /// </summary>
        /// <param name="audiologyInstrument">Instrument we are checking</param>
        /// <returns>false</returns>
        protected override bool InstrumentRequiresTelecoilTickingMitigation(IAudiologyInstrument audiologyInstrument)
        {
            return false;
        }
        #endregion
    }
}
