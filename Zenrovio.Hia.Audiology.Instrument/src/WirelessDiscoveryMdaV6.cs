using System.Reflection;
using log4net;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Class represents a stream of bytes (i.e. an Mda) with accessors for
    /// reading discovery data sent by the device during wireless discovery.  This 
    /// is an internal MDA used by the device and is not sent to HIA.
    /// </summary>
    /// <remarks>
    ///--------------------------
    /// Software Development Version | Version byte inside this MDA | Description of change
    /// --------------------------    |  -----------                   |  -------------------------------------------
    ///  1.0.0.0                      |   3                            |  Release cleanup with updated byte ordering
    ///  2.0.0.0                      |        4                       |  Added circuit feature package for use with new AE devices
    ///  2.1.0.0                      |      5                         |  Duplicated from MDA version 2 for firmware versioning
    ///  3.0.0.0                      |      6                         |  Added new rule enforcement byte for fullpower
    ///  3.1.0.0                      |      7                         |  Increased Serial Number Size
    ///  4.0.0.0                      |      8                         |  Added CFPMsb to support larger CFP values
    /// </remarks>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class WirelessDiscoveryMdaV6 : WirelessDiscoveryMdaV5
    {
        //OBFUSCATION NOTE:  The field and method names in this MDA class are protected
        //                   because they are obfuscated and external callers are using
        //                   deobfuscated accessors in MdaAbstractBase and WirelessDiscoveryMdaBase.
        //                   The obfuscation of these fields should prevent use of these fields outside
        //                   of this object.  The fields have protect access so private derived classes
        //                   can be used for development work.

        #region Private Constants and Members

        /// <summary>
        /// See MdaVersionNumber definition.
        /// </summary>
        private const uint _currentDevelopmentVersion = 6;

        /// <summary>
        /// This logger is the one that GetMdaSize warns through before it throws, so a rejected
        /// version shows up in the log under the name given here.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(WirelessDiscoveryMdaBase));

        //OBFUSCATION NOTE:  Fields are protected for obfuscation and not exposed to instruments
        //                   Fields can be made private for derived class debug/development work

        protected BitMaskField _crosBiCrosDeviceType;
        /// <summary>
        /// This bit is written back through IsResetSettingsInProgress. Every other field in this
        /// class is only read after binding.
        /// </summary>
        protected BitMaskField _isResetSettingsInProgress;

        #endregion Private Constants and Members

        #region Construction/Initialization

        /// <summary>
        /// Creates the MDA
        /// </summary>
        public WirelessDiscoveryMdaV6()
        {
        }

        /// <summary>
        /// Creates the MDA and initializes the stream of bytes the MDA will work with.
        /// </summary>
        /// <param name="byteBuffer">The byte buffer.</param>
        /// <remarks>
        /// NOTE: when an byteBuffer is NOT passed in from the MdaParser, data will 
        /// be read from hardware.  When a byteBuffer IS passed in from the MdaParser, byte data will
        /// be read from device first and then parsed into the byteBuffer.
        /// </remarks>
        public WirelessDiscoveryMdaV6(IByteBuffer byteBuffer)
        {
            // A null buffer means no parser supplied one, so the class creates an internal buffer
            // sized for version 6. A parser-supplied buffer is used as it is.
            if (byteBuffer == null)
            {
                // The internal buffer is sized from _currentDevelopmentVersion, so it matches the
                // 110 bytes that GetMdaSize reports for this class.
                AttachToInternalBuffer(_currentDevelopmentVersion); //data read from hardware
            }
            else
            {
                AttachToBuffer(byteBuffer); //data comes from discovery parser
            }
            // Fields must be bound after a buffer is attached, because each BitMaskField is built
            // over ByteBuffer. Binding first would point the fields at no data.
            BindFields(_currentDevelopmentVersion);
            // Defaults are loaded after binding, so the values go into the bound fields rather
            // than into unbound references.
            LoadDefaultValues(); //require deobfuscated properties set to 0
        }

        /// <summary>
        /// An Instrument must be able to request an explicit version of this MDA.
        /// Therefore, Instrument object specific logic or determination of Version of MDA is not here. This
        /// is very important, because a MDA is "not aware" of what instrument version (protocol revision) it is.
        /// </summary>
        /// <param name="developmentVersion">The development version of this MDA</param>
        /// <returns>The size this MDA should be, if the proper version is requested.  If the version is not valid,
        /// then an exception is thrown</returns>
        public static new int GetMdaSize(uint developmentVersion)
        {
            // Only version 6 is accepted. Asking this class for any other layout size is treated
            // as an error rather than a guess.
            if (developmentVersion != _currentDevelopmentVersion)
            {
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "WirelessDiscoveryMda [WirelessDiscoveryMdav6] has Invalid Development Version: {0}", developmentVersion);
                m_log.Warn(message);
                // The warning is logged before the throw, so a caller that catches the exception
                // still leaves a record of the rejected version.
                throw new MdaHasInvalidDevelopmentVersionException(message);
            }
            // 110 is one past the last bound byte. The firmware block takes 8 bytes starting at
            // offset 102, covering bytes 102 to 109.
            return 110;
        }

        #endregion Construction/Initialization

        #region Public Methods/Properties

        /// <summary>
        /// Gets the total length of this MDA.
        /// </summary>
        /// <value>The total length of this MDA.</value>
        /// <remarks>
        /// Added so instruments can know the length of the MDA.  It helps to have
        /// this so instruments can have a generic method or property they call, rather than
        /// handing off this kind of object knowledge to a constant.
        /// </remarks>
        public override uint MdaByteLength
        {
            // The length is always derived from this class's own version, so it cannot fail the
            // version check in GetMdaSize.
            get { return (uint)GetMdaSize(_currentDevelopmentVersion); }
        }


        /// <summary>
        /// Gets the revision of the active device firmware.
        /// </summary>
        /// <value> An int value representing the revision of the active device firmware.</value>
        public override int FirmwareVersionRevision
        {
            // This is a one-byte field, so the cast to int always gives a value from 0 to 255.
            get { return (int)_firmwareVersionRevision.ValueAsUInt; }
            // Firmware information is read-only here, and assigning it always throws.
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdav6.FirmwareVersionRevision (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the ID of the active device firmware.
        /// </summary>
        /// <value> An int value representing the ID of the active device firmware.</value>
        public override int FirmwareID
        {
            // FirmwareID is the upper 5 bits of the byte it shares with PlatformVersion, so it
            // ranges from 0 to 31.
            get { return (int)_firmwareID.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdav6.FirmwareID (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the fitting breaking version of the active device firmware.
        /// </summary>
        /// <value> An int value representing the fitting breaking version of the active device firmware.</value>
        public override int FittingBreakingVersion
        {
            // This is a single byte at offset 109, which gives a range of 0 to 255.
            get { return (int)_fittingBreakingVersion.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdav6.FittingBreakingVersion (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the fitting compatible version of the active device firmware.
        /// </summary>
        /// <value> An int value representing the fitting compatible version of the active device firmware.</value>
        public override int FittingCompatibleVersion
        {
            // This is a single byte at offset 109, which gives a range of 0 to 255.
            get { return (int)_fittingCompatibleVersion.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdav6.FittingCompatibleVersion (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the platform ID of the active device firmware.
        /// </summary>
        /// <value> An int value representing the platform ID of the active device firmware.</value>
        public override int PlatformID
        {
            // This is a single byte at offset 106, which gives a range of 0 to 255.
            get { return (int)_platformID.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdav6.PlatformID (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the platform version of the active device firmware.
        /// </summary>
        /// <value> An int value representing the platform version of the active device firmware.</value>
        public override int PlatformVersion
        {
            // PlatformVersion is only the low 3 bits of offset 107, so it ranges from 0 to 7.
            get { return (int)_platformVersion.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdav6.PlatformVersion (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the Device ID.  DeviceID is sometimes referred to as the HearingAidID.
        /// </summary>
        /// <value>The device ID.</value>
        public override string DeviceID
        {
            // The raw bytes are decoded as ASCII without trimming. Any padding bytes in the field
            // stay in the returned string.
            get { return System.Text.Encoding.ASCII.GetString(_deviceID.ValueAsByteArray); }
        }

        /// <summary>
        /// Gets the pair Starcom address.  This will be the DeviceID of the CROS/BiCROS.
        /// </summary>
        /// <value>The pair Starcom address.</value>
        public override string PairStarcomAddress
        {
            // This is decoded the same way as DeviceID. Padding in the field is kept in the
            // returned string.
            get { return System.Text.Encoding.ASCII.GetString(_pairStarcomAddress.ValueAsByteArray); }
        }

        /// <summary>
        /// Gets the Circuit Feature Package id.
        /// </summary>
        /// <value>The Circuit Feature Package id.</value>
        public override int CircuitFeaturePackageId
        {
            // Only the field bound here is read. In this layout the most-significant-bits part is
            // null, so it is never combined into a wider value.
            get { return (int)_circuitFeaturePackageId.ValueAsUInt; }
            // The feature package is read-only here, and assigning it always throws.
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV6.CircuitFeaturePackageId (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the CROS/BiCROS device type.
        /// </summary>
        public override CrosBiCrosDeviceType CrosBiCrosDeviceType
        {
            get
            {
                // The raw value is cast straight to the enum. A number with no matching member
                // still comes back as that number and is not rejected.
                return (CrosBiCrosDeviceType) _crosBiCrosDeviceType.ValueAsUInt;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a reset settings operation is in progress.
        /// </summary>
        /// <value>
        /// <c>true</c> if in progress; otherwise, <c>false</c>.
        /// </value>
        public override bool IsResetSettingsInProgress
        {
            // This reads the bit directly from the bound buffer, so it reflects the bytes as they
            // currently are.
            get { return _isResetSettingsInProgress.ValueAsBool; }
            set
            {
                // The write goes into the shared buffer. Anything else reading that buffer sees
                // the change.
                _isResetSettingsInProgress.ValueAsBool = value;
                // Listeners are notified only after the bit has been written, so a handler reads
                // the new value.
                OnChanged();
            }
        }

        /// <summary>
        /// This layout has no application ID field, so the value is always 0.
        /// </summary>
        public override int AppId
        {
            get { return 0; }
        }

        #endregion Public Methods/Properties

        #region Protected Methods

        /// <summary>
        /// Associates the specific fields with field positions on the buffer
        /// for the Mda
        /// </summary>
        /// <param name="developmentVersion">A hint to the MDA of the version of its bound MDA code</param>
        /// <remarks> Binding Field values to an MDA causes the Field Object to not own its own buffer anymore. It only
        /// can manipulate the bound data in that MDA. 
        /// 
        /// In order to bind a field to an MDA, there must be a constant value definition of
        /// each field in the EA schema.  When done.... 
        /// </remarks>
        protected override void BindFields(uint developmentVersion)
        {
            // Now that we know how the data is organized
            // in memory, we can bind the field references
            _version = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.Version, ByteBuffer);
            // From here down, offsets and widths come from the V6 definitions rather than from
            // literal numbers, so this layout can differ from the V5 layout.
            _productFamilyId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.MatrixGain, ByteBuffer);
            // The slope field is left null because in this layout the slope data sits inside
            // _matrixGain. Anything that reads _matrixSlope must allow for null.
            _matrixSlope = null; //slope is not used in MDA from device, data is parsed into _matrixGain
            _designGroupId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.DesignGroupId, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.SerialNumber, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.StyleId, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.CircuitFeaturePackageId, ByteBuffer);
            // This is left null so the feature package id is taken from its own field only.
            _circuitFeaturePackageId_MSBits = null; //do not want the MSbits used to create the full CFP value (only Quantum did this lsb/msb way)
            // The auto-path flag is bound to the AutoFitHasRun definition.
            _showAutoPathUI = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.AutoFitHasRun, ByteBuffer); //SW-1258
            _side = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.Side, ByteBuffer);
            _crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.CrosBiCrosDeviceType, ByteBuffer);
            _isResetSettingsInProgress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.IsResetSettingsInProgress, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
            _ffuStatus = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.HAFirmwareUpgradeStatus, ByteBuffer);
            _fittingFormulaID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.FittingFormula, ByteBuffer);
            _customerName = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.PatientName, ByteBuffer);
            _deviceID = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.HearingAidID, ByteBuffer);
            _pairStarcomAddress = new BitMaskField(MdaDefinitionsWirelessDiscoveryMdaBLEV6.OtherHearingAidID, ByteBuffer);

            //added in MDA Version 1, but didn't get put in chart until Version 1.1 since they are new fields
            int firmwareEndOffset = 102;
            // The firmware block is laid out relative to firmwareEndOffset. Moving that one value
            // shifts all eight fields together.
            _firmwareVersionMajor = new BitMaskField("FirmwareVersionMajor", firmwareEndOffset+0, 0, 8, true, ByteBuffer);
            _firmwareVersionMinor = new BitMaskField("FirmwareVersionMinor", firmwareEndOffset+1, 0, 8, true, ByteBuffer);
            _firmwareVersionBuild = new BitMaskField("FirmwareVersionBuild", firmwareEndOffset+2, 0, 8, true, ByteBuffer);
            _firmwareVersionRevision = new BitMaskField("FirmwareVersionRevision", firmwareEndOffset+3, 0, 8, true, ByteBuffer);
            _platformID = new BitMaskField("PlatformID", firmwareEndOffset+4, 0, 8, true, ByteBuffer);
            // PlatformVersion and FirmwareID share offset 107. PlatformVersion is bits 0 to 2 and
            // FirmwareID is bits 3 to 7, which together fill the 8 bits.
            _platformVersion = new BitMaskField("PlatformVersion", firmwareEndOffset+5, 0, 3, true, ByteBuffer);      //versions 1.2 and prior were buggy (wrong location); corrected in version 1.3
            _firmwareID = new BitMaskField("FirmwareID", firmwareEndOffset+5, 3, 5, true, ByteBuffer);
            _fittingBreakingVersion = new BitMaskField("FittingBreakingVersion", firmwareEndOffset+6, 0, 8, true, ByteBuffer);
            _fittingCompatibleVersion = new BitMaskField("FittingCompatibleVersion", firmwareEndOffset+7, 0, 8, true, ByteBuffer);
        }

        #endregion Protected Methods
    }
}
