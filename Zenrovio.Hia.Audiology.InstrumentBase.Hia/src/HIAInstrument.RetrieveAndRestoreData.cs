using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    ///   Strategy implementation that knows how to get and set certain parameters
    ///   used by HIA_Instrument in particular.
    /// </summary>
    public abstract partial class HIAInstrument : AudiologyInstrumentBase
    {
        /// <summary>
        /// Gets serialized substring
        /// </summary>
        /// <param name="idx">idx</param>
        /// <param name="indexArray">Index array</param>
        /// <param name="SerialData">Serial data</param>
        private static string GetSerializedSubstring(int idx, int[,] indexArray, string SerialData)
        {
            if (indexArray[idx, 0] == -1)
            {
                return null;
            }

            // Each row of indexArray holds a segment start in column 0 and a header length in
            // column 1, so the content begins after the header. A start of -1 marks a segment that
            // is absent, and a start of 0 ends the table.
            int startIdx = indexArray[idx, 0] + indexArray[idx, 1];
            int endIdx = 0;
            string subStr;

            // find the start of the next present segment
            for (int offsetEndIdx = idx + 1; indexArray[offsetEndIdx, 0] != 0; offsetEndIdx++)
            {
                if ((endIdx = indexArray[offsetEndIdx, 0]) != -1)
                {
                    break;
                }
            }

            // Example: rows {10,2}, {-1,0}, {20,3}, {0,0} with idx 0 give startIdx 12 and endIdx
            // 20, so 8 characters are returned.
            subStr = SerialData.Substring(startIdx, (endIdx > 0 ? endIdx : SerialData.Length) - startIdx);

            // An empty segment comes back as null, the same as an absent one, so callers cannot
            // tell the two apart.
            if (subStr.Length == 0)
            {
                return null;
            }
            else
            {
                return subStr;
            }
        }

        /// <summary>
        /// HIA extension. This property returns the HIATaperLookup, which is set
        /// by instrument builders. It provides conversion to and from float psi and
        /// integer psi values.
        /// </summary>
        public HIATaperLookup TaperLookup
        {
            // The taper lookup must be assigned by the instrument builder before first use, and
            // the setter allows that only once. Assigning null leaves the property unset, so it
            // can still be assigned later.
            get { if (m_taperLookup == null) { throw new AudiologyException("Subclass of HIAInstrumentBuilder must fill in taper m_taperLookup"); } else return m_taperLookup; }
            set
            {
                if (this.m_taperLookup != null)
                {
                    // A second assignment throws, even when the same instance is passed again.
                    throw new System.InvalidOperationException("TaperLookup may not be reset once set.");
                }
                this.m_taperLookup = value;
            }
        }

        /// <summary>
        /// HIA extension. This property returns the HIAInstrumentBuilder which built this
        /// instrument.
        /// </summary>
        public HIAInstrumentBuilder InstrumentBuilder
        {
            get
            {
                if (m_instrumentBuilder == null) { throw new AudiologyException("HIAInstrumentBuilder not set."); }
                return m_instrumentBuilder;
            }
            internal set { m_instrumentBuilder = value; }
        }

        /// <summary>
        ///   HIA extension (non-CLS). Returns the inner instrument of this
        ///   AudiologyInstrumentBase.
        /// </summary>
        public static explicit operator EngineeringInstrument(HIAInstrument instrument)
        {
            return instrument.m_engineeringInstrument;
        }
        /// <summary>
        ///   HIA extension. Returns the inner engineering instrument of this
        ///   AudiologyInstrumentBase.
        /// </summary>
        public EngineeringInstrument EngineeringInstrument
        {
            get { return m_engineeringInstrument; }
        }

        internal void SetFixedDirectional(bool newValue)
        {
            m_isFixedDirectional = newValue;
        }

        internal void SuspendReserveGainForVolumeControlChangeHandling()
        {
            _allowVolumeControlChangeHandling = false;
        }

        internal void ResumeReserveGainForVolumeControlChangeHandling()
        {
            _allowVolumeControlChangeHandling = true;
        }

        public bool AllowReserveGainForVolumeControlChangeHandling()
        {
            return _allowVolumeControlChangeHandling;
        }

        /// <summary>
        /// Tells the model adapter that a change sequence is starting. The matching end call
        /// follows, whether or not any adjustment actually changed.
        /// </summary>
        protected override void OnBeginAdjustmentChangeTransaction()
        {
            ((HIAModelAdapter)Model.ModelAdapter).ModelChangeSequenceStarting();
        }

        protected override void OnEndAdjustmentChangeTransaction(bool anyAdjustmentActuallyChangedThisSequence)
        {
            ((HIAModelAdapter)Model.ModelAdapter).ModelChangeSequenceFinished();
        }



        /// <summary>
        ///   Writes the fitting MDA into the inner engineering instrument.
        /// </summary>
        protected override void WriteFittingMDAIntoInnerInstrument()
        {
            WriteMDABuffer(MemoryTypeID.FittingManufacturerDataArea, FittingMDA.GetBuffer());
        }

        protected override void WriteIdentityMDAIntoInnerInstrument()
        {
            WriteMDABuffer(MemoryTypeID.IDManufacturerDataArea, IdentityMDA.GetBuffer());
        }

        private void WriteMDABuffer(MemoryTypeID memTypeId, byte[] MdaBuffer)
        {
            EngineeringInstrument engInst = EngineeringInstrument;
            if (engInst == null)
                throw new AudiologyException(
                    string.Format(CultureInfo.InvariantCulture, "Can not write MDA for memTypeId = {0} to engineering instrument because it is NULL",
                                    memTypeId));
            IFirmwareData fwData = engInst.FirmwareData;
            // CreateOrFind makes sure the block exists before writing, so a device without the MDA
            // block still receives it. The buffer is written starting at offset 0.
            IMemoryBlockData memBlock = (IMemoryBlockData)fwData.MemoryBlockCollection.CreateOrFind(memTypeId);
            IByteBuffer memBlockBuffer = (IByteBuffer)memBlock;
            memBlockBuffer.Write(MdaBuffer, 0);
        }

        /// <summary>
        /// Handle logic for disabled voice languages
        /// </summary>
        protected void HandleCertainDisabledVoiceLanguages(IAudiologyInstrument otherInstrument)
        {
            double[] disabledLanguages = { 97, 49, 23, 24, 71, 72 };
            // -1 means there is no default voice-language position. Both instruments must have one
            // before any comparison is made.
            if (this.DefaultVoiceLanguagePosition != -1 && otherInstrument.DefaultVoiceLanguagePosition != -1)
            {
                bool suppressOrigVal = otherInstrument.IndicatorMgr.SuppressPositionChangeEvents;

                try
                {
                    // The value read from otherInstrument is compared with this instrument's own
                    // value. Only when the other value is in the disabled set is it overwritten
                    // with this instrument's value.
                    double ptnIVoiceLang = ((HIAInstrument)otherInstrument).GetParamValue(MemoryTypeID.HardwareConfig, ParamIdentifier.Pruritus_VoiceLanguageSetting);
                    double ptnIIVoiceLang = this.GetParamValue(MemoryTypeID.HardwareConfig, ParamIdentifier.Pruritus_VoiceLanguageSetting);
                    if (ptnIVoiceLang != ptnIIVoiceLang)
                    {
                        if (disabledLanguages.Contains(ptnIVoiceLang))
                        {
                            // Position-change events stay suppressed while the language is forced.
                            // The finally block restores the caller's previous suppression state,
                            // even if the set throws.
                            otherInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;

                            ((HIAInstrument)otherInstrument).SetParamValue(MemoryTypeID.HardwareConfig, ParamIdentifier.Pruritus_VoiceLanguageSetting, ptnIIVoiceLang);
                        }
                    }
                }
                finally
                {
                    otherInstrument.IndicatorMgr.SuppressPositionChangeEvents = suppressOrigVal;
                }
            }
        }

                #region .Net Instrument DiP Only functions

        #region RemoteControl RGC functionality

        /// <summary>
        /// RetrieveDTMFParamsForRGC
        /// </summary>
        /// <returns>
        /// Values of DTMFParams for RGC
        /// </returns>
        public double[] RetrieveDTMFParamsForRGC()
        {
            double[] DTMFParams = new double[6];
            // The array is always six entries long. Entries stay 0 when the feature or both
            // parameter layouts are missing, and RestoreDTMFParamsForRGC expects this same layout.
            if (this.Has(AudiologyFeature.RemoteControlFeatures))
            {
                if (this.GetParamDefinition(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit1, 0) != null)
                {
                    DTMFParams[0] = this.GetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit1, 0);
                    DTMFParams[1] = this.GetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit2, 0);
                    DTMFParams[2] = this.GetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit3, 0);
                    DTMFParams[3] = this.GetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDurationShort, 0);
                    DTMFParams[4] = this.GetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDurationMedium, 0);
                    DTMFParams[5] = this.GetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDurationLong, 0);
                }
                else if (this.GetParamDefinition(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFControlEnable, 0) != null)
                {
                    DTMFParams[0] = this.GetParamValue(MemoryTypeID.ExternalDevicePublicConfig, ParamIdentifier.DTMFControlEnable, 0);
                    DTMFParams[1] = this.GetParamValue(MemoryTypeID.ExternalDevicePublicConfig, ParamIdentifier.DTMFCode, 0);
                    DTMFParams[2] = this.GetParamValue(MemoryTypeID.ExternalDevicePublicConfig, ParamIdentifier.DTMFPreambleCode, 0);
                    DTMFParams[3] = this.GetParamValue(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFControlEnable, 0);
                    DTMFParams[4] = this.GetParamValue(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFCode, 0);
                    DTMFParams[5] = this.GetParamValue(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFPreambleCode, 0);
                }
            }
            return DTMFParams;
        }

        /// <summary>
        /// RestoreDTMFParamsForRGC
        /// </summary>
        /// <param name="values">Values to be restored to the DTMF Parameters for RGC</param>
        public void RestoreDTMFParamsForRGC(double[] values)
        {
            // values must hold at least six entries whenever either layout is present. Otherwise
            // an IndexOutOfRangeException is thrown partway through, after some parameters have
            // already been set.
            if (this.Has(AudiologyFeature.RemoteControlFeatures))
            {
                if (this.GetParamDefinition(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit1, 0) != null)
                {
                    this.SetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit1, 0, values[0], false);
                    this.SetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit2, 0, values[1], false);
                    this.SetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDigit3, 0, values[2], false);
                    this.SetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDurationShort, 0, values[3], false);
                    this.SetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDurationMedium, 0, values[4], false);
                    this.SetParamValue(MemoryTypeID.WirelessPublicConfig, ParamIdentifier.DTMFDurationLong, 0, values[5], false);
                }
                else if (this.GetParamDefinition(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFControlEnable, 0) != null)
                {
                    this.SetParamValue(MemoryTypeID.ExternalDevicePublicConfig, ParamIdentifier.DTMFControlEnable, 0, values[0], false);
                    this.SetParamValue(MemoryTypeID.ExternalDevicePublicConfig, ParamIdentifier.DTMFCode, 0, values[1], false);
                    this.SetParamValue(MemoryTypeID.ExternalDevicePublicConfig, ParamIdentifier.DTMFPreambleCode, 0, values[2], false);
                    this.SetParamValue(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFControlEnable, 0, values[3], false);
                    this.SetParamValue(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFCode, 0, values[4], false);
                    this.SetParamValue(MemoryTypeID.ExternalDevice, ParamIdentifier.DTMFPreambleCode, 0, values[5], false);
                }
            }
        }

        #endregion // RemoteControl RGC functionality

        public double[] RetrieveWirelessPrivateData(IAudiologyInstrument otherInstrument, out bool isDirty)
        {
            // isDirty is always reported as true. otherInstrument is not used, so the data is
            // always read from this instrument.
            isDirty = true;
            return GetWirelessPrivateData(this);
        }

        /// <summary>
        /// Get the info from the preserve list contained in the instrument.  This will be used to restore the items
        /// that we don't want to be factory set when someone selects reset to factory settings.
        /// </summary>
        /// <returns>Collection of param values to be preserved during a Reset To Factory Settings.  The key is the definition.So
        /// we can get the memory and address details if needed.</returns>
        public Dictionary<IParamDefinition, double> GetDataLogDataToPreserveForResetToFactorySettings()
        {
            if (!Definition.SupportsAudiologyFeature(AudiologyFeature.LoggingSupport))
            {
                return null;
            }

            Dictionary<IParamDefinition, double> dataLogData = new Dictionary<IParamDefinition, double>();
            EngineeringInstrument engInstrument = EngineeringInstrument;
            // Both this method and RestoreDataLogDataAfterResetToFactorySettings choose the block
            // with the same rule, so saved values are written back to the same block they were
            // read from.
            MemoryTypeID dataLogDataLoc = GetDataLogDataBlocks().Contains(MemoryTypeID.DataLogLogging) ? MemoryTypeID.DataLogLogging : MemoryTypeID.Logging;
            // Only parameters that exist in the chosen block are saved. The list returned can be
            // empty, but it is null when logging is not supported.
            foreach (IParamDefinition p in GetDataLogParamsToSkipDuringResetToFactory())
            {
                if (engInstrument.FirmwareData.ParamExists(dataLogDataLoc, p.ParameterIdentifier, (int)p.Channel))
                {
                    double value = GetParamValue(dataLogDataLoc, p.ParameterIdentifier, (int)p.Channel);
                    dataLogData.Add(p, value);
                }
            }
            return dataLogData;
        }

        /// <summary>
        /// Retrieves the RemoteControlAddress from the current session (which de and testbox do not restore during a twin)
        /// Intended for use in subclasses.
        /// </summary>
        /// <returns>a double representing the remote control address</returns>
        public virtual double RetrieveRemoteControlAddressFromCurrentView(IAudiologyInstrument otherInstrument)
        {
            double lowByte = ((HIAInstrument)otherInstrument).GetParamValue(MemoryTypeID.WirelessConfiguration, ParamIdentifier.RemoteAddressByte1, 0);
            double highByte = ((HIAInstrument)otherInstrument).GetParamValue(MemoryTypeID.WirelessConfiguration, ParamIdentifier.RemoteAddressByte2, 0);
            double midByte = ((HIAInstrument)otherInstrument).GetParamValue(MemoryTypeID.WirelessConfiguration, ParamIdentifier.RemoteAddressByte3, 0);
            // The bytes are passed as (low, high, mid) into parameters named (low, mid, high), so
            // RemoteAddressByte3 becomes bits 8-15 and RemoteAddressByte2 becomes bits 16-21.
            // DoubleToWirelessRemoteAddressArray writes bits 8-15 back to RemoteAddressByte2, so a
            // value read here and restored through RestoreRemoteControlAddressFromCurrentView does
            // not land in the same parameters.
            return WirelessRemoteAddressArrayToDouble(lowByte, highByte, midByte);
        }

        /// <summary>
        /// Restores the RemoteControlAddress to the current session (to keep track of the pseudorandom instrument id)
        /// Intended for use in subclasses.
        /// </summary>
        public virtual void RestoreRemoteControlAddressFromCurrentView(double sessionRemoteControlAddress)
        {
            if (this.Definition.SupportsAudiologyFeature(AudiologyFeature.RxWireless))
            {
                // A stored session address is written back only when remote control or the
                // cell-phone/entertainment link is enabled (Position 1). Otherwise the
                // remote-control feature is switched off instead.
                if ((this.Adjustments["RemoteControlEnabled"] != null &&
                    ((IPositionAdjustment)this.Adjustments["RemoteControlEnabled"]).Position == 1) ||
                    (this.Adjustments["CellPhoneEntertainmentDeviceEnabled"] != null &&
                    ((IPositionAdjustment)this.Adjustments["CellPhoneEntertainmentDeviceEnabled"]).Position == 1))
                {
                    double[] newAddress = DoubleToWirelessRemoteAddressArray(sessionRemoteControlAddress);
                    this.SetParamValue(MemoryTypeID.WirelessConfiguration, ParamIdentifier.RemoteAddressByte1, newAddress[0]);
                    this.SetParamValue(MemoryTypeID.WirelessConfiguration, ParamIdentifier.RemoteAddressByte2, newAddress[1]);
                    this.SetParamValue(MemoryTypeID.WirelessConfiguration, ParamIdentifier.RemoteAddressByte3, newAddress[2]);
                }
                else
                {
                    this.InstrumentRemoteControlFeature.IsEnabled = false;
                }
            }

            // The refresh runs on every path, including devices without RxWireless, so the
            // adjustment always reflects the current parameters.
            this.RefreshRemoteControlAdjustment();
        }

        /// <summary>
        /// Decompose the int in 3 bytes
        /// </summary>
        /// <param name="address">int to decompose</param>
        /// <returns>decomposition in a double array</returns>
        private double[] DoubleToWirelessRemoteAddressArray(double address)
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, and throws
            // OverflowException outside the Int32 range. Only the low 22 bits survive the masks
            // below. Example: 341010 (0x053412) splits into 0x12, 0x34 and 0x05.
            int intValue = Convert.ToInt32(address);
            double[] retVal = new double[3];
            retVal[0] = Convert.ToDouble(intValue & 0xFF);
            retVal[1] = Convert.ToDouble((intValue & 0xFF00) >> 8);
            // The top piece keeps 6 bits (0x3F), matching the 6-bit mask in
            // WirelessRemoteAddressArrayToDouble.
            retVal[2] = Convert.ToDouble((intValue & 0x3F0000) >> 16);
            return retVal;
        }

        /// <summary>
        /// Compact the 3 bytes in one int
        /// </summary>
        /// <param name="lowByte">byte 1</param>
        /// <param name="midByte">byte 2</param>
        /// <param name="highByte">byte 3</param>
        /// <returns>compact int value</returns>
        private double WirelessRemoteAddressArrayToDouble(double lowByte, double midByte, double highByte)
        {
            // The three pieces are masked to 8, 8 and 6 bits, so the packed address spans 22 bits;
            // any higher bits in the inputs are dropped. Example: 0x12, 0x34, 0x05 packs to
            // 0x053412 = 341010.
            int byte1 = Convert.ToInt32(lowByte) & 0xFF;
            int byte2 = (Convert.ToInt32(midByte) & 0xFF) << 8;
            int byte3 = (Convert.ToInt32(highByte) & 0x3F) << 16;

            return Convert.ToDouble(byte3 | byte2 | byte1);
        }

        /// <summary>
        /// Get the wireless config memory data
        /// </summary>
        /// <returns>wireless config memory data in a double array</returns>
        public double[] GetWirelessConfigData()
        {
            return GetData(MemoryTypeID.WirelessConfiguration, () => this.Has(AudiologyFeature.RxWireless));
        }

        /// <summary>
        /// Get all wireless information memory data supported. This includes:
        /// WirelessInformation, WirelessInformationDualChannel, MobileConfiguration(headset)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Tuple<MemoryTypeID, double[]>> GetWirelessInformationData()
        {
            var memoryTypeIds = GetWirelessInformationTypeIds();

            var tuples = new List<Tuple<MemoryTypeID, double[]>>();
            foreach (var id in memoryTypeIds)
            {
                var data = GetData(id, () => this.Has(AudiologyFeature.WirelessRFDiagnostics));
                tuples.Add(Tuple.Create(id, data));
            }

            return tuples;
        }

        /// <summary>
        /// Gets all the wireless memory slots for a product
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<MemoryTypeID> GetWirelessInformationTypeIds()
        {
            yield return GetMemoryType(MemoryTypeID.WirelessInformation);
        }

        /// <summary>
        /// Get the slot based wireless memory data
        /// </summary>
        /// <returns>slot based wireless memory data in a double array</returns>
        public IEnumerable<Tuple<MemoryTypeID, double[]>> GetSlotBasedBluetoothAccessoryData()
        {
            var bluetoothAccessoryMemTypes = new[]
            {
                    MemoryTypeID.BluetoothAccessoryDevice1,
                    MemoryTypeID.BluetoothAccessoryDevice2,
                    MemoryTypeID.BluetoothAccessoryDevice3,
                    MemoryTypeID.BluetoothAccessoryDevice4,
                    MemoryTypeID.BluetoothAccessoryDevice5
                };

            var tuples = new List<Tuple<MemoryTypeID, double[]>>();
            foreach (var accessory in bluetoothAccessoryMemTypes)
            {
                var data = GetData(accessory, () => this.Has(AudiologyFeature.SlotBasedWirelessAccessories));
                tuples.Add(Tuple.Create(accessory, data));
            }

            return tuples;
        }

        /// <summary>
        /// Gets the custom tinnitus data.
        /// </summary>
        public double[] GetTinnitusCustomData()
        {
            return GetData(MemoryTypeID.CustomTinnitusData, () => this.Has(AudiologyFeature.WirelessTinnitusCustom));

        }

        /// <summary>
        /// Gets the NFMI pairing data.
        /// </summary>
        public double[] GetNFMIPairingData()
        {
            return GetData(MemoryTypeID.NearFieldMagneticInductionPairing, () => this.Has(AudiologyFeature.WirelessNfmiPairing));
        }

        /// <summary>
        /// Gets the data from a given memory type id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        private double[] GetData(MemoryTypeID id, Func<bool> predicate)
        {
            // Returns null, not an empty array, when the feature is absent. Element order follows
            // ParameterDefinitionList, and RestoreData depends on that order.
            if (predicate())
            {
                IParameterCollection parameters = EngineeringInstrument.FirmwareData.GetParameterCollection(id);
                double[] retVal = new double[parameters.ParameterDefinitionList.Count];
                int idx = 0;
                foreach (IParamDefinition param in parameters.ParameterDefinitionList)
                {
                    retVal[idx] = GetParamValue(id, param.ParameterIdentifier, (int)param.Channel);
                    ++idx;
                }
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Get the wireless private memory data
        /// </summary>
        /// <returns>wireless private memory data in a double array</returns>
        private static double[] GetWirelessPrivateData(IAudiologyInstrument instrument)
        {
            HIAInstrument speInstrument = (HIAInstrument)instrument;
            if (speInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RxWireless))
            {
                IParameterCollection parameters = speInstrument.EngineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.WirelessPrivateConfiguration);
                double[] retVal = new double[parameters.ParameterDefinitionList.Count];
                int idx = 0;
                foreach (IParamDefinition param in parameters.ParameterDefinitionList)
                {
                    retVal[idx] = speInstrument.GetParamValue(MemoryTypeID.WirelessPrivateConfiguration, param.ParameterIdentifier, (int)param.Channel);
                    ++idx;
                }
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Restore the wireless config memory data
        /// </summary>
        /// <param name="WirelessConfigData">wireless config memory data to restore</param>
        public void RestoreWirelessConfigDataDataInto(double[] WirelessConfigData)
        {
            RestoreData(WirelessConfigData, MemoryTypeID.WirelessConfiguration, () => this.Definition.SupportsAudiologyFeature(AudiologyFeature.RxWireless));
            // The refresh runs after the wireless configuration is rewritten, so the
            // remote-control adjustment matches the restored values.
            this.RefreshRemoteControlAdjustment();
        }


        /// <summary>
        /// Restore the wireless private memory data
        /// </summary>
        /// <param name="wirelessConfigDataToRestore">wireless private memory data to restore</param>
        public void RestoreWirelessPrivateData(double[] wirelessConfigDataToRestore)
        {
            RestoreData(wirelessConfigDataToRestore, MemoryTypeID.WirelessPrivateConfiguration, () => this.Has(AudiologyFeature.RxWireless));
        }

        /// <summary>
        /// Restore the wireless memory data
        /// </summary>
        /// <param name="wirelessInformationDataToRestore">wireless memory data to restore</param>
        public void RestoreWirelessInformationData(IEnumerable<Tuple<MemoryTypeID, double[]>> wirelessInformationDataToRestore, HashSet<ParamIdentifier> parametersToSkipRestore = null)
        {
            // Count() enumerates the sequence once here and the foreach enumerates it again, so a
            // lazily produced sequence runs twice. A null entry array inside a tuple is not
            // checked here and reaches RestoreData.
            if (wirelessInformationDataToRestore == null || wirelessInformationDataToRestore.Count() == 0)
            {
                return;
            }

            foreach (var tuple in wirelessInformationDataToRestore)
            {
                // Each tuple carries its own memory type, so data saved from one product's set of
                // wireless slots is written back slot by slot. Slots the feature gate rejects are
                // skipped.
                RestoreData(tuple.Item2, tuple.Item1, () => this.Has(AudiologyFeature.WirelessRFDiagnostics), parametersToSkipRestore);
            }
        }

        /// <summary>
        /// Restore the slot wireless memory data
        /// </summary>
        /// <param name="accessoryData">wireless memory data to restore</param>
        public void RestoreSlotBasedBluetoothAccessoryData(IEnumerable<Tuple<MemoryTypeID, double[]>> accessoryData)
        {
            if (accessoryData == null || accessoryData.Count() == 0)
            {
                return;
            }

            foreach (var tuple in accessoryData)
            {
                RestoreData(tuple.Item2, tuple.Item1, () => this.Has(AudiologyFeature.SlotBasedWirelessAccessories));
            }
        }

        /// <summary>
        /// Restores the custom tinnitus data.
        /// </summary>
        /// <param name="customTinnitusDataToRestore">custom tinnitus data to restore</param>
        public void RestoreTinnitusCustomData(double[] customTinnitusDataToRestore)
        {
            // A null array is ignored here. The NFMI restore has no such check, but the same thing
            // happens there unless the feature gate passes and a writable parameter is present.
            if (customTinnitusDataToRestore == null)
                return;

            RestoreData(customTinnitusDataToRestore, MemoryTypeID.CustomTinnitusData, () => this.Has(AudiologyFeature.WirelessTinnitusCustom));
        }

        /// <summary>
        /// Restores the NFMI pairing data.
        /// </summary>
        /// <param name="nfmiPairingDataToRestore">NFMI data to restore</param>
        public void RestoreNFMIPairingData(double[] nfmiPairingDataToRestore)
        {
            RestoreData(nfmiPairingDataToRestore, MemoryTypeID.NearFieldMagneticInductionPairing, () => this.Has(AudiologyFeature.WirelessNfmiPairing));
        }

        /// <summary>
        /// Restores the data in the dataLogData collection to the instrument
        /// </summary>
        /// <param name="dataLogData">the data to restore</param>
        public void RestoreDataLogDataAfterResetToFactorySettings(Dictionary<IParamDefinition, double> dataLogData)
        {
            if (!Definition.SupportsAudiologyFeature(AudiologyFeature.LoggingSupport))
            {
                return;
            }

            MemoryTypeID dataLogDataLoc = GetDataLogDataBlocks().Contains(MemoryTypeID.DataLogLogging) ? MemoryTypeID.DataLogLogging : MemoryTypeID.Logging;
            EngineeringInstrument engInstrument = EngineeringInstrument;
            // dataLogData is dereferenced without a null check. The restore only returns early
            // when logging is unsupported, which is the same case in which the getter returns
            // null.
            foreach (KeyValuePair<IParamDefinition, double> entry in dataLogData.AsEnumerable())
            {
                IParamDefinition param = engInstrument.FirmwareData.GetParamDefinition(dataLogDataLoc, entry.Key.ParameterIdentifier, (int)entry.Key.Channel);
                // The definition is looked up again on this instrument, so parameters that are
                // missing or read-only after the reset are skipped silently.
                if (param != null && !param.ReadOnly)
                {
                    SetParamValue(dataLogDataLoc, entry.Key.ParameterIdentifier, (int)entry.Key.Channel, entry.Value, false);
                }
            }
        }

        /// <summary>
        /// Restore the memory data
        /// </summary>
        /// <param name="data">memory data to restore</param>
        private void RestoreData(double[] data, MemoryTypeID id, Func<bool> predicate, HashSet<ParamIdentifier> parametersToSkipRestore = null)
        {
            // When the feature predicate is false, nothing is written and data is never examined.
            if (predicate())
            {
                IParameterCollection paramCollection = EngineeringInstrument.FirmwareData.GetParameterCollection(id);
                int idx = 0;
                foreach (IParamDefinition param in paramCollection.ParameterDefinitionList)
                {
                    // idx advances for every definition, including read-only and skipped ones, so
                    // data must be aligned one-to-one with ParameterDefinitionList exactly as
                    // GetData produced it. An array that is shorter than the list throws
                    // IndexOutOfRangeException. A null data array throws only when at least one
                    // writable parameter is not skipped.
                    if (!param.ReadOnly && parametersToSkipRestore?.Contains(param.ParameterIdentifier) != true)
                    {
                        SetParamValue(id, param.ParameterIdentifier, (int)param.Channel, data[idx], false);
                    }
                    ++idx;
                }
            }
        }

        public override bool HasSameHybridId(IAudiologyInstrument otherInstrument)
        {
            // A null otherInstrument returns false. Any other instrument is cast to HIAInstrument,
            // and that cast throws InvalidCastException if the instrument is not one.
            return otherInstrument != null
                && this.EngineeringInstrument.EngineeringInstrumentIdentity.HybridId.Equals(((HIAInstrument)otherInstrument).EngineeringInstrument.EngineeringInstrumentIdentity.HybridId);
        }
        #endregion
    }
}
