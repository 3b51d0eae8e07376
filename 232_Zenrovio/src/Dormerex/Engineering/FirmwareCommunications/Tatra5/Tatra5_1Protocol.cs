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
        private byte[] SSIControlImage;

        private SsiConstants _ssiConstants = new Tatra5WirelessSsiConstants();

        /// <summary>
        /// New constructor to initialize the Image with all zeroes.
        /// </summary>
        /// <remarks></remarks>
        public Tatra5WirelessSsiControl()
        {
        }

        public Tatra5WirelessSsiControl(int length)
        {
            // The image must be sized to cover every offset in the SSI constants. The
            // parameterless constructor leaves it null, and then every accessor throws.
            SSIControlImage = new byte[length];
            // A new array is already all zero in .NET, so this clear does not change its contents.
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
            SlaveCommand = (int)command;
            TargetMemorySpec = GetMemorySpecCode(targetBlock.MemoryBlockSpecification.MemoryGroup);
            // BitsPerWord is assumed to be a multiple of 8 and at least 8; a value below 8 gives
            // podSize 0 and the division below throws.
            int podSize = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
            TransferLength = byteLength;
            // The address is counted in device words, not bytes, so the byte offset is divided by
            // the word size. Example: a 24-bit block (podSize 3) at base 0x1000 with byteOffset 30
            // gives address 0x1000 + 10. Integer division drops any remainder, so byteOffset
            // should be a multiple of podSize.
            TargetAddress = (int)targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + byteOffset / podSize;
            if(command == SlaveCommands.SSI_ExecWriteBufferToTarget)
            {
                // Attempting to transfer data that is not in the block, in other words, less than or equal to byteOffset
                if(byteOffset >= targetBlock.Size)
                {
                    throw new FirmwareSlaveReportedException($"Attempting to transfer part of a block that do not exist.  byteOffset {byteOffset} >= {targetBlock.Size}");
                }
                // The payload is copied into the image starting at the general-purpose buffer
                // offset, so the image must be at least that offset plus byteLength bytes long; a
                // too-short image fails inside GetDataRange rather than here.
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
                return SSIControlImage[_ssiConstants.SlaveCommand];
            }
            set
            {
                // Only the low 8 bits of the value are kept; command codes above 255 wrap around.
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
                // The transfer length is a 24-bit little-endian value spread over three bytes.
                // Example: 70000 is stored as low 0x70, mid 0x11 and high 0x01. Anything above
                // 0xFFFFFF is silently cut down to its low 24 bits.
                return SSIControlImage[_ssiConstants.TransferLengthLow] + SSIControlImage[_ssiConstants.TransferLengthMid] * 256 +
                       SSIControlImage[_ssiConstants.TransferLengthHigh] * 65536;
            }
            set
            {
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
                // The target address is 24 bits, split into separate high, mid and low byte slots,
                // and a larger value is cut down to 24 bits when written.
                return SSIControlImage[_ssiConstants.TargetAddressHigh] * 65536 + SSIControlImage[_ssiConstants.TargetAddressMid] * 256 + SSIControlImage[_ssiConstants.TargetAddressLow];
            }
            set
            {
                SSIControlImage[_ssiConstants.TargetAddressHigh] = (byte)((value >> 16) & 0xFF);
                SSIControlImage[_ssiConstants.TargetAddressMid] = (byte)((value >> 8) & 0xFF);
                SSIControlImage[_ssiConstants.TargetAddressLow] = (byte)(value & 0xFF);
            }
        }

        public int SSIBufferAddress
        {
            get
            {
                // The buffer address holds only 16 bits, so any higher bits of the assigned value
                // are dropped.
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
                // The status word is read-only; it is put together from its high and low bytes as
                // the device reported them.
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
            int specCode = 0xFFFF;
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
                    throw new MemoryGroupIDInvalidException("Tatra5SSIControl.GetMemorySpecCode() : Invalid Memory Group for Tatra.\n");

            }
            return specCode;
        }
    }

