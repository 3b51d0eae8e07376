/*
 * Builds and sends slave commands for Tatra 5.1 DSP targets through an SSI control structure held
 * as a byte image. Tatra5WirelessSsiControl reads and writes that image at offsets taken from
 * Tatra5WirelessSsiConstants. It packs a one-byte command, a one-byte memory spec, a 24-bit
 * length, a 24-bit address, a 16-bit buffer address and a 16-bit status. The two protocol classes,
 * one generic over its control type and one wireless, publish capability lists chosen from
 * CheckCapabilty flags. They also map each PecsFirmwareCommand to a DSP command code and a vector
 * argument. Their tone methods select the programmer channel, fill fields of the shared image,
 * wait until not busy, and then write and execute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5
{

    /// <summary>
    /// Updated SSI control structure used in the Tatra 5.1 target processor.  The smaller 28-byte structure was used prior to this point
    /// and will be handled by a subclass - TatraSsiControl.
    /// </summary>
    /// <remarks></remarks>
    public class Tatra5WirelessSsiControl : ITatraSSIControl
    {
        /// <summary>
        /// Raw bytes of the control structure. Every property below reads or writes fixed offsets
        /// of this array, and Image returns this same array reference, so writes made through
        /// either path show up in the other.
        /// </summary>
        private byte[] SSIControlImage;

        /// <summary>
        /// Supplies the byte offset of each field. Multi-byte fields use separate Low, Mid and High
        /// offsets instead of assuming the bytes are contiguous.
        /// </summary>
        private SsiConstants _ssiConstants = new Tatra5WirelessSsiConstants();

        /// <summary>
        /// New constructor to initialize the Image with all zeroes.
        /// </summary>
        /// <remarks></remarks>
        public Tatra5WirelessSsiControl()
        {
        }

        /// <summary>
        /// Allocates a zero-filled image of the given byte count. The count must reach past the
        /// highest offset in _ssiConstants, or the property accessors throw
        /// IndexOutOfRangeException.
        /// </summary>
        public Tatra5WirelessSsiControl(int length)
        {
            SSIControlImage = new byte[length];
            Array.Clear(SSIControlImage, 0, SSIControlImage.Length);
        }

        /// <summary>
        /// Initializes the Tatra SSI structure in preparation for a data block transfer(read memory or write memory). Data is only needed for a target.Write
        /// </summary>
        /// <param name="targetBlock"></param>
        /// <param name="command"></param>
        /// <param name="byteOffset"></param>
        /// <param name="byteLength"></param>
        /// <remarks></remarks>
        public void InitBlockTransfer(IMemoryBlockData targetBlock, SlaveCommands command, int byteOffset, int byteLength)
        {
            // The header fields are written before the range check below. A write that is rejected
            // still leaves the command, memory spec, length and address updated in the image.
            SlaveCommand = (int)command;
            // A memory group that GetMemorySpecCode does not map throws
            // MemoryGroupIDInvalidException here, after only the command byte has been written.
            TargetMemorySpec = GetMemorySpecCode(targetBlock.MemoryBlockSpecification.MemoryGroup);
            // Bytes per addressable word of the target memory; for example, 24 bits per word gives
            // 3.
            int podSize = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
            TransferLength = byteLength;
            // The target address counts words while TransferLength counts bytes. For example, base
            // 0x1000, byteOffset 12 and 3-byte words give 0x1000 + 4 = 0x1004. Integer division
            // drops a partial word, so byteOffset 13 yields the same address.
            TargetAddress = (int)targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + byteOffset / podSize;
            // Only a write to the target carries payload bytes in the image; every other command
            // sends just the header fields set above.
            if(command == SlaveCommands.SSI_ExecWriteBufferToTarget)
            {
                // Attempting to transfer data that is not in the block, in other words, less than or equal to byteOffset
                if(byteOffset >= targetBlock.Size)
                {
                    throw new FirmwareSlaveReportedException($"Attempting to transfer part of a block that do not exist.  byteOffset {byteOffset} >= {targetBlock.Size}");
                }
                // Copies byteLength bytes of the block, starting at byteOffset, into the image at
                // the general-purpose buffer offset. The payload therefore travels in the same
                // image as the header.
                targetBlock.GetDataRange(byteOffset, ref SSIControlImage, _ssiConstants.SSIGeneralPurposeBuffer, byteLength);

            }
        }

        /// <summary>
        /// The set/get of the command argument to the Tatra DSP slave.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public int SlaveCommand
        {
            get
            {
                // Returns a single byte, so the value read back is always in 0..255.
                return SSIControlImage[_ssiConstants.SlaveCommand];
            }
            set
            {
                // Only the low byte is kept; for example, 0x10A is stored and read back as 0x0A.
                SSIControlImage[_ssiConstants.SlaveCommand] = (byte)(value & 0xFF);
            }
        }

        /// <summary>
        /// The copy of the actual SSI structure that can be set to and read from the OCP in continous SSI mode.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public byte[] Image
        {
            get
            {
                // Hands out the live array rather than a copy. The protocol classes write tone
                // arguments straight into it, and those bytes change what the other properties
                // read.
                return SSIControlImage;
            }
        }

        /// <summary>
        /// The set/get of the memory specificaton pack of the memory area that is subject for a command.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public int TargetMemorySpec
        {
            get
            {
                // One byte, 0..255; every code GetMemorySpecCode returns fits.
                return SSIControlImage[_ssiConstants.TargetMemorySpec];
            }
            set
            {
                SSIControlImage[_ssiConstants.TargetMemorySpec] = (byte)(value & 0xFF);
            }
        }

        /// <summary>
        /// The set/get of the length in a read/write block transfer.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public int TransferLength
        {
            get
            {
                // Builds a 24-bit value from three bytes, low byte first. For example, Low 0x2C,
                // Mid 0x01 and High 0x00 give 44 + 256 = 300.
                return SSIControlImage[_ssiConstants.TransferLengthLow] + SSIControlImage[_ssiConstants.TransferLengthMid] * 256 +
                       SSIControlImage[_ssiConstants.TransferLengthHigh] * 65536;
            }
            set
            {
                // Splits the value into three bytes and drops anything above 24 bits. For example,
                // 300 (0x12C) stores Low 0x2C, Mid 0x01, High 0x00, while 0x1000000 would read
                // back as 0.
                SSIControlImage[_ssiConstants.TransferLengthLow] = (byte)(value & 0xFF);
                SSIControlImage[_ssiConstants.TransferLengthMid] = (byte)((value >> 8) & 0xFF);
                SSIControlImage[_ssiConstants.TransferLengthHigh] = (byte)((value >> 16) & 0xFF);
            }
        }

        /// <summary>
        /// The set/get of the targeted address in a read/write block transfer. 
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>

        public int TargetAddress
        {
            get
            {
                // Uses the same 24-bit scheme as TransferLength, assembled high byte first. For
                // example, High 0x00, Mid 0x10 and Low 0x04 read back as 0x1004.
                return SSIControlImage[_ssiConstants.TargetAddressHigh] * 65536 + SSIControlImage[_ssiConstants.TargetAddressMid] * 256 + SSIControlImage[_ssiConstants.TargetAddressLow];
            }
            set
            {
                // Bits above 24 are dropped, so only addresses below 0x1000000 read back
                // unchanged.
                SSIControlImage[_ssiConstants.TargetAddressHigh] = (byte)((value >> 16) & 0xFF);
                SSIControlImage[_ssiConstants.TargetAddressMid] = (byte)((value >> 8) & 0xFF);
                SSIControlImage[_ssiConstants.TargetAddressLow] = (byte)(value & 0xFF);
            }
        }

        /// <summary>
        /// 16-bit field split across two bytes; for example, 0x1234 stores High 0x12 and Low 0x34.
        /// Bits above 16 are dropped on set.
        /// </summary>
        public int SSIBufferAddress
        {
            get
            {
                return SSIControlImage[_ssiConstants.SSIBufferAddressHigh] * 256 + SSIControlImage[_ssiConstants.SSIBufferAddressLow];
            }
            set
            {
                SSIControlImage[_ssiConstants.SSIBufferAddressHigh] = (byte)((value >> 8) & 0xFF);
                SSIControlImage[_ssiConstants.SSIBufferAddressLow] = (byte)(value & 0xFF);
            }
        }
        /// <summary>
        /// The status word indicating exceptions during command execution.
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public int SSIStatus
        {
            get
            {
                // Read-only 16-bit value from two bytes. It reflects only the bytes currently in
                // the image, since nothing in this class reads from the device.
                return SSIControlImage[_ssiConstants.StatusWordHigh] * 256 + SSIControlImage[_ssiConstants.StatusWordLow];
            }
        }
        /// <summary>
        /// Returns the memory specification code for the specified memory.
        /// </summary>
        /// <param name="memGroup"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        protected int GetMemorySpecCode(MemoryGroupID memGroup)
        {
            // Every listed case assigns a code and the default throws, so this initial 0xFFFF is
            // never returned.
            int specCode = 0xFFFF;
            // For example, YDataMemory yields 1 and Fpga yields 9. InitBlockTransfer stores the
            // result through TargetMemorySpec, which keeps only the low byte.
            switch (memGroup)
            {
                case MemoryGroupID.XDataMemory:
                    specCode = 0;
                    break;
                case MemoryGroupID.YDataMemory:
                    specCode = 1;
                    break;
                case MemoryGroupID.PDataMemory:
                    specCode = 2;
                    break;
                case MemoryGroupID.Register:
                    specCode = 3;
                    break;
                case MemoryGroupID.DspMessage:
                    specCode = 5;
                    break;
                case MemoryGroupID.XYDataMemory:
                    specCode = 6;
                    break;
                case MemoryGroupID.IDataMemory:
                    specCode = 7;
                    break;
                case MemoryGroupID.YROMDataMemory:
                    specCode = 6;
                    break;
                case MemoryGroupID.Fpga:
                    specCode = 9;
                    break;
                case MemoryGroupID.IDSPMemory:
                    specCode = 7;
                    break;
                case MemoryGroupID.PYFROMDataMemory:
                    specCode = 8;
                    break;
                default:
                    // Any memory group without a case ends here with an exception instead of
                    // falling back to a code.
                    throw new MemoryGroupIDInvalidException("Tatra5SSIControl.GetMemorySpecCode() : Invalid Memory Group for Tatra.\n");

            }
            return specCode;
        }
    }

    /// <summary>
    /// PECS Firmware Interface Class For Scoutmaster.  
    /// </summary>
    /// <remarks>
    /// Tatra 5.1 DSP protocol and SSI memory map is different from earlier versions. This class updates the protocol
    /// to send commands to the 5.1 target DSP slave.  This version is for a wired magnetic receiver (WMR) device.
    /// </remarks>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra5_1FirmwareProtocol<TSsiControl> : Tatra5FirmwareProtocol<TSsiControl>
        where TSsiControl : ITatraSSIControl, new()
    {


        /// <summary>
        /// Seeds ValidPECSCommands with a fixed list. That list stands until
        /// UpdateCommandCapability replaces it with one built from the capability flags.
        /// </summary>
        public Tatra5_1FirmwareProtocol()
        {
            ValidPECSCommands = new List<PecsFirmwareCommand>()
                                    {
                                        PecsFirmwareCommand.RefreshActive,
                                        PecsFirmwareCommand.ActivatePreset1,
                                        PecsFirmwareCommand.ActivatePreset2,
                                        PecsFirmwareCommand.ActivatePreset3,
                                        PecsFirmwareCommand.ActivatePreset4,
                                        PecsFirmwareCommand.ActivatePreset5,
                                        PecsFirmwareCommand.MuteOutput,
                                        PecsFirmwareCommand.StartRealTimeDataStreaming,
                                        PecsFirmwareCommand.StopRealTimeDataStreaming,
                                        PecsFirmwareCommand.MeasureNoise1,
                                        PecsFirmwareCommand.GetRealTimeData,
                                        PecsFirmwareCommand.EnableOutput,
                                        PecsFirmwareCommand.PulsedSineGen,
                                        PecsFirmwareCommand.StopDSP,
                                        PecsFirmwareCommand.StartDSP,
                                        PecsFirmwareCommand.ToggleSineGen,
                                        PecsFirmwareCommand.ToggleUIEnable
                                      };
        }

        /// <summary>
        /// Send Sine Wave generator ON/OFF Command to DSP with argument TurnON/Off
        /// </summary>
        /// <remarks></remarks>
        public override void EnableSineGenerator(bool turnOn)
        {
            // Always throws. Tone output on this protocol is started through StartTone and stopped
            // through StopTone.
            throw new NotSupportedException($"{nameof(EnableSineGenerator)} not used anymore. StartTone is used instead.");
        }

        public override void StartTone(int frequency, int level)
        {
            // Selects this instrument's programmer channel first, so the wait and the write that
            // follow go to it.
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            // Here the busy wait happens before the shared image is refilled.
            WaitForNotBusy();
            TSsiControl ssiControl = SSIControlImage;
            // Resolves to command code 11 through GetCommandCode.
            ssiControl.SlaveCommand = GetCommandCode(PecsFirmwareCommand.ToggleSineGen);
            // The tone arguments are packed into header bytes instead of the general-purpose
            // buffer. For example, frequency 1000 (0x03E8) puts 0x03 into the TargetMemorySpec
            // byte and 0xE8 into TransferLengthHigh. Level 60 then goes into TransferLengthMid.
            // Only 16 bits of frequency and 8 bits of level survive.
            SSIControlImage.Image[SsiConstants.TargetMemorySpec] = (byte)((frequency >> 8) & 0xFF);
            SSIControlImage.Image[SsiConstants.TransferLengthHigh] = (byte)(frequency & 0xFF);
            SSIControlImage.Image[SsiConstants.TransferLengthMid] = (byte)(level & 0xFF);
            // Writes the image and executes it in one call, passing 4 through as that method's
            // second argument.
            WriteControlWithExecute(SSIControlImage.Image, 4);
        }

        public override void StopTone()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            // Stopping is a bare SSI command 8 with no arguments and no busy wait in this method.
            SendSSICommand(8);
        }

        public override void TriggerBurstToneSequence(ToneSequenceType type, int ? sequenceArgument = null)
        {

            // PulsedSineGen resolves to command 12, with default vector 1 from GetDSPVector.
            int commandId = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int vector = GetDSPVector(PecsFirmwareCommand.PulsedSineGen);

            // A supplied argument replaces the default vector. For example, sequenceArgument 3
            // sends command 12 with vector 3, and null sends command 12 with vector 1.
            if (sequenceArgument != null)
            {
                vector = sequenceArgument.Value;
            }

            SendSlaveCommand(commandId, vector);
        }

        /// <summary>
        /// Filter the analog command list based on the firmware capability vector.
        /// </summary>
        /// <remarks></remarks>
        protected override void UpdateCommandCapability()
        {
            // Starts from empty lists each time, so a capability missing from the current flags
            // also drops out of the published sets.
            List<PecsFirmwareCommand> pecsCommands = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commands = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> status = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurements = new List<FirmwareMeasurement>();

            CommonUpdateCommandCapability(status, commands, pecsCommands, measurements);

            // The four Valid lists are replaced together after filling, rather than appended to.
            ValidPECSCommands = pecsCommands;
            ValidCommands = commands;
            ValidStatusFlags = status;
            ValidMeasurements = measurements;
        }

        /// <summary>
        /// Perform update to the capabilities common to all Tatra5.1 products.
        /// </summary>
        /// <param name="status">The collection of supported statusFlags to be updated</param>
        /// <param name="commands">The collection of supported commands  to be updated</param>
        /// <param name="pecsCommands">The collection of supported pecsCommands to be updated</param>
        /// <param name="measurements">The collections of supported measurements to be updated.</param>
        /// <remarks></remarks>
        protected override void CommonUpdateCommandCapability(List<FirmwareStatusFlag> status, List<FirmwareCommand> commands, List<PecsFirmwareCommand> pecsCommands, List<FirmwareMeasurement> measurements)
        {
            // Busy status is published unconditionally; every other entry below depends on a
            // capability flag.
            status.Add(FirmwareStatusFlag.BusyStatus);
            // Each block handles one flag and does not depend on the others, so any combination of
            // flags yields the union of their entries.
            if (CheckCapabilty(Capabilities.ResetCommand))
            {
                commands.Add(FirmwareCommand.RebootInstrument);
                pecsCommands.Add(PecsFirmwareCommand.ResetDSP);
            }
            if (CheckCapabilty(Capabilities.RefreshMemory))
            {
                // The single generic ActivatePreset command pairs with the five numbered PECS
                // presets. GetCommandCode sends all of them as code 10, and GetDSPVector tells
                // them apart.
                commands.Add(FirmwareCommand.RefreshActive);
                commands.Add(FirmwareCommand.ActivatePreset);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset1);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset2);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset3);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset4);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset5);
            }
            if (CheckCapabilty(Capabilities.ToggleSine))
            {
                // Starting a tone, custom tone sequences and the sine status flag all depend on
                // the ToggleSine capability.
                commands.Add(FirmwareCommand.StartTone);
                commands.Add(FirmwareCommand.StartCustomToneSequence);
                commands.Add(FirmwareCommand.StopCustomToneSequence);
                status.Add(FirmwareStatusFlag.SineGeneratorStatus);
                pecsCommands.Add(PecsFirmwareCommand.ToggleSineGen);
            }
            if (CheckCapabilty(Capabilities.EnableOutput))
            {
                commands.Add(FirmwareCommand.MuteOutput);
                status.Add(FirmwareStatusFlag.MuteStatus);
                pecsCommands.Add(PecsFirmwareCommand.MuteOutput);
                pecsCommands.Add(PecsFirmwareCommand.EnableOutput);
            }
            if (CheckCapabilty(Capabilities.RealTimeStreaming))
            {
                measurements.Add(FirmwareMeasurement.RealTimeData);
                measurements.Add(FirmwareMeasurement.CorrectedInputLevels);
                status.Add(FirmwareStatusFlag.RealTimeDataActive);
                pecsCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.GetRealTimeData);
            }
            if (CheckCapabilty(Capabilities.PlayIndicator))
            {
                commands.Add(FirmwareCommand.ToneBurstSequence);
                commands.Add(FirmwareCommand.GetNlpSpeed);
                commands.Add(FirmwareCommand.SetNlpLxLevel);
                pecsCommands.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }
            // Block checksum support only sets BlockVerifyAvailable and publishes no command.
            if (CheckCapabilty(Capabilities.BlockChecksum))
            {
                BlockVerifyAvailable = true;
            }
            // StopDSP and StartDSP are published as a pair, because they share code 6 and differ
            // only by vector.
            if (CheckCapabilty(Capabilities.DSPEnable))
            {
                pecsCommands.Add(PecsFirmwareCommand.StopDSP);
                pecsCommands.Add(PecsFirmwareCommand.StartDSP);
                status.Add(FirmwareStatusFlag.DSPEnabled);
            }
            if (CheckCapabilty(Capabilities.CallSubProgram))
            {
                commands.Add(FirmwareCommand.CallSubProgram);
                pecsCommands.Add(PecsFirmwareCommand.CallSubProgram);
            }
            // Publishes both UI commands that share code 9, which GetDSPVector separates as vector
            // 0 and vector 1.
            if (CheckCapabilty(Capabilities.EnableFittingSession))
            {
                commands.Add(FirmwareCommand.EnableUserInterface);
                pecsCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
                pecsCommands.Add(PecsFirmwareCommand.CmdDisableUserButtonInterface);
                status.Add(FirmwareStatusFlag.UIEnableStatus);
            }
            if (CheckCapabilty(Capabilities.FBCResetSupport))
            {
                commands.Add(FirmwareCommand.ResetFBCInitialization);
            }
            if (CheckCapabilty(Capabilities.ReadWriteMemory))
            {
                pecsCommands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                commands.Add(FirmwareCommand.RestoreSettings);
            }
            if (CheckCapabilty(Capabilities.DataLogSupport))
            {
                pecsCommands.Add(PecsFirmwareCommand.ResetDataLog);
                pecsCommands.Add(PecsFirmwareCommand.DisableDataLog);
                status.Add(FirmwareStatusFlag.StatusMuted);
            }
            // Message CRC checking is switched on for both directions together.
            if (CheckCapabilty(Capabilities.ReadWriteChecksum2))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;
                int retryCount = 0;
                // If CRCMaxAttempts is missing from the app settings or is not an integer,
                // TryParse returns false and MessageCRCMaxAttempts keeps its prior value. For
                // example, a setting of "5" sets it to 5. The invariant culture keeps the parse
                // independent of machine locale.
                if (int.TryParse(System.Configuration.ConfigurationManager.AppSettings["CRCMaxAttempts"], System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out retryCount))
                {
                    MessageCRCMaxAttempts = retryCount;
                }
            }
            if (CheckCapabilty(Capabilities.RWBlock2))
            {
                // Only RWBlock2 calls UpdateBlockReadWriteVersion, and it does so before adding
                // its command entries.
                UpdateBlockReadWriteVersion();
                // RWBlock2, RWBlock3 and RWBlock4 each require BurnRAMBlock. The Contains checks
                // keep it to one entry when several of these flags are set.
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }
                commands.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }
            if (CheckCapabilty(Capabilities.RWBlock3))
            {
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }
                commands.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }
            if (CheckCapabilty(Capabilities.RWBlock4))
            {
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }
                commands.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }
            // RF status is a status flag only, with no matching command.
            if (CheckCapabilty(Capabilities.RFEnable))
            {
                status.Add(FirmwareStatusFlag.RF_Enabled);
            }
        }


        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {

            // Any PecsFirmwareCommand without a case falls to the default and yields 0.
            int commandId = 0;

            //this is a mapping of PECS COMMAND values to DSP FLASH COMMAND values (same as CMD_NO present in CMDREC of FlashDataStructure.asm file)
            switch (commandType)
            {
                // Several PECS commands share one DSP code and differ only by the vector from
                // GetDSPVector. MuteOutput and EnableOutput send 8 with vectors 0 and 1. StopDSP
                // and StartDSP send 6 with 0 and 1. RefreshActive sends 10 with 255, while
                // ActivatePreset1 to ActivatePreset6 send 10 with 0 to 5.
                case PecsFirmwareCommand.ResetDSP:
                    commandId = 3;
                    break;
                case PecsFirmwareCommand.CallSubProgram:
                    commandId = 7;
                    break;
                case PecsFirmwareCommand.RefreshActive:
                case PecsFirmwareCommand.ActivatePreset1:
                case PecsFirmwareCommand.ActivatePreset2:
                case PecsFirmwareCommand.ActivatePreset3:
                case PecsFirmwareCommand.ActivatePreset4:
                case PecsFirmwareCommand.ActivatePreset5:
                case PecsFirmwareCommand.ActivatePreset6:
                    commandId = 10;
                    break;
                case PecsFirmwareCommand.CmdUserButtonPress:
                    commandId = 9;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    commandId = 12;
                    break;
                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    commandId = 15;
                    break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    commandId = 16;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                    commandId = 8;
                    break;
                case PecsFirmwareCommand.EnableOutput:
                    commandId = 8;
                    break;
                case PecsFirmwareCommand.StopDSP:
                    commandId = 6;
                    break;
                case PecsFirmwareCommand.StartDSP:
                    commandId = 6;
                    break;
                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    commandId = 14;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    commandId = 20;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    commandId = 21;
                    break;
                case PecsFirmwareCommand.GetWirelessStatistics:
                    commandId = 26;
                    break;
                // CmdUseCloud and CmdSetCloudClientOperatingMode share code 28 and are told apart
                // by vectors 1 and 0.
                case PecsFirmwareCommand.CmdUseCloud:
                    commandId = 28;
                    break;
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    commandId = 28;
                    break;
                case PecsFirmwareCommand.CmdWriteUserInputs:
                    commandId = 29;
                    break;
                // CmdDisableUserButtonInterface and ToggleUIEnable share code 9 and are told apart
                // by vectors 1 and 0.
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                    commandId = 9;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                    commandId = 9;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                    commandId = 11;
                    break;
                case PecsFirmwareCommand.DisableDataLog:
                    commandId = 18;
                    break;
                case PecsFirmwareCommand.ResetDataLog:
                    commandId = 19;
                    break;
                default:
                    commandId = 0;
                    break;

            }

            return commandId;
        }

        /// <summary>
        /// To support the Tatra 5.1 protocol, we can optionally pass in a parameter to get a vector based on the PECS command
        /// type (since a protocol was previously written to the drivers using these vectors).  If there was no vector argument
        /// then the value was set to zero.
        /// </summary>
        /// <param name="commandType"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            // Commands without a case get vector 0. Several listed commands also map to 0, so a 0
            // result alone does not show whether a command was mapped.
            int vector = 0;

            switch (commandType)
            {
                // Vector 255 keeps a refresh apart from the preset indices 0 to 5 that share
                // command code 10.
                case PecsFirmwareCommand.RefreshActive:
                    vector = 255;
                    break;
                case PecsFirmwareCommand.ActivatePreset1:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.ActivatePreset2:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ActivatePreset3:
                    vector = 2;
                    break;
                case PecsFirmwareCommand.ActivatePreset4:
                    vector = 3;
                    break;
                case PecsFirmwareCommand.ActivatePreset5:
                    vector = 4;
                    break;
                case PecsFirmwareCommand.ActivatePreset6:
                    vector = 5;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.EnableOutput:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.StopDSP:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.StartDSP:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ChangeEEPROMMemoryBank1:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                    vector = 0;
                    break;
                // Default burst vector; TriggerBurstToneSequence replaces it when the caller
                // passes a sequence argument.
                case PecsFirmwareCommand.PulsedSineGen:
                    vector = 1;
                    break;
                default:
                    vector = 0;
                    break;
            }

            return vector;
        }

    }

    /// <summary>
    /// PECS Firmware Interface Class For Scoutmaster (Tatra 5.1 DSP).  
    /// </summary>
    /// <remarks></remarks>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra5_1WirelessFirmwareProtocol: Tatra5WirelessFirmwareProtocol
    {
        public Tatra5_1WirelessFirmwareProtocol()
        {
        }

        /// <summary>
        /// Filter the analog command list based on the firmware capability vector.
        /// </summary>
        /// <remarks></remarks>
        protected override void UpdateCommandCapability()
        {
            // Fills the lists through this class's own CommonUpdateCommandCapability override,
            // then appends the wireless-only entries before publishing.
            List<PecsFirmwareCommand> pecsCommands = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commands = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> status = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurements = new List<FirmwareMeasurement>();

            CommonUpdateCommandCapability(status, commands, pecsCommands, measurements);

            // Entries from the three flags below are appended after the common ones, so they
            // follow the shared entries in the published lists.
            if (CheckCapabilty(Capabilities.Hd312Ota))
            {
                commands.Add(FirmwareCommand.HearingAid);
                pecsCommands.Add(PecsFirmwareCommand.CmdWriteUserInputs);
            }

            if (CheckCapabilty(Capabilities.MallardPresenceDevDetect))
            {
                commands.Add(FirmwareCommand.SetFirmwareAuth);
                pecsCommands.Add(PecsFirmwareCommand.FirmwareAuthentication);
            }

            if (CheckCapabilty(Capabilities.MessageDelay))
            {
                commands.Add(FirmwareCommand.SetPresenceIndicator);
                pecsCommands.Add(PecsFirmwareCommand.SetMessageDelay);
            }

            // All four lists are replaced together, so the extra wireless entries are published at
            // the same moment as the common ones.
            ValidPECSCommands = pecsCommands;
            ValidCommands = commands;
            ValidStatusFlags = status;
            ValidMeasurements = measurements;
        }
        public override void EnableSineGenerator(bool turnOn)
        {
            // Always throws; tones are controlled through StartTone and StopTone.
            throw new NotSupportedException($"{nameof(EnableSineGenerator)} not used anymore. StartTone is used instead.");
        }

        /// <summary>
        /// Same capability table as the generic protocol, except that FBCResetSupport here also
        /// publishes SetRemoteShadowRegister.
        /// </summary>
        protected override void CommonUpdateCommandCapability(List<FirmwareStatusFlag> status, List<FirmwareCommand> commands, List<PecsFirmwareCommand> pecsCommands, List<FirmwareMeasurement> measurements)
        {
            // Busy status is always published, whatever the flags.
            status.Add(FirmwareStatusFlag.BusyStatus);
            if (CheckCapabilty(Capabilities.ResetCommand))
            {
                commands.Add(FirmwareCommand.RebootInstrument);
                pecsCommands.Add(PecsFirmwareCommand.ResetDSP);
            }

            if (CheckCapabilty(Capabilities.RefreshMemory))
            {
                commands.Add(FirmwareCommand.RefreshActive);
                commands.Add(FirmwareCommand.ActivatePreset);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset1);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset2);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset3);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset4);
                pecsCommands.Add(PecsFirmwareCommand.ActivatePreset5);
            }

            if (CheckCapabilty(Capabilities.ToggleSine))
            {
                commands.Add(FirmwareCommand.StartTone);
                commands.Add(FirmwareCommand.StartCustomToneSequence);
                commands.Add(FirmwareCommand.StopCustomToneSequence);
                status.Add(FirmwareStatusFlag.SineGeneratorStatus);
                pecsCommands.Add(PecsFirmwareCommand.ToggleSineGen);
            }

            if (CheckCapabilty(Capabilities.EnableOutput))
            {
                commands.Add(FirmwareCommand.MuteOutput);
                status.Add(FirmwareStatusFlag.MuteStatus);
                pecsCommands.Add(PecsFirmwareCommand.MuteOutput);
                pecsCommands.Add(PecsFirmwareCommand.EnableOutput);
            }

            if (CheckCapabilty(Capabilities.RealTimeStreaming))
            {
                measurements.Add(FirmwareMeasurement.RealTimeData);
                measurements.Add(FirmwareMeasurement.CorrectedInputLevels);
                status.Add(FirmwareStatusFlag.RealTimeDataActive);
                pecsCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.GetRealTimeData);
            }

            if (CheckCapabilty(Capabilities.PlayIndicator))
            {
                commands.Add(FirmwareCommand.ToneBurstSequence);
                commands.Add(FirmwareCommand.GetNlpSpeed);
                commands.Add(FirmwareCommand.SetNlpLxLevel);
                pecsCommands.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }

            if (CheckCapabilty(Capabilities.BlockChecksum))
            {
                BlockVerifyAvailable = true;
            }

            if (CheckCapabilty(Capabilities.DSPEnable))
            {
                pecsCommands.Add(PecsFirmwareCommand.StopDSP);
                pecsCommands.Add(PecsFirmwareCommand.StartDSP);
                status.Add(FirmwareStatusFlag.DSPEnabled);
            }

            if (CheckCapabilty(Capabilities.CallSubProgram))
            {
                commands.Add(FirmwareCommand.CallSubProgram);
                pecsCommands.Add(PecsFirmwareCommand.CallSubProgram);
            }

            if (CheckCapabilty(Capabilities.EnableFittingSession))
            {
                commands.Add(FirmwareCommand.EnableUserInterface);
                pecsCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
                pecsCommands.Add(PecsFirmwareCommand.CmdDisableUserButtonInterface);
                status.Add(FirmwareStatusFlag.UIEnableStatus);
            }

            if (CheckCapabilty(Capabilities.FBCResetSupport))
            {
                commands.Add(FirmwareCommand.ResetFBCInitialization);
                // This extra entry is the one difference from the generic protocol's table.
                pecsCommands.Add(PecsFirmwareCommand.SetRemoteShadowRegister);
            }

            if (CheckCapabilty(Capabilities.ReadWriteMemory))
            {
                pecsCommands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                commands.Add(FirmwareCommand.RestoreSettings);
            }

            if (CheckCapabilty(Capabilities.DataLogSupport))
            {
                pecsCommands.Add(PecsFirmwareCommand.ResetDataLog);
                pecsCommands.Add(PecsFirmwareCommand.DisableDataLog);
                status.Add(FirmwareStatusFlag.StatusMuted);
            }

            if (CheckCapabilty(Capabilities.ReadWriteChecksum2))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;
                int retryCount = 0;
                // If the setting is missing or is not an integer, the previous
                // MessageCRCMaxAttempts stays in effect.
                if (int.TryParse(System.Configuration.ConfigurationManager.AppSettings["CRCMaxAttempts"], System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out retryCount))
                {
                    MessageCRCMaxAttempts = retryCount;
                }
            }

            if (CheckCapabilty(Capabilities.RWBlock2))
            {
                // The block read/write version is updated only when RWBlock2 is set.
                UpdateBlockReadWriteVersion();
                // The Contains checks here and under RWBlock3 and RWBlock4 keep BurnRAMBlock to a
                // single entry.
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }
                commands.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }

            if (CheckCapabilty(Capabilities.RWBlock3))
            {
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }
                commands.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }

            if (CheckCapabilty(Capabilities.RWBlock4))
            {
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }
                commands.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }

            if (CheckCapabilty(Capabilities.RFEnable))
            {
                status.Add(FirmwareStatusFlag.RF_Enabled);
            }
        }

        public override void StartTone(int frequency, int level)
        {
            // Selects the channel before any image write or busy wait.
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            // Uses the same code 11 as the generic protocol, but sets it through the property
            // instead of a local.
            SSIControlImage.SlaveCommand = GetCommandCode(PecsFirmwareCommand.ToggleSineGen);
            // Three argument bytes: frequency high, frequency low, then level. For example,
            // frequency 1000 and level 60 give 0x03, 0xE8, 0x3C.
            byte[] data = { (byte)((frequency >> 8) & 0xFF), (byte)(frequency & 0xFF), (byte)(level & 0xFF) };
            var length = data.Length;
            // The write covers every byte of the image from offset 0 up to the TargetMemorySpec
            // offset, the three arguments and one more byte; with TargetMemorySpec at offset n,
            // that is n + 4 bytes. The copy that follows overwrites the TargetMemorySpec byte and
            // the two bytes after it.
            var writeAddr = (int)(SsiConstants.TargetMemorySpec + length + 1); // + 1 for terminator
                                                                   // Copy to local array
            Buffer.BlockCopy(data, 0, SSIControlImage.Image, SsiConstants.TargetMemorySpec, length);
            // Unlike the generic StartTone, the image is filled before the wait here, but the
            // write and the execute still happen only after it.
            WaitForNotBusy();
            // Sends only the leading writeAddr bytes of the image, and a separate call then starts
            // execution.
            WriteControlStructure(SSIControlImage.Image, writeAddr, false);
            SendExecuteCommand();
        }

        public override void StopTone()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            // Same stop command 8 as the generic protocol, sent without a busy wait.
            SendSSICommand(8);
        }

        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {

            // Resolves through this class's GetDSPVector override, which returns 1 for
            // PulsedSineGen.
            int commandId = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int vector = GetDSPVector(PecsFirmwareCommand.PulsedSineGen);

            // A non-null argument replaces the vector; for example, 2 sends command 12 with vector
            // 2.
            if (sequenceArgument != null)
            {
                vector = sequenceArgument.Value;
            }

            SendSlaveCommand(commandId, vector);
        }
        /// <summary>
        /// Fixes the vectors for the tone commands and defers every other command to the base class
        /// mapping.
        /// </summary>
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            int vector = 0;

            switch (commandType)
            {
                // Starting and stopping a tone both use vector 0.
                case PecsFirmwareCommand.ToggleSineGen:
                case PecsFirmwareCommand.StopTone:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    vector = 1;
                    break;
                default:
                    // Any command not listed above takes whatever vector the base class returns.
                    vector = base.GetDSPVector(commandType);
                    break;
            }

            return vector;
        }

        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            // Selects the channel before the image is modified.
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // Command 22 is written as a literal rather than through GetCommandCode, and the
            // memory spec byte is zeroed.
            SSIControlImage.SlaveCommand = 22;
            SSIControlImage.TargetMemorySpec = 0;

            // This is an explicit cast, so command data that does not implement
            // IToneGenDigitalData throws InvalidCastException here, before anything is sent.
            var commandDataStream = (IToneGenDigitalData)commandData;

            bool useTempToneSequence = false;
            // The stream returns both the payload bytes and a flag, which is passed unchanged to
            // WriteControlStructure.
            var commandBuffer = commandDataStream.GetSSIDataStream(out useTempToneSequence);

            var length = commandBuffer.Length;
            // The write length covers the whole control header, the payload and one more byte; for
            // example, a 10-byte stream gives SSIControlLength + 11. The copy that follows throws
            // ArgumentException if the payload runs past the end of the image.
            var writeAddr = SsiConstants.SSIControlLength + length + 1; // + 1 for terminator
                                                                        // Copy to local array
            Buffer.BlockCopy(commandBuffer, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, length);

            // The busy wait comes after the image is filled but before anything goes out.
            WaitForNotBusy();
            // Writes the leading writeAddr bytes and passes the stream's flag through.
            WriteControlStructure(SSIControlImage.Image, writeAddr, useTempToneSequence);
            // Execution is a separate step that follows the write.
            SendExecuteCommand();

        }

        public override void StopToneSequence()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // Stops the sequence by sending command 9 straight to ProtocolDriver, without touching
            // the SSI image or waiting for busy.
            ProtocolDriver.SendCommand(9);
        } 

    }
}
