/*
 * Keeps the audiology identity manufacturer data area at release version 3, adding one bit field,
 * IsBrandedBySuite, to what AudiologyIdentityMdaV2 holds. The buffer-taking constructor either
 * allocates an internal buffer and loads defaults into it, or attaches to the caller's buffer
 * after reading that buffer's development version. BindFields then builds the BitMaskField views
 * that the properties read and write through. ReadXml and WriteXml move the same fields to and
 * from an AudiologyIdentityMDA element, using element names from the V2 definitions.
 */
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using System;
using System.Reflection;
using System.Xml;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Manufacturer data area that hold custom identification information about a
    ///  device that may be omitted in engineering files.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class AudiologyIdentityMdaV3 : AudiologyIdentityMdaV2, IAudiologyIdentityMdaV3
    {
        // DO NOT GO BACK TO THE SAME VERSION
        private const uint CURRENTRELEASEVERSION = 3;
        /// <summary>
        /// Sets the layout of a new internal buffer, and LoadDefaultValues writes it next to
        /// CURRENTRELEASEVERSION.
        /// </summary>
        private const uint CURRENTDEVELOPMENTVERSION = 1;
        
        #region Member Variables
        /// <summary>
        /// Assigned in BindFields over the attached ByteBuffer; IsBrandedBySuite reads and writes
        /// through it.
        /// </summary>
        protected BitMaskField _isBrandedBySuite;
        #endregion
        #region Constructors
        public AudiologyIdentityMdaV3()
        {
        }

        public AudiologyIdentityMdaV3(IByteBuffer byteBuffer)
        {
            if (byteBuffer == null)
            {
                AttachToInternalBuffer(CURRENTDEVELOPMENTVERSION);
            }
            else
            {
                AttachToBuffer(byteBuffer);
            }
            // Fields aren't bound yet, so a supplied buffer's development version is read through
            // a field made directly on that buffer. The number then goes to base.BindFields to
            // choose the layout.
            BindFields(byteBuffer == null ? CURRENTDEVELOPMENTVERSION : GetDevelopmentVersionFieldInstance(byteBuffer).ValueAsUInt);
            // Internal mode is set before LoadDefaultValues so that setters such as
            // IsBrandedBySuite accept the default writes rather than calling ThrowAccessViolation.
            AccessMode = AudiologyIdentityMdaAccessMode.Internal;
            // The defaults are written through the bound fields into the internal buffer only; a
            // supplied buffer keeps what it held.
            if (byteBuffer == null)
            {
                LoadDefaultValues();
            }
        }
        #endregion
        #region Public methods
        #endregion
        #region Protected methods

        /// <summary>
        /// Each child element's text is parsed with XmlConvert, which throws FormatException on
        /// malformed numbers. Values are assigned through the properties, so the same access-mode
        /// checks apply. OnChanged runs once more after every field is set.
        /// </summary>
        protected override void ReadXml(XmlElement mdaElement)
        {
            // Manufacturer Data Area.
            SetDevelopmentVersion(XmlConvert.ToUInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.DevelopmentVersion.Name)));
            SetReleaseVersion(XmlConvert.ToUInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.ReleaseVersion.Name)));
            ProductFamilyId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.Name));
            ProductLineId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.ProductLineId.Name));
            MatrixPeakOutput = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.MatrixPeakOutput.Name));
            MatrixGain = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.MatrixGain.Name));
            DesignGroupId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.DesignGroupId.Name));
            StyleId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.StyleId.Name));
            CircuitFeaturePackageId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.CircuitFeaturePackageId.Name));
            SerialNumber = GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.SerialNumber.Name);
            // Read as UTC. WriteXml writes only the date part, so after a round trip the time of
            // day is midnight.
            BrandTime = XmlConvert.ToDateTime(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.BrandTime.Name), XmlDateTimeSerializationMode.Utc);
            // The cast accepts any integer, so a number that names no enum member is stored
            // unchanged.
            AidState = (AidStateEnum)XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.AidState.Name));
            FitDepthId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.FitDepthId.Name));
            IsBrandedBySuite = XmlConvert.ToBoolean(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV2.IsBrandedBySuite.Name));

            OnChanged();
        }

        public override void WriteXml(XmlWriter writer)
        {
            // This check sits outside the try, so the ArgumentException reaches the caller without
            // being wrapped.
            if (writer == null) throw new ArgumentException("argument 'writer' cannot be null.", "writer");

            try
            {
                writer.WriteStartElement("AudiologyIdentityMDA");
                WriteVersions(writer);

                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.Name, XmlConvert.ToString(ProductFamilyId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.ProductLineId.Name, XmlConvert.ToString(ProductLineId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.MatrixPeakOutput.Name, XmlConvert.ToString(MatrixPeakOutput));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.MatrixGain.Name, XmlConvert.ToString(MatrixGain));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.DesignGroupId.Name, XmlConvert.ToString(DesignGroupId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.StyleId.Name, XmlConvert.ToString(StyleId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.CircuitFeaturePackageId.Name, XmlConvert.ToString(CircuitFeaturePackageId));
                // The length is taken from the raw field rather than a property, and it is written
                // just before the serial number text.
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.SerialNumberLength.Name, XmlConvert.ToString(_serialNumberLength.ValueAsUInt));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.SerialNumber.Name, SerialNumber);
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.BrandTime.Name, XmlConvert.ToString(BrandTime, "yyyy-MM-dd"));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.AidState.Name, XmlConvert.ToString((int)AidState));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.FitDepthId.Name, XmlConvert.ToString(FitDepthId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV2.IsBrandedBySuite.Name, XmlConvert.ToString(IsBrandedBySuite));

                writer.WriteEndElement();
            }
            catch (Exception e)
            {
                // Any failure from the writer or the conversions is rethrown with the original as
                // the inner exception.
                throw new MdaFormatException("Unable to write the Audiology Identity MDA to XML.", e);
            }
        }
        #endregion
        #region Private methods
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets whether the FME was created by the Inspire Software Suite.
        /// </summary>
        public bool IsBrandedBySuite
        {
            get
            {
                return _isBrandedBySuite.ValueAsBool;
            }
            set
            {
                // The write goes through only while initializing or in Internal mode. In any other
                // mode ThrowAccessViolation is called and the field is not written.
                if (Initializing || AccessMode == AudiologyIdentityMdaAccessMode.Internal)
                {
                    _isBrandedBySuite.ValueAsBool = value;
                    // This setter raises OnChanged on every write, in addition to the final call
                    // at the end of ReadXml.
                    OnChanged();
                }
                else
                {
                    ThrowAccessViolation();
                }
            }
        }
        #endregion
        #region Protected Methods

        protected override void BindFields(uint developmentVersion)
        {
            base.BindFields(developmentVersion);

            // The base fields are bound first. This field then maps the V2 IsBrandedBySuite
            // definition onto whichever buffer the constructor attached.
            _isBrandedBySuite = new BitMaskField(MdaDefinitionsAudiologyIdentityV2.IsBrandedBySuite, ByteBuffer);
        }

        protected override void LoadDefaultValues()
        {
            base.LoadDefaultValues();
            // These lines run after the base defaults, so they overwrite the version numbers the
            // base wrote. A subclass that overrides this method the same way ends up with its own
            // numbers.
            SetReleaseVersion(CURRENTRELEASEVERSION);
            SetDevelopmentVersion(CURRENTDEVELOPMENTVERSION);
        }

        /// <summary>
        /// The field is built over the buffer passed in, not ByteBuffer, which lets the constructor
        /// read a caller's development version before binding.
        /// </summary>
        protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer)
        {
            return new BitMaskField(MdaDefinitionsAudiologyIdentityV2.DevelopmentVersion, byteBuffer);
        }

        protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer)
        {
            return new BitMaskField(MdaDefinitionsAudiologyIdentityV2.ReleaseVersion, byteBuffer);
        }
        #endregion
    }
}