#if TATRA5_PROTOCOL
    // Out of the build with Tatra5FirmwareProtocol.cs, their base: it needs device command/capability/status
    // codes that no file gives (see the project file).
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


        public Tatra5_1FirmwareProtocol()
        {
            ValidPECSCommands = new List<PecsFirmwareCommand>()
                                    {
                                        PecsFirmwareCommand.PlayTone500Hz,
                                        PecsFirmwareCommand.PlayTone1600Hz,
                                        PecsFirmwareCommand.PlayToneDriverTest,
                                        PecsFirmwareCommand.PlayToneWhiteNoise,
                                        PecsFirmwareCommand.PlayToneAllTones,
                                        PecsFirmwareCommand.PlayMwaBeep,
                                        PecsFirmwareCommand.ResetDspDamage,
                                        PecsFirmwareCommand.ReadDspCalibration,
                                        PecsFirmwareCommand.MeasureBattery,
                                        PecsFirmwareCommand.MeasureNoise1,
                                        PecsFirmwareCommand.MeasureTemp1,
                                        PecsFirmwareCommand.SetFaultCounter,
                                        PecsFirmwareCommand.ToneBurst,
                                        PecsFirmwareCommand.ReadDspSSIAttrib,
                                        PecsFirmwareCommand.WriteDspSSIAttrib,
                                        PecsFirmwareCommand.StartTone,
                                        PecsFirmwareCommand.ReadRollingId
                                      };
        }

        /// <summary>
        /// Send Sine Wave generator ON/OFF Command to DSP with argument TurnON/Off
        /// </summary>
        /// <remarks></remarks>
        public override void EnableSineGenerator(bool turnOn)
        {
            // Tone output on this firmware goes through StartTone, so any call to this method
            // fails at runtime.
            throw new NotSupportedException($"{nameof(EnableSineGenerator)} not used anymore. StartTone is used instead.");
        }

        public override void StartTone(int frequency, int level)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            // The local copy is used only to set the command code; the image bytes below are then
            // written straight through SSIControlImage.Image.
            TSsiControl ssiControl = SSIControlImage;
            ssiControl.SlaveCommand = GetCommandCode(PecsFirmwareCommand.StartTone);
            // StartTone reuses the memory-spec and transfer-length slots as its arguments:
            // frequency high byte, frequency low byte, then level. Example: frequency 1000
            // (0x03E8) with level 20 writes 0x03, 0xE8 and 0x14. Only the low 16 bits of frequency
            // and the low 8 bits of level are sent.
            SSIControlImage.Image[SsiConstants.TargetMemorySpec] = (byte)((frequency >> 8) & 0xFF);
            SSIControlImage.Image[SsiConstants.TransferLengthHigh] = (byte)(frequency & 0xFF);
            SSIControlImage.Image[SsiConstants.TransferLengthMid] = (byte)(level & 0xFF);
            // Only the first four bytes of the control image are written with the execute request,
            // so the command and the three argument bytes must sit inside that range.
            WriteControlWithExecute(SSIControlImage.Image, 4);
        }

        public override void StopTone()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            // Stopping is a bare SSI command 8. It needs no busy wait and no argument bytes,
            // unlike StartTone.
            SendSSICommand(8);
        }

        public override void TriggerBurstToneSequence(ToneSequenceType type, int ? sequenceArgument = null)
        {

            int commandId = GetCommandCode(PecsFirmwareCommand.ToneBurst);
            int vector = GetDSPVector(PecsFirmwareCommand.ToneBurst);

            // A caller-supplied argument replaces the default burst vector as it is, with no range
            // check, so any value goes straight to the slave.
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
            List<PecsFirmwareCommand> pecsCommands = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commands = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> status = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurements = new List<FirmwareMeasurement>();

            // All four lists start out empty and are filled only by the capability checks, so a
            // capability that is not reported leaves its commands out. The constructor's fixed
            // command list is replaced in full.
            CommonUpdateCommandCapability(status, commands, pecsCommands, measurements);

            // The lists are assigned only after they are fully built, so the Valid* properties
            // always show the result of a complete capability scan.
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
            status.Add(FirmwareStatusFlag.ReportStatus);
            if (CheckCapabilty(Capabilities.DataRange))
            {
                commands.Add(FirmwareCommand.SetProgrammingRange);
                pecsCommands.Add(PecsFirmwareCommand.SetDataRange);
            }
            if (CheckCapabilty(Capabilities.AToD))
            {
                commands.Add(FirmwareCommand.PlayTone500Hz);
                commands.Add(FirmwareCommand.PlayTone1600Hz);
                pecsCommands.Add(PecsFirmwareCommand.PlayTone500Hz);
                pecsCommands.Add(PecsFirmwareCommand.PlayTone1600Hz);
                pecsCommands.Add(PecsFirmwareCommand.PlayToneDriverTest);
                pecsCommands.Add(PecsFirmwareCommand.PlayToneWhiteNoise);
                pecsCommands.Add(PecsFirmwareCommand.PlayToneAllTones);
                pecsCommands.Add(PecsFirmwareCommand.PlayMwaBeep);
            }
            if (CheckCapabilty(Capabilities.SsiMode))
            {
                commands.Add(FirmwareCommand.SineWaveOn);
                commands.Add(FirmwareCommand.PlayTone);
                commands.Add(FirmwareCommand.StopTone);
                status.Add(FirmwareStatusFlag.SineWaveGenOn);
                pecsCommands.Add(PecsFirmwareCommand.StartTone);
            }
            if (CheckCapabilty(Capabilities.WriteFaultCounter))
            {
                commands.Add(FirmwareCommand.ResetDspDamage);
                status.Add(FirmwareStatusFlag.FaultTime);
                pecsCommands.Add(PecsFirmwareCommand.ResetDspDamage);
                pecsCommands.Add(PecsFirmwareCommand.SetFaultCounter);
            }
            if (CheckCapabilty(Capabilities.Measurements))
            {
                measurements.Add(FirmwareMeasurement.HeadroomMeasurement);
                measurements.Add(FirmwareMeasurement.Vref2MVReading);
                status.Add(FirmwareStatusFlag.CalibrationLevelGet);
                pecsCommands.Add(PecsFirmwareCommand.ReadDspCalibration);
                pecsCommands.Add(PecsFirmwareCommand.MeasureBattery);
                pecsCommands.Add(PecsFirmwareCommand.MeasureTemp1);
            }
            if (CheckCapabilty(Capabilities.Tof))
            {
                commands.Add(FirmwareCommand.SetRwdSetupAddress);
                commands.Add(FirmwareCommand.SetRwdDsp);
                commands.Add(FirmwareCommand.SetRwdDelay);
                pecsCommands.Add(PecsFirmwareCommand.AssertAudioSwitch);
            }
            if (CheckCapabilty(Capabilities.CrcCheck))
            {
                BlockVerifyAvailable = true;
            }
            if (CheckCapabilty(Capabilities.SsiAttributes))
            {
                pecsCommands.Add(PecsFirmwareCommand.ReadDspSSIAttrib);
                pecsCommands.Add(PecsFirmwareCommand.WriteDspSSIAttrib);
                status.Add(FirmwareStatusFlag.SSIAttribStatus);
            }
            if (CheckCapabilty(Capabilities.ToneBurst))
            {
                commands.Add(FirmwareCommand.TriggerBurstMode);
                pecsCommands.Add(PecsFirmwareCommand.PlayTone);
            }
            if (CheckCapabilty(Capabilities.Eeprom))
            {
                commands.Add(FirmwareCommand.SetTransId);
                pecsCommands.Add(PecsFirmwareCommand.ReadRollingId);
                pecsCommands.Add(PecsFirmwareCommand.ReadEEPROMStatus);
                status.Add(FirmwareStatusFlag.EepromStatus);
            }
            if (CheckCapabilty(Capabilities.RemoteShadowProg))
            {
                commands.Add(FirmwareCommand.SetShadowRegAddress);
            }
            if (CheckCapabilty(Capabilities.ExtendedBuild))
            {
                pecsCommands.Add(PecsFirmwareCommand.CalibrationDevIdentify);
                commands.Add(FirmwareCommand.CalibrationDevIdentify);
            }
            if (CheckCapabilty(Capabilities.MalcCommunicationsAdiBattChec))
            {
                pecsCommands.Add(PecsFirmwareCommand.EnableConnectDetect);
                pecsCommands.Add(PecsFirmwareCommand.ConnectDetectStatus);
                status.Add(FirmwareStatusFlag.MalcStatus);
            }
            if (CheckCapabilty(Capabilities.MessageCrc))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;
                int retryCount = 0;
                // The retry limit changes only when the CRCMaxAttempts setting parses as an
                // integer. If the setting is missing or malformed, the current
                // MessageCRCMaxAttempts value stays as it was.
                if (int.TryParse(System.Configuration.ConfigurationManager.AppSettings["CRCMaxAttempts"], System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out retryCount))
                {
                    MessageCRCMaxAttempts = retryCount;
                }
            }
            if (CheckCapabilty(Capabilities.FixedPatternMeas))
            {
                // UpdateBlockReadWriteVersion runs only when FixedPatternMeas is reported, before
                // BlockTransfer is added.
                UpdateBlockReadWriteVersion();
                // Three separate capabilities can each enable BlockTransfer, so every one of them
                // checks first to keep it from being listed twice.
                if (!commands.Contains(FirmwareCommand.BlockTransfer))
                {
                    commands.Add(FirmwareCommand.BlockTransfer);
                }
                commands.Add(FirmwareCommand.AdcBistMeasVref);
            }
            if (CheckCapabilty(Capabilities.NewSsiBistComm))
            {
                if (!commands.Contains(FirmwareCommand.BlockTransfer))
                {
                    commands.Add(FirmwareCommand.BlockTransfer);
                }
                commands.Add(FirmwareCommand.AdcTofMeasVref);
            }
            if (CheckCapabilty(Capabilities.BankBlockTransfer))
            {
                if (!commands.Contains(FirmwareCommand.BlockTransfer))
                {
                    commands.Add(FirmwareCommand.BlockTransfer);
                }
                commands.Add(FirmwareCommand.BankBlockTransfer);
            }
            if (CheckCapabilty(Capabilities.ResetStatus))
            {
                status.Add(FirmwareStatusFlag.ResetStatus);
            }
        }


        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {

            int commandId = 0;

            //this is a mapping of PECS COMMAND values to DSP FLASH COMMAND values (same as CMD_NO present in CMDREC of FlashDataStructure.asm file)
            switch (commandType)
            {
                case PecsFirmwareCommand.SetDataRange:
                    commandId = 3;
                    break;
                case PecsFirmwareCommand.PlayTone:
                    commandId = 7;
                    break;
                case PecsFirmwareCommand.PlayTone500Hz:
                case PecsFirmwareCommand.PlayTone1600Hz:
                case PecsFirmwareCommand.PlayToneDriverTest:
                case PecsFirmwareCommand.PlayToneWhiteNoise:
                case PecsFirmwareCommand.PlayToneAllTones:
                case PecsFirmwareCommand.PlayMwaBeep:
                case PecsFirmwareCommand.PlayToneCustom:
                    // All fixed tones share code 10. GetDSPVector picks which one plays: 255 for
                    // 500 Hz, 0 for 1600 Hz, and 1 to 5 for the rest.
                    commandId = 10;
                    break;
                case PecsFirmwareCommand.SineWaveOn:
                    commandId = 9;
                    break;
                case PecsFirmwareCommand.ToneBurst:
                    commandId = 12;
                    break;
                case PecsFirmwareCommand.ReadDspCalibration:
                    commandId = 15;
                    break;
                case PecsFirmwareCommand.MeasureBattery:
                    commandId = 16;
                    break;
                case PecsFirmwareCommand.ResetDspDamage:
                    commandId = 8;
                    break;
                case PecsFirmwareCommand.SetFaultCounter:
                    commandId = 8;
                    break;
                case PecsFirmwareCommand.ReadDspSSIAttrib:
                    commandId = 6;
                    break;
                case PecsFirmwareCommand.WriteDspSSIAttrib:
                    commandId = 6;
                    break;
                case PecsFirmwareCommand.CalibrationDevIdentify:
                    commandId = 14;
                    break;
                case PecsFirmwareCommand.SetRwdSetupAddress:
                    commandId = 20;
                    break;
                case PecsFirmwareCommand.SetRwdDsp:
                    commandId = 21;
                    break;
                case PecsFirmwareCommand.WriteMessageCrc:
                    commandId = 26;
                    break;
                case PecsFirmwareCommand.AdcBistStart:
                    commandId = 28;
                    break;
                case PecsFirmwareCommand.AdcBistHeadroom:
                    commandId = 28;
                    break;
                case PecsFirmwareCommand.SetProductCode:
                    commandId = 29;
                    break;
                case PecsFirmwareCommand.ReadEEPROMStatus:
                    commandId = 9;
                    break;
                case PecsFirmwareCommand.ReadRollingId:
                    commandId = 9;
                    break;
                case PecsFirmwareCommand.StartTone:
                    commandId = 11;
                    break;
                case PecsFirmwareCommand.ConnectDetectStatus:
                    commandId = 18;
                    break;
                case PecsFirmwareCommand.EnableConnectDetect:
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
            int vector = 0;

            // The vector is the argument sent along with a shared command code. Any command not
            // listed gets 0, so 0 means both "no argument" and a real first choice such as
            // PlayTone1600Hz.
            switch (commandType)
            {
                case PecsFirmwareCommand.PlayTone500Hz:
                    vector = 255;
                    break;
                case PecsFirmwareCommand.PlayTone1600Hz:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.PlayToneDriverTest:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.PlayToneWhiteNoise:
                    vector = 2;
                    break;
                case PecsFirmwareCommand.PlayToneAllTones:
                    vector = 3;
                    break;
                case PecsFirmwareCommand.PlayMwaBeep:
                    vector = 4;
                    break;
                case PecsFirmwareCommand.PlayToneCustom:
                    vector = 5;
                    break;
                case PecsFirmwareCommand.ResetDspDamage:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.SetFaultCounter:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ReadDspSSIAttrib:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.WriteDspSSIAttrib:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ReadMessageCrc:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.AdcBistHeadroom:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.AdcBistStart:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ReadEEPROMStatus:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ReadRollingId:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.ToneBurst:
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
            List<PecsFirmwareCommand> pecsCommands = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commands = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> status = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurements = new List<FirmwareMeasurement>();

            // The common scan runs first, and the extra wireless capabilities are then added on
            // top of those results.
            CommonUpdateCommandCapability(status, commands, pecsCommands, measurements);

            if (CheckCapabilty(Capabilities.Hd312Ota))
            {
                commands.Add(FirmwareCommand.HearingAid);
                pecsCommands.Add(PecsFirmwareCommand.SetProductCode);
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

            ValidPECSCommands = pecsCommands;
            ValidCommands = commands;
            ValidStatusFlags = status;
            ValidMeasurements = measurements;
        }
        public override void EnableSineGenerator(bool turnOn)
        {
            throw new NotSupportedException($"{nameof(EnableSineGenerator)} not used anymore. StartTone is used instead.");
        }

        protected override void CommonUpdateCommandCapability(List<FirmwareStatusFlag> status, List<FirmwareCommand> commands, List<PecsFirmwareCommand> pecsCommands, List<FirmwareMeasurement> measurements)
        {
            status.Add(FirmwareStatusFlag.ReportStatus);
            if (CheckCapabilty(Capabilities.DataRange))
            {
                commands.Add(FirmwareCommand.SetProgrammingRange);
                pecsCommands.Add(PecsFirmwareCommand.SetDataRange);
            }

            if (CheckCapabilty(Capabilities.AToD))
            {
                commands.Add(FirmwareCommand.PlayTone500Hz);
                commands.Add(FirmwareCommand.PlayTone1600Hz);
                pecsCommands.Add(PecsFirmwareCommand.PlayTone500Hz);
                pecsCommands.Add(PecsFirmwareCommand.PlayTone1600Hz);
                pecsCommands.Add(PecsFirmwareCommand.PlayToneDriverTest);
                pecsCommands.Add(PecsFirmwareCommand.PlayToneWhiteNoise);
                pecsCommands.Add(PecsFirmwareCommand.PlayToneAllTones);
                pecsCommands.Add(PecsFirmwareCommand.PlayMwaBeep);
            }

            if (CheckCapabilty(Capabilities.SsiMode))
            {
                commands.Add(FirmwareCommand.SineWaveOn);
                commands.Add(FirmwareCommand.PlayTone);
                commands.Add(FirmwareCommand.StopTone);
                status.Add(FirmwareStatusFlag.SineWaveGenOn);
                pecsCommands.Add(PecsFirmwareCommand.StartTone);
            }

            if (CheckCapabilty(Capabilities.WriteFaultCounter))
            {
                commands.Add(FirmwareCommand.ResetDspDamage);
                status.Add(FirmwareStatusFlag.FaultTime);
                pecsCommands.Add(PecsFirmwareCommand.ResetDspDamage);
                pecsCommands.Add(PecsFirmwareCommand.SetFaultCounter);
            }

            if (CheckCapabilty(Capabilities.Measurements))
            {
                measurements.Add(FirmwareMeasurement.HeadroomMeasurement);
                measurements.Add(FirmwareMeasurement.Vref2MVReading);
                status.Add(FirmwareStatusFlag.CalibrationLevelGet);
                pecsCommands.Add(PecsFirmwareCommand.ReadDspCalibration);
                pecsCommands.Add(PecsFirmwareCommand.MeasureBattery);
                pecsCommands.Add(PecsFirmwareCommand.MeasureTemp1);
            }

            if (CheckCapabilty(Capabilities.Tof))
            {
                commands.Add(FirmwareCommand.SetRwdSetupAddress);
                commands.Add(FirmwareCommand.SetRwdDsp);
                commands.Add(FirmwareCommand.SetRwdDelay);
                pecsCommands.Add(PecsFirmwareCommand.AssertAudioSwitch);
            }

            if (CheckCapabilty(Capabilities.CrcCheck))
            {
                BlockVerifyAvailable = true;
            }

            if (CheckCapabilty(Capabilities.SsiAttributes))
            {
                pecsCommands.Add(PecsFirmwareCommand.ReadDspSSIAttrib);
                pecsCommands.Add(PecsFirmwareCommand.WriteDspSSIAttrib);
                status.Add(FirmwareStatusFlag.SSIAttribStatus);
            }

            if (CheckCapabilty(Capabilities.ToneBurst))
            {
                commands.Add(FirmwareCommand.TriggerBurstMode);
                pecsCommands.Add(PecsFirmwareCommand.PlayTone);
            }

            if (CheckCapabilty(Capabilities.Eeprom))
            {
                commands.Add(FirmwareCommand.SetTransId);
                pecsCommands.Add(PecsFirmwareCommand.ReadRollingId);
                pecsCommands.Add(PecsFirmwareCommand.ReadEEPROMStatus);
                status.Add(FirmwareStatusFlag.EepromStatus);
            }

            if (CheckCapabilty(Capabilities.RemoteShadowProg))
            {
                commands.Add(FirmwareCommand.SetShadowRegAddress);
                // This wireless variant also adds SetRemoteShadowRegister when RemoteShadowProg is
                // set, which the wired scan does not do.
                pecsCommands.Add(PecsFirmwareCommand.SetRemoteShadowRegister);
            }

            if (CheckCapabilty(Capabilities.ExtendedBuild))
            {
                pecsCommands.Add(PecsFirmwareCommand.CalibrationDevIdentify);
                commands.Add(FirmwareCommand.CalibrationDevIdentify);
            }

            if (CheckCapabilty(Capabilities.MalcCommunicationsAdiBattChec))
            {
                pecsCommands.Add(PecsFirmwareCommand.EnableConnectDetect);
                pecsCommands.Add(PecsFirmwareCommand.ConnectDetectStatus);
                status.Add(FirmwareStatusFlag.MalcStatus);
            }

            if (CheckCapabilty(Capabilities.MessageCrc))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;
                int retryCount = 0;
                if (int.TryParse(System.Configuration.ConfigurationManager.AppSettings["CRCMaxAttempts"], System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out retryCount))
                {
                    MessageCRCMaxAttempts = retryCount;
                }
            }

            if (CheckCapabilty(Capabilities.FixedPatternMeas))
            {
                UpdateBlockReadWriteVersion();
                if (!commands.Contains(FirmwareCommand.BlockTransfer))
                {
                    commands.Add(FirmwareCommand.BlockTransfer);
                }
                commands.Add(FirmwareCommand.AdcBistMeasVref);
            }

            if (CheckCapabilty(Capabilities.NewSsiBistComm))
            {
                if (!commands.Contains(FirmwareCommand.BlockTransfer))
                {
                    commands.Add(FirmwareCommand.BlockTransfer);
                }
                commands.Add(FirmwareCommand.AdcTofMeasVref);
            }

            if (CheckCapabilty(Capabilities.BankBlockTransfer))
            {
                if (!commands.Contains(FirmwareCommand.BlockTransfer))
                {
                    commands.Add(FirmwareCommand.BlockTransfer);
                }
                commands.Add(FirmwareCommand.BankBlockTransfer);
            }

            if (CheckCapabilty(Capabilities.ResetStatus))
            {
                status.Add(FirmwareStatusFlag.ResetStatus);
            }
        }

        public override void StartTone(int frequency, int level)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            SSIControlImage.SlaveCommand = GetCommandCode(PecsFirmwareCommand.StartTone);
            // The same argument order as the wired protocol: frequency high byte, frequency low
            // byte, level, copied in as a block starting at the memory-spec offset.
            byte[] data = { (byte)((frequency >> 8) & 0xFF), (byte)(frequency & 0xFF), (byte)(level & 0xFF) };
            var length = data.Length;
            // The write length covers everything from the start of the image up to the last
            // argument byte, plus one byte for the terminator. Example: with the memory-spec
            // offset at 1 and three data bytes, four bytes reach the device.
            var writeAddr = (int)(SsiConstants.TargetMemorySpec + length + 1); // + 1 for terminator
                                                                   // Copy to local array
            Buffer.BlockCopy(data, 0, SSIControlImage.Image, SsiConstants.TargetMemorySpec, length);
            // The image is filled in before the wait, so a slave that is still busy only delays
            // the write; it never sees a half-built structure.
            WaitForNotBusy();
            // The control structure has to be in place before SendExecuteCommand, because the
            // execute makes the slave act on whatever the image holds at that point.
            WriteControlStructure(SSIControlImage.Image, writeAddr, false);
            SendExecuteCommand();
        }

        public override void StopTone()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            SendSSICommand(8);
        }

        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {

            int commandId = GetCommandCode(PecsFirmwareCommand.ToneBurst);
            int vector = GetDSPVector(PecsFirmwareCommand.ToneBurst);

            // A caller-supplied sequence argument takes the place of the default burst vector of
            // 1.
            if (sequenceArgument != null)
            {
                vector = sequenceArgument.Value;
            }

            SendSlaveCommand(commandId, vector);
        }
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            int vector = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.StartTone:
                case PecsFirmwareCommand.StopTone:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.ToneBurst:
                    vector = 1;
                    break;
                default:
                    // Any command not listed here takes its vector from the base protocol.
                    vector = base.GetDSPVector(commandType);
                    break;
            }

            return vector;
        }

        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // The enum value itself goes into the command slot, not a code taken from
            // GetCommandCode, and SlaveCommand keeps only its low 8 bits.
            SSIControlImage.SlaveCommand = (int)PecsFirmwareCommand.PlayToneSequence;
            SSIControlImage.TargetMemorySpec = 0;

            // The cast throws InvalidCastException when the caller passes command data that is not
            // digital tone-generator data.
            var commandDataStream = (IToneGenDigitalData)commandData;

            bool useTempToneSequence = false;
            // The stream call can set useTempToneSequence, and that flag is passed through
            // unchanged to the structure write below.
            var commandBuffer = commandDataStream.GetSSIDataStream(ref useTempToneSequence);

            var length = commandBuffer.Length;
            // The length covers the whole fixed control structure, the tone data after it, and one
            // terminator byte. Note that the data is copied in at the general-purpose buffer
            // offset while the length is measured from the end of the control structure.
            var writeAddr = SsiConstants.SSIControlLength + length + 1; // + 1 for terminator
                                                                        // Copy to local array
            Buffer.BlockCopy(commandBuffer, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, length);

            // The wait comes before the write, so a sequence that is still playing is never
            // overwritten while it runs.
            WaitForNotBusy();
            WriteControlStructure(SSIControlImage.Image, writeAddr, useTempToneSequence);
            SendExecuteCommand();

        }

        public override void StopToneSequence()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // Stopping a sequence sends command 9 straight to the protocol driver and skips the
            // SSI control image altogether.
            ProtocolDriver.SendCommand(9);
        } 

    }
#endif
}
