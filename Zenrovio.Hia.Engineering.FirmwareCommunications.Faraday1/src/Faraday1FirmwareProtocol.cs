using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1
{
    #region Faraday1FirmareProtocol Class

    /// <summary>
    /// Communications interface to Tatra 5.1 firmware
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Faraday1FirmwareProtocol<TSsiControl> : Tatra5_1FirmwareProtocol<TSsiControl>, INFMICommands where TSsiControl : ITatraSSIControl, new()
    {
        /// <summary>
        /// Super constructor -- needs to initialize SSIControlImage and so forth per instance
        /// </summary>
        public Faraday1FirmwareProtocol() 
        {
            ValidPECSCommands = new List<PecsFirmwareCommand>()
                                    {
                                        PecsFirmwareCommand.RefreshActive + 0,
                                        PecsFirmwareCommand.RefreshActive + 1,
                                        PecsFirmwareCommand.RefreshActive + 2,
                                        PecsFirmwareCommand.RefreshActive + 3,
                                        PecsFirmwareCommand.RefreshActive + 4,
                                        PecsFirmwareCommand.RefreshActive + 5,
                                        PecsFirmwareCommand.ResetDSP,
                                        PecsFirmwareCommand.MuteOutput,
                                        PecsFirmwareCommand.EnableOutput,
                                        PecsFirmwareCommand.StartDSP,
                                        PecsFirmwareCommand.StopDSP,
                                        PecsFirmwareCommand.FittingSessionEnable,
                                        PecsFirmwareCommand.CallSubProgram,
                                        PecsFirmwareCommand.CmdDisableUserButtonInterface,
                                        PecsFirmwareCommand.ToggleUIEnable,
                                        PecsFirmwareCommand.SineGenOn,
                                        PecsFirmwareCommand.ToggleSineGen,
                                        PecsFirmwareCommand.EnterBLEPairingMode,
                                        PecsFirmwareCommand.ReInitializeDSP,
                                        PecsFirmwareCommand.PowerOff,
                                        PecsFirmwareCommand.SelfDiagnosticsInit,
                                        PecsFirmwareCommand.SelfDiagnosticsTest,
                                    };
        }

        /// <summary>
        /// Need to send this before updating bluetooth strength in an expert instrument. will be overridden in any expert instrument.
        /// Need to do nothing if the command is not supported.
        /// </summary>
        public override void RefreshBluetoothCharacteristics()
        {
            if (IsCommandSupported(FirmwareCommand.WirelessRefresh))
            {
                // Command byte 0x1D is sent with a 2-byte response expected. It is skipped when
                // the firmware did not report the refresh command.
                ProtocolDriver.SendSlaveCommandWithResponse(new byte[] { 0x1D }, 0x02);
            }
        }

        /// <summary>
        /// Only the four profile memory types are linked to Bluetooth characteristics. Any other
        /// memory type never triggers a refresh.
        /// </summary>
        protected override bool IsBluetoothCharacteristicsRefreshNeeded(MemoryTypeID memoryTypeId)
        {
            if (SendBluetoothCharacteristicRefreshCommandOnLinkedParameterChange)
            {
                switch (memoryTypeId)
                {
                    case MemoryTypeID.Profile1:
                    case MemoryTypeID.Profile2:
                    case MemoryTypeID.Profile3:
                    case MemoryTypeID.Profile4:
                        return true;
                }
            }

            return false;
        }

        protected override void WriteOnlyDifference(IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            Log.Info("Write - InstrumentHandle: " + InstrumentHandle);
            Log.Info("Write - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType);
            Log.Info("Write - verify flag: " + verify);
            
            bool updateBluetoothCharacteristics = true;

            // Verification is only supported on the read only and register memory groups
            if ((int)targetBlock.MemoryBlockSpecification.MemoryGroup != (int)MemoryGroupID.ReadOnly 
                && (int)targetBlock.MemoryBlockSpecification.MemoryGroup != (int)MemoryGroupID.RegisterGroup0 )
            {
                verify = false;
            }

            SetVerificationMode(verify);

            //get the write strategy
            WriteStrategy writeStrategy = EvaluateWriteStrategy(targetBlock, liveMemoryBanks);

            MemoryRange range = null;

            switch(writeStrategy)
            {
                case WriteStrategy.SparseWrite:
                    if (IsValidCommand(InstrumentCommand.SparseWrite))
                    {
                        Log.Debug("SparseWrite");

                        range = (MemoryRange)liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                        SparseWrite(range, targetBlock, liveMemoryBanks, verify);

                        Log.Debug("Range Block :" + range.MemoryTypeName);
                        Log.Debug("Range Start :0x" + range.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + range.Length.ToString("X6", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        Log.Debug("WriteSmallestRange");
                        range = WriteSmallestRange(targetBlock, liveMemoryBanks, range);

                        Log.Debug("Range Block :" + range.MemoryTypeName);
                        Log.Debug("Range Start :0x" + range.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + range.Length.ToString("X6", CultureInfo.InvariantCulture));
                    }
                    break;
                case WriteStrategy.SmallestRange:
                    Log.Debug("WriteSmallestRange");
                    range = WriteSmallestRange(targetBlock, liveMemoryBanks, range);

                    Log.Debug("Range Block :" + range.MemoryTypeName);
                    Log.Debug("Range Start :0x" + range.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                    Log.Debug("Range Length:0x" + range.Length.ToString("X6", CultureInfo.InvariantCulture));

                    break;

                case WriteStrategy.AllModifiedRanges:
                    Log.Debug("WriteModifiedRanges");

                    // A refresh is needed only when at least one modified range exists. A null
                    // bank collection or a null result counts as zero ranges, so no refresh is
                    // sent.
                    updateBluetoothCharacteristics = (liveMemoryBanks?.FindModifiedRanges(targetBlock)?.Count ?? 0) > 0;
                    WriteModifiedRanges(targetBlock, liveMemoryBanks, verify);

                    break;

                case WriteStrategy.SpecificLocations:
                    // Specific-location writes need the Faraday1SetParameterCommand capability
                    // bit. Without it, the code falls back to writing the smallest range.
                    if ((CapabilityFlags & (long)Faraday.Capabilities.SetParameters) != 0)
                    {
                        Log.Debug("WriteSpecificLocations");

                        WriteSpecificLocations(targetBlock, liveMemoryBanks, verify);

                        // Writing specific locations yields no range, so use the whole block
                        range = new MemoryRange() {MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName, StartAddress = 0, Length = (uint)targetBlock.MemoryBlockSpecification.BufferLengthInWords };
                    }
                    else
                    {
                        Log.Debug("WriteSmallestRange");
                        range = WriteSmallestRange(targetBlock, liveMemoryBanks, range);

                        Log.Debug("Range Block :" + range.MemoryTypeName);
                        Log.Debug("Range Start :0x" + range.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + range.Length.ToString("X6", CultureInfo.InvariantCulture));
                    }
                    break;
            }

            // The Bluetooth refresh goes after the write so the device publishes the new profile
            // values. RefreshBluetoothCharacteristicsIfNeeded decides per memory type.
            if (SendBluetoothCharacteristicRefreshCommandOnLinkedParameterChange && updateBluetoothCharacteristics)
            {
                RefreshBluetoothCharacteristicsIfNeeded(targetBlock.MemoryBlockSpecification.MemoryType);
            }

            // The checksum is verified only when block verify is enabled and a non-empty range was
            // written. The WriteModifiedRanges path leaves range null, so it is never verified
            // here.
            if (BlockVerify && range != null && range.Length > 0)
            {

                Log.Debug("VerifyRangeChecksum");
                VerifyRangeChecksum(range, targetBlock, true);
            }

            // The whole target block is marked as the instrument state afterwards, whichever
            // strategy wrote it.
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, ((IByteBuffer)targetBlock).Length, false);
        }

        /// <summary>
        /// Get the SSI capabilities from the instrument
        /// </summary>
        /// <param name="programmerChannel">The communications channel handle</param>
        protected override void ReadSSICapabilites(ulong programmerChannel) 
        {
            Log.Info(GetType().Name + ".ReadSSICapabilites " + programmerChannel);
            Programmer.SetActiveChannel(programmerChannel);

            // Request the capabilities
            SendSSICommand(5);

            // Read back the capability bytes
            byte[] capabilityBuffer = new byte[5];
            ReadSSIBufferWithoutReadSetup(capabilityBuffer);

            //Translate the bits
            CapabilityFlags = capabilityBuffer[0] + (capabilityBuffer[1] * 256L) + (capabilityBuffer[2] * 65536L) + (capabilityBuffer[3] * 16777216L) + ((long)capabilityBuffer[4] * 4294967296);

            // Firmware that reports no capability bits at all is still treated as supporting
            // expert presets, so preset switching keeps working on it.
            if (CapabilityFlags == 0)
            {   // No capabilities reported, so assume expert preset support
                CapabilityFlags = (long)Faraday.Capabilities.RefreshMemory;
            }

            // This must run after CapabilityFlags is final, because the command and status lists
            // it builds are derived from those flags.
            UpdateCommandCapability();
        }

        /// <summary>
        /// Do a warm re-initialization of the firmware
        /// </summary>
        /// <param name="newMemoryIndex">index of memory to activate -- if any after reinitialize</param>
        protected override void ReinitializeFirmwareProtected(byte newMemoryIndex = 0xFF)
        {
            // The value 0xFF is the default passed in when no new memory is to be activated.
            SendSlaveCommand(34, (int)newMemoryIndex);
        }

        /// <summary>
        /// Reinitialize the instrument necessary on some read only semantics block reads. Then wait for not BUSY. 
        /// </summary>
        /// <param name="newDeviceAddressAfterReboot">If the instrument address is to change then new address is needed here.</param>
        /// <param name="needsSecurity">The security state after the reinit.</param>
        public override void ReInitializeInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            // The default is a 2-second wait for not-busy and 4 connection checks spaced 250 ms
            // apart.
            ReInitializeInstrumentAndWaitForNotBusy(2000, 4, newDeviceAddressAfterReboot, needsSecurity);
        }

        /// <summary>
        /// Reinitialize the instrument necessary on some read only semantics block reads. Then wait for not BUSY. 
        /// </summary>
        /// <param name="additonalWaitTimeMSAfterRebootForNotBusy">The amount of time to wait after rebooting</param>
        /// <param name="numConnectionRetries">The number of times to try to connect after rebooting</param>
        /// <param name="newDeviceAddressAfterReboot">If the instrument address is to change then new address is needed here.</param>
        /// <param name="needsSecurity">The security state after the reinit.</param>
        public void ReInitializeInstrumentAndWaitForNotBusy(int additonalWaitTimeMSAfterRebootForNotBusy, int numConnectionRetries, string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            // When the reinitialize command is not valid, the method does nothing and throws
            // nothing.
            if (IsValidCommand(InstrumentCommand.ReInitializeDSP))
            {
                ulong currentChannel = Programmer.ActiveChannel;

                //Send the reinitialize.
                ReinitializeFirmware(0xFF);

                // The delay lets the firmware finish reinitialising before connection polling
                // starts. For this firmware the wait is 1.003 s.
                Thread.Sleep(CommandExecutionDuration(FirmwareCommand.Reinitialize));

                int connectionRetries = numConnectionRetries;
                bool isInstrumentConnected = true;
                // The loop runs until the device reports connected or the retries run out. Each
                // failed check costs one retry and a 250 ms sleep, except the last one.
                while (isInstrumentConnected)
                {
                    Console.WriteLine("ReInitializeInstrumentAndWaitForNotBusy: waiting IsInstrumentConnected - " + DateTime.Now);

                    if (!Programmer.IsInstrumentConnected(currentChannel))
                    {
                        connectionRetries--;
                        if (connectionRetries <= 0)
                        {
                            isInstrumentConnected = false;
                        }
                        Console.WriteLine("ReInitializeInstrumentAndWaitForNotBusy: retries remaining - " + connectionRetries);
                    }
                    else
                    {
                        isInstrumentConnected = false;
                    }

                    if (isInstrumentConnected)
                    {
                        Thread.Sleep(250);
                    }
                }

                // Connection is checked once more after the loop. If the device is still missing,
                // an exception is thrown rather than waiting for not-busy.
                if (Programmer.IsInstrumentConnected(currentChannel))
                {
                    WaitForNotBusy(new TimeSpan(0, 0, 0, 0, additonalWaitTimeMSAfterRebootForNotBusy), new TimeSpan(0, 0, 0, 0, 250));
                }
                else
                {
                    throw new InstrumentNotRespondingException("Failed to establish a connection with the hearing aid.");
                }
            }
        }

        /// <summary>
        /// Enable or disable the bluetooth module
        /// </summary>
        /// <param name="enable">true to enable; false to disable</param>
        public override void EnableWireless(bool enable)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_EnableWireless);

            SendSlaveCommandWithData(25, (int)RadioCommand.RF_EnableWireless, enable ? 1 : 0);
        }

        /// <summary>
        /// Puts the instrument into BLE pairing mode for the given duration.
        /// </summary>
        /// <param name="duration">the duration.</param>
        public override void EnterBLEPairingMode(int duration)
        {
            // The duration is split into a high byte and a low byte, and bits above 16 are
            // dropped. For example, 300 is sent as 0x01 and 0x2C.
            var temp = (duration & 0xFF00) >> 8;
            var temp1 = (duration & 0xFF);

            SendSlaveCommandWithData(GetCommandCode(PecsFirmwareCommand.EnterBLEPairingMode), temp, temp1);
        }

        /// <summary>
        /// Refresh the currently active memory -- helpful after changing Wireless stuff
        /// </summary>
        public override void RefreshActive()
        {
            SendSlaveCommandWithData(GetCommandCode(LastActiveMemory), GetDSPVector(LastActiveMemory), 1);
        }

        /// <summary>
        /// Some Programmers allow you to reload and activate a memory stationed in IHPD -- select the index of the 
        /// program to run.  Tatra 4.2 and beyond allow you to activate a preset with a 1-byte command array.
        /// </summary>
        /// <param name="memory"></param>
        public override void ActivatePreset(int memory)
        {
            if (memory < 0)
            {
                throw new MemoryIndexInvalidException("Invalid Instrument Preset index");
            }

            // Indexes above 6 are passed through directly as the vector under the preset command
            // code. LastActiveMemory is not updated for them.
            if(memory > 6)
            {
                SendSlaveCommandWithData(GetCommandCode(PecsFirmwareCommand.RefreshActive + 0), memory, 1);
                return;
            }

            // Indexes 0 to 6 select the preset command at that position. An index past the end of
            // PresetCommands makes ElementAt throw.
            LastActiveMemory = PresetCommands.ElementAt(memory);

            int slaveCommandCode = GetCommandCode(LastActiveMemory);
            int dspVector = GetDSPVector(LastActiveMemory);
            SendSlaveCommandWithData(slaveCommandCode, dspVector, 1);
        }

        /// <summary>
        /// Is the wireless command active
        /// </summary>
        /// <returns></returns>
        public override bool IsWirelessActive()
        {
            return IsStatusSupported(FirmwareStatusFlag.RF_Enabled) && TestStatus(InstrumentStatus.RF_Enabled);
        }
        
        /// <summary>
        /// Test to see if the instrument supports this command
        /// </summary>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public override bool IsValidCommand(InstrumentCommand commandType)
        {
            bool validCommand = false;
            // Only InstrumentCommand values that are also defined PecsFirmwareCommand values are
            // looked up. Bluetooth commands get a second chance through the wireless support
            // check.
            if (Enum.IsDefined(typeof(PecsFirmwareCommand), (int)commandType))
            {
                PecsFirmwareCommand command = (PecsFirmwareCommand)commandType;
                validCommand = ValidPECSCommands.Contains(command);
            }

            if (!validCommand && (commandType == InstrumentCommand.RFEnable || commandType == InstrumentCommand.RFDisable))
            {
                // Any exception from the wireless check is read as "not supported" rather than
                // passed on.
                try
                {
                    ValidateWirelessCommandSupported(RadioCommand.RF_EnableWireless);

                    validCommand = true;
                }
                catch (Exception)
                {
                    // The firmware does not allow the wireless command, so the command is not valid.
                    validCommand = false;
                }
            }


            return validCommand;
        }


        /// <summary>
        /// Return the representation of the firmware version
        /// </summary>
        /// <returns></returns>
        public override Version GetFirmwareVersion()
        {
            if (CheckCapabilty(Faraday.Capabilities.SendFirmwareVersion))
            {
                // Send command to obtain firmware version.
                SendSSICommand(10);

                // Send the dummy bytes to the instrument, and get the value back in bytes.
                byte[] buffer = new byte[6];
                ReadSSIBufferWithoutReadSetup(buffer);

                // Only the first 4 of the 6 reply bytes are used: major, minor, build and variant.
                // Firmware without this capability returns null.
                byte majorVersion = buffer[0];
                int minorVersion = buffer[1];
                int buildNumberTriplet = buffer[2];
                int variant = buffer[3];

                return new Version(majorVersion, minorVersion, buildNumberTriplet, variant);
            }

            return null;
        }

        /// <summary>
        /// Restart the instrument -- typically a simulated powerdown -- and wait for the device to finish 
        /// booting / reconnecting.
        /// </summary>
        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            // The default is a 5-second wait for not-busy and up to 80 connection checks 250 ms
            // apart, which is about 20 s after the initial reboot delay.
            RebootInstrumentAndWaitForNotBusy(5000, 80, newDeviceAddressAfterReboot, needsSecurity);
        }

        /// <summary>
        /// Restart the instrument -- typically a simulated powerdown -- and wait for the device to finish 
        /// booting / reconnecting.
        /// </summary>
        public override void RebootInstrumentAndWaitForNotBusy(int additonalWaitTimeMSAfterRebootForNotBusy, int numConnectionRetries, string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            if (IsValidCommand(InstrumentCommand.ResetDSP))
            {
                DateTime startReboot = DateTime.Now;

                RebootInstrument();

                // For this firmware the reboot delay is 5.005 s.
                Thread.Sleep(CommandExecutionDuration(FirmwareCommand.RebootInstrument));

                int connectionRetries = numConnectionRetries;

                // Each failed check sleeps first and then spends a retry. The loop leaves early as
                // soon as the device reports connected.
                while (!Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                {
                    Thread.Sleep(250);

                    connectionRetries--;
                    if (connectionRetries <= 0)
                    {
                        break;
                    }
                }

                if (Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                {
                    try
                    {
                        WaitForNotBusy(new TimeSpan(0, 0, 0, 0, additonalWaitTimeMSAfterRebootForNotBusy), new TimeSpan(0, 0, 0, 0, 250));
                    }
                    catch (Exception e)
                    {
                        Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure while waiting = {0}, Counter = {1}", DateTime.Now - startReboot, numConnectionRetries - connectionRetries));
                        // Rethrowing with "throw e" resets the exception's stack trace to this
                        // line.
                        throw e;
                    }
                }
                else
                {
                    Log.Debug(string.Format(CultureInfo.InvariantCulture, "WiredFaraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure = {0}, Counter = {1}", DateTime.Now - startReboot, numConnectionRetries - connectionRetries));
                    throw new InstrumentNotRespondingException("Failed to establish a connection with the hearing aid.");
                }

                Log.Debug(string.Format(CultureInfo.InvariantCulture, "WiredFaraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time = {0}, Counter = {1}", DateTime.Now - startReboot, numConnectionRetries - connectionRetries));
            }

        }

        /// <summary>
        /// Returns approximate length of time required for supplied command to perform its actions.
        /// </summary>
        /// <param name="command">A valid command.</param>
        /// <returns>Approximate duration for supplied command.</returns>
        public override TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            TimeSpan commandDuration;

            switch (command)
            {
                case FirmwareCommand.RebootInstrument:
                    commandDuration = new TimeSpan(0, 0, 0, 5, 5);
                    break;

                case FirmwareCommand.SelfDiagnosticsInit:
                case FirmwareCommand.SelfDiagnosticsTest:
                    // The self-diagnostic commands get no fixed delay, because their callers wait
                    // for not-busy instead.
                    commandDuration = new TimeSpan(0, 0, 0, 0, 0);
                    break;

                case FirmwareCommand.Reinitialize:
                    commandDuration = new TimeSpan(0, 0, 0, 1, 3);
                    break;

                default:
                    commandDuration = base.CommandExecutionDuration(command);
                    break;
            }

            return commandDuration;
        }        
        protected override int AbortFBCInitializationCommand
        {
            get { return 0x42; }
        }

        protected override int SSIEnableAutoExecuteCommand
        {
            get { return 0x40; }
        }

        protected override int ReadSetupWithCRCCommand
        {
            get { return 0x51; }
        }

        protected override int WriteWithCRCCommand
        {
            get { return 0x52; }
        }

        protected override int StopCustomToneSequenceSSICommand
        {
            get { return 0x43; }
        }

        #region Version augmentation
        protected virtual bool CheckCapabilty(Faraday.Capabilities capabilityFlag)
        {
            bool hasCapability = false;
            long capLong = (long)capabilityFlag;

            // Any overlap between the flags counts as present, and each detected capability is
            // logged at Info level.
            if ((CapabilityFlags & capLong) != 0)
            {
                hasCapability = true;
                Log.Info(capabilityFlag + " detected.");
            }

            return hasCapability;
        }
        #endregion

        /// <summary>
        /// Inspect the flags provided from the programmer to determine which commands the active 
        /// window should be allowed to call, as well as which status flags are available.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="commands"></param>
        /// <param name="pecsCommands"></param>
        /// <param name="measurements"></param>
        protected override void CommonUpdateCommandCapability(List<FirmwareStatusFlag> status, List<FirmwareCommand> commands, List<PecsFirmwareCommand> pecsCommands, List<FirmwareMeasurement> measurements)
        {
            // Build data structures.

            // Determine Device IDs - always supported
            status.Add(FirmwareStatusFlag.BusyStatus);

            // Determine Reboot Support
            if (CheckCapabilty(Faraday.Capabilities.ResetCommand))
            {
                commands.Add(FirmwareCommand.RebootInstrument);
                pecsCommands.Add(PecsFirmwareCommand.ResetDSP);
            }

            //Determine Support for expert fitting style presets
            if (CheckCapabilty(Faraday.Capabilities.RefreshMemory))
            {
                commands.Add(FirmwareCommand.RefreshActive);
                commands.Add(FirmwareCommand.ActivatePreset);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive + 0);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive + 1);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive + 2);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive + 3);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive + 4);
                pecsCommands.Add(PecsFirmwareCommand.RefreshActive + 5);
            }

            //Determine Beeper Support
            if (CheckCapabilty(Faraday.Capabilities.StartTone))
            {
                commands.Add(FirmwareCommand.StartCustomToneSequence);
                commands.Add(FirmwareCommand.StopCustomToneSequence);
                status.Add(FirmwareStatusFlag.SineGeneratorStatus);
                pecsCommands.Add(PecsFirmwareCommand.SineGenOn);
                pecsCommands.Add(PecsFirmwareCommand.ToggleSineGen);
            }

            //Command - Ambient Detection
            if (CheckCapabilty(Faraday.Capabilities.EnableOutput))
            {
                commands.Add(FirmwareCommand.MuteOutput);
                status.Add(FirmwareStatusFlag.MuteStatus);
                pecsCommands.Add(PecsFirmwareCommand.MuteOutput);
                pecsCommands.Add(PecsFirmwareCommand.EnableOutput);
            }

            //Determine RF Support
            if (CheckCapabilty(Faraday.Capabilities.RealTimeStreaming))
            {
                measurements.Add(FirmwareMeasurement.RealTimeData);
                measurements.Add(FirmwareMeasurement.CorrectedInputLevels);
                status.Add(FirmwareStatusFlag.RealTimeDataActive);
                pecsCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.GetRealTimeData);
            }

            //Determine RF Integrated Self-Test Support
            if (CheckCapabilty(Faraday.Capabilities.PlayIndicator))
            {
                commands.Add(FirmwareCommand.ToneBurstSequence);
                // STMStart and STMStatus are also enabled by RF self-test support, not only by
                // SelfDiagnostics.
                commands.Add(FirmwareCommand.GetNlpSpeed);
                commands.Add(FirmwareCommand.SetNlpLxLevel);
                pecsCommands.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }

            //Determine Block Verify Support
            if (CheckCapabilty(Faraday.Capabilities.BlockChecksum))
            {
                BlockVerifyAvailable = true;
            }

            //Command - Suspend Instrument Modes
            if (CheckCapabilty(Faraday.Capabilities.DSPEnable))
            {
                pecsCommands.Add(PecsFirmwareCommand.StopDSP);
                pecsCommands.Add(PecsFirmwareCommand.StartDSP);
                status.Add(FirmwareStatusFlag.DSPEnabled);
            }

            //Command - Speech Probe
            if (CheckCapabilty(Faraday.Capabilities.CallSubProgram))
            {
                commands.Add(FirmwareCommand.CallSubProgram);
                pecsCommands.Add(PecsFirmwareCommand.CallSubProgram);
            }

            //Command - Enable / Disable the Instrument
            if (CheckCapabilty(Faraday.Capabilities.EnableFittingSession))
            {
                commands.Add(FirmwareCommand.EnableUserInterface);
                pecsCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
                pecsCommands.Add(PecsFirmwareCommand.CmdDisableUserButtonInterface);
                status.Add(FirmwareStatusFlag.UIEnableStatus);
            }

            //Command - Reinitialize Firmware
            if (CheckCapabilty(Faraday.Capabilities.Reinitialize))
            {
                commands.Add(FirmwareCommand.Reinitialize);
                pecsCommands.Add(PecsFirmwareCommand.ReInitializeDSP);
            }

            //Command - Set FBC Init
            if (CheckCapabilty(Faraday.Capabilities.ReadWriteMemory))
            {
                pecsCommands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                commands.Add(FirmwareCommand.RestoreSettings);
            }

            //Command - Receiver Test
            if (CheckCapabilty(Faraday.Capabilities.ResistiveID))
            {
                pecsCommands.Add(PecsFirmwareCommand.StartResistiveID);
                pecsCommands.Add(PecsFirmwareCommand.GetResistiveID);
                status.Add(FirmwareStatusFlag.ReceiverIDResultsReady);
            }

            //Command - Manage Read Only Semantic Blocks
            if (CheckCapabilty(Faraday.Capabilities.RWBlock2))
            {
                UpdateBlockReadWriteVersion();

                // FittingRange can be enabled by any of three semantic-block capabilities. The
                // Contains guard keeps it from being added more than once.
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }

                commands.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }

            //Command - Manage Versioned Semantic Blocks
            if (CheckCapabilty(Faraday.Capabilities.RWBlock3))
            {
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }

                commands.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }

            //Command - Manage Voice Recogintion Semantic Block
            if (CheckCapabilty(Faraday.Capabilities.RWBlock4))
            {
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }

                commands.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }

            // Bluetooth Wireless Commands
            if (CheckCapabilty(Faraday.Capabilities.RFCommands))
            {
                status.Add(FirmwareStatusFlag.RF_Enabled);
            }

            //Command - NFMI Device Detection
            if (CheckCapabilty(Faraday.Capabilities.NFMICmd))
            {
                status.Add(FirmwareStatusFlag.NFMI_Enabled);
            }

            //Command - Hearing Aid Powerdown
            if (CheckCapabilty(Faraday.Capabilities.PowerOff))
            {
                commands.Add(FirmwareCommand.PowerOff);
                pecsCommands.Add(PecsFirmwareCommand.PowerOff);
            }

            //Command - External Receiver ID's
            if (CheckCapabilty(Faraday.Capabilities.ReceiverCmd))
            {
                commands.Add(FirmwareCommand.ReceiverCommand);
                pecsCommands.Add(PecsFirmwareCommand.ReceiverCommand);
            }

            //Command - Self Diagnostics
            if (CheckCapabilty(Faraday.Capabilities.SelfDiagnostics))
            {
                commands.Add(FirmwareCommand.SelfDiagnosticsInit);
                pecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsInit);

                commands.Add(FirmwareCommand.SelfDiagnosticsTest);
                pecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsTest);
            }
        }

        /// <summary>
        /// Several commands share a code and are told apart by the DSP vector in GetDSPVector.
        /// Examples are the presets, the enable and disable pairs, and play versus stop tone.
        /// Unknown commands map to 0.
        /// </summary>
        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            int commandCode = 0x00;

            switch (commandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    commandCode = 0x0003;
                    break;
                case PecsFirmwareCommand.CallSubProgram:
                    commandCode = 0x0007;
                    break;
                case PecsFirmwareCommand.RefreshActive + 0:
                    commandCode = 0x000A;
                    break;
                case PecsFirmwareCommand.RefreshActive + 1:
                    commandCode = 0x000A;
                    break;
                case PecsFirmwareCommand.RefreshActive + 2:
                    commandCode = 0x000A;
                    break;
                case PecsFirmwareCommand.RefreshActive + 3:
                    commandCode = 0x000A;
                    break;
                case PecsFirmwareCommand.RefreshActive + 4:
                    commandCode = 0x000A;
                    break;
                case PecsFirmwareCommand.RefreshActive + 5:
                    commandCode = 0x000A;
                    break;
                case PecsFirmwareCommand.ActivatePreset6:
                    commandCode = 0x000A;
                    break;
                case PecsFirmwareCommand.FittingSessionEnable:
                    commandCode = 0x0009;
                    break;
                case PecsFirmwareCommand.SineGenOff:
                    commandCode = 0x000B;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    commandCode = 0x000C;
                    break;
                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    commandCode = 0x000F;
                    break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    commandCode = 0x0010;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                    commandCode = 0x0008;
                    break;
                case PecsFirmwareCommand.EnableOutput:
                    commandCode = 0x0008;
                    break;
                case PecsFirmwareCommand.StopDSP:
                    commandCode = 0x0006;
                    break;
                case PecsFirmwareCommand.StartDSP:
                    commandCode = 0x0006;
                    break;
                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    commandCode = 0x000E;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    commandCode = 0x0015;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    commandCode = 0x0016;
                    break;
                case PecsFirmwareCommand.GetWirelessStatistics:
                    commandCode = 0x001A;
                    break;
                case PecsFirmwareCommand.RFEnable:
                    commandCode = 0x001C;
                    break;
                case PecsFirmwareCommand.RFDisable:
                    commandCode = 0x001C;
                    break;
                case PecsFirmwareCommand.WirelessRefresh:
                    commandCode = 0x001D;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                    commandCode = 0x0009;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                    commandCode = 0x0009;
                    break;
                case PecsFirmwareCommand.SineGenOn:
                    commandCode = 0x000B;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                    commandCode = 0x000B;
                    break;
                case PecsFirmwareCommand.GetResistiveID:
                    commandCode = 0x0012;
                    break;
                case PecsFirmwareCommand.StartResistiveID:
                    commandCode = 0x0013;
                    break;
                case PecsFirmwareCommand.EnterBLEPairingMode:
                    commandCode = 0x0029;
                    break;
                case PecsFirmwareCommand.ReceiverCommand:
                    commandCode = 0x002A;
                    break;
                case PecsFirmwareCommand.GetReceiverTypeID:
                    commandCode = 0x002A;
                    break;
                default:
                    commandCode = 0;
                    break;
            }

            return commandCode;
        }

        /// <summary>
        /// Preset slot 0 uses vector 0xFF, and slots 1 to 5 map to vectors 0 to 4. Any command not
        /// listed gets vector 0.
        /// </summary>
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            int dspVectorCode = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.RefreshActive + 0:
                    dspVectorCode = 0xFF;
                    break;
                case PecsFirmwareCommand.RefreshActive + 1:
                    dspVectorCode = 0x00;
                    break;
                case PecsFirmwareCommand.RefreshActive + 2:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.RefreshActive + 3:
                    dspVectorCode = 0x02;
                    break;
                case PecsFirmwareCommand.RefreshActive + 4:
                    dspVectorCode = 0x03;
                    break;
                case PecsFirmwareCommand.RefreshActive + 5:
                    dspVectorCode = 0x04;
                    break;
                case PecsFirmwareCommand.ActivatePreset6:
                    dspVectorCode = 0x05;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                    dspVectorCode = 0x00;
                    break;
                case PecsFirmwareCommand.EnableOutput:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.StopDSP:
                    dspVectorCode = 0x00;
                    break;
                case PecsFirmwareCommand.StartDSP:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.RFTrimsLoopback:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.RFDisable:
                    dspVectorCode = 0x00;
                    break;
                case PecsFirmwareCommand.RFEnable:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                    dspVectorCode = 0x00;
                    break;
                case PecsFirmwareCommand.SineGenOn:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                    dspVectorCode = 0x00;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    dspVectorCode = 0x01;
                    break;
                case PecsFirmwareCommand.GetReceiverTypeID:
                    dspVectorCode = 0x04;
                    break;
            }

            return dspVectorCode;
        }

        protected override int GetCommandResultLength(PecsFirmwareCommand commandType)
        {
            int resultLength = 0;
            switch (commandType)
            {
                case PecsFirmwareCommand.GetWirelessStatistics:
                    // STMReport reply lengths depend on the protocol identifier. Any other
                    // identifier gets length 0.
                    if (ProtocolIdentifier == 208 || ProtocolIdentifier == 209)
                    {
                        resultLength = 72;
                    }
                    else if (ProtocolIdentifier == 210 || ProtocolIdentifier == 211)
                    {
                        resultLength = 38;
                    }
                    break;
                case PecsFirmwareCommand.GetReceiverTypeID:
                    resultLength = 1;
                    break;
                default:
                    resultLength = base.GetCommandResultLength(commandType);
                    break;
            }

            return resultLength;
        }

        /// <summary>
        /// Given a memory block group id, return the type ID for the 
        /// first memory block.  If the select was unknown, we return an 
        /// invalid type id.
        /// </summary>
        /// <param name="group">The memory group</param>
        /// <returns>A memory type ID</returns>
        protected override ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            // 0xFFFF marks an invalid type code only when the base class does not override it in
            // the default branch.
            ulong typeCode = 0xFFFF;
            switch (group)
            {
                case MemoryGroupID.EepromReadWrite:
                    typeCode = 5;
                    break;
                case MemoryGroupID.Profiles:
                    typeCode = 8;
                    break;
                case MemoryGroupID.InputConfigGroup:
                    typeCode = 6;
                    break;
                case MemoryGroupID.UserVolumeDefinitionGroup:
                    typeCode = 9;
                    break;
                case MemoryGroupID.Configuration:
                    typeCode = 7;
                    break;
                default:
                    typeCode = base.GetTypeCodeForMemoryGroup(group);
                    break;
            }

            return typeCode;
        }

        protected override bool CheckLastStatus(InstrumentStatus statusType)
        {
            bool checkStatus = false;

            switch (statusType)
            {
                case InstrumentStatus.DSPEnabled:
                    // Each status is a single bit of LatestStatus. TwoWayStatePresent is always
                    // false here. Unknown statuses throw rather than read as false.
                    checkStatus = (LatestStatus & 0x0001) != 0;
                    break;
                case InstrumentStatus.BusyStatus:
                    checkStatus = (LatestStatus & 0x0002) != 0;
                    break;
                case InstrumentStatus.AutoExecuteEnabled:
                    checkStatus = (LatestStatus & 0x0004) != 0;
                    break;
                case InstrumentStatus.MuteStatus:
                    checkStatus = (LatestStatus & 0x0008) != 0;
                    break;
                case InstrumentStatus.UIEnableStatus:
                    checkStatus = (LatestStatus & 0x0040) != 0;
                    break;
                case InstrumentStatus.TwoWayStatePresent:
                    checkStatus = false;
                    break;
                case InstrumentStatus.RealTimeDataActive:
                    checkStatus = (LatestStatus & 0x0100) != 0;
                    break;
                case InstrumentStatus.EEPROMBootable:
                    checkStatus = (LatestStatus & 0x8000) != 0;
                    break;
                case InstrumentStatus.RF_Enabled:
                    checkStatus = (LatestStatus & 0x0800) != 0;
                    break;
                case InstrumentStatus.ReceiverIDResultsReady:
                    checkStatus = (LatestStatus & 0x0080) != 0;
                    break;
                case InstrumentStatus.NFMI_Enabled:
                    checkStatus = (LatestStatus & 0x0400) != 0;
                    break;
                default:
                    throw new StatusBitInvalidException(GetType().Name + ".GetStatus(), Status Type is undefined - " + statusType);
            }

            return checkStatus;
        }

        /// <summary>
        /// The firmware returns a NACK for a memory group lacking a memory write callback, so we should not use specific locations.
        /// </summary>
        /// <param name="memoryGroupID"></param>
        protected override bool SpecificLocationsWriteStrategySupported(MemoryGroupID memoryGroupID)
        {
            // Device ID, EEPROM read/write and groups 10001 to 10007 cannot use specific-location
            // writes, because the firmware NACKs groups without a memory write callback.
            return (memoryGroupID != MemoryGroupID.DeviceId && 
                memoryGroupID != MemoryGroupID.EepromReadWrite &&
                (int)memoryGroupID != 10001 && (int)memoryGroupID != 10003 && (int)memoryGroupID != 10002 && (int)memoryGroupID != 10004 && (int)memoryGroupID != 10005 && (int)memoryGroupID != 10006 && (int)memoryGroupID != 10007);
        }

        /// <summary>
        /// Verification is not supported when reading ranges of the configuration memory group.
        /// </summary>
        /// <param name="verifyRequested"></param>
        /// <param name="targetBlock"></param>
        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
        {
            // Group 10007 has range-read verification forced off. Other groups keep whatever the
            // caller requested.
            if ((int)targetBlock.MemoryBlockSpecification.MemoryGroup == 10007)
            {
                verifyRequested = false;
            }

            SetVerificationMode(verifyRequested);
        }

        #region Receiver
        public uint ReceiverCapabilitiesFlags { get; protected set; }

        /// <summary>
        /// Read data from the receiver data area.
        /// </summary>
        /// <param name="numberOfBytesToRead">Total number of bytes to read.</param>
        /// <param name="startingAddress">Byte address where data should begin to be read.</param>
        /// <returns>Array of bytes that contains data read from receiver data area.</returns>
        public byte[] ReadFromReceiverDataArea(int numberOfBytesToRead, uint startingAddress)
        {
            ValidateReceiverCommandSupported(ReceiverSubcommands.ReadRDA);

            byte[] numberOfBytesArray = BitConverter.GetBytes(numberOfBytesToRead);
            byte[] startingAddressArray = BitConverter.GetBytes(startingAddress);

            // The byte count and the address are each sent as three bytes, most significant first,
            // taken from the little-endian BitConverter output. Only the low 24 bits of each value
            // reach the device. For example, 5 bytes at address 5 is sent as 00 00 05 00 00 05.
            byte[] data = new byte[] { numberOfBytesArray[2], numberOfBytesArray[1], numberOfBytesArray[0], startingAddressArray[2], startingAddressArray[1], startingAddressArray[0] };

            SendSlaveCommandWithData(42, 0x01, data);

            // The reply carries one leading status byte before the data, so one extra byte is
            // read. A nonzero status byte makes the method return null instead of data.
            byte[] readBackData = ReadData(numberOfBytesToRead + 1);

            if (readBackData[0] != 0)
            {
                return null;
            }

            return readBackData.Skip(1).ToArray();
        }

        /// <summary>
        /// Gets a byte[] value representing the receiver's ID with the following format:
        ///     bit 0 is the receiver ID type; 
        ///     bits 1-3 are the generation feature type (unused in this implementation);
        ///     bits 4-7 are the channel plan
        ///     bit 8 indicates if the receiver wants to perform a device load.
        /// </summary>
        /// <param name="ignoreReadyCheck">True if the TEST Ready bit should not be checked before attempting receiver operation, false if the TEST Ready bit must be set before executing a receiver operation.</param>
        /// <returns></returns>
        public override byte[] GetReceiverData(bool ignoreReadyCheck)
        {
            if (!IsValidCommand(InstrumentCommand.ReceiverCommand))
            {
                return base.GetReceiverData(ignoreReadyCheck);
            }

            bool isReady = true;
            // The TestReady status is checked only when the caller asks for it. A device that is
            // not ready returns null rather than throwing.
            if (!ignoreReadyCheck)
            {
                isReady = IsStatusSupported(FirmwareStatusFlag.ReceiverIDResultsReady) && TestStatus(InstrumentStatus.ReceiverIDResultsReady);
            }

            if (!isReady)
            {
                return null;
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // Only the first byte of the reply is used as the receiver type. The result length for
            // ReceiverTypeID is 1.
            byte receiverType = SendGetReceiverTypeIDCommand()[0];

            switch (receiverType)
            {
                case 0:  // Detection Circuitry or receiver not detected.
                    // Indicate that a detection circuit is detected and that the receiver is not detected.
                    return new byte[3] { 0x03, 0xFF, 0xFF };

                case 1:  // Classic Receiver
                    byte[] data;

                    SendCommand(PecsFirmwareCommand.GetResistiveID, out data);
                    return data;

                case 2:  // HIAA Receiver
                    byte[] dataAreaInformation = ReadFromReceiverDataArea(5, 0);
                    if (dataAreaInformation == null)
                    {
                        return null;
                    }

                    // The three bytes at offsets 0 to 2 hold a big-endian 24-bit length. They are
                    // reversed into little-endian order with a zero top byte so BitConverter can
                    // read them. For example, 00 01 20 gives 0x120, which is 288.
                    int flagsAndIDsLength = BitConverter.ToInt32(new byte[] { dataAreaInformation[2], dataAreaInformation[1], dataAreaInformation[0], 0 }, 0);

                    // The second read starts at address 0 and uses the length that the device
                    // reported.
                    return ReadFromReceiverDataArea(flagsAndIDsLength, 0);
            }

            return null;
        }


        /// <summary>
        /// Gets an ushort value representing the receiver's ID type.  This receiver ID will be used in the method GetReceiverData to get more information about the receiver. THE TEST READY bit must be on for this to work.
        /// </summary>
        /// <returns></returns>
        public override int GetReceiverIDType()
        {
            // If the receiver command is not supported default to the behavor prior to faraday 1 else continue.
            if (!IsValidCommand(InstrumentCommand.ReceiverCommand))
            {
                return base.GetReceiverIDType();
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            return SendGetReceiverTypeIDCommand()[0];
        }

        private byte[] SendGetReceiverTypeIDCommand()
        {
            byte[] data;
            byte[] throwAway = new byte[3];

            // The transfer length is reset to 0 on the shared control image before the query. The
            // three-byte buffer is sent only as filler, and its contents are ignored.
            TSsiControl ssiControlSource = SSIControlImage;
            ssiControlSource.TransferLength = 0;

            SendCommand(PecsFirmwareCommand.GetReceiverTypeID, throwAway, out data);
            return data;
        }

        /// <summary>
        /// Returns a flag to tell you if the requested command is supported.
        /// </summary>
        /// <param name="command">Command to determine support for.</param>
        /// <returns>True if the command is supported, false if it is not.</returns>
        public virtual bool IsReceiverCommandSupported(ReceiverSubcommands command)
        {
            // The receiver capability query is sent only when the firmware reported the TestReady
            // status. Otherwise every receiver subcommand is treated as unsupported.
            if (!ValidStatusFlags.Contains(FirmwareStatusFlag.ReceiverIDResultsReady))
            {
                return false;
            }

            ReadReceiverCapabilities();

            bool supported = false;
            switch (command)
            {
                case ReceiverSubcommands.ReadRDA:
                    if ((ReceiverCapabilitiesFlags & 0x0001u) != 0)
                        supported = true;
                    break;
                case ReceiverSubcommands.WriteRDA:
                    if ((ReceiverCapabilitiesFlags & 0x0002u) != 0)
                        supported = true;
                    break;
                case ReceiverSubcommands.RDAChecksum:
                    if ((ReceiverCapabilitiesFlags & 0x0004u) != 0)
                        supported = true;
                    break;
                case ReceiverSubcommands.GetReceiverType:
                    if ((ReceiverCapabilitiesFlags & 0x0008u) != 0)
                        supported = true;
                    break;
            }
            return supported;
        }

        /// <summary>
        /// Validates that the requested operation is supported.
        /// </summary>
        /// <param name="RCVRCommand">Command to verify.</param>
        private void ValidateReceiverCommandSupported(ReceiverSubcommands RCVRCommand)
        {
            if (!IsReceiverCommandSupported(RCVRCommand))
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "This device does not support the {0} command.", RCVRCommand));
            }
        }

        /// <summary>
        /// Reads the receiver capabilities flags and updates the ReceiverCapabilitiesFlags with either the flags themselves or a default set of flags.
        /// </summary>
        protected virtual void ReadReceiverCapabilities()
        {
            // Receiver subcommand 0 replies with two bytes, and only the second byte holds the
            // capability bits, so flags above bit 7 are always clear.
            SendSlaveCommand(42, 0);
            byte[] readBack = ReadData(2);

            ReceiverCapabilitiesFlags = readBack[1];
        }

        /// <summary>
        /// Tells the instrument to do an initialization (Calibration) of a specch section.
        /// </summary>
        public override void InitializeSelfDiagnostics()
        {
            if (!IsValidCommand(InstrumentCommand.SelfDiagnosticsInit))
            {
                return;
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            // The device is made idle before the start command and is waited on again afterwards,
            // so the operation has finished before this method returns.
            WaitForNotBusy();

            SendCommand(PecsFirmwareCommand.SelfDiagnosticsInit);

            WaitForNotBusy();
        }

        /// <summary>
        /// Requests a DSP vector to return 
        /// </summary>
        public override void TestSelfDiagnostics()
        {
            if (!IsValidCommand(InstrumentCommand.SelfDiagnosticsTest))
            {
                return;
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();

            SendCommand(PecsFirmwareCommand.SelfDiagnosticsTest);

            WaitForNotBusy();
        }

        #endregion


        #region EnableUserInterface

        /// <summary>
        /// Enables or disables the instrument.
        /// </summary>
        /// <param name="bEnable">If true, enables the instrument, if false, disables the instrument.</param>
        public override void EnableUserInterface(bool bEnable)
        {
            if (IsCommandSupported(FirmwareCommand.EnableUserInterface))
            {
                if (bEnable)
                {
                    SendCommand(PecsFirmwareCommand.ToggleUIEnable);
                }
                else
                {
                    SendCommand(PecsFirmwareCommand.CmdDisableUserButtonInterface);
                }
            }
            else
            {
                // The EnableUserInterface capability must have been reported. Otherwise this
                // throws, whereas the receiver and diagnostic methods simply return.
                throw new CommandNotSupportedException(FirmwareCommand.EnableUserInterface);
            }
        }

        #endregion


        #region NFMI

        public uint NFMICapabilitiesFlags { get; protected set; }

        /// <summary>
        /// Returns a flag to tell you if the requested command is supported.
        /// </summary>
        /// <param name="command">Command to determine support for.</param>
        /// <returns>True if the command is supported, false if it is not.</returns>
        public virtual bool IsNFMICommandSupported(NFMICommand command)
        {
            // NFMI capabilities are queried only when E2WSPMPresent was enabled by the
            // NFMIDeviceDetection capability. Otherwise every NFMI command is reported
            // unsupported.
            if (!ValidStatusFlags.Contains(FirmwareStatusFlag.NFMI_Enabled))
            {
                return false;
            }

            ReadNFMICapabilities();

            bool supported = false;
            switch (command)
            {
                case NFMICommand.NFMI_StartCDTest:
                    if ((NFMICapabilitiesFlags & 0x0002u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_GetCDResults:
                    if ((NFMICapabilitiesFlags & 0x0004u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_SetTestParams:
                    if ((NFMICapabilitiesFlags & 0x0008u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_StartBERTest:
                    if ((NFMICapabilitiesFlags & 0x0010u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_StopBERTest:
                    if ((NFMICapabilitiesFlags & 0x0020u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_GetBERResults:
                    if ((NFMICapabilitiesFlags & 0x0040u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_GetRadioInfo:
                    if ((NFMICapabilitiesFlags & 0x0080u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_StartRSSI:
                    if ((NFMICapabilitiesFlags & 0x0100u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_GetRSSIResults:
                    if ((NFMICapabilitiesFlags & 0x0200u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_EnableWireless:
                    if ((NFMICapabilitiesFlags & 0x0400u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_StartAudioQualTest:
                    if ((NFMICapabilitiesFlags & 0x0800u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_GetAudioQualResults:
                    if ((NFMICapabilitiesFlags & 0x1000u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_GetStatus:
                    if ((NFMICapabilitiesFlags & 0x2000u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_StartAudioStreamTest:
                    if ((NFMICapabilitiesFlags & 0x4000u) != 0)
                    {
                        supported = true;
                    }
                    break;
                case NFMICommand.NFMI_StopAudioStreamTest:
                    if ((NFMICapabilitiesFlags & 0x8000u) != 0)
                    {
                        supported = true;
                    }
                    break;
            }
            return supported;
        }

        /// <summary>
        /// Tells the instrument to start NFMI carrier detect measurement.
        /// </summary>
        /// <param name="testDurationInMs">Length of time in milliseconds to run the test. Minimum = 250ms, maximum = 256 seconds, or 256 * 1000 ms.</param>
        /// <param name="sniffIntervalInMs">Time interval in milliseconds inbetween each measurement. Minimum = 10ms, maximum = 255ms.</param>
        /// <param name="startupDelayInMs">Length of time in milliseconds to run detection pulses before beginning the timing of the test. Minimum = 0ms, maximum = 65535ms or 65.535 seconds.</param>
        public virtual void StartCarrierDetectTest(uint testDurationInMs, byte sniffIntervalInMs, short startupDelayInMs)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_StartCDTest);

            // The duration is sent as its low 24 bits, most significant first, then the sniff
            // interval byte, then the startup delay as two bytes, most significant first. For
            // example, 256000 ms is sent as 03 E8 00.
            SendSlaveCommandWithData(38, (int)NFMICommand.NFMI_StartCDTest, new byte[] { (byte)((testDurationInMs & 0x00FF0000) >> 16),
                                                        (byte)((testDurationInMs & 0x0000FF00) >> 8),
                                                        (byte)(testDurationInMs & 0x000000FF),
                                                        sniffIntervalInMs,
                                                        (byte)(((int)startupDelayInMs & 0xFF00) >> 8),
                                                        (byte)((int)startupDelayInMs & 0x00FF) });
        }

        /// <summary>
        /// Tells the instrument to return carrier detect results from a carrier detect measurement. These results are incremented on each detection and toggle of the wakeup pin.
        /// </summary>
        /// <param name="carrierDetectEventCount">The number of carrier detection events during the test.</param>
        /// <param name="wakeupPinToggleEventCount">The number of wakeup pin toggle events during the test.</param>
        public virtual void GetCarrierDetectResults(out short carrierDetectEventCount, out short wakeupPinToggleEventCount)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_GetCDResults);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_GetCDResults);
            byte[] readBack = ReadData(4);
            carrierDetectEventCount = (short)GetData(readBack, 0, 2);
            wakeupPinToggleEventCount = (short)GetData(readBack, 2, 2);
        }

        /// <summary>
        /// Tells the instrument to set NFMI parameters. Can set or set any subset of the avaliable parameters. At least one parameter must be set.
        /// </summary>
        /// <param name="transmitPower">(0-63) : Sets the NFMI transmit power - corresponds to PMM command NFMI Power. Null to not change.</param>
        /// <param name="carrierFrequencyMultiplier">(0-24) Sets the NFMI carrier frequency - corresponds to PMM command NFMI Freq. Null to not change.</param>
        /// <param name="role">NetworkRole (0-3) Sets the NetworkRole for testing - uses PMM command NFMI_Role. Null to not change.</param>
        /// <param name="automaticAudioMuting">(0,1) - Disable or Enable the automatic audio mute. See WFM for additional details. Null to not change.</param>
        public virtual void SetTestParameters(byte? transmitPower = null, byte? carrierFrequencyMultiplier = null, byte? role = null, byte? automaticAudioMuting = null)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_SetTestParams);

            List<byte> byteBuffer = new List<byte>();
            AddData(byteBuffer, 0, transmitPower);
            AddData(byteBuffer, 1, carrierFrequencyMultiplier);
            AddData(byteBuffer, 2, role);
            // Each value that is set is sent as an index byte followed by a value byte. Index 7 is
            // used for audio muting. Parameters left null are not sent at all.
            AddData(byteBuffer, 7, automaticAudioMuting);

            // A payload made only of nulls is rejected, because the command needs at least one
            // index and value pair.
            if (byteBuffer.Count == 0)
            {
                throw new ArgumentException("At least one parameter must be set.");
            }

            SendSlaveCommandWithData(38, (int)NFMICommand.NFMI_SetTestParams, byteBuffer.ToArray());
        }

        /// <summary>
        /// Tells the instrument to start NFMI BER tests. This measurement will run until a StopBit command is sent or a test timeout occurs.
        /// </summary>
        public virtual void StartBERTest()
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_StartBERTest);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_StartBERTest);
        }

        /// <summary>
        /// Tells the instrument to stop the NFMI BER test.
        /// </summary>
        public virtual void StopBERTest()
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_StopBERTest);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_StopBERTest);
        }

        /// <summary>
        /// Tells the instrument to return a BER test results.
        /// </summary>
        /// <returns>A BERResults structure that contains the results of a previous BER test.</returns>
        public virtual BERResults GetBERResults()
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_GetBERResults);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_GetBERResults);
            byte[] readBack = ReadData(35);

            BERResults results = new BERResults();
            results.ResultCount = (short)GetData(readBack, 0, 2);
            results.InitialSyncDelta = (short)GetData(readBack, 2, 2);
            results.InitialCarrierFrequencyOffset = (short)GetData(readBack, 4, 2);
            results.TransmitPower = (short)GetData(readBack, 6, 2);
            results.CTuning = (short)GetData(readBack, 8, 2);
            results.RTuning = (short)GetData(readBack, 10, 2);
            results.BitsInError = GetData(readBack, 12, 4);
            results.BitsInTotal = GetData(readBack, 16, 4);
            results.InaGainAccumulated = GetData(readBack, 20, 4);
            results.NB_RSSI_MON_ACC_Integrated = GetData(readBack, 24, 4);
            results.NB_RSSI_MON_ACC_Count = GetData(readBack, 28, 4);
            // PacketErrorRate is a 2-byte field at offset 32, and GainRefNB is the last byte of
            // the 35-byte reply at offset 34.
            results.PacketErrorRate = (short)GetData(readBack, 32, 2);
            results.GainRefNB = (byte)GetData(readBack, 34, 1);

            return results;
        }

        /// <summary>
        /// Tells the instrument to return NFMI radio information.
        /// </summary>
        /// <returns>An NFMIRadioInformation structure that contains the radio information.</returns>
        public virtual NFMIRadioInformation GetNFMIRadioInformation()
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_GetRadioInfo);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_GetRadioInfo);
            byte[] readBack = ReadData(10);

            NFMIRadioInformation results = new NFMIRadioInformation();
            results.InitialSyncDelta = (short)GetData(readBack, 0, 2);
            results.InitialCarrierFrequencyOffset = (short)GetData(readBack, 2, 2);
            results.TransmitPower = (short)GetData(readBack, 4, 2);
            results.CTuning = (short)GetData(readBack, 6, 2);
            results.RTuning = (short)GetData(readBack, 8, 2);

            return results;
        }

        /// <summary>
        /// Tells the instrument to start a NFMI RSSI test. This measurement is active indefinitely until a success call to the GetRSSIResults method.
        /// </summary>
        public virtual void StartRSSITest()
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_StartRSSI);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_StartRSSI);
        }

        /// <summary>
        /// Tells the instrument to return a RSSI measurement results.
        /// </summary>
        /// <param name="chainRSSI">return RSSI att the end of the receive chain; SoC units. </param>
        /// <param name="idleRSSI">return RSSI of NFMI tank with no gain and no filtering; SoC units.</param>
        public virtual void GetRSSIResults(out uint chainRSSI, out uint idleRSSI)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_GetRSSIResults);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_GetRSSIResults);
            byte[] readBack = ReadData(8);

            chainRSSI = GetData(readBack, 0, 4);
            idleRSSI = GetData(readBack, 4, 4);
        }

        /// <summary>
        /// Tells the instrument to enable the NFMI radio after it has been disabled.
        /// Note: You must reinitialize to re-enable the hardware after sending the disable command and if you were in a different state when you disabled it than 'disabled', such as a memory.  Else call SuspendInstrument.
        /// </summary>
        /// <param name="enable">True to enable the radio false to disable it.</param>
        public virtual void EnableNFMI(bool enable)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_EnableWireless);

            byte enableByte = enable ? (byte)1 : (byte)0;

            // This fixed 9-byte payload is sent under vector 0x0A, not under the NFMICommand enum
            // value. Only its last byte carries the enable state.
            byte[] payload = new byte[] { 0x00, 0x00, 0x01, 0x00,
                                          0x00, 0x00, 0x00, 0x00,
                                          enableByte };
            SendSlaveCommandWithData(38, 0x0A, payload);
        }

        /// <summary>
        /// This method calls the NFMI Is active check, it returns true if NFMI is active.
        /// </summary>
        /// <returns>A flag to indicate if NFMI is active.</returns>
        public virtual bool IsNFMIActive()
        {
            return GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.NFMI_Enabled);
        }

        /// <summary>
        /// This method runs the NFMI AudioBML test.
        /// It will run until the number of blocks have been processed or a timeout occurs.
        /// </summary>
        /// <param name="numberBlocksToProcess">Number of audio blocks to process.</param>
        public virtual void StartAudioQualityTest(int numberBlocksToProcess)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_StartAudioQualTest);

            // Only the low 24 bits of the block count are sent, most significant first. Counts of
            // 2^24 or more wrap around.
            SendSlaveCommandWithData(38, (int)NFMICommand.NFMI_StartAudioQualTest, new byte[] { (byte)((numberBlocksToProcess & 0x00FF0000) >> 16),
                                                        (byte)((numberBlocksToProcess & 0x0000FF00) >> 8),
                                                        (byte)(numberBlocksToProcess & 0x000000FF)});

        }

        /// <summary>
        /// This method gets the NFMI AudioBML  test results.
        /// </summary>
        /// <param name="numberAudioBlocksProcessed">Number of audio blocks processed.70,211 provides 60 seconds of test time.</param>
        /// <param name="numberUnexpectedEvents">Number of unexpected error code or interrupt events. Nominally 0.</param>
        public virtual void GetAudioQualityResults(out int numberAudioBlocksProcessed, out int numberUnexpectedEvents)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_GetAudioQualResults);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_GetAudioQualResults);
            byte[] readBack = ReadData(6);

            // Each count is a 3-byte big-endian field in the 6-byte reply.
            numberAudioBlocksProcessed = (int)GetData(readBack, 0, 3);
            numberUnexpectedEvents = (int)GetData(readBack, 3, 3);
        }

        /// <summary>
        /// This method gets the NFMI Status code, it returns 0x00 if there were no errors.
        /// </summary>
        /// <returns> The NFMI Status code.</returns>
        public virtual byte GetNFMIStatus()
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_GetStatus);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_GetStatus);
            byte[] readBack = ReadData(1);

            return readBack[0];
        }

        /// <summary>
        /// This method Starts the NFMI AudioStream test.
        /// </summary>
        public virtual void StartAudioStreamTest(AudioStreamSetup setupParameters)
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_StartAudioStreamTest);

            SendSlaveCommandWithData(38, (int)NFMICommand.NFMI_StartAudioStreamTest, new byte[] { setupParameters.CoilVoltage,
                                                                                         setupParameters.CarrierFrequencyMultiplier,
                                                                                         setupParameters.ID,
                                                                                         setupParameters.NetworkRole,
                                                                                         setupParameters.BidirectionalStreamState });
        }

        /// <summary>
        /// This method Stops the NFMI AudioStream test.
        /// </summary>
        public virtual void StopAudioStreamTest()
        {
            ValidateNFMICommandSupported(NFMICommand.NFMI_StopAudioStreamTest);

            SendSlaveCommand(38, (int)NFMICommand.NFMI_StopAudioStreamTest);
        }

        /// <summary>
        /// Reads the NFMI capabilities flags and updates the NFMICapabilitiesFlags with either the flags themselves or a default set of flags.
        /// </summary>
        protected virtual void ReadNFMICapabilities()
        {
            // Subcommand 0 returns the capability word. It is re-read on every support query, so
            // each NFMI call costs an extra round trip to the device.
            SendSlaveCommand(38, 0);
            byte[] readBack = ReadData(4);

            NFMICapabilitiesFlags = GetData(readBack, 0, 4);
        }
        
        /// <summary>
        /// Validates that the requested operation is supported.
        /// </summary>
        /// <param name="nfmiCommand">Command to verify.</param>
        private void ValidateNFMICommandSupported(NFMICommand nfmiCommand)
        {
            if (!IsNFMICommandSupported(nfmiCommand))
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "This device does not support the {0} command.", nfmiCommand));
            }
        }

        /// <summary>
        /// Adds the parameter index and value to the buffer when the value is set.
        /// </summary>
        /// <param name="byteBuffer">Buffer receiving the parameter.</param>
        /// <param name="parameterIndex">Parameter to manipulate.</param>
        /// <param name="parameterValue">Parameter value.</param>
        private void AddData(List<byte> byteBuffer, byte parameterIndex, byte? parameterValue)
        {
            if (parameterValue != null)
            {
                byteBuffer.Add(parameterIndex);
                byteBuffer.Add((byte)parameterValue);
            }
        }

        /// <summary>
        /// Tells the instrument to return the requested amount of data. This method should return when all the requested data has been returned.
        /// </summary>
        /// <param name="messageLength">(1-255) Number of bytes to retrieve from the instrument.</param>
        /// <returns>A byte array that contains the data requested by the instrument.</returns>
        private byte[] ReadData(int messageLength)
        {
            // The device must be idle before the result area is read. Data is read into the verify
            // image starting at offset 12 and copied out from that same offset.
            WaitForNotBusy();

            byte[] data = new byte[messageLength];

            ProtocolDriver.Read(12, messageLength, 12, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 12, data, 0, messageLength);

            return data;
        }

        /// <summary>
        /// Translate data as a Tatra instrument specifies into a UInt32.
        /// </summary>
        /// <param name="data">Byte array to translate.</param>
        /// <param name="startIndex">Index in the array to translate.</param>
        /// <param name="numberBytes">Number of bytes to incorporate in number.</param>
        /// <returns>Unsigned 32b value.</returns>
        private uint GetData(byte[] data, int startIndex, int numberBytes)
        {
            uint value = 0;
            int shift = 0;

            // The bytes are big-endian. The last byte in the span becomes the least significant.
            // For example, bytes 01 02 read as 0x0102, which is 258. Spans longer than 4 bytes
            // would shift data out of the 32-bit result.
            for (int dataIndex = startIndex + numberBytes - 1; dataIndex >= startIndex; dataIndex--)
            {
                value |= ((uint)(data[dataIndex]) << shift);
                shift += 8;
            }
            return value;
        }

        /// <summary>
        /// Sends a slave command with data to the instrument.
        /// </summary>
        /// <param name="commandCode">28 - JumpTable, 29 - ExtendedSlaveCommand, or 38 - NFMICommand</param>
        /// <param name="dspVector">Varies by command, previously refrerred to as "Extended Jump Table Entry"</param>
        /// <param name="data">Data to send</param>
        protected virtual void SendSlaveCommandWithData(int commandCode, int dspVector, byte[] data)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); // It should already be active as we are in a serialtask.
            WaitForNotBusy();

            // Write Jump with a controlled execute.   SSI Header is 200 11 22.
            SSIControlImage.Image[2] = (byte)commandCode;
            SSIControlImage.Image[3] = (byte)dspVector;

            int imageOffset = 4;
            foreach (byte dataEntry in data)
            {
                SSIControlImage.Image[imageOffset] = dataEntry;
                imageOffset++;
            }
            // The length counts the DSP vector byte plus the payload, which is everything written
            // from index 2 onward except the command code at index 2 itself.
            WriteControlWithExecute(SSIControlImage.Image, 2 + data.Length);
        }

        #region Tatra5.1Fix Power Off
        /// <summary>
        /// Puts the instrument in a state that we can go to sleep.
        /// Note.  Since security is disabled after this command, it is expected the caller of this method will reboot the IA at some future point.
        /// </summary>
        public override void PowerOff()
        {
            if (IsCommandSupported(FirmwareCommand.PowerOff))
            {
                // CRC on message writes is switched off only for the power-off command and then
                // restored. If SendSlaveCommand throws, the flag stays false, because no finally
                // block restores it.
                bool messageCRCWrite = MessageCRCWrite;
                MessageCRCWrite = false;
                SendSlaveCommand(GetCommandCode(PecsFirmwareCommand.PowerOff), GetDSPVector(PecsFirmwareCommand.PowerOff));
                MessageCRCWrite = messageCRCWrite;

                // After power-off, the active memory is recorded as preset slot 1, which uses DSP
                // vector 0x00. RefreshActive will target that slot.
                LastActiveMemory = PecsFirmwareCommand.RefreshActive + 1;
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
