/*
 * Extends the version 7 record to 118 bytes. Body field positions now come from the BLEV8
 * definition set, which adds two NFMI instrument addresses and a heart-rate receiver flag. The
 * eight one-byte trailing values move to start at byte 110. Construction keeps the V7 order:
 * attach the caller's buffer or an internal version 8 buffer, bind every field over ByteBuffer,
 * then load defaults. The NFMI addresses are read-only, while the heart-rate flag writes into the
 * buffer and raises OnChanged.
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
    public class WirelessDiscoveryMdaV8 : WirelessDiscoveryMdaV7
    {
        #region Constants

        //---------------------------------------------------------------------
        private const Int32 kByteSize_Version = 110;
        /// <summary>
        /// The NFMI address and header hash sizes are used only in GetMdaSize: 110 + 4 + 4 = 118.
        /// </summary>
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
        private const UInt32 _currentDevelopmentVersion = 8;
        /// <summary>
        /// Named after WirelessDiscoveryMdaBase, like the V7 logger, so version errors from every
        /// layout share one logger name.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(WirelessDiscoveryMdaBase));
        /// <summary>
        /// These are protected so that V9 can rebind them to its own definitions.
        /// </summary>
        protected BitMaskField _NFMIInstrumentAddress;
        protected BitMaskField _PairedNFMIInstrumentAddress;
        protected BitMaskField _isHeartRateReceiver;
        //--------------------------------------------------------------------------

        #endregion

        #region Constructors

        #region WirelessDiscoveryMdaV8

        //------------------------------------------------------------------
        /// <summary>
        /// Create an unbound WirelessDiscoveryMdaV8
        /// </summary>
        public WirelessDiscoveryMdaV8() { }

        /// <summary>
        /// Create a WirelessDiscoveryMdaV8 and initialize it from an existing WirelessDiscoveryMdaV# byte buffer,
        /// or from an internal buffer when byteBuffer is null
        /// </summary>
        public WirelessDiscoveryMdaV8(IByteBuffer byteBuffer)
        {
            // A null buffer gets an internal buffer for version 8. Otherwise the caller's buffer
            // is attached, and every field created below reads and writes through it.
            if (ReferenceEquals(byteBuffer, null))
            {
                AttachToInternalBuffer(_currentDevelopmentVersion);
            }
            else
            {
                AttachToBuffer(byteBuffer);
            }
            // Must run after attaching, because the fields are built over ByteBuffer. It resolves
            // to this class's override and so uses the BLEV8 positions.
            BindFields(_currentDevelopmentVersion);
            LoadDefaultValues();
        } // WirelessDiscoveryMdaV8

        /// <summary>
        /// Returns the # of bytes required to represent a particular Development Version of the WirelessDiscoveryMdaBle
        /// </summary>
        /// <exception cref="MdaHasInvalidDevelopmentVersionException"> Thrown when developmentVersion is invalid </exception>
        public static int GetMdaSize(UInt32 developmentVersion)
        {
            switch (developmentVersion)
            {
                // Only version 8 is accepted. Any other value, such as 7, is logged and thrown as
                // MdaHasInvalidDevelopmentVersionException.
                case _currentDevelopmentVersion:
                    // The total is 110 + 4 + 4 = 118. The trailing bytes at 110–117 end exactly at
                    // that size.
                    return kByteSize_Version + kByteSize_NfmiAddress + kByteSize_HeaderHash;

                default:
                    string sResource = string.Format(CultureInfo.InvariantCulture, "WirelessDiscoveryMda [WirelessDiscoveryMdaV8] has Invalid Development Version: {0}", developmentVersion);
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
                // This override supplies the 118-byte size. The static GetMdaSize only hides the
                // V7 method and does not override it.
                return (UInt32)GetMdaSize(_currentDevelopmentVersion);
            }
        } // MdaByteLength

        #endregion // WirelessDiscoveryMdaV8

        #endregion // Constructors

        #region Properties
        //---------------------------------------------------------------
        public override int NFMIInstrumentAddress
        {
            // The unsigned value is cast to int. In an unchecked context, a stored value above
            // Int32.MaxValue comes out negative.
            get { return (int)_NFMIInstrumentAddress.ValueAsUInt; }
        }

        //---------------------------------------------------------------
        public override int PairedNFMIInstrumentAddress
        {
            // Read-only here, because there is no setter override. It uses the same
            // unsigned-to-int cast as the instrument address.
            get { return (int)_PairedNFMIInstrumentAddress.ValueAsUInt; }
        }

        //---------------------------------------------------------------
        public override bool IsHeartRateReceiver
        {
            get
            {
                return _isHeartRateReceiver.ValueAsBool;
            }
            set
            {
                // The flag is written before OnChanged, so handlers see the updated bit.
                _isHeartRateReceiver.ValueAsBool = value;
                OnChanged();
            }
        } // IsHeartRateReceiver

        #endregion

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
            _version = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.Version, ByteBuffer);
            // Every body field is rebound to the BLEV8 definition set, replacing the BLEV6
            // positions V7 would have used.
            _productFamilyId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.MatrixGain, ByteBuffer);
            // No slope definition exists in this layout, so the field is set to null.
            _matrixSlope = null;
            _designGroupId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.DesignGroupId, ByteBuffer);
            _isBrandedBySuite = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.IsBrandedBySuite, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.SerialNumber, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.StyleId, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.CircuitFeaturePackageId, ByteBuffer);
            // Null here as well, so CircuitFeaturePackageId is read from its own definition alone.
            _circuitFeaturePackageId_MSBits = null;
            _showAutoPathUI = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.AutoFitHasRun, ByteBuffer);
            _side = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.Side, ByteBuffer);
            _crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.CrosBiCrosDeviceType, ByteBuffer);
            _isResetSettingsInProgress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.IsResetSettingsInProgress, ByteBuffer);
            _isDemoUnit = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.IsDemoUnit, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
            _ffuStatus = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.HAFirmwareUpgradeStatus, ByteBuffer);
            _fittingFormulaID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.FittingFormula, ByteBuffer);
            _customerName = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.PatientName, ByteBuffer);
            // The heart-rate flag first appears in this layout and is bound among the body fields.
            _isHeartRateReceiver = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.IsHeartRateReceiver, ByteBuffer);
            _deviceID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.HearingAidID, ByteBuffer);
            _pairStarcomAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.OtherHearingAidID, ByteBuffer);
            // Both NFMI addresses use the BitMaskField overload that takes an extra false
            // argument, unlike the other body fields.
            _NFMIInstrumentAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.NFMIInstrumentAddress, false, ByteBuffer);
            _PairedNFMIInstrumentAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV8.PairedNFMIInstrumentAddress, false, ByteBuffer);

            // Construct fields parsed after the body
            Int32 fieldOffset = kByteSize_Version;
            //
            _firmwareVersionMajor = new BitMaskField("FirmwareVersionMajor", fieldOffset, 0, 8, true, ByteBuffer);
            // The trailing bytes now start at 110, placing Major at 110, Minor at 111, Build at
            // 112, Revision at 113 and PlatformID at 114.
            _firmwareVersionMinor = new BitMaskField("FirmwareVersionMinor", fieldOffset + kByteSize_FirmwareVersionMajor, 0, 8, true, ByteBuffer);
            _firmwareVersionBuild = new BitMaskField("FirmwareVersionBuild", fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor, 0, 8, true, ByteBuffer);
            _firmwareVersionRevision = new BitMaskField("FirmwareVersionRevision", fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild, 0, 8, true, ByteBuffer);
            _platformID = new BitMaskField("PlatformID",
                                           fieldOffset + kByteSize_FirmwareVersionMajor + kByteSize_FirmwareVersionMinor + kByteSize_FirmwareVersionBuild + kByteSize_FirmwareVersionRevision,
                                           0, 8, true, ByteBuffer);
            // Byte 115 is split: PlatformVersion takes bits 0–2 (0–7) and FirmwareID bits 3–7
            // (0–31). The literal 5 has to match the five one-byte sizes before it.
            _platformVersion = new BitMaskField("PlatformVersion", fieldOffset + 5, 0, 3, true, ByteBuffer);
            _firmwareID = new BitMaskField("FirmwareID", fieldOffset + 5, 3, 5, true, ByteBuffer);
            // The breaking version sits at 116 and the compatible version at 117, the last byte of
            // the 118.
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
