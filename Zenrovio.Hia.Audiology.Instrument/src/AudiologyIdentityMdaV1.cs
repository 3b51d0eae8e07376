/*
 * Reads and writes the release-1 audiology identity data area: named bit fields are bound over a
 * byte buffer, with the layout chosen by development version, and exposed as typed properties.
 * Most setters write only while Initializing or in Meta access mode and otherwise call
 * ThrowAccessViolation. The constructor attaches a buffer, binds the fields and switches to Meta
 * mode; it loads defaults only when it created its own buffer. ReadXml and WriteXml move the same
 * properties to and from XML, with version checks for the newer fields. GetMdaSize accepts
 * development versions 1 to 5 and throws for any other value.
 */
#pragma warning disable 1591

namespace Zenrovio.Hia.Audiology.Instrument {
    using System;
    using System.Reflection;
    using System.Text;
    using System.Xml;

    using Zenrovio.Framework;
    using Zenrovio.Framework.IO;
    using Zenrovio.Framework.Xml;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using log4net;

    /// <summary>
    /// The base factory appends the release version to "AudiologyIdentityMdaV", so release version
    /// 1 in a buffer resolves to this class.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class AudiologyIdentityMdaV1 : AudiologyIdentityMdaBase, IAudiologyIdentityMdaV1 {
        #region IAudiologyIdentityMda Members
        /// <summary>
        /// Stamped into a new internal buffer by LoadDefaultValues.
        /// </summary>
        private const uint CURRENTRELEASEVERSION = 1;

        #region Private fields...

        /// <summary>
        /// The newest layout GetMdaSize accepts; with version 4 and up, the serial number region
        /// gets a separate length field.
        /// </summary>
        private const uint CURRENTDEVELOPMENTVERSION = 5;

        /// <summary>
        /// The widths in these trailing comments match the width argument passed for each field in
        /// BindFields.
        /// </summary>
        protected BitMaskField _brandingSoftwareCode;   // 2 bits      
        protected BitMaskField _productFamilyId;        // 10 bits
        protected BitMaskField _productLineId;          // 15 bits

        /// <summary>
        /// Cached result of ConvertProductLineIDToCatalogID, or a value set directly; valid while
        /// _isCatalogIdDirty is false.
        /// </summary>
        private int _catalogId;
        /// <summary>
        /// Used by the BrandTime getter to split a seconds count into days, hours, minutes and
        /// seconds.
        /// </summary>
        private const int SECONDS_IN_A_DAY = 86400;
        private const int SECONDS_IN_AN_HOUR = 3600;
        private const int SECONDS_IN_A_MINUTE = 60;

        protected BitMaskField _designGroupId;  // 13 bits      
        protected BitMaskField _matrixPeakOutput;       // 8 bits
        protected BitMaskField _matrixGain;             // 7 bits
        /// <summary>
        /// Two bytes holding the slope as ASCII text; the MatrixSlope getter treats two zero bytes
        /// as empty.
        /// </summary>
        private BitMaskField _matrixSlope;             // 16 bits
        protected BitMaskField _styleId;                // 6 bits
        protected BitMaskField _fitDepthId;             // 2 bits
        protected BitMaskField _circuitFeaturePackageId; // 8 bits
        /// <summary>
        /// 40 bits from development version 4 on; older layouts bind it as 44 bits with no length
        /// field.
        /// </summary>
        protected BitMaskField _serialNumber;           // 40 bits
        protected BitMaskField _serialNumberLength;     // 4 bits
        protected BitMaskField _brandTime;              // 32 bits
        protected BitMaskField _aidState;               // 4 bits
        /// <summary>
        /// Upper 2 bits of the 10-bit circuit feature package id; _circuitFeaturePackageId holds
        /// the lower 8.
        /// </summary>
        private BitMaskField _circuitFeaturePackageId_MSBits; // 2 bits

        /// <summary>
        /// Starts dirty so that the first CatalogId read computes the value from ProductLineId.
        /// </summary>
        private bool _isCatalogIdDirty = true;
        #endregion

