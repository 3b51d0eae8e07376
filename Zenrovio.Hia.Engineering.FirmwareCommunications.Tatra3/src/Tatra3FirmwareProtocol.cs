using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
    /// <summary>
    /// Tatra3 class name represents the firmware protocol part of the device the class is associated to. 
    /// For instance, in the case of Compass - Tatra3 class represents instructions the Compass 
    /// implements over the wire communicating with Compass firmware Tatra3 board.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra3FirmwareProtocol : TatraFirmwareProtocolBase<Tatra3SSIControl, Tatra3AdvancedREMOrchestrator, Tatra3ToneGenCommandData>,
        IRadioCommands
    {

        /// <summary>
        /// Starting command set used until UpdateCommandCapability replaces the lists from the
        /// firmware's capability bits.
        /// </summary>
        public Tatra3FirmwareProtocol()
        {
            //Initial valid commands for Tatra3, will be appened and modified based on
            //capabilites immediately following the first Identify and UpdateStatus call.
            ValidPECSCommands = new List<PecsFirmwareCommand>()
            {
                PecsFirmwareCommand.RINT,
                PecsFirmwareCommand.LINT,
                PecsFirmwareCommand.RFINT,
                PecsFirmwareCommand.LFINT,
                PecsFirmwareCommand.RRINT,
                PecsFirmwareCommand.LRINT,
                PecsFirmwareCommand.ASK,
                PecsFirmwareCommand.DSPM,
                PecsFirmwareCommand.AGPT,
                PecsFirmwareCommand.MEMIO,
                PecsFirmwareCommand.IO,
                PecsFirmwareCommand.SNFW,
                PecsFirmwareCommand.EEPROM_UIE_ENABLE,
                PecsFirmwareCommand.EEPROM_UIE_DISABLE,
                PecsFirmwareCommand.SINEGEN_ENABLE,
                PecsFirmwareCommand.SINEGEN_DISABLE,
            };
        }

        /// <summary>
        /// Enables or disables the user interface.
        /// </summary>
        /// <param name="bEnable"> True to enable User Interface
        /// False to disable User Interface</param>
        public override void EnableUserInterface(bool bEnable)
        {
            // Only the generic EEPROMUIEEnable is checked. Both the enable and the disable PECS
            // codes are gated by it.
            if (IsCommandSupported(FirmwareCommand.EEPROMUIEEnable))
            {
                SendCommand(bEnable ? PecsFirmwareCommand.EEPROM_UIE_ENABLE : PecsFirmwareCommand.EEPROM_UIE_DISABLE);
            }
            else
            {
                throw new CommandNotSupportedException(FirmwareCommand.EEPROMUIEEnable);
            }
        }

        public override void EnableSineGenerator(bool turnOn)
        {
            // This uses the TONE commands, not SINEGEN, and checks for no capability before
            // sending.
            SendCommand(turnOn ? PecsFirmwareCommand.TONE_ENABLE : PecsFirmwareCommand.TONE_DISABLE);

        }

        /// <summary>
        /// The command used to abort firmware initialization
        /// </summary>
        protected override int AbortFBCInitializationCommand => 0x0042; // 66

        /// <summary>
        /// The command used to enable autoexecution.
        /// </summary>
        protected override int SSIEnableAutoExecuteCommand => 0x0040; //64

        /// <summary>
        /// The command used to read the menu structure or set up - based on menu structure found
        /// in firmware.
        /// </summary>
        protected override int ReadSetupWithCRCCommand => 0x0051; // 81

        /// <summary>
        /// The command used when writing a block to firmware using CRC writes.
        /// </summary>
        protected override int WriteWithCRCCommand => 0x0052; // 82

        /// <summary>
        /// Allocate the SSI buffers
        /// </summary>
        protected override void AllocateSSIBuffers()
        {
            // The control and verify images share one size, 522 bytes. ReadRealTimeData reads
            // offsets 396 to 487 of the verify image.
            this.SSIControlImage = new Tatra3SSIControl(522);
            this.SSIVerifyImage = new Tatra3SSIControl(522);
        }

        /// <summary>
        /// Broken out into a separate method because this is the only protocol that has to 
        /// use a different SSI command during the UpdateStatus. Tatra-1 and Tatra-2 both
        /// use the Autoloaded agpt.
        /// </summary>
        protected override void PreUpdateStatus()
        {
            //Update status uses a different device address
            ProtocolDriver.SetDeviceAddress(0x40);
            //The odd thing here is that typically ReadStatus is implemented by 
            //agpt - for this particular protocol(Tatra3) it is implemented 
            //using directly using an SSI command
            SendSSICommand(0x0004);
        }

        protected override void ReadRealTimeData(ref double[] result)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            // Size of the real-time payload that RealTimeData.UnpackBuffer expects.
            byte[] localRealTimeData = new byte[92];

            try
            {
                //get only messageheader and 92bytes of real time data
                ProtocolDriver.Read(396, 92,
                        396, SSIVerifyImage.Image);

                // The driver leaves the data at offset 396 of the verify image. It is copied out
                // so the unpacker sees it starting at index 0.
                Array.Copy(SSIVerifyImage.Image, 396, localRealTimeData, 0, 92);

                RealTimeData realTimeData = new RealTimeData();
                realTimeData.UnpackBuffer(localRealTimeData);
                realTimeData.PackResult(ref result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected override int RealTimeArrayLength => 138;

        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
        {
            SetVerificationMode(verifyRequested);
        }

        //Tatra3 waits for not busy this amount of time when communicating with the speed port
        protected override int SpeedPortProgrammerWaitForNotBusySleepTime => 30; //30 milliseconds

        protected override int StopCustomToneSequenceSSICommand => 0x0043; // 67

        protected override void WaitForInstrumentChecksumCompletion()
        {
            WaitForNotBusy();
        }

        /// <summary>
        /// Different protocols have different ways testing for write success.
        /// This method wais until the value is written.
        /// </summary>
        protected override void WaitForReadCommandToComplete()
        {
            //If we are using CRCWrite, an error will be returned in the event of 
            //a CRC failure.
            if (AutoExecuteEnabled && (MessageCRCWrite))
            {
                // With CRC writes and auto-execute, the method waits for not-busy only after an
                // error status. Otherwise it returns without waiting.
                if (CheckLastStatus(InstrumentStatus.Error))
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
        /// Runs a firmware routine that ensures the memory blocks are correct.
        /// </summary>
        /// <param name="fwdef"></param>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef)
        {
            uint results;
            return VerifyEEPROMisBootable(fwdef, 0, 0, out results);
        }

        /// <summary>
        /// Runs a firmware routine that ensures the memory blocks are correct.
        /// </summary>
        /// <param name="fwdef"></param>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef, uint bootloaderAddr, uint pagedCodeAddr, out uint results)
        {
            if (null == Programmer ||
                !Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel))
            {
                throw new EngineeringException("Instrument is not connected.");
            }
            // FirmwareData selects the Final definition and any other implementation selects
            // Transient. Any result other than VMR_NO_ERROR throws, so the method returns only
            // true.
            if ((results = DownloadAndExecuteVerifyModule(bootloaderAddr, pagedCodeAddr, fwdef is FirmwareData ? 
                FirmwareDefinitionType.Final : FirmwareDefinitionType.Transient)) != VMR_NO_ERROR)
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture,
                    "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));
                System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));
                throw new EngineeringException("Verify module execution failed");
            }
            return true;
        }

        /// <summary>
        /// Turns off wireless after firmware identification has completed
        /// </summary>
        protected override void DoAdditionalIdentifySteps()
        {
            // Wireless is turned off during Identify whenever the status flag reports it active.
            DisableWirelessCommunication();
        }

        /// <summary>
        /// Disables wireless when it is active
        /// </summary>
        public override void DisableWirelessCommunication()
        {
            if (IsWirelessActive())
            {
                EnableWireless(false);
            }
        }

        /// <summary><para>
        /// Updates the Tatra3FwCapabilities object to which by checking new bit types added for Tatra3 
        /// and the legacy bit types found by querying the 
        /// Tatra 
        /// </para>
        /// <para>
        /// Each bit in the capabilities flag maps to one of the values in the Capablities enum. For each bit set
        /// the command or status represented by the bit is added to be supported. Any bits not set indicate
        /// a command or status that is not supported.
        /// DO NOT use this method to determine which command to use! Use is only for determining support.
        /// Use the lists that you populate with the capabilities to determine which command to send.
        /// </para>
        /// </summary>
        protected override void UpdateCommandCapability()
        {
            //Create lists to be the new variables ValidPECSCommands, ValidCommands 
            //and ValidStatusFlags. We'll set them to the base variables later.
            //When we write to the base variables, we should not modify them via their
            //Add/Insert/Remove/Clear methods. All updates should be done with temporary
            //List<> objects like the ones defined here.
            List<PecsFirmwareCommand> validPECSCommands = new List<PecsFirmwareCommand>();
            // New lists are built and swapped in whole at the end, so readers never see a list
            // that is only partly built.
            List<FirmwareCommand> validCommands = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> validStatusFlags = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> validMeasurements = new List<FirmwareMeasurement>();

            //New to Tatra3
            //always add wireless status since it's static based on the firmware build.
            validStatusFlags.Add(FirmwareStatusFlag.Wireless);
            
            //Get Bit 3 - Identify
            if (CheckCapabilty(Capabilities.Identify))
            {
                validCommands.Add(FirmwareCommand.FitIdentify);
                validPECSCommands.Add(PecsFirmwareCommand.ASK);
            }

            //Get Bit 9
            if (CheckCapabilty(Capabilities.Bugle))
            {
                validCommands.Add(FirmwareCommand.Clear);
                validCommands.Add(FirmwareCommand.Stop);
                validPECSCommands.Add(PecsFirmwareCommand.RINT);
                validPECSCommands.Add(PecsFirmwareCommand.LINT);
                validPECSCommands.Add(PecsFirmwareCommand.RFINT);
                validPECSCommands.Add(PecsFirmwareCommand.LFINT);
                validPECSCommands.Add(PecsFirmwareCommand.RRINT);
                validPECSCommands.Add(PecsFirmwareCommand.LRINT);
            }

            //Get Bit 10
            if (CheckCapabilty(Capabilities.ToneGenerationSupported))
	        {
                validCommands.Add(FirmwareCommand.StartCustomToneSequence);
                validCommands.Add(FirmwareCommand.StopCustomToneSequence);
                validStatusFlags.Add(FirmwareStatusFlag.PlayingSequence);
                validPECSCommands.Add(PecsFirmwareCommand.TONE_ENABLE);
                validPECSCommands.Add(PecsFirmwareCommand.TONE_DISABLE);
            }
            
            //Get Bit 7
            if (CheckCapabilty(Capabilities.DSPAsciiCommandSupported))
            {
                validCommands.Add(FirmwareCommand.StopDSP);
                validStatusFlags.Add(FirmwareStatusFlag.DSPRunning);
                validPECSCommands.Add(PecsFirmwareCommand.DSPM);
                validPECSCommands.Add(PecsFirmwareCommand.AGPT);
            }

            //Get Bit 14
            if (CheckCapabilty(Capabilities.RealtimeDataMeasurementsSupported))
            {
                validMeasurements.Add(FirmwareMeasurement.InputLevel);
                validMeasurements.Add(FirmwareMeasurement.Temperature);

                //Add RealTimeCalculationStatus
                validStatusFlags.Add(FirmwareStatusFlag.RealTimeDataAvailable);
                //Add the real time data commands.
                validPECSCommands.Add(PecsFirmwareCommand.REAL_TIME_ENABLE);
                validPECSCommands.Add(PecsFirmwareCommand.REAL_TIME_DISABLE);
                validPECSCommands.Add(PecsFirmwareCommand.READ_REAL_TIME_DATA);
            }

            //Get Bit 11
            if (CheckCapabilty(Capabilities.MemIOViaAsciiByteOrientedSupported))
            {
                validCommands.Add(FirmwareCommand.WriteMemoryByte);
                validPECSCommands.Add(PecsFirmwareCommand.ADATIO);
            }

            //Get Bit 4 - BlockVerify available
            if (CheckCapabilty(Capabilities.BlockVerifyAvailable))
            {
                // The flag is only ever set here, never cleared, so it can stay true from an
                // earlier call.
                BlockVerifyAvailable = true;
            }

            //Get Bit 5 - real time data calculation
            if (CheckCapabilty(Capabilities.RealTimeDataCalculationSupported))
            {
                //Turn StartRealTimeCalculations on and off
                validPECSCommands.Add(PecsFirmwareCommand.CALCULATION_ON);
                validPECSCommands.Add(PecsFirmwareCommand.CALCULATION_OFF);

                validStatusFlags.Add(FirmwareStatusFlag.DSPPerformingRealTimeCalculations);

            }
            
            //Get Bit 6 - Transducer coefficients available
            if (CheckCapabilty(Capabilities.TransducerCoefficientsAvailable))
            {
                //Add command to get a transducer coefficient
                validCommands.Add(FirmwareCommand.GetTransducerCoefficient);
                //Add PECS command to get a transducer coefficient
                validPECSCommands.Add(PecsFirmwareCommand.GETTRANS);
            }

            //Get Bit 8 - EEPROM commands Enable / Disable
            if (CheckCapabilty(Capabilities.EEPROMControl))
	        {
                validCommands.Add(FirmwareCommand.EEPROMUIEEnable);

                validPECSCommands.Add(PecsFirmwareCommand.EEPROM_UIE_ENABLE);
                validPECSCommands.Add(PecsFirmwareCommand.EEPROM_UIE_DISABLE);
                validStatusFlags.Add(FirmwareStatusFlag.EEPROMEnabled);
            }

            //Get Bit 13
            if (CheckCapabilty(Capabilities.AutoNotchSupported))
            {
                validPECSCommands.Add(PecsFirmwareCommand.AUTO_NOTCH);
                validCommands.Add(FirmwareCommand.AutoNotch);
            }

            //Get Bit 18 - Sine tone generator
            if (CheckCapabilty(Capabilities.SineToneGeneratorSupported))
            {
                validCommands.Add(FirmwareCommand.SineToneGeneratorEnable);
                validCommands.Add(FirmwareCommand.SineToneGeneratorDisable);
            }

            //Get Bit 17 - Wear audio
            if (CheckCapabilty(Capabilities.WearAudioSupported))
            {
                validPECSCommands.Add(PecsFirmwareCommand.WEAR_AUDIO_ENABLE);
                validPECSCommands.Add(PecsFirmwareCommand.WEAR_AUDIO_DISABLE);
                validCommands.Add(FirmwareCommand.WearAudioEnable);
                validCommands.Add(FirmwareCommand.WearAudioDisable);
            }

            //Get Bit 23 - Message CRC Support
            if (CheckCapabilty(Capabilities.MessageCRCSupported))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;
                int tempInt;
                // If the CRCMaxAttempts setting is missing or not an integer, the existing attempt
                // count is kept.
                if (Int32.TryParse(ConfigurationManager.AppSettings["CRCMaxAttempts"], NumberStyles.Integer, CultureInfo.InvariantCulture, out tempInt))
                {
                    MessageCRCMaxAttempts = tempInt;
                }
            }


            //Get Bit 24 - BLOCK_VERIFY_READ_REG
            if (CheckCapabilty(Capabilities.BlockVerifyReadRegSupported))
            {
                // Bits 24, 25 and 26 can each add ReloadRuntimeInstrumentData. The Contains checks
                // keep it in the list only once.
                UpdateBlockReadWriteVersion();

                //Add reload command if it's not already there
                if (validCommands.Contains(FirmwareCommand.ReloadRuntimeInstrumentData) == false)
                {
                    validCommands.Add(FirmwareCommand.ReloadRuntimeInstrumentData);
                }
                validCommands.Add(FirmwareCommand.GetBlockVerifyAndReadWriteSupport);
            }


            //Get Bit 25
            if (CheckCapabilty(Capabilities.ConditionalWriteSupported))
            {
                //Add reload command if it's not already there
                if (validCommands.Contains(FirmwareCommand.ReloadRuntimeInstrumentData) == false)
                {
                    validCommands.Add(FirmwareCommand.ReloadRuntimeInstrumentData);
                }
                validCommands.Add(FirmwareCommand.WriteBlockIfModified);
            }

            //Get Bit 26
            if (CheckCapabilty(Capabilities.PacketVerificationSupported))
            {
                //Add reload command if it's not already there
                if (validCommands.Contains(FirmwareCommand.ReloadRuntimeInstrumentData) == false)
                {
                    validCommands.Add(FirmwareCommand.ReloadRuntimeInstrumentData);
                }
                validCommands.Add(FirmwareCommand.PacketVerify);
            }

            //Get Bit 32
            if (CheckCapabilty(Capabilities.WirelessConfigurationSupported))
            {
                validStatusFlags.Add(FirmwareStatusFlag.WirelessStatus);
                validCommands.Add(FirmwareCommand.WirelessEnable);
                validPECSCommands.Add(PecsFirmwareCommand.WIRELESS_CONFIG_ENABLE);
                validPECSCommands.Add(PecsFirmwareCommand.WIRELESS_CONFIG_DISABLE);
            }

            //Get Bit 33
            if (CheckCapabilty(Capabilities.SparseMemIOV3Supported))
            {
                validCommands.Add(FirmwareCommand.UpdateBluetoothStatus);
                validPECSCommands.Add(PecsFirmwareCommand.REFRESH_BT_CHARACTERISTICS);
            }

            //Get Bit 34
            if (CheckCapabilty(Capabilities.SparseMemIOV2Supported))
            {
                validCommands.Add(FirmwareCommand.CompressedSparseWrite);
                validPECSCommands.Add(PecsFirmwareCommand.COMPRESSED_SPARSE_WRITE);
            }

            //Update base variables for access.
            ValidPECSCommands = validPECSCommands;
            ValidCommands = validCommands;
            ValidStatusFlags = validStatusFlags;
            ValidMeasurements = validMeasurements;
        }

        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            // Unmapped commands return 0. The code numbers are specific to this protocol and
            // several commands share one, such as EEPROM_UIE with RSPKID at 9.
            int ret = 0;
            switch (commandType)
            {
                case PecsFirmwareCommand.ASK:
                    ret = 3;
                    break;
                case PecsFirmwareCommand.GETTRANS:
                    ret = 7;
                    break;
                case PecsFirmwareCommand.RINT:
                case PecsFirmwareCommand.LINT:
                case PecsFirmwareCommand.RFINT:
                case PecsFirmwareCommand.LFINT:
                case PecsFirmwareCommand.RRINT:
                case PecsFirmwareCommand.LRINT:
                case PecsFirmwareCommand.INPUT:
                    ret = 10;
                    break;
                case PecsFirmwareCommand.RSPKID:
                    ret = 9;
                    break;
                case PecsFirmwareCommand.OCOFFSETCONTROL:
                    ret = 11;
                    break;
                case PecsFirmwareCommand.ZEROSYNC:
                    ret = 12;
                    break;
                case PecsFirmwareCommand.REAL_TIME_ENABLE:
                    ret = 15;
                    break;
                case PecsFirmwareCommand.REAL_TIME_DISABLE:
                    ret = 16;
                    break;
                case PecsFirmwareCommand.DSPM:
                case PecsFirmwareCommand.AGPT:
                    ret = 8;
                    break;
                case PecsFirmwareCommand.CALCULATION_ON:
                case PecsFirmwareCommand.CALCULATION_OFF:
                    ret = 6;
                    break;
                case PecsFirmwareCommand.AUTO_NOTCH:
                    ret = 14;
                    break;
                case PecsFirmwareCommand.WEAR_AUDIO_ENABLE:
                    ret = 20;
                    break;
                case PecsFirmwareCommand.WEAR_AUDIO_DISABLE:
                    ret = 21;
                    break;
                case PecsFirmwareCommand.RENVOL_CONTROL:
                    ret = 26;
                    break;
                case PecsFirmwareCommand.WIRELESS_CONFIG_ENABLE:
                case PecsFirmwareCommand.WIRELESS_CONFIG_DISABLE:
                    ret = 28;
                    break;
                case PecsFirmwareCommand.REFRESH_BT_CHARACTERISTICS:
                    ret = 29;
                    break;
                //New for Tatra3 Commands
                case PecsFirmwareCommand.EEPROM_UIE_ENABLE:
                case PecsFirmwareCommand.EEPROM_UIE_DISABLE:
                    // Shares code 9 with RSPKID, and TONE below shares 11 with OCOFFSETCONTROL, so
                    // the DSP vector is what separates enable from disable.
                    ret = 9;
                    break;
                case PecsFirmwareCommand.TONE_ENABLE:
                case PecsFirmwareCommand.TONE_DISABLE:
                    ret = 11;
                    break;

                default:
                    ret = 0;
                    break;
            }

            return ret;
        }

        protected override int GetDSPVector(PecsFirmwareCommand commandType)
        {
            // Commands without a case get vector 0. For EEPROM_UIE the vector is inverted: 0
            // enables and 1 disables.
            int ret = 0;
            switch (commandType)
            {
                case PecsFirmwareCommand.RINT:
                    ret = 255;
                    break;
                case PecsFirmwareCommand.LINT:
                    ret = 0;
                    break;
                case PecsFirmwareCommand.RFINT:
                    ret = 1;
                    break;
                case PecsFirmwareCommand.LFINT:
                    ret = 2;
                    break;
                case PecsFirmwareCommand.RRINT:
                    ret = 3;
                    break;
                case PecsFirmwareCommand.LRINT:
                    ret = 4;
                    break;
                case PecsFirmwareCommand.INPUT:
                    ret = 5;
                    break;
                case PecsFirmwareCommand.DSPM:
                    ret = 0;
                    break;
                case PecsFirmwareCommand.AGPT:
                    ret = 1;
                    break;
                case PecsFirmwareCommand.CALCULATION_ON:
                    ret = 0;
                    break;
                case PecsFirmwareCommand.CALCULATION_OFF:
                    ret = 1;
                    break;
                case PecsFirmwareCommand.SMAF_CFG:
                    ret = 1;
                    break;
                case PecsFirmwareCommand.WIRELESS_CONFIG_DISABLE:
                    ret = 0;
                    break;
                case PecsFirmwareCommand.WIRELESS_CONFIG_ENABLE:
                    ret = 1;
                    break;
                case PecsFirmwareCommand.EEPROM_UIE_DISABLE:
                    ret = 1;
                    break;
                case PecsFirmwareCommand.EEPROM_UIE_ENABLE:
                    ret = 0;
                    break;
                case PecsFirmwareCommand.TONE_ENABLE:
                    ret = 1;
                    break;
                case PecsFirmwareCommand.TONE_DISABLE:
                    ret = 0;
                    break;

            }
            return ret;
        }

        protected override ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            // 0xFFFF is always overwritten. Flash and RAM get their own codes and all other groups
            // use the base mapping.
            ulong ret = 0xFFFF;

            switch (group)
            {
                case MemoryGroupID.Flash:
                    ret = 4; //Flash type code
                    break;
                case MemoryGroupID.RAM:
                    ret = 5; //RAM type code
                    break;
                default:
                    ret = base.GetTypeCodeForMemoryGroup(group);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Evaluates the best way to write memory based on the minimum number of bytes sent
        /// in each blog
        /// </summary>
        /// <param name="memDef"> MemoryBlockDefinition of the memory being written  </param>
        /// <param name="liveMemoryBanks">Current state of all the instrument memory</param>
        /// <returns></returns>
        protected override WriteStrategy EvaluateWriteStrategy(IMemoryBlockData memDef,
            IPhysicalMemoryBlockCollection liveMemoryBanks)
        {
            if (memDef == null || liveMemoryBanks == null)
            {
                throw new MemoryBlockDefinitionNullException("Null reference in EvaluateWriteStrategy.");
            }

            //Populate default header length and max transfer length.
            int headerSize = (int)MaxHeaderLengthInBytes;
            int maxTransferSize = (int)MaxMessageLength();

            //Check for slow Bluetooth downloads and use corresponding values.
            IBluetoothGattAccess BLEdownloader = ProtocolDriver as IBluetoothGattAccess;
            if (BLEdownloader != null)
            {
                // Over Bluetooth the GATT header and transfer length replace the wired limits. The
                // +1 matches the block overhead that MaxMessageLength reserves.
                headerSize = BLEdownloader.HeaderSize + 1;
                maxTransferSize = BLEdownloader.TransferLength;

                //Attempting with Verify on bluetooth, so memory updates can be non-blocking
                if (((ProtocolDriver as IBluetoothGattAccess).PacketVerify == true))
                {
                    if (BLEdownloader.MemoryOperationState == MemoryOperationState.Busy)
                    {
                        // While a verified Bluetooth memory operation is still busy, the method
                        // returns Successive without looking at the modified ranges.
                        return WriteStrategy.Successive;
                    }
                }
            }

            List<MemoryRange> modifiedRanges = liveMemoryBanks.FindModifiedRanges(memDef);

            //Quick out, if the write strategy is None
            if (modifiedRanges.Count == 0)
            {
                // An unchanged block returns None, which WriteOnlyDifference treats as no write at
                // all but still passes to UpdateInstrumentState.
                return WriteStrategy.None;
            }

            int numModifiedBytes = 0;
            // Start above any 16-bit word address so the first range always lowers addrLo.
            // Addresses are treated as fitting in an int.
            int addrLo = 65536;
            int addrHi = 0;
            int writeCount = 0;
            // Despite the name this holds bytes per word. Example: 24 bits per word gives 3, 32
            // gives 4.
            int bitsPerByte = memDef.MemoryBlockSpecification.BitsPerWord / 8;
            foreach (MemoryRange range in modifiedRanges)
            {
                numModifiedBytes += (int)range.Length;
                if (range.StartAddress < addrLo)
                    addrLo = (int)range.StartAddress;
                // Inclusive last address of the range. Example: start 0x10 with length 4 ends at
                // 0x13.
                int addr = (int)(range.StartAddress + range.Length) - 1;
                if (addr > addrHi)
                    addrHi = addr;
                //Add the size of the message header to each range we have. That's the amount of whole packets
                int packetAdjustedRangeSize = (int)range.Length * bitsPerByte + headerSize;
                int NumPacketsForRange = packetAdjustedRangeSize / maxTransferSize;

                //Looking at the remainder
                if (packetAdjustedRangeSize % maxTransferSize != 0)
                    NumPacketsForRange++;

                //Sum how many chunks this range will take.
                writeCount += NumPacketsForRange;
            }
            //Account for the additional 6 bytes needed to set a new memory starting address
            //on successive sparse writes.
            writeCount += modifiedRanges.Count;

            //Base Strategy on speed port
            WriteStrategy retVal = WriteStrategy.SmallestRange;
            // Byte span of a single write covering everything from the lowest to the highest
            // modified word, including the unchanged words in between.
            int numRangeBytes = (addrHi - addrLo + 1) * bitsPerByte;

            // Sparse evaluation runs only for blocks that are not MemoryBlockDefinition, because
            // it reads both images through GetDataRange and GetInstrumentDataRange.
            if (!(memDef is MemoryBlockDefinition))
            {
                // Converts the starting word address into a byte offset for GetDataRange.
                int addrLoBytes = FirmwareProtocolBase.GetRangeLengthInBytes((uint)addrLo, memDef.MemoryBlockSpecification.BitsPerWord);

                byte[] memoryBuffer = new byte[numRangeBytes];
                memDef.GetDataRange(addrLoBytes, ref memoryBuffer, 0, numRangeBytes);

                byte[] instrumentMemBuffer = liveMemoryBanks.GetInstrumentDataRange(memDef, addrLoBytes, numRangeBytes);

                //No reason to do sparse writes for these memory types. They are oftentimes just a few bits of flags scattered throughout the block.
                //Adding in this check also keeps the sparse ram downloads primarily for flash, which is needed at a higher level for the new DSP buffering.
                if (memDef.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.ASIC ||
                    memDef.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.PC ||
                    memDef.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.PMIC ||
                    memDef.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.Flash)
                {
                    if (IsValidCommand(InstrumentCommand.CompressedSparseWrite))
                    {
                        //Determine the smallest amount of bytes we can send
                        //Start with a bitfield, one bit per byte in the modified range..
                        int addressMapSize = AddressMapSize(numRangeBytes);
                        int numModifyBytes = NumberOfModifiedBytes(memoryBuffer, instrumentMemBuffer, numRangeBytes);
                        // Compressed cost: map bytes, plus one byte per differing byte, plus the
                        // count byte. Example: a 64-byte span with 5 changed bytes costs 8+5+1 =
                        // 14, far less than 64.
                        int sameSizeAddressMapNumBytes = addressMapSize + numModifyBytes + 1;
                        //Note that firmware currenty restricts these sparse writes to be under 255 (0xff). Ensure that we stay under that
                        //as there was an issue with Jupiter at one point where the huge block flash written to never changed.
                        if (addressMapSize <= 255 && sameSizeAddressMapNumBytes < numRangeBytes)
                        {
                            retVal = WriteStrategy.SparseMemIOV2;
                            // From here on the sparse cost replaces the range cost, so the
                            // specific-locations and successive checks below compare against it.
                            numRangeBytes = sameSizeAddressMapNumBytes;
                        }
                    }
                }
            }
            
            // Specific-location cost: each modified word's bytes plus 4 bytes of address. Example:
            // 3 modified words of 3 bytes each cost 3*(3+4) = 21 bytes.
            int numBytes = numModifiedBytes * (bitsPerByte + 4);
            // Can override the sparse choice whenever it is cheaper, but never for Flash or RAM,
            // which SpecificLocationsWriteStrategySupported rejects.
            if (SpecificLocationsWriteStrategySupported(memDef.MemoryBlockSpecification.MemoryGroup) &&  (numBytes < numRangeBytes))
            {
                retVal = WriteStrategy.SpecificLocations;
                numRangeBytes = numBytes;
            }

            // Packet count for the chosen single write, with one extra added on top of the
            // ceiling. Successive writes must beat that to be chosen.
            int count = ((numRangeBytes + headerSize) / maxTransferSize) + 1;
            if ((numRangeBytes + headerSize) % maxTransferSize != 0)
                count++;
            // Successive can replace any of the choices above, including SparseMemIOV2 and
            // SpecificLocations.
            if (writeCount < count)
            {
                retVal = WriteStrategy.Successive;
            }

            return retVal;
        }

        protected override bool SpecificLocationsWriteStrategySupported(MemoryGroupID memoryGroupID)
        {
            // Flash and RAM never use specific-location writes.
            return memoryGroupID != MemoryGroupID.Flash && 
                    memoryGroupID != MemoryGroupID.RAM;
        }

        protected override void WriteOnlyDifference(
                                    IMemoryBlockData targetBlock,
                                    IPhysicalMemoryBlockCollection liveMemoryBanks,
                                    bool verify)
        {
            Log.Info("Write - InstrumentHandle: " + InstrumentHandle);
            Log.Info("Write - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType.ToString());
            Log.Info("Write - verify flag: " + verify.ToString());

            //If we're in a sub-block const, don't do verification, because
            //the library cannot do per-const verification.  
            if (!(targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.ASIC ||
                    targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.PMIC))

            {
                verify = false;
            }

            //Assume implicitly that the instrument is connected and that
            //we're waiting for whatever authorizations we need.

            SetVerificationMode(verify);
            // The strategy is worked out after the verification mode is set, because successive
            // writes take the verify flag while the range writes do not.
            WriteStrategy ws = EvaluateWriteStrategy(targetBlock, liveMemoryBanks);
            MemoryRange readRange = null;

            switch (ws)
            {
                case WriteStrategy.SparseMemIOV2:
                    // The sparse path runs only when the compressed command was granted in the
                    // capability list. Otherwise it falls back to one smallest range.
                    if (IsValidCommand(InstrumentCommand.CompressedSparseWrite))
                    {
                        Log.Debug("SparseWrite");

                        // The range is passed to SparseWrite, which rebuilds it in parent word
                        // units when the block has a parent.
                        readRange = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                        SparseWrite(readRange, targetBlock, liveMemoryBanks, verify);

                        Log.Debug("Range Block :" + readRange.MemoryTypeName);
                        Log.Debug("Range Start :0x" + readRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + readRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                        RefreshBluetoothCharacteristicsIfNeeded(targetBlock.MemoryBlockSpecification.MemoryType);
                    }
                    else
                    {
                        Log.Debug("WriteSmallestRange");
                        readRange = WriteSmallestRange(targetBlock, liveMemoryBanks, readRange);

                        Log.Debug("Range Block :" + readRange.MemoryTypeName);
                        Log.Debug("Range Start :0x" + readRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + readRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                    }
                    break;
                case WriteStrategy.SmallestRange:
                    Log.Debug("WriteSmallestRange");
                    readRange = WriteSmallestRange(targetBlock, liveMemoryBanks, readRange);

                    Log.Debug("Range Block :" + readRange.MemoryTypeName);
                    Log.Debug("Range Start :0x" + readRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                    Log.Debug("Range Length:0x" + readRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                    break;
                case WriteStrategy.Successive:
                    Log.Debug("WriteModifiedRanges");
                    WriteModifiedRanges(targetBlock, liveMemoryBanks, verify);
                    break;
                case WriteStrategy.SpecificLocations:
                    // This checks the raw capability bit, not the ValidCommands list, so it works
                    // even though UpdateCommandCapability never lists this command.
                    if ((CapabilityFlags & (int)Capabilities.WriteAtSpecificLocationSupported) != 0)
                    {
                        Log.Debug("WriteSpecificLocations");
                        WriteSpecificLocations(targetBlock, liveMemoryBanks, verify);

                        // Specific-location writes have no single range, so the whole block,
                        // measured in words, becomes the checksum range.
                        readRange = new MemoryRange()
                        {
                            MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName,
                            StartAddress = 0,
                            Length = (uint)targetBlock.MemoryBlockSpecification.BufferLengthInWords
                        };
                        RefreshBluetoothCharacteristicsIfNeeded(targetBlock.MemoryBlockSpecification.MemoryType);
                    }
                    else
                    {
                        Log.Debug("WriteSmallestRange");
                        readRange = WriteSmallestRange(targetBlock, liveMemoryBanks, readRange);

                        Log.Debug("Range Block :" + readRange.MemoryTypeName);
                        Log.Debug("Range Start :0x" + readRange.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + readRange.Length.ToString("X6", CultureInfo.InvariantCulture));
                    }
                    break;

                default:
                    break;

            }

            // Successive writes leave readRange null, so they skip the range checksum here.
            if (base.BlockVerify && (null != readRange) && (readRange.Length > 0))
            {
                Log.Debug("VerifyRangeChecksum");
                VerifyRangeChecksum(readRange, targetBlock, true);
            }

            // After any strategy, even None, the live image is marked as matching the full target
            // block.
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, ((IByteBuffer)targetBlock).Length, false);
        }

        protected override MemoryRange WriteSmallestRange(
                                                         IMemoryBlockData targetBlock,
                                                         IPhysicalMemoryBlockCollection liveMemoryBanks,
                                                         MemoryRange range = null)
        {
            IMemoryBlockData newTargetBlock = null;
            IMemoryBlockData parentBlock = targetBlock.ParentBlockData;

            // When the word sizes match, the block is written as is. Otherwise it is rewrapped in
            // the parent's word size so the range is measured in parent words.
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == parentBlock.MemoryBlockSpecification.BitsPerWord)
            {
                Log.Debug("WriteSmallestRange using target block definition.");
                range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
                newTargetBlock = targetBlock;
            }
            else
            {
                // Total bits divided by the parent's word size. Example: 10 words of 16 bits
                // become 160/32 = 5 parent words.
                int numWords = targetBlock.MemoryBlockSpecification.BufferLengthInWords *
                    targetBlock.MemoryBlockSpecification.BitsPerWord /
                    parentBlock.MemoryBlockSpecification.BitsPerWord;

                Log.Debug("WriteSmallestRange creating custom block definition with parent word size.");

                if (targetBlock is MemoryBlockDefinition)
                {
                    // The temporary block takes the parent word size and the matching byte length.
                    // All other layout fields come from the target.
                    newTargetBlock = new MemoryBlockDefinition()
                    {
                        BitsPerWord = parentBlock.MemoryBlockSpecification.BitsPerWord,
                        IsBigEndian = targetBlock.MemoryBlockSpecification.IsBigEndian,
                        MemoryGroup = targetBlock.MemoryBlockSpecification.MemoryGroup,
                        VirtualAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
                        BaseInstrumentAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
                        Length = (uint)(numWords * (parentBlock.MemoryBlockSpecification.BitsPerWord / 8)),
                        ParentCollection = ((MemoryBlockDefinition)targetBlock).ParentCollection,
                        ParentMemoryType = targetBlock.MemoryBlockSpecification.ParentMemoryType,
                        MemoryType = targetBlock.MemoryBlockSpecification.MemoryType,
                        BufferLengthInWords = numWords
                    };
                }
                else
                {
                    var memspec = targetBlock.MemoryBlockSpecification;
                    newTargetBlock = MemoryBlockBase.CreateTemporaryBlock(
                        new MemoryBlockSpecification(memspec.BaseInstrumentAddress,
                                                    memspec.MemoryType,
                                                    memspec.MemoryGroup,
                                                    (uint)(numWords * (parentBlock.MemoryBlockSpecification.BitsPerWord / 8)),
                                                    memspec.ParentMemoryType,
                                                    parentBlock.MemoryBlockSpecification.BitsPerWord,
                                                    numWords,
                                                    memspec.IsBigEndian,
                                                    memspec.BaseInstrumentAddress, //Probably not the right VA mapping, but shouldn't matter.
                                                    memspec.DeviceAddress),
                                                    targetBlock.ParentBlockData);
                }
                range = liveMemoryBanks.FindSmallestModifiedRange(newTargetBlock);
            }

            // No write is sent when nothing differs, but the empty range is still returned so the
            // caller can log it.
            if (range.Length > 0)
                WriteMemoryRange(newTargetBlock, range);

            return range;
        }

        protected override void WriteMemoryRange(IMemoryBlockData targetBlock, MemoryRange memRange)
        {
            base.WriteMemoryRange(targetBlock, memRange);
            // After a range write to a Bluetooth memory type, the firmware's Bluetooth view is
            // refreshed.
            RefreshBluetoothCharacteristicsIfNeeded(targetBlock.MemoryBlockSpecification.MemoryType);
        }

        /// <summary>
        /// Returns maximum message length in bytes.  
        /// </summary>
        /// <returns>A value in bytes of the max message length for the firmware protocol driver.</returns>
        private uint MaxMessageLength()
        {
            //Limit the driver's message length to the maximum message length in bytes.
            return (ProtocolDriver.MaximumMessageLength > MaxMessageLengthInBytes ? MaxMessageLengthInBytes : ProtocolDriver.MaximumMessageLength) -
                    (MaxHeaderLengthInBytes + 1); //Make room for the block overhead
        }

        /// <summary>
        /// Performs the compresseded sparse write
        /// </summary>
        /// <param name="targetRange">range needs to be a 4-bytes-per-word range</param>
        /// <param name="targetBlock"> the memory block being written, its word length must be 4 bytes per word</param>
        /// <param name="liveMemoryBanks"></param>
        /// <param name="verify"></param>
        private void SparseWrite(MemoryRange targetRange, IMemoryBlockData targetBlock, IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            //High verbosity
            string channel = (InstrumentHandle.ProgrammerChannel == 0) ? " [Left]" : " [Right]";
            Log.Info("SparseWrite" + channel + " - InstrumentHandle: " + InstrumentHandle);
            Log.Info("SparseWrite" + channel + " - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType);
            Log.Info("SparseWrite" + channel + " - verify flag: " + verify.ToString());

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress((int)targetBlock.MemoryBlockSpecification.DeviceAddress);

            //Get the pertinent definitions and addresses
            IMemoryBlockData memDef = targetBlock;

            //Get the properly mapped range to write
            MemoryRange modifiedRange;

            // Child blocks are written through their parent, so the address and length are
            // converted into parent words.
            if (targetBlock.MemoryBlockSpecification.ParentMemoryType != MemoryTypeID.None)
            {
                memDef = targetBlock.ParentBlockData;
                modifiedRange = new MemoryRange();
                modifiedRange.MemoryTypeName = memDef.MemoryBlockSpecification.MemoryName;
                modifiedRange.MemoryTypeID = memDef.MemoryBlockSpecification.MemoryType;
                modifiedRange.StartAddress = targetBlock.CalcParentAddress(targetRange.StartAddress);
                modifiedRange.Length = targetBlock.CalcParentRangeLength(targetRange.StartAddress, targetRange.Length);
            }
            else
            {
                modifiedRange = new MemoryRange();
                modifiedRange.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
                modifiedRange.MemoryTypeID = targetBlock.MemoryBlockSpecification.MemoryType;
                modifiedRange.StartAddress = targetRange.StartAddress;
                modifiedRange.Length = targetRange.Length;
            }

            //Get the modified bytes from the memory image.
            int bytesPerWord = memDef.MemoryBlockSpecification.BitsPerWord / 8;
            int numBytes = (int)modifiedRange.Length * bytesPerWord;
            // Byte offset of the range start within the block, used both to read the images and as
            // the base address of the packets.
            int startAddrBytes = FirmwareProtocolBase.GetRangeLengthInBytes(modifiedRange.StartAddress, memDef.MemoryBlockSpecification.BitsPerWord);
            byte[] memoryBuffer = new byte[numBytes];
            memDef.GetDataRange(startAddrBytes, ref memoryBuffer, 0, numBytes);
            
            //Get the corresponding section of reference memory from the instrument
            byte[] instrumentMemBuffer = liveMemoryBanks.GetInstrumentDataRange(memDef, startAddrBytes, numBytes);

            //Create the byte space compressed buffer.
            var buffers = CalculateCompressedBuffer(memoryBuffer, instrumentMemBuffer, startAddrBytes, numBytes);

            //Early out / defensive, in the event of a scenario where a null return is possible.
            if (buffers == null) return;

            foreach (CompressedBuffer compressedBuffer in buffers)
            {
                #region Create packet to send
                //Adjust the length of the buffer.
                int len = compressedBuffer.buffer.Length;
                uint maxMessageLen = MaxMessageLength();
                // Each compressed packet has to fit in one message. CalculateCompressedBuffer
                // keeps packets under this same limit.
                if (len > maxMessageLen)
                {
                    throw new Exception("SparseWrite can not be used if packed buffer is larger than Max message Length");
                }

                // The packet's byte address replaces the range start for InitBlockTransfer.
                startAddrBytes = compressedBuffer.blockAddress;
                Log.Info("SparseWrite" + channel + " - MemoryBlock: " + targetBlock.ToString());
                Log.Info("SparseWrite" + channel + " - block address (byte address of the block within the memblock): " + compressedBuffer.blockAddress.ToString("X4", CultureInfo.InvariantCulture));
                int controlStructureLen = (int)MaxMessageLengthInBytes;
                Log.Info("SparseWrite" + channel + " - DataRange: " + numBytes.ToString("X4", CultureInfo.InvariantCulture));

                //Get the range from the compressed buffer - the range is at max message length or less.
                SSIControlImage.InitBlockTransfer(memDef, SlaveCommands.WriteLocationSpecific, startAddrBytes, len);
                // The payload goes right after the status and command fields of the SSI image.
                Array.Copy(compressedBuffer.buffer, 0, SSIControlImage.Image, TatraConstants.StatusLength + TatraConstants.CommandLength, len);
                // Wire length is the payload plus the full header.
                controlStructureLen = len + (int)MaxHeaderLengthInBytes;
                // The instrument has to be idle before each packet is written.
                this.WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, controlStructureLen, false);
                #endregion

                // Verify that it was done properly
                bool bResult = true;

                if (PacketVerify)
                {
                    // With packet verification on, any packet that fails aborts the rest of the
                    // write with an IOIntegrityException.
                    bResult = VerifyPacket(controlStructureLen);
                }
                if (bResult == false)   // Something is wrong with our data packet
                {
                    throw new IOIntegrityException(this.GetType().Name + ".Write: " +
                        "Packet verification failed. " + targetBlock.MemoryBlockSpecification.MemoryType.ToString(), null);
                }
            }
        }

        //The compressed rep sent to firmware uses a byte per bit for the write location bitmask.
        private struct CompressedBuffer
        {
            public int blockAddress;
            public byte[] buffer;
        };

        //The comrpessed buffers here send an address map with one bit per byte which is written(modified). We don't know what max message length
        //is at this point, so we continue to add to the payload of the buffer until we have hit the data length limit. 

        // Returns: A list of address maps to be used in the sparse writes.
        private List<CompressedBuffer> CalculateCompressedBuffer(byte[] memoryBuffer, byte[] instrumentMemBuffer, int blockAddress, int modifiedRangeSize)
        {
            var retBuffer = new List<CompressedBuffer>();
            uint maxMessageLen = MaxMessageLength();
            //Here it makes sense to assume a max byte transfer equal to max bytes per message.
            int numBytesInBuffer = 0;
            int bitmaskBufIndex = 0;
            int blockStartIndex = 0;

            byte[] payloadBuf = new byte[maxMessageLen];
            byte[] bitmaskBuf = new byte[maxMessageLen];

            byte[] newBuf;

            //Looking for the modified bytes to write - only those will get written to the instrument,
            //And only a map of what has changed will be expected by the instrument.
            for (int i = 0; i < modifiedRangeSize; i++)
            {
                // A byte counts as modified only when the image byte differs from the instrument's
                // copy; equal bytes are skipped and cost neither payload nor a bitmask bit.
                if (memoryBuffer[i] != instrumentMemBuffer[i])
                {
                    //So, let's take this byte into account.
                    var mapByte = ((i - blockStartIndex) / 8) + 1; //We round up to the nearest whole amount of bytes required with the 1's
                    // Packet size if this byte is added: payload so far, plus this byte, plus the
                    // map bytes up to mapByte, plus the count byte. It must stay strictly under
                    // the maximum message length.
                    if ((numBytesInBuffer + (1 + mapByte + 1)) < maxMessageLen) //Let's add another index here for the blockaddr (which is ALWAYS in bytes).
                    {
                        payloadBuf[numBytesInBuffer] = memoryBuffer[i];
                        numBytesInBuffer++;

                        // The map length in a packet is the highest map byte touched so far, so
                        // trailing unmodified bytes add no map bytes.
                        bitmaskBufIndex = mapByte; //The actual number of bits of the bitmask that matter could be mapByte*8.

                        var bitmaskbit = (i - blockStartIndex) % 8;
                        //Write a 1 into the potentially existing stream of 1's in the map.
                        var bitmaskByte = Convert.ToByte(1 << bitmaskbit);


                        // OR keeps bits already set for earlier modified bytes that share this map
                        // byte.
                        bitmaskBuf[mapByte] = Convert.ToByte(bitmaskBuf[mapByte] | bitmaskByte);
                    }
                    else
                    {
                        //Packetize the buffer, add up to max message length, we're done here.
                        //Add a count of how many bytes, then the bitmask, then the buffer
                        newBuf = new byte[numBytesInBuffer + bitmaskBufIndex + 1];
                        // Convert.ToByte throws OverflowException above 255, so a packet's map
                        // cannot cover more than 255*8 bytes of address range.
                        newBuf[0] = Convert.ToByte(bitmaskBufIndex);

                        // The map is copied from index 1, matching the 1-based mapByte indexing,
                        // so bitmaskBuf[0] is never sent.
                        Array.Copy(bitmaskBuf, 1, newBuf, 1, bitmaskBufIndex);
                        Array.Copy(payloadBuf, 0, newBuf, bitmaskBufIndex + 1, numBytesInBuffer);


                        // blockAddress is a byte address. Each packet restarts its offsets at
                        // blockStartIndex, so its address moves forward by the same amount.
                        retBuffer.Add(new CompressedBuffer() { blockAddress = blockAddress + blockStartIndex, buffer = newBuf });

                        //We drop out and create a new one where we left off.
                        blockStartIndex = i;

                        payloadBuf[0] = memoryBuffer[i];
                        numBytesInBuffer = 1;
                        // The whole map is cleared so no bits from the previous packet carry over.
                        // The payload needs no clearing because numBytesInBuffer limits what is
                        // copied.
                        Array.Clear(bitmaskBuf, 0, bitmaskBuf.Length);
                        //Fill in the first block.
                        mapByte = ((i - blockStartIndex) / 8) + 1; //We round up to the nearest whole amount of bytes required with the 1's
                        var bitmaskbit = (i - blockStartIndex) % 8;
                        //Write a 1 into the potentially existing stream of 1's in the map.
                        var bitmaskByte = Convert.ToByte(1 << bitmaskbit);
                        bitmaskBuf[mapByte] = Convert.ToByte(bitmaskBuf[mapByte] | bitmaskByte);
                        bitmaskBufIndex = mapByte;
                    }
                }
            }
            //At the end, we need a running buffer.
            newBuf = new byte[numBytesInBuffer + bitmaskBufIndex + 1];
            newBuf[0] = Convert.ToByte(bitmaskBufIndex);

            Array.Copy(bitmaskBuf, 1, newBuf, 1, bitmaskBufIndex);
            Array.Copy(payloadBuf, 0, newBuf, bitmaskBufIndex + 1, numBytesInBuffer);


            // The returned list is never empty and never null, so the null check in SparseWrite is
            // a guard only.
            retBuffer.Add(new CompressedBuffer() { blockAddress = blockAddress + blockStartIndex, buffer = newBuf});
            return retBuffer;
        }

        private int NumberOfModifiedBytes(byte[] memoryBuffer, byte[] instrumentMemBuffer, int numberOfBytesInModifiedRange)
        {
            int ret = 0;
            for (int i = 0; i < numberOfBytesInModifiedRange; i++)
            {
                if (memoryBuffer[i] != instrumentMemBuffer[i])
                {
                    ret = ret + 1;
                }
            }
            return ret;
        }


        private int AddressMapSize(int numberOfBytesInModifiedRange)
        {
            // Ceiling division by 8: one map bit per byte in the range. Example: 17 bytes need 3
            // map bytes and 16 bytes need 2.
            int ret = ((numberOfBytesInModifiedRange % 8) == 0) ? 0 : 1;
            return numberOfBytesInModifiedRange / 8 + ret;
        }


        
        /// <summary>
        /// Reports which radio commands are supported by Tatra3.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool IsRadioCommandSupported(RadioCommand command)
        {
            bool retVal = false;
            switch (command)
            {
                case RadioCommand.GetRFCapabilitiesFlags:
                    retVal = false;
                    break;
                case RadioCommand.GetRFTestResult:
                    retVal = false;
                    break;
                case RadioCommand.GetRSSI:
                    retVal = false;
                    break;
                case RadioCommand.SetASYId:
                    retVal = false;
                    break;
                case RadioCommand.SetRFMode:
                    retVal = false;
                    break;
                case RadioCommand.StartConstantWave:
                    retVal = false;
                    break;
                case RadioCommand.StopConstantWave:
                    retVal = false;
                    break;
                case RadioCommand.StartTemperatureMeasurement:
                    retVal = true;
                    break;
                case RadioCommand.GetTemperatureMeasurement:
                    retVal = true;
                    break;
                case RadioCommand.GetTemperatureSensorData:
                    retVal = false;
                    break;
                default:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Sends the command to the instrument to refresh the EEPROM
        /// view of memory buffers, which are otherwise protected from RF. 
        /// 
        /// Precondition: Requires that the 'Save to EEPROM' bit be enabled,
        /// otherwise the command does not execute.
        /// </summary>
        public void RefreshBluetoothCharacteristics()
        {
            if (!IsCommandSupported(FirmwareCommand.UpdateBluetoothStatus))
                return;

            //Command message, one byte long, carrying the refresh slave command code
            ProtocolDriver.WriteWithStatus(0, 1,
                0, new byte[] { 29 }, 0, new byte[2]);
        }

        /// <summary>
        /// Enables or disables Wireless
        /// </summary>
        /// <param name="enable">True to enable; false to disable</param>
        public override void EnableWireless(bool enable)
        {
            if (IsCommandSupported(FirmwareCommand.WirelessEnable))
            {
                // Enable and disable share slave code 28. The direction goes in the parameter: 1
                // to enable, 0 to disable.
                var slaveCommand = GetCommandCode(PecsFirmwareCommand.WIRELESS_CONFIG_ENABLE);
                
                int parameter = 0;
                if (enable)
                {
                    parameter = 1;
                }

                SendSlaveCommand(slaveCommand, parameter);
                return;
            }
            throw new CommandNotSupportedException(FirmwareCommand.WirelessEnable);
        }

        /// <summary>
        /// Tests wireless status flag
        /// </summary>
        /// <returns></returns>
        public override bool IsWirelessActive()
        {
            // When the status is unsupported this returns false, so the instrument status bit is
            // never read.
            return IsStatusSupported(FirmwareStatusFlag.WirelessStatus)
                && TestStatus(InstrumentStatus.WirelessStatus);
        }

        #region IRadioCommands Members

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the RFCapabilitiesFlags property in IRadioCommands
        /// </summary>
        public int RFCapabilitiesFlags
        {
            get 
            {
                int result = 0;

                if(IsWirelessActive())
                {
                    // Reports only one flag, and only while wireless is active. Otherwise it
                    // returns 0.
                    result = 4096;
                }

                return result;
            }
            protected set
            {
                throw new NotSupportedException("IRadioCommands.RFCapabilitiesFlags_SET not supported for Tatra3.");
            }
        }


        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the RF_RSSI_Test() method in IRadioCommands
        /// </summary>
        public uint RF_RSSI_Test()
        {
            throw new NotSupportedException("IRadioCommands.RF_RSSI_Test() not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the StartConstantWave(int timeInMs) method in IRadioCommands
        /// </summary>
        public void StartConstantWave(int timeInMs)
        {
            throw new NotSupportedException("IRadioCommands.StartConstantWave(int timeInMs) not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the StartEchoBitErrorRate() method in IRadioCommands
        /// </summary>
        public void StartEchoBitErrorRate()
        {
            throw new NotSupportedException("IRadioCommands.StartEchoBitErrorRate() not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the StartReceiveBitErrorRate(int packetCount, int dataType) method in IRadioCommands
        /// </summary>
        public void StartReceiveBitErrorRate(int packetCount, int dataType)
        {
            throw new NotSupportedException("IRadioCommands.StartReceiveBitErrorRate(int packetCount, int dataType) not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the StartTransmitBitErrorRate(int packetCount, int dataType) method in IRadioCommands
        /// </summary>
        public void StartTransmitBitErrorRate(int packetCount, int dataType)
        {
            throw new NotSupportedException("IRadioCommands.StartTransmitBitErrorRate(int packetCount, int dataType) not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the StopBitErrorRate() method in IRadioCommands
        /// </summary>
        public void StopBitErrorRate()
        {
            throw new NotSupportedException("IRadioCommands.StopBitErrorRate() not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the StopConstantWave() method in IRadioCommands
        /// </summary>
        public void StopConstantWave()
        {
            throw new NotSupportedException("IRadioCommands.StopConstantWave() not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the ChannelTrimAndTune() method in IRadioCommands
        /// </summary>
        public int ChannelTrimAndTune(int channel)
        {
            throw new NotSupportedException("IRadioCommands.ChannelTrimAndTune(int channel) not supported for Tatra3.");
        }

        /// <summary>
        /// Wrapper on tatra firmware protocol for the implementation 
        /// of the ChannelTrimAndTune() method in IRadioCommands
        /// </summary>
        public int ChannelTrimAndTune(int aDivider, int mDivider, int trim)
        {
            throw new NotSupportedException("IRadioCommands.ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim) not supported for Tatra3");
        }

        #endregion IRadioCommands Members
        
        /// <summary>
        /// Downloads the verify module to the instrument, runs it and returns its result.
        /// </summary>
        /// <returns></returns>
        private uint DownloadAndExecuteVerifyModule(uint bootloaderAddr, uint pagedCodeAddr,
            FirmwareDefinitionType firmwareDefType)
        {
            Log.Debug("DownloadVerifyModule - ENTER");
            
            ConsumerApplicationType appType = ConsumerApplicationType.DSP_V11;
            if (ConfigurationManager.AppSettings["ConsumerAppType"] != null)
            {
                // Enum.Parse throws on a name that does not match ConsumerApplicationType.
                appType = (ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]);
            }

            var verifyData = FirmwareDataBuilder.CreateFirmwareData(
                appType,
                InstrumentHandle.FirmwareConfig,
                firmwareDefType
            );

            if (verifyData.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware == null)
            {
                Log.Debug("Verification firmware is unavailable; 'success' result faked");
                // Without a verify module, 0 is returned, which the caller treats as success.
                return 0;
            }

            // The Approved, Factory and Bootloader images shift the parameter and result words by
            // one.
            var extraDataSpace = (verifyData.FirmwareConfig.FirmwareID == FirmwarePart.Approved ||
                                  verifyData.FirmwareConfig.FirmwareID == FirmwarePart.Factory ||
                                  verifyData.FirmwareConfig.FirmwareID == FirmwarePart.Bootloader) ? 1 : 0;

            var verifyDownloader = new CFXObjectFile(FirmwareConfigLoader.GetFWDefFile(
                verifyData.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware)
            );

            verifyDownloader.Load();

            //Get the firmware info
            verifyDownloader.RangeCollection[0].Data[3 + extraDataSpace] = bootloaderAddr;
            verifyDownloader.RangeCollection[0].Data[4 + extraDataSpace] = pagedCodeAddr;

            //Stop the DSP
            Log.Info("DownloadVerifyModule - Stop the DSP");
            // The DSP is stopped before its code memory is overwritten with the verify module.
            StopDSP();

            //Download the code - stuff here
            Log.Debug("DownloadVerifyModule - Download the code");

            foreach (var range in verifyDownloader.RangeCollection)
            {
                var memBlock = verifyData.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);
                // Addresses are made relative to the block's base before the words are copied in.
                uint addr = range.StartAddress - memBlock.MemoryBlockSpecification.BaseInstrumentAddress;
                var downloadRange = new MemoryRange()
                {
                    MemoryTypeName = range.Range.MemoryTypeName,
                    Length = range.Range.Length,
                    StartAddress = addr
                };

                if (Log.IsInfoEnabled)
                {
                    Log.Info("DownloadVerifyModule - Download Address -> " +
                        range.StartAddress + " Length -> " + range.LengthInWords);
                }

                for (uint i = 0; i < range.LengthInWords; i++)
                {
                    memBlock.Data(addr, range.Data[i]);
                    addr++;
                }
                Write(InstrumentHandle, verifyData, downloadRange, true);
            }
            Log.Info("DownloadVerifyModule - Succeeded.");


            //Execute the sub program
            ExecuteSubProgram(verifyDownloader.SubProgramEntryPoint);

            // The module's result is read only after it has finished running.
            WaitForNotBusy();

            var result = new MemoryRange()
            {
                //Result location relative to the PECS memory space virtual base address
                StartAddress = (uint)(verifyDownloader.RangeCollection[0].StartAddress - 4096 + 2 + extraDataSpace),

                Length = 1,
                MemoryTypeName = "PRAM"
            };

            Read(InstrumentHandle, verifyData, result, false);

            // The result is read from the DFC block of verifyData, which the Read above is
            // expected to fill.
            var ret = (uint)verifyData.
                      MemoryBlockCollection.
                      CreateOrFind(MemoryTypeID.DFC).
                      Data(result.StartAddress);
            return ret;
        }


        private bool IsBluetoothCharacteristicsRefreshNeeded(MemoryTypeID memoryTypeId)
        {
            var ret = false;

            // Writes to these Bluetooth memory types trigger a characteristics refresh after the
            // write.
            switch (memoryTypeId)
            {
                case MemoryTypeID.MMIPBluetoothFlash1011:
                case MemoryTypeID.MMIPBluetoothFlash1012:
                case MemoryTypeID.BluetoothControl: //Flash 10,027
                case MemoryTypeID.BluetoothConvar: //Flash 10,028
                    ret = true;
                    break;
                default:
                    break;
            }

            return ret;
        }

        private void RefreshBluetoothCharacteristicsIfNeeded(MemoryTypeID memoryTypeId)
        {
            if (IsBluetoothCharacteristicsRefreshNeeded(memoryTypeId))
                RefreshBluetoothCharacteristics();
        }
    }
}
