/*
 * Reads a fixed 110-byte discovery record from a byte buffer. The record is a body whose field
 * positions come from the BLEV6 definition set, followed by eight one-byte trailing values that
 * start at byte 102. The constructor first attaches either the caller's buffer or an internal one
 * for development version 7. BindFields then creates a BitMaskField over ByteBuffer for each field
 * in the layout, and LoadDefaultValues runs last. Most properties read straight from those fields,
 * so they reflect the shared buffer's bytes at call time. Descriptive values throw when set, while
 * the flag setters write into the buffer and then raise OnChanged.
 */
using System;
using System.Globalization;
using System.Text;
using log4net;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class WirelessDiscoveryMdaV7 : WirelessDiscoveryMdaV6
    {
        #region Constants

        #region Private Constants

        //---------------------------------------------------------------------
        private const Int32 kByteSize_Version = 102;
        private const Int32 kByteSize_FirmwareVersionMajor = 1;
        private const Int32 kByteSize_FirmwareVersionMinor = 1;
        private const Int32 kByteSize_FirmwareVersionBuild = 1;
        private const Int32 kByteSize_FirmwareVersionRevision = 1;
        private const Int32 kByteSize_PlatformID = 1;
        /// <summary>
        /// This byte is never read whole. BindFields splits it into PlatformVersion (bits 0–2) and
        /// FirmwareID (bits 3–7).
        /// </summary>
        private const Int32 kByteSize_PlatformFirmwareVersion = 1;
        private const Int32 kByteSize_FittingBreakingVersion = 1;
        private const Int32 kByteSize_FittingCompatibleVersion = 1;
        //--------------------------------------------------------------------------

        #endregion // Private Constants

        #endregion // Constants

        #region Private Data

        //------------------------------------------------------------------
        private const UInt32 _currentDevelopmentVersion = 7;
        /// <summary>
        /// The logger is named after WirelessDiscoveryMdaBase rather than this class, so GetMdaSize
        /// warnings are filed under the base type's name.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(WirelessDiscoveryMdaBase));
        /// <summary>
        /// These two flags are protected so that V8 and V9 can rebind them to their own definition
        /// sets in their BindFields overrides.
        /// </summary>
        protected BitMaskField _isBrandedBySuite;
        protected BitMaskField _isDemoUnit;
        //--------------------------------------------------------------------------

        #endregion

        #region Constructors

        #region WirelessDiscoveryMdaV7

        //------------------------------------------------------------------
        /// <summary>
        /// Create an unbound WirelessDiscoveryMdaV7
        /// </summary>
        public WirelessDiscoveryMdaV7() { }

        /// <summary>
        /// Create a WirelessDiscoveryMdaV7 and initialize it from an existing WirelessDiscoveryMdaV# byte buffer,
        /// or from an internal buffer when byteBuffer is null
        /// </summary>
        public WirelessDiscoveryMdaV7(IByteBuffer byteBuffer)
        {
            // A null buffer gets an internal buffer attached for version 7. Otherwise the caller's
            // buffer is attached, and later reads and writes of every bound field go through it.
            if (ReferenceEquals(byteBuffer, null))
            {
                AttachToInternalBuffer(_currentDevelopmentVersion);
            }
            else
            {
                AttachToBuffer(byteBuffer);
            }
            // Binding has to follow attaching, because every BitMaskField is created over
            // ByteBuffer as it stands at that moment.
            BindFields(_currentDevelopmentVersion);
            // Runs after binding, so all fields exist when the defaults load.
            LoadDefaultValues();
        } // WirelessDiscoveryMdaV7

        /// <summary>
        /// Returns the # of bytes required to represent a particular Development Version of the WirelessDiscoveryMdaBle
        /// </summary>
        /// <exception cref="MdaHasInvalidDevelopmentVersionException"> Thrown when developmentVersion is invalid </exception>
        public static int GetMdaSize(UInt32 developmentVersion)
        {
            // Only development version 7 is accepted. For example, GetMdaSize(6) logs a warning
            // and throws MdaHasInvalidDevelopmentVersionException instead of returning a size.
            switch (developmentVersion)
            {
                case _currentDevelopmentVersion:
                    // 102 + 8 × 1 = 110 bytes. This is the exact span BindFields covers, since the
                    // last trailing field sits at byte 109.
                    return kByteSize_Version + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild + kByteSize_FirmwareVersionRevision
                         + kByteSize_PlatformID + kByteSize_PlatformFirmwareVersion + kByteSize_FittingBreakingVersion + kByteSize_FittingCompatibleVersion;

                default:
                    // The invariant culture keeps the version number's formatting independent of
                    // the machine's locale in both the log line and the exception text.
                    string sResource = string.Format(CultureInfo.InvariantCulture, "WirelessDiscoveryMda [WirelessDiscoveryMdaV7] has Invalid Development Version: {0}", developmentVersion);
                    m_log.Warn(sResource);
                    throw new MdaHasInvalidDevelopmentVersionException(sResource);
            }
        } // GetMdaSize

        //------------------------------------------------------------------
        /// <summary>
        /// Get the length of the complete byte[] that makes up the MDA (including header and body).
        /// </summary>
        public override UInt32 MdaByteLength
        {
            get
            {
                // GetMdaSize is static, so it cannot be overridden. This virtual property is what
                // lets V8 and V9 report their own 118 bytes while V7 reports 110.
                return (UInt32)GetMdaSize(_currentDevelopmentVersion);
            }
        } // MdaByteLength

        #endregion // WirelessDiscoveryMdaV7

        #endregion // Constructors

        #region Properties

        #region Descriptive

        #region FirmwareVersionRevision

        //------------------------------------------------------------------
        /// <summary>
        /// GET the hearing aid Firmware Version Revision
        /// Set: Not implemented in WirelessDiscoveryMdaV7
        /// </summary>
        /// <exception cref="NotImplementedException"> Thrown when attempting to SET </exception>
        public override Int32 FirmwareVersionRevision
        {
            get
            {
                // Revision is the fourth trailing byte (offset 105), 8 bits wide, so its value is
                // 0–255 and the cast to int cannot overflow.
                return (int)_firmwareVersionRevision.ValueAsUInt;
            }
            set
            {
                // The setter touches nothing in the buffer. It only throws, which makes this value
                // read-only in this layout.
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV7.FirmwareVersionRevision (SET) is not implemented"));
            }
        }

        #endregion

        #region FirmwareID

        //------------------------------------------------------------------
        /// <summary>
        /// GET the hearing aid Firmware ID
        /// Set: Not implemented in WirelessDiscoveryMdaV7
        /// </summary>
        /// <exception cref="NotImplementedException"> Thrown when attempting to SET </exception>
        public override Int32 FirmwareID
        {
            get
            {
                // FirmwareID is bits 3–7 of the shared byte at offset 107. Its five bits give a
                // range of 0–31.
                return (int)_firmwareID.ValueAsUInt;
            }
            set
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV7.FirmwareID (SET) is not implemented"));
            }
        }

        #endregion

        #region FittingBreakingVersion

        //------------------------------------------------------------------
        /// <summary>
        /// GET the hearing aid Fitting Breaking Version
        /// Set: Not implemented in WirelessDiscoveryMdaV7
        /// </summary>
        /// <exception cref="NotImplementedException"> Thrown when attempting to SET </exception>
        public override Int32 FittingBreakingVersion
        {
            get
            {
                // Read from byte 108, the seventh trailing byte.
                return (int)_fittingBreakingVersion.ValueAsUInt;
            }
            set
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV7.FittingBreakingVersion (SET) is not implemented"));
            }
        }

        #endregion

        #region FittingCompatibleVersion

        //------------------------------------------------------------------
        /// <summary>
        /// GET the hearing aid Fitting Compatible Version
        /// Set: Not implemented in WirelessDiscoveryMdaV7
        /// </summary>
        /// <exception cref="NotImplementedException"> Thrown when attempting to SET </exception>
        public override Int32 FittingCompatibleVersion
        {
            get
            {
                // Read from byte 109, the last byte of the 110-byte record.
                return (int)_fittingCompatibleVersion.ValueAsUInt;
            }
            set
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV7.FittingCompatibleVersion (SET) is not implemented"));
            }
        }

        #endregion

        #region PlatformID

        //------------------------------------------------------------------
        /// <summary>
        /// GET the hearing aid Platform ID
        /// Set: Not implemented in WirelessDiscoveryMdaV7
        /// </summary>
        /// <exception cref="NotImplementedException"> Thrown when attempting to SET </exception>
        public override Int32 PlatformID
        {
            get
            {
                // Read as the whole byte at offset 106, so the range is 0–255.
                return (int)_platformID.ValueAsUInt;
            }
            set
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV7.PlatformID (SET) is not implemented"));
            }
        }

        #endregion

        #region PlatformVersion

        //------------------------------------------------------------------
        /// <summary>
        /// GET the hearing aid Platform Version
        /// Set: Not implemented in WirelessDiscoveryMdaV7
        /// </summary>
        /// <exception cref="NotImplementedException"> Thrown when attempting to SET </exception>
        public override Int32 PlatformVersion
        {
            get
            {
                // PlatformVersion is bits 0–2 of byte 107, giving a range of 0–7. The rest of that
                // byte belongs to FirmwareID.
                return (int)_platformVersion.ValueAsUInt;
            }
            set
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV7.PlatformVersion (SET) is not implemented"));
            }
        }

        #endregion

        #endregion // Descriptive

        #region Settings

        #region DeviceID

        //---------------------------------------------------------------
        public override string DeviceID
        {
            get
            {
                // The whole field is decoded as ASCII with no trimming. Any padding bytes stay in
                // the string as characters, and bytes above 127 come out as '?'.
                return Encoding.ASCII.GetString(_deviceID.ValueAsByteArray);
            }
        }

        #endregion // DeviceID

        #region PairStarcomAddress

        //---------------------------------------------------------------
        public override string PairStarcomAddress
        {
            get
            {
                // Uses the same ASCII decoding as DeviceID, applied to the field bound to the
                // OtherHearingAidID definition.
                return Encoding.ASCII.GetString(_pairStarcomAddress.ValueAsByteArray);
            }
        }

        #endregion // PairStarcomAddress

        #region CircuitFeaturePackageId

        //------------------------------------------------------------------
        /// <summary>
        /// GET the Circuit Feature Package Id
        /// Set: Not implemented in WirelessDiscoveryMdaV7
        /// </summary>
        /// <exception cref="NotImplementedException"> Thrown when attempting to SET </exception>
        public override int CircuitFeaturePackageId
        {
            get
            {
                // Only the bits of the CircuitFeaturePackageId definition are read.
                // _circuitFeaturePackageId_MSBits is null in this layout, so no high bits are
                // combined in.
                return (int)_circuitFeaturePackageId.ValueAsUInt;
            }
            set
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV7.CircuitFeaturePackageId (SET) is not implemented"));
            }
        }

        #endregion

        #region CrosBiCrosDeviceType

        //------------------------------------------------------------------
        /// <summary>
        /// GET: Returns the device's Cros/Bi-Cros configuration
        /// </summary>
        public override CrosBiCrosDeviceType CrosBiCrosDeviceType
        {
            get
            {
                // The raw number is cast straight to the enum. A value with no matching member
                // still casts without error, so callers can receive undefined enum values.
                return (CrosBiCrosDeviceType)_crosBiCrosDeviceType.ValueAsUInt;
            }
        } // CrosBiCrosDeviceType

        #endregion // CrosBiCrosDeviceType

        #region IsResetSettingsInProgress

        //------------------------------------------------------------------
        public override Boolean IsResetSettingsInProgress
        {
            get
            {
                return _isResetSettingsInProgress.ValueAsBool;
            }
            set
            {
                // The bit is written before OnChanged is raised, so a handler that reads the
                // property already sees the new value.
                _isResetSettingsInProgress.ValueAsBool = value;
                OnChanged();
            }
        } // IsResetSettingsInProgress

        #endregion // IsResetSettingsInProgress

        #region IsBrandedBySuite

        //------------------------------------------------------------------
        /// <summary>
        /// Gets/Sets whether the device is branded by the suite.
        /// </summary>
        public override Boolean IsBrandedBySuite
        {
            get
            {
                return _isBrandedBySuite.ValueAsBool;
            }
            set
            {
                // Follows the same pattern: write the bit into the shared buffer first, then
                // notify.
                _isBrandedBySuite.ValueAsBool = value;
                OnChanged();
            }
        }

        #endregion

        #region IsDemoUnit

        //------------------------------------------------------------------
        public override Boolean IsDemoUnit
        {
            get
            {
                return _isDemoUnit.ValueAsBool;
            }
            set
            {
                // Follows the same write-then-notify order as the other flag setters.
                _isDemoUnit.ValueAsBool = value;
                OnChanged();
            }
        }

        #endregion

        #endregion // Settings

        #region Mda control

        #region AppId

        //-----------------------------------------------------------------------
        public override int AppId
        {
            // Returns the constant 0 whatever the buffer holds, because no field backs AppId in
            // this layout.
            get { return 0; }
        } // AppId

        #endregion

        #endregion

        #endregion // Properties

        #region Methods

        #region Mda control

        #region BindFields

        /// <summary>
        /// Binds BitMaskFields to chunks of the ByteBuffer
        /// </summary>
        protected override void BindFields(UInt32 developmentVersion)
        {
            // .byteBuffer references the correct Bytes[] 
            // .each field is bound to the correct bytes[] and offset/mask applied
            _version = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.Version, ByteBuffer);
            // Every body field takes its position from the BLEV6 definition set and is created
            // over the same ByteBuffer, so all of them address one shared byte array.
            _productFamilyId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.MatrixGain, ByteBuffer);
            // The slope has no definition in this layout. It is set to null, which drops any
            // binding it held before.
            _matrixSlope = null;
            _designGroupId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.DesignGroupId, ByteBuffer);
            _isBrandedBySuite = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.IsBrandedBySuite, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.SerialNumber, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.StyleId, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.CircuitFeaturePackageId, ByteBuffer);
            // Set to null for the same reason, so CircuitFeaturePackageId has no high-bit
            // extension here.
            _circuitFeaturePackageId_MSBits = null;
            // Several field names differ from the definitions they bind to. _showAutoPathUI uses
            // AutoFitHasRun, _ffuStatus uses HAFirmwareUpgradeStatus, _customerName uses
            // PatientName, _deviceID uses HearingAidID and _pairStarcomAddress uses
            // OtherHearingAidID.
            _showAutoPathUI = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.AutoFitHasRun, ByteBuffer);
            _side = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.Side, ByteBuffer);
            _crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.CrosBiCrosDeviceType, ByteBuffer);
            _isResetSettingsInProgress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.IsResetSettingsInProgress, ByteBuffer);
            _isDemoUnit = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.IsDemoUnit, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
            _ffuStatus = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.HAFirmwareUpgradeStatus, ByteBuffer);
            _fittingFormulaID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.FittingFormula, ByteBuffer);
            _customerName = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.PatientName, ByteBuffer);
            _deviceID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.HearingAidID, ByteBuffer);
            _pairStarcomAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.OtherHearingAidID, ByteBuffer);

            // Construct fields parsed after the body
            Int32 fieldOffset = kByteSize_Version;
            //
            _firmwareVersionMajor = new BitMaskField("FirmwareVersionMajor", fieldOffset, 0, 8, true, ByteBuffer);
            // The trailing fields are placed by byte offset from 102, each at bit offset 0 with
            // width 8. That puts Major at 102, Minor at 103, Build at 104, Revision at 105 and
            // PlatformID at 106.
            _firmwareVersionMinor = new BitMaskField("FirmwareVersionMinor", fieldOffset + kByteSize_FirmwareVersionMajor, 0, 8, true, ByteBuffer);
            _firmwareVersionBuild = new BitMaskField("FirmwareVersionBuild", fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor, 0, 8, true, ByteBuffer);
            _firmwareVersionRevision = new BitMaskField("FirmwareVersionRevision", fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild, 0, 8, true, ByteBuffer);
            _platformID = new BitMaskField("PlatformID",
                                           fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild + kByteSize_FirmwareVersionRevision,
                                           0, 8, true, ByteBuffer);
            // The literal +5 equals the five preceding one-byte sizes, which gives byte 107. It
            // does not follow the size constants if they change. PlatformVersion takes 3 bits from
            // bit 0, and FirmwareID takes the other 5 from bit 3.
            _platformVersion = new BitMaskField("PlatformVersion", fieldOffset + 5, 0, 3, true, ByteBuffer);
            _firmwareID = new BitMaskField("FirmwareID", fieldOffset + 5, 3, 5, true, ByteBuffer);
            // The offset is 102 + 6 = 108 for the breaking version. The compatible version below
            // is at 109, ending at the 110 bytes GetMdaSize reports.
            _fittingBreakingVersion = new BitMaskField("FittingBreakingVersion",
                                                       fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild + kByteSize_FirmwareVersionRevision + kByteSize_PlatformID + kByteSize_PlatformFirmwareVersion,
                                                       0, 8, true, ByteBuffer);
            _fittingCompatibleVersion = new BitMaskField("FittingCompatibleVersion",
                                                         fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild + kByteSize_FirmwareVersionRevision + kByteSize_PlatformID + kByteSize_PlatformFirmwareVersion + kByteSize_FittingBreakingVersion,
                                                         0, 8, true, ByteBuffer);
        } // BindFields

        #endregion // BindFields

        #endregion // Mda control

        #endregion // Methods
    }
}
