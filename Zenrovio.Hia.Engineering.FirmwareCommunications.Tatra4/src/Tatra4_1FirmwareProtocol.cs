/*
 * Two Tatra4 protocol classes, one built on the wireless base and one on the plain base, decide
 * which commands, status flags and measurements an instrument offers. They also turn abstract PECS
 * commands into the numeric codes and vectors sent to the firmware. UpdateCommandCapability tests
 * capability bits one at a time with CheckCapabilty, collects the matching entries into four new
 * lists and assigns them to the Valid* properties together at its end. GetCommandCode and
 * GetDSPVector are plain switch lookups that the tone methods call to fill control bytes. The send
 * paths first select the instrument's programmer channel, mostly wait for the busy state to clear,
 * and then write control data and trigger execution through base-class helpers, some of them
 * through the shared SSIControlImage buffer.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

using System.Reflection;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    /// <summary>
    /// Protocol for Tatra4 firmware wireless.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra4_1WirelessFirmwareProtocol : Tatra4WirelessFirmwareProtocol
    {
        /// <summary>
        /// Updates the available commands based on instrument capability bits. Called once on first read.
        /// </summary>
        protected override void UpdateCommandCapability()
        {
            // Fresh lists are built on every call, so the result depends only on the current
            // capability bits. Nothing is appended to the lists the Valid* properties held before.
            List<PecsFirmwareCommand> pecsCommandList = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commandList = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> statusList = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurementList = new List<FirmwareMeasurement>();

            // putting since wireless interface does not contain the required status register and without the online property
            // does not return value since it is read from UpperSSIMemoryStatusReg in the outer most if in older firmware blocks
            statusList.Add(FirmwareStatusFlag.BusyStatus);

            // Each capability block below is independent: a set bit adds its entries and a clear
            // bit adds nothing. An instrument reporting no bits therefore ends with only
            // BusyStatus as a status flag, only RealEarMeasurement as a measurement and two empty
            // command lists.
            if (CheckCapabilty(Capabilities.ResetCommand))
            {
                commandList.Add(FirmwareCommand.RebootInstrument);
                pecsCommandList.Add(PecsFirmwareCommand.ResetDSP);
            }

            // GetCommandCode gives all five presets and RefreshActive the same code 10, and
            // GetDSPVector tells them apart. A preset enabled here therefore also needs a case in
            // both switches.
            if (CheckCapabilty(Capabilities.RefreshMemory))
            {
                commandList.Add(FirmwareCommand.RefreshActive);
                commandList.Add(FirmwareCommand.ActivatePreset);
                pecsCommandList.Add(PecsFirmwareCommand.RefreshActive);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset1);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset2);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset3);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset4);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset5);
            }

            // This one bit gates StartTone and both custom tone sequence commands. ToggleSineGen
            // is the PECS command whose code, 11, StartTone puts in its first control byte.
            if (CheckCapabilty(Capabilities.ToggleSine))
            {
                commandList.Add(FirmwareCommand.StartTone);
                commandList.Add(FirmwareCommand.StartCustomToneSequence);
                commandList.Add(FirmwareCommand.StopCustomToneSequence);
                statusList.Add(FirmwareStatusFlag.SineGeneratorStatus);
                pecsCommandList.Add(PecsFirmwareCommand.ToggleSineGen);
            }

            // MuteOutput and EnableOutput are enabled as a pair because they share code 8 and
            // differ only in DSP vector, 0 for mute and 1 for enable.
            if (CheckCapabilty(Capabilities.EnableOutput))
            {
                commandList.Add(FirmwareCommand.MuteOutput);
                statusList.Add(FirmwareStatusFlag.MuteStatus);
                pecsCommandList.Add(PecsFirmwareCommand.MuteOutput);
                pecsCommandList.Add(PecsFirmwareCommand.EnableOutput);
            }

            // Streaming adds entries to three lists at once: two measurements, the
            // RealTimeDataActive status flag and the start, stop and get PECS commands.
            if (CheckCapabilty(Capabilities.RealTimeStreaming))
            {
                measurementList.Add(FirmwareMeasurement.RealTimeData);
                measurementList.Add(FirmwareMeasurement.CorrectedInputLevels);
                statusList.Add(FirmwareStatusFlag.RealTimeDataActive);
                pecsCommandList.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                pecsCommandList.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                pecsCommandList.Add(PecsFirmwareCommand.GetRealTimeData);
            }

            // ToneBurstSequence is the firmware command behind TriggerBurstToneSequence. Two Nlp
            // commands are enabled by the same bit.
            if (CheckCapabilty(Capabilities.PlayIndicator))
            {
                commandList.Add(FirmwareCommand.ToneBurstSequence);
                commandList.Add(FirmwareCommand.GetNlpSpeed);
                commandList.Add(FirmwareCommand.SetNlpLxLevel);
                pecsCommandList.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }

            // BlockVerifyAvailable is only ever set to true here and never cleared, so when the
            // bit is absent the property keeps whatever value it already had.
            if (CheckCapabilty(Capabilities.BlockChecksum))
            {
                this.BlockVerifyAvailable = true;
            }

            // StopDSP and StartDSP share code 6 and are told apart by vectors 0 and 1, so they are
            // enabled together.
            if (CheckCapabilty(Capabilities.DSPEnable))
            {
                pecsCommandList.Add(PecsFirmwareCommand.StopDSP);
                pecsCommandList.Add(PecsFirmwareCommand.StartDSP);
                statusList.Add(FirmwareStatusFlag.DSPEnabled);
            }

            if (CheckCapabilty(Capabilities.CallSubProgram))
            {
                commandList.Add(FirmwareCommand.CallSubProgram);
                pecsCommandList.Add(PecsFirmwareCommand.CallSubProgram);
            }

            // ToggleUIEnable and CmdDisableUserButtonInterface share code 9 and are told apart by
            // DSP vector, 0 and 1 respectively.
            if (CheckCapabilty(Capabilities.EnableFittingSession))
            {
                commandList.Add(FirmwareCommand.EnableUserInterface);
                pecsCommandList.Add(PecsFirmwareCommand.ToggleUIEnable);
                pecsCommandList.Add(PecsFirmwareCommand.CmdDisableUserButtonInterface);
                statusList.Add(FirmwareStatusFlag.UIEnableStatus);
            }

            if (CheckCapabilty(Capabilities.FBCResetSupport))
            {
                commandList.Add(FirmwareCommand.ResetFBCInitialization);
            }

            // One bit enables both the EEPROM block PECS command, code 14, and the RestoreSettings
            // firmware command.
            if (CheckCapabilty(Capabilities.ReadWriteMemory))
            {
                pecsCommandList.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                commandList.Add(FirmwareCommand.RestoreSettings);
            }

            // Data log support adds the StatusMuted flag to the status list, alongside the reset
            // and disable data log commands, codes 19 and 18.
            if (CheckCapabilty(Capabilities.DataLogSupport))
            {
                pecsCommandList.Add(PecsFirmwareCommand.ResetDataLog);
                pecsCommandList.Add(PecsFirmwareCommand.DisableDataLog);
                statusList.Add(FirmwareStatusFlag.StatusMuted);
            }

            if (CheckCapabilty(Capabilities.SelfDiagnostics))
            {
                commandList.Add(FirmwareCommand.SelfDiagnosticsInit);
                pecsCommandList.Add(PecsFirmwareCommand.SelfDiagnosticsInit);
            }

            // Message CRC is switched on for writing and reading together. Like
            // BlockVerifyAvailable, these flags are set but never cleared in this method.
            if (CheckCapabilty(Capabilities.ReadWriteChecksum2))
            {
                this.MessageCRCWriteAvailable = true;
                this.MessageCRCReadAvailable = true;

                int crcMaxAttempts;

                // CRCMaxAttempts is read from the application configuration with invariant
                // culture, so the result does not depend on regional settings. A missing key
                // yields null, and TryParse then returns false, as it does for "3.5" or "abc". "5"
                // and " 5 " both parse to 5, because NumberStyles.Integer allows surrounding white
                // space and a leading sign.
                bool success = Int32.TryParse(ConfigurationManager.AppSettings["CRCMaxAttempts"],
                    NumberStyles.Integer, CultureInfo.InvariantCulture, out crcMaxAttempts);

                // On a failed parse MessageCRCMaxAttempts is left as it was, so the earlier value
                // stays in effect. Any parsed integer is stored as given.
                if (success)
                {
                    this.MessageCRCMaxAttempts = crcMaxAttempts;
                }
            }

            // UpdateBlockReadWriteVersion runs only for the RWBlock2 bit, not for RWBlock3 or
            // RWBlock4, and it runs before the command list is touched.
            if (CheckCapabilty(Capabilities.RWBlock2))
            {
                this.UpdateBlockReadWriteVersion();

                // The Contains check keeps BurnRAMBlock from appearing twice when several RWBlock
                // bits are set. With RWBlock2 and RWBlock4 both set, the list gains BurnRAMBlock
                // once, then ReadWriteBlockVersion2, then ReadWriteBlockVersion4.
                if (!commandList.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commandList.Add(FirmwareCommand.BurnRAMBlock);
                }

                commandList.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }

            // This follows the RWBlock2 pattern without the version update. Each version command
            // is added once its own bit is set, whatever the other bits say.
            if (CheckCapabilty(Capabilities.RWBlock3))
            {
                if (!commandList.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commandList.Add(FirmwareCommand.BurnRAMBlock);
                }

                commandList.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }

            if (CheckCapabilty(Capabilities.RWBlock4))
            {
                if (!commandList.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commandList.Add(FirmwareCommand.BurnRAMBlock);
                }

                commandList.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }

            // RF_Enabled adds only a status flag; no command comes with it.
            if (CheckCapabilty(Capabilities.RFEnable))
            {
                statusList.Add(FirmwareStatusFlag.RF_Enabled);
            }

            // RealEarMeasurement is added whatever the capability bits say, so the measurement
            // list is never empty after this method.
            measurementList.Add(FirmwareMeasurement.RealEarMeasurement);

            // The four properties are replaced only after every bit has been checked, and the
            // earlier lists are dropped rather than merged.
            this.ValidPECSCommands = pecsCommandList;
            this.ValidCommands = commandList;
            this.ValidStatusFlags = statusList;
            this.ValidMeasurements = measurementList;
        }
        /// <summary>
        /// Returns the command code associated to the protocol PECS command
        /// </summary>
        /// <param name="commandType">The protocol PECS command.</param>
        /// <returns>The command code associated to the protocol PECS command.</returns>
        protected override  int GetCommandCode(PecsFirmwareCommand commandType)
        {
            // Commands with no case fall to the default and return 0, so a caller gets 0 rather
            // than an exception for a command this protocol has no code for.
            int CommandCode = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    CommandCode = 3;
                    break;
                case PecsFirmwareCommand.CallSubProgram:
                    CommandCode = 7;
                    break;
                // All presets and RefreshActive share code 10, and the preset number travels in
                // the DSP vector instead. For example, ActivatePreset3 gives code 10 with vector
                // 2.
                case PecsFirmwareCommand.RefreshActive:
                case PecsFirmwareCommand.ActivatePreset1:
                case PecsFirmwareCommand.ActivatePreset2:
                case PecsFirmwareCommand.ActivatePreset3:
                case PecsFirmwareCommand.ActivatePreset4:
                case PecsFirmwareCommand.ActivatePreset5:
                case PecsFirmwareCommand.ActivatePreset6:
                    CommandCode = 10;
                    break;
                case PecsFirmwareCommand.CmdUserButtonPress:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    CommandCode = 12;
                    break;
                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    CommandCode = 15;
                    break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    CommandCode = 16;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                case PecsFirmwareCommand.EnableOutput:
                    CommandCode = 8;
                    break;
                case PecsFirmwareCommand.StopDSP:
                case PecsFirmwareCommand.StartDSP:
                    CommandCode = 6;
                    break;
                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    CommandCode = 14;
                    break;
                case PecsFirmwareCommand.ExitECC:
                    CommandCode = 20;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    CommandCode = 21;
                    break;
                case PecsFirmwareCommand.GetWirelessStatistics:
                    CommandCode = 26;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    CommandCode = 28;
                    break;
                case PecsFirmwareCommand.CmdWriteUserInputs:
                    CommandCode = 29;
                    break;
                // These two share code 9 with CmdUserButtonPress above. Between the two of them,
                // GetDSPVector gives 1 for disabling the button interface and 0 for the toggle.
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                case PecsFirmwareCommand.ToggleUIEnable:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                    CommandCode = 11;
                    break;
                case PecsFirmwareCommand.DisableDataLog:
                    CommandCode = 18;
                    break;
                case PecsFirmwareCommand.ResetDataLog:
                    CommandCode = 19;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    CommandCode = 20;
                    break;
                default:
                    CommandCode = 0;
                    break;
            }

            return CommandCode;
        }

        /// <summary>
        /// Returns the DSP vector for the protocol's PECS mode command.
        /// </summary>
        /// <param name="commandType">The command type, see <see cref="PecsFirmwareCommand"/>.</param>
        /// <returns>The DSP Vector.</returns>
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            // The switch has no default case, so an unlisted command returns this initial 0.
            // Because 0 is also a real vector for several commands, a 0 result does not show
            // whether the command was listed.
            int dspVector = 0;

            switch (commandType)
            {
                // RefreshActive uses 255 where the presets use 0 to 5. Preset n maps to n − 1, so
                // ActivatePreset1 gives 0 and ActivatePreset6 gives 5.
                case PecsFirmwareCommand.RefreshActive:
                    dspVector = 255;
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
                case PecsFirmwareCommand.ActivatePreset5:
                    dspVector = 4;
                    break;
                case PecsFirmwareCommand.ActivatePreset6:
                    dspVector = 5;
                    break;
                // For commands that share a code, the vector acts as the selector: 0 for mute,
                // stop and the cloud operating mode command, and 1 for enable, start and use
                // cloud.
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
                case PecsFirmwareCommand.ChangeEEPROMMemoryBank1:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                    dspVector = 0;
                    break;
                // Vector 1 is the default TriggerBurstToneSequence sends when no sequence argument
                // is given.
                case PecsFirmwareCommand.PulsedSineGen:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                case PecsFirmwareCommand.WriteType2Memory:
                    dspVector = 0;
                    break;
            }

            return dspVector;
        }

        /// <inheritDocs/> 
        public override void EnableSineGenerator(bool turnOn)
        {
            // Callers must use StartTone instead, because this override throws
            // NotSupportedException for either value of turnOn.
            throw new NotSupportedException("EnableSineGenerator not used anymore. StartTone is used instead.");
        }

        /// <inheritDocs /> 
        public override void StartTone(int frequency, int level)
        {
            // The instrument handle's programmer channel is made active before the wait and the
            // write that follow.
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // The code waits for the busy state to clear before the new tone control is written.
            this.WaitForNotBusy();

            // The four bytes are code 11 from ToggleSineGen, the frequency high byte, the
            // frequency low byte and the low byte of the level. For frequency 1000 (0x03E8) and
            // level 300 the bytes are 11, 3, 232 and 44, because masking keeps only the low 8
            // bits. A frequency above 65535 loses its upper bits the same way.
            byte[] toneControl = new byte[]
            {
                (byte)this.GetCommandCode(PecsFirmwareCommand.ToggleSineGen),
                (byte)((frequency >> 8) & 0xFF),
                (byte)(frequency & 0xFF),
                (byte)(level & 0xFF)
            };

            // WriteControlWithExecute writes the four bytes and triggers execution in one call,
            // whereas StartToneSequence writes and then executes in two separate steps.
            this.WriteControlWithExecute(toneControl, 4);
        }

        /// <inheritDocs />
        public override void StopTone()
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // The tone is stopped by sending SSI command 8 directly, not through a GetCommandCode
            // lookup.
            this.SendSSICommand(8);
        }

        /// <inheritDocs />
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            // Code 12 and the default vector 1 both come from the PulsedSineGen entries of the two
            // lookup methods.
            int commandCode = this.GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int dspVector = this.GetDSPVector(PecsFirmwareCommand.PulsedSineGen);

            // A supplied sequenceArgument replaces the default vector outright. Passing 3 sends
            // code 12 with vector 3, and passing null keeps vector 1.
            if (sequenceArgument != null)
                dspVector = sequenceArgument.Value;

            // The code and the vector go out together as a single slave command.
            this.SendSlaveCommand(commandCode, dspVector);
        }

        /// <inheritDocs />
        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            // As in StartTone, the programmer channel is selected before the shared image is
            // touched.
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // The shared SSIControlImage is prepared in place. Slave command 22 and target memory
            // spec 0 are set first, then the tone data lands in the image's general purpose
            // buffer. Later users of SSIControlImage see these values until they overwrite them.
            SSIControlImage.SlaveCommand = 22;
            SSIControlImage.TargetMemorySpec = 0;

            // The cast requires the command data to also implement IToneGenDigitalData. Any other
            // implementation throws InvalidCastException before anything is sent to the
            // instrument, though the two header fields above are already set.
            IToneGenDigitalData digitalData = (IToneGenDigitalData)commandData;

            bool streamFlag = false;
            // GetSSIDataStream returns the bytes and sets streamFlag, which is passed unchanged to
            // WriteControlStructure.
            byte[] dataStream = digitalData.GetSSIDataStream(out streamFlag);
            int dataLength = dataStream.Length;
            // The length written is the control header, plus the data, plus one more byte. With 10
            // data bytes it is SSIControlLength + 11.
            int totalLength = SsiConstants.SSIControlLength + dataLength + 1;

            // The data is copied to offset SSIGeneralPurposeBuffer in the image. If it does not
            // fit between that offset and the end of the image, Buffer.BlockCopy throws
            // ArgumentException.
            Buffer.BlockCopy(dataStream, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, dataLength);

            // Here the busy wait comes after the image is filled but before anything is written to
            // the instrument.
            this.WaitForNotBusy();
            // WriteControlStructure has to run before SendExecuteCommand, so that the execute
            // follows the control structure just written.
            this.WriteControlStructure(SSIControlImage.Image, totalLength, streamFlag);
            this.SendExecuteCommand();
        }

        /// <inheritDocs />
        public override void StopToneSequence()
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // The sequence is stopped by sending command 9 straight through the protocol driver,
            // without an SSI control write.
            this.ProtocolDriver.SendCommand(9);
        }
    }

    /// <summary>
    /// Protocol for Tatra4 firmware.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra4_1FirmwareProtocol : Tatra4FirmwareProtocol
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tatra4_1FirmwareProtocol"/> class.
        /// </summary>
        public Tatra4_1FirmwareProtocol()
        {
            // List of possible commands for support.
            this.ValidPECSCommands = new List<PecsFirmwareCommand>()
            {
                PecsFirmwareCommand.RefreshActive, PecsFirmwareCommand.ActivatePreset1, PecsFirmwareCommand.ActivatePreset2,
                PecsFirmwareCommand.ActivatePreset3, PecsFirmwareCommand.ActivatePreset4, PecsFirmwareCommand.ActivatePreset5,
                PecsFirmwareCommand.ResetDSP, PecsFirmwareCommand.MuteOutput, PecsFirmwareCommand.EnableOutput,
                PecsFirmwareCommand.StartDSP, PecsFirmwareCommand.StopDSP, PecsFirmwareCommand.CmdUserButtonPress,
                PecsFirmwareCommand.CallSubProgram, PecsFirmwareCommand.CmdDisableUserButtonInterface, PecsFirmwareCommand.ToggleUIEnable,
                PecsFirmwareCommand.ToggleSineGen, PecsFirmwareCommand.WriteType2Memory
            };
        }

        /// <inheritDocs/> 
        public override void EnableSineGenerator(bool turnOn)
        {
            // As in the wireless class, callers must use StartTone, and this override throws for
            // either value of turnOn.
            throw new NotSupportedException("EnableSineGenerator not used anymore. StartTone is used instead.");
        }

        /// <inheritDocs /> 
        public override void StartTone(int frequency, int level)
        {
            // Channel selection and then the busy wait come in the same order as in the wireless
            // StartTone.
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            this.WaitForNotBusy();

            // Instead of building a separate array, this method fills the shared SSIControlImage.
            // Code 11 goes into the slave command field, and the frequency and level bytes go into
            // the slots named TargetMemorySpec, TransferLengthHigh and TransferLengthMid, which
            // here carry tone parameters.
            SSIControlImage.SlaveCommand = this.GetCommandCode(PecsFirmwareCommand.ToggleSineGen);
            // With frequency 1000 and level 300, the three slots receive 3, 232 and 44, because
            // each value is shifted and masked to its low 8 bits.
            SSIControlImage.Image[SsiConstants.TargetMemorySpec] = (byte)((frequency >> 8) & 0xFF);
            SSIControlImage.Image[SsiConstants.TransferLengthHigh] = (byte)((frequency & 0xFF));
            SSIControlImage.Image[SsiConstants.TransferLengthMid] = (byte)(level & 0xFF);

            // The image is passed with length 4, matching the four-byte array of the wireless
            // class. Other bytes left in SSIControlImage by earlier calls are not cleared.
            this.WriteControlWithExecute(SSIControlImage.Image, 4);
        }

        /// <inheritDocs />
        public override void StopTone()
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // Stopping sends SSI command 8, the same as in the wireless class.
            this.SendSSICommand(8);
        }

        /// <inheritDocs />
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            // This behaves like the wireless TriggerBurstToneSequence: code 12, with vector 1
            // unless sequenceArgument overrides it.
            int commandCode = this.GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int dspVector = this.GetDSPVector(PecsFirmwareCommand.PulsedSineGen);

            if (sequenceArgument != null)
                dspVector = sequenceArgument.Value;

            this.SendSlaveCommand(commandCode, dspVector);
            
        }

        /// <summary>
        /// Updates the available commands based on instrument capability bits. Called once on first read.
        /// </summary>
        protected override void UpdateCommandCapability()
        {
            // The capability mapping matches the wireless class block for block, so a change to
            // one normally belongs in both. Its result replaces the list set by the constructor.
            List<PecsFirmwareCommand> pecsCommandList = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commandList = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> statusList = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurementList = new List<FirmwareMeasurement>();

            // putting since wireless interface does not contain the required status register and without the online property
            // does not return value since it is read from UpperSSIMemoryStatusReg in the outer most if in older firmware blocks
            statusList.Add(FirmwareStatusFlag.BusyStatus);

            if (CheckCapabilty(Capabilities.ResetCommand))
            {
                commandList.Add(FirmwareCommand.RebootInstrument);
                pecsCommandList.Add(PecsFirmwareCommand.ResetDSP);
            }

            if (CheckCapabilty(Capabilities.RefreshMemory))
            {
                commandList.Add(FirmwareCommand.RefreshActive);
                commandList.Add(FirmwareCommand.ActivatePreset);
                pecsCommandList.Add(PecsFirmwareCommand.RefreshActive);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset1);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset2);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset3);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset4);
                pecsCommandList.Add(PecsFirmwareCommand.ActivatePreset5);
            }

            if (CheckCapabilty(Capabilities.ToggleSine))
            {
                commandList.Add(FirmwareCommand.StartTone);
                commandList.Add(FirmwareCommand.StartCustomToneSequence);
                commandList.Add(FirmwareCommand.StopCustomToneSequence);
                statusList.Add(FirmwareStatusFlag.SineGeneratorStatus);
                pecsCommandList.Add(PecsFirmwareCommand.ToggleSineGen);
            }

            if (CheckCapabilty(Capabilities.EnableOutput))
            {
                commandList.Add(FirmwareCommand.MuteOutput);
                statusList.Add(FirmwareStatusFlag.MuteStatus);
                pecsCommandList.Add(PecsFirmwareCommand.MuteOutput);
                pecsCommandList.Add(PecsFirmwareCommand.EnableOutput);
            }

            if (CheckCapabilty(Capabilities.RealTimeStreaming))
            {
                measurementList.Add(FirmwareMeasurement.RealTimeData);
                measurementList.Add(FirmwareMeasurement.CorrectedInputLevels);
                statusList.Add(FirmwareStatusFlag.RealTimeDataActive);
                pecsCommandList.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                pecsCommandList.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                pecsCommandList.Add(PecsFirmwareCommand.GetRealTimeData);
            }

            if (CheckCapabilty(Capabilities.PlayIndicator))
            {
                commandList.Add(FirmwareCommand.ToneBurstSequence);
                commandList.Add(FirmwareCommand.GetNlpSpeed);
                commandList.Add(FirmwareCommand.SetNlpLxLevel);
                pecsCommandList.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }

            if (CheckCapabilty(Capabilities.BlockChecksum))
            {
                this.BlockVerifyAvailable = true;
            }

            if (CheckCapabilty(Capabilities.DSPEnable))
            {
                pecsCommandList.Add(PecsFirmwareCommand.StopDSP);
                pecsCommandList.Add(PecsFirmwareCommand.StartDSP);
                statusList.Add(FirmwareStatusFlag.DSPEnabled);
            }

            if (CheckCapabilty(Capabilities.CallSubProgram))
            {
                commandList.Add(FirmwareCommand.CallSubProgram);
                pecsCommandList.Add(PecsFirmwareCommand.CallSubProgram);
            }

            if (CheckCapabilty(Capabilities.EnableFittingSession))
            {
                commandList.Add(FirmwareCommand.EnableUserInterface);
                pecsCommandList.Add(PecsFirmwareCommand.ToggleUIEnable);
                pecsCommandList.Add(PecsFirmwareCommand.CmdDisableUserButtonInterface);
                statusList.Add(FirmwareStatusFlag.UIEnableStatus);
            }

            if (CheckCapabilty(Capabilities.FBCResetSupport))
            {
                commandList.Add(FirmwareCommand.ResetFBCInitialization);
            }

            if (CheckCapabilty(Capabilities.ReadWriteMemory))
            {
                pecsCommandList.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                commandList.Add(FirmwareCommand.RestoreSettings);
            }

            if (CheckCapabilty(Capabilities.DataLogSupport))
            {
                pecsCommandList.Add(PecsFirmwareCommand.ResetDataLog);
                pecsCommandList.Add(PecsFirmwareCommand.DisableDataLog);
                statusList.Add(FirmwareStatusFlag.StatusMuted);
            }

            if (CheckCapabilty(Capabilities.SelfDiagnostics))
            {
                commandList.Add(FirmwareCommand.SelfDiagnosticsInit);
                pecsCommandList.Add(PecsFirmwareCommand.SelfDiagnosticsInit);
            }

            if (CheckCapabilty(Capabilities.ReadWriteChecksum2))
            {
                this.MessageCRCWriteAvailable = true;
                this.MessageCRCReadAvailable = true;

                int crcMaxAttempts;

                // The same parse rules apply here: a missing or non-integer CRCMaxAttempts leaves
                // MessageCRCMaxAttempts unchanged.
                bool success = Int32.TryParse(ConfigurationManager.AppSettings["CRCMaxAttempts"],
                    NumberStyles.Integer, CultureInfo.InvariantCulture, out crcMaxAttempts);

                if (success)
                {
                    this.MessageCRCMaxAttempts = crcMaxAttempts;
                }
            }

            if (CheckCapabilty(Capabilities.RWBlock2))
            {
                this.UpdateBlockReadWriteVersion();

                // BurnRAMBlock is listed at most once, however many of the three RWBlock bits are
                // set.
                if (!commandList.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commandList.Add(FirmwareCommand.BurnRAMBlock);
                }

                commandList.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }

            if (CheckCapabilty(Capabilities.RWBlock3))
            {
                if (!commandList.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commandList.Add(FirmwareCommand.BurnRAMBlock);
                }

                commandList.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }

            if (CheckCapabilty(Capabilities.RWBlock4))
            {
                if (!commandList.Contains(FirmwareCommand.BurnRAMBlock))
                {
                    commandList.Add(FirmwareCommand.BurnRAMBlock);
                }

                commandList.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }

            if (CheckCapabilty(Capabilities.RFEnable))
            {
                statusList.Add(FirmwareStatusFlag.RF_Enabled);
            }

            // RealEarMeasurement is added regardless of the capability bits.
            measurementList.Add(FirmwareMeasurement.RealEarMeasurement);

            // This replaces the constructor's ValidPECSCommands list. Entries such as
            // CmdUserButtonPress and WriteType2Memory, which no capability bit adds, are no longer
            // listed once this runs.
            this.ValidPECSCommands = pecsCommandList;
            this.ValidCommands = commandList;
            this.ValidStatusFlags = statusList;
            this.ValidMeasurements = measurementList;
        }

        /// <summary>
        /// Returns the command code associated to the protocol PECS command
        /// </summary>
        /// <param name="commandType">The protocol PECS command.</param>
        /// <returns>The command code associated to the protocol PECS command.</returns>
        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            // This is the same table as the wireless GetCommandCode, and an unlisted command
            // likewise returns 0.
            int CommandCode = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    CommandCode = 3;
                    break;
                case PecsFirmwareCommand.CallSubProgram:
                    CommandCode = 7;
                    break;
                case PecsFirmwareCommand.RefreshActive:
                case PecsFirmwareCommand.ActivatePreset1:
                case PecsFirmwareCommand.ActivatePreset2:
                case PecsFirmwareCommand.ActivatePreset3:
                case PecsFirmwareCommand.ActivatePreset4:
                case PecsFirmwareCommand.ActivatePreset5:
                case PecsFirmwareCommand.ActivatePreset6:
                    CommandCode = 10;
                    break;
                case PecsFirmwareCommand.CmdUserButtonPress:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.PulsedSineGen:
                    CommandCode = 12;
                    break;
                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    CommandCode = 15;
                    break;
                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    CommandCode = 16;
                    break;
                case PecsFirmwareCommand.MuteOutput:
                case PecsFirmwareCommand.EnableOutput:
                    CommandCode = 8;
                    break;
                case PecsFirmwareCommand.StopDSP:
                case PecsFirmwareCommand.StartDSP:
                    CommandCode = 6;
                    break;
                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    CommandCode = 14;
                    break;
                case PecsFirmwareCommand.ExitECC:
                    CommandCode = 20;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    CommandCode = 21;
                    break;
                case PecsFirmwareCommand.GetWirelessStatistics:
                    CommandCode = 26;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    CommandCode = 28;
                    break;
                case PecsFirmwareCommand.CmdWriteUserInputs:
                    CommandCode = 29;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                case PecsFirmwareCommand.ToggleUIEnable:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.ToggleSineGen:
                    CommandCode = 11;
                    break;
                case PecsFirmwareCommand.DisableDataLog:
                    CommandCode = 18;
                    break;
                case PecsFirmwareCommand.ResetDataLog:
                    CommandCode = 19;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    CommandCode = 20;
                    break;
                default:
                    CommandCode = 0;
                    break;
            }

            return CommandCode;
        }

        /// <summary>
        /// Returns the DSP vector for the protocol's PECS mode command.
        /// </summary>
        /// <param name="commandType">The command type, see <see cref="PecsFirmwareCommand"/>.</param>
        /// <returns>The DSP Vector.</returns>
        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            // This matches the wireless table except that ToggleSineGen and WriteType2Memory have
            // no case. They keep the initial 0, which is the value the wireless class gives them
            // explicitly.
            int dspVector = 0;

            switch (commandType)
            {
                // RefreshActive uses 255, and ActivatePreset1 to ActivatePreset6 use 0 to 5, all
                // sent with code 10.
                case PecsFirmwareCommand.RefreshActive:
                    dspVector = 255;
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
                case PecsFirmwareCommand.ActivatePreset5:
                    dspVector = 4;
                    break;
                case PecsFirmwareCommand.ActivatePreset6:
                    dspVector = 5;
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
                case PecsFirmwareCommand.ChangeEEPROMMemoryBank1:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.CmdSetCloudClientOperatingMode:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.CmdUseCloud:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.CmdDisableUserButtonInterface:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ToggleUIEnable:
                    dspVector = 0;
                    break;
                // PulsedSineGen's vector 1 is the default burst sequence argument.
                case PecsFirmwareCommand.PulsedSineGen:
                    dspVector = 1;
                    break;
            }

            return dspVector;
        }
    }
}
