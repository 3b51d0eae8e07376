/*
 * Drives one instrument family through a programmer's protocol driver. It identifies the
 * instrument, reads its capability word to decide which commands, status flags and measurements
 * are valid, and moves memory blocks between host images and the instrument. Most operations
 * follow one sequence: select the programmer channel from the stored handle, set the device
 * address, fill the shared SSIControlImage, send it with WriteControlStructure, issue execute
 * command 2 unless auto-execute is on, and poll the status word until the busy bit clears. Replies
 * arrive in SSIVerifyImage and are copied out or committed to live memory banks. SetProgrammer,
 * AllocateSSIBuffers and Identify must run before the rest, because they supply the driver, the
 * images and the capability lists.
 */
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public partial class Roxo300FirmwareProtocol : FirmwareProtocolBase, IFirmwareProtocol, IRemoteableFirmwareProtocol, IPecsFirmwareProtocol, IFirmwareCommands, IFirmwareMeasurements, IRadioCommands
    {
        /// <summary>
        /// Static, so all instances of this class share it; the read, write and identify paths log
        /// through it.
        /// </summary>
        protected static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(Roxo300FirmwareProtocol));

        /// <summary>
        /// Formats the first dataLength bytes of theArray as two-digit uppercase hex separated by
        /// commas, with one 0x prefix, and logs them with the label and length. For {0x0A, 0xFF}
        /// and dataLength 2 the data part reads 0x0A,FF. It returns at once when debug logging is
        /// off, so no string is built. dataLength must not exceed the array length or the indexer
        /// throws; a length of 0 logs a bare 0x.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (!m_log.IsDebugEnabled)
            {
                return;
            }
            string data = "";

            for (int i = 0; i < dataLength; i++)
            {
                data += theArray[i].ToString("X2", System.Globalization.CultureInfo.InvariantCulture);

                // No comma follows the last byte, so the list has dataLength - 1 separators.
                if (i != dataLength - 1)
                {
                    data += ",";
                }
            }

            m_log.Debug(sText + " - Length -> " + dataLength.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n\tData -> " + "0x" + data);
        }

        #region protected members
        /// <summary>
        /// These four lists start empty and are replaced as whole lists by ReadSSICapabilites or
        /// SetMaxCapabilities. Until one of those runs, IsValidCommand, GetValidCommands,
        /// GetValidStatusFlags and IsMeasurementSupported report nothing as supported.
        /// </summary>
        protected List<PecsFirmwareCommand> ValidPECSCommands = new List<PecsFirmwareCommand>();
        protected List<FirmwareCommand> ValidCommands = new List<FirmwareCommand>();
        protected List<FirmwareStatusFlag> ValidStatusFlags = new List<FirmwareStatusFlag>();
        protected List<FirmwareMeasurement> ValidMeasurements = new List<FirmwareMeasurement>();

        /// <summary>
        /// IsEEPROMReadWriteSupported consults these name and ID lists to decide whether a
        /// committed EEPROM image can be stored by the instrument's own EEPROM write command
        /// instead of a transfer over the link.
        /// </summary>
        private List<string> ValidReadWriteBlockNames = new List<string>();
        private List<MemoryTypeID> ValidReadWriteBlockIDs = new List<MemoryTypeID>();

        /// <summary>
        /// True selects read-back verification of each written control packet through
        /// VerifySSIControlData; false selects block checksum verification. It becomes false when
        /// the BlockChecksum capability is reported or SetMaxCapabilities runs, and no method in
        /// this class sets it back to true.
        /// </summary>
        protected bool m_PacketVerify = true;
        /// <summary>
        /// Handle of the instrument currently addressed. Most I/O methods take its
        /// ProgrammerChannel to select the channel, so Identify, a Read or GetFirmwareCommands must
        /// set it first; otherwise dereferencing it throws NullReferenceException.
        /// </summary>
        protected InstrumentHandle m_instrumentHandle = null;
        /// <summary>
        /// Capability word read from the instrument by ReadSSICapabilites. Single bits of it gate
        /// commands, the verification mode, tone mapping, EEPROM commit routes and the real-time
        /// frame length.
        /// </summary>
        protected int m_CapabilityFlags = 0;
        /// <summary>
        /// Last 16-bit status word fetched by UpdateStatus. CheckLastStatus decodes it without
        /// touching the instrument.
        /// </summary>
        protected int m_LatestStatus;

        /// <summary>
        /// When true, the instrument runs a control structure as soon as it is written, so each
        /// sender skips the explicit execute command 2. UpdateStatus sets it from status bit 0x04,
        /// and RebootInstrument clears it.
        /// </summary>
        protected bool m_AutoExecuteEnabled = false;

        // The slave address of the 'EEPROM' memory.
        protected int _InstrumentAddress = 0x40;
        // The slave address of the 'SURF' registers.
        protected int _SURFAddress = 0x45;

        /// <summary>
        /// Radio capability bits, rebuilt from a two-byte big-endian reply each time
        /// ReadRFCapabilities runs.
        /// </summary>
        protected int _RadioCommandCapabilities;

        /// <summary>
        /// The Get* measurement methods create these measurement objects on first use and reuse
        /// them on later calls.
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
        /// Cached orchestrator returned by GetREMOrchestrator; it is reset to null whenever
        /// real-ear measurement is not supported.
        /// </summary>
        private IREMOrchestrator m_REMOrchestrator;

        /// <summary>
        /// Outgoing control image. Header fields and payload are assembled here, and
        /// WriteControlStructure sends them from index 2. Every command shares both images, so each
        /// command overwrites what the previous one left.
        /// </summary>
        protected Roxo300SSIControl SSIControlImage;
        /// <summary>
        /// Incoming image. Packet read-backs, block read data and command replies are read into it
        /// at the offsets they occupy on the instrument, then copied out.
        /// </summary>
        protected Roxo300SSIControl SSIVerifyImage;

        #endregion

        #region properties

        protected int CapabilityFlags
        {
            get { return m_CapabilityFlags; }
            set { m_CapabilityFlags = value; }
        }

        protected int LatestStatus
        {
            get { return m_LatestStatus; }
            set { m_LatestStatus = value; }
        }

        /// <summary>
        /// Chosen from the cached status, not a fresh read: 384 bytes while the real-time data bit
        /// is set, otherwise 512. ReadMemoryRange uses it to cap each transfer.
        /// </summary>
        protected override uint MaxBufferLengthInBytes
        {
            get
            {
                if (CheckLastStatus(InstrumentStatus.RealTimeDataActive))
                {
                    return 384;
                }
                return 512;
            }
        }

        /// <summary>
        /// Word counterpart of MaxBufferLengthInBytes: half of it in each case, 192 or 256.
        /// </summary>
        protected override uint MaxBufferLengthInWords
        {
            get
            {
                if (CheckLastStatus(InstrumentStatus.RealTimeDataActive))
                {
                    return 192;
                }
                return 256;
            }
        }

        #endregion

        #region protocol methods

        /// <summary>
        /// Stores the handle and returns this same object, so the command interface shares handle
        /// and state with every other interface the class implements. A null handle throws before
        /// anything is stored.
        /// </summary>
        public override IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException("Roxo300FirmwareProtocol::GetFirmwareCommands - Instrument handle null");
            }
            m_instrumentHandle = instrumentHandle;
            return this;
        }

        /// <summary>
        /// Same as GetFirmwareCommands, but for the measurement interface. Both overwrite
        /// m_instrumentHandle, so the most recent handle passed to either one is used by later
        /// calls.
        /// </summary>
        public override IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException("Roxo300FirmwareProtocol::GetMeasurementsFirmware - Instrument handle null");
            }
            m_instrumentHandle = instrumentHandle;
            return this;
        }

        /// <summary>
        /// Stores the programmer and captures the protocol driver it reports as active. Call it
        /// before any method that talks to the instrument.
        /// </summary>
        public override void SetProgrammer(IProgrammer programmer)
        {
            m_Programmer = programmer;
            m_ProtocolDriver = Programmer.GetActiveProtocolDriver();
        }

        /// <summary>
        /// Selects the channel first because UpdateStatus reads whichever channel is active. The
        /// fresh read also replaces the cached status word.
        /// </summary>
        public override bool GetStatus(ulong programmerChannel, InstrumentStatus statusType)
        {
            Programmer.SetActiveChannel(programmerChannel);
            return TestStatus(statusType);
        }

        /// <summary>
        /// Decodes the cached status word only. There is no bus traffic, so the answer is as old as
        /// the last UpdateStatus.
        /// </summary>
        public override bool GetLastStatus(InstrumentStatus statusType)
        {
            return CheckLastStatus(statusType);
        }

        /// <summary>
        /// Builds a new handle for the channel, makes it current, and fills its firmware config
        /// from the four-byte info reply. For info = {0x12, 0xA7, 0x03, 0x45}: PlatformID 0x12,
        /// PlatformVersion (0xA7 &amp; 0xE0) &gt;&gt; 5 = 5, FirmwareID 0xA7 &amp; 0x1F = 7,
        /// FittingBreakingVersion (0x03 &lt;&lt; 4) + 0x4 = 52, FittingCompatibleVersion 5. It then
        /// refreshes status when auto-execute is supported and reads the capability word, which
        /// rebuilds the valid lists.
        /// </summary>
        public override InstrumentHandle Identify(ulong programmerChannel)
        {
            InstrumentHandle handle = new InstrumentHandle();
            handle.Programmer = Programmer.Handle;
            handle.ProgrammerChannel = programmerChannel;
            Zenrovio.Hia.Engineering.Firmware.FirmwareConfig config = new Zenrovio.Hia.Engineering.Firmware.FirmwareConfig();
            // The config is attached to the handle before it is filled, so the fields set below
            // land on the returned handle.
            handle.FirmwareConfig = config;
            m_instrumentHandle = handle;

            // ReadInstrumentInfo selects the channel itself; the programmer must already be set
            // through SetProgrammer.
            byte[] info = ReadInstrumentInfo(programmerChannel);
            config.PlatformID = info[0];
            // Byte 1 carries two fields: its top three bits are the platform version and its low
            // five bits the firmware ID.
            config.PlatformVersion = (info[1] & 0xE0) >> 5;
            config.FirmwareID = info[1] & 0x1F;
            // The breaking version spans twelve bits: all of byte 2 shifted up by four, plus the
            // high nibble of byte 3. The low nibble of byte 3 is the compatible version.
            config.FittingBreakingVersion = (info[2] << 4) + ((info[3] & 0xF0) >> 4);
            config.FittingCompatibleVersion = info[3] & 0x0F;

            m_log.Info("Roxo300FirmwareProtocol.Identify - programmerChannel : " + programmerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.Identify - Platform ID       : " + config.PlatformID.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.Identify - Platform Version  : " + config.PlatformVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.Identify - Firmware ID       : " + config.FirmwareID.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.Identify - FW Break Version  : " + config.FittingBreakingVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.Identify - FW Compat Version : " + config.FittingCompatibleVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // The mode query uses the driver the programmer reports now; the remaining calls go
            // through the ProtocolDriver property.
            IProtocolDriver driver = m_Programmer.GetActiveProtocolDriver();
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            bool autoExecuteSupported = driver.IsModeSupported(SSI_Modes.SSI_AutoExecute);
            if (autoExecuteSupported)
            {
                // Sent only when the driver supports auto-execute. The TestStatus call that
                // follows refreshes the status word, which is where m_AutoExecuteEnabled is set.
                // The capability read after it therefore already knows whether to send the
                // explicit execute.
                ProtocolDriver.SendCommand(64);
                TestStatus(InstrumentStatus.AutoExecuteEnabled);
                ReadSSICapabilites(programmerChannel);
            }
            else
            {
                ReadSSICapabilites(programmerChannel);
            }

            return handle;
        }

        /// <summary>
        /// Answers from ValidPECSCommands. The instrument command's integer value is reinterpreted
        /// as a command-enum value, and values with no defined counterpart report false. Before
        /// capabilities are read the list is empty, so every command reports invalid.
        /// </summary>
        public override bool IsValidCommand(InstrumentCommand commandType)
        {
            bool valid = false;
            if (Enum.IsDefined(typeof(PecsFirmwareCommand), (int)commandType))
            {
                PecsFirmwareCommand pecsCommand = (PecsFirmwareCommand)(int)commandType;
                valid = ValidPECSCommands.Contains(pecsCommand);
            }
            return valid;
        }

        /// <summary>
        /// Reads every block the definition marks critical, one Read per block in array order. An
        /// exception from one block stops the remaining reads.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, Zenrovio.Hia.Engineering.Firmware.FirmwareDefinition firmwareDef, bool WithVerify)
        {
            MemoryTypeID[] criticalBlocks = firmwareDef.GetCriticalMemoryBlocks();
            foreach (MemoryTypeID memType in criticalBlocks)
            {
                Read(instrumentHandle, (IFirmwareData)firmwareDef, memType, WithVerify);
            }
        }

        /// <summary>
        /// Name-based read; it forwards to the MemoryBlockCollection overload, which does the work.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, Zenrovio.Hia.Engineering.Firmware.FirmwareDefinition firmwareDef, string memtype, bool WithVerify)
        {
            m_log.Debug("Tatra1FirmwareProtocol.Read(InstrumentHandle, FirmwareDefinition, MemoryName, WithVerify)");
            Read(instrumentHandle, firmwareDef.MemoryBlocks, memtype, WithVerify);
        }

        /// <summary>
        /// Reads one whole block into live memory. CreateOrFind supplies both the target and the
        /// RAM_SSIControl block, which mirrors control and reply bytes. The block's device address
        /// picks the path: 0x45 reads registers directly, and 0x40 runs chunked block-transfer
        /// commands. A block at any other address is left unread without an error.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype, bool WithVerify)
        {
            m_log.Info("Roxo300FirmwareProtocol.Read - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Roxo300FirmwareProtocol.Read - MemTypeId to read on channel " + instrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ": " + memtype.ToString());
            m_log.Info("Roxo300FirmwareProtocol.Read - Verify is : " + (WithVerify ? "On" : "Off"));
            m_instrumentHandle = instrumentHandle;

            IMemoryBlockDataCollection memCollection = memoryBlocks;
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData ssiControl = memCollection.CreateOrFind(MemoryTypeID.RAM_SSIControl);
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock = memCollection.CreateOrFind(memtype);

            // Only the target is null-checked. A null control block just turns off mirroring
            // inside ReadMemoryRange.
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo300FirmwareProtocol.Read() Target Memory Block not found. " + memtype.ToString());
            }

            // Register blocks are read whole from offset 0, byte for byte, and this path has no
            // verification.
            if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x45u)
            {
                int start = 0;
                int length = Convert.ToInt32(targetBlock.Length);
                m_log.Info(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Roxo300FirmwareProtocol.Read - SURF Registers {0} through {1}", start, start + length - 1));
                ReadSURFRegisters(targetBlock, start, length);
                return;
            }

            if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x40u)
            {
                m_log.Info("Roxo300FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure): " + targetBlock.Length.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                int length = targetBlock.Length;
                // ReadMemoryRange counts in words, so a 16-bit block of Length 200 bytes becomes
                // 100 words; 8-bit blocks keep Length as it is.
                if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
                {
                    length = targetBlock.Length / 2;
                }
                // Whole-block reads start at the block's base address with a block offset of 0.
                uint targetAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress;
                m_log.Info("Roxo300FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr): " + targetAddress.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                int blockOffset = 0;
                ReadMemoryRange(targetBlock, targetAddress, blockOffset, length, ssiControl, WithVerify);
            }
        }

        /// <summary>
        /// Same flow as the interface-based overload, but the blocks come from
        /// MemoryBlockDefinition lookups by name. A failed Find throws MemoryTypeIDInvalidException
        /// carrying the name.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype, bool WithVerify)
        {
            m_log.Info("Roxo300FirmwareProtocol.Read - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Roxo300FirmwareProtocol.Read - MemTypeId to read on channel " + instrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ": " + memtype.ToString());
            m_log.Info("Roxo300FirmwareProtocol.Read - Verify is : " + (WithVerify ? "On" : "Off"));
            m_instrumentHandle = instrumentHandle;

            MemoryBlockCollection memCollection = memoryBlocks;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition ssiControl = memCollection.Find(MemoryTypeID.RAM_SSIControl);
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition targetBlock = memCollection.Find(memtype);

            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo300FirmwareProtocol.Read() Target Memory Block not found. " + memtype.ToString());
            }

            if (targetBlock.DeviceAddress == 0x45u)
            {
                int start = 0;
                int length = Convert.ToInt32(targetBlock.Length);
                m_log.Info(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Roxo300FirmwareProtocol.Read - SURF Registers {0} through {1}", start, start + length - 1));
                ReadSURFRegisters(targetBlock, start, length);
                return;
            }

            if (targetBlock.DeviceAddress == 0x40u)
            {
                m_log.Info("Roxo300FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure): " + targetBlock.Length.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                int length = (int)targetBlock.Length;
                if (targetBlock.BitsPerWord == 16)
                {
                    length = (int)(targetBlock.Length / 2);
                }
                uint targetAddress = targetBlock.BaseInstrumentAddress;
                m_log.Info("Roxo300FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr): " + targetAddress.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                int blockOffset = 0;
                ReadMemoryRange(targetBlock, targetAddress, blockOffset, length, ssiControl, WithVerify);
            }
        }

        /// <summary>
        /// Delegates to the collection overload with the definition's memory block collection.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool WithVerify)
        {
            Read(instrumentHandle, firmwareDef.MemoryBlockCollection, memtype, WithVerify);
        }

        /// <summary>
        /// Reads only part of a block. GetRangeEffectiveStart and GetRangeLengthInWords translate
        /// the range into the block's word units. The register path reads that span directly; the
        /// block-transfer path starts at BaseInstrumentAddress plus the effective start.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool WithVerify)
        {
            m_log.Info("Roxo300FirmwareProtocol.Read - InstrumentHandle                    : " + instrumentHandle.ToString());
            m_log.Info("Roxo300FirmwareProtocol.Read - MemTypeId containing range          : " + memRange.MemoryTypeName);
            m_log.Info("Roxo300FirmwareProtocol.Read - MemRange to be read (start address) : " + memRange.StartAddress.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.Read - MemRange to be read (length)        : " + memRange.Length.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.Read - Verify is                           : " + (WithVerify ? "On" : "Off"));
            m_instrumentHandle = instrumentHandle;

            IMemoryBlockDataCollection memCollection = firmwareDef.MemoryBlockCollection;
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData ssiControl = memCollection.CreateOrFind(MemoryTypeID.RAM_SSIControl);
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock = memCollection.CreateOrFind(memRange.MemoryTypeID);

            if (targetBlock == null)
            {
                m_log.Debug("Roxo300FirmwareProtocol.Read -Target Memory Block not found. " + memRange.MemoryTypeName);
                throw new MemoryTypeIDInvalidException("Roxo300FirmwareProtocol:Read() Target Memory Block not found. " + memRange.MemoryTypeName);
            }

            if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x45u)
            {
                // For registers, the effective start becomes the offset both on the device and
                // inside the buffer.
                uint effectiveStart = targetBlock.GetRangeEffectiveStart(memRange);
                int start = Convert.ToInt32(effectiveStart, System.Globalization.CultureInfo.InvariantCulture);
                int length = Convert.ToInt32(targetBlock.GetRangeLengthInWords(memRange), System.Globalization.CultureInfo.InvariantCulture);
                m_log.Info(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Roxo300FirmwareProtocol.Read - SURF Registers {0} through {1}", start, start + length - 1));
                ReadSURFRegisters(targetBlock, start, length);
                return;
            }

            if (targetBlock.MemoryBlockSpecification.DeviceAddress == 0x40u)
            {
                m_log.Info("Roxo300FirmwareProtocol.Read - TargetBlock length (memblock def of SSI Ctrl Structure) : " + targetBlock.Length.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                int length = (int)targetBlock.GetRangeLengthInWords(memRange);
                uint targetAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + targetBlock.GetRangeEffectiveStart(memRange);
                m_log.Info("Roxo300FirmwareProtocol.Read - TargetAddress (start address of memblock on the instr)  : " + targetAddress.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                // Example for a 16-bit block at base 0x2000 and a range with effective start 0x10
                // words: targetAddress becomes 0x2010 and blockOffset 0x10 * 2 = 0x20. That is the
                // byte position inside the block where the reply data is stored. 8-bit blocks keep
                // the word start unchanged.
                int blockOffset = (int)targetBlock.GetRangeEffectiveStart(memRange);
                if (targetBlock.MemoryBlockSpecification.BitsPerWord > 8)
                {
                    blockOffset *= targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
                }
                m_log.Info("Roxo300FirmwareProtocol.Read - block address (byte address within the memblock)        : " + blockOffset.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                ReadMemoryRange(targetBlock, targetAddress, blockOffset, length, ssiControl, WithVerify);
            }
        }

        /// <summary>
        /// Builds a range covering the whole block, from 0 to BufferLengthInWords, and compares the
        /// host checksum with the instrument's. If CreateOrFind yields no block, it returns false
        /// without contacting the instrument.
        /// </summary>
        public override bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memtype, bool throwOnChecksumFailure = true)
        {
            bool result = false;
            InstrumentHandle = instrumentHandle;
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock = memCollection.CreateOrFind(memtype);
            if (targetBlock != null)
            {
                MemoryRange range = new MemoryRange();
                range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                range.StartAddress = 0;
                range.Length = (uint)targetBlock.MemoryBlockSpecification.BufferLengthInWords;
                result = VerifyMemoryRangeChecksum(targetBlock, range, throwOnChecksumFailure);
            }
            return result;
        }

        /// <summary>
        /// Range form of the checksum check. The range's MemoryTypeID chooses the block, and a
        /// missing block returns false instead of throwing.
        /// </summary>
        public override bool VerifyMemoryRangeChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange range, bool throwOnChecksumFailure = true)
        {
            bool result = false;
            InstrumentHandle = instrumentHandle;
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock = memCollection.CreateOrFind(range.MemoryTypeID);
            if (targetBlock != null)
            {
                result = VerifyMemoryRangeChecksum(targetBlock, range, throwOnChecksumFailure);
            }
            return result;
        }

        /// <summary>
        /// Computes the host checksum from local data, asks the instrument for its checksum over
        /// the same range, and compares them. A mismatch returns false, or throws
        /// IOIntegrityException carrying both values when throwOnChecksumFailure is true, which
        /// every write path in this class passes.
        /// </summary>
        protected bool VerifyMemoryRangeChecksum(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, MemoryRange range, bool throwOnChecksumFailure = true)
        {
            if (targetBlock == null)
            {
                m_log.Debug("Roxo300FirmwareProtocol.VerifyMemoryRangeChecksum - Target Memory Block not found. " + range.MemoryTypeName);
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:VerifyMemoryBlockChecksum() Target Memory Block not found - " + range.MemoryTypeName);
            }

            int calculatedChecksum = CalcMemoryBlockChecksum(targetBlock, range);
            int instrumentChecksum = ReadMemoryRangeChecksum(targetBlock, range);

            m_log.Info("Roxo300FirmwareProtocol.VerifyMemoryBlockChecksum - calculated checksum   : " + calculatedChecksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Roxo300FirmwareProtocol.VerifyMemoryBlockChecksum - instrument's checksum : " + instrumentChecksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));

            bool verified = true;
            if (instrumentChecksum != calculatedChecksum)
            {
                verified = false;
                m_log.Debug("Roxo300FirmwareProtocol.VerifyMemoryBlockChecksum - Memory block checksum verification failed for " + range.MemoryTypeName);
                if (throwOnChecksumFailure)
                {
                    throw new IOIntegrityException("Roxo300FirmwareProtocol.VerifyMemoryBlockChecksum - Memory block checksum verification failed for " + range.MemoryTypeName + " PC = " + calculatedChecksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture) + " Instrument = " + instrumentChecksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture), null);
                }
            }
            return verified;
        }

        /// <summary>
        /// Writes only critical blocks that changed. With commit, a RAM block mapped to an EEPROM
        /// block is first copied into the EEPROM image locally. If the EEPROM image is then
        /// modified, the block is written even when the RAM data was untouched. eepromModified is
        /// passed on as the commit flag, so an unmodified EEPROM image is not committed.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, Zenrovio.Hia.Engineering.Firmware.FirmwareDefinition firmwareDef, bool commit, bool verify)
        {
            MemoryTypeID[] criticalBlocks = firmwareDef.GetCriticalMemoryBlocks();
            foreach (MemoryTypeID memType in criticalBlocks)
            {
                Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition blockDef = firmwareDef.MemoryBlocks.Find(memType);
                bool isModified = false;
                bool eepromModified = false;
                // A block with no definition counts as unmodified.
                if (blockDef != null && blockDef.IsDataModified)
                {
                    isModified = true;
                }
                m_log.Info("Write - MemBlockId " + memType.ToString() + " is modified: " + isModified.ToString());

                if (commit && firmwareDef.RamEepromMap.ContainsKey(memType))
                {
                    // The EEPROM partner comes from the specification's map, cast to a dictionary.
                    // The lookup is guarded by RamEepromMap.ContainsKey, so both maps must hold
                    // the same keys or the indexer throws.
                    MemoryTypeID eepromType = ((IDictionary<MemoryTypeID, MemoryTypeID>)firmwareDef.FirmwareSpecification.RamEepromSpecification)[memType];
                    firmwareDef.MemoryBlockCollection.Copy(memType, eepromType);
                    Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition eepromDef = firmwareDef.MemoryBlocks.Find(eepromType);
                    eepromModified = eepromDef.IsDataModified;
                }

                if (isModified || eepromModified)
                {
                    Write(instrumentHandle, (IFirmwareData)firmwareDef, memType, eepromModified, verify, false);
                }
            }
        }

        /// <summary>
        /// Resolves the definition's live memory banks and RAM-to-EEPROM map, then hands off to the
        /// general write.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false)
        {
            Write(instrumentHandle, firmwareDef.MemoryBlockCollection, instrumentHandle.GetLiveInstrumentMemoryBlocks(firmwareDef), memtype, firmwareDef.FirmwareSpecification.RamEepromSpecification, commit, verify, forceWrite);
        }

        /// <summary>
        /// Writes one range. Register blocks at _SURFAddress use the range's start and length
        /// directly as byte offsets; blocks at _InstrumentAddress go through WriteRange's chunked
        /// transfer. The range is then recorded in the live state with the flag false.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool verify)
        {
            InstrumentHandle = instrumentHandle;
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemoryRange to be written to: " + memRange.StartAddress.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Info("Write - Length of MemoryRange: " + memRange.Length.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));

            IMemoryBlockDataCollection memCollection = firmwareDef.MemoryBlockCollection;
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock = memCollection.CreateOrFind(memRange.MemoryTypeID);

            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo300FirmwareProtocol:Write() Target Memory Block not found - " + memRange.MemoryTypeName);
            }

            if (targetBlock.MemoryBlockSpecification.DeviceAddress == _SURFAddress)
            {
                WriteSURFRegisters(targetBlock, Convert.ToInt32(memRange.StartAddress), Convert.ToInt32(memRange.Length));
            }
            else if (targetBlock.MemoryBlockSpecification.DeviceAddress == _InstrumentAddress)
            {
                WriteRange(targetBlock, memRange);
            }

            InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock).UpdateInstrumentState(targetBlock, memRange, false);
        }

        /// <summary>
        /// Normal path: write the RAM block with its write strategy. Then, when committing a mapped
        /// block, copy RAM to EEPROM locally and update the instrument's EEPROM by a route the
        /// capability bits choose. Forced path: write the whole RAM block and then the whole EEPROM
        /// image, with no capability checks.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            // The block map is used as a dictionary from RAM memory type to EEPROM memory type.
            IDictionary<MemoryTypeID, MemoryTypeID> eepromMap = (IDictionary<MemoryTypeID, MemoryTypeID>)ramEepromMap;

            if (!forceWrite)
            {
                // The RAM block is written before any commit, so whichever route updates EEPROM
                // starts from current RAM data.
                Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, verify, false);

                if (commit && eepromMap.ContainsKey(memtype))
                {
                    MemoryTypeID eepromType = eepromMap[memtype];
                    memCollection.Copy(memtype, eepromType);

                    // Route order: without ReadWriteMemory, the EEPROM image is written over the
                    // link. Otherwise, a block listed for EEPROM read/write gets the instrument's
                    // own write command. Otherwise, CopyMemory has the instrument copy RAM to
                    // EEPROM. As a last resort, a link write.
                    if ((CapabilityFlags & (int)Roxo100Capabilities.ReadWriteMemory) == 0)
                    {
                        Write(instrumentHandle, memCollection, liveMemoryBanks, eepromType, verify, false);
                    }
                    else if (IsEEPROMReadWriteSupported(eepromType))
                    {
                        SendEEPROMWriteCommand(eepromType);
                    }
                    else if ((CapabilityFlags & (int)Roxo100Capabilities.CopyMemory) != 0)
                    {
                        try
                        {
                            InstrumentMemoryBlockCopy(memCollection, memtype, eepromType);
                        }
                        catch (CommunicationsException)
                        {
                            // Only CommunicationsException falls back to a link write of the
                            // EEPROM image; other exceptions from the copy propagate.
                            Write(instrumentHandle, memCollection, liveMemoryBanks, eepromType, verify, false);
                        }
                    }
                    else
                    {
                        Write(instrumentHandle, memCollection, liveMemoryBanks, eepromType, verify, false);
                    }

                    // After any of the four routes, the EEPROM block's whole length is recorded in
                    // the live state with the flag true.
                    Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData eepromBlock = memCollection.CreateOrFind(eepromType);
                    if (eepromBlock != null)
                    {
                        liveMemoryBanks.UpdateInstrumentState(eepromBlock, 0, eepromBlock.Length, true);
                    }
                }
            }
            else
            {
                // Forced writes ignore capabilities and dirty state and write every word of both
                // blocks.
                Write(instrumentHandle, memCollection, liveMemoryBanks, memtype, verify, forceWrite);

                if (commit && eepromMap.ContainsKey(memtype))
                {
                    MemoryTypeID eepromType = eepromMap[memtype];
                    memCollection.Copy(memtype, eepromType);
                    Write(instrumentHandle, memCollection, liveMemoryBanks, eepromType, verify, forceWrite);
                }
            }
        }

        /// <summary>
        /// Converts the ID to its string name through the shared map and uses the string overload.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            string memTypeName = (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[memtype];
            Write(instrumentHandle, memCollection, memTypeName, ramEepromMap, commit, verify, forceWrite);
        }

        /// <summary>
        /// String-keyed twin of the IMemoryBlockDataCollection write, with the same four-way EEPROM
        /// route selection. The EEPROM block's instrument state is updated on the definition
        /// itself, not through live memory banks.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            if (!forceWrite)
            {
                Write(instrumentHandle, memCollection, memtype, verify, false);

                if (commit && ramEepromMap.ContainsKey(memtype))
                {
                    string eepromType = ramEepromMap[memtype];
                    memCollection.Copy(memtype, eepromType);

                    if ((CapabilityFlags & (int)Roxo100Capabilities.ReadWriteMemory) == 0)
                    {
                        Write(instrumentHandle, memCollection, eepromType, verify, false);
                    }
                    else if (IsEEPROMReadWriteSupported(eepromType))
                    {
                        SendEEPROMWriteCommand(eepromType);
                    }
                    else if ((CapabilityFlags & (int)Roxo100Capabilities.CopyMemory) != 0)
                    {
                        try
                        {
                            InstrumentMemoryBlockCopy(memCollection, memtype, eepromType);
                        }
                        catch (CommunicationsException)
                        {
                            Write(instrumentHandle, memCollection, eepromType, verify, false);
                        }
                    }
                    else
                    {
                        Write(instrumentHandle, memCollection, eepromType, verify, false);
                    }

                    Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition eepromDef = memCollection.Find(eepromType);
                    if (eepromDef != null)
                    {
                        eepromDef.UpdateInstrumentState(0, (int)eepromDef.Length, true);
                    }
                }
            }
            else
            {
                Write(instrumentHandle, memCollection, memtype, verify, forceWrite);

                if (commit && ramEepromMap.ContainsKey(memtype))
                {
                    string eepromType = ramEepromMap[memtype];
                    memCollection.Copy(memtype, eepromType);
                    Write(instrumentHandle, memCollection, eepromType, verify, forceWrite);
                }
            }
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Writes 'MessageLength' bytes of the control structure to the SSI buffer.
        /// </summary>
        /// <param name="MessageLength"></param>
        protected void WriteControlStructure(byte[] SSIControlStruct, int MessageLength)
        {
            // The source packet includes the bytes that preceed the length
            // and the payload. The data to be written begins at the 3rd byte (index 2).
            ProtocolDriver.Write(2, MessageLength, 2, SSIControlStruct);
        }


        /// <summary>
        /// Fills the SSIControlImage with 'blocklength' number of values based on the 
        /// AddressValuePair list 'locationlist'
        /// </summary>
        /// <param name="locationList"></param>
        /// <param name="index"></param>
        /// <param name="blocklength"></param>
        /// <returns></returns>
        protected int FillSSIControlForSpecificAddresses(List<AddressValuePair> locationList, ref int index, int blocklength)
        {
            // TransferLength carries the entry count, not a byte count. Each pair's data stream is
            // appended from index 10, and index advances through the caller's list, so successive
            // calls continue where the last one stopped.
            SSIControlImage.TransferLength = blocklength;

            // Index 10 is the first payload byte; bytes 2 to 9 hold the control header.
            int bufferIndex = 10;
            for (int i = 0; i < blocklength; i++)
            {
                AddressValuePair pair = locationList[index];
                byte[] dataStream = pair.DataStream;

                for (int j = 0; j < dataStream.Length; j++)
                {
                    SSIControlImage.Image[bufferIndex] = dataStream[j];
                    bufferIndex++;
                }

                index++;
            }

            // The returned length counts from index 2: header bytes plus payload. With four-byte
            // streams, 127 entries end at index 518 and return 516.
            int expectedLength = bufferIndex - 2; // 2 bytes are always placed before the data;

            return expectedLength;
        }


        /// <summary>
        /// Allocates the SSI control and verify buffers.
        /// </summary>
        protected virtual void AllocateSSIBuffers()
        {
            // Both images are 522 bytes. The fixed offsets used elsewhere must stay inside that
            // size: payload from 10, write chunks up to index 265, real-time reads up to index
            // 439.
            SSIControlImage = new Roxo300SSIControl(522);
            SSIVerifyImage = new Roxo300SSIControl(522);
        }

        /// <summary>
        /// Prepare a list of pair contatining address and value.
        /// </summary>
        /// <param name="memDefinition"></param>
        /// <param name="liveMemoryBanks"></param>
        /// <param name="list"></param>
        protected virtual void BuildAddressValueList(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData memDefinition, IPhysicalMemoryBlockCollection liveMemoryBanks, List<AddressValuePair> list)
        {
            // Collects one address/value pair per dirty word. A null definition adds nothing, and
            // so does any block that is neither 16-bit nor an 8-bit child of a 16-bit parent.
            if (memDefinition != null)
            {
                if (memDefinition.MemoryBlockSpecification.BitsPerWord == 16)
                {
                    for (int i = 0; i < (memDefinition.MemoryBlockSpecification.BufferLengthInWords); i++)
                    {
                        // A location counts only when its live state is known and dirty; locations
                        // in an unknown state are skipped.
                        if (liveMemoryBanks.IsLocationStateKnown(memDefinition, (uint)i)
                            && liveMemoryBanks.IsLocationDirty(memDefinition, (uint)i))
                        {
                            UInt64 typeCode = GetTypeCodeForMemoryGroup(memDefinition.MemoryBlockSpecification.MemoryGroup);
                            // Addresses are instrument words: the block base plus the word index.
                            AddressValuePair pair = new AddressValuePair(typeCode, (uint)(memDefinition.MemoryBlockSpecification.BaseInstrumentAddress + i), memDefinition.Data((uint)i));
                            list.Add(pair);
                        }
                    }
                }
                else if (memDefinition.MemoryBlockSpecification.BitsPerWord == 8)
                {
                    // Byte-wide blocks are expressed through their 16-bit parent, because each
                    // pair carries a whole word.
                    Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData parentBlock = memDefinition.ParentBlockData;
                    if (parentBlock != null && parentBlock.MemoryBlockSpecification.BitsPerWord == 16)
                    {
                        int blockOffset = (int)(memDefinition.MemoryBlockSpecification.BaseInstrumentAddress - parentBlock.MemoryBlockSpecification.BaseInstrumentAddress);
                        // Counts the parent words the child spans. Example: a 10-byte child whose
                        // base lies 4 units above the parent's gives blockOffset 4 and
                        // parentOffset 10 * 8 / 16 = 5. Parent words 4 to 8 are examined, and the
                        // pairs carry the parent's data.
                        int parentOffset = (memDefinition.MemoryBlockSpecification.BufferLengthInWords * memDefinition.MemoryBlockSpecification.BitsPerWord) / parentBlock.MemoryBlockSpecification.BitsPerWord;
                        for (int i = blockOffset; i < (blockOffset + parentOffset); i++)
                        {
                            if (liveMemoryBanks.IsLocationStateKnown(parentBlock, (uint)i)
                                && liveMemoryBanks.IsLocationDirty(parentBlock, (uint)i))
                            {
                                UInt64 typeCode = GetTypeCodeForMemoryGroup(memDefinition.MemoryBlockSpecification.MemoryGroup);
                                AddressValuePair pair = new AddressValuePair(typeCode, (uint)(parentBlock.MemoryBlockSpecification.BaseInstrumentAddress + i), parentBlock.Data((uint)i));
                                list.Add(pair);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums the raw bytes of the range and keeps the low 16 bits. Start and length are doubled,
        /// treating each word as two bytes. For 300 bytes of 0xFF the sum is 76500, which masks to
        /// 0x2AD4. VerifyMemoryRangeChecksum and ReadMemoryRange compare this value with the
        /// instrument's reply.
        /// </summary>
        public override int CalcMemoryBlockChecksum(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData memBlock, MemoryRange memRange)
        {
            int start = (int)memBlock.GetRangeEffectiveStart(memRange) * 2;
            int length = (int)memBlock.GetRangeLengthInWords(memRange) * 2;
            byte[] buffer = new byte[length];
            memBlock.GetDataRange(start, ref buffer, 0, length);

            int checksum = 0;
            for (int i = 0; i < length; i++)
            {
                checksum += buffer[i];
            }
            // Masking keeps only the low 16 bits, the width of the instrument's two-byte checksum
            // reply.
            checksum &= 0xFFFF;
            return checksum;
        }

        /// <summary>
        /// Decodes one bit of the cached status word per status type; types with no bit here throw
        /// StatusBitInvalidException. Example: 0x8104 reports AutoExecuteEnabled,
        /// RealTimeDataActive and EEPROMBootable as true and everything else as false.
        /// </summary>
        protected virtual bool CheckLastStatus(InstrumentStatus statusType)
        {
            bool result = false;
            switch (statusType)
            {
                case InstrumentStatus.DSPEnabled:
                    result = (LatestStatus & 0x0001) != 0;
                    break;
                case InstrumentStatus.BusyStatus:
                    result = (LatestStatus & 0x0002) != 0;
                    break;
                case InstrumentStatus.AutoExecuteEnabled:
                    result = (LatestStatus & 0x0004) != 0;
                    break;
                case InstrumentStatus.MuteStatus:
                    result = (LatestStatus & 0x0008) != 0;
                    break;
                case InstrumentStatus.UIEnableStatus:
                    result = (LatestStatus & 0x0010) != 0;
                    break;
                case InstrumentStatus.SineGeneratorStatus:
                    result = (LatestStatus & 0x0020) != 0;
                    break;
                case InstrumentStatus.NoiseGeneratorStatus:
                    result = (LatestStatus & 0x0040) != 0;
                    break;
                case InstrumentStatus.TestModeStatus:
                    result = (LatestStatus & 0x0080) != 0;
                    break;
                case InstrumentStatus.RealTimeDataActive:
                    result = (LatestStatus & 0x0100) != 0;
                    break;
                case InstrumentStatus.EEPROMBootable:
                    result = (LatestStatus & 0x8000) != 0;
                    break;
                default:
                    throw new StatusBitInvalidException("Roxo300FirmwareProtocol.GetStatus(), Status Type is undefined - " + statusType.ToString());
            }
            return result;
        }

        /// <summary>
        /// OTPROM and SystemError blocks always write all modified ranges; every other group defers
        /// to the base class choice.
        /// </summary>
        protected override WriteStrategy EvaluateWriteStrategy(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData memDef, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            WriteStrategy strategy = WriteStrategy.AllModifiedRanges;
            if (memDef.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.OTPROM
                && memDef.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.SystemError)
            {
                strategy = base.EvaluateWriteStrategy(memDef, liveMemoryBanks);
            }
            return strategy;
        }

        /// <summary>
        /// Maps a memory group to the numeric type code placed in address/value pairs and in copy
        /// requests. Groups not listed get 65535.
        /// </summary>
        protected ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            UInt64 typeCode = 65535;
            switch (group)
            {
                case MemoryGroupID.OTPROM:
                    typeCode = 0x3;
                    break;
                case MemoryGroupID.KernelAdvanced:
                    typeCode = 0x0;
                    break;
                case MemoryGroupID.KernelInternal:
                    typeCode = 0x1;
                    break;
                case MemoryGroupID.KernelPublicParameters:
                    typeCode = 0x2;
                    break;
                case MemoryGroupID.SystemError:
                    typeCode = 0x4;
                    break;
                default:
                    typeCode = 65535;
                    break;
            }

            return typeCode;
        }

        /// <summary>
        /// Maps a block name to the EEPROM read/write type. RAM and EEPROM names of the same area
        /// share a code, and unknown names return InvalidType. Keep it in step with the
        /// MemoryTypeID overload below, which maps the same pairs.
        /// </summary>
        protected Roxo100EEPROMReadWriteTypes GetTypeCodeForMemoryType(string memoryType)
        {
            Roxo100EEPROMReadWriteTypes typeCode = Roxo100EEPROMReadWriteTypes.InvalidType;
            switch (memoryType)
            {
                case "EEPROM_MDA":
                case "RAM_MDA":
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case "EEPROM_EngineeringIdentity":
                case "RAM_EngineeringIdentity":
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case "EEPROM_MDA_UserArea_A":
                case "RAM_MDA_UserArea_A":
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case "EEPROM_MDA_UserArea_B":
                case "RAM_MDA_UserArea_B":
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case "EEPROM_MDA_UserArea_C":
                case "RAM_MDA_UserArea_C":
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case "EEPROM_SystemDataArea":
                case "RAM_SystemDataArea":
                    typeCode = Roxo100EEPROMReadWriteTypes.SystemDataArea;
                    break;
                case "EEPROM_Calibration":
                case "RAM_Calibration":
                    typeCode = Roxo100EEPROMReadWriteTypes.CalibrationDataArea;
                    break;
                case "EEPROM_SystemPublic":
                case "RAM_SystemPublic":
                case "EEPROM_GlobalParameters":
                case "RAM_GlobalParameters":
                    typeCode = Roxo100EEPROMReadWriteTypes.SystemPublicParameters;
                    break;
                case "EEPROM_CriticalBlock_A":
                case "RAM_CriticalBlock_A":
                    typeCode = Roxo100EEPROMReadWriteTypes.PublicParameterArea;
                    break;
                case "EEPROM_Memory1":
                case "RAM_Memory1":
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory1PublicParameters;
                    break;
                case "EEPROM_Memory2":
                case "RAM_Memory2":
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory2PublicParameters;
                    break;
                case "EEPROM_Memory3":
                case "RAM_Memory3":
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory3PublicParameters;
                    break;
                case "EEPROM_Memory4":
                case "RAM_Memory4":
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory4PublicParameters;
                    break;
            }

            return typeCode;
        }

        /// <summary>
        /// Enum counterpart of the string mapping above, with identical pairs.
        /// </summary>
        protected Roxo100EEPROMReadWriteTypes GetTypeCodeForMemoryType(MemoryTypeID memoryType)
        {
            Roxo100EEPROMReadWriteTypes typeCode = Roxo100EEPROMReadWriteTypes.InvalidType;
            switch (memoryType)
            {
                case MemoryTypeID.EEPROM_MDA:
                case MemoryTypeID.RAM_MDA:
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case MemoryTypeID.EEPROM_EngineeringIdentity:
                case MemoryTypeID.RAM_EngineeringIdentity:
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case MemoryTypeID.EEPROM_MDA_UserArea_A:
                case MemoryTypeID.RAM_MDA_UserArea_A:
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case MemoryTypeID.EEPROM_MDA_UserArea_B:
                case MemoryTypeID.RAM_MDA_UserArea_B:
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case MemoryTypeID.EEPROM_MDA_UserArea_C:
                case MemoryTypeID.RAM_MDA_UserArea_C:
                    typeCode = Roxo100EEPROMReadWriteTypes.ManufacturerDataArea;
                    break;
                case MemoryTypeID.EEPROM_SystemDataArea:
                case MemoryTypeID.RAM_SystemDataArea:
                    typeCode = Roxo100EEPROMReadWriteTypes.SystemDataArea;
                    break;
                case MemoryTypeID.EEPROM_Calibration:
                case MemoryTypeID.RAM_Calibration:
                    typeCode = Roxo100EEPROMReadWriteTypes.CalibrationDataArea;
                    break;
                case MemoryTypeID.EEPROM_SystemPublic:
                case MemoryTypeID.RAM_SystemPublic:
                case MemoryTypeID.EEPROM_GlobalParameters:
                case MemoryTypeID.RAM_GlobalParameters:
                    typeCode = Roxo100EEPROMReadWriteTypes.SystemPublicParameters;
                    break;
                case MemoryTypeID.EEPROM_CriticalBlock_A:
                case MemoryTypeID.RAM_CriticalBlock_A:
                    typeCode = Roxo100EEPROMReadWriteTypes.PublicParameterArea;
                    break;
                case MemoryTypeID.EEPROM_Memory1:
                case MemoryTypeID.RAM_Memory1:
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory1PublicParameters;
                    break;
                case MemoryTypeID.EEPROM_Memory2:
                case MemoryTypeID.RAM_Memory2:
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory2PublicParameters;
                    break;
                case MemoryTypeID.EEPROM_Memory3:
                case MemoryTypeID.RAM_Memory3:
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory3PublicParameters;
                    break;
                case MemoryTypeID.EEPROM_Memory4:
                case MemoryTypeID.RAM_Memory4:
                    typeCode = Roxo100EEPROMReadWriteTypes.Memory4PublicParameters;
                    break;
                default:
                    break;
            }

            return typeCode;
        }

        /// <summary>
        /// Returns a snapshot array, so a later capability read does not change an array already
        /// handed out.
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
        /// Translates a command to its slave command code. Several commands share a code and differ
        /// only in GetDSPVector: EnableOutput and MuteOutput both use 0x09 with vectors 0 and 1,
        /// StartDSP and StopDSP use 0x07 with 0 and 1, and RefreshActive and the four presets all
        /// use 0x0F. Commands not listed fall back to 0x00.
        /// </summary>
        protected virtual int GetCommandCode(PecsFirmwareCommand CommandType)
        {
            int commandCode = 0x00;

            switch (CommandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    commandCode = 0x03;
                    break;
                case PecsFirmwareCommand.VerifyEEPROM:
                    commandCode = 0x04;
                    break;
                case PecsFirmwareCommand.CallSubProgram:
                    commandCode = 0x08;
                    break;
                case PecsFirmwareCommand.RefreshActive:
                    commandCode = 0x0F;
                    break;
                case PecsFirmwareCommand.ActivatePreset1:
                    commandCode = 0x0F;
                    break;
                case PecsFirmwareCommand.ActivatePreset2:
                    commandCode = 0x0F;
                    break;
                case PecsFirmwareCommand.ActivatePreset3:
                    commandCode = 0x0F;
                    break;
                case PecsFirmwareCommand.ActivatePreset4:
                    commandCode = 0x0F;
                    break;
                case PecsFirmwareCommand.GetChannelLevels:
                    commandCode = 0x0B;
                    break;
                case PecsFirmwareCommand.GetInputSpectrum:
                    commandCode = 0x13;
                    break;
                case PecsFirmwareCommand.GetGainVector:
                    commandCode = 0x00;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                    commandCode = 0x0E;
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
                case PecsFirmwareCommand.GetVCGain:
                    commandCode = 0x0C;
                    break;
                case PecsFirmwareCommand.SetVCGain:
                    commandCode = 0x0D;
                    break;
                case PecsFirmwareCommand.READ_ENABLE_OUTPUT:
                    commandCode = 0x00;
                    break;
                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    commandCode = 0x16;
                    break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    commandCode = 0x17;
                    break;
                case PecsFirmwareCommand.EnableOutput:
                    commandCode = 0x09;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                    commandCode = 0x09;
                    break;
                case PecsFirmwareCommand.StartDSP:
                    commandCode = 0x07;
                    break;
                case PecsFirmwareCommand.StopDSP:
                    commandCode = 0x07;
                    break;
                case PecsFirmwareCommand.InitializeFeedbackFilter:
                    commandCode = 0x21;
                    break;
                case PecsFirmwareCommand.RestorePrograms:
                    commandCode = 0x15;
                    break;

                // IO functions
                case PecsFirmwareCommand.EnableDataLog:
                    commandCode = 0x19;
                    break;
                // DisableDataLog has no case in GetDSPVector, so it goes out with vector 0, while
                // EnableDataLog uses vector 1.
                case PecsFirmwareCommand.DisableDataLog:
                    commandCode = 0x19;
                    break;
                case PecsFirmwareCommand.ResetDataLog:
                    commandCode = 0x1A;
                    break;

                case PecsFirmwareCommand.DO_FBC:
                    commandCode = 0x22;
                    break;

                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    commandCode = 0x1C;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    commandCode = 0x1D;
                    break;
            }

            return commandCode;
        }

        /// <summary>
        /// Number of reply bytes the reply-reading SendCommand overloads read back from offset 10.
        /// Commands without an entry read nothing and yield a zero-length array.
        /// </summary>
        protected int GetCommandResultLength(PecsFirmwareCommand CommandType)
        {
            int resultLength = 0;
            switch (CommandType)
            {
                case PecsFirmwareCommand.GetInputSpectrum:
                    resultLength = 32;
                    break;
                case PecsFirmwareCommand.GetGainVector:
                    resultLength = 32;
                    break;
                case PecsFirmwareCommand.GetVCGain:
                    resultLength = 2;
                    break;
                case PecsFirmwareCommand.GetChannelLevels:
                    resultLength = 16;
                    break;
            }
            return resultLength;
        }

        /// <summary>
        /// Companion to GetCommandCode: the DSPVector value that selects a variant of a shared
        /// code. RefreshActive uses 0xFF and presets 1 to 4 use 0 to 3; unlisted commands send 0.
        /// </summary>
        protected virtual int GetDSPVector(PecsFirmwareCommand CommandType)
        {
            int dspVector = 0;
            switch (CommandType)
            {
                case PecsFirmwareCommand.RefreshActive:
                    dspVector = 0xFF;
                    break;
                case PecsFirmwareCommand.ActivatePreset1:
                    dspVector = 0x00;
                    break;
                case PecsFirmwareCommand.ActivatePreset2:
                    dspVector = 0x01;
                    break;
                case PecsFirmwareCommand.ActivatePreset3:
                    dspVector = 0x02;
                    break;
                case PecsFirmwareCommand.ActivatePreset4:
                    dspVector = 0x03;
                    break;
                case PecsFirmwareCommand.EnableOutput:
                    dspVector = 0x00;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                    dspVector = 0x01;
                    break;
                case PecsFirmwareCommand.StartDSP:
                    dspVector = 0x00;
                    break;
                case PecsFirmwareCommand.StopDSP:
                    dspVector = 0x01;
                    break;
                case PecsFirmwareCommand.EnableDataLog:
                    dspVector = 0x01;
                    break;
                case PecsFirmwareCommand.DO_FBC:
                    dspVector = 0x00;
                    break;
            }

            return dspVector;
        }

        /// <summary>
        /// Derives radio tuning divisors from a channel number. Channel 0 gives adiv (9 % 16) + 5 =
        /// 14, mdiv (2622 - 238) / 16 = 149 and trim 2. Channel 120 gives adiv 6, mdiv (2742 - 102)
        /// / 16 = 165 and trim 3. For non-negative channels adiv stays within 5 to 20, and trim
        /// rises by one every 110 channels.
        /// </summary>
        protected void GetDivisorsForChannel(int channel, out int adiv, out int mdiv, out int trim)
        {
            adiv = ((channel + 9) % 16) + 5;

            // Subtracts 17 * adiv from 2622 + channel and divides by 16 with integer truncation.
            mdiv = (2622 + channel - ((adiv * 16) + adiv)) / 16;

            trim = (channel / 110) + 2;
        }

        /// <summary>
        /// Without the VoiceIndicators capability the enum value is returned unchanged. With it,
        /// status tones move to codes 8 to 12. The everyday tones from Click to TrainingToneC are
        /// renumbered only when EventDemo is absent. The twelve burst frequencies map to 128 to
        /// 139: frequency 0 takes 139, and frequencies 1 to 11 take 128 to 138.
        /// </summary>
        protected virtual int GetRoxoToneType(ToneSequenceType type)
        {
            int toneType = (int)type;
            if ((m_CapabilityFlags & (int)Roxo100Capabilities.VoiceIndicators) != 0)
            {
                switch (type)
                {
                    case ToneSequenceType.OffToOn:
                        // Do nothing.
                        break;
                    case ToneSequenceType.OnToOff:
                    case ToneSequenceType.EventIndicator:
                        toneType = 12;
                        break;
                    case ToneSequenceType.Warning:
                        toneType = 8;
                        break;
                    case ToneSequenceType.Charging:
                        toneType = 9;
                        break;
                    case ToneSequenceType.Fail:
                        toneType = 10;
                        break;
                    case ToneSequenceType.Fault:
                        toneType = 11;
                        break;
                    case ToneSequenceType.Click:
                        // With EventDemo present, each of these tones keeps its raw enum value
                        // instead of the small code below.
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 0;
                        }
                        break;
                    case ToneSequenceType.Beep:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 1;
                        }
                        break;
                    case ToneSequenceType.Low:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 2;
                        }
                        break;
                    case ToneSequenceType.High:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 3;
                        }
                        break;
                    case ToneSequenceType.Alarm:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 4;
                        }
                        break;
                    case ToneSequenceType.Chirp:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 6;
                        }
                        break;
                    case ToneSequenceType.Ding:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 7;
                        }
                        break;
                    case ToneSequenceType.Notify:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 8;
                        }
                        break;
                    case ToneSequenceType.TrainingToneA:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 9;
                        }
                        break;
                    case ToneSequenceType.TrainingToneB:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 10;
                        }
                        break;
                    case ToneSequenceType.TrainingToneC:
                        if ((CapabilityFlags & (int)Roxo100Capabilities.EventDemo) == 0)
                        {
                            toneType = 11;
                        }
                        break;
                    case ToneSequenceType.BurstMode_Frequency_0:
                        toneType = 139;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_1:
                        toneType = 128;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_2:
                        toneType = 129;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_3:
                        toneType = 130;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_4:
                        toneType = 131;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_5:
                        toneType = 132;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_6:
                        toneType = 133;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_7:
                        toneType = 134;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_8:
                        toneType = 135;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_9:
                        toneType = 136;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_10:
                        toneType = 137;
                        break;
                    case ToneSequenceType.BurstMode_Frequency_11:
                        toneType = 138;
                        break;
                }
            }

            return toneType;
        }

        /// <summary>
        /// Name-based front end for an instrument-side copy. RAM_CopyBlockControl serves as the
        /// argument area, or RAM_AlgorithmControlArea_A when that is absent. It throws when neither
        /// exists or when the source or destination block is missing.
        /// </summary>
        protected void InstrumentMemoryBlockCopy(MemoryBlockCollection memoryCollection, string sourceId, string destinationId)
        {
            // The copy control block is preferred; the algorithm control area is used only as a
            // fallback.
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition controlBlockDef = memoryCollection.Find("RAM_CopyBlockControl");
            if (controlBlockDef == null)
            {
                controlBlockDef = memoryCollection.Find("RAM_AlgorithmControlArea_A");
            }

            if (controlBlockDef == null)
            {
                throw new MemoryCopyRequestInvalidException("The FirmwareDefinition does not support Block copies.");
            }

            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition sourceBlockDef = memoryCollection.Find(sourceId);
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition destDef = memoryCollection.Find(destinationId);

            if (sourceBlockDef == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy from " + sourceId.ToString());
            }

            if (destDef == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy to " + destinationId.ToString());
            }

            InstrumentMemoryBlockCopy(sourceBlockDef, destDef, controlBlockDef);
        }

        /// <summary>
        /// Same checks as the name-based overload, with blocks resolved through CreateOrFind by
        /// memory type ID.
        /// </summary>
        protected void InstrumentMemoryBlockCopy(IMemoryBlockDataCollection memoryCollection, MemoryTypeID sourceId, MemoryTypeID destinationId)
        {
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData controlBlockDef = memoryCollection.CreateOrFind(MemoryTypeID.RAM_CopyBlockControl);
            if (controlBlockDef == null)
            {
                controlBlockDef = memoryCollection.CreateOrFind(MemoryTypeID.RAM_AlgorithmControlArea_A);
            }

            if (controlBlockDef == null)
            {
                throw new MemoryCopyRequestInvalidException("The FirmwareDefinition does not support Block copies.");
            }

            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData sourceBlockDef = memoryCollection.CreateOrFind(sourceId);
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData destDef = memoryCollection.CreateOrFind(destinationId);

            if (sourceBlockDef == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy from " + (sourceId.ToString()));
            }

            if (destDef == null)
            {
                throw new MemoryTypeIDInvalidException("No block definition found for Memory Copy to " + (destinationId.ToString()));
            }

            InstrumentMemoryBlockCopy(sourceBlockDef, destDef, controlBlockDef);
        }

        /// <summary>
        /// Performs the copy on the instrument. After validation, five words go into the control
        /// block starting at word 3: destination address, destination group code, source address,
        /// source group code and source length in words. That range is written to the instrument,
        /// then the copy command is executed and polled. Example: 64 words from base 0x100 (code 2)
        /// to 0x800 (code 3) store 0x800, 3, 0x100, 2, 64.
        /// </summary>
        private void InstrumentMemoryBlockCopy(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData sourceBlock, Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData destBlock, Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData controlblock)
        {
            // Group codes come from GetTypeCodeForMemoryGroup, so a group missing from its table
            // travels as 65535.
            UInt64 sourceGroup = GetTypeCodeForMemoryGroup(sourceBlock.MemoryBlockSpecification.MemoryGroup);
            UInt64 destGroup = GetTypeCodeForMemoryGroup(destBlock.MemoryBlockSpecification.MemoryGroup);

            // Check the types for validity.
            if (sourceGroup == 0x03 && destGroup == 0x03)
            {
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. EEPROM -> EEPROM");
            }

            if (sourceGroup == 0x02 && destGroup == 0x02)
            {
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. P RAM -> P RAM");
            }

            // A destination larger than the source is accepted; only the source length is sent.
            if (sourceBlock.MemoryBlockSpecification.BufferLengthInWords > destBlock.MemoryBlockSpecification.BufferLengthInWords)
            {
                throw new MemoryCopyRequestInvalidException("Invalid Memory Copy request. Different block sizes.");
            }

            // The arguments start at word 3, matching the range written below: start 3, length 5.
            uint index = 0x3;
            controlblock.Data(index++, (ulong)destBlock.MemoryBlockSpecification.BaseInstrumentAddress);
            controlblock.Data(index++, destGroup);
            controlblock.Data(index++, (ulong)sourceBlock.MemoryBlockSpecification.BaseInstrumentAddress);
            controlblock.Data(index++, sourceGroup);
            controlblock.Data(index++, (ulong)sourceBlock.MemoryBlockSpecification.BufferLengthInWords);


            // Write the argument data down first.
            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = controlblock.MemoryBlockSpecification.MemoryName;
            range.StartAddress = 0x03;
            range.Length = 5;
            WriteRange(controlblock, range);

            // Execute the command.
            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecMemoryCopyBlock;
            SSIControlImage.DSPVector = 0x00;
            // Only the two command bytes are sent here, because WriteRange has already put the
            // arguments into the control block on the instrument.
            int length = 2;
            WriteControlStructure(SSIControlImage.Image, length);

            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }

            // Polls until the copy finishes; if the instrument stays busy, WaitForNotBusy throws
            // its own timeout exception.
            if (WaitForNotBusy() == true)
            {
                throw new InstrumentBusyException("Timeout occured during InstrumentMemoryBlockCopy of " + (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[sourceBlock.MemoryBlockSpecification.MemoryType] + " to " + (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[destBlock.MemoryBlockSpecification.MemoryType]);
            }
        }

        /// <summary>
        /// Exact, case-sensitive name match against ValidReadWriteBlockNames.
        /// </summary>
        protected bool IsEEPROMReadWriteSupported(string id)
        {
            bool supported = ValidReadWriteBlockNames.Contains(id);
            return supported;
        }

        protected bool IsEEPROMReadWriteSupported(MemoryTypeID id)
        {
            bool supported = ValidReadWriteBlockIDs.Contains(id);
            return supported;
        }

        /// <summary>
        /// Clears the dirty mark for each pair, turning the pair's instrument address back into a
        /// block-relative location by subtracting the block base. A null definition or list does
        /// nothing.
        /// </summary>
        protected virtual void MarkAddressesClean(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition memDefinition, List<AddressValuePair> list)
        {
            if (memDefinition != null && list != null)
            {
                foreach (AddressValuePair pair in list)
                {
                    memDefinition.MarkLocationClean(pair.Address - memDefinition.BaseInstrumentAddress);
                }
            }
        }

        /// <summary>
        /// Selects the channel and the instrument address, issues driver command 3, then reads four
        /// bytes from offset 10 into a fresh buffer; Identify unpacks them.
        /// </summary>
        protected byte[] ReadInstrumentInfo(ulong programmerChannel)
        {
            Programmer.SetActiveChannel(programmerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.SendCommand(3);
            byte[] dataBuffer = new byte[4];
            ProtocolDriver.Read(10, 4, 0, dataBuffer);

            return dataBuffer;
        }

        /// <summary>
        /// Reads length words of a block in chunks and commits each chunk to live memory. For each
        /// chunk it sends a read-target-to-buffer control structure, executes it, waits for idle,
        /// reads the reply from instrument offset 10 into SSIVerifyImage, and stores it at the
        /// running byte offset. When checksum verification applies, the instrument checksum is
        /// fetched before the transfer and compared with a host checksum afterwards.
        /// </summary>
        protected virtual void ReadMemoryRange(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, uint targetAddress, int blockOffset, int length, Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData SSIControl, bool WithVerify)
        {
            int expectedChecksum = 0;

            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
            range.StartAddress = (uint)(blockOffset / 2); // Assumes the MemoryRange is based on words
            range.Length = (uint)length;

            // OTPROM blocks are verified only when the instrument reports EEPROM checksums;
            // SystemError blocks are never verified on read.
            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.OTPROM && (CapabilityFlags & (int)Roxo100Capabilities.EEPROMChecksums) == 0)
            {
                WithVerify = false;
            }

            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.SystemError)
            {
                WithVerify = false;
            }

            // Checksum verification is used only when packet verification is off. While
            // m_PacketVerify is true, reads are not verified at all.
            bool doVerify = WithVerify && !m_PacketVerify;

            if (doVerify)
            {
                expectedChecksum = ReadMemoryRangeChecksum(targetBlock, range);
            }

            int commandSize = 0x8;
            // The chunk size is the smaller of the driver's message limit and
            // MaxBufferLengthInBytes, halved into words for 16-bit blocks. With a 512-byte driver
            // limit and real-time data off, a 600-word read goes out as 256, 256 and 88 words.
            uint bufferBoundry = ProtocolDriver.MaximumMessageLength;

            if (bufferBoundry > MaxBufferLengthInBytes)
            {
                bufferBoundry = MaxBufferLengthInBytes;
            }

            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
            {
                bufferBoundry /= 2;
            }

            // The parent block decides whether word counts double into byte counts, so targetBlock
            // must have a parent.
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData topLevelBlock = targetBlock.ParentBlockData;
            int restoreDataLength = (int)targetBlock.GetRangeLengthInWords(range);
            uint restoreAddress = targetAddress;
            int restoreOffset = blockOffset;

            // Channel and device address are set once for the whole loop; the busy polls read the
            // same channel.
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);

            // Waits for idle before the first chunk, so the first control structure is not written
            // while an earlier command is still running.
            WaitForNotBusy();

            while (restoreDataLength > 0)
            {
                int transferLength = restoreDataLength;

                if (transferLength > (int)bufferBoundry)
                {
                    // SSI_EXEC_BLOCKREAD  - This function reads Xfer_Length words from the targeted memory block at offset TargetAddress and places it in the SSI Buffer.
                    transferLength = (int)bufferBoundry;
                }

                restoreDataLength -= transferLength;

                // A 16-bit parent doubles each chunk into bytes, so the example above moves 512,
                // 512 and 176 bytes, and restoreOffset advances by the same amounts.
                int parentLength = transferLength;

                if (topLevelBlock.MemoryBlockSpecification.BitsPerWord == 16)
                {
                    parentLength = transferLength * 2;
                }

                // populate outgoing message
                SSIControlImage.InitBlockTransfer(
                    targetBlock,
                    Roxo100SlaveCommands.SSI_ExecReadTargetToBuffer,
                    restoreOffset,
                    parentLength);

                // Eight bytes from index 2: the control header without any payload.
                WriteControlStructure(SSIControlImage.Image, commandSize);

                // When a control mirror block is given, header bytes 2 to 9 are copied into it at
                // the same offset, so the host image shows what was sent.
                if (SSIControl != null)
                {
                    SSIControl.SetDataRange(2, SSIControlImage.Image, 2, 8);
                }

                // execute command
                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }

                // SystemError reads get an extra fixed 250 ms pause before the busy poll.
                if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.SystemError)
                {
                    int delaytime = 250;
                    System.Threading.Thread.Sleep(delaytime);
                }

                WaitForNotBusy();

                // Reply data is read into SSIVerifyImage from index 0, so each chunk starts at
                // index 0 there; the mirror copy then places it at offset 10 of the control block.
                ProtocolDriver.Read(0x0A, parentLength, 0x00, SSIVerifyImage.Image);
                if (SSIControl != null)
                {
                    SSIControl.SetDataRange(10, SSIVerifyImage.Image, 0x00, transferLength * 2);
                }
                // commit to live memory
                InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock).SetDataRange(targetBlock, restoreOffset, SSIVerifyImage.Image, 0x00, parentLength);

                restoreAddress += (uint)transferLength;
                restoreOffset += parentLength;
            }

            if (doVerify)
            {
                // The host checksum covers the same word range that was used to fetch the
                // instrument checksum.
                int checksum = CalcMemoryBlockChecksum(targetBlock, range);
                m_log.Info("Roxo300FirmwareProtocol.ReadMemoryRange - Verifying " + targetBlock.MemoryBlockSpecification.MemoryType);
                m_log.Info("Roxo300FirmwareProtocol.ReadMemoryRange - Instrument Checksum : " + expectedChecksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                m_log.Info("Roxo300FirmwareProtocol.ReadMemoryRange - Local Checksum      : " + checksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));

                // A mismatch throws IOIntegrityException with both values; the chunks already
                // stored stay in live memory.
                if (checksum != expectedChecksum)
                {
                    string errorMessage = "Checksum mismatch reading " + targetBlock.MemoryBlockSpecification.MemoryType + " Local = " + checksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture) + " Instrument = " + expectedChecksum.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
                    m_log.Debug(errorMessage);
                    throw new IOIntegrityException(errorMessage);
                }
            }
        }

        /// <summary>
        /// Asks the instrument to checksum a range and returns its 16-bit answer. The start is sent
        /// as a byte offset, and the range length in words travels in SSIBufferAddress. The two
        /// reply bytes are big-endian: {0x12, 0x34} gives 0x1234.
        /// </summary>
        protected int ReadMemoryRangeChecksum(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, MemoryRange range)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);

            int commandSize = 0x8;

            byte[] instrumentChecksumBuffer = new byte[2];

            // Bytes per unit: 1 for 8-bit blocks, 2 otherwise, turning the word start into a byte
            // offset.
            int dataLength = (targetBlock.MemoryBlockSpecification.BitsPerWord == 8) ? 1 : 2;

            int address = (int)targetBlock.GetRangeEffectiveStart(range) * dataLength;

            SSIControlImage.InitBlockTransfer(
                targetBlock,
                Roxo100SlaveCommands.SSI_ExecBlockChecksum,
                address,
                0);

            // Set after InitBlockTransfer, so the range length is the value sent in this field.
            SSIControlImage.SSIBufferAddress = (int)targetBlock.GetRangeLengthInWords(range);

            m_log.Debug(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Checksum Length  = 0x{0:X4}", SSIControlImage.SSIBufferAddress));

            // Waits for idle before writing and again after executing, then reads the two reply
            // bytes from offset 10.
            WaitForNotBusy();
            WriteControlStructure(SSIControlImage.Image, commandSize);

            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
            WaitForNotBusy();

            ProtocolDriver.Read(0xA, 2, 0x0, instrumentChecksumBuffer);

            m_log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[0]: " + instrumentChecksumBuffer[0].ToString("X2", System.Globalization.CultureInfo.InvariantCulture));
            m_log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[1]: " + instrumentChecksumBuffer[1].ToString("X2", System.Globalization.CultureInfo.InvariantCulture));

            int instrumentChecksum = instrumentChecksumBuffer[1] + (instrumentChecksumBuffer[0] * 256);
            return instrumentChecksum;
        }

        /// <summary>
        /// Reads one real-time frame from image offset 394: 34 bytes, or 46 with RealTimeVersion2.
        /// It unpacks into as many result slots as the array holds. Slots 0 to 11 are channel
        /// levels, each raw byte b scaled as (b - 256) * 0.3762875, so 200 gives about -21.07. An
        /// array of 11 or fewer slots throws RealTimeDataInvalidArrayRefException.
        /// </summary>
        protected virtual void ReadRealTimeData(ref double[] result)
        {
            int messageLength = 34;
            if ((CapabilityFlags & (int)Roxo100Capabilities.RealTimeVersion2) != 0)
            {
                messageLength += 12;
            }

            byte[] dataBuffer = new byte[messageLength];
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            // The frame is read into SSIVerifyImage at its own offset and then copied to a
            // zero-based buffer, so frame byte n is image index 394 + n.
            ProtocolDriver.Read(394, messageLength, 394, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 394, dataBuffer, 0, messageLength);

            double[] channelNoiseManagementGainBuffer = new double[8];
            double[] channelInputLevels = new double[12];
            double broadbandInputLevel = 0;

            if (result.Length > 11)
            {
                for (int channelIndex = 0; channelIndex < 12; channelIndex++)
                {
                    result[channelIndex] = ((dataBuffer[channelIndex] - 256) * 0.3762875);
                    channelInputLevels[channelIndex] = Math.Pow(10, (result[channelIndex] / 20));
                }

                // The broadband level comes from image index 416, which is frame byte 22, scaled
                // like the channel levels.
                int microphoneInputLevel = SSIVerifyImage.Image[416] - 256;
                broadbandInputLevel = microphoneInputLevel * 0.3762875;

                //  Channel Gain Control Detector Levels 12-19
                for (int channelIndex = 0; channelIndex < 8; channelIndex++)
                {
                    // Gains come from frame bytes 12 to 19 as b * 0.3762875 - 24, so 64 gives
                    // about 0.08. Below, each level is raised by one gain: level 0 by gain 1,
                    // levels 1 and 2 by gain 2, 3 and 4 by gain 3, and so on up to level 11 with
                    // gain 7. Gain 0 is added to no level.
                    channelNoiseManagementGainBuffer[channelIndex] = (dataBuffer[channelIndex + 12] * 0.3762875) - 24;
                }

                // remove algorithm
                result[0] = result[0] + channelNoiseManagementGainBuffer[1];
                result[1] = result[1] + channelNoiseManagementGainBuffer[2];
                result[2] = result[2] + channelNoiseManagementGainBuffer[2];
                result[3] = result[3] + channelNoiseManagementGainBuffer[3];
                result[4] = result[4] + channelNoiseManagementGainBuffer[3];
                result[5] = result[5] + channelNoiseManagementGainBuffer[4];
                result[6] = result[6] + channelNoiseManagementGainBuffer[4];
                result[7] = result[7] + channelNoiseManagementGainBuffer[5];
                result[8] = result[8] + channelNoiseManagementGainBuffer[5];
                result[9] = result[9] + channelNoiseManagementGainBuffer[6];
                result[10] = result[10] + channelNoiseManagementGainBuffer[6];
                result[11] = result[11] + channelNoiseManagementGainBuffer[7];
            }
            else
            {
                throw new RealTimeDataInvalidArrayRefException("Roxo300FirmwareProtocol.SendCommand: Invalid Array Reference passed.");
            }

            // The optional slots below are filled only when the array reaches them. A 41-slot
            // array receives levels, broadband, expansion flags, mode, detector flags, noise
            // management gains in 25 to 32 and channel gains in 33 to 40. With 53 slots, detector
            // levels fill 41 to 52; with 55, two more flags fill 53 and 54.
            if (result.Length > 40)
            {
                for (int i = 0; i < 8; ++i)
                {
                    result[33 + i] = channelNoiseManagementGainBuffer[i]; // Hi Channel Gain Control
                }
            }

            if (result.Length > 12)
            {
                result[12] = broadbandInputLevel;
            }

            if (result.Length > 20)
            {
                // Expansion bits are read lowest first into slots 13 to 20; a set bit gives 0.0
                // and a clear bit 1.0. Byte 0b00000101 gives 0, 1, 0, 1, 1, 1, 1, 1.
                int expansionByte = dataBuffer[21];
                for (int i = 0; i < 8; ++i)
                {
                    if ((expansionByte & 1) == 1)
                    {
                        result[13 + i] = 0.0;
                    }
                    else
                    {
                        result[13 + i] = 1.0;
                    }
                    expansionByte >>= 1;
                }
            }

            if (result.Length > 21)
            {
                int ddmValue = dataBuffer[23];
                // Byte 23 divided by 127, so 127 gives 1.0 and 0 gives 0.0.
                result[21] = ddmValue / 127.0;
            }

            if (result.Length > 24)
            {
                // Bits 0 to 2 of byte 25 go to slots 22 to 24, and here a set bit means 1.0, the
                // opposite sense from the expansion flags.
                int detectorFlags = dataBuffer[25];
                for (int i = 0; i < 3; ++i)
                {
                    if ((detectorFlags & 1) == 1)
                    {
                        result[22 + i] = 1.0;
                    }
                    else
                    {
                        result[22 + i] = 0.0;
                    }
                    detectorFlags >>= 1;
                }
            }

            // Noise Management Gain 26-33
            if (result.Length > 32)
            {
                for (int i = 0; i < 8; i++)
                {
                    // These use 255 and 0.375 instead of 256 and 0.3762875: byte 255 gives 0 and
                    // byte 247 gives -3.0.
                    result[25 + i] = (dataBuffer[i + 26] - 255) * 0.375;
                }
            }

            //  Channel Gain Control Detector Levels 34-45
            if (result.Length > 52)
            {
                for (int i = 0; i < 12; i++)
                {
                    // Bytes 34 to 45 lie beyond the 34-byte frame; they are present only in the
                    // 46-byte frame read with RealTimeVersion2.
                    double level = ((dataBuffer[i + 34] - 255) * 0.375);
                    result[41 + i] = level;
                }
            }

            if (result.Length > 54)
            {
                // Bits 3 and 4 of the same detector byte feed slots 53 and 54, at index 50 + i.
                int detectorFlags = dataBuffer[25];
                for (int i = 3; i < 5; i++)
                {
                    int mask = 1 << i;

                    if ((detectorFlags & mask) != 0)
                    {
                        result[50 + i] = 1.0;
                    }
                    else
                    {
                        result[50 + i] = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// Reads 34 bytes at image offset 138 and converts the first 12 into levels with (b - 256)
        /// * 0.3762875. Unlike ReadRealTimeData it adds no gains. An array of 11 or fewer slots
        /// throws before any bus traffic.
        /// </summary>
        protected virtual void ReadRealTimeChannelLevels(ref double[] result)
        {
            if (result.Length > 11)
            {
                int messageLength = 34;

                byte[] dataBuffer = new byte[messageLength];
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                // Offset 138 is a separate area from the frame at 394 used by the other real-time
                // readers.
                ProtocolDriver.Read(138, messageLength, 138, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 138, dataBuffer, 0, messageLength);

                double[] noiseManagementGainBuffer = new double[8];

                for (int i = 0; i < 12; i++)
                {
                    result[i] = (dataBuffer[i] - 256) * 0.3762875;
                }
            }
            else
            {
                throw new RealTimeDataInvalidArrayRefException("Roxo300FirmwareProtocol.ReadRealTimeChannelLevels: Invalid Array Reference passed.");
            }
        }

        /// <summary>
        /// Reads 20 bytes at 394: twelve output levels at 394 to 405, scaled (b - 256) * 0.375,
        /// then eight gains at 406 to 413, scaled b * 0.3762875 - 24. The gains are added to the
        /// levels with the same pairing as ReadRealTimeData. The read happens first, and an array
        /// of 11 or fewer slots is left unchanged without an exception.
        /// </summary>
        protected virtual void ReadRealTimeOutputLevels(ref double[] result)
        {
            int messageLength = 20;

            int dataOffset = 394;
            int noiseManagementGainOffset = 406;

            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.Read(dataOffset, messageLength, dataOffset, SSIVerifyImage.Image);

            if (result.Length > 11)
            {
                double[] ChannelNoiseManagementGainBuffer = new double[8];
                for (int i = 0; i < 12; i++)
                {
                    result[i] = (SSIVerifyImage.Image[dataOffset + i] - 256) * 0.375;
                }

                for (int i = 0; i < 8; i++)
                {
                    ChannelNoiseManagementGainBuffer[i] = (SSIVerifyImage.Image[noiseManagementGainOffset + i] * 0.375) - 24;
                }

                // remove algorithm
                result[0] = result[0] + ChannelNoiseManagementGainBuffer[1];
                result[1] = result[1] + ChannelNoiseManagementGainBuffer[2];
                result[2] = result[2] + ChannelNoiseManagementGainBuffer[2];
                result[3] = result[3] + ChannelNoiseManagementGainBuffer[3];
                result[4] = result[4] + ChannelNoiseManagementGainBuffer[3];
                result[5] = result[5] + ChannelNoiseManagementGainBuffer[4];
                result[6] = result[6] + ChannelNoiseManagementGainBuffer[4];
                result[7] = result[7] + ChannelNoiseManagementGainBuffer[5];
                result[8] = result[8] + ChannelNoiseManagementGainBuffer[5];
                result[9] = result[9] + ChannelNoiseManagementGainBuffer[6];
                result[10] = result[10] + ChannelNoiseManagementGainBuffer[6];
                result[11] = result[11] + ChannelNoiseManagementGainBuffer[7];
            }
        }

        /// <summary>
        /// Reads the two bytes at 414 to 415 and unpacks the bits of the second one, lowest first,
        /// into eight flags: a set bit gives 0.0 and a clear bit 1.0. Image index 415 is frame byte
        /// 21 of ReadRealTimeData. Arrays under 8 slots are left unchanged.
        /// </summary>
        protected virtual void ReadRealTimeExpansionActive(ref double[] result)
        {
            int messageLength = 2;

            int dataOffset = 414;

            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.Read(dataOffset, messageLength, dataOffset, SSIVerifyImage.Image);

            if (result.Length > 7)
            {
                int expansionByte = SSIVerifyImage.Image[dataOffset + 1];
                for (int i = 0; i < 8; i++)
                {
                    if ((expansionByte & 1) == 1)
                    {
                        result[i] = 0.0;
                    }
                    else
                    {
                        result[i] = 1.0;
                    }
                    expansionByte >>= 1;
                }
            }
        }

        /// <summary>
        /// Eight gains from 420 to 427, each (b - 255) * 0.3762875, so 255 reads as 0; these are
        /// frame bytes 26 to 33.
        /// </summary>
        protected virtual void ReadRealTimeEnvironmentalAdaptGains(ref double[] result)
        {
            int messageLength = 8;

            int dataOffset = 420;

            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.Read(dataOffset, messageLength, dataOffset, SSIVerifyImage.Image);

            if (result.Length > 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    result[i] = (SSIVerifyImage.Image[dataOffset + i] - 255) * 0.3762875;
                }
            }
        }

        /// <summary>
        /// Uses the second byte of 418 to 419 (frame byte 25), bits 0 to 2, where a set bit gives
        /// 1.0. Arrays under three slots are left unchanged.
        /// </summary>
        protected virtual void ReadRealTimeEnvironmentalDetectFlags(ref double[] result)
        {
            int messageLength = 2;

            int dataOffset = 418;

            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.Read(dataOffset, messageLength, dataOffset, SSIVerifyImage.Image);

            if (result.Length > 2)
            {
                int detectorFlags = SSIVerifyImage.Image[dataOffset + 1];
                for (int i = 0; i < 3; i++)
                {
                    if ((detectorFlags & 1) == 1)
                    {
                        result[i] = 1.0;
                    }
                    else
                    {
                        result[i] = 0.0;
                    }
                    detectorFlags >>= 1;
                }
            }
        }

        /// <summary>
        /// Uses the second byte of the pair at 416, divided by 127, for slot 0.
        /// </summary>
        protected virtual void ReadRealTimeDynamicDirectionalMode(ref double[] result)
        {
            int messageLength = 2;

            int dataOffset = 416;

            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.Read(dataOffset, messageLength, dataOffset, SSIVerifyImage.Image);

            if (result.Length > 0)
            {
                int ddmValue = SSIVerifyImage.Image[dataOffset + 1];
                result[0] = ddmValue / 127.0;
            }
        }

        /// <summary>
        /// Uses the first byte of the same pair at 416 as the broadband level, scaled (b - 256) *
        /// 0.3762875.
        /// </summary>
        protected virtual void ReadRealTimeBroadbandInputPower(ref double[] result)
        {
            int messageLength = 2;

            int dataOffset = 416;

            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.Read(dataOffset, messageLength, dataOffset, SSIVerifyImage.Image);

            if (result.Length > 0)
            {
                int broadbandInputLevel = SSIVerifyImage.Image[dataOffset] - 256;
                result[0] = (broadbandInputLevel * 0.3762875);
            }
        }

        /// <summary>
        /// Eight channel gains from 406 to 413, scaled b * 0.3762875 - 24; these are the bytes
        /// ReadRealTimeData reads as frame 12 to 19.
        /// </summary>
        protected virtual void ReadRealTimeChannelGain(ref double[] result)
        {
            int messageLength = 8;

            int dataOffset = 406;

            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            ProtocolDriver.Read(dataOffset, messageLength, dataOffset, SSIVerifyImage.Image);

            if (result.Length > 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    result[i] = ((SSIVerifyImage.Image[dataOffset + i] * 0.3762875) - 24);
                }
            }
        }

        /// <summary>
        /// Reads the SSI capabilities of the instrument.
        /// </summary>
        protected virtual void ReadSSICapabilites(ulong programmerChannel)
        {
            // Sends the get-capabilities command with four cleared payload bytes: indexes 10 to
            // 13, length 0x0c counted from index 2. It executes the command unless auto-execute is
            // on, waits for idle, and reads four reply bytes from offset 10.
            Programmer.SetActiveChannel(programmerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);

            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecGetCapabilites;
            SSIControlImage.DSPVector = 0x00;
            SSIControlImage.Image[10] = 0x00;
            SSIControlImage.Image[11] = 0x00;
            SSIControlImage.Image[12] = 0x00;
            SSIControlImage.Image[13] = 0x00;
            WriteControlStructure(SSIControlImage.Image, 0x0c);
            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2);
            }

            byte[] dataBuffer = new byte[4];
            WaitForNotBusy();
            ProtocolDriver.Read(10, 4, 0, dataBuffer);

            // The reply holds two big-endian 16-bit halves, low half first: bytes {0x01, 0x02,
            // 0x03, 0x04} give 0x03040102.
            m_CapabilityFlags = dataBuffer[1] + (dataBuffer[0] * 256) + (dataBuffer[3] * 65536) + (dataBuffer[2] * 16777216);

            // Nonzero flags rebuild all four valid lists from scratch: a fixed core of reboot,
            // feedback-canceller initialisation, DSP reset and busy status, plus one group per set
            // capability bit. Some groups repeat entries, such as GetChannelLevels and
            // PulsedSineGen; lookups use Contains, so the repeats change nothing.
            if (m_CapabilityFlags != 0)
            {
                m_log.Info("Roxo300FirmwareProtocol.ReadSSICapabilites " + programmerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));

                List<PecsFirmwareCommand> pecsList = new List<PecsFirmwareCommand>();
                List<FirmwareCommand> commandList = new List<FirmwareCommand>();
                List<FirmwareStatusFlag> flagList = new List<FirmwareStatusFlag>();
                List<FirmwareMeasurement> measurementList = new List<FirmwareMeasurement>();

                commandList.Add(FirmwareCommand.RebootInstrument);
                commandList.Add(FirmwareCommand.InitializeFeedbackCanceller);
                pecsList.Add(PecsFirmwareCommand.ResetDSP);
                flagList.Add(FirmwareStatusFlag.BusyStatus);

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.RefreshMemory) != 0)
                {
                    m_log.Info(Roxo100Capabilities.RefreshMemory.ToString() + " detected.");

                    commandList.Add(FirmwareCommand.RefreshActive);
                    commandList.Add(FirmwareCommand.ActivatePreset);
                    pecsList.Add(PecsFirmwareCommand.RefreshActive);
                    pecsList.Add(PecsFirmwareCommand.ActivatePreset1);
                    pecsList.Add(PecsFirmwareCommand.ActivatePreset2);
                    pecsList.Add(PecsFirmwareCommand.ActivatePreset3);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.ToggleSine) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleSine.ToString() + " detected.");

                    commandList.Add(FirmwareCommand.EnableSineGenerator);
                    commandList.Add(FirmwareCommand.IsSineGeneratorEnabled);
                    flagList.Add(FirmwareStatusFlag.SineGeneratorStatus);
                    pecsList.Add(PecsFirmwareCommand.ToggleSineGen);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.ToggleNoise) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleNoise.ToString() + " detected.");

                    commandList.Add(FirmwareCommand.EnableNoiseGen);
                    flagList.Add(FirmwareStatusFlag.NoiseGeneratorStatus);
                    pecsList.Add(PecsFirmwareCommand.ToggleNoiseGen);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.SetVolume) != 0)
                {
                    m_log.Info(Roxo100Capabilities.SetVolume.ToString() + " detected.");

                    commandList.Add(FirmwareCommand.SetVolumeControlGain);
                    pecsList.Add(PecsFirmwareCommand.SetVCGain);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.GetVolume) != 0)
                {
                    m_log.Info(Roxo100Capabilities.GetVolume.ToString() + " detected.");

                    pecsList.Add(PecsFirmwareCommand.GetVCGain);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.EnableOutput) != 0)
                {
                    m_log.Info(Roxo100Capabilities.EnableOutput.ToString() + " detected.");

                    commandList.Add(FirmwareCommand.MuteOutput);
                    flagList.Add(FirmwareStatusFlag.MuteStatus);
                    pecsList.Add(PecsFirmwareCommand.EnableOutput);
                    pecsList.Add(PecsFirmwareCommand.MuteOutput);
                }

                // Real-time streaming unlocks the measurement set and every real-time reader that
                // SendCommand with a double array dispatches, except GetGainVector.
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.RealTimeStreaming) != 0)
                {
                    m_log.Info(Roxo100Capabilities.RealTimeStreaming.ToString() + " detected.");

                    measurementList.Add(FirmwareMeasurement.RealTimeData);
                    flagList.Add(FirmwareStatusFlag.RealTimeDataActive);
                    pecsList.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                    pecsList.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                    pecsList.Add(PecsFirmwareCommand.GetRealTimeData);

                    measurementList.Add(FirmwareMeasurement.GetChannelLevels);
                    measurementList.Add(FirmwareMeasurement.ChannelNoiseManagementGains);
                    measurementList.Add(FirmwareMeasurement.GetGainVector);
                    measurementList.Add(FirmwareMeasurement.ChannelOutputLevels);
                    measurementList.Add(FirmwareMeasurement.GetVCGain);
                    measurementList.Add(FirmwareMeasurement.ExpansionActiveFlags);
                    measurementList.Add(FirmwareMeasurement.EnvironmentDetectFlags);
                    measurementList.Add(FirmwareMeasurement.BroadbandPower);

                    pecsList.Add(PecsFirmwareCommand.GetChannelLevels);
                    pecsList.Add(PecsFirmwareCommand.GetBroadbandInputLevel);
                    pecsList.Add(PecsFirmwareCommand.GetOutputLevels);
                    pecsList.Add(PecsFirmwareCommand.GetEnvironmentalAdaptGains);
                    pecsList.Add(PecsFirmwareCommand.GetExpansionFlags);
                    pecsList.Add(PecsFirmwareCommand.GetEnvironmentalDetectFlags);
                    pecsList.Add(PecsFirmwareCommand.GetDynamicDirectionalMode);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.PulseTones) != 0)
                {
                    m_log.Info(Roxo100Capabilities.PulseTones.ToString() + " detected.");

                    commandList.Add(FirmwareCommand.PulsedSineGen);
                    commandList.Add(FirmwareCommand.StopTone);
                    pecsList.Add(PecsFirmwareCommand.PulsedSineGen);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.ReadAllFLM) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ReadAllFLM.ToString() + " detected.");
                    measurementList.Add(FirmwareMeasurement.GetChannelLevels);
                    commandList.Add(FirmwareCommand.PulsedSineGen);
                    pecsList.Add(PecsFirmwareCommand.GetChannelLevels);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.BlockChecksum) != 0)
                {
                    m_log.Info(Roxo100Capabilities.BlockChecksum.ToString() + " detected.");
                    // Here the capability read switches both writes and reads from packet
                    // read-back to block checksums.
                    m_PacketVerify = false;
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.DSPEnable) != 0)
                {
                    m_log.Info(Roxo100Capabilities.DSPEnable.ToString() + " detected.");
                    pecsList.Add(PecsFirmwareCommand.StartDSP);
                    pecsList.Add(PecsFirmwareCommand.StopDSP);
                    flagList.Add(FirmwareStatusFlag.DSPEnabled);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.CallSubProgram) != 0)
                {
                    m_log.Info(Roxo100Capabilities.CallSubProgram.ToString() + " detected.");
                    commandList.Add(FirmwareCommand.CallSubProgram);
                    pecsList.Add(PecsFirmwareCommand.CallSubProgram);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.VerifyEEPROM) != 0)
                {
                    m_log.Info(Roxo100Capabilities.VerifyEEPROM.ToString() + " detected.");
                    pecsList.Add(PecsFirmwareCommand.VerifyEEPROM);
                    flagList.Add(FirmwareStatusFlag.EEPROMBootable);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.ToggleUI) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ToggleUI.ToString() + " detected.");
                    commandList.Add(FirmwareCommand.EnableUserInterface);
                    pecsList.Add(PecsFirmwareCommand.ToggleUIEnable);
                }

                // The same bit steers the EEPROM commit route in the Write overloads.
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.ReadWriteMemory) != 0)
                {
                    m_log.Info(Roxo100Capabilities.ReadWriteMemory.ToString() + " detected.");
                    pecsList.Add(PecsFirmwareCommand.RestorePrograms);
                    commandList.Add(FirmwareCommand.RestoreSettings);
                    commandList.Add(FirmwareCommand.SaveSettings);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.CaptureSpectrum) != 0)
                {
                    m_log.Info(Roxo100Capabilities.CaptureSpectrum.ToString() + " detected.");
                    pecsList.Add(PecsFirmwareCommand.GetInputSpectrum);
                }

                // Support the Datalog on an Instrument.
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.DataLogSupport) != 0)
                {
                    m_log.Info(Roxo100Capabilities.DataLogSupport.ToString() + " detected.");
                    pecsList.Add(PecsFirmwareCommand.EnableDataLog);
                    pecsList.Add(PecsFirmwareCommand.DisableDataLog);
                    pecsList.Add(PecsFirmwareCommand.ResetDataLog);
                    commandList.Add(FirmwareCommand.EnableDataLog);
                    commandList.Add(FirmwareCommand.ResetDataLog);
                }

                // Support the ability to abort the feedback canceller initialization.
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.FBCAbortSupport) != 0)
                {
                    m_log.Info(Roxo100Capabilities.FBCAbortSupport.ToString() + " detected.");
                    commandList.Add(FirmwareCommand.AbortFBCInitialization);
                }

                // Support the ability to reset the feedback canceller initialization.
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.FBCResetSupport) != 0)
                {
                    m_log.Info(Roxo100Capabilities.FBCResetSupport.ToString() + " detected.");
                    commandList.Add(FirmwareCommand.ResetFBCInitialization);
                }

                if ((m_CapabilityFlags & (int)Roxo100Capabilities.CustomToneSeq) != 0)
                {
                    commandList.Add(FirmwareCommand.StartCustomToneSequence);
                    commandList.Add(FirmwareCommand.StopCustomToneSequence);
                }

                // Suppport HCGPeakLevel
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.RealTimeVersion2) != 0)
                {
                    measurementList.Add(FirmwareMeasurement.BroadbandOutputPower);
                }

                // Suppport LCGPeakLevel
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.RealEarMeasurement) != 0)
                {
                    measurementList.Add(FirmwareMeasurement.RealEarMeasurement);
                }

                // Support SelfDiagnostics
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.SelfDiagnostics) != 0)
                {
                    commandList.Add(FirmwareCommand.SelfDiagnosticsInit);
                    commandList.Add(FirmwareCommand.SelfDiagnosticsTest);
                    pecsList.Add(PecsFirmwareCommand.SelfDiagnosticsInit);
                    pecsList.Add(PecsFirmwareCommand.SelfDiagnosticsTest);
                }

                // Support SpectraModule Bts Boot
                if ((m_CapabilityFlags & (int)Roxo100Capabilities.EventDemo) != 0)
                {
                    commandList.Add(FirmwareCommand.LoadSpectraModule);
                    pecsList.Add(PecsFirmwareCommand.SAVE_BTS_BOOT_IMAGE);
                }

                // The lists are swapped in only after they are complete.
                ValidPECSCommands = pecsList;
                ValidCommands = commandList;
                ValidStatusFlags = flagList;
                ValidMeasurements = measurementList;
            }
            else
            {
                // With zero flags the previous lists stay in place, and only the capability word
                // changes.
                m_CapabilityFlags = 512; // Default to RefreshMemory capability.
            }
        }

        /// <summary>
        /// Issues the radio get-capabilities command, waiting for idle before and after it, then
        /// reads two reply bytes from offset 10 as a big-endian value: {0x01, 0x80} gives 0x0180.
        /// </summary>
        protected virtual void ReadRFCapabilities()
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();

            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.DSPVector = (int)RadioCommand.RF_GetCapabilities;
            int length = 2;
            WriteControlStructure(SSIControlImage.Image, length);
            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
            WaitForNotBusy();

            length = 2;
            byte[] dataBuffer = new byte[length];
            ProtocolDriver.Read(10, length, 10, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 10, dataBuffer, 0, length);
            _RadioCommandCapabilities = (Convert.ToInt32(dataBuffer[0]) << 8) + Convert.ToInt32(dataBuffer[1]);
        }

        /// <summary>
        /// Reads register bytes directly from the device address in the block's specification,
        /// starting at base plus start. The buffer is block-sized and filled from index start, so
        /// start plus length must stay inside the block. The same span is then stored in live
        /// memory at the same offset.
        /// </summary>
        protected void ReadSURFRegisters(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, int start, int length)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(Convert.ToInt32(targetBlock.MemoryBlockSpecification.DeviceAddress));
            int readAddress = Convert.ToInt32(targetBlock.MemoryBlockSpecification.BaseInstrumentAddress) + start;

            byte[] buffer = new byte[targetBlock.Length];
            ProtocolDriver.Read(readAddress, length, start, buffer);

            InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock).SetDataRange(targetBlock, start, buffer, start, length);
        }

        /// <summary>
        /// Asks the instrument to write one area to EEPROM itself: the area's type code rides in
        /// DSPVector next to the read/write EEPROM command, and the method then polls until idle. A
        /// missing handle throws InstrumentHandleNullException, which is checked first; a type code
        /// of -1 throws MemoryTypeIDInvalidException.
        /// </summary>
        protected void SendEEPROMWriteCommand(string id)
        {
            int type = (int)GetTypeCodeForMemoryType(id);

            if (type != -1 && InstrumentHandle != null)
            {
                int command = (int)Roxo100SlaveCommands.SSI_ExecReadWriteEEPROMBlock;
                int data = (int)type;

                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                SSIControlImage.SlaveCommand = command;
                SSIControlImage.DSPVector = data;
                int length = 2;
                WriteControlStructure(SSIControlImage.Image, length);
                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }

                if (WaitForNotBusy() == true)
                {
                    throw new InstrumentBusyException("Timeout occured during SendEEPROMWriteCommand for " + (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[id]);
                }
            }
            else
            {
                if (InstrumentHandle == null)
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
        /// MemoryTypeID twin of the string overload above.
        /// </summary>
        protected void SendEEPROMWriteCommand(MemoryTypeID id)
        {
            int type = (int)GetTypeCodeForMemoryType(id);

            if (type != -1 && InstrumentHandle != null)
            {
                int command = (int)Roxo100SlaveCommands.SSI_ExecReadWriteEEPROMBlock;
                int data = (int)type;

                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                SSIControlImage.SlaveCommand = command;
                SSIControlImage.DSPVector = data;
                int length = 2;
                WriteControlStructure(SSIControlImage.Image, length);
                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2);
                }

                if (WaitForNotBusy() == true)
                {
                    throw new InstrumentBusyException("Timeout occured during SendEEPROMWriteCommand for " + (string)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.EnumToStringMap[id]);
                }
            }
            else
            {
                if (InstrumentHandle == null)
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
        /// Assumes capabilities without asking the instrument: it switches to checksum
        /// verification, presets the capability word and installs fixed lists. Unlike
        /// ReadSSICapabilites, it adds no noise generator, input spectrum or self-diagnostics
        /// entries and only two measurements.
        /// </summary>
        protected void SetMaxCapabilities()
        {
            m_PacketVerify = false;
            m_CapabilityFlags = 0xFF7FF; // Preset all the known things.

            List<PecsFirmwareCommand> pecsList = new List<PecsFirmwareCommand>();
            pecsList.Add(PecsFirmwareCommand.ResetDSP);
            pecsList.Add(PecsFirmwareCommand.RefreshActive);
            pecsList.Add(PecsFirmwareCommand.ActivatePreset1);
            pecsList.Add(PecsFirmwareCommand.ActivatePreset2);
            pecsList.Add(PecsFirmwareCommand.ActivatePreset3);
            pecsList.Add(PecsFirmwareCommand.ToggleSineGen);
            pecsList.Add(PecsFirmwareCommand.SetVCGain);
            pecsList.Add(PecsFirmwareCommand.GetVCGain);
            pecsList.Add(PecsFirmwareCommand.EnableOutput);
            pecsList.Add(PecsFirmwareCommand.MuteOutput);
            pecsList.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
            pecsList.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
            pecsList.Add(PecsFirmwareCommand.GetRealTimeData);
            pecsList.Add(PecsFirmwareCommand.PulsedSineGen);
            pecsList.Add(PecsFirmwareCommand.GetChannelLevels);
            pecsList.Add(PecsFirmwareCommand.StartDSP);
            pecsList.Add(PecsFirmwareCommand.StopDSP);
            pecsList.Add(PecsFirmwareCommand.CallSubProgram);
            pecsList.Add(PecsFirmwareCommand.VerifyEEPROM);
            pecsList.Add(PecsFirmwareCommand.ToggleUIEnable);
            pecsList.Add(PecsFirmwareCommand.RestorePrograms);
            pecsList.Add(PecsFirmwareCommand.EnableDataLog);
            pecsList.Add(PecsFirmwareCommand.DisableDataLog);
            pecsList.Add(PecsFirmwareCommand.ResetDataLog);

            List<FirmwareCommand> commandList = new List<FirmwareCommand>();
            commandList.Add(FirmwareCommand.RebootInstrument);
            commandList.Add(FirmwareCommand.InitializeFeedbackCanceller);
            commandList.Add(FirmwareCommand.AbortFBCInitialization);
            commandList.Add(FirmwareCommand.RefreshActive);
            commandList.Add(FirmwareCommand.ActivatePreset);
            commandList.Add(FirmwareCommand.EnableSineGenerator);
            commandList.Add(FirmwareCommand.IsSineGeneratorEnabled);
            commandList.Add(FirmwareCommand.SetVolumeControlGain);
            commandList.Add(FirmwareCommand.MuteOutput);
            commandList.Add(FirmwareCommand.PulsedSineGen);
            commandList.Add(FirmwareCommand.StopTone);
            commandList.Add(FirmwareCommand.PulsedSineGen);
            commandList.Add(FirmwareCommand.CallSubProgram);
            commandList.Add(FirmwareCommand.EnableUserInterface);
            commandList.Add(FirmwareCommand.RestoreSettings);
            commandList.Add(FirmwareCommand.SaveSettings);
            commandList.Add(FirmwareCommand.EnableDataLog);
            commandList.Add(FirmwareCommand.ResetDataLog);

            List<FirmwareStatusFlag> statusList = new List<FirmwareStatusFlag>();
            statusList.Add(FirmwareStatusFlag.BusyStatus);
            statusList.Add(FirmwareStatusFlag.SineGeneratorStatus);
            statusList.Add(FirmwareStatusFlag.MuteStatus);
            statusList.Add(FirmwareStatusFlag.RealTimeDataActive);
            statusList.Add(FirmwareStatusFlag.DSPEnabled);
            statusList.Add(FirmwareStatusFlag.EEPROMBootable);

            List<FirmwareMeasurement> measurementList = new List<FirmwareMeasurement>();
            measurementList.Add(FirmwareMeasurement.RealTimeData);
            measurementList.Add(FirmwareMeasurement.GetChannelLevels);

            ValidPECSCommands = pecsList;
            ValidCommands = commandList;
            ValidStatusFlags = statusList;
            ValidMeasurements = measurementList;
        }

        /// <summary>
        /// Waits for idle, then sends a two-byte command made of slave command and vector, and
        /// executes it. It does not wait for completion, so callers that need the result poll
        /// afterwards.
        /// </summary>
        protected virtual void SendSlaveCommand(int commandCode, int dspVector)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();

            SSIControlImage.SlaveCommand = commandCode;
            SSIControlImage.DSPVector = dspVector;
            int length = 2;
            WriteControlStructure(SSIControlImage.Image, length); // Only need two bytes to make the command work.

            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
        }

        /// <summary>
        /// Like SendSlaveCommand, with one data value placed in TargetMemorySpec and sent as a
        /// three-byte structure.
        /// </summary>
        protected virtual void SendSlaveCommandWithData(int commandCode, int dspVector, int data)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();

            SSIControlImage.SlaveCommand = commandCode;
            SSIControlImage.DSPVector = dspVector;
            SSIControlImage.TargetMemorySpec = data;
            int length = 3;
            WriteControlStructure(SSIControlImage.Image, length);

            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
        }

        /// <summary>
        /// Always refreshes from the instrument before decoding, unlike CheckLastStatus.
        /// </summary>
        protected virtual bool TestStatus(InstrumentStatus statusType)
        {
            // Update A Status Register.
            UpdateStatus();
            return CheckLastStatus(statusType);
        }

        /// <summary>
        /// Reads the two-byte status word. It sets the instrument device address but not the
        /// channel, so callers select the channel first, and any poll leaves the instrument address
        /// selected. Bytes {0x81, 0x04} give 0x8104 and turn auto-execute on, because bit 0x04 of
        /// the low byte is the AutoExecuteEnabled bit that CheckLastStatus tests.
        /// </summary>
        protected virtual void UpdateStatus()
        {
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);

            // Request the PECS2 command be executed.
            ProtocolDriver.SendCommand(4);

            // Create a receive buffer for the 2 byte payload
            byte[] dataBuffer = new byte[2];

            // Receive the status information.
            ProtocolDriver.ReadMore(2, 0, dataBuffer);

            // Evalulate the status
            LatestStatus = ((dataBuffer[0] << 8) | (dataBuffer[1]));

            m_AutoExecuteEnabled = (dataBuffer[1] & 0x04) != 0;
        }

        /// <summary>
        /// Compares the sent image with the read-back image from index 2 for messageLengthinBytes
        /// bytes, starting one byte later when auto-execute is on. A length of 10 compares indexes
        /// 2 to 11, or 3 to 11 with auto-execute. The first mismatch is logged and thrown as
        /// IOIntegrityException naming its index; otherwise it returns true.
        /// </summary>
        protected bool VerifySSIControlData(int messageLengthinBytes)
        {
            bool equalData = true;
            int index = 0x02;
            int maxIndex = index + messageLengthinBytes;

            if (m_AutoExecuteEnabled)
            {
                index++;
            }

            for (; index < maxIndex; index++)
            {
                if (SSIControlImage.Image[index] != SSIVerifyImage.Image[index])
                {
                    equalData = false;
                    break;
                }
            }

            if (!equalData)
            {
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Write - Packet Verification Failed at offset {0}. ", index);

                m_log.Error(message);
                throw new IOIntegrityException(message);
            }

            return equalData;
        }

        /// <summary>
        /// Polls the status word until the busy bit clears, sleeping 20 ms between polls. The 200th
        /// consecutive busy reading throws InstrumentBusyException, after roughly 4 s of sleeping
        /// plus poll time. A normal exit returns the final busy reading, which is false.
        /// </summary>
        protected override bool WaitForNotBusy()
        {
            int timeout = 200;
            bool busy = true;
            while ((busy = TestStatus(InstrumentStatus.BusyStatus)) == true)
            {
                timeout--;

                if (timeout <= 0)
                {
                    InstrumentBusyException ex = new InstrumentBusyException("Roxo300FirmwareProtocol: Timeout waiting for command completion.");
                    throw ex;
                }
                Thread.Sleep(20);
            }

            return busy;
        }

        /// <summary>
        /// Writes one block of a collection without commit. A block at _SURFAddress is written
        /// whole as registers. A block at _InstrumentAddress uses the strategy-based write, or the
        /// whole-block write when forceWrite is set. A block at any other device address is looked
        /// up but not written.
        /// </summary>
        protected void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, bool verify, bool forceWrite)
        {
            InstrumentHandle = instrumentHandle;
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - verify flag: " + verify.ToString());

            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock = memCollection.CreateOrFind(memtype);

            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype.ToString());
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
                    this.Write(targetBlock, liveMemoryBanks, verify);
                }
                else
                {
                    this.WriteBlockForced(targetBlock, liveMemoryBanks, verify);
                }
            }
        }

        /// <summary>
        /// Name-keyed twin that takes the live banks from the current handle instead of as an
        /// argument.
        /// </summary>
        protected void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, bool verify, bool forceWrite)
        {
            InstrumentHandle = instrumentHandle;
            m_log.Info("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Info("Write - MemTypeId to be written to: " + memtype.ToString());
            m_log.Info("Write - verify flag: " + verify.ToString());

            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition targetBlock = memCollection.Find(memtype);

            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException("Roxo100Firmware Protocol:Write() Target Memory Block not found - " + memtype.ToString());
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
                    this.Write(targetBlock, InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock), verify);
                }
                else
                {
                    this.WriteBlockForced(targetBlock, InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock), verify);
                }

            }
        }

        /// <summary>
        /// Chooses how to write a block. SmallestRange writes one covering range. AllModifiedRanges
        /// writes and verifies each modified range itself. SpecificLocations sends single
        /// address/value pairs when the SetParameters capability exists, and otherwise falls back
        /// to SmallestRange. Only the smallest-range paths leave a range for the checksum step
        /// below.
        /// </summary>
        protected virtual void Write(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            WriteStrategy Strategy = EvaluateWriteStrategy(targetBlock, liveMemoryBanks);
            MemoryRange range = null;

            switch (Strategy)
            {
                case WriteStrategy.SmallestRange:
                    range = WriteSmallestRange(targetBlock, liveMemoryBanks);
                    break;
                case WriteStrategy.AllModifiedRanges:
                    WriteAllModifiedRanges(verify, targetBlock, liveMemoryBanks);
                    break;
                case WriteStrategy.SpecificLocations:
                    if ((CapabilityFlags & (int)Roxo100Capabilities.SetParameters) != 0)
                    {
                        WriteSpecificAddresses(verify, targetBlock, liveMemoryBanks);
                    }
                    else
                    {
                        range = WriteSmallestRange(targetBlock, liveMemoryBanks);
                    }
                    break;
            }

            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.SystemError)
            {
                verify = false;      // skip verification of SysErr block because SSI_EXEC_WRITE not supported for this block group.
            }

            // Checksum verification runs only with packet verification off, and for OTPROM only
            // when the instrument reports EEPROM checksums. A missing or zero-length range skips
            // it.
            if (verify && !m_PacketVerify
                && (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.OTPROM
                    || (CapabilityFlags & (int)Roxo100Capabilities.EEPROMChecksums) != 0))
            {
                if (range != null && range.Length > 0)
                {
                    VerifyMemoryRangeChecksum(targetBlock, range, true);
                }
            }

            // Afterwards the whole block, not just the part written, is recorded in the live state
            // with the flag false.
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, targetBlock.Length, false);
        }

        /// <summary>
        /// Writes each modified range from the live banks in turn and verifies its checksum
        /// straight after when verification applies. A failed check throws before later ranges are
        /// written.
        /// </summary>
        protected void WriteAllModifiedRanges(bool verify, Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            List<MemoryRange> ranges = liveMemoryBanks.FindModifiedRanges(targetBlock);

            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.SystemError)
            {
                verify = false;      // skip verification of SysErr block because SSI_EXEC_WRITE not supported for this block group.
            }

            bool doVerify = verify && !m_PacketVerify
                && (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.OTPROM
                    || (CapabilityFlags & (int)Roxo100Capabilities.EEPROMChecksums) != 0);

            foreach (MemoryRange range in ranges)
            {
                WriteRange(targetBlock, range);

                if (doVerify)
                {
                    if (!VerifyMemoryRangeChecksum(targetBlock, range, true))
                    {
                        throw new IOIntegrityException("Roxo300FirmwareProtocol.Write: Block Checksum verification failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the entire block as one range from word 0, verifies it by checksum under the same
        /// rules as the strategy write, and records the whole block with the flag true.
        /// </summary>
        protected void WriteBlockForced(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
            range.StartAddress = 0;
            range.Length = Convert.ToUInt32(targetBlock.MemoryBlockSpecification.BufferLengthInWords);


            WriteRange(targetBlock, range);

            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.SystemError)
            {
                verify = false;      // skip verification of SysErr block because SSI_EXEC_WRITE not supported for this block group.
            }

            if (verify && !m_PacketVerify
                && (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.OTPROM
                    || (CapabilityFlags & (int)Roxo100Capabilities.EEPROMChecksums) != 0))
            {
                VerifyMemoryRangeChecksum(targetBlock, range, true);
            }

            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, targetBlock.Length, true);
        }

        /// <summary>
        /// Sends a range in chunks. Each chunk fills a write-buffer-to-target control structure
        /// with its payload, waits for idle, writes header plus payload, optionally reads it back
        /// for packet verification, then executes it. With the 256-byte cap, 16-bit blocks move at
        /// most 128 words per chunk: a 300-word range goes as 128, 128 and 44 words, which is 256,
        /// 256 and 88 bytes with command sizes 264, 264 and 96.
        /// </summary>
        protected void WriteRange(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, MemoryRange memRange)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);

            // Channel 0 is labelled Left in the log lines and every other channel Right.
            string logPrefix = m_instrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";

            // The SSI_EXEC_WRITE command begins with a command/reply transaction
            // to set up the desired action. The data payload is then sent in a
            // a repeated transaction.
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);

            // Calculate the bounds of the data being modified.
            uint bufferBoundry = ProtocolDriver.MaximumMessageLength;

            if (bufferBoundry > 256) // Message length is limited to 256 words.
            {
                bufferBoundry = 256;
            }

            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
            {
                bufferBoundry /= 2;
            }

            // As in ReadMemoryRange, the parent block's width decides whether word counts double
            // into byte counts, so a parent is required.
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData topLevelBlock = targetBlock.ParentBlockData;
            int restoreDataLength = (int)targetBlock.GetRangeLengthInWords(memRange);
            // restoreAddress tracks the instrument word address for the log; the transfer itself
            // is addressed by restoreOffset, a byte offset within the block.
            uint restoreAddress = (uint)(targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + targetBlock.GetRangeEffectiveStart(memRange));
            m_log.Info("WriteRange" + logPrefix + " - TargetAddress (start address of memblock on the instr): " + restoreAddress.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));

            int restoreOffset = (int)targetBlock.GetRangeEffectiveStart(memRange);
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
            {
                restoreOffset *= 2; // Always even
            }
            m_log.Info("WriteRange" + logPrefix + " - MemoryBlock: " + targetBlock.ToString());
            m_log.Info("WriteRange" + logPrefix + " - block address (byte address of the block within the memblock): " + restoreOffset.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));

            int commandSize = 0x10A;
            m_log.Info("WriteRange" + logPrefix + " - DataRange: " + restoreDataLength.ToString("X4", System.Globalization.CultureInfo.InvariantCulture));

            while (restoreDataLength > 0)
            {
                int transferLength = restoreDataLength;
                if (transferLength > bufferBoundry)
                {
                    // SSI_EXEC_WRITE  - writes data from the SSI buffer to the memory location described in the SSI control structure.
                    transferLength = (int)bufferBoundry;
                }

                int parentLength = transferLength;
                if (topLevelBlock.MemoryBlockSpecification.BitsPerWord == 16)
                {
                    parentLength *= 2;
                }

                // populate outgoing message
                SSIControlImage.InitBlockTransfer(
                    targetBlock,
                    Roxo100SlaveCommands.SSI_ExecWriteBufferToTarget,
                    restoreOffset,
                    parentLength);

                commandSize = parentLength + 8;  // Need to add some data to the messagesize due to the RRRRSSSS/TTTCCCCC occupiying two bytes each.
                WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, commandSize);

                bool validData = true;

                // With packet verification on, each chunk is read back from offset 2 and compared
                // before it is executed, so a corrupted packet throws and is never run.
                if (m_PacketVerify)
                {
                    ProtocolDriver.Read(0x02, commandSize, 0x02, SSIVerifyImage.Image);
                    try
                    {
                        validData = VerifySSIControlData(commandSize);
                    }
                    catch (IOIntegrityException ex)
                    {
                        throw ex;
                    }
                }

                if (validData)
                {
                    // Offsets advance only after a chunk passes, and only then is the chunk
                    // executed.
                    restoreDataLength -= transferLength;
                    restoreAddress += (uint)transferLength;
                    restoreOffset += parentLength;

                    if (!m_AutoExecuteEnabled)
                    {
                        ProtocolDriver.SendCommand(2); // Execute command from structure
                    }
                }
            }
        }

        /// <summary>
        /// Writes the smallest modified range of a block and returns it in the block's own units.
        /// 16-bit blocks are searched directly. Byte blocks are searched through a temporary 16-bit
        /// view of the same address span, because transfers move whole words. The two branches
        /// build that view from a concrete definition or from the interface specification.
        /// </summary>
        protected MemoryRange WriteSmallestRange(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            MemoryRange range = null;
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData writeSpecification = null;
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
            {
                range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                writeSpecification = targetBlock;
            }
            else
            {
                // Write to byte array logic
                // write the write buffer size as a 16 bit accessible buffer
                int totalLength = (targetBlock.MemoryBlockSpecification.BufferLengthInWords * targetBlock.MemoryBlockSpecification.BitsPerWord) / 16;
                // totalLength is the view's size in words: a 20-byte block gives 10 words and a
                // view Length of 20 bytes.
                if (targetBlock is Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition)
                {
                    Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition def = targetBlock as Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition;
                    // The view reuses the original's addresses, group, type and parent links, with
                    // a 16-bit width.
                    writeSpecification = new Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition();
                    Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition writeDef = writeSpecification as Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition;

                    writeDef.BitsPerWord = 16;
                    writeDef.IsBigEndian = def.IsBigEndian;
                    writeDef.MemoryGroup = def.MemoryGroup;
                    writeDef.VirtualAddress = def.BaseInstrumentAddress;
                    writeDef.BaseInstrumentAddress = def.BaseInstrumentAddress;
                    writeDef.Length = (uint)totalLength * 2;   // skip 1 byte
                    writeDef.ParentCollection = def.ParentCollection;
                    writeDef.ParentMemoryType = def.ParentMemoryType;
                    writeDef.MemoryType = def.MemoryType;
                    // don't init data
                    // don't init set data
                    range = liveMemoryBanks.FindSmallestModifiedRange(writeDef);
                }
                else
                {
                    // Interface-based blocks get the same view through a new specification and
                    // CreateTemporaryBlock under the same parent block.
                    Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockSpecification spec = targetBlock.MemoryBlockSpecification;
                    Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockSpecification writeSpec = new Zenrovio.Hia.Engineering.Firmware.Specification.MemoryBlockSpecification(
                                      spec.BaseInstrumentAddress,                         // baseinstrumentaddress
                                      spec.MemoryType,                                    // memtypeid
                                      spec.MemoryGroup,                                   // memory group
                                      (uint)(totalLength * 2),                            // length
                                      spec.ParentMemoryType,                              // parentmemtypeid
                                      16,                                                 // bitsperword
                                      spec.BufferLengthInWords,                           // buffer length in words
                                      spec.IsBigEndian,                                   // bigendian
                                      spec.BaseInstrumentAddress,                         // virtual address
                                      spec.DeviceAddress                                // slave address
                                      );
                    writeSpecification = Zenrovio.Hia.Engineering.Firmware.Data.MemoryBlockBase.CreateTemporaryBlock(writeSpec, targetBlock.ParentBlockData);
                    // don't init data
                    // don't init set data
                    range = liveMemoryBanks.FindSmallestModifiedRange(writeSpecification);
                }
            }
            // When the range found is empty, nothing is written, and the empty range is still
            // returned.
            if (range.Length > 0 && writeSpecification != null)
            {
                WriteRange(writeSpecification, range);
                // Adjust the range if the bits per word values are not equal
                if (writeSpecification.MemoryBlockSpecification.BitsPerWord != targetBlock.MemoryBlockSpecification.BitsPerWord)
                {
                    // Converting back multiplies by 16 / 8: a view range starting at word 3 with
                    // length 2 becomes start 6 and length 4 in bytes. It takes the original
                    // block's name so later checksum checks find that block.
                    range.StartAddress = (uint)(range.StartAddress * writeSpecification.MemoryBlockSpecification.BitsPerWord / targetBlock.MemoryBlockSpecification.BitsPerWord);
                    range.Length = (uint)(range.Length * writeSpecification.MemoryBlockSpecification.BitsPerWord / targetBlock.MemoryBlockSpecification.BitsPerWord);
                    range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                }
            }
            return range;
        }

        /// <summary>
        /// Sends only dirty words, as address/value pairs, in packets of up to 127 entries: 300
        /// dirty words go out as 127, 127 and 46. Each packet waits for idle, is written, is
        /// optionally read back, and is executed. With checksum verification, the whole block is
        /// checked once after the last packet. No dirty words means no bus traffic.
        /// </summary>
        protected void WriteSpecificAddresses(bool verify, Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            // Find the addresses which have been changed gather them up, and write them one by one.
            // commit the changes to the instrument.
            List<AddressValuePair> dirtyLocations = new List<AddressValuePair>();
            BuildAddressValueList(targetBlock, liveMemoryBanks, dirtyLocations);
            int remain = dirtyLocations.Count;
            int listIndex = 0;

            // Custom command
            // Place 5 useful bytes after the control structure (0x0A = 10)
            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecSetParameters;
            // Four bytes per entry follow the control structure at offset 10.
            SSIControlImage.SSIBufferAddress = 5;

            if (remain > 0)
            {
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

                while (remain > 0)
                {
                    int block;
                    // At most 127 entries per packet. 127 × 4 + 10 bytes fits in the 522-byte
                    // control image.
                    if (remain > 127)
                    {
                        block = 127;
                    }
                    else
                    {
                        block = remain;
                    }

                    // Consume X more addresses
                    int commandLength = FillSSIControlForSpecificAddresses(dirtyLocations, ref listIndex, block);
                    remain -= block;

                    WaitForNotBusy();

                    WriteControlStructure(SSIControlImage.Image, commandLength);

                    bool validData = true;

                    // Packet read-back here needs both verify and m_PacketVerify, whereas
                    // WriteRange reads back whenever m_PacketVerify is set.
                    if (verify && m_PacketVerify)
                    {
                        ProtocolDriver.Read(0x02, commandLength, 0x02, SSIVerifyImage.Image);
                        validData = VerifySSIControlData(commandLength);
                    }

                    if (validData && !m_AutoExecuteEnabled)
                    {
                        ProtocolDriver.SendCommand(2); // Execute command from structure
                    }
                }

                // Verify block checksum.
                if (verify && !m_PacketVerify)
                {
                    // The final check covers the whole block, not just the words written.
                    MemoryRange memRange = new MemoryRange();
                    memRange.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                    memRange.StartAddress = 0;
                    memRange.Length = Convert.ToUInt32(targetBlock.MemoryBlockSpecification.BufferLengthInWords);

                    VerifyMemoryRangeChecksum(targetBlock, memRange, true);
                }
            }
        }

        /// <summary>
        /// Writes register bytes directly at _SURFAddress. The block's bytes from start to start +
        /// length - 1 are copied into the same positions of a block-sized buffer and sent to the
        /// base address plus start. Writing 3 bytes from start 4 sends block bytes 4 to 6 to base +
        /// 4.
        /// </summary>
        protected void WriteSURFRegisters(Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, int start, int length)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_SURFAddress);
            int writeAddress = Convert.ToInt32(targetBlock.MemoryBlockSpecification.BaseInstrumentAddress) + start;

            byte[] buffer = new byte[targetBlock.Length];
            targetBlock.GetDataRange(start, ref buffer, start, length);

            ProtocolDriver.Write(writeAddress, length, start, buffer);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Sends code 0x0F with vector 0xFF.
        /// </summary>
        public override void RefreshActive()
        {
            SendCommand(PecsFirmwareCommand.RefreshActive);
        }

        /// <summary>
        /// Index 0 to 3 selects ActivatePreset1 to 4 by offset, which relies on those four enum
        /// values being consecutive; index 2 sends code 0x0F with vector 0x02. Indexes out of range
        /// throw before any traffic.
        /// </summary>
        public override void ActivatePreset(int memory)
        {
            if (memory < 0 || memory > 3)
            {
                throw new MemoryIndexInvalidException("Invalid Instrument Preset index");
            }

            PecsFirmwareCommand cmd = (PecsFirmwareCommand)(PecsFirmwareCommand.ActivatePreset1 + memory);

            SendCommand(cmd);
        }

        /// <summary>
        /// Abort is a direct protocol-driver command, not a control structure, so there is no
        /// execute step and no busy wait.
        /// </summary>
        public override void AbortFBCInitialization()
        {
            if (IsCommandSupported(FirmwareCommand.AbortFBCInitialization))
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                ProtocolDriver.SendCommand((int)Roxo100CustomSSICommands.SSI_AbortFBCInitialization);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.AbortFBCInitialization);
            }
        }

        /// <summary>
        /// Fresh status read on the current handle's channel.
        /// </summary>
        public override bool IsSineGeneratorEnabled()
        {
            return GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
        }

        /// <summary>
        /// The instrument offers only a toggle, so the current state is read first and the toggle
        /// is sent only when the state differs from the request. Repeating a call with the same
        /// value sends nothing more.
        /// </summary>
        public override void EnableSineGenerator(bool turnOn)
        {
            bool current = GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
            if ((current && !turnOn) || (!current && turnOn))
            {
                SendCommand(PecsFirmwareCommand.ToggleSineGen);
            }
        }

        /// <summary>
        /// Sends the pulsed-sine code 0x12 with data 1 in the vector field.
        /// </summary>
        public override void TriggerPulsedSineGenerator()
        {
            int command = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int data = 0x01;

            SendSlaveCommand(command, data);
        }

        /// <summary>
        /// Without VoiceIndicators, tone types from Warning upward are dropped silently, and lower
        /// ones go out as their raw enum value. With it, GetRoxoToneType translates the type before
        /// sending.
        /// </summary>
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            bool burstSupported = ((m_CapabilityFlags & (int)Roxo100Capabilities.VoiceIndicators) != 0);

            if (!burstSupported && ((int)type >= (int)ToneSequenceType.Warning))
            {  //PulsedToneGenBlock didn't support the advanced tones. Just refuse the command. 
                return;
            }

            int command = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int data = (int)type;

            if (burstSupported)
            {
                data = GetRoxoToneType(type);
            }
            SendSlaveCommand(command, data);
        }

        public override void PlayEventIndicatorDemo(ToneSequenceType type)
        {
            TriggerBurstToneSequence(type, null);
        }

        /// <summary>
        /// Reads the mute bit fresh and sends a command only when it differs from muteOn; matching
        /// states send nothing.
        /// </summary>
        public override void MuteOutput(bool muteOn)
        {
            bool currentState = GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.MuteStatus);

            if (currentState && !muteOn)
            {
                SendCommand(PecsFirmwareCommand.MuteOutput);
            }

            if (!currentState && muteOn)
            {
                SendCommand(PecsFirmwareCommand.EnableOutput);
            }
        }

        /// <summary>
        /// Maps a firmware flag to its status bit and reads it fresh. Flags without a mapping, such
        /// as the noise generator status, return false without any traffic.
        /// </summary>
        public override bool ReadStatusFlag(FirmwareStatusFlag status)
        {
            InstrumentStatus instrumentStatus;

            switch (status)
            {
                case FirmwareStatusFlag.DSPEnabled:
                    instrumentStatus = InstrumentStatus.DSPEnabled;
                    break;
                case FirmwareStatusFlag.BusyStatus:
                    instrumentStatus = InstrumentStatus.BusyStatus;
                    break;
                case FirmwareStatusFlag.MuteStatus:
                    instrumentStatus = InstrumentStatus.MuteStatus;
                    break;
                case FirmwareStatusFlag.UIEnableStatus:
                    instrumentStatus = InstrumentStatus.UIEnableStatus;
                    break;
                case FirmwareStatusFlag.SineGeneratorStatus:
                    instrumentStatus = InstrumentStatus.SineGeneratorStatus;
                    break;
                case FirmwareStatusFlag.RealTimeDataActive:
                    instrumentStatus = InstrumentStatus.RealTimeDataActive;
                    break;
                case FirmwareStatusFlag.TestModeStatus:
                    instrumentStatus = InstrumentStatus.TestModeStatus;
                    break;
                case FirmwareStatusFlag.EEPROMBootable:
                    instrumentStatus = InstrumentStatus.EEPROMBootable;
                    break;
                default:
                    return false;
            }

            return GetStatus(m_instrumentHandle.ProgrammerChannel, instrumentStatus);
        }

        /// <summary>
        /// Cached twin of ReadStatusFlag: same mapping, no bus traffic.
        /// </summary>
        public override bool ReadLastStatusFlag(FirmwareStatusFlag status)
        {
            InstrumentStatus instrumentStatus;

            switch (status)
            {
                case FirmwareStatusFlag.DSPEnabled:
                    instrumentStatus = InstrumentStatus.DSPEnabled;
                    break;
                case FirmwareStatusFlag.BusyStatus:
                    instrumentStatus = InstrumentStatus.BusyStatus;
                    break;
                case FirmwareStatusFlag.MuteStatus:
                    instrumentStatus = InstrumentStatus.MuteStatus;
                    break;
                case FirmwareStatusFlag.UIEnableStatus:
                    instrumentStatus = InstrumentStatus.UIEnableStatus;
                    break;
                case FirmwareStatusFlag.SineGeneratorStatus:
                    instrumentStatus = InstrumentStatus.SineGeneratorStatus;
                    break;
                case FirmwareStatusFlag.RealTimeDataActive:
                    instrumentStatus = InstrumentStatus.RealTimeDataActive;
                    break;
                case FirmwareStatusFlag.TestModeStatus:
                    instrumentStatus = InstrumentStatus.TestModeStatus;
                    break;
                case FirmwareStatusFlag.EEPROMBootable:
                    instrumentStatus = InstrumentStatus.EEPROMBootable;
                    break;
                default:
                    return false;
            }

            return GetLastStatus(instrumentStatus);
        }

        /// <summary>
        /// Clears m_AutoExecuteEnabled after the reset, so later commands send the explicit execute
        /// until a status read says otherwise.
        /// </summary>
        public override void RebootInstrument()
        {
            SendCommand(PecsFirmwareCommand.ResetDSP);
            m_AutoExecuteEnabled = false;
        }

        /// <summary>
        /// With RestoreSettings supported, sends the RestorePrograms code twice, with data 0x82 and
        /// then 0x80. These differ from SaveFittingSettings' 0x02 and 0x00 by 0x80, the same offset
        /// ReadEEPROMBlock adds. Otherwise, when ResetDSP is valid, it reboots and waits for the
        /// instrument to return; with neither, it throws CommandNotSupportedException.
        /// </summary>
        public override void RestoreFittingSettings()
        {
            if (this.IsCommandSupported(FirmwareCommand.RestoreSettings))
            {
                int command = GetCommandCode(PecsFirmwareCommand.RestorePrograms);
                int data = 0x82;
                SendSlaveCommand(command, data);
                data = 0x80;
                SendSlaveCommand(command, data);
            }
            else if (IsValidCommand(InstrumentCommand.ResetDSP))
            {
                RebootInstrument();
                // Recovery loop: each poll that finds the instrument disconnected uses up one of
                // 20000 counts, and running out throws InstrumentNotRespondingException. Once
                // connected, it waits up to 3 s for idle, polling every 5000 ticks (0.5 ms). A
                // ProtocolException allows one more try, and after the second the loop ends
                // without throwing.
                int timer = 20000;
                Thread.Sleep(1200);
                int tryCounter = 2;
                bool finished = true;
                while (finished)
                {
                    if (!Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                    {
                        if ((timer--) <= 0)
                        {
                            throw new InstrumentNotRespondingException("Time out occurred durring " + FirmwareCommand.RestoreSettings.ToString());
                        }
                        continue;
                    }
                    try
                    {
                        WaitForNotBusy(new TimeSpan(0, 0, 0, 3), new TimeSpan(5000));
                        finished = false;
                    }
                    catch (ProtocolException)
                    {
                        tryCounter--;
                        if (tryCounter <= 0)
                        {
                            finished = false;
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
        /// Sends the RestorePrograms code with data 0x02 and then 0x00, as two separate slave
        /// commands that each wait for idle first.
        /// </summary>
        public override void SaveFittingSettings()
        {
            if (IsCommandSupported(FirmwareCommand.SaveSettings))
            {
                int command = GetCommandCode(PecsFirmwareCommand.RestorePrograms);
                int data = 0x02;
                SendSlaveCommand(command, data);
                data = 0x00;
                SendSlaveCommand(command, data);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.SaveSettings);
            }
        }

        /// <summary>
        /// The address goes big-endian into two payload bytes: 0x1234 becomes {0x12, 0x34}, and
        /// bits above 16 are dropped. The data form of SendCommand copies them to offset 10 and
        /// sends ten bytes counted from index 2.
        /// </summary>
        public override void CallSubProgram(uint programAddress)
        {
            if (IsCommandSupported(FirmwareCommand.CallSubProgram))
            {
                byte[] RAMAddress = new byte[2];
                RAMAddress[0] = Convert.ToByte((programAddress >> 8) & 0xFF);
                RAMAddress[1] = Convert.ToByte(programAddress & 0xFF);

                // Waits here before sending, and the data form of SendCommand waits again.
                WaitForNotBusy();
                SendCommand(PecsFirmwareCommand.CallSubProgram, RAMAddress);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.CallSubProgram);
            }
        }

        /// <summary>
        /// Data logging uses one code, 0x19, with the vector selecting on (1) or off (0).
        /// </summary>
        public override void EnableDataLog(bool bTurnOn)
        {
            if (IsCommandSupported(FirmwareCommand.EnableDataLog))
            {
                if (bTurnOn == true)
                {
                    this.SendCommand(PecsFirmwareCommand.EnableDataLog);
                }
                else
                {
                    this.SendCommand(PecsFirmwareCommand.DisableDataLog);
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
                this.SendCommand(PecsFirmwareCommand.ResetDataLog);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ResetDataLog);
            }
        }

        /// <summary>
        /// The reset is sent as the DO_FBC command: code 0x22, vector 0.
        /// </summary>
        public override void ResetFBCInitialization()
        {
            if (IsCommandSupported(FirmwareCommand.ResetFBCInitialization))
            {
                this.SendCommand(PecsFirmwareCommand.DO_FBC);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ResetFBCInitialization);
            }
        }

        /// <summary>
        /// Asks the instrument to burn one RAM area. The memory type is mapped to its name and then
        /// to an EEPROM type code, which is sent as data with the RestorePrograms code. A type code
        /// of -1 sends nothing and raises nothing.
        /// </summary>
        public override void BurnRAMBlock(MemoryTypeID memoryType)
        {
            if (IsCommandSupported(FirmwareCommand.BurnRAMBlock))
            {
                string id = (string)MemoryTypeIDStrings.Instance.EnumToStringMap[memoryType];
                int command = GetCommandCode(PecsFirmwareCommand.RestorePrograms);
                int data = (int)GetTypeCodeForMemoryType(id);
                if (data != -1)
                {
                    SendSlaveCommand(command, data);
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.BurnRAMBlock);
            }
        }

        /// <summary>
        /// Same as BurnRAMBlock with 128 added to the type code, so type code 5 goes out as 133.
        /// </summary>
        public override void ReadEEPROMBlock(MemoryTypeID memoryType)
        {
            if (IsCommandSupported(FirmwareCommand.ReadEEPROMBlock))
            {
                string id = (string)MemoryTypeIDStrings.Instance.EnumToStringMap[memoryType];
                int command = GetCommandCode(PecsFirmwareCommand.RestorePrograms);
                int data = 128 + (int)GetTypeCodeForMemoryType(id);
                if (data != -1)
                {
                    SendSlaveCommand(command, data);
                }
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.ReadEEPROMBlock);
            }
        }

        /// <summary>
        /// Sends the feedback filter initialisation, code 0x21. CommandExecutionDuration gives 17 s
        /// for it, and this method does not wait.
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
        /// Same read-then-toggle pattern as EnableSineGenerator, applied to the UI enable bit.
        /// </summary>
        public override void EnableUserInterface(bool bEnable)
        {
            if (IsCommandSupported(FirmwareCommand.EnableUserInterface))
            {
                bool ischecked = GetStatus(m_instrumentHandle.ProgrammerChannel, InstrumentStatus.UIEnableStatus);

                if ((ischecked == true && bEnable == false) || (ischecked == false && bEnable == true))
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
        /// Polls the busy bit on the current handle's channel, sleeping pollingInterval between
        /// polls and subtracting each sleep from waitTime. When one interval or less remains, it
        /// sleeps the remainder once. A busy reading after the budget reaches zero throws.
        /// ChannelTrimAndTune passes 10 s and 0.5 s, about 20 polls.
        /// </summary>
        public override void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval)
        {
            bool busy = true;
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            while ((busy = TestStatus(InstrumentStatus.BusyStatus)) == true)
            {
                // A zero or negative budget throws on the first busy reading without sleeping.
                if (waitTime.TotalMilliseconds <= 0)
                {
                    InstrumentBusyException ex = new InstrumentBusyException("Roxo300FirmwareProtocol: Timeout waiting for command completion.");
                    throw ex;
                }
                else if (waitTime <= pollingInterval)
                {
                    // Sleeping the remainder brings the budget to exactly zero, so the next busy
                    // reading throws.
                    Thread.Sleep(waitTime);
                    waitTime -= waitTime;
                }
                else
                {
                    Thread.Sleep(pollingInterval);
                    waitTime -= pollingInterval;
                }
            }
        }

        /// <summary>
        /// Expected run times for long commands: 17 s for feedback canceller initialisation and 4 s
        /// for each self-diagnostics step. Every other command reports zero.
        /// </summary>
        public override TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            TimeSpan ts;

            switch (command)
            {
                case FirmwareCommand.InitializeFeedbackCanceller:
                    ts = new TimeSpan(0, 0, 0, 17, 0);  //17s
                    break;
                case FirmwareCommand.SelfDiagnosticsInit:
                    ts = new TimeSpan(0, 0, 0, 4, 0);  //4s
                    break;
                case FirmwareCommand.SelfDiagnosticsTest:
                    ts = new TimeSpan(0, 0, 0, 4, 0); //4s
                    break;
                default:
                    ts = new TimeSpan(0, 0, 0, 0, 0);
                    break;
            }

            return ts;
        }

        /// <summary>
        /// Returns a new command data object on every call.
        /// </summary>
        public override IToneGeneratorCommandData ToneGeneratorCommandFactory()
        {
            return new Roxo100ToneGenCommandData();
        }

        /// <summary>
        /// Copies the tone's SSI data stream into the payload at offset 10 and sends it with the
        /// start-custom-tone command as 8 plus the stream length, counted from index 2; a 20-byte
        /// stream sends 28. commandData must implement IToneGenDigitalData, and the stream must fit
        /// in the 512 bytes after offset 10.
        /// </summary>
        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            Programmer.SetActiveChannel(base.InstrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);

            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_StartCustomToneSequence;
            SSIControlImage.DSPVector = 0x00;
            IToneGenDigitalData digital = commandData as IToneGenDigitalData;

            byte[] digitalTone = digital.GetSSIDataStream();
            int byteStream = digitalTone.Length;

            int messageLength = 0x08 + byteStream;
            System.Buffer.BlockCopy(digitalTone, 0, SSIControlImage.Image, 10, byteStream);

            WriteControlStructure(SSIControlImage.Image, messageLength);

            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
        }
        /// <summary>
        /// Direct driver command like AbortFBCInitialization; no control structure is involved.
        /// </summary>
        public override void StopToneSequence()
        {
            if (IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                ProtocolDriver.SendCommand((int)Roxo100CustomSSICommands.SSI_StopCustomToneSequence);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.StopCustomToneSequence);
            }

        }

        #region reinitialize method

        /// <summary>
        /// Always throws NotSupportedException; the argument is ignored.
        /// </summary>
        public void ReinitializeFirmware(byte newMemoryIndex = 0xFF)
        {
            throw new NotSupportedException("Only Tesla firmware and newer support the SSI_EXEC_REINIT SSI command.");
        }

        /// <summary>
        /// This method and StopTone always throw NotSupportedException.
        /// </summary>
        public virtual void StartTone(int frequency, int level)
        {
            throw new NotSupportedException("This is supported with Tatra4_1 firmware protocol and newer");
        }

        public virtual void StopTone()
        {
            throw new NotSupportedException("This is supported with Tatra4_1 firmware protocol and newer");
        }

        #endregion

        /// <summary>
        /// Sends self-diagnostics initialisation, code 0x1C, without a support check;
        /// CommandExecutionDuration reports 4 s for it.
        /// </summary>
        public override void InitializeSelfDiagnostics()
        {
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsInit);
        }

        public override void TestSelfDiagnostics()
        {
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsTest);
        }

        /// <summary>
        /// Answers from ValidMeasurements, which the capability read fills.
        /// </summary>
        public override bool IsMeasurementSupported(FirmwareMeasurement measurement)
        {
            bool supported = ValidMeasurements.Contains(measurement);
            return supported;
        }

        /// <summary>
        /// The measurement getters share one pattern: create the object on first use, call Refresh
        /// on every call, and return the same instance each time.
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

        /// <summary>
        /// Cached channel input levels object, refreshed on each request.
        /// </summary>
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

        /// <summary>
        /// The input spectrum is served by the DSP band levels object.
        /// </summary>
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
        /// Start and stop are separate codes, 0x16 and 0x17. While the status word shows real-time
        /// data active, MaxBufferLengthInBytes drops from 512 to 384.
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
        /// Sizes the result by capability: 55 slots with RealTimeVersion3, which is checked first,
        /// 53 with RealTimeVersion2, and 41 otherwise. ReadRealTimeData fills only the slots that
        /// fit. Any exception is wrapped in RealTimeDataRetrievalException with the original as
        /// inner exception.
        /// </summary>
        public override double[] GetDigitalRealTimeData()
        {
            int dataBlockLength = 41;

            if ((CapabilityFlags & (int)Roxo100Capabilities.RealTimeVersion3) != 0)
            {
                dataBlockLength = 55;
            }
            else if ((CapabilityFlags & (int)Roxo100Capabilities.RealTimeVersion2) != 0)
            {
                dataBlockLength = 53;
            }

            double[] result = new double[dataBlockLength];

            try
            {
                SendCommand(PecsFirmwareCommand.GetRealTimeData, ref result);
            }
            catch (Exception e)
            {
                throw new RealTimeDataRetrievalException("GetRealTimeMeasurement: Error when calling the FirmwareProtocol", e);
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
        /// Explicit interface member: it derives the divisors from the channel and calls the
        /// three-argument overload through an interface cast, because explicit members can be
        /// reached only through the interface. Channel 0 becomes 14, 149 and 2.
        /// </summary>
        int IRadioCommands.ChannelTrimAndTune(int Channel)
        {
            int adiv;
            int mdiv;
            int trim;
            GetDivisorsForChannel(Channel, out adiv, out mdiv, out trim);

            // Call the method on the interface so that the parameter count is checked.
            IRadioCommands radioInterface = (IRadioCommands)this;
            return radioInterface.ChannelTrimAndTune(adiv, mdiv, trim);
        }

        /// <summary>
        /// Each argument is cut to its low byte and placed in its own header field, and eight
        /// header bytes are sent. After execution it sleeps 750 ms, waits up to 10 s in 0.5 s
        /// polls, then reads the big-endian two-byte result from offset 10; {0x00, 0x2A} returns
        /// 42.
        /// </summary>
        int IRadioCommands.ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();

            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.DSPVector = (int)RadioCommand.RF_TrimAndTune;
            SSIControlImage.TransferLength = (A_Divider & 0xFF);
            SSIControlImage.TargetAddress = (M_Divider & 0xFF);
            SSIControlImage.SSIBufferAddress = (Trim & 0xFF);
            SSIControlImage.TargetMemorySpec = 0;
            int length = 8;
            WriteControlStructure(SSIControlImage.Image, length);
            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }

            int sleepTime = 750;
            Thread.Sleep(sleepTime);
            WaitForNotBusy(new TimeSpan(100000000L), new TimeSpan(5000000L));
            length = 2;
            byte[] dataBuffer = new byte[length];
            ProtocolDriver.Read(10, length, 10, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 10, dataBuffer, 0, length);
            int resultValue = (Convert.ToInt32(dataBuffer[0]) << 8) + Convert.ToInt32(dataBuffer[1]);
            return resultValue;
        }

        /// <summary>
        /// Returns 0 without contacting the instrument.
        /// </summary>
        uint IRadioCommands.RF_RSSI_Test()
        {
            return 0;
        }

        /// <summary>
        /// Re-reads the radio capabilities on every call, then tests one bit per command.
        /// RF_TrimAndTune is always reported as supported, and commands not listed report
        /// unsupported.
        /// </summary>
        bool IRadioCommands.IsRadioCommandSupported(RadioCommand command)
        {
            ReadRFCapabilities();
            bool supported = false;

            switch (command)
            {
                case RadioCommand.RF_TimedConstantWave:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_CW_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_ADV_BER_Echo:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_ECHO_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_ADV_BER_Receive:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_RX_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_ADV_BER_Transmit:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_TX_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_ADV_BER_Stop:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_CW_DISABLE_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_ConstantWaveStop:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_ECHO_DISABLE_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_EnableWireless:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_RX_DISABLE_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_IsWirelessActive:
                    if ((_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_TX_DISABLE_SUPPORTED) != 0)
                    {
                        supported = true;
                    }
                    break;
                case RadioCommand.RF_TrimAndTune:
                    supported = true;
                    break;
                default:
                    break;
            }

            return supported;
        }

        /// <summary>
        /// The duration is split over two header fields: low byte in TransferLength, high byte in
        /// TargetMemorySpec. 1000 ms (0x03E8) sends 0xE8 and 0x03, and bits above 16 are dropped.
        /// Four bytes are sent, and the method does not wait for completion.
        /// </summary>
        void IRadioCommands.StartConstantWave(int TimeInMs)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();

            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.DSPVector = (int)RadioCommand.RF_TimedConstantWave;
            SSIControlImage.TransferLength = (TimeInMs & 0xFF);
            SSIControlImage.TargetMemorySpec = ((TimeInMs & 0xFF00) >> 8);
            int length = 4;
            WriteControlStructure(SSIControlImage.Image, length);
            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
        }

        void IRadioCommands.StartEchoBitErrorRate()
        {

            // Starts the echo bit-error-rate test as a plain two-byte radio command.
            SendSlaveCommand((int)Roxo100SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Echo);
        }

        /// <summary>
        /// Packet count and data type go unmasked into TransferLength and TargetMemorySpec and are
        /// sent as four bytes. The transmit variant below differs only in its vector.
        /// </summary>
        void IRadioCommands.StartReceiveBitErrorRate(int PacketCount, int DataType)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();

            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.DSPVector = (int)RadioCommand.RF_ADV_BER_Receive;
            SSIControlImage.TargetMemorySpec = DataType;
            SSIControlImage.TransferLength = PacketCount;
            int length = 4;
            WriteControlStructure(SSIControlImage.Image, length);
            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
        }

        void IRadioCommands.StartTransmitBitErrorRate(int PacketCount, int DataType)
        {
            Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
            WaitForNotBusy();

            SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.DSPVector = (int)RadioCommand.RF_ADV_BER_Transmit;
            SSIControlImage.TargetMemorySpec = DataType;
            SSIControlImage.TransferLength = PacketCount;
            int length = 4;
            WriteControlStructure(SSIControlImage.Image, length);
            if (!m_AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(2); // Execute command from structure
            }
        }

        void IRadioCommands.StopBitErrorRate()
        {
            // The stop commands send only the radio command and its vector.
            SendSlaveCommand((int)Roxo100SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Stop);
        }

        void IRadioCommands.StopConstantWave()
        {
            SendSlaveCommand((int)Roxo100SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ConstantWaveStop);
        }

        /// <summary>
        /// Enable travels as 1 or 0 in TargetMemorySpec through the three-byte data form.
        /// </summary>
        void IRadioCommands.EnableWireless(bool Enable)
        {
            SendSlaveCommandWithData((int)Roxo100SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_EnableWireless, (Enable ? 0x01 : 0x00));
        }

        /// <summary>
        /// Re-reads the radio capabilities and reports the RF_ENABLED bit, so each call costs a
        /// command round trip.
        /// </summary>
        bool IRadioCommands.IsWirelessActive()
        {
            ReadRFCapabilities();
            return (_RadioCommandCapabilities & (int)FirmwareCapabilityFlag.RF_ENABLED) != 0;
        }

        /// <summary>
        /// Returns whatever the last ReadRFCapabilities stored, without querying the instrument.
        /// </summary>
        int IRadioCommands.RFCapabilitiesFlags
        {
            get { return _RadioCommandCapabilities; }
        }

        #endregion

        #region legacy methods
        /// <summary>
        /// Writes the given memory ranges down to the instrument.
        /// </summary>
        /// <param name="instrumentHandle"></param>
        /// <param name="memCollection"></param>
        /// <param name="memoryRanges"></param>
        /// <param name="verify"></param>
        /// <param name="forceWrite"></param>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange[] memoryRanges, bool verify, bool forceWrite)
        {
            // Ranges are processed in array order, and each range's MemoryTypeID picks its block.
            // Register blocks are written as raw bytes. Instrument-memory blocks go through
            // WriteRange and then, when verify is set and the block is not SystemError, a checksum
            // check that throws on mismatch. Verification here does not consult m_PacketVerify.
            for (int i = 0; i < memoryRanges.Length; ++i)
            {
                bool readback = verify;
                Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData targetBlock = memCollection.CreateOrFind(memoryRanges[i].MemoryTypeID);

                if (targetBlock.MemoryBlockSpecification.DeviceAddress == _SURFAddress)
                {

                    WriteSURFRegisters(targetBlock, Convert.ToInt32(memoryRanges[i].StartAddress), Convert.ToInt32(memoryRanges[i].Length));
                }
                else if (targetBlock.MemoryBlockSpecification.DeviceAddress == _InstrumentAddress)
                {
                    // Write the range.

                    WriteRange(targetBlock, memoryRanges[i]);
                    if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.SystemError)
                    {
                        readback = false;      // skip verification of SysErr block because SSI_EXEC_WRITE not supported for this block group.
                    }

                    if (readback == true)
                    {
                        // Verify ranges.
                        bool verifyChecksumResult = VerifyMemoryRangeChecksum(targetBlock, memoryRanges[i], true);
                        if (!verifyChecksumResult)
                        {
                            throw new IOIntegrityException("Failed to verify the checksum of the range: " + memoryRanges[i].ToString(), null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the internal DSP processing On.
        /// </summary>
        public override void StartDSP()
        {
            // Delegates to EnableDSPProcessing, which returns immediately when the DSP bit already
            // shows enabled.
            this.EnableDSPProcessing(true);
        }

        /// <summary>
        /// Turns the internal DSP processing Off.
        /// </summary>
        public override void StopDSP()
        {
            this.EnableDSPProcessing(false);
        }

        /// <summary>
        /// Enables or disables the DSP engine.
        /// </summary>
        private void EnableDSPProcessing(bool enable)
        {
            // Returns early, after a fresh status read, when the DSP bit already matches the
            // request. Otherwise it needs a connected instrument and StartDSP or StopDSP in the
            // valid list. It then sends the DSP-enable command with vector 1 or 0 and does not
            // wait for completion.
            if (enable == this.GetStatus(m_instrumentHandle.ProgrammerChannel, Zenrovio.Hia.HardwareProgrammer.InstrumentStatus.DSPEnabled))
            {
                return;
            }
            if (this.Programmer == null || this.Programmer.IsInstrumentConnected(m_instrumentHandle.ProgrammerChannel) == false)
            {
                throw new EngineeringException("Instrument is not connected.");
            }
            else
            {
                if (this.IsValidCommand(enable ? Zenrovio.Hia.HardwareProgrammer.InstrumentCommand.StartDSP : Zenrovio.Hia.HardwareProgrammer.InstrumentCommand.StopDSP))
                {
                    base.Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                    ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                    WaitForNotBusy();

                    SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecDSPEnable;
                    SSIControlImage.DSPVector = enable ? 0x01 : 0x00;
                    WriteControlStructure(SSIControlImage.Image, 2);
                    if (!m_AutoExecuteEnabled)
                    {
                        ProtocolDriver.SendCommand(2); // Execute command from structure
                    }
                }
                else
                {
                    throw new EngineeringException("DSPEnable are not supported.");
                }
            }
        }

        /// <summary>
        /// With VerifyEEPROM valid, runs the instrument's verify command, sleeps 2.5 s, and answers
        /// from a fresh read of the EEPROMBootable bit. Otherwise it downloads and runs a verify
        /// module through the base class: return value 0 counts as success, and any other value
        /// throws EngineeringException.
        /// </summary>
        public override bool VerifyEEPROMisBootable(Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData fwDef)
        {
            if (this.Programmer == null || this.Programmer.IsInstrumentConnected(m_instrumentHandle.ProgrammerChannel) == false)
            {
                throw new EngineeringException("Instrument is not connected.");
            }
            else
            {
                if (this.IsValidCommand(Zenrovio.Hia.HardwareProgrammer.InstrumentCommand.VerifyEEPROM))
                {
                    base.Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                    ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                    WaitForNotBusy();

                    SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecVerifyEeprom;
                    SSIControlImage.DSPVector = 0x00;
                    WriteControlStructure(SSIControlImage.Image, 2);
                    if (!m_AutoExecuteEnabled)
                    {
                        ProtocolDriver.SendCommand(2); // Execute command from structure
                    }
                    Thread.Sleep(2500); // Give time for the EEPROM write
                    return GetStatus(m_instrumentHandle.ProgrammerChannel, Zenrovio.Hia.HardwareProgrammer.InstrumentStatus.EEPROMBootable);
                }
                else
                {
                    int returnValue = DownloadAndExecuteVerifyModule(m_log, m_instrumentHandle, fwDef);
                    if (returnValue != 0)
                    {
                        throw new EngineeringException("Verify module execution failed");
                    }
                    return true;
                }
            }

        }

        /// <summary>
        /// Like CallSubProgram, but gated by IsValidCommand and sent with the call-subprogram slave
        /// command. The entry point goes big-endian into offset 10, and ten bytes are sent from
        /// index 2. It does not wait for the subprogram to finish.
        /// </summary>
        public override void ExecuteSubProgram(uint subProgramEntryPoint)
        {
            if (this.Programmer == null || this.Programmer.IsInstrumentConnected(m_instrumentHandle.ProgrammerChannel) == false)
            {
                throw new EngineeringException("Instrument is not connected.");
            }
            else if (this.IsValidCommand(InstrumentCommand.CallSubProgram))
            {
                base.Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                WaitForNotBusy();

                SSIControlImage.SlaveCommand = (int)Roxo100SlaveCommands.SSI_ExecCallSubProgram;
                SSIControlImage.DSPVector = 0x00;
                byte[] RAMAddress = new byte[2];
                RAMAddress[0] = Convert.ToByte((subProgramEntryPoint >> 8) & 0xFF);
                RAMAddress[1] = Convert.ToByte(subProgramEntryPoint & 0xFF);
                Array.Copy(RAMAddress, 0, SSIControlImage.Image, 10, RAMAddress.Length);

                WriteControlStructure(SSIControlImage.Image, 8 + RAMAddress.Length);
                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2); // Execute command from structure
                }
            }
            else
            {
                throw new EngineeringException("ExecuteSubProgram is not supported.");
            }
        }

        /// <summary>
        /// Same as ExecuteSubProgram, which already returns without waiting for a response.
        /// </summary>
        public override void ExecuteSubProgramWithoutResponse(uint subProgramEntryPoint)
        {
            ExecuteSubProgram(subProgramEntryPoint);
        }

        /// <summary>
        /// A new orchestrator on every call, unlike the cached one returned by GetREMOrchestrator.
        /// </summary>
        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            return new FBCInitializationOrchestrator();
        }

        /// <summary>
        /// Creates the orchestrator once while real-ear measurement is supported, and drops the
        /// cached instance as soon as it is not.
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
        /// Hides the base SendCommand: looks up code and vector and sends them as a two-byte
        /// command. Without a current handle it throws before any traffic.
        /// </summary>
        new public void SendCommand(PecsFirmwareCommand CommandType)
        {
            if (m_instrumentHandle != null)
            {
                int CommandCode = GetCommandCode(CommandType);
                int DSPVector = GetDSPVector(CommandType);
                SendSlaveCommand(CommandCode, DSPVector);
                return;
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Sends the command, waits for idle, then reads GetCommandResultLength bytes from offset
        /// 10 into SSIVerifyImage and copies them out. GetVCGain yields 2 bytes; a command with no
        /// listed length yields an empty array.
        /// </summary>
        new public void SendCommand(PecsFirmwareCommand CommandType, out byte[] result)
        {
            if (m_instrumentHandle != null)
            {
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                int CommandCode = GetCommandCode(CommandType);
                int DSPVector = GetDSPVector(CommandType);
                SendSlaveCommand(CommandCode, DSPVector);

                int resultLength = GetCommandResultLength(CommandType);
                result = new byte[resultLength];
                WaitForNotBusy();
                // Reply bytes land at index 10 of SSIVerifyImage, matching their instrument
                // offset, before the copy out.
                ProtocolDriver.Read(10, resultLength, 10, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 10, result, 0, resultLength);
                return;
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Data form: the payload is copied to offset 10 and the message length becomes 8 plus the
        /// payload length. A null or empty payload sends just the two command bytes.
        /// </summary>
        new public void SendCommand(PecsFirmwareCommand CommandType, byte[] data)
        {
            if (m_instrumentHandle != null)
            {
                // Lookup the Command Code and DSP Vector
                int CommandCode = GetCommandCode(CommandType);
                int DSPVector = GetDSPVector(CommandType);
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                WaitForNotBusy();

                // Set the Custom SSI Parameters before sending
                SSIControlImage.SlaveCommand = GetCommandCode(CommandType);
                SSIControlImage.DSPVector = GetDSPVector(CommandType);
                int commandLength = 2;

                if (data != null && data.Length > 0)
                {
                    Array.Copy(data, 0, SSIControlImage.Image, 10, data.Length);
                    commandLength = 8 + data.Length;
                }

                WriteControlStructure(SSIControlImage.Image, commandLength);

                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2); // Execute command from structure
                }
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Routes real-time reads to the matching reader; commands without a reader leave the array
        /// untouched. No control command is sent, because the readers read the instrument buffer
        /// directly.
        /// </summary>
        new public virtual void SendCommand(PecsFirmwareCommand CommandType, ref double[] result)
        {
            if (m_instrumentHandle != null)
            {
                switch (CommandType)
                {
                    case PecsFirmwareCommand.GetRealTimeData:
                        ReadRealTimeData(ref result);
                        break;
                    case PecsFirmwareCommand.GetChannelLevels:
                        ReadRealTimeChannelLevels(ref result);
                        break;
                    case PecsFirmwareCommand.GetGainVector:
                        ReadRealTimeChannelGain(ref result);
                        break;
                    case PecsFirmwareCommand.GetOutputLevels:
                        ReadRealTimeOutputLevels(ref result);
                        break;
                    case PecsFirmwareCommand.GetExpansionFlags:
                        ReadRealTimeExpansionActive(ref result);
                        break;
                    case PecsFirmwareCommand.GetEnvironmentalDetectFlags:
                        ReadRealTimeEnvironmentalDetectFlags(ref result);
                        break;
                    case PecsFirmwareCommand.GetEnvironmentalAdaptGains:
                        ReadRealTimeEnvironmentalAdaptGains(ref result);
                        break;
                    case PecsFirmwareCommand.GetDynamicDirectionalMode:
                        ReadRealTimeDynamicDirectionalMode(ref result);
                        break;
                    case PecsFirmwareCommand.GetBroadbandInputLevel:
                        ReadRealTimeBroadbandInputPower(ref result);
                        break;
                    default:
                        break;
                }
                return;
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Combines the data and reply forms: it sends the payload as the data overload does, waits
        /// for idle, then reads GetCommandResultLength bytes from offset 10.
        /// </summary>
        new public void SendCommand(PecsFirmwareCommand CommandType, byte[] data, out byte[] result)
        {
            if (m_instrumentHandle != null)
            {
                // Lookup the Command Code and DSP Vector
                int CommandCode = GetCommandCode(CommandType);
                int DSPVector = GetDSPVector(CommandType);
                Programmer.SetActiveChannel(m_instrumentHandle.ProgrammerChannel);
                ProtocolDriver.SetDeviceAddress(_InstrumentAddress);
                WaitForNotBusy();

                // Set the Custom SSI Parameters before sending
                SSIControlImage.SlaveCommand = GetCommandCode(CommandType);
                SSIControlImage.DSPVector = GetDSPVector(CommandType);
                int commandLength = 2;

                if (data != null && data.Length > 0)
                {
                    Array.Copy(data, 0, SSIControlImage.Image, 10, data.Length);
                    commandLength = 8 + data.Length;
                }

                WriteControlStructure(SSIControlImage.Image, commandLength);

                if (!m_AutoExecuteEnabled)
                {
                    ProtocolDriver.SendCommand(2); // Execute command from structure
                }

                // The reply is read only after the command finishes.
                WaitForNotBusy();
                commandLength = GetCommandResultLength(CommandType);
                result = new byte[commandLength];
                ProtocolDriver.Read(10, commandLength, 10, SSIVerifyImage.Image);

                Array.Copy(SSIVerifyImage.Image, 10, result, 0, commandLength);
                return;
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        #endregion
    }
}
