/*
 * Extends the Roxo 100 firmware protocol with behaviour that depends on the capability flags read
 * from the instrument. This covers tone selection, EEPROM commit paths, instrument-side block
 * copies and the decoding of a real-time data region mirrored into SSIVerifyImage.
 * ReadSSICapabilites adds to the lists of valid measurements and commands from m_CapabilityFlags,
 * and later calls such as GetREMOrchestrator and StopToneSequence check those lists. The
 * committing Write overloads first write the RAM block, then choose between a host write, an
 * EEPROM write command or a block copy, and finally update the shadow block's state. The real-time
 * readers each select the programmer channel, read a byte slice at offset 394 or higher, and scale
 * the raw bytes into the caller's double array.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using log4net;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Specification;
    using Zenrovio.Hia.HardwareProgrammer;

    /// <summary>
    /// Roxo 101 High Level communications encapsulation
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Roxo101FirmwareProtocol : Roxo100FirmwareProtocol
    {
        /// <summary>
        /// Stores the reference to the REM Orchestrator.
        /// </summary>
        private IREMOrchestrator m_REMOrchestrator;
        /// <summary>
        /// Created on the first GetEnvironmentDetectFlags call and then reused, so its concrete
        /// type is fixed by the capability flags seen on that first call.
        /// </summary>
        private EnvironmentDetectFlags m_RoxoEnvironmentDetectFlags;

        /// <summary>
        /// Stores the list of valid read and write blocks in the RSS protocol
        /// </summary>
        private List<String> ValidReadWriteBlocks = new List<String>
                            {
                                "EEPROM_MDA",
                                "EEPROM_EngineeringIdentity",
                                "EEPROM_MDA_UserArea_A",
                                "EEPROM_MDA_UserArea_B",
                                "EEPROM_MDA_UserArea_C",
                                "EEPROM_SystemDataArea",
                                "EEPROM_Calibration",
                                "EEPROM_SystemPublic",
                                "EEPROM_GlobalParameters",
                                "EEPROM_CriticalBlock_A",
                                "EEPROM_Memory1",
                                "EEPROM_Memory2",
                                "EEPROM_Memory3",
                                "EEPROM_Memory4"
                            };

        /// <summary>
        /// Enum counterpart of ValidReadWriteBlocks, with fourteen entries like the string list.
        /// The MemoryTypeID overload of IsEEPROMReadWriteSupported checks it, and the MemoryTypeID
        /// Write overload then converts the id to its string before calling SendEEPROMWriteCommand.
        /// </summary>
        private List<Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID> ValidReadWriteBlockIDs = new List<Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID>
                                        {
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMdaBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamSystemDataBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMdaUserAreaABaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMdaUserAreaBBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMdaUserAreaCBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.DataRamMdaBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.DataRamCalibrationBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.DataRamSystemPublicBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamGlobalParametersBaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamCriticalBlockABaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMemory1BaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMemory2BaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMemory3BaseAddr,
                                            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.PrgmRamMemory4BaseAddr
                                        };

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Roxo101FirmwareProtocol" /> class.
        /// </summary>
        public Roxo101FirmwareProtocol()
            : base()
        {
        }

        /// <summary>
        /// Allocates the SSI buffers 
        /// </summary>
        protected override void AllocateSSIBuffers()
        {
            // Both images use the same size, 522. The furthest read in this class ends at byte 439
            // (394 + 46 - 1, when the extra 12 real-time bytes are read), so every read stays
            // inside the image.
            SSIControlImage = new Roxo100SSIControl(522);
            // Every ProtocolDriver.Read below passes the same offset for the source and the
            // buffer, and the code then takes the bytes back from that same index. So device byte
            // n of the real-time region is read from SSIVerifyImage.Image[n].
            SSIVerifyImage = new Roxo100SSIControl(522);
        }

        #endregion
        #region Master Commands

        /// <summary>
        /// Turns a ToneSequenceType into the sequence argument sent with the burst tone command.
        /// Without the 131 Hz burst flag the base mapping is used unchanged. With the flag, result
        /// keeps the enum's integer value unless the switch replaces it. Example: X131Hz4BurstsMute
        /// gives 9, and X250Hz3Bursts gives 3 when buzzer control is not supported.
        /// </summary>
        protected override int GetRoxoToneType(ToneSequenceType type)
        {
            // Default used for any type the switch does not list, and for the 250 Hz types when
            // BUZZER_CONTROL_SUPPORTED is set.
            int result = (int)type;

            // Get 113 tone for unsupported platforms
            if ((m_CapabilityFlags & (uint)FirmwareCapabilityFlags.PECS_HAS_131Hz_BURST_TONE) == (uint)FirmwareCapabilityFlags.NONE)
            {
                // Firmware without PECS_HAS_131Hz_BURST_TONE gets the Roxo 100 mapping for every
                // type.
                result = base.GetRoxoToneType(type);
            }
            else
            {
                switch (type)
                {
                    // The 131 Hz and 141 Hz eight-burst requests share one argument.
                    case ToneSequenceType.X131Hz8Bursts:
                    case ToneSequenceType.X141Hz8Bursts:
                        result = 12;    // VAD Control ToneSequenceType only exist in RTL111, this is seqarg 12 for RTL112 and up
                        break;

                    case ToneSequenceType.X131Hz2Bursts:
                        result = 8;
                        break;

                    case ToneSequenceType.X131Hz4BurstsMute:
                        result = 9;
                        break;

                    case ToneSequenceType.X131Hz10BurstsMute:
                        result = 10;
                        break;

                    case ToneSequenceType.X131Hz20BurstsMute:
                        result = 11;
                        break;

                    // Every 250 Hz case follows this pattern. A set BUZZER_CONTROL_SUPPORTED bit
                    // leaves the switch with the enum value kept. A clear bit substitutes a fixed
                    // small argument, for example 6 for X250Hz6SecBursts and 11 for
                    // X250Hz11SecBursts.
                    case ToneSequenceType.ContinuousX250Hz:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            // This break leaves the switch at once, so result stays the enum's
                            // integer value.
                            break;
                        }
                        else
                        {
                            result = 0;
                        }
                        break;
                    case ToneSequenceType.X250Hz1Bursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 1;
                        }
                        break;
                    case ToneSequenceType.X250Hz2Bursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 2;
                        }
                        break;
                    case ToneSequenceType.X250Hz3Bursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 3;
                        }
                        break;
                    case ToneSequenceType.X250Hz4Bursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 4;
                        }
                        break;

                    case ToneSequenceType.X250Hz6SecBursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 6;
                        }
                        break;
                    case ToneSequenceType.X250Hz7SecBursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 7;
                        }
                        break;
                    case ToneSequenceType.X250Hz8SecBursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 8;
                        }
                        break;
                    case ToneSequenceType.X250Hz9SecBursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 9;
                        }
                        break;            
                    case ToneSequenceType.X250Hz10SecBursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 10;
                        }
                        break;
                    case ToneSequenceType.X250Hz11SecBursts:
                        if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
                        {
                            break;
                        }
                        else
                        {
                            result = 11;
                        }
                        break;

                    // The remaining cases map to Roxo200PecsTypeCode members no matter what the
                    // buzzer flag is. Each requested frequency has a single and a multiple form.
                    case ToneSequenceType.LtSpeech:
                        result = (int)Roxo200PecsTypeCode.LongSpeech;
                        break;
                    case ToneSequenceType.X500Hz1SecBursts:
                        result = (int)Roxo200PecsTypeCode.X488HzSingle;
                        break;
                    case ToneSequenceType.X500Hz3SecBursts:
                        result = (int)Roxo200PecsTypeCode.X488HzMultiple;
                        break;
                    case ToneSequenceType.X1000Hz1SecBursts:
                        result = (int)Roxo200PecsTypeCode.X950HzSingle;
                        break;
                    case ToneSequenceType.X1000Hz3SecBursts:
                        result = (int)Roxo200PecsTypeCode.X950HzMultiple;
                        break;
                    case ToneSequenceType.X2000Hz1SecBursts:
                        result = (int)Roxo200PecsTypeCode.X1920HzSingle;
                        break;
                    case ToneSequenceType.X2000Hz3SecBursts:
                        result = (int)Roxo200PecsTypeCode.X1920HzMultiple;
                        break;
                    case ToneSequenceType.X3000Hz1SecBursts:
                        result = (int)Roxo200PecsTypeCode.X2900HzSingle;
                        break;
                    case ToneSequenceType.X3000Hz3SecBursts:
                        result = (int)Roxo200PecsTypeCode.X2900HzMultiple;
                        break;
                    case ToneSequenceType.X4000Hz1SecBursts:
                        result = (int)Roxo200PecsTypeCode.X3900HzSingle;
                        break;
                    case ToneSequenceType.X4000Hz3SecBursts:
                        result = (int)Roxo200PecsTypeCode.X3900HzMultiple;
                        break;
                }
            }
            // Either the base mapping, a switch substitution, or the unchanged enum value.
            return result;
        }

        /// <summary>
        /// Determines if an EEPROM Write Command is supported for a given block.
        /// </summary>
        /// <param name="id">The block to initiate writing to.</param>
        /// <returns><c>true</c> if write is supported for the given EEPROM block.</returns>
        protected bool IsEEPROMReadWriteSupported(string id)
        {
            // Exact, case-sensitive List.Contains match. Any name not in ValidReadWriteBlocks,
            // including null, gives false, and the Write overloads then fall back to a block copy
            // or a host write.
            bool isSupported = this.ValidReadWriteBlocks.Contains(id);
            return isSupported;
        }

        /// <summary>
        /// Determines if an EEPROM Read/Write Command is supported for a given block.
        /// </summary>
        /// <param name="id">The block to initiate reading/writing to.</param>
        /// <returns><c>true</c> if write is supported for the given EEPROM block.</returns>
        protected bool IsEEPROMReadWriteSupported(MemoryTypeID id)
        {
            // Same test against ValidReadWriteBlockIDs, used by the MemoryTypeID Write overload.
            bool isSupported = this.ValidReadWriteBlockIDs.Contains(id);
            return isSupported;
        }
        #endregion // Master Commands.

        #region Slave Commands

        /// <summary>
        /// This function initiates a EEPROM Write Command
        /// </summary>
        /// <param name="id">The block identifier associated with the block that is to be written to EEPROM</param>
        /// <exception cref="MemoryTypeIDInvalidException" /> 
        protected void SendEEPROMWriteCommand(string id)
        {
            // Looks up the firmware's EEPROM type code for the block name. InvalidType means the
            // firmware has no code for it. This lookup runs before InstrumentHandle is checked.
            int blockTypeCode = (int)this.GetTypeCodeForMemoryType(id);

            // Both conditions must hold to send. Otherwise the else branch reports a null handle
            // before it reports an invalid type.
            if (blockTypeCode != (int)Roxo100EEPROMReadWriteTypes.InvalidType && this.InstrumentHandle != null)
            {
                // The block's type code travels as the DSP vector, alongside the
                // ReadWriteEEPROMBlock slave command.
                int control = (int)PecsFirmwareCommand.ReadWriteEEPROMBlock;
                int dspVector = blockTypeCode;

                // The channel is selected before the control write so the command reaches this
                // instrument's channel.
                this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

                SSIControlImage.SlaveCommand = control;
                SSIControlImage.DSPVector = dspVector;

                // Only the first two words of the control image, the slave command and the DSP
                // vector, are written.
                int controlSize = 2;

                this.WriteControlStructure(SSIControlImage.Image, controlSize);

                // The extra 0x02 command is sent only when auto-execute is off. With auto-execute
                // on, the control write alone is relied upon.
                if (!m_AutoExecuteEnabled)
                {
                    this.ProtocolDriver.SendCommand(0x02);
                }

                // A true result from WaitForNotBusy is treated as a timeout. So the method either
                // returns once the instrument is no longer busy or throws InstrumentBusyException
                // naming the block.
                if (this.WaitForNotBusy())
                {
                    throw new InstrumentBusyException("Timeout occured during SendEEPROMWriteCommand for " + id);
                }

            }
            else
            {
                // Proper exception handling
                if (this.InstrumentHandle == null)
                {
                    throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
                }
                else
                {
                    throw new MemoryTypeIDInvalidException(id);
                }
            }
        }

        /// <summary>
        /// Memories the block copy.
        /// </summary>
        /// <param name="memoryCollection">The memory collection.</param>
        /// <param name="sourceId">The source identifier.</param>
        /// <param name="destinationId">The destination identifier.</param>
        /// <exception cref="MemoryCopyRequestInvalidException">
        /// </exception>
        protected void InstrumentMemoryBlockCopy(IMemoryBlockDataCollection memoryCollection, string sourceId, string destinationId)
        {
            // The copy parameters are staged in a bulk-write RAM block. The plain bulk-write block
            // is tried first, with its control words starting at offset 0.
            IMemoryBlockData bulkWriteMemory = memoryCollection.CreateOrFind(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.BulkWriteRamBaseAddr);
            uint startAddress = 0;
            if (bulkWriteMemory == null)
            {
                // Fallback block for firmware that only defines the MDA bulk-write area. Here the
                // five control words occupy offsets 3 to 7.
                bulkWriteMemory = memoryCollection.CreateOrFind(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MdaBulkWriteRamBaseAddr);
                startAddress = 3;
            }

            // Neither bulk-write block exists in this firmware definition, so no copy can be
            // staged.
            if (bulkWriteMemory == null)
            {
                throw new MemoryCopyRequestInvalidException("The FirmwareDefinition does not support Block copies.");
            }

            // Both names go through the shared string-to-enum map before the block lookup.
            IMemoryBlockData sourceMemory = memoryCollection.CreateOrFind((Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[sourceId]);
            IMemoryBlockData destinationMemory = memoryCollection.CreateOrFind((Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[destinationId]);

            if (sourceMemory == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy from " + sourceId.ToString());
            }

            if (destinationMemory == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy to " + destinationId.ToString());
            }

            // The memory group's type code serves twice: in the direction checks below, and as a
            // word written into the control block.
            ulong sourceMemoryType = GetTypeCodeForMemoryGroup(sourceMemory.MemoryBlockSpecification.MemoryGroup);
            ulong destinationMemoryType = GetTypeCodeForMemoryGroup(destinationMemory.MemoryBlockSpecification.MemoryGroup);

            // Check for copying invalid types.
            if (sourceMemoryType == (ulong)Roxo100Address_Space.EEPROM && destinationMemoryType == (ulong)Roxo100Address_Space.EEPROM)
            {
                // Only the EEPROM-to-EEPROM and RAM-to-RAM pairs are refused. Mixed directions
                // pass to the size check.
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. EEPROM -> EEPROM");
            }

            if (sourceMemoryType == (ulong)Roxo100Address_Space.RAM && destinationMemoryType == (ulong)Roxo100Address_Space.RAM)
            {
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. P RAM -> P RAM");
            }

            // Check block size
            if (sourceMemory.MemoryBlockSpecification.BufferLengthInWords > destinationMemory.MemoryBlockSpecification.BufferLengthInWords)
            {
                // Example: a 128-word source into a 64-word destination throws. Equal sizes, or a
                // smaller source, pass, and only the source's word count is transferred.
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. Different block sizes.");
            }

            // Build Block Copy - order is important as it appears the controls block must be the same length in all firmware: 
            // Start of BulkWrite block      = _destination.Blocks[0].BaseInstrumentAddress;
            // Destination Block Type        = destinationMemoryType;
            // Source Address                = _source.Blocks[0].BaseInstrumentAddress;
            // Source memory type            = sourceMemoryType;
            // Number of words to transfer   = _source.Blocks[0].BufferLength / 2
            bulkWriteMemory.Data(startAddress + 0, (ulong)destinationMemory.MemoryBlockSpecification.BaseInstrumentAddress);
            // The destination's address space code follows its address, matching the order in the
            // comment above.
            bulkWriteMemory.Data(startAddress + 1, destinationMemoryType);
            bulkWriteMemory.Data(startAddress + 2, (ulong)sourceMemory.MemoryBlockSpecification.BaseInstrumentAddress);
            bulkWriteMemory.Data(startAddress + 3, sourceMemoryType);
            // Transfer length is the source's length in words.
            bulkWriteMemory.Data(startAddress + 4, (ulong)sourceMemory.MemoryBlockSpecification.BufferLengthInWords);

            // Now update hardware with just the control block 
            MemoryRange range = new MemoryRange();
            // The range names the bulk-write block and covers only the five control words, so none
            // of the rest of that block is sent.
            range.MemoryTypeName = bulkWriteMemory.MemoryBlockSpecification.MemoryName;
            // Starts at 0 or 3, matching where the control words were staged.
            range.StartAddress = startAddress;
            range.Length = 5;

            // The control words must reach the instrument before the BlockCopy command. The
            // command's own control image carries only the command code and a zero vector.
            this.WriteRange(bulkWriteMemory, range);

            // Then send Bulk Write Type of 1
            this.SSIControlImage.SlaveCommand = (int)PecsFirmwareCommand.BlockCopy;
            // The copy parameters already sit in the bulk-write block, so the vector stays 0.
            this.SSIControlImage.DSPVector = 0;

            // Two words, the same control length as SendEEPROMWriteCommand uses.
            int controlSizeInWords = 2;

            this.WriteControlStructure(SSIControlImage.Image, controlSizeInWords);

            // The same auto-execute rule as in SendEEPROMWriteCommand.
            if (!m_AutoExecuteEnabled)
            {
                this.ProtocolDriver.SendCommand(0x02);
            }

            // A true result again means a timeout, and the message names both blocks.
            if (this.WaitForNotBusy())
            {
                throw new InstrumentBusyException("Timeout occured during InstrumentMemoryBlockCopy of " + sourceId + " to " + destinationId);
            }
        }
        #endregion // Slave Commands.

        #region Read

        /// <summary>
        /// Reads the SSI capabilities.
        /// </summary>
        /// <param name="programmerChannel">The programmer channel.</param>
        protected override void ReadSSICapabilites(ulong programmerChannel)
        {
            // The base populates its lists first. Each flag test below is independent, so any mix
            // of additions can result.
            base.ReadSSICapabilites(programmerChannel);

            // REM Measurements
            if ((this.m_CapabilityFlags & (uint)FirmwareCapabilityFlags.REM_SUPPORTED) != 0)
            {
                // The REM measurement and REM command sets are added together only when
                // REM_SUPPORTED is set.
                this.ValidMeasurements.Add(FirmwareMeasurement.REMTargetLevels);
                this.ValidMeasurements.Add(FirmwareMeasurement.REMOutputLevel);
                this.ValidMeasurements.Add(FirmwareMeasurement.REMFrequencyResponse);
                this.ValidMeasurements.Add(FirmwareMeasurement.REMFeedbackPathGain);
                this.ValidMeasurements.Add(FirmwareMeasurement.REMEarCanalCorrection);
                this.ValidMeasurements.Add(FirmwareMeasurement.REMVolumeControl);
                this.ValidMeasurements.Add(FirmwareMeasurement.REMCorrectionState);

                this.ValidMeasurements.Add(FirmwareMeasurement.REMGainsImpliedREAR);

                // REM Commands
                this.ValidPECSCommands.Add(PecsFirmwareCommand.REMGetTargetLevels);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.REMSetInputSignal);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.REMClearSignal);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.REMMeasureResponse);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.REMUpdateMeasurements);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.REMSaveVolumeControl);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.REMSaveEarCanal);

                // Conditionally add REMRealEarFrequencyResponse
                if ((this.m_CapabilityFlags & (uint)FirmwareCapabilityFlags.PECS_IOC_BROADBAND_POWER_LEVEL_SUPPORTED) != 0)
                {
                    // Needs both REM_SUPPORTED and the broadband power level flag.
                    this.ValidMeasurements.Add(FirmwareMeasurement.REMRealEarFrequencyResponse);
                }
            }

            // StopToneSequence checks StopCustomToneSequence, so without this flag it throws
            // CommandNotSupportedException.
            if ((this.m_CapabilityFlags & (uint)FirmwareCapabilityFlags.COMMON_RECEIVER_CHANNELS_SUPPORTED) != 0)
            {
                this.ValidCommands.Add(FirmwareCommand.StartCustomToneSequence);
                this.ValidCommands.Add(FirmwareCommand.StopCustomToneSequence);
            }

            // The same flag also enlarges the real-time buffer in ReadRealTimeData and sets the
            // array size in GetDigitalRealTimeData.
            if ((this.m_CapabilityFlags & (uint)FirmwareCapabilityFlags.IOC_SIGNAL_LEVELS_DOES_NOT_REPORT_EQ) != 0)
            {
                this.ValidMeasurements.Add(FirmwareMeasurement.DynamicDirectionalMode);
            }

            // GetREMOrchestrator checks RealEarMeasurement, so this flag decides whether an
            // orchestrator is returned.
            if ((this.m_CapabilityFlags & (uint)FirmwareCapabilityFlags.ENVIRONMENTAL_ADAPTIVE_DIR_SUPPORTED) != 0)
            {
                this.ValidMeasurements.Add(FirmwareMeasurement.RealEarMeasurement);
            }

            // Both the generic and the PECS lists get the self-diagnostics entries.
            // InitializeSelfDiagnostics and TestSelfDiagnostics send these PECS commands without
            // checking the flag themselves.
            if ((this.m_CapabilityFlags & (uint)FirmwareCapabilityFlags.ADPT_DYNRNG_SUPPORTED) != 0)
            {
                this.ValidCommands.Add(FirmwareCommand.SelfDiagnosticsInit);
                this.ValidCommands.Add(FirmwareCommand.SelfDiagnosticsTest);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.SelfDiagnosticsInit);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.SelfDiagnosticsTest);
            }

            // Buzzer control is registered in both lists. The same flag also changes the 250 Hz
            // mapping in GetRoxoToneType.
            if ((this.m_CapabilityFlags & (uint)FirmwareCapabilityFlags.BUZZER_CONTROL_SUPPORTED) != 0)
            {
                this.ValidCommands.Add(FirmwareCommand.BuzzerControl);
                this.ValidPECSCommands.Add(PecsFirmwareCommand.BuzzerControl);
            }
        }

        #endregion

        #region Load Data

        /// <summary>
        /// Reads the real time data
        /// </summary>
        /// <param name="result">Read data array</param>
        protected override void ReadRealTimeData(ref double[] result)
        {
            // The base is 34 bytes starting at offset 394. The IOC flag raises it to 46, which
            // adds bytes 34 to 45, the source of result[41] to result[52].
            int realtimeDataBufferByteSize = 34; // previously 32 in Roxo100, but added npb

            if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.IOC_SIGNAL_LEVELS_DOES_NOT_REPORT_EQ) != 0)
            {
                realtimeDataBufferByteSize += 12;
            }

            // Local copy so the decoding below can index from 0, where tempResult[k] is Image[394
            // + k].
            byte[] tempResult = new byte[realtimeDataBufferByteSize];
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            // Fills SSIVerifyImage from offset 394 for the chosen length.
            this.ProtocolDriver.Read(394, realtimeDataBufferByteSize,
                                    394, SSIVerifyImage.Image);

            Array.Copy(SSIVerifyImage.Image, 394, tempResult, 0, realtimeDataBufferByteSize);

            // Scratch arrays. channelGains feeds the level corrections and result[33..40], and
            // channelPowerLevels holds linear amplitudes of the levels.
            double[] channelGains = new double[8];
            double[] channelPowerLevels = new double[12];
            double broadbandSignalLevelInDb = 0f;

            // At least 12 slots are required because the twelve level slots are always written. A
            // shorter array throws.
            if (result.Length > 11)
            {
                for (int i = 0; i < 12; i++)
                {
                    // Level bytes always decode to negative values. Example: byte 200 gives (200 -
                    // 256) * 0.3762875 = -21.0721, and byte 255 gives -0.3763.
                    result[i] = (tempResult[i] - 0x100) * 0.3762875;
                    // Linear amplitude of the level: -20 gives 10^(-1) = 0.1.
                    channelPowerLevels[i] = Math.Pow(10, (double)result[i] / 20f);
                }

                // Image[416] is tempResult[22], inside the 394-based read, and it is decoded with
                // the same offset and scale as the levels.
                int broadbandAddress = SSIVerifyImage.Image[416] - 0x100;
                broadbandSignalLevelInDb = (double)broadbandAddress * 0.3762875;

                for (int i = 0; i < 8; i++)
                {
                    // Gain bytes 12 to 19. Example: byte 64 gives 64 * 0.3762875 - 24 = 0.0826,
                    // and byte 0 gives -24.
                    channelGains[i] = ((double)tempResult[i + 12] * 0.3762875) - 24;
                }

                // Level 0 takes gain 1, and levels 11 takes gain 7. Gains 2 to 6 each correct two
                // adjacent levels (for example levels 3 and 4 both take gain 3), and gain 0
                // corrects no level.
                result[0] += channelGains[1];
                result[1] += channelGains[2];
                result[2] += channelGains[2];
                result[3] += channelGains[3];
                result[4] += channelGains[3];
                result[5] += channelGains[4];
                result[6] += channelGains[4];
                result[7] += channelGains[5];
                result[8] += channelGains[5];
                result[9] += channelGains[6];
                result[10] += channelGains[6];
                result[11] += channelGains[7];
            }
            else
            {
                // The message names the Roxo100 class and SendCommand, not this method.
                throw new RealTimeDataInvalidArrayRefException("Roxo100FirmwareProtocol.SendCommand: Invalid Array Reference passed.");
            }

            // Broadband Signal Levels
            if (result.Length > 40)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Raw channel gains, without level correction, fill result[33] to result[40]
                    // only when the array holds at least 41 slots.
                    result[33 + i] = channelGains[i];
                }
            }

            // Slot 12 holds the broadband level computed from byte 416.
            if (result.Length > 12)
            {
                result[12] = broadbandSignalLevelInDb;
            }

            // Environment Detect Flags
            if (result.Length > 20)
            {
                // Byte 21 is Image[415], the same byte ReadRealTimeExpansionActive decodes. Its
                // eight bits, least significant first, land inverted in result[13] to result[20].
                // Example: 0x05 gives 0 in result[13] and result[15], and 1 in the other six
                // slots.
                int tempResults = (int)tempResult[21];

                for (int i = 0; i < 8; i++)
                {
                    // Firmware has inverted logic for Adapt Fitting = EnvDetFlags have rest bitstate = 0
                    if ((tempResults & 1) == 1)
                    {
                        result[13 + i] = 0;
                    }
                    else
                    {
                        result[13 + i] = 1;
                    }

                    // Shifting moves the next bit into position 0 for the following slot.
                    tempResults = tempResults >> 1;
                }
            }

            // Map IOC_A_GainLimitAdjust_Signal
            if (result.Length > 21)
            {
                // Byte 23 is Image[417], the byte ReadRealTimeDynamicDirectionalMode also divides
                // by 127. Byte 127 gives 1.0, and 0 gives 0.
                int tempResults = (int)tempResult[23];
                result[21] = (double)tempResults / 127.0;
            }

            // Map IOC_EnvironmentDetectFlags_Signal 
            if (result.Length > 24)
            {
                // Byte 25 is Image[419]. Its low three bits go uninverted to result[22] to
                // result[24], the same decoding ReadRealTimeEnvironmentalDetectFlags uses.
                int tempResults = (int)tempResult[25];

                for (int i = 0; i < 3; i++)
                {
                    if ((tempResults & 1) == 1)
                    {
                        result[22 + i] = 1;
                    }
                    else
                    {
                        result[22 + i] = 0;
                    }

                    tempResults = tempResults >> 1;
                }
            }

            // Map 8 Channel Gains along with Environmental Dynamic Gains.
            if (result.Length > 32)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Bytes 26 to 33 (Image[420..427]) use offset 0xff and scale 0.375. Byte 255
                    // gives 0, and byte 247 gives -3.0.
                    result[25 + i] = ((double)tempResult[i + 26] - 0xff) * 0.375;
                }
            }

            // Map Channel Power Levels Ch1 - 12.
            if (result.Length > 52)
            {
                for (int i = 0; i < 12; i++)
                {
                    // Bytes 34 to 45 lie in the 12 extra bytes read only when the IOC flag
                    // enlarged the buffer. Same decoding as the gains above.
                    double tResult = ((double)tempResult[i + 34] - 0xff) * 0.375;
                    result[41 + i] = tResult;
                }
            }

            if (result.Length > 54)
            {
                // Byte 25 is read again for bits 3 and 4. Because the index is 50 + i, they land
                // in result[53] and result[54]. Example: 0x18 sets both to 1.
                int tempResults = (int)tempResult[25];

                // Map EnvironmentDetectFlags()
                for (int i = 3; i < 5; i++)
                {
                    int mask = (1 << i);
                    if ((tempResults & mask) != 0)
                    {
                        result[50 + i] = 1;
                    }
                    else
                    {
                        result[50 + i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the real time data
        /// </summary>
        /// <param name="result">Read data array</param>
        protected override void ReadRealTimeChannelLevels(ref double[] result)
        {
            // Decodes only the twelve level bytes of the same 34-byte read, with no gain
            // correction. An array under 12 slots throws before anything is read.
            if (result.Length > 11)
            {
                int realtimeDataBufferByteSize = 34;
                byte[] tempResult = new byte[realtimeDataBufferByteSize];
                this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
                this.ProtocolDriver.Read(394, realtimeDataBufferByteSize,
                                        394, SSIVerifyImage.Image);

                Array.Copy(SSIVerifyImage.Image, 394, tempResult, 0, realtimeDataBufferByteSize);

                double[] channelGains = new double[8];
                
                for (int i = 0; i < 12; i++)
                {
                    // Same conversion as ReadRealTimeData: byte 200 gives -21.0721.
                    result[i] = (tempResult[i] - 0x100) * 0.3762875;
                }
            }
            else
            {
                throw new RealTimeDataInvalidArrayRefException("Roxo101FirmwareProtocol.ReadRealTimeChannelLevels: Invalid Array Reference passed.");
            }
        }

        /// <summary>
        /// Reads the real time data
        /// </summary>
        /// <param name="result">Read data array</param>
        protected override void ReadRealTimeBroadbandInputPower(ref double[] result)
        {
            // Broadband access (only for RTL112 and up).
            int broadbandDataBufferByteSize = 2;
            // Two bytes at 416 are read, but only byte 416 is used. The other byte, 417, is the
            // directional-mode value.
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.ProtocolDriver.Read(416, broadbandDataBufferByteSize,
                                    416, SSIVerifyImage.Image);

            // An empty array is left untouched and no exception is thrown. Any nonzero length
            // receives result[0].
            if (result.Length != 0)
            {
                int broadbandAddress = SSIVerifyImage.Image[416] - 0x100;
                // Example: byte 240 gives (240 - 256) * 0.3762875 = -6.0206.
                result[0] = (double)broadbandAddress * 0.3762875;
            }
        }

        /// <summary>
        /// Reads the real time channel gain.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void ReadRealTimeChannelGain(ref double[] result)
        {
            int realtimeDataBufferByteSize = 8;
            // Offset 406 is where the eight gain bytes start, twelve bytes after the level bytes.
            int offset = 394 + 12;

            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.ProtocolDriver.Read(offset, realtimeDataBufferByteSize, offset, SSIVerifyImage.Image);

            // An array under 8 slots is left unchanged and no exception is thrown, unlike the
            // level readers.
            if (result.Length > 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Byte 64 gives 0.0826, and byte 0 gives -24.
                    result[i] = ((double)SSIVerifyImage.Image[offset + i] * 0.3762875) - 24;
                }
            }
        }

        /// <summary>
        /// Reads the real time dynamic directional mode.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void ReadRealTimeDynamicDirectionalMode(ref double[] result)
        {
            int broadbandDataBufferByteSize = 2;
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            // Reads bytes 416 and 417. Only byte 417 carries the mode.
            this.ProtocolDriver.Read(34 + 376 + 6, broadbandDataBufferByteSize,
                                    34 + 376 + 6, SSIVerifyImage.Image);

            // Any nonempty array receives result[0]; an empty array is skipped.
            if (result.Length != 0)
            {
                int directionalMode = SSIVerifyImage.Image[417]; //  [34 + 376 + 6 + 1 = 417]
                // Dividing by 127 maps byte 127 to 1.0 and 0 to 0. Bytes above 127 give values
                // above 1, up to about 2.008 for 255.
                result[0] = (double)directionalMode / 127f;
            }
        }

        /// <summary>
        /// Reads the real time environmental adapt gains.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void ReadRealTimeEnvironmentalAdaptGains(ref double[] result)
        {
            int realtimeDataBufferByteSize = 8;
            // Offset 420 holds the eight adapt gain bytes, which ReadRealTimeData reads as bytes
            // 26 to 33.
            int offset = 34 + 376 + 10;
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.ProtocolDriver.Read(offset, realtimeDataBufferByteSize, offset, SSIVerifyImage.Image);

            // An array under 8 slots is left unchanged.
            if (result.Length > 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Byte 255 gives 0, and byte 247 gives (247 - 255) * 0.3762875 = -3.0103.
                    result[i] = ((double)SSIVerifyImage.Image[offset + i] - 0xFF) * 0.3762875;
                }
            }
        }

        /// <summary>
        /// Reads the real time environmental detect flags.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void ReadRealTimeEnvironmentalDetectFlags(ref double[] result)
        {
            int realtimeDataBufferByteSize = 2;
            // Bytes 418 and 419 are read. The flags come from byte 419.
            int offset = 34 + 376 + 8;

            // Environment detection flags
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.ProtocolDriver.Read(offset, realtimeDataBufferByteSize, offset, SSIVerifyImage.Image);
            int tempResults = 0;

            // Environmental Detect Flags.
            if (result.Length > 2)
            {
                // Only when the array holds at least three slots. Otherwise tempResults stays 0,
                // and the later bits are not read either, because that branch needs five slots.
                tempResults = SSIVerifyImage.Image[offset + 1];
                for (int i = 0; i < 3; i++)
                {
                    // Not inverted: a set bit reports 1.
                    if ((tempResults & 1) == 1)
                    {
                        result[i] = 1;
                    }
                    else
                    {
                        result[i] = 0;
                    }

                    tempResults = tempResults >> 1;
                }
            }

            // After the loop above, tempResults has been shifted three times. So this loop reads
            // bits 3 and 4 into result[3] and result[4], only with the broadband flag and at least
            // five slots.
            if ((this.m_CapabilityFlags & (uint)(FirmwareCapabilityFlags.PECS_IOC_BROADBAND_POWER_LEVEL_SUPPORTED)) != 0)
            {
                if (result.Length > 4)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if ((tempResults & 1) == 1)
                        {
                            result[i + 3] = 1;
                        }
                        else
                        {
                            result[i + 3] = 0;
                        }

                        tempResults = tempResults >> 1;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the real time environment expansion active flags.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void ReadRealTimeExpansionActive(ref double[] result)
        {
            // Expansion active flags.
            int realtimeDataBufferByteSize = 2;
            // Offset 414 is read, and the flags come from byte 415, the same byte ReadRealTimeData
            // decodes into result[13..20].
            int offset = 34 + 376 + 4;
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.ProtocolDriver.Read(offset, realtimeDataBufferByteSize, offset, SSIVerifyImage.Image);

            // Expansion active Flags.
            if (result.Length > 7)
            {
                int tempResults = SSIVerifyImage.Image[offset + 1];
                for (int i = 0; i < 8; i++)
                {
                    // Firmware has inverted logic for Expansion = Expansion flags have rest bitstate = 0
                    if ((tempResults & 1) == 1)
                    {
                        result[i] = 0;
                    }
                    else
                    {
                        result[i] = 1;
                    }

                    tempResults = tempResults >> 1;
                }
            }
        }

        /// <summary>
        /// Reads the real time output levels.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void ReadRealTimeOutputLevels(ref double[] result)
        {
            // Twenty bytes: twelve level bytes followed by eight gain bytes.
            int realtimeDataBufferByteSize = 20;
            int dataBufferOffset = 394;
            // Gains start at 406, as in ReadRealTimeChannelGain.
            int dataBufferGainOffset = dataBufferOffset + 12;

            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.ProtocolDriver.Read(dataBufferOffset, realtimeDataBufferByteSize, dataBufferOffset, SSIVerifyImage.Image);

            // An array under 12 slots is left unchanged, without the exception ReadRealTimeData
            // throws.
            if (result.Length > 11)
            {
                double[] channelGains = new double[8];

                for (int i = 0; i < 12; i++)
                {
                    // This method scales by 0.375 instead of 0.3762875. Byte 200 gives (200 - 256)
                    // * 0.375 = -21.0.
                    result[i] = ((double)SSIVerifyImage.Image[dataBufferOffset + i] - 0x100) * 0.375;
                }

                for (int i = 0; i < 8; i++)
                {
                    // Byte 64 gives 64 * 0.375 - 24 = 0.0.
                    channelGains[i] = ((double)SSIVerifyImage.Image[dataBufferGainOffset + i] * 0.375) - 24;
                }

                // Same gain-to-level pairing as ReadRealTimeData, so gain 0 again corrects no
                // level.
                result[0] += channelGains[1];
                result[1] += channelGains[2];
                result[2] += channelGains[2];
                result[3] += channelGains[3];
                result[4] += channelGains[3];
                result[5] += channelGains[4];
                result[6] += channelGains[4];
                result[7] += channelGains[5];
                result[8] += channelGains[5];
                result[9] += channelGains[6];
                result[10] += channelGains[6];
                result[11] += channelGains[7];
            }
        }

        /// <summary>
        /// Max Data Length for X cmd cmds
        /// </summary>
        protected override uint MaxBufferLengthInBytes
        {
            get
            {
                // The limit depends on the last status read. Auto-execute mode allows 384 bytes,
                // otherwise 512.
                if (this.CheckLastStatus(InstrumentStatus.AutoExecuteEnabled))
                {
                    return 384;
                }
                else
                {
                    return 512;
                }
            }
        }

        /// <summary>
        /// Max Data Length for X cmd cmds
        /// </summary>
        protected override uint MaxBufferLengthInWords
        {
            get
            {
                // Always half the byte limit: 192 or 256 words.
                if (this.CheckLastStatus(InstrumentStatus.AutoExecuteEnabled))
                {
                    return 192;
                }
                else
                {
                    return 256;
                }
            }
        }

        /// <summary>
        /// Max Header Length for the X_Cmd
        /// </summary>
        protected override uint MaxHeaderLengthInBytes
        {
            get
            {
                // Eight bytes, matching MaxHeaderLengthInWords of 4 two-byte words.
                return 8;
            }
        }

        /// <summary>
        /// Max Header Length for the X_Cmd
        /// </summary>
        protected override uint MaxHeaderLengthInWords
        {
            get
            {
                return 4;
            }
        }

        #endregion
        #region Write

        /// <summary>
        /// Writes the specified instrument handle.
        /// </summary>
        /// <param name="instrumentHandle">The instrument handle.</param>
        /// <param name="memCollection">The memory block collection.</param>
        /// <param name="memtype">The memory block type.</param>
        /// <param name="ramEepromMap">The ram eeprom map to determine where the commit should occur.</param>
        /// <param name="commit">True to commit the changes to EEPROM.</param>
        /// <param name="verify">True to verify any changes.</param>
        /// <param name="forceWrite">if set to <c>true</c> [force write].</param>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            // forceWrite skips this class's commit logic entirely and hands the whole request to
            // the base.
            if (!forceWrite)
            {
                // The RAM block is written first, whether or not a commit follows.
                this.Write(instrumentHandle, memCollection, memtype, verify);

                // A commit happens only when the map names a target block for memtype. Otherwise
                // only the RAM write above takes place.
                if (commit && ramEepromMap.ContainsKey(memtype) && ramEepromMap.ContainsKey(memtype))
                {
                    string block = ramEepromMap[memtype];
                    // The RAM data is copied into the mapped block in the host collection first.
                    // Every path below then starts from matching host data.
                    memCollection.Copy(memtype, block);

                    // PECS can't do EEPROM so we fallback to the old mechanism.
                    if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BLOCK_COPY_SUPPORTED) == 0)
                    {
                        // Without block copy support, the mapped block is written from the host.
                        this.Write(instrumentHandle, memCollection, block, verify);
                    }
                    else
                    {
                        // Blocks in ValidReadWriteBlocks are committed by the instrument itself
                        // through one EEPROM write command.
                        if (this.IsEEPROMReadWriteSupported(block))
                        {
                            this.SendEEPROMWriteCommand(block);
                        }
                        else
                        {
                            // Other blocks use an instrument-side copy only when generic host
                            // block copies are allowed. Only CommunicationsException triggers the
                            // host-write fallback, and other exceptions leave this method.
                            if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.ALLOW_HOST_GENERIC_BLOCK_COPY) != 0)
                            {
                                try
                                {
                                    this.InstrumentMemoryBlockCopy(memCollection, memtype, block);
                                }
                                catch (CommunicationsException)
                                {
                                    // If this didn't work we're probably using an old NPB module, revert to the old way.
                                    this.Write(instrumentHandle, memCollection, block, verify);
                                }
                            }
                            else
                            {
                                // No generic copy is allowed, so the mapped block is written from
                                // the host.
                                this.Write(instrumentHandle, memCollection, block, verify);
                            }
                        }
                    }

                    // Find may return null, and then the state update is skipped. A found block is
                    // marked over its whole length.
                    var ramBlock = memCollection.Find(block);
                    if (ramBlock != null)
                    {
                        // Update EEPROM shadow block
                        ramBlock.UpdateInstrumentState(0, (int)ramBlock.Length, true);
                    }
                }
            }
            else
            {
                // The forced path, including any commit, is handled entirely by the base.
                base.Write(instrumentHandle, memCollection, memtype, ramEepromMap, commit, verify, forceWrite);
            }
        }

        /// <summary>
        /// Writes the specified instrument handle.
        /// </summary>
        /// <param name="instrumentHandle">The instrument handle.</param>
        /// <param name="memCollection">The memory block collection.</param>
        /// <param name="liveMemoryBanks">The live memory banks of the instrument.</param>
        /// <param name="memtype">The memory block type.</param>
        /// <param name="ramEepromMap">The ram eeprom map to determine where the commit should occur.</param>
        /// <param name="commit">True to commit the changes to EEPROM.</param>
        /// <param name="verify">True to verify any changes.</param>
        /// <param name="forceWrite">if set to <c>true</c> [force write].</param>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            // Logs the target, commit and verify flags at Info level before anything is sent.
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - Commit flag: " + commit.ToString());
            m_log.Info("Write - Verify flag: " + verify.ToString());

            // Same flow as the string overload, using MemoryTypeID values and the live memory
            // banks.
            if (!forceWrite)
            {
                this.Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, verify);

                if (commit && ramEepromMap.ContainsKey(memtype) && ramEepromMap.ContainsKey(memtype))
                {
                    // The mapped target block; the same decision chain follows.
                    MemoryTypeID block = ramEepromMap[memtype];

                    // Host-side copy first, as in the string overload.
                    memCollection.Copy(memtype, block);

                    // PECS can't do EEPROM so we fallback to the old mechanism.
                    if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.BLOCK_COPY_SUPPORTED) == 0)
                    {
                        this.Write(instrumentHandle, memCollection, liveMemoryBanks, block, verify);
                    }
                    else
                    {
                        if (this.IsEEPROMReadWriteSupported(block))
                        {
                            // The enum is turned back into its string name, because
                            // SendEEPROMWriteCommand takes a string.
                            this.SendEEPROMWriteCommand(MemoryTypeIDStrings.Instance.EnumToStringMap[block] as string);
                        }
                        else
                        {
                            if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.ALLOW_HOST_GENERIC_BLOCK_COPY) != 0)
                            {
                                try
                                {
                                    // Both ids go through EnumToStringMap, because
                                    // InstrumentMemoryBlockCopy works from names.
                                    this.InstrumentMemoryBlockCopy(memCollection, MemoryTypeIDStrings.Instance.EnumToStringMap[memtype] as string, MemoryTypeIDStrings.Instance.EnumToStringMap[block] as string);
                                }
                                catch (CommunicationsException)
                                {
                                    // If this didn't work we're probably using an old NPB module, revert to the old way.
                                    this.Write(instrumentHandle, memCollection, liveMemoryBanks, block, verify);
                                }
                            }
                            else
                            {
                                this.Write(instrumentHandle, memCollection, liveMemoryBanks, block, verify);
                            }
                        }
                    }

                    // CreateOrFind is used here, where the string overload uses Find.
                    var ramBlock = memCollection.CreateOrFind(block);

                    // The live block set is taken from this.InstrumentHandle, and the state update
                    // passes false for its last argument, unlike the string overload.
                    if (ramBlock != null)
                    {
                        // Update EEPROM shadow block
                        this.InstrumentHandle.GetLiveInstrumentMemoryBlocks(ramBlock).UpdateInstrumentState(ramBlock, 0, ramBlock.Length, false);
                    }
                }
            }
            else
            {
                // Forced writes go straight to the base.
                base.Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, ramEepromMap, commit, verify, forceWrite);
            }
        }

        #endregion

        #region Get

        /// <summary>
        /// Gets the real time data for 100 Series chips
        /// </summary>
        /// <returns>Real time data</returns>
        public override double[] GetDigitalRealTimeData()
        {
            // IOC, CVAD & IFInfo Variables
            int size = 41;

            // The sizes line up with the length checks in ReadRealTimeData. 41 fills slots up to
            // result[40]. 53 adds result[41..52]. 55 also adds result[53] and result[54]. The
            // broadband flag is tested first, so it wins when both flags are set.
            if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.PECS_IOC_BROADBAND_POWER_LEVEL_SUPPORTED) != 0)
            {
                size = 55;
            }
            else if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.IOC_SIGNAL_LEVELS_DOES_NOT_REPORT_EQ) != 0)
            {
                size = 53;
            }

            double[] data = new double[size];
            // The array is passed by ref so the command can fill it in place.
            this.SendCommand(PecsFirmwareCommand.GetRealTimeData, ref data);

            return data;
        }

        /// <summary>
        /// Gets the environment detect flags.
        /// </summary>
        /// <returns>The environmental detect flags.</returns>
        public override IMeasurementData GetEnvironmentDetectFlags()
        {
            // First time through
            if (this.m_RoxoEnvironmentDetectFlags == null)
            {
                // The concrete type is picked only when nothing is cached yet. A later change in
                // CapabilityFlags does not replace the object.
                if ((this.CapabilityFlags & (uint)FirmwareCapabilityFlags.PECS_IOC_BROADBAND_POWER_LEVEL_SUPPORTED) != 0)
                {
                    this.m_RoxoEnvironmentDetectFlags = new Roxo200EnvironmentDetectFlags(this);
                }
                else
                {
                    this.m_RoxoEnvironmentDetectFlags = new Roxo100EnvironmentDetectFlags(this);
                }
            }

            // refresh the data 
            this.m_RoxoEnvironmentDetectFlags.Refresh();

            // Return the data object
            return this.m_RoxoEnvironmentDetectFlags;
        }

        /// <summary>
        /// Gets a Roxo  chip REM Orchestrator. If not supported it returns null.
        /// </summary>
        /// <returns>The Roxo  chip REM Orchestrator. If not supported it returns null.</returns>
        public override IREMOrchestrator GetREMOrchestrator()
        {
            // REM Orchestrator - Some CS112+.
            if (this.IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                // Created on first use and kept while RealEarMeasurement stays supported.
                if (this.m_REMOrchestrator == null)
                {
                    this.m_REMOrchestrator = new Roxo200REMOrchestrator();
                }
            }
            else
            {
                // The cache is cleared when unsupported, so a later supported call builds a new
                // instance.
                this.m_REMOrchestrator = null;
            }

            return this.m_REMOrchestrator;
        }

        #endregion

        #region Tone Generator

        /// <summary>
        /// A factory method used to create an instance of an object that implements
        /// IToneGeneratorCommandData interface.          
        /// </summary>
        /// <returns>An IToneGeneratorCommandData object.</returns>
        public override IToneGeneratorCommandData ToneGeneratorCommandFactory()
        {
            // Returns a new command data object on every call.
            return new Roxo100ToneGenCommandData();
        }

        /// <summary>
        /// Sends the slave command for the tone generator.
        /// </summary>
        /// <param name="commandData">Consult with the instrument being developed for what data format expected for the instrument.</param>
        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {            
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // Slave command 31 with a zero vector. The tone data follows in the same control
            // image.
            this.SSIControlImage.SlaveCommand = 31;
            this.SSIControlImage.DSPVector = 0;            

            // commandData must implement IToneGenDigitalData. The as-cast yields null for any
            // other type, and the next call then throws NullReferenceException.
            IToneGenDigitalData commandDataInfo = commandData as IToneGenDigitalData;  
            // Bytes copied into the control image starting at index 10.
            byte[] ssiDataStream = commandDataInfo.GetSSIDataStream();

            // Number of Bytes of Data
            int dataSize = ssiDataStream.Length;

            // Total Size = Configuration + SSI Control words + Data.
            int controlSize = 8 + dataSize;

            // Now pass the data to the incoming array of bytes.
            Buffer.BlockCopy(ssiDataStream, 0, this.SSIControlImage.Image, 10, dataSize);
            
            // The length passed is 8 + dataSize. Example: a 12-byte stream passes 20. The image
            // has 522 bytes, so a stream longer than 512 makes Buffer.BlockCopy throw before this
            // write.
            this.WriteControlStructure(this.SSIControlImage.Image, controlSize);
            // No WaitForNotBusy follows, so the method returns without waiting for the instrument.
            if (!m_AutoExecuteEnabled)
            {
                this.ProtocolDriver.SendCommand(0x02);
            }            
        }

        /// <summary>
        /// Sends the slave command to stop the tone generator.
        /// </summary>
        public override void StopToneSequence()
        {
            // StopCustomToneSequence is added by ReadSSICapabilites when
            // COMMON_RECEIVER_CHANNELS_SUPPORTED is set.
            if(this.IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
            {
                this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
                // A single raw command stops the sequence, with no control structure written.
                this.ProtocolDriver.SendCommand(0x43);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.StopCustomToneSequence);
            }
        }

        /// <summary>
        /// Plays a tone sequence on the instrument based upon the specified type.
        /// </summary>
        /// <param name="type">The <see cref="ToneSequenceType" /> to generate.</param>
        /// <param name="sequenceArgument">
        /// An optional argument that could be used in place of the <see cref="ToneSequenceType" />.
        /// </param>
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            // Firmware without the 131 Hz flag passes any type below 9 to the base, which ignores
            // sequenceArgument.
            if ((m_CapabilityFlags & (uint)FirmwareCapabilityFlags.PECS_HAS_131Hz_BURST_TONE) == 0)
            {
                if (((int)type >= 9) == false)
                {
                    // Old chips don't allow this tone.
                    base.TriggerBurstToneSequence(type);
                    // Returning here keeps the flag check below from running for these older
                    // chips.
                    return;
                }
            }

            // Without the flag and with a type of 9 or more, neither branch runs and nothing is
            // sent. With the flag, the argument comes from GetRoxoToneType.
            if ((m_CapabilityFlags & (uint)FirmwareCapabilityFlags.PECS_HAS_131Hz_BURST_TONE) != 0)
            {
                int SlaveCommand = this.GetCommandCode(PecsFirmwareCommand.BurstToneSequence);
                int burstType = this.GetRoxoToneType(type);
                this.SendSlaveCommand(SlaveCommand, burstType);
            }
        }

        /// <summary>
        /// Play Single 131 Hz Burst Tone
        /// </summary>
        /// <param name="type">The tone sequence to play</param>
        public override void PlayEventIndicatorDemo(ToneSequenceType type)
        {
            // Forwards with the default null sequence argument, so the same flag and type rules
            // apply.
            this.TriggerBurstToneSequence(type);
        }

        /// <summary>
        /// Initializes the self diagnostics.
        /// </summary>
        public override void InitializeSelfDiagnostics()
        {
            // Sent without a capability check here. ReadSSICapabilites lists it only when
            // ADPT_DYNRNG_SUPPORTED is set.
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsInit);
        }

        /// <summary>
        /// Tests the self diagnostics.
        /// </summary>
        public override void TestSelfDiagnostics()
        {
            // Same as initialization: no local check, and ReadSSICapabilites lists it under
            // ADPT_DYNRNG_SUPPORTED.
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsTest);
        }

        #endregion
    }
}
