using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using log4net;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4;
using Zenrovio.Hia.Engineering.IO;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5
{
    /// <summary>
    /// Communications class used to communicate with Tatra4 TESLA nodes. This class is responsible for
    /// reading and writing data to and from the instrument as well as controlling the operational state.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra5FirmwareProtocol<TSsiControl> : TatraFirmwareProtocolBase<TSsiControl, Tatra4AdvancedREMOrchestrator, Tatra4ToneGenCommandData>, IRadioCommands
        where TSsiControl : ITatraSSIControl, new()
    {
        /// <summary>
        /// Number of wireless statistical counters.
        /// </summary>
        protected const int WIRELESS_STATISTICAL_COUNTERS = 36;

        /// <summary>
        /// Creates a new instance of the <see cref="Tatra5FirmwareProtocol"/> class
        /// </summary>
        public Tatra5FirmwareProtocol()
        {
            // Refreshes Bluetooth characteristics after writes to the linked configuration blocks
            // unless a caller turns this off.
            this.SendBluetoothCharacteristicRefreshCommandOnLinkedParameterChange = true;

            //Setup the capability flags
            this.ValidPECSCommands = new List<PecsFirmwareCommand>()
            {
                PecsFirmwareCommand.RefreshActive, //Active Program 0
                PecsFirmwareCommand.ActivatePreset1, //Active Program 1
                PecsFirmwareCommand.ActivatePreset2, //Active Program 2
                PecsFirmwareCommand.ActivatePreset3, //Active Program 3
                PecsFirmwareCommand.ActivatePreset4, //Active Program 4
                PecsFirmwareCommand.ActivatePreset5, //Active Program 5
                PecsFirmwareCommand.ResetDSP,
                PecsFirmwareCommand.MuteOutput,
                PecsFirmwareCommand.EnableOutput,
                PecsFirmwareCommand.StartDSP,
                PecsFirmwareCommand.StopDSP,
                PecsFirmwareCommand.CmdUserButtonPress,
                PecsFirmwareCommand.CallSubProgram,
                PecsFirmwareCommand.CmdDisableUserButtonInterface,
                PecsFirmwareCommand.ToggleUIEnable,
                PecsFirmwareCommand.SineGenOn,
                PecsFirmwareCommand.ToggleSineGen
            };
        }

        /// <summary>
        /// Refreshes the Bluetooth characteristic fields after a firmware parameter change that affects Bluetooth Low Energy advertising is made.
        /// </summary>
        public virtual void RefreshBluetoothCharacteristics()
        {
            // Does nothing on devices that don't report the command. The call never throws for
            // that reason.
            if (!IsCommandSupported(FirmwareCommand.WirelessRefresh))
                return;

            // Sends the refresh and waits for a two-byte response.
            ProtocolDriver.SendSlaveCommandWithResponse(new byte[] { (byte)SlaveCommands.SSI_ExecWirelessRefresh }, 2);
        }

        /// <summary>
        /// Reboots the instrument and then waits for not busy.
        /// Use for Tatra4 units to allow time to restart.
        /// </summary>
        /// <param name="newDeviceAddressAfterReboot">The new communication address of the instrument after
        /// the rename takes effect.  Null or white space indicates no rename is needed.</param>
        /// <param name="needsSecurity">Determines if the device will require security after reboot.(Jade 2.0 feature)</param>
        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            // Waits 4000 with 4 as the second argument, the settings used for this device family
            // to restart.
            RebootInstrumentAndWaitForNotBusy(4000, 4, newDeviceAddressAfterReboot, needsSecurity);
        }

        /// <summary>
        /// Writes a memory block from a provided FirmwareData object
        /// without checking the memory blocks ModificationFlag property
        /// </summary>
        /// <param name="targetBlock">Specifies the memory block to be written</param>
        /// <param name="liveMemoryBanks">Instrument memory collection </param>
        /// <param name="verify">Verify definition</param>
        protected override void WriteOnlyDifference(IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            Log.Info("Write - InstrumentHandle: " + InstrumentHandle);
            Log.Info("Write - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType);
            Log.Info("Write - verify flag: " + verify);

            // Only AidWide and MiniDef blocks are written with verification on. Every other group
            // has the request cleared before the mode is set.
            if (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.AidWide
                && targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.MiniDef)
            {
                verify = false;
            }

            SetVerificationMode(verify);

            WriteStrategy writeStrategy = this.EvaluateWriteStrategy(targetBlock, liveMemoryBanks);

            MemoryRange targetMemoryRange = null;

            switch (writeStrategy)
            {
                case WriteStrategy.SparseWrite:
                    {
                        if (this.IsValidCommand(InstrumentCommand.SparseWrite))
                        {
                            Log.Debug("SparseWrite");

                            //Calculate entire modified range so that the modified memory block description
                            //that will be persisted to the live memory block will show the proper points of modification
                            targetMemoryRange = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);

                            //Now write the proper blocks to the instrument
                            SparseWrite(targetMemoryRange, targetBlock, liveMemoryBanks, verify);

                            Log.Debug("Range Block :" + targetMemoryRange.MemoryTypeName);
                            Log.Debug("Range Start :0x" + targetMemoryRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                            Log.Debug("Range Length:0x" + targetMemoryRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            Log.Debug("WriteSmallestRange");

                            //Write the full block using the smallest available range to conserve bandwidth
                            targetMemoryRange = WriteSmallestRange(targetBlock, liveMemoryBanks, targetMemoryRange);

                            Log.Debug("Range Block :" + targetMemoryRange.MemoryTypeName);
                            Log.Debug("Range Start :0x" + targetMemoryRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                            Log.Debug("Range Length:0x" + targetMemoryRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                        }
                    }
                    break;
                case WriteStrategy.SmallestRange:
                    {
                        Log.Debug("WriteSmallestRange");

                        //Write the full block using the smallest available range to conserve bandwidth
                        targetMemoryRange = WriteSmallestRange(targetBlock, liveMemoryBanks, targetMemoryRange);

                        Log.Debug("Range Block :" + targetMemoryRange.MemoryTypeName);
                        Log.Debug("Range Start :0x" + targetMemoryRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + targetMemoryRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                    }
                    break;
                case WriteStrategy.AllModifiedRanges:
                    {
                        Log.Debug("WriteModifiedRanges");
                        base.WriteModifiedRanges(targetBlock, liveMemoryBanks, verify);
                    }
                    break;
                case WriteStrategy.SpecificLocations:
                    {
                        if ((CapabilityFlags & (long)Capabilities.SetParameters) != 0)
                        {
                            Log.Debug("WriteSpecificLocations");
                            WriteSpecificLocations(targetBlock, liveMemoryBanks, verify);

                            // Locations may be scattered, so the whole buffer, from address 0 for
                            // BufferLengthInWords, is taken as the range for the checksum check.
                            targetMemoryRange = new MemoryRange
                            {
                                MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName,
                                StartAddress = 0,
                                Length = (uint)targetBlock.MemoryBlockSpecification.BufferLengthInWords
                            };
                        }
                        else
                        {
                            Log.Debug("WriteSmallestRange");

                            //Write the full block using the smallest available range to conserve bandwidth
                            targetMemoryRange = WriteSmallestRange(targetBlock, liveMemoryBanks, targetMemoryRange);

                            Log.Debug("Range Block :" + targetMemoryRange.MemoryTypeName);
                            Log.Debug("Range Start :0x" + targetMemoryRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                            Log.Debug("Range Length:0x" + targetMemoryRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                        }
                    }
                    break;
            }

            // Runs for every strategy before the checksum, so Bluetooth advertising reflects the
            // newly written configuration blocks.
            RefreshBluetoothCharacteristicsIfNeeded(targetBlock.MemoryBlockSpecification.MemoryType);

            //Calculate if a checksum is needed
            if (BlockVerify && targetMemoryRange != null && targetMemoryRange.Length > 0)
            {
                Log.Debug("VerifyRangeChecksum");

                //Verify this memory range
                VerifyRangeChecksum(targetMemoryRange, targetBlock);
            }

            //After the write is successful flag the full live block as present in the instrument
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, ((IByteBuffer)targetBlock).Length, false);
        }

        /// <summary>
        /// Get the firmware configuration from the hearing aid (ID, platform, version, breaking and compatible versions).
        /// </summary>
        /// <param name="programmerChannel">Identify the instrument channel</param>
        /// <returns>The <see cref="FirmwareConfig"/> information.</returns>
        protected override FirmwareConfig ReadInstrumentInfo(ulong programmerChannel)
        {
            //Set the Syncup/Pure comm channel (Programmer desired channel)
            this.Programmer.SetActiveChannel(programmerChannel);

            //set the destination for the SlaveCommand bytes
            this.ProtocolDriver.SetDeviceAddress(64);

            // The device address is set to 64 first, so this query reaches the instrument's SSI
            // slave. The five result bytes are then read without a separate read setup.
            this.SendSSICommand(3);

            byte[] Buffer = new byte[5];
            ReadSSIBufferWithoutReadSetup(Buffer);

            return new FirmwareConfig
            {
                PlatformID = Buffer[0],
                PlatformVersion = Buffer[1],
                FirmwareID = Buffer[2],
                FittingBreakingVersion = Buffer[3],
                FittingCompatibleVersion = Buffer[4]
            };
        }

        /// <summary>
        /// Wraps the call that just reads the device data from the SSI buffer without setting up and performing 
        /// a read from the device.
        /// </summary>
        /// <param name="outputBuffer">The buffer to fill with the data read from the device.
        /// </param>
        protected virtual void ReadSSIBufferWithoutReadSetup(byte[] outputBuffer)
        {
            // Reads from offset 0 of the SSI buffer into outputBuffer, for outputBuffer.Length
            // bytes.
            this.ProtocolDriver.ReadMore(outputBuffer.Length, 0, outputBuffer);
        }

        /// <summary>
        /// Reads the SSI capabilities from the instrument and sets up the Flags variable.
        /// </summary>
        protected override void ReadSSICapabilites(ulong programmerChannel)
        {
            Log.Info(this.GetType().Name + ".ReadSSICapabilites " + programmerChannel);
            //Set the Syncup/Pure comm channel (Programmer desired channel)
            this.Programmer.SetActiveChannel(programmerChannel);

            SendSSICommand(5);

            byte[] Buffer = new byte[5];
            ReadSSIBufferWithoutReadSetup(Buffer);
            CapabilityFlags = (Buffer[0]
                             | (Buffer[1] << 8)
                             | (Buffer[2] << 16)
                             | ((long)Buffer[3] << 24)
                             | ((long)Buffer[4] << 32));

            //If the capability flags are zero then we are dealing with
            //Naida V4.1 and we need to set this to Tatra 
            if (CapabilityFlags == 0)
            {
                CapabilityFlags = (int)Capabilities.RefreshMemory;
            }

            // Rebuilds the valid command lists from the new flags. Lists set earlier, including
            // those from the constructor, are replaced.
            UpdateCommandCapability();
        }

        /// <summary>
        /// Sets command capability to all commands for use before Auto-Identify
        /// </summary>
        protected override void SetMaxCapabilities()
        {
            // Packet verification stays off until identification has read the real capabilities.
            PacketVerify = false;
            // A 40-bit value, the same width as the five-byte capability read, so the code runs as
            // if every capability were present until the real flags are read.
            CapabilityFlags = 0xC007FFFFFFL;

            var maxPecsCommands = MaxPECSCommands;
            var maxCommands = MaxFirmwareCommands;
            var maxStatus = MaxStatusFlags;
            var maxMeasurements = MaxMeasurements;

            ValidPECSCommands = maxPecsCommands;
            ValidCommands = maxCommands;
            ValidStatusFlags = maxStatus;
            ValidMeasurements = maxMeasurements;
        }

        /// <summary>
        /// Enables or disables the RE-M user interface.
        /// </summary>
        /// <param name="bEnable">value to indicate whether to enable or disable the user interface.</param>
        public override void EnableUserInterface(bool bEnable)
        {
            if (IsCommandSupported(FirmwareCommand.EnableUserInterface))
            {
                // UserInterfaceOn and UserInterfaceOff map to the same command, and the vector
                // selects the state.
                SendCommand(bEnable ? PecsFirmwareCommand.ToggleUIEnable : PecsFirmwareCommand.CmdDisableUserButtonInterface);
                return;
            }

            // Reached only when the device does not report user interface support.
            throw new CommandNotSupportedException(FirmwareCommand.EnableUserInterface);
        }

        /// <summary>
        /// Reinitializes the aid.
        /// </summary>
        /// <param name="newMemoryIndex">New memory index. High = 255 (keep current mem), Low = 0</param>
        public override void ReinitializeFirmware(byte newMemoryIndex = 255)
        {
            //Temporarily disable flag implicit write setup
            var storedMessageCrcWrite = MessageCRCWrite;
            // The CRC write flag is turned off for the reinit command and restored in finally, so
            // it comes back even if the send throws.
            MessageCRCWrite = false;

            try
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture,
                    "Executing SSI_EXEC_REINIT SSI slave command. New Memory index = {0}", newMemoryIndex));

                this.ReinitializeFirmwareProtected(newMemoryIndex);
            }
            finally
            {
                //Restore flag setting
                MessageCRCWrite = storedMessageCrcWrite;
            }

            //Re-enable Auto-execute after a re-init
            AutoExecuteEnabled = true;

            // An index past the preset list, including the default 255, records Program 1 as the
            // last active memory. Otherwise the index selects the preset.
            if (newMemoryIndex >=  PresetCommands.Count())
            {
                LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
            }
            else
            {
                LastActiveMemory = PresetCommands.ElementAt(newMemoryIndex);
            }
        }

        /// <summary>
        /// Recalculates the audio based on memory index supplied a re-init.
        /// This is a protected virtual method to allow classes that inherit, and require
        /// more advance reinit firmware logic to define their own.
        /// This method starts the firmware recalculation process and does not wait for the firmware to finish
        /// the process.
        /// </summary>
        /// <param name="newMemoryIndex">New memory index. High = 255 (keep current mem), Low = 0</param>
        protected virtual void ReinitializeFirmwareProtected(byte newMemoryIndex = 0xFF)
        {
            SendSlaveCommand((byte)SlaveCommands.SSI_ExecReinitialize, newMemoryIndex);
        }

        /// <summary>
        /// Enables or disables the sine wave or square wave generator. This function was added to support 8000AA.
        /// </summary>
        /// <param name="turnOn">if set to <c>true</c>, turns the sine or square wave generator on; otherwise, it turns it off.</param>
        public override void EnableSineGenerator(bool turnOn)
        {
            //Set the SSI comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            if (turnOn)
            {
                SendCommand(PecsFirmwareCommand.SineGenOn);
            }
            else
            {
                // return to normal pec command processing
                SendSSICommand(8);
            }
        }

        /// <summary>
        /// Get the FBC Initialization Firmware RTB object for a Tesla device.
        /// </summary>
        /// <returns>Instance of a <see cref="TeslaFBCInitializationOrchestrator"/> object.</returns>
        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            return new TeslaFBCInitializationOrchestrator();
        }

        /// <summary>
        /// Gets the command to send to abort feedback canceller initialization.
        /// </summary>
        /// <value>
        /// The abort FBC initialization command.
        /// </value>
        protected override int AbortFBCInitializationCommand
        {
            get
            {
                return (int)CustomSSICommands.SSI_AbortFBCInitialization;
            }
        }

        /// <summary>
        /// Gets the SSI enable auto execute Command.
        /// </summary>
        /// <value>
        /// The SSI enable auto execute command.
        /// </value>
        protected override int SSIEnableAutoExecuteCommand
        {
            get
            {
                return (int)CustomSSICommands.SSI_EnableAutoExecute;
            }
        }

        /// <summary>
        /// Gets the SSI command used for a read setup with CRC.
        /// </summary>
        protected override int ReadSetupWithCRCCommand
        {
            get
            {
                return 81;
            }
        }

        /// <summary>
        /// Gets the SSI command used for a write with CRC.
        /// </summary>
        protected override int WriteWithCRCCommand
        {
            get
            {
                return 82;
            }
        }

        /// <summary>
        /// Allocates the SSI control and verify images.
        /// </summary>
        protected override void AllocateSSIBuffers()
        {
            // Both images get the full SSI memory length, so offsets used for the control and
            // verify images line up.
            SSIControlImage = (TSsiControl)Activator.CreateInstance(typeof(TSsiControl), new object[] { SsiConstants.SSIMemoryLength });
            SSIVerifyImage = (TSsiControl)Activator.CreateInstance(typeof(TSsiControl), new object[] { SsiConstants.SSIMemoryLength });
        }

        /// <summary>
        /// Prepares the instrument before the status is updated.
        /// </summary>
        protected override void PreUpdateStatus()
        {
            ProtocolDriver.SetDeviceAddress(64);
            SendSSICommand(4);
        }

        /// <summary>
        /// Reads the real time data from the instrument.
        /// </summary>
        /// <param name="result">The unpacked real time values.</param>
        protected override void ReadRealTimeData(ref double[] result)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // Reads 79 raw bytes, which RealTimeData unpacks into the result array.
            byte[] realTimeBuffer = GetRealTimeData(79);
            var realTimeData = new RealTimeData();
            realTimeData.UnpackBuffer(realTimeBuffer);
            realTimeData.PackResult(ref result);
        }

        /// <summary>
        /// Reads the raw real time data buffer from the instrument.
        /// </summary>
        /// <param name="realTimeDataLength">Number of bytes to read.</param>
        /// <returns>The raw real time data.</returns>
        protected virtual byte[] GetRealTimeData(int realTimeDataLength)
        {
            byte[] realTimeBuffer = new byte[realTimeDataLength];
            this.WaitForNotBusy();
            // The real-time data is read into the verify image at its own SSI offset, then copied
            // out, so the control image is left untouched.
            ProtocolDriver.Read(SsiConstants.SSIRealTimeDataBuffer, realTimeDataLength, SsiConstants.SSIRealTimeDataBuffer, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, SsiConstants.SSIRealTimeDataBuffer, realTimeBuffer, 0, realTimeDataLength);
            return realTimeBuffer;
        }

        /// <summary>
        /// Length of the real time data array.
        /// </summary>
        protected override int RealTimeArrayLength
        {
            get
            {
                return 138;
            }
        }

        /// <summary>
        /// Reads a command with CRC to verify the contents of an instrument memory range.
        /// </summary>
        /// <param name="range">Memory range to read</param>
        /// <param name="targetBlock">Live memory block to read from</param>
        /// <param name="throwOnChecksumFailure">If <value>true</value> then an integrity exception is thrown
        /// if the calculated checksum and the one from the instrument do not match;
        /// if <value>false</value> then no exception is thrown, an error code is written to the log file.</param>
        /// <returns>
        /// True if the checksum on the instrument matches calculated locally
        /// </returns>
        protected override bool VerifyRangeChecksum(MemoryRange range, IMemoryBlockData targetBlock, bool throwOnChecksumFailure = true)
        {
            // Skip checksum calculation on the RTC Timer SRAM block on Tesla
            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.RTCTimerSram)
            {
                // RTC timer SRAM is never checksummed. The check is reported as passed.
                return true;
            }

            return base.VerifyRangeChecksum(range, targetBlock, throwOnChecksumFailure);
        }

        /// <summary>
        /// Overwrites read based on block type, Tatra4 enables Read and write won't work correctly if it is enabled by default during fitting we are disabling it except for this block
        /// </summary>
        /// <param name="verifyRequested">The verify being requested by the read command.</param>
        /// <param name="targetBlock">The memory block being set.</param>
        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
        {
            // Skip checksum calculation on the RTC Timer SRAM block on Tesla
            if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.RTCTimerSram)
            {
                // Reads of RTC timer SRAM always run without verification, whatever the caller
                // asks.
                verifyRequested = false;
            }
            this.SetVerificationMode(verifyRequested);
        }

        /// <summary>
        /// Wait time between loops watching for non-busy operation
        /// </summary>
        protected override int SpeedPortProgrammerWaitForNotBusySleepTime
        {
            get
            {
                // Assume that instrument should be responsive down at Default 38400 so start polling it quickly.
                return 30; 
            }
        }

        /// <summary>
        /// Gets the command code to be used on a custom tone sequence stop message
        /// </summary>
        /// <returns>command code for a Custom Tone Sequence Stop message</returns>
        protected override int StopCustomToneSequenceSSICommand
        {
            get
            {
                return (int)CustomSSICommands.SSI_StopCustomToneSequence;
            }
        }

        /// <summary>
        /// Poll the instrument until the checksum is written to the checksum location, or an error occurs.
        /// </summary>
        protected override void WaitForInstrumentChecksumCompletion()
        {
            this.WaitForNotBusy();
        }

        /// <summary>
        /// Wait for read command to complete, varies per implementation.
        /// </summary>
        protected override void WaitForReadCommandToComplete()
        {
            // When auto execute and CRC write are both on, the wait happens only if the last
            // status is Idle.
            if (this.AutoExecuteEnabled && this.MessageCRCWrite)
            {
                //Make sure that CRC processing is idle before kicking off a read request if Auto Execution is on otherwise the read response will be ignored.

                if (this.CheckLastStatus(InstrumentStatus.BusyStatus))
                {
                    this.WaitForNotBusy();
                }
            }
            else
            {
                this.WaitForNotBusy();
            }
        }

        /// <summary>
        /// Launches the amplifier verification code to check the unit boot image
        /// </summary>
        /// <param name="fwdef">Firmware definition containing the amplifier verification code</param>
        /// <returns>true if EEPROM is OK (whether modified or not), false if error</returns>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef)
        {
            uint results;
            return this.VerifyEEPROMisBootable(fwdef, 0, 0, out results);
        }

        /// <summary>
        /// Launches the amplifier verification code to check the unit boot image as either compatible
        /// or comaptible and new enough to support adaptive power revamp.
        /// </summary>
        /// <param name="fwdef">Firmware definition containing the amplifier verification code</param>
        /// <param name="bootloaderAddr">Address of the bootloader (boot phase 1)</param>
        /// <param name="pagedCodeAddr">Address of the first paged code (boot phase 2)</param>
        /// <param name="results">Integer containing results code from FW</param>
        /// <returns>true if EEPROM is OK (whether modified or not), false if error</returns>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef, uint bootloaderAddr, uint pagedCodeAddr, out uint results)
        {
            // Fails early when there is no programmer or no instrument on the channel, before
            // anything is downloaded.
            if (this.Programmer == null || !this.Programmer.IsInstrumentConnected(this.InstrumentHandle.ProgrammerChannel))
            {
                throw new EngineeringException("Instrument is not connected.");
            }

            //Run the verify EEPROM module & Get the result
            results = this.DownloadAndExecuteVerifyModule(
                bootloaderAddr,
                pagedCodeAddr,
                fwdef is FirmwareData ? FirmwareDefinitionType.FirmwareData : FirmwareDefinitionType.FirmwareDefinition);
            // Any non-zero result throws, so this method only ever returns true.
            if (results != VMR_NO_ERROR)
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));
                throw new EngineeringException("Verify module execution failed");
            }

            return true;
        }

        /// <summary>
        /// Common post identify steps
        /// </summary>
        protected override void DoAdditionalIdentifySteps()
        {
            // disable any wireless
            DisableWirelessCommunication();
        }

        /// <summary>
        /// Turns wireless OFF, if it is currently active
        /// </summary>
        public override void DisableWirelessCommunication()
        {
            // IsWirelessActive is checked first, so the RF capability query only runs when
            // wireless is on.
            if (IsWirelessActive() && IsRadioCommandSupported(RadioCommand.RF_EnableWireless))
            {
                EnableWireless(false);
            }
        }

        #region Compare aid with def methods
        /// <summary>
        /// Update Command capability types
        /// </summary>
        protected override void UpdateCommandCapability()
        {
            // Fresh lists are built and then assigned, so capabilities that are no longer reported
            // drop out.
            var stat = new List<FirmwareStatusFlag>();
            var com = new List<FirmwareCommand>();
            var pec = new List<PecsFirmwareCommand>();
            var meas = new List<FirmwareMeasurement>();

            this.CommonUpdateCommandCapability(stat, com, pec, meas);

            this.ValidPECSCommands = pec;
            this.ValidCommands = com;
            this.ValidStatusFlags = stat;
            this.ValidMeasurements = meas;
        }

        /// <summary>
        /// A common capability command algorithm
        /// </summary>
        /// <param name="status">status flags</param>
        /// <param name="commands">capable commands</param>
        /// <param name="pecsCommands">capable pec commands</param>
        /// <param name="measurements">supported measurements</param>
        protected virtual void CommonUpdateCommandCapability(List<FirmwareStatusFlag> status, List<FirmwareCommand> commands, List<PecsFirmwareCommand> pecsCommands, List<FirmwareMeasurement> measurements)
        {
            status.Add(FirmwareStatusFlag.BusyStatus);

            if (this.CheckCapabilty(Capabilities.ResetCommand))
            {
                commands.Add(FirmwareCommand.RebootInstrument);
                pecsCommands.Add(PecsFirmwareCommand.ResetDSP);
            }

            if (this.CheckCapabilty(Capabilities.RefreshMemory))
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

            if (this.CheckCapabilty(Capabilities.ToggleSine))
            {
                commands.Add(FirmwareCommand.IsSineGeneratorEnabled);
                commands.Add(FirmwareCommand.EnableSineGenerator);

                status.Add(FirmwareStatusFlag.SineGeneratorStatus );
                pecsCommands.Add(PecsFirmwareCommand.SineGenOn);
                pecsCommands.Add(PecsFirmwareCommand.ToggleSineGen);
            }

            if (this.CheckCapabilty(Capabilities.EnableOutput))
            {
                commands.Add(FirmwareCommand.MuteOutput);

                status.Add(FirmwareStatusFlag.MuteStatus);
                pecsCommands.Add(PecsFirmwareCommand.MuteOutput);
                pecsCommands.Add(PecsFirmwareCommand.EnableOutput);
            }

            if (this.CheckCapabilty(Capabilities.RealTimeStreaming))
            {
                measurements.Add(FirmwareMeasurement.RealTimeData);
                measurements.Add(FirmwareMeasurement.CorrectedInputLevels);

                status.Add(FirmwareStatusFlag.RealTimeDataActive);

                pecsCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                pecsCommands.Add(PecsFirmwareCommand.GetRealTimeData);
            }

            if (this.CheckCapabilty(Capabilities.PlayIndicator))
            {
                commands.Add(FirmwareCommand.ToneBurstSequence);

                pecsCommands.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }

            if (this.CheckCapabilty(Capabilities.BlockChecksum))
            {
                this.BlockVerifyAvailable = true;
            }

            if (this.CheckCapabilty(Capabilities.DSPEnable))
            {
                pecsCommands.Add(PecsFirmwareCommand.StopDSP);
                pecsCommands.Add(PecsFirmwareCommand.StartDSP);

                status.Add(FirmwareStatusFlag.DSPEnabled);
            }

            if (this.CheckCapabilty(Capabilities.CallSubProgram))
            {
                commands.Add(FirmwareCommand.CallSubProgram);
                pecsCommands.Add(PecsFirmwareCommand.CallSubProgram);
            }

            if (this.CheckCapabilty(Capabilities.EnableFittingSession))
            {
                commands.Add(FirmwareCommand.EnableUserInterface);
                pecsCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
                pecsCommands.Add(PecsFirmwareCommand.CmdDisableUserButtonInterface);
                status.Add(FirmwareStatusFlag.UIEnableStatus);
            }

            if (this.CheckCapabilty(Capabilities.FBCResetSupport))
            {
                commands.Add(FirmwareCommand.ResetFBCInitialization);
            }

            if (this.CheckCapabilty(Capabilities.ReadWriteMemory))
            {
                pecsCommands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                commands.Add(FirmwareCommand.RestoreSettings);
            }

            if (this.CheckCapabilty(Capabilities.CustomToneSeq))
            {
                //So far, these are only for testing
                commands.Add(FirmwareCommand.StartCustomToneSequence);
                commands.Add(FirmwareCommand.StopCustomToneSequence);
            }

            if (this.CheckCapabilty(Capabilities.DataLogSupport))
            {
                pecsCommands.Add(PecsFirmwareCommand.ResetDataLog);
                pecsCommands.Add(PecsFirmwareCommand.DisableDataLog);
                status.Add(FirmwareStatusFlag.StatusMuted);
            }

            if (this.CheckCapabilty(Capabilities.ReadWriteChecksum2))
            {
                //Enable Message CRC write support
                this.MessageCRCWriteAvailable = true;
                this.MessageCRCReadAvailable = true;

                int tempMessageCRCMaxAttempts;
                // A missing or non-numeric CRCMaxAttempts setting leaves the current attempt count
                // unchanged.
                if (int.TryParse(ConfigurationManager.AppSettings["CRCMaxAttempts"], NumberStyles.Integer, CultureInfo.InvariantCulture, out tempMessageCRCMaxAttempts))
                {
                    this.MessageCRCMaxAttempts = tempMessageCRCMaxAttempts;
                }
            }

            if (this.CheckCapabilty(Capabilities.RWBlock2))
            {
                //Upgrade the system to utilize the v1.1 SR starting memory block methodology.
                this.UpdateBlockReadWriteVersion();

                //This wrapping statement is to allow for a firmware implementation where 
                //the block implementation is *not* supported but Bluetooth is.
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }

                commands.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }

            if (this.CheckCapabilty(Capabilities.RWBlock3))
            {
                //This wrapping statement is to allow for a firmware implementation where 
                //the block implementation is *not* supported but Bluetooth is.
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }

                commands.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }

            if (this.CheckCapabilty(Capabilities.RWBlock4))
            {
                //This wrapping statement is to allow for a firmware implementation where 
                //the block implementation is *not* supported but Bluetooth is.
                if (!commands.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commands.Add(FirmwareCommand.BurnRAMBlock);
                }

                commands.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }
            if (this.CheckCapabilty(Capabilities.RFEnable))
            {
                status.Add(FirmwareStatusFlag.RF_Enabled);
            }
        }
        #endregion
        #region Compare aid with AMO methods
        /// <summary>
        /// Get the command code for the NHP target command
        /// </summary>
        /// <param name="commandType">The PEC command</param>
        /// <returns> The command code</returns>
        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            int command;  // return value

            // convert the PEC commands into the proper command values for NHP

            switch (commandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    command = 3;
                    break;
                case PecsFirmwareCommand.CallSubProgram:
                    command = 7;
                    break;
                case PecsFirmwareCommand.RefreshActive:
                case PecsFirmwareCommand.ActivatePreset1:
                case PecsFirmwareCommand.ActivatePreset2:
                case PecsFirmwareCommand.ActivatePreset3:
                case PecsFirmwareCommand.ActivatePreset4:
                case PecsFirmwareCommand.ActivatePreset5:
                    // Programs 0 to 6 share command 10. GetDSPVector picks the program.
                    command = 10;
                    break;

                case PecsFirmwareCommand.ActivatePreset6:
                    command = 10;
                    break;

                case PecsFirmwareCommand.CmdUserButtonPress:
                    command = 9;
                    break;
                case PecsFirmwareCommand.SineGenOff:
                    command = 11;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    command = 12;
                    break;

                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    command = 15;
                    break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    command = 16;
                    break;
                
                case PecsFirmwareCommand.MuteOutput:
                case PecsFirmwareCommand.EnableOutput:
                    // Microphone and AnalogLine share command 8 and differ only in vector, 0 and
                    // 1.
                    command = 8;
                    break;

                case PecsFirmwareCommand.StopDSP:
                case PecsFirmwareCommand.StartDSP:
                    // ActivateNoise and ActivateOff share command 6, with vectors 0 and 1.
                    command = 6;  //This PEC command still hijacks one of the endpoints so we must use a different lead command
                    break;

                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    command = 14;
                    break;

                case PecsFirmwareCommand.SelfDiagnosticsInit:  
                    command = 20;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    command = 21;
                    break;
                case PecsFirmwareCommand.GetWirelessStatistics:
                    command = 26;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                    command = 28;
                    break;
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    // Do and abort share command 28. The vector is 1 for do and 0 for abort.
                    command = 28;
                    break;
                case PecsFirmwareCommand.CmdWriteUserInputs:
                    command = 29;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                    // MTS and the user interface commands both map to 9. UserInterfaceOn sends
                    // vector 0 and UserInterfaceOff sends vector 1.
                    command = 9; // REMAccess
                    break;
                case PecsFirmwareCommand.SineGenOn:
                case PecsFirmwareCommand.ToggleSineGen:
                    // Sine on and off share 11 with the custom tone sequence. For sine, the vector
                    // is 1 for on and 0 for off.
                    command = 11;
                    break;
                case PecsFirmwareCommand.DisableDataLog:
                    command = 18;
                    break;
                case PecsFirmwareCommand.ResetDataLog:
                    command = 19;
                    break;
                default:
                    // If we get a PEC command that we don't expect then
                    // set it to none so it will fail.
                    command = 0;
                    break;
            }
            return command;
        }

        /// <summary>
        /// Get the DSP vector for the NHP target command
        /// </summary>
        /// <param name="commandType">The PEC command</param>
        /// <returns>The DSP vector</returns>
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            int vector = 0;  // return value

            // Convert PEC commands to DSP vectors

            switch (commandType)
            {
                // These are just special cases of command 10
                case PecsFirmwareCommand.RefreshActive:
                    // ActivateProgram0 is sent with vector 255. Programs 1 to 6 use vectors 0 to
                    // 5.
                    vector = 255;  // strage, 255 isn't used so this becomes program Q and should error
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

                // These are special cases of command 8.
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

                case PecsFirmwareCommand.CmdSetModelType:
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
                case PecsFirmwareCommand.SineGenOn:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                    vector = 0;
                    break;
            }
            return vector;
        }

        /// <summary>
        /// Returns the command result length based on the command type and the device being read from.
        /// </summary>
        /// <param name="commandType">The command type.</param>
        /// <returns>Command result length</returns>
        protected override int GetCommandResultLength(PecsFirmwareCommand commandType)
        {
            var commandResultLength = 0;

            if (commandType == PecsFirmwareCommand.GetWirelessStatistics)
            {
                // Protocols 208 and 209 return 72 bytes and 210 and 211 return 38. Any other
                // protocol gets 0 for this command.
                if (ProtocolIdentifier == 208 || ProtocolIdentifier == 209)
                {
                    commandResultLength = 72;
                }
                else if (ProtocolIdentifier == 210 || ProtocolIdentifier == 211)
                {
                    commandResultLength = 38;
                }
            }
            else
            {
                commandResultLength = base.GetCommandResultLength(commandType);
            }
            return commandResultLength;
        }

        /// <summary>
        /// Get/Set the type code for background verification of the specified memory group.
        /// </summary>
        /// <param name="group">Enumeration for a memory group being set to background verify, or
        ///  <see cref="MemoryGroupID.MaxValue"/> to indicate that a value has not been set</param>
        /// <returns> Type code, or 0xFFFF if nothing has been set.</returns>
        protected override ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            // 0xFFFF stands only until the switch, because every case, including the default,
            // assigns a code.
            ulong code = 0xFFFF;

            switch (group)
            {
                case MemoryGroupID.RTCTimerSram:
                    code = 5;
                    break;
                case MemoryGroupID.APROM:
                    code = 6;
                    break;
                case MemoryGroupID.Hermes1_2_SWD:
                    code = 7;
                    break;
                default:
                    code = base.GetTypeCodeForMemoryGroup(group);
                    break;
            }

            return code;
        }

        /// <summary>
        /// Checks the last status.
        /// </summary>
        /// <param name="statusType">Type of the status.</param>
        /// <returns>Instrument Status</returns>
        protected override bool CheckLastStatus(InstrumentStatus statusType)
        {
            bool returnVal = false;

            //The software in relation to tesla indexes zero based instrument status values one bit off of the instrument.
            //Because of this not all statuses can be reliably grabbed The Rem_En status is an example, while this is
            //instruments that support the HiJi REM setting do indicate if they are in a idle state they treat it as a bit
            // depth instead of a direct value.
            if (statusType == InstrumentStatus.SSISDAVerify)
            {
                // Rem_En is read straight from bit 7 (0x80) of the latest status. The base mapping
                // is bypassed because it is one bit off for this device.
                returnVal = (this.LatestStatus & (0x01 << 7)) != 0;
            }
            else
            {
                returnVal = base.CheckLastStatus(statusType);
            }

            return returnVal;
        }

        /// <summary>
        /// Single location writes are not always supported so allow that logic to flow into here
        /// and this method can determine which memory groups allow for single writes.
        /// </summary>
        /// <param name="memoryGroupID">Memory group ID</param>
        /// <returns>True if block targeted by aid def can be written using a single write</returns>
        protected override bool SpecificLocationsWriteStrategySupported(MemoryGroupID memoryGroupID)
        {
            // Groups excluded here are written with the smallest range instead of at specific
            // locations.
            return memoryGroupID != MemoryGroupID.NVMem
                && memoryGroupID != MemoryGroupID.RTCTimerSram
                && memoryGroupID != MemoryGroupID.EEPROM_APROM
                && memoryGroupID != MemoryGroupID.APROM // 10002
                && memoryGroupID != MemoryGroupID.Hermes1_2_SWD; // 10003
        }

        /// <summary>
        /// Writes the smallest memory range available
        /// </summary>
        /// <param name="targetBlock">The memory block.</param>
        /// <param name="liveMemoryBanks">The live memory banks.</param>
        /// <param name="range">The range being written to.</param>
        /// <returns>Memory range that was written</returns>
        protected override MemoryRange WriteSmallestRange(IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryRange range = null)
        {
            IMemoryBlockData modifiedBlock = null;
            // ParentBlockData must not be null here, because its word size is read on the next
            // line.
            IMemoryBlockData parentBlock = targetBlock.ParentBlockData;

            if (targetBlock.MemoryBlockSpecification.BitsPerWord == parentBlock.MemoryBlockSpecification.BitsPerWord)
            {
                Log.Debug("WriteSmallestRange using target block definition.");

                range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                modifiedBlock = targetBlock;
            }
            else
            {
                // make sure we're using only full target words - possibly leaving out trailing bytes in the process
                int numFullTargetWordsToWrite = (targetBlock.MemoryBlockSpecification.BufferLengthInWords * targetBlock.MemoryBlockSpecification.BitsPerWord)
                                                / parentBlock.MemoryBlockSpecification.BitsPerWord;

                Log.Debug("WriteSmallestRange creating custom block definition with parent word size.");

                // since we have a modified bit depth we need to create a new mem block with the modified bit depth
                if (targetBlock is MemoryBlockDefinition)
                {
                    modifiedBlock = new MemoryBlockDefinition()
                        {
                            BitsPerWord = parentBlock.MemoryBlockSpecification.BitsPerWord,
                            IsBigEndian = targetBlock.MemoryBlockSpecification.IsBigEndian,
                            MemoryGroup = targetBlock.MemoryBlockSpecification.MemoryGroup,
                            VirtualAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
                            BaseInstrumentAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
                            Length = (uint)(numFullTargetWordsToWrite * (parentBlock.MemoryBlockSpecification.BitsPerWord / 8)),  // byte length of the new word format
                            ParentCollection = ((MemoryBlockDefinition)targetBlock).ParentCollection,
                            ParentMemoryType = targetBlock.MemoryBlockSpecification.ParentMemoryType,
                            MemoryType = targetBlock.MemoryBlockSpecification.MemoryType,
                            BufferLengthInWords = numFullTargetWordsToWrite
                        };
                }
                else
                {
                    // this allows non-definition blocks to be modified - this generally will not happen, but is supported for completeness
                    var targetBlockSpec = targetBlock.MemoryBlockSpecification;
                    modifiedBlock = MemoryBlockBase.CreateTemporaryBlock(new MemoryBlockSpecification(
                        targetBlockSpec.BaseInstrumentAddress,
                        targetBlockSpec.MemoryType,
                        targetBlockSpec.MemoryGroup,
                        (uint)(numFullTargetWordsToWrite * (parentBlock.MemoryBlockSpecification.BitsPerWord / 8)),   // byte length of the new word format
                        targetBlockSpec.ParentMemoryType,
                        parentBlock.MemoryBlockSpecification.BitsPerWord,   // number of bits per word in the target Nano segment
                        numFullTargetWordsToWrite,
                        targetBlockSpec.IsBigEndian,
                        targetBlockSpec.BaseInstrumentAddress,
                        targetBlockSpec.DeviceAddress),
                        targetBlock.ParentBlockData);
                }

                //Calculate entire modified range so that the modified memory block description
                //that will be persisted to the live memory block will show the proper points of modification
                range = liveMemoryBanks.FindSmallestModifiedRange(modifiedBlock);
            }

            // A zero-length range means nothing changed, so nothing is sent. The range is still
            // returned, and the checksum step skips it.
            if (range.Length > 0)
            {
                WriteMemoryRange(modifiedBlock, range);
            }

            return range;
        }

        /// <summary>
        /// Create the correct SSI constants object.
        /// </summary>
        /// <returns>SSI Constants specific to the protocol scheme.</returns>
        protected override SsiConstants CreateSsiConstants()
        {
            return new Tatra5WiredSsiConstants();
        }
        #endregion
        #region addInSparseWrite
        /// <summary>
        /// Maximum length of message(a single packet) that can go from HA.
        /// </summary>
        /// <returns>Maximum length of message (a single packet) </returns>
        protected uint MaxMessageLength()
        {
            // The usable payload per packet is the smaller of the driver limit and this protocol's
            // limit, minus the header and one more byte. Example: with limits of 64 and 80 and a
            // header of 8, the payload is 64 - 9 = 55.
            return (this.ProtocolDriver.MaximumMessageLength > this.MaxMessageLengthInBytes ? this.MaxMessageLengthInBytes : this.ProtocolDriver.MaximumMessageLength) - (this.MaxHeaderLengthInBytes + 1);
        }
        /// <summary>
        /// Write the memory block to the specified segment on the instrument using sparse write method
        /// </summary>
        /// <param name="targetRange">MemoryRange to write</param>
        /// <param name="targetBlock">Target memory block</param>
        /// <param name="liveMemoryBanks">Live memory banks</param>
        /// <param name="verify">Flag to verify the contents of the written memory after the write has occurred</param>
        protected void SparseWrite(MemoryRange targetRange, IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            string channelText = InstrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";
            Log.Info("SparseWrite" + channelText + " - InstrumentHandle: " + InstrumentHandle);
            Log.Info("SparseWrite" + channelText + " - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType);
            Log.Info("SparseWrite" + channelText + " - verify flag: " + verify);

            //Set the Syncup/Pure comm channel (Programmer active channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // Set the SSI communication address (i.e. the instrument memory ID)
            ProtocolDriver.SetDeviceAddress((int)targetBlock.MemoryBlockSpecification.DeviceAddress);

            //Find the correct parent block data for proper CRC calculations
            var parentTargetBlock = targetBlock;
            var parentTargetRange = new MemoryRange();

            //Determine if the incoming target range and block definition are setup to write to the lowest level nano segment,
            //if so calculate the parent block characteristics for proper CRC calculations.  
            //Note that ranges and parent block definitions should alreayd 
            // have been calculated.
            if (targetBlock.MemoryBlockSpecification.ParentMemoryType != MemoryTypeID.Undefined)
            {
                //Block is a sub block pull the parent characteristics for range calculation
                parentTargetBlock = targetBlock.ParentBlockData;

                parentTargetRange.MemoryTypeName = parentTargetBlock.MemoryBlockSpecification.MemoryName;
                parentTargetRange.MemoryTypeID = parentTargetBlock.MemoryBlockSpecification.MemoryType;
                // For a sub block, the range is moved into parent addressing, so the firmware and
                // device bytes compared below line up with the parent block used for the CRC.
                parentTargetRange.StartAddress = targetBlock.CalcParentAddress(targetRange.StartAddress);
                parentTargetRange.Length = targetBlock.CalcParentRangeLength(targetRange.StartAddress, targetRange.Length);
            }
            else
            {
                parentTargetRange.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                parentTargetRange.MemoryTypeID = targetBlock.MemoryBlockSpecification.MemoryType;
                parentTargetRange.StartAddress = targetRange.StartAddress;
                parentTargetRange.Length = targetRange.Length;
            }


            // calculate the number of bytes to transfer.  Parent Target range length and targetBlock Bits per word
            // may differ so we use the parent range length here and then calculate the parent address:  
            int wordSize = parentTargetBlock.MemoryBlockSpecification.BitsPerWord / 8;  // word size in bytes
            // Byte count of the range in parent words. Example: 10 words of 24 bits gives 30
            // bytes.
            int dataRange = (int)parentTargetRange.Length * wordSize;

            // calculate the address to start the identification and comparison test
            int parentAddress = FirmwareProtocolBase.GetRangeLengthInBytes(parentTargetRange.StartAddress, parentTargetBlock.MemoryBlockSpecification.BitsPerWord);

            // get the data from the firmware and from the instrument
            byte[] memoryBuffer = new byte[dataRange];
            // A flag word of all zeros is taken to mean the device predates the capability query,
            // so only the Tatra protocol flag is set.
            parentTargetBlock.GetDataRange(parentAddress, ref memoryBuffer, 0, dataRange);   // firmware

            // The comparison is against the host's record of device memory, not a fresh read. Only
            // bytes that differ from that record are sent.
            byte[] instrumentMemBuffer = liveMemoryBanks.GetInstrumentDataRange(parentTargetBlock, parentAddress, dataRange);// Grab the instrument data on the device

            List<CompressedBuffer> compressedBuffer = CalculateCompressedBuffer(memoryBuffer, instrumentMemBuffer, parentAddress, dataRange);

            if (compressedBuffer == null)
            {
                return;
            }

            foreach (var compressionRange in compressedBuffer)
            {
                int targetBufferLength = compressionRange.buffer.Length;
                uint messageLength = MaxMessageLength();
                // Packets from CalculateCompressedBuffer are sized against this same limit. A
                // larger packet stops the whole sparse write with an exception, and packets
                // already sent stay written.
                if (targetBufferLength > messageLength)
                {
                    throw new Exception("SparseWrite can not be used if packed buffer is larger than Max message Length");
                }

                parentAddress = compressionRange.blockAddress;

                Log.Info("SparseWrite" + channelText + " - MemoryBlock: " + targetBlock.ToString());
                Log.Info("SparseWrite" + channelText + " - block address (byte address of the block within the memblock): " + compressionRange.blockAddress.ToString("X4", CultureInfo.InvariantCulture));
                int targetDataLength;
                bool verifyPacketSucceeded;
                targetDataLength = (int)this.MaxMessageLengthInBytes;
                Log.Info("SparseWrite" + channelText + " - DataRange: " + dataRange.ToString("X4", CultureInfo.InvariantCulture));

                // write the Phase A header for the operation:
                SSIControlImage.InitBlockTransfer(parentTargetBlock, SlaveCommands.SSI_ExecSparseWrite, parentAddress, targetBufferLength);
                // copy memory data to control structure
                Array.Copy(compressionRange.buffer, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, targetBufferLength);

                // The control structure write carries the header plus the packed buffer, and
                // packet verification checks that same length.
                targetDataLength = targetBufferLength + (int)MaxHeaderLengthInBytes;
                //write the control structure. 
                WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, targetDataLength, false);

                //Initialize for verification
                verifyPacketSucceeded = true;

                if (PacketVerify)
                {
                    verifyPacketSucceeded = VerifyPacket(targetDataLength);
                }

                //If verification fails then throw an exception
                if (!verifyPacketSucceeded)
                {
                    throw new IOIntegrityException(this.GetType().Name + ".Write: Packet verification failed. " + targetBlock.MemoryBlockSpecification.MemoryType, null);
                }

            }
        }

        /// <summary>
        /// Compresses given buffer 
        /// </summary>
        /// <param name="memoryBuffer">Target blocked that has modified bytes (memory byte arrray)</param>
        /// <param name="instrumentMemBuffer">Corresponding instrument sub-block byte array</param>
        /// <param name="blockAddress">Data range start address</param>
        /// <param name="modifiedRangeSize">Size of the data range</param>
        /// <returns>Compressed byte array of the modified ranges</returns>
        private List<CompressedBuffer> CalculateCompressedBuffer(byte[] memoryBuffer, byte[] instrumentMemBuffer, int blockAddress, int modifiedRangeSize)
        {
            List<CompressedBuffer> compressedBufferList = new List<CompressedBuffer>();
            uint memoryMessageLength = MaxMessageLength();  // maximum message length
            //This is the logic behind the encoding scheme 
            //Buffer will be calculated continuously till the memory length is reached.
            //While the buffer is being filled it is checked and if it can't fit into one packet a new buffer list is formed with the 
            //memory data and the lastIndex is moved by the data size of new buffer.
            int compressedBufferIndex = 0; //Memory data index
            int bufferSize = 0;
            int startAddress = 0;
            byte[] buffer = new byte[(int)memoryMessageLength];
            byte[] addressBuffer = new byte[(int)memoryMessageLength];
            // Builds packets in the form [map length][presence map bytes][changed data bytes].
            // Each map bit marks one byte, counted from the packet's startAddress, whose new value
            // follows in the data section. Example: with startAddress 0 and changes at offsets 2
            // and 9, the map is 0x04 then 0x02, and the packet is [2, 0x04, 0x02, d2, d9], five
            // bytes in all.
            for (int i = 0; i < modifiedRangeSize; i++)
            {
                if (memoryBuffer[i] != instrumentMemBuffer[i])
                {
                    // One-based index of the map byte that holds this offset. Index 0 of
                    // addressBuffer is never set, so map byte n sits at addressBuffer[n], which is
                    // why the copies below start at index 1. Offsets 0 to 7 use map byte 1 and
                    // offsets 8 to 15 use map byte 2.
                    var currentBufferSize = ((i - startAddress) / 8) + 1;
                    // The packet needs the data bytes so far, plus this byte, plus the map bytes,
                    // plus the length byte, and it must stay below the message limit. If it won't
                    // fit, the current packet is closed and this byte starts the next one.
                    if (compressedBufferIndex + 1 + currentBufferSize + 1 < memoryMessageLength)
                    {
                        buffer[compressedBufferIndex] = memoryBuffer[i];
                        compressedBufferIndex++;
                        bufferSize = currentBufferSize;
                        // Bit position within the map byte: offset 9 gives bit 1, so the value is
                        // 0x02.
                        var position = (i - startAddress) % 8;
                        byte value = Convert.ToByte(1 << position);
                        addressBuffer[currentBufferSize] = Convert.ToByte(addressBuffer[currentBufferSize] | value);
                    }
                    else
                    {
                        // Closes the full packet. Its size is the length byte, plus bufferSize map
                        // bytes, plus compressedBufferIndex data bytes.
                        byte[] dataBuffer = new byte[compressedBufferIndex + bufferSize + 1];
                        // The length byte is a single byte. Map lengths above 255 would not
                        // survive Convert.ToByte, so the message limit must keep them small.
                        dataBuffer[0] = Convert.ToByte(bufferSize);
                        Array.Copy(addressBuffer, 1, dataBuffer, 1, bufferSize);
                        Array.Copy(buffer, 0, dataBuffer, bufferSize + 1, compressedBufferIndex);
                        // The packet address is the byte address of its first mapped offset. All
                        // map bits are relative to this address, not to the start of the range.
                        compressedBufferList.Add(new CompressedBuffer() { blockAddress = blockAddress + startAddress, buffer = dataBuffer });

                        //Resume from where the packet is cut
                        startAddress = i;

                        // Copy the mem data and emtpy the list
                        buffer[0] = memoryBuffer[i];
                        compressedBufferIndex = 1;
                        // The map must be cleared before reuse, because bits are ORed in and stale
                        // bits would mark bytes that are not in this packet.
                        Array.Clear(addressBuffer, 0, addressBuffer.Length);


                        currentBufferSize = ((i - startAddress) / 8) + 1;
                        var index = (i - startAddress) % 8;
                        byte setAddressValue = Convert.ToByte(1 << index);
                        addressBuffer[currentBufferSize] = Convert.ToByte(addressBuffer[currentBufferSize] | setAddressValue);
                        bufferSize = currentBufferSize; //Reset the buffer size for the new packet
                    }
                }

            }

            // The last packet is always added, even when no byte differs. In that case the list
            // holds one entry that is a single zero length byte, and SparseWrite still sends it.
            byte[] remainingbuffer = new byte[compressedBufferIndex + bufferSize + 1];
            remainingbuffer[0] = Convert.ToByte(bufferSize);
            Array.Copy(addressBuffer, 1, remainingbuffer, 1, bufferSize);
            Array.Copy(buffer, 0, remainingbuffer, bufferSize + 1, compressedBufferIndex);
            compressedBufferList.Add(new CompressedBuffer() { blockAddress = blockAddress + startAddress, buffer = remainingbuffer });
            return compressedBufferList;
        }

        /// <summary>
        /// Returns the number of modified bytes
        /// </summary>
        /// <param name="memoryBuffer">Memory buffer</param>
        /// <param name="instrumentMemBuffer">Device buffer</param>
        /// <param name="numberOfBytesInModifiedRange">Number of bytes in the modified range</param>
        protected int NumberOfModifiedBytes(byte[] memoryBuffer, byte[] instrumentMemBuffer, int numberOfBytesInModifiedRange)
        {
            int numberOfModifiedBytes = 0;

            // The first numberOfBytesInModifiedRange bytes of both buffers are compared, so both
            // must be at least that long.
            for (int count = 0; count < numberOfBytesInModifiedRange; count++)
            {
                if (memoryBuffer[count] != instrumentMemBuffer[count])
                {
                    numberOfModifiedBytes++;
                }
            }

            return numberOfModifiedBytes;
        }

        /// <summary>
        /// Returns the address map size
        /// </summary>
        /// <param name="numberOfBytesInModifiedRange">Number of bytes in the modified rage</param>
        protected int AddressMapSize(int numberOfBytesInModifiedRange)
        {
            // Rounds up to whole map bytes: 16 bytes need 2, 17 need 3 and 0 need 0.
            int moduloReminder = numberOfBytesInModifiedRange % 8 ==0 ? 0:1;
            return (numberOfBytesInModifiedRange / 8) + moduloReminder;
        }

        #endregion
        #region Wireless Methods
        /// <summary>
        /// Determines if a radio command is supported
        /// </summary>
        /// <param name="command">Wireless Command to Check</param>
        /// <returns>True if the instrument supports this command, false if not</returns>
        public bool IsRadioCommandSupported(RadioCommand command)
        {
            // Without this status flag, no radio command is supported, and the RF capability query
            // is never sent.
            if (!this.ValidStatusFlags.Contains(FirmwareStatusFlag.RF_Enabled))
            {
                // this instrument didn't match the required status flags
                return false;
            }

            //Force RF Capabilities Update first
            this.ReadRFCapabilities();

            bool isSupported = false;
            switch (command)
            {
                case RadioCommand.RF_TrimAndTune:
                    if ((RFCapabilitiesFlags & 0x0004) != 0x00)
                    {
                        isSupported = true;
                    }
                    break;
                case RadioCommand.RF_ADV_BER_Receive:
                    // These bit error rate commands are always reported as unsupported here, so
                    // their Start and Stop methods always throw.
                    isSupported = false;                
                    break;
                case RadioCommand.RF_ADV_BER_Transmit:
                    isSupported = false;                    
                    break;
                case RadioCommand.RF_ADV_BER_Echo:
                    isSupported = false;                     
                    break;
                case RadioCommand.RF_ADV_BER_Stop:
                    isSupported = false;            
                    break;
                case RadioCommand.RF_TimedConstantWave:
                    if ((RFCapabilitiesFlags & 0x0080) != 0x00)
                    {
                        isSupported = true;
                    }
                    break;
                case RadioCommand.RF_ConstantWaveStop:
                    if ((RFCapabilitiesFlags & 0x0100) != 0x00)
                    {
                        isSupported = true;
                    }
                    break;
                case RadioCommand.RF_GetCapabilities:
                    isSupported = true;   //This may actually be true. Hard coding to get things working.
                    break;
                case RadioCommand.RF_EnableWireless:
                    if ((RFCapabilitiesFlags & 0x0020) != 0x00)
                    {
                         isSupported = true;
                    }
                    else
                    {
                        Log.Error("This aid supports the SSI_EXEC_RF_CMD SSI command, but not the RF_ENABLE_WIRELESS command. This should only happen on test devices with unsupported radios.");
                    }
                    break;
                case RadioCommand.RF_RSSI_Test:
                    if ((RFCapabilitiesFlags & 0x0400) != 0x00)
                    {
                        isSupported = true;
                    }
                    break;
            }
            return isSupported;
        }

        /// <summary>
        /// Queries the instrument the RF capabilities and sets the acordingly
        /// </summary>
        protected virtual void ReadRFCapabilities()
        {
            // Set the Syncup/Pure comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); //Calling it here, Because the CRC calls are on one channel and the device interaction call is on another channel

            //One thing to note about this method is that it does not mimic the traditional format this is because it is one of a 
            //few statements available before the interface has been fully and properly settled.

            //Step 1: Wait for the SS to clear out its command
            WaitForNotBusy();

            //Step 2: Sends the command to run our LE App and do our config read in
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_GetCapabilities;
            int messageLength = 2;
            WriteControlStructure(SSIControlImage.Image, messageLength, false);

            // At this point we might have to do a check for auto execute to make sure it was actually sent.
            if (!AutoExecuteEnabled)
            {
                // Without auto execute, the written control structure does nothing until this
                // execute command is sent.
                ProtocolDriver.SendCommand(0x02);
            }

            //step 3: Wait for the SS to clear out its command
            WaitForNotBusy();

            //Step 4: Read the Control.TransferLength word, which has the size of the Status structure
            messageLength = 2;  // size of this field
            byte[] returnBuffer = new byte[messageLength];
            // Reads two bytes at SSI offset 12 into the verify image at the same offset, then
            // copies them out.
            ProtocolDriver.Read(12, messageLength, 12, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 12, returnBuffer, 0, messageLength);

            // The RF capability word is big-endian: bytes 0x12 and 0x34 give 0x1234. The RSSI
            // result in RF_RSSI_Test is read the other way round.
            RFCapabilitiesFlags = (Convert.ToInt32(returnBuffer[0]) << 8 | Convert.ToInt32(returnBuffer[1]));
        }

        /// <summary>
        /// Enable and disable wireless
        /// </summary>
        /// <param name="enable">determines if wireless is set to enabled or disabled</param>
        public override void EnableWireless(bool enable)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_EnableWireless);
            // The data is 1 to enable and 0 to disable.
            SendSlaveCommandWithData((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_EnableWireless, enable ? 1 : 0);

        }


        /// <summary>
        /// Send a slave command with data, used for Wireless
        /// </summary>
        /// <param name="commandCode">Command to send</param>
        /// <param name="dspVector">dsp vector to send</param>
        /// <param name="data">the data back and forth</param>
        protected virtual void SendSlaveCommandWithData(int commandCode, int dspVector, int data)
        {
            // Set the Syncup/Pure comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); //Calling it here, Because the CRC calls are on one channel and the device interaction call is on another channel

            //Wait for the SS to clear out the command
            WaitForNotBusy();

            byte[] controlImage = SSIControlImage.Image;
            //Sends the command to run our LE App.
            controlImage[2] = (byte)commandCode;
            controlImage[3] = (byte)dspVector;
            // Only the low byte of data is sent: 0x1FF is sent as 0xFF.
            controlImage[4] = (byte)(data & 0xFF);
            // Three bytes of the control image are sent: the command, the vector and the data
            // byte.
            WriteControlWithExecute(controlImage, 3);
        }


        /// <summary>
        /// Determine if wireless communication is active
        /// </summary>
        /// <returns>true if wireless is enabled, otherwise return false</returns>
        public override bool IsWirelessActive()
        {
            if (!this.ValidStatusFlags.Contains(FirmwareStatusFlag.RF_Enabled))
            {
                return false;
            }

            // Without the RF support status flag this returns false without reading the device
            // status.
            return this.TestStatus(InstrumentStatus.RF_Enabled);
        }

        /// <summary>
        /// Returns the result of the RF Capabilities Query
        /// </summary>
        public int RFCapabilitiesFlags { get; protected set; }


        /// <summary>
        /// Low power transmit/receive RSSI test.
        /// </summary>
        /// <returns>
        /// The result of the RSSI test.
        /// </returns>
        public uint RF_RSSI_Test()
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_RSSI_Test);
            // Set the Syncup/Pure comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); //Calling it here, Because the CRC calls are on one channel and the device interaction call is on another channel

            //One thing to note about this method is that it does not mimic the traditional format this is because it is one of a 
            //few statements available before the interface has been fully and properly settled.

            //Step 1: Wait for the SS to clear out its command
            WaitForNotBusy();

            //Step 2: Sends the command to do our RF Capabilities RX/TX RSSI Test
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = 1;
            int messageLength = 2;
            WriteControlStructure(SSIControlImage.Image, messageLength, false);

            // At this point we might have to do a check for auto execute to make sure it was actually sent.
            if (!AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(0x02);
            }

            //step 3: Wait for the SS to clear out its command
            WaitForNotBusy(new TimeSpan(0,0,30), new TimeSpan(0,0,1));

            //Step 4: Read the result word
            messageLength = 2;  // size of this field
            var parameterBuffer = new byte[4];
            ProtocolDriver.Read(12, messageLength, 0, parameterBuffer);
            // The RSSI result is little-endian: bytes 0x34 and 0x12 give 0x1234. Only the first
            // two of the four buffer bytes are read.
            return (uint)parameterBuffer[0] + ((uint)parameterBuffer[1] << 8);
        }

        /// <summary>
        /// Transmit constant wave pattern continuously.
        /// </summary>
        ///<param name="timeInMs">Time to Hold To on channel</param>
        public void StartConstantWave(int timeInMs)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_TimedConstantWave);
            // Set the Syncup/Pure comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); //Calling it here, Because the CRC calls are on one channel and the device interaction call is on another channel

            //One thing to note about this method is that it does not mimic the traditional format this is because it is one of a 
            //few statements available before the interface has been fully and properly settled.

            //Step 1: Wait for the SS to clear out its command
            WaitForNotBusy();

            //Step 2: Sends the command to run our LE App and do our config read in
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_TimedConstantWave;
            // Only 16 bits of the time are sent: 70000 ms goes out as 4464.
            SSIControlImage.TransferLength = timeInMs & 0xFFFF;
            // Sends the command and target bytes plus the two-byte parameter.
            int messageLength = 4;  // two commands and two parameters
            WriteControlStructure(SSIControlImage.Image, messageLength, false);

            // At this point we might have to do a check for auto execute to make sure it was actually sent.
            if (!AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(0x02);
            }
        }

        /// <summary>
        /// Transmit a simulated data transfer from node to hearing aid by constantly transfering throughput data.
        /// </summary>
        public void StartEchoBitErrorRate()
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Echo);
            SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Echo);
        }


        /// <summary>
        /// Counts known packets received then wait to recevie packets from the node and count known packets received.  
        /// </summary>
        /// <param name="packetCount">number of packets</param>
        /// <param name="dataType">The data type.</param>
        public void StartReceiveBitErrorRate(int packetCount, int dataType)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Receive);
            // Set the Syncup/Pure comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); //Calling it here, Because the CRC calls are on one channel and the device interaction call is on another channel

            //Step 1: Wait for the SS to clear out its command
            WaitForNotBusy();

            //Step 2: Sends the command to run our LE App and do our config read in
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_ADV_BER_Receive;

            // Note dataType is not used.
            SSIControlImage.TransferLength = packetCount;
            int messageLength = 4;
            WriteControlStructure(SSIControlImage.Image, messageLength, false);

            // At this point we might have to do a check for auto execute to make sure it was actually sent.
            if (!AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(0x02);
            }
        }

        /// <summary>
        /// Send a predefined data payload based on the argument dataType
        /// </summary>
        /// <param name="packetCount">number of packets</param>
        /// <param name="dataType">the data type</param>
        public void StartTransmitBitErrorRate(int packetCount, int dataType)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Transmit);
            // Set the Syncup/Pure comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); //Calling it here, Because the CRC calls are on one channel and the device interaction call is on another channel
           
            //Wait for the SS to clear out the command
            WaitForNotBusy();

            //Sends the command to run our LE App and do our config read in
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_ADV_BER_Transmit;

            // Note dataType is not used.
            SSIControlImage.TransferLength = packetCount;
            int messageLength = 4;  // two commands and two parameters
            WriteControlStructure(SSIControlImage.Image, messageLength, false);

            // At this point we might have to do a check for auto execute to make sure it was actually sent.
            if (!AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(0x02);
            }
        }

        /// <summary>
        /// Stops bit error rate test.
        /// </summary>
        public void StopBitErrorRate()
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Stop);
            SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Stop);
        }
        /// <summary>
        /// Stops Constant wave test.
        /// </summary>
        public void StopConstantWave()
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_ConstantWaveStop);
            SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ConstantWaveStop);
        }

        /// <summary>
        /// [Obsolete] Wireless config read has been deprecated removing.  Converted values from trim were offset 20, A_Divider and offset 24 M Divider
        /// (based on hioctrim_tatra5_rf_utilities.h on firmware POC- no longer valid)
        /// Get the LE configuration values from the instrument.
        /// Sends seq slave com 19h to instrument with param of dsp vector 00h followed by 12h to get Aux Result 18h for the trim read value
        /// </summary>
        /// <returns>returns trim value from the instrument</returns>
        public int ChannelTrimAndTune(int channel)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_TrimAndTune);

            // Set the Syncup/Pure comm channel (Programmer channel)
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); //Calling it here, Because the CRC calls are on one channel and the device interaction call is on another channel

            //One thing to note about this method is that it does not mimic the traditional format this is because it is one of a 
            //few statements available before the interface has been fully and properly settled.

            //Step 1: Wait for the SS to clear out its command
            WaitForNotBusy();

            //Step 2: Sends the command to run our LE App and do our config read in
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_TrimAndTune;
            SSIControlImage.TransferLength = channel;

            //Changed the length in firmware to reflect the old command length since the new read doesnt have an ID stamp in the same spot.
            int messageLength = 4;
            var totalMeasurementTime = new HiPerfTimer();
            totalMeasurementTime.Start();
            Log.Debug("---- Beginning trim and tune ----");

            WriteControlStructure(SSIControlImage.Image, messageLength, false);

            // At this point we might have to do a check for auto execute to make sure it was actually sent.
            if (!AutoExecuteEnabled)
            {
                ProtocolDriver.SendCommand(0x02);
            }

            //Step 3: Wait for the SS to clear out the command
            WaitForNotBusy(new TimeSpan(0, 0, 10), new TimeSpan(0, 0, 0, 0, 125));

            byte[] args = new byte[3];

            args[0] = 1;        //ports
            args[1] = 0;        //timeout
            args[2] = 12;       // duration
           

            // The result byte is only read if the programmer accepts the output setup. Otherwise
            // -1 is returned, a value a byte read can never produce.
            if (((ProgrammerBase)Programmer).SetOutputData(0, 3, args))
            {
                messageLength = 1;  // size of this field
                byte[] returnBuffer = new byte[messageLength];
                ProtocolDriver.Read(12, messageLength, 0, returnBuffer );
                // The trim value is one byte, from 0 to 255.
                int trim = Convert.ToInt32(returnBuffer[0]);
                totalMeasurementTime.Stop();
                Log.Debug(String.Format(CultureInfo.InvariantCulture, "---- Trim and tune completed in {0} milliseconds ----", totalMeasurementTime.DurationInWholeMs));

                return trim;
            }
            else
            {
                totalMeasurementTime.Stop();
                Log.Debug(String.Format(CultureInfo.InvariantCulture, "---- Trim and tune failed to read result in {0} milliseconds ----", totalMeasurementTime.DurationInWholeMs));
                return -1;
            }
        }


        /// <summary>
        /// Fails with a notsupported exception for Tatra4.
        /// Get the LE configuration values from the instrument.
        /// dsp vector must be 01
        /// </summary>
        /// <returns>returns the M-Divider value from the instrument</returns>
        public int ChannelTrimAndTune(int aDivider, int mDivider, int trim)
        {
            // This overload always throws.
            throw new NotSupportedException("IRadioCommands.ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim) not supported for Tatra4");
        }



        /// <summary>
        /// Determines if and what type of refresh operations should be performed after a memory block read operatin
        /// </summary>
        /// <param name="memoryTypeId">memory type ID of the memory block which was just read</param>
        protected void RefreshBluetoothCharacteristicsIfNeeded(MemoryTypeID memoryTypeId)
        {
            if (this.IsBluetoothCharacteristicsRefreshNeeded(memoryTypeId))
            {
                this.RefreshBluetoothCharacteristics();
            }
        }

        /// <summary>
        /// Determines if Bluetooth characteristics refresh is needed after the write operation to a particular memory block
        /// </summary>
        /// <param name="memoryTypeId">memory type ID of the memory block which was just read</param>
        /// <returns>true if Bluetooth Low Energy advertising characteristics refresh is needed</returns>
        protected virtual bool IsBluetoothCharacteristicsRefreshNeeded(MemoryTypeID memoryTypeId)
        {
            // This is set to true in the constructor, so refreshes happen unless a caller turns
            // them off.
            if (!SendBluetoothCharacteristicRefreshCommandOnLinkedParameterChange)
                return false;

            // Only these four configuration blocks trigger a characteristics refresh after a
            // write.
            if (memoryTypeId == MemoryTypeID.PeripheralRFConfiguration || memoryTypeId == MemoryTypeID.WirelessControl
                || memoryTypeId == MemoryTypeID.CustomMfgBT || memoryTypeId == MemoryTypeID.TfastConfigBT)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshing Bluetooth Characteristics necessary after Bluetooth Config parameter modification, such Bonding, Sync, Advertising or Encrypted Link
        /// </summary>
        public bool SendBluetoothCharacteristicRefreshCommandOnLinkedParameterChange { get; set; }

      
        /// <summary>
        /// Downloads the verification code to the HA, then executes it, which
        /// includes reading the processor register to returns results.
        /// </summary>
        /// <param name="bootloaderAddr">New address of the bootloader (boot phase 1)</param>
        /// <param name="pagedCodeAddr">New address of the first paged code (boot phase 2)</param>
        /// <param name="firmwareDefType">The type of firmware being used to create the image (bsp or svd)</param>
        /// <returns>Result register contents: 0 if success; non-zero if error</returns>
        private uint DownloadAndExecuteVerifyModule(uint bootloaderAddr, uint pagedCodeAddr, FirmwareDefinitionType firmwareDefType)
        {
            Log.Debug("DownloadVerifyModule - ENTER");

            //Get the application type from the config file
            ConsumerApplicationType consumerAppType = ConsumerApplicationType.FittingApplication;
            if (ConfigurationManager.AppSettings["ConsumerAppType"] != null)
            {
                // Enum.Parse throws if the configured name is not a ConsumerApplicationType
                // member. A missing setting keeps HiJi_8000_SLIM.
                consumerAppType = (ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]);
            }

            //Open up a firmware data (Bsp or Svd) to use it's verification code
            var fwDataVerifyCode = FirmwareDataBuilder.CreateFirmwareData(consumerAppType, this.InstrumentHandle.FirmwareConfig, firmwareDefType);
            if (fwDataVerifyCode.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware == null)
            {
                // no verification firmware in this FW version, so fake it that if OK - may not work for all FW versions
                Log.Debug("Verification firmware is unavailable; 'success' result faked");
                // Returns 0, the success value for this method's callers, so a missing verify
                // module counts as a bootable image.
                return 0;
            }

            //Get the Processor offset for the verification code
            int processorOffset = fwDataVerifyCode.FirmwareConfig.FirmwareID == 5
                                    || fwDataVerifyCode.FirmwareConfig.FirmwareID == 6 
                                    || fwDataVerifyCode.FirmwareConfig.FirmwareID == 7
                                    ? 1 : 0;

            //Open and Setup the parameters within the CFX
            var objectFile = new CFXObjectFile(FirmwareConfigLoader.GetFWDefFile(fwDataVerifyCode.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware));
            objectFile.Load();

            //Update the parameters in the cfx file and move on.
            objectFile.RangeCollection[0].Data[3 + processorOffset] = bootloaderAddr;
            objectFile.RangeCollection[0].Data[4 + processorOffset] = pagedCodeAddr;

            Log.Info("DownloadVerifyModule - Stop the DSP");

            //stop DSP
            StopDSP();

            Log.Debug("DownloadVerifyModule - Download the code");

            MemoryRange rangILP;
            foreach (ObjectFileRange dataRange in objectFile.RangeCollection)
            {
                //Utilize the memory definition local in the firmware data
                IMemoryBlockData descriptor = fwDataVerifyCode.MemoryBlockCollection.CreateOrFind(dataRange.MemoryTypeID);

                var startAddress = (uint)(dataRange.StartAddress - descriptor.MemoryBlockSpecification.BaseInstrumentAddress);

                var romByteRange = new MemoryRange
                {
                    MemoryTypeName = dataRange.Range.MemoryTypeName,
                    Length = dataRange.Range.Length,
                    StartAddress = startAddress
                };

                //This is only used for logging
                if (this.Log.IsInfoEnabled) { Log.Info("DownloadVerifyModule - Download Address -> " + dataRange.StartAddress + " Length -> " + dataRange.LengthInWords); }

                //Add the program memory that we need to communicate down
                for (int i = 0; i < dataRange.LengthInWords; i++)
                {
                    // Fills the local block word by word at addresses relative to the block base,
                    // so Write sends the object code rather than the firmware image.
                    descriptor.Data(startAddress, dataRange.Data[i]);
                    startAddress++;
                }

                 Write(InstrumentHandle, fwDataVerifyCode, romByteRange, true);
            }

            Log.Info("DownloadVerifyModule - Succeeded.");

            //Once all ranges are downloaded execute the sub program
            ExecuteSubProgram(objectFile.SubProgramEntryPoint);

            // The result register is only read after the sub program reports not busy.
            WaitForNotBusy();

            // Now read the Processor register
            rangILP = new MemoryRange();
            // The result word's address is worked out from the first download range: start - 4096
            // + 2 + processorOffset. Example: a start of 4608 with offset 0 gives 514.
            rangILP.StartAddress = (uint)(objectFile.RangeCollection[0].StartAddress - 4096u + 2 + processorOffset);
            rangILP.Length = 1;
            rangILP.MemoryTypeName = "PRAM";
            Read(InstrumentHandle, fwDataVerifyCode, rangILP, false);

            // Grab the modified data from the instrument
            return (uint)fwDataVerifyCode.MemoryBlockCollection.CreateOrFind(MemoryTypeID.DEBUG_VARIABLES).Data(rangILP.StartAddress);
        }

        /// <summary>
        /// Validates the wireless command is supported.
        /// </summary>
        /// <param name="wirelessCommand">The wireless command.</param>
        protected virtual void ValidateWirelessCommandSupported(RadioCommand wirelessCommand)
        {
            if (!IsRadioCommandSupported(wirelessCommand))
            {
                // Thrown before any channel or device access when the radio command is
                // unsupported.
                throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "This device does not support the {0} command.", wirelessCommand));
            }
        }

        /// <summary>
        /// struct for compressed buffer
        /// </summary>
        private struct CompressedBuffer
        {
            /// <summary>
            /// Block address
            /// </summary>
            public int blockAddress;
            /// <summary>
            /// buffer
            /// </summary>
            public byte[] buffer;
        }
        #endregion
   }
}