        /// <summary>
        /// Constructs an empty mda intended to be populated with a successive call to Read() method.
        /// </summary>
        public AudiologyIdentityMdaV1() {
        }

        /// <summary>
        /// Constructs a mda to read data from an existing block of memory, such as the Clipboard.
        /// The object is constructed as read-only (Meta).
        /// </summary>
        public AudiologyIdentityMdaV1(IByteBuffer byteBuffer) {
            // With no buffer, an internal buffer sized for the current development version is
            // used and gets default values. A supplied buffer keeps its data and its own version.
            if (null == byteBuffer) {
                AttachToInternalBuffer(CURRENTDEVELOPMENTVERSION);
            } else {
                AttachToBuffer(byteBuffer);
            }

            // The fields are not bound yet, so for a supplied buffer the 6-bit development version
            // is read straight from it to pick the field layout.
            BindFields(null == byteBuffer ? CURRENTDEVELOPMENTVERSION : GetDevelopmentVersionFieldInstance(byteBuffer).ValueAsUInt);

            // Default access mode for this instrument is Meta...
            this.AccessMode = AudiologyIdentityMdaAccessMode.Meta;

            // Defaults are written only into the internal buffer, so data in a supplied buffer is
            // left as it was.
            if (null == byteBuffer) {
                LoadDefaultValues();
            }
        }

