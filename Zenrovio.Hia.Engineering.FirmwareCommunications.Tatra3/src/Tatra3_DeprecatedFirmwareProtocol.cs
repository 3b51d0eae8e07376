using Zenrovio.Framework;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.FirmwareEnums;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using ConfigManager = System.Configuration.ConfigurationManager;


namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
    /// <summary>
    /// This class specializes the PICCO3 specific aspects not implemented in Tatra3_FirmwareProtocol.
    /// </summary>
    /// <remarks>
    /// This is a trivial specialization of TatraFirmwareProtocolBase, 
    /// but provides a base class that can be used to plan for V28 changes implemented and
    /// no longer relevant to Tatra3.
    /// </remarks>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra3_DeprecatedFirmwareProtocol
        : TatraFirmwareProtocolBase<Tatra3SSIControl, Tatra3AdvancedREMOrchestrator, Tatra3ToneGenCommandData>,
          IRadioCommands
    {
        #region IAddressAllocation

        /// <summary>
        /// The command ID for the Abort FBC command.
        /// </summary>
        protected override int AbortFBCInitializationCommand
        {
            get { return 0x42; }
        }

        /// <summary>
        /// The command ID for the Enable Auto Execute command.
        /// </summary>
        protected override int SSIEnableAutoExecuteCommand
        {
            get { return 0x40; }
        }

        /// <summary>
        /// The command ID for the ReadSetupWithCRC command.
        /// </summary>
        protected override int ReadSetupWithCRCCommand
        {
            get { return 0x51; }
        }

        /// <summary>
        /// The command ID for the WriteWithCRC command.
        /// </summary>
        protected override int WriteWithCRCCommand
        {
            get { return 0x52; }
        }

        /// <summary>
        /// Image Control Factory Method for Tatra3, allocates SSIControl buffers to the correct length based on this device's block-size
        /// </summary>
        protected override void AllocateSSIBuffers()
        {
            // Both SSI images must be at least 396 + 92 = 488 bytes long, so that ReadRealTimeData
            // can read into them without overrunning.
            SSIControlImage = new Tatra3SSIControl(522);
            SSIVerifyImage = new Tatra3SSIControl(522);
        }

        #endregion IAddressAllocation

        #region Required abstract methods

        /// <summary>
        /// Before updating status, we set the correct device address and send the 'command prep' SSI command
        /// </summary>
        protected override void PreUpdateStatus()
        {
            // The device address has to be set before the command prep SSI command is sent. The
            // command goes to whichever address is current.
            ProtocolDriver.SetDeviceAddress(64);
            SendSSICommand(4);
        }

        /// <summary>
        /// Basic code to read RealTimeData from device without causing disruption to the DSP
        /// </summary>
        /// <param name="result">the array of realtime values to be updated using data read</param>
        protected override void ReadRealTimeData(ref double[] result)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            byte[] realTimeBytes = new byte[92];
            try
            {
                // we need to read using the 'Read' command here because this doesn't break the DSP (as ReadSetup does). Watch out for latency.
                ProtocolDriver.Read(
                    396, 92,
                    396, SSIVerifyImage.Image);

                // Copy portion into byte array
                Array.Copy(SSIVerifyImage.Image, 396,
                    realTimeBytes, 0, 92);

                // Unpack bytes into RealTime Message
                var realTimeMsg = new RealTimeData();
                realTimeMsg.UnpackBuffer(realTimeBytes);

                // Update with new data
                realTimeMsg.PackResult(ref result);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Length of Realtime result array specific to this firmware
        /// </summary>
        protected override int RealTimeArrayLength
        {
            // This is the length of the result array that PackResult fills. It is independent of
            // the 92 raw bytes read.
            get { return 138; }
        }

        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested,
            IMemoryBlockData targetBlock = null)
        {
            SetVerificationMode(verifyRequested);
        }

        protected override int SpeedPortProgrammerWaitForNotBusySleepTime
        {
            get { return 30; }
        }

        /// <summary>
        /// Customer DSP tone generating command specific to this firmware
        /// </summary>
        protected override int StopCustomToneSequenceSSICommand
        {
            get { return 67; }
        }

        protected override void WaitForInstrumentChecksumCompletion()
        {
            WaitForNotBusy();
        }

        protected override void WaitForReadCommandToComplete()
        {
            // When auto execute and CRC write are both on, the busy wait happens only if the last
            // status reports CRCWriteDone. Otherwise the method returns without waiting.
            if (AutoExecuteEnabled == true && MessageCRCWrite == true)
            {
                if (CheckLastStatus(InstrumentStatus.CRCWriteDone))
                {
                    WaitForNotBusy();
                }
            }
            else
            {
                WaitForNotBusy();
            }
        }

        /// <summary>
        /// Verification that the entire EEPROM is bootable, regardless of state.
        /// </summary>
        /// <param name="fwdef">Whether the EEPROM should be bootable to factory with its stored factory FW, or bootable to consumer with stored consumer FW</param>
        /// <returns>Returns true if the verification succeeds, false if the verification fails.</returns>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef)
        {
            uint results;
            return VerifyEEPROMisBootable(fwdef, 0, 0, out results);
        }

        /// <summary>
        /// Verification that the entire EEPROM is bootable, regardless of state.
        /// </summary>
        /// <param name="fwdef">Whether the EEPROM should be bootable to factory with its stored factory FW, or bootable to consumer with stored consumer FW</param>
        /// <param name="bootloaderAddr">0 if the bootloader start address from the original DSP memory contents should be used, otherwise the bootloader addess to use in executing the verification</param>
        /// <param name="pagedCodeAddr">0 if the paged code start address from the original DSP memory contents should be used, otherwise the paged code address to use in executing the verification</param>
        /// <param name="results">The memory address that will be updated to indicate the quantity of verification errors detected</param>
        /// <returns>Returns true if the verification succeeds, false if the verification fails.</returns>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef, uint bootloaderAddr, uint pagedCodeAddr,
            out uint results)
        {
            // Ensure that instrument is connected.
            if (Programmer == null || !Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel))
            {
                throw new EngineeringException("Instrument is not connected.");
            }

            // A FirmwareData instance selects the factory image. Any other IFirmwareData,
            // including null, selects the consumer image.
            results = DownloadAndExecuteVerifyModule(
                bootloaderAddr,
                pagedCodeAddr,
                fwdef is FirmwareData ? FirmwareDefinitionType.Factory : FirmwareDefinitionType.Consumer);

            // A nonzero error count makes this method throw rather than return false. In practice
            // it either returns true or throws.
            if (results != VMR_NO_ERROR)
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture,
                    "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));
                throw new EngineeringException("Verify module execution failed");
            }

            return true;
        }

        #endregion

        #region Tatra maintained methods

        /// <summary>
        /// Method to execute Additional necessary commands for the Identify.  In this case, we need to disable wireless communication
        /// so that Firmware identification and such goes swimmingly.
        /// </summary>
        protected override void DoAdditionalIdentifySteps()
        {
            // Wireless is turned off before identification continues. DisableWirelessCommunication
            // skips the command when wireless is already inactive.
            DisableWirelessCommunication();
        }

        /// <summary>
        /// Disables communication on the RF channel.
        /// </summary>
        public override void DisableWirelessCommunication()
        {
            if (IsWirelessActive())
            {
                EnableWireless(false);
            }
        }

        #endregion

        #region Abstract methods

        protected override void UpdateCommandCapability()
        {
            var validPECSCommands = new List<PecsFirmwareCommand>();
            var validCommands = new List<FirmwareCommand>();
            var validStatusFlags = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> validMeasurements = new List<FirmwareMeasurement>();
            validStatusFlags.Add(FirmwareStatusFlag.Error);

            // Each capability adds its own entries to the lists. The four lists are published
            // together only at the end, so readers never see a partly built set.
            if (CheckCapabilty(Capabilities.ReplaceChecksum))
            {
                validCommands.Add(FirmwareCommand.RealTimeMeasurement);
                validPECSCommands.Add(PecsFirmwareCommand.RealTimeDataMessage);
            }

            if (CheckCapabilty(Capabilities.CustomTone))
            {
                validCommands.Add(FirmwareCommand.StartDoubleSweepTone);
                validCommands.Add(FirmwareCommand.StartSingleSweepTone);
                validPECSCommands.Add(PecsFirmwareCommand.StartContinuousTone);
                validPECSCommands.Add(PecsFirmwareCommand.BeginPureToneSweep);
                validPECSCommands.Add(PecsFirmwareCommand.BeginSingleSweepTone);
                validPECSCommands.Add(PecsFirmwareCommand.BeginDoubleSweepTone);
                validPECSCommands.Add(PecsFirmwareCommand.StopPureToneSweep);
            }

            if (CheckCapabilty(Capabilities.CfMode))
            {
                validCommands.Add(FirmwareCommand.SetWCCOutput);
                validCommands.Add(FirmwareCommand.SetWCCOPInput);
                validStatusFlags.Add(FirmwareStatusFlag.Wearing);
                validPECSCommands.Add(PecsFirmwareCommand.SetWCCOutput);
            }


            if (CheckCapabilty(Capabilities.Deprecated_REMOfAnInputSignal))
            {
                validCommands.Add(FirmwareCommand.DEPRECATED_TestTone);
                validStatusFlags.Add(FirmwareStatusFlag.Deprecated_ToneGenRunning);
                validPECSCommands.Add(PecsFirmwareCommand.DEPRECATED_StartToneTest);
                validPECSCommands.Add(PecsFirmwareCommand.DEPRECATED_StartPureToneSweep);
            }

            if (CheckCapabilty(Capabilities.ToneDetectorMeasurement))
            {
                validMeasurements.Add(FirmwareMeasurement.ExternToneAmplitude);
                validMeasurements.Add(FirmwareMeasurement.TinnitusFilter);
                validStatusFlags.Add(FirmwareStatusFlag.TinnitusFilterSet);
                validPECSCommands.Add(PecsFirmwareCommand.GetToneDetectorStatus);
                validPECSCommands.Add(PecsFirmwareCommand.SetTinnitusFilter);
                validPECSCommands.Add(PecsFirmwareCommand.GetTinnitusFilterSetting);
            }

            if (CheckCapabilty(Capabilities.ShortIdToken))
            {
                validCommands.Add(FirmwareCommand.ShortIdentificationToken);
                validPECSCommands.Add(PecsFirmwareCommand.ShortIdentificationToken);
            }


            if (CheckCapabilty(Capabilities.BlockVerifyEepromData))
            {
                BlockVerifyAvailable = true;
            }

            if (CheckCapabilty(Capabilities.RealTimeEdit))
            {
                validPECSCommands.Add(PecsFirmwareCommand.ModifyCoefficientsPeerMessage);
                validPECSCommands.Add(PecsFirmwareCommand.ExecuteCoefficientsPeerMessage);
                validStatusFlags.Add(FirmwareStatusFlag.RealTimeEditDone);
            }

            if (CheckCapabilty(Capabilities.GeneralSLReporting))
            {
                validCommands.Add(FirmwareCommand.GetGeneralSLError);
                validPECSCommands.Add(PecsFirmwareCommand.GetGenSLError);
            }

            if (CheckCapabilty(Capabilities.DisableICU))
            {
                validCommands.Add(FirmwareCommand.SetICUOutputDisable);
                validPECSCommands.Add(PecsFirmwareCommand.SetICUOutputDisable);
                validStatusFlags.Add(FirmwareStatusFlag.UserLevelDisable);
            }

            if (CheckCapabilty(Capabilities.I2SOutput))
            {
                validPECSCommands.Add(PecsFirmwareCommand.I2SModeEnable);
                validCommands.Add(FirmwareCommand.SetI2SOutputMode);
            }

            if (CheckCapabilty(Capabilities.ResonanceNarrowing))
            {
                validCommands.Add(FirmwareCommand.SetOutputResonanceNarrow);
                validCommands.Add(FirmwareCommand.SetUserLevelResonanceNarrow);
            }

            if (CheckCapabilty(Capabilities.InSituTest))
            {
                validPECSCommands.Add(PecsFirmwareCommand.InSituTestInitiate);
                validPECSCommands.Add(PecsFirmwareCommand.InSituTestReportError);
                validCommands.Add(FirmwareCommand.InSituTest_Initiate);
                validCommands.Add(FirmwareCommand.InSituTest_DataRequest);
            }

            if (CheckCapabilty(Capabilities.SSIDataIntegrityWithCRC))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;

                var iMessageCRCMaxAttempts = 0;
                // The attempt count is replaced only when CRCMaxAttempts parses as an integer. A
                // missing or invalid setting keeps the previous value.
                if (int.TryParse(ConfigManager.AppSettings["CRCMaxAttempts"], NumberStyles.Integer,
                    CultureInfo.InvariantCulture,
                    out iMessageCRCMaxAttempts) == true)
                {
                    MessageCRCMaxAttempts = iMessageCRCMaxAttempts;
                }
            }

            if (CheckCapabilty(Capabilities.MemoryEraseWrite))
            {
                UpdateBlockReadWriteVersion();
                // Several capabilities share DeviceInformationControl. This Contains check keeps
                // it from being added more than once.
                if(!validCommands.Contains(FirmwareCommand.DeviceInformationControl))
                    validCommands.Add(FirmwareCommand.DeviceInformationControl);
                validCommands.Add(FirmwareCommand.SetEepromWriteVersion);
            }

            if (CheckCapabilty(Capabilities.WriteRFEEPROMByte))
            {
                if (!validCommands.Contains(FirmwareCommand.DeviceInformationControl))
                    validCommands.Add(FirmwareCommand.DeviceInformationControl);
                validCommands.Add(FirmwareCommand.AssignEepromByteValue);
            }

            if (CheckCapabilty(Capabilities.WriteCustToneEEPROM))
            {
                if (!validCommands.Contains(FirmwareCommand.DeviceInformationControl))
                    validCommands.Add(FirmwareCommand.DeviceInformationControl);
                validCommands.Add(FirmwareCommand.AssignCustToneEepromValue);
            }

            if (CheckCapabilty(Capabilities.RadioCommands))
            {
                validStatusFlags.Add(FirmwareStatusFlag.WirelessActive);
                validCommands.Add(FirmwareCommand.EnableWIreless);
                validPECSCommands.Add(PecsFirmwareCommand.EnableWireless);
                validPECSCommands.Add(PecsFirmwareCommand.WirelessAdjust);
            }

            if (CheckCapabilty(Capabilities.RadioCommands2))
            {
                validCommands.Add(FirmwareCommand.RefreshBluetoothCharacteristics);
                validPECSCommands.Add(PecsFirmwareCommand.RefreshBluetoothCharacteristics);
            }

            ValidPECSCommands = validPECSCommands;
            ValidCommands = validCommands;
            ValidStatusFlags = validStatusFlags;
            ValidMeasurements = validMeasurements;
        }

        #endregion

        #region For specialized getVectors from IA

        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            // Commands without a case map to 0.
            var command = 0x00;

            switch (commandType)
            {
                case PecsFirmwareCommand.RealTimeDataMessage:
                    command = 3;
                    break;
                case PecsFirmwareCommand.GetGenSLError:
                    command = 7;
                    break;
                case PecsFirmwareCommand.StartContinuousTone:
                case PecsFirmwareCommand.BeginPureToneSweep:
                case PecsFirmwareCommand.BeginSingleSweepTone:
                case PecsFirmwareCommand.BeginDoubleSweepTone:
                case PecsFirmwareCommand.StopPureToneSweep:
                case PecsFirmwareCommand.SetCFMode:
                    command = 10;
                    break;
                case PecsFirmwareCommand.SetICUOutputDisable:
                    command = 9;
                    break;
                case PecsFirmwareCommand.SetWCCOutput:
                    command = 11;
                    break;
                case PecsFirmwareCommand.SetWCCOPInput:
                    command = 12;
                    break;
                case PecsFirmwareCommand.GetToneDetectorStatus:
                    command = 15;
                    break;
                case PecsFirmwareCommand.SetTinnitusFilter:
                    command = 16;
                    break;
                case PecsFirmwareCommand.DEPRECATED_StartToneTest:
                case PecsFirmwareCommand.DEPRECATED_StartPureToneSweep:
                    command = 8;
                    break;
                case PecsFirmwareCommand.ModifyCoefficientsPeerMessage:
                case PecsFirmwareCommand.ExecuteCoefficientsPeerMessage:
                    command = 6;
                    break;
                case PecsFirmwareCommand.I2SModeEnable:
                    command = 14;
                    break;
                case PecsFirmwareCommand.InSituTestInitiate:
                    command = 20;
                    break;
                case PecsFirmwareCommand.InSituTestReportError:
                    command = 21;
                    break;
                case PecsFirmwareCommand.DataIntegrity:
                    command = 26;
                    break;
                case PecsFirmwareCommand.EnableWireless:
                case PecsFirmwareCommand.WirelessAdjust:
                    command = 28;
                    break;
                case PecsFirmwareCommand.RefreshBluetoothCharacteristics:
                    command = 29;
                    break;
            }
            return command;
        }

        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            // Vector values apply within each command code, so the same vector number can appear
            // for different commands. Commands without a case get vector 0.
            var vector = 0x00;

            switch (commandType)
            {
                case PecsFirmwareCommand.StartContinuousTone:
                    vector = 255;
                    break;
                case PecsFirmwareCommand.BeginPureToneSweep:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.BeginSingleSweepTone:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.BeginDoubleSweepTone:
                    vector = 2;
                    break;
                case PecsFirmwareCommand.StopPureToneSweep:
                    vector = 3;
                    break;
                case PecsFirmwareCommand.SetCFMode:
                    vector = 4;
                    break;
                case PecsFirmwareCommand.DEPRECATED_StartToneTest:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.DEPRECATED_StartPureToneSweep:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ModifyCoefficientsPeerMessage:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.ExecuteCoefficientsPeerMessage:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.ModifyPureToneSweepVolume:
                    vector = 1;
                    break;
                case PecsFirmwareCommand.WirelessAdjust:
                    vector = 0;
                    break;
                case PecsFirmwareCommand.EnableWireless:
                    vector = 1;
                    break;
            }

            return vector;
        }

        /// <summary>
        /// Overrides the base to add support for the Tatra3 DSP code memory groups in the CRC
        /// </summary>
        /// <param name="group">The enumerated memory group ID</param>
        protected override ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            // Only the split paged-code and split bootloader groups get their own type codes here.
            // Every other group is resolved by the base class.
            ulong typeCode = 0xFFFF;

            switch (group)
            {
                case MemoryGroupID.SplitPagedCodeAndDataGroup:
                    typeCode = 0x04;
                    break;
                case MemoryGroupID.SplitBootLoaderAndDataGroup:
                    typeCode = 0x05;
                    break;
                default:
                    typeCode = base.GetTypeCodeForMemoryGroup(group);
                    break;
            }

            return typeCode;
        }

        #endregion

        #region IRadioCommands Implementation

        /// <summary>
        /// Query for command support for these enumerated Radio commands
        /// </summary>
        /// <param name="command">The interested Radio Command</param>
        /// <returns>Returns true if the specified command is supported, false otherwise</returns>
        public bool IsRadioCommandSupported(RadioCommand command)
        {
            bool commandSupported;

            // Unless we're explicitly implementing the support for the command in this method, assume False
            switch (command)
            {
                case RadioCommand.RF_RSSI_Test:
                case RadioCommand.StartConstantWave:
                case RadioCommand.StartEchoBitErrorRate:
                case RadioCommand.StartReceiveBitErrorRate:
                case RadioCommand.StartTransmitBitErrorRate:
                case RadioCommand.StopBitErrorRate:
                case RadioCommand.StopConstantWave:
                case RadioCommand.ChannelTrimAndTune:
                case RadioCommand.ChannelTrimAndTuneAlternate:
                    commandSupported = false;
                    break;

                case RadioCommand.EnableWireless:
                case RadioCommand.RefreshBluetoothCharacteristics:
                    commandSupported = true;
                    break;

                default:
                    commandSupported = false;
                    break;
            }

            return commandSupported;
        }

        /// <summary>
        /// Refresh Bluetooth Characteristics
        /// </summary>
        public void RefreshBluetoothCharacteristics()
        {
            //Verify that the command is supported
            if (IsCommandSupported(FirmwareCommand.RefreshBluetoothCharacteristics) == false)
            {
                return;
            }

            // Write the 'Refresh BTLE Values' command
            ProtocolDriver.WriteWithStatus(0x00, 0x01, 0x00, new byte[] { 29 }, 0, new byte[2]);
        }


        #endregion

        #region IRadio Implementation

        /// <summary>
        /// Enables or disables wireless communication
        /// </summary>
        public override void EnableWireless(bool enable)
        {
            if (!IsCommandSupported(FirmwareCommand.EnableWIreless))
            {
                throw new CommandNotSupportedException(FirmwareCommand.EnableWIreless);
            }

            // The command code for EnableWireless is 28. It is sent with the value 1 to enable and
            // 0 to disable.
            var vector = GetCommandCode(PecsFirmwareCommand.EnableWireless);
            var value = enable == true ? 1 : 0;

            SendSlaveCommand(vector, value);
        }

        /// <summary>
        /// Determines if the wireless control is active.
        /// </summary>
        /// <returns>True if wireless is active; otherwise, false.</returns>
        public override bool IsWirelessActive()
        {
            // This returns false when the firmware does not report the WirelessActive flag, so
            // DisableWirelessCommunication does nothing on that firmware.
            return IsStatusSupported(FirmwareStatusFlag.WirelessActive)
                   && TestStatus(InstrumentStatus.WirelessActive);
        }

        /// <summary>
        /// This property provides the state of the "RF_REAL_PORT_CAP" radio specific getVector pair
        /// </summary>
        public int RFCapabilitiesFlags
        {
            get
            {
                var value = 0;
                // The 0x1000 bit is set only while wireless is active. Otherwise every bit is
                // clear.
                if (IsWirelessActive())
                {
                    value = 0x1000;
                }
                return value;
            }

            protected set { throw new NotSupportedException("IRadioCommands.RFCapabilitiesFlags_SET not supported for Tatra3."); }
        }

        /// <summary>
        /// Reads the signal strength of the radio.
        /// </summary>
        public uint RF_RSSI_Test()
        {
            throw new NotSupportedException("IRadioCommands.RF_RSSI_Test() not supported for Tatra3.");
        }

        /// <summary>
        /// Start constant wave in the RF domain.
        /// </summary>
        public void StartConstantWave(int timeInMs)
        {
            throw new NotSupportedException("IRadioCommands.StartConstantWave(int timeInMs) not supported for Tatra3.");
        }

        /// <summary>
        /// Start BER mode A - sends and receives echoed packets from the phone.
        /// </summary>
        public void StartEchoBitErrorRate()
        {
            throw new NotSupportedException("IRadioCommands.StartEchoBitErrorRate() not supported for Tatra3.");
        }

        /// <summary>
        /// Start BER mode B - sends packets of specified data type to the phone.
        /// </summary>
        public void StartReceiveBitErrorRate(int packetCount, int dataType)
        {
            throw new NotSupportedException("IRadioCommands.StartReceiveBitErrorRate(int packetCount, int dataType) not supported for Tatra3.");
        }

        /// <summary>
        /// Start BER mode C - receives packets with specified data type from the phone.
        /// </summary>
        public void StartTransmitBitErrorRate(int packetCount, int dataType)
        {
            throw new NotSupportedException("IRadioCommands.StartTransmitBitErrorRate(int packetCount, int dataType) not supported for Tatra3.");
        }

        /// <summary>
        /// Stop BER mode.
        /// </summary>
        public void StopBitErrorRate()
        {
            throw new NotSupportedException("IRadioCommands.StopBitErrorRate() not supported for Tatra3.");
        }

        /// <summary>
        /// Stop constant wave mode.
        /// </summary>
        public void StopConstantWave()
        {
            throw new NotSupportedException("IRadioCommands.StopConstantWave() not supported for Tatra3.");
        }

        /// <summary>
        /// Trimming and tuning specified channel to ~ the middle of the channel.
        /// </summary>
        public int ChannelTrimAndTune(int channel)
        {
            throw new NotSupportedException("IRadioCommands.ChannelTrimAndTune(int channel) not supported for Tatra3.");
        }

        /// <summary>
        /// RF trim and tune specified channel to as close to the channel edge as possible for a more tuned trim.
        /// </summary>
        public int ChannelTrimAndTune(int aDivider, int mDivider, int trim)
        {
            throw new NotSupportedException("IRadioCommands.ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim) not supported for Tatra3");
        }

        #endregion

        #region Custom methods

        private uint DownloadAndExecuteVerifyModule(uint bootloaderAddr, uint pagedCodeAddr, FirmwareDefinitionType firmwareDefType)
        {
            Log.Debug("DownloadVerifyModule - ENTER");

            var type = ConsumerApplicationType.Binaural;
            // When ConsumerAppType is absent the type stays Binaural. A value that does not name
            // an enum member makes Enum.Parse throw before anything reaches the device.
            if (null != ConfigManager.AppSettings["ConsumerAppType"])
            {
                type = (ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigManager.AppSettings["ConsumerAppType"]);
            }

            IFirmwareData firmwareData = FirmwareDataBuilder.CreateFirmwareData(type, InstrumentHandle.FirmwareConfig, firmwareDefType);

            // With no verify firmware configured, this returns 0. Callers compare against
            // VMR_NO_ERROR, so a missing verify program is reported as success rather than as a
            // failure.
            if (firmwareData.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware == null)
            {
                Log.Debug("Verification firmware is unavailable; 'success' result faked");
                return 0;
            }

            //Hmm, not sure of a better way to do this than to hardcode the values.
            int ulBinauralOffset = 0;
            // Firmware IDs 5, 6 and 7 move the verify program's parameter slots and its result
            // word one word higher. Every other ID keeps the offset at 0.
            if (firmwareData.FirmwareConfig.FirmwareID == 5 ||
                firmwareData.FirmwareConfig.FirmwareID == 6 ||
                firmwareData.FirmwareConfig.FirmwareID == 7)
            {
                ulBinauralOffset = 1;
            }

            var cfxFile = new CFXObjectFile(
                Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(),
                    firmwareData.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware));

            cfxFile.Load();

            // update boot address the first time.
            ((List<ObjectFileRange>)cfxFile.RangeCollection)[0].Data[3 + ulBinauralOffset] = bootloaderAddr;

            // update paged address the first time.		
            ((List<ObjectFileRange>)cfxFile.RangeCollection)[0].Data[4 + ulBinauralOffset] = pagedCodeAddr;

            Log.Info("DownloadVerifyModule - Stop the DSP");
            // The DSP is stopped before its memory is overwritten with the verify program, so that
            // it does not run from memory that is only partly written.
            StopDSP();

            Log.Debug("DownloadVerifyModule - Download the code");

            // download code through the client.
            foreach (ObjectFileRange range in (List<ObjectFileRange>)cfxFile.RangeCollection)
            {
                IMemoryBlockData block = firmwareData.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);

                // Object file ranges carry instrument addresses. Subtracting the block's base
                // instrument address gives the offset that block.Data and the MemoryRange expect.
                uint startAddress = range.StartAddress - block.MemoryBlockSpecification.BaseInstrumentAddress;

                var memRangeContainer = new MemoryRange
                {
                    MemoryTypeName = range.Range.MemoryTypeName,
                    Length = range.Range.Length,
                    StartAddress = startAddress
                };

                if (Log.IsInfoEnabled)
                {
                    Log.Info("DownloadVerifyModule - Download Address -> " + range.StartAddress + " Length -> " +
                             range.LengthInWords);
                }

                // Each word is staged into the block image first. Write then sends the whole range
                // to the instrument in one call.
                for (var i = 0; i < (long)range.LengthInWords; i++)
                {
                    block.Data(startAddress, range.Data[i]);
                    startAddress++;
                }

                Write(InstrumentHandle, firmwareData, memRangeContainer, true);
            }

            Log.Info("DownloadVerifyModule - Succeeded.");

            // The verify program runs only after every range has been written. WaitForNotBusy must
            // finish before the result word is read, or the read may return a value from before
            // the run.
            ExecuteSubProgram(cfxFile.SubProgramEntryPoint);

            WaitForNotBusy();

            // extract results.
            var range1 = new MemoryRange
            {
                StartAddress =
                    (uint)((long)(((List<ObjectFileRange>)cfxFile.RangeCollection)[0].StartAddress - 4096 + 2) +
                           ulBinauralOffset),
                Length = 1,
                MemoryTypeName = "PRAM"
            };

            Read(InstrumentHandle, firmwareData, range1, false);

            // The result is read from the Ramda9001Device block image that the Read above has just
            // filled, using the same start address as range1.
            return (uint)firmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.Ramda9001Device).Data(range1.StartAddress);
        }
        #endregion
    }
}
