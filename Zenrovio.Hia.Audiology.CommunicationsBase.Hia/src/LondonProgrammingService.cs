/*
 * Specializes the base programming service for one instrument family. It reads the memory blocks
 * the branding step needs and rebuilds the wireless discovery table in MDA_1. It also picks extra
 * blocks to keep across a firmware download, plays test tones stored in T_ASPTones_1, and clears
 * the BLE pairing area on listed firmware versions once three or more pairs are stored. Its
 * stateful part lowers the BLE link speed before a side moves into a telecoil memory and raises it
 * after the side leaves one. That part depends on the host calling the Before/After hooks in pairs
 * and OnAidDetected on each detection, which share per-side memory indices and mode snapshots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using log4net;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;

#pragma warning disable 1591

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// The class declares only the two telecoil-tracking collections at the end as its own state.
    /// All device access goes through _instrumentProgrammer and _ProgrammingService, which are
    /// inherited from the base class.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class LondonProgrammingService : TeslaProgrammingService
    {
    #region Public Methods

        /// <summary>
        /// Passes both collaborators straight to the base constructor. The per-side fields start
        /// from their initializers, so a new instance knows no last memory on either side.
        /// </summary>
        public LondonProgrammingService( HIAProgrammingService programmingService, Zenrovio.Hia.Engineering.InstrumentCommunications.InstrumentProgrammer instrumentProgrammer ): base( programmingService, instrumentProgrammer )
        {
        }

    #endregion

    #region Defines

        /// <summary>
        /// Overrides the base value with the TuringBranding content type.
        /// </summary>
        protected override InstrumentContentTypes BrandingContentType
        {
            get { return InstrumentContentTypes.TuringBranding; }
        }

    #endregion

    #region Internal Methods

        /// <summary>
        /// Reads every block the branding step needs into the engineering instrument's firmware
        /// data, in a fixed order, each with the service's checksum-on-read setting. The
        /// InstrumentApplication_1 and MMFADDataOut reads must come before the MDA fill below,
        /// because the wireless entries take their pairing-block choice from SystemMgmtDevStatus in
        /// the loaded InstrumentApplication_1 data.
        /// </summary>
        protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, TatraProgrammingService.BrandCapabilities capabilities, EngineeringInstrument engineeringInstrument)
        {
            FirmwareConfig fwConfig = engineeringInstrument.Firmware.FirmwareConfig;

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.SC_EEPROM, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.Memory_1, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BitFlags_1, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BitFlags_2, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.TemporaryBlock, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.AudioFilter_1, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.AudioFilter_2, _ProgrammingService.ChecksumOnRead );

            // FFU_1 is read only when the capabilities report FFU. Otherwise that block's data is
            // left as it was before this call.
            if ( capabilities.FFU == true )
            {
                _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.FFU_1, _ProgrammingService.ChecksumOnRead );
            }
            // GainControl_1 is read only when the capabilities report MaxOCLThresholds.
            if (capabilities.MaxOCLThresholds == true)
                _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.GainControl_1, _ProgrammingService.ChecksumOnRead);

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MDA_1, _ProgrammingService.ChecksumOnRead );
            // InstrumentApplication_1 carries the SystemMgmtDevStatus value that
            // PopulateWirelessInformationEntries later reads to choose between the two
            // MMFADDataOut blocks.
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.InstrumentApplication_1, _ProgrammingService.ChecksumOnRead );
            // Both MMFADDataOut blocks are read because either one may become the pairing block
            // named in the wireless MDA entries.
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MMFADDataOut, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MMFADDataOut_2, _ProgrammingService.ChecksumOnRead );
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.DevelopmentCoreLibrary, _ProgrammingService.ChecksumOnRead );


            // For wirelessFW wired products, don't MDA1
            if (!capabilities.WirelessFirmwareButWiredProduct)
            {
                FillWirelessDiscoveryMdaBlock(engineeringInstrument);
            }
            else
            {
                // Wired products on wireless firmware get only default MDA_1 parameters. No
                // identity, fitting or wireless entries, section markers or table version are
                // written for them.
                engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.MDA_1);
            }

            // BrandingData_1 is read last, whichever MDA branch ran.
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BrandingData_1, _ProgrammingService.ChecksumOnRead);

        }

        /// <summary>
        /// Rebuilds the MDA_1 discovery table as one running list. A single channelIndex, starting
        /// at 0, is passed by reference to the identity filler, then the fitting filler, then the
        /// wireless filler, each continuing where the previous one stopped. The index where the
        /// wireless section begins and the wireless entry count are then stored, followed by table
        /// version 6. Example: if identity and fitting leave channelIndex at 9, the start marker is
        /// 9, the wireless filler moves it to 11, and the stored count is 2.
        /// </summary>
        internal override void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            int channelIndex = 0;
            // Resetting MDA_1 first means entries past the end of the new table hold default
            // values instead of values from an earlier fill.
            engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.MDA_1);
            // A setting with no value counts as false, so the v16 mappings are applied unless the
            // setting is explicitly true.
            var disableMDAv16Support = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support");
            bool doNotUseMDAv16Bool = (disableMDAv16Support.HasValue) ? disableMDAv16Support.Value : false;
            if (!doNotUseMDAv16Bool)
            {
                // The mapping lists are static on HIAProgrammingService, so assigning them changes
                // them for every later user of that type. When the setting disables v16, the lists
                // already there are left unchanged.
                HIAProgrammingService.IdentityMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>
                                                      {
                                                          new WirelessDiscoveryPacketDataMapping(2, 16)
                                                      };
            }
            // channelIndex is passed by reference so the identity filler can advance it. The
            // fitting filler then continues from wherever the identity filler leaves it.
            _ProgrammingService.PopulateIdentityMDAEntries(engineeringInstrument, ref channelIndex);
            if (!doNotUseMDAv16Bool)
            {
                HIAProgrammingService.FittingMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>
                                                      {
                                                          new WirelessDiscoveryPacketDataMapping(3, 45)
                                                      };
            }
            _ProgrammingService.PopulateFittingMDAEntries(engineeringInstrument, ref channelIndex);

            // Wireless Information parameters (connection type, address range, size, pairing area, pairing area size)
            var startOfWirelessInformationEntries = channelIndex;
            // Element 0 of WLSAttributeMDAChannelDefinition records the index at which the
            // wireless entries begin, after the identity and fitting entries.
            engineeringInstrument.SetParamValue(MemoryTypeID.MDA_1, ParamIdentifier.WLSAttributeMDAChannelDefinition, 0, startOfWirelessInformationEntries);

            // This call is virtual, so a subclass can add or change wireless entries. The count
            // written below follows however many entries it appends.
            PopulateWirelessInformationEntries(engineeringInstrument, ref channelIndex);

            // Write total number of entries
            var totalNumberOfEntries = channelIndex - startOfWirelessInformationEntries;
            // Only the wireless entry count is stored here, not the size of the whole table. It is
            // the difference between channelIndex after and before the wireless filler, which is 2
            // with this class's filler.
            engineeringInstrument.SetParamValue(MemoryTypeID.MDA_1, ParamIdentifier.WLSAttributeMDAValuesDefinition, 0, totalNumberOfEntries);

            // The table version is a fixed 6, whether or not the v16 mappings were applied.
            engineeringInstrument.SetParamValue(MemoryTypeID.MDA_1, ParamIdentifier.WLSConfigurationMDAVersion, 0, 6);

        }

        /// <summary>
        /// Appends two entries, at channelIndex and channelIndex+1, each an absolute instrument
        /// address with a fixed size of 20. The first points at WLSPairingOwnerID and the second at
        /// WLSPairingDatabaseSize, both in the chosen pairing block. On return channelIndex has
        /// advanced by exactly 2.
        /// </summary>
        internal virtual void PopulateWirelessInformationEntries(EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {

            int size = 20;
            MemoryTypeID blockId = MemoryTypeID.None;

            // Determine whether we should use BCM 1 or 2 as pairing area
            double gainControlStatus = engineeringInstrument.FirmwareData.GetParamValue(MemoryTypeID.InstrumentApplication_1, ParamIdentifier.SystemMgmtDevStatus, 0);
            // A SystemMgmtDevStatus of exactly 1 selects MMFADDataOut, and any other value,
            // including 0 and 2, selects MMFADDataOut_2. The value comes from firmware data
            // already loaded, so InstrumentApplication_1 must be read before this runs.
            blockId = gainControlStatus == 1 ? MemoryTypeID.MMFADDataOut : MemoryTypeID.MMFADDataOut_2;

            // Pairing Area Starting address
            IMemoryBlockData memory = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(blockId);
            // CreateOrFind yields the block whether or not it was already in the collection. Its
            // parent specification supplies the base instrument address used below.
            IMemoryBlockSpecification memoryBlockSpec = memory.GetParentBlockSpecification();
            IParamDefinition paramDefinitionOwnerID = engineeringInstrument.FirmwareData.GetParamDefinition(blockId, ParamIdentifier.WLSPairingOwnerID, 0);
            // The parameter's offset within the block is first mapped to an address in the parent
            // block, then shifted by the parent's base instrument address. Example: a parent
            // address of 0x40 with a base of 0x1000 gives 0x1040 for the entry.
            uint addressOwnerID = memory.CalcParentAddress(paramDefinitionOwnerID.BlockAddressPlusOffset);
            addressOwnerID += memoryBlockSpec.BaseInstrumentAddress;
            // The address is cast to double for storage. Every uint value is exactly representable
            // in a double, so no address bits are lost.
            engineeringInstrument.SetParamValue(MemoryTypeID.MDA_1, ParamIdentifier.WLSAttributesMDADataAddress, channelIndex, (double)addressOwnerID);
            engineeringInstrument.SetParamValue(MemoryTypeID.MDA_1, ParamIdentifier.WLSAttributesMDADataSize, channelIndex, size);
            // Advancing after each entry leaves the shared index at the next free slot for
            // whatever runs after this method.
            channelIndex++;


            // Pairing Area Size
            IParamDefinition paramDefinitionSize = engineeringInstrument.FirmwareData.GetParamDefinition(blockId, ParamIdentifier.WLSPairingDatabaseSize, 0);
            // Same address calculation as for the owner ID, applied to the database size parameter
            // in the same block.
            uint addressSize = memory.CalcParentAddress(paramDefinitionSize.BlockAddressPlusOffset);
            addressSize += memoryBlockSpec.BaseInstrumentAddress;
            engineeringInstrument.SetParamValue(MemoryTypeID.MDA_1, ParamIdentifier.WLSAttributesMDADataAddress, channelIndex, (double)addressSize);
            engineeringInstrument.SetParamValue(MemoryTypeID.MDA_1, ParamIdentifier.WLSAttributesMDADataSize, channelIndex, size);
            channelIndex++;
        }

        /// <summary>
        /// Answers two feature queries from the block list of the firmware data the handle already
        /// holds, without reading the device. Latency activation needs MMFADDataOut, MMFADDataOut_2
        /// and MemoryIndex_1 all to exist. The development core library needs only its own block.
        /// Every other feature is answered by the base class.
        /// </summary>
        public override bool AidSupportsFWDefinitionFeature( IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature )
        {
            bool supportsFeature = false;
            // The cast throws InvalidCastException for any handle that is not a
            // HiaAudiologyInstrumentHandle.
            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            IFirmwareData firmwareData = hiaInstrumentHandle.FirmwareData;
            switch ( supportedFeature )
            {
                case FirmwareDefinitionSupportedFeatures.SupportsLatencyActivate:
                    supportsFeature = firmwareData.MemoryBlockExists( MemoryTypeID.MMFADDataOut ) &&
                                      firmwareData.MemoryBlockExists( MemoryTypeID.MMFADDataOut_2 ) &&
                                      firmwareData.MemoryBlockExists( MemoryTypeID.MemoryIndex_1 ); // needed for CurrentMemoryIndexSorted
                    break;
                case FirmwareDefinitionSupportedFeatures.SupportsZenrovioDevelopmentCorelibrary:
                    supportsFeature = firmwareData.MemoryBlockExists( MemoryTypeID.DevelopmentCoreLibrary );
                    break;
                default:
                    supportsFeature = base.AidSupportsFWDefinitionFeature( audiologyHandle, supportedFeature );
                    break;
            }
            return supportsFeature;
        }
        /// <summary>
        /// Starts from the base class's hybrid block list, then adds blocks for the instrument's
        /// active set. DetermineTheActiveMemory reads SystemMgmtDevStatus from the device. A value
        /// of 1 picks AudioFilter_9, MMFADDataOut and DoNotDestroySpecial, and 2 picks their _10/_2
        /// counterparts. Any other value yields null, and then only the base list is returned.
        /// MemoryIndex_2 and BCM_EEPROM_2 are added whenever an active set exists.
        /// </summary>
        public override FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore( HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig )
        {
            // This calls the base's hybrid method, not the base version of this same method, so
            // the starting list is the hybrid one.
            FirmwareRestoreParameters retval = base.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);

            // The input holds both variants of every block, so with this class's
            // DetermineTheActiveMemory a non-null result always has three entries.
            List<MemoryTypeID> audioFilterBlockList = this.DetermineTheActiveMemory( aidOnWireState, new List<MemoryTypeID> { MemoryTypeID.AudioFilter_9, MemoryTypeID.AudioFilter_10, MemoryTypeID.MMFADDataOut, MemoryTypeID.MMFADDataOut_2, MemoryTypeID.DoNotDestroySpecial, MemoryTypeID.DoNotDestroySpecial_2 } );
            if ( audioFilterBlockList != null )
            {
                retval.Add( aidOnWireState.FirmwareData, MemoryTypeID.MemoryIndex_2 ); // needed for CurrentMemoryIndexSorted
                retval.Add( aidOnWireState.FirmwareData, MemoryTypeID.BCM_EEPROM_2 );
                // The fixed indices rely on Intersect keeping the reference list's order. Position
                // 0 is the filter block, 1 the data-out block and 2 the do-not-destroy block.
                retval.Add( aidOnWireState.FirmwareData, audioFilterBlockList[0]); // AudioFilter_9 or AudioFilter_10
                retval.Add( aidOnWireState.FirmwareData, audioFilterBlockList[1]); // MMFADDataOut or MMFADDataOut_2
                // The do-not-destroy block is added with a true flag and six parameter/index
                // pairs, MMFADLinkParameters elements 0 through 5.
                retval.Add( aidOnWireState.FirmwareData, audioFilterBlockList[2], true, new KeyValuePair<ParamIdentifier, int>( ParamIdentifier.MMFADLinkParameters, 0 ), // Link Parameters
                                                                                      new KeyValuePair<ParamIdentifier, int>( ParamIdentifier.MMFADLinkParameters, 1 ), // ProgrammerLeftBlockSize
                                                                                      new KeyValuePair<ParamIdentifier, int>( ParamIdentifier.MMFADLinkParameters, 2 ), // ProgrammerRightBlockSize
                                                                                      new KeyValuePair<ParamIdentifier, int>( ParamIdentifier.MMFADLinkParameters, 3 ), // GlobalLeftBlockSize
                                                                                      new KeyValuePair<ParamIdentifier, int>( ParamIdentifier.MMFADLinkParameters, 4 ), // GlobalRightBlockSize
                                                                                      new KeyValuePair<ParamIdentifier, int>( ParamIdentifier.MMFADLinkParameters, 5 )  // BlockLists
                                                                            );
            }
            return retval;
        }

        /// <summary>
        /// Plays a tone on one side using values stored in T_ASPTones_1, choosing the parameter
        /// element by tone type. Stable uses element 1, COPY 2, Delay 3, Leakage 4 and Transient 5.
        /// The W*, WC* and coil tagging tones share element 0. All of these pass 0 as the seventh
        /// value. The hybrid beep reads the _Hybrid parameter set at element 4. Any other tone goes
        /// to the base implementation with the original arguments.
        /// </summary>
        public override void GenerateToneSequence( Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, ToneSequence toneSequence )
        {
            // The tone is converted before the switch, even for tones that end in the base call.
            // The base call receives the unconverted tone instead.
            ToneSequenceType firmwareToneSequence = this._ProgrammingService.ConvertToneSequenceTypes(toneSequence);
            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            // The cast to HIAInstrument gives access to GetParamValue. Any other
            // IAudiologyInstrument type throws here, before any tone is played.
            HIAInstrument aiEngineering = (HIAInstrument)ai;
            switch (toneSequence)
            {
                case ToneSequence.ALDSStableTone:
                    PlaySSITone(side, aiEngineering, hiaInstrumentHandle, firmwareToneSequence, aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Frequency, 1 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_MixBackgroundWeight, 1 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NoiseGate, 1 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NumberOfCycles, 1 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Delay, 1 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_APDDuration, 1 ),
                                                                                                0,
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_AfterPlayMode, 1 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_ToneLevel, 1 ) );
                    break;
                case ToneSequence.ALDSTransientTone:
                    PlaySSITone(side, aiEngineering, hiaInstrumentHandle, firmwareToneSequence, aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Frequency, 5 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_MixBackgroundWeight, 5 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NoiseGate, 5 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NumberOfCycles, 5 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Delay, 5 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_APDDuration, 5 ),
                                                                                                0,
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_AfterPlayMode, 5 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_ToneLevel, 5 ) );
                    break;
                case ToneSequence.ALDSLeakageTone:
                    PlaySSITone(side, aiEngineering, hiaInstrumentHandle, firmwareToneSequence, aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Frequency, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_MixBackgroundWeight, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NoiseGate, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NumberOfCycles, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Delay, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_APDDuration, 4 ),
                                                                                                0,
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_AfterPlayMode, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_ToneLevel, 4 ) );
                    break;
                case ToneSequence.ALDSDelayTone:
                    PlaySSITone(side, aiEngineering, hiaInstrumentHandle, firmwareToneSequence, aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Frequency, 3 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_MixBackgroundWeight, 3 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NoiseGate, 3 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NumberOfCycles, 3 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Delay, 3 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_APDDuration, 3 ),
                                                                                                0,
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_AfterPlayMode, 3 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_ToneLevel, 3 ) );
                    break;
                case ToneSequence.ALDSCOPYTone:
                    PlaySSITone(side, aiEngineering, hiaInstrumentHandle, firmwareToneSequence, aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Frequency, 2 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_MixBackgroundWeight, 2 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NoiseGate, 2 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NumberOfCycles, 2 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Delay, 2 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_APDDuration, 2 ),
                                                                                                0,
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_AfterPlayMode, 2 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_ToneLevel, 2 ) );
                    break;
                // All seven of these tones read element 0 of the tone parameters. Only the
                // converted firmware sequence distinguishes them in the call.
                case ToneSequence.WOTest:
                case ToneSequence.WCTest:
                case ToneSequence.CoilModeTaggingTone:
                case ToneSequence.WOSignal:
                case ToneSequence.WCSignal:
                case ToneSequence.WOSigDelay:
                case ToneSequence.WCSigDelay:
                    PlaySSITone(side, aiEngineering, hiaInstrumentHandle, firmwareToneSequence, aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Frequency, 0 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_MixBackgroundWeight, 0 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NoiseGate, 0 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NumberOfCycles, 0 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Delay, 0 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_APDDuration, 0 ),
                                                                                                0,
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_AfterPlayMode, 0 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_ToneLevel, 0 ) );
                    break;
                                case ToneSequence.ALDSHybridBeep:
                    // Fewer values are supplied here than in the other cases, so this call binds
                    // to a PlaySSITone form that needs no after-play mode or tone level.
                    PlaySSITone(side, aiEngineering, hiaInstrumentHandle, firmwareToneSequence,
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Frequency_Hybrid, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_MixBackgroundWeight_Hybrid, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NoiseGate_Hybrid, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_NumberOfCycles_Hybrid, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_Delay_Hybrid, 4 ),
                                                                                                aiEngineering.GetParamValue( MemoryTypeID.T_ASPTones_1, ParamIdentifier.T_ASP_APDDuration_Hybrid, 4 ),
                                                                                                0);
                    break;

                default:
                    base.GenerateToneSequence( side, audiologyHandle, ai, toneSequence );
                    break;
            }
        }

        /// <summary>
        /// Reads InstrumentApplication_1 from the device on every call, then uses
        /// SystemMgmtDevStatus to choose one of two three-block reference sets. It returns the
        /// members of that set that also appear in inputList, in the reference set's order. Status
        /// 1 gives the AudioFilter_9 set and status 2 the AudioFilter_10 set. Any other value
        /// returns null, which callers treat as no active set. Intersect also drops duplicates, so
        /// each block appears at most once.
        /// </summary>
        protected virtual List<MemoryTypeID> DetermineTheActiveMemory( HiaAudiologyInstrumentHandle aidOnWireState, List<MemoryTypeID> inputList )
        {
            List<MemoryTypeID> intersectList = null;
            List<MemoryTypeID> referenceList = null;
            // The fresh read goes into the handle's FirmwareData, which the next line consults.
            // The choice therefore follows the instrument's current state, not an earlier copy.
            this._instrumentProgrammer.Read( aidOnWireState.EngineeringHandle, aidOnWireState.FirmwareData, MemoryTypeID.InstrumentApplication_1, this._ProgrammingService.ChecksumOnRead );
            double gainControlStatus = aidOnWireState.FirmwareData.GetParamValue( MemoryTypeID.InstrumentApplication_1, ParamIdentifier.SystemMgmtDevStatus, 0);
            // Only the exact values 1 and 2 are recognized. Every other status returns null before
            // any intersection.
            if (gainControlStatus == 1)
            {
                referenceList = new List<MemoryTypeID> { MemoryTypeID.AudioFilter_9, MemoryTypeID.MMFADDataOut, MemoryTypeID.DoNotDestroySpecial };
            }
            else if (gainControlStatus == 2)
            {
                referenceList = new List<MemoryTypeID> { MemoryTypeID.AudioFilter_10, MemoryTypeID.MMFADDataOut_2, MemoryTypeID.DoNotDestroySpecial_2 };
            }
            else
            {
                return null;
            }
            // Example: status 2 with an input of AudioFilter_10 and MMFADDataOut gives
            // [AudioFilter_10]. Order comes from referenceList and membership from inputList.
            intersectList = referenceList.Intersect(inputList).ToList();

            return intersectList;
        }

        public override void OnAidDetected(InstrumentHandle handle)
        {
            // when an instrument is detected, clear out the stored memory indices
            // this ensures that if the detected instrument does not have telecoil
            // memory that we do not attempt to refer to invalid memory for side side
            // after multiple detections
            Log("LondonProgrammingService:OnAidDetected - resetting memories for side " + handle.ProgrammerChannel);
            // The channel indexes a two-element array, so only channels 0 and 1 can be stored.
            // UNKNOWN makes the next activation on this side skip the speed logic, because no
            // previous memory is known.
            _lastActivatedMemoryIndices[handle.ProgrammerChannel] = UNKNOWN;

            // The side's mode dictionary is emptied rather than removed, so InitializeMemoryModes
            // will not rebuild it. It stays empty, and the write checks report no change, until
            // RecordMemoryModes refills it after a write that follows a known activation.
            if (_memoryModes.ContainsKey(handle.ProgrammerChannel))
            {
                _memoryModes[handle.ProgrammerChannel].Clear();
            }

        }

        /// <summary>
        /// Runs the Before half of the activation speed logic, but only when mitigation applies and
        /// the requested index belongs to one of the instrument's memories. The last-activated
        /// index is not updated here, so the logic compares the requested memory with the one
        /// active before this activation.
        /// </summary>
        public override void OnBeforeMemoryActivated(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex)
        {
            if (!InstrumentRequiresTelecoilTickingMitigation(audiologyInstrument))
                return;

            // Memory indices are zero-based; the log shows them one-based.
            Log("LondonProgrammingService:OnBeforeMemoryActivated(" + (memoryIndex + 1) + ") - ENTER");

            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;

            // The programmer channel serves as the side, matching the two-slot per-side index
            // array.
            ulong side = engineeringHandle.ProgrammerChannel;

            // verify that identified memory index matches real memory index on device
            if( audiologyInstrument.Memories.Any( m => m.MemoryIndex == memoryIndex ) )
            {
                AttemptAccountForTelecoilTickingNoiseByChangingCommunicationsMode(Sequence.Before, Operation.ActivateMemory, audiologyHandle, audiologyInstrument, side, memoryIndex);
            }
        }

        /// <summary>
        /// After half of the activation logic. The index is recorded only after the speed decision,
        /// because the decision compares the new memory with the previous one. Recording first
        /// would make every activation look like a repeat of the same memory and skip the speed
        /// change.
        /// </summary>
        public override void OnAfterMemoryActivated(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex)
        {
            if (!InstrumentRequiresTelecoilTickingMitigation(audiologyInstrument))
                return;

            Log("LondonProgrammingService:OnAfterMemoryActivated(" + (memoryIndex + 1) + ") - ENTER");

            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;
            
            ulong side = engineeringHandle.ProgrammerChannel;

            // verify that identified memory index matches real memory index on device
            if( audiologyInstrument.Memories.Any( m => m.MemoryIndex == memoryIndex ) )
            {
                AttemptAccountForTelecoilTickingNoiseByChangingCommunicationsMode( Sequence.After, Operation.ActivateMemory, audiologyHandle, audiologyInstrument,
                                                                                   side, memoryIndex );
                // An index that matches no memory leaves the stored value unchanged, so later
                // comparisons still use the last memory known to exist.
                _lastActivatedMemoryIndices[side] = memoryIndex;
            }
        }

        /// <summary>
        /// Before half of the write logic. No memory index is passed, so the default UNKNOWN is
        /// used and the decision rests on the side's last activated memory.
        /// </summary>
        public override void OnBeforeWrite(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            if (!InstrumentRequiresTelecoilTickingMitigation(audiologyInstrument))
                return;

            Log("LondonProgrammingService:OnBeforeWrite - ENTER");

            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;

            ulong side = engineeringHandle.ProgrammerChannel;

            AttemptAccountForTelecoilTickingNoiseByChangingCommunicationsMode( Sequence.Before, Operation.Write, audiologyHandle, audiologyInstrument,
                                                                               side );
        }
        
        /// <summary>
        /// After half of the write logic. Besides possibly raising the speed, this step refreshes
        /// the side's mode snapshot, so the next write compares against what was just written.
        /// </summary>
        public override void OnAfterWrite(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            if (!InstrumentRequiresTelecoilTickingMitigation(audiologyInstrument))
                return;

            Log("LondonProgrammingService:OnAfterWrite - ENTER");

            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;

            ulong side = engineeringHandle.ProgrammerChannel;

            AttemptAccountForTelecoilTickingNoiseByChangingCommunicationsMode( Sequence.After, Operation.Write, audiologyHandle, audiologyInstrument,
                                                                               side );
        }

        /// <summary>
        /// Hook for subclasses. Returning false turns off all four Before/After handlers for that
        /// instrument, including the index tracking in OnAfterMemoryActivated. Here it returns true
        /// for every instrument.
        /// </summary>
        protected virtual bool InstrumentRequiresTelecoilTickingMitigation(IAudiologyInstrument audiologyInstrument)
        {
            return true;
        }

        /// <summary>
        /// Gets the firmware command set for the instrument and runs the speed logic only when it
        /// implements IBLELinkProperties. With any other command set every hook does nothing,
        /// including recording memory modes.
        /// </summary>
        private void AttemptAccountForTelecoilTickingNoiseByChangingCommunicationsMode( Sequence sequence, Operation operation,
                                                                                        IAudiologyInstrumentHandle audiologyHandle,
                                                                                        IAudiologyInstrument audiologyInstrument,
                                                                                        ulong channel,
                                                                                        int memoryIndex = UNKNOWN )
        {
            Log("LondonProgrammingService:AttemptAccountForTelecoilTickingNoiseByChangingCommunicationsMode - ENTER");

            HiaAudiologyInstrumentHandle hiaInstrumentHandle = ( HiaAudiologyInstrumentHandle )audiologyHandle;
            InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;

            IFirmwareCommands fwCommands = _instrumentProgrammer.GetFirmwareCommands(engineeringHandle);
            if (fwCommands is IBLELinkProperties)
            {
                IBLELinkProperties linkSpeedInterface = fwCommands as IBLELinkProperties;
                AccountForTelecoilTickingNoiseByChangingCommunicationsMode( sequence, operation, audiologyHandle, linkSpeedInterface, audiologyInstrument,
                                                                            channel, memoryIndex );
            }
        }

        /// <summary>
        /// Reports whether a memory's target environment is a coil or loop environment. A null
        /// instrument, a null memory from GetMemory or a null environment all count as not
        /// telecoil.
        /// </summary>
        private bool IsTelecoilMemory(IAudiologyInstrument audiologyInstrument, int memory)
        {
            MemoryEnvironment? targetMemoryEnvironment = audiologyInstrument?.GetMemory(memory)?.TargetMemoryEnvironment;
            return targetMemoryEnvironment != null && targetMemoryEnvironment.GetValueOrDefault().IsCoilOrLoopEnvironment();
        }

        /// <summary>
        /// Lowers the BLE link speed. This is used before a side enters a telecoil memory or
        /// telecoil settings.
        /// </summary>
        protected void EnterLowSpeedCommunications( IBLELinkProperties linkSpeedInterface )
        {
            Log("LondonProgrammingService:Entering Low Speed BLE Communications");
            linkSpeedInterface.UpdateBLELinkSpeed(BLELinkSpeed.Low);
        }

        /// <summary>
        /// Restores the high BLE link speed after a side leaves telecoil.
        /// </summary>
        private void EnterHighSpeedCommunications( IBLELinkProperties linkSpeedInterface )
        {
            Log("LondonProgrammingService:Entering High Speed BLE Communications");
            linkSpeedInterface.UpdateBLELinkSpeed( BLELinkSpeed.High );
        }

        /// <summary>
        /// True when the side's last activated memory is telecoil and the target memory is not. The
        /// caller only gets here once the last index is known, so the index checked is never
        /// UNKNOWN.
        /// </summary>
        private bool IsMemoryActivatingToMicFromTelecoilMemory(IAudiologyInstrument audiologyInstrument,
                                                               ulong channel, int memory)
        {
            if (IsTelecoilMemory(audiologyInstrument, _lastActivatedMemoryIndices[channel]) && !IsTelecoilMemory(audiologyInstrument, memory))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of the previous check: last memory mic, target telecoil. The two checks cannot
        /// both be true, so at most one speed change results per call.
        /// </summary>
        private bool IsMemoryActivatingToTelecoilFromMicMemory(IAudiologyInstrument audiologyInstrument,
                                                               ulong channel, int memory)
        {
            if (!IsTelecoilMemory(audiologyInstrument, _lastActivatedMemoryIndices[channel]) && IsTelecoilMemory(audiologyInstrument, memory))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Central decision for both operations. For an activation it compares the current
        /// environments of the last and target memories. Moving mic to telecoil lowers the speed in
        /// the Before step, and moving telecoil to mic raises it in the After step, so the low rate
        /// covers the whole time in telecoil. For a write it compares the side's recorded mode for
        /// the last activated memory with that memory's environment now.
        /// </summary>
        private void AccountForTelecoilTickingNoiseByChangingCommunicationsMode(Sequence sequence, Operation operation,
                                                                                IAudiologyInstrumentHandle audiologyHandle,
                                                                                IBLELinkProperties linkSpeedInterface,
                                                                                IAudiologyInstrument audiologyInstrument,
                                                                                ulong side, int memory)
        {
            if( linkSpeedInterface != null )
            {
                Log("LondonProgrammingService:AccountForTelecoilTickingNoiseByChangingCommunicationsMode Sequence: " + sequence
                    + " Operation: " + operation);
                HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                // Any channel other than 0 is logged as Right.
                string sideString = side == 0 ? "Left" : "Right";

                // we are entering from an activation operation
                if (operation == Operation.ActivateMemory)
                {
                    // we do not have a memory activation that ticks for every memory activation (see Geode defect 28229)
                    // so ignore activation of the same memory.
                    if( (_lastActivatedMemoryIndices[side] != memory) && (_lastActivatedMemoryIndices[side] > UNKNOWN) )
                    {
                        // we are going from mic to tele, this is risky, so put the data rate to low
                        // since most of the problem data is telecoil status, we need to make sure we are connected at the proper speed
                        // earlier, prior to the write - if we do, we should be able to top ticking
                        if (IsMemoryActivatingToTelecoilFromMicMemory(audiologyInstrument, side, memory))
                        {
                            // The mic-to-telecoil case acts only in the Before step. In the After
                            // step the same test is true again but does nothing, leaving the link
                            // low. Example: last memory 0 is mic and memory 2 is telecoil. Before
                            // lowers the speed, After does nothing, and OnAfterMemoryActivated
                            // then records 2.
                            if( sequence == Sequence.Before)
                            {
                                Log(string.Format(CultureInfo.InvariantCulture, "[cfe2f8d5] Memory is activating from mic to telecoil for {0} side, so adjusting communications speed",
                                                  sideString));
                                EnterLowSpeedCommunications(linkSpeedInterface);
                            }
                        }
                        else if (IsMemoryActivatingToMicFromTelecoilMemory(audiologyInstrument, side, memory))
                        {
                            // Telecoil to mic raises the speed only once the activation has
                            // finished. Example: last memory 2 is telecoil and the target 0 is
                            // mic. Before does nothing; After enters high speed.
                            if( sequence == Sequence.After )
                            {
                                Log(string.Format(CultureInfo.InvariantCulture, "[cfe2f8d5] Memory is activating from telecoil to mic for {0} side, so adjusting communications speed",
                                                  sideString));
                                EnterHighSpeedCommunications(linkSpeedInterface);
                            }
                        }
                    }
                }
                else if (operation == Operation.Write)
                {
                    // A write does not change the last activated index, so this value stays valid
                    // for both checks below.
                    int lastMemory = _lastActivatedMemoryIndices[side];

                    // The side's snapshot is built only the first time a write is seen for it.
                    // Later calls keep the existing dictionary, even an emptied one.
                    InitializeMemoryModes(audiologyInstrument, side);

                    // With no known active memory there is nothing to compare, so the snapshot is
                    // neither consulted nor refreshed.
                    if (lastMemory > UNKNOWN)
                    {
                        // Low speed is set before writing settings that turn the active memory
                        // from its recorded Mic mode into the telecoil environment the instrument
                        // object now shows.
                        if( ( sequence == Sequence.Before ) && ( IsCurrentMemoryChangingFromMicToTelecoil(audiologyInstrument, side) ) )
                        {
                            Log(string.Format(CultureInfo.InvariantCulture, "[cfe2f8d5] Memory settings are changing from mic to telecoil "
                                                                        + " for {0} side, so adjusting communications speed",
                                              sideString));
                            EnterLowSpeedCommunications(linkSpeedInterface);
                        }

                        // The snapshot is recorded after every After step, whether or not the
                        // speed changed, so it matches the settings just written.
                        if( sequence == Sequence.After )
                        {
                            if (IsCurrentMemoryChangingFromTelecoilToMic(audiologyInstrument, side))
                            {
                                Log(string.Format(CultureInfo.InvariantCulture, "[cfe2f8d5] Memory settings are changing from telecoil to mic "
                                                                            + " for {0} side, so adjusting communications speed",
                                                  sideString));
                                EnterHighSpeedCommunications(linkSpeedInterface);
                            }
                            RecordMemoryModes(audiologyInstrument, side);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites or adds each memory's current mode in the side's snapshot, but only when a
        /// snapshot already exists; it never creates one. Entries for memories no longer on the
        /// instrument keep their old values.
        /// </summary>
        private void RecordMemoryModes(IAudiologyInstrument audiologyInstrument, ulong side)
        {
            if (_memoryModes.ContainsKey(side))
            {
                foreach (var memory in audiologyInstrument.Memories)
                {
                    int index = memory.MemoryIndex;
                    MemoryMode mode = IsTelecoilMemory(audiologyInstrument, index) ? MemoryMode.Telecoil : MemoryMode.Mic;
                    _memoryModes[side][index] = mode;
                }
            }
        }

        /// <summary>
        /// Every message in this class goes to debug level except the pairing-count notice, which
        /// is logged at info.
        /// </summary>
        private void Log( string message )
        {
            m_log.Debug( message );
        }

        /// <summary>
        /// True when the snapshot recorded the last activated memory as Telecoil and its
        /// environment now is not telecoil. If there is no snapshot, an empty one, an unknown last
        /// index or no entry for that index, the mode stays Unknown and the result is false.
        /// </summary>
        private bool IsCurrentMemoryChangingFromTelecoilToMic(IAudiologyInstrument audiologyInstrument, ulong side)
        {
            int lastMemory = _lastActivatedMemoryIndices[side];
            MemoryMode lastMemoryMode = MemoryMode.Unknown;
            if (_memoryModes.ContainsKey(side) && _memoryModes[side].Values.Count > 0 && lastMemory > UNKNOWN
                                               && _memoryModes[side].ContainsKey(lastMemory))
            {
                lastMemoryMode = _memoryModes[side][lastMemory];
            }
            bool retval = ( lastMemoryMode != MemoryMode.Unknown ) && !IsTelecoilMemory(audiologyInstrument, _lastActivatedMemoryIndices[side])
                            && (lastMemoryMode == MemoryMode.Telecoil);
            return retval;
        }
        /// <summary>
        /// Mirror of the previous check: recorded Mic, now telecoil. Example: snapshot {0: Mic},
        /// last memory 0, and memory 0 now in a coil environment gives true.
        /// </summary>
        private bool IsCurrentMemoryChangingFromMicToTelecoil(IAudiologyInstrument audiologyInstrument, ulong side)
        {
            int lastMemory = _lastActivatedMemoryIndices[side];
            MemoryMode lastMemoryMode = MemoryMode.Unknown;
            if( _memoryModes.ContainsKey( side ) && _memoryModes[ side ].Values.Count > 0 && lastMemory > UNKNOWN
                && _memoryModes[side].ContainsKey( lastMemory ) )
            {
                lastMemoryMode = _memoryModes[ side ][ lastMemory ];
            }
            bool retval = ( lastMemoryMode != MemoryMode.Unknown ) && IsTelecoilMemory(audiologyInstrument, _lastActivatedMemoryIndices[side])
                            && (lastMemoryMode == MemoryMode.Mic);
            return retval;
        }

        /// <summary>
        /// Creates the side's snapshot once, marking each memory Telecoil or Mic from its current
        /// environment. An existing entry, even an empty one, is left alone. Add throws if two
        /// memories report the same index.
        /// </summary>
        private void InitializeMemoryModes(IAudiologyInstrument audiologyInstrument, ulong channel)
        {
            if (!_memoryModes.ContainsKey(channel))
            {
                var memoryModes = new Dictionary<int, MemoryMode>();
                foreach (var memory in audiologyInstrument.Memories)
                {
                    int memoryIndex = memory.MemoryIndex;
                    MemoryMode mode = MemoryMode.Mic;
                    if (IsTelecoilMemory(audiologyInstrument, memoryIndex))
                    {
                        mode = MemoryMode.Telecoil;
                    }
                    memoryModes.Add(memoryIndex, mode);
                }
                _memoryModes.Add(channel, memoryModes);
            }
        }

        /// <summary>
        /// Reads a one-byte range at offset 2820 of the BCM_EEPROM block from the device through
        /// the handle's firmware protocol. It then returns the byte held at that same absolute
        /// address in the engineering instrument's BCM_EEPROM block data, converted to int, as the
        /// pair count.
        /// </summary>
        public override int GetBLEPairCount(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            EngineeringInstrument eaidOnWire = ((HIAInstrument)audiologyInstrument).EngineeringInstrument;
            IMemoryBlockData bcmMemory = eaidOnWire.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.BCM_EEPROM);
            InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;
            IFirmwareData firmwareData = hiaInstrumentHandle.FirmwareData;
            IFirmwareProtocol firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[engineeringHandle];

            // Offset 2820 and length 1 become an absolute range by adding the block's base
            // instrument address.
            MemoryRange bcmNumberOfPairsRange = GetBCMRangeAtOffset(bcmMemory, 2820u, 1);

            firmwareProtocol.Read(engineeringHandle, firmwareData, bcmNumberOfPairsRange, false);

            // The byte is taken from the same absolute address the range started at.
            int retval = (int)bcmMemory.Data(bcmMemory.MemoryBlockSpecification.BaseInstrumentAddress + 2820u);

            return retval;
        }

        /// <summary>
        /// Sets the four bytes at offsets 2820 to 2823 to zero and the byte at offset 2056 to the
        /// caller's value in the BCM_EEPROM block data. It then sends both ranges to the device in
        /// a single protocol Write call. The block data must be set before that call.
        /// </summary>
        public override void ClearInvalidBLEPairs(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, ulong value808)
        {
            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            EngineeringInstrument eaidOnWire = ((HIAInstrument)audiologyInstrument).EngineeringInstrument;

            IMemoryBlockData bcmMemory = eaidOnWire.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.BCM_EEPROM);
            InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;
            IFirmwareData firmwareData = hiaInstrumentHandle.FirmwareData;
            IFirmwareProtocol firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[engineeringHandle];
            uint baseAddr = bcmMemory.MemoryBlockSpecification.BaseInstrumentAddress;
            MemoryRange[] memoryRanges;
            // The range lengths match the writes below, four bytes at 2820 and one at 2056, so no
            // neighbouring bytes are included.
            MemoryRange bcmPairingAreaRange = GetBCMRangeAtOffset( bcmMemory, 2820u, 4 );
            MemoryRange bcmStatusRange = GetBCMRangeAtOffset( bcmMemory, 2056u, 1 );

            memoryRanges = new MemoryRange[2];
            memoryRanges[0] = bcmPairingAreaRange;
            memoryRanges[1] = bcmStatusRange;
            // store 00 00 00 00 to 2820 and increment to get rid of potential pairing attempt already initiated
            bcmMemory.Data( baseAddr + 2820u, 0 );
            bcmMemory.Data( baseAddr + 2821u, 0 );
            bcmMemory.Data( baseAddr + 2822u, 0 );
            bcmMemory.Data( baseAddr + 2823u, 0 );
            // Clear status to indicate no pairing is wanted as well
            bcmMemory.Data( baseAddr + 2056u, value808 );

            firmwareProtocol.Write( engineeringHandle, firmwareData.MemoryBlockCollection, memoryRanges, false, true );
        }

        /// <summary>
        /// Acts only when the firmware version exactly equals one of the four listed versions. For
        /// any other version, or when fewer than three pairs are stored, it returns -1 and writes
        /// nothing. With three pairs it clears the pairing area and writes 0x07 to offset 2056;
        /// with four or more it writes 0x0F. It then returns the original count. Example: a count
        /// of 5 writes 0x0F and returns 5.
        /// </summary>
        public override int CheckAndFixInvalidBLEPairingData(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai)
        {
            int pairCount = -1;
            List<Version> compatibleVersions = new List<Version>
                                               {
                                                   new Version(5, 0, 2, 5),
                                                   new Version(5, 0, 2, 7),
                                                   new Version(5, 6, 0, 1),
                                                   new Version(5, 6, 0, 4)
                                               };
            Version aidVersion = ai.GetFirmwareVersion();
            // Version.Equals compares all components. A version built with only three components
            // has revision -1, so it matches none of the listed entries.
            if (!compatibleVersions.Contains(aidVersion))
            {
                return pairCount;
            }
            // GetBLEPairCount is virtual, so a subclass override decides how the count is read.
            int currentPairCount = GetBLEPairCount(audiologyHandle, ai);
            if (currentPairCount >= 3)
            {
                if (currentPairCount >= 4)
                {
                    ClearInvalidBLEPairs(audiologyHandle, ai, 0x0F);
                }
                else
                {
                    ClearInvalidBLEPairs(audiologyHandle, ai, 0x07);
                }
                //Save returned pair count for Support Info Gathering
                pairCount = currentPairCount;
                m_log.Info(string.Format(CultureInfo.InvariantCulture,
                                         "HIA has detected and fixed a BLE PairingData Overflow issue. Original Count = {0}",
                                         currentPairCount));
            }
            return pairCount;
        }

        /// <summary>
        /// Builds a BCM_EEPROM range that starts at the block's base instrument address plus
        /// offset. The name and ID are fixed, so the helper only suits that block. Example: a base
        /// of 65536 with offset 2056 gives a start of 67592.
        /// </summary>
        private MemoryRange GetBCMRangeAtOffset(IMemoryBlockData memory, uint offset, uint length)
        {
            MemoryRange retval = new MemoryRange
                                 {
                                     StartAddress = memory.MemoryBlockSpecification.BaseInstrumentAddress + offset,
                                     MemoryTypeName = "BCM_EEPROM",
                                     MemoryTypeID = MemoryTypeID.BCM_EEPROM,
                                     Length = length
                                 };
            return retval;
        }

    #endregion

        /// <summary>
        /// Names the operation a hook reports; writes and memory activations follow different
        /// decision rules.
        /// </summary>
        enum Operation
        {
            Write,
            ActivateMemory
        }

        /// <summary>
        /// Whether a hook runs before or after its operation. Speed is lowered only in Before steps
        /// and raised only in After steps.
        /// </summary>
        enum Sequence
        {
            Before,
            After
        }

        /// <summary>
        /// Mode recorded per memory in the snapshot. Unknown is the first member and so the default
        /// value; the change checks use it to mean no usable record.
        /// </summary>
        enum MemoryMode
        {
            Unknown,
            Mic,
            Telecoil
        }

    #region Private Methods
        /// <summary>
        /// Static, so one logger is shared by every instance.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(LondonProgrammingService));
        /// <summary>
        /// Marks an unknown memory index. Checks use &gt; UNKNOWN to mean a real index of 0 or
        /// more.
        /// </summary>
        private const int UNKNOWN = -1;
    #endregion

    #region Instance Members

        /// <summary>
        /// Last activated memory index for each side, indexed by programmer channel 0 or 1. It is
        /// updated only in OnAfterMemoryActivated and reset by OnAidDetected.
        /// </summary>
        private int[] _lastActivatedMemoryIndices = new int[ 2 ] { UNKNOWN, UNKNOWN};

        /// <summary>
        /// Per-side snapshot of each memory's mode, keyed by channel, then memory index. It is
        /// created on the first write for a side, refreshed after each write with a known active
        /// memory, and emptied on detection.
        /// </summary>
        private Dictionary<ulong, Dictionary<int, MemoryMode>> _memoryModes =
            new Dictionary<ulong, Dictionary<int, MemoryMode>>();

    #endregion
    }
}
