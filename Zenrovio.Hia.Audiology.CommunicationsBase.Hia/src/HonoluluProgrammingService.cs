/*
 * Specialises a base programming service for one brand of hearing-instrument firmware by
 * overriding its hooks. A branding read pulls a set of memory blocks from the instrument into the
 * firmware data, some only when capability flags allow, and then rebuilds the effective datalog
 * entry table. That table holds identity and fitting entries from the shared programming service,
 * followed by two wireless entries that point into whichever static system bank is active. The
 * class also rejects firmware versions not listed for a firmware ID and plays a tone built from
 * SSI tone block parameters. It also widens the set of blocks saved and restored across a firmware
 * download with the active bank's blocks.
 */
using System.Reflection;


using Zenrovio.Hia.Engineering.Firmware;

using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HonoluluProgrammingService : CharlestonProgrammingService
    {
        /// <summary>
        /// Both dependencies go straight to the base class; the _ProgrammingService and
        /// _instrumentProgrammer members used below are inherited from it.
        /// </summary>
        public HonoluluProgrammingService(HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer)
            : base(ProgrammingService, instrumentProgrammer)
        {
        }

        /// <summary>
        /// Each read fills engineeringInstrument.FirmwareData using the shared checksum-on-read
        /// setting. The bank status and both static system banks read near the end are looked up by
        /// PopulateWirelessInformationEntries, so they must be read before
        /// FillWirelessDiscoveryMdaBlock runs on the last line.
        /// </summary>
        protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, TatraProgrammingService.BrandCapabilities capabilities, Engineering.Instrument.EngineeringInstrument engineeringInstrument)
        {
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ModelIdentityMetadataMemoryBlock, this._ProgrammingService.ChecksumOnRead); //needed for programming wireless
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.WirelessStatusMemoryBlock, this._ProgrammingService.ChecksumOnRead); //needed for user option "Always On Left"
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.EepromEcFcLimits, this._ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.WirelessConfigStatusMemoryBlock, this._ProgrammingService.ChecksumOnRead); //needed for user option "Immunodefense"
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.WirelessBandMemoryBlock, this._ProgrammingService.ChecksumOnRead); //needed for user option "Channel Hopping"
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.WirelessPowerMemoryBlock, this._ProgrammingService.ChecksumOnRead); //needed for user option "Wireless Power"
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.UserOptionBitsMemoryBlock, this._ProgrammingService.ChecksumOnRead); //needed for user option "Telecoil Eligibility"
            // The next three reads happen only when the matching brand capability flag is set, so
            // those blocks stay unread on instruments without the feature.
            if (capabilities.FFU)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.OwnVoice, this._ProgrammingService.ChecksumOnRead); //needed for user option "Vent Effect"                                        
            }
            if (capabilities.REM)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ReverberationControl, this._ProgrammingService.ChecksumOnRead); //needed for user option "Reverberation Control"                                        
            }
            if (capabilities.MaxOCLThresholds)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.TotalFeatureMemoryBlock, this._ProgrammingService.ChecksumOnRead); //needed for user option "Background Noise Sensitivity "                                        
            }
            // The effective datalog block is read here, but FillWirelessDiscoveryMdaBlock then
            // resets its parameters to defaults and rewrites its entries.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.EffectiveDatalogMemoryBlock, this._ProgrammingService.ChecksumOnRead);
            // The active bank status decides which of the two static system banks the wireless
            // entries point into, so both banks are read and the choice is made later.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ActiveCoefficientBankStatus, this._ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.StaticSystemMemoryBlockBankA, this._ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.StaticSystemMemoryBlockBankB, this._ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BinauralWirelessInfo, this._ProgrammingService.ChecksumOnRead); //needed for wireless programming
            FillWirelessDiscoveryMdaBlock(engineeringInstrument);
        }        
        
        /// <summary>
        /// Rebuilds the effective datalog entry table. index counts rows written so far, and each
        /// populate call writes rows at the current index and advances it. For example, if identity
        /// and fitting entries take 3 rows, informationOffset is 3; the wireless step adds 2 rows,
        /// so index ends at 5 and informationLength is 2.
        /// </summary>
        internal void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            int index = 0;
            // Starting from defaults means every row is rebuilt from index 0 on a known base
            // instead of on values read from the instrument.
            engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.EffectiveDatalogMemoryBlock);
            this._ProgrammingService.PopulateIdentityMDAEntries(engineeringInstrument, ref index);
            this._ProgrammingService.PopulateFittingMDAEntries(engineeringInstrument, ref index);
            var informationOffset = index;
            engineeringInstrument.SetParamValue(MemoryTypeID.EffectiveDatalogMemoryBlock, ParamIdentifier.EdlInformationOffset, 0, informationOffset);
            this.PopulateWirelessInformationEntries(engineeringInstrument, ref index);
            var informationLength = index - informationOffset;
            engineeringInstrument.SetParamValue(MemoryTypeID.EffectiveDatalogMemoryBlock, ParamIdentifier.EdlInformationLength, 0, informationLength);
            // The used-entry count is written as the constant 5, whatever value index reached
            // above.
            engineeringInstrument.SetParamValue(MemoryTypeID.EffectiveDatalogMemoryBlock, ParamIdentifier.EdlUsedEntries, 0, 5); //default list
        }

        /// <summary>
        /// Writes two rows at channelIndex: one for the receive-record and one for the
        /// transmit-record information entries of the active static system bank. Each row is 20
        /// long and holds an absolute instrument address, and channelIndex ends 2 higher. It is
        /// virtual, so a subclass can supply different rows.
        /// </summary>
        internal virtual void PopulateWirelessInformationEntries(EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {
            var blocklength = 20;
            var parentMemoryType = MemoryTypeID.InvalidMemoryType;

            var activeBank = engineeringInstrument.FirmwareData.GetParamValue(MemoryTypeID.ActiveCoefficientBankStatus, ParamIdentifier.Active_Coefficient_Bank, 0);
            // A bank value of 1 selects bank A and any other value selects bank B.
            // DetermineTheActiveMemory instead returns null for values other than A or B.
            parentMemoryType = (activeBank == 1) ? MemoryTypeID.StaticSystemMemoryBlockBankA : MemoryTypeID.StaticSystemMemoryBlockBankB;

            // CreateOrFind returns the bank's block in the firmware data; the
            // ReadBrandingParameters reads above make sure its content is present.
            var parentMemoryBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(parentMemoryType);
            var parentSpec = parentMemoryBlock.GetParentBlockSpecification();

            var paramDefinition = engineeringInstrument.FirmwareData.GetParamDefinition(parentMemoryType, ParamIdentifier.RECEIVE_RECORD_INFORMATION_MD_ENTRIES_or_STREAM_DATA_MD_ENTRIES, 0);
            // The parameter's address inside the block is mapped to its place in the parent block,
            // then the parent's base instrument address is added. For example, a parent address of
            // 64 and a base of 4096 give 4160 in the row.
            var blockOffset = parentMemoryBlock.CalcParentAddress(paramDefinition.BlockAddressPlusOffset);
            blockOffset += parentSpec.BaseInstrumentAddress;

            engineeringInstrument.SetParamValue(MemoryTypeID.EffectiveDatalogMemoryBlock, ParamIdentifier.EdlRow0, channelIndex, blockOffset);
            engineeringInstrument.SetParamValue(MemoryTypeID.EffectiveDatalogMemoryBlock, ParamIdentifier.EdlEntryLength, channelIndex, blocklength);
            channelIndex++;

            // Same address calculation as above, now for the transmit-record parameter in the same
            // bank.
            var paramDefinition2 = engineeringInstrument.FirmwareData.GetParamDefinition(parentMemoryType, ParamIdentifier.TRANSMIT_RECORD_INFORMATION_MD_ENTRIES_or_EEP_MD_ENTRIES, 0);
            var blockOffset2 = parentMemoryBlock.CalcParentAddress(paramDefinition2.BlockAddressPlusOffset);
            blockOffset2 += parentSpec.BaseInstrumentAddress;

            engineeringInstrument.SetParamValue(MemoryTypeID.EffectiveDatalogMemoryBlock, ParamIdentifier.EdlRow0, channelIndex, blockOffset2);
            engineeringInstrument.SetParamValue(MemoryTypeID.EffectiveDatalogMemoryBlock, ParamIdentifier.EdlEntryLength, channelIndex, blocklength);
            channelIndex++;
        }

        /// <summary>
        /// Names the content type under which this service's branding data is handled.
        /// </summary>
        protected override Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes BrandingContentType { get { return Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Tatra3Branding; } }

        /// <summary>
        /// Only firmware ID 1 with version 3.0 and firmware ID 2 with version 3.1 pass. Any other
        /// firmware ID leaves the list empty, so every version is rejected with an
        /// AudiologyException.
        /// </summary>
        protected override void CheckSupportedBrandVersions(FirmwareConfig fwConfig, Version fwVersion)
        {
            var validVersions = new List<Version>();

            switch (fwConfig.FirmwareID)
            {
                case 1:
                    validVersions.Add(new Version(3, 0));
                    break;
                case 2:
                    validVersions.Add(new Version(3, 1));
                    break;
            }

            // Build and revision are dropped before the comparison, so 3.1.7 on firmware ID 2
            // matches 3.1 and is accepted.
            var fwVersionTrim = new Version(fwVersion.Major, fwVersion.Minor);
            if (!validVersions.Contains(fwVersionTrim))
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Firmware version {0} unsupported by Brand operation!", fwVersion.ToMajorMinorBuildString());
                throw new AudiologyException(message);
            }
        }

        protected override void PlayToneSequenceNormal(Side side, HiaAudiologyInstrumentHandle hiaHandle, HIAInstrument ei, ToneSequenceType toneSequenceType)
        {
            //calculate playback parameters from firmware parameters
            var ssiVol = ei.GetParamValue(MemoryTypeID.SSIToneBlock, ParamIdentifier.FREQ_SSI_VOL, 0);
            var ssiSweep = ei.GetParamValue(MemoryTypeID.SSIToneBlock, ParamIdentifier.FREQ_SSI_SWEEP, 0);
            // The centre frequency is fixed at 0 rather than read from the tone block, while the
            // other values passed to PlaySSITone come from firmware parameters.
            var centerFreq = 0;
            var volMag = ei.GetParamValue(MemoryTypeID.SSIToneBlock, ParamIdentifier.FREQ_LEVEL, 0);
            var widthPercent = ei.GetParamValue(MemoryTypeID.SSIToneBlock, ParamIdentifier.FREQ_SSI_WIDTH, 0);
            var highFreq = ei.GetParamValue(MemoryTypeID.SSIToneBlock, ParamIdentifier.FREQ_HIGH, 0);
            //Play the tone
            PlaySSITone(side, ei, hiaHandle, toneSequenceType, ssiVol, ssiSweep, centerFreq, volMag, widthPercent, highFreq, 0);
        }

        /// <summary>
        /// Returns the base result unchanged.
        /// </summary>
        public override FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            var mapMemoryBlocks = base.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);
            return mapMemoryBlocks;
        }

        /// <summary>
        /// Starts from the base save/restore set and, when a bank is known active, adds
        /// LoutdConfig, TestBoxStatus and the active bank's blocks. Most of these are added whole,
        /// but the static system block contributes only six channels of one user-option parameter.
        /// </summary>
        public override FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, Zenrovio.Hia.Engineering.Firmware.FirmwareConfig dlFwConfig)
        {
            var mapMemoryBlocks = base.FirmwareDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);

            // Lists both banks of three block kinds; DetermineTheActiveMemory keeps only the
            // active bank's three.
            var BankList = new List<MemoryTypeID>() { MemoryTypeID.ActiveCoefMemoryBlockBankA, MemoryTypeID.ActiveCoefMemoryBlockBankB, MemoryTypeID.StaticSystemMemoryBlockBankA, MemoryTypeID.StaticSystemMemoryBlockBankB, MemoryTypeID.LoutdCoefBankA, MemoryTypeID.LoutdCoefBankB };
            var ActiveBank = DetermineTheActiveMemory(aidOnWireState, BankList);
            // A null result means the bank status was neither A nor B, so only the base blocks are
            // returned.
            if (ActiveBank != null)
            {
                mapMemoryBlocks.Add(aidOnWireState.FirmwareData, MemoryTypeID.LoutdConfig);
                mapMemoryBlocks.Add(aidOnWireState.FirmwareData, MemoryTypeID.TestBoxStatus);
                // The list keeps the order ActiveCoef, StaticSystem, LoutdCoef, so [0] and [2] add
                // the active coefficient and Loutd coefficient blocks whole.
                mapMemoryBlocks.Add(aidOnWireState.FirmwareData, ActiveBank[0]);
                mapMemoryBlocks.Add(aidOnWireState.FirmwareData, ActiveBank[2]);
                // For the static system bank, true marks these as restored even across breaking
                // firmware, and channels 0 to 5 each become their own RestoreParameter.
                mapMemoryBlocks.Add(aidOnWireState.FirmwareData, ActiveBank[1],
                                    true,
                                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.User_Option_RIC_WIRELESS_and_TELECOIL_or_FW7_0_STABLE_MIC_MM_MODE_CTRL, 0),
                                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.User_Option_RIC_WIRELESS_and_TELECOIL_or_FW7_0_STABLE_MIC_MM_MODE_CTRL, 1),
                                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.User_Option_RIC_WIRELESS_and_TELECOIL_or_FW7_0_STABLE_MIC_MM_MODE_CTRL, 2),
                                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.User_Option_RIC_WIRELESS_and_TELECOIL_or_FW7_0_STABLE_MIC_MM_MODE_CTRL, 3),
                                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.User_Option_RIC_WIRELESS_and_TELECOIL_or_FW7_0_STABLE_MIC_MM_MODE_CTRL, 4),
                                    new KeyValuePair<ParamIdentifier, int>(ParamIdentifier.User_Option_RIC_WIRELESS_and_TELECOIL_or_FW7_0_STABLE_MIC_MM_MODE_CTRL, 5)
                                    );
            }
            return mapMemoryBlocks;
        }

        /// <summary>
        /// Reads the bank status fresh from the instrument, picks bank A's or bank B's three
        /// blocks, and keeps those that also appear in inputList. Intersect keeps bankList's order,
        /// so the indexes callers use follow that order only while all three blocks are in
        /// inputList. It returns null when the status matches neither bank.
        /// </summary>
        protected List<MemoryTypeID> DetermineTheActiveMemory(HiaAudiologyInstrumentHandle aidOnWireState, List<MemoryTypeID> inputList)
        {
            List<MemoryTypeID> bankList = null;
            List<MemoryTypeID> activeList = null;
            _instrumentProgrammer.Read(aidOnWireState.EngineeringHandle, aidOnWireState.FirmwareData, MemoryTypeID.ActiveCoefficientBankStatus, this._ProgrammingService.ChecksumOnRead);
            // GetParamValue returns a double, so each enum bank value is cast to double for the
            // comparison.
            double activeBank = aidOnWireState.FirmwareData.GetParamValue(MemoryTypeID.ActiveCoefficientBankStatus, ParamIdentifier.Active_Coefficient_Bank, 0);
            if (activeBank == (double)TatraActiveCoefficientBank.BankA)
            {
                bankList = new List<MemoryTypeID>() { MemoryTypeID.ActiveCoefMemoryBlockBankA, MemoryTypeID.StaticSystemMemoryBlockBankA, MemoryTypeID.LoutdCoefBankA };
            }
            else if (activeBank == (double)TatraActiveCoefficientBank.BankB)
            {
                bankList = new List<MemoryTypeID>() { MemoryTypeID.ActiveCoefMemoryBlockBankB, MemoryTypeID.StaticSystemMemoryBlockBankB, MemoryTypeID.LoutdCoefBankB };
            }
            else
            {
                return null;//neither A nor B, unknown memorytype
            }
            activeList = bankList.Intersect<MemoryTypeID>(inputList).ToList();
            return activeList;
        }
    }
}
