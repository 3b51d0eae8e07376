/*
 * Maps a fixed 64-byte discovery record onto typed properties through bit-field descriptors. A
 * constructor attaches either the caller's buffer or the base's internal one, binds each
 * descriptor to that buffer at a byte offset, bit offset and bit length, and then loads defaults.
 * Properties backed by a field read through null-tolerant helpers, so a descriptor this layout
 * leaves unbound reads as 0, false or an empty string; field setters store the bits and raise a
 * change notification. Size lookups accept only development version 4, and several flags are
 * constants whose setters throw.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Version 4 of the wireless discovery MDA (circuit feature package added for the AE devices).
    /// It holds the fields that the later versions rebind and reads every discovery value from
    /// them; a value that a version's layout does not hold reads as 0, false or empty.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class WirelessDiscoveryMdaV4 : WirelessDiscoveryMdaBase, IWirelessDiscoveryMda
    {
        /// <summary>
        /// The only development version this class accepts; it drives the internal buffer, the
        /// field binding and the size check.
        /// </summary>
        private const uint _currentDevelopmentVersion = 4;

        /// <summary>
        /// Descriptors shared with the later versions; only those assigned in BindFields point into
        /// the buffer here, and the rest stay null, which the read helpers turn into 0 or an empty
        /// string.
        /// </summary>
        protected BitMaskField _version;
        protected BitMaskField _productFamilyId;
        protected BitMaskField _productLineId;
        protected BitMaskField _matrixPeakOutput;
        protected BitMaskField _matrixGain;
        protected BitMaskField _matrixSlope;
        protected BitMaskField _designGroupId;
        protected BitMaskField _styleId;
        protected BitMaskField _circuitFeaturePackageId;
        /// <summary>
        /// Holds the bits above the low eight of the circuit feature package where a layout has
        /// them; this layout leaves it null.
        /// </summary>
        protected BitMaskField _circuitFeaturePackageId_MSBits;
        protected BitMaskField _serialNumberLength;
        protected BitMaskField _serialNumber;
        protected BitMaskField _fittingFormulaID;
        protected BitMaskField _side;
        protected BitMaskField _showAutoPathUI;
        protected BitMaskField _allowedToBeReadByAnyZenrovioInspire;
        protected BitMaskField _ffuStatus;
        protected BitMaskField _customerName;
        protected BitMaskField _pairStarcomAddress;
        protected BitMaskField _firmwareVersionMajor;
        protected BitMaskField _firmwareVersionMinor;
        protected BitMaskField _firmwareVersionBuild;
        protected BitMaskField _firmwareVersionRevision;
        protected BitMaskField _platformID;
        protected BitMaskField _platformVersion;
        protected BitMaskField _firmwareID;
        protected BitMaskField _fittingBreakingVersion;
        protected BitMaskField _fittingCompatibleVersion;

        /// <summary>
        /// Attaches no buffer and binds no fields, so each field-backed getter returns 0, false or
        /// an empty string.
        /// </summary>
        public WirelessDiscoveryMdaV4()
        {
        }

        public WirelessDiscoveryMdaV4(IByteBuffer byteBuffer)
        {
            // With no buffer given, the base's internal buffer is set up for development version
            // 4.
            if (byteBuffer == null)
            {
                AttachToInternalBuffer(_currentDevelopmentVersion);
            }
            else
            {
                AttachToBuffer(byteBuffer);
            }
            // Binding must come after the attach step because each descriptor is built with the
            // current ByteBuffer; defaults are loaded once the fields exist.
            BindFields(_currentDevelopmentVersion);
            LoadDefaultValues();
        }

        /// <summary>
        /// Only version 4 is accepted; any other value, including 0, throws with the rejected
        /// version in the message.
        /// </summary>
        public static int GetMdaSize(uint developmentVersion)
        {
            if (developmentVersion != _currentDevelopmentVersion)
            {
                throw new MdaHasInvalidDevelopmentVersionException(string.Format(CultureInfo.InvariantCulture, "WirelessDiscoveryMda [WirelessDiscoveryMdaV4] has Invalid Development Version: {0}", developmentVersion));
            }
            // The version 4 layout ends with the customer name (bits 2 of byte 23 to byte 63).
            return 64;
        }

        public override uint MdaByteLength
        {
            get { return (uint)GetMdaSize(_currentDevelopmentVersion); }
        }

        /// <summary>
        /// Ignores the requested version and reports this layout's 64 bytes.
        /// </summary>
        protected override int GetMdaSizeInstance(uint developmentVersion)
        {
            return (int)MdaByteLength;
        }

        /// <summary>
        /// Base binding runs first; the arguments here are field name, byte offset, bit offset and
        /// bit length. Example: SerialNumberLength takes bits 1 to 4 of byte 12 and SerialNumber
        /// starts right after at bit 5, running 40 bits (five bytes); ShowAutoPathUI and
        /// AllowedToBeReadByAnyZenrovioInspire share byte 21 at bits 3 and 4.
        /// </summary>
        protected override void BindFields(uint developmentVersion)
        {
            base.BindFields(developmentVersion);
            _version = new BitMaskField("Version", 0, 0, 8, true, ByteBuffer);
            _productFamilyId = new BitMaskField("ProductFamilyID", 1, 4, 10, true, ByteBuffer);
            _productLineId = new BitMaskField("ProductLine", 2, 6, 15, true, ByteBuffer);
            _matrixPeakOutput = new BitMaskField("PeakOutput", 4, 5, 8, true, ByteBuffer);
            _matrixGain = new BitMaskField("MatrixGain", 5, 5, 7, true, ByteBuffer);
            _matrixSlope = new BitMaskField("Slope", 6, 4, 16, true, ByteBuffer);
            _designGroupId = new BitMaskField("DesignGroupID", 8, 6, 13, true, ByteBuffer);
            _styleId = new BitMaskField("Style", 10, 3, 6, true, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField("CFP", 11, 1, 8, true, ByteBuffer);
            _serialNumberLength = new BitMaskField("SerialNumberLength", 12, 1, 4, true, ByteBuffer);
            _serialNumber = new BitMaskField("SerialNumber", 12, 5, 40, true, ByteBuffer);
            _fittingFormulaID = new BitMaskField("FittingFormulaID", 19, 4, 6, true, ByteBuffer);
            _side = new BitMaskField("Side", 20, 6, 1, true, ByteBuffer);
            _showAutoPathUI = new BitMaskField("ShowAutoPathUI", 21, 3, 1, true, ByteBuffer);
            _allowedToBeReadByAnyZenrovioInspire = new BitMaskField("AllowedToBeReadByAnyZenrovioInspire", 21, 4, 1, true, ByteBuffer);
            _ffuStatus = new BitMaskField("FFUStatus", 22, 4, 2, true, ByteBuffer);
            _customerName = new BitMaskField("CustomerName", 23, 2, 320, true, ByteBuffer);
        }

        protected override int Checksum
        {
            get { return 0; }
        }

        /// <summary>
        /// A null descriptor yields 0; otherwise the unsigned bits are cast to int.
        /// </summary>
        private static int Read(BitMaskField field)
        {
            return field == null ? 0 : (int)field.ValueAsUInt;
        }

        /// <summary>
        /// Expects a bound descriptor; every field write raises OnChanged once, after the bits are
        /// stored.
        /// </summary>
        private void Write(BitMaskField field, int value)
        {
            field.ValueAsUInt = (uint)value;
            OnChanged();
        }

        private static string ReadAscii(BitMaskField field)
        {
            return field == null ? string.Empty : Encoding.ASCII.GetString(field.ValueAsByteArray);
        }

        /// <summary>
        /// Allocates the field's size in whole bytes, rounding the bit length up, copies at most
        /// that many characters and leaves unused bytes zero. Example: SerialNumber is 40 bits, so
        /// 5 bytes; "ABC1234" stores "ABC12", "AB" stores A, B and three zero bytes, and null
        /// stores all zeros. Characters outside ASCII are encoded as '?'.
        /// </summary>
        private void WriteAscii(BitMaskField field, string value)
        {
            byte[] bytes = new byte[(field.BitLength + 7) / 8];
            Encoding.ASCII.GetBytes(value ?? string.Empty, 0, Math.Min((value ?? string.Empty).Length, bytes.Length), bytes, 0);
            field.ValueAsByteArray = bytes;
            OnChanged();
        }

        public virtual int Version { get { return Read(_version); } set { Write(_version, value); } }
        public virtual int ProductLineId { get { return Read(_productLineId); } set { Write(_productLineId, value); } }
        public virtual int MatrixPeakOutput { get { return Read(_matrixPeakOutput); } set { Write(_matrixPeakOutput, value); } }
        public virtual int MatrixGain { get { return Read(_matrixGain); } set { Write(_matrixGain, value); } }
        /// <summary>
        /// Exposes the 16-bit slope field as invariant-culture decimal text; the setter parses the
        /// same way, so "1200" stores 1200.
        /// </summary>
        public virtual string MatrixSlope { get { return _matrixSlope == null ? string.Empty : _matrixSlope.ValueAsUInt.ToString(CultureInfo.InvariantCulture); } set { Write(_matrixSlope, int.Parse(value, CultureInfo.InvariantCulture)); } }
        public virtual int StyleId { get { return Read(_styleId); } set { Write(_styleId, value); } }
        public virtual int SerialNumberLength { get { return Read(_serialNumberLength); } set { Write(_serialNumberLength, value); } }
        public virtual string SerialNumber { get { return ReadAscii(_serialNumber); } set { WriteAscii(_serialNumber, value); } }
        public virtual int ProductFamilyId { get { return Read(_productFamilyId); } set { Write(_productFamilyId, value); } }
        public virtual int DesignGroupId { get { return Read(_designGroupId); } set { Write(_designGroupId, value); } }

        /// <summary>
        /// Where the layout holds the two high bits, they are joined above the eight low bits.
        /// </summary>
        public virtual int CircuitFeaturePackageId
        {
            // Example: high bits 2 and low byte 0xA5 give (2 << 8) | 165 = 677. In this layout the
            // high-bit field is null, so only the low byte is returned.
            get { return _circuitFeaturePackageId_MSBits != null ? (Read(_circuitFeaturePackageId_MSBits) << 8) | Read(_circuitFeaturePackageId) : Read(_circuitFeaturePackageId); }
            set
            {
                if (_circuitFeaturePackageId_MSBits != null)
                {
                    // Stored without a notification of its own; the single OnChanged comes from
                    // the low-byte write below. Example: 677 stores 2 here and 165 below.
                    _circuitFeaturePackageId_MSBits.ValueAsUInt = (uint)(value >> 8);
                }
                // Masked to eight bits, so with no high-bit field a value above 255 loses its
                // upper bits: 677 reads back as 165.
                Write(_circuitFeaturePackageId, value & 0xFF);
            }
        }

        /// <summary>
        /// Read from a 1-bit field here, so only the enum values 0 and 1 can come back.
        /// </summary>
        public virtual Side Side { get { return (Side)Read(_side); } set { Write(_side, (int)value); } }
        /// <summary>
        /// The firmware, platform, fitting-version and pair-address fields are not bound in this
        /// layout, so these getters return 0 or an empty string.
        /// </summary>
        public virtual int FirmwareVersionMajor { get { return Read(_firmwareVersionMajor); } set { Write(_firmwareVersionMajor, value); } }
        public virtual int FirmwareVersionMinor { get { return Read(_firmwareVersionMinor); } set { Write(_firmwareVersionMinor, value); } }
        public virtual int FirmwareVersionBuild { get { return Read(_firmwareVersionBuild); } set { Write(_firmwareVersionBuild, value); } }
        public virtual int FirmwareVersionRevision { get { return Read(_firmwareVersionRevision); } set { Write(_firmwareVersionRevision, value); } }
        public virtual string CustomerName { get { return ReadAscii(_customerName); } set { WriteAscii(_customerName, value); } }
        public virtual int ShowAutoPathUI { get { return Read(_showAutoPathUI); } set { Write(_showAutoPathUI, value); } }
        public virtual int FittingFormulaID { get { return Read(_fittingFormulaID); } set { Write(_fittingFormulaID, value); } }
        public virtual string PairStarcomAddress { get { return ReadAscii(_pairStarcomAddress); } set { WriteAscii(_pairStarcomAddress, value); } }

        /// <summary>
        /// A non-zero field firmware upgrade status means an upgrade is in progress.
        /// </summary>
        public virtual bool FFUInProgress { get { return Read(_ffuStatus) != 0; } set { Write(_ffuStatus, value ? 1 : 0); } }

        public virtual int FirmwareID { get { return Read(_firmwareID); } set { Write(_firmwareID, value); } }
        public virtual int FittingBreakingVersion { get { return Read(_fittingBreakingVersion); } set { Write(_fittingBreakingVersion, value); } }
        public virtual int FittingCompatibleVersion { get { return Read(_fittingCompatibleVersion); } set { Write(_fittingCompatibleVersion, value); } }
        public virtual int PlatformID { get { return Read(_platformID); } set { Write(_platformID, value); } }
        public virtual int PlatformVersion { get { return Read(_platformVersion); } set { Write(_platformVersion, value); } }
        /// <summary>
        /// Read-only; any non-zero bit reads true.
        /// </summary>
        public virtual bool AllowedToBeReadByAnyZenrovioInspire { get { return Read(_allowedToBeReadByAnyZenrovioInspire) != 0; } }
        /// <summary>
        /// The remaining members are constants for this layout: empty device id and hybrid code,
        /// zero app id and NFMI addresses, a hearing-aid-only device type and false for every flag.
        /// </summary>
        public virtual string DeviceID { get { return string.Empty; } }
        public virtual int AppId { get { return 0; } }
        public virtual CrosBiCrosDeviceType CrosBiCrosDeviceType { get { return CrosBiCrosDeviceType.HearingAidOnly; } }
        /// <summary>
        /// For these four flags a write always throws NotSupportedException, while the getter
        /// returns false.
        /// </summary>
        public virtual bool IsResetSettingsInProgress { get { return false; } set { throw new NotSupportedException("WirelessDiscoveryMdaV4 holds no reset-settings flag."); } }
        public virtual bool IsDemoUnit { get { return false; } set { throw new NotSupportedException("WirelessDiscoveryMdaV4 holds no demo-unit flag."); } }
        public virtual bool IsBrandedBySuite { get { return false; } set { throw new NotSupportedException("WirelessDiscoveryMdaV4 holds no branded-by-suite flag."); } }
        public virtual bool IsHeartRateReceiver { get { return false; } set { throw new NotSupportedException("WirelessDiscoveryMdaV4 holds no heart-rate receiver flag."); } }
        public virtual bool IsBluetooth { get { return false; } }
        public virtual int NFMIInstrumentAddress { get { return 0; } }
        public virtual int PairedNFMIInstrumentAddress { get { return 0; } }
        public virtual string HybridCircuitCode { get { return string.Empty; } }
    }
}
