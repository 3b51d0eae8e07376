/*
 * Moves the identity manufacturer data area to release version 4 on top of AudiologyIdentityMdaV3.
 * It keeps V3's fields and XML shape but takes element names and version fields from the V4
 * definitions. Construction follows the V3 pattern: attach or allocate a buffer, read the
 * development version through the V4 definition, bind fields and, for an internal buffer only,
 * load defaults. BindFields lets the base classes bind first and then replaces the product line
 * field with one built from the V4 definition, so ProductLineId reads and writes where the V4
 * layout places it.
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
    public class AudiologyIdentityMdaV4 : AudiologyIdentityMdaV3, IAudiologyIdentityMdaV4
    {
        // DO NOT GO BACK TO THE SAME VERSION
        private const uint CURRENTRELEASEVERSION     = 4;
        /// <summary>
        /// LoadDefaultValues writes this into new objects, together with release version 4.
        /// </summary>
        private const uint CURRENTDEVELOPMENTVERSION = 1;
        

         #region Constructors
        public AudiologyIdentityMdaV4()
        {
        }

        /// <summary>
        /// A null buffer makes the object own an internal buffer laid out for the current
        /// development version. Otherwise the fields are bound onto the caller's buffer, with the
        /// development version it holds.
        /// </summary>
        public AudiologyIdentityMdaV4(IByteBuffer byteBuffer)
        {
            if (byteBuffer == null)
            {
                AttachToInternalBuffer(CURRENTDEVELOPMENTVERSION);
            }
            else
            {
                AttachToBuffer(byteBuffer);
            }
            // Because GetDevelopmentVersionFieldInstance is overridden here, a supplied buffer's
            // development version is read with the V4 DevelopmentVersion definition.
            BindFields(byteBuffer == null ? CURRENTDEVELOPMENTVERSION : GetDevelopmentVersionFieldInstance(byteBuffer).ValueAsUInt);
            // Set before LoadDefaultValues so that the default writes pass the access-mode check
            // in the setters.
            AccessMode = AudiologyIdentityMdaAccessMode.Internal;
            // Defaults are loaded into the internal buffer only, so a buffer passed in keeps the
            // values it held.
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
        /// Same sequence as in V3, but element names come from the V4 definitions, so only XML that
        /// uses those names reads back. Each value goes through its property, and OnChanged runs
        /// once at the end.
        /// </summary>
        protected override void ReadXml(XmlElement mdaElement)
        {
            // Manufacturer Data Area.
            SetDevelopmentVersion(XmlConvert.ToUInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.DevelopmentVersion.Name)));
            SetReleaseVersion(XmlConvert.ToUInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.ReleaseVersion.Name)));
            ProductFamilyId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.ProductFamilyId.Name));
            ProductLineId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.ProductLineId.Name));
            MatrixPeakOutput = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.MatrixPeakOutput.Name));
            MatrixGain = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.MatrixGain.Name));
            DesignGroupId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.DesignGroupId.Name));
            StyleId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.StyleId.Name));
            CircuitFeaturePackageId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.CircuitFeaturePackageId.Name));
            SerialNumber = GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.SerialNumber.Name);
            // WriteXml writes only the date, so after a round trip this yields midnight UTC.
            BrandTime = XmlConvert.ToDateTime(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.BrandTime.Name), XmlDateTimeSerializationMode.Utc);
            AidState = (AidStateEnum)XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.AidState.Name));
            FitDepthId = XmlConvert.ToInt32(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.FitDepthId.Name));
            // XmlConvert.ToBoolean accepts true, false, 1 or 0, while WriteXml writes true or
            // false.
            IsBrandedBySuite = XmlConvert.ToBoolean(GetElementText(mdaElement, MdaDefinitionsAudiologyIdentityV4.IsBrandedBySuite.Name));

            OnChanged();
        }

        public override void WriteXml(XmlWriter writer)
        {
            // Thrown outside the try, so this ArgumentException is not wrapped in
            // MdaFormatException.
            if (writer == null) throw new ArgumentException("argument 'writer' cannot be null.", "writer");

            try
            {
                writer.WriteStartElement("AudiologyIdentityMDA");
                // The root element name is unchanged from V3. WriteVersions adds the version
                // elements before the data fields.
                WriteVersions(writer);

                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.ProductFamilyId.Name, XmlConvert.ToString(ProductFamilyId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.ProductLineId.Name, XmlConvert.ToString(ProductLineId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.MatrixPeakOutput.Name, XmlConvert.ToString(MatrixPeakOutput));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.MatrixGain.Name, XmlConvert.ToString(MatrixGain));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.DesignGroupId.Name, XmlConvert.ToString(DesignGroupId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.StyleId.Name, XmlConvert.ToString(StyleId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.CircuitFeaturePackageId.Name, XmlConvert.ToString(CircuitFeaturePackageId));
                // The length comes from the raw field value, not from a property.
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.SerialNumberLength.Name, XmlConvert.ToString(_serialNumberLength.ValueAsUInt));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.SerialNumber.Name, SerialNumber);
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.BrandTime.Name, XmlConvert.ToString(BrandTime, "yyyy-MM-dd"));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.AidState.Name, XmlConvert.ToString((int)AidState));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.FitDepthId.Name, XmlConvert.ToString(FitDepthId));
                writer.WriteElementString(MdaDefinitionsAudiologyIdentityV4.IsBrandedBySuite.Name, XmlConvert.ToString(IsBrandedBySuite));

                writer.WriteEndElement();
            }
            catch (Exception e)
            {
                // Wraps any writer or conversion failure, keeping the original as the inner
                // exception.
                throw new MdaFormatException("Unable to write the Audiology Identity MDA to XML.", e);
            }
        }
        #endregion
        #region Private methods
        #endregion
        #region Properties

        /// <summary>
        /// The order matters: base.BindFields assigns _productLineId first, and this line replaces
        /// it. Reversing the two steps would leave the base mapping in place. The
        /// developmentVersion parameter is used only by the base call.
        /// </summary>
        protected override void BindFields(uint developmentVersion)
        {
            base.BindFields(developmentVersion);
  
                _productLineId = new BitMaskField(MdaDefinitionsAudiologyIdentityV4.ProductLineId, ByteBuffer);
        }

        protected override void LoadDefaultValues()
        {
            base.LoadDefaultValues();
            // Worked chain for a new V4 object: the base defaults run, V3 writes release 3 and
            // development 1, then these lines overwrite them with release 4 and development 1.
            SetReleaseVersion(CURRENTRELEASEVERSION);
            SetDevelopmentVersion(CURRENTDEVELOPMENTVERSION);
        }

        protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer)
        {
            // Builds the field on the given buffer rather than ByteBuffer, so the constructor can
            // use it before BindFields.
            return new BitMaskField(MdaDefinitionsAudiologyIdentityV4.DevelopmentVersion, byteBuffer);
        }

        protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer)
        {
            // Works like the development version lookup above, but for the V4 ReleaseVersion
            // definition.
            return new BitMaskField(MdaDefinitionsAudiologyIdentityV4.ReleaseVersion, byteBuffer);
        }
        #endregion
    }
}
