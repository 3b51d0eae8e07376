/*
 * Parses a wireless discovery vendor-data block whose layout is chosen at bind time by the byte at
 * index 3 of the buffer, which must be 6, 7, 8 or 9. The constructor attaches a buffer. BindFields
 * then checks the fixed development version 96 and hands off to one per-layout binder, which
 * creates BitMaskField objects over the shared ByteBuffer. Every layout ends by binding the same
 * firmware block at its own start byte. Properties read and write through those fields, and
 * GetMdaSize maps the same byte-3 value to the expected total length.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Text;
    using Definition;
    using Zenrovio.Framework.IO;
    using log4net;

    /// <summary>
    /// Wireless Discovery MDA for development version 96
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class WirelessDiscoveryMdaV96 : WirelessDiscoveryMdaV4
    {
        /// <summary>
        /// The only development version BindFields accepts. The buffer constructor passes this
        /// value both to the internal buffer request and to BindFields, so that check always passes
        /// on that path.
        /// </summary>
        private const uint LatestVersion = 96;
        /// <summary>
        /// Entries go to the logger named for WirelessDiscoveryMdaBase rather than this class; only
        /// GetMdaSize writes to it, just before throwing.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof (WirelessDiscoveryMdaBase));
        /// <summary>
        /// These six fields are declared here and stay null until a layout binder assigns them;
        /// layout 6 assigns only _appId among them, through the firmware block.
        /// </summary>
        protected BitMaskField _appId;
        protected BitMaskField _crosBiCrosDeviceType;
        protected BitMaskField _isResetSettingsInProgress;
        protected BitMaskField _isBrandedBySuite;
        protected BitMaskField _isHeartRateReceiver;
        protected BitMaskField _hybridCircuitCode;

        /// <summary>
        /// Creates the object without attaching a buffer or binding fields, so every BitMaskField
        /// stays null until a binder runs.
        /// </summary>
        public WirelessDiscoveryMdaV96()
        {
        }

        /// <summary>
        /// Order matters here: BindFields reads ByteBuffer, so a buffer must be attached first, and
        /// LoadDefaultValues is called only after the fields are bound.
        /// </summary>
        public WirelessDiscoveryMdaV96(IByteBuffer byteBuffer)
        {
            // A null argument falls back to an internal buffer requested for version 96. Binding
            // still requires that buffer's byte 3 to hold 6 to 9 and its length to reach the
            // matching size, or the constructor throws.
            if (byteBuffer == null)
            {
                AttachToInternalBuffer(LatestVersion);
            }
            else
            {
                AttachToBuffer(byteBuffer);
            }

            // Throws MdaFormatException when the buffer is under 4 bytes or too short for its
            // layout. Throws MdaHasInvalidDevelopmentVersionException for an unknown layout byte
            // or firmware data version.
            BindFields(LatestVersion);
            LoadDefaultValues();
        }

        /// <summary>
        /// Gets the MDA byte length
        /// </summary>
        public override uint MdaByteLength => (uint)GetMdaSize(_version.ValueAsUInt);

        /// <summary>
        /// Gets the application identifier.
        /// </summary>
        /// <value>The application identifier.</value>
        public override int AppId
        {
            // Returns 0 instead of reading the field whenever the buffer length is below the AppId
            // start byte.
            get
            {
                // The below will handle reading the App Id if we have enough data.
                if (this.GetByteBuffer().Length >= _appId.StartByte)
                {
                    // Every layout binds AppId through the firmware block: at byte 84 for layout
                    // 6, 79 for layouts 7 and 8, and 83 for layout 9.
                    return (int)_appId.ValueAsUInt;
                }

                // A caller cannot tell this fallback 0 apart from an AppId field that really holds
                // 0.
                return 0;
            }
        }

        #region Return 20188.2-specific data

        /// <summary>
        /// Gets CROS/BiCROS device type of Instrument
        /// </summary>
        public override CrosBiCrosDeviceType CrosBiCrosDeviceType => (CrosBiCrosDeviceType)_crosBiCrosDeviceType.ValueAsUInt;
        /// <summary>
        /// The setter writes the bit first and then calls OnChanged. This field is bound only for
        /// layouts 7, 8 and 9.
        /// </summary>
        public override bool IsResetSettingsInProgress
        {
            get => _isResetSettingsInProgress.ValueAsBool;
            set
            {
                _isResetSettingsInProgress.ValueAsBool = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Bound only for layouts 8 and 9; the layout 7 binder leaves it untouched.
        /// </summary>
        public override bool IsBrandedBySuite
        {
            get => _isBrandedBySuite.ValueAsBool;
            set
            {
                _isBrandedBySuite.ValueAsBool = value;
                OnChanged();
            }
        }
        /// <summary>
        /// Bound only for layouts 8 and 9. In both cases it comes from the
        /// MdaDefinitionsWirelessDiscoveryMdaBLEV8 definition rather than the layout's own
        /// definition class.
        /// </summary>
        public override bool IsHeartRateReceiver
        {
            get => _isHeartRateReceiver.ValueAsBool;
            set
            {
                _isHeartRateReceiver.ValueAsBool = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets HybridCircuitCode of Instrument
        /// </summary>
        public override string HybridCircuitCode => Encoding.UTF8.GetString(_hybridCircuitCode.ValueAsByteArray);

        #endregion 

        /// <summary>
        /// Returns the size of the MDA based on the development version value
        /// </summary>
        public static int GetMdaSize(uint developmentVersion)
        {
            // The switch key is the layout value, not the development version 96. In the layout 6
            // binding _version reads byte 3, the byte BindFields switches on, so MdaByteLength
            // gives 85, 80, 80 or 84 for layouts 6 to 9. Each size is one more than that layout's
            // AppId byte, the furthest byte any binder reads.
            switch (developmentVersion)
            {
                case 6:
                    //Version6BytesExpected
                    return 85;
                case 7:
                case 8:
                    //Version7-8BytesExpected
                    return 80;
                case 9:
                    return 84;
                // Any other value, including 96 itself, is logged as a warning and then thrown as
                // MdaHasInvalidDevelopmentVersionException.
                default:
                    string message = string.Format(CultureInfo.InvariantCulture, "WirelessDiscoveryMda [WirelessDiscoveryMdaV96] has Invalid Development Version: {0}", developmentVersion);
                    m_log.Warn(message);
                    throw new MdaHasInvalidDevelopmentVersionException(message);
            }
        }

        /// <summary>
        /// Binds the fields that are packed and unpacked from the byte buffer.
        /// </summary>
        protected override void BindFields(uint developmentVersion)
        {
            // This argument is the development version; the layout number is read from the buffer
            // further down.
            if (developmentVersion != LatestVersion)
            {
                throw new MdaHasInvalidDevelopmentVersionException("Invalid Vendor Data version: " + developmentVersion);
            }

            // Index 3 is read next, so a buffer of 0 to 3 bytes is rejected here, before any
            // indexing.
            if (ByteBuffer.Length < 4)
            {
                throw new MdaFormatException("Invalid Vendor Data length: " + ByteBuffer.Length);
            }

            // The whole buffer is read into this array, which is used only for the length checks
            // and the two version bytes. The fields themselves are bound to ByteBuffer, not to
            // this array.
            byte[] vendorData = ByteBuffer.Read(0, ByteBuffer.Length);

            int inversionVersion = vendorData[3];

            // Each binder reassigns the shared base fields. Fields a binder does not assign keep
            // whatever an earlier binding left in them.
            switch (inversionVersion)
            {
                case 6:
                    BindVersion6Fields(vendorData);
                    break;
                case 7:
                    BindVersion7Fields(vendorData);
                    break;
                case 8:
                    BindVersion8Fields(vendorData);
                    break;
                case 9:
                    BindVersion9Fields(vendorData);
                    break;
                // Values outside 6 to 9 are rejected before any field is assigned, so the object
                // keeps its previous bindings.
                default:
                    throw new MdaHasInvalidDevelopmentVersionException("Invalid Wireless Discovery MDA version: " + inversionVersion);
            }
        }

        /// <summary>
        /// Gets or sets the CircuitFeaturePackageId type.
        /// When CircuitFeaturePackageId_MSBits is bound, the base implementation combines both parts;
        /// otherwise only the CircuitFeaturePackageId field is used.
        /// </summary>
        public override int CircuitFeaturePackageId
        {
            // Only the layout 6 binder sets _circuitFeaturePackageId_MSBits. Layouts 7 to 9 set it
            // to null, so for them the getter returns the single CFP field cast to int.
            get => _circuitFeaturePackageId_MSBits != null ? base.CircuitFeaturePackageId : (int)_circuitFeaturePackageId.ValueAsUInt;
            // Assignment throws for every layout, so the value can only be read through this
            // class.
            set => throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV96.CircuitFeaturePackageId (SET) is not implemented"));
        }

        /// <summary>
        /// Binds the fields for version 6, including CircuitFeaturePackageId_MSBits.
        /// </summary>
        private void BindVersion6Fields(byte[] vendorData)
        {
            // 85 bytes covers the firmware block that starts at 73, whose last bound byte, AppId,
            // sits at 84.
            if (vendorData.Length < 85)
            {
                throw new MdaFormatException("Invalid Vendor Data length. Expected 85 bytes, but received only " + ByteBuffer.Length);
            }

            // Layout 6 uses literal positions. The second argument is the byte position, as the
            // firmware block shows by passing fwDataStart offsets there, so Version reads byte 3,
            // the byte BindFields used to pick this binder.
            _version = new BitMaskField("Version", 3, 0, 8, true, ByteBuffer);
            _productFamilyId = new BitMaskField("ProductFamilyID", 4, 4, 10, true, ByteBuffer);
            _productLineId = new BitMaskField("ProductLine", 5, 6, 15, true, ByteBuffer);
            _matrixPeakOutput = new BitMaskField("PeakOutput", 7, 5, 8, true, ByteBuffer);
            _matrixGain = new BitMaskField("MatrixGain", 8, 5, 7, true, ByteBuffer);
            _matrixSlope = new BitMaskField("Slope", 9, 4, 16, true, ByteBuffer);
            _designGroupId = new BitMaskField("DesignGroupID", 11, 6, 13, true, ByteBuffer);
            _styleId = new BitMaskField("Style", 13, 3, 6, true, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField("CFP", 14, 1, 8, true, ByteBuffer);
            _serialNumberLength = new BitMaskField("SerialNumberLength", 15, 1, 4, true, ByteBuffer);
            _serialNumber = new BitMaskField("SerialNumber", 15, 5, 40, true, ByteBuffer);
            // Read at byte 21. Because this field is non-null, the CircuitFeaturePackageId getter
            // switches to the base implementation for this layout.
            _circuitFeaturePackageId_MSBits = new BitMaskField("CircuitFeaturePackageId_MSBits", 21, 1, 2, true, ByteBuffer);
            _fittingFormulaID = new BitMaskField("FittingFormulaID", 22, 4, 6, true, ByteBuffer);
            _side = new BitMaskField("Side", 23, 6, 1, true, ByteBuffer);
            _showAutoPathUI = new BitMaskField("ShowAutoPathUI", 24, 3, 1, true, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField("AllowedToBeReadByAnyZenrovioInspire", 24, 4, 1, true, ByteBuffer);
            _ffuStatus = new BitMaskField("FFUStatus", 25, 4, 2, true, ByteBuffer);
            _customerName = new BitMaskField("CustomerName", 26, 2, 40 * 8, true, ByteBuffer);
            _pairStarcomAddress = new BitMaskField("PairStarcomAddress", 66, 2, 22, true, ByteBuffer);

            // Byte 72 must hold firmware data version 1, and the firmware fields then start at 73.
            BindFirmwareDataVersion1Fields(vendorData, 73);
        }

        /// <summary>
        /// CircuitFeaturePackageId_MSBits is null and isBrandedBySuite is not supported for this MDA version.
        /// </summary>
        private void BindVersion7Fields(byte[] vendorData)
        {
            // 80 bytes reaches AppId at 68 + 11 = 79.
            if (vendorData.Length < 80)
            {
                throw new MdaFormatException("Invalid Vendor Data length. Expected 80 bytes, but received only " + ByteBuffer.Length);
            }

            // From here on, positions come from the V7 definition class rather than literals;
            // layout 8 reuses the same class.
            _version = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.Version, ByteBuffer);
            _productFamilyId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.MatrixGain, ByteBuffer);
            // Setting _matrixSlope and the MSBits field to null, rather than skipping them, clears
            // values that a previous layout 6 binding may have set.
            _matrixSlope = null;
            _designGroupId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.DesignGroupId, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.SerialNumber, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.StyleId, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.CircuitFeaturePackageId, ByteBuffer);
            _circuitFeaturePackageId_MSBits = null;
            // In layouts 7 to 9 _showAutoPathUI is bound to the AutoFitHasRun definition, so the
            // same member exposes that bit.
            _showAutoPathUI = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.AutoFitHasRun, ByteBuffer);
            _side = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.Side, ByteBuffer);
            _crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.CrosBiCrosDeviceType, ByteBuffer);
            _isResetSettingsInProgress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.IsResetSettingsInProgress, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
            _ffuStatus = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.HAFirmwareUpgradeStatus, ByteBuffer);
            _fittingFormulaID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.FittingFormula, ByteBuffer);
            _customerName = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.PatientName, ByteBuffer);
            _pairStarcomAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.DisplayPair, ByteBuffer);

            // Layout 7's firmware data version byte is at 67, and AppId ends up at 79.
            BindFirmwareDataVersion1Fields(vendorData, 68);
        }

        /// <summary>
        /// CircuitFeaturePackageId_MSBits is null for this MDA version. 
        /// </summary>
        private void BindVersion8Fields(byte[] vendorData)
        {
            // Uses the same 80-byte bound and firmware start as layout 7, since both take their
            // positions from the V7 class apart from the heart-rate field.
            if (vendorData.Length < 80)
            {
                throw new MdaFormatException("Invalid Vendor Data length. Expected 80 bytes, but received only " + ByteBuffer.Length);
            }

            _version = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.Version, ByteBuffer);
            _productFamilyId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.MatrixGain, ByteBuffer);
            _matrixSlope = null;
            _designGroupId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.DesignGroupId, ByteBuffer);
            // Indicates the instrument is branded by a suite.
            _isBrandedBySuite = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.IsBrandedBySuite, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.SerialNumber, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.StyleId, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.CircuitFeaturePackageId, ByteBuffer);
            _circuitFeaturePackageId_MSBits = null;
            _showAutoPathUI = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.AutoFitHasRun, ByteBuffer);
            _side = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.Side, ByteBuffer);
            _crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.CrosBiCrosDeviceType, ByteBuffer);
            _isResetSettingsInProgress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.IsResetSettingsInProgress, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
            _ffuStatus = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.HAFirmwareUpgradeStatus, ByteBuffer);
            _fittingFormulaID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.FittingFormula, ByteBuffer);
            _customerName = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.PatientName, ByteBuffer);
            // The only field in this binder taken from the BLEV8 definition class instead of the
            // V7 class.
            _isHeartRateReceiver = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.IsHeartRateReceiver, ByteBuffer);
            _pairStarcomAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV7.DisplayPair, ByteBuffer);

            // Same firmware placement as layout 7: the version byte is at 67 and AppId at 79.
            BindFirmwareDataVersion1Fields(vendorData, 68);
        }

        /// <summary>
        /// Binds the fields for version 9
        /// </summary>
        /// <param name="vendorData"> the vendor data buffer</param>
        private void BindVersion9Fields(byte[] vendorData)
        {
            // 84 bytes reaches AppId at 72 + 11 = 83.
            if (vendorData.Length < 84)
            {
                throw new MdaFormatException("Invalid Vendor Data length. Expected 84 bytes, but received only " + ByteBuffer.Length);
            }

            // Layout 9 takes its positions from the V9 definition class, except for
            // IsHeartRateReceiver.
            _version = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.Version, ByteBuffer);

            _productFamilyId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.MatrixGain, ByteBuffer);
            _matrixSlope = null;
            _designGroupId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.DesignGroupId, ByteBuffer);
            _isBrandedBySuite = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.IsBrandedBySuite, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.SerialNumber, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.StyleId, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.CircuitFeaturePackageId, ByteBuffer);
            // Set to null so the CircuitFeaturePackageId getter reads only the single CFP field
            // for this layout.
            _circuitFeaturePackageId_MSBits = null;
            _showAutoPathUI = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.AutoFitHasRun, ByteBuffer);
            _side = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.Side, ByteBuffer);
            _crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.CrosBiCrosDeviceType, ByteBuffer);
            _isResetSettingsInProgress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.IsResetSettingsInProgress, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
            _ffuStatus = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.HAFirmwareUpgradeStatus, ByteBuffer);
            _fittingFormulaID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.FittingFormula, ByteBuffer);
            _customerName = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.PatientName, ByteBuffer);
            // Shares the BLEV8 definition with layout 8.
            _isHeartRateReceiver = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.IsHeartRateReceiver, ByteBuffer);
            _pairStarcomAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.DisplayPair, ByteBuffer);
            // Only layout 9 binds this field. HybridCircuitCode decodes its raw bytes as UTF-8
            // with no trimming, so every byte, zero bytes included, becomes part of the returned
            // string.
            _hybridCircuitCode = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaV9.HybridCircuitCode, ByteBuffer);

            // Layout 9's firmware data version byte is at 71.
            BindFirmwareDataVersion1Fields(vendorData, 72);

        }

        /// <summary>
        /// Binds FW version 1 fields added in version 7. App Id was the last significant field added in FW version 1.
        /// </summary>
        /// <param name="vendorData">the vendor data buffer</param>
        /// <param name="fwDataStart">the byte position of the start of the FW Data</param>
        private void BindFirmwareDataVersion1Fields(byte[] vendorData, int fwDataStart)
        {
            //Check the FW Data version. Currently this is only 1
            int fwDataVersion = vendorData[fwDataStart - 1 /* fwVersion is one byte before the rest of the FW version fields begin */];
            // Only firmware data version 1 is understood. Any other value aborts binding after the
            // layout fields above have already been assigned.
            if (fwDataVersion != 1)
            {
                throw new MdaHasInvalidDevelopmentVersionException("Invalid FW Data version: " + fwDataVersion);
            }

            // Offsets run from fwDataStart + 0 to + 11, with + 4 and + 5 skipped and left unbound.
            // For example, with fwDataStart 68, Major is byte 68, PlatformID byte 74 and AppId
            // byte 79.
            _firmwareVersionMajor = new BitMaskField("FirmwareVersionMajor", fwDataStart, 0, 8, true, ByteBuffer);
            _firmwareVersionMinor = new BitMaskField("FirmwareVersionMinor", fwDataStart + 1, 0, 8, true, ByteBuffer);
            _firmwareVersionBuild = new BitMaskField("FirmwareVersionBuild", fwDataStart + 2, 0, 8, true, ByteBuffer);
            _firmwareVersionRevision = new BitMaskField("FirmwareVersionRevision", fwDataStart + 3, 0, 8, true, ByteBuffer);
            _platformID = new BitMaskField("PlatformID", fwDataStart + 6, 0, 8, true, ByteBuffer);
            _platformVersion = new BitMaskField("PlatformVersion", fwDataStart + 7, 0, 8, true, ByteBuffer);
            _firmwareID = new BitMaskField("FirmwareID", fwDataStart + 8, 0, 8, true, ByteBuffer);
            _fittingBreakingVersion = new BitMaskField("FittingBreakingVersion", fwDataStart + 9, 0, 8, true, ByteBuffer);
            _fittingCompatibleVersion = new BitMaskField("FittingCompatibleVersion", fwDataStart + 10, 0, 8, true, ByteBuffer);
            // AppId is the furthest byte read, which is why each layout's length check equals
            // fwDataStart + 12: 85, 80 and 84.
            _appId = new BitMaskField("AppId", fwDataStart + 11, 0, 8, true, ByteBuffer);
        }
    }
}
