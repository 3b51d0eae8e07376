/*
 * Drives an instrument's firmware through a programmer's protocol driver. Commands are built in a
 * shared control buffer, written to the instrument or SURF device address, and replies and status
 * words are read back. Identify decodes the version bytes and reads a capability word, which fills
 * the lists of valid commands, status flags and measurements that later calls check. Memory reads
 * and writes resolve blocks from a definition collection, move data in size-capped chunks, update
 * the live-memory model, and verify by packet read-back or by comparing summed checksums. One
 * object serves the command, measurement and radio interfaces and shares the instrument handle,
 * cached status word and auto-execute flag across them.
 */
using log4net;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.IO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.HardwareProgrammer;
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    [Obfuscation(Exclude=true, ApplyToMembers=false)]
    public partial class RoxoWireless300FirmwareProtocol : FirmwareProtocolBase, IFirmwareProtocol, IRemoteableFirmwareProtocol, IPecsFirmwareProtocol, IFirmwareCommands, IFirmwareMeasurements, IRadioCommands
    {
        /// <summary>
        /// Command list consulted by IsValidCommand. ReadSSICapabilites rebuilds it from the
        /// capability word, and SetMaxCapabilities replaces it with a fixed set; until one of them
        /// runs it holds whatever the field was given elsewhere.
        /// </summary>
        protected List<PecsFirmwareCommand> ValidPECSCommands;
        /// <summary>
        /// Generic command list returned by GetValidCommands; built alongside ValidPECSCommands
        /// from the same capability bits, so the two lists describe the same instrument state.
        /// </summary>
        protected List<FirmwareCommand> ValidCommands;
        /// <summary>
        /// Status flags returned by GetValidStatusFlags; filled by ReadSSICapabilites or
        /// SetMaxCapabilities together with the command lists.
        /// </summary>
        protected List<FirmwareStatusFlag> ValidStatusFlags;
        /// <summary>
        /// Measurements that IsMeasurementSupported reports; GetREMOrchestrator also uses it, so an
        /// empty or stale list changes whether an orchestrator is returned.
        /// </summary>
        protected List<FirmwareMeasurement> ValidMeasurements;
        /// <summary>
        /// Block names for which IsEEPROMReadWriteSupported(string) returns true; during a commit,
        /// a twin block found here is stored by an EEPROM write command instead of having its data
        /// written.
        /// </summary>
        private List<string> ValidReadWriteBlockNames;
        /// <summary>
        /// Enum counterpart of ValidReadWriteBlockNames, used by the MemoryTypeID commit path in
        /// the same way.
        /// </summary>
        private List<MemoryTypeID> ValidReadWriteBlockIDs;
        /// <summary>
        /// Chooses how writes and reads are checked: when true, each written packet is read back
        /// and compared byte by byte; when false, verification compares a summed checksum from the
        /// instrument. ReadSSICapabilites sets it false when capability bit 2 is present.
        /// </summary>
        protected bool m_PacketVerify;
        /// <summary>
        /// Handle whose ProgrammerChannel every instrument call selects before talking to the
        /// driver; set by GetFirmwareCommands, GetMeasurementsFirmware, Identify and the Read
        /// overloads, so the most recent caller's handle wins.
        /// </summary>
        protected InstrumentHandle m_instrumentHandle;
        /// <summary>
        /// Capability word read from the instrument. Its bits gate commands and write paths, for
        /// example 0x8000 for the EEPROM commit paths, 0x4000 for instrument-side block copies,
        /// 0x20000 for address/value writes and 0x4000000 for checksums on NVM data.
        /// </summary>
        protected int m_CapabilityFlags;
        /// <summary>
        /// Last status word read from the instrument, high byte first; CheckLastStatus tests its
        /// bits without new I/O, so it is only as fresh as the last UpdateStatus or SetStatus.
        /// </summary>
        protected int m_LatestStatus;
        /// <summary>
        /// True when the status low byte had bit 4 set; when false, every control-structure write
        /// is followed by driver command 2 to make the instrument act on it.
        /// </summary>
        protected bool m_AutoExecuteEnabled;
        /// <summary>
        /// Device address for instrument memory and commands; write paths compare block device
        /// addresses against this to route data.
        /// </summary>
        protected int _InstrumentAddress;
        /// <summary>
        /// Device address for SURF registers; write paths send blocks with this device address to
        /// WriteSURFRegisters instead of the SSI control structure.
        /// </summary>
        protected int _SURFAddress;
        /// <summary>
        /// Radio capability word from ReadRFCapabilities, first byte high; IsRadioCommandSupported
        /// and IsWirelessActive re-read it before testing bits.
        /// </summary>
        protected int _RadioCommandCapabilities;
        /// <summary>
        /// Measurement wrappers from here down are created on first request by their getter, then
        /// refreshed on each call, so one object of each kind is reused for the life of this
        /// protocol instance.
        /// </summary>
        private Roxo100BroadbandPower m_Roxo100BroadbandPower;
        private Roxo100ChannelInputLevels m_Roxo100ChannelInputLevels;
        private Roxo100ChannelNoiseManagementGains m_Roxo100ChannelNoiseManagementGains;
        private Roxo100DynamicDirectionalMode m_Roxo100DynamicDirectionalMode;
        private Roxo100DSPBandLevels m_Roxo100DSPBandLevels;
        private Roxo100ExpansionActiveFlags m_Roxo100ExpansionActiveFlags;
        private Roxo100EnvironmentDetectFlags m_Roxo100EnvironmentDetectFlags;
        private Roxo100GainVector m_Roxo100GainVector;
        private Roxo100VolumeControlGain m_Roxo100VolumeControlGain;
        private Roxo100ChannelOutputLevels m_Roxo100ChannelOutputLevels;
        /// <summary>
        /// Cached real-ear orchestrator; GetREMOrchestrator creates it once while the measurement
        /// is supported and drops it to null when the list no longer contains that measurement.
        /// </summary>
        private IREMOrchestrator m_REMOrchestrator;
        /// <summary>
        /// Outgoing packet buffer of 522 bytes; command and header fields live at the start and
        /// payload data from offset 10. Every command fills this one buffer, so calls on one
        /// instance must not overlap.
        /// </summary>
        protected Roxo300SSIControl SSIControlImage;
        /// <summary>
        /// Receive buffer of the same size, used for packet read-back, real-time data and command
        /// replies; readers copy out of it before the next call reuses it.
        /// </summary>
        protected Roxo300SSIControl SSIVerifyImage;

        /// <summary>
        /// Writes the first dataLength bytes of theArray as comma-separated hex, for example {0x0A,
        /// 0xFF} becomes "0x0A,FF"; nothing is built unless debug logging is enabled, so calls cost
        /// little otherwise.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string hexText = "";
                for (int i = 0; i < dataLength; i++)
                {
                    hexText = hexText + theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    // Skips the comma after the last byte so the list ends cleanly.
                    if (i != (dataLength - 1))
                    {
                        hexText = hexText + ",";
                    }
                }
                m_log.Debug(sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + "\n\tData -> 0x" + hexText);
            }
        }

        /// <summary>
        /// Hands back this same object as the command interface after storing the handle; because
        /// the measurement and command interfaces share m_instrumentHandle, a later call with
        /// another handle retargets both.
        /// </summary>
        public override IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle != null)
            {
                m_instrumentHandle = instrumentHandle;
                return this;
            }
            throw new InstrumentHandleNullException("RoxoWireless300FirmwareProtocol::GetFirmwareCommands - Instrument handle null");
        }

        /// <summary>
        /// Mirror of GetFirmwareCommands for measurements; a null handle throws before any state
        /// changes.
        /// </summary>
        public override IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle != null)
            {
                m_instrumentHandle = instrumentHandle;
                return this;
            }
            throw new InstrumentHandleNullException("RoxoWireless300FirmwareProtocol::GetMeasurementsFirmware - Instrument handle null");
        }

        /// <summary>
        /// Caches the programmer's active protocol driver at this moment; later calls keep using
        /// this driver object and only switch channels on the programmer.
        /// </summary>
        public override void SetProgrammer(IProgrammer programmer)
        {
            m_Programmer = programmer;
            m_ProtocolDriver = Programmer.GetActiveProtocolDriver();
        }

        /// <summary>
        /// Selects the channel and reads a fresh status word before testing the bit, so the result
        /// reflects the instrument now and updates the cache as a side effect.
        /// </summary>
        public override bool GetStatus(ulong programmerChannel, InstrumentStatus statusType)
        {
            Programmer.SetActiveChannel(programmerChannel);
            return TestStatus(statusType);
        }

        /// <summary>
        /// Tests the cached status word with no I/O; returns stale data if nothing has refreshed
        /// it.
        /// </summary>
        public override bool GetLastStatus(InstrumentStatus statusType)
        {
            return CheckLastStatus(statusType);
        }

        /// <summary>
        /// Builds a new handle for the channel, stores it as the current handle before any I/O so
        /// the following reads target the right channel, then decodes the four identity bytes into
        /// the firmware config.
        /// </summary>
        public override InstrumentHandle Identify(ulong programmerChannel)
        {
            InstrumentHandle handle = new InstrumentHandle();
            handle.Programmer = Programmer.Handle;
            handle.ProgrammerChannel = programmerChannel;
            Zenrovio.Hia.Engineering.Firmware.FirmwareConfig config2 = new Zenrovio.Hia.Engineering.Firmware.FirmwareConfig();
            handle.FirmwareConfig = config2;
            m_instrumentHandle = handle;
            // Four bytes come from driver command 3 followed by a read at address 10; the decoding
            // below assumes all four are present.
            byte[] dataStream = ReadInstrumentInfo(programmerChannel);
            // Example: bytes {0x12, 0xA5, 0x03, 0x47} give PlatformID 18, PlatformVersion (0xA5 &
            // 0xE0) >> 5 = 5, FirmwareID 0xA5 & 0x1F = 5, FittingBreakingVersion (3 << 4) + (0x40
            // >> 4) = 52 and FittingCompatibleVersion 0x47 & 15 = 7.
            config2.PlatformID = dataStream[0];
            config2.PlatformVersion = (dataStream[1] & 0xE0) >> 5;
            config2.FirmwareID = dataStream[1] & 0x1F;
            config2.FittingBreakingVersion = (dataStream[2] << 4) + ((dataStream[3] & 0xF0) >> 4);
            config2.FittingCompatibleVersion = dataStream[3] & 15;
            m_log.Info("RoxoWireless300FirmwareProtocol.Identify - programmerChannel : " + programmerChannel.ToString(CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.Identify - Platform ID       : " + config2.PlatformID.ToString(CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.Identify - Platform Version  : " + config2.PlatformVersion.ToString(CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.Identify - Firmware ID       : " + config2.FirmwareID.ToString(CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.Identify - FW Break Version  : " + config2.FittingBreakingVersion.ToString(CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.Identify - FW Compat Version : " + config2.FittingCompatibleVersion.ToString(CultureInfo.InvariantCulture));
            // The mode check asks the programmer's current active driver, while the address and
            // command go to the driver cached by SetProgrammer.
            IProtocolDriver activeDriver = m_Programmer.GetActiveProtocolDriver();
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            // When the driver supports auto-execute, driver command 0x40 is sent and a status read
            // follows, which refreshes m_AutoExecuteEnabled from the instrument before
            // capabilities are read; both branches then read capabilities.
            bool autoExecuteSupported = activeDriver.IsModeSupported(SSI_Modes.SSI_AutoExecute);
            if (autoExecuteSupported)
            {
                m_ProtocolDriver.SendCommand(0x40);
                TestStatus(InstrumentStatus.AutoExecuteEnabled);
                ReadSSICapabilites(programmerChannel);
                return handle;
            }
            ReadSSICapabilites(programmerChannel);
            return handle;
        }

        /// <summary>
        /// Casts the generic command to int and accepts it only if that number is a defined
        /// PecsFirmwareCommand and is in the capability-derived list; any other value returns false
        /// rather than throwing.
        /// </summary>
        public override bool IsValidCommand(InstrumentCommand commandType)
        {
            bool isValid = false;
            if (Enum.IsDefined(typeof(PecsFirmwareCommand), (int) commandType))
            {
                PecsFirmwareCommand item = (PecsFirmwareCommand) commandType;
                isValid = ValidPECSCommands.Contains(item);
            }
            return isValid;
        }

        /// <summary>
        /// Reads each block the definition marks as critical, one after another; a failure on one
        /// block throws and leaves later blocks unread.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool WithVerify)
        {
            MemoryTypeID[] criticalMemoryBlocks = firmwareDef.GetCriticalMemoryBlocks();
            foreach (MemoryTypeID id in criticalMemoryBlocks)
            {
                Read(instrumentHandle, firmwareDef.MemoryBlockCollection, id, WithVerify);
            }
        }

        /// <summary>
        /// Adapts a firmware-data object to the collection-based overload below.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool WithVerify)
        {
            m_log.Debug("RoxoWireless300FirmwareProtocol.Read(InstrumentHandle, FirmwareDefinition, MemoryTypeID, WithVerify)");
            Read(instrumentHandle, firmwareDef.MemoryBlockCollection, memtype, WithVerify);
        }

        /// <summary>
        /// Adapts a full definition to the string-named overload, reading from its MemoryBlocks
        /// collection.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memoryName, bool WithVerify)
        {
            m_log.Debug("RoxoWireless300FirmwareProtocol.Read(InstrumentHandle, FirmwareDefinition, memoryName, WithVerify)");
            Read(instrumentHandle, firmwareDef.MemoryBlocks, memoryName, WithVerify);
        }

        /// <summary>
        /// Reads a whole block chosen by enum. Blocks at device address 0x45 are read as SURF
        /// registers from 0; blocks at 0x40 go through ReadMemoryRange; blocks with any other
        /// device address are logged and nothing is read.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype, bool WithVerify)
        {
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - InstrumentHandle: " + instrumentHandle);
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - MemTypeId to read on channel " + instrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ": " + memtype);
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - Verify is : " + (WithVerify ? "On" : "Off"));
            m_instrumentHandle = instrumentHandle;
            
            var memColl = memoryBlocks;
            // The SSI control block is passed to ReadMemoryRange so the packets sent and data
            // received are mirrored into it; a missing control block is allowed there.
            var SSIControl = memColl.CreateOrFind(MemoryTypeID.SSI_CONTROL);
            var targetBlock = memColl.CreateOrFind(memtype);
            // A null block throws before any I/O, so the handle change above is the only side
            // effect on failure.
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("RoxoWireless300FirmwareProtocol.Read() Target Memory Block not found. " + memtype);
            }
            // These branches compare with the fixed values 0x45 and 0x40 rather than the
            // _SURFAddress and _InstrumentAddress fields used by the write paths.
            if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x45)
            {
                int targetAddress = 0;
                // SURF reads use the block length in bytes; with Length 8 the log shows registers
                // 0 through 7.
                int length = Convert.ToInt32(targetBlock.Length, CultureInfo.InvariantCulture);
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "RoxoWireless300FirmwareProtocol.Read - SURF Registers {0} through {1}", new object[] { targetAddress, (targetAddress + length) - 1 }));
                ReadSURFRegisters(targetBlock, targetAddress, length);
            }
            else
            {
                uint instrumentAddress;
                if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x40)
                {
                    m_log.Info("RoxoWireless300FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure): " + targetBlock.Length.ToString("X4", CultureInfo.InvariantCulture));
                    int length = targetBlock.Length;
                    // For 16-bit blocks the byte length is halved to a word count, for example
                    // Length 0x40 becomes 0x20 words; 8-bit blocks keep the byte count.
                    if (targetBlock.MemoryBlockSpecification.BitsPerWord == 0x10)
                    {
                        length = targetBlock.Length / 2;
                    }
                    instrumentAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress;
                    m_log.Info("RoxoWireless300FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr): " + instrumentAddress.ToString("X4", CultureInfo.InvariantCulture));
                    // Block offset 0 starts the transfer at the first byte of the block; the
                    // target address is the block's base address on the instrument.
                    ReadMemoryRange(targetBlock, instrumentAddress, 0, length, SSIControl, WithVerify);
                }
            }
        }

        /// <summary>
        /// String-named form of the whole-block read. It looks blocks up with Find, which does not
        /// create them, so an unknown name throws immediately.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype, bool WithVerify)
        {
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - InstrumentHandle: " + instrumentHandle);
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - MemTypeId to read on channel " + instrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ": " + memtype);
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - Verify is : " + (WithVerify ? "On" : "Off"));
            m_instrumentHandle = instrumentHandle;

            MemoryBlockCollection memColl = memoryBlocks; 
            MemoryBlockDefinition SSIControl = memColl.Find(MemoryTypeID.SSI_CONTROL);
            
            MemoryBlockDefinition targetBlock = memColl.Find(memtype);
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("RoxoWireless300FirmwareProtocol.Read() Target Memory Block not found. " + memtype);
            }
            // Routing matches the enum overload: 0x45 reads SURF registers, 0x40 reads instrument
            // memory, other device addresses read nothing.
            if (targetBlock.DeviceAddress == 0x45)
            {
                int targetAddress = 0;
                int length = Convert.ToInt32(targetBlock.Length, CultureInfo.InvariantCulture);
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "RoxoWireless300FirmwareProtocol.Read - SURF Registers {0} through {1}", new object[] { targetAddress, (targetAddress + length) - 1 }));
                ReadSURFRegisters(targetBlock, targetAddress, length);
            }
            else
            {
                uint instrumentAddress;
                if (targetBlock.DeviceAddress == 0x40)
                {
                    m_log.Info("RoxoWireless300FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure): " + targetBlock.Length.ToString("X4", CultureInfo.InvariantCulture));
                    int length = (int)targetBlock.Length;
                    // Same halving as the enum form, done on the definition's unsigned Length and
                    // cast back to int.
                    if (targetBlock.BitsPerWord == 0x10)
                    {
                        length = (int)(targetBlock.Length / 2);
                    }
                    instrumentAddress = targetBlock.BaseInstrumentAddress;
                    m_log.Info("RoxoWireless300FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr): " + instrumentAddress.ToString("X4", CultureInfo.InvariantCulture));
                    ReadMemoryRange(targetBlock, instrumentAddress, 0, length, SSIControl, WithVerify);
                }
            }
        }

        /// <summary>
        /// Reads part of a block. The range start and length are turned into effective word
        /// positions by the block, so the range may be given in the block's own units.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool WithVerify)
        {
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - InstrumentHandle                    : " + instrumentHandle);
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - MemTypeId containing range          : " + memRange.MemoryTypeName);
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - MemRange to be read (start address) : " + memRange.StartAddress.ToString("X4", CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - MemRange to be read (length)        : " + memRange.Length.ToString("X4", CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.Read - Verify is                           : " + (WithVerify ? "On" : "Off"));
            m_instrumentHandle = instrumentHandle;
            
            var memColl = firmwareDef.MemoryBlockCollection;
            var SSIControl = memColl.CreateOrFind(MemoryTypeID.SSI_CONTROL);
            var targetBlock = memColl.CreateOrFind(memRange.MemoryTypeID);
            if (targetBlock == null)
            {
                m_log.Debug("RoxoWireless300FirmwareProtocol.Read -Target Memory Block not found. " + memRange.MemoryTypeName);
                throw new MemoryTypeIDInvalidException("RoxoWireless300FirmwareProtocol:Read() Target Memory Block not found. " + memRange.MemoryTypeName);
            }
            if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x45)
            {
                // For SURF registers the effective start is used directly as the register offset,
                // and the length comes in words from the block.
                uint rangeEffectiveStart = targetBlock.GetRangeEffectiveStart(memRange);
                int targetAddress = Convert.ToInt32(rangeEffectiveStart, CultureInfo.InvariantCulture);
                int length = Convert.ToInt32(targetBlock.GetRangeLengthInWords(memRange), CultureInfo.InvariantCulture);
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "RoxoWireless300FirmwareProtocol.Read - SURF Registers {0} through {1}", new object[] { targetAddress, (targetAddress + length) - 1 }));
                ReadSURFRegisters(targetBlock, targetAddress, length);
            }
            else
            {
                uint instrumentAddress;
                if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x40)
                {
                    m_log.Info("RoxoWireless300FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure) : " + targetBlock.Length.ToString("X4", CultureInfo.InvariantCulture));
                    int length = (int)targetBlock.GetRangeLengthInWords(memRange);
                    // The instrument address is word based: base 0x1000 with an effective start of
                    // 0x10 gives 0x1010.
                    instrumentAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + targetBlock.GetRangeEffectiveStart(memRange);
                    m_log.Info("RoxoWireless300FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr)  : " + instrumentAddress.ToString("X4", CultureInfo.InvariantCulture));
                    // The buffer offset is in bytes, so word starts are scaled by bytes per word;
                    // a 16-bit block with start 0x10 gives offset 0x20, while 8-bit blocks keep
                    // the start unchanged.
                    int blockOffset = (int)targetBlock.GetRangeEffectiveStart(memRange);
                    if (targetBlock.MemoryBlockSpecification.BitsPerWord > 8)
                    {
                        blockOffset *= targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
                    }
                    m_log.Info("RoxoWireless300FirmwareProtocol.Read - block address (byte address within the memblock)        : " + blockOffset.ToString("X4", CultureInfo.InvariantCulture));
                    ReadMemoryRange(targetBlock, instrumentAddress, blockOffset, length, SSIControl, WithVerify);
                }
            }
        }

        /// <summary>
        /// Checks a whole block by building a range from word 0 over BufferLengthInWords words and
        /// comparing checksums; returns false without I/O when the collection yields no block.
        /// </summary>
        public override bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memtype, bool throwOnChecksumFailure = true)
        {
            bool result = false;
            InstrumentHandle = instrumentHandle;
            IMemoryBlockData memoryBlock = memCollection.CreateOrFind(memtype);
            if (memoryBlock != null)
            {
                MemoryRange rangeDescriptor = new MemoryRange();
                rangeDescriptor.MemoryTypeName = memoryBlock.MemoryBlockSpecification.MemoryName;
                rangeDescriptor.StartAddress = 0u;
                rangeDescriptor.Length = (uint)memoryBlock.MemoryBlockSpecification.BufferLengthInWords;
                result = VerifyMemoryRangeChecksum(memoryBlock, rangeDescriptor, throwOnChecksumFailure);
            }

            return result;
        }

        /// <summary>
        /// Range form of the checksum check; a null block returns false here, while the protected
        /// overload below throws for null.
        /// </summary>
        public override bool VerifyMemoryRangeChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange range, bool throwOnChecksumFailure = true)
        {
            bool result = false;
            InstrumentHandle = instrumentHandle;
            IMemoryBlockData memoryBlock = memCollection.CreateOrFind(range.MemoryTypeID);
            if(memoryBlock != null)
            {
                result = VerifyMemoryRangeChecksum(memoryBlock, range, throwOnChecksumFailure);
            }

            return result;
        }

        /// <summary>
        /// Sums the block's local bytes over the range and compares with the instrument's checksum
        /// for the same range; a mismatch throws IOIntegrityException unless throwOnChecksumFailure
        /// is false, in which case it returns false.
        /// </summary>
        protected bool VerifyMemoryRangeChecksum(IMemoryBlockData targetBlock, MemoryRange range, bool throwOnChecksumFailure = true)
        {
            if (targetBlock == null)
            {
                m_log.Debug("RoxoWireless300FirmwareProtocol.VerifyMemoryRangeChecksum - Target Memory Block not found. " + range.MemoryTypeName);
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:VerifyMemoryBlockChecksum() Target Memory Block not found - " + range.MemoryTypeName);
            }
            // The local sum comes first and needs no I/O; the instrument read follows and waits
            // for the instrument to be idle.
            int calculatedChecksum = CalcMemoryBlockChecksum(targetBlock, range);

            int instrumentChecksum = ReadMemoryRangeChecksum(targetBlock, range);
            m_log.Info("RoxoWireless300FirmwareProtocol.VerifyMemoryBlockChecksum - calculated checksum   : " + calculatedChecksum.ToString("X4", CultureInfo.InvariantCulture));
            m_log.Info("RoxoWireless300FirmwareProtocol.VerifyMemoryBlockChecksum - instrument's checksum : " + instrumentChecksum.ToString("X4", CultureInfo.InvariantCulture));

            bool match = true;
            if (instrumentChecksum != calculatedChecksum)
            {
                match = false;
                m_log.Debug("RoxoWireless300FirmwareProtocol.VerifyMemoryBlockChecksum - Memory block checksum verification failed for " + range.MemoryTypeName);
                if (throwOnChecksumFailure)
                {
                    throw new IOIntegrityException("RoxoWireless300FirmwareProtocol.VerifyMemoryBlockChecksum - Memory block checksum verification failed for " + range.MemoryTypeName + " PC = " + calculatedChecksum.ToString("X4", CultureInfo.InvariantCulture) + " Instrument = " + instrumentChecksum.ToString("X4", CultureInfo.InvariantCulture), null);
                }
            }

            return match;

        }

        /// <summary>
        /// Writes the definition's critical blocks one by one. A block is written when its own data
        /// changed or, during commit, when its EEPROM twin changed after the RAM data was copied
        /// into it.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool commit, bool verify)
        {
            MemoryTypeID[] criticalMemoryBlocks = firmwareDef.GetCriticalMemoryBlocks();
            foreach (MemoryTypeID memtype in criticalMemoryBlocks)
            {
                MemoryBlockDefinition definition = firmwareDef.MemoryBlocks.Find(memtype);
                // Both flags start false for each block, so an unmodified block whose twin is also
                // unchanged is skipped entirely.
                bool forceWrite = false;
                bool twinModified = false;
                if ((definition != null) && definition.IsDataModified)
                {
                    forceWrite = true;
                }
                m_log.Info("Write - MemBlockId " + memtype.ToString() + " is modified: " + forceWrite.ToString());
                // Commit copies the RAM block's local data into its mapped twin before testing
                // whether the twin changed, so a changed RAM block usually marks its twin changed
                // as well.
                if (commit && (firmwareDef.RamEepromMap.ContainsKey(memtype) && firmwareDef.RamEepromMap.ContainsKey(memtype)))
                {
                    // The twin ID comes from the specification's map, while the key check above
                    // uses the definition's RamEepromMap; both must contain the block for this
                    // lookup to succeed.
                    MemoryTypeID memoryType = firmwareDef.FirmwareSpecification.RamEepromSpecification[memtype];
                    firmwareDef.MemoryBlockCollection.Copy(memtype, memoryType);
                    MemoryBlockDefinition twinDefinition = firmwareDef.MemoryBlocks.Find(memoryType);
                    // The twinDefinition lookup has no null check. The EEPROM twin named by the
                    // specification must exist in MemoryBlocks, or this line throws
                    // NullReferenceException.
                    twinModified = twinDefinition.IsDataModified;
                }
                if (forceWrite || twinModified)
                {
                    // twinModified is passed as the commit argument, so only blocks whose twin actually
                    // changed get committed. Blocks that were only modified are written without
                    // commit.
                    Write(instrumentHandle, firmwareDef, memtype, twinModified, verify, false);
                }
            }
        }

        /// <summary>
        /// Resolves the live memory banks for this firmware data from the handle and forwards to
        /// the full write overload with the specification's RAM-to-EEPROM map.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false)
        {
            Write(instrumentHandle, firmwareDef.MemoryBlockCollection, instrumentHandle.GetLiveInstrumentMemoryBlocks(firmwareDef), memtype, firmwareDef.FirmwareSpecification.RamEepromSpecification, commit, verify, forceWrite);
        }

        /// <summary>
        /// Writes one range: SURF blocks through WriteSURFRegisters, instrument blocks through
        /// WriteRange. It then records the range in the live-memory state whichever path ran, so a
        /// block on another device address is marked although nothing was sent.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool verify)
        {
            InstrumentHandle = instrumentHandle;
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle);
            m_log.Info("Write - MemoryRange to be written to: " + memRange.StartAddress.ToString(CultureInfo.InvariantCulture));
            m_log.Info("Write - Length of MemoryRange: " + memRange.Length.ToString("X4", CultureInfo.InvariantCulture));
            var memColl = firmwareDef.MemoryBlockCollection;
            var targetBlock = memColl.CreateOrFind(memRange.MemoryTypeID);
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("RoxoWireless300FirmwareProtocol:Write() Target Memory Block not found - " + memRange.MemoryTypeName);
            }
            // SURF writes take the range start and length as register offset and count, converted
            // to int; values above int.MaxValue throw OverflowException.
            if (targetBlock.MemoryBlockSpecification.DeviceAddress == _SURFAddress)
            {
                WriteSURFRegisters(targetBlock, Convert.ToInt32(memRange.StartAddress), Convert.ToInt32(memRange.Length));
            }
            else if (targetBlock.MemoryBlockSpecification.DeviceAddress == _InstrumentAddress)
            {
                WriteRange(targetBlock, memRange);
            }
            base.InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock).UpdateInstrumentState(targetBlock, memRange, false);
        }

        /// <summary>
        /// Writes a RAM block and, when committing and a twin is mapped, stores the data in the
        /// twin. The non-forced path picks how the twin reaches non-volatile storage from the
        /// capability word; the forced path always writes the twin's full data.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            if (!forceWrite)
            {
                // The RAM block itself is written first in both paths, so a commit never stores a
                // twin before the RAM contents are on the instrument.
                Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, verify, false);
                if (commit && ramEepromMap.ContainsKey(memtype))
                {
                    MemoryTypeID id = ramEepromMap[memtype];
                    // The local twin is updated before the instrument is told to store it, so the
                    // live-state update and any direct twin write use the RAM data.
                    memCollection.Copy(memtype, id);
                    // Without capability bit 0x8000 the twin's data is written directly like any
                    // other block.
                    if ((CapabilityFlags & 0x8000) == 0)
                    {
                        Write(instrumentHandle, memCollection, liveMemoryBanks, id, verify, false);
                    }
                    else if (IsEEPROMReadWriteSupported(id))
                    {
                        SendEEPROMWriteCommand(id);
                    }
                    else if ((CapabilityFlags & 0x4000) != 0)
                    {
                        try
                        {
                            InstrumentMemoryBlockCopy(memCollection, memtype, id);
                        }
                        catch (CommunicationsException)
                        {
                            Write(instrumentHandle, memCollection, liveMemoryBanks, id, verify, false);
                        }
                    }
                    else
                    {
                        Write(instrumentHandle, memCollection, liveMemoryBanks, id, verify, false);
                    }
                    // Marks the twin's full length in the live-memory state after whichever path
                    // ran, passing true as the last argument, unlike the plain block writes which
                    // pass false.
                    IMemoryBlockData targetBlock = memCollection.CreateOrFind(id);
                    if (targetBlock != null)
                    {
                        liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, targetBlock.Length, true);
                    }
                }
            }
            else
            {
                // Forced mode writes the complete block with WriteBlockForced and then the
                // complete twin, skipping the capability-based shortcuts.
                Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, verify, forceWrite);
                if (commit && ramEepromMap.ContainsKey(memtype))
                {
                    MemoryTypeID id = ramEepromMap[memtype];
                    memCollection.Copy(memtype, id);
                    Write(instrumentHandle, memCollection, liveMemoryBanks, id, verify, forceWrite);
                }
            }
        }

        /// <summary>
        /// Converts the enum to its registered name and forwards to the string overload; an ID
        /// missing from the name map makes the cast produce null and the later lookup throw.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            string memoryTypeName = (string) MemoryTypeIDStrings.Instance.EnumToStringMap[memtype];
            Write(instrumentHandle, memCollection, memoryTypeName, ramEepromMap, commit, verify, forceWrite);
        }

        /// <summary>
        /// String-keyed twin of the IMemoryBlockMap overload with the same order: write RAM, copy
        /// to twin, store the twin by direct write, EEPROM command or instrument copy, then mark
        /// the twin's instrument state.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            if (!forceWrite)
            {
                Write(instrumentHandle, memCollection, memtype, verify, false);
                if (commit && ramEepromMap.ContainsKey(memtype))
                {
                    string twinMemoryType = ramEepromMap[memtype];
                    memCollection.Copy(memtype, twinMemoryType);
                    if ((CapabilityFlags & 0x8000) == 0)
                    {
                        Write(instrumentHandle, memCollection, twinMemoryType, verify, false);
                    }
                    else if (IsEEPROMReadWriteSupported(twinMemoryType))
                    {
                        SendEEPROMWriteCommand(twinMemoryType);
                    }
                    else if ((CapabilityFlags & 0x4000) != 0)
                    {
                        try
                        {
                            InstrumentMemoryBlockCopy(memCollection, memtype, twinMemoryType);
                        }
                        catch (CommunicationsException)
                        {
                            Write(instrumentHandle, memCollection, twinMemoryType, verify, false);
                        }
                    }
                    else
                    {
                        Write(instrumentHandle, memCollection, twinMemoryType, verify, false);
                    }
                    // Marks the twin over its whole Length through the definition itself, since
                    // this overload has no separate live-memory collection.
                    MemoryBlockDefinition definition = memCollection.Find(twinMemoryType);
                    if (definition != null)
                    {
                        definition.UpdateInstrumentState(0, (int) definition.Length, true);
                    }
                }
            }
            else
            {
                Write(instrumentHandle, memCollection, memtype, verify, forceWrite);
                if (commit && ramEepromMap.ContainsKey(memtype))
                {
                    string twinMemoryType = ramEepromMap[memtype];
                    memCollection.Copy(memtype, twinMemoryType);
                    Write(instrumentHandle, memCollection, twinMemoryType, verify, forceWrite);
                }
            }
        }

        /// <summary>
        /// Writes several ranges in order. Instrument ranges are checksum-checked right after their
        /// own write when verify is set, so a failure throws before later ranges are sent; SURF
        /// ranges are written without verification.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange[] memoryRanges, bool verify, bool forceWrite)
        {
            foreach (MemoryRange range in memoryRanges)
            {
                var targetBlock = memCollection.CreateOrFind(range.MemoryTypeID);
                // The block returned for the range is used without a null check, so every range
                // must name a block the collection can produce.
                if (targetBlock.MemoryBlockSpecification.DeviceAddress == _SURFAddress)
                {
                    WriteSURFRegisters(targetBlock, Convert.ToInt32(range.StartAddress), Convert.ToInt32(range.Length));
                }
                else if (targetBlock.MemoryBlockSpecification.DeviceAddress == _InstrumentAddress)
                {
                    WriteRange(targetBlock, range);
                    if (verify)
                    {
                        bool rangeVerified = VerifyMemoryRangeChecksum(targetBlock, range);
                        if (!rangeVerified)
                        {
                            throw new IOIntegrityException("Failed to verify the checksum of the range: " + range);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Starts DSP processing through EnableDSPProcessing, which does nothing if the DSP is
        /// already running.
        /// </summary>
        public override void StartDSP()
        {
            EnableDSPProcessing(true);
        }

        /// <summary>
        /// Stops DSP processing; like StartDSP it first checks the live DSP status bit.
        /// </summary>
        public override void StopDSP()
        {
            EnableDSPProcessing(false);
        }

        /// <summary>
        /// Compares the requested state with a fresh DSPEnabled reading and returns with no further
        /// I/O when they match. Otherwise it checks the connection and command support, then sends
        /// slave command 7 with vector 1 or 0.
        /// </summary>
        private void EnableDSPProcessing(bool enable)
        {
            // The status read happens before the connection check, so a disconnected instrument
            // fails inside GetStatus rather than with the message below.
            if (enable != GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.DSPEnabled))
            {
                if ((Programmer == null) || !Programmer.IsInstrumentConnected(m_instrumentHandle.ProgrammerChannel))
                {
                    throw new EngineeringException("Instrument is not connected.");
                }
                // StartDSP and StopDSP are tested as generic commands mapped onto the PECS list;
                // without capability bit 0x40000 neither is listed and this throws.
                if (IsValidCommand(enable ? InstrumentCommand.StartDSP : InstrumentCommand.StopDSP))
                {
                    Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                    m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                    WaitForNotBusy();
                    // A two-byte write carries just the command and vector fields from offset 2;
                    // any payload bytes left in the buffer from earlier commands are not sent.
                    SSIControlImage.SlaveCommand = 7;
                    SSIControlImage.DSPVector = enable ? 1 : 0;
                    WriteControlStructure(SSIControlImage.Image, 2);
                    if (!m_AutoExecuteEnabled)
                    {
                        m_ProtocolDriver.SendCommand(2);
                    }
                }
                else
                {
                    throw new EngineeringException("DSPEnable are not supported.");
                }
            }
        }
        /// <summary>
        /// Asks the instrument whether its EEPROM image can boot. With the VerifyEEPROM command it
        /// sends slave command 4, waits 2.5 seconds and returns the EEPROMBootable bit; otherwise
        /// it runs a downloaded verify module and treats a zero result as success.
        /// </summary>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwDef)
        {
            if ((Programmer == null) || !Programmer.IsInstrumentConnected(m_instrumentHandle.ProgrammerChannel))
            {
                throw new EngineeringException("Instrument is not connected.");
            }
            if (IsValidCommand(InstrumentCommand.VerifyEEPROM))
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = 4;
                SSIControlImage.DSPVector = 0;
                WriteControlStructure(SSIControlImage.Image, 2);
                if (!m_AutoExecuteEnabled)
                {
                    m_ProtocolDriver.SendCommand(2);
                }
                // 0x9C4 is 2500 ms, a fixed wait before the bootable bit is read; GetStatus reads
                // a fresh status word afterwards.
                System.Threading.Thread.Sleep(0x9c4);
                return GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.EEPROMBootable);
            }
            // Any non-zero result code from the verify module throws, so reaching the return below
            // means the module reported zero.
            if (DownloadAndExecuteVerifyModule(m_log, m_instrumentHandle, fwDef) != 0)
            {
                throw new Zenrovio.Hia.Engineering.EngineeringException("Verify module execution failed");
            }

            return true;
        }


        /// <summary>
        /// Loads the verify program named by the firmware configuration, stops the DSP, writes each
        /// code range into instrument memory with verification, runs it as a subprogram, waits for
        /// idle and returns the word it leaves at XRAM address 0x15.
        /// </summary>
        private VMResultCodes DownloadAndExecuteVerifyModule()
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug("DownloadVerifyModule - ENTER");
            }
            // Download the verify code
            ConsumerApplicationType theConsumerAppType = ConsumerApplicationType.FittingApplication;
            // The consumer application type defaults to the fitting application; a config value
            // must match an enum name exactly or Enum.Parse throws.
            if (ConfigurationManager.AppSettings["ConsumerAppType"] != null)
            {
                theConsumerAppType = (ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]);
            }
            // A fresh definition is built from the current handle's firmware config, so Identify
            // must have run to fill that config.
            FirmwareDefinition definition = FirmwareDefinitionBuilder.CreateFirmwareDefinition(theConsumerAppType, m_instrumentHandle.FirmwareConfig);
            // A definition with no verify firmware entry throws ArgumentNullException before
            // anything is sent to the instrument.
            if (definition.ConfigFileEntry.VerifyFirmware == null)
            {
                throw new ArgumentNullException("Verify EEPROM not supported");
            }
            RCoreObjectFile file = new RCoreObjectFile(FirmwareConfigLoader.GetFWDefFile(definition.ConfigFileEntry.VerifyFirmware));
            file.Load();
            // Stop the DSP before downloading
            if (m_log.IsInfoEnabled)
            {
                m_log.Info("DownloadVerifyModule - Stop the DSP");
            }
            // The DSP is stopped before code is written so the download does not overwrite memory
            // in use; StopDSP does nothing if it is already stopped.
            StopDSP();
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug("DownloadVerifyModule - Download the code");
            }
            // For each range, words are copied into the matching block definition starting at the
            // range's word address, then that range alone is written with verify on.
            for (int i = 0; i < file.RangeCollection.Count; i++)
            {
                RCoreObjectRange range = file.RangeCollection[i];
                MemoryBlockDefinition blockDefinition = definition.MemoryBlocks.Find(range.MemoryTypeID);
                uint wordAddress = range.StartAddress;
                if (m_log.IsInfoEnabled)
                {
                    m_log.Info("DownloadVerifyModule - Download Address -> " + range.StartAddress + " Length -> " + range.LengthInWords);
                }
                // Example: a range at word 0x200 with three words fills addresses 0x200, 0x201 and
                // 0x202 in the block before the write.
                for (int j = 0; j < range.LengthInWords; j++)
                {
                    blockDefinition.Data(wordAddress, (ulong)range.Data[j]);
                    wordAddress++;
                }
                Write(m_instrumentHandle, definition, range.Range, true);
            }
            if (m_log.IsInfoEnabled)
            {
                m_log.Info("DownloadVerifyModule - Succeeded.");
            }

            // Execute the verify code
            ExecuteSubProgram(file.SubProgramEntryPoint);
            WaitForNotBusy();

            // Read back the result
            MemoryRange resultRange = new MemoryRange();
            // The result is one word at XRAM address 0x15, read without verification and then
            // taken from the local block the read filled.
            resultRange.StartAddress = 0x15;
            resultRange.Length = 1;
            resultRange.MemoryTypeName = "XRAM";
            Read(m_instrumentHandle, definition, resultRange, false);
            // The raw word is cast to VMResultCodes without range checking, so an unexpected value
            // yields an undefined enum value rather than an error.
            VMResultCodes codes = (VMResultCodes) definition.MemoryBlocks.Find(MemoryTypeID.XRAM).Data(resultRange.StartAddress);
            return codes;
        }

        /// <summary>
        /// Starts execution at a 16-bit entry point using slave command 8; the address goes
        /// big-endian into the payload at offset 10, so 0x1234 becomes bytes 0x12, 0x34 and the
        /// message is 10 bytes long.
        /// </summary>
        public override void ExecuteSubProgram(uint subProgramEntryPoint)
        {
            if ((Programmer == null) || !Programmer.IsInstrumentConnected(m_instrumentHandle.ProgrammerChannel))
            {
                throw new EngineeringException("Instrument is not connected.");
            }
            if (IsValidCommand(InstrumentCommand.CallSubProgram))
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = 8;
                SSIControlImage.DSPVector = 0;
                byte[] entryPointBytes = new byte[2];
                // Only the low 16 bits of the entry point are sent; higher bits are masked off.
                entryPointBytes[0] = Convert.ToByte((subProgramEntryPoint >> 8) & 0xff);
                entryPointBytes[1] = Convert.ToByte((subProgramEntryPoint) & 0xff);
                Array.Copy(entryPointBytes, 0, SSIControlImage.Image, 10, entryPointBytes.Length);
                WriteControlStructure(SSIControlImage.Image, 8 + entryPointBytes.Length);
                if (!m_AutoExecuteEnabled)
                {
                    m_ProtocolDriver.SendCommand(2);
                }
            }
            else
            {
                throw new EngineeringException("ExecuteSubProgram is not supported.");
            }
        }

        /// <summary>
        /// Returns a new orchestrator on every call; nothing is cached or tied to this protocol's
        /// state.
        /// </summary>
        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            return new FBCInitializationOrchestrator();
        }

        /// <summary>
        /// Returns the cached real-ear orchestrator when the capability list allows it; a later
        /// call after capabilities change to exclude it returns null and drops the cache.
        /// </summary>
        public override IREMOrchestrator GetREMOrchestrator()
        {
            if (IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                if (m_REMOrchestrator == null)
                {
                    m_REMOrchestrator = new Roxo200REMOrchestrator();
                }
            }
            else
            {
                m_REMOrchestrator = null;
            }
            return m_REMOrchestrator;
        }

        /// <summary>
        /// Sends a command with no payload: the command code and DSP vector come from the lookup
        /// tables and SendSlaveCommand does the channel, address, busy wait and execute steps.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType)
        {
            if (m_instrumentHandle != null)
            {
                int commandCode = GetCommandCode(CommandType);
                int dspVector = GetDSPVector(CommandType);
                SendSlaveCommand(commandCode, dspVector);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Sends a two-byte command and reads its reply in one driver exchange. The reply length
        /// comes from GetCommandResultLength, for example 0x20 bytes for GetGainVector, and
        /// unlisted commands return an empty array.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType, out byte[] result)
        {
            if (m_instrumentHandle != null)
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                SSIControlImage.SlaveCommand = GetCommandCode(CommandType);
                SSIControlImage.DSPVector = GetDSPVector(CommandType);
                int messageLengthInbytes = 2;
                WaitForNotBusy();
                int commandResultLength = GetCommandResultLength(CommandType);
                result = new byte[commandResultLength];
                // The reply lands in SSIVerifyImage from offset 10 and is copied out, so the
                // returned array is independent of the shared buffer.
                m_ProtocolDriver.WriteWithRead(2, messageLengthInbytes, 2, SSIControlImage.Image, 10, commandResultLength, 10, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 10, result, 0, commandResultLength);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Sends a command with an optional payload copied to offset 10; the message length is 8
        /// plus the payload, for example 10 bytes for a two-byte address, and 2 when the payload is
        /// null or empty.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType, byte[] data)
        {
            if (m_instrumentHandle != null)
            {
                int commandCode = GetCommandCode(CommandType);
                int dspVector = GetDSPVector(CommandType);
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = GetCommandCode(CommandType);
                SSIControlImage.DSPVector = GetDSPVector(CommandType);
                int messageLengthinBytes = 2;
                // An empty payload leaves earlier bytes at offset 10 in the buffer, but the
                // two-byte message length keeps them from being sent.
                if ((data != null) && (data.Length != 0))
                {
                    Array.Copy(data, 0, SSIControlImage.Image, 10, data.Length);
                    messageLengthinBytes = 8 + data.Length;
                }
                WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
                if (!m_AutoExecuteEnabled)
                {
                    m_ProtocolDriver.SendCommand(2);
                }
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Fills a caller-supplied array with scaled real-time values chosen by command type; the
        /// array must already be large enough, as the readers check its length rather than resizing
        /// it.
        /// </summary>
        public virtual void SendCommand(PecsFirmwareCommand CommandType, ref double[] result)
        {
            if (m_instrumentHandle != null)
            {
                switch (CommandType)
                {
                    // These three commands are accepted here but do nothing: the switch breaks and
                    // the method returns without I/O.
                    case PecsFirmwareCommand.StopDSP:
                    case PecsFirmwareCommand.StartDSP:
                    case PecsFirmwareCommand.InitializeFeedbackFilter:
                        break;

                    // Each supported query reads straight from the instrument's real-time area and
                    // returns; command types not listed fall through to the default and leave the
                    // array unchanged.
                    case PecsFirmwareCommand.GetRealTimeData:
                        ReadRealTimeData(ref result);
                        return;

                    case PecsFirmwareCommand.GetFLMInputs:
                        ReadRealTimeChannelLevels(ref result);
                        return;

                    case PecsFirmwareCommand.GetGainVector:
                        ReadRealTimeChannelGain(ref result);
                        return;

                    case PecsFirmwareCommand.GetOutputLevels:
                        ReadRealTimeOutputLevels(ref result);
                        return;

                    case PecsFirmwareCommand.GetExpansionFlags:
                        ReadRealTimeExpansionActive(ref result);
                        return;

                    case PecsFirmwareCommand.GetEnvironmentalDetectFlags:
                        ReadRealTimeEnvironmentalDetectFlags(ref result);
                        return;

                    case PecsFirmwareCommand.GetEnvironmentalAdaptGains:
                        ReadRealTimeEnvironmentalAdaptGains(ref result);
                        return;

                    case PecsFirmwareCommand.GetDynamicDirectionalMode:
                        ReadRealTimeDynamicDirectionalMode(ref result);
                        return;

                    case PecsFirmwareCommand.GetBroadbandInputLevel:
                        ReadRealTimeBroadbandInputPower(ref result);
                        return;

                    default:
                        return;
                }
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Combines a payload write with a reply read in one exchange; the payload sets the message
        /// length to 8 plus its size, and the reply length comes from the same table as the
        /// out-only overload.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType, byte[] data, out byte[] result)
        {
            if (m_instrumentHandle != null)
            {
                int commandCode = GetCommandCode(CommandType);
                int dspVector = GetDSPVector(CommandType);
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                SSIControlImage.SlaveCommand = GetCommandCode(CommandType);
                SSIControlImage.DSPVector = GetDSPVector(CommandType);
                int messageLengthinBytes = 2;
                if ((data != null) && (data.Length != 0))
                {
                    Array.Copy(data, 0, SSIControlImage.Image, 10, data.Length);
                    messageLengthinBytes = 8 + data.Length;
                }
                WaitForNotBusy();
                int commandResultLength = GetCommandResultLength(CommandType);
                result = new byte[commandResultLength];
                m_ProtocolDriver.WriteWithRead(2, messageLengthinBytes, 2, SSIControlImage.Image, 10, commandResultLength, 10, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 10, result, 0, commandResultLength);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Wraps m_CapabilityFlags for the tests below; ReadSSICapabilites and SetMaxCapabilities
        /// write the field directly.
        /// </summary>
        protected int CapabilityFlags
        {
            get
            {
                return m_CapabilityFlags;
            }
            set
            {
                m_CapabilityFlags = value;
            }
        }

        /// <summary>
        /// Wraps the cached status word; UpdateStatus and SetStatus both store the two status bytes
        /// here high byte first.
        /// </summary>
        protected int LatestStatus
        {
            get
            {
                return m_LatestStatus;
            }
            set
            {
                m_LatestStatus = value;
            }
        }

        /// <summary>
        /// Caps read packets at 0x180 (384) bytes while the cached status says real-time data is
        /// active and 0x200 (512) bytes otherwise; it uses the cached bit, so the cap follows the
        /// last status read.
        /// </summary>
        protected override uint MaxBufferLengthInBytes
        {
            get
            {
                if (CheckLastStatus(InstrumentStatus.RealTimeDataActive))
                {
                    return 0x180;
                }
                return 0x200;
            }
        }

        /// <summary>
        /// Word form of the same cap: 0xC0 (192) or 0x100 (256) words, half the byte values.
        /// </summary>
        protected override uint MaxBufferLengthInWords
        {
            get
            {
                if (CheckLastStatus(InstrumentStatus.RealTimeDataActive))
                {
                    return 0xc0;
                }
                return 0x100;
            }
        }

        /// <summary>
        /// Creates both packet buffers at 522 bytes; offset 10 plus the largest payload sent must
        /// fit inside this size.
        /// </summary>
        protected virtual void AllocateSSIBuffers()
        {
            SSIControlImage = new Roxo300SSIControl(522);
            SSIVerifyImage = new Roxo300SSIControl(522);
        }

        /// <summary>
        /// Appends one address/value pair per dirty location whose state is known. 16-bit blocks
        /// are scanned word by word, and 8-bit blocks inside a 16-bit parent are scanned through
        /// the parent's words; other layouts add nothing.
        /// </summary>
        protected virtual void BuildAddressValueList(IMemoryBlockData memDefinition, IPhysicalMemoryBlockCollection liveMemoryBanks, List<AddressValuePair> list)
        {
            if (memDefinition != null)
            {
                if (memDefinition.MemoryBlockSpecification.BitsPerWord == 0x10)
                {
                    for (int index = 0; index < memDefinition.MemoryBlockSpecification.BufferLengthInWords; index++)
                    {
                        if (liveMemoryBanks.IsLocationStateKnown(memDefinition, (uint) index) && liveMemoryBanks.IsLocationDirty(memDefinition, (uint) index))
                        {
                            ulong typeCodeForMemoryGroup = GetTypeCodeForMemoryGroup(memDefinition.MemoryBlockSpecification.MemoryGroup);
                            // Each pair carries the group's type code, the instrument word address
                            // base + index and the block's current word value.
                            AddressValuePair item = new AddressValuePair(typeCodeForMemoryGroup, (uint) (memDefinition.MemoryBlockSpecification.BaseInstrumentAddress + index), memDefinition.Data((uint) index));
                            list.Add(item);
                        }
                    }
                }
                else if (memDefinition.MemoryBlockSpecification.BitsPerWord == 8)
                {
                    IMemoryBlockData parentBlockData = memDefinition.ParentBlockData;
                    if ((parentBlockData != null) && (parentBlockData.MemoryBlockSpecification.BitsPerWord == 0x10))
                    {
                        // The parent start index is the difference of base addresses, treated as a
                        // word index. Example: parent base 0x100 and child base 0x104 with 10
                        // bytes give start 4 and count 10 × 8 / 16 = 5, so parent words 4 to 8 at
                        // addresses 0x104 to 0x108 are scanned.
                        int parentStartIndex = (int) (memDefinition.MemoryBlockSpecification.BaseInstrumentAddress - parentBlockData.MemoryBlockSpecification.BaseInstrumentAddress);
                        int parentWordCount = (memDefinition.MemoryBlockSpecification.BufferLengthInWords * memDefinition.MemoryBlockSpecification.BitsPerWord) / parentBlockData.MemoryBlockSpecification.BitsPerWord;
                        for (int index = parentStartIndex; index < (parentStartIndex + parentWordCount); index++)
                        {
                            if (liveMemoryBanks.IsLocationStateKnown(parentBlockData, (uint) index) && liveMemoryBanks.IsLocationDirty(parentBlockData, (uint) index))
                            {
                                ulong typeCode = GetTypeCodeForMemoryGroup(memDefinition.MemoryBlockSpecification.MemoryGroup);
                                AddressValuePair pair = new AddressValuePair(typeCode, (uint) (parentBlockData.MemoryBlockSpecification.BaseInstrumentAddress + index), parentBlockData.Data((uint) index));
                                list.Add(pair);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums every byte of the range and keeps the low 16 bits, matching the 16-bit checksum the
        /// instrument returns. Example: bytes 0x12, 0x34, 0xFF, 0x01 sum to 0x146.
        /// </summary>
        public override int CalcMemoryBlockChecksum(IMemoryBlockData memBlock, MemoryRange memRange)
        {
            // The effective start and length are doubled into byte counts, so this treats the
            // block's words as two bytes each.
            int rangeEffectiveStart = (int)memBlock.GetRangeEffectiveStart(memRange) * 2;
            int rangeLength = (int)memBlock.GetRangeLengthInWords(memRange) * 2;
            byte[] rangeBytes = new byte[rangeLength];
            memBlock.GetDataRange(rangeEffectiveStart, ref rangeBytes, 0, rangeLength);
            int result = 0;
            for (int i = 0; i < rangeLength; i++)
            {
                result += rangeBytes[i];
            }
            result &= 0xffff;

            return result;
        }

        /// <summary>
        /// Maps a status type to one bit of the cached status word: DSPEnabled 0x1, busy 0x2,
        /// auto-execute 0x4 and so on up to EEPROMBootable 0x8000; no I/O happens here.
        /// </summary>
        protected virtual bool CheckLastStatus(InstrumentStatus statusType)
        {
            bool isSet = false;
            switch (statusType)
            {
                case InstrumentStatus.DSPEnabled:
                    isSet = (LatestStatus & 1) != 0;
                    break;
                case InstrumentStatus.BusyStatus:
                    isSet = (LatestStatus & 2) != 0;
                    break;
                case InstrumentStatus.AutoExecuteEnabled:
                    isSet = (LatestStatus & 4) != 0;
                    break;
                case InstrumentStatus.MuteStatus:
                    isSet = (LatestStatus & 8) != 0;
                    break;
                case InstrumentStatus.UIEnableStatus:
                    isSet = (LatestStatus & 0x10) != 0;
                    break;
                case InstrumentStatus.SineGeneratorStatus:
                    isSet = (LatestStatus & 0x20) != 0;
                    break;
                case InstrumentStatus.NoiseGeneratorStatus:
                    isSet = (LatestStatus & 0x40) != 0;
                    break;
                case InstrumentStatus.TestModeStatus:
                    isSet = (LatestStatus & 0x80) != 0;
                    break;
                case InstrumentStatus.RealTimeDataActive:
                    isSet = (LatestStatus & 0x100) != 0;
                    break;
                case InstrumentStatus.EEPROMBootable:
                    isSet = (LatestStatus & 0x8000) != 0;
                    break;
                default:
                    // Status types without a bit here throw rather than return false, so new enum
                    // values need a case before use.
                    throw new StatusBitInvalidException("RoxoWireless300FirmwareProtocol.GetStatus(), Status Type is undefined - " + statusType.ToString());
            }
            return isSet;
        }

        /// <summary>
        /// NVM data and SRAM_Temp blocks are forced to the all-modified-ranges strategy; other
        /// groups use the base class choice.
        /// </summary>
        protected override WriteStrategy EvaluateWriteStrategy(IMemoryBlockData memDef, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            WriteStrategy dataRange = WriteStrategy.AllModifiedRanges;
            if ((memDef.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NVMData) && (memDef.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.SRAM_Temp))
            {
                dataRange = base.EvaluateWriteStrategy(memDef, liveMemoryBanks);
            }
            return dataRange;
        }

        /// <summary>
        /// Copies the data streams of blocklength pairs, starting at index, into the packet from
        /// offset 10 and advances index past them. The return value is the message length from
        /// offset 2; two pairs of 5 bytes each fill offsets 10 to 19 and return 18.
        /// </summary>
        protected int FillSSIControlForSpecificAddresses(List<AddressValuePair> locationList, ref int index, int blocklength)
        {
            SSIControlImage.TransferLength = blocklength;
            int ssiBufferAddress = 10;
            for (int i = 0; i < blocklength; i++)
            {
                AddressValuePair pair = locationList[index];
                byte[] dataStream = pair.DataStream;
                for (int j = 0; j < dataStream.Length; j++)
                {
                    SSIControlImage.Image[ssiBufferAddress++] = dataStream[j];
                }
                index++;
            }
            return ssiBufferAddress - 2;
        }

        /// <summary>
        /// Translates a memory group into the numeric type code used in copy and address/value
        /// packets: PGMRAM 0, XRAM 1, YRAM 2, NVMData 3, SRAM_Temp 4; any other group gives 0xFFFF.
        /// </summary>
        protected ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            ulong typeCode = 0xffff;
            switch (group)
            {
                case MemoryGroupID.NVMData:
                    typeCode = 3;
                    break;
                case MemoryGroupID.PGMRAM:
                    typeCode = 0;
                    break;
                case MemoryGroupID.XRAM:
                    typeCode = 1;
                    break;
                case MemoryGroupID.YRAM:
                    typeCode = 2;
                    break;
                case MemoryGroupID.SRAM_Temp:
                    typeCode = 4;
                    break;
            }
            return typeCode;
        }

        /// <summary>
        /// Maps a block name, RAM or EEPROM form alike, to the EEPROM read/write area code. Several
        /// manufacturer-data names share one code, and unknown names return InvalidType.
        /// </summary>
        protected Roxo100EEPROMReadWriteTypes GetTypeCodeForMemoryType(string memoryType)
        {
            Roxo100EEPROMReadWriteTypes invalidType = Roxo100EEPROMReadWriteTypes.InvalidType;
            switch (memoryType)
            {
                case "EEPROM_MDA":
                case "RAM_MDA":
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case "EEPROM_EngineeringIdentity":
                case "RAM_EngineeringIdentity":
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case "EEPROM_MDA_UserArea_A":
                case "RAM_MDA_UserArea_A":
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case "EEPROM_MDA_UserArea_B":
                case "RAM_MDA_UserArea_B":
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case "EEPROM_MDA_UserArea_C":
                case "RAM_MDA_UserArea_C":
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case "EEPROM_SystemDataArea":
                case "RAM_SystemDataArea":
                    return Roxo100EEPROMReadWriteTypes.SystemDataArea;

                case "EEPROM_Calibration":
                case "RAM_Calibration":
                    return Roxo100EEPROMReadWriteTypes.CalibrationDataArea;

                case "EEPROM_SystemPublic":
                case "RAM_SystemPublic":
                case "EEPROM_GlobalParameters":
                case "RAM_GlobalParameters":
                    return Roxo100EEPROMReadWriteTypes.SystemPublicParameters;

                case "EEPROM_CriticalBlock_A":
                case "RAM_CriticalBlock_A":
                    return Roxo100EEPROMReadWriteTypes.PublicParameterArea;

                case "EEPROM_Memory1":
                case "RAM_Memory1":
                    return Roxo100EEPROMReadWriteTypes.Memory1PublicParameters;

                case "EEPROM_Memory2":
                case "RAM_Memory2":
                    return Roxo100EEPROMReadWriteTypes.Memory2PublicParameters;

                case "EEPROM_Memory3":
                case "RAM_Memory3":
                    return Roxo100EEPROMReadWriteTypes.Memory3PublicParameters;

                case "EEPROM_Memory4":
                case "RAM_Memory4":
                    return Roxo100EEPROMReadWriteTypes.Memory4PublicParameters;

                default:
                    return invalidType;
            }
        }

        /// <summary>
        /// Enum form of the same mapping; each area is listed with and without the trailing
        /// underscore so both twins of a RAM/EEPROM pair map to one code.
        /// </summary>
        protected Roxo100EEPROMReadWriteTypes GetTypeCodeForMemoryType(MemoryTypeID memoryType)
        {
            Roxo100EEPROMReadWriteTypes invalidType = Roxo100EEPROMReadWriteTypes.InvalidType;
            switch (memoryType)
            {
                case MemoryTypeID.ManufacturerDataArea:
                case MemoryTypeID.ManufacturerDataArea_:
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case MemoryTypeID.EngineeringIdentity:
                case MemoryTypeID.EngineeringIdentity_:
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case MemoryTypeID.MDA_UserArea_A:
                case MemoryTypeID.MDA_UserArea_A_:
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case MemoryTypeID.MDA_UserArea_B:
                case MemoryTypeID.MDA_UserArea_B_:
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case MemoryTypeID.MDA_UserArea_C:
                case MemoryTypeID.MDA_UserArea_C_:
                    return Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;

                case MemoryTypeID.SystemDataArea:
                case MemoryTypeID.SystemDataArea_:
                    return Roxo100EEPROMReadWriteTypes.SystemDataArea;

                case MemoryTypeID.CalibrationDataArea:
                case MemoryTypeID.CalibrationDataArea_:
                    return Roxo100EEPROMReadWriteTypes.CalibrationDataArea;

                case MemoryTypeID.SystemPublicParameters:
                case MemoryTypeID.GlobalParamsArea:
                case MemoryTypeID.SystemPublicParameters_:
                case MemoryTypeID.GlobalParamsArea_:
                    return Roxo100EEPROMReadWriteTypes.SystemPublicParameters;

                case MemoryTypeID.CriticalBlock_A:
                case MemoryTypeID.CriticalBlock_A_:
                    return Roxo100EEPROMReadWriteTypes.PublicParameterArea;

                case MemoryTypeID.Memory1Public:
                case MemoryTypeID.Memory1Public_:
                    return Roxo100EEPROMReadWriteTypes.Memory1PublicParameters;

                case MemoryTypeID.Memory2Public:
                case MemoryTypeID.Memory2Public_:
                    return Roxo100EEPROMReadWriteTypes.Memory2PublicParameters;

                case MemoryTypeID.Memory3Public:
                case MemoryTypeID.Memory3Public_:
                    return Roxo100EEPROMReadWriteTypes.Memory3PublicParameters;

                case MemoryTypeID.Memory4Public:
                case MemoryTypeID.Memory4Public_:
                    return Roxo100EEPROMReadWriteTypes.Memory4PublicParameters;

                default:
                    return invalidType;
            }
        }

        /// <summary>
        /// Returns a copy of the current generic command list.
        /// </summary>
        protected override FirmwareCommand[] GetValidCommands()
        {
                return ValidCommands.ToArray();
        }

        /// <summary>
        /// Returns a copy of the current status flag list.
        /// </summary>
        protected override FirmwareStatusFlag[] GetValidStatusFlags()
        {
                return ValidStatusFlags.ToArray();
        }

        /// <summary>
        /// Gives the slave command code for a PECS command. Several commands share one code and
        /// differ only by the DSP vector from GetDSPVector, for example StartDSP and StopDSP both
        /// use 7 with vectors 1 and 0.
        /// </summary>
        protected virtual int GetCommandCode(PecsFirmwareCommand CommandType)
        {
            int commandCode = 0;
            switch (CommandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    commandCode = 3;
                    break;

                case PecsFirmwareCommand.VerifyEEPROM:
                    commandCode = 4;
                    break;

                case PecsFirmwareCommand.CallSubProgram:
                    commandCode = 8;
                    break;

                // All preset and restore commands share code 15; the vector selects 0xFF for
                // RestorePrograms or 0 to 3 for presets 1 to 4.
                case PecsFirmwareCommand.RestorePrograms:
                case PecsFirmwareCommand.ActivatePreset1:
                case PecsFirmwareCommand.ActivatePreset2:
                case PecsFirmwareCommand.ActivatePreset3:
                case PecsFirmwareCommand.ActivatePreset4:
                    commandCode = 15;
                    break;

                case PecsFirmwareCommand.GetFLMInputs:
                    commandCode = 11;
                    break;

                case PecsFirmwareCommand.GetInputSpectrum:
                    commandCode = 19;
                    break;

                case PecsFirmwareCommand.GetGainVector:
                    commandCode = 0;
                    break;

                case PecsFirmwareCommand.ToggleUIEnable:
                    commandCode = 14;
                    break;

                case PecsFirmwareCommand.ToggleSineGen:
                    commandCode = 0x10;
                    break;

                case PecsFirmwareCommand.PulsedSineGen:
                    commandCode = 0x12;
                    break;

                case PecsFirmwareCommand.ToggleNoiseGen:
                    commandCode = 0x11;
                    break;

                case PecsFirmwareCommand.RestoreToneVolume:
                    commandCode = 12;
                    break;

                case PecsFirmwareCommand.SaveToneVolume:
                    commandCode = 13;
                    break;

                case PecsFirmwareCommand.ReadBurnedPrograms:
                    commandCode = 0;
                    break;

                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    commandCode = 0x16;
                    break;

                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    commandCode = 0x17;
                    break;

                case PecsFirmwareCommand.MuteOutput:
                    commandCode = 9;
                    break;

                case PecsFirmwareCommand.EnableOutput:
                    commandCode = 9;
                    break;

                case PecsFirmwareCommand.StopDSP:
                    commandCode = 7;
                    break;

                case PecsFirmwareCommand.StartDSP:
                    commandCode = 7;
                    break;

                case PecsFirmwareCommand.InitializeFeedbackFilter:
                    commandCode = 0x21;
                    break;

                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    commandCode = 0x15;
                    break;

                case PecsFirmwareCommand.EnableDataLog:
                    commandCode = 0x19;
                    break;

                case PecsFirmwareCommand.DisableDataLog:
                    commandCode = 0x19;
                    break;

                case PecsFirmwareCommand.ResetDataLog:
                    commandCode = 0x1a;
                    break;

                case PecsFirmwareCommand.ResetFBCInitialization:
                    commandCode = 0x22;
                    break;

                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    commandCode = 0x1c;
                    break;

                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    commandCode = 0x1d;
                    break;
            }
            return commandCode;
        }

        /// <summary>
        /// Reply lengths in bytes for commands read through the out-array SendCommand overloads;
        /// unlisted commands return 0, giving an empty result array.
        /// </summary>
        protected int GetCommandResultLength(PecsFirmwareCommand CommandType)
        {
            int resultLength = 0;
            switch (CommandType)
            {
                case PecsFirmwareCommand.GetInputSpectrum:
                    resultLength = 0x20;
                    break;

                case PecsFirmwareCommand.GetGainVector:
                    resultLength = 0x20;
                    break;

                case PecsFirmwareCommand.RestoreToneVolume:
                    resultLength = 2;
                    break;

                case PecsFirmwareCommand.GetFLMInputs:
                    resultLength = 0x10;
                    break;
            }
            return resultLength;
        }

        /// <summary>
        /// Gives the DSP vector that accompanies the command code; unlisted commands get 0, which
        /// is also the off value for the paired on/off commands such as DisableDataLog.
        /// </summary>
        protected virtual int GetDSPVector(PecsFirmwareCommand CommandType)
        {
            int dspVector = 0;
            switch (CommandType)
            {
                case PecsFirmwareCommand.RestorePrograms:
                    dspVector = 0xff;
                    break;

                case PecsFirmwareCommand.ActivatePreset1:
                    dspVector = 0;
                    break;

                case PecsFirmwareCommand.ActivatePreset2:
                    dspVector = 1;
                    break;

                case PecsFirmwareCommand.ActivatePreset3:
                    dspVector = 2;
                    break;

                case PecsFirmwareCommand.ActivatePreset4:
                    dspVector = 3;
                    break;

                case PecsFirmwareCommand.MuteOutput:
                    dspVector = 0;
                    break;

                case PecsFirmwareCommand.EnableOutput:
                    dspVector = 1;
                    break;

                case PecsFirmwareCommand.StopDSP:
                    dspVector = 0;
                    break;

                case PecsFirmwareCommand.StartDSP:
                    dspVector = 1;
                    break;

                case PecsFirmwareCommand.EnableDataLog:
                    dspVector = 1;
                    break;

                case PecsFirmwareCommand.ResetFBCInitialization:
                    dspVector = 0;
                    break;
            }
            return dspVector;
        }

        /// <summary>
        /// Derives three divider values from a channel number with integer arithmetic. Channel 0
        /// gives adiv 9 % 16 + 5 = 14, mdiv (2622 − 238) / 16 = 149 and trim 2; channel 10 gives
        /// adiv 8, mdiv (2622 − 126) / 16 = 156 and trim 2.
        /// </summary>
        protected void GetDivisorsForChannel(int channel, out int adiv, out int mdiv, out int trim)
        {
            adiv = (channel + 9) % 0x10 + 5;
            mdiv = (0xa3e + (channel - ((adiv * 0x10) + adiv))) / 0x10;
            trim = (channel / 110) + 2;
        }

        /// <summary>
        /// Converts a tone sequence type to the instrument's tone number. Without capability bit
        /// 0x8000000 the enum's numeric value is sent unchanged; with it, listed types are
        /// renumbered.
        /// </summary>
        protected virtual int GetRoxoToneType(ToneSequenceType type)
        {
            int toneType = (int) type;
            if ((m_CapabilityFlags & 0x8000000) != 0)
            {
                switch (type)
                {
                    case ToneSequenceType.PendingFittingCommsComplete:
                    case ToneSequenceType.TonePagingSingle:
                        toneType = 12;
                        break;

                    case ToneSequenceType.TonePurgePos:
                        toneType = 8;
                        break;

                    case ToneSequenceType.TonePurgeNeg:
                        toneType = 9;
                        break;

                    case ToneSequenceType.TonePurgeAlt:
                        toneType = 10;
                        break;

                    case ToneSequenceType.TonePurgeRepeat:
                        toneType = 11;
                        break;

                    // The battery and paging cases keep the enum's numeric value when bit
                    // 0x10000000 is also set, and switch to the small fixed numbers only when it
                    // is clear.
                    case ToneSequenceType.BatterySingle:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 0;
                        break;

                    case ToneSequenceType.BatteryLow:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 1;
                        break;

                    case ToneSequenceType.BatteryHigh:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 2;
                        break;

                    case ToneSequenceType.BatteryLowHigh:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 3;
                        break;

                    case ToneSequenceType.BatteryHighLow:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 4;
                        break;

                    case ToneSequenceType.TonePagingMulti:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 6;
                        break;

                    case ToneSequenceType.TonePagingTrigger:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 7;
                        break;

                    case ToneSequenceType.ToneRearmWarning:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 8;
                        break;

                    case ToneSequenceType.ToneDefaultRestored:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 9;
                        break;

                    case ToneSequenceType.ToneMicShutoff:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 10;
                        break;

                    case ToneSequenceType.BatteryChanged:
                        if ((CapabilityFlags & 0x10000000) != 0)
                        {
                            break;
                        }
                        toneType = 11;
                        break;

                    // Event and capture tones take numbers from 0x80 upward, kept apart from the
                    // low range used above.
                    case ToneSequenceType.EventIndicatorWarning:
                        toneType = 0x8b;
                        break;

                    case ToneSequenceType.ToneCapture0:
                        toneType = 0x80;
                        break;

                    case ToneSequenceType.ToneCapture1:
                        toneType = 0x81;
                        break;

                    case ToneSequenceType.ToneCapture2:
                        toneType = 0x82;
                        break;

                    case ToneSequenceType.ToneCapture3:
                        toneType = 0x83;
                        break;

                    case ToneSequenceType.ToneCapture4:
                        toneType = 0x84;
                        break;

                    case ToneSequenceType.ToneCapture5:
                        toneType = 0x85;
                        break;

                    case ToneSequenceType.ToneCapture6:
                        toneType = 0x86;
                        break;

                    case ToneSequenceType.ToneCapture7:
                        toneType = 0x87;
                        break;

                    case ToneSequenceType.ToneCapture8:
                        toneType = 0x88;
                        break;

                    case ToneSequenceType.WirelessPairingWarning:
                        toneType = 0x89;
                        break;
                }
            }
            return toneType;
        }

        /// <summary>
        /// Resolves the copy control block (either ID form), source and destination by name,
        /// throwing if any is missing, then runs the instrument-side copy below.
        /// </summary>
        protected void InstrumentMemoryBlockCopy(MemoryBlockCollection memoryCollection, string sourceId, string destinationId)
        {
            MemoryBlockDefinition copyControlBlock = memoryCollection.Find(MemoryTypeID.MemoryCopyControl);
            if (copyControlBlock == null)
            {
                copyControlBlock = memoryCollection.Find(MemoryTypeID.MemoryCopyControl_);
            }
            if (copyControlBlock == null)
            {
                throw new MemoryCopyRequestInvalidException("The FirmwareDefinition does not support Block copies.");
            }
            MemoryBlockDefinition sourceBlock = memoryCollection.Find(sourceId);
            MemoryBlockDefinition destBlock = memoryCollection.Find(destinationId);
            if (sourceBlock == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy from " + sourceId);
            }
            if (destBlock == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy to " + destinationId);
            }
            InstrumentMemoryBlockCopy(sourceBlock, destBlock, copyControlBlock);
        }

        /// <summary>
        /// Enum form of the same resolution, using CreateOrFind instead of Find.
        /// </summary>
        protected void InstrumentMemoryBlockCopy(IMemoryBlockDataCollection memoryCollection, MemoryTypeID sourceId, MemoryTypeID destinationId)
        {
            IMemoryBlockData copyControlBlock = memoryCollection.CreateOrFind(MemoryTypeID.MemoryCopyControl);
            if (copyControlBlock == null)
            {
                copyControlBlock = memoryCollection.CreateOrFind(MemoryTypeID.MemoryCopyControl_);
            }
            if (copyControlBlock == null)
            {
                throw new MemoryCopyRequestInvalidException("The FirmwareDefinition does not support Block copies.");
            }
            IMemoryBlockData sourceBlock = memoryCollection.CreateOrFind(sourceId);
            IMemoryBlockData destBlock = memoryCollection.CreateOrFind(destinationId);
            if (sourceBlock == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy from " + sourceId);
            }
            if (destBlock == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy to " + destinationId);
            }
            InstrumentMemoryBlockCopy(sourceBlock, destBlock, copyControlBlock);
        }

        /// <summary>
        /// Asks the instrument to copy one block into another: five control words describe the
        /// destination, source and length, the control range is written, then slave command 20 runs
        /// the copy and the returned status is checked for busy.
        /// </summary>
        private void InstrumentMemoryBlockCopy(IMemoryBlockData sourceBlock, IMemoryBlockData destBlock, IMemoryBlockData controlblock)
        {
            ulong typeCodeForMemoryGroup = GetTypeCodeForMemoryGroup(sourceBlock.MemoryBlockSpecification.MemoryGroup);
            ulong destinationTypeCode = GetTypeCodeForMemoryGroup(destBlock.MemoryBlockSpecification.MemoryGroup);
            // Copies within type code 3 (NVM data) or within type code 2 are rejected before any
            // I/O.
            if ((typeCodeForMemoryGroup == 3L) && (destinationTypeCode == 3L))
            {
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. EEPROM -> EEPROM");
            }
            if ((typeCodeForMemoryGroup == 2L) && (destinationTypeCode == 2L))
            {
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. P RAM -> P RAM");
            }
            // The source must not be longer than the destination in words; a shorter source is
            // allowed and leaves the rest of the destination as it was.
            if (sourceBlock.MemoryBlockSpecification.BufferLengthInWords > destBlock.MemoryBlockSpecification.BufferLengthInWords)
            {
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. Different block sizes.");
            }
            // Control words start at index 3: destination base address, destination type code,
            // source base address, source type code, source length in words, filling indices 3 to
            // 7.
            uint startAddress = 3;
            controlblock.Data(startAddress, (ulong) destBlock.MemoryBlockSpecification.BaseInstrumentAddress);
            controlblock.Data(startAddress + 1, destinationTypeCode);
            controlblock.Data(startAddress + 2, (ulong) sourceBlock.MemoryBlockSpecification.BaseInstrumentAddress);
            controlblock.Data(startAddress + 3, typeCodeForMemoryGroup);
            controlblock.Data(startAddress + 4, (ulong) sourceBlock.MemoryBlockSpecification.BufferLengthInWords);
            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = controlblock.MemoryBlockSpecification.MemoryName;
            range.StartAddress = startAddress;
            range.Length = 5;
            WriteRange(controlblock, range);
            SSIControlImage.SlaveCommand = 20;
            SSIControlImage.DSPVector = 0;
            int messageLengthInbytes = 2;
            byte[] statusBits = new byte[2];
            // The command and status read happen in one exchange with no WaitForNotBusy first, and
            // the two status bytes replace the cached status word.
            m_ProtocolDriver.WriteWithStatus(2, messageLengthInbytes, 2, SSIControlImage.Image, 0, statusBits);
            SetStatus(statusBits);
            // A busy bit still set after the exchange is treated as a timeout and throws.
            if (CheckLastStatus(InstrumentStatus.BusyStatus))
            {
                throw new InstrumentBusyException("Timeout occured during InstrumentMemoryBlockCopy of " + (string)MemoryTypeIDStrings.Instance.EnumToStringMap[sourceBlock.MemoryBlockSpecification.MemoryType] + " to " + (string)MemoryTypeIDStrings.Instance.EnumToStringMap[destBlock.MemoryBlockSpecification.MemoryType]);
            }
        }

        protected bool IsEEPROMReadWriteSupported(string id)
        {
            return ValidReadWriteBlockNames.Contains(id);
        }

        protected bool IsEEPROMReadWriteSupported(MemoryTypeID id)
        {
            return ValidReadWriteBlockIDs.Contains(id);
        }

        /// <summary>
        /// Clears the dirty mark for each pair's location, found by subtracting the block's base
        /// address from the pair's word address; a null block or list does nothing.
        /// </summary>
        protected virtual void MarkAddressesClean(MemoryBlockDefinition memDefinition, List<AddressValuePair> list)
        {
            if ((memDefinition != null) && (list != null))
            {
                foreach (AddressValuePair pair in list)
                {
                    memDefinition.MarkLocationClean(pair.Address - memDefinition.BaseInstrumentAddress);
                }
            }
        }

        /// <summary>
        /// Selects the channel and instrument address, sends driver command 3 and reads four bytes
        /// at address 10 for Identify to decode.
        /// </summary>
        protected byte[] ReadInstrumentInfo(ulong programmerChannel)
        {
            Programmer.SetActiveChannel(programmerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.SendCommand(3);
            byte[] dataStream = new byte[4];
            m_ProtocolDriver.Read(10, 4, 0, dataStream);
            return dataStream;
        }

        /// <summary>
        /// Reads a block range in chunks into the live-memory model, optionally bracketing the
        /// transfer with the instrument's checksum. blockOffset is a byte offset within the block;
        /// length is a word count.
        /// </summary>
        protected virtual void ReadMemoryRange(IMemoryBlockData targetBlock, uint targetAddress, int blockOffset, int length, IMemoryBlockData SSIControl, bool WithVerify)
        {
            int instrumentChecksum = 0;
            MemoryRange rangeDescriptor = new MemoryRange();
            rangeDescriptor.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
            // The checksum range start is the byte offset halved, so it is in 16-bit words; offset
            // 0x20 gives start 0x10.
            rangeDescriptor.StartAddress = (uint)(blockOffset / 2);
            rangeDescriptor.Length = (uint)length;
            // NVM data skips checksum checking unless capability bit 0x4000000 is set, and
            // SRAM_Temp always skips it.
            if ((targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.NVMData) && ((CapabilityFlags & 0x4000000) == 0))
            {
                WithVerify = false;
            }
            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.SRAM_Temp)
            {
                WithVerify = false;
            }
            // The checksum path is used only when packet read-back is off, so the two verification
            // methods never run together.
            bool verifyPackets = WithVerify && !m_PacketVerify;
            if (verifyPackets)
            {
                // The instrument's checksum is read before the data transfer and compared with the
                // local sum afterwards.
                instrumentChecksum = ReadMemoryRangeChecksum(targetBlock, rangeDescriptor);
            }
            int messageLengthinBytes = 8;
            // Chunk size is the driver's maximum message length capped by MaxBufferLengthInBytes,
            // halved for 16-bit blocks. Example: a driver limit of 1024, no real-time data and
            // 16-bit words give 256 words per chunk, so 600 words go as 256, 256 and 88.
            uint maximumMessageLengthThatCanBeSentToTarget = m_ProtocolDriver.MaximumMessageLength;
            if (maximumMessageLengthThatCanBeSentToTarget > MaxBufferLengthInBytes)
            {
                maximumMessageLengthThatCanBeSentToTarget = MaxBufferLengthInBytes;
            }
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 0x10)
            {
                maximumMessageLengthThatCanBeSentToTarget /= 2;
            }
            var parentBlockData = targetBlock.ParentBlockData;
            int wordsRemaining = (int)targetBlock.GetRangeLengthInWords(rangeDescriptor);
            uint chunkAddress = targetAddress;
            int ssiBufferAddress = blockOffset;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            while (wordsRemaining > 0)
            {
                int chunkWords = wordsRemaining;
                if (chunkWords > maximumMessageLengthThatCanBeSentToTarget)
                {
                    chunkWords = (int)maximumMessageLengthThatCanBeSentToTarget;
                }
                wordsRemaining -= chunkWords;
                int transferLength = chunkWords;
                // The byte count per chunk follows the parent block's word size, doubling when the
                // parent is 16-bit; the parent block must exist for this line.
                if (parentBlockData.MemoryBlockSpecification.BitsPerWord == 0x10)
                {
                    transferLength = chunkWords * 2;
                }
                // Each chunk reads from the instrument into its buffer at ssiBufferAddress, so the
                // buffer offset advances by the bytes just moved.
                SSIControlImage.InitBlockTransfer(targetBlock, Roxo100SlaveCommands.SSI_ExecReadTargetToBuffer, ssiBufferAddress, transferLength);
                if (SSIControl != null)
                {
                    // Header bytes 2 to 9 of the outgoing packet are mirrored into the SSI control
                    // block before the exchange, and the received data to its offset 10
                    // afterwards.
                    SSIControl.SetDataRange(2, SSIControlImage.Image, 2, 8);
                }
                m_ProtocolDriver.WriteWithRead(2, messageLengthinBytes, 2, SSIControlImage.Image, 10, transferLength, 0, SSIVerifyImage.Image);
                if (SSIControl != null)
                {
                    SSIControl.SetDataRange(10, SSIVerifyImage.Image, 0, chunkWords * 2);
                }
                // Received bytes land in the live-memory model at the same byte offset within the
                // block.
                this.InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock).SetDataRange(targetBlock, ssiBufferAddress, SSIVerifyImage.Image, 0, transferLength);
                chunkAddress += (uint)chunkWords;
                ssiBufferAddress += transferLength;
            }
            // The local sum is computed from the data just stored, so a mismatch means the
            // transfer and the instrument's own sum disagree.
            if (verifyPackets)
            {
                int localChecksum = CalcMemoryBlockChecksum(targetBlock, rangeDescriptor);

                m_log.Info("RoxoWireless300FirmwareProtocol.ReadMemoryRange - Verifying " + targetBlock.MemoryBlockSpecification.MemoryType);
                m_log.Info("RoxoWireless300FirmwareProtocol.ReadMemoryRange - Instrument Checksum : " + instrumentChecksum.ToString("X4", CultureInfo.InvariantCulture));
                m_log.Info("RoxoWireless300FirmwareProtocol.ReadMemoryRange - Local Checksum      : " + localChecksum.ToString("X4", CultureInfo.InvariantCulture));
                if (localChecksum != instrumentChecksum)
                {
                    string message = "Checksum mismatch reading " + targetBlock.MemoryBlockSpecification.MemoryType + " Local = " + localChecksum.ToString("X4", CultureInfo.InvariantCulture) + " Instrument = " + instrumentChecksum.ToString("X4", CultureInfo.InvariantCulture);
                    m_log.Debug(message);
                    throw new IOIntegrityException(message);
                }
            }
        }

        /// <summary>
        /// Asks the instrument for the 16-bit byte sum of a range: the start is a byte offset
        /// (words doubled for 16-bit blocks) and the word count is placed in the buffer address
        /// field.
        /// </summary>
        protected int ReadMemoryRangeChecksum(IMemoryBlockData targetBlock, MemoryRange range)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            int messageLengthinBytes = 8;
            byte[] dataStream = new byte[2];
            // 8-bit blocks use the effective start as is; other word sizes double it into a byte
            // offset.
            int matchValue = targetBlock.MemoryBlockSpecification.BitsPerWord == 8 ? 1 : 2;
            int targetAddress = (int)targetBlock.GetRangeEffectiveStart(range) * matchValue;
            SSIControlImage.InitBlockTransfer(targetBlock, Roxo100SlaveCommands.SSI_ExecBlockChecksum, targetAddress, 0);
            SSIControlImage.SSIBufferAddress = (int)targetBlock.GetRangeLengthInWords(range);
            m_log.Debug(string.Format(CultureInfo.InvariantCulture, "Checksum Length  = 0x{0:X4}", new object[] { SSIControlImage.SSIBufferAddress }));
            WaitForNotBusy();
            m_ProtocolDriver.WriteWithRead(2, messageLengthinBytes, 2, SSIControlImage.Image, 10, 2, 0, dataStream);
            m_log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[0]: " + dataStream[0].ToString("X2", CultureInfo.InvariantCulture));
            m_log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[1]: " + dataStream[1].ToString("X2", CultureInfo.InvariantCulture));
            // The two reply bytes are big-endian: {0x01, 0x46} returns 0x146.
            return dataStream[1] + (dataStream[0] * 0x100);
        }

        /// <summary>
        /// Reads the real-time data area (34 bytes, or 46 with capability bit 0x800000) starting at
        /// 0x18A and scales it into result. Sections are filled only when the array is long enough
        /// to hold them.
        /// </summary>
        protected virtual void ReadRealTimeData(ref double[] result)
        {
            int readLength = 0x22;
            if ((CapabilityFlags & 0x800000) != 0)
            {
                readLength += 12;
            }
            byte[] buffer = new byte[readLength];
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(0x18a, readLength, 0x18a, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 0x18a, buffer, 0, readLength);
            double[] channelGains = new double[8];
            double[] inputAmplitudes = new double[12];
            double broadbandLevel = 0.0;
            // At least 12 elements are needed; a shorter array throws after the read has already
            // been made.
            if (result.Length > 11)
            {
                for (int i = 0; i < 12; i++)
                {
                    // Level bytes are offset by 256 and scaled by 0.3762875: byte 0xA0 gives (160
                    // − 256) × 0.3762875 ≈ −36.12. The linear amplitude computed beside it is kept
                    // only in a local array.
                    result[i] = (((buffer[i] - 0x100) * 0.37628750000000002));
                    inputAmplitudes[i] = Math.Pow(10.0, result[i] / 20.0);
                }
                // The broadband byte is read directly at offset 0x1A0 of the receive buffer, 22
                // bytes into the area just copied.
                int rawBroadbandLevel = SSIVerifyImage.Image[0x1a0] - 0x100;
                broadbandLevel = rawBroadbandLevel * 0.37628750000000002;
                for (int j = 0; j < 8; j++)
                {
                    // Gains subtract 24 after scaling: byte 0x50 gives 80 × 0.3762875 − 24 ≈ 6.10.
                    channelGains[j] = (((buffer[j + 12] * 0.37628750000000002) - 24.0));
                }
                // Gains are added onto levels by pairs: level 0 takes gain 1, levels 1 and 2 gain
                // 2, up to level 11 with gain 7; gain 0 is not added. With the examples above,
                // level 0 becomes about −36.12 + 6.10 = −30.02.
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
                throw new RealTimeDataInvalidArrayRefException("RoxoWireless300FirmwareProtocol.SendCommand: Invalid Array Reference passed.");
            }
            // An array of 41 or more elements receives the eight raw channel gains at indices 33
            // to 40.
            if (result.Length > 40)
            {
                for (int k = 0; k < 8; k++)
                {
                    result[0x21 + k] = channelGains[k];
                }
            }
            if (result.Length > 12)
            {
                result[12] = broadbandLevel;
            }
            if (result.Length > 20)
            {
                // Expansion flags are inverted: a set bit writes 0.0 and a clear bit 1.0, lowest
                // bit first. Byte 0x05 gives 0, 1, 0, 1, 1, 1, 1, 1 at indices 13 to 20.
                int expansionBits = buffer[0x15];
                for (int m = 0; m < 8; m++)
                {
                    if ((expansionBits & 1) == 1)
                    {
                        result[13 + m] = 0.0;
                    }
                    else
                    {
                        result[13 + m] = 1.0;
                    }
                    expansionBits = expansionBits >> 1;
                }
            }
            if (result.Length > 0x15)
            {
                int directionalMode = buffer[0x17];
                // Directional mode is the raw byte divided by 127, so 127 gives 1.0 and 0 gives
                // 0.0.
                result[0x15] = directionalMode / 127.0;
            }
            if (result.Length > 0x18)
            {
                // The three lowest bits of the detect byte go to indices 22 to 24, set bits as
                // 1.0.
                int detectFlags = buffer[0x19];
                for (int n = 0; n < 3; n++)
                {
                    if ((detectFlags & 1) == 1)
                    {
                        result[0x16 + n] = 1.0;
                    }
                    else
                    {
                        result[0x16 + n] = 0.0;
                    }
                    detectFlags = detectFlags >> 1;
                }
            }
            if (result.Length > 0x20)
            {
                for (int gainIndex = 0; gainIndex < 8; gainIndex++)
                {
                    // Adapt gains use offset 0xFF and step 0.375: byte 0xF7 gives (247 − 255) ×
                    // 0.375 = −3.0, stored at indices 25 to 32.
                    result[0x19 + gainIndex] = (((buffer[gainIndex + 0x1a] - 0xff) * 0.375));
                }
            }
            if (result.Length > 0x34)
            {
                for (int levelIndex = 0; levelIndex < 12; levelIndex++)
                {
                    // Output levels use buffer bytes 34 to 45, which lie within the 46-byte read
                    // made when capability bit 0x800000 is set, and go to indices 41 to 52.
                    double scaledLevel = ((buffer[levelIndex + 0x22] - 0xff) * 0.375);
                    result[0x29 + levelIndex] = scaledLevel;
                }
            }
            if (result.Length > 0x36)
            {
                // Bits 3 and 4 of the detect byte (masks 8 and 16) fill indices 53 and 54, beyond
                // the three bits used above.
                int flagBits = buffer[0x19];
                for (int bitIndex = 3; bitIndex < 5; bitIndex++)
                {
                    int mask = 1 << (bitIndex & 0x1f);
                    if ((flagBits & mask) != 0)
                    {
                        result[0x32 + bitIndex] = 1.0;
                    }
                    else
                    {
                        result[0x32 + bitIndex] = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// Reads 34 bytes from 0x8A and scales the first 12 into levels with the same offset and
        /// step as ReadRealTimeData; no gains are added here, and the length check runs before any
        /// I/O.
        /// </summary>
        protected virtual void ReadRealTimeChannelLevels(ref double[] result)
        {
            if (result.Length > 11)
            {
                int readLength = 0x22;
                byte[] buffer = new byte[readLength];
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                m_ProtocolDriver.Read(0x8a, readLength, 0x8a, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 0x8a, buffer, 0, readLength);
                double[] channelGains = new double[8];
                for (int i = 0; i < 12; i++)
                {
                    result[i] = ((buffer[i] - 0x100) * 0.37628750000000002);
                }
            }
            else
            {
                throw new RealTimeDataInvalidArrayRefException("RoxoWireless300FirmwareProtocol.ReadRealTimeChannelLevels: Invalid Array Reference passed.");
            }
        }

        /// <summary>
        /// Reads 20 bytes from 0x18A and adds the channel gains at 0x196 to the levels in the same
        /// pairing as ReadRealTimeData, with step 0.375 instead of 0.3762875. A short array leaves
        /// result untouched after the read.
        /// </summary>
        protected virtual void ReadRealTimeOutputLevels(ref double[] result)
        {
            int length = 0x14;
            int offset = 0x18a;
            int gainOffset = 0x196;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(offset, length, offset, SSIVerifyImage.Image);
            if (result.Length > 11)
            {
                double[] channelGains = new double[8];
                for (int i = 0; i < 12; i++)
                {
                    result[i] = ((SSIVerifyImage.Image[offset + i] - 0x100) * 0.375);
                }
                for (int j = 0; j < 8; j++)
                {
                    channelGains[j] = ((SSIVerifyImage.Image[gainOffset + j] * 0.375) - 24.0);
                }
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
        /// Reads two bytes at 0x19E and decodes the second into eight inverted flags, a set bit
        /// giving 0.0; needs at least eight elements.
        /// </summary>
        protected virtual void ReadRealTimeExpansionActive(ref double[] result)
        {
            int length = 2;
            int offset = 0x19e;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(offset, length, offset, SSIVerifyImage.Image);
            if (result.Length > 7)
            {
                int expansionBits = SSIVerifyImage.Image[offset + 1];
                for (int i = 0; i < 8; i++)
                {
                    if ((expansionBits & 1) == 1)
                    {
                        result[i] = 0.0;
                    }
                    else
                    {
                        result[i] = 1.0;
                    }
                    expansionBits = expansionBits >> 1;
                }
            }
        }

        /// <summary>
        /// Reads eight adapt-gain bytes at 0x1A4, each scaled as (byte − 255) × 0.3762875, so 0xFF
        /// reads as 0.
        /// </summary>
        protected virtual void ReadRealTimeEnvironmentalAdaptGains(ref double[] result)
        {
            int length = 8;
            int offset = 0x1a4;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(offset, length, offset, SSIVerifyImage.Image);
            if (result.Length > 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    result[i] = ((SSIVerifyImage.Image[offset + i] - 0xff) * 0.37628750000000002);
                }
            }
        }

        /// <summary>
        /// Reads two bytes at 0x1A2 and turns the three lowest bits of the second into 1.0 or 0.0
        /// flags.
        /// </summary>
        protected virtual void ReadRealTimeEnvironmentalDetectFlags(ref double[] result)
        {
            int length = 2;
            int offset = 0x1a2;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(offset, length, offset, SSIVerifyImage.Image);
            if (result.Length > 2)
            {
                int detectFlags = SSIVerifyImage.Image[offset + 1];
                for (int i = 0; i < 3; i++)
                {
                    if ((detectFlags & 1) == 1)
                    {
                        result[i] = 1.0;
                    }
                    else
                    {
                        result[i] = 0.0;
                    }
                    detectFlags = detectFlags >> 1;
                }
            }
        }

        /// <summary>
        /// Reads two bytes at 0x1A0 and returns the second as a 0 to 1 fraction of 127 in element
        /// 0.
        /// </summary>
        protected virtual void ReadRealTimeDynamicDirectionalMode(ref double[] result)
        {
            int length = 2;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(0x1a0, length, 0x1a0, SSIVerifyImage.Image);
            if (result.Length != 0)
            {
                int directionalMode = SSIVerifyImage.Image[0x1a1];
                result[0] = directionalMode / 127.0;
            }
        }

        /// <summary>
        /// Reads the same two bytes at 0x1A0 but uses the first: byte 0x80 gives (128 − 256) ×
        /// 0.3762875 ≈ −48.16.
        /// </summary>
        protected virtual void ReadRealTimeBroadbandInputPower(ref double[] result)
        {
            int length = 2;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(0x1a0, length, 0x1a0, SSIVerifyImage.Image);
            if (result.Length != 0)
            {
                int rawLevel = SSIVerifyImage.Image[0x1a0] - 0x100;
                result[0] = rawLevel * 0.37628750000000002;
            }
        }

        /// <summary>
        /// Reads eight gain bytes at 0x196 scaled as byte × 0.3762875 − 24, so byte 64 gives about
        /// 0.08.
        /// </summary>
        protected virtual void ReadRealTimeChannelGain(ref double[] result)
        {
            int length = 8;
            int offset = 0x196;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.Read(offset, length, offset, SSIVerifyImage.Image);
            if (result.Length > 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    result[i] = ((SSIVerifyImage.Image[offset + i] * 0.37628750000000002) - 24.0);
                }
            }
        }

        /// <summary>
        /// Sends slave command 6 with a zeroed four-byte payload, reads a four-byte capability
        /// word, and rebuilds the valid command, status and measurement lists from its bits.
        /// </summary>
        protected virtual void ReadSSICapabilites(ulong programmerChannel)
        {
            Programmer.SetActiveChannel(programmerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            SSIControlImage.SlaveCommand = 6;
            SSIControlImage.DSPVector = 0;
            SSIControlImage.Image[10] = 0;
            SSIControlImage.Image[11] = 0;
            SSIControlImage.Image[12] = 0;
            SSIControlImage.Image[13] = 0;
            byte[] dataBuffer = new byte[4];
            // The exchange writes 12 bytes from offset 2, covering the header and the zeroed
            // payload at offsets 10 to 13.
            m_ProtocolDriver.WriteWithRead(2, 12, 2, SSIControlImage.Image, 4, 0, dataBuffer);
            // Byte order is mixed: bytes 0 and 1 form the low 16 bits big-endian and bytes 2 and 3
            // the high 16 bits big-endian. Example: {0x00, 0x82, 0x01, 0x00} gives 0x01000082.
            m_CapabilityFlags = (dataBuffer[1] + (dataBuffer[0] * 0x100)) + (dataBuffer[3] * 0x10000) + (dataBuffer[2] * 0x1000000);
            // A zero word leaves the existing lists in place and sets only the flags to 0x200.
            if (m_CapabilityFlags != 0)
            {
                m_log.Info("RoxoWireless300FirmwareProtocol.ReadSSICapabilites " + programmerChannel.ToString(CultureInfo.InvariantCulture));
                List<PecsFirmwareCommand> pecsCommands = new List<PecsFirmwareCommand>();
                List<FirmwareCommand> commands = new List<FirmwareCommand>();
                List<FirmwareStatusFlag> statusFlags = new List<FirmwareStatusFlag>();
                List<FirmwareMeasurement> measurements = new List<FirmwareMeasurement>();
                commands.Add(FirmwareCommand.RebootInstrument);
                commands.Add(FirmwareCommand.InitializeFeedbackCanceller);
                // Reboot, feedback-canceller setup, ResetDSP and the busy flag are added for any
                // non-zero word.
                pecsCommands.Add(PecsFirmwareCommand.ResetDSP);
                statusFlags.Add(FirmwareStatusFlag.BusyStatus);
                if ((m_CapabilityFlags & 0x200) != 0)
                {
                    m_log.Info(Roxo100Capabilities.RefreshMemory + " detected.");
                    commands.Add(FirmwareCommand.RefreshActive);
                    commands.Add(FirmwareCommand.ActivatePreset);
                    pecsCommands.Add(PecsFirmwareCommand.RestorePrograms);
                    pecsCommands.Add(PecsFirmwareCommand.ActivatePreset1);
                    pecsCommands.Add(PecsFirmwareCommand.ActivatePreset2);
                    pecsCommands.Add(PecsFirmwareCommand.ActivatePreset3);
                }
                if ((m_CapabilityFlags & 0x400) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleSine + " detected.");
                    commands.Add(FirmwareCommand.EnableSineGenerator);
                    commands.Add(FirmwareCommand.IsSineGeneratorEnabled);
                    statusFlags.Add(FirmwareStatusFlag.SineGeneratorStatus);
                    pecsCommands.Add(PecsFirmwareCommand.ToggleSineGen);
                }
                if ((m_CapabilityFlags & 0x800) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleNoise + " detected.");
                    commands.Add(FirmwareCommand.EnableNoiseGen);
                    statusFlags.Add(FirmwareStatusFlag.NoiseGeneratorStatus);
                    pecsCommands.Add(PecsFirmwareCommand.ToggleNoiseGen);
                }
                if ((m_CapabilityFlags & 0x80) != 0)
                {
                    m_log.Info(Roxo100Capabilities.SetVolume + " detected.");
                    commands.Add(FirmwareCommand.SetVolumeControlGain);
                    pecsCommands.Add(PecsFirmwareCommand.SaveToneVolume);
                }
                if ((m_CapabilityFlags & 0x40) != 0)
                {
                    m_log.Info(Roxo100Capabilities.GetVolume + " detected.");
                    pecsCommands.Add(PecsFirmwareCommand.RestoreToneVolume);
                }
                if ((m_CapabilityFlags & 8) != 0)
                {
                    m_log.Info(Roxo100Capabilities.EnableOutput + " detected.");
                    commands.Add(FirmwareCommand.MuteOutput);
                    statusFlags.Add(FirmwareStatusFlag.MuteStatus);
                    pecsCommands.Add(PecsFirmwareCommand.MuteOutput);
                    pecsCommands.Add(PecsFirmwareCommand.EnableOutput);
                }
                if ((m_CapabilityFlags & 0x10000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.RealTimeStreaming + " detected.");

                    measurements.Add(FirmwareMeasurement.RealTimeData);
                    statusFlags.Add(FirmwareStatusFlag.RealTimeDataActive);
                    pecsCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                    pecsCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                    pecsCommands.Add(PecsFirmwareCommand.GetRealTimeData);
                    measurements.Add(FirmwareMeasurement.GetChannelLevels);
                    measurements.Add(FirmwareMeasurement.ChannelNoiseManagementGains);
                    measurements.Add(FirmwareMeasurement.ChannelOutputLevels);
                    measurements.Add(FirmwareMeasurement.ExpansionActiveFlags);
                    measurements.Add(FirmwareMeasurement.EnvironmentDetectFlags);
                    measurements.Add(FirmwareMeasurement.GetGainVector);
                    measurements.Add(FirmwareMeasurement.BroadbandPower);
                    measurements.Add(FirmwareMeasurement.GetVCGain);
                    pecsCommands.Add(PecsFirmwareCommand.GetFLMInputs);
                    pecsCommands.Add(PecsFirmwareCommand.GetBroadbandInputLevel);
                    pecsCommands.Add(PecsFirmwareCommand.GetOutputLevels);
                    pecsCommands.Add(PecsFirmwareCommand.GetEnvironmentalAdaptGains);
                    pecsCommands.Add(PecsFirmwareCommand.GetExpansionFlags);
                    pecsCommands.Add(PecsFirmwareCommand.GetEnvironmentalDetectFlags);
                    pecsCommands.Add(PecsFirmwareCommand.GetDynamicDirectionalMode);
                }
                if ((m_CapabilityFlags & 0x1000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.PulseTones + " detected.");
                    commands.Add(FirmwareCommand.PulsedSineGen);
                    commands.Add(FirmwareCommand.ToneBurstSequence);
                    pecsCommands.Add(PecsFirmwareCommand.PulsedSineGen);
                }
                // Either bit of 0x30 enables channel-level reads; the same entries may also be
                // added by the real-time bit, so the lists can hold duplicates, which does not
                // affect Contains.
                if ((m_CapabilityFlags & 0x30) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ReadAllFLM + " detected.");
                    measurements.Add(FirmwareMeasurement.GetChannelLevels);
                    commands.Add(FirmwareCommand.PulsedSineGen);
                    pecsCommands.Add(PecsFirmwareCommand.GetFLMInputs);
                }
                if ((m_CapabilityFlags & 2) != 0)
                {
                    m_log.Info(Roxo100Capabilities.BlockChecksum + " detected.");
                    // Bit 2 switches verification to checksums; this method never sets packet
                    // read-back back to true.
                    m_PacketVerify = false;
                }
                if ((m_CapabilityFlags & 0x40000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.DSPEnable + " detected.");
                    pecsCommands.Add(PecsFirmwareCommand.StopDSP);
                    pecsCommands.Add(PecsFirmwareCommand.StartDSP);
                    statusFlags.Add(FirmwareStatusFlag.DSPEnabled);
                }
                if ((m_CapabilityFlags & 4) != 0)
                {
                    m_log.Info(Roxo100Capabilities.CallSubProgram + " detected.");
                    commands.Add(FirmwareCommand.CallSubProgram);
                    pecsCommands.Add(PecsFirmwareCommand.CallSubProgram);
                }
                if ((m_CapabilityFlags & 1) != 0)
                {
                    m_log.Info(Roxo100Capabilities.VerifyEEPROM + " detected.");
                    pecsCommands.Add(PecsFirmwareCommand.VerifyEEPROM);
                    statusFlags.Add(FirmwareStatusFlag.EEPROMBootable);
                }
                if ((m_CapabilityFlags & 0x100) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleUI + " detected.");
                    commands.Add(FirmwareCommand.EnableUserInterface);
                    pecsCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
                }
                if ((m_CapabilityFlags & 0x8000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ReadWriteMemory + " detected.");
                    pecsCommands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                    commands.Add(FirmwareCommand.RestoreSettings);
                    commands.Add(FirmwareCommand.SaveSettings);
                }
                if ((m_CapabilityFlags & 0x2000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.CaptureSpectrum + " detected.");
                    pecsCommands.Add(PecsFirmwareCommand.GetInputSpectrum);
                }
                if ((m_CapabilityFlags & 0x80000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.DataLogSupport + " detected.");
                    pecsCommands.Add(PecsFirmwareCommand.EnableDataLog);
                    pecsCommands.Add(PecsFirmwareCommand.DisableDataLog);
                    pecsCommands.Add(PecsFirmwareCommand.ResetDataLog);
                    commands.Add(FirmwareCommand.EnableDataLog);
                    commands.Add(FirmwareCommand.ResetDataLog);
                }
                if ((m_CapabilityFlags & 0x100000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.FBCAbortSupport + " detected.");
                    commands.Add(FirmwareCommand.AbortFBCInitialization);
                }
                if ((m_CapabilityFlags & 0x200000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.FBCResetSupport + " detected.");
                    commands.Add(FirmwareCommand.ResetFBCInitialization);
                }
                if ((m_CapabilityFlags & 0x400000) != 0)
                {
                    commands.Add(FirmwareCommand.StartCustomToneSequence);
                    commands.Add(FirmwareCommand.StopCustomToneSequence);
                }
                if ((m_CapabilityFlags & 0x800000) != 0)
                {
                    measurements.Add(FirmwareMeasurement.BroadbandOutputPower);
                }
                if ((m_CapabilityFlags & 0x1000000) != 0)
                {
                    measurements.Add(FirmwareMeasurement.RealEarMeasurement);
                }
                if ((m_CapabilityFlags & 0x2000000) != 0)
                {
                    commands.Add(FirmwareCommand.SelfDiagnosticsInit);
                    commands.Add(FirmwareCommand.SelfDiagnosticsTest);
                    pecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsInit);
                    pecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsTest);
                }
                if ((m_CapabilityFlags & 0x10000000) != 0)
                {
                    commands.Add(FirmwareCommand.RFEnable);
                    pecsCommands.Add(PecsFirmwareCommand.RFEnable);
                }
                // The new lists replace the old ones as a set, so callers holding references to
                // the previous lists keep the old contents.
                ValidPECSCommands = pecsCommands;
                ValidCommands = commands;
                ValidStatusFlags = statusFlags;
                ValidMeasurements = measurements;
            }
            else
            {
                // 0x200 is the bit that gates preset and refresh commands in the lists, but the
                // lists themselves are not rebuilt here.
                m_CapabilityFlags = 0x200;
            }
        }

        /// <summary>
        /// Sends radio slave command 0x20 with vector 7 and stores the two reply bytes, first byte
        /// high, as the radio capability word.
        /// </summary>
        protected virtual void ReadRFCapabilities()
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = 0x20;
            SSIControlImage.DSPVector = 7;
            int length = 2;
            length = 2;
            byte[] buffer = new byte[length];
            m_ProtocolDriver.WriteWithRead(2, length, 2, SSIControlImage.Image, 10, length, 10, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 10, buffer, 0, length);
            _RadioCommandCapabilities = (Convert.ToInt32(buffer[0]) << 8) + Convert.ToInt32(buffer[1]);
        }

        /// <summary>
        /// Reads length SURF register bytes starting at register base + start, using the block's
        /// own device address, and stores them into the live-memory model at the same offset.
        /// </summary>
        protected void ReadSURFRegisters(IMemoryBlockData targetBlock, int start, int length)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            int deviceAddress = Convert.ToInt32(targetBlock.MemoryBlockSpecification.DeviceAddress);
            m_ProtocolDriver.SetDeviceAddress(deviceAddress);
            int registerAddress = Convert.ToInt32(targetBlock.MemoryBlockSpecification.BaseInstrumentAddress) + start;
            // The buffer is sized for the whole block so the driver can place data at offset
            // start; start + length must not exceed the block length.
            byte[] dataBuffer = new byte[targetBlock.Length];
            m_ProtocolDriver.Read(registerAddress, length, start, dataBuffer);
            InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock).SetDataRange(targetBlock, start, dataBuffer, start, length);
        }

        /// <summary>
        /// Maps a block name to its EEPROM area code and sends the store command. An unmappable
        /// name or missing handle throws; a busy bit left in the returned status throws as a
        /// timeout.
        /// </summary>
        protected void SendEEPROMWriteCommand(string id)
        {
            int command = (int) GetTypeCodeForMemoryType(id);
            if ((command != -1) && (InstrumentHandle != null))
            {
                SendEEPROMWriteCommand(command);
                if (CheckLastStatus(InstrumentStatus.BusyStatus))
                {
                    throw new InstrumentBusyException("Timeout occured during SendEEPROMWriteCommand for " + id);
                }
            }
            else
            {
                if (InstrumentHandle == null)
                {
                    throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
                }
                throw new MemoryTypeIDInvalidException(id);
            }
        }

        /// <summary>
        /// Enum form of the same store request, with the block's registered name in the timeout
        /// message.
        /// </summary>
        protected void SendEEPROMWriteCommand(MemoryTypeID id)
        {
            int command = (int) GetTypeCodeForMemoryType(id);
            if ((command != -1) && (InstrumentHandle != null))
            {
                SendEEPROMWriteCommand(command);
                if (CheckLastStatus(InstrumentStatus.BusyStatus))
                {
                    throw new InstrumentBusyException("Timeout occured during SendEEPROMWriteCommand for " + (string) MemoryTypeIDStrings.Instance.EnumToStringMap[id]);
                }
            }
            else
            {
                if (InstrumentHandle == null)
                {
                    throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
                }
                throw new MemoryTypeIDInvalidException(id);
            }
        }

        /// <summary>
        /// Sends slave command 0x15 with the area code as the DSP vector and reads two status bytes
        /// in the same exchange; the device address is not set here, so the caller relies on the
        /// address already selected.
        /// </summary>
        private void SendEEPROMWriteCommand(int command)
        {
            int slaveCommand = 0x15;
            int dspVector = command;
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            SSIControlImage.SlaveCommand = slaveCommand;
            SSIControlImage.DSPVector = dspVector;
            int messageLengthinBytes = 2;
            byte[] statusBits = new byte[2];
            m_ProtocolDriver.WriteWithStatus(2, messageLengthinBytes, 2, SSIControlImage.Image, 0, statusBits);
            // Replaces the cached status word and auto-execute flag with the bytes just returned,
            // which the callers then test for busy.
            SetStatus(statusBits);
        }

        /// <summary>
        /// Fills capability state with a fixed full set instead of asking the instrument, and
        /// switches verification to checksums.
        /// </summary>
        protected void SetMaxCapabilities()
        {
            m_PacketVerify = false;
            // 0xFF7FF sets every bit from 0 to 19 except 0x800, so bit-gated paths such as 0x8000
            // and 0x4000 behave as supported.
            m_CapabilityFlags = 0xFF7FF;
            List<PecsFirmwareCommand> pecsCommands = new List<PecsFirmwareCommand>();
            pecsCommands.Add(PecsFirmwareCommand.ResetDSP);
            pecsCommands.Add(PecsFirmwareCommand.RestorePrograms);
            pecsCommands.Add(PecsFirmwareCommand.ActivatePreset1);
            pecsCommands.Add(PecsFirmwareCommand.ActivatePreset2);
            pecsCommands.Add(PecsFirmwareCommand.ActivatePreset3);
            pecsCommands.Add(PecsFirmwareCommand.ToggleSineGen);
            pecsCommands.Add(PecsFirmwareCommand.SaveToneVolume);
            pecsCommands.Add(PecsFirmwareCommand.RestoreToneVolume);
            pecsCommands.Add(PecsFirmwareCommand.MuteOutput);
            pecsCommands.Add(PecsFirmwareCommand.EnableOutput);
            pecsCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
            pecsCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
            pecsCommands.Add(PecsFirmwareCommand.GetRealTimeData);
            pecsCommands.Add(PecsFirmwareCommand.PulsedSineGen);
            pecsCommands.Add(PecsFirmwareCommand.GetFLMInputs);
            pecsCommands.Add(PecsFirmwareCommand.StopDSP);
            pecsCommands.Add(PecsFirmwareCommand.StartDSP);
            pecsCommands.Add(PecsFirmwareCommand.CallSubProgram);
            pecsCommands.Add(PecsFirmwareCommand.VerifyEEPROM);
            pecsCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
            pecsCommands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
            pecsCommands.Add(PecsFirmwareCommand.EnableDataLog);
            pecsCommands.Add(PecsFirmwareCommand.DisableDataLog);
            pecsCommands.Add(PecsFirmwareCommand.ResetDataLog);
            List<FirmwareCommand> commands = new List<FirmwareCommand>();
            commands.Add(FirmwareCommand.RebootInstrument);
            commands.Add(FirmwareCommand.InitializeFeedbackCanceller);
            commands.Add(FirmwareCommand.AbortFBCInitialization);
            commands.Add(FirmwareCommand.RefreshActive);
            commands.Add(FirmwareCommand.ActivatePreset);
            commands.Add(FirmwareCommand.EnableSineGenerator);
            commands.Add(FirmwareCommand.IsSineGeneratorEnabled);
            commands.Add(FirmwareCommand.SetVolumeControlGain);
            commands.Add(FirmwareCommand.MuteOutput);
            commands.Add(FirmwareCommand.PulsedSineGen);
            commands.Add(FirmwareCommand.ToneBurstSequence);
            commands.Add(FirmwareCommand.PulsedSineGen);
            commands.Add(FirmwareCommand.CallSubProgram);
            commands.Add(FirmwareCommand.EnableUserInterface);
            commands.Add(FirmwareCommand.RestoreSettings);
            commands.Add(FirmwareCommand.SaveSettings);
            commands.Add(FirmwareCommand.EnableDataLog);
            commands.Add(FirmwareCommand.ResetDataLog);
            List<FirmwareStatusFlag> statusFlags = new List<FirmwareStatusFlag>();
            statusFlags.Add(FirmwareStatusFlag.BusyStatus);
            statusFlags.Add(FirmwareStatusFlag.SineGeneratorStatus);
            statusFlags.Add(FirmwareStatusFlag.MuteStatus);
            statusFlags.Add(FirmwareStatusFlag.RealTimeDataActive);
            statusFlags.Add(FirmwareStatusFlag.DSPEnabled);
            statusFlags.Add(FirmwareStatusFlag.EEPROMBootable);
            List<FirmwareMeasurement> measurements = new List<FirmwareMeasurement>();
            measurements.Add(FirmwareMeasurement.RealTimeData);
            measurements.Add(FirmwareMeasurement.GetChannelLevels);
            ValidPECSCommands = pecsCommands;
            ValidCommands = commands;
            ValidStatusFlags = statusFlags;
            ValidMeasurements = measurements;
        }

        /// <summary>
        /// Common command path: select channel and instrument address, wait for idle, write the
        /// two-byte command and vector, and send driver command 2 unless auto-execute is on.
        /// </summary>
        protected virtual void SendSlaveCommand(int commandCode, int dspVector)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = commandCode;
            SSIControlImage.DSPVector = dspVector;
            int messageLengthinBytes = 2;
            WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
            if (!m_AutoExecuteEnabled)
            {
                m_ProtocolDriver.SendCommand(2);
            }
        }

        /// <summary>
        /// Like SendSlaveCommand but also sets the target memory spec field and sends three bytes
        /// from offset 2, so the data value must fit in that one byte.
        /// </summary>
        protected virtual void SendSlaveCommandWithData(int commandCode, int dspVector, int data)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = commandCode;
            SSIControlImage.DSPVector = dspVector;
            SSIControlImage.TargetMemorySpec = data;
            int messageLengthinBytes = 3;
            WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
            if (!m_AutoExecuteEnabled)
            {
                m_ProtocolDriver.SendCommand(2);
            }
        }

        /// <summary>
        /// Refreshes the status word from the instrument and then tests the requested bit in it.
        /// </summary>
        protected virtual bool TestStatus(InstrumentStatus statusType)
        {
            UpdateStatus();
            return CheckLastStatus(statusType);
        }

        /// <summary>
        /// Sends driver command 4 and reads two status bytes; the address is set but not the
        /// channel, so the caller must have selected it. Example: {0x01, 0x06} gives 0x0106: busy,
        /// auto-execute and real-time active.
        /// </summary>
        protected virtual void UpdateStatus()
        {
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            m_ProtocolDriver.SendCommand(4);
            byte[] dataBuffer = new byte[2];
            m_ProtocolDriver.ReadMore(2, 0, dataBuffer);
            LatestStatus = (dataBuffer[0] << 8) | dataBuffer[1];
            m_AutoExecuteEnabled = (dataBuffer[1] & 4) != 0;
        }

        /// <summary>
        /// Stores a status pair obtained from a write-with-status exchange, with the same byte
        /// order as UpdateStatus.
        /// </summary>
        protected virtual void SetStatus(byte[] status)
        {
            LatestStatus = (status[0] << 8) | status[1];
            m_AutoExecuteEnabled = (status[1] & 4) != 0;
        }

        /// <summary>
        /// Compares the sent and read-back packets from offset 2 for messageLengthinBytes bytes.
        /// With auto-execute on, the first byte at offset 2 is skipped. Any difference logs and
        /// throws with the offset, so a true return means a full match.
        /// </summary>
        protected bool VerifySSIControlData(int messageLengthinBytes)
        {
            bool matches = true;
            int index = 2;
            int endIndex = 2 + messageLengthinBytes;
            if (m_AutoExecuteEnabled)
            {
                index++;
            }
            while (index < endIndex)
            {
                if (SSIControlImage.Image[index] != SSIVerifyImage.Image[index])
                {
                    matches = false;
                    break;
                }
                index++;
            }
            if (!matches)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Write - Packet Verification Failed at offset {0}. ", new object[] { index });
                m_log.Error(message);
                throw new IOIntegrityException(message);
            }
            return matches;
        }

        /// <summary>
        /// Polls the busy bit up to 200 times with a 20 ms sleep between polls, about four seconds
        /// of sleeping, and throws InstrumentBusyException when the count runs out. Returning means
        /// the last poll read not busy, so the result is false.
        /// </summary>
        protected override bool WaitForNotBusy()
        {
            int pollsLeft = 200;
            bool busy = true;
            while ((busy = TestStatus(InstrumentStatus.BusyStatus)) != false)
            {
                pollsLeft--;
                if (pollsLeft <= 0)
                {
                    InstrumentBusyException exception = new InstrumentBusyException("RoxoWireless300FirmwareProtocol: Timeout waiting for command completion.");
                    throw exception;
                }
                System.Threading.Thread.Sleep(20);
            }
            return busy;
        }
        
        /// <summary>
        /// Writes one block chosen by enum: SURF blocks in full through WriteSURFRegisters,
        /// instrument blocks through the strategy-based or forced write. Blocks on any other device
        /// address are skipped without error.
        /// </summary>
        protected void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, bool verify, bool forceWrite)
        {
            InstrumentHandle = instrumentHandle;
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle);
            m_log.Info("Write - MemTypeId to be written to: " + memtype);
            m_log.Info("Write - verify flag: " + verify);
            IMemoryBlockData targetBlock = memCollection.CreateOrFind(memtype);
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype);
            }

            if (targetBlock.MemoryBlockSpecification.DeviceAddress == _SURFAddress)
            {
                int start = 0;
                int length = Convert.ToInt32(targetBlock.Length);
                WriteSURFRegisters(targetBlock, start, length);
            }
            else if (targetBlock.MemoryBlockSpecification.DeviceAddress == _InstrumentAddress)
            {
                if (!forceWrite)
                {
                    Write(targetBlock, liveMemoryBanks, verify);
                }
                else
                {
                    WriteBlockForced(targetBlock, liveMemoryBanks, verify);
                }
            }
        }

        /// <summary>
        /// String-named form that finds the live banks through the handle itself; the routing and
        /// forced choice match the enum form.
        /// </summary>
        protected void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, bool verify, bool forceWrite)
        {
            InstrumentHandle = instrumentHandle;
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle);
            m_log.Info("Write - MemTypeId to be written to: " + memtype);
            m_log.Info("Write - verify flag: " + verify);
            MemoryBlockDefinition targetBlock = memCollection.Find(memtype);
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype);
            }
            if (targetBlock.DeviceAddress == _SURFAddress)
            {
                int start = 0;
                int length = Convert.ToInt32(targetBlock.Length);
                WriteSURFRegisters(targetBlock, start, length);
            }
            else if (targetBlock.DeviceAddress == _InstrumentAddress)
            {
                if (!forceWrite)
                {
                    Write(targetBlock, instrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock), verify);
                }
                else
                {
                    WriteBlockForced(targetBlock, instrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock), verify);
                }
            }
        }

        /// <summary>
        /// Chooses a write strategy and runs it, then checksums the returned range for the
        /// smallest-range path, and finally records the whole block in the live-memory model.
        /// </summary>
        protected virtual void Write(IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            WriteStrategy strategy = EvaluateWriteStrategy(targetBlock, liveMemoryBanks);
            MemoryRange range = null;
            switch (strategy)
            {
                case WriteStrategy.SmallestRange:
                    range = WriteSmallestRange(targetBlock, liveMemoryBanks);
                    break;

                case WriteStrategy.AllModifiedRanges:
                    WriteAllModifiedRanges(verify, targetBlock, liveMemoryBanks);
                    break;

                // Address/value writes need capability bit 0x20000; without it the smallest
                // modified range is written instead and verified below.
                case WriteStrategy.SpecificLocations:
                    if ((CapabilityFlags & 0x20000) != 0)
                    {
                        WriteSpecificAddresses(verify, targetBlock, liveMemoryBanks);
                    }
                    else
                    {
                        range = WriteSmallestRange(targetBlock, liveMemoryBanks);
                    }
                    break;
            }
            // Only a returned range is checked here; the all-ranges and specific-address paths
            // verify inside their own methods. NVM data is checksummed only with bit 0x4000000.
            if (verify && !m_PacketVerify && ((targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NVMData) || ((CapabilityFlags & 0x4000000) != 0)))
            {
                    if ((range != null) && (range.Length > 0))
                    {
                        VerifyMemoryRangeChecksum(targetBlock, range);
                    }
            }
            // The whole block is recorded after the write with false as the last argument, while
            // forced writes pass true.
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, targetBlock.Length, false);
        }

        /// <summary>
        /// Writes each modified range in order, checksumming each right after it is sent when the
        /// verify conditions hold, so a failure stops before later ranges are written.
        /// </summary>
        protected void WriteAllModifiedRanges(bool verify, IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            List<MemoryRange> modifiedRanges = liveMemoryBanks.FindModifiedRanges(targetBlock);
            bool verifyChecksum = verify && !m_PacketVerify && ((targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NVMData) || ((CapabilityFlags & 0x4000000) != 0));
            foreach (MemoryRange range in modifiedRanges)
            {
                WriteRange(targetBlock, range);
                if (verifyChecksum && !VerifyMemoryRangeChecksum(targetBlock, range))
                {
                    throw new IOIntegrityException("RoxoWireless300FirmwareProtocol.Write: Block Checksum verification failed.");
                }
            }
        }

        /// <summary>
        /// Writes the entire block from word 0 regardless of dirty state, optionally checksums it,
        /// and records the full block with true as the last argument.
        /// </summary>
        protected void WriteBlockForced(IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
            range.StartAddress = 0;
            range.Length = Convert.ToUInt32(targetBlock.MemoryBlockSpecification.BufferLengthInWords);
            WriteRange(targetBlock, range);
            if (verify && !m_PacketVerify && ((targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NVMData) || ((CapabilityFlags & 0x4000000) != 0)))
            {
                    VerifyMemoryRangeChecksum(targetBlock, range);
            }
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, targetBlock.Length, true);
        }

        /// <summary>
        /// Writes MessageLength bytes of the packet from offset 2 to address 2 on the current
        /// device.
        /// </summary>
        protected void WriteControlStructure(byte[] SSIControlStruct, int MessageLength)
        {
            m_ProtocolDriver.Write(2, MessageLength, 2, SSIControlStruct);
        }

        /// <summary>
        /// Sends a range to instrument memory in chunks of at most 256 bytes, halved to 128 words
        /// for 16-bit blocks. Each chunk waits for idle, writes, optionally reads back and
        /// compares, then triggers execution unless auto-execute is on.
        /// </summary>
        protected void WriteRange(IMemoryBlockData targetBlock, MemoryRange memRange)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            // Channel 0 is labelled Left and any other channel Right, for the log lines only.
            string sideLabel = (InstrumentHandle.ProgrammerChannel == 0L) ? "(Left)" : "(Right)";
            uint maximumMessageLengthThatCanBeSentToTarget = m_ProtocolDriver.MaximumMessageLength;
            // Example: 300 words in a 16-bit block with a 16-bit parent go as 128, 128 and 44
            // words, that is 256, 256 and 88 bytes, in messages of 264, 264 and 96 bytes.
            if (maximumMessageLengthThatCanBeSentToTarget > 0x100)
            {
                maximumMessageLengthThatCanBeSentToTarget = 0x100;
            }
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 0x10)
            {
                maximumMessageLengthThatCanBeSentToTarget /= 2;
            }
            var parentBlockData = targetBlock.ParentBlockData;
            int wordsRemaining = (int)targetBlock.GetRangeLengthInWords(memRange);
            uint instrumentAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + targetBlock.GetRangeEffectiveStart(memRange);
            m_log.Info("WriteRange" + sideLabel + " - TargetAddress (start address of memblock on the instr): " + instrumentAddress.ToString("X4", CultureInfo.InvariantCulture));
            // The buffer offset is in bytes: a 16-bit block starting at word 0x10 writes from byte
            // 0x20.
            int ssiBufferAddress = (int)targetBlock.GetRangeEffectiveStart(memRange);
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 0x10)
            {
                ssiBufferAddress *= 2;
            }
            m_log.Info("WriteRange" + sideLabel + " - MemoryBlock: " + targetBlock);
            m_log.Info("WriteRange" + sideLabel + " - block address (byte address of the block within the memblock): " + ssiBufferAddress.ToString("X4", CultureInfo.InvariantCulture));
            // 0x10A here is only logged; each chunk recomputes the real length as its byte count
            // plus 8.
            int messageLengthinBytes = 0x10a;
            m_log.Info("WriteRange" + sideLabel + " - Max length of the SSI message: " + messageLengthinBytes.ToString("X4", CultureInfo.InvariantCulture));
            while (wordsRemaining > 0)
            {
                int chunkWords = wordsRemaining;
                if (chunkWords > maximumMessageLengthThatCanBeSentToTarget)
                {
                    chunkWords = (int)maximumMessageLengthThatCanBeSentToTarget;
                }
                int transferLength = chunkWords;
                // As in ReadMemoryRange, the parent's word size decides whether the chunk's word
                // count is doubled into bytes, and the parent must exist.
                if (parentBlockData.MemoryBlockSpecification.BitsPerWord == 0x10)
                {
                    transferLength *= 2;
                }
                SSIControlImage.InitBlockTransfer(targetBlock, Roxo100SlaveCommands.SSI_ExecWriteBufferToTarget, ssiBufferAddress, transferLength);
                messageLengthinBytes = transferLength + 8;
                WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
                bool packetVerified = true;
                // With read-back on, a mismatch throws from VerifySSIControlData, so the range
                // stops at the failing chunk and later chunks are not sent.
                if (m_PacketVerify)
                {
                    m_ProtocolDriver.Read(2, messageLengthinBytes, 2, SSIVerifyImage.Image);
                    try
                    {
                        packetVerified = VerifySSIControlData(messageLengthinBytes);
                    }
                    catch (IOIntegrityException exception)
                    {
                        throw exception;
                    }
                }
                // Counters advance only after a chunk is accepted, and driver command 2 is sent
                // once per chunk when auto-execute is off.
                if (packetVerified)
                {
                    wordsRemaining -= chunkWords;
                    instrumentAddress += (uint)chunkWords;
                    ssiBufferAddress += transferLength;
                    if (!m_AutoExecuteEnabled)
                    {
                        m_ProtocolDriver.SendCommand(2);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the smallest modified range. For non-16-bit blocks it works through a temporary
        /// 16-bit view of the same bytes, then converts the written range back into the block's own
        /// word size for the caller's checksum.
        /// </summary>
        protected MemoryRange WriteSmallestRange(IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            MemoryRange range = null;
            IMemoryBlockData wordBlock = null;
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
            {
                range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                wordBlock = targetBlock;
            }
            else
            {
                // The word view's size is the block's bits divided into 16-bit words: an 8-bit
                // block of 10 bytes becomes 5 words, and the view's Length is 10 bytes.
                int quantity = (targetBlock.MemoryBlockSpecification.BufferLengthInWords * targetBlock.MemoryBlockSpecification.BitsPerWord) / 0x10;
                if (targetBlock is MemoryBlockDefinition)
                {
                    MemoryBlockDefinition sourceDefinition = targetBlock as MemoryBlockDefinition;
                    wordBlock = new MemoryBlockDefinition();
                    MemoryBlockDefinition wordDefinition = wordBlock as MemoryBlockDefinition;
                    wordDefinition.BitsPerWord = 0x10;
                    wordDefinition.IsBigEndian = sourceDefinition.IsBigEndian;
                    wordDefinition.MemoryGroup = sourceDefinition.MemoryGroup;
                    wordDefinition.VirtualAddress = sourceDefinition.BaseInstrumentAddress;
                    wordDefinition.BaseInstrumentAddress = sourceDefinition.BaseInstrumentAddress;
                    wordDefinition.Length = (uint)(quantity * 2);
                    wordDefinition.ParentCollection = sourceDefinition.ParentCollection;
                    wordDefinition.ParentMemoryType = sourceDefinition.ParentMemoryType;
                    wordDefinition.MemoryType = sourceDefinition.MemoryType;
                    // Dirty-range search runs on the word view, so a single changed byte causes
                    // its whole 16-bit word to be sent.
                    range = liveMemoryBanks.FindSmallestModifiedRange(wordBlock);
                }
                else
                {
                    IMemoryBlockSpecification memoryBlockSpecification = targetBlock.MemoryBlockSpecification;
                    IMemoryBlockSpecification wordSpecification = new MemoryBlockSpecification(memoryBlockSpecification.BaseInstrumentAddress, memoryBlockSpecification.MemoryType, memoryBlockSpecification.MemoryGroup, (uint)(quantity * 2), memoryBlockSpecification.ParentMemoryType, 0x10, memoryBlockSpecification.BufferLengthInWords, memoryBlockSpecification.IsBigEndian, memoryBlockSpecification.BaseInstrumentAddress, memoryBlockSpecification.DeviceAddress);
                    // Blocks that are not definitions get a temporary block built from a new
                    // 16-bit specification with the same base address, group and device address.
                    wordBlock = MemoryBlockBase.CreateTemporaryBlock(wordSpecification, targetBlock.ParentBlockData);
                    range = liveMemoryBanks.FindSmallestModifiedRange(wordBlock);
                }
            }
            if ((range.Length > 0) && (wordBlock != null))
            {
                WriteRange(wordBlock, range);
                // The returned range is rescaled from 16-bit words to the block's units: start 3
                // and length 2 in an 8-bit block become start 6 and length 4.
                if (wordBlock.MemoryBlockSpecification.BitsPerWord != targetBlock.MemoryBlockSpecification.BitsPerWord)
                {
                    range.StartAddress = (uint)((range.StartAddress * wordBlock.MemoryBlockSpecification.BitsPerWord) / targetBlock.MemoryBlockSpecification.BitsPerWord);
                    range.Length = (uint)((range.Length * wordBlock.MemoryBlockSpecification.BitsPerWord) / targetBlock.MemoryBlockSpecification.BitsPerWord);
                    range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                }
            }
            return range;
        }

        /// <summary>
        /// Sends dirty locations as address/value pairs with slave command 0x18, up to 127 pairs
        /// per packet. Each packet waits for idle and may be read back, and a block checksum
        /// follows at the end when checksum verification applies.
        /// </summary>
        protected void WriteSpecificAddresses(bool verify, IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            List<AddressValuePair> locationList = new List<AddressValuePair>();
            BuildAddressValueList(targetBlock, liveMemoryBanks, locationList);
            int pairsRemaining = locationList.Count;
            int index = 0;
            // The command and buffer address fields are set once before the loop and reused by
            // every packet; only the transfer length and payload change per chunk.
            SSIControlImage.SlaveCommand = 0x18;
            SSIControlImage.SSIBufferAddress = 5;
            if (pairsRemaining > 0)
            {
                Programmer.SetActiveChannel(base.InstrumentHandle.ProgrammerChannel);
                while (pairsRemaining > 0)
                {
                    int blocklength = 0;
                    // Example: 300 pairs go as packets of 127, 127 and 46.
                    if (pairsRemaining > 0x7f)
                    {
                        blocklength = 0x7f;
                    }
                    else
                    {
                        blocklength = pairsRemaining;
                    }
                    int messageLengthinBytes = this.FillSSIControlForSpecificAddresses(locationList, ref index, blocklength);
                    pairsRemaining -= blocklength;
                    WaitForNotBusy();
                    WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
                    bool packetVerified = true;
                    // Packet read-back here also requires the verify argument, unlike WriteRange,
                    // which reads back whenever packet verification is on.
                    if (verify && m_PacketVerify)
                    {
                        m_ProtocolDriver.Read(2, messageLengthinBytes, 2, SSIVerifyImage.Image);
                        packetVerified = this.VerifySSIControlData(messageLengthinBytes);
                    }
                    if (packetVerified && !m_AutoExecuteEnabled)
                    {
                        m_ProtocolDriver.SendCommand(2);
                    }
                }
                // The checksum covers the whole block from word 0, not just the changed locations,
                // and is skipped when there were no pairs to send.
                if (verify && !m_PacketVerify)
                {
                    MemoryRange rangeDescriptor = new MemoryRange();
                    rangeDescriptor.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                    rangeDescriptor.StartAddress = 0;
                    rangeDescriptor.Length = Convert.ToUInt32(targetBlock.MemoryBlockSpecification.BufferLengthInWords);
                    VerifyMemoryRangeChecksum(targetBlock, rangeDescriptor);
                }
            }
        }

        /// <summary>
        /// Writes length bytes of a block to SURF registers starting at register base + start,
        /// taking data from the block's local copy at the same offset and addressing the
        /// _SURFAddress device.
        /// </summary>
        protected void WriteSURFRegisters(IMemoryBlockData targetBlock, int start, int length)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_SURFAddress);
            int registerAddress = Convert.ToInt32(targetBlock.MemoryBlockSpecification.BaseInstrumentAddress) + start;
            byte[] dataBuffer = new byte[targetBlock.Length];
            targetBlock.GetDataRange(start, ref dataBuffer, start, length);
            m_ProtocolDriver.Write(registerAddress, length, start, dataBuffer);
        }

        /// <summary>
        /// Sends RestorePrograms, code 15 with vector 0xFF, through the plain command path.
        /// </summary>
        public override void RefreshActive()
        {
            SendCommand(PecsFirmwareCommand.RestorePrograms);
        }

        /// <summary>
        /// Accepts preset indices 0 to 3 and throws for others before any I/O.
        /// </summary>
        public override void ActivatePreset(int memory)
        {
            if ((memory < 0) || (memory > 3))
            {
                throw new MemoryIndexInvalidException("Invalid Instrument Preset index");
            }
            // The command enum value is 5 + memory, so index 2 gives value 7; GetCommandCode and
            // GetDSPVector then supply code 15 and the preset's vector.
            PecsFirmwareCommand commandType = (PecsFirmwareCommand) (5 + memory);
            SendCommand(commandType);
        }

        /// <summary>
        /// Sends raw driver command 0x42 rather than a control-structure command, so there is no
        /// busy wait or execute step.
        /// </summary>
        public override void AbortFBCInitialization()
        {
            if (IsCommandSupported(FirmwareCommand.AbortFBCInitialization))
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                m_ProtocolDriver.SendCommand(0x42);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.AbortFBCInitialization);
            }
        }

        /// <summary>
        /// Reads a fresh status word and tests the sine generator bit.
        /// </summary>
        public override bool IsSineGeneratorEnabled()
        {
            return GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
        }

        /// <summary>
        /// The instrument only offers a toggle, so the current state is read first and the toggle
        /// is sent when it differs from the request.
        /// </summary>
        public override void EnableSineGenerator(bool turnOn)
        {
            bool status = GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
            if (((status && !turnOn) || (!status && turnOn)))
            {
                SendCommand(PecsFirmwareCommand.ToggleSineGen);
            }
        }

        /// <summary>
        /// Sends the pulsed sine command with vector 1, bypassing the valid-command check.
        /// </summary>
        public override void TriggerPulsedSineGenerator()
        {
            int commandCode = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int dspVector = 1;
            SendSlaveCommand(commandCode, dspVector);
        }

        /// <summary>
        /// Plays a tone sequence using the pulsed sine command with the tone number as vector.
        /// Without extended tone support, types at or above TonePurgePos are silently ignored;
        /// sequenceArgument is not used.
        /// </summary>
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            bool extendedTonesSupported = (m_CapabilityFlags & 0x8000000) != 0;
            if (!extendedTonesSupported && (type >= ToneSequenceType.TonePurgePos))
            {
                return;
            }
            int commandCode = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int toneType = (int) type;
            if (extendedTonesSupported)
            {
                toneType = GetRoxoToneType(type);
            }
            SendSlaveCommand(commandCode, toneType);
        }

        /// <summary>
        /// Plays the given sequence through TriggerBurstToneSequence with no argument.
        /// </summary>
        public override void PlayEventIndicatorDemo(ToneSequenceType type)
        {
            TriggerBurstToneSequence(type, default(int?));
        }

        /// <summary>
        /// Reads the current mute bit and sends EnableOutput or MuteOutput only when the state must
        /// change.
        /// </summary>
        public override void MuteOutput(bool muteOn)
        {
            bool status = GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.MuteStatus);
            if (status && !muteOn)
            {
                SendCommand(PecsFirmwareCommand.EnableOutput);
            }
            if (!status && muteOn)
            {
                SendCommand(PecsFirmwareCommand.MuteOutput);
            }
        }

        /// <summary>
        /// Maps a public status flag to the internal bit and reads it fresh from the instrument;
        /// unmapped flags return false without I/O.
        /// </summary>
        public override bool ReadStatusFlag(FirmwareStatusFlag status)
        {
            InstrumentStatus statusType;
            switch (status)
            {
                case FirmwareStatusFlag.DSPEnabled:
                    statusType = InstrumentStatus.DSPEnabled;
                    break;

                case FirmwareStatusFlag.BusyStatus:
                    statusType = InstrumentStatus.BusyStatus;
                    break;

                case FirmwareStatusFlag.MuteStatus:
                    statusType = InstrumentStatus.MuteStatus;
                    break;

                case FirmwareStatusFlag.UIEnableStatus:
                    statusType = InstrumentStatus.UIEnableStatus;
                    break;

                case FirmwareStatusFlag.SineGeneratorStatus:
                    statusType = InstrumentStatus.SineGeneratorStatus;
                    break;

                case FirmwareStatusFlag.RealTimeDataActive:
                    statusType = InstrumentStatus.RealTimeDataActive;
                    break;

                case FirmwareStatusFlag.TestModeStatus:
                    statusType = InstrumentStatus.TestModeStatus;
                    break;

                case FirmwareStatusFlag.EEPROMBootable:
                    statusType = InstrumentStatus.EEPROMBootable;
                    break;

                default:
                    return false;
            }
            return GetStatus(m_instrumentHandle.ProgrammerChannel, statusType);
        }

        /// <summary>
        /// Same mapping as ReadStatusFlag but tests the cached status word, so no instrument
        /// traffic occurs.
        /// </summary>
        public override bool ReadLastStatusFlag(FirmwareStatusFlag status)
        {
            InstrumentStatus statusType;
            switch (status)
            {
                case FirmwareStatusFlag.DSPEnabled:
                    statusType = InstrumentStatus.DSPEnabled;
                    break;

                case FirmwareStatusFlag.BusyStatus:
                    statusType = InstrumentStatus.BusyStatus;
                    break;

                case FirmwareStatusFlag.MuteStatus:
                    statusType = InstrumentStatus.MuteStatus;
                    break;

                case FirmwareStatusFlag.UIEnableStatus:
                    statusType = InstrumentStatus.UIEnableStatus;
                    break;

                case FirmwareStatusFlag.SineGeneratorStatus:
                    statusType = InstrumentStatus.SineGeneratorStatus;
                    break;

                case FirmwareStatusFlag.RealTimeDataActive:
                    statusType = InstrumentStatus.RealTimeDataActive;
                    break;

                case FirmwareStatusFlag.TestModeStatus:
                    statusType = InstrumentStatus.TestModeStatus;
                    break;

                case FirmwareStatusFlag.EEPROMBootable:
                    statusType = InstrumentStatus.EEPROMBootable;
                    break;

                default:
                    return false;
            }
            return GetLastStatus(statusType);
        }

        /// <summary>
        /// After the reset command the auto-execute flag is cleared, so commands send the explicit
        /// execute until a status read sets it again.
        /// </summary>
        public override void RebootInstrument()
        {
            SendCommand(PecsFirmwareCommand.ResetDSP);
            m_AutoExecuteEnabled = false;
        }

        /// <summary>
        /// Restores saved settings by two EEPROM read commands when supported. Otherwise it reboots
        /// the instrument and waits for it to reconnect and go idle, and throws when neither path
        /// is available.
        /// </summary>
        public override void RestoreFittingSettings()
        {
            if (IsCommandSupported(FirmwareCommand.RestoreSettings))
            {
                int commandCode = GetCommandCode(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                // 130 is 0x80 + 2, the same form ReadEEPROMBlock builds from an area code,
                // followed by 0x80 + 0.
                int dspVector = 130;
                SendSlaveCommand(commandCode, dspVector);
                dspVector = 0x80;
                SendSlaveCommand(commandCode, dspVector);
            }
            else if (IsValidCommand(InstrumentCommand.ResetDSP))
            {
                RebootInstrument();
                // The reconnect loop counts down 20000 checks with no sleep between them, after a
                // fixed 1.2 s (0x4B0 ms) wait for the reboot.
                int connectPollsLeft = 0x4e20;
                System.Threading.Thread.Sleep(0x4b0);
                int retriesLeft = 2;
                bool waiting = true;
                while (waiting)
                {
                    while (!Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                    {
                        if (connectPollsLeft-- <= 0)
                        {
                            throw new InstrumentNotRespondingException("Time out occurred durring " + FirmwareCommand.RestoreSettings, null);
                        }
                    }
                    try
                    {
                        // Each attempt allows 3 s of busy polling at 5000-tick (0.5 ms) intervals;
                        // two protocol failures end the loop without throwing.
                        WaitForNotBusy(new TimeSpan(0, 0, 0, 3), new TimeSpan(5000L));
                        waiting = false;
                    }
                    catch (ProtocolException)
                    {
                        retriesLeft--;
                        if (retriesLeft <= 0)
                        {
                            waiting = false;
                        }
                    }
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.RestoreSettings);
            }
        }

        /// <summary>
        /// Saves settings with two EEPROM write commands, vectors 2 and then 0, the plain area
        /// codes without the 0x80 read offset.
        /// </summary>
        public override void SaveFittingSettings()
        {
            if (IsCommandSupported(FirmwareCommand.SaveSettings))
            {
                int commandCode = GetCommandCode(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                int dspVector = 2;
                SendSlaveCommand(commandCode, dspVector);
                dspVector = 0;
                SendSlaveCommand(commandCode, dspVector);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.SaveSettings);
            }
        }

        /// <summary>
        /// Sends a 16-bit subprogram address big-endian, for example 0x0310 as bytes 0x03, 0x10,
        /// through the payload command path after waiting for idle.
        /// </summary>
        public override void CallSubProgram(uint programAddress)
        {
            if (IsCommandSupported(FirmwareCommand.CallSubProgram))
            {
                byte[] dataStream = new byte[2];
                dataStream[0] = Convert.ToByte((int) ((programAddress >> 8) & 0xff));
                dataStream[1] = Convert.ToByte((int) (programAddress & 0xff));
                WaitForNotBusy();
                SendCommand(PecsFirmwareCommand.CallSubProgram, dataStream);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.CallSubProgram);
            }
        }

        /// <summary>
        /// EnableDataLog and DisableDataLog share code 0x19 and differ by vector 1 or 0.
        /// </summary>
        public override void EnableDataLog(bool bTurnOn)
        {
            if (IsCommandSupported(FirmwareCommand.EnableDataLog))
            {
                if (bTurnOn)
                {
                    SendCommand(PecsFirmwareCommand.EnableDataLog);
                }
                else
                {
                    SendCommand(PecsFirmwareCommand.DisableDataLog);
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.EnableDataLog);
            }
        }

        public override void ResetDataLog()
        {
            if (IsCommandSupported(FirmwareCommand.ResetDataLog))
            {
                SendCommand(PecsFirmwareCommand.ResetDataLog);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ResetDataLog);
            }
        }

        public override void ResetFBCInitialization()
        {
            if (IsCommandSupported(FirmwareCommand.ResetFBCInitialization))
            {
                SendCommand(PecsFirmwareCommand.ResetFBCInitialization);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ResetFBCInitialization);
            }
        }

        /// <summary>
        /// Stores a RAM block to EEPROM by sending the area code from the block's name as the
        /// vector; names without an area code skip the command silently.
        /// </summary>
        public override void BurnRAMBlock(MemoryTypeID memoryType)
        {
            if (IsCommandSupported(FirmwareCommand.BurnRAMBlock))
            {
                string memoryName = (string) MemoryTypeIDStrings.Instance.EnumToStringMap[memoryType];
                int commandCode = GetCommandCode(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                int dspVector = (int) GetTypeCodeForMemoryType(memoryName);
                if (dspVector != -1)
                {
                    SendSlaveCommand(commandCode, dspVector);
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.BurnRAMBlock);
            }
        }

        public override void ReadEEPROMBlock(MemoryTypeID memoryType)
        {
            if (IsCommandSupported(FirmwareCommand.ReadEEPROMBlock))
            {
                string memoryName = (string) MemoryTypeIDStrings.Instance.EnumToStringMap[memoryType];
                int commandCode = GetCommandCode(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                // The read vector is 0x80 plus the area code, for example 0x80 + 3 = 0x83.
                int dspVector = 0x80 + ((int) GetTypeCodeForMemoryType(memoryName));
                if (dspVector != -1)
                {
                    SendSlaveCommand(commandCode, dspVector);
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ReadEEPROMBlock);
            }
        }

        /// <summary>
        /// Sends InitializeFeedbackFilter, code 0x21, through the plain command path once the
        /// generic command is listed.
        /// </summary>
        public override void InitializeFeedbackCanceller()
        {
            if (IsCommandSupported(FirmwareCommand.InitializeFeedbackCanceller))
            {
                SendCommand(PecsFirmwareCommand.InitializeFeedbackFilter);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.InitializeFeedbackCanceller);
            }
        }

        /// <summary>
        /// Like the sine toggle: the UI status bit is read fresh and the toggle is sent only when
        /// it differs from bEnable.
        /// </summary>
        public override void EnableUserInterface(bool bEnable)
        {
            if (IsCommandSupported(FirmwareCommand.EnableUserInterface))
            {
                bool status = GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.UIEnableStatus);
                if ((status && !bEnable) || (!status && bEnable))
                {
                    SendCommand(PecsFirmwareCommand.ToggleUIEnable);
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.EnableUserInterface);
            }
        }

        /// <summary>
        /// Radio command 0x20 with vector 8 and the data byte 1 or 0; the same call as
        /// IRadioCommands.EnableWireless.
        /// </summary>
        public override void EnableWireless(bool enable)
        {
            this.SendSlaveCommandWithData(0x20, 8, enable ? 1 : 0);
        }

        /// <summary>
        /// Polls the busy bit until it clears or the time budget is spent, sleeping the polling
        /// interval or the remaining budget if smaller. A status read that throws is logged and
        /// treated as still busy with the previous value.
        /// </summary>
        public override void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval)
        {
            bool busy = true;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            while (busy)
            {
                try
                {
                    busy = TestStatus(InstrumentStatus.BusyStatus);
                }
                catch (System.Exception)
                {
                    m_log.Info("WaitForNotBusy Exception in RoxoWireless300FirmwareProtocol...");
                }
                if (waitTime.TotalMilliseconds <= 0)
                {
                    InstrumentBusyException exception = new InstrumentBusyException("RoxoWireless300FirmwareProtocol: Timeout waiting for command completion.");
                    throw exception;
                }
                // When less than one interval remains, the rest of the budget is slept and
                // waitTime reaches zero, so the next still-busy poll throws.
                if (waitTime <= pollingInterval)
                {
                    System.Threading.Thread.Sleep(waitTime);
                    waitTime -= waitTime;
                }
                else
                {
                    System.Threading.Thread.Sleep(pollingInterval);
                    waitTime -= pollingInterval;
                }
            }
        }

        /// <summary>
        /// Fixed run times: 17 s (0x11) for feedback canceller setup, 4 s for each self-diagnostics
        /// step and zero for every other command.
        /// </summary>
        public override TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            TimeSpan span;
            switch (command)
            {
                case FirmwareCommand.InitializeFeedbackCanceller:
                    span = new TimeSpan(0, 0, 0, 0x11, 0);
                    break;

                case FirmwareCommand.SelfDiagnosticsInit:
                    span = new TimeSpan(0, 0, 0, 4, 0);
                    break;

                case FirmwareCommand.SelfDiagnosticsTest:
                    span = new TimeSpan(0, 0, 0, 4, 0);
                    break;

                default:
                    span = new TimeSpan(0, 0, 0, 0, 0);
                    break;
            }
            return span;
        }

        /// <summary>
        /// Returns a fresh tone command data object for StartToneSequence to consume.
        /// </summary>
        public override IToneGeneratorCommandData ToneGeneratorCommandFactory()
        {
            return new Roxo100ToneGenCommandData();
        }

        /// <summary>
        /// Sends slave command 0x1F with the tone data's SSI stream as payload at offset 10, so the
        /// message length is 8 plus the stream length; there is no capability check or busy wait
        /// first.
        /// </summary>
        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            SSIControlImage.SlaveCommand = 0x1f;
            SSIControlImage.DSPVector = 0;
            // commandData must implement IToneGenDigitalData, since the stream is taken from it
            // without a null check.
            IToneGenDigitalData data = commandData as IToneGenDigitalData;
            byte[] ssiDataStream = data.GetSSIDataStream();
            int length = ssiDataStream.Length;
            int messageLengthinBytes = 8 + length;
            Buffer.BlockCopy(ssiDataStream, 0, SSIControlImage.Image, 10, length);
            WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
            if (!m_AutoExecuteEnabled)
            {
                m_ProtocolDriver.SendCommand(2);
            }
        }

        /// <summary>
        /// Stops the sequence with raw driver command 0x43 when the command is listed, otherwise
        /// throws.
        /// </summary>
        public override void StopToneSequence()
        {
            if (IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                m_ProtocolDriver.SendCommand(0x43);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.StopCustomToneSequence);
            }
        }

        /// <summary>
        /// This protocol does not support reinitialisation; the call always throws
        /// NotSupportedException.
        /// </summary>
        public void ReinitializeFirmware(byte newMemoryIndex = 0xff)
        {
            throw new NotSupportedException("Only Tesla firmware and newer support the SSI_EXEC_REINIT SSI command.");
        }

        /// <summary>
        /// Tone start and stop are not supported by this protocol and both throw
        /// NotSupportedException.
        /// </summary>
        public virtual void StartTone(int frequency, int level)
        {
            throw new NotSupportedException("This is supported with Tatra4_1 firmware protocol and newer");
        }

        public virtual void StopTone()
        {
            throw new NotSupportedException("This is supported with Tatra4_1 firmware protocol and newer");
        }

        public override void InitializeSelfDiagnostics()
        {
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsInit);
        }

        public override void TestSelfDiagnostics()
        {
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsTest);
        }

        /// <summary>
        /// Checks the measurement list built from the capability word.
        /// </summary>
        public override bool IsMeasurementSupported(FirmwareMeasurement measurement)
        {
            return ValidMeasurements.Contains(measurement);
        }

        /// <summary>
        /// Each measurement getter below follows the same pattern: create on first call with this
        /// protocol, refresh, and return the same object, so earlier holders see the new values
        /// too.
        /// </summary>
        public override IMeasurementData GetBroadbandInputPower()
        {
            if (m_Roxo100BroadbandPower == null)
            {
                m_Roxo100BroadbandPower = new Roxo100BroadbandPower(this);
            }
            m_Roxo100BroadbandPower.Refresh();
            return m_Roxo100BroadbandPower;
        }

        public override IMeasurementData GetChannelLevels()
        {
            if (m_Roxo100ChannelInputLevels == null)
            {
                m_Roxo100ChannelInputLevels = new Roxo100ChannelInputLevels(this);
            }
            m_Roxo100ChannelInputLevels.Refresh();
            return m_Roxo100ChannelInputLevels;
        }

        public override IMeasurementData GetChannelNoiseManagementGains()
        {
            if (m_Roxo100ChannelNoiseManagementGains == null)
            {
                m_Roxo100ChannelNoiseManagementGains = new Roxo100ChannelNoiseManagementGains(this);
            }
            m_Roxo100ChannelNoiseManagementGains.Refresh();
            return m_Roxo100ChannelNoiseManagementGains;
        }

        public override IMeasurementData GetDynamicDirectionalMode()
        {
            if (m_Roxo100DynamicDirectionalMode == null)
            {
                m_Roxo100DynamicDirectionalMode = new Roxo100DynamicDirectionalMode(this);
            }
            m_Roxo100DynamicDirectionalMode.Refresh();
            return m_Roxo100DynamicDirectionalMode;
        }

        public override IMeasurementData GetExpansionActiveFlags()
        {
            if (m_Roxo100ExpansionActiveFlags == null)
            {
                m_Roxo100ExpansionActiveFlags = new Roxo100ExpansionActiveFlags(this);
            }
            m_Roxo100ExpansionActiveFlags.Refresh();
            return m_Roxo100ExpansionActiveFlags;
        }

        public override IMeasurementData GetEnvironmentDetectFlags()
        {
            if (m_Roxo100EnvironmentDetectFlags == null)
            {
                m_Roxo100EnvironmentDetectFlags = new Roxo100EnvironmentDetectFlags(this);
            }
            m_Roxo100EnvironmentDetectFlags.Refresh();
            return m_Roxo100EnvironmentDetectFlags;
        }

        public override IMeasurementData GetInputSpectrum()
        {
            if (m_Roxo100DSPBandLevels == null)
            {
                m_Roxo100DSPBandLevels = new Roxo100DSPBandLevels(this);
            }
            m_Roxo100DSPBandLevels.Refresh();
            return m_Roxo100DSPBandLevels;
        }

        public override IMeasurementData GetGainVector()
        {
            if (m_Roxo100GainVector == null)
            {
                m_Roxo100GainVector = new Roxo100GainVector(this);
            }
            m_Roxo100GainVector.Refresh();
            return m_Roxo100GainVector;
        }

        public override IMeasurementData GetVCGain()
        {
            if (m_Roxo100VolumeControlGain == null)
            {
                m_Roxo100VolumeControlGain = new Roxo100VolumeControlGain(this);
            }
            m_Roxo100VolumeControlGain.Refresh();
            return m_Roxo100VolumeControlGain;
        }

        /// <summary>
        /// Starts or stops streaming with codes 0x16 or 0x17; these change the real-time status
        /// bit, which in turn changes the buffer caps in MaxBufferLengthInBytes.
        /// </summary>
        public override void ToggleRealTimeData(bool turnOn)
        {
            if (turnOn)
            {
                SendCommand(PecsFirmwareCommand.StartRealTimeDataStreaming);
            }
            else
            {
                SendCommand(PecsFirmwareCommand.StopRealTimeDataStreaming);
            }
        }

        /// <summary>
        /// Sizes the result array from capability bits and fills it through ReadRealTimeData; any
        /// failure is wrapped in RealTimeDataRetrievalException.
        /// </summary>
        public override double[] GetDigitalRealTimeData()
        {
            // 41 elements hold indices 0 to 40; bit 0x800000 gives 53, adding output levels at 41
            // to 52; bit 0x20000000 gives 55, adding two more flags at 53 and 54, and takes
            // priority.
            int resultLength = 0x29;
            if ((CapabilityFlags & 536870912) != 0)
            {
                resultLength = 0x37;
            }
            else if ((CapabilityFlags & 0x800000) != 0)
            {
                resultLength = 0x35;
            }
            double[] result = new double[resultLength];
            try
            {
                SendCommand(PecsFirmwareCommand.GetRealTimeData, ref result);
            }
            catch (Exception exception)
            {
                throw new RealTimeDataRetrievalException("GetRealTimeMeasurement: Error when calling the FirmwareProtocol", exception);
            }
            return result;
        }

        public override IMeasurementData GetOutputLevels()
        {
            if (m_Roxo100ChannelOutputLevels == null)
            {
                m_Roxo100ChannelOutputLevels = new Roxo100ChannelOutputLevels(this);
            }
            m_Roxo100ChannelOutputLevels.Refresh();
            return m_Roxo100ChannelOutputLevels;
        }

        /// <summary>
        /// Converts a channel number into dividers and trim with GetDivisorsForChannel, then sends
        /// them through the explicit three-value overload.
        /// </summary>
        int IRadioCommands.ChannelTrimAndTune(int Channel)
        {
            int aDivider;
            int mDivider;
            int trim;
            GetDivisorsForChannel(Channel, out aDivider, out mDivider, out trim);
            IRadioCommands commands = this;
            return commands.ChannelTrimAndTune(aDivider, mDivider, trim);
        }

        /// <summary>
        /// Sends radio command 0x20 with the three values in header fields, waits 750 ms and then
        /// up to 10 s for idle, and returns the two-byte reply at offset 10, first byte high.
        /// </summary>
        int IRadioCommands.ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = 0x20;
            SSIControlImage.DSPVector = 0;
            // Each value is masked to its low byte, so a divider of 0x1F0 is sent as 0xF0.
            SSIControlImage.TransferLength = A_Divider & 0xff;
            SSIControlImage.TargetAddress = M_Divider & 0xff;
            SSIControlImage.SSIBufferAddress = Trim & 0xff;
            SSIControlImage.TargetMemorySpec = 0;
            int messageLengthinBytes = 8;
            WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
            if (!m_AutoExecuteEnabled)
            {
                m_ProtocolDriver.SendCommand(2);
            }
            int settleMilliseconds = 750;
            System.Threading.Thread.Sleep(settleMilliseconds);
            // 0x5F5E100 ticks is 10 s and 0x4C4B40 ticks is 0.5 s, the total wait and the polling
            // interval.
            WaitForNotBusy(new TimeSpan(0x5f5e100L), new TimeSpan(0x4c4b40L));
            messageLengthinBytes = 2;
            byte[] buffer = new byte[messageLengthinBytes];
            m_ProtocolDriver.Read(10, messageLengthinBytes, 10, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 10, buffer, 0, messageLengthinBytes);
            // Example: reply bytes {0x01, 0x2C} return 300.
            return (Convert.ToInt32(buffer[0]) << 8) + Convert.ToInt32(buffer[1]);
        }

        /// <summary>
        /// Returns 0 without contacting the instrument.
        /// </summary>
        uint IRadioCommands.RF_RSSI_Test()
        {
            return 0;
        }

        /// <summary>
        /// Re-reads the radio capability word on every call, then tests the bit for the command:
        /// 0x4 timed constant wave up to 0x200 wireless-active query. Trim-and-tune is reported
        /// supported without a bit, and unlisted commands return false.
        /// </summary>
        bool IRadioCommands.IsRadioCommandSupported(RadioCommand command)
        {
            ReadRFCapabilities();
            bool supported = false;
            switch (command)
            {
                case RadioCommand.RF_TimedConstantWave:
                    if ((_RadioCommandCapabilities & 4) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_ADV_BER_Echo:
                    if ((_RadioCommandCapabilities & 8) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_ADV_BER_Receive:
                    if ((_RadioCommandCapabilities & 0x10) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_ADV_BER_Transmit:
                    if ((_RadioCommandCapabilities & 0x20) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_ADV_BER_Stop:
                    if ((_RadioCommandCapabilities & 0x40) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_ConstantWaveStop:
                    if ((_RadioCommandCapabilities & 0x80) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_EnableWireless:
                    if ((_RadioCommandCapabilities & 0x100) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_IsWirelessActive:
                    if ((_RadioCommandCapabilities & 0x200) != 0)
                    {
                        supported = true;
                    }
                    break;

                case RadioCommand.RF_TrimAndTune:
                    supported = true;
                    break;
            }
            return supported;
        }

        /// <summary>
        /// Splits the time into two bytes, low byte in the transfer length field and high byte in
        /// the target memory spec field: 1000 ms (0x3E8) sends 0xE8 and 0x03 in a four-byte
        /// message.
        /// </summary>
        void IRadioCommands.StartConstantWave(int TimeInMs)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = 0x20;
            SSIControlImage.DSPVector = 5;
            SSIControlImage.TransferLength = TimeInMs & 0xff;
            SSIControlImage.TargetMemorySpec = (TimeInMs & 0xff00) >> 8;
            int messageLengthinBytes = 4;
            WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
            if (!m_AutoExecuteEnabled)
            {
                m_ProtocolDriver.SendCommand(2);
            }
        }

        /// <summary>
        /// Radio command 0x20 with vector 3 through the plain command path; vectors 4 and 6 below
        /// stop the bit-error-rate and constant-wave tests.
        /// </summary>
        void IRadioCommands.StartEchoBitErrorRate()
        {
            this.SendSlaveCommand(0x20, 3);
        }

        /// <summary>
        /// Vector 2 selects the receive test; packet count and data type share the four-byte header
        /// message, so each must fit in its one-byte field.
        /// </summary>
        void IRadioCommands.StartReceiveBitErrorRate(int PacketCount, int DataType)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = 0x20;
            SSIControlImage.DSPVector = 2;
            SSIControlImage.TargetMemorySpec = DataType;
            SSIControlImage.TransferLength = PacketCount;
            int messageLengthinBytes = 4;
            WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
            if (!m_AutoExecuteEnabled)
            {
                m_ProtocolDriver.SendCommand(2);
            }
        }

        /// <summary>
        /// Vector 1 selects the transmit test, with the same field layout as the receive test.
        /// </summary>
        void IRadioCommands.StartTransmitBitErrorRate(int PacketCount, int DataType)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            m_ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = 0x20;
            SSIControlImage.DSPVector = 1;
            SSIControlImage.TargetMemorySpec = DataType;
            SSIControlImage.TransferLength = PacketCount;
            int messageLengthinBytes = 4;
            WriteControlStructure(SSIControlImage.Image, messageLengthinBytes);
            if (!m_AutoExecuteEnabled)
            {
                m_ProtocolDriver.SendCommand(2);
            }
        }

        void IRadioCommands.StopBitErrorRate()
        {
            this.SendSlaveCommand(0x20, 4);
        }

        void IRadioCommands.StopConstantWave()
        {
            this.SendSlaveCommand(0x20, 6);
        }

        /// <summary>
        /// Vector 8 with data 1 or 0, identical to the public EnableWireless above.
        /// </summary>
        void IRadioCommands.EnableWireless(bool Enable)
        {
            this.SendSlaveCommandWithData(0x20, 8, Enable ? 1 : 0);
        }

        /// <summary>
        /// Re-reads the radio capability word and reports bit 0x8000 of it.
        /// </summary>
        bool IRadioCommands.IsWirelessActive()
        {
            ReadRFCapabilities();
            return (_RadioCommandCapabilities & 0x8000) != 0;
        }

        /// <summary>
        /// Returns the radio word as last read, without refreshing it; call IsRadioCommandSupported
        /// or IsWirelessActive first for a current value.
        /// </summary>
        int IRadioCommands.RFCapabilitiesFlags
        {
            get
            {
                return _RadioCommandCapabilities;
            }
        }

        /// <summary>
        /// One logger for the class, shared by all instances.
        /// </summary>
        protected static readonly ILog m_log = LogManager.GetLogger(typeof(RoxoWireless300FirmwareProtocol));
    }
}