        /// <summary>
        /// Calculate the mda size
        /// </summary>
        /// <returns>mda size</returns>
        public static int GetMdaSize(uint developmentVersion) {
#pragma warning disable 618 // Ignore the fact that this is an obsolete member.
            // All five known development versions have the same 30-byte size; adding a new version
            // needs a case here or reading it throws.
            switch (developmentVersion) {
                case 5:
                case 4:
                case 3:
                case 2:
                case 1:
                    return 30;

                // Any other value, including 0, is logged as a warning and raised as
                // MdaHasInvalidDevelopmentVersionException.
                default:
                    string message = string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "AudiologyIdentityMda [AudiologyIdentityMdaV1] has invalid Development Version: {0}",
                        developmentVersion);
                    m_log.Warn(message);
                    throw new MdaHasInvalidDevelopmentVersionException(message);
            }

#pragma warning restore 618
        }

        /// <summary>
        /// Size of a new area at the current development version, which is 30 bytes.
        /// </summary>
        public static int NewMdaSize {
            get { return GetMdaSize(CURRENTDEVELOPMENTVERSION); }
        }

        /// <summary>
        /// Values go through the property setters, so the object must be Initializing or in Meta
        /// mode or each setter throws an access violation.
        /// </summary>
        protected override void ReadXml(XmlElement mdaElement) {
            base.ReadXml(mdaElement);

            // Setting ProductLineId also marks the cached catalog id dirty.
            this.ProductFamilyId = XmlConvert.ToInt32(GetElementText(mdaElement, "ProductFamilyId"));
            this.ProductLineId = XmlConvert.ToInt32(GetElementText(mdaElement, "ProductLineId"));
            this.MatrixPeakOutput = XmlConvert.ToInt32(GetElementText(mdaElement, "MatrixPeakOutput"));
            this.MatrixGain = XmlConvert.ToInt32(GetElementText(mdaElement, "MatrixGain"));
            this.MatrixSlope = (GetElementText(mdaElement, "MatrixSlope"));
            this.BrandingSoftwareCode = (ZenrovioSoftware)XmlConvert.ToInt32(GetElementText(mdaElement, "BrandingSoftwareCode"));
            this.DesignGroupId = XmlConvert.ToInt32(GetElementText(mdaElement, "DesignGroupId"));
            this.StyleId = XmlConvert.ToInt32(GetElementText(mdaElement, "StyleId"));
            // Called directly, so the access check and OnChanged of the CircuitFeaturePackageId
            // setter are skipped; the upper bits are then overwritten from their own element.
            this.SetCircuitFeaturePackageId(XmlConvert.ToInt32(GetElementText(mdaElement, "CircuitFeaturePackageId")));
            // If reading the upper-bits element raises MdaFormatException, they fall back to 0, so
            // XML without that element loads with an 8-bit id.
            try {
                //Checking if CircuitFeaturePackageFamily element exist or not.
                this._circuitFeaturePackageId_MSBits.ValueAsUInt = XmlConvert.ToUInt32(GetElementText(mdaElement, "CircuitFeaturePackageId_MSBits"));
            } catch (MdaFormatException) {// if there was an issue then goto else.
                this._circuitFeaturePackageId_MSBits.ValueAsUInt = 0;
            }
            this.SerialNumber = (GetElementText(mdaElement, "SerialNumber"));
            // These checks use the development version held by the buffer at this point; BrandTime
            // needs version 2 or more and AidState version 3 or more.
            if (this.DevelopmentVersion >= 2) {
                this.BrandTime = XmlConvert.ToDateTime(GetElementText(mdaElement, "BrandTime"), XmlDateTimeSerializationMode.Utc);
            }

            if (this.DevelopmentVersion >= 3) {
                this.AidState = (AidStateEnum)XmlConvert.ToInt32(GetElementText(mdaElement, "AidState"));
            }

            // FitDepthId is read after StyleId because its setter rejects any value other than
            // Aperture unless the style is already IIC; it also replaces the depth that the
            // StyleId setter forces for IIC.
            this.FitDepthId = mdaElement.ConvertChildText<int>("FitDepthId", XmlConvert.ToInt32);

            // Let anyone who's paying attention know.
            OnChanged();
        }

        /// <summary>
        /// Writes current MDA version and values to a specified XmlWriter.
        /// The values are written with the current version Element names.
        /// </summary>
        /// <param name="writer">The XmlWriter to which to write the current version MDA and values.</param>
        public override void WriteXml(XmlWriter writer) {
            if (null == writer) {
                throw new ArgumentException("argument 'writer' cannot be null.", "writer");
            }

            // Any failure while writing is wrapped in MdaFormatException with the original as
            // inner exception.
            try {
                writer.WriteStartElement("AudiologyIdentityMDA");

                base.WriteVersions(writer);

                writer.WriteElementString("ProductFamilyId", XmlConvert.ToString(this.ProductFamilyId));
                writer.WriteElementString("ProductLineId", XmlConvert.ToString(this.ProductLineId));
                writer.WriteElementString("MatrixPeakOutput", XmlConvert.ToString(this.MatrixPeakOutput));
                writer.WriteElementString("MatrixGain", XmlConvert.ToString(this.MatrixGain));
                writer.WriteElementString("MatrixSlope", this.MatrixSlope);
                writer.WriteElementString("BrandingSoftwareCode", XmlConvert.ToString((int)this.BrandingSoftwareCode));
                writer.WriteElementString("DesignGroupId", XmlConvert.ToString(this.DesignGroupId));
                writer.WriteElementString("StyleId", XmlConvert.ToString(this.StyleId));
                // The lower 8 bits and the upper bits are written as separate elements, matching
                // how ReadXml rebuilds the 10-bit id.
                writer.WriteElementString("CircuitFeaturePackageId", XmlConvert.ToString(this._circuitFeaturePackageId.ValueAsUInt));
                writer.WriteElementString("CircuitFeaturePackageId_MSBits", XmlConvert.ToString(this._circuitFeaturePackageId_MSBits.ValueAsUInt));
                writer.WriteElementString("SerialNumber", this.SerialNumber);
                if (this.DevelopmentVersion >= 2) {
                    // Only the date is written, so the time of day is lost on a round trip;
                    // ReadXml parses it back as UTC midnight.
                    writer.WriteElementString("BrandTime", XmlConvert.ToString(this.BrandTime, "yyyy-MM-dd"));
                }

                if (this.DevelopmentVersion >= 3) {
                    writer.WriteElementString("AidState", XmlConvert.ToString((int)this.AidState));
                }

                // Written last, matching the order ReadXml uses so that StyleId is set first.
                writer.WriteElementString("FitDepthId", XmlConvert.ToString(this.FitDepthId));

                writer.WriteEndElement();
            } catch (Exception e) {
                throw new MdaFormatException("Unable to write the Audiology Identity MDA to XML.", e);
            }
        }
        #endregion

        /// <summary>
        /// Get/set the branding software code. Only valid on Instrument Adjustment Platform.
        /// </summary>
        public virtual ZenrovioSoftware BrandingSoftwareCode {
            get {
                return (ZenrovioSoftware)this._brandingSoftwareCode.ValueAsUInt;
            }

            set {
                // Same access rule as the other setters: writes pass only while Initializing or in
                // Meta mode; Instrument mode raises an access violation.
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._brandingSoftwareCode.ValueAsUInt = (uint)value;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        /// <summary>
        /// Creates a data factory and queries it on every call; CatalogId caches the result.
        /// </summary>
        public static int ConvertProductLineIDToCatalogID(int productLineID) {
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyGeneralData itc = (IAudiologyGeneralData)factory.Create("IAudiologyGeneralData");
            return itc.GetCatalogEditionFromProductLineInclude(productLineID);
        }

        /// <summary>
        /// Get/set the catalog id. Only valid on Instrument Adjustment Platform.
        /// </summary>
        public int CatalogId {
            // Lazy: the lookup runs only when the cache is dirty, i.e. after binding or after a
            // ProductLineId change.
            get {
                if (this._isCatalogIdDirty) {
                    this._catalogId = ConvertProductLineIDToCatalogID(ProductLineId);
                    _isCatalogIdDirty = false;
                }

                return this._catalogId;
            }

            set {
                // This clears the dirty flag, so the next read returns this value until
                // ProductLineId changes.
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    // Clearing the dirty flag keeps this value until ProductLineId is set again or
                    // the fields are rebound.
                    this._catalogId = value;
                    this._isCatalogIdDirty = false;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        public int ProductFamilyId {
            get {
                return (int)this._productFamilyId.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._productFamilyId.ValueAsUInt = (uint)value;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        public int ProductLineId {
            get {
                return (int)this._productLineId.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._productLineId.ValueAsUInt = (uint)value;
                    // The catalog id depends on the product line, so the cached value must be
                    // recomputed on the next read.
                    this._isCatalogIdDirty = true;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        /// <summary>
        /// Design group Id.
        /// </summary>
        public int DesignGroupId {
            get {
                return (int)this._designGroupId.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._designGroupId.ValueAsUInt = (uint)value;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        public int MatrixPeakOutput {
            get {
                return (int)this._matrixPeakOutput.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._matrixPeakOutput.ValueAsUInt = (uint)value;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        public int MatrixGain {
            get {
                return (int)this._matrixGain.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._matrixGain.ValueAsUInt = (uint)value;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        /// <summary>
        /// Decodes the two stored bytes as ASCII; for example bytes 'A','B' read back as "AB".
        /// </summary>
        public virtual string MatrixSlope {
            get {
                string slope;
                System.Text.ASCIIEncoding ae = new System.Text.ASCIIEncoding();
                byte[] buffer = this._matrixSlope.ValueAsByteArray;
                // Both bytes zero means no slope, which is how the setter stores an empty or
                // whitespace-only value.
                if (BitConverter.ToUInt16(buffer, 0) == 0) {
                    slope = string.Empty;
                } else {
                    // The char array has the buffer's full length, so a zero byte in the data
                    // becomes a '\0' character in the string.
                    var charArray = new char[buffer.Length];
                    var count = ae.GetChars(buffer, 0, buffer.Length, charArray, 0);
                    if (count == 0) {
                        slope = string.Empty;
                    } else {
                        slope = new string(charArray);
                    }
                }

                return slope;
            }

            set  {
                // Null is rejected before the access check, whatever the access mode.
                if(null == value) {
                    throw new ArgumentNullException();
                }

                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    System.Text.ASCIIEncoding ae = new System.Text.ASCIIEncoding();
                    byte[] buffer;
                    // An empty or whitespace-only value is stored as two zero bytes so the getter
                    // returns an empty string.
                    if (value.Trim().Equals(string.Empty)) {
                        buffer = new byte[2];
                        _matrixSlope.ValueAsByteArray = buffer;
                        // Let anyone who's paying attention know.
                        OnChanged();
                        return;
                    }
                    // For ASCII the byte count equals the string length; characters outside ASCII
                    // are encoded as '?'.
                    int bufferLen = ae.GetByteCount(value);
                    buffer = new byte[bufferLen];
                    int count = ae.GetBytes(value, 0, value.Length, buffer, 0);
                    _matrixSlope.ValueAsByteArray = buffer;

                    // Let anyone who's paying attention know.
                    OnChanged();
                }
                else
                {
                    this.ThrowAccessViolation();
                }
            }
        }

        public int StyleId {
            get {
                return (int)this._styleId.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._styleId.ValueAsUInt = (uint)value;

                    // Limitation of audiogram product 
                    if (value == (int)Style.IIC) {
                        this.FitDepthId = (int)SDKAppSettings.IICFitDepth;
                    }

                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        public int FitDepthId {
            get {
                return (int)this._fitDepthId.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    // Aperture can always be set; any other depth needs StyleId to be IIC first.
                    if (this.StyleId != (int)Style.IIC && value != (int)FitDepth.Aperture) {
                        throw new AudiologyException("Must set StyleID to Style.IIC prior to setting FitDepth to something other that FitDepth.Aperture");
                    }

                    this._fitDepthId.ValueAsUInt = (uint)value;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        /// <summary>
        /// Get/set the hardware/chip set of the instrument
        /// </summary>
        public virtual int CircuitFeaturePackageId {
            get {
                // Rebuilds the 10-bit id; for example upper bits 1 and lower bits 0x2A give 0x12A,
                // which is 298.
                return ((int)_circuitFeaturePackageId_MSBits.ValueAsUInt << 8) | (int)_circuitFeaturePackageId.ValueAsUInt;
            }
            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    // OnChanged is raised only when SetCircuitFeaturePackageId reports an actual
                    // change.
                    if (SetCircuitFeaturePackageId(value)) {
                        OnChanged();
                    }
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        private bool SetCircuitFeaturePackageId(int value) {
            bool isSet = false;
            var currValue_MSBits = this._circuitFeaturePackageId_MSBits.ValueAsUInt;
            var currValue_LSBits = this._circuitFeaturePackageId.ValueAsUInt;
            // Splits bits 8-9 and 0-7; for example 0x12A gives upper 1 and lower 0x2A, and bits
            // above 9 are dropped, so 0x400 stores as 0.
            var value_MSBits = ((uint)value & 0x300) >> 8;
            var value_LSBits = (uint)value & 0xFF;
            // Writes and reports true only if either part differs from what is stored.
            if (currValue_LSBits != value_LSBits || currValue_MSBits != value_MSBits) {
                this._circuitFeaturePackageId_MSBits.ValueAsUInt = value_MSBits;
                this._circuitFeaturePackageId.ValueAsUInt = value_LSBits;
                isSet = true;
            }

            return isSet;
        }

        /// <summary>
        /// Get/set the serial number.
        /// </summary>
        public virtual string SerialNumber {
            get {
                string serialNumber;
                // With the separate length field, the number is left-padded with zeros to the
                // stored length and cut to it; for example 42 with length 5 gives "00042", and any
                // value with length 0 gives "".
                if (this.IsMinimumVersion(1, 4)) {
                    char paddingChar = '0';
                    var serialNumberValue = this._serialNumber.ValueAsUInt64;
                    var serialNumberLength = this._serialNumberLength.ValueAsUInt64;
                    serialNumber = this._serialNumber.ValueAsUInt64.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft((int)serialNumberLength, paddingChar).Substring(0,(int)serialNumberLength);
                } else {
                    // Without a length field, leading zeros are not kept and a stored 0 reads as
                    // "0".
                    serialNumber = this._serialNumber.ValueAsUInt64.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                return serialNumber;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    // Eleven digits (at most 99,999,999,999) fit within the 40-bit serial field.
                    const ulong maxSerialNumberLength = 11;
                    ulong serialNumberStringLength = (ulong)value.Length;
                    if (serialNumberStringLength > maxSerialNumberLength) {
                        throw new ArgumentException("serial number longer than " + maxSerialNumberLength.ToString(System.Globalization.CultureInfo.InvariantCulture) + 
                            " digits");
                    }

                    // NOTE: some instruments return serial numbers made only of white spaces...
                    ulong numericValue;
                    // An empty or whitespace-only string is stored as 0 with length 0, so it reads
                    // back as an empty string.
                    if (value.Trim() == string.Empty) {
                        // Length 0 makes the getter return an empty string when the length field
                        // exists.
                        numericValue = 0;
                        serialNumberStringLength = 0;
                    } else {
                        try {
                            // The length stored below is the string's length, so leading zeros
                            // survive; for example "00042" stores 42 with length 5.
                            numericValue = ulong.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                        } catch (FormatException exception) {
                            throw new ArgumentException("not numeric", "serial number", exception);
                        } catch (OverflowException exception) {
                            throw new ArgumentException("out of range", "serial number", exception);
                        } catch (ArgumentNullException exception) {
                            throw new ArgumentException("null value", "serial number", exception);
                        }
                    }

                    this._serialNumber.ValueAsUInt64 = numericValue;

                    // The length is written only when the layout has a length field; older layouts
                    // keep just the number.
                    if (this.IsMinimumVersion(1, 4)) {
                        this._serialNumberLength.ValueAsUInt64 = serialNumberStringLength;
                    }

                    // Let anyone who's paying attention know.
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }

        /// <summary>
        /// Gets or sets the BrandTime.
        /// </summary>
        /// <value>The BrandTime.</value>
        public DateTime BrandTime {
            get {
                // The stored value counts seconds from 1970-01-01; for example 90061 splits into 1
                // day, 1 hour, 1 minute and 1 second, giving 1970-01-02 01:01:01.
                int remainingSeconds = 0;
                DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                int brandTimeValue = (int)this._brandTime.ValueAsUInt;
                int totalDays = Math.DivRem(brandTimeValue, SECONDS_IN_A_DAY, out remainingSeconds);
                int totalHours = Math.DivRem(remainingSeconds, SECONDS_IN_AN_HOUR, out remainingSeconds);
                int totalMinutes = Math.DivRem(remainingSeconds, SECONDS_IN_A_MINUTE, out remainingSeconds);
                TimeSpan time = new TimeSpan(totalDays, totalHours, totalMinutes, remainingSeconds);
                DateTime result = date.Add(time);
                return result;
            }

            set {
                DateTime newBrandTime = value;
                // Parsed with the invariant culture, this is 1970-01-01 00:00:00.
                DateTime initialTimestamp = System.Convert.ToDateTime("1/1/1970 12:00:00 AM", System.Globalization.CultureInfo.InvariantCulture);

                TimeSpan diff = newBrandTime.Subtract(initialTimestamp);
                // Integer division drops fractions of a second; for example 1970-01-02 01:01:01
                // gives 90061.
                int valueInSeconds = (int)(diff.Ticks / TimeSpan.TicksPerSecond);

                // The field is written and OnChanged raised only when the seconds count changes;
                // this setter has no access-mode check.
                if (valueInSeconds != (int)this._brandTime.ValueAsUInt) {
                    this._brandTime.ValueAsUInt = (uint)valueInSeconds;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the AidState.
        /// </summary>
        /// <value>The AidState.</value>
        public AidStateEnum AidState {
            get {
                // Cast from the 4-bit field, so only values 0 to 15 can be stored.
                return (AidStateEnum)this._aidState.ValueAsUInt;
            }

            set {
                if (this.Initializing || this.AccessMode == AudiologyIdentityMdaAccessMode.Meta) {
                    this._aidState.ValueAsUInt = (uint)value;
                    OnChanged();
                } else {
                    ThrowAccessViolation();
                }
            }
        }
        /// <summary>
        /// Binds the instrument bit fields.
        /// </summary>
        /// <param name="developmentVersion">Development version.</param>
        protected override void BindFields(uint developmentVersion) {
            // The base binds the release and development version fields first, so the version
            // properties are usable after this call.
            base.BindFields(developmentVersion);

            // Passed as the boolean argument of every field below; it is false only for
            // development version 0.
            var isOutputMda = developmentVersion != 0;

            // Each call creates new fields over the current ByteBuffer, so values come from the
            // attached buffer, and the catalog cache is reset since the product line may differ.
            this._productFamilyId = new BitMaskField("ProductFamilyId", 2, 4, 10, isOutputMda, this.ByteBuffer);
            this._productLineId = new BitMaskField("ProductLineId", 3, 6, 15, isOutputMda, this.ByteBuffer);
            this._isCatalogIdDirty = true;
            this._matrixPeakOutput = new BitMaskField("MatrixPeakOutput", 5, 5, 8, isOutputMda, this.ByteBuffer);
            this._matrixGain = new BitMaskField("MatrixGain", 6, 5, 7, isOutputMda, this.ByteBuffer);
            this._matrixSlope = new BitMaskField("MatrixSlope", 7, 4, 16, isOutputMda, this.ByteBuffer);
            this._brandingSoftwareCode = new BitMaskField("BrandingSoftwareCode", 9, 4, 2, isOutputMda, this.ByteBuffer);
            this._designGroupId = new BitMaskField("DesignGroupId", 9, 6, 13, isOutputMda, this.ByteBuffer);
            this._styleId = new BitMaskField("StyleId", 11, 3, 6, isOutputMda, this.ByteBuffer);
            this._circuitFeaturePackageId = new BitMaskField("CircuitFeaturePackageId", 12, 1, 8, isOutputMda, this.ByteBuffer);
            this._brandTime = new BitMaskField("BrandTime", 18, 5, 32, isOutputMda, this.ByteBuffer);
            this._aidState = new BitMaskField("AidState", 22, 5, 4, isOutputMda, this.ByteBuffer);

            // From version 4, the serial region holds a 4-bit length followed by a 40-bit number;
            // older versions bind one 44-bit number and leave the length field unbound.
            if (developmentVersion >= 4) {
                this._serialNumberLength = new BitMaskField("SerialNumberLength", 13, 1, 4, isOutputMda, this.ByteBuffer);
                this._serialNumber = new BitMaskField("SerialNumber", 13, 5, 40, isOutputMda, this.ByteBuffer);
            } else {
                this._serialNumber = new BitMaskField("SerialNumber", 13, 1, 44, isOutputMda, this.ByteBuffer);
            }

            // The upper circuit feature package bits and the fit depth are bound with the same
            // byte argument, 23.
            this._circuitFeaturePackageId_MSBits = new BitMaskField("CircuitFeaturePackageId_MSBits", 23, 1, 2, isOutputMda, this.ByteBuffer);
            this._fitDepthId = new BitMaskField("FitDepthId", 23, 3, 2, isOutputMda, this.ByteBuffer);
        }

        /// <summary>
        /// Used by the base MdaByteLength with the development version read from the buffer.
        /// </summary>
        protected override int GetMdaSizeInstance(uint developmentVersion) {
            return GetMdaSize(developmentVersion);
        }

        /// <summary>
        /// After the base defaults, the version fields are stamped with release 1 and development
        /// version 5, so a new buffer carries the newest layout.
        /// </summary>
        protected override void LoadDefaultValues() {
            // Call the base class implementation to load the version default values...
            base.LoadDefaultValues();

            base.SetReleaseVersion(CURRENTRELEASEVERSION);
            base.SetDevelopmentVersion(CURRENTDEVELOPMENTVERSION);
        }

        /// <summary>
        /// Used by GetMdaSize to log an unknown development version before it throws.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(AudiologyIdentityMdaV1));
    }
}
#pragma warning restore 1591
