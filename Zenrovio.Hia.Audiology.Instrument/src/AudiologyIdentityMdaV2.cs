using System;
using System.Xml;

using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Data;

namespace Zenrovio.Hia.Audiology.Instrument {
    /// <summary>
    /// The instrument family identity MDA (version 2) is designated to contain only the data that we can reliably determine the identity of the hearing aid.
    /// This means when the fitting software creates and populates this MDA with data, it will always be programming the hearing aid.
    /// 
    /// The instrument family identity MDA version 2 will be used for Sanibel and up programmable families.
    /// 
    /// Note, for a MDA Definition to be useful outside the firmware formally the Hawk,
    /// the binding of fields must not be constant.
    /// The additions to these fields define of the functionality of the Audiology
    /// Manufacturer Data Area also requires differentiation between Hawk and new instruments
    /// to verify value requirements on the new instruments.
    /// 
    /// It is important to note that the instrument family identity MDA is created by the FIRMWARE.
    /// This means there is no way for SW (Inspire or Phoenix) to create an instrument
    /// family identity MDA and have it recognized by FW on the hearing aid.
    /// 
    /// Instrument Family Identity MDA creation is only available to FW as part of their
    /// Incremental Programming master hex file.
    /// </summary>

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class AudiologyIdentityMdaV2 : AudiologyIdentityMdaV1, IAudiologyIdentityMdaV2 {

        #region Constructors

        //Constant Development and Release versions
        //The Instrument Family Identity MDA is a structure with innate version values
        //and new free spaces means that the versioning should stay constant
        //so the blob can resize cleanly.
        private const UInt32 CURRENTRELEASEVERSION = 2; // Sanibel-Titanium and Universal products both programming in this support level for AIS
        /// <summary>
        /// Fields are bound with this development version when the constructor is given no buffer;
        /// it must stay nonzero because BindFields and GetMdaSize reject zero.
        /// </summary>
        private const UInt32 CURRENTDEVELOPMENTVERSION = 1;

        public AudiologyIdentityMdaV2()
            : base() {
        }

        /// <summary>
        /// A null buffer gets an internal buffer sized for the current development version and
        /// default values; fields are bound before defaults are loaded, because LoadDefaultValues
        /// writes through those fields. A supplied buffer keeps its data and its own version.
        /// </summary>
        public AudiologyIdentityMdaV2(IByteBuffer byteBuffer)
           : base() {
            if (byteBuffer == null) {
                AttachToInternalBuffer(CURRENTDEVELOPMENTVERSION);
            } else {
                AttachToBuffer(byteBuffer);
            }

            BindFields(byteBuffer == null ? CURRENTDEVELOPMENTVERSION : GetDevelopmentVersionFieldInstance(byteBuffer).ValueAsUInt);
            // Access mode is set before defaults load so the guarded setters accept firmware-owned
            // fields.
            AccessMode = AudiologyIdentityMdaAccessMode.FirmwareWrite;
            if (byteBuffer == null) {
                LoadDefaultValues();
            }
        }

        protected override void ReadXml(XmlElement mdaElement) {
            // Versions are set first so the fields that follow are read against the restored
            // version values.
            SetDevelopmentVersion(XmlConvert.ToUInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.DevelopmentVersion.Name)));
            SetReleaseVersion(XmlConvert.ToUInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.ReleaseVersion.Name)));
            ProductFamilyId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.Name));
            ProductLineId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.ProductLineId.Name));
            MatrixPeakOutput = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.MatrixPeakOutput.Name));
            MatrixGain = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.MatrixGain.Name));
            DesignGroupId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.DesignGroupId.Name));
            StyleId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.StyleId.Name));
            CircuitFeaturePackageId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.CircuitFeaturePackageId.Name));
            // The serial setter records the text length as the field length, so leading zeros in
            // the XML survive the round trip.
            SerialNumber = ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.SerialNumber.Name);
            // BrandTime is written as a date only, so reading it back as UTC gives midnight of
            // that day.
            BrandTime = XmlConvert.ToDateTime(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.BrandTime.Name), XmlDateTimeSerializationMode.Utc);
            AidState = (AidStateEnum)XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.AidState.Name));
            FitDepthId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.FitDepthId.Name));
            // One change notification covers the whole batch of assignments.
            OnChanged();
        }

        public override void WriteXml(XmlWriter writer) {
            if (writer == null) {
                // A null writer is reported as ArgumentException rather than
                // ArgumentNullException; callers catching by type should expect that.
                throw new ArgumentException("argument 'writer' cannot be null.", "writer");
            }
            try {
                writer.WriteStartElement("AudiologyIdentityMDA");

                WriteVersions(writer);

                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.Name, XmlConvert.ToString(ProductFamilyId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.ProductLineId.Name, XmlConvert.ToString(ProductLineId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.MatrixPeakOutput.Name, XmlConvert.ToString(MatrixPeakOutput));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.MatrixGain.Name, XmlConvert.ToString(MatrixGain));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.DesignGroupId.Name, XmlConvert.ToString(DesignGroupId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.StyleId.Name, XmlConvert.ToString(StyleId));

                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.CircuitFeaturePackageId.Name, XmlConvert.ToString(CircuitFeaturePackageId));

                // The length element is written but ReadXml never reads it; on load the length is
                // derived again from the SerialNumber text.
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.SerialNumberLength.Name, XmlConvert.ToString(_serialNumberLength.ValueAsUInt));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.SerialNumber.Name, SerialNumber);

                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.BrandTime.Name, XmlConvert.ToString(BrandTime, "yyyy-MM-dd"));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.AidState.Name, XmlConvert.ToString((Int32)AidState));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.FitDepthId.Name, XmlConvert.ToString(FitDepthId));

                writer.WriteEndElement();
            }
            catch (Exception e) {
                throw new MdaFormatException("Unable to write the Audiology Identity MDA to XML.", e);
            }
        }

        #endregion //Constructors

        #region Properties

        public override Int32 CircuitFeaturePackageId {
            get {
                return (Int32)_circuitFeaturePackageId.ValueAsUInt;
            }
            set {
                // Writes are accepted only while initializing or in firmware-write mode; otherwise
                // ThrowAccessViolation is called.
                if (Initializing || AccessMode == AudiologyIdentityMdaAccessMode.FirmwareWrite) {
                    _circuitFeaturePackageId.ValueAsUInt = (UInt32)value;
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        /// <summary>
        /// Reading throws while writing is silently ignored, so copying all properties still works
        /// but reading this one does not.
        /// </summary>
        public override String MatrixSlope {
            //The matrix slope is not used to store data
            get {
                throw new MdaAccessViolationException("MatrixSlope is no longer supported");
            }
            set {
            }
        }

        #endregion //Properties

        #region Methods

        protected override void BindFields(UInt32 developmentVersion) {
            // Development version zero is rejected here and in GetMdaSize, so an unset version
            // cannot bind fields.
            if (developmentVersion == 0) {
                throw new MdaHasInvalidDevelopmentVersionException("AudiologyIdentityMda[AudiologyIdentityMdaV2] has invalid Development Version: 0");
            }

            _releaseVersionField = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.ReleaseVersion, ByteBuffer);
            _developmentVersionField = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.DevelopmentVersion, ByteBuffer);
            _productFamilyId = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.ProductFamilyId, ByteBuffer);
            _productLineId = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.ProductLineId, ByteBuffer);
            _matrixPeakOutput = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.MatrixPeakOutput, ByteBuffer);
            _matrixGain = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.MatrixGain, ByteBuffer);
            _designGroupId = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.DesignGroupId, ByteBuffer);
            _serialNumberLength = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.SerialNumberLength, ByteBuffer);
            _serialNumber = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.SerialNumber, ByteBuffer);
            _circuitFeaturePackageId = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.CircuitFeaturePackageId, ByteBuffer);
            _styleId = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.StyleId, ByteBuffer);
            _aidState = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.AidState, ByteBuffer);
            _fitDepthId = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.FitDepthId, ByteBuffer);
            _brandTime = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.BrandTime, ByteBuffer);
        }

        protected override Int32 GetMdaSizeInstance(UInt32 developmentVersion) {
            return GetMdaSize(developmentVersion);
        }

        public new static Int32 GetMdaSize(UInt32 developmentVersion) {
            if (developmentVersion == 0) {
                throw new MdaHasInvalidDevelopmentVersionException("AudiologyIdentityMda[AudiologyMdaV2] has invalid Development Version: 0");
            }
            // The size is the same for every nonzero development version, which lets the blob keep
            // one layout across versions.
            return 30;
        }

        // Set the default values of the HA Identity MDA's fields
        protected override void LoadDefaultValues() {
            // Base defaults run first, then the version fields are overwritten with this class's
            // constants so the base values do not stick.
            base.LoadDefaultValues();

            SetReleaseVersion(CURRENTRELEASEVERSION);
            SetDevelopmentVersion(CURRENTDEVELOPMENTVERSION);
        }

        protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer) {
            return new BitMaskField(MdaDefinitionsAudiologyIdentityV2.DevelopmentVersion, byteBuffer);
        }
        
        protected override BitMaskField GetReleaseVersionFieldInstance( IByteBuffer byteBuffer ) {
            return new BitMaskField(MdaDefinitionsAudiologyIdentityV2.ReleaseVersion, byteBuffer);
        }

        public override String SerialNumber {
            get {
                string serial;
                Char paddingChar = '0';
                var serialNumberLength64 = _serialNumberLength.ValueAsUInt64;
                // The number is padded to the stored length and then cut to it: value 42 with
                // length 5 reads as "00042", and with length 0 it reads as an empty string.
                serial = _serialNumber.ValueAsUInt64.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft((int)serialNumberLength64, paddingChar).Substring(0, (int)serialNumberLength64);
                return serial;
            }
            set {
                if (Initializing || AccessMode == AudiologyIdentityMdaAccessMode.FirmwareWrite) {
                    // The length is checked before parsing, so an over-long string fails on length
                    // even when it is also non-numeric; a null value fails on this line, before
                    // the parse and its catch blocks.
                    UInt64 valueLength = (UInt64)value.Length;
                    if (valueLength > 11) {
                        throw new ArgumentException("serial number longer than " + 11.ToString(System.Globalization.CultureInfo.InvariantCulture) + " digits");
                    }
                    UInt64 serialValue;
                    // An empty or whitespace-only serial stores value 0 and length 0, which reads
                    // back as an empty string.
                    if (value.Trim() == String.Empty) {
                        serialValue = 0;
                        valueLength = 0;
                    } else {
                        try {
                            serialValue = UInt64.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (FormatException e) {
                            throw new ArgumentException("not numeric", "serial number", e);
                        }
                        catch (OverflowException e) {
                            throw new ArgumentException("out of range", "serial number", e);
                        }
                        catch (ArgumentNullException e) {
                            throw new ArgumentException("null value", "serial number", e);
                        }
                    }
                    _serialNumber.ValueAsUInt64 = serialValue;
                    // Value and length are stored separately because the numeric value alone loses
                    // leading zeros; "007" keeps length 3 and reads back as "007".
                    _serialNumberLength.ValueAsUInt64 = valueLength;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }
        #endregion //Methods
    }
}
