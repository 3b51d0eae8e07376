/*
 * Extends the Tesla instrument with Bluetooth LE pairing storage, routing between active memory
 * blocks, firmware-upgrade state checks and a microphone frequency-shaping curve. GetMemoryType
 * redirects BLE, RSSI, paired-address and capacitive-touch block IDs to the block chosen by
 * ACTIVE_BLE_NVM_INDEX in BLE_RAM_NVMInformation, and it throws if that block is absent. The
 * paired-address property and SetBluetoothPairingInfo write byte arrays into the paired-device
 * block, storing a cleared pairing as 0xFF bytes. Copy fitting combines the base aspect with
 * mementos from FaradayCopyFittingExceptions, chosen by the source instrument's features.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Datalog;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.NonAcoustic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    public class FaradayInstrument : TeslaInstrument
    {
        public FaradayInstrument(AudiologyInstrumentDefinition definition)
            : base(definition)
        {
        }

		public override string PairedBluetoothAddress
        {
            get
            {
                string readValue = "";
                // Nothing is read unless the address parameter is defined; otherwise the getter
                // returns an empty string.
                if (this.GetParamDefinition(MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address, ParamIdentifier.BT_PAIRED_BLUETOOTH_ADDRESS, 0) != null)
                {
                    var sb = new StringBuilder();
                    // Elements are read from index 5 down to 0, each as two lowercase hex digits.
                    // For example, elements 0 to 5 holding 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 give
                    // "665544332211".
                    for (int i = 5; i >= 0; --i)
                    {
                        var tValue = (int)this.GetParamValue(MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address, ParamIdentifier.BT_PAIRED_BLUETOOTH_ADDRESS, i);
                        sb.Append(tValue.ToString("x2", CultureInfo.InvariantCulture));
                    }
                    string btaValue = sb.ToString();
                    // An address of six 0xFF bytes is the cleared value and reads back as an empty
                    // string.
                    readValue = btaValue.ToLowerInvariant() == "ffffffffffff" ? "" : btaValue;
                }
                return readValue;
            }
            protected set
            {
                if (this.GetParamDefinition(MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address, ParamIdentifier.BT_PAIRED_BLUETOOTH_ADDRESS, 0) != null)
                {
                    // An empty value is written as six 0xFF bytes, the form the getter maps back
                    // to an empty string. Other input should carry at least twelve hex digits,
                    // because six bytes are indexed below.
                    var bytes = (value == "") ? GetByteArrayFromHexString("ffffffffffff") : GetByteArrayFromHexString(value);

                    for (int i = 5; i >= 0; --i)
                    {
                        // bytes[5 - i] reverses the order, so the first hex pair lands in element
                        // 5 to match the getter. Writing "665544332211" stores 0x11 in element 0,
                        // and the getter returns the same string.
                        var thisByte = bytes[(5 - i)];
                        this.SetParamValue(MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address, ParamIdentifier.BT_PAIRED_BLUETOOTH_ADDRESS, i, thisByte);
                        // A change notification is raised after each of the six byte writes.
                        FireParameterDataChanged();
                    }
                }
            }
        }

        public override void SetBluetoothPairingInfo(string pairedBluetoothAddress, string pairedSerialNumber)
        {
            // Pairing data is written only for Hopper-or-newer instruments or Rome-or-newer 2.4
            // GHz families; all others return without writing anything.
            if (!this.IsHopperOrNewer() && !Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                return;
            }

            // This calls the base class's PairedBluetoothAddress, not the override above.
            base.PairedBluetoothAddress = pairedBluetoothAddress;

            // if mda BTA is blank, overwrite all other data as well
            var memoryBlock = MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address;

            // A blank address gives 2, 16 and 8 bytes of 0xFF for the diversifier, the long-term
            // key and the random number. Otherwise each array comes from BluetoothIdEncoder, using
            // this instrument's identity serial number and the paired serial number. IdentityMDA
            // is cast to IAudiologyIdentityMdaV1, so an identity of another type throws.
            var encryptedDiversifierBytes = (pairedBluetoothAddress == "") ? Enumerable.Repeat((byte)255, 2).ToArray() :
                BluetoothIdEncoder.GetEncodedValues(((IAudiologyIdentityMdaV1)this.IdentityMDA).SerialNumber, pairedSerialNumber).EncryptedDiversifier;

            var longTermKeyBytes = (pairedBluetoothAddress == "") ? Enumerable.Repeat((byte)255, 16).ToArray() :
                BluetoothIdEncoder.GetEncodedValues(((IAudiologyIdentityMdaV1)this.IdentityMDA).SerialNumber, pairedSerialNumber).LongTermKey;

            var randomNumberBytes = (pairedBluetoothAddress == "") ? Enumerable.Repeat((byte)255, 8).ToArray() :
                BluetoothIdEncoder.GetEncodedValues(((IAudiologyIdentityMdaV1)this.IdentityMDA).SerialNumber, pairedSerialNumber).RandomNumber;

            // Each array is written element by element into its own indexed parameter, so the
            // array lengths decide how many indices are written.
            for (int encDivIndex = 0; encDivIndex < encryptedDiversifierBytes.Length; encDivIndex++)
            {
                this.SetParamValue(memoryBlock, ParamIdentifier.BT_PAIRED_ENCRYPTED_DIVERSIFIER, encDivIndex, encryptedDiversifierBytes[encDivIndex]);
            }

            for (int ltKeyIndex = 0; ltKeyIndex < longTermKeyBytes.Length; ltKeyIndex++)
            {
                this.SetParamValue(memoryBlock, ParamIdentifier.BT_PAIRED_LTK_HIGH_BITS, ltKeyIndex, longTermKeyBytes[ltKeyIndex]);
            }

            for (int randNumIndex = 0; randNumIndex < randomNumberBytes.Length; randNumIndex++)
            {
                this.SetParamValue(memoryBlock, ParamIdentifier.BT_PAIRED_RANDOM_KEY, randNumIndex, randomNumberBytes[randNumIndex]);
            }
        }

        /// <summary>
        /// Turns pairs of hex digits into bytes from left to right, so "0a1B" gives {0x0A, 0x1B}.
        /// The length is hex.Length / 2, so a trailing odd digit is dropped. A pair that fails to
        /// parse becomes 0, and a null string throws.
        /// </summary>
        public byte[] GetByteArrayFromHexString(string hex)
        {
            var bytes = new byte[hex.Length / 2];

            for (int i = 0; i < bytes.Length; i++)
            {
                var byteSubstring = hex.Substring(i * 2, 2);

                Byte singleByte;
                Byte.TryParse(byteSubstring, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out singleByte);
                bytes[i] = singleByte;
            }

            return bytes;
        }

        public override MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID)
        {
            switch (memoryTypeID)
            {
                // Both NVM information IDs map straight to the BLE RAM copy without reading the
                // active index.
                case MemoryTypeID.NVMInformation:
                case MemoryTypeID.NVMInformationBackup:
                    memoryTypeID = MemoryTypeID.BLE_RAM_NVMInformation;
                    break;
                case MemoryTypeID.NVM_Master_BLE_Bond_Info:
                case MemoryTypeID.NVM_BLE_Bonding_Info:
                case MemoryTypeID.NVM_BLE_Bonding_Info_Backup:
                case MemoryTypeID.RAM_Master_BLE_Bond_Info:
                case MemoryTypeID.NVM_Slave_BLE_Bond_Info:
                case MemoryTypeID.RAM_Slave_BLE_Bond_Info:
                    // At active index 0, the master-side IDs (NVM or RAM master and the generic
                    // bonding info) resolve to the master block and the rest to the slave block.
                    // Index 1 or 2 forces master or slave for all six, so RAM_Slave_BLE_Bond_Info
                    // at index 1 returns NVM_Master_BLE_Bond_Info.
                    memoryTypeID = GetActiveBLEMemory(
                        ((memoryTypeID == MemoryTypeID.NVM_Master_BLE_Bond_Info) ||
                         (memoryTypeID == MemoryTypeID.NVM_BLE_Bonding_Info) ||
                         (memoryTypeID == MemoryTypeID.RAM_Master_BLE_Bond_Info))
                            ? MemoryTypeID.NVM_Master_BLE_Bond_Info
                            : MemoryTypeID.NVM_Slave_BLE_Bond_Info,
                        MemoryTypeID.NVM_Master_BLE_Bond_Info,
                        MemoryTypeID.NVM_Slave_BLE_Bond_Info);
                    break;
                case MemoryTypeID.NVM_Master_RSSI_Information:
                case MemoryTypeID.NVM_BLE_Stack_Configuration:
                case MemoryTypeID.NVM_BLE_Stack_Configuration_Backup:
                case MemoryTypeID.RAM_Master_RSSI_Information:
                case MemoryTypeID.RAM_Slave_RSSI_Information:
                case MemoryTypeID.NVM_Slave_RSSI_Information:
                    // RSSI information is routed the same way, with the stack configuration ID
                    // treated as master and its backup as slave.
                    memoryTypeID = GetActiveBLEMemory(
                        ((memoryTypeID == MemoryTypeID.NVM_Master_RSSI_Information) ||
                         (memoryTypeID == MemoryTypeID.NVM_BLE_Stack_Configuration) ||
                         (memoryTypeID == MemoryTypeID.RAM_Master_RSSI_Information))
                            ? MemoryTypeID.NVM_Master_RSSI_Information
                            : MemoryTypeID.NVM_Slave_RSSI_Information,
                        MemoryTypeID.NVM_Master_RSSI_Information,
                        MemoryTypeID.NVM_Slave_RSSI_Information);
                    break;
                case MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address:
                case MemoryTypeID.NVM_Paired_Bluetooth_Device_Address:
                    // At index 0 the requested ID is kept as it is; index 1 picks the RAM variant
                    // and index 2 the NVM one.
                    memoryTypeID = GetActiveBLEMemory(memoryTypeID, MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address, MemoryTypeID.NVM_Paired_Bluetooth_Device_Address);
                    break;
                case MemoryTypeID.NVM_CapatouchConfigurationFlags:
                case MemoryTypeID.NVM_RAM_CapatouchConfigurationFlags:
                case MemoryTypeID.NVM_FLASH_CapatouchConfigurationFlags:
                case MemoryTypeID.NVM_FLASH_Capatouch_Configuration_Parameters:
                    // At index 0 only the flash flags ID stays flash. The other three, including
                    // the flash configuration parameters, resolve to the RAM flags block.
                    memoryTypeID = GetActiveBLEMemory(
                        memoryTypeID == MemoryTypeID.NVM_FLASH_CapatouchConfigurationFlags
                            ? MemoryTypeID.NVM_FLASH_CapatouchConfigurationFlags
                            : MemoryTypeID.NVM_RAM_CapatouchConfigurationFlags, MemoryTypeID.NVM_RAM_CapatouchConfigurationFlags,
                        MemoryTypeID.NVM_FLASH_CapatouchConfigurationFlags);
                    break;
                case MemoryTypeID.NVM_Master_BLE_Device_Info:
                case MemoryTypeID.NVM_Slave_BLE_Device_Info:
                    memoryTypeID = GetActiveBLEMemory(
                        memoryTypeID == MemoryTypeID.NVM_Master_BLE_Device_Info
                            ? MemoryTypeID.NVM_Master_BLE_Device_Info
                            : MemoryTypeID.NVM_Slave_BLE_Device_Info, MemoryTypeID.NVM_Master_BLE_Device_Info,
                        MemoryTypeID.NVM_Slave_BLE_Device_Info);
                    break;
                case MemoryTypeID.NVM_Master_LE_Audio_Info:
                case MemoryTypeID.NVM_Slave_LE_Audio_Info:
                    memoryTypeID = GetActiveBLEMemory(
                        memoryTypeID == MemoryTypeID.NVM_Master_LE_Audio_Info
                            ? MemoryTypeID.NVM_Master_LE_Audio_Info
                            : MemoryTypeID.NVM_Slave_LE_Audio_Info, MemoryTypeID.NVM_Master_LE_Audio_Info,
                        MemoryTypeID.NVM_Slave_LE_Audio_Info);
                    break;

                default:
                    // Any other ID is left to the Tesla mapping.
                    memoryTypeID = base.GetMemoryType(memoryTypeID);
                    break;
            }

            return memoryTypeID;
        }

        /// <summary>
        /// Chooses among three candidates by the ACTIVE_BLE_NVM_INDEX value at element 0 of
        /// BLE_RAM_NVMInformation: 0 returns the caller's default, 1 the first block and 2 the
        /// second. Any other value throws AudiologyException, and so does a missing information
        /// block. Every redirected ID in GetMemoryType therefore fails the same way on such
        /// firmware.
        /// </summary>
        private MemoryTypeID GetActiveBLEMemory(MemoryTypeID indeterminateMemoryTypeID,
            MemoryTypeID memoryTypeForBlock1,
            MemoryTypeID memoryTypeForBlock2)
        {
            if (m_engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.BLE_RAM_NVMInformation) == null)
            {
                throw new AudiologyException("Unable to determine active block for a bluetooth device. Unable to locate BLE_RAM_NVMInformation block");
            }

            var nvmIndex = (int)m_engineeringInstrument.FirmwareData.GetParamValue(
                MemoryTypeID.BLE_RAM_NVMInformation,
                ParamIdentifier.ACTIVE_BLE_NVM_INDEX,
                0);

            switch (nvmIndex)
            {
                case 0:
                    return indeterminateMemoryTypeID;
                case 1:
                    return memoryTypeForBlock1;
                case 2:
                    return memoryTypeForBlock2;
                default:
                    throw new AudiologyException("Unable to determine active block for a bluetooth device. Invalid value -> " + nvmIndex.ToString(CultureInfo.InvariantCulture));
            }
        }

        protected override IParameterIdentifierTranslator GetParameterIdentifierTranslator(AudiologyInstrumentDefinition definition)
        {
            return new FaradayParameterIdentifierTranslator();
        }

        public override ParamIdentifierAcoustic GetParamID(ParamIdentifierAcoustic paramIdentifierAcoustic)
        {
            paramIdentifierAcoustic = base.GetParamID(paramIdentifierAcoustic);

			// Faraday uses the same PIDs as Tesla

            return paramIdentifierAcoustic;
        }

        protected override SerializationHelper GetSerializationHelper()
        {
            // The serializer receives the same index parameter and the same master and slave bond
            // blocks that GetActiveBLEMemory uses.
            return new FaradaySerializationHelper(MemoryTypeID.BLE_RAM_NVMInformation, ParamIdentifier.ACTIVE_BLE_NVM_INDEX, MemoryTypeID.NVM_Master_BLE_Bond_Info, MemoryTypeID.NVM_Slave_BLE_Bond_Info);
        }

        public override IDataLog ConstructDataLog(bool useSampleLogData)
        {
            // Instruments with the sensors-and-recommender data-log feature get the Healthable log
            // and all others the Paris log. Each call builds a new log and replaces the one held
            // in m_dataLog.
            if (Has(AudiologyFeature.DataLogsSensorsAndRecommenderV1))
            {
                m_dataLog = new FaradayHealthableDataLog(this, useSampleLogData);
            }
            else
            {
                m_dataLog = new FaradayParisDataLog(this, useSampleLogData);
            }
            return m_dataLog;
        }

        protected override IAccessoryPairingManager CreateAccessoryPairingManager()
        {
            // Each call returns a new manager bound to this instrument.
            return new PigAccessoryPairingManager(this);
        }

        public override void RefreshMicrophoneFrequencyShapingCurve()
        {
            var microphoneFrequencyShapingCurveIndex = ParamIdentifier.FN_ASSIST_FREQUENCY_WEIGHTING;

            var paramDefinition = GetParamDefinition(MemoryTypeID.Microphones_Configurations, microphoneFrequencyShapingCurveIndex, 0);
            // Nothing is written when the firmware lacks the weighting parameter or when no curve
            // can be calculated.
            if (paramDefinition != null)
            {
                var currentCurve = CalculateMicrophoneFrequencyShapingCurve(this);

                if (currentCurve != null)
                {
                    // Only elements 0 to 2 of the curve are written. With limits of -6 and 6, a
                    // value of 8.5 is stored as 6 and a value of -7 as -6.
                    for (var i = 0; i < 3; ++i)
                    {
                        //Clamp value to the parameter extents
                        var value = Math.Max(Math.Min(currentCurve[i], paramDefinition.MaxValue), paramDefinition.MinValue);
                        this.SetParamValue(MemoryTypeID.Microphones_Configurations, microphoneFrequencyShapingCurveIndex, i, value);
                    }

                    // One change notification is raised after all three writes.
                    FireParameterDataChanged();
                }
            }
        }

        /// <summary>
        /// Returns null when the target-match service is missing, when memory 5 is absent or when
        /// either target cannot be built. The measured target is memory 5 in the Test environment.
        /// The result holds one value per WOLA channel center: the prescribed average curve minus
        /// the measured one, interpolated at that frequency. For example, 30 dB prescribed and 24
        /// dB measured at a center give 6.
        /// </summary>
        public static double[] CalculateMicrophoneFrequencyShapingCurve(IAudiologyInstrument ai)
        {
            //Get prescribed (CAM2) and measured (MA4) targets
            //The prescribed target will be the 'normal' memory

            var nonAcousticTargetMatchVariableProvider = ai.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();

            if (nonAcousticTargetMatchVariableProvider == null)
            {
                return null;
            }

            var prescribedMemoryIndex = ai.FindStarNormalMemoryIndex();

            var prescribedTarget = SpecialTargetMatchProcessor.GetAcousticTarget(
                ai,
                prescribedMemoryIndex,
                nonAcousticTargetMatchVariableProvider);

            Zenrovio.Hia.Audiology.TargetGeneration.Target measuredTarget = null;

            // Some instruments don't have memory 5
            if (ai.GetMemory(5) != null)
            {
                measuredTarget =
                SpecialTargetMatchProcessor.GetTarget(
                    ai,
                    5,
                    MemoryEnvironment.Test,
                    nonAcousticTargetMatchVariableProvider);
            }

            if (prescribedTarget == null || measuredTarget == null)
            {
                return null;
            }

            //Ensure all parameters in the targets are in the same state
            //Differencing targets with different parameters will lead to bad results
            if (prescribedTarget.Coupler != Coupler.ZeroCC)
            {
                // Each target is set to the 0 cc coupler, memory-number mode and speech input, but
                // only where its value differs. Refresh follows each change so the average curve
                // reflects it before the two targets are subtracted.
                prescribedTarget.Coupler = Coupler.ZeroCC;
                prescribedTarget.Refresh();
            }
            if (measuredTarget.Coupler != Coupler.ZeroCC)
            {
                measuredTarget.Coupler = Coupler.ZeroCC;
                measuredTarget.Refresh();
            }

            if (prescribedTarget.Mode != TargetMode.Mode_UseMemoryNumber)
            {
                prescribedTarget.Mode = TargetMode.Mode_UseMemoryNumber;
                prescribedTarget.Refresh();
            }
            if (measuredTarget.Mode != TargetMode.Mode_UseMemoryNumber)
            {
                measuredTarget.Mode = TargetMode.Mode_UseMemoryNumber;
                measuredTarget.Refresh();
            }

            if (prescribedTarget.InputStimulus != InputStimulus.Speech)
            {
                prescribedTarget.InputStimulus = InputStimulus.Speech;
                prescribedTarget.Refresh();
            }
            if (measuredTarget.InputStimulus != InputStimulus.Speech)
            {
                measuredTarget.InputStimulus = InputStimulus.Speech;
                measuredTarget.Refresh();
            }

            //Determine difference curve
            var differenceCurve = prescribedTarget.AverageTargetCurve.SubtractCurve(measuredTarget.AverageTargetCurve);

            //Convert to weighting curve at frequencies expected
            return ai.Model.FrequencySetProvider.WOLAChannelCenters.Select(
                frequency => differenceCurve.InterpolateToFrequency(frequency)).ToArray();
        }

        /// <summary>
        /// HAFirmwareUpgradeInProgress - quick indicator of upgrade underway
        /// HAFirmwareUpgradeStatus - is the current progress of the upgrade 
        /// 
        ///  Normal && !HAFirmwareUpgradeInProgress - its running normally, not upgrading
        ///  _ 
        ///  HAFirmwareUpgradeInProgress && 
        ///  UpgradeStatus.Requested        - upgrade has been requested but nothing has started yet
        ///  _ 
        ///  HAFirmwareUpgradeInProgress && 
        ///  UpgradeStatus.Downloading      - its downloading the updated firmware onto the hia
        ///  _ 
        ///  HAFirmwareUpgradeInProgress && 
        ///  UpgradeStatus.Verifying        - its running verifications & checksums 
        ///  _ 
        ///  HAFirmwareUpgradeInProgress && 
        ///  UpgradeStatus.VerificationFailed - checksums or verification failed somewhere 
        ///  _ 
        ///  HAFirmwareUpgradeInProgress && 
        ///  UpgradeStatus.Installed        - firmware is successful installed and HIA is physically restarting
        /// </summary>
        public override bool DoesCurrentFFUStateInclude(HAFirmwareUpgradeState checkState)
        {
            // Every check returns false when the fitting MDA is not an IFittingMdaV1.
            var mda = this.FittingMDA as Audiology.Instrument.IFittingMdaV1;
            if (mda == null)
                return false;

            var ffuState = mda.HAFirmwareUpgradeStatus;

            // Not currently upgrading
            if (!mda.HAFirmwareUpgradeInProgress)
            {
                // Outside an upgrade only FirmwareAndParametersValid matches.
                if (checkState == HAFirmwareUpgradeState.FirmwareAndParametersValid)
                {
                    return true;
                }

                return false;
            }

            // During an upgrade the states form the ordered sequence Requested, Downloading,
            // Verifying, Failed, Installed, and a check is true once the current status has
            // reached it. With status Verifying, the checks for Requested, Downloading and
            // Verifying return true, while Failed and Installed return false.
            switch (checkState)
            {
                case HAFirmwareUpgradeState.Requested:
                    // Requested matches every in-progress status except
                    // FirmwareAndParametersValid, including statuses that no other case lists.
                    if (ffuState != HAFirmwareUpgradeState.FirmwareAndParametersValid)
                    {
                        return true;
                    }

                    return false;
                case HAFirmwareUpgradeState.Downloading:
                    if (ffuState == HAFirmwareUpgradeState.Downloading ||
                        ffuState == HAFirmwareUpgradeState.Verifying ||
                        ffuState == HAFirmwareUpgradeState.Failed ||
                        ffuState == HAFirmwareUpgradeState.Installed)
                    {
                        return true;
                    }

                    return false;
                case HAFirmwareUpgradeState.Verifying:
                    if (ffuState == HAFirmwareUpgradeState.Verifying ||
                        ffuState == HAFirmwareUpgradeState.Failed ||
                        ffuState == HAFirmwareUpgradeState.Installed)
                    {
                        return true;
                    }

                    return false;
                case HAFirmwareUpgradeState.Failed:
                    if (ffuState == HAFirmwareUpgradeState.Failed ||
                        ffuState == HAFirmwareUpgradeState.Installed)
                    {
                        return true;
                    }

                    return false;
                case HAFirmwareUpgradeState.Installed:
                    return ffuState == HAFirmwareUpgradeState.Installed;
                case HAFirmwareUpgradeState.FirmwareAndParametersValid:
                    // While an upgrade is in progress, this matches only if the reported status is
                    // still FirmwareAndParametersValid.
                    return ffuState == HAFirmwareUpgradeState.FirmwareAndParametersValid;

                default:
                    return false;
            }
        }

        protected override CopyFittingMementoAspect GetCopyFittingAspect(IAudiologyInstrument sourceInstrument)
        {
            // The base aspect comes first, then the gesture memento, then the optional groups in a
            // fixed order. The features are checked on the source instrument, and the
            // fall-detection and pairing mementos are also built from the source.
            var aspects = new List<CopyFittingMementoAspect>
            {
                base.GetCopyFittingAspect(sourceInstrument),
                FaradayCopyFittingExceptions.GetAspectToMaintainGestureEnabled(sourceInstrument, this),
            };

            if (sourceInstrument.Has(AudiologyFeature.FallDetectionOSv2_0))
            {
                aspects.AddRange(FaradayCopyFittingExceptions.GetAspectsToMaintainFallDetectionSensitivitySettings(sourceInstrument));
            }

            if (sourceInstrument.Has(AudiologyFeature.Le_Audio))
            {
                // AddRange enumerates the lazy sequence at once, so the cast and block lookups in
                // the helper run here.
                aspects.AddRange(FaradayCopyFittingExceptions.GetAspectsToMaintainAccessoryPairingInformation(sourceInstrument));
            }

            return new CompositeCopyFittingAspect(aspects.ToArray());
        }

        /// <summary>
        /// The override is empty, so it sets no parameter and the base implementation is not
        /// called.
        /// </summary>
        protected override void SetTCLFENGEnableParameterForTestMode()
        {
        }

        /// <summary>
        /// The added entry is the block that GetMemoryType resolves from the active index at the
        /// time of the call, so the list can change when that index changes.
        /// </summary>
        protected override IEnumerable<MemoryTypeID> GetWirelessInformationTypeIds()
        {
            // get base class wireless info list, it adds NVM_Slave_BLE_Bond_Info
            // and NVM_Master_BLE_Bond_Info IDs to returned enumarable
            var memoryTypes = base.GetWirelessInformationTypeIds().ToList();

            // add real ids that are related to paired bluetooth device

            // if current firmware has wireless info memory
            if (this.EngineeringInstrument.FirmwareData.MemoryBlockExists(MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address))
            {
                // add active memory block related to the memory above
                memoryTypes.Add(GetMemoryType(GetMemoryType(MemoryTypeID.NVM_RAM_Paired_Bluetooth_Device_Address)));
            }

            return memoryTypes;
        }
    }
}
