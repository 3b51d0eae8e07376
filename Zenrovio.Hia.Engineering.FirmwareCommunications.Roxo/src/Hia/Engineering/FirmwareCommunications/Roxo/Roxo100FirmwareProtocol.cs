/*
 * Reads, writes and verifies the memory of one instrument over a programmer's protocol driver, and
 * sends it command, status and measurement requests. Each public entry point caches the caller's
 * InstrumentHandle and selects its programmer channel. It then builds a message in the shared
 * SSIControlImage, sends it with WriteControlStructure, and reads replies into SSIVerifyImage.
 * Read overloads resolve a target block and end in ReadMemoryRange, which fetches the block in
 * chunks and copies the bytes into the live memory cache. Write overloads end either in the
 * strategy-driven Write, which sends only modified data, or in the forced Write, which sends the
 * whole block; both update the live cache afterwards. Identify must run first because
 * ReadSSICapabilites fills m_CapabilityFlags and the valid-command lists, and every status poll
 * refreshes LatestStatus and m_AutoExecuteEnabled, which later transfers depend on.
 */
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Reflection;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public partial class Roxo100FirmwareProtocol : FirmwareProtocolBase, IFirmwareProtocol, IRemoteableFirmwareProtocol, IPecsFirmwareProtocol, IFirmwareCommands, IFirmwareMeasurements
    {
        #region Fields

        /// <summary>
        /// One logger shared by all instances; LogDebugArray checks its debug level before building
        /// any text.
        /// </summary>
        protected static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(Roxo100FirmwareProtocol));
        /// <summary>
        /// The four lists below hold what the instrument reported it can do. ReadSSICapabilites
        /// (with nonzero flags) or SetMaxCapabilities replaces each list as a whole, so
        /// IsValidCommand, GetValidCommands and IsMeasurementSupported need one of those to have
        /// run first.
        /// </summary>
        protected List<PecsFirmwareCommand> ValidPECSCommands;
        protected List<FirmwareCommand> ValidCommands;
        protected List<FirmwareStatusFlag> ValidStatusFlags;
        protected List<FirmwareMeasurement> ValidMeasurements;

        /// <summary>
        /// When true, written packets are checked by reading back the echoed message and comparing
        /// it byte by byte; when false, block checksums are used instead. The field starts false,
        /// and capability bit 0x00000002 or SetMaxCapabilities sets it false.
        /// </summary>
        protected bool m_PacketVerify;
        /// <summary>
        /// 32-bit capability mask assembled by ReadSSICapabilites. Bit 0x00020000 selects
        /// address/value writes in the SpecificLocations strategy, and bit 0x04000000 allows
        /// checksum verification of blocks that have no memory group.
        /// </summary>
        protected int m_CapabilityFlags;
        /// <summary>
        /// Status word from the most recent UpdateStatus, high byte first. CheckLastStatus tests
        /// bits of it without any I/O, so its value can be as old as the last poll.
        /// </summary>
        protected int m_LatestStatus;
        /// <summary>
        /// Copy of status bit 0x0004, refreshed by every UpdateStatus. While it is false, each
        /// control write is followed by ProtocolDriver.SendCommand(2); RebootInstrument clears it
        /// until the next status poll.
        /// </summary>
        protected bool m_AutoExecuteEnabled;
        /// <summary>
        /// Measurement objects, each created on the first call to its Get method and then reused.
        /// Every Get call refreshes the same instance, so a reference kept by a caller changes on
        /// the next call.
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
        /// Outgoing message buffer shared by every command and transfer in this class. Each
        /// operation overwrites its header and payload, so two operations must not interleave on
        /// one instance. AllocateSSIBuffers must run before any transfer.
        /// </summary>
        protected Roxo100SSIControl SSIControlImage = null;
        /// <summary>
        /// Incoming buffer for echoes, checksums, command results and real-time data; its index
        /// layout mirrors SSIControlImage, so echoed byte n is compared with sent byte n.
        /// </summary>
        protected Roxo100SSIControl SSIVerifyImage = null;

        #endregion

        #region Callbacks

        /// <summary>
        /// Formats the first dataLength bytes as comma-separated two-digit hex, for example {0x0A,
        /// 0xFF} with length 2 logs "Data -&gt; 0x0A,FF". dataLength must not exceed the array
        /// length. Nothing is built when debug logging is off, which avoids string concatenation in
        /// the loop on every call.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string strData = "";
                for (int i = 0; i < dataLength; i++)
                {
                    strData += theArray[i].ToString("X2", System.Globalization.CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        strData += ",";
                    }
                }
                m_log.Debug(sText + " - Length -> " + dataLength.ToString(System.Globalization.CultureInfo.InvariantCulture) + " Data -> 0x" + strData);
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Stores the handle so later command calls target its programmer channel, then returns
        /// this instance, which itself implements IFirmwareCommands.
        /// </summary>
        public override IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException("Roxo100FirmwareProtocol::GetFirmwareCommands - Instrument handle null");
            }

            InstrumentHandle = instrumentHandle;

            return this;
        }

        /// <summary>
        /// Same as GetFirmwareCommands: caches the handle and returns this instance as the
        /// measurement interface.
        /// </summary>
        public override IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException("Roxo100FirmwareProtocol::GetMeasurementsFirmware - Instrument handle null");
            }

            InstrumentHandle = instrumentHandle;

            return this;
        }

        /// <summary>
        /// The protocol driver is taken from the programmer once, here. If the programmer later
        /// changes its active driver, m_ProtocolDriver keeps the old one until SetProgrammer is
        /// called again.
        /// </summary>
        public override void SetProgrammer(IProgrammer programmer)
        {
            // set the programmer instance
            m_Programmer = programmer;
            // retrieve the current active protocol driver instance from programmer
            m_ProtocolDriver = Programmer.GetActiveProtocolDriver();
        }

        /// <summary>
        /// Builds a fresh handle for the channel, caches it, reads the four identity bytes, and
        /// decodes them according to ProtocolIdentifier. It then reads the instrument's
        /// capabilities. The returned handle is the one cached in InstrumentHandle, so later calls
        /// without a handle use this channel.
        /// </summary>
        public override InstrumentHandle Identify(ulong programmerChannel)
        {
            InstrumentHandle instrumentHandleState = new InstrumentHandle();
            instrumentHandleState.Programmer = Programmer.Handle;
            instrumentHandleState.ProgrammerChannel = programmerChannel;

            FirmwareConfig firmwareConfig = new FirmwareConfig();
            instrumentHandleState.FirmwareConfig = firmwareConfig;

            // Cache state
            InstrumentHandle = instrumentHandleState;

            // Read and store the instrument ID
            byte[] InstrInfo = ReadInstrumentInfo(programmerChannel);

            // Packed layout. Example bytes {0x12, 0x45, 0x03, 0x7A}: PlatformID 0x12 = 18,
            // PlatformVersion (0x45 & 0xE0) >> 5 = 2, FirmwareID 0x45 & 0x1F = 5,
            // FittingBreakingVersion (0x03 << 4) + (0x7A >> 4) = 48 + 7 = 55,
            // FittingCompatibleVersion 0x7A & 0x0F = 10.
            if (ProtocolIdentifier == 162)
            {
                firmwareConfig.PlatformID = InstrInfo[0];
                firmwareConfig.PlatformVersion = (InstrInfo[1] & 0xE0) >> 5;
                firmwareConfig.FirmwareID = (InstrInfo[1] & 0x1F);
                firmwareConfig.FittingBreakingVersion = (InstrInfo[2] << 4) + ((InstrInfo[3] & 0xF0) >> 4);
                firmwareConfig.FittingCompatibleVersion = (InstrInfo[3] & 0x0F);
            }
            else
            {
                // Unpacked layout: one byte per field in a different order, with no compatible
                // (minor) version, which is set to 0.
                firmwareConfig.FirmwareID = InstrInfo[0];
                firmwareConfig.FittingBreakingVersion = InstrInfo[1];
                firmwareConfig.PlatformID = InstrInfo[2];
                firmwareConfig.PlatformVersion = InstrInfo[3];
                firmwareConfig.FittingCompatibleVersion = 0;                
            }

            m_log.Info("Roxo100FirmwareProtocol.Identify - programmerChannel : " + programmerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - Platform ID       : " + firmwareConfig.PlatformID.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - Platform Version  : " + firmwareConfig.PlatformVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - Firmware ID       : " + firmwareConfig.FirmwareID.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - FW Major Version  : " + firmwareConfig.FittingBreakingVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - FW Minor Version  : " + firmwareConfig.FittingCompatibleVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Prepare capabilities 
            IProtocolDriver driver = m_Programmer.GetActiveProtocolDriver();

            // With auto-execute support, command 64 is sent and the status is then polled; the
            // poll's result is discarded, but UpdateStatus stores m_AutoExecuteEnabled before
            // ReadSSICapabilites decides whether to send SendCommand(2). Without support,
            // m_AutoExecuteEnabled keeps whatever value it already had.
            bool bHasCapability = driver.IsModeSupported(SSI_Modes.SSI_AutoExecute);

            if (bHasCapability)
            {
                ProtocolDriver.SendCommand(64);
                TestStatus(InstrumentStatus.AutoExecuteEnabled);
                ReadSSICapabilites(programmerChannel);
            }
            else
            {
                ReadSSICapabilites(programmerChannel);
            }
            return instrumentHandleState;
        }

        /// <summary>
        /// The InstrumentCommand is reinterpreted by its integer value. Only values defined in
        /// PecsFirmwareCommand can pass; any other value returns false without touching
        /// ValidPECSCommands. A defined value is valid only if the capability read put it in the
        /// list.
        /// </summary>
        public override bool IsValidCommand(InstrumentCommand commandType)
        {
            bool result = false;

            if (Enum.IsDefined(PecsFirmwareCommand.AllDLPLActive.GetType(), (int)commandType))
            {
                PecsFirmwareCommand pfCommand = (PecsFirmwareCommand)commandType;
                result = ValidPECSCommands.Contains(pfCommand);
            }
            return result;
        }

        /// <summary>
        /// Reads each critical block in the order GetCriticalMemoryBlocks returns them; an
        /// exception on one block stops the remaining reads.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool WithVerify)
        {
            m_log.Debug("Roxo100FirmwareProtocol.Read(InstrumentHandle,FirmwareDefinition,WithVerify)");

            MemoryTypeID[] criticalMemBlocks = firmwareDef.GetCriticalMemoryBlocks();

            foreach (MemoryTypeID memType in criticalMemBlocks)
            {
                Read(instrumentHandle, firmwareDef.MemoryBlockCollection, memType, WithVerify);
            }
        }

        /// <summary>
        /// Resolves the SSI_Control block as well as the target. The read then mirrors every
        /// control header and data chunk into SSI_Control, which keeps a copy of the last exchange.
        /// Only a missing target is treated as an error.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype, bool WithVerify)
        {
            m_log.Info("Roxo100FirmwareProtocol.Read - InstrumentHandle: " + instrumentHandle.ToString() + Environment.NewLine);
            m_log.Info("Roxo100FirmwareProtocol.Read - MemTypeId to read on channel " + instrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ": " + memtype.ToString());
            m_log.Info("Roxo100FirmwareProtocol.Read - Verify is : " + (WithVerify ? "On" : "Off"));

            IMemoryBlockData SSIControl = memoryBlocks.CreateOrFind(MemoryTypeID.SSI_Control);
            IMemoryBlockData targetBlockData = memoryBlocks.CreateOrFind(memtype);
            if (targetBlockData == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100FirmwareProtocol.Read() Target Memory Block not found. " + memtype.ToString());
            }

            ReadMemoryBlock(instrumentHandle, targetBlockData, SSIControl, instrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlockData), WithVerify);
        }

        /// <summary>
        /// Name-based variant of the read above; it uses Find instead of CreateOrFind and then
        /// casts the definition to IMemoryBlockData to look up the live cache.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype, bool WithVerify)
        {
            m_log.Info("Roxo100FirmwareProtocol.Read - InstrumentHandle: " + instrumentHandle.ToString() + Environment.NewLine);
            m_log.Info("Roxo100FirmwareProtocol.Read - MemTypeId to read on channel " + instrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ": " + memtype.ToString());
            m_log.Info("Roxo100FirmwareProtocol.Read - Verify is : " + (WithVerify ? "On" : "Off"));

            MemoryBlockCollection blockCollection = memoryBlocks;

            MemoryBlockDefinition SSIControl = blockCollection.Find(MemoryTypeID.SSI_Control);
            MemoryBlockDefinition targetBlockData = blockCollection.Find(memtype);
            if (targetBlockData == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100FirmwareProtocol.Read() Target Memory Block not found. " + memtype.ToString());
            }

            ReadMemoryBlock(instrumentHandle, targetBlockData, SSIControl, instrumentHandle.GetLiveInstrumentMemoryBlocks((IMemoryBlockData)targetBlockData), WithVerify);
        }

        /// <summary>
        /// Reads a whole block into the given live collection without mirroring the exchange into
        /// an SSI_Control block.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData, IPhysicalMemoryBlockCollection liveMemoryBlocks, bool WithVerify)
        {
            ReadMemoryBlock(instrumentHandle, memBlockData, null, liveMemoryBlocks, WithVerify);
        }

        /// <summary>
        /// Reads a whole block starting at byte offset 0. The byte length is halved into 16-bit
        /// words, so an odd trailing byte is not read; for example, 0x101 bytes become 0x80 words.
        /// </summary>
        private void ReadMemoryBlock(InstrumentHandle instrumentHandle, IMemoryBlockData targetBlockData, IMemoryBlockData SSIControl, IPhysicalMemoryBlockCollection liveInstrumentMemoryBlocks, bool WithVerify)
        {
            // Cache state
            InstrumentHandle = instrumentHandle;

            m_log.Info("Roxo100FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure): " + targetBlockData.MemoryBlockSpecification.Length.ToString("X4", CultureInfo.InvariantCulture));

            // convert bytes to words
            int length = (int)(targetBlockData.MemoryBlockSpecification.Length >> 1);

            uint targetAddress = targetBlockData.MemoryBlockSpecification.BaseInstrumentAddress; // start address of memblock on the instrument
            m_log.Info("Roxo100FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr): " + targetAddress.ToString("X4", CultureInfo.InvariantCulture));

            int blockOffset = 0; // byte offset in the memory block of target device

            ReadMemoryRange(targetBlockData, targetAddress, blockOffset, length, SSIControl, liveInstrumentMemoryBlocks, WithVerify);
        }

        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool WithVerify)
        {
            // Name-based read through the definition's memory-block collection.
            m_log.Debug("Tatra1FirmwareProtocol.Read(InstrumentHandle, FirmwareDefinition, MemoryName, WithVerify)");

            Read(instrumentHandle, firmwareDef.MemoryBlocks, memtype, WithVerify);
        }

        /// <summary>
        /// Delegates to the MemoryTypeID overload using the data's block collection.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool WithVerify)
        {
            Read(instrumentHandle, firmwareDef.MemoryBlockCollection, memtype, WithVerify);
        }

        /// <summary>
        /// Reads part of a block. The range's effective start is in words and is used twice: added
        /// to the block base for the word address, and doubled for the byte offset. Example: base
        /// 0x4000, start 0x10, length 0x20 words gives targetAddress 0x4010, blockOffset 0x20 and
        /// 0x20 words read.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool WithVerify)
        {
            m_log.Info("Roxo100FirmwareProtocol.Read - InstrumentHandle                    : " + instrumentHandle.ToString());
            m_log.Info("Roxo100FirmwareProtocol.Read - MemTypeId containing range          : " + memRange.MemoryTypeName);
            m_log.Info("Roxo100FirmwareProtocol.Read - MemRange to be read (start address) : " + memRange.StartAddress.ToString("X4", CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Read - MemRange to be read (length)        : " + memRange.Length.ToString("X4", CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Read - Verify is                           : " + (WithVerify ? "On" : "Off"));

            // Cache state
            InstrumentHandle = instrumentHandle;

            // InstrumentHandle is cached before the blocks are resolved, because ReadMemoryRange
            // and ReadMemoryRangeChecksum read the channel from it.
            IMemoryBlockDataCollection memoryBlocks = firmwareDef.MemoryBlockCollection;

            IMemoryBlockData SSIControl = memoryBlocks.CreateOrFind(MemoryTypeID.SSI_Control);
            IMemoryBlockData targetBlockData = memoryBlocks.CreateOrFind(memRange.MemoryTypeID);
            if (targetBlockData == null)
            {
                string message = "Roxo100FirmwareProtocol.Read -Target Memory Block not found. " + memRange.MemoryTypeName;
                m_log.Debug(message);
                throw new MemoryTypeIDInvalidException("Roxo100FirmwareProtocol:Read() Target Memory Block not found. " + memRange.MemoryTypeName);
            }

            m_log.Info("Roxo100FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure) : " + ((IByteBuffer)targetBlockData).Length.ToString("X4", CultureInfo.InvariantCulture));

            // convert bytes to words
            int length = (int)targetBlockData.GetRangeLengthInWords(memRange);

            uint targetAddress = targetBlockData.MemoryBlockSpecification.BaseInstrumentAddress + targetBlockData.GetRangeEffectiveStart(memRange);
            m_log.Info("Roxo100FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr)  : " + targetAddress.ToString("X4", CultureInfo.InvariantCulture));

            // Byte offset inside the block; ReadMemoryRange passes it to the instrument as the
            // transfer start and also uses it to place the bytes in the live cache.
            int blockOffset = (int)(targetBlockData.GetRangeEffectiveStart(memRange) << 1); // byte offset in the memory block of target device
            m_log.Info("Roxo100FirmwareProtocol.Read - block address (byte address within the memblock)        : " + blockOffset.ToString("X4", CultureInfo.InvariantCulture));

            ReadMemoryRange(targetBlockData, targetAddress, blockOffset, length, SSIControl, instrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlockData), WithVerify);
        }

        /// <summary>
        /// Verifies the checksum of the memory as it exists within the 
        /// instrument against a cached copy of the memory block, without 
        /// reading the range from the instrument.  The attached instrument 
        /// in this case provides its checksum.
        /// </summary>
        /// <param name="instrumentHandle"></param>
        /// <param name="memCollection"></param>
        /// <param name="memtype"></param>
        /// <param name="throwOnChecksumFailure">Whether to throw or not if the Checksum is incorrect.</param>
        /// <returns></returns>
        public override bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memtype, bool throwOnChecksumFailure = true)
        {
            // Checks the whole block as one range from word 0 over BufferLengthInWords. If the
            // block cannot be resolved, it returns false without contacting the instrument.
            bool checksumValid = false;
            IMemoryBlockData targetBlockData = memCollection.CreateOrFind(memtype);

            // Only verify the checksum on memory blocks that are non-null
            if (targetBlockData != null)
            {
                var range = new Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange();
                range.MemoryTypeID = memtype;
                range.StartAddress = 0; // 0th word
                range.Length = (uint)targetBlockData.MemoryBlockSpecification.BufferLengthInWords;
                checksumValid = VerifyMemoryRangeChecksum(instrumentHandle, memCollection, range, throwOnChecksumFailure);
            }

            return checksumValid;
        }

        /// <summary>
        /// Verifies the checksum of the memory as it exists within the 
        /// instrument against a cached copy of the memory block, without 
        /// reading the range from the instrument.  The attached instrument 
        /// in this case provides its checksum.
        /// </summary>
        /// <param name="instrumentHandle"></param>
        /// <param name="memCollection"></param>
        /// <param name="memtype"></param>
        /// <returns></returns>
        public virtual bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype)
        {            
            // Name-based variant; it always passes true, so a mismatch throws IOIntegrityException
            // instead of returning false.
            bool checksumValid = false;
            MemoryBlockDefinition targetBlockData = memCollection.Find(memtype);

            // Only verify the checksum on memory blocks that are non-null
            if (targetBlockData != null)
            {
                MemoryRange range = new MemoryRange();
                range.MemoryTypeName = memtype;
                range.StartAddress = 0; // 0th word
                range.Length = (uint)targetBlockData.BufferLengthInWords;
                checksumValid = VerifyMemoryRangeChecksum(instrumentHandle, (IMemoryBlockDataCollection)memCollection, range, true);
            }

            return checksumValid;
        }

        /// <summary>
        /// Verifies the checksum of the memory as it exists within the 
        /// instrument against a cached copy of the memory block, without 
        /// reading the range from the instrument.  The attached instrument 
        /// in this case provides its checksum.
        /// </summary>
        /// <param name="instrumentHandle"></param>
        /// <param name="targetBlock"></param>
        /// <param name="memtype"></param>
        /// <returns></returns>
        public virtual bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, IMemoryBlockData targetBlock, MemoryTypeID memtype, bool throwOnChecksumFailure = true)
        {
            // Same whole-block check for a block the caller already holds; a null block returns
            // false with no I/O.
            bool checksumValid = false;

            // Only verify the checksum on memory blocks that are non-null
            if (targetBlock != null)
            {
                var range = new Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange();
                range.MemoryTypeID = memtype;
                range.StartAddress = 0; // 0th word
                range.Length = (uint)targetBlock.MemoryBlockSpecification.BufferLengthInWords;
                checksumValid = VerifyMemoryRangeChecksum(instrumentHandle, targetBlock, range, throwOnChecksumFailure);
            }

            return checksumValid;
        }

        /// <summary>
        /// Verifies the checksum of the memory as it exists within the 
        /// instrument against a cached copy of the memory block, without 
        /// reading the range from the instrument.  The attached instrument 
        /// in this case provides its checksum.
        /// </summary>
        /// <param name="instrumentHandle"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public override bool VerifyMemoryRangeChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange range, bool throwOnChecksumFailure = true)
        {
            // Resolves the block by range.MemoryTypeID; range.MemoryTypeName is used only in log
            // and exception text.
            IMemoryBlockData targetBlockData = memCollection.CreateOrFind(range.MemoryTypeID);
            if (targetBlockData == null)
            {
                m_log.Debug("Roxo100FirmwareProtocol.VerifyMemoryRangeChecksum - Target Memory Block not found. " + range.MemoryTypeName);
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:VerifyMemoryBlockChecksum() Target Memory Block not found - " + range.MemoryTypeName);
            }

            return VerifyMemoryRangeChecksum(instrumentHandle, targetBlockData, range, throwOnChecksumFailure);
        }

        /// <summary>
        /// The local sum is computed first, then the instrument is asked for its sum over the same
        /// words. A mismatch logs the cached bytes and either throws IOIntegrityException or
        /// returns false, depending on throwOnChecksumFailure.
        /// </summary>
        protected bool VerifyMemoryRangeChecksum(InstrumentHandle instrumentHandle, IMemoryBlockData targetBlockData, MemoryRange range, bool throwOnChecksumFailure = true)
        {
            bool checksumValid = true;

            int calcChecksum = CalcMemoryBlockChecksum(targetBlockData, range);
            int readChecksum = ReadMemoryRangeChecksum(targetBlockData, range);

            m_log.Info("Roxo100FirmwareProtocol.VerifyMemoryBlockChecksum - calculated checksum   : " + calcChecksum.ToString("X4", CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.VerifyMemoryBlockChecksum - instrument's checksum : " + readChecksum.ToString("X4", CultureInfo.InvariantCulture));

            if (readChecksum != calcChecksum)
            {
                checksumValid = false;

                m_log.Debug("Roxo100FirmwareProtocol.VerifyMemoryBlockChecksum - Memory block checksum verification failed for " + range.MemoryTypeName);
                m_log.Info("Data read: " + GetMemoryBlockDataForLogging(targetBlockData));
                if (throwOnChecksumFailure)
                {
                    throw new IOIntegrityException("Roxo100FirmwareProtocol.VerifyMemoryBlockChecksum - Memory block checksum verification failed for " + range.MemoryTypeName + " PC = " + calcChecksum.ToString("X4", CultureInfo.InvariantCulture) + " Instrument = " + readChecksum.ToString("X4", CultureInfo.InvariantCulture));
                }
            }

            return checksumValid;
        }

        /// <summary>
        /// For each critical block, it writes the block only if it is modified. With commit and a
        /// mapped RAM block, it first copies the block onto its mapped partner. copyModified then
        /// becomes the commit flag of the nested Write, so the partner is written as well only when
        /// that copy took place and the source is still marked modified.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool commit, bool verify)
        {
            MemoryTypeID[] criticalMemBlocks = firmwareDef.GetCriticalMemoryBlocks();

            foreach (MemoryTypeID memType in criticalMemBlocks)
            {
                MemoryBlockDefinition mbdef = firmwareDef.MemoryBlocks.Find(memType);

                bool writeModified = false;
                bool copyModified = false;

                if (mbdef != null && mbdef.IsDataModified)
                {
                    writeModified = true;
                }

                m_log.Info("Write - MemBlockId " + memType.ToString() + " is modified: " + writeModified.ToString());

                if (commit & firmwareDef.RamEepromMap.ContainsKey(memType) && firmwareDef.RamEepromMap.ContainsKey(memType))
                {
                    MemoryTypeID ramItem = firmwareDef.RamEepromMap[memType];

                    firmwareDef.MemoryBlocks.Copy(memType, ramItem);

                    MemoryBlockDefinition RamMBDef = firmwareDef.MemoryBlocks.Find(ramItem);

                    copyModified = mbdef.IsDataModified;
                }

                // only write if needed
                if (writeModified || copyModified)
                {
                    Write(instrumentHandle, (IFirmwareData)firmwareDef, memType, copyModified, verify, false);
                }
            }
        }

        /// <summary>
        /// The explicit cast requires the map object to be a Dictionary&lt;string, string&gt; at
        /// run time; otherwise an InvalidCastException is thrown before any I/O.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool commit, bool verify)
        {
            m_log.Debug("Roxo100FirmwareProtocol.Write( InstrumentHandle, FirmwareDefinition, memoryName, commit, verify)");

            Write(instrumentHandle, firmwareDef.MemoryBlocks, memtype, (Dictionary<string, string>)firmwareDef.RamEepromMap, commit, verify, false);
        }

        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false)
        {
            // Takes the live cache from the handle and the RAM/EEPROM map from the firmware
            // specification, then uses the MemoryTypeID write-and-commit path.
            Write(instrumentHandle, firmwareData.MemoryBlockCollection, instrumentHandle.GetLiveInstrumentMemoryBlocks(firmwareData), memtype, firmwareData.FirmwareSpecification.RamEepromSpecification, commit, verify, forceWrite);
        }

        /// <summary>
        /// Writes exactly the given range with WriteRange. It then marks only that range in the
        /// live cache as matching the instrument, so later modified-range searches skip it.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool verify)
        {
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemoryRange to be written to: " + memRange.StartAddress.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Write - Length of MemoryRange: " + memRange.Length.ToString("X4", CultureInfo.InvariantCulture));

            IMemoryBlockDataCollection memoryBlocks = firmwareDef.MemoryBlockCollection;

            IMemoryBlockData SSIControl = memoryBlocks.CreateOrFind(MemoryTypeID.SSI_WriteControl);
            IMemoryBlockData targetBlockData = memoryBlocks.CreateOrFind(memRange.MemoryTypeID);

            if (targetBlockData == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100FirmwareProtocol:Write() Target Memory Block not found - " + memRange.MemoryTypeName);
            }

            // Cache state
            InstrumentHandle = instrumentHandle;

            // InstrumentHandle was cached just above, because WriteRange reads the programmer
            // channel from it.
            WriteRange(targetBlockData, memRange);
            InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlockData).UpdateInstrumentState(targetBlockData, memRange, false);
        }

        protected virtual void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, bool verify)
        {
            // Converts the id to the block name through the shared MemoryTypeIDStrings map and
            // continues on the name-based path.
            string memoryTypeName = (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[memtype];
            Write(instrumentHandle, memCollection, memoryTypeName, verify);
        }

        protected virtual void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, bool verify)
        {
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - verify flag: " + verify.ToString());

            // Cache state
            InstrumentHandle = instrumentHandle;

            // A missing block throws before any I/O. The definition is then cast to
            // IMemoryBlockData for the strategy write.
            MemoryBlockDefinition targetBlockData = memCollection.Find(memtype);
            if (targetBlockData == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype.ToString());
            }

            Write(instrumentHandle, (IMemoryBlockData)targetBlockData, instrumentHandle.GetLiveInstrumentMemoryBlocks((IMemoryBlockData)targetBlockData), verify);
        }

        protected virtual void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, bool verify)
        {
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - verify flag: " + verify.ToString());

            // Cache state
            InstrumentHandle = instrumentHandle;

            // The collection-based lookup uses CreateOrFind, so only a null result is treated as a
            // missing block.
            IMemoryBlockData targetBlockData = memCollection.CreateOrFind(memtype);
            if (targetBlockData == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype.ToString());
            }

            Write(instrumentHandle, targetBlockData, liveMemoryBanks, verify);
        }

        /// <summary>
        /// Writes only what changed, choosing among three strategies from EvaluateWriteStrategy.
        /// Blocks without a memory group always use AllModifiedRanges. Verification runs per range
        /// inside AllModifiedRanges, after all batches for address/value writes, and once at the
        /// end for the single-range cases. Finally the whole block is marked as matching the
        /// instrument in the live cache.
        /// </summary>
        protected virtual void Write(InstrumentHandle instrumentHandle, IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            // Determine write strategy
            WriteStrategy writeStrategy = EvaluateWriteStrategy(targetBlock, liveMemoryBanks);

            // Write the data in the base store to the instrument
            MemoryRange range = null;

            // range stays null for AllModifiedRanges and for address/value writes, which keeps the
            // end-of-method checksum from running twice for those paths.
            switch (writeStrategy)
            {
                case WriteStrategy.SmallestRange:
                    IMemoryBlockData writeBlock = null;

                    // 16-bit blocks map directly onto instrument words, so the smallest contiguous
                    // modified range can be written as is.
                    if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
                    {
                        range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                        writeBlock = targetBlock;
                    }
                    else
                    {
                        // Use existed eight-bit block
                        int words = targetBlock.MemoryBlockSpecification.BufferLengthInWords * targetBlock.MemoryBlockSpecification.BitsPerWord / 16;
                        // 8-bit blocks are written through a 16-bit view of the same instrument
                        // address. words halves the byte count, for example 10 bytes at 8 bits
                        // give 10 * 8 / 16 = 5 words, and an odd last byte is dropped by the
                        // integer division.
                        if (targetBlock is MemoryBlockDefinition)
                        {
                            MemoryBlockDefinition memBlockDef = targetBlock as MemoryBlockDefinition;
                            {
                                // For a real definition, a new 16-bit MemoryBlockDefinition
                                // overlays the same base address and parent collection, and it
                                // computes its own smallest modified range rather than asking
                                // liveMemoryBanks.
                                writeBlock = new MemoryBlockDefinition();
                                MemoryBlockDefinition memBlockDefLocal = (MemoryBlockDefinition)writeBlock;
                                {
                                    memBlockDefLocal.BitsPerWord = 16;
                                    memBlockDefLocal.IsBigEndian = memBlockDef.IsBigEndian;
                                    memBlockDefLocal.MemoryGroup = memBlockDef.MemoryGroup;
                                    memBlockDefLocal.VirtualAddress = memBlockDef.BaseInstrumentAddress;
                                    memBlockDefLocal.BaseInstrumentAddress = memBlockDef.BaseInstrumentAddress;
                                    memBlockDefLocal.Length = (uint)(words * 2);
                                    memBlockDefLocal.ParentCollection = memBlockDef.ParentCollection;
                                    memBlockDefLocal.ParentMemoryType = memBlockDef.ParentMemoryType;
                                    range = memBlockDefLocal.FindSmallestModifiedRange();
                                }
                            }
                        }
                        else    // Create 16bit transient block when targetBlock is not a real block
                        {
                            // For other block data, a temporary 16-bit specification with byte
                            // length words * 2 is attached to the same parent data, and the live
                            // collection finds the smallest modified range in it.
                            IMemoryBlockSpecification defSource = targetBlock.MemoryBlockSpecification;
                            IMemoryBlockSpecification spec = new MemoryBlockSpecification(
                                                                    defSource.BaseInstrumentAddress,
                                                                    defSource.MemoryType,
                                                                    defSource.MemoryGroup,
                                                                    (uint)(words * 2),
                                                                    defSource.ParentMemoryType,
                                                                    16,
                                                                    defSource.BufferLengthInWords,
                                                                    defSource.IsBigEndian,
                                                                    defSource.BaseInstrumentAddress,
                                                                    defSource.DeviceAddress);
                            writeBlock = MemoryBlockBase.CreateTemporaryBlock(spec, targetBlock.ParentBlockData);
                            range = liveMemoryBanks.FindSmallestModifiedRange(writeBlock);
                        }
                    }

                    // Nothing is written when the modified range is empty.
                    if (range.Length > 0 && writeBlock != null)
                    {
                        WriteRange(writeBlock, range);
                    }
                    break;
                case WriteStrategy.AllModifiedRanges:
                    // In this case we have a row of modified registers and you
                    // cannot read registers in Roxo 1.0. So we have to search this
                    // block to find all the discontinuous ranges
                    List<MemoryRange> ranges = liveMemoryBanks.FindModifiedRanges(targetBlock);

                    // Each discontinuous range is written and then checked at once. A checksum
                    // failure throws out of the loop, so later ranges stay unwritten and the live
                    // cache is not updated.
                    foreach (MemoryRange r in ranges)
                    {
                        WriteRange(targetBlock, r);

                        if (verify)
                        {
                            if (!m_PacketVerify)
                            {
                                // A checksum is requested only for blocks that have a memory
                                // group, or when capability bit 0x04000000 is set. With packet
                                // verification on, WriteRange has already compared the echo
                                // instead.
                                if (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NoMemoryGroup || (CapabilityFlags & 0x04000000) != 0)
                                {
                                    bool checksumValid = VerifyMemoryRangeChecksum(instrumentHandle, targetBlock, r, true);
                                    if (!checksumValid)
                                    {
                                        throw new IOIntegrityException("Roxo100FirmwareProtocol.Write: Block Checksum verification failed.");
                                    }
                                }
                            }
                        }
                    }

                    break;
                case WriteStrategy.SpecificLocations:
                    // With capability 0x00020000, only the dirty locations are sent, as
                    // address/value pairs. Without it, the method falls back to writing the
                    // smallest modified range.
                    if ((CapabilityFlags & 0x00020000) != 0)
                    {
                        List<AddressValuePair> dirtyLocations = new List<AddressValuePair>();

                        // Go through the given memory block and find the dirty addresses
                        BuildAddressValueList(targetBlock, liveMemoryBanks, dirtyLocations);

                        // startIndex walks through dirtyLocations across all batches, while count
                        // holds the number of pairs not yet sent.
                        int count = dirtyLocations.Count;
                        int startIndex = 0;

                        SSIControlImage.SlaveCommand = 0x18;      // Write into Roxo general RAM area
                        SSIControlImage.SSIBufferAddress = 5;     // control image + 3 size bytes + subcommand

                        if (count > 0)
                        {
                            int pairCount;
                            // Pair data starts at image index 10. The message sent with
                            // WriteControlStructure begins at index 2, so its length is the end
                            // index minus 2. Example: three pairs of 6 bytes each end at index 28,
                            // which gives messageLength 26.
                            int instrStartAddress = 10;
                            int messageLength;

                            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

                            // Pairs are sent in batches of at most 127; for example, 300 dirty
                            // locations are sent as 127, 127 and 46.
                            while (count > 0)
                            {
                                // max 127 consecutive addresses may be written at once
                                if (count > 127)
                                {
                                    pairCount = 127;
                                }
                                else
                                {
                                    pairCount = count;
                                }
                                count -= pairCount;

                                instrStartAddress = 10;

                                // prepare memory transfer instruction(s)
                                for (int i = 0; i < pairCount; i++)
                                {
                                    // Fetch the address and data into the PES structure
                                    AddressValuePair av = dirtyLocations[startIndex];
                                    // Each pair supplies its own serialized bytes, which are
                                    // appended directly after the previous pair in the image.
                                    byte[] AddValBuf = av.DataStream;
                                    for (int j = 0; j < AddValBuf.Length; j++)
                                    {
                                        SSIControlImage.Image[instrStartAddress] = AddValBuf[j];
                                        instrStartAddress++;
                                    }
                                    startIndex++;
                                }

                                // The pair count goes into the header so the instrument knows how
                                // many entries to apply.
                                SSIControlImage.TransferLength = pairCount;

                                messageLength = instrStartAddress - 2;

                                // transfer from PC to SSI
                                WaitForNotBusy();
                                // Waits for the instrument to be idle before overwriting its
                                // buffer with the next batch.
                                WriteControlStructure(SSIControlImage.Image, messageLength);

                                // transfer completed successfully
                                bool packetVerificationSuccess = true;
                                if (verify && m_PacketVerify)
                                {
                                    // Read the data written to the Roxo and verify with the given data
                                    ProtocolDriver.Read(2, messageLength, 2, SSIVerifyImage.Image);
                                    // The echoed message is compared from index 2 up to, but not
                                    // including, 2 + messageLength, the same span that was
                                    // written.
                                    int endIndex = 2 + messageLength;

                                    for (int index = 2; index < endIndex; index++)
                                    {
                                        if (SSIControlImage.Image[index] != SSIVerifyImage.Image[index])
                                        {
                                            packetVerificationSuccess = false;
                                            break;
                                        }
                                    }
                                }

                                if (packetVerificationSuccess)
                                {
                                    // A batch is executed only after its echo matches; without
                                    // auto-execute, SendCommand(2) is what triggers execution.
                                    if (!m_AutoExecuteEnabled)
                                    {
                                        ProtocolDriver.SendCommand(2);
                                    }
                                }
                                else
                                {
                                    m_log.Error("Write - Packet Verification Failed. " + writeStrategy.ToString());
                                    throw new IOIntegrityException("Packet Verification Failed.");
                                }
                            }
                            // With checksum verification, the whole block is checked once after
                            // all batches. This happens only when at least one pair was sent.
                            if (verify && !m_PacketVerify)
                            {
                                if (!VerifyMemoryBlockChecksum(instrumentHandle, targetBlock, targetBlock.MemoryBlockSpecification.MemoryType, true))
                                {
                                    throw new IOIntegrityException("Roxo100FirmwareProtocol.Write: Block Checksum verification failed.");
                                }
                            }
                        }
                    }
                    else
                    {
                        range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                        if (range.Length > 0)
                        {
                            WriteRange(targetBlock, range);
                        }
                    }
                    break;
            }

            // Final whole-block checksum for the single-range strategies, under the same
            // group/capability rule as the per-range check; it is skipped when nothing was
            // written.
            if (verify && !m_PacketVerify)
            {
                if (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NoMemoryGroup || (CapabilityFlags & 0x04000000) != 0)
                {
                    if ((range != null) && (range.Length > 0))
                    {
                        if (!VerifyMemoryBlockChecksum(instrumentHandle, targetBlock, targetBlock.MemoryBlockSpecification.MemoryType, true))
                        {
                            throw new IOIntegrityException("Roxo100FirmwareProtocol.Write: Block Checksum verification failed.");
                        }
                    }
                }
            }

            // Marks the entire block, not just the written ranges, as matching the instrument,
            // with forceWrite false.
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, ((IByteBuffer)targetBlock).Length, false);

        }

        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            // Converts the id to its name and uses the string-keyed commit path.
            string memoryTypeName = (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[memtype];
            Write(instrumentHandle, memCollection, memoryTypeName, ramEepromMap, commit, verify, forceWrite);
        }

        /// <summary>
        /// Writes the named block and, with commit and a mapping, copies it onto its mapped partner
        /// and writes that too. forceWrite is passed to both writes, so each one is either forced
        /// or strategy-based.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - Commit flag: " + commit.ToString());
            m_log.Info("Write - Verify flag: " + verify.ToString());

            Write(instrumentHandle, memCollection, memtype, verify, forceWrite);

            // Write the memBlockId block back to it's associated nvlocation.  This is expensive...
            if (commit && ramEepromMap.ContainsKey(memtype) && ramEepromMap.ContainsKey(memtype))
            {
                // The copy is made after the first write succeeds, so a failed first write leaves
                // the partner block unchanged.
                string ram = ramEepromMap[memtype];
                memCollection.Copy(memtype, ram);
                Write(instrumentHandle, memCollection, ram, verify, forceWrite);
            }
        }

        /// <summary>
        /// Same as the string version, but keyed by MemoryTypeID. ramEepromMap must implement
        /// IDictionary&lt;MemoryTypeID, MemoryTypeID&gt;, or the cast throws.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - Commit flag: " + commit.ToString());
            m_log.Info("Write - Verify flag: " + verify.ToString());

            Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, verify, forceWrite);

            // Write the memBlockId block back to it's associated nvlocation.  This is expensive...
            if (commit && ((IDictionary<MemoryTypeID, MemoryTypeID>)ramEepromMap).ContainsKey(memtype))
            {
                // The copy makes the mapped block's contents equal to the source before it is
                // written, so both instrument locations end up holding the same data.
                MemoryTypeID ram = ((IDictionary<MemoryTypeID, MemoryTypeID>)ramEepromMap)[memtype];
                memCollection.Copy(memtype, ram);
                Write(instrumentHandle, memCollection, liveMemoryBanks, ram, verify, forceWrite);
            }
        }

        /// <summary>
        /// Writes each range in array order and, with verify, checks that range's checksum at once;
        /// the first failure throws and leaves the later ranges unwritten.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange[] memoryRanges, bool verify, bool forceWrite)
        {
            foreach (MemoryRange memRange in memoryRanges)
            {
                IMemoryBlockData targetBlockData = memCollection.CreateOrFind(memRange.MemoryTypeID);
                WriteRange(targetBlockData, memRange);

                // verify the checksum
                if (verify)
                {
                    // Always throws on mismatch because true is passed, so the following check on
                    // valid only runs on a match.
                    bool valid = VerifyMemoryRangeChecksum(instrumentHandle, memCollection, memRange, true);
                    if (!valid)
                    {
                        throw new IOIntegrityException("Failed to verify the checksum of the range: " + memRange.ToString(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Both DSP calls go through EnableDSPProcessing, which does nothing when the DSP is
        /// already in the requested state.
        /// </summary>
        public override void StartDSP()
        {
            EnableDSPProcessing(true);
        }

        public override void StopDSP()
        {
            EnableDSPProcessing(false);
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Polls the DSP-enabled status bit first and returns without I/O if it already matches.
        /// Otherwise it needs a connected instrument and the StartDSP/StopDSP capability, then
        /// sends slave command 7 with DSP vector 1 to start or 0 to stop.
        /// </summary>
        private void EnableDSPProcessing(bool enable)
        {
            if (enable == GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.DSPEnabled))
            {
                return;
            }
            else
            {
                // The status poll above has already used the channel, so this connection check
                // applies only when a change is needed.
                if ((Programmer == null) || (!Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel)))
                {
                    throw new Hia.Engineering.EngineeringException("Instrument is not connected.");
                }

                if (IsValidCommand(enable ? InstrumentCommand.StartDSP : InstrumentCommand.StopDSP))
                {
                    Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                    WaitForNotBusy();
                    SSIControlImage.SlaveCommand = 7;
                    SSIControlImage.DSPVector = enable ? 1 : 0;
                    // Only the two header bytes are sent; this command has no payload at index 10.
                    WriteControlStructure(SSIControlImage.Image, 2);
                    if (!m_AutoExecuteEnabled)
                    {
                        ProtocolDriver.SendCommand(2);
                    }
                }
                else
                {
                    throw new Engineering.EngineeringException("DSPEnable are not supported.");
                }
            }
        }

        /// <summary>
        /// With the VerifyEEPROM capability, the instrument runs its own check (command 4) and
        /// status bit 0x8000 supplies the answer. Otherwise a verify module is downloaded and run,
        /// and any result other than VMRC_OK throws.
        /// </summary>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwDef)
        {
            if ((Programmer == null) || (!Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel)))
            {
                throw new Engineering.EngineeringException("Instrument is not connected.");
            }

            if (IsValidCommand(InstrumentCommand.VerifyEEPROM))
            {
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = 4;
                SSIControlImage.DSPVector = 0;
                WriteControlStructure(SSIControlImage.Image, 2);
                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }

                // Wait for the EEPROM Bootable flag to be cleared and the Memory Download Flag to be set.
                System.Threading.Thread.Sleep(2500);

                // A fresh status poll after the fixed 2.5 s wait; the EEPROMBootable bit is the
                // result.
                return GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.EEPROMBootable);
            }
            else
            {
                // Download and execute a verify module to check EEPROM is bootable 
                VMResultCodes verifyResult = (VMResultCodes)DownloadAndExecuteVerifyModule(m_log, InstrumentHandle, fwDef);

                // Reaching the end means the module reported OK, so true is returned without a
                // separate status poll.
                if (verifyResult != VMResultCodes.VMRC_OK)
                {
                    throw new Hia.Engineering.EngineeringException("Verify module execution failed = " + verifyResult.ToString());
                }

                return true;
            }
        }

        /// <summary>
        /// Sends slave command 8 with the entry point as two big-endian bytes at image index 10;
        /// only the low 16 bits are used. Example: 0x1234 becomes {0x12, 0x34}.
        /// </summary>
        public override void ExecuteSubProgram(UInt32 subProgramEntryPoint)
        {
            if ((Programmer == null) || (!Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel)))
            {
                throw new Engineering.EngineeringException("Instrument is not connected.");
            }

            if (IsValidCommand(InstrumentCommand.CallSubProgram))
            {
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

                // transfer address
                WaitForNotBusy();
                // The DSP vector is zero here; the address travels in the payload instead.
                SSIControlImage.SlaveCommand = 8;
                SSIControlImage.DSPVector = 0;

                byte[] args = new byte[2];
                args[0] = (byte)(System.Convert.ToByte((subProgramEntryPoint >> 8) & 0xFF));
                args[1] = (byte)(System.Convert.ToByte(subProgramEntryPoint & 0xFF));

                Array.Copy(args, 0, SSIControlImage.Image, 10, args.Length);

                // The message length is 8 + 2 = 10 because it runs from image index 2 through
                // index 11, the last argument byte.
                WriteControlStructure(SSIControlImage.Image, 8 + args.Length);

                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }

            }
            else
            {
                throw new Engineering.EngineeringException("ExecuteSubProgram is not supported.");
            }
        }

        /// <summary>
        /// Sends the same message as ExecuteSubProgram; no reply is read in either case.
        /// </summary>
        public override void ExecuteSubProgramWithoutResponse(UInt32 subProgramEntryPoint)
        {
            ExecuteSubProgram(subProgramEntryPoint);
        }

        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            // A new orchestrator object is created on every call.
            return new FBCInitializationOrchestrator();
        }

        /// <summary>
        /// Looks up the command code and DSP vector and sends them with no payload. Requires a
        /// cached InstrumentHandle, so Identify or one of the Get*Firmware calls must have run
        /// first.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType)
        {
            if (InstrumentHandle != null)
            {
                int Command_Code = GetCommandCode(CommandType);
                int DSP_Vector = GetDSPVector(CommandType);

                SendSlaveCommand(Command_Code, DSP_Vector);
            }
            else
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
        }

        /// <summary>
        /// Sends the command, waits until the instrument is idle, then reads GetCommandResultLength
        /// bytes from instrument offset 10 into SSIVerifyImage at index 10 and copies them out.
        /// Commands with no listed length yield an empty array.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType, out byte[] result)
        {
            if (InstrumentHandle != null)
            {
                int Command_Code = GetCommandCode(CommandType);
                int DSP_Vector = GetDSPVector(CommandType);

                SendSlaveCommand(Command_Code, DSP_Vector);

                int resultLength = GetCommandResultLength(CommandType);
                result = new byte[resultLength];
                WaitForNotBusy();
                ProtocolDriver.Read(10, resultLength, 10, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 10, result, 0, resultLength);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// With a non-empty payload, the data goes to image index 10 and the message length becomes
        /// 8 + data.Length. Without one, only the two header bytes are sent. Example: 2 bytes of
        /// data give a length of 10.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType, byte[] data)
        {
            if (InstrumentHandle != null)
            {
                int Command_Code = GetCommandCode(CommandType);
                int DSP_Vector = GetDSPVector(CommandType);

                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

                // transfer address
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = Command_Code;
                SSIControlImage.DSPVector = DSP_Vector;

                int messageLength = 2;

                if (data != null && data.Length > 0)
                {
                    Array.Copy(data, 0, SSIControlImage.Image, 10, data.Length);
                    messageLength = 8 + data.Length;
                }

                WriteControlStructure(SSIControlImage.Image, messageLength);

                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Routes real-time queries to the matching reader, which fills the caller's array in
        /// place. Command types not listed leave result unchanged and send nothing.
        /// </summary>
        public virtual void SendCommand(PecsFirmwareCommand CommandType, ref double[] result)
        {
            if (InstrumentHandle != null)
            {
                if (CommandType == PecsFirmwareCommand.GetRealTimeData)
                {
                    ReadRealTimeData(ref result);
                    return;
                }
                else if (CommandType == PecsFirmwareCommand.GetChannelLevels)
                {
                    ReadRealTimeChannelLevels(ref result);
                    return;
                }
                else if (CommandType == PecsFirmwareCommand.GetGainVector)
                {
                    ReadRealTimeChannelGain(ref result);
                    return;
                }
                else if (CommandType == PecsFirmwareCommand.GetOutputLevels)
                {
                    ReadRealTimeOutputLevels(ref result);
                    return;
                }
                else if (CommandType == PecsFirmwareCommand.GetExpansionFlags)
                {
                    ReadRealTimeExpansionActive(ref result);
                    return;
                }
                else if (CommandType == PecsFirmwareCommand.GetEnvironmentalDetectFlags)
                {
                    ReadRealTimeEnvironmentalDetectFlags(ref result);
                    return;
                }
                else if (CommandType == PecsFirmwareCommand.GetEnvironmentalAdaptGains)
                {
                    ReadRealTimeEnvironmentalAdaptGains(ref result);
                    return;
                }
                else if (CommandType == PecsFirmwareCommand.GetDynamicDirectionalMode)
                {
                    ReadRealTimeDynamicDirectionalMode(ref result);
                }
                else if (CommandType == PecsFirmwareCommand.GetBroadbandInputLevel)
                {
                    ReadRealTimeBroadbandInputPower(ref result);
                    return;
                }
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Combines the payload send and the result read. It waits for idle after the send, so the
        /// reply is read only once the instrument has finished the command.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand CommandType, byte[] data, out byte[] result)
        {
            if (InstrumentHandle != null)
            {
                int Command_Code = GetCommandCode(CommandType);
                int DSP_Vector = GetDSPVector(CommandType);

                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

                // transfer address
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = Command_Code;
                SSIControlImage.DSPVector = DSP_Vector;

                int messageLength = 2;
                if (data != null && data.Length > 0)
                {
                    Array.Copy(data, 0, SSIControlImage.Image, 10, data.Length);
                    messageLength = 8 + data.Length;
                }

                WriteControlStructure(SSIControlImage.Image, messageLength);
                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }

                int resultLength = GetCommandResultLength(CommandType);
                result = new byte[resultLength];
                WaitForNotBusy();
                ProtocolDriver.Read(10, resultLength, 10, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 10, result, 0, resultLength);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }


        protected int CapabilityFlags { get { return m_CapabilityFlags; } set { m_CapabilityFlags = value; } }
        protected int LatestStatus { get { return m_LatestStatus; } set { m_LatestStatus = value; } }

        /// <summary>
        /// Uses the cached status without polling. While real-time streaming is active, the data
        /// buffer is halved from 256 to 128 bytes, presumably because streamed data occupies part
        /// of the instrument buffer; ReadRealTimeData reads from index 138.
        /// </summary>
        protected override uint MaxBufferLengthInBytes
        {
            get
            {
                if (CheckLastStatus(InstrumentStatus.RealTimeDataActive))
                {
                    return 128;
                }
                else
                {
                    return 256;
                }
            }
        }

        /// <summary>
        /// Word version of the same limit: 64 words while streaming, 128 otherwise.
        /// </summary>
        protected override uint MaxBufferLengthInWords
        {
            get
            {
                if (CheckLastStatus(InstrumentStatus.RealTimeDataActive))
                {
                    return 64;
                }
                else
                {
                    return 128;
                }
            }
        }

        protected override uint MaxHeaderLengthInBytes { get { return 8; } }    // The 6 byte timestamp is optional.

        protected override uint MaxHeaderLengthInWords { get { return 4; } }  // The 6 byte timestamp is optional.

        /// <summary>
        /// Header plus data: 8 + 256 = 264 bytes normally, 8 + 128 = 136 while streaming.
        /// </summary>
        protected override uint MaxMessageLengthInBytes { get { return MaxBufferLengthInBytes + MaxHeaderLengthInBytes; } }

        protected override uint MaxMessageLengthInWords { get { return MaxBufferLengthInWords + MaxHeaderLengthInWords; } }

        protected virtual void AllocateSSIBuffers()
        {
            // 266 bytes covers the largest message of 264 bytes written from image index 2, which
            // ends at index 265.
            SSIControlImage = new Roxo100SSIControl(266);
            SSIVerifyImage = new Roxo100SSIControl(266);
        }

        /// <summary>
        /// Collects address/value pairs for locations whose state is known and dirty; unknown
        /// locations are skipped rather than sent. 16-bit blocks are scanned word by word. 8-bit
        /// blocks are mapped onto their 16-bit parent. Null blocks and other word widths add
        /// nothing.
        /// </summary>
        protected virtual void BuildAddressValueList(IMemoryBlockData memDefinition, IPhysicalMemoryBlockCollection liveMemoryBanks, List<AddressValuePair> list)
        {
            if (memDefinition != null)
            {
                if (memDefinition.MemoryBlockSpecification.BitsPerWord == 16)
                {
                    for (int i = 0; i < memDefinition.MemoryBlockSpecification.BufferLengthInWords; i++)
                    {
                        if (liveMemoryBanks.IsLocationStateKnown(memDefinition, (uint)i))
                        {
                            if (liveMemoryBanks.IsLocationDirty(memDefinition, (uint)i))
                            {
                                // The type code comes from the block's memory group, so every pair
                                // from one block carries the same code.
                                UInt64 tc = GetTypeCodeForMemoryGroup(memDefinition.MemoryBlockSpecification.MemoryGroup);
                                AddressValuePair av = new AddressValuePair(tc, (UInt32)((ulong)memDefinition.MemoryBlockSpecification.BaseInstrumentAddress + (ulong)i), memDefinition.Data((UInt32)i));

                                list.Add(av);
                            }
                        }
                    }
                }
                else if (memDefinition.MemoryBlockSpecification.BitsPerWord == 8)
                {
                    // Retrieve the parent Block Data
                    IMemoryBlockData parentBlock = memDefinition.ParentBlockData;

                    if ((parentBlock != null) && (parentBlock.MemoryBlockSpecification.BitsPerWord == 16))
                    {
                        // Calculate address of block within the parent block
                        int byteBlockOffset = (int)(memDefinition.MemoryBlockSpecification.BaseInstrumentAddress - parentBlock.MemoryBlockSpecification.BaseInstrumentAddress);
                        // Calculate number of words within the parent block
                        int wordCount = (memDefinition.MemoryBlockSpecification.BufferLengthInWords * memDefinition.MemoryBlockSpecification.BitsPerWord) / parentBlock.MemoryBlockSpecification.BitsPerWord;

                        // The loop runs over parent word indices from the base-address difference
                        // for the child's length in 16-bit words. Example: child base 0x4010 in
                        // parent 0x4000 with 8 bytes gives j from 0x10 to 0x13.
                        for (int j = byteBlockOffset; j < (byteBlockOffset + wordCount); j++)
                        {
                            if (liveMemoryBanks.IsLocationStateKnown(parentBlock, (uint)j))
                            {
                                if (liveMemoryBanks.IsLocationDirty(parentBlock, (uint)j))
                                {
                                    // The type code comes from the child's group, while the
                                    // address and value come from the parent word.
                                    UInt64 tc = GetTypeCodeForMemoryGroup(memDefinition.MemoryBlockSpecification.MemoryGroup);
                                    AddressValuePair av = new AddressValuePair(tc, (UInt32)((ulong)parentBlock.MemoryBlockSpecification.BaseInstrumentAddress + (ulong)j), parentBlock.Data((UInt32)j));
                                    list.Add(av);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sum of the range's bytes, kept to 16 bits. The start and length are converted from words
        /// to bytes. Example: a range starting at word 3 sums from byte 6, and bytes {0xFF, 0x01,
        /// 0x10} give 0x110. The instrument's sum must match this value for verification to pass.
        /// </summary>
        public override int CalcMemoryBlockChecksum(IMemoryBlockData memBlockData, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange memRange)
        {
            int startCalcAddr = (int)memBlockData.GetRangeEffectiveStart(memRange) << 1;  // byte position
            int calcLen = (int)memBlockData.GetRangeLengthInWords(memRange) << 1; // byte length

            byte[] dataArray = new byte[calcLen];
            memBlockData.GetDataRange(startCalcAddr, ref dataArray, 0, calcLen);

            int calculatedChecksum = 0;

            for (int i = 0; i < calcLen; i++)
            {
                calculatedChecksum += dataArray[i];
            }

            calculatedChecksum = calculatedChecksum & 0xFFFF;

            return calculatedChecksum;
        }

        /// <summary>
        /// Same 16-bit byte sum over the first len bytes of a buffer; len must not exceed the
        /// buffer length.
        /// </summary>
        protected int CalcMemoryBlockChecksum(byte[] buffer, UInt32 len)
        {
            int calculatedChecksum = 0;
            for (int i = 0; i < (long)len; i++)
            {
                calculatedChecksum += (buffer[i]);
            }
            calculatedChecksum = calculatedChecksum & 0xFFFF;
            return calculatedChecksum;
        }

        /// <summary>
        /// Blocks without a memory group always get AllModifiedRanges; grouped blocks use the base
        /// class's choice.
        /// </summary>
        protected override WriteStrategy EvaluateWriteStrategy(IMemoryBlockData memDef, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            WriteStrategy retVal = WriteStrategy.AllModifiedRanges;

            if (memDef.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NoMemoryGroup)
            {
                retVal = base.EvaluateWriteStrategy(memDef, liveMemoryBanks);
            }

            return retVal;
        }

        protected UInt64 GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            // Groups not listed keep 0xFFFF as their type code.
            UInt64 returnCode = 0xffff;

            switch (group)
            {
                case MemoryGroupID.NoMemoryGroup: returnCode = (UInt64)Roxo100Address_Space.RAM; break;      // RAM = 3,
                case MemoryGroupID.EEPROMArea1: returnCode = (UInt64)Roxo100Address_Space.EEPROM; break;      // EEPROM = 0,
                case MemoryGroupID.EEPROMArea2: returnCode = (UInt64)Roxo100Address_Space.EEPROM1; break;     // EEPROM1 = 1,
                case MemoryGroupID.EEPROMArea3: returnCode = (UInt64)Roxo100Address_Space.EEPROM2; break;     // EEPROM2 = 2,
            }

            return (returnCode);
        }

        /// <summary>
        /// Maps a block name to its area code. The EEPROM_ and RAM_ names of one area give the same
        /// code, and unknown names give InvalidType, which BurnRAMBlock and ReadEEPROMBlock compare
        /// against -1 before sending.
        /// </summary>
        protected Roxo100EEPROMReadWriteTypes GetTypeCodeForMemoryType(string memoryType)
        {
            Roxo100EEPROMReadWriteTypes returnCode = Roxo100EEPROMReadWriteTypes.InvalidType;
            switch (memoryType)
            {
                case "EEPROM_MDA":
                case "RAM_MDA":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;

                case "EEPROM_EngineeringIdentity":
                case "RAM_EngineeringIdentity":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;

                case "EEPROM_MDA_UserArea_A":
                case "RAM_MDA_UserArea_A":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;

                case "EEPROM_MDA_UserArea_B":
                case "RAM_MDA_UserArea_B":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;

                case "EEPROM_MDA_UserArea_C":
                case "RAM_MDA_UserArea_C":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;

                case "EEPROM_SystemDataArea":
                case "RAM_SystemDataArea":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.SystemDataArea;
                    break;

                case "EEPROM_Calibration":
                case "RAM_Calibration":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.CalibrationDataArea;
                    break;

                // System generic memory block
                case "EEPROM_SystemPublic":
                case "RAM_SystemPublic":
                case "EEPROM_GlobalParameters":
                case "RAM_GlobalParameters":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.SystemPublicParameters;
                    break;

                // Generic memory block
                case "EEPROM_CriticalBlock_A":
                case "RAM_CriticalBlock_A":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.PublicParameterArea;
                    break;

                // Roxo public parameters
                case "EEPROM_Memory1":
                case "RAM_Memory1":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.Memory1PublicParameters;
                    break;

                case "EEPROM_Memory2":
                case "RAM_Memory2":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.Memory2PublicParameters;
                    break;

                case "EEPROM_Memory3":
                case "RAM_Memory3":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.Memory3PublicParameters;
                    break;

                case "EEPROM_Memory4":
                case "RAM_Memory4":
                    returnCode =
                        Roxo100EEPROMReadWriteTypes.Memory4PublicParameters;
                    break;

                default:
                    break;
            }

            return returnCode;
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the capability list through it.
        /// </summary>
        protected override FirmwareCommand[] GetValidCommands()
        {
            return ValidCommands.ToArray();
        }

        protected override FirmwareStatusFlag[] GetValidStatusFlags()
        {
            return ValidStatusFlags.ToArray();
        }

        /// <summary>
        /// Convert the PEC command class to the firmware expected command code.
        /// </summary>
        /// <param name="CommandType"></param>
        /// <returns></returns>
        protected virtual int GetCommandCode(PecsFirmwareCommand CommandType)
        {
            int returnValue = 0;

            switch (CommandType)
            {
                case PecsFirmwareCommand.ResetDSP: returnValue = 3; break;
                case PecsFirmwareCommand.VerifyEEPROM: returnValue = 4; break;
                case PecsFirmwareCommand.CallSubProgram: returnValue = 8; break;
                case PecsFirmwareCommand.RefreshActive: returnValue = 15; break;
                case PecsFirmwareCommand.ActivatePreset1: returnValue = 15; break;
                case PecsFirmwareCommand.ActivatePreset2: returnValue = 15; break;
                case PecsFirmwareCommand.ActivatePreset3: returnValue = 15; break;
                case PecsFirmwareCommand.ActivatePreset4: returnValue = 15; break;
                case PecsFirmwareCommand.GetChannelLevels: returnValue = 11; break;
                case PecsFirmwareCommand.GetInputSpectrum: returnValue = 19; break;
                case PecsFirmwareCommand.GetGainVector: returnValue = 0; break;
                case PecsFirmwareCommand.ToggleUIEnable: returnValue = 14; break;
                case PecsFirmwareCommand.ToggleSineGen: returnValue = 16; break;
                case PecsFirmwareCommand.PulsedSineGen: returnValue = 18; break;
                case PecsFirmwareCommand.ToggleNoiseGen: returnValue = 17; break;
                case PecsFirmwareCommand.GetVCGain: returnValue = 12; break;
                case PecsFirmwareCommand.SetVCGain: returnValue = 13; break;
                case PecsFirmwareCommand.AllDLPLActive: returnValue = 0; break;
                case PecsFirmwareCommand.StartRealTimeDataStreaming: returnValue = 22; break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming: returnValue = 23; break;
                case PecsFirmwareCommand.ToggleOutput: returnValue = 9; break;
                case PecsFirmwareCommand.EnableOutput: returnValue = 9; break;
                case PecsFirmwareCommand.StopDSP: returnValue = 7; break;
                case PecsFirmwareCommand.StartDSP: returnValue = 7; break;
                case PecsFirmwareCommand.ToggleSinePulsed: returnValue = 33; break;
                case PecsFirmwareCommand.CautiousWrite: returnValue = 21; break;
                case PecsFirmwareCommand.EnableDataLog: returnValue = 25; break;
                case PecsFirmwareCommand.DisableDataLog: returnValue = 25; break;
                case PecsFirmwareCommand.ResetDataLog: returnValue = 26; break;
                case PecsFirmwareCommand.AbortBurnInVerify: returnValue = 34; break;
                case PecsFirmwareCommand.GetFBCStatus: returnValue = 28; break;
                case PecsFirmwareCommand.ResetDataLogCount: returnValue = 29; break;
            }

            return returnValue;
        }

        /// <summary>
        /// Convert the PEC command enum to the length of its result.
        /// </summary>
        /// <param name="CommandType"></param>
        /// <returns></returns>
        protected int GetCommandResultLength(PecsFirmwareCommand CommandType)
        {
            int returnValue = 0;

            switch (CommandType)
            {
                case PecsFirmwareCommand.GetInputSpectrum: returnValue = 32; break;
                case PecsFirmwareCommand.GetGainVector: returnValue = 32; break;
                case PecsFirmwareCommand.GetVCGain: returnValue = 2; break;
                case PecsFirmwareCommand.GetChannelLevels: returnValue = 16; break;
            }

            return returnValue;
        }

        /// <summary>
        /// Convert the PEC command enum to the firmware expected dspvector value.
        /// </summary>
        /// <param name="CommandType"></param>
        /// <returns></returns>
        protected virtual int GetDSPVector(PecsFirmwareCommand CommandType)
        {
            int returnValue = 0;

            switch (CommandType)
            {
                case PecsFirmwareCommand.RefreshActive: returnValue = 0XFF; break;
                case PecsFirmwareCommand.ActivatePreset1: returnValue = 0; break;
                case PecsFirmwareCommand.ActivatePreset2: returnValue = 1; break;
                case PecsFirmwareCommand.ActivatePreset3: returnValue = 2; break;
                case PecsFirmwareCommand.ActivatePreset4: returnValue = 3; break;
                case PecsFirmwareCommand.ToggleOutput: returnValue = 0; break;
                case PecsFirmwareCommand.EnableOutput: returnValue = 1; break;
                case PecsFirmwareCommand.StopDSP: returnValue = 0; break;
                case PecsFirmwareCommand.StartDSP: returnValue = 1; break;
                case PecsFirmwareCommand.EnableDataLog: returnValue = 1; break;
                case PecsFirmwareCommand.AbortBurnInVerify: returnValue = 0; break;
            }

            return returnValue;
        }

        /// <summary>
        /// Passes the enum's integer value through unchanged.
        /// </summary>
        protected virtual int GetRoxoToneType(ToneSequenceType type)
        {
            int returnValue = (int)type;

            return returnValue;
        }

        /// <summary>
        /// This method will get the current status of the instrument via
        /// an SSI command
        /// </summary>
        /// <param name="statusType"></param>
        /// <returns></returns>
        public override bool GetStatus(ulong programmerChannel, InstrumentStatus statusType)
        {
            Programmer.SetActiveChannel(programmerChannel);

            return TestStatus(statusType);
        }

        /// <summary>
        /// This method will get the latched status of the instrument from the last operation that was performed. 
        /// This preserved status info is helpful to check the result of device command.
        /// </summary>
        /// <param name="statusType"></param>
        /// <returns></returns>
        public override bool GetLastStatus(InstrumentStatus statusType)
        {
            return CheckLastStatus(statusType);
        }

        /// <summary>
        /// This method is only for hearing instruments that are capable of
        /// utilizing REM. This method will return an object that can be used
        /// to manage REM on the instrument.
        /// </summary>
        /// <returns></returns> 
        public override IREMOrchestrator GetREMOrchestrator()
        {
            return null;
        }

        /// <summary>
        /// Requests an instrument to calculate its checksum verses fw memory block range.
        /// This method does not read from the live memory block, but instead 
        /// reads from the instrument's checksum.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        protected int ReadMemoryRangeChecksum(IMemoryBlockData targetBlock, MemoryRange range)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            int messageLength = 8;
            byte[] InstrumentChecksumBuffer = new byte[2];

            int targetAddress = (int)targetBlock.GetRangeEffectiveStart(range) << 1;

            // Calculate the length (in words). A checksum is calculated over the range and then reported as a single word.
            SSIControlImage.InitBlockTransfer(targetBlock.MemoryBlockSpecification, null, Roxo100SlaveCommands.SSI_ExecBlockChecksum, targetAddress, 0);
            // The checksum command carries its word count in this field, so it must be set after
            // InitBlockTransfer, which would otherwise overwrite it.
            SSIControlImage.SSIBufferAddress = (int)targetBlock.GetRangeLengthInWords(range);

            WaitForNotBusy();

            WriteControlStructure(SSIControlImage.Image, messageLength);
            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2);
            }

            WaitForNotBusy(new TimeSpan(0, 0, 10), new TimeSpan(0, 0, 0, 0, 20));

            ProtocolDriver.Read(10, 2, 0, InstrumentChecksumBuffer);

            m_log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[0]: " + InstrumentChecksumBuffer[0].ToString("X2", CultureInfo.InvariantCulture));
            m_log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[1]: " + InstrumentChecksumBuffer[1].ToString("X2", CultureInfo.InvariantCulture));

            int instrChecksum = InstrumentChecksumBuffer[1] + 256 * InstrumentChecksumBuffer[0];

            return instrChecksum;
        }

        /// <summary>
        /// Turns each absolute address back into an offset inside the block before marking that
        /// location clean.
        /// </summary>
        protected virtual void MarkAddressesClean(MemoryBlockDefinition memDefinition, List<AddressValuePair> list)
        {
            if (memDefinition != null && list != null)
            {
                foreach (AddressValuePair av in list)
                {
                    memDefinition.MarkLocationClean((av.Address - memDefinition.BaseInstrumentAddress));
                }
            }
        }

        /// <summary>
        /// Polls the busy bit on the currently active channel. Each busy poll counts down first:
        /// 199 sleeps of 20 ms (about 4 s) pass before InstrumentBusyException is thrown on the
        /// 200th busy poll. Every poll also refreshes m_AutoExecuteEnabled. A normal exit returns
        /// false.
        /// </summary>
        protected override bool WaitForNotBusy()
        {
            int retryCount = 200;

            bool busy = true;
            while (busy = TestStatus(InstrumentStatus.BusyStatus))
            {
                if (--retryCount <= 0)
                {
                    InstrumentBusyException ex = new InstrumentBusyException("Roxo100FirmwareProtocol: Timeout waiting for command completion.", null);
                    throw ex;
                }
                Thread.Sleep(20);
            } // while

            return busy;
        }

        /// <summary>
        /// This method gets the status of the instrument by sending a SSI command.
        /// She we call UpdateStatus() method.
        /// To get the status flag that is provided by the LatestSSICommandStatus.
        /// </summary>
        /// <param name="statusType"></param>
        /// <returns></returns>
        protected virtual bool TestStatus(InstrumentStatus statusType)
        {
            UpdateStatus();

            return CheckLastStatus(statusType);
        }

        /// <summary>
        /// This method updates the status by reading SSI heades by 
        /// executing an SSI Instruction : SSI_SUB_REQUEST_STATUS.
        /// </summary>
        protected virtual void UpdateStatus()
        {
            ProtocolDriver.SendCommand(4);

            byte[] statusBuffer = new byte[2];
            ProtocolDriver.ReadMore(2, 0, statusBuffer);
            LatestStatus = statusBuffer[0] << 8 | statusBuffer[1];

            // Bit 0x04 of the low byte is the same bit CheckLastStatus reports as
            // AutoExecuteEnabled, so this field and that status always agree after a poll.
            m_AutoExecuteEnabled = ((statusBuffer[1] & 0x04) != 0);
        }

        /// <summary>
        /// This method tests the latest status of the instrument
        /// by checking against its StatusFlag masks.
        /// </summary>
        /// <param name="statusType"></param>
        /// <returns></returns>
        protected virtual bool CheckLastStatus(InstrumentStatus statusType)
        {
            bool returnValue = false;

            switch (statusType)
            {
                case InstrumentStatus.DSPEnabled: returnValue = (LatestStatus & 0x0001) != 0; break;
                case InstrumentStatus.BusyStatus: returnValue = (LatestStatus & 0x0002) != 0; break;
                case InstrumentStatus.AutoExecuteEnabled: returnValue = (LatestStatus & 0x0004) != 0; break;
                case InstrumentStatus.MuteStatus: returnValue = (LatestStatus & 0x0008) != 0; break;
                case InstrumentStatus.UIEnableStatus: returnValue = (LatestStatus & 0x0010) != 0; break;
                case InstrumentStatus.SineGeneratorStatus: returnValue = (LatestStatus & 0x0020) != 0; break;
                case InstrumentStatus.NoiseGeneratorStatus: returnValue = (LatestStatus & 0x0040) != 0; break;
                case InstrumentStatus.TestModeStatus: returnValue = (LatestStatus & 0x0080) != 0; break;
                case InstrumentStatus.RealTimeDataActive: returnValue = (LatestStatus & 0x0100) != 0; break;
                case InstrumentStatus.EEPROMBootable: returnValue = (LatestStatus & 0x8000) != 0; break;
                default:
                    throw new StatusBitInvalidException("Roxo100FirmwareProtocol.GetStatus(), Status Type is undefined - " + statusType.ToString());

            }

            return returnValue;
        }

        /// <summary>
        /// Sends command 3 on the given channel and reads the four identity bytes from offset 10;
        /// Identify decodes them.
        /// </summary>
        protected byte[] ReadInstrumentInfo(ulong programmerChannel)
        {
            Programmer.SetActiveChannel(programmerChannel);
            ProtocolDriver.SendCommand(3);

            byte[] respBuffer = new byte[4];
            ProtocolDriver.Read(10, 4, 0, respBuffer);

            return respBuffer;
        }

        /// <summary>
        /// Needs at least 12 elements. It reads 20 bytes from offset 138 without sending a command:
        /// 12 levels followed by 8 offsets. A level is (raw - 256) * 0.375, so raw 200 gives -21.0;
        /// an offset is raw * 0.375 - 24, so raw 64 gives 0.
        /// </summary>
        protected virtual void ReadRealTimeData(ref double[] result)
        {
            if (result.Length <= 11)
            {
                throw new RealTimeDataInvalidArrayRefException("Roxo100FirmwareProtocol.ReadRealTimeData: Invalid Array Reference passed.");
            }

            int bytesToRead = (12 + 8);
            byte[] rawBuffer = new byte[bytesToRead];
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            ProtocolDriver.Read(138, bytesToRead, 138, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 138, rawBuffer, 0, bytesToRead);

            double[] offsets = new double[8];

            // Convert the digital values to dB
            for (int i = 0; i < (8 + 4); i++)
            {
                result[i] = (rawBuffer[i] - 256) * 0.375;
            }

            for (int ii = 0; ii < 8; ii++)
            {
                offsets[ii] = rawBuffer[ii + (8 + 4)] * 0.375 - 24.0;
            }

            // Offsets are added to the levels unevenly: levels 0 and 1 share offset 0, levels 2 to
            // 7 take offsets 1 to 6, and levels 8 to 11 share offset 7.
            result[0] = result[0] + offsets[0];
            result[1] = result[1] + offsets[0];

            for (int i = 2; i < 8; i++)
                result[i] = result[i] + offsets[i - 1];

            for (int i = 8; i < 12; i++)
                result[i] = result[i] + offsets[7];

        }

        /// <summary>
        /// Reads the same 20 bytes as ReadRealTimeData, but converts only the 12 levels and ignores
        /// the 8 offset bytes.
        /// </summary>
        protected virtual void ReadRealTimeChannelLevels(ref double[] result)
        {
            if (result.Length <= 11)
            {
                throw new RealTimeDataInvalidArrayRefException("Roxo100FirmwareProtocol.ReadRealTimeChannelLevels: Invalid Array Reference passed.");
            }

            int channels = (12 + 8);
            byte[] rawBuffer = new byte[channels];
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            ProtocolDriver.Read(138, channels, 138, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 138, rawBuffer, 0, channels);

            for (int i = 0; i < (8 + 4); i++)
            {
                result[i] = (rawBuffer[i] - 256) * 0.375;
            }
        }

        /// <summary>
        /// Output levels are the same corrected values ReadRealTimeData produces.
        /// </summary>
        protected virtual void ReadRealTimeOutputLevels(ref double[] result)
        {
            ReadRealTimeData(ref result);
        }

        protected virtual void ReadRealTimeExpansionActive(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeEnvironmentalAdaptGains(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeEnvironmentalDetectFlags(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeDynamicDirectionalMode(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeBroadbandInputPower(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeChannelGain(ref double[] result)
        {
        }

        /// <summary>
        /// Reads a range in chunks and stores it in the live cache, optionally comparing checksums.
        /// With checksum verification, the instrument's sum is requested before the data is read.
        /// The local sum over the received bytes must then match it. Chunks are limited by both the
        /// driver's maximum message length and MaxBufferLengthInBytes.
        /// </summary>
        protected virtual void ReadMemoryRange(IMemoryBlockData targetBlockData, uint targetAddress, int blockOffset, int length, IMemoryBlockData SSIControl, IPhysicalMemoryBlockCollection liveInstrumentMemoryBlocks, bool WithVerify)
        {
            int readChecksum = 0;

            // Perform range verification
            MemoryRange range = new MemoryRange();
            // The range's start word is blockOffset / 2, so it matches the offset passed by the
            // caller.
            range.MemoryTypeName = targetBlockData.MemoryBlockSpecification.MemoryName;
            range.StartAddress = (UInt32)(blockOffset >> 1);
            range.Length = (UInt32)length;

            // Blocks without a memory group are verified only when capability bit 0x04000000 is
            // set; otherwise verification is switched off for this read.
            if (targetBlockData.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.NoMemoryGroup && (CapabilityFlags & 0x04000000) == 0)
            {
                WithVerify = false;
            }
            bool verify = WithVerify && !m_PacketVerify;

            if (verify)
            {
                readChecksum = ReadMemoryRangeChecksum(targetBlockData, range);
            }

            int messageLength = 8;

            // maximum message length supported by the protocol driver
            uint maxMessageLengthInBytes = ProtocolDriver.MaximumMessageLength;
            // Reads return data without a header, so the data buffer size, not the full message
            // size, limits the chunk. Example: a 512-byte driver limit capped at 256 bytes gives
            // 128 words per chunk, so 300 words arrive as 128, 128 and 44.
            if (maxMessageLengthInBytes > MaxBufferLengthInBytes)
            {
                maxMessageLengthInBytes = MaxBufferLengthInBytes;
            }
            uint maxMessageLengthInWords = maxMessageLengthInBytes >> 1;

            int remainingWords = length;
            UInt32 targetAddressRead = targetAddress;
            int blockOffsetRead = blockOffset;

            int totalBytes = remainingWords * 2;
            byte[] instrBuffer = new byte[totalBytes];
            int bufferOffset = 0;
            int InstrumentReportBaseAddress = blockOffsetRead;
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();

            while (remainingWords > 0)
            {
                int copyWords = remainingWords;

                if (copyWords > maxMessageLengthInWords) copyWords = (int)maxMessageLengthInWords;

                remainingWords -= copyWords;

                // Use the specified command to read the block
                SSIControlImage.InitBlockTransfer(targetBlockData.MemoryBlockSpecification, null, Roxo100SlaveCommands.SSI_ExecReadTargetToBuffer, blockOffsetRead, copyWords * 2);

                // Sends the 8-byte header that asks for copyWords * 2 bytes from byte offset
                // blockOffsetRead of the block.
                WriteControlStructure(SSIControlImage.Image, messageLength);

                if (SSIControl != null)
                {
                    // Mirrors the control header into the SSI_Control block at the same offset as
                    // in the image, when a mirror block is given.
                    SSIControl.SetDataRange(2, SSIControlImage.Image, 2, messageLength);
                }

                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }

                WaitForNotBusy();

                // The reply is placed at image index 0, unlike command results, which land at
                // index 10.
                ProtocolDriver.Read(10, copyWords * 2, 0, SSIVerifyImage.Image);

                if (SSIControl != null)
                {
                    // The received data is mirrored at offset 10 of SSI_Control, after the header
                    // copied above.
                    SSIControl.SetDataRange(10, SSIVerifyImage.Image, 0, copyWords * 2);
                }

                Buffer.BlockCopy(SSIVerifyImage.Image, 0, instrBuffer, bufferOffset, copyWords * 2);

                targetAddressRead += (UInt32)copyWords;
                blockOffsetRead += copyWords << 1;
                bufferOffset += copyWords << 1;

                // Progress is reported in words: the total length and the number read so far.
                FireReadProgressEvent(new ReadProgressEventArgs(length, length - remainingWords));
            }

            // Copy the read data to the memory block contained in the instrument handle cache
            liveInstrumentMemoryBlocks.SetDataRange(targetBlockData, InstrumentReportBaseAddress, instrBuffer, 0, totalBytes);
            
            // Verify the block-transfer
            if (verify)
            {
                // The local sum covers GetRangeLengthInWords(range) * 2 bytes of the received
                // data, which must not exceed totalBytes. A mismatch throws after the live cache
                // has already been updated.
                int checksum = CalcMemoryBlockChecksum(instrBuffer, targetBlockData.GetRangeLengthInWords(range) << 1);

                m_log.Info("Roxo100FirmwareProtocol.ReadMemoryRange - Verifying " + targetBlockData.MemoryBlockSpecification.MemoryType.ToString());
                m_log.Info("Roxo100FirmwareProtocol.ReadMemoryRange - Instrument Checksum : " + readChecksum.ToString("X4", CultureInfo.InvariantCulture));
                m_log.Info("Roxo100FirmwareProtocol.ReadMemoryRange - Local Checksum      : " + checksum.ToString("X4", CultureInfo.InvariantCulture));
                if (checksum != readChecksum)
                {
                    string textStrReadChk = "Checksum mismatch reading " + targetBlockData.MemoryBlockSpecification.MemoryType.ToString() + " Local = " + checksum.ToString("X4", CultureInfo.InvariantCulture) + " Instrument = " + readChecksum.ToString("X4", CultureInfo.InvariantCulture);
                    m_log.Info(textStrReadChk);
                    m_log.Info("Data read: " + GetMemoryBlockDataForLogging(targetBlockData));
                    throw new IOIntegrityException(textStrReadChk);
                }
            }
        }

        /// <summary>
        /// Sends slave command 6 with four zeroed bytes, for a 12-byte message covering image
        /// indexes 2 to 13, and reads the four-byte reply from offset 10. With nonzero flags, it
        /// rebuilds all four capability lists from scratch. With zero flags, it leaves the lists as
        /// they were and forces m_CapabilityFlags to 0x00000200.
        /// </summary>
        protected virtual void ReadSSICapabilites(ulong programmerChannel)
        {
            Programmer.SetActiveChannel(programmerChannel);

            SSIControlImage.SlaveCommand = 6;
            SSIControlImage.DSPVector = 0;
            SSIControlImage.Image[10] = 0;  // capabilities (msb)
            SSIControlImage.Image[11] = 0;  // capabilities
            SSIControlImage.Image[12] = 0;  // capabilities
            SSIControlImage.Image[13] = 0;  // capabilities (lsb)
            WriteControlStructure(SSIControlImage.Image, 12);

            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2);
            }

            byte[] respBuffer = new byte[4];

            WaitForNotBusy();
            ProtocolDriver.Read(10, 4, 0, respBuffer);
            // capabilities flags array
            m_CapabilityFlags = (byte)(respBuffer[1]) + (byte)(respBuffer[0]) * 256 + (byte)(respBuffer[3]) * 65536 + (byte)(respBuffer[2]) * 16777216;

            // Reply bytes are two big-endian 16-bit halves, low half first: {0x00, 0x02, 0x00,
            // 0x01} gives 0x0002 + 0x0001 * 65536 = 0x00010002, which reports real-time streaming
            // and block checksums.
            if (m_CapabilityFlags != 0)
            {
                m_log.Info("Roxo100FirmwareProtocol.ReadSSICapabilites " + programmerChannel.ToString(CultureInfo.InvariantCulture));
                List<PecsFirmwareCommand> ValidPECSCommands = new List<PecsFirmwareCommand>();
                List<FirmwareCommand> ValidCommands = new List<FirmwareCommand>();
                List<FirmwareStatusFlag> ValidStatusFlags = new List<FirmwareStatusFlag>();
                List<FirmwareMeasurement> ValidMeasurements = new List<FirmwareMeasurement>();

                // These four entries are added for any nonzero reply, whatever its bits.
                ValidCommands.Add(FirmwareCommand.RebootInstrument);
                ValidCommands.Add(FirmwareCommand.InitializeFeedbackCanceller);
                ValidPECSCommands.Add(PecsFirmwareCommand.ResetDSP);
                ValidStatusFlags.Add(FirmwareStatusFlag.BusyStatus);

                if ((m_CapabilityFlags & 0x00000200) != 0)
                {
                    m_log.Info(Roxo100Capabilities.RefreshMemory.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.RefreshActive);
                    ValidCommands.Add(FirmwareCommand.ActivatePreset);
                    ValidPECSCommands.Add(PecsFirmwareCommand.RefreshActive);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ActivatePreset1);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ActivatePreset2);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ActivatePreset3);
                }

                if ((m_CapabilityFlags & 0x00000400) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleSine.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.IsSineGeneratorEnabled);
                    ValidCommands.Add(FirmwareCommand.EnableSineGenerator);
                    ValidStatusFlags.Add(FirmwareStatusFlag.SineGeneratorStatus);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ToggleSineGen);
                }

                if ((m_CapabilityFlags & 0x00000800) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleNoise.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.EnableNoiseGen);
                    ValidStatusFlags.Add(FirmwareStatusFlag.NoiseGeneratorStatus);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ToggleNoiseGen);
                }

                if ((m_CapabilityFlags & 0x00000080) != 0)
                {
                    m_log.Info(Roxo100Capabilities.SetVolume.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.SetVolumeControlGain);
                    ValidPECSCommands.Add(PecsFirmwareCommand.SetVCGain);
                }

                if ((m_CapabilityFlags & 0x00000040) != 0)
                {
                    m_log.Info(Roxo100Capabilities.GetVolume.ToString() + " detected.");

                    ValidPECSCommands.Add(PecsFirmwareCommand.GetVCGain);
                }

                if ((m_CapabilityFlags & 0x00000008) != 0)
                {
                    m_log.Info(Roxo100Capabilities.EnableOutput.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.MuteOutput);
                    ValidStatusFlags.Add(FirmwareStatusFlag.MuteStatus);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ToggleOutput);
                    ValidPECSCommands.Add(PecsFirmwareCommand.EnableOutput);
                }

                if ((m_CapabilityFlags & 0x00010000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.RealTimeStreaming.ToString() + " detected.");

                    ValidMeasurements.Add(FirmwareMeasurement.RealTimeData);
                    ValidStatusFlags.Add(FirmwareStatusFlag.RealTimeDataActive);
                    ValidPECSCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                    ValidPECSCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                    ValidPECSCommands.Add(PecsFirmwareCommand.GetRealTimeData);
                }

                if ((m_CapabilityFlags & 0x00001000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.PulseTones.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.PulsedSineGen);
                    ValidCommands.Add(FirmwareCommand.ToneBurstSequence);
                    ValidPECSCommands.Add(PecsFirmwareCommand.PulsedSineGen);
                }

                // The mask has two bits, so either one enables channel-level reads.
                if ((m_CapabilityFlags & 0x00000030) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ReadAllFLM.ToString() + " detected.");

                    ValidMeasurements.Add(FirmwareMeasurement.GetChannelLevels);
                    ValidCommands.Add(FirmwareCommand.PulsedSineGen);
                    ValidPECSCommands.Add(PecsFirmwareCommand.GetChannelLevels);
                }

                // This bit switches writes from echo comparison to checksum verification.
                if ((m_CapabilityFlags & 0x00000002) != 0)
                {
                    m_log.Info(Roxo100Capabilities.BlockChecksum.ToString() + " detected.");

                    m_PacketVerify = false;
                }

                if ((m_CapabilityFlags & 0x00040000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.DSPEnable.ToString() + " detected.");

                    ValidPECSCommands.Add(PecsFirmwareCommand.StopDSP);
                    ValidPECSCommands.Add(PecsFirmwareCommand.StartDSP);
                    ValidStatusFlags.Add(FirmwareStatusFlag.DSPEnabled);
                }

                if ((m_CapabilityFlags & 0x00000004) != 0)
                {
                    m_log.Info(Roxo100Capabilities.CallSubProgram.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.CallSubProgram);
                    ValidPECSCommands.Add(PecsFirmwareCommand.CallSubProgram);
                }

                if ((m_CapabilityFlags & 0x00000001) != 0)
                {
                    m_log.Info(Roxo100Capabilities.VerifyEEPROM.ToString() + " detected.");

                    ValidPECSCommands.Add(PecsFirmwareCommand.VerifyEEPROM);
                    ValidStatusFlags.Add(FirmwareStatusFlag.EEPROMBootable);
                }

                if ((m_CapabilityFlags & 0x00000100) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleUI.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.EnableUserInterface);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
                }

                if ((m_CapabilityFlags & 0x00008000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ReadWriteMemory.ToString() + " detected.");

                    ValidPECSCommands.Add(PecsFirmwareCommand.CautiousWrite);
                    ValidCommands.Add(FirmwareCommand.RestoreSettings);
                    ValidCommands.Add(FirmwareCommand.SaveSettings);
                }

                if ((m_CapabilityFlags & 0x00002000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.CaptureSpectrum.ToString() + " detected.");

                    ValidPECSCommands.Add(PecsFirmwareCommand.GetInputSpectrum);
                }

                if ((m_CapabilityFlags & 0x00080000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.DataLogSupport.ToString() + " detected.");

                    ValidPECSCommands.Add(PecsFirmwareCommand.EnableDataLog);
                    ValidPECSCommands.Add(PecsFirmwareCommand.DisableDataLog);
                    ValidPECSCommands.Add(PecsFirmwareCommand.ResetDataLog);
                    ValidCommands.Add(FirmwareCommand.EnableDataLog);
                    ValidCommands.Add(FirmwareCommand.ResetDataLog);
                }

                if ((m_CapabilityFlags & 0x00100000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.FBCAbortSupport.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.AbortFBCInitialization);
                }

                if ((m_CapabilityFlags & 0x00200000) != 0)
                {
                    m_log.Info(Roxo100Capabilities.FBCResetSupport.ToString() + " detected.");

                    ValidCommands.Add(FirmwareCommand.ResetFBCInitialization);
                }
                // The local lists shadow the fields and are stored only at the end, so the old
                // lists stay in use until the new ones are complete.
                this.ValidPECSCommands = ValidPECSCommands;               
                this.ValidCommands = ValidCommands;              
                this.ValidStatusFlags = ValidStatusFlags;              
                this.ValidMeasurements = ValidMeasurements;               
            }
            else
            {
                m_CapabilityFlags = 0x00000200;
            }
        }

        /// <summary>
        /// Sets a fixed capability set, with mask 0x000FF7FF and matching lists, without asking the
        /// instrument. That mask includes 0x00020000, which enables address/value writes, and
        /// leaves out 0x00000800 and 0x04000000. Packet verification is turned off, so checksums
        /// are used.
        /// </summary>
        protected void SetMaxCapabilities()
        {
            m_PacketVerify = false;

            // Commands
            m_CapabilityFlags = 0x000FF7FF;

            // Commands Available
            List<PecsFirmwareCommand> ValidPECSCommands = new List<PecsFirmwareCommand>();
            // The PECS list includes every command checked by IsValidCommand for the DSP,
            // sub-program and EEPROM paths.
            ValidPECSCommands.Add(PecsFirmwareCommand.ResetDSP);
            ValidPECSCommands.Add(PecsFirmwareCommand.RefreshActive);
            ValidPECSCommands.Add(PecsFirmwareCommand.ActivatePreset1);
            ValidPECSCommands.Add(PecsFirmwareCommand.ActivatePreset2);
            ValidPECSCommands.Add(PecsFirmwareCommand.ActivatePreset3);
            ValidPECSCommands.Add(PecsFirmwareCommand.ToggleSineGen);
            ValidPECSCommands.Add(PecsFirmwareCommand.SetVCGain);
            ValidPECSCommands.Add(PecsFirmwareCommand.GetVCGain);
            ValidPECSCommands.Add(PecsFirmwareCommand.ToggleOutput);
            ValidPECSCommands.Add(PecsFirmwareCommand.EnableOutput);
            ValidPECSCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
            ValidPECSCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
            ValidPECSCommands.Add(PecsFirmwareCommand.GetRealTimeData);
            ValidPECSCommands.Add(PecsFirmwareCommand.PulsedSineGen);
            ValidPECSCommands.Add(PecsFirmwareCommand.GetChannelLevels);
            ValidPECSCommands.Add(PecsFirmwareCommand.StopDSP);
            ValidPECSCommands.Add(PecsFirmwareCommand.StartDSP);
            ValidPECSCommands.Add(PecsFirmwareCommand.CallSubProgram);
            ValidPECSCommands.Add(PecsFirmwareCommand.VerifyEEPROM);
            ValidPECSCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
            ValidPECSCommands.Add(PecsFirmwareCommand.CautiousWrite);
            ValidPECSCommands.Add(PecsFirmwareCommand.EnableDataLog);
            ValidPECSCommands.Add(PecsFirmwareCommand.DisableDataLog);
            ValidPECSCommands.Add(PecsFirmwareCommand.ResetDataLog);

            List<FirmwareCommand> validCommands = new List<FirmwareCommand>();
            validCommands.Add(FirmwareCommand.RebootInstrument);
            validCommands.Add(FirmwareCommand.InitializeFeedbackCanceller);
            validCommands.Add(FirmwareCommand.AbortFBCInitialization);
            validCommands.Add(FirmwareCommand.RefreshActive);
            validCommands.Add(FirmwareCommand.ActivatePreset);
            validCommands.Add(FirmwareCommand.IsSineGeneratorEnabled);
            validCommands.Add(FirmwareCommand.EnableSineGenerator);
            validCommands.Add(FirmwareCommand.SetVolumeControlGain);
            validCommands.Add(FirmwareCommand.MuteOutput);
            validCommands.Add(FirmwareCommand.PulsedSineGen);
            validCommands.Add(FirmwareCommand.ToneBurstSequence);
            validCommands.Add(FirmwareCommand.PulsedSineGen);
            validCommands.Add(FirmwareCommand.CallSubProgram);
            validCommands.Add(FirmwareCommand.EnableUserInterface);
            validCommands.Add(FirmwareCommand.RestoreSettings);
            validCommands.Add(FirmwareCommand.SaveSettings);
            validCommands.Add(FirmwareCommand.EnableDataLog);
            validCommands.Add(FirmwareCommand.ResetDataLog);

            // Status Flags
            List<FirmwareStatusFlag> ValidStatusFlags = new List<FirmwareStatusFlag>();
            ValidStatusFlags.Add(FirmwareStatusFlag.BusyStatus);
            ValidStatusFlags.Add(FirmwareStatusFlag.SineGeneratorStatus);
            ValidStatusFlags.Add(FirmwareStatusFlag.MuteStatus);
            ValidStatusFlags.Add(FirmwareStatusFlag.RealTimeDataActive);
            ValidStatusFlags.Add(FirmwareStatusFlag.DSPEnabled);
            ValidStatusFlags.Add(FirmwareStatusFlag.EEPROMBootable);

            // Measurements
            List<FirmwareMeasurement> ValidMeasurements = new List<FirmwareMeasurement>();
            ValidMeasurements.Add(FirmwareMeasurement.RealTimeData);
            ValidMeasurements.Add(FirmwareMeasurement.GetChannelLevels);

            this.ValidPECSCommands = ValidPECSCommands;
            this.ValidCommands = validCommands;
            this.ValidStatusFlags = ValidStatusFlags;
            this.ValidMeasurements = ValidMeasurements;
        }

        /// <summary>
        /// Selects the channel, waits for idle, sets the code and vector, and sends the two header
        /// bytes; without auto-execute it then triggers execution with SendCommand(2).
        /// </summary>
        protected virtual void SendSlaveCommand(int commandCode, int dspVector)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // transfer address
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = commandCode;
            SSIControlImage.DSPVector = dspVector;

            int messageLength = 2;
            WriteControlStructure(SSIControlImage.Image, messageLength);

            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2);
            }
        }

        /// <summary>
        /// This method writes the data to the PES Control Structure which is a fixed size buffer but may 
        /// not be the entire control block as not all commands require all bytes to be filled.
        /// </summary>
        /// <param name="SSIControlStruct"></param>
        /// <param name="MessageLength"></param>
        protected void WriteControlStructure(byte[] SSIControlStruct, int MessageLength)
        {
            ProtocolDriver.Write(2, MessageLength, 2, SSIControlStruct);
        }

        /// <summary>
        /// Writes one range in chunks, each carrying an 8-byte header and its data. The chunk limit
        /// is the smaller of the driver maximum and MaxMessageLengthInBytes, in words, minus the 4
        /// header words. Example: 264 bytes is 132 words, leaving 128 data words, so 300 words go
        /// as 128, 128 and 44, each sent with messageLength 264, 264 and 96.
        /// </summary>
        protected void WriteRange(IMemoryBlockData targetBlock, MemoryRange memRange)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            // Channel 0 is logged as Left and any other channel as Right.
            string strForLogging = InstrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";

            // maximum message length supported by the protocol driver
            uint maxMessageLengthInBytes = ProtocolDriver.MaximumMessageLength;
            if (maxMessageLengthInBytes > MaxMessageLengthInBytes)
            {
                maxMessageLengthInBytes = MaxMessageLengthInBytes;
            }
            uint maxMessageLengthInWords = maxMessageLengthInBytes >> 1;

            // convert bytes to words
            int length = (int)targetBlock.GetRangeLengthInWords(memRange);

            // Word address of the range on the instrument, advanced by copyWords after each
            // accepted chunk.
            UInt32 targetAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + targetBlock.GetRangeEffectiveStart(memRange);

            m_log.Info("WriteRange" + strForLogging + " - MemoryBlock: " + targetBlock.ToString());
            m_log.Info("WriteRange" + strForLogging + " - TargetAddress (start address of memblock on the instr): " + targetAddress.ToString("X4", CultureInfo.InvariantCulture));

            int blockOffset = (int)(targetBlock.GetRangeEffectiveStart(memRange) << 1); // byte offset in the memory block of target device

            m_log.Info("WriteRange" + strForLogging + " - block address (byte address of the block within the memblock): " + blockOffset.ToString("X4", CultureInfo.InvariantCulture));

            // prepare SSI control transfer
            int messageLength = (int)MaxMessageLengthInBytes;
            m_log.Info("WriteRange" + strForLogging + " - DataRange: " + length.ToString("X4", CultureInfo.InvariantCulture));
            while (length > 0)
            {
                int copyWords = length;

                if (copyWords > (maxMessageLengthInWords - MaxHeaderLengthInWords))
                {
                    copyWords = (int)(maxMessageLengthInWords - MaxHeaderLengthInWords);
                }

                // The header and the chunk's data are built from targetBlock at byte offset
                // blockOffset.
                SSIControlImage.InitBlockTransfer(targetBlock.MemoryBlockSpecification, targetBlock, Roxo100SlaveCommands.SSI_ExecWriteBufferToTarget, blockOffset, copyWords * 2);

                messageLength = ((int)(copyWords << 1) + (int)MaxHeaderLengthInBytes);

                // transfer from PC to SSI
                WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, messageLength);

                // transfer completed successfully
                bool success = true;
                // With packet verification, the echoed message is compared with what was sent. A
                // mismatch throws at once, with no resend, and the chunks already written stay on
                // the instrument.
                if (m_PacketVerify)
                {
                    // Read the data written to the Roxo and verify with the given data
                    ProtocolDriver.Read(2, messageLength, 2, SSIVerifyImage.Image);
                    // The comparison runs from index 2 up to 2 + messageLength, and starts one
                    // byte later with auto-execute.
                    int count = 2 + messageLength;
                    int i = 2;	// ignore initial protocol bytes

                    if (m_AutoExecuteEnabled)
                        ++i;	// No echo

                    for (int index = i; index < count; ++index)
                    {
                        if (SSIControlImage.Image[index] != SSIVerifyImage.Image[index])
                        {
                            success = false;
                            break;
                        }
                    }
                }

                // The chunk is executed and the offsets advanced only after the echo check;
                // without auto-execute, SendCommand(2) triggers the write.
                if (success)
                {
                    length -= copyWords;
                    targetAddress = (UInt32)(targetAddress + (UInt32)copyWords);
                    blockOffset = (int)(blockOffset + (int)(copyWords << 1));
                    if (!m_AutoExecuteEnabled)
                    {
                        ProtocolDriver.SendCommand(2);
                    }
                }
                else
                {
                    throw new IOIntegrityException("Roxo100FirmwareProtocol.Write: Packet verification failed. " + targetBlock.MemoryBlockSpecification.MemoryType.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a memory image from the instrument handle cache to the instrument.
        /// </summary>
        /// <param name="memtype"></param>
        /// <param name="verify"></param>
        protected void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, bool verify, bool forceWrite)
        {
            string memoryTypeName = (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[memtype];
            Write(instrumentHandle, memCollection, memoryTypeName, verify, forceWrite);
        }

        protected void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, bool verify, bool forceWrite)
        {
            // Cache state
            InstrumentHandle = instrumentHandle;

            // Without forceWrite, the block goes to the strategy write that sends only modified
            // data.
            if (!forceWrite)
            {
                Write(instrumentHandle, memCollection, memtype, verify);
                return;
            }

            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - verify flag: " + verify.ToString());

            // The SSI_WriteControl block may be missing; the forced write then skips mirroring.
            MemoryBlockDefinition SSIControl = memCollection.Find(MemoryTypeID.SSI_WriteControl);
            MemoryBlockDefinition targetBlockData = memCollection.Find(memtype);
            if (targetBlockData == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype.ToString());
            }

            // Write the data in the base store to the instrument
            Write(instrumentHandle, (IMemoryBlockData)SSIControl, (IMemoryBlockData)targetBlockData, instrumentHandle.GetLiveInstrumentMemoryBlocks((IMemoryBlockData)targetBlockData), verify, forceWrite);
        }

        /// <summary>
        /// Collection-based counterpart of the name-based forced write; without forceWrite it uses
        /// the strategy write.
        /// </summary>
        protected void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, bool verify, bool forceWrite)
        {
            // Cache state
            InstrumentHandle = instrumentHandle;

            if (!forceWrite)
            {
                Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, verify);
                return;
            }

            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - verify flag: " + verify.ToString());

            IMemoryBlockData SSIControl = memCollection.CreateOrFind(MemoryTypeID.SSI_WriteControl);
            IMemoryBlockData targetBlockData = memCollection.CreateOrFind(memtype);
            if (targetBlockData == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype.ToString());
            }

            // Write the data in the base store to the instrument
            Write(instrumentHandle, SSIControl, targetBlockData, liveMemoryBanks, verify, forceWrite);
        }

        /// <summary>
        /// Sends the whole block from byte 0, whatever is modified. Chunks are sized as in
        /// WriteRange. Each header is mirrored into SSIControl when one is given. Verification is
        /// either an echo comparison per chunk or one whole-block checksum at the end. The live
        /// cache is then marked with the forceWrite flag.
        /// </summary>
        protected void Write(InstrumentHandle instrumentHandle, IMemoryBlockData SSIControl, IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify, bool forceWrite)
        {
            Programmer.SetActiveChannel(instrumentHandle.ProgrammerChannel);

            // maximum message length supported by the protocol driver
            uint maxMessageLengthInBytes = ProtocolDriver.MaximumMessageLength;
            if (maxMessageLengthInBytes > MaxMessageLengthInBytes)
            {
                maxMessageLengthInBytes = MaxMessageLengthInBytes;
            }
            uint maxMessageLengthInWords = maxMessageLengthInBytes >> 1;

            // convert bytes to words
            int length = ((IByteBuffer)targetBlock).Length / 2;

            // Word address of the block, advanced with each chunk and logged at the start.
            UInt32 targetAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress;
            m_log.Info("Write - TargetAddress (start address of memblock on the instr): " + targetAddress.ToString("X4", CultureInfo.InvariantCulture));

            int blockOffset = 0; // byte offset in the memory block of target device

            int messageLength = (int)MaxMessageLengthInBytes;
            m_log.Info("Write - Header length of the SSI Ctrl Structure: " + messageLength.ToString("X4", CultureInfo.InvariantCulture));

            // attemptCount starts at 1 and is reset to 2 after each accepted chunk. A mismatch on
            // the first chunk therefore throws at once, while a mismatch on a later chunk resends
            // that same chunk once before throwing.
            int attemptCount = 1;
            while (length > 0)
            {
                int copyWords = length;

                if (copyWords > (maxMessageLengthInWords - MaxHeaderLengthInWords))
                {
                    copyWords = (int)(maxMessageLengthInWords - MaxHeaderLengthInWords);
                }

                SSIControlImage.InitBlockTransfer(targetBlock.MemoryBlockSpecification, targetBlock, Roxo100SlaveCommands.SSI_ExecWriteBufferToTarget, blockOffset, copyWords * 2);

                messageLength = (int)(copyWords << 1) + (int)MaxHeaderLengthInBytes;

                if (SSIControl != null)
                {
                    SSIControl.SetDataRange(2, SSIControlImage.Image, 2, messageLength);
                }

                // transfer from PC to SSI
                WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, messageLength);

                // transfer completed successfully
                bool success = true;
                if (verify)
                {
                    // Echo comparison is used with packet verification, or for groupless blocks
                    // without capability 0x04000000. In every other verified case, the checksum
                    // after the loop handles it, so the two branches do not overlap.
                    if (m_PacketVerify || targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.NoMemoryGroup && (CapabilityFlags & 0x04000000) == 0)
                    {
                        //
                        // Perform a block-level verify. Note that we request the same number of bytes
                        // as were sent to the instrument. Our intention here is to ensure consistency between
                        // our requests for the block read
                        //
                        // Read + 2 because we don't not store the request command.
                        ProtocolDriver.Read(2, messageLength, 2, SSIVerifyImage.Image);
                        int count = 2 + messageLength; // Add 2 bytes since 0x38 followed by the read length aren't stored.
                        int i = 2;

                        if (m_AutoExecuteEnabled)
                        {
                            ++i;	// No echo of the first command byte. The second command byte is still echoed.
                        }

                        // Ignore any Echo
                        for (int index = i; index < count; ++index)
                        {
                            if (SSIControlImage.Image[index] != SSIVerifyImage.Image[index])
                            {
                                success = false;
                                break;
                            }
                        }
                    }
                }

                if (success)
                {
                    length -= copyWords;
                    targetAddress = (UInt32)(targetAddress + (UInt32)copyWords);
                    blockOffset = (int)(blockOffset + (int)(copyWords << 1));
                    attemptCount = 2;

                    if (!m_AutoExecuteEnabled)
                    {
                        ProtocolDriver.SendCommand(2);
                    }
                }
                else
                {
                    attemptCount--;
                    if (attemptCount <= 0)
                    {
                        throw new IOIntegrityException("Roxo100FirmwareProtocol.Write: Packet verification failed 2 retries.\n");
                    }
                }
            }

            // The same condition as in the strategy write: a checksum is used only when echo
            // comparison was not.
            if (verify && !m_PacketVerify)
            {
                if (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.NoMemoryGroup || (CapabilityFlags & 0x04000000) != 0)
                {
                    bool checksumValid = VerifyMemoryBlockChecksum(instrumentHandle, targetBlock, targetBlock.MemoryBlockSpecification.MemoryType, true);
                    if (!checksumValid)
                    {
                        throw new IOIntegrityException("Roxo100FirmwareProtocol.Write: Block Checksum verification failed.");
                    }
                }
            }

            // Marks the whole block as matching the instrument and passes forceWrite on to the
            // live cache.
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, ((IByteBuffer)targetBlock).Length, forceWrite);
        }

        #endregion

        #region IPecsFirmwareCommands Members

        /// <summary>
        /// Sends code 15 with DSP vector 0xFF.
        /// </summary>
        public override void RefreshActive()
        {
            SendCommand(PecsFirmwareCommand.RefreshActive);
        }

        /// <summary>
        /// Accepts indexes 0 to 3 and adds the index to ActivatePreset1, so 2 becomes
        /// ActivatePreset3 (code 15, vector 2); this depends on the four preset members being
        /// consecutive in the enum. Out-of-range values throw before any I/O.
        /// </summary>
        public override void ActivatePreset(int memory)
        {
            // instrument supports 4 presets
            if ((memory < 0) || (memory > 3))
            {
                throw new MemoryIndexInvalidException("Invalid Instrument Preset index");
            }

            // Activate PRESET1 command
            PecsFirmwareCommand command = PecsFirmwareCommand.ActivatePreset1 + memory;

            // send it
            SendCommand(command);
        }

        /// <summary>
        /// Sends driver command 66 directly, without the SSI image, the busy wait or an execute
        /// trigger.
        /// </summary>
        public override void AbortFBCInitialization()
        {
            if (IsCommandSupported(FirmwareCommand.AbortFBCInitialization))
            {

                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                ProtocolDriver.SendCommand(66);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.AbortFBCInitialization);
            }
        }

        public override bool IsSineGeneratorEnabled()
        {
            return GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
        }

        /// <summary>
        /// Toggles the generator only when the polled state differs from the requested one;
        /// repeating the same request does nothing.
        /// </summary>
        public override void EnableSineGenerator(bool turnOn)
        {
            bool currentStatus = GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
            if ((currentStatus && !turnOn) || (!currentStatus && turnOn))
            {
                SendCommand(PecsFirmwareCommand.ToggleSineGen);
            }
        }

        public override void TriggerPulsedSineGenerator()
        {
            // send pulsed sine command with DSP vector = 1
            int commandCode = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            // PulsedSineGen (code 18) with DSP vector 1.
            int DSPVector = 1;
            SendSlaveCommand(commandCode, DSPVector);
        }

        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            // controll code for play tone is the same code
            int commandCode = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            // Uses the same code as the pulsed sine, with the tone type's integer value as the DSP
            // vector.
            int DSPVector = (int)type;
            SendSlaveCommand(commandCode, DSPVector);
        }

        /// <summary>
        /// Acts only when the state changes: unmuting sends EnableOutput (code 9, vector 1) and
        /// muting sends ToggleOutput (code 9, vector 0).
        /// </summary>
        public override void MuteOutput(bool muteOn)
        {
            bool currentStatus = GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.MuteStatus);
            if (muteOn == false && currentStatus == true)
            {
                SendCommand(PecsFirmwareCommand.EnableOutput);
            }

            if (muteOn == true && currentStatus == false)
            {
                SendCommand(PecsFirmwareCommand.ToggleOutput);
            }
        }

        /// <summary>
        /// Maps the flag to a status bit and polls the instrument. Flags with no mapping, such as
        /// NoiseGeneratorStatus, return false without any I/O.
        /// </summary>
        public override bool ReadStatusFlag(FirmwareStatusFlag status)
        {
            InstrumentStatus newStatus;

            switch (status)
            {
                case FirmwareStatusFlag.DSPEnabled:
                    newStatus = InstrumentStatus.DSPEnabled;
                    break;
                case FirmwareStatusFlag.BusyStatus:
                    newStatus = InstrumentStatus.BusyStatus;
                    break;
                case FirmwareStatusFlag.MuteStatus:
                    newStatus = InstrumentStatus.MuteStatus;
                    break;
                case FirmwareStatusFlag.UIEnableStatus:
                    newStatus = InstrumentStatus.UIEnableStatus;
                    break;
                case FirmwareStatusFlag.SineGeneratorStatus:
                    newStatus = InstrumentStatus.SineGeneratorStatus;
                    break;
                case FirmwareStatusFlag.RealTimeDataActive:
                    newStatus = InstrumentStatus.RealTimeDataActive;
                    break;
                case FirmwareStatusFlag.TestModeStatus:
                    newStatus = InstrumentStatus.TestModeStatus;
                    break;
                case FirmwareStatusFlag.EEPROMBootable:
                    newStatus = InstrumentStatus.EEPROMBootable;
                    break;
                default:
                    return false;
            }
            bool result = GetStatus(InstrumentHandle.ProgrammerChannel, newStatus);
            return result;
        }

        /// <summary>
        /// Same mapping as ReadStatusFlag, but answered from the cached status with no I/O.
        /// </summary>
        public override bool ReadLastStatusFlag(FirmwareStatusFlag status)
        {
            InstrumentStatus newStatus;

            switch (status)
            {
                case FirmwareStatusFlag.DSPEnabled:
                    newStatus = InstrumentStatus.DSPEnabled;
                    break;
                case FirmwareStatusFlag.BusyStatus:
                    newStatus = InstrumentStatus.BusyStatus;
                    break;
                case FirmwareStatusFlag.MuteStatus:
                    newStatus = InstrumentStatus.MuteStatus;
                    break;
                case FirmwareStatusFlag.UIEnableStatus:
                    newStatus = InstrumentStatus.UIEnableStatus;
                    break;
                case FirmwareStatusFlag.SineGeneratorStatus:
                    newStatus = InstrumentStatus.SineGeneratorStatus;
                    break;
                case FirmwareStatusFlag.RealTimeDataActive:
                    newStatus = InstrumentStatus.RealTimeDataActive;
                    break;
                case FirmwareStatusFlag.TestModeStatus:
                    newStatus = InstrumentStatus.TestModeStatus;
                    break;
                case FirmwareStatusFlag.EEPROMBootable:
                    newStatus = InstrumentStatus.EEPROMBootable;
                    break;
                default:
                    return false;
            }
            bool result = GetLastStatus(newStatus);
            return (result);
        }

        /// <summary>
        /// Sends ResetDSP (code 3). It clears m_AutoExecuteEnabled because the restarted
        /// instrument's mode is unknown until the next status poll.
        /// </summary>
        public override void RebootInstrument()
        {
            SendCommand(PecsFirmwareCommand.ResetDSP);
            m_AutoExecuteEnabled = false;
        }

        /// <summary>
        /// With RestoreSettings, it sends CautiousWrite (code 21) with vector 130 and then 128.
        /// Otherwise, with ResetDSP, it reboots and waits for the instrument, and without either
        /// capability it throws.
        /// </summary>
        public override void RestoreFittingSettings()
        {
            if (IsCommandSupported(FirmwareCommand.RestoreSettings))
            {
                int commandCode = GetCommandCode(PecsFirmwareCommand.CautiousWrite);
                int DSPVector = 130;
                SendSlaveCommand(commandCode, DSPVector);
                DSPVector = 128;
                SendSlaveCommand(commandCode, DSPVector);
            }
            else if (IsValidCommand(InstrumentCommand.ResetDSP))
            {
                RebootInstrument();
                int Delay_ms = 20000;
                // After a fixed 1.2 s pause, it waits up to 3 s for idle, polling every 5000 ticks
                // (0.5 ms). Two ProtocolExceptions end the wait without an error.
                Thread.Sleep(1200);
                int CloseRetries = 2;
                bool cleanreboot = true;
                while (cleanreboot)
                {
                    if (Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                    {
                        try
                        {
                            WaitForNotBusy(new TimeSpan(0, 0, 0, 3), new TimeSpan(5000));
                            cleanreboot = false;
                        }
                        catch (ProtocolException)
                        {
                            CloseRetries--;
                            if (CloseRetries <= 0)
                            {
                                cleanreboot = false;
                            }
                        }
                    }
                    else if (Delay_ms-- <= 0)
                    {
                        // The timeout counts loop passes: each pass with the instrument
                        // disconnected decrements Delay_ms, and the exception comes once it drops
                        // below zero.
                        throw new InstrumentNotRespondingException("Time out occurred durring " + FirmwareCommand.RestoreSettings.ToString(), null);
                    }
                }//while
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.RestoreSettings);
            }

        }

        /// <summary>
        /// Without the ResetDSP capability, nothing is sent. Otherwise it reboots, pauses 1.2 s,
        /// and waits up to 10 s of wall-clock time for the instrument to reconnect and become idle.
        /// </summary>
        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            if (IsValidCommand(InstrumentCommand.ResetDSP))
            {
                RebootInstrument();
                int Delay_ms = 10000;
                Thread.Sleep(1200);
                int CloseRetries = 2;
                bool cleanreboot = true;
                DateTime t1 = DateTime.Now;
                while (cleanreboot)
                {
                    if (Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                    {
                        try
                        {
                            WaitForNotBusy(new TimeSpan(0, 0, 0, 3), new TimeSpan(5000));
                            cleanreboot = false;
                        }
                        catch (ProtocolException)
                        {
                            CloseRetries--;
                            if (CloseRetries <= 0)
                            {
                                cleanreboot = false;
                            }
                        }
                    }
                    else if (DateTime.Now - t1 > TimeSpan.FromMilliseconds(Delay_ms))
                    {
                        throw new ProtocolException(Programmer.ActiveChannel, "Time out occurred during RebootInstrumentAndWaitForNotBusy", null);
                    }
                }//while

                // The counter is the number of ProtocolExceptions caught, computed as 2 -
                // CloseRetries.
                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "Roxo1:RebootInstrumentAndWaitForNotBusy: Total reboot time = {0}, Counter = {1}", DateTime.Now - t1, 2 - CloseRetries));
            }
        }

        /// <summary>
        /// Sends CautiousWrite (code 21) with vector 2 and then vector 0.
        /// </summary>
        public override void SaveFittingSettings()
        {
            if (IsCommandSupported(FirmwareCommand.SaveSettings))
            {
                int commandCode = GetCommandCode(PecsFirmwareCommand.CautiousWrite);
                int DSPVector = 2;
                SendSlaveCommand(commandCode, DSPVector);
                DSPVector = 0;
                SendSlaveCommand(commandCode, DSPVector);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.SaveSettings);
            }
        }

        /// <summary>
        /// Sends the address as two big-endian bytes through the payload path of SendCommand, which
        /// gives a 10-byte message; only the low 16 bits are sent.
        /// </summary>
        public override void CallSubProgram(UInt32 programAddress)
        {
            if (IsCommandSupported(FirmwareCommand.CallSubProgram))
            {
                byte[] data = new byte[2];
                data[0] = (byte)(Convert.ToByte((programAddress >> 8) & 0xFF));
                data[1] = (byte)(Convert.ToByte(programAddress & 0xFF));

                WaitForNotBusy();
                SendCommand(PecsFirmwareCommand.CallSubProgram, data);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.CallSubProgram);
            }
        }

        /// <summary>
        /// Both directions use code 25: enabling sends vector 1 and disabling vector 0.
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

        /// <summary>
        /// Sends code 26 with vector 0.
        /// </summary>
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

        /// <summary>
        /// The reset is carried by AbortBurnInVerify, code 34 with vector 0.
        /// </summary>
        public override void ResetFBCInitialization()
        {
            if (IsCommandSupported(FirmwareCommand.ResetFBCInitialization))
            {
                SendCommand(PecsFirmwareCommand.AbortBurnInVerify);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ResetFBCInitialization);
            }
        }

        /// <summary>
        /// The DSP vector is the area code of the block's name, and an InvalidType result sends
        /// nothing. Because RAM_ and EEPROM_ names map alike, either id selects the same vector.
        /// </summary>
        public override void BurnRAMBlock(MemoryTypeID memoryType)
        {
            if (IsCommandSupported(FirmwareCommand.BurnRAMBlock))
            {
                string memTypeStr = (string)MemoryTypeIDStrings.Instance.EnumToStringMap[memoryType];
                int commandCode = GetCommandCode(PecsFirmwareCommand.CautiousWrite);
                int DSPVector = (int)GetTypeCodeForMemoryType(memTypeStr);
                if (DSPVector != -1)
                {
                    SendSlaveCommand(commandCode, DSPVector);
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
                string memTypeStr = (string)MemoryTypeIDStrings.Instance.EnumToStringMap[memoryType];
                int commandCode = GetCommandCode(PecsFirmwareCommand.CautiousWrite);
                int typeCode = (int)GetTypeCodeForMemoryType(memTypeStr);
                if (typeCode != -1)
                {
                    // Adds 128 to the same area code BurnRAMBlock sends, so code 5 becomes vector
                    // 133.
                    int DSPVector = 128 + typeCode;
                    SendSlaveCommand(commandCode, DSPVector);
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ReadEEPROMBlock);
            }
        }

        /// <summary>
        /// Sends ToggleSinePulsed (code 33, vector 0). CommandExecutionDuration gives 17 s for this
        /// command, which callers can use as the wait time.
        /// </summary>
        public override void InitializeFeedbackCanceller()
        {
            if (IsCommandSupported(FirmwareCommand.InitializeFeedbackCanceller))
            {
                SendCommand(PecsFirmwareCommand.ToggleSinePulsed);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.InitializeFeedbackCanceller);
            }
        }

        /// <summary>
        /// Toggles the interface only when the polled state differs from the requested one.
        /// </summary>
        public override void EnableUserInterface(bool bEnable)
        {
            if (IsCommandSupported(FirmwareCommand.EnableUserInterface))
            {
                bool currentStatus = GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.UIEnableStatus);
                if ((currentStatus && !bEnable) || (!currentStatus && bEnable))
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
        /// Selects the handle's channel, then polls the busy bit. Each sleep is the smaller of the
        /// remaining time and the interval, and InstrumentBusyException is thrown once the time is
        /// used up while the instrument is still busy. Example: 10 s at 20 ms allows up to 500
        /// sleeps.
        /// </summary>
        public override void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval)
        {
            bool busy = true;
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            while (busy = TestStatus(InstrumentStatus.BusyStatus))
            {
                if (waitTime.TotalMilliseconds <= 0)
                {
                    InstrumentBusyException ex = new InstrumentBusyException("Roxo100FirmwareProtocol: Timeout waiting for command completion.", null);
                    throw ex;
                }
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
            } // while            
        }

        /// <summary>
        /// This method returns a command execution duration based on capavilities
        /// of the Roxo100FittingFWProtocol class.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public override TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            TimeSpan commandDuration;

            switch (command)
            {
                case FirmwareCommand.InitializeFeedbackCanceller:
                    commandDuration = new TimeSpan(0, 0, 0, 17, 0);
                    break;
                case FirmwareCommand.SelfDiagnosticsInit:
                    commandDuration = new TimeSpan(0, 0, 0, 4, 0);
                    break;
                case FirmwareCommand.SelfDiagnosticsTest:
                    commandDuration = new TimeSpan(0, 0, 0, 4, 0);
                    break;
                default:
                    commandDuration = new TimeSpan(0, 0, 0, 0, 0);
                    break;
            }
            return commandDuration;
        }

        /// <summary>
        /// Always throws NotSupportedException for this protocol.
        /// </summary>
        public virtual void StartTone(int frequency, int level)
        {
            throw new NotSupportedException("This is supported with Tatra4_1 firmware protocol and newer");
        }

        /// <summary>
        /// Always throws NotSupportedException for this protocol.
        /// </summary>
        public virtual void StopTone()
        {
            throw new NotSupportedException("This is supported with Tatra4_1 firmware protocol and newer");
        }

        /// <summary>
        /// Always throws NotSupportedException, whatever the index.
        /// </summary>
        public void ReinitializeFirmware(byte newMemoryIndex = 0xff)
        {
            throw new NotSupportedException("Only Tesla firmware and newer support the SSI_EXEC_REINIT SSI command.");
        }

        /// <summary>
        /// Answers from the list built by the capability read, so it needs ReadSSICapabilites or
        /// SetMaxCapabilities to have run.
        /// </summary>
        public override bool IsMeasurementSupported(FirmwareMeasurement measurement)
        {
            bool returnBool = ValidMeasurements.Contains(measurement);

            return returnBool;
        }

        /// <summary>
        /// Lazily creates one measurement object bound to this protocol and refreshes it on every
        /// call. The same pattern is used by all the Get methods below.
        /// </summary>
        public override IMeasurementData GetBroadbandInputPower()
        {
            if (m_Roxo100BroadbandPower == null) m_Roxo100BroadbandPower = new Roxo100BroadbandPower(this);
            m_Roxo100BroadbandPower.Refresh();
            return m_Roxo100BroadbandPower;
        }

        public override IMeasurementData GetChannelLevels()
        {
            if (m_Roxo100ChannelInputLevels == null) m_Roxo100ChannelInputLevels = new Roxo100ChannelInputLevels(this);
            m_Roxo100ChannelInputLevels.Refresh();
            return m_Roxo100ChannelInputLevels;
        }

        public override IMeasurementData GetChannelNoiseManagementGains()
        {
            if (m_Roxo100ChannelNoiseManagementGains == null) m_Roxo100ChannelNoiseManagementGains = new Roxo100ChannelNoiseManagementGains(this);
            m_Roxo100ChannelNoiseManagementGains.Refresh();
            return m_Roxo100ChannelNoiseManagementGains;
        }
 
        public override IMeasurementData GetDynamicDirectionalMode()
        {
            if (m_Roxo100DynamicDirectionalMode == null) m_Roxo100DynamicDirectionalMode = new Roxo100DynamicDirectionalMode(this);
            m_Roxo100DynamicDirectionalMode.Refresh();
            return m_Roxo100DynamicDirectionalMode;
        }

        public override IMeasurementData GetExpansionActiveFlags()
        {
            if (m_Roxo100ExpansionActiveFlags == null) m_Roxo100ExpansionActiveFlags = new Roxo100ExpansionActiveFlags(this);
            m_Roxo100ExpansionActiveFlags.Refresh();
            return m_Roxo100ExpansionActiveFlags;
        }

        public override IMeasurementData GetEnvironmentDetectFlags()
        {
            if (m_Roxo100EnvironmentDetectFlags == null) m_Roxo100EnvironmentDetectFlags = new Roxo100EnvironmentDetectFlags(this);
            m_Roxo100EnvironmentDetectFlags.Refresh();
            return m_Roxo100EnvironmentDetectFlags;
        }

        public override IMeasurementData GetInputSpectrum()
        {
            if (m_Roxo100DSPBandLevels == null) m_Roxo100DSPBandLevels = new Roxo100DSPBandLevels(this);
            m_Roxo100DSPBandLevels.Refresh();
            return m_Roxo100DSPBandLevels;
        }

        public override IMeasurementData GetGainVector()
        {
            if (m_Roxo100GainVector == null) m_Roxo100GainVector = new Roxo100GainVector(this);
            m_Roxo100GainVector.Refresh();
            return m_Roxo100GainVector;
        }

        public override IMeasurementData GetVCGain()
        {
            if (m_Roxo100VolumeControlGain == null) m_Roxo100VolumeControlGain = new Roxo100VolumeControlGain(this);
            m_Roxo100VolumeControlGain.Refresh();
            return m_Roxo100VolumeControlGain;
        }

        /// <summary>
        /// Start uses code 22 and stop code 23. Once a later poll sees the streaming bit, the
        /// buffer limits drop to 128 bytes.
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
        /// Returns a new 12-element array filled by ReadRealTimeData. Any failure, including a
        /// missing handle, is wrapped in RealTimeDataRetrievalException.
        /// </summary>
        public override double[] GetDigitalRealTimeData()
        {
            double[] result = new double[12];

            try
            {
                SendCommand(PecsFirmwareCommand.GetRealTimeData, ref result);
            }
            catch (Exception ex)
            {
                throw new RealTimeDataRetrievalException("GetRealTimeMeasurement: Error when calling the FirmwareProtocol", ex);
            }
            return result;
        }

        public override IMeasurementData GetOutputLevels()
        {
            if (m_Roxo100ChannelOutputLevels == null) m_Roxo100ChannelOutputLevels = new Roxo100ChannelOutputLevels(this);
            m_Roxo100ChannelOutputLevels.Refresh();
            return m_Roxo100ChannelOutputLevels;
        }

        #endregion
    }
}
