using System;
using System.Linq;
using System.Text;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Reflection;
using log4net;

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
    public class WirelessDiscoveryMdaV5 : WirelessDiscoveryMdaV4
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
        private const uint _currentDevelopmentVersion = 5;

        /// <summary>
        /// This logger is the one that GetMdaSize warns through before it throws, so a rejected
        /// version shows up in the log under the name given here.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(WirelessDiscoveryMdaBase));

        //OBFUSCATION NOTE:  Fields are protected for obfuscation and not exposed to instruments
        //                   Fields can be made private for derived class debug/development work
        protected BitMaskField _deviceID;

        #endregion Private Constants and Members

        #region Construction/Initialization

        /// <summary>
        /// Creates the MDA
        /// </summary>
        public WirelessDiscoveryMdaV5()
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
        public WirelessDiscoveryMdaV5(IByteBuffer byteBuffer)
        {
            // A null buffer means no parser supplied one, so the class creates an internal buffer
            // sized for version 5. A parser-supplied buffer is used as it is.
            if (byteBuffer == null)
            {
                AttachToInternalBuffer(_currentDevelopmentVersion); //data read from hardware
            }
            else
            {
                AttachToBuffer(byteBuffer); //data comes from discovery parser
            }
            // Fields must be bound after a buffer is attached, because each BitMaskField is built
            // over ByteBuffer.
            BindFields(_currentDevelopmentVersion);
            // Defaults are loaded after binding, so the values go into the bound fields.
            LoadDefaultValues();        //require deobfuscated properties set to 0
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
            // Only version 5 is accepted. Any other version is rejected rather than mapped to a
            // size.
            if (developmentVersion != _currentDevelopmentVersion)
            {
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "WirelessDiscoveryMda [WirelessDiscoveryMdaV5] has Invalid Development Version: {0}", developmentVersion);
                m_log.Warn(message);
                throw new MdaHasInvalidDevelopmentVersionException(message);
            }
            // This is the fixed size of the version 5 layout, and it is what MdaByteLength reports
            // for this class.
            return 115;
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
            // This is a one-byte field at offset 110, which gives a range of 0 to 255.
            get { return (int)_firmwareVersionRevision.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV5.FirmwareVersionRevision (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the ID of the active device firmware.
        /// </summary>
        /// <value> An int value representing the ID of the active device firmware.</value>
        public override int FirmwareID
        {
            // FirmwareID is the upper 5 bits of offset 112, so it ranges from 0 to 31.
            get { return (int)_firmwareID.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV5.FirmwareID (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the fitting breaking version of the active device firmware.
        /// </summary>
        /// <value> An int value representing the fitting breaking version of the active device firmware.</value>
        public override int FittingBreakingVersion
        {
            get { return (int)_fittingBreakingVersion.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV5.FittingBreakingVersion (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the fitting compatible version of the active device firmware.
        /// </summary>
        /// <value> An int value representing the fitting compatible version of the active device firmware.</value>
        public override int FittingCompatibleVersion
        {
            get { return (int)_fittingCompatibleVersion.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV5.FittingCompatibleVersion (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the platform ID of the active device firmware.
        /// </summary>
        /// <value> An int value representing the platform ID of the active device firmware.</value>
        public override int PlatformID
        {
            get { return (int)_platformID.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV5.PlatformID (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the platform version of the active device firmware.
        /// </summary>
        /// <value> An int value representing the platform version of the active device firmware.</value>
        public override int PlatformVersion
        {
            // PlatformVersion is only the low 3 bits of offset 112, so it ranges from 0 to 7.
            get { return (int)_platformVersion.ValueAsUInt; }
            set { throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "WirelessDiscoveryMdaV5.PlatformVersion (SET) is not implemented")); }
        }

        /// <summary>
        /// Gets the Device ID.  DeviceID is sometimes referred to as the HearingAidID.
        /// </summary>
        /// <value>The device ID.</value>
        public override string DeviceID
        {
            // The ASCII decoding keeps any padding bytes. The field is 160 bits, which is 20
            // bytes, covering offsets 67 to 86.
            get { return System.Text.Encoding.ASCII.GetString(_deviceID.ValueAsByteArray); }
        }

        /// <summary>
        /// Gets the pair Starcom address.  This will be the DeviceID of the CROS/BiCROS.
        /// </summary>
        /// <value>The pair Starcom address.</value>
        public override string PairStarcomAddress
        {
            // The paired address is 20 bytes starting right after DeviceID, covering offsets 87 to
            // 106.
            get { return System.Text.Encoding.ASCII.GetString(_pairStarcomAddress.ValueAsByteArray); }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="WirelessDiscoveryMdaBase"/> is bluetooth.
        /// </summary>
        /// <value><c>true</c> if bluetooth; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// If acoustic, returns false.
        /// </remarks>
        public override bool IsBluetooth
        {
            // This layout is always reported as Bluetooth, whatever the buffer contents.
            get { return true; }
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
            _version = new BitMaskField("Version", 0, 0, 8, true, ByteBuffer);
            // Each argument list is name, then byte offset, bit offset, bit width and buffer.
            // Fields can span bytes: for example, 10 bits starting at bit 4 of byte 1 run into
            // byte 2.
            _productFamilyId = new BitMaskField("ProductFamilyID", 1, 4, 10, true, ByteBuffer);
            _productLineId = new BitMaskField("ProductLine", 2, 6, 15, true, ByteBuffer);
            _matrixPeakOutput = new BitMaskField("PeakOutput", 4, 5, 8, true, ByteBuffer);
            _matrixGain = new BitMaskField("MatrixGain", 5, 5, 7, true, ByteBuffer);
            // In this layout slope is its own 16-bit field. The V6 layout drops it.
            _matrixSlope = new BitMaskField("Slope", 6, 4, 16, true, ByteBuffer);
            _designGroupId = new BitMaskField("DesignGroupID", 8, 6, 13, true, ByteBuffer);
            _styleId = new BitMaskField("Style", 10, 3, 6, true, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField("CFP", 11, 1, 8, true, ByteBuffer);
            _serialNumberLength = new BitMaskField("SerialNumberLength", 12, 1, 4, true, ByteBuffer);
            // The serial number is 40 bits, which is 5 bytes. It starts at bit 5 of byte 12, the
            // same byte as the 4-bit length before it.
            _serialNumber = new BitMaskField("SerialNumber", 12, 5, 40, true, ByteBuffer);
            // These are the 2 high bits of the feature package id. They are bound separately from
            // the 8-bit CFP field at offset 11.
            _circuitFeaturePackageId_MSBits = new BitMaskField("CircuitFeaturePackageId_MSBits", 18, 1, 2, true, ByteBuffer);
            _fittingFormulaID = new BitMaskField("FittingFormulaID", 19, 4, 6, true, ByteBuffer);
            _side = new BitMaskField("Side", 20, 6, 1, true, ByteBuffer);
            _showAutoPathUI = new BitMaskField("ShowAutoPathUI", 21, 3, 1, true, ByteBuffer); //SW-1258
            // These two flags share byte 21, at bits 3 and 4.
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField("AllowedToBeReadByAnyZenrovioInspire", 21, 4, 1, true, ByteBuffer);
            _ffuStatus = new BitMaskField("FFUStatus", 22, 4, 2, true, ByteBuffer);
            // The customer name is 320 bits, which is 40 bytes, starting at bit 2 of byte 23.
            _customerName = new BitMaskField("CustomerName", 23, 2, 320, true, ByteBuffer);
            // DeviceID starts on a byte boundary at offset 67.
            _deviceID = new BitMaskField("DeviceID", 67, 0, 160, true, ByteBuffer);
            _pairStarcomAddress = new BitMaskField("PairStarcomAddress", 87, 0, 160, true, ByteBuffer);

            //added in MDA Version 1, but didn't get put in chart until Version 1.1 since they are new fields
            _firmwareVersionMajor = new BitMaskField("FirmwareVersionMajor", 107, 0, 8, true, ByteBuffer);
            _firmwareVersionMinor = new BitMaskField("FirmwareVersionMinor", 108, 0, 8, true, ByteBuffer);
            _firmwareVersionBuild = new BitMaskField("FirmwareVersionBuild", 109, 0, 8, true, ByteBuffer);
            _firmwareVersionRevision = new BitMaskField("FirmwareVersionRevision", 110, 0, 8, true, ByteBuffer);
            _platformID = new BitMaskField("PlatformID", 111, 0, 8, true, ByteBuffer);
            // PlatformVersion and FirmwareID share offset 112. PlatformVersion is bits 0 to 2 and
            // FirmwareID is bits 3 to 7.
            _platformVersion = new BitMaskField("PlatformVersion", 112, 0, 3, true, ByteBuffer);      //versions 1.2 and prior were buggy (wrong location); corrected in version 1.3
            _firmwareID = new BitMaskField("FirmwareID", 112, 3, 5, true, ByteBuffer);
            _fittingBreakingVersion = new BitMaskField("FittingBreakingVersion", 113, 0, 8, true, ByteBuffer);
            _fittingCompatibleVersion = new BitMaskField("FittingCompatibleVersion", 114, 0, 8, true, ByteBuffer);
        }

        #endregion Protected Methods
    }
}
