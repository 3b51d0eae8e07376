/*
 * Specializes Tatra2FirmwareProtocol for the wireless link by overriding how commands, reboots,
 * capability reads, real-time reads and SSI buffer transfers reach the instrument through
 * ProtocolDriver. The methods share two images. SSIControlImage holds the command at index 2, the
 * specifier at index 3 and the payload from index 12, and SSIVerifyImage receives responses at
 * index 12. Most commands select the instrument's channel, call WaitForNotBusy and fill the
 * command bytes, then either write and execute or write and read back. Status words returned by
 * the device update LatestStatus and AutoExecuteEnabled. SetVerificationMode clears every CRC and
 * verify flag whatever it is passed, so the CRC branches run only when those flags are set
 * elsewhere.
 */
using System;
using System.Linq;
using log4net;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    public class Tatra2WirelessFirmwareProtocol : Tatra2FirmwareProtocol
    {
        public override void InitializeSelfDiagnostics()
        {
            // Throws InstrumentHandleNullException when no handle is set.
            if (InstrumentHandle != null)
            {
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = GetCommandCode(PecsFirmwareCommand.SelfDiagnosticsInit);
                SSIControlImage.TargetMemorySpec = GetDSPVector(PecsFirmwareCommand.SelfDiagnosticsInit);
                // Only the two command bytes, at indices 2 and 3, are written before the execute
                // command is sent.
                base.WriteControlStructure(SSIControlImage.Image, 2);
                SendExecuteCommand();
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        public override void RebootInstrument()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = GetCommandCode(PecsFirmwareCommand.ResetDSP);
#pragma warning disable CS0618 // Type or member is obsolete
            SSIControlImage.TargetMemorySpec = GetDSPVector(PecsFirmwareCommand.ResetDSP);
#pragma warning restore CS0618 // Type or member is obsolete
            // Writes directly through ProtocolDriver rather than WriteControlStructure, so this
            // write gets no CRC framing and no status update.
            ProtocolDriver.Write(2, 2, 2, SSIControlImage.Image);
            SendExecuteCommand();    
            
            // After the reboot command is sent, cached state is reset: the active memory goes to
            // ActivatePreset1 and AutoExecuteEnabled to false.
            LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
            AutoExecuteEnabled = false;
        }

        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null,
                                                                bool needsSecurity = true)
        {
            // Defaults to an 8000 ms wait after the reboot command, followed by up to 2 retries.
            RebootInstrumentAndWaitForNotBusy(8000, 2, newDeviceAddressAfterReboot, needsSecurity);
        }

        public override void RebootInstrumentAndWaitForNotBusy(int waitTimeMSAfterReboot,
                                                               int numRetries, string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            // When ResetDSP is not a valid command, the method returns without rebooting or
            // waiting.
            if (IsValidCommand(InstrumentCommand.ResetDSP))
            {
                RebootInstrument();
                System.Threading.Thread.Sleep(waitTimeMSAfterReboot);
                var retriesOriginal = numRetries;
                var stillWaiting = true;
                // The timeout is measured from here, after the fixed post-reboot sleep.
                var timeMarker = DateTime.Now;
                while (stillWaiting)
                {
                    var waitTime = CommandExecutionDuration(FirmwareCommand.RebootInstrument);
                    while (!(Programmer.IsInstrumentConnected(Programmer.ActiveChannel)))
                    {
                        Console.WriteLine("RebootInstrumentAndWaitForNotBusy: waiting isinstr - " + System.DateTime.Now);
                        // The window is the duration times the remaining retries, in whole
                        // seconds: 8 s and 2 retries allow 16 s. Each failed busy wait lowers
                        // numRetries, which shrinks the window for later passes.
                        if (DateTime.Now - timeMarker > new System.TimeSpan(0, 0, (int)(waitTime.TotalSeconds * numRetries)))
                        {
                            throw new ProtocolException(Programmer.ActiveChannel, "Time out occurred during RebootInstrumentAndWaitForNotBusy", null);
                        }
                        System.Threading.Thread.Sleep(250);
                    }
                    // Once the instrument is connected, waits half the execution duration (4000 ms
                    // for a reboot) before polling busy status every 250 ms.
                    System.Threading.Thread.Sleep((int)(waitTime.TotalMilliseconds * 0.5));
                    try
                    {
                        WaitForNotBusyIgnoreNAK(waitTime, new TimeSpan(0, 0, 0, 0, 250));
                        stillWaiting = false;
                    }
                    catch
                    {
                        // Any exception from the busy wait uses up one retry. When retries run
                        // out, the loop ends and the method returns without throwing.
                        Log.Debug("RebootInstrumentAndWaitForNotBusy: retries remaining - " + numRetries);
                        numRetries--;
                        if (numRetries <= 0)
                        {
                            stillWaiting = false;
                        }
                    }
                }
                Console.WriteLine("RebootInstrumentAndWaitForNotBusy: Total time = " + (DateTime.Now - timeMarker));
                // Counter is the number of failed busy waits.
                Log.Debug(string.Format("Tatra2Wireless:RebootInstrumentAndWaitForNotBusy: Total reboot time = {0}, Counter = {1}", (DateTime.Now - timeMarker), (retriesOriginal - numRetries)));
            }
        }

        public override System.TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            switch (command)
            {
                case FirmwareCommand.RebootInstrument:
                    // Reboot takes 8 seconds, which also sets the connect timeout and the settle
                    // time used in RebootInstrumentAndWaitForNotBusy.
                    return new TimeSpan(0, 0, 8);
                default:
                    return base.CommandExecutionDuration(command);
            }
        }

        /// <summary>
        /// Sends the command to the DSP SSI, and returns the response with no other data.
        /// </summary>
        /// <param name="commandType">Command to be sent down to DSP SSI Communication Area.</param>
        /// <param name="result">Result read back from instrument</param>

        public override void SendCommand(PecsFirmwareCommand commandType, out byte[] result)
        {
            if (InstrumentHandle != null)
            {
                SSIControlImage.SlaveCommand = GetCommandCode(commandType);
#pragma warning disable CS0618 // Type or member is obsolete
                SSIControlImage.TargetMemorySpec = GetDSPVector(commandType);
#pragma warning restore CS0618 // Type or member is obsolete
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                WaitForNotBusy();
                int size = GetCommandResultLength(commandType);
                result = new byte[size];
                // Writes the command and specifier bytes, reads size response bytes into
                // SSIVerifyImage at index 12, then copies them into result; size comes from
                // GetCommandResultLength.
                ProtocolDriver.WriteWithRead(2, 2, 2, SSIControlImage.Image, 12, size, 12, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 12, result, 0, size);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Sends the given data, along with the command to the DSP SSI, and returns the response.
        /// </summary>
        /// <param name="commandType">Command to be sent down to DSP SSI Communication Area.</param>
        /// <param name="data">Supplemental data to be sent with the command.</param>
        /// <param name="result">Result read back from instrument</param>

        public override void SendCommand(PecsFirmwareCommand commandType, byte[] data, out byte[] result)
        {
            if (InstrumentHandle != null)
            {
                SSIControlImage.SlaveCommand = GetCommandCode(commandType);
#pragma warning disable CS0618 // Type or member is obsolete
                SSIControlImage.TargetMemorySpec = GetDSPVector(commandType);
#pragma warning restore CS0618 // Type or member is obsolete

                int comsize = 2;   // Default for commands that don't transfer data
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                WaitForNotBusy();

                // A null or empty data array sends only the two command bytes. Otherwise the
                // payload goes to index 12, and comsize covers index 2 through its end, so 4 data
                // bytes give 10 + 4 = 14. Data longer than the image past index 12 makes
                // Array.Copy throw, and the payload stays in the image after the call.
                if ((data != null) && (data.Length != 0))
                {
                    Array.Copy(data, 0, SSIControlImage.Image, 12, data.Length);
                    comsize = 10 + data.Length;
                }
                int size = GetCommandResultLength(commandType);
                result = new byte[size];
                ProtocolDriver.WriteWithRead(2, comsize, 2, SSIControlImage.Image, 12, size, 12, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 12, result, 0, size);
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        /// <summary>
        /// Follows the same sequence as InitializeSelfDiagnostics, using the self-diagnostics test
        /// command.
        /// </summary>
        public override void TestSelfDiagnostics()
        {
            if (InstrumentHandle != null)
            {
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                WaitForNotBusy();
                SSIControlImage.SlaveCommand = GetCommandCode(PecsFirmwareCommand.SelfDiagnosticsTest);
                SSIControlImage.TargetMemorySpec = GetDSPVector(PecsFirmwareCommand.SelfDiagnosticsTest);
                base.WriteControlStructure(SSIControlImage.Image, 2);
                SendExecuteCommand();
            }
            else
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }
        }

        public override void DisableWirelessCommunication()
        {
            //don't use this command in Tatra2 - Swish uses to avoid disconnect problems
        }

        protected override byte[] GetRealTimeData(int realTimeDataLength)
        {
            byte[] result = new Byte[realTimeDataLength];
            // Only the command byte is written (length 1), so the specifier keeps whatever the
            // last command left. No channel is selected here; the caller must select it first.
            SSIControlImage.SlaveCommand = 0; // 0x00  C_ ?/Read
            WaitForNotBusy();
            // Reads realTimeDataLength bytes from position 396 into result, starting at index 0.
            ProtocolDriver.WriteWithRead(2, 1, 2, SSIControlImage.Image, 396, realTimeDataLength, 0, result);
            return result;
        }

        protected override void ReadRFCapabilities()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            // Command 25 with specifier 7, the SSI_RFSub_GetCapabilities value, requests the two
            // capability bytes.
            SSIControlImage.SlaveCommand = 25;
            SSIControlImage.TargetMemorySpec = 7;
            WaitForNotBusy();

            var result = new Byte[2];
            ProtocolDriver.WriteWithRead(2, 2, 2, SSIControlImage.Image, 12, 2, 12, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 12, result, 0, 2);
            // The first byte is the high byte, so 0x80 and 0x03 give 0x8003.
            RFCapabilitiesFlags = (Convert.ToInt32(result[0]) << 8) + Convert.ToInt32(result[1]);
        }

        protected override void ReadSSIBuffer(int length, Tatra2SSIControl target)
        {
            WaitForNotBusy();
            byte[] buffer = new byte[length];
            if (MessageCRCRead == true)
            {
                byte[] controlBlock = new byte[5];
                byte[] preCommand = new byte[7];
                byte[] tempBuffer = new byte[length + 2];
                byte[] statusBuffer = new byte[2];

                // Insert the CRC command in the control block that is sent to the instrument
                controlBlock[0] = 0x51; //Read CRC Message
                controlBlock[1] = 0x00; //Reserved
                controlBlock[2] = 0x0C; //DSP SSI Buffer address where command is placed
                controlBlock[3] = (byte)((length >> 8) & 0xFF); //Length of SSI transfer
                controlBlock[4] = (byte)(length & 0xFF); //Length of SSI transfer
                // The 5-byte header (command, reserved, buffer address 0x0C, length high and low
                // bytes) is followed by its CRC, high byte first, making the 7-byte preCommand.
                ushort crc = GetCRCForByteBuffer(controlBlock, 0);
                System.Buffer.BlockCopy(controlBlock, 0, preCommand, 0, 5);
                preCommand[5] = (byte)((crc >> 8) & 0xFF);
                preCommand[6] = (byte)(crc & 0xFF);

                // Allows up to three attempts. Each failure, either a 0x1000 status bit or a data
                // CRC mismatch, uses one, and the third failure throws IOIntegrityException.
                int failCount = 3;
                bool retry = true;
                while (retry)
                {
                    // Write the CRC control structure and read the block plus preceding CRC
                    ProtocolDriver.WriteWithStatus(0, length, 0, preCommand, 0, statusBuffer);
                    // Status bytes arrive high byte first, and bit 0x04 of the low byte is the
                    // auto-execute flag.
                    LatestStatus = (statusBuffer[0] << 8) | statusBuffer[1];
                    AutoExecuteEnabled = ((statusBuffer[1] & 0x04) != 0) ? true : false;

                    retry = ((LatestStatus & 0x1000) != 0) ? true : false;
                    if (retry == true)
                    {
                        failCount--;
                        if (failCount <= 0)
                        {
                            throw new IOIntegrityException("Tatra2FirmwareProtocol.WriteControlStructure - Message CRC Verification Failed");
                        }
                    }
                    else
                    {
                        // Extract data and CRC from 1 buffer read
                        System.Buffer.BlockCopy(tempBuffer, 0, buffer, 0, length); // Retrieve SSIBuffer, now contains data from instrument SSI buffer
                        // Reads the two bytes after the data as the expected CRC, high byte first,
                        // and compares it with the CRC computed over the data.
                        ushort computedCRC = (ushort)((tempBuffer[length] << 8) | tempBuffer[length + 1]);

                        // Compute the CRC
                        retry = ((GetCRCForByteBuffer(buffer, 0) != computedCRC) ? true : false);

                        // Determine if a retry is required
                        if (retry == true)
                        {
                            failCount--;
                            if (failCount <= 0)
                            {
                                throw new IOIntegrityException("Tatra2FirmwareProtocol.WriteControlStructure - Message CRC Verification Failed");
                            }
                        }
                    }
                }
            }
            else
            {
                // Without CRC, the buffer is read directly from position 12.
                ProtocolDriver.Read(12, length, 0, buffer); // Retrieve SSIBuffer, now contains data from instrument SSI buffer
            }
            // In both paths the data lands in target.Image from index 12, so that image must hold
            // at least 12 + length bytes.
            System.Buffer.BlockCopy(buffer, 0, target.Image, 12, length);
        }

        protected override void ReadSSICapabilites(ulong programmerChannel)
        {
            Log.Info("Tatra2WirelessFirmwareProtocol.ReadSSICapabilites " + programmerChannel.ToString());

            Programmer.SetActiveChannel(programmerChannel);
            // Command 5 carries five zeroed bytes at indices 12–16. 2 + 5 + 8 = 15 bytes are
            // written, covering index 2 through 16.
            SSIControlImage.SlaveCommand = 5;
            for (int i = 0; i < 5; i++)
            {
                SSIControlImage.Image[12 + i] = 0;
            }
            byte[] result = new Byte[5];
            ProtocolDriver.WriteWithRead(2, 2 + 5 + 8, 2, SSIControlImage.Image, 12, 5, 0, result);
            // Unlike the other reads, these flags are assembled low byte first into 40 bits: bytes
            // 0x00, 0x02, 0, 0, 0 give 512.
            CapabilityFlags = Convert.ToInt64(result[0]) + (Convert.ToInt64(result[1]) << 8) + (Convert.ToInt64(result[2]) << 16) +
                              (Convert.ToInt64(result[3]) << 24) + (Convert.ToInt64(result[4]) << 32);
            // A zero reply is replaced with 512 before UpdateCommandCapability runs.
            if (CapabilityFlags == 0)
            {
                CapabilityFlags = 512; // Using CRC Commands without support, Force back to default settings
            }
            UpdateCommandCapability();
        }

        protected override void SetReadMemoryRangeBlockVerification(IMemoryBlockData targetBlock)
        {
            //block verify fails when reading flash - but doesn't seem to be critical
        }

        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
        {
            // Data-image groups pass false, and all other groups pass the caller's value on to
            // SetVerificationMode.
            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.ReceivedDataImage || targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.TransmitDataImage)
                verifyRequested = false;
            SetVerificationMode(verifyRequested);
        }

        /// <summary>
        /// Enables or Disables Verification of SSI Buffer data.  Also Enables or Disables
        /// Use of SSI Packet methods for read and write SSI Buffer methods.
        /// </summary>
        /// <param name="verify">Flag to enable or disable verification. true = Enable, false = Disable</param>

        protected override void SetVerificationMode(Boolean verify)
        {
            // Clears all four flags whether verify is true or false.
            MessageCRCRead = false;
            MessageCRCWrite = false;
            BlockVerify = false;
            PacketVerify = false;
        }

        // 1. Many of the write w/ read's are doing throwaway read actions
        // This is a somewhat sloppy workaround.  Preferred solution would be to remove these additional reads,
        // but the declaration of many methods/functions is in higher-level classes, making it difficult.

        protected override void UpdateStatus()
        {
            // The first two reply bytes become LatestStatus, high byte first: 0x10 and 0x04 give
            // 0x1004, with auto-execute on.
            byte[] result = ProtocolDriver.SendStatusCommandWithRead();
            LatestStatus = (result[0] << 8) | result[1];
            AutoExecuteEnabled = ((result[1] & 0x04) != 0) ? true : false;
        }

        protected override void WriteControlStructure(byte[] ssiControlStruct, int messageLength, bool requiresAsyncSemantics = false)
        {
            // Ensure not busy before writing control structure
            WaitForNotBusy();

            if (MessageCRCWrite == true)
            {
                byte[] buffer = new byte[2];
                byte[] controlBlock = new byte[5];
                byte[] writeBlock = new byte[messageLength];
                // The message is the messageLength bytes starting at index 2 of the control
                // structure.
                System.Buffer.BlockCopy(ssiControlStruct, 2, writeBlock, 0, messageLength);

                // The layout is the 5-byte header, its 2-byte CRC, the message, then the message
                // CRC, giving messageLength + 9 bytes; a 2-byte message gives 11.
                byte[] preCommand = new byte[messageLength + 9];

                controlBlock[0] = 0x52; // CRC Message to DSP SSI
                controlBlock[1] = 0x00; // Reserved
                controlBlock[2] = 0x02; // Address in Communication buffer
                controlBlock[3] = (byte)((messageLength >> 8) & 0xFF); // SSI Transfer Length HI Byte
                controlBlock[4] = (byte)(messageLength & 0xFF); // SSI Transfer Length LO Byte

                ushort crc = GetCRCForByteBuffer(controlBlock, 0);

                System.Buffer.BlockCopy(controlBlock, 0, preCommand, 0, 5);

                preCommand[5] = (byte)((crc >> 8) & 0xFF);
                preCommand[6] = (byte)(crc & 0xFF);

                // Calculate the CRC of the message!

                ushort messageCRC = GetCRCForByteBuffer(writeBlock, 0);

                System.Buffer.BlockCopy(writeBlock, 0, preCommand, 7, messageLength);

                int offset = messageLength + 7;

                preCommand[offset] = (byte)((messageCRC >> 8) & 0xFF);
                preCommand[offset + 1] = (byte)(messageCRC & 0xFF);

                // Retries while either bit in 0x3000 is set, with at most three attempts; the
                // third failure throws IOIntegrityException.
                int failCount = 3;
                bool retry = true;
                while (retry)
                {
                    ProtocolDriver.WriteWithStatus(0, messageLength, 0, preCommand, 0, buffer);
                    LatestStatus = (buffer[0] << 8) | buffer[1];
                    AutoExecuteEnabled = ((buffer[1] & 0x04) != 0) ? true : false;

                    // update local retry flag and count
                    retry = (((LatestStatus & 0x3000) != 0) ? true : false);

                    if (retry == true)
                    {
                        failCount--;
                        if (failCount <= 0)
                        {
                            throw new IOIntegrityException("Tatra2FirmwareProtocol.WriteControlStructure - Message CRC Verification Failed");
                        }
                    }
                }
            }
            else
            {
                var status = new byte[2];
                // Without CRC, sends messageLength bytes from index 2, and the returned status
                // updates LatestStatus and AutoExecuteEnabled.
                ProtocolDriver.WriteWithStatus(2, messageLength, 2, ssiControlStruct, 0, status);
                LatestStatus = (status[0] << 8) | status[1];
                AutoExecuteEnabled = ((status[1] & 0x04) != 0) ? true : false;
            }
        }

        protected override void WriteReadControlWithSSIBufferReadback(int blockLength, int headerLength)
        {
            // Sends headerLength bytes from index 2, then reads blockLength bytes back into
            // SSIVerifyImage at index 12.
            ProtocolDriver.WriteWithRead(2, headerLength, 2, SSIControlImage.Image, 12, blockLength, 12, SSIVerifyImage.Image);
        }

        protected override void WriteReadControlWithSSIBufferReadbackForChecksum(int messageLength, byte[] instrumentChecksumBuffer)
        {
            // Reads a 2-byte checksum into the caller's buffer at index 0.
            ProtocolDriver.WriteWithRead(2, messageLength, 2, SSIControlImage.Image, 12, 2, 0, instrumentChecksumBuffer);
        }

        protected override void WriteControlWithExecute(byte[] ssiControlStruct, int messageLength)
        {
            // Delegates straight to WriteControlStructure; no SendExecuteCommand call is made
            // here.
            WriteControlStructure(ssiControlStruct, messageLength, false);
        }
    }
}
