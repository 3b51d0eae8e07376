/*
 * Drives one instrument generation over an SSI slave-command protocol built on a shared base
 * class. It reads the instrument's identity and a five-byte capability mask, and turns that mask
 * into the lists of valid commands, status flags and measurements that the base class checks. It
 * also maps abstract commands to a slave command code plus a vector byte. Most operations select
 * the instrument's programmer channel first, write a control image (SSIControlImage), and wait for
 * the busy status to clear before reading replies back through SSIVerifyImage. Radio test commands
 * are gated by a separately read RF capability word. Other paths check bootability by downloading
 * and running a verification module, and pack changed bytes into bitmap-addressed packets for
 * sparse writes, with MessageCRCWrite and AutoExecuteEnabled acting as shared state that several
 * commands toggle or consult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.HardwareProgrammer;
using IFirmwareData = Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData;
using IMemoryBlockData = Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    // Obfuscation attributes added to allow for reflection-based invocation.
    // These classes/interfaces/members need to keep their names to not break the protocol stack.  
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra4FirmwareProtocol : TatraFirmwareProtocolBase<Tatra4SSIControl, Tatra4AdvancedREMOrchestrator, Tatra4ToneGenCommandData>, IRadioCommands
    {
        #region Constructors and static fields

        /// <summary>
        /// Counter count handed to the wireless statistics object when GetWirelessStats creates it
        /// for the first time.
        /// </summary>
        protected const int WIRELESS_STATISTICAL_COUNTERS = 36;

        /// <summary>
        /// Seeds ValidPECSCommands with a fixed default list that exists before any capability
        /// read. UpdateCommandCapability and SetMaxCapabilities later replace the whole list rather
        /// than adding to it.
        /// </summary>
        public Tatra4FirmwareProtocol()
        {
            ValidPECSCommands = new List<PecsFirmwareCommand>
            {
                PecsFirmwareCommand.RefreshActive,
                PecsFirmwareCommand.ActivatePreset1,
                PecsFirmwareCommand.ActivatePreset2,
                PecsFirmwareCommand.ActivatePreset3,
                PecsFirmwareCommand.ActivatePreset4,
                PecsFirmwareCommand.ActivatePreset5,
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
        #endregion

        #region Public methods

        /// <summary>
        /// Created lazily and then kept, so every call to GetWirelessStats works on the same
        /// statistics object.
        /// </summary>
        protected IMeasurementData WirelessStatistics { get; set; }

        /// <summary>
        /// Builds the statistics object only on the first call and refreshes it on every call,
        /// including the first. Callers therefore always receive the same instance, and a reference
        /// kept from an earlier call shows the counters from the latest refresh.
        /// </summary>
        public override IMeasurementData GetWirelessStats()
        {
            if (WirelessStatistics == null)
            {
                WirelessStatistics = new Tatra2V5WirelessStatistics(this, WIRELESS_STATISTICAL_COUNTERS);
            }

            WirelessStatistics.Refresh();
            return WirelessStatistics;
        }

        #endregion

        #region Functions that rely on a certain firmware generation.

        /// <summary>
        /// Returns the current instrument firmware information.
        /// In this case, gets the information from the programmer's internal FirmwareConfig object.
        /// </summary>
        /// <param name="programmerChannel"></param>
        /// <returns></returns>
        protected override FirmwareConfig ReadInstrumentInfo(ulong programmerChannel)
        {
            // The channel is selected first because the device address and the command that follow
            // act on whichever channel is active.
            Programmer.SetActiveChannel(programmerChannel);
            ProtocolDriver.SetDeviceAddress(64);
            // Sends SSI command 3 to device address 64, then collects the reply directly with no
            // separate read-setup step.
            SendSSICommand(3);

            // The five reply bytes map one-to-one, in order, to platform ID, platform version,
            // firmware ID and the two fitting version numbers.
            var dspInfo = new byte[5];
            ReadSSIBufferWithoutReadSetup(dspInfo);

            return new FirmwareConfig
            {
                PlatformID = dspInfo[0],
                PlatformVersion = dspInfo[1],
                FirmwareID = dspInfo[2],
                FittingBreakingVersion = dspInfo[3],
                FittingCompatibleVersion = dspInfo[4]
            };
        }

        /// <summary>
        /// Fills the whole buffer from the driver, starting at offset 0, without a read-setup
        /// message. The length requested always equals the buffer length. The method is virtual so
        /// a derived protocol can change how replies are fetched.
        /// </summary>
        protected virtual void ReadSSIBufferWithoutReadSetup(byte[] outputBuffer)
        {
            ProtocolDriver.ReadMore(outputBuffer.Length, 0, outputBuffer);
        }

        /// <summary>
        /// Reads the capability mask that UpdateCommandCapability turns into the Valid* lists. The
        /// mask must be stored before that method runs, because every list is derived from it.
        /// </summary>
        protected override void ReadSSICapabilites(ulong programmerChannel)
        {
            Log.Info(GetType().Name + ".ReadSSICapabilites " + programmerChannel);
            Programmer.SetActiveChannel(programmerChannel);
            // retrieve 5 jump table address bytes from instrument
            SendSSICommand((int)SlaveCommands.SSI_ExecGetCapabilites);

            // Worked example for the assembly below: the bytes {0x00, 0x02, 0x00, 0x00, 0x40} give
            // 0x02 * 256 + 0x40 * 4294967296 = 0x4000000200. The long literals keep the products
            // from overflowing int.
            byte[] buffer = new byte[5];
            ReadSSIBufferWithoutReadSetup(buffer);

            // assemble 5-byte sequence in LSB order
            CapabilityFlags = buffer[0] +
                             (buffer[1] * 256L) +
                             (buffer[2] * 65536L) +
                             (buffer[3] * 16777216L) +
                             (buffer[4] * 4294967296L);

            // Always say we have the test commands
            if (CapabilityFlags == 0)
                CapabilityFlags = 0x0000000000000200;

            // An all-zero reply has already been replaced by 0x200 at this point. The lists are
            // therefore built from at least that one bit, never from an empty mask.
            UpdateCommandCapability();
        }

        /// <summary>
        /// Sets a fixed mask and turns off PacketVerify without querying the instrument. It then
        /// publishes the Max* lists directly and does not call UpdateCommandCapability, so here the
        /// Valid* lists do not follow from the mask bits.
        /// </summary>
        protected override void SetMaxCapabilities()
        {
            PacketVerify = false;
            CapabilityFlags = 0xC007FFFFFF;

            // Ignore the firmware configuration loader, give the protocol stack what it wants.
            IEnumerable<PecsFirmwareCommand> pecsCommands = MaxPECSCommands;
            IEnumerable<FirmwareCommand> fwCommands = MaxFirmwareCommands;
            IEnumerable<FirmwareStatusFlag> statusFlags = MaxStatusFlags;
            IEnumerable<FirmwareMeasurement> measurements = MaxMeasurements;

            // All four lists are replaced together, so none keeps a value derived from an earlier
            // capability read.
            ValidPECSCommands = pecsCommands;
            ValidCommands = fwCommands;
            ValidStatusFlags = statusFlags;
            ValidMeasurements = measurements;
        }

        /// <summary>
        /// Throws unless EnableUserInterface is among the valid commands, which
        /// UpdateCommandCapability lists only when the EnableFittingSession bit is set. Both
        /// choices share one slave command code and differ only in the vector byte: 0 for
        /// ToggleUIEnable and 1 for CmdDisableUserButtonInterface, per GetCommandCode and
        /// GetDSPVector.
        /// </summary>
        public override void EnableUserInterface(bool bEnable)
        {
            if (!IsCommandSupported(FirmwareCommand.EnableUserInterface))
                throw new CommandNotSupportedException(FirmwareCommand.EnableUserInterface);

            SendCommand(bEnable ? PecsFirmwareCommand.ToggleUIEnable : PecsFirmwareCommand.CmdDisableUserButtonInterface);
        }

        /// <summary>
        /// MessageCRCWrite is cleared only for the duration of the send, and the finally block
        /// restores it even if the send throws. On success, auto-execute is marked on and
        /// LastActiveMemory is updated. An index at or beyond the number of PresetCommands,
        /// including the default 255, falls back to ActivatePreset1. For example, index 2 selects
        /// the third preset command.
        /// </summary>
        public override void ReinitializeFirmware(byte newMemoryIndex = 255)
        {
            var originalValue = MessageCRCWrite; //Temporarily turn off MessageCRCWrite since SSI_REINIT does not support the CRC version.
            try
            {
                MessageCRCWrite = false;
                Log.Debug(String.Format(CultureInfo.InvariantCulture, "Executing SSI_EXEC_REINIT SSI slave command. New Memory index = {0}", newMemoryIndex));
                ReinitializeFirmwareProtected(newMemoryIndex);
            }
            finally
            {
                MessageCRCWrite = originalValue;
            }

            // Set only after a send that did not throw, so a failed reinitialize leaves
            // AutoExecuteEnabled and LastActiveMemory unchanged.
            AutoExecuteEnabled = true;
            if (newMemoryIndex >= PresetCommands.Count())
                LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
            else
                LastActiveMemory = PresetCommands.ElementAt(newMemoryIndex);
        }
        /// <summary>
        /// Virtual hook for the actual send. The memory index travels as the vector byte of the
        /// reinitialize slave command.
        /// </summary>
        protected virtual void ReinitializeFirmwareProtected(byte newMemoryIndex = 255)
        {
            SendSlaveCommand((int)SlaveCommands.SSI_ExecReinitialize, newMemoryIndex);
        }

        /// <summary>
        /// Turning on sends SineGenOn, which GetCommandCode and GetDSPVector map to the toggle-sine
        /// code with vector 1. Turning off does not use a sine command at all; it sends the
        /// enable-output SSI command directly.
        /// </summary>
        public override void EnableSineGenerator(bool turnOn)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            if (turnOn)
                SendCommand(PecsFirmwareCommand.SineGenOn);
            else
                SendSSICommand((int)SlaveCommands.SSI_ExecEnableOutput);
        }

        /// <summary>
        /// Returns a new orchestrator on every call; none is cached.
        /// </summary>
        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            return new TeslaFBCInitializationOrchestrator();
        }

        #endregion Functions that rely on a certain firmware generation.

        #region Tatra2 Features Supported On Tatra4

        /// <summary>
        /// These four properties give the base class command codes from the Tatra CustomSSICommands
        /// set, so this generation reuses those codes for FBC abort, auto-execute, CRC read setup
        /// and CRC write.
        /// </summary>
        protected override int AbortFBCInitializationCommand
        {
            get { return (int)Tatra.CustomSSICommands.SSI_AbortFBCInitialization; }
        }

        protected override int SSIEnableAutoExecuteCommand
        {
            get { return (int)Tatra.CustomSSICommands.SSI_EnableAutoExecute; }
        }

        protected override int ReadSetupWithCRCCommand
        {
            get { return (int)Tatra.CustomSSICommands.SSI_ReadSetupWithCRC; }
        }

        protected override int WriteWithCRCCommand
        {
            get { return (int)Tatra.CustomSSICommands.SSI_WriteWithCRC; }
        }

        /// <summary>
        /// Both images get the same length, so an offset into one is valid in the other.
        /// SSIControlImage holds outgoing control messages, and SSIVerifyImage receives read-backs
        /// such as real-time data and RF capabilities.
        /// </summary>
        protected override void AllocateSSIBuffers()
        {
            SSIControlImage = new Tatra4SSIControl(SsiConstants.SSIMemoryLength);
            SSIVerifyImage = new Tatra4SSIControl(SsiConstants.SSIMemoryLength);
        }

        /// <summary>
        /// Base-class hook that selects device address 64 and sends SSI command 4.
        /// </summary>
        protected override void PreUpdateStatus()
        {
            ProtocolDriver.SetDeviceAddress(64);
            SendSSICommand(4);
        }

        /// <summary>
        /// Reads 79 raw bytes, unpacks them into a RealTimeData object and packs the values into
        /// the caller's result array. Any exception passes straight to the caller.
        /// </summary>
        protected override void ReadRealTimeData(ref double[] result)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            try
            {
                byte[] realTimeData = GetRealTimeData(79);
                RealTimeData data = new RealTimeData();
                data.UnpackBuffer(realTimeData);
                data.PackResult(ref result);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Waits until the instrument is no longer busy, then reads into SSIVerifyImage at the
        /// real-time buffer offset. It copies the bytes out so the caller gets a fresh array that
        /// starts at index 0. The image keeps the raw bytes only until the next read overwrites
        /// them.
        /// </summary>
        protected virtual byte[] GetRealTimeData(int realTimeDataLength)
        {
            var realTimeData = new byte[realTimeDataLength];

            WaitForNotBusy();

            ProtocolDriver.Read(SsiConstants.SSIRealTimeDataBuffer, realTimeDataLength,
                         SsiConstants.SSIRealTimeDataBuffer,
                         SSIVerifyImage.Image);

            Array.Copy(SSIVerifyImage.Image, SsiConstants.SSIRealTimeDataBuffer, realTimeData, 0, realTimeDataLength);

            return realTimeData;
        }

        /// <summary>
        /// Fixed length of the result array that ReadRealTimeData fills, reported to the base
        /// class.
        /// </summary>
        protected override int RealTimeArrayLength
        {
            get { return 138; }
        }

        /// <summary>
        /// targetBlock is ignored: the same verification setting applies to every block read.
        /// </summary>
        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
        {
            SetVerificationMode(verifyRequested);
        }

        /// <summary>
        /// Fixed value of 30 that the base class uses as its sleep time while waiting for the
        /// speed-port programmer to clear busy.
        /// </summary>
        protected override int SpeedPortProgrammerWaitForNotBusySleepTime
        {
            get { return 30; }
        }

        protected override int StopCustomToneSequenceSSICommand
        {
            get { return (int)Tatra.CustomSSICommands.SSI_StopCustomToneSequence; }
        }

        /// <summary>
        /// No separate checksum status is polled; completion is taken to be the point at which the
        /// busy status clears.
        /// </summary>
        protected override void WaitForInstrumentChecksumCompletion()
        {
            WaitForNotBusy();
        }

        /// <summary>
        /// With either flag off, a full WaitForNotBusy runs unconditionally. With both on, the wait
        /// happens only if the last status read shows busy.
        /// </summary>
        protected override void WaitForReadCommandToComplete()
        {
            // if CRC is enabled, need to poll status for VALID_CRC to ensure the C code has finished writing the buffer with CRC values.
            if (AutoExecuteEnabled && MessageCRCWrite)
            {
                if(CheckLastStatus(InstrumentStatus.BusyStatus))
                    WaitForNotBusy();
            }
            else
            {
                WaitForNotBusy();
            }
        }

        /// <summary>
        /// Re-boots the instrument and waits until instrument is no longer busy.
        /// </summary>
        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            // Forwards to the fuller overload with the fixed arguments 8000 and 2, plus the
            // caller's address and security flag.
            RebootInstrumentAndWaitForNotBusy(8000, 2, newDeviceAddressAfterReboot, needsSecurity);
        }

        /// <summary>
        /// Verifies bootability by forcing the instrument into VMR mode and performing a CRC check on each page of code and bootloader memory.
        /// </summary>
        /// <param name="fwdef">Firmware to verify</param>
        /// <returns>True, if the instrument verified the firmware.  False otherwise.</returns>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef)
        {
            // Passes 0 for both addresses and discards the result code. The fuller overload throws
            // on failure, so this overload only ever returns true.
            uint errCode = 0;
            return VerifyEEPROMisBootable(fwdef, 0, 0, out errCode);
        }

        /// <summary>
        /// Does nothing when PowerOff is not a supported command. Otherwise it sends the command
        /// with CRC writes turned off, restores the previous CRC setting, and resets
        /// LastActiveMemory to ActivatePreset1.
        /// </summary>
        public override void PowerOff()
        {
            if (IsCommandSupported(FirmwareCommand.PowerOff))
            {
                var originalValue = this.MessageCRCWrite; //Temporarily turn off MessageCRCWrite since SSI_REINIT does not support the CRC version.
                MessageCRCWrite = false;
                SendSlaveCommand(GetCommandCode(PecsFirmwareCommand.PowerOff), GetDSPVector(PecsFirmwareCommand.PowerOff));
                this.MessageCRCWrite = originalValue; //Set MessageCRCWrite back to original value
                LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
            }
        }

        /// <summary>
        /// Throws if there is no programmer or the instrument on its channel is not connected. The
        /// definition type passed on depends on fwdef's runtime type. Any result other than
        /// VMR_NO_ERROR is logged, copied to results and then thrown as an EngineeringException. A
        /// normal return therefore always carries true together with VMR_NO_ERROR.
        /// </summary>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef, uint bootloaderAddr, uint pagedCodeAddr, out uint results)
        {
            if (Programmer == null || !Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel))
                throw new EngineeringException("Instrument is not connected.");

            uint verifyResults = DownloadAndExecuteVerifyModule(bootloaderAddr, pagedCodeAddr, fwdef is FirmwareData ? FirmwareDefinitionType.FirmwareData : FirmwareDefinitionType.FirmwareDefinition);
            if (verifyResults != VMR_NO_ERROR)
            {
                Log.Debug(String.Format(CultureInfo.InvariantCulture, "VerifyEEPROMisBootable - Verify Failed. Result = {0}", verifyResults));
                Console.WriteLine(String.Format(CultureInfo.InvariantCulture, "VerifyEEPROMisBootable - Verify Failed. Result = {0}", verifyResults));
                results = verifyResults;
                throw new EngineeringException("Verify module execution failed");
            }
            else
            {
                results = verifyResults;
                return true;
            }
        }

        protected override void DoAdditionalIdentifySteps()
        {
            //If the Radio is active, tell it to go into low power mode to obtain accurate power measurements.
            //Resend this command on each identify to ensure that the firmware is up to date.
            //This step is optional because older firmware versions will not support this SSI command, and we should still be able to update.
            DisableWirelessCommunication();
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the capability check, which reads the instrument, runs
        /// only when the radio reports active. When the RF_Enabled status flag is absent, both
        /// checks return false without sending anything.
        /// </summary>
        public override void DisableWirelessCommunication()
        {
            if (IsWirelessActive() && IsRadioCommandSupported(RadioCommand.RF_EnableWireless))
            {
                EnableWireless(false);
            }
        }

        #endregion

        #region Abstract methods derived from Tatra4 product code

        /// <summary>
        /// Builds four fresh lists, one capability bit at a time, and replaces the Valid* lists
        /// only at the end. Any command whose bit is clear therefore drops out, even if an earlier
        /// call had allowed it. BusyStatus and RealEarMeasurement are always present.
        /// BlockVerifyAvailable and the two CRC availability flags are only ever set to true here,
        /// never cleared.
        /// </summary>
        protected override void UpdateCommandCapability()
        {
            var commands = new List<PecsFirmwareCommand>();
            var firmwareCommands = new List<FirmwareCommand>();
            var availableStatusFlags = new List<FirmwareStatusFlag>();
            var availableMeasurements = new List<FirmwareMeasurement>();

            availableStatusFlags.Add(FirmwareStatusFlag.BusyStatus); //because SSI slave commands

            if (CheckCapabilty(Capabilities.ResetCommand))
            {
                firmwareCommands.Add(FirmwareCommand.RebootInstrument);
                commands.Add(PecsFirmwareCommand.ResetDSP);
            }
            if (CheckCapabilty(Capabilities.RefreshMemory))
            {
                firmwareCommands.Add(FirmwareCommand.RefreshActive);
                firmwareCommands.Add(FirmwareCommand.ActivatePreset);

                commands.Add(PecsFirmwareCommand.RefreshActive);
                commands.Add(PecsFirmwareCommand.ActivatePreset1);
                commands.Add(PecsFirmwareCommand.ActivatePreset2);
                commands.Add(PecsFirmwareCommand.ActivatePreset3);
                commands.Add(PecsFirmwareCommand.ActivatePreset4);
                commands.Add(PecsFirmwareCommand.ActivatePreset5);
            }
            if (CheckCapabilty(Capabilities.ToggleSine))
            {
                firmwareCommands.Add(FirmwareCommand.IsSineGeneratorEnabled);
                firmwareCommands.Add(FirmwareCommand.EnableSineGenerator);

                availableStatusFlags.Add(FirmwareStatusFlag.SineGeneratorStatus);

                commands.Add(PecsFirmwareCommand.SineGenOn);
                commands.Add(PecsFirmwareCommand.ToggleSineGen);
            }
            if (CheckCapabilty(Capabilities.EnableOutput))
            {
                firmwareCommands.Add(FirmwareCommand.MuteOutput);

                availableStatusFlags.Add(FirmwareStatusFlag.MuteStatus);

                commands.Add(PecsFirmwareCommand.MuteOutput);
                commands.Add(PecsFirmwareCommand.EnableOutput);
            }
            if (CheckCapabilty(Capabilities.RealTimeStreaming))
            {
                availableMeasurements.Add(FirmwareMeasurement.RealTimeData);
                availableMeasurements.Add(FirmwareMeasurement.CorrectedInputLevels);

                availableStatusFlags.Add(FirmwareStatusFlag.RealTimeDataActive);

                commands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                commands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                commands.Add(PecsFirmwareCommand.GetRealTimeData);
            }
            if (CheckCapabilty(Capabilities.PlayIndicator))
            {
                firmwareCommands.Add(FirmwareCommand.ToneBurstSequence);
                commands.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }
            // Set only, never reset here, so it stays true after any earlier call in which the bit
            // was set.
            if (CheckCapabilty(Capabilities.BlockChecksum))
            {
                BlockVerifyAvailable = true;
            }
            if (CheckCapabilty(Capabilities.DSPEnable))
            {
                commands.Add(PecsFirmwareCommand.StopDSP);
                commands.Add(PecsFirmwareCommand.StartDSP);

                availableStatusFlags.Add(FirmwareStatusFlag.DSPEnabled);
            }
            if (CheckCapabilty(Capabilities.CallSubProgram))
            {
                firmwareCommands.Add(FirmwareCommand.CallSubProgram);
                commands.Add(PecsFirmwareCommand.CallSubProgram);
            }
            if (CheckCapabilty(Capabilities.EnableFittingSession))
            {
                firmwareCommands.Add(FirmwareCommand.EnableUserInterface);
                commands.Add(PecsFirmwareCommand.ToggleUIEnable);
                commands.Add(PecsFirmwareCommand.CmdDisableUserButtonInterface);

                availableStatusFlags.Add(FirmwareStatusFlag.UIEnableStatus);
            }
            if (CheckCapabilty(Capabilities.FBCResetSupport))
            {
                firmwareCommands.Add(FirmwareCommand.ResetFBCInitialization);
            }
            if (CheckCapabilty(Capabilities.ReadWriteMemory))
            {
                commands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                firmwareCommands.Add(FirmwareCommand.RestoreSettings);
            }
            if (CheckCapabilty(Capabilities.CustomToneSeq))
            {
                firmwareCommands.Add(FirmwareCommand.StartCustomToneSequence);
                firmwareCommands.Add(FirmwareCommand.StopCustomToneSequence);
            }
            if (CheckCapabilty(Capabilities.DataLogSupport))
            {
                commands.Add(PecsFirmwareCommand.ResetDataLog);
                commands.Add(PecsFirmwareCommand.DisableDataLog);

                availableStatusFlags.Add(FirmwareStatusFlag.StatusMuted);
            }
            // CRC support is switched on for both directions. CRCMaxAttempts is parsed as an
            // invariant-culture integer. A missing or non-numeric setting makes TryParse return
            // false, which leaves MessageCRCMaxAttempts at its existing value.
            if (CheckCapabilty(Capabilities.ReadWriteChecksum2))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;

                int maxAttempts = 0;
                if (int.TryParse(ConfigurationManager.AppSettings["CRCMaxAttempts"],
                    System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture,
                    out maxAttempts))
                {
                    MessageCRCMaxAttempts = maxAttempts;
                }
            }
            // The Contains checks make BurnRAMBlock appear only once, even when two or three of
            // the RWBlock bits are set. Only RWBlock2 also calls UpdateBlockReadWriteVersion.
            if (CheckCapabilty(Capabilities.RWBlock2))
            {
                UpdateBlockReadWriteVersion();
                if (!firmwareCommands.Contains(FirmwareCommand.BurnRAMBlock))
                    firmwareCommands.Add(FirmwareCommand.BurnRAMBlock);
                firmwareCommands.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }
            if (CheckCapabilty(Capabilities.RWBlock3))
            {
                if (!firmwareCommands.Contains(FirmwareCommand.BurnRAMBlock))
                    firmwareCommands.Add(FirmwareCommand.BurnRAMBlock);
                firmwareCommands.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }
            if (CheckCapabilty(Capabilities.RWBlock4))
            {
                if (!firmwareCommands.Contains(FirmwareCommand.BurnRAMBlock))
                    firmwareCommands.Add(FirmwareCommand.BurnRAMBlock);
                firmwareCommands.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }
            // This status flag gates IsRadioCommandSupported and IsWirelessActive. Without it,
            // every radio query returns false without contacting the instrument.
            if (CheckCapabilty(Capabilities.RFEnable))
            {
                availableStatusFlags.Add(FirmwareStatusFlag.RF_Enabled);
            }

            // Ensure populated
            availableMeasurements.Add(FirmwareMeasurement.RealEarMeasurement);

            // Assigned last, so the lists are not replaced if an earlier step throws.
            ValidPECSCommands = commands;
            ValidCommands = firmwareCommands;
            ValidStatusFlags = availableStatusFlags;
            ValidMeasurements = availableMeasurements;
        }
        #endregion

        /// <summary>
        /// Returns the slave command code for a command. Several commands share a code and differ
        /// only in the vector byte from GetDSPVector: all presets and RefreshActive share
        /// refresh-memory, Mute and Enable output share enable-output, and Stop and Start DSP share
        /// DSP-enable. Any command without a case maps to 0.
        /// </summary>
        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            var result = 0;
            switch (commandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    result = 3;
                    break;
                case PecsFirmwareCommand.CallSubProgram:
                    result = (int)SlaveCommands.SSI_ExecCallSubProgram;
                    break;
                case PecsFirmwareCommand.RefreshActive:
                case PecsFirmwareCommand.ActivatePreset1:
                case PecsFirmwareCommand.ActivatePreset2:
                case PecsFirmwareCommand.ActivatePreset3:
                case PecsFirmwareCommand.ActivatePreset4:
                case PecsFirmwareCommand.ActivatePreset5:
                case PecsFirmwareCommand.ActivatePreset6:
                    result = (int)SlaveCommands.SSI_ExecRefreshMemory;
                    break;
                case PecsFirmwareCommand.CmdUserButtonPress:
                    result = (int)SlaveCommands.SSI_ExecEnableFittingSession;
                    break;
                case PecsFirmwareCommand.SineGenOff:
                    result = (int)SlaveCommands.SSI_ExecToggleSineGenerator;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    result = (int)SlaveCommands.SSI_ExecPlayIndicator;
                    break;
                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    result = (int)SlaveCommands.SSI_ExecBeginRealTimeStreaming;
                    break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    result = (int)SlaveCommands.SSI_ExecEndRealTimeStreaming;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                case PecsFirmwareCommand.EnableOutput:
                    result = (int)SlaveCommands.SSI_ExecEnableOutput;
                    break;
                case PecsFirmwareCommand.StopDSP:
                case PecsFirmwareCommand.StartDSP:
                    result = (int)SlaveCommands.SSI_ExecDSPEnable;
                    break;
                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    result = (int)SlaveCommands.SSI_ExecReadWriteEEPROMBlock;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    result = (int)SlaveCommands.SSI_ExecSelfDiagnosticsInit;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    result = (int)SlaveCommands.SSI_ExecSelfDiagnosticsTest;
                    break;
                case PecsFirmwareCommand.GetWirelessStatistics:
                    result = (int)SlaveCommands.SSI_EXEC_READ_USER_INPUTS;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    result = (int)SlaveCommands.SSI_ExecRFEnable;
                    break;
                case PecsFirmwareCommand.CmdWriteUserInputs:
                    result = (int)SlaveCommands.SSI_ExecWirelessRefresh;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                case PecsFirmwareCommand.ToggleUIEnable:
                    result = (int)SlaveCommands.SSI_ExecEnableFittingSession;
                    break;
                case PecsFirmwareCommand.SineGenOn:
                case PecsFirmwareCommand.ToggleSineGen:
                    result = (int)SlaveCommands.SSI_ExecToggleSineGenerator;
                    break;
                case PecsFirmwareCommand.DisableDataLog:
                    result = (int)SlaveCommands.SSI_ExecDataLogEnable;
                    break;
                case PecsFirmwareCommand.ResetDataLog:
                    result = (int)SlaveCommands.SSI_ExecDataLogReset;
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the vector byte sent with the code from GetCommandCode. Presets 1 to 6 map to 0
        /// to 5, and RefreshActive maps to 0xFF. For example, ActivatePreset3 goes out as the
        /// refresh-memory code with vector 2. Commands without a case get 0.
        /// </summary>
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            var result = 0;
            switch (commandType)
            {
                case PecsFirmwareCommand.RefreshActive: //SSI_EXEC_POWER_UP
                    result = 0xFF;
                    break;
                case PecsFirmwareCommand.ActivatePreset1://SSI_EXEC_POWER_UP
                    result = 0;
                    break;
                case PecsFirmwareCommand.ActivatePreset2://SSI_EXEC_POWER_UP
                    result = 1;
                    break;
                case PecsFirmwareCommand.ActivatePreset3://SSI_EXEC_POWER_UP
                    result = 2;
                    break;
                case PecsFirmwareCommand.ActivatePreset4://SSI_EXEC_POWER_UP
                    result = 3;
                    break;
                case PecsFirmwareCommand.ActivatePreset5://SSI_EXEC_POWER_UP
                    result = 4;
                    break;
                case PecsFirmwareCommand.ActivatePreset6://SSI_EXEC_POWER_UP
                    result = 5;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                    result = 0;
                    break;
                case PecsFirmwareCommand.EnableOutput:
                    result = 1;
                    break;
                case PecsFirmwareCommand.StopDSP:
                    result = 0;
                    break;
                case PecsFirmwareCommand.StartDSP:
                    result = 1;
                    break;
                case PecsFirmwareCommand.CmdSetModelType:
                    result = 1;
                    break;
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    result = 0;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                    result = 1;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface: //SSI_EXEC_UI_CMD 
                    result = 1;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:  //SSI_EXEC_UI_CMD 
                    result = 0;
                    break;
                case PecsFirmwareCommand.SineGenOn:
                    result = 1;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                    result = 0;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only GetWirelessStatistics has a length set here, 38 bytes; every other command uses the
        /// base class length.
        /// </summary>
        protected override int GetCommandResultLength(PecsFirmwareCommand commandType)
        {
            int result = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.GetWirelessStatistics:
                    result = 38;
                    break;
                default:
                    result = base.GetCommandResultLength(commandType);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only the FIG and REM memory groups map to local MemoryType codes; all other groups defer
        /// to the base class. The starting UInt16.MaxValue is overwritten in every branch.
        /// </summary>
        protected override ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            ulong typeCode = UInt16.MaxValue;
            switch (group)
            {
                case MemoryGroupID.CMD_FIG_MEM:
                    typeCode = (ulong)MemoryType.FIG;
                    break;
                case MemoryGroupID.CMD_REM_MEM:
                    typeCode = (ulong)MemoryType.REM;
                    break;
                default:
                    typeCode = base.GetTypeCodeForMemoryGroup(group);
                    break;
            }

            return typeCode;
        }

        /// <summary>
        /// SSISDAVerify is tested against bit 0x0080 of LatestStatus, the last status read. Every
        /// other status type uses the base class test.
        /// </summary>
        protected override bool CheckLastStatus(InstrumentStatus statusType)
        {
            bool isTypeIn = false;
            if (statusType == InstrumentStatus.SSISDAVerify)
            {
                isTypeIn = (LatestStatus & 0x0080) != 0;
            }
            else
                isTypeIn = base.CheckLastStatus(statusType);
            return isTypeIn;
        }

        /// <summary>
        /// Returns false for the REM and FIG groups and for the group whose numeric value equals
        /// FittingCommand.CmdEfscPolynomial; every other group gets true.
        /// </summary>
        protected override bool SpecificLocationsWriteStrategySupported(MemoryGroupID memoryGroupID)
        {
            return 
                memoryGroupID != MemoryGroupID.CMD_REM_MEM &&
                memoryGroupID != MemoryGroupID.CMD_FIG_MEM &&
                !(memoryGroupID == (MemoryGroupID) FittingCommand.CmdEfscPolynomial);
        }

        /// <summary>
        /// Writes the smallest contiguous modified range to the targetBlock
        /// </summary>
        /// <param name="liveMemoryBanks">Physical memory block collections from programmer</param>
        /// <param name="targetBlock">Memory block to be written.</param>
        /// <param name="range">Range to be written</param>
        /// <returns>Range that was actually written</returns>
        /// <remarks>The targetBlock is typically the local image buffer and belongs to a memory block defintion collection.</remarks>
        protected override MemoryRange WriteSmallestRange(IMemoryBlockData targetBlock, Firmware.Interfaces.IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryRange range = null)
        {
            // The range argument is not used as passed. Both branches replace it with the smallest
            // modified range that liveMemoryBanks finds.
            IMemoryBlockData sparseBlockData = null;
            IMemoryBlockData parent = targetBlock.ParentBlockData;

            // When the target and its parent use the same word size, the target block can be
            // compared directly.
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == parent.MemoryBlockSpecification.BitsPerWord)
            {
                Log.Debug("WriteSmallestRange using target block definition.");
                range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                sparseBlockData = targetBlock;
            }
            else
            {
                // Converts the target's length into parent-sized words. The multiplication comes
                // first, so integer division happens last. Example: 100 words of 16 bits under an
                // 8-bit parent gives 100 * 16 / 8 = 200 words, and a byte length of 200 * (8 / 8)
                // = 200.
                int wordLength = targetBlock.MemoryBlockSpecification.BufferLengthInWords * targetBlock.MemoryBlockSpecification.BitsPerWord / parent.MemoryBlockSpecification.BitsPerWord;
                Log.Debug("WriteSmallestRange creating custom block definition with parent word size.");

                // A MemoryBlockDefinition can be cloned through its initializer, which keeps its
                // ParentCollection. Any other implementation goes through a temporary block built
                // from a specification instead.
                if(targetBlock is MemoryBlockDefinition)
                {
                    sparseBlockData = new MemoryBlockDefinition
                    {
                        BitsPerWord = parent.MemoryBlockSpecification.BitsPerWord,
                        IsBigEndian = targetBlock.MemoryBlockSpecification.IsBigEndian,
                        MemoryGroup = targetBlock.MemoryBlockSpecification.MemoryGroup,
                        VirtualAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
                        BaseInstrumentAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
                        Length = (uint)(wordLength * (parent.MemoryBlockSpecification.BitsPerWord / 8)),
                        ParentCollection = ((MemoryBlockDefinition)targetBlock).ParentCollection,
                        ParentMemoryType = targetBlock.MemoryBlockSpecification.ParentMemoryType,
                        MemoryType = targetBlock.MemoryBlockSpecification.MemoryType,
                        BufferLengthInWords = wordLength
                    };
                }
                else //MemoryBlockDefinition constructor can not be used
                {
                    Firmware.Memory.Interfaces.IMemoryBlockSpecification msd = targetBlock.MemoryBlockSpecification;
                    sparseBlockData = MemoryBlockBase.CreateTemporaryBlock(
                        new MemoryBlockSpecification(
                       msd.BaseInstrumentAddress,
                       msd.MemoryType,
                       msd.MemoryGroup,
                       (uint)(wordLength * (parent.MemoryBlockSpecification.BitsPerWord / 8)), //Length
                       msd.ParentMemoryType,
                       parent.MemoryBlockSpecification.BitsPerWord, //BitsPerWord
                       wordLength, //BufferLengthInWords
                       msd.IsBigEndian,
                       msd.BaseInstrumentAddress, //VirtualAddress
                       msd.DeviceAddress), //DeviceAddress
                        targetBlock.ParentBlockData);
                }

                range = liveMemoryBanks.FindSmallestModifiedRange(sparseBlockData);
            }

            // Nothing is written when the modified range is empty, but the empty range is still
            // returned to the caller.
            if (range.Length > 0)
                WriteMemoryRange(sparseBlockData, range);
            return range;
        }

        /// <summary>
        /// Factory called by the base class, so that SsiConstants offsets such as the
        /// general-purpose and real-time buffers come from this generation's constants.
        /// </summary>
        protected override SsiConstants CreateSsiConstants()
        {
            return new Tatra4SsiConstants();
        }

        #region SparseWrite

        /// <summary>
        /// Takes the smaller of the driver limit and the protocol limit, then subtracts the header
        /// length plus one byte. Example: driver 64, protocol 128, header 8 gives 64 - 9 = 55
        /// payload bytes per packet.
        /// </summary>
        private uint MaxMessageLength()
        {
            var dspVarReadLen = ProtocolDriver.MaximumMessageLength > this.MaxMessageLengthInBytes ? this.MaxMessageLengthInBytes : ProtocolDriver.MaximumMessageLength;
            return dspVarReadLen - (this.MaxHeaderLengthInBytes + 1);
        }

        /// <summary>
        /// Writes a number of bytes from the blockData object to the targetRange of memory in the instrument
        /// </summary>
        /// <param name="targetRange">Address and length of the memory in instrument</param>
        /// <param name="targetBlock">Memory block to write to in the instrument</param>
        /// <param name="liveMemoryBanks">Locally stored Memory blocks</param>
        /// <param name="verify">If true, API will verify the modified locations when instrumentation acknowledges that they were written.</param>
        private void SparseWrite(MemoryRange targetRange, IMemoryBlockData targetBlock, Firmware.Interfaces.IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            // The channel label appears only in the log lines; channel 0 is logged as Left and any
            // other value as Right.
            string channel = (this.InstrumentHandle.ProgrammerChannel == 0) ? " [Left]" : " [Right]";
            Log.Info("SparseWrite" + channel + " - InstrumentHandle: " + this.InstrumentHandle);
            Log.Info("SparseWrite" + channel + " - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType);
            Log.Info("SparseWrite" + channel + " - verify flag: " + verify);
            // Channel and device address are set from the block specification before any data is
            // compared or sent.
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress((int)targetBlock.MemoryBlockSpecification.DeviceAddress);

            #region Resolve parent memory type
            IMemoryBlockData block;
            MemoryRange range = new MemoryRange();

            // A block with no parent memory type is written as it is. Otherwise the write goes to
            // the parent: CalcParentAddress and CalcParentRangeLength convert the start and length
            // into the parent's addressing.
            if (targetBlock.MemoryBlockSpecification.ParentMemoryType == MemoryTypeID.UNDEFINED)
            {//Definition has no parent
                block = targetBlock;
                range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                range.MemoryTypeID = targetBlock.MemoryBlockSpecification.MemoryType;
                range.StartAddress = targetRange.StartAddress;
                range.Length = targetRange.Length;
            }
            else
            {
                block = targetBlock.ParentBlockData;  //setup for write to parent
                range.MemoryTypeName = block.MemoryBlockSpecification.MemoryName;
                range.MemoryTypeID = block.MemoryBlockSpecification.MemoryType;
                range.StartAddress = targetBlock.CalcParentAddress(targetRange.StartAddress);
                range.Length = targetBlock.CalcParentRangeLength(targetRange.StartAddress, targetRange.Length);
            }

            // Converts word counts to bytes. For example, a 16-bit block has 2 bytes per word, so
            // a 10-word range covers 20 bytes.
            int bytesPerWord = block.MemoryBlockSpecification.BitsPerWord / 8;
            int numberOfBytesInModifiedRange = (int)range.Length * bytesPerWord;
            int startByteAddress = FirmwareProtocolBase.GetRangeLengthInBytes(range.StartAddress, block.MemoryBlockSpecification.BitsPerWord); //This include word size in the calc
            #endregion

            // The local desired data and the instrument copy held in liveMemoryBanks are fetched
            // over the same byte span, so they can be compared index by index.
            var modifiedWrtieBuffer = new byte[numberOfBytesInModifiedRange];
            block.GetDataRange(startByteAddress, ref modifiedWrtieBuffer, 0, numberOfBytesInModifiedRange);
            byte[] instrumentMemReadBuffer = liveMemoryBanks.GetInstrumentDataRange(block, startByteAddress, numberOfBytesInModifiedRange);

            List<CompressedBuffer> compressedBuffersArray =
                CalculateCompressedBuffer(modifiedWrtieBuffer, instrumentMemReadBuffer, startByteAddress, numberOfBytesInModifiedRange);

            if (compressedBuffersArray == null)
                return; // nothing to write in this range

            // Each packet is a separate SSI transfer with its own busy wait, control write and
            // optional verification.
            foreach (var compressedBuffer in compressedBuffersArray)
            {
                int packetLength = compressedBuffer.buffer.Length;
   
                // Throws before anything is sent for this packet if the packed buffer exceeds the
                // payload limit.
                if (packetLength > MaxMessageLength())
                    throw new Exception("SparseWrite can not be used if packed buffer is larger than Max message Length");

                startByteAddress = compressedBuffer.blockAddress;

                Log.Info("SparseWrite" + channel + " - MemoryBlock: " + this.ToString());
                Log.Info("SparseWrite" + channel + " - block address (byte address of the block within the memblock): " + compressedBuffer.blockAddress.ToString("X4", CultureInfo.InvariantCulture));
                uint SSICommandLength; //# Of Bytes in Buffer transferred over the SSI Bus
                SSICommandLength = this.MaxMessageLengthInBytes;

                Log.Info("SparseWrite" + channel + " - DataRange: " + numberOfBytesInModifiedRange.ToString("X4", CultureInfo.InvariantCulture));
               
                // InitBlockTransfer prepares the control header for a sparse write at this
                // packet's byte address. The packed bytes then go into the general-purpose buffer
                // area of the same image.
                SSIControlImage.InitBlockTransfer(block, SlaveCommands.SSI_ExecSparseWrite, startByteAddress, packetLength);
               
                Array.Copy(compressedBuffer.buffer, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, packetLength);

                // The transfer length counts the header plus the packed payload, not the number of
                // memory bytes that change.
                SSICommandLength = (uint)(packetLength + this.MaxHeaderLengthInBytes);

                WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, (int)SSICommandLength, false);

                bool ok = true;
                // Runs only when PacketVerify is on, which SetMaxCapabilities turns off. A failed
                // check throws IOIntegrityException, and the remaining packets are not sent.
                if (PacketVerify)
                {
                    ok = VerifyPacket((int)SSICommandLength);
                }

                if (!ok)
                {
                    throw new IOIntegrityException(this.GetType().Name + ".Write: Packet verification failed. " + targetBlock.MemoryBlockSpecification.MemoryType, null);
                }
            }
        }

        /// <summary>
        /// One sparse-write packet. blockAddress is the byte address that bit 0 of the first map
        /// byte refers to. buffer holds the map size, then the map bytes, then the changed byte
        /// values in address order.
        /// </summary>
        private struct CompressedBuffer
        {
            public int blockAddress;
            public byte[] buffer;
        }

        /// <summary>
        /// Compares the two buffers byte by byte. Each differing byte sets one bit in a map
        /// relative to the packet start, and its new value is appended. Example with start 0 and
        /// changes at idx 3 (value A) and idx 10 (value B): map byte 1 gets 0x08 and map byte 2
        /// gets 0x04, giving {2, 0x08, 0x04, A, B} at blockAddress + 0.
        /// </summary>
        private List<CompressedBuffer> CalculateCompressedBuffer(byte[] memoryBuffer, byte[] instrumentMemBuffer, int blockAddress, int modifiedRangeSize)
        {
            var compressedBuffers = new List<CompressedBuffer>();
            uint maxMessageLength = this.MaxMessageLength();

            int bytesInBlockCounter = 0;
            int addressMapSize = 0;
            int startAddress = 0;
            
            // Scratch arrays sized to the payload limit. Map index 0 is never used because the
            // output puts the map size at position 0.
            byte[] compressedBlock = new byte[maxMessageLength];
            byte[] addressMap = new byte[maxMessageLength];

            for (int idx = 0; idx < modifiedRangeSize; idx++)
            {
                if (memoryBuffer[idx] == instrumentMemBuffer[idx])
                    continue;

                // Map bytes are numbered from 1, eight bytes of memory per map byte. For example,
                // idx 10 from start 0 falls in map byte 2, bit 2.
                var byteLocationInMap = ((idx - startAddress) / 8) + 1;

                // The packet must fit: changed bytes so far, plus the new byte, plus the map bytes
                // up to this one, plus the size byte must stay below the limit. Otherwise the
                // current packet is closed and a new one starts at this byte.
                if (bytesInBlockCounter + 1 + byteLocationInMap + 1 < maxMessageLength)
                {
                    compressedBlock[bytesInBlockCounter] = memoryBuffer[idx];
                    bytesInBlockCounter += 1;
                    addressMapSize = byteLocationInMap;
                    var bitLocation = ((idx - startAddress) % 8);
                    byte BitModifyer = Convert.ToByte(1 << bitLocation);
                    addressMap[byteLocationInMap] = Convert.ToByte(addressMap[byteLocationInMap] | BitModifyer);
                }
                else
                {
                    // The closed packet is laid out as the map size, then map bytes 1 to
                    // addressMapSize, then the collected changed values.
                    var freeBuffer = new byte[bytesInBlockCounter + addressMapSize + 1];
                    freeBuffer[0] = Convert.ToByte(addressMapSize);
                    Array.Copy(addressMap, 1, freeBuffer, 1, addressMapSize);
                    Array.Copy(compressedBlock, 0, freeBuffer, addressMapSize + 1, bytesInBlockCounter);
                    compressedBuffers.Add( new CompressedBuffer { blockAddress = blockAddress + startAddress, buffer = freeBuffer});

                    // The new packet starts at the current byte, which therefore becomes bit 0 of
                    // map byte 1.
                    startAddress = idx;
                    compressedBlock[0] = memoryBuffer[idx];
                    bytesInBlockCounter = 1;
                    // Only the map is cleared. Resetting bytesInBlockCounter is enough for
                    // compressedBlock, because bytes beyond the counter are never copied out.
                    Array.Clear(addressMap, 0, addressMap.Length);
                    byteLocationInMap = ((idx - startAddress) / 8) + 1;
                    var bitLocation = ((idx - startAddress) % 8);
                    byte BitModifyer = Convert.ToByte(1 << bitLocation);
                    addressMap[byteLocationInMap] = Convert.ToByte(addressMap[byteLocationInMap] | BitModifyer);
                    addressMapSize = byteLocationInMap;
                }
            }

            // The last packet is always appended. If no byte differed at all, the list holds a
            // single packet containing one zero byte.
            byte[] addressedBlock = new byte[bytesInBlockCounter + addressMapSize + 1];
            addressedBlock[0] = Convert.ToByte(addressMapSize);
            Array.Copy(addressMap, 1, addressedBlock, 1, addressMapSize);
            Array.Copy(compressedBlock, 0, addressedBlock, addressMapSize + 1, bytesInBlockCounter);
            compressedBuffers.Add( new CompressedBuffer { blockAddress = blockAddress + startAddress, buffer = addressedBlock});

            return compressedBuffers;
        }

        /// <summary>
        /// Counts positions in the first numberOfBytesInModifiedRange bytes where the two buffers
        /// differ.
        /// </summary>
        private int NumberOfModifiedBytes(byte[] memoryBuffer, byte[] instrumentMemBuffer, int numberOfBytesInModifiedRange)
        {
            int dataLengthDeltaCounter = 0;
            for (int idx = 0; idx < numberOfBytesInModifiedRange; idx++)
            {
                if (memoryBuffer[idx] != instrumentMemBuffer[idx])
                    dataLengthDeltaCounter += 1;
            }
            return dataLengthDeltaCounter;
        }

        /// <summary>
        /// Rounds up to whole map bytes, at one bit per memory byte: 16 gives 2 and 17 gives 3.
        /// </summary>
        private int AddressMapSize(int numberOfBytesInModifiedRange)
        {
            var extraByte = numberOfBytesInModifiedRange % 8 == 0 ? 0 : 1;
            return (numberOfBytesInModifiedRange / 8) + extraByte;
        }
        #endregion

        /// <summary>
        /// Returns false at once without the RF_Enabled status flag. Otherwise it reads the RF
        /// capability word from the instrument on every call and tests one bit per command. The
        /// four BER commands always give false, so the methods that validate them throw.
        /// RF_GetCapabilities always gives true, and commands without a case give false.
        /// </summary>
        public bool IsRadioCommandSupported(RadioCommand command)
        {
            if (!this.ValidStatusFlags.Contains(FirmwareStatusFlag.RF_Enabled))
                return false;

            ReadRFCapabilities();

            bool isSupported = false;
            switch (command)
            {
                case RadioCommand.RF_TrimAndTune:
                    if ((this.RFCapabilitiesFlags & 0x0004) != 0) isSupported = true;
                    break;
                case RadioCommand.RF_ADV_BER_Transmit:
                    isSupported = false;
                    break;
                case RadioCommand.RF_ADV_BER_Receive:
                    isSupported = false;
                    break;
                case RadioCommand.RF_ADV_BER_Echo:
                    isSupported = false;
                    break;
                case RadioCommand.RF_ADV_BER_Stop:
                    isSupported = false;
                    break;
                case RadioCommand.RF_TimedConstantWave:
                    if ((this.RFCapabilitiesFlags & 0x0080) != 0) isSupported = true;
                    break;
                case RadioCommand.RF_ConstantWaveStop:
                    if ((this.RFCapabilitiesFlags & 0x0100) != 0) isSupported = true;
                    break;
                case RadioCommand.RF_GetCapabilities:
                    isSupported = true;
                    break;
                case RadioCommand.RF_EnableWireless:
                    if ((this.RFCapabilitiesFlags & 0x0020) != 0) isSupported = true;
                    else Log.Error("This aid supports the SSI_EXEC_RF_CMD SSI command, but not the RF_ENABLE_WIRELESS command. This should only happen on test devices with unsupported radios.");
                    break;
                case RadioCommand.RF_RSSI_Test:
                    if ((this.RFCapabilitiesFlags & 0x0400) != 0) isSupported = true;
                    break;
            }

            return isSupported;
        }

        /// <summary>
        /// Sends the get-capabilities radio command as a two-byte control message. It issues the
        /// execute command separately only when auto-execute is off, waits for busy to clear, then
        /// reads two bytes at offset 12.
        /// </summary>
        protected virtual void ReadRFCapabilities()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_GetCapabilities;
            int cmdLength = 2;
            WriteControlStructure(SSIControlImage.Image, cmdLength, false);
			if(!AutoExecuteEnabled)
			  ProtocolDriver.SendCommand(2);
            WaitForNotBusy();

            cmdLength = 2;
            var faultStatus = new byte[cmdLength];
            ProtocolDriver.Read(12, cmdLength,
                 12, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 12, faultStatus, 0, cmdLength);

            // The first byte is the high byte. Example: {0x04, 0x25} gives 0x0425, which sets the
            // RSSI (0x0400), enable-wireless (0x0020) and trim-and-tune (0x0004) bits.
            RFCapabilitiesFlags = ((Convert.ToInt32(faultStatus[0]) << 8) | Convert.ToInt32(faultStatus[1]));
        }

        /// <summary>
        /// Throws NotSupportedException before sending if the enable-wireless bit is clear.
        /// Otherwise it sends 1 to enable or 0 to disable as the data byte.
        /// </summary>
        public override void EnableWireless(bool enable)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_EnableWireless);
            SendSlaveCommandWithData((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_EnableWireless, enable ? 1 : 0);
        }

        /// <summary>
        /// Writes command, vector and data straight into bytes 2 to 4 of the control image and
        /// sends three bytes with execute. Each value is truncated to its low byte, so data 0x1234
        /// goes out as 0x34.
        /// </summary>
        protected virtual void SendSlaveCommandWithData(int commandCode, int dspVector, int data)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.Image[2] = (byte)commandCode;
            SSIControlImage.Image[3] = (byte)dspVector;
            SSIControlImage.Image[4] = (byte)(data & 0xFF);
            WriteControlWithExecute(SSIControlImage.Image, 3);
        }

        /// <summary>
        /// Without the RF_Enabled status flag this returns false without testing the instrument's
        /// status.
        /// </summary>
        public override bool IsWirelessActive()
        {
            if (!this.ValidStatusFlags.Contains(FirmwareStatusFlag.RF_Enabled))
                return false;

            return TestStatus(InstrumentStatus.RF_Enabled);
        }

        /// <summary>
        /// Holds the value from the most recent ReadRFCapabilities and is written only there; it is
        /// 0 until the first read.
        /// </summary>
        public int RFCapabilitiesFlags { get; protected set; }

        /// <summary>
        /// Directs device to disable RSSI test mode
        /// </summary>
        /// <returns>RSSI result code</returns>
        public uint RF_RSSI_Test()
        {
            // Sends the radio command with a target value of 1. It then polls once a second for up
            // to 30 seconds, because the test runs on the instrument before its result can be
            // read.
            ValidateWirelessCommandSupported(RadioCommand.RF_RSSI_Test);

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = 1;
            int cmdLength = 2;
            WriteControlStructure(SSIControlImage.Image, cmdLength, false);

            // If the message didn't invoke an automatic execute, invoke the execute now:
            if (!AutoExecuteEnabled)
                ProtocolDriver.SendCommand(2);

            // Wait for 30 seconds
            WaitForNotBusy(new TimeSpan(0, 0, 30), new TimeSpan(0, 0, 1));

            byte[] commandResponse = new byte[4];
            ProtocolDriver.Read(12, cmdLength, 0, commandResponse);
            
            // The result is little-endian in the first two bytes: {0x10, 0x02} gives 0x0210. Bytes
            // 2 and 3 of the array do not affect the result.
            return (((UInt32) commandResponse[0]) + ((UInt32) (commandResponse[1]) << 8));
        }

        /// <summary>
        /// Sends a tone of constant power at the channel center frequency to check how close the radio's signal is to the radio carrier frequency
        /// </summary>
        /// <param name="timeInMs">Time in ms to send the tone</param>
        public void StartConstantWave(int timeInMs)
        {
            // The duration is masked to 16 bits, so 70000 ms goes out as 4464. The control message
            // is four bytes: command, target and the 16-bit length. The method returns without
            // waiting for the tone to finish.
            ValidateWirelessCommandSupported(RadioCommand.RF_TimedConstantWave);
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel); 
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_TimedConstantWave;
            SSIControlImage.TransferLength = (timeInMs & 0xFFFF);
            WriteControlStructure(SSIControlImage.Image, 2 + sizeof(UInt16), false);

            if (!AutoExecuteEnabled)
                ProtocolDriver.SendCommand(2);
        }

        /// <summary>
        /// Directs instrument to initiate echo-mode bit error rate testing
        /// </summary>
        public void StartEchoBitErrorRate()
        {
            // Validation is the first step, so an unsupported command throws before the channel is
            // touched or anything is sent.
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Echo);
            SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Echo);
        }

        /// <summary>
        /// Directs instrument to initiate receive-mode bit error rate testing
        /// </summary>
        /// <param name="packetCount"></param>
        /// <param name="dataType"></param>
        public void StartReceiveBitErrorRate(int packetCount, int dataType)
        {
            // packetCount is carried in the 16-bit transfer-length field of the control message.
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Receive);
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_ADV_BER_Receive;
            SSIControlImage.TransferLength = packetCount;
            WriteControlStructure(SSIControlImage.Image, 2 + sizeof(UInt16), false);

            // If the message didn't invoke an automatic execute, invoke the execute now:
           if (!AutoExecuteEnabled)
                ProtocolDriver.SendCommand(2);
        }

        /// <summary>
        /// Directs instrument to initiate transmit-mode bit error rate testing
        /// </summary>
        /// <param name="packetCount"></param>
        /// <param name="dataType"></param>
        public void StartTransmitBitErrorRate(int packetCount, int dataType)
        {
            // Builds the same four-byte control message as the receive variant, differing only in
            // the radio command value.
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Transmit);
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_ADV_BER_Transmit;
            SSIControlImage.TransferLength = packetCount;
            WriteControlStructure(SSIControlImage.Image, 2 + sizeof(UInt16), false);

            // If the message didn't invoke an automatic execute, invoke the execute now:
            if (!AutoExecuteEnabled)
               ProtocolDriver.SendCommand(2);
        }

        /// <summary>
        /// Directs instrument to stop bit error rate testing
        /// </summary>
        public void StopBitErrorRate()
        {
            // Sends the stop command through SendSlaveCommand, which is also how StopConstantWave
            // sends its stop.
            ValidateWirelessCommandSupported(RadioCommand.RF_ADV_BER_Stop);
            SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Stop);
        }

        /// <summary>
        /// Directs instrument to stop constant wave tone
        /// </summary>
        public void StopConstantWave()
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_ConstantWaveStop);
            SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ConstantWaveStop);
        }

        /// <summary>
        /// Sends a four-byte control message carrying the channel and polls every 125 ms for up to
        /// 10 seconds. It then sends {1, 0, 12} through the programmer's SetOutputData. If that
        /// succeeds, the single result byte read from offset 12 is returned; otherwise the method
        /// returns -1. The timer is used only for the log lines.
        /// </summary>
        public int ChannelTrimAndTune(int channel)
        {
            ValidateWirelessCommandSupported(RadioCommand.RF_TrimAndTune);

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
            SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_TrimAndTune;
            SSIControlImage.TransferLength = channel;
            int cmdLength = 4;

            HiPerfTimer ht = new HiPerfTimer();
            ht.Start();
            Log.Debug("---- Beginning trim and tune ----");
            WriteControlStructure(SSIControlImage.Image, cmdLength, false);

            // If the message didn't invoke an automatic execute, invoke the execute now:
            if (!AutoExecuteEnabled)
                ProtocolDriver.SendCommand(2);

            // Wait for 10 seconds max, allow for 125ms intervals
            WaitForNotBusy(new TimeSpan(0, 0, 10), new TimeSpan(0, 0, 0, 0, 125));

            byte[] data = { 1, 0, 12 };
            if (((ProgrammerBase)Programmer).SetOutputData(0, 3, data))
            {
                cmdLength = 1;
                var rxbuff = new byte[cmdLength];
                ProtocolDriver.Read(12, cmdLength,
                                    0, rxbuff);

                int result = Convert.ToInt32(rxbuff[0]);                

                ht.Stop();
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "---- Trim and tune completed in {0} milliseconds ----", ht.DurationInWholeMs));
                return result;
            }
            else
            {
                ht.Stop();
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "---- Trim and tune failed to read result in {0} milliseconds ----", ht.DurationInWholeMs));
            }
            return -1;
        }

        /// <summary>
        /// This three-argument form always throws NotSupportedException.
        /// </summary>
        public int ChannelTrimAndTune(int aDivider, int mDivider, int trim)
        {
            throw new NotSupportedException("IRadioCommands.ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim) not supported for Tatra4");
        }

        #region Private methods

        /// <summary>
        /// Downloads the version of code that is responsible for running the various flavors of verification.
        /// </summary>
        /// <param name="bootloaderAddr">Address in RAM containing the location in PRAM of the software boot</param>
        /// <param name="pagedCodeAddr">Address in RAM containing the location in PRAM of the paged code</param>
        /// <returns>The verification result code read back from the instrument.</returns>
        private uint DownloadAndExecuteVerifyModule(uint bootloaderAddr, uint pagedCodeAddr, FirmwareDefinitionType firmwareDefType)
        {
            // Loads the verification module's object file, patches the two addresses into its
            // first range, stops the DSP and writes every range with verification. It then runs
            // the module, waits until the instrument is not busy, and reads back one result word.
            // When no verify firmware is configured, it returns VMR_NO_ERROR without contacting
            // the instrument.
            Log.Debug("DownloadVerifyModule - ENTER");
            ConsumerApplicationType consumerAppType = ConsumerApplicationType.FittingApplication;
            if (ConfigurationManager.AppSettings["ConsumerAppType"] != null)
            {
                // Enum.Parse throws if the configured name is not a ConsumerApplicationType
                // member. An absent setting keeps FittingApplication.
                consumerAppType = (ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]);
            }

            IFirmwareData fwdef = FirmwareDataBuilder.CreateFirmwareData(consumerAppType, InstrumentHandle.FirmwareConfig, firmwareDefType);

            if (fwdef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware == null)
            {
                Log.Debug("Verification firmware is unavailable; 'success' result faked");
                return (uint)VMR_NO_ERROR;
            }

            // Firmware IDs 5, 6 and 7 shift both the patched parameter slots and the result
            // address by one word; all other IDs use offset 0.
            int verificationResultOffset = (InstrumentHandle.FirmwareConfig.FirmwareID == 5 ||
                                           InstrumentHandle.FirmwareConfig.FirmwareID == 6 ||
                                           InstrumentHandle.FirmwareConfig.FirmwareID == 7)
                                              ? 1
                                              : 0;

            CFXObjectFile ofv = new CFXObjectFile(FirmwareConfigLoader.GetFWDefFile(fwdef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware));
            ofv.Load();

            // Patch bootloaderAddr and pagedCodeAddr into struct.checksum as the parameters for the verify module.
            ofv.RangeCollection[0].Data[3 + verificationResultOffset] = bootloaderAddr; //store paged code and boot loader parameters
            ofv.RangeCollection[0].Data[4 + verificationResultOffset] = pagedCodeAddr;

            Log.Info("DownloadVerifyModule - Stop the DSP");
            StopDSP();

            Log.Debug("DownloadVerifyModule - Download the code");
            foreach (ObjectFileRange dwnld in ofv.RangeCollection)
            {
                var memoryBlock = fwdef.MemoryBlockCollection.CreateOrFind(dwnld.MemoryTypeID);

                // Converts the absolute instrument address to an offset within the local block.
                // For example, a range at 0x1200 in a block based at 0x1000 lands at 0x200.
                uint memStartAddr = dwnld.StartAddress - memoryBlock.MemoryBlockSpecification.BaseInstrumentAddress;
                MemoryRange memRange = new MemoryRange{MemoryTypeName = dwnld.Range.MemoryTypeName, Length = dwnld.Range.Length, StartAddress = memStartAddr}; 
 
                if (Log.IsInfoEnabled)
                {
                    Log.Info("DownloadVerifyModule - Download Address -> " + dwnld.StartAddress + " Length -> " + dwnld.LengthInWords);
                }


                // Each word is copied into the local block first, so the following Write sends the
                // module's code rather than the block's earlier contents.
                for (int i = 0; i < dwnld.LengthInWords; i++)
                {
                    memoryBlock.Data(memStartAddr,dwnld.Data[i]);
                    memStartAddr++;
                }

                // The verify flag is true, so each downloaded range is written with verification
                // requested.
                Write(InstrumentHandle, fwdef, memRange, true);
            }

            Log.Info("DownloadVerifyModule - Succeeded.");

            #region Log things if necessary.
            Log.Debug(string.Format(CultureInfo.InvariantCulture, "DownloadAndExecuteVerifyModule - EEPROM Address -> {0}", ofv.SubProgramEntryPoint));
            // FirmwareConfig has no JumpTableAddress and its CFXObjectFile no StackMemoryWordSize:
            // Log.Debug(string.Format(CultureInfo.InvariantCulture, "DownloadAndExecuteVerifyModule - fwdef.FirmwareConfig.JumpTableAddress -> {0}", fwdef.FirmwareConfig.JumpTableAddress));
            Log.Debug(string.Format(CultureInfo.InvariantCulture, "DownloadAndExecuteVerifyModule - ofv.SubProgramEntryPoint -> {0}", ofv.SubProgramEntryPoint));
            // Log.Debug(string.Format(CultureInfo.InvariantCulture, "DownloadAndExecuteVerifyModule - (2 * ofv.StackMemoryWordSize) -> {0}", 2 * ofv.StackMemoryWordSize));
            #endregion

            // Func Call In Verify Module
            ExecuteSubProgram(ofv.SubProgramEntryPoint);

            WaitForNotBusy();

            // The result word lies at the first range's start - 4096 + 2 + offset. For example, a
            // start of 4352 with offset 1 gives 259.
            MemoryRange dataRange = new MemoryRange
                                        {
                                            StartAddress =
                                                (uint)
                                                ((ofv.RangeCollection[0].StartAddress - 4096u + 2) +
                                                 verificationResultOffset),
                                            Length = 1,
                                            MemoryTypeName = "PRAM"
                                        };

            
            Read(InstrumentHandle, fwdef, dataRange, false);
            
            // The value is taken from the DEBUG_VARIABLES block at dataRange.StartAddress, after
            // Read has filled fwdef's blocks from the instrument.
            return (uint)fwdef.MemoryBlockCollection.CreateOrFind(MemoryTypeID.DEBUG_VARIABLES).Data(dataRange.StartAddress);
        }

        /// <summary>
        /// Because IsRadioCommandSupported reads the RF capabilities, every validated radio command
        /// costs an extra instrument round trip before it is sent. It throws NotSupportedException
        /// naming the command when the check fails.
        /// </summary>
        private void ValidateWirelessCommandSupported(RadioCommand wirelessCommand)
        {
            if (!IsRadioCommandSupported(wirelessCommand))
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "This device does not support the {0} command.", wirelessCommand));
            }
        }
        #endregion

    }
}
