using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using Zenrovio.Framework.IO;
using Zenrovio.Hia;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// This is an abstract base class that will be used to hold the engineering identity of the instrument.
    /// Derived classes are either manufacturable (production) or development identities; the
    /// identity type field distinguishes the two.
    /// </summary>
    public abstract class EngineeringIdentityMdaBase : ManufacturerDataAreaBase, IEngineeringIdentityMda
    {
        #region Local Variables...

        private BitMaskField _identityTypeField;

        protected BitMaskField _releaseVersionField;
        protected BitMaskField _developmentVersionField;
        private BitMaskField _checksum;

        private EngineeringIdentityMdaAccessMode _engineeringIdentityMdaAccessMode = EngineeringIdentityMdaAccessMode.ReadOnly;
        private readonly bool _isManufacturable;

        #endregion

        #region Constructors...

        /// <summary>
        /// This constructor defines the base values for the various Engineering Identities.
        /// </summary>
        /// <param name="isManufacturable">This boolean differentiates manufacturable identities from their parent base class.</param>
        protected EngineeringIdentityMdaBase(bool isManufacturable)
        {
            _isManufacturable = isManufacturable;
        }

        private EngineeringIdentityMdaBase()
        {
        }

        #endregion

        #region Public Methods and/or Properties...

        /// <summary>
        /// Gets or sets the hybrid id of the instrument.
        /// </summary>
        public abstract HybridID HybridId { get; set; }

        /// <summary>
        /// Use this method to construct an EngineeringIdentityMdaBase derived object
        /// from data bytes. This method does not internally validate the MDA version content.
        /// If the release version is 0, an object of the default creation type is returned.
        /// </summary>
        /// <param name="byteBuffer">The byte data.</param>
        /// <param name="defaultCreationType">The Object type to create if the MDA content has a default value
        /// for ReleaseVersion</param>
        /// <returns> An EngineeringIdentityMdaBase derived object.</returns>
        public static IEngineeringIdentityMda CreateFromBufferOrType(IByteBuffer byteBuffer,
            Type defaultCreationType)
        {
            if (byteBuffer == null)
            {
                throw new ArgumentNullException("byteBuffer");
            }
            // Only the 8-bit release version at byte 4 is read here, so a zero byte selects the
            // default type before any version dispatch.
            var releaseVersionField =
                new BitMaskField(MdaDefinitionsEngineeringIdentityV16.ReleaseVersion, byteBuffer);
            if (releaseVersionField.ValueAsUInt == 0)
            {
                // defaultCreationType must have a public parameterless constructor and derive from
                // EngineeringIdentityMdaBase, or the casts here throw InvalidCastException.
                var MdaInstance = (ManufacturerDataAreaBase)Activator.CreateInstance(defaultCreationType);
                ((EngineeringIdentityMdaBase)MdaInstance).InitializeClass(byteBuffer);
                return (IEngineeringIdentityMda)MdaInstance;
            }
            // A non-zero release version goes through CreateFromBuffer, which picks the concrete
            // type by version number.
            return CreateFromBuffer(byteBuffer);
        }

        /// <summary>
        /// Use this method to construct an EngineeringIdentityMdaBase derived object
        /// from data bytes.  This method does not internally validate the MDA version content.
        /// If the release version is 0, an ArgumentException will be thrown.
        /// </summary>
        /// <param name="byteBuffer">The byte data.</param>
        /// <returns>An EngineeringIdentityMdaBase derived object.</returns>
        public static IEngineeringIdentityMda CreateFromBuffer(IByteBuffer byteBuffer)
        {
            if (byteBuffer == null)
            {
                throw new ArgumentNullException("byteBuffer");
            }
            // A zero release version throws ArgumentException here rather than falling back to a
            // default type.
            uint readVersion = GetReleaseVersionField(byteBuffer).ValueAsUInt;
            // The returned name ends in "V" without the number; readVersion is passed alongside so
            // the version suffix can be resolved when the type is created.
            string typeName = GetFullyQualifiedBaseTypeName(readVersion);

            return
                (IEngineeringIdentityMda)
                CreateFromBuffer(typeof(EngineeringIdentityMdaBase).Assembly, typeName, byteBuffer, readVersion);
        }

        /// <summary>
        /// Create an EngineeringIdentityMdaBase derived object from the specified xml data.
        /// This method does not internally validate the MDA version content.
        /// </summary>
        /// <param name="reader">The source xml.</param>
        /// <returns>An EngineeringIdentityMdaBase derived object.</returns>
        public static IEngineeringIdentityMda CreateFromXml(XmlReader reader)
        {
            IEngineeringIdentityMda dataIdentityTestEngineering = CreateFromXml(reader, null);
            return dataIdentityTestEngineering;
        }
        #region Language Extensions...

        /// <summary>
        /// Create an EngineeringIdentityMdaBase derived object from a byte buffer and xml reader.
        /// The byte buffer content does not override any content from the xml reader, but is used to
        /// initialize any values not defined by the xml representation.
        /// </summary>
        /// <param name="reader">The source xml.</param>
        /// <param name="byteBuffer">The override byte buffer.</param>
        /// <returns>An EngineeringIdentityMdaBase derived object.</returns>
        public static IEngineeringIdentityMda CreateFromXml(XmlReader reader, IByteBuffer byteBuffer)
        {
            // The whole document is loaded so the release version can be read before the concrete
            // type is chosen.
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(reader);
            XmlElement mdaElement = xmlDocument.DocumentElement;
            string typeName =
                GetFullyQualifiedBaseTypeName(GetReleaseVersion(mdaElement));

            return
                (IEngineeringIdentityMda)
                CreateFromXml(typeof(EngineeringIdentityMdaBase).Assembly, typeName, mdaElement, byteBuffer);
        }
        #endregion

        /// <summary>
        /// Write the current instance to the given xml stream..
        /// </summary>
        /// <param name="writer">The xml writer.</param>
        public override void WriteXml(XmlWriter writer)
        {
            // Element order here is the order ReadXml and GetIdentityType expect; IdentityType is
            // written as the manufacturable flag, not the raw bit field.
            writer.WriteElementString("IdentityType", XmlConvert.ToString(IsMdaManufacturable));
            writer.WriteStartElement("HybridId");
            // HybridId must not be null here, or writing fails part way through the element.
            writer.WriteElementString("PartA", XmlConvert.ToString(HybridId.PartA));
            writer.WriteElementString("PartB", XmlConvert.ToString(HybridId.PartB));
            writer.WriteElementString("PartC", XmlConvert.ToString(HybridId.PartC));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Get the development version number.
        /// </summary>
        public override uint DevelopmentVersion => _developmentVersionField.ValueAsUInt;

        /// <summary>
        /// Get the release version number.
        /// </summary>
        public override uint ReleaseVersion => _releaseVersionField.ValueAsUInt;

        /// <summary>
        /// Retrieve the number of bytes used by this MDA.
        /// </summary>
        public override uint MdaByteLength => Convert.ToUInt32(_checksum.StartByte + _checksum.BitLength / 8);

        /// <summary>
        /// Controls how values in this MDA can be changed.
        /// see<seealso cref="EngineeringIdentityMdaAccessMode"/>
        /// </summary>
        public EngineeringIdentityMdaAccessMode AccessMode
        {
            get { return _engineeringIdentityMdaAccessMode; }
            set
            {
                _engineeringIdentityMdaAccessMode = value;
                // Listeners are notified on every set, even when the mode does not change.
                OnChanged();
            }
        }

        /// <summary>
        /// This method indicates whether the identity is a production or
        /// development version.
        /// True for production version.
        /// False for development Version.
        /// </summary>
        public bool IsMdaManufacturable
        {
            get { return _isManufacturable; }
        }
        /// <summary>
        /// Parameters of another identity apply to this instrument when both identities name the
        /// same hybrid.
        /// </summary>
        public bool IsInstrumentParameterCompatible(IEngineeringIdentityMda otherInstrumentMda)
        {
            return otherInstrumentMda != null && HybridId.Equals(otherInstrumentMda.HybridId);
        }

        #region Language Extensions...

        /// <summary>
        /// This method is used to write the appropriate fields from the current identity
        /// to a new identity. The hybrid id is copied with full access and the previous
        /// access mode of the new identity is restored afterwards.
        /// </summary>
        /// <param name="newMda">The new Mda to write the settings to.</param>
        public void PersistFieldsToNewIdentity(IEngineeringIdentityMda newMda)
        {
            // The target's mode is saved and restored so that it is only opened to full access for
            // the hybrid id copy.
            EngineeringIdentityMdaAccessMode lastMode = newMda.AccessMode;
            newMda.AccessMode = EngineeringIdentityMdaAccessMode.FullAccess;
            // If this setter throws, the target is left in FullAccess because the restore below is
            // not reached.
            newMda.HybridId = HybridId;
            newMda.AccessMode = lastMode;
        }

        #endregion

        /// <summary>
        /// Use this method to return a bit mask field object that represents the
        /// development version field.
        /// </summary>
        /// <param name="byteBuffer">The byte buffer to associate with this field.</param>
        /// <returns>A development version field object for the given version.</returns>
        protected static BitMaskField GetDevelopmentVersionField(IByteBuffer byteBuffer)
        {
            var developmentVersionField =
                new BitMaskField(MdaDefinitionsEngineeringIdentityV16.DevelopmentVersion, byteBuffer);
            // Zero is rejected before the width check, so a zero byte never reaches the 6-bit
            // layout.
            if (developmentVersionField.ValueAsUInt == 0)
            {
                throw new ArgumentException("Development version of 0 is not supported by this method.", "byteBuffer");
            }

            // Values below 16 switch to a 6-bit field at the same byte, ignoring the top two bits;
            // for example a byte of 0x45 (69) stays 8-bit and reads 69.
            if (developmentVersionField.ValueAsUInt < 16u)
            {
                developmentVersionField = new BitMaskField("DevelopmentVersion", 3, 0, 6, true, byteBuffer);
            }
            return developmentVersionField;
        }

        /// <summary>
        /// Common routine for getting the Fully qualified Base Type Name
        /// </summary>
        /// <param name="releaseVersion">The release version of the manufacturer data area.</param>
        /// <returns>Base Fully qualified release type name as a string.</returns>
        protected static string GetFullyQualifiedBaseTypeName(uint releaseVersion)
        {
            // Keeps the namespace with its trailing dot, e.g.
            // "Zenrovio.Hia.Engineering.Instrument.", so the class prefix can be appended.
            string typeName = typeof(EngineeringIdentityMdaBase).FullName.Substring
                (0, typeof(EngineeringIdentityMdaBase).FullName.LastIndexOf(".", StringComparison.Ordinal) + 1);

            // The threshold of 16 matches the 6-bit switch in GetReleaseVersionField: lower
            // release versions map to the manufacturable type family.
            if (releaseVersion < 16u)
            {
                typeName = typeName + "ManufacturableEngineeringIdentityMdaV";
            }
            else
            {
                typeName = typeName + "EngineeringIdentityMdaV";
            }

            return typeName;
        }

        /// <summary>
        /// Common routine for getting the Identity Type
        /// </summary>
        /// <param name="byteBuffer">The byte buffer to associate with this field.</param>
        /// <returns>An BitMaskedMda field.</returns>
        protected static BitMaskField GetIdentityTypeField(IByteBuffer byteBuffer)
        {


            // The identity type is a single bit at byte 7, bit 0, which overlaps the low byte of
            // HardwareConfiguration in the V16 layout.
            return new BitMaskField("IdentityType", 7, 0, 1, true, byteBuffer);
        }

        /// <summary>
        /// Common routine to read the Identity Type.
        /// </summary>
        /// <param name="mdaElement">The document element from the xmlDocument.</param>
        /// <returns>Identity Type</returns>
        protected static bool GetIdentityType(XmlElement mdaElement)
        {
            // A missing IdentityType element gives a null cast here and a NullReferenceException
            // on InnerText.
            XmlElement mdaXmlElement = (XmlElement)mdaElement.SelectSingleNode("IdentityType");
            return XmlConvert.ToBoolean(mdaXmlElement.InnerText);
        }

        /// <summary>
        /// Use this method to return a bit mask field object that represents the 
        /// release version held in the byte buffer.
        /// </summary>
        /// <param name="byteBuffer">The byte buffer to associate with this field.</param>
        /// <returns>A Release Version Field object for the given version.</returns>
        protected static BitMaskField GetReleaseVersionField(IByteBuffer byteBuffer)
        {
            var releaseVersionField =
                new BitMaskField(MdaDefinitionsEngineeringIdentityV16.ReleaseVersion, byteBuffer);
            // Zero is rejected so that callers such as CreateFromBuffer never resolve a type name
            // for an unset area; CreateFromBufferOrType handles zero itself.
            if (releaseVersionField.ValueAsUInt == 0)
            {
                throw new ArgumentException("Release version of 0 is not supported by this method.", "byteBuffer");
            }

            // Release versions below 16 are re-read as a 6-bit field at byte 4, matching the
            // layout used by BindFields.
            if (releaseVersionField.ValueAsUInt < 16u)
            {
                releaseVersionField = new BitMaskField("ReleaseVersion", 4, 0, 6, true, byteBuffer);
            }

            return releaseVersionField;
        }

        /// <summary>
        /// Create the various fields used by this MDA.
        /// </summary>
        /// <param name="developmentVersion">The version of MDA to use for any version based data sections.</param>
        protected override void BindFields(uint developmentVersion)
        {
            // A development version of 0 leaves _identityTypeField null, so LoadDefaultValues
            // skips it and no identity bit is written.
            if (developmentVersion > 0)
            {
                _identityTypeField = GetIdentityTypeField(ByteBuffer);
                _identityTypeField.ValueAsBool = _isManufacturable;
            }
            // These fields always use the 6-bit layout, whatever width GetReleaseVersionField or
            // GetDevelopmentVersionField chose while reading.
            _releaseVersionField = new BitMaskField("ReleaseVersion", 4, 0, 6, true, ByteBuffer);
            _developmentVersionField = new BitMaskField("DevelopmentVersion", 3, 0, 6, true, ByteBuffer);
            _checksum = new BitMaskField("Checksum", 30, 0, 16, true, ByteBuffer);
        }

        /// <summary>
        /// Get the checksum from this MDA.
        /// </summary>
        protected override int Checksum
        {
            get { return (int)_checksum.ValueAsUInt; }
        }

        /// <summary>
        /// This routine provides a point for setting default values in your MDA
        /// class.
        /// </summary>
        protected override void LoadDefaultValues()
        {
            base.LoadDefaultValues();

            // Null when BindFields ran with development version 0.
            if (_identityTypeField != null)
            {
                _identityTypeField.ValueAsBool = _isManufacturable;
            }
        }

        /// <summary>
        /// Load this MDA from xml.
        /// </summary>
        /// <param name="mdaElement">the document element from the xmlDocument.</param>
        protected override void ReadXml(XmlElement mdaElement)
        {
            // The base reads first, so the HybridId set below wins over any hybrid id the base may
            // have applied.
            base.ReadXml(mdaElement);

            XmlElement mdaXmlElement = (XmlElement)mdaElement.SelectSingleNode("HybridId");
            uint partA = XmlConvert.ToUInt32(GetElementText(mdaXmlElement, "PartA"));
            uint partB = XmlConvert.ToUInt32(GetElementText(mdaXmlElement, "PartB"));
            // PartC is parsed as a 16-bit value; a larger number in the XML throws
            // OverflowException.
            ushort partC = XmlConvert.ToUInt16(GetElementText(mdaXmlElement, "PartC"));
            HybridId = new HybridID(partA, partB, partC);
        }

        /// <summary>
        /// Set the development version value on this MDA.
        /// </summary>
        /// <param name="developmentVersion">The new value.</param>
        protected override void SetDevelopmentVersion(uint developmentVersion)
        {
            _developmentVersionField.ValueAsUInt = developmentVersion;
        }

        /// <summary>
        /// Set the release version value on this MDA.
        /// </summary>
        /// <param name="releaseVersion">The new value.</param>
        protected override void SetReleaseVersion(uint releaseVersion)
        {
            _releaseVersionField.ValueAsUInt = releaseVersion;
        }

        /// <summary>
        /// Compares the buffer contents of this identity with another identity.
        /// </summary>
        /// <returns>True if both buffers hold the same bytes.</returns>
        public override bool Equals(object obj)
        {
            // Any two derived types compare equal when their buffers hold the same bytes,
            // regardless of concrete type or access mode.
            if (!(obj is EngineeringIdentityMdaBase))
            {
                return false;
            }
            EngineeringIdentityMdaBase objIdenity = (EngineeringIdentityMdaBase)obj;
            var arr1 = GetBuffer();
            var arr2 = objIdenity.GetBuffer();
            if (arr1.Length != arr2.Length)
            {
                return false;
            }
            for (var i = 0; i < arr1.Length; i++)
            {
                if (arr1[i] != arr2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the c# hash for this object.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This is the base hash, not a hash of the buffer, so equal identities can produce
            // different hash codes in hashed collections.
            return base.GetHashCode();
        }
    }

    #endregion
}
