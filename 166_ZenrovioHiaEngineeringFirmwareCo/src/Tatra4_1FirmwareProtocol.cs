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
            // Runs only when the capability bits are read. The four lists are built fresh and
            // assigned at the end, so anything not added below is dropped from what the instrument
            // offers. The one exception is the level-limit flag, which is always present.
            List<PecsFirmwareCommand> pecsCommandList = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commandList = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> statusList = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurementList = new List<FirmwareMeasurement>();

            // putting since wireless interface does not contain the required status register and without the online property
            // does not return value since it is read from UpperSSIMemoryStatusReg in the outer most if in older firmware blocks
            statusList.Add(FirmwareStatusFlag.LevelLimitDetected);

            // Each capability block adds its commands, flags and measurements on its own. A block
            // never removes what an earlier block added, so the order of the blocks only matters
            // for the shared GetVersion entry.
            if (CheckCapabilty(Capabilities.CapMicrophoneControl))
            {
                commandList.Add(FirmwareCommand.LoadAA);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMicrophoneState);
            }

            // Only banks 1 to 6 are offered here. GetCommandCode and GetDSPVector also map
            // ChangeMemoryBank7, but it never appears in this list.
            if (CheckCapabilty(Capabilities.Cap2DSPControl))
            {
                commandList.Add(FirmwareCommand.SelectActiveSet);
                commandList.Add(FirmwareCommand.DisableQuietMemory);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank1);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank2);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank3);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank4);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank5);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank6);
            }

            // StartTone, StartToneSequence and StopToneSequence are exposed only with this bit.
            // ToneBusy is the status flag that reports a running tone.
            if (CheckCapabilty(Capabilities.CapPECSTone))
            {
                commandList.Add(FirmwareCommand.StartTone);
                commandList.Add(FirmwareCommand.StartToneSequence);
                commandList.Add(FirmwareCommand.StopToneSequence);
                statusList.Add(FirmwareStatusFlag.ToneBusy);
                pecsCommandList.Add(PecsFirmwareCommand.StartFrequencyTone);
            }

            if (CheckCapabilty(Capabilities.CapFeedbackCancellation))
            {
                commandList.Add(FirmwareCommand.SetSubband);
                statusList.Add(FirmwareStatusFlag.Slow);
                pecsCommandList.Add(PecsFirmwareCommand.FeedbackCancellationOff);
                pecsCommandList.Add(PecsFirmwareCommand.FeedbackCancellationOn);
            }

            // Level and peak level are the only measurements that depend on a capability bit.
            // Temperature is added unconditionally at the end.
            if (CheckCapabilty(Capabilities.CapLevelMeasurement))
            {
                measurementList.Add(FirmwareMeasurement.Level);
                measurementList.Add(FirmwareMeasurement.PeakLevel);
                statusList.Add(FirmwareStatusFlag.LevelSample);
                pecsCommandList.Add(PecsFirmwareCommand.StartLevelMeasurement);
                pecsCommandList.Add(PecsFirmwareCommand.GetLevelMeasurement);
                pecsCommandList.Add(PecsFirmwareCommand.ResetPeakLevelMeasurement);
            }

            if (CheckCapabilty(Capabilities.CapSetNLPSpeed))
            {
                commandList.Add(FirmwareCommand.SetNlpSpeed);
                commandList.Add(FirmwareCommand.GetNlpSpeed);
                commandList.Add(FirmwareCommand.SetNlpLxLevel);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeNlpSpeed);
            }

            // This bit adds no command. It only enables block verification on this protocol.
            if (CheckCapabilty(Capabilities.CapPhysicalWrite))
            {
                this.BlockVerifyAvailable = true;
            }

            if (CheckCapabilty(Capabilities.CapCleanUpFlags))
            {
                pecsCommandList.Add(PecsFirmwareCommand.CleanPhysicalMemoryFlags);
                pecsCommandList.Add(PecsFirmwareCommand.CleanFirmwareMemoryFlags);
                statusList.Add(FirmwareStatusFlag.VirtualFlagsCleaned);
            }

            if (CheckCapabilty(Capabilities.CapSMIO))
            {
                commandList.Add(FirmwareCommand.GLoadSMIO);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemorySMIO);
            }

            if (CheckCapabilty(Capabilities.CapAudioTransducerSwitch))
            {
                commandList.Add(FirmwareCommand.ToggleAudioTransducer);
                pecsCommandList.Add(PecsFirmwareCommand.AudioTransducerSwitchOff);
                pecsCommandList.Add(PecsFirmwareCommand.AudioTransducerSwitchOn);
                statusList.Add(FirmwareStatusFlag.AudioTransducerSwitched);
            }

            if (CheckCapabilty(Capabilities.CapFileEditor))
            {
                commandList.Add(FirmwareCommand.SetMicState);
            }

            if (CheckCapabilty(Capabilities.CapRitoneGateControl))
            {
                pecsCommandList.Add(PecsFirmwareCommand.MemoryWriteRITWindow);
                commandList.Add(FirmwareCommand.ReadWindow);
            }

            if (CheckCapabilty(Capabilities.CapWenvOffOn))
            {
                pecsCommandList.Add(PecsFirmwareCommand.WriteEnvelopeDisable);
                pecsCommandList.Add(PecsFirmwareCommand.WriteEnvelopeEnable);
                statusList.Add(FirmwareStatusFlag.WenvMode);
            }

            if (CheckCapabilty(Capabilities.CapClockTrimControl))
            {
                commandList.Add(FirmwareCommand.EnableClockTrim);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeClockState);
            }

            // When the CRCMaxAttempts setting is missing or not an integer, TryParse fails and
            // MessageCRCMaxAttempts keeps its inherited value. A parsed value is used as is,
            // including zero or a negative number, because no range check is made.
            if (CheckCapabilty(Capabilities.CapMessageCRCWrite))
            {
                this.MessageCRCWriteAvailable = true;
                this.MessageCRCReadAvailable = true;

                int crcMaxAttempts;

                // The invariant culture makes parsing independent of the machine's regional
                // settings. For example, "3" gives 3 attempts.
                bool success = Int32.TryParse(ConfigurationManager.AppSettings["CRCMaxAttempts"],
                    NumberStyles.Integer, CultureInfo.InvariantCulture, out crcMaxAttempts);

                if (success)
                {
                    this.MessageCRCMaxAttempts = crcMaxAttempts;
                }
            }

            // The block read/write version is updated before the commands that depend on it are
            // exposed.
            if (CheckCapabilty(Capabilities.CapBlockReadWrite))
            {
                this.UpdateBlockReadWriteVersion();

                // GetVersion can be added by three capability blocks: this one, AEC and EDC. The
                // Contains check keeps it in the list only once when more than one of these bits
                // is set.
                if (!commandList.Contains(FirmwareCommand.GetVersion))
                {
                    commandList.Add(FirmwareCommand.GetVersion);
                }

                commandList.Add(FirmwareCommand.ReadBlock);
            }

            if (CheckCapabilty(Capabilities.CapAEC))
            {
                if (!commandList.Contains(FirmwareCommand.GetVersion))
                {
                    commandList.Add(FirmwareCommand.GetVersion);
                }

                commandList.Add(FirmwareCommand.ConfigureAEC);
            }

            if (CheckCapabilty(Capabilities.CapEDC))
            {
                if (!commandList.Contains(FirmwareCommand.GetVersion))
                {
                    commandList.Add(FirmwareCommand.GetVersion);
                }

                commandList.Add(FirmwareCommand.ConfigureEDC);
            }

            if (CheckCapabilty(Capabilities.CapPowerSave))
            {
                statusList.Add(FirmwareStatusFlag.LowPowerState);
            }

            // Temperature is offered whatever the capability bits are.
            measurementList.Add(FirmwareMeasurement.Temperature);

            // The lists replace the previous ones as a whole, not merged with them.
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
            // Several PECS commands share one firmware code and are told apart only by the DSP
            // vector from GetDSPVector. For example, FeedbackCancellationOff and
            // FeedbackCancellationOn both send 8, with vector 0 or 1.
            int CommandCode = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.ChangeMicrophoneState:
                    CommandCode = 3;
                    break;
                case PecsFirmwareCommand.ChangeMemorySMIO:
                    CommandCode = 7;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank1:
                case PecsFirmwareCommand.ChangeMemoryBank2:
                case PecsFirmwareCommand.ChangeMemoryBank3:
                case PecsFirmwareCommand.ChangeMemoryBank4:
                case PecsFirmwareCommand.ChangeMemoryBank5:
                // All memory banks send code 10. The bank is selected only through the DSP vector.
                case PecsFirmwareCommand.ChangeMemoryBank6:
                case PecsFirmwareCommand.ChangeMemoryBank7:
                    CommandCode = 10;
                    break;
                case PecsFirmwareCommand.ChangeAudioTransducerSwitch:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.Go2:
                    CommandCode = 12;
                    break;
                case PecsFirmwareCommand.StartLevelMeasurement:
                    CommandCode = 15;
                    break;
                case PecsFirmwareCommand.GetLevelMeasurement:
                    CommandCode = 16;
                    break;
                case PecsFirmwareCommand.FeedbackCancellationOff:
                case PecsFirmwareCommand.FeedbackCancellationOn:
                    CommandCode = 8;
                    break;
                case PecsFirmwareCommand.CleanPhysicalMemoryFlags:
                case PecsFirmwareCommand.CleanFirmwareMemoryFlags:
                    CommandCode = 6;
                    break;
                case PecsFirmwareCommand.MemoryWriteRITWindow:
                    CommandCode = 14;
                    break;
                // ExitECC and ChangeClockState both map to 20. The firmware can only tell them
                // apart by context.
                case PecsFirmwareCommand.ExitECC:
                    CommandCode = 20;
                    break;
                case PecsFirmwareCommand.BulkEraseEEPROM:
                    CommandCode = 21;
                    break;
                case PecsFirmwareCommand.WriteECCLockSignature:
                    CommandCode = 26;
                    break;
                case PecsFirmwareCommand.ReadLockSignature:
                case PecsFirmwareCommand.ReadECCLockBits:
                    CommandCode = 28;
                    break;
                case PecsFirmwareCommand.GetSoftwareVersion:
                    CommandCode = 29;
                    break;
                // These share code 9 with ChangeAudioTransducerSwitch. The DSP vector gives the on
                // or off state.
                case PecsFirmwareCommand.AudioTransducerSwitchOn:
                case PecsFirmwareCommand.AudioTransducerSwitchOff:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.StartFrequencyTone:
                    CommandCode = 11;
                    break;
                case PecsFirmwareCommand.WriteEnvelopeEnable:
                    CommandCode = 18;
                    break;
                case PecsFirmwareCommand.WriteEnvelopeDisable:
                    CommandCode = 19;
                    break;
                case PecsFirmwareCommand.ChangeClockState:
                    CommandCode = 20;
                    break;
                // Any command not listed maps to 0. Callers get no exception for an unmapped
                // command.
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
            // Commands that are not listed get vector 0, the same value as several explicit cases.
            int dspVector = 0;

            switch (commandType)
            {
                // Bank 1 uses 255, while banks 2 to 7 use 0 to 5. This means bank n is sent as n -
                // 2, and bank 1 is the special value.
                case PecsFirmwareCommand.ChangeMemoryBank1:
                    dspVector = 255;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank2:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank3:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank4:
                    dspVector = 2;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank5:
                    dspVector = 3;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank6:
                    dspVector = 4;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank7:
                    dspVector = 5;
                    break;
                case PecsFirmwareCommand.FeedbackCancellationOff:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.FeedbackCancellationOn:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.CleanPhysicalMemoryFlags:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.CleanFirmwareMemoryFlags:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ChangeEEPROMMemoryBank1:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ReadECCLockBits:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.ReadLockSignature:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.AudioTransducerSwitchOn:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.AudioTransducerSwitchOff:
                    dspVector = 0;
                    break;
                // Go2 defaults to 1. TriggerBurstToneSequence replaces this default whenever a
                // sequence argument is given.
                case PecsFirmwareCommand.Go2:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.StartFrequencyTone:
                case PecsFirmwareCommand.WriteType2Memory:
                    dspVector = 0;
                    break;
            }

            return dspVector;
        }

        /// <inheritDocs/> 
        public override void EnableSineGenerator(bool turnOn)
        {
            // This method always throws. Tones must go through StartTone.
            throw new NotSupportedException("EnableSineGenerator not used anymore. StartTone is used instead.");
        }

        /// <inheritDocs /> 
        public override void StartTone(int frequency, int level)
        {
            // The programmer channel must be selected before the busy wait and the write, because
            // both go through the active channel.
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            this.WaitForNotBusy();

            // The tone control is four bytes: the command code, then the frequency high byte and
            // low byte, then the level. Only the low 16 bits of the frequency and the low 8 bits
            // of the level are kept. For example, frequency 1000 (0x03E8) gives bytes 0x03 and
            // 0xE8, and level 300 is sent as 44.
            byte[] toneControl = new byte[]
            {
                (byte)this.GetCommandCode(PecsFirmwareCommand.StartFrequencyTone),
                (byte)((frequency >> 8) & 0xFF),
                (byte)(frequency & 0xFF),
                (byte)(level & 0xFF)
            };

            // The length of 4 must match the array built above.
            this.WriteControlWithExecute(toneControl, 4);
        }

        /// <inheritDocs />
        public override void StopTone()
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // This stops the tone with SSI command 8, a code used directly rather than taken from
            // GetCommandCode.
            this.SendSSICommand(8);
        }

        /// <inheritDocs />
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            // The type argument is not used. Only the Go2 code and vector, or the given argument,
            // are sent.
            int commandCode = this.GetCommandCode(PecsFirmwareCommand.Go2);
            int dspVector = this.GetDSPVector(PecsFirmwareCommand.Go2);

            // A supplied argument replaces the default Go2 vector of 1, whatever its value.
            if (sequenceArgument != null)
                dspVector = sequenceArgument.Value;

            this.SendSlaveCommand(commandCode, dspVector);
        }

        /// <inheritDocs />
        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // Slave command 22 is written directly into the shared control image. It is not taken
            // from GetCommandCode.
            SSIControlImage.SlaveCommand = 22;
            SSIControlImage.TargetMemorySpec = 0;

            // The cast throws InvalidCastException unless the command data implements
            // IToneGenDigitalData.
            IToneGenDigitalData digitalData = (IToneGenDigitalData)commandData;

            bool streamFlag = false;
            // The stream is copied into the general-purpose buffer of the control image. It must
            // fit within the image after that offset, or BlockCopy throws.
            byte[] dataStream = digitalData.GetSSIDataStream(out streamFlag);
            int dataLength = dataStream.Length;
            // The total length is the control header, plus the data, plus one extra byte. For
            // example, 10 data bytes give SSIControlLength + 11.
            int totalLength = SsiConstants.SSIControlLength + dataLength + 1;

            Buffer.BlockCopy(dataStream, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, dataLength);

            // The control image is filled before the wait, and it is only written once the
            // instrument is no longer busy.
            this.WaitForNotBusy();
            this.WriteControlStructure(SSIControlImage.Image, totalLength, streamFlag);
            this.SendExecuteCommand();
        }

        /// <inheritDocs />
        public override void StopToneSequence()
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // This stops the sequence with driver command 9, sent straight through the protocol
            // driver rather than through the SSI command path that StopTone uses.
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
                PecsFirmwareCommand.ChangeMemoryBank1, PecsFirmwareCommand.ChangeMemoryBank2, PecsFirmwareCommand.ChangeMemoryBank3,
                PecsFirmwareCommand.ChangeMemoryBank4, PecsFirmwareCommand.ChangeMemoryBank5, PecsFirmwareCommand.ChangeMemoryBank6,
                PecsFirmwareCommand.ChangeMicrophoneState, PecsFirmwareCommand.FeedbackCancellationOff, PecsFirmwareCommand.FeedbackCancellationOn,
                PecsFirmwareCommand.CleanFirmwareMemoryFlags, PecsFirmwareCommand.CleanPhysicalMemoryFlags, PecsFirmwareCommand.ChangeAudioTransducerSwitch,
                PecsFirmwareCommand.ChangeMemorySMIO, PecsFirmwareCommand.AudioTransducerSwitchOn, PecsFirmwareCommand.AudioTransducerSwitchOff,
                PecsFirmwareCommand.StartFrequencyTone, PecsFirmwareCommand.WriteType2Memory
            };
        }

        /// <inheritDocs/> 
        public override void EnableSineGenerator(bool turnOn)
        {
            // This method always throws. Tones must go through StartTone.
            throw new NotSupportedException("EnableSineGenerator not used anymore. StartTone is used instead.");
        }

        /// <inheritDocs /> 
        public override void StartTone(int frequency, int level)
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            this.WaitForNotBusy();

            // The same four values as the wireless StartTone, but here they are placed in the
            // shared control image at its named offsets instead of in a separate array. The
            // frequency high byte goes in the TargetMemorySpec slot, the low byte in
            // TransferLengthHigh and the level in TransferLengthMid.
            SSIControlImage.SlaveCommand = this.GetCommandCode(PecsFirmwareCommand.StartFrequencyTone);
            SSIControlImage.Image[SsiConstants.TargetMemorySpec] = (byte)((frequency >> 8) & 0xFF);
            SSIControlImage.Image[SsiConstants.TransferLengthHigh] = (byte)((frequency & 0xFF));
            SSIControlImage.Image[SsiConstants.TransferLengthMid] = (byte)(level & 0xFF);

            // Only the first 4 bytes of the image are written, so the slots set above must lie
            // within them.
            this.WriteControlWithExecute(SSIControlImage.Image, 4);
        }

        /// <inheritDocs />
        public override void StopTone()
        {
            Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            // This stops the tone with SSI command 8, a code used directly rather than taken from
            // GetCommandCode.
            this.SendSSICommand(8);
        }

        /// <inheritDocs />
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            // The type argument is not used. Only the Go2 code and vector, or the given argument,
            // are sent.
            int commandCode = this.GetCommandCode(PecsFirmwareCommand.Go2);
            int dspVector = this.GetDSPVector(PecsFirmwareCommand.Go2);

            if (sequenceArgument != null)
                dspVector = sequenceArgument.Value;

            this.SendSlaveCommand(commandCode, dspVector);
            
        }

        /// <summary>
        /// Updates the available commands based on instrument capability bits. Called once on first read.
        /// </summary>
        protected override void UpdateCommandCapability()
        {
            // Called when the capability bits are read. The lists set by the constructor are
            // replaced entirely, so only the commands whose capability bits are set stay
            // available.
            List<PecsFirmwareCommand> pecsCommandList = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> commandList = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> statusList = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> measurementList = new List<FirmwareMeasurement>();

            // putting since wireless interface does not contain the required status register and without the online property
            // does not return value since it is read from UpperSSIMemoryStatusReg in the outer most if in older firmware blocks
            statusList.Add(FirmwareStatusFlag.LevelLimitDetected);

            if (CheckCapabilty(Capabilities.CapMicrophoneControl))
            {
                commandList.Add(FirmwareCommand.LoadAA);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMicrophoneState);
            }

            if (CheckCapabilty(Capabilities.Cap2DSPControl))
            {
                commandList.Add(FirmwareCommand.SelectActiveSet);
                commandList.Add(FirmwareCommand.DisableQuietMemory);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank1);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank2);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank3);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank4);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank5);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemoryBank6);
            }

            if (CheckCapabilty(Capabilities.CapPECSTone))
            {
                commandList.Add(FirmwareCommand.StartTone);
                commandList.Add(FirmwareCommand.StartToneSequence);
                commandList.Add(FirmwareCommand.StopToneSequence);
                statusList.Add(FirmwareStatusFlag.ToneBusy);
                pecsCommandList.Add(PecsFirmwareCommand.StartFrequencyTone);
            }

            if (CheckCapabilty(Capabilities.CapFeedbackCancellation))
            {
                commandList.Add(FirmwareCommand.SetSubband);
                statusList.Add(FirmwareStatusFlag.Slow);
                pecsCommandList.Add(PecsFirmwareCommand.FeedbackCancellationOff);
                pecsCommandList.Add(PecsFirmwareCommand.FeedbackCancellationOn);
            }

            if (CheckCapabilty(Capabilities.CapLevelMeasurement))
            {
                measurementList.Add(FirmwareMeasurement.Level);
                measurementList.Add(FirmwareMeasurement.PeakLevel);
                statusList.Add(FirmwareStatusFlag.LevelSample);
                pecsCommandList.Add(PecsFirmwareCommand.StartLevelMeasurement);
                pecsCommandList.Add(PecsFirmwareCommand.GetLevelMeasurement);
                pecsCommandList.Add(PecsFirmwareCommand.ResetPeakLevelMeasurement);
            }

            if (CheckCapabilty(Capabilities.CapSetNLPSpeed))
            {
                commandList.Add(FirmwareCommand.SetNlpSpeed);
                commandList.Add(FirmwareCommand.GetNlpSpeed);
                commandList.Add(FirmwareCommand.SetNlpLxLevel);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeNlpSpeed);
            }

            if (CheckCapabilty(Capabilities.CapPhysicalWrite))
            {
                this.BlockVerifyAvailable = true;
            }

            if (CheckCapabilty(Capabilities.CapCleanUpFlags))
            {
                pecsCommandList.Add(PecsFirmwareCommand.CleanPhysicalMemoryFlags);
                pecsCommandList.Add(PecsFirmwareCommand.CleanFirmwareMemoryFlags);
                statusList.Add(FirmwareStatusFlag.VirtualFlagsCleaned);
            }

            if (CheckCapabilty(Capabilities.CapSMIO))
            {
                commandList.Add(FirmwareCommand.GLoadSMIO);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeMemorySMIO);
            }

            if (CheckCapabilty(Capabilities.CapAudioTransducerSwitch))
            {
                commandList.Add(FirmwareCommand.ToggleAudioTransducer);
                pecsCommandList.Add(PecsFirmwareCommand.AudioTransducerSwitchOff);
                pecsCommandList.Add(PecsFirmwareCommand.AudioTransducerSwitchOn);
                statusList.Add(FirmwareStatusFlag.AudioTransducerSwitched);
            }

            if (CheckCapabilty(Capabilities.CapFileEditor))
            {
                commandList.Add(FirmwareCommand.SetMicState);
            }

            if (CheckCapabilty(Capabilities.CapRitoneGateControl))
            {
                pecsCommandList.Add(PecsFirmwareCommand.MemoryWriteRITWindow);
                commandList.Add(FirmwareCommand.ReadWindow);
            }

            if (CheckCapabilty(Capabilities.CapWenvOffOn))
            {
                pecsCommandList.Add(PecsFirmwareCommand.WriteEnvelopeDisable);
                pecsCommandList.Add(PecsFirmwareCommand.WriteEnvelopeEnable);
                statusList.Add(FirmwareStatusFlag.WenvMode);
            }

            if (CheckCapabilty(Capabilities.CapClockTrimControl))
            {
                commandList.Add(FirmwareCommand.EnableClockTrim);
                pecsCommandList.Add(PecsFirmwareCommand.ChangeClockState);
            }

            if (CheckCapabilty(Capabilities.CapMessageCRCWrite))
            {
                this.MessageCRCWriteAvailable = true;
                this.MessageCRCReadAvailable = true;

                int crcMaxAttempts;

                bool success = Int32.TryParse(ConfigurationManager.AppSettings["CRCMaxAttempts"],
                    NumberStyles.Integer, CultureInfo.InvariantCulture, out crcMaxAttempts);

                if (success)
                {
                    this.MessageCRCMaxAttempts = crcMaxAttempts;
                }
            }

            // The block read/write version is updated before ReadBlock is exposed.
            if (CheckCapabilty(Capabilities.CapBlockReadWrite))
            {
                this.UpdateBlockReadWriteVersion();

                // GetVersion is shared with the AEC and EDC blocks. The Contains check keeps it in
                // the list only once.
                if (!commandList.Contains(FirmwareCommand.GetVersion))
                {
                    commandList.Add(FirmwareCommand.GetVersion);
                }

                commandList.Add(FirmwareCommand.ReadBlock);
            }

            if (CheckCapabilty(Capabilities.CapAEC))
            {
                if (!commandList.Contains(FirmwareCommand.GetVersion))
                {
                    commandList.Add(FirmwareCommand.GetVersion);
                }

                commandList.Add(FirmwareCommand.ConfigureAEC);
            }

            if (CheckCapabilty(Capabilities.CapEDC))
            {
                if (!commandList.Contains(FirmwareCommand.GetVersion))
                {
                    commandList.Add(FirmwareCommand.GetVersion);
                }

                commandList.Add(FirmwareCommand.ConfigureEDC);
            }

            if (CheckCapabilty(Capabilities.CapPowerSave))
            {
                statusList.Add(FirmwareStatusFlag.LowPowerState);
            }

            measurementList.Add(FirmwareMeasurement.Temperature);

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
            // Several commands share one firmware code and are told apart only by the DSP vector
            // from GetDSPVector.
            int CommandCode = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.ChangeMicrophoneState:
                    CommandCode = 3;
                    break;
                case PecsFirmwareCommand.ChangeMemorySMIO:
                    CommandCode = 7;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank1:
                case PecsFirmwareCommand.ChangeMemoryBank2:
                case PecsFirmwareCommand.ChangeMemoryBank3:
                case PecsFirmwareCommand.ChangeMemoryBank4:
                case PecsFirmwareCommand.ChangeMemoryBank5:
                case PecsFirmwareCommand.ChangeMemoryBank6:
                case PecsFirmwareCommand.ChangeMemoryBank7:
                    CommandCode = 10;
                    break;
                case PecsFirmwareCommand.ChangeAudioTransducerSwitch:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.Go2:
                    CommandCode = 12;
                    break;
                case PecsFirmwareCommand.StartLevelMeasurement:
                    CommandCode = 15;
                    break;
                case PecsFirmwareCommand.GetLevelMeasurement:
                    CommandCode = 16;
                    break;
                case PecsFirmwareCommand.FeedbackCancellationOff:
                case PecsFirmwareCommand.FeedbackCancellationOn:
                    CommandCode = 8;
                    break;
                case PecsFirmwareCommand.CleanPhysicalMemoryFlags:
                case PecsFirmwareCommand.CleanFirmwareMemoryFlags:
                    CommandCode = 6;
                    break;
                case PecsFirmwareCommand.MemoryWriteRITWindow:
                    CommandCode = 14;
                    break;
                // ExitECC and ChangeClockState both map to 20.
                case PecsFirmwareCommand.ExitECC:
                    CommandCode = 20;
                    break;
                case PecsFirmwareCommand.BulkEraseEEPROM:
                    CommandCode = 21;
                    break;
                case PecsFirmwareCommand.WriteECCLockSignature:
                    CommandCode = 26;
                    break;
                case PecsFirmwareCommand.ReadLockSignature:
                case PecsFirmwareCommand.ReadECCLockBits:
                    CommandCode = 28;
                    break;
                case PecsFirmwareCommand.GetSoftwareVersion:
                    CommandCode = 29;
                    break;
                case PecsFirmwareCommand.AudioTransducerSwitchOn:
                case PecsFirmwareCommand.AudioTransducerSwitchOff:
                    CommandCode = 9;
                    break;
                case PecsFirmwareCommand.StartFrequencyTone:
                    CommandCode = 11;
                    break;
                case PecsFirmwareCommand.WriteEnvelopeEnable:
                    CommandCode = 18;
                    break;
                case PecsFirmwareCommand.WriteEnvelopeDisable:
                    CommandCode = 19;
                    break;
                case PecsFirmwareCommand.ChangeClockState:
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
            int dspVector = 0;

            switch (commandType)
            {
                // Bank 1 uses 255, while banks 2 to 7 use 0 to 5. StartFrequencyTone,
                // WriteType2Memory and any command not listed fall through to 0.
                case PecsFirmwareCommand.ChangeMemoryBank1:
                    dspVector = 255;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank2:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank3:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank4:
                    dspVector = 2;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank5:
                    dspVector = 3;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank6:
                    dspVector = 4;
                    break;
                case PecsFirmwareCommand.ChangeMemoryBank7:
                    dspVector = 5;
                    break;
                case PecsFirmwareCommand.FeedbackCancellationOff:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.FeedbackCancellationOn:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.CleanPhysicalMemoryFlags:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.CleanFirmwareMemoryFlags:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ChangeEEPROMMemoryBank1:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.ReadECCLockBits:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.ReadLockSignature:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.AudioTransducerSwitchOn:
                    dspVector = 1;
                    break;
                case PecsFirmwareCommand.AudioTransducerSwitchOff:
                    dspVector = 0;
                    break;
                case PecsFirmwareCommand.Go2:
                    dspVector = 1;
                    break;
            }

            return dspVector;
        }
    }
}
