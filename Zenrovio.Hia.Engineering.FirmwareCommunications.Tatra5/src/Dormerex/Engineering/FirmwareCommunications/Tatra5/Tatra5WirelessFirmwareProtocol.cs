#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4;
using Zenrovio.Hia.HardwareProgrammer;

#endregion

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5
{
    /// <summary>
    /// Tatra5 wireless firmware protocol.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra5WirelessFirmwareProtocol : Tatra5FirmwareProtocol<Tatra5WirelessSsiControl>, IWriteDataCommands, IBLELinkProperties
    {
        /// <summary>
        /// RTD buffer length
        /// </summary>
        public const int RtdBufferLength = 128;

        /// <summary>
        /// ctor
        /// </summary>
        public Tatra5WirelessFirmwareProtocol()
        {
            SsiConstants = new Tatra5WirelessSsiConstants();
        }

        /// <summary>
        /// Abort fbc initialization code.
        /// </summary>
        protected override int AbortFBCInitializationCommand
        {
            get { return 0x06; }
        }

        /// <summary>
        /// Command to update firmware status, read and store the status.
        /// </summary>
        protected override void UpdateStatus()
        {
            byte[] status = ProtocolDriver.SendStatusCommandWithRead();
            // The 2-byte status reply is big-endian: byte 0 is the high byte.
            this.LatestStatus = (((int)status[0]) << 8) | status[1];
        }

        /// <summary>
        /// Read firmware config data unique to this instrument product
        /// </summary>
        /// <param name="programmerChannel">Programmer channel to use for communication</param>
        protected override FirmwareConfig ReadInstrumentInfo(ulong programmerChannel)
        {
            FirmwareConfig firmwareConfig = null;
            Programmer.SetActiveChannel(programmerChannel);
            var driver = ProtocolDriver as IBluetoothGattAccess;
            if (driver != null)
            {
                byte[] firmwareInfo = null;
                try
                {
                    // If the first version characteristic cannot be read, for any error or a null
                    // result, the second one is tried. An error there is not caught.
                    firmwareInfo = driver.ReadCharacteristic<byte[]>("43a7fe35b0584eafe111ead424986c89");
                }
                catch
                {
                    firmwareInfo = null;
                }

                if (firmwareInfo == null)
                {
                    firmwareInfo = driver.ReadCharacteristic<byte[]>("43a7fe35b05846afe111ead4ee966c89");
                }
                // Only bytes 6 to 10 of the version record are used, so the record must be at
                // least 11 bytes long.
                firmwareConfig = new FirmwareConfig();
                firmwareConfig.PlatformID = firmwareInfo[6];
                firmwareConfig.PlatformVersion = firmwareInfo[7];
                firmwareConfig.FirmwareID = firmwareInfo[8];
                firmwareConfig.FittingBreakingVersion = firmwareInfo[9];
                firmwareConfig.FittingCompatibleVersion = firmwareInfo[10];
            }
            else
            {
                throw new CommandNotSupportedException("The comamnd (SSI_CMD_SEND_VERSION) is not supported by this instrument.");
            }

            return firmwareConfig;
        }

        /// <summary>
        /// Send Execute Command to firmware
        /// </summary>
        protected override void SendExecuteCommand()
        {
        }

        protected override void SendSlaveCommand(int commandCode, int dspVector)
        {
            this.SSIControlImage.SlaveCommand = commandCode;
            this.SSIControlImage.TargetMemorySpec = dspVector;
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WriteControlWithExecute(this.SSIControlImage.Image, 2);
        }

        /// <summary>
        /// Set the verification options
        /// </summary>
        /// <param name="verify">true to enable verification</param>
        protected override void SetVerificationMode(bool verify)
        {
            // Every verification option is turned off here, whatever value verify has.
            this.MessageCRCRead = false;
            this.MessageCRCWrite = false;
            this.BlockVerify = false;
            this.PacketVerify = false;
        }
        
        /// <summary>
        /// Write the SSI Control structure, execute the command, and check the firmware status.
        /// </summary>
        protected override void WriteControlWithExecute(byte[] ssiControlStruct, int messageLength)
        {
            WriteControlStructure(ssiControlStruct, messageLength);
        }

        /// <summary>
        /// Write the SSI Control structure, and check the firmware status.
        /// </summary>
        protected override void WriteControlStructure(byte[] ssiControlStruct, int messageLength, bool requiresAsyncSemantics = false)
        {
            if (this.MessageCRCWrite)
            {
                // The CRC-framed write is the message plus a 5-byte header, 2 header CRC bytes and
                // 2 message CRC bytes; for a 10-byte message the buffer is 19 bytes.
                var writeMessageLength = messageLength + 9;

                var headerBuffer = new byte[5];
                var messageBuffer = new byte[messageLength];

                // The control image carries a 2-byte prefix that the CRC frame replaces with its
                // own header, so the copy starts at offset 2.
                Buffer.BlockCopy(ssiControlStruct, 2, messageBuffer, 0, messageLength);
                var writeBuffer = new byte[writeMessageLength];

                headerBuffer[0] = (byte) WriteWithCRCCommand;
                headerBuffer[1] = (byte) 0x00;
                headerBuffer[2] = (byte) 0x02;
                headerBuffer[3] = (byte) ((messageLength >> 8) & 0xFF);
                headerBuffer[4] = (byte) ((messageLength) & 0xFF);

                // The header and the message body each get their own big-endian CRC, header CRC at
                // offsets 5 and 6, message CRC right after the body.
                var headerCRC = this.GetCRCForByteBuffer(headerBuffer, 0);
                Buffer.BlockCopy(headerBuffer, 0, writeBuffer, 0, 5);
                writeBuffer[5] = (byte)((headerCRC >> 8) & 0xFF);
                writeBuffer[6] = (byte)((headerCRC) & 0xFF);

                var messageCRC = this.GetCRCForByteBuffer(messageBuffer, 0);
                Buffer.BlockCopy(messageBuffer, 0, writeBuffer, 7, messageLength);
                var idx = messageLength + 7;
                writeBuffer[idx] = (byte)((messageCRC >> 8) & 0xFF);
                writeBuffer[idx + 1] = (byte)((messageCRC) & 0xFF);

                // Each failed status check uses up one try; when the count reaches zero an
                // IOIntegrityException is thrown. A MessageCRCMaxAttempts of zero or less still
                // allows one write before throwing.
                int tries = this.MessageCRCMaxAttempts;
                var loopControl = true;
                while (loopControl)
                {
                    ProtocolDriver.WriteData(writeBuffer);
                    UpdateStatus();
                    // Either bit in 0x3000 of the status word marks a rejected message, and the
                    // same buffer is resent.
                    loopControl = (this.LatestStatus & 0x3000) != 0;
                    if (loopControl)
                    {
                        tries--;
                        var errorMessage = this.GetType().Name + ".WriteControlStructure - Message CRC Verification Failed - Status = 0x" + this.LatestStatus.ToString("X4", CultureInfo.InvariantCulture);
                        this.Log.Warn(errorMessage);
                        this.Log.Warn(tries + " tries remaining for CRC Verificiation");
                        if (tries <= 0)
                        {
                            throw new IOIntegrityException(errorMessage);
                        }
                    }
                }
            }
            else if (!requiresAsyncSemantics)
            {
                var statusBuffer = new byte[2];
                // The device answers with a 2-byte big-endian status, which becomes LatestStatus.
                ProtocolDriver.WriteWithRead(2, messageLength, 2, ssiControlStruct, statusBuffer.Length, 0, statusBuffer);
                this.LatestStatus = (((int)statusBuffer[0]) << 8) | statusBuffer[1];
                // Bit 0x04 of the low status byte reports whether the firmware runs commands on
                // its own.
                AutoExecuteEnabled = (statusBuffer[1] & 0x04) != 0;
            }
            else
            {
                // This method of transfer allows us to reformat the message content, as needed for different transport layers.
                ProtocolDriver.Write(2, messageLength, 0, Enumerable.Repeat<byte>(0xC2, 1).Concat(ssiControlStruct.Skip(2)).ToArray());
            }
        }

        #region IWriteDataCommands
        
        /// <summary>
        /// Write data to the hearing aid
        /// </summary>
        /// <param name="transaction">Details of the type of read / write command</param>
        /// <param name="programmerChannel">Programmer channel to use for communication</param>
        public void WriteData(IDataReadWriteTransaction transaction, ulong programmerChannel)
        {
            string characteristic;
            byte[] writeBuffer;
            switch (transaction.DataReadWriteType)
            {
                case DataReadWriteType.HAVolumeControl:
                    characteristic = "43a7fe35b05848afe111ead448976c89";
                    // This is a read-modify-write: the current characteristic value is read first
                    // so the bytes not changed here go back unchanged.
                    var readPowerTransaction = new DataReadWriteTransaction(DataReadWriteType.HAVolumeControl, -1, -1);
                    var powerBuffer = this.ReadData(readPowerTransaction, programmerChannel);
                    // The power value sits at bit 3 and up of byte 1; a value of 2 becomes 0x10.
                    // The cast keeps only the low 8 bits, and the other bits of that byte are
                    // overwritten.
                    var powerSetting = transaction.PrimaryData << 3;
                    powerBuffer[1] = (byte)powerSetting;
                    writeBuffer = powerBuffer;
                    break;
                case DataReadWriteType.MemoryEnable:
                    characteristic = "43a7fe35b05857afe111ead478996c89";
                    var readControlTransaction = new DataReadWriteTransaction(DataReadWriteType.MemoryEnable, -1, -1);
                    var controlBuffer = this.ReadData(readControlTransaction, programmerChannel);
                    var bitIndex = transaction.SecondaryData;
                    var controlSetting = transaction.PrimaryData;
                    // SecondaryData picks the bit in byte 0 to change; PrimaryData of 1 sets it
                    // and any other value clears it, so all other control bits are kept.
                    var bitVector = 1 << bitIndex;
                    var currentControlBits = (int)controlBuffer[0];
                    if (controlSetting == 1)
                    {
                        currentControlBits = currentControlBits | bitVector;
                    }
                    else
                    {
                        currentControlBits = currentControlBits & ~bitVector;
                    }
                    controlBuffer[0] = (byte)currentControlBits;
                    writeBuffer = controlBuffer;
                    break;
                default:
                    throw new NotImplementedException(transaction.DataReadWriteType.ToString());
            }
            
            // The channel is chosen only after the read-back above, because ReadData sets the
            // active channel itself.
            Programmer.SetActiveChannel(programmerChannel);
            ((IBluetoothGattAccess)ProtocolDriver).WriteCharacteristic<byte[]>(characteristic, writeBuffer);
        }

        /// <summary>
        /// Read data from the hearing aid
        /// </summary>
        /// <param name="transaction">Details of the type of read / write command</param>
        /// <param name="programmerChannel">Programmer channel to use for communication</param>
        public byte[] ReadData(Firmware.IDataReadWriteTransaction transaction, ulong programmerChannel)
        {
            string characteristic;
            switch (transaction.DataReadWriteType)
            {
                case DataReadWriteType.HAVolumeControl:
                    characteristic = "43a7fe35b05848afe111ead448976c89";
                    break;
                case DataReadWriteType.MemoryEnable:
                    characteristic = "43a7fe35b05857afe111ead478996c89";
                    break;
                default:
                    throw new NotImplementedException(transaction.DataReadWriteType.ToString());
            }
           
            Programmer.SetActiveChannel(programmerChannel);
            return ((IBluetoothGattAccess)ProtocolDriver).ReadCharacteristic<byte[]>(characteristic);
        }

        #endregion IWriteDataCommands

        #region IBLELinkProperties

        /// <summary>
        /// updates TATRA aid settings to support BLE Wireless link speed
        /// </summary>
        public void EnableBLEWirelessLinkSpeed()
        {
            if (IsCommandSupported(FirmwareCommand.EnableBLEWirelessLinkSpeed))
            {
                SendCommand(PecsFirmwareCommand.EnableBLEWirelessLinkSpeed);
            }
        }
        #endregion IBLELinkProperties

        /// <summary>
        /// Do the additional initialize steps we typically need for wireless firmware drivers
        /// </summary>
        protected override void DoAdditionalIdentifySteps()
        {
            // Every identify step ends with the link switched to high speed.
            this.UpdateBLELinkSpeed(BLELinkSpeed.High);
        }

        /// <summary>
        /// Write control memory and read back the SSI General Purpose buffer.
        /// </summary>
        /// <param name="blockLength">Length of the control image</param>
        /// <param name="headerLength">Additional BLE header portion</param>
        protected override void WriteReadControlWithSSIBufferReadback(int blockLength, int headerLength)
        {
            this.ProtocolDriver.WriteWithRead(
               SsiConstants.SlaveCommand,
                headerLength,
                2,
                SSIControlImage.Image,
                blockLength,
                SsiConstants.SSIGeneralPurposeBuffer,
                SSIVerifyImage.Image);
        }

        /// <summary>
        /// command to enable auto execute command.
        /// </summary>
        public override void EnableAutoExecute()
        {
            //no auto execute for tatra5
        }

        public override void DisableWirelessCommunication()
        {
            //no wireless communication to disable
        }

        /// <summary>
        /// Read firmware SSI capabilities
        /// </summary>
        protected override void ReadSSICapabilites(ulong programmerChannel)
        {
            Log.Info(this.GetType().Name + ".ReadSSICapabilites " + programmerChannel);

            var gattAccess = ProtocolDriver as IBluetoothGattAccess;
            Programmer.SetActiveChannel(programmerChannel);
            byte[] sendBuffer = { 0x11 };
            byte[] ssiCapabilites = gattAccess.ExchangeData(sendBuffer);

            // Five capability bytes are joined little-endian into a 40-bit value; bytes
            // {0x01,0x02,0,0,0} give 0x0201.
            this.CapabilityFlags = ssiCapabilites[0] +
                                    (ssiCapabilites[1] * 256L) +
                                    (ssiCapabilites[2] * 65536L) +
                                    (ssiCapabilites[3] * 16777216L) +
                                    (ssiCapabilites[4] * 4294967296L);
            // A capability value of zero is replaced by 512, which still leaves a base set of
            // commands available.
            if (this.CapabilityFlags == 0)
            {
                CapabilityFlags = 512L;
            }
            UpdateCommandCapability();
        }

        /// <summary>
        /// Determine the commands available from firmware
        /// </summary>
        protected override void UpdateCommandCapability()
        {
            List<PecsFirmwareCommand> pecsCommands = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commands = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> statusFlags = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurements = new List<FirmwareMeasurement>();

            this.CommonUpdateCommandCapability(statusFlags, commands, pecsCommands, measurements);

            // The capability-specific commands are added after the common ones, then every list is
            // published in one step.
            if (this.CheckCapabilty(Capabilities.FLAG_AUTO_DETECT))
            {
                commands.Add(FirmwareCommand.AutoDetect);
                pecsCommands.Add(PecsFirmwareCommand.AutoDetectCalculation);
            }

            if (this.CheckCapabilty(Capabilities.FLAG_STREAMING_MUSIC))
            {
                commands.Add(FirmwareCommand.StreamingMusic);
                pecsCommands.Add(PecsFirmwareCommand.ToggleBalance);
            }

            if (this.CheckCapabilty(Capabilities.EnableBLEWirelessLinkSpeed))
            {
                commands.Add(FirmwareCommand.EnableBLEWirelessLinkSpeed);
                pecsCommands.Add(PecsFirmwareCommand.EnableBLEWirelessLinkSpeed);
            }

            this.ValidPECSCommands = pecsCommands;
            ValidCommands = commands;
            this.ValidStatusFlags = statusFlags;
            ValidMeasurements = measurements;
        }

        /// <summary>
        /// Check the CLAST_STATUS register.
        /// </summary>
        /// <param name="statusType">the status type flag for which to check the status</param>
        /// <returns>true if the status of the last command indicates success/true</returns>
        protected override bool CheckLastStatus(InstrumentStatus statusType)
        {
            var result = false;
            // Power-setting checks that need a data read are rejected before the switch runs, so
            // they never reach the base class.
            if (statusType == InstrumentStatus.CheckPowerSettingWithDataRead)
            {
                throw new StatusBitInvalidException(this.GetType().Name + ".CheckLastStatus(), Status Type - " + statusType + " is not supported");
            }

            switch (statusType)
            {
                case InstrumentStatus.DeviceResponding:
                    // The device counts as responding when either bit 0x1000 or bit 0x2000 is set,
                    // the same bits that mark a CRC failure during a write.
                    result = (this.LatestStatus & 0x1000) != 0 || (this.LatestStatus & 0x2000) != 0;
                    break;
                case InstrumentStatus.BusyStatus:
                    // Busy is always reported false and AutoDetect always true, matching
                    // WaitForNotBusy, which never waits.
                    result = false;
                    break;
                case InstrumentStatus.AutoDetect:
                    result = true;
                    break;
                case InstrumentStatus.BLEWirelessLinkSpeed:
                    result = (this.LatestStatus & 0x200) != 0;
                    break;
                case InstrumentStatus.RecieverOutput:
                    result = (this.LatestStatus & 0x400) != 0;
                    break;
                default:
                    result = base.CheckLastStatus(statusType);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Read the nvm checksum for a range of memory
        /// </summary>
        /// <param name="targetBlock">Firmware memory block containing range to test</param>
        /// <param name="range">Range of memory (within the block) to calculate the checksum for</param>
        /// <returns>Checksum calculated for the instrument memory controlled by the target memory block range</returns>
        protected override int ReadMemoryRangeChecksum(IMemoryBlockData targetBlock, MemoryRange range)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            int bytesPerWord = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;

            // The start address is a byte address, word offset times bytes per word, while the
            // length stays in words.
            int transferStartAddress = (int)targetBlock.GetRangeEffectiveStart(range) * bytesPerWord;
            int transferLengthInWords = (int)targetBlock.GetRangeLengthInWords(range);

            this.SSIControlImage.InitBlockTransfer(targetBlock, SlaveCommands.SSI_ExecBlockChecksum, transferStartAddress, transferLengthInWords);
            
            // The checksum request is the command byte, the memory spec, then a 3-byte length and
            // a 3-byte address taken from the prepared control image, each high byte first.
            List<byte> buf = new List<byte>()
                {
                    (byte)SlaveCommands.SSI_ExecBlockChecksum,
                    (byte)SSIControlImage.TargetMemorySpec,
                    SSIControlImage.Image[SsiConstants.TransferLengthHigh],
                    SSIControlImage.Image[SsiConstants.TransferLengthMid],
                    SSIControlImage.Image[SsiConstants.TransferLengthLow],
                    SSIControlImage.Image[SsiConstants.TargetAddressHigh],
                    SSIControlImage.Image[SsiConstants.TargetAddressMid],
                    SSIControlImage.Image[SsiConstants.TargetAddressLow]
                };
            byte[] InstrumentChecksumBuffer = ProtocolDriver.SendSlaveCommandWithResponse(buf.ToArray(), 2);

            Log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[0]: " + InstrumentChecksumBuffer[0].ToString("X2", CultureInfo.InvariantCulture));
            Log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[1]: " + InstrumentChecksumBuffer[1].ToString("X2", CultureInfo.InvariantCulture));

            // The 2-byte checksum reply is big-endian: {0x12,0x34} gives 0x1234.
            return (int)InstrumentChecksumBuffer[1] + ((int)InstrumentChecksumBuffer[0] * 256);
        }

        /// <summary>
        /// Read RTD data from instrument and unpack it.
        /// </summary>
        /// <param name="result">Array of doubles to be filled out with the result</param>
        protected override void ReadRealTimeData(ref double[] result)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            var buffer = new byte[RtdBufferLength];

            try
            {
                // with driverless air we need to allow the custom read RTD to be used.
                var customRTDDriver = this.ProtocolDriver as ICustomReadRealTimeDataBuffer;
                // Live data can only be read through a driver that offers the custom buffer read;
                // any other driver causes a ProgrammerException.
                if (customRTDDriver == null)
                {
                    throw new ProgrammerException("Protocol Driver being used does not support custom read RTD command");
                }

                buffer = customRTDDriver.ReadRealTimeDataBuffer(RtdBufferLength);
                var realTimeData = new RealTimeData();
                realTimeData.UnpackBuffer(buffer);
                realTimeData.PackResult(ref result);
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this method.
                throw ex;
            }
        }

        /// <summary>
        /// Wait for the not-busy flag to clear, use the status flag command
        /// </summary>
        /// <returns>True if status bit toggle, False if timeout or error</returns>
        protected override bool WaitForNotBusy()
        {
            return true;
        }

        /// <summary>
        /// Gets the length of the real time data array.
        /// </summary>
        protected override int RealTimeArrayLength
        {
            get
            {
                // The unpacked result array is 138 entries long, while the raw buffer read is 128
                // bytes.
                return 138;
            }
        }

        #region SubProgram Commands
        /// <summary>
        /// Instruct the firmware to execute a subprogram and return after the instruction is issued.
        /// </summary>
        /// <param name="subProgramEntryPoint">The 16-bit start address of the subprogram</param>
        public override void ExecuteSubProgram(uint subProgramEntryPoint)
        {
            this.ExecuteSubProgramWithOptionalResponse(subProgramEntryPoint, true);
        }

        /// <summary>
        /// Instruct the firmware to execute a subprogram and return after the instruction is issued without expecting a response.
        /// </summary>
        /// <param name="subProgramEntryPoint">The 16-bit start address of the subprogram</param>
        public override void ExecuteSubProgramWithoutResponse(uint subProgramEntryPoint)
        {
            this.ExecuteSubProgramWithOptionalResponse(subProgramEntryPoint, false);
        }

        private void ExecuteSubProgramWithOptionalResponse(uint subProgramEntryPoint, bool expectResponse)
        {
            if (this.Programmer == null ||
                this.Programmer.IsInstrumentConnected(this.InstrumentHandle.ProgrammerChannel) == false)
            {
                throw new EngineeringException("Instrument is not connected.");
            }

            bool supportsCommand = this.IsValidCommand(HardwareProgrammer.InstrumentCommand.CallSubProgram);

            if (supportsCommand)
            {
                this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
                var buffer = new byte[3];
                // The subprogram request is the command byte followed by the entry point, high
                // byte first; only the low 16 bits of the address are sent.
                buffer[0] = 0x07;
                buffer[1] = Convert.ToByte((subProgramEntryPoint >> 8) & 0xFF);
                buffer[2] = Convert.ToByte(subProgramEntryPoint & 0xFF);
                if (expectResponse)
                {
                    var result = new byte[2];
                    result = this.ProtocolDriver.SendSlaveCommandWithResponse(buffer, result.Length);
                    // With a response expected, the 2-byte status reply is stored big-endian as
                    // LatestStatus.
                    this.LatestStatus = (((int)result[0]) << 8) | result[1];
                }
                else
                {
                    this.ProtocolDriver.SendSlaveCommandWithResponse(buffer, 0);
                }
            }
            else
            {
                throw new EngineeringException("ExecuteSubProgram is not supported.");
            }
        }
        #endregion

        #region ToneGeneration Commands
        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            this.SSIControlImage.SlaveCommand = 22;
            this.SSIControlImage.TargetMemorySpec = 0x0;

            IToneGenDigitalData toneGenData = commandData as IToneGenDigitalData;
            bool requiresAsyncSemantics = false;
            var digitalData = toneGenData.GetSSIDataStream(out requiresAsyncSemantics);

            int digitalLength = digitalData.Length;
            // The message length counts 2 bytes more than the tone data, for the command and
            // memory-spec bytes in front of it.
            int messageLength = digitalLength + 2;

            // The tone data is placed after the largest header the image can hold.
            Buffer.BlockCopy(digitalData, 0, this.SSIControlImage.Image, (int)this.MaxHeaderLengthInBytes, digitalLength);

            this.WaitForNotBusy();
            this.WriteControlStructure(this.SSIControlImage.Image, messageLength, requiresAsyncSemantics);
            this.SendExecuteCommand();
        }

        public override void StopToneSequence()
        {
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.ProtocolDriver.SendCommand(9);
        }
        #endregion ToneGeneration Commands

        /// <summary>
        /// Evaluate memory blocks and driver transport layer to determine how to write to hearing aid
        /// </summary>
        /// <param name="memDef">Container of memory image to be written</param>
        /// <param name="liveMemoryBanks">Physical memory banks</param>
        /// <returns>Enum representing how to write to hearing aid</returns>
        protected override WriteStrategy EvaluateWriteStrategy(IMemoryBlockData memDef, IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            if (memDef == null || liveMemoryBanks == null)
            {
                throw new MemoryBlockDefinitionNullException("Null reference in EvaluateWriteStrategy.");
            }

            // When the driver offers GATT access, its header size plus one byte and its transfer
            // length replace the default limits.
            int header = (int)this.MaxHeaderLengthInBytes;
            int transferLength = (int)MaxMessageLength();

            var gattAccess = this.ProtocolDriver as IBluetoothGattAccess;
            if (gattAccess != null)
            {
                header = gattAccess.HeaderSize + 1;
                transferLength = gattAccess.TransferLength;
            }

            var modifiedRanges = liveMemoryBanks.FindModifiedRanges(memDef);
            if (modifiedRanges.Count == 0)
            {
                // With no modified ranges, no write is done at all.
                return WriteStrategy.NoChanges;
            }

            int totalModifiedBytes = 0;
            // maxAddress starts at 0x10000 and falls to the lowest modified start address; it is
            // used as the lowest address even though the name suggests otherwise.
            int maxAddress = 0x10000;
            int maxModifiedAddress = 0;
            int writesNeeded = 0;
            int bytesPerElement = memDef.MemoryBlockSpecification.BitsPerWord / 8;

            // Iterate through every modified range to evaluate the most appropriate write strategy
            foreach (var range in modifiedRanges)
            {
                totalModifiedBytes += (int)range.Length;

                if (range.StartAddress < maxAddress)
                {
                    maxAddress = (int)range.StartAddress;
                }

                int rangeMaxAddress = (int)(range.StartAddress + range.Length) - 1;
                if (rangeMaxAddress > maxModifiedAddress)
                {
                    maxModifiedAddress = rangeMaxAddress;
                }

                // For each range, the writes needed are its bytes plus one header divided by the
                // transfer length, rounded up: 30 bytes with a 5-byte header and a 20-byte
                // transfer need 2 writes.
                int modRangeBytes = (int)range.Length * bytesPerElement + header;
                int additionalWrites = modRangeBytes / transferLength;
                if ((modRangeBytes % transferLength) != 0)
                {
                    additionalWrites++;
                }

                writesNeeded += additionalWrites;
            }

            // One more write is counted for every range, on top of its data writes.
            writesNeeded += modifiedRanges.Count;


            WriteStrategy strategy = WriteStrategy.SmallestRange;

            // Estimate the number of writes needed for a full block write
            int bodyByteLength = (maxModifiedAddress - maxAddress + 1) * bytesPerElement;

            // Test to see if FW command can take advantage of our optimization for readbacks
            if (!(memDef is MemoryBlockDefinition))
            {
                int currentRangeStart = FirmwareProtocolBase.GetRangeLengthInBytes((uint)maxAddress, memDef.MemoryBlockSpecification.BitsPerWord);
                var desiredDataCpy = new byte[bodyByteLength];
                memDef.GetDataRange(currentRangeStart, ref desiredDataCpy, 0, bodyByteLength);
                var instrumentData = liveMemoryBanks.GetInstrumentDataRange(memDef, currentRangeStart, bodyByteLength);

                var memGroup = memDef.MemoryBlockSpecification.MemoryGroup;
                if ((memGroup == MemoryGroupID.CONFIG_MEMORY || memGroup == MemoryGroupID.FITTING_MEMORY_1 || memGroup == MemoryGroupID.FITTING_MEMORY_2 || memGroup == MemoryGroupID.ADVANCED_FITTING_MEMORY)
                    && this.IsValidCommand(HardwareProgrammer.InstrumentCommand.SparseWrite))
                {
                    int addressMapSize = this.AddressMapSize(bodyByteLength);
                    int size = this.NumberOfModifiedBytes(desiredDataCpy, instrumentData, bodyByteLength) + addressMapSize + 1;
                    // Body-byte writes are used only when the address map fits in one byte and the
                    // changed bytes plus the map plus one byte come out smaller than the full
                    // span.
                    if (addressMapSize <= byte.MaxValue && size < bodyByteLength)
                    {
                        strategy = WriteStrategy.SparseWrite;
                        bodyByteLength = size;
                    }
                }
            }

            // Each modified word costs its own bytes plus an address/value overhead; this strategy
            // wins only when that total is smaller than the current body size.
            int sswwNumBytes = totalModifiedBytes * (bytesPerElement + 4 /* the type and address bytes before each value in AddressValuePair.DataStream */);
            if (this.SpecificLocationsWriteStrategySupported(memDef.MemoryBlockSpecification.MemoryGroup) && (sswwNumBytes < bodyByteLength))
            {
                strategy = WriteStrategy.SpecificLocations;
                bodyByteLength = sswwNumBytes;
            }

            // The block write count is always one more than the number of whole transfers, and one
            // more again when there is a remainder.
            int blockWriteNumWrites = ((bodyByteLength + header) / transferLength) + 1;

            if (((bodyByteLength + header) % transferLength) != 0)
            {
                blockWriteNumWrites++;
            }

            // Range writes win only when they need strictly fewer writes than the chosen
            // block-style write.
            if (writesNeeded < blockWriteNumWrites)
            {
                strategy = WriteStrategy.AllModifiedRanges;
            }

            return strategy;
        }

        /// <summary>
        /// Specific word write specialization for TATRA5
        /// </summary>
        /// <param name="targetBlock">Targeted memory block to be used in write operation</param>
        /// <param name="liveMemoryBanks">Instrument physical memory banks</param>
        /// <param name="verify">Will the write be verified.</param>
        protected override void WriteSpecificLocations(IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            var addressValueList = new List<AddressValuePair>();
            this.BuildAddressValueList(targetBlock, liveMemoryBanks, addressValueList);

            if (addressValueList.Count == 0)
            {
                return;
            }

            int moreToWrite = addressValueList.Count;
            int pairIndex = 0;

            // setup SSI capi. block command header
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecSetParameters;
            this.SSIControlImage.TargetMemorySpec = 0x0;

            while (moreToWrite > 0)
            {
                var dataToWrite = new List<byte>();
                // Byte 0 is a placeholder; the 3-byte pair count is put in at index 1 after the
                // pairs are added.
                dataToWrite.Add(0x00);

                int numPairsToWrite = 0;
                // Pairs are added while the buffer plus 11 bytes of room stays under the buffer
                // limit, so one packet can end up shorter than the limit allows.
                while (numPairsToWrite < moreToWrite && (dataToWrite.Count + 11) < this.MaxBufferLengthInBytes)
                {
                    AddressValuePair curr = addressValueList[pairIndex];
                    dataToWrite.AddRange(curr.DataStream);
                    numPairsToWrite++;
                    pairIndex++;
                }

                // The three inserts go in at index 1 in reverse order, so the count ends up high
                // byte first.
                dataToWrite.Insert(1, (byte)(numPairsToWrite & 0x0000FF));
                dataToWrite.Insert(1, (byte)((numPairsToWrite & 0x00FF00) >> 8));
                dataToWrite.Insert(1, (byte)((numPairsToWrite & 0xFF0000) >> 16));

                byte[] writeBuffer = dataToWrite.ToArray();
                int messageLength = writeBuffer.Length;
                // The control image is sent with a length one byte longer than the pair buffer,
                // which is copied in at offset 3.
                int writeCommandMessageLength = messageLength + 1;

                Buffer.BlockCopy(writeBuffer, 0, this.SSIControlImage.Image, 3, messageLength);

                this.WriteControlStructure(this.SSIControlImage.Image, writeCommandMessageLength);

                moreToWrite -= numPairsToWrite;
            }
            if (this.PacketVerify)
            {
                this.Log.Info("Verify skipped. Verification is not supported for the SSI_EXEC_SET_PARAMETERS command over a wireless Turing connection.");
            }
        }

        /// <summary>
        /// Set the reboot sequence for the instrument
        /// </summary>
        public override void RebootInstrument()
        {
            // CRC framing is turned off so the reboot is sent without waiting for a reply, and the
            // caller's setting is put back afterward.
            bool writeCRC = this.MessageCRCWrite;
            this.MessageCRCWrite = false;
            if (this.InstrumentHandle != null)
            {
                this.SSIControlImage.SlaveCommand = this.GetCommandCode(PecsFirmwareCommand.ResetDSP);
                this.SSIControlImage.TargetMemorySpec = this.GetDSPVector(PecsFirmwareCommand.ResetDSP);
                this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
                this.WaitForNotBusy();
                WriteControlStructure(this.SSIControlImage.Image, 2, true);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }

            this.AutoExecuteEnabled = false;
            this.MessageCRCWrite = writeCRC;
            // After a reboot the active memory is treated as the factory body, and auto-execute is
            // treated as off.
            this.LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
        }

        /// <summary>
        /// Setup the serial port and any firmware specific post connection related tasks
        /// </summary>
        /// <param name="newMemoryIndex">New memory index to use</param>
        protected override void ReinitializeFirmwareProtected(byte newMemoryIndex = byte.MaxValue)
        {
            if (this.InstrumentHandle != null)
            {
                this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
                // The reinitialize request is command 0x22 with the memory index; byte.MaxValue is
                // passed when the caller gives no index.
                byte[] data = { 0x22, newMemoryIndex };

                this.ProtocolDriver.SendSlaveCommandWithResponse(data, 0);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Hardware and firmware reboot command with wait for not busy.  The current hw communication channel will be closed.
        /// </summary>
        /// <param name="newDeviceAddressAfterReboot">If the HW addres is different after rebooting and retesting the WAI.  This arg should be null if it is the same.
        /// Paramter is ignored for non-wireless instruments</param>
        /// <param name="needsSecurity">Set to false if the instrument does not need to attempt to authenticate</param>
        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            // By default the method waits 4000 ms after reconnecting for the device to stop being
            // busy, and retries the connection 4 times.
            this.RebootInstrumentAndWaitForNotBusy(4000, 4, newDeviceAddressAfterReboot, needsSecurity);
        }

        /// <summary>
        /// Hardware and firmware reboot command with wait for not busy.  The current hw communication channel will be closed.
        /// </summary>
        /// <param name="additonalWaitTimeMSAfterRebootForNotBusy">The additonal time after receiving a response from a not busy check for TATRA5 instruments</param>
        /// <param name="numConnectionRetries">Number of logical connection retries</param>
        /// <param name="newDeviceAddressAfterReboot">If the HW addres is different after rebooting and retesting the WAI.  This arg should be null if it is the same.
        /// Paramter is ignored for non-wireless instruments</param>
        /// <param name="needsSecurity">Set to false if the instrument does not need to attempt to authenticate</param>
        public override void RebootInstrumentAndWaitForNotBusy(int additonalWaitTimeMSAfterRebootForNotBusy, int numConnectionRetries, string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            if (this.IsValidCommand(HardwareProgrammer.InstrumentCommand.ResetDSP))
            {
                // The channel and device address are read before the reboot, since the connection
                // is stopped right after it.
                ulong channel = this.Programmer.ActiveChannel;
                string deviceAddress = ((IWirelessProgrammer)Programmer).GetWirelessProtocolAddressFromChannel(channel);
                IWirelessProgrammer wirelessProgrammer = this.Programmer.GetWirelessCommands();

                // Turn off auto-recovery
                var bleProgrammer = Programmer as IBLEWirelessProgrammer;
                // Auto-recovery is turned off so the programmer does not reconnect by itself
                // during the reboot.
                if (bleProgrammer != null)
                {
                    var bleWirelessCommands = wirelessProgrammer as IBLEWirelessProgrammer;
                    bleWirelessCommands.SetAutoRecoveryEnabled((ProgrammerChannel)this.Programmer.ActiveChannel, false);  
                }

                DateTime startTime = DateTime.Now;
                this.RebootInstrument();
                ((IWirelessProgrammer)Programmer).StopOneConnection(deviceAddress);
                // The method waits the full reboot time, 5100 ms, before setting up the channel
                // again, possibly at a new device address.
                Thread.Sleep(this.CommandExecutionDuration(FirmwareCommand.RebootInstrument));
                int endtime = numConnectionRetries;
                var isTimedOut = true;
                ((IWirelessProgrammer)Programmer).SetProgrammerChannel(
                                (ProgrammerChannel)channel,
                                newDeviceAddressAfterReboot ?? deviceAddress,
                                true,
                                true);
                // The connection is checked every 400 ms, up to numConnectionRetries times; 4
                // retries is about 1.6 s after the reboot wait.
                while (isTimedOut)
                {
                    Thread.Sleep(TimeSpan.FromMilliseconds(400));
                    if (this.Programmer.IsInstrumentConnected(channel))
                    {
                        isTimedOut = false;
                    }
                    else
                    {
                        endtime--;
                        if (endtime <= 0)
                        {
                            isTimedOut = false;
                        }
                    }
                }

                if (this.Programmer.IsInstrumentConnected(channel))
                {
                    try
                    {
                        this.WaitForNotBusy(new TimeSpan(0, 0, 0, 0, additonalWaitTimeMSAfterRebootForNotBusy), new TimeSpan(0, 0, 0, 0, 400));
                    }
                    catch (Exception ex)
                    {
                        this.Log.Debug(string.Format(CultureInfo.InvariantCulture, "Tatra5:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure while waiting = {0}, Counter = {1}", DateTime.Now - startTime, numConnectionRetries - endtime));
                        throw ex;
                    }
                }
                else
                {
                    ((IWirelessProgrammer)Programmer).StopOneConnection(newDeviceAddressAfterReboot ?? deviceAddress);
                    this.Log.Debug(string.Format(CultureInfo.InvariantCulture, "Tatra5:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure = {0}, Counter = {1}", DateTime.Now - startTime, numConnectionRetries - endtime));
                    throw new InstrumentNotRespondingException("Failed to establish a connection with the hearing aid.");
                }

                this.Log.Debug(string.Format(CultureInfo.InvariantCulture, "Tatra5:RebootInstrumentAndWaitForNotBusy: Total reboot time = {0}, Counter = {1}", DateTime.Now - startTime, numConnectionRetries - endtime));
            }
        }

        /// <summary>
        /// Retrieves the duration for a specific command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The expected duration</returns>
        public override TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            TimeSpan executionDelay;
            switch (command)
            {
                case FirmwareCommand.RebootInstrument:
                    // A reboot is given 5100 ms; all other commands use the base class durations.
                    executionDelay = TimeSpan.FromMilliseconds(5100);
                    break;
                default:
                    executionDelay = base.CommandExecutionDuration(command);
                    break;
            }

            return executionDelay;
        }

        /// <summary>
        /// Get the first time fitting FBC Initialization firmware interface
        /// </summary>
        /// <returns>IFBCInitializationOrchestrator firmware interface</returns>
        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            return new Tatra4.TeslaFBCInitializationOrchestrator();
        }

        /// <summary>
        /// Get command code corresponding to type of firmware command
        /// </summary>
        /// <param name="commandType">Type of command to send</param>
        /// <returns>Code corresponding to command type</returns>
        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            int result;
            switch (commandType)
            {
                case PecsFirmwareCommand.EnableBLEWirelessLinkSpeed:
                    // The high-speed-mode command uses code 0x20 on this firmware.
                    result = 0x20;
                    break;
                default:
                    result = base.GetCommandCode(commandType);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Retrieves the raw receiver data from the instrument
        /// </summary>
        /// <param name="ignoreReadyCheck">Determines whether the receiver should be read if the instrument is not reading to send the data</param>
        /// <returns>The unprocessed receiver data from the instrument</returns>
        public override byte[] GetReceiverData(bool ignoreReadyCheck)
        {
            // Receiver data is returned only when the firmware supports both the block command and
            // the streaming-music status; otherwise null is returned.
            if (!this.IsValidCommand(HardwareProgrammer.InstrumentCommand.GetResistiveID) || !this.IsStatusSupported(FirmwareStatusFlag.ReceiverIDResultsReady))
            {
                return null;
            }

            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            if (!ignoreReadyCheck && !this.TestStatus(InstrumentStatus.ReceiverIDResultsReady))
            {
                return null;
            }

            byte[] command = { 0x12 };
            // Command 0x12 asks for receiver data and expects a 3-byte reply.
            return this.ProtocolDriver.SendSlaveCommandWithResponse(command, 3);
        }

        /// <summary>
        /// updater function for the HSM Bit in the control register for link speeds
        /// </summary>
        /// <param name="linkSpeed">states the link mode and updates the aids bit respectivly</param>
        public virtual void UpdateBLELinkSpeed(BLELinkSpeed linkSpeed)
        {
            this.Log.Debug("Updating BLE Link speed on programmer channel " + this.InstrumentHandle.ProgrammerChannel);
            if (linkSpeed == BLELinkSpeed.Low)
            {
                this.Log.Debug("UpdateBLELinkSpeed - Getting HSM mode from aid...");
                // Moving to low speed resets the link only when the aid reports high speed, then
                // sets the connection interval to 24 units, about 30 ms at 1.25 ms per unit.
                if (this.TestStatus(HardwareProgrammer.InstrumentStatus.BLEWirelessLinkSpeed))
                {
                    this.Log.Debug("UpdateBLELinkSpeed - Aid is in high speed mode, resetting link layer connection");
                    ((ProgrammerBase)Programmer).ResetConnection(this.InstrumentHandle.ProgrammerChannel);
                }
                else
                {
                    this.Log.Debug("UpdateBLELinkSpeed - Aid is already in low speed mode");
                }

                var speedCommand = Programmer as IBLEWirelessProgrammer;
                this.Log.Debug("UpdateBLELinkSpeed - Updating link layer connection to 30mS min, 30mS max connection interval");
                speedCommand.UpdateConnectionInterval(
                    (ProgrammerChannel)this.InstrumentHandle.ProgrammerChannel,
                    24,
                    24,
                    100,
                    0,
                    2000);
            }
            else if (linkSpeed == BLELinkSpeed.High)
            {
                this.Log.Debug("UpdateBLELinkSpeed - Getting HSM mode from aid...");
                if (!this.TestStatus(HardwareProgrammer.InstrumentStatus.BLEWirelessLinkSpeed))
                {
                    this.Log.Debug("UpdateBLELinkSpeed - Aid is in low speed mode, commanding firmware to High speed mode");
                    // If the HSM command is not supported, the link is still reset and set to high
                    // speed.
                    if (this.IsCommandSupported(FirmwareCommand.EnableBLEWirelessLinkSpeed))
                    {
                        this.SendCommand(PecsFirmwareCommand.EnableBLEWirelessLinkSpeed);
                    }
                    this.Log.Debug("UpdateBLELinkSpeed - Resetting connection on channel " + this.InstrumentHandle.ProgrammerChannel);
                    ((ProgrammerBase)Programmer).ResetConnection(this.InstrumentHandle.ProgrammerChannel);
                }
                else
                {
                    this.Log.Debug("UpdateBLELinkSpeed - Aid is already in high speed mode");
                }

                this.Log.Debug("UpdateBLELinkSpeed - Updating link layer connection to 10mS min, 10mS max connection interval");
                var speedCommand = Programmer as IBLEWirelessProgrammer;
                // Interval values of 0 are sent for high speed, with the same latency and timeout
                // values as the low-speed setting.
                speedCommand.UpdateConnectionInterval(
                    (ProgrammerChannel)this.InstrumentHandle.ProgrammerChannel,
                    0,
                    0,
                    100,
                    0,
                    2000);
            }
            else
            {
                throw new Exception("Invalid speed mode");
            }
        }
    }
}
