/*
 * Describes the version 9 record. It has the same 118-byte size and trailing offsets as version 8,
 * but takes body field positions from the BLEV9 definition set. It adds no fields or properties of
 * its own, so everything it exposes comes through the V8 and V7 properties, now backed by the
 * fields this BindFields creates. The constructor attaches the caller's buffer or an internal
 * version 9 buffer, binds, then loads defaults.
 */
using System;
using System.Globalization;
using log4net;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class WirelessDiscoveryMdaV9 : WirelessDiscoveryMdaV8
    {
        #region Constants

        //---------------------------------------------------------------------
        private const Int32 kByteSize_Version = 110;
        private const Int32 kByteSize_NfmiAddress = 4;
        private const Int32 kByteSize_HeaderHash = 4;
        private const Int32 kByteSize_FirmwareVersionMajor = 1;
        private const Int32 kByteSize_FirmwareVersionMinor = 1;
        private const Int32 kByteSize_FirmwareVersionBuild = 1;
        private const Int32 kByteSize_FirmwareVersionRevision = 1;
        private const Int32 kByteSize_PlatformID = 1;
        private const Int32 kByteSize_PlatformFirmwareVersion = 1;
        private const Int32 kByteSize_FittingBreakingVersion = 1;
        private const Int32 kByteSize_FittingCompatibleVersion = 1;
        //--------------------------------------------------------------------------

        #endregion

        #region Private Data

        //------------------------------------------------------------------
        private const UInt32 _currentDevelopmentVersion = 9;
        /// <summary>
        /// Named after WirelessDiscoveryMdaBase, so the warnings from GetMdaSize below share the
        /// base type's logger name.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(WirelessDiscoveryMdaBase));
        //--------------------------------------------------------------------------

        #endregion

        #region Constructors

        #region WirelessDiscoveryMdaV9

        //------------------------------------------------------------------
        /// <summary>
        /// Create an unbound WirelessDiscoveryMdaV9
        /// </summary>
        public WirelessDiscoveryMdaV9() { }

        /// <summary>
        /// Create a WirelessDiscoveryMdaV9 and initialize it from an existing WirelessDiscoveryMdaV# byte buffer,
        /// or from an internal buffer when byteBuffer is null
        /// </summary>
        public WirelessDiscoveryMdaV9(IByteBuffer byteBuffer)
        {
            // The parameterless V8 and V7 constructors this chains to have empty bodies, so
            // attaching and binding happen only once, here. A null buffer gets an internal buffer
            // for version 9.
            if (ReferenceEquals(byteBuffer, null))
            {
                AttachToInternalBuffer(_currentDevelopmentVersion);
            }
            else
            {
                AttachToBuffer(byteBuffer);
            }
            // Runs after attaching because the fields are created over ByteBuffer. The virtual
            // call resolves to this override and its BLEV9 positions.
            BindFields(_currentDevelopmentVersion);
            // Runs last, once every field is bound.
            LoadDefaultValues();
        } // WirelessDiscoveryMdaV9

        /// <summary>
        /// Returns the # of bytes required to represent a particular Development Version of the WirelessDiscoveryMdaBle
        /// </summary>
        /// <exception cref="MdaHasInvalidDevelopmentVersionException"> Thrown when developmentVersion is invalid </exception>
        public static int GetMdaSize(UInt32 developmentVersion)
        {
            switch (developmentVersion)
            {
                // Only version 9 is accepted. For example, GetMdaSize(8) throws here even though
                // the V8 method accepts 8.
                case _currentDevelopmentVersion:
                    // The total is 110 + 4 + 4 = 118, the same as V8.
                    return kByteSize_Version + kByteSize_NfmiAddress + kByteSize_HeaderHash;

                default:
                    string sResource = string.Format(CultureInfo.InvariantCulture, "WirelessDiscoveryMda [WirelessDiscoveryMdaV9] has Invalid Development Version: {0}", developmentVersion);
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
                // This override is what makes a V9 instance report 118 through its own GetMdaSize,
                // because the static method is hidden, not overridden.
                return (UInt32)GetMdaSize(_currentDevelopmentVersion);
            }
        } // MdaByteLength

        #endregion // WirelessDiscoveryMdaV9

        #endregion // Constructors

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
            _version = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.Version, ByteBuffer);
            // Every body field is rebound to the BLEV9 definition set, replacing the BLEV8
            // positions that V8 would use.
            _productFamilyId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.MatrixGain, ByteBuffer);
            // No slope definition exists in this layout, so the field is set to null.
            _matrixSlope = null;
            _designGroupId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.DesignGroupId, ByteBuffer);
            _isBrandedBySuite = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.IsBrandedBySuite, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.SerialNumber, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.StyleId, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.CircuitFeaturePackageId, ByteBuffer);
            // Set to null, so CircuitFeaturePackageId has no high-bit part in this layout.
            _circuitFeaturePackageId_MSBits = null;
            _showAutoPathUI = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.AutoFitHasRun, ByteBuffer);
            _side = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.Side, ByteBuffer);
            _crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.CrosBiCrosDeviceType, ByteBuffer);
            _isResetSettingsInProgress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.IsResetSettingsInProgress, ByteBuffer);
            _isDemoUnit = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.IsDemoUnit, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
            _ffuStatus = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.HAFirmwareUpgradeStatus, ByteBuffer);
            _fittingFormulaID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.FittingFormula, ByteBuffer);
            _customerName = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.PatientName, ByteBuffer);
            // The heart-rate flag is rebound here, so the setter inherited from V8 writes to the
            // BLEV9 position.
            _isHeartRateReceiver = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.IsHeartRateReceiver, ByteBuffer);
            _deviceID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.HearingAidID, ByteBuffer);
            _pairStarcomAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.OtherHearingAidID, ByteBuffer);
            // Both NFMI addresses use the overload with the extra false argument, as in V8, and
            // the read-only V8 properties read them.
            _NFMIInstrumentAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.NFMIInstrumentAddress, false, ByteBuffer);
            _PairedNFMIInstrumentAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV9.PairedNFMIInstrumentAddress, false, ByteBuffer);

            // Construct fields parsed after the body
            Int32 fieldOffset = kByteSize_Version;
            //
            _firmwareVersionMajor = new BitMaskField("FirmwareVersionMajor", fieldOffset, 0, 8, true, ByteBuffer);
            // The trailing layout is the same as V8's: Major 110, Minor 111, Build 112, Revision
            // 113, PlatformID 114.
            _firmwareVersionMinor = new BitMaskField("FirmwareVersionMinor", fieldOffset + kByteSize_FirmwareVersionMajor, 0, 8, true, ByteBuffer);
            _firmwareVersionBuild = new BitMaskField("FirmwareVersionBuild", fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor, 0, 8, true, ByteBuffer);
            _firmwareVersionRevision = new BitMaskField("FirmwareVersionRevision", fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild, 0, 8, true, ByteBuffer);
            _platformID = new BitMaskField("PlatformID",
                                           fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild + kByteSize_FirmwareVersionRevision,
                                           0, 8, true, ByteBuffer);
            // Byte 115 is split into PlatformVersion (bits 0–2, range 0–7) and FirmwareID (bits
            // 3–7, range 0–31). The literal 5 counts the preceding one-byte fields.
            _platformVersion = new BitMaskField("PlatformVersion", fieldOffset + 5, 0, 3, true, ByteBuffer);
            _firmwareID = new BitMaskField("FirmwareID", fieldOffset + 5, 3, 5, true, ByteBuffer);
            // The breaking version is at 116 and the compatible version at 117, ending at the 118
            // bytes GetMdaSize reports.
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
