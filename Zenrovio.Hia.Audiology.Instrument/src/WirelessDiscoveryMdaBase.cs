/*
 * Base for a wireless discovery manufacturer data area whose only bound field is one version field
 * in the byte buffer, used as both the development and the release version. CreateFromBuffer reads
 * that field directly from a buffer and rejects a zero version. It then passes the executing
 * assembly, the namespace-qualified WirelessDiscoveryMdaV name prefix and the version to the
 * inherited factory, and casts the result to IWirelessDiscoveryMda. XML reading and writing, undo
 * support, the checksum, the byte length and the compatibility check throw
 * NotImplementedException.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Zenrovio.Framework.IO;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    // ReSharper disable InconsistentNaming
    public abstract class WirelessDiscoveryMdaBase : ManufacturerDataAreaBase
    {
        /// <summary>
        /// Null until BindFields runs, so both version getters and setters depend on BindFields
        /// having been called.
        /// </summary>
        private BitMaskField _versionField;

        private static readonly string _classBaseName = "WirelessDiscoveryMdaV";
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(WirelessDiscoveryMdaBase));

        protected WirelessDiscoveryMdaBase()
        {

        }

        public static IWirelessDiscoveryMda CreateFromBuffer(IByteBuffer byteBuffer)
        {
            if (byteBuffer == null)
            {
                throw new ArgumentNullException("byteBuffer");
            }

            // A static helper reads the version here because no instance exists yet to bind
            // fields.
            BitMaskField versionField = GetDevelopmentVersionField(byteBuffer);
            
            // A zero version is logged as a warning and rejected with NotSupportedException before
            // any type lookup.
            if (versionField.ValueAsUInt == 0)
            {
                
                var extraData = string.Format(CultureInfo.InvariantCulture, "WirelessDiscoveryMda has the Development Version set to ZERO");
                m_log.Warn(extraData);
                throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, "Version field cannot be zero. Please re-brand the Wireless Discovery MDA with a valid Version."));
            }
            string fullyQualifedBaseTypeName = GetFullyQualifiedBaseTypeName();
            IWirelessDiscoveryMda wirelessDiscoveryMda = (IWirelessDiscoveryMda)CreateFromBuffer(Assembly.GetExecutingAssembly(),
                fullyQualifedBaseTypeName, byteBuffer, versionField.ValueAsUInt);
            return wirelessDiscoveryMda;
        }

        public static IWirelessDiscoveryMda CreateFromXml(XmlReader reader)
        {
            throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.CreateFromXml(XmlReader) is not implemented"));
        }

        public static IWirelessDiscoveryMda CreateFromXml(XmlReader reader, IByteBuffer byteBuffer)
        {
            throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.CreateFromXml(XmlReader, IByteBuffer) is not implemented"));
        }

        public void WriteXmlForUndo(XmlWriter writer)
        {
            throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.WriteXmlForUndo is not implemented"));
        }

        public override void WriteXml(XmlWriter writer)
        {
            throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.WriteXml is not implemented"));
        }

        public void DeserializeIntoForUndo(XmlReader reader)
        {
            throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.DeserializeIntoForUndo is not implemented"));
        }

        // ReSharper restore InconsistentNaming

        /// <summary>
        /// Gets the development version.
        /// </summary>
        public override uint DevelopmentVersion
        {
            get { return _versionField.ValueAsUInt; }
        }

        public override uint MdaByteLength
        {
            get { throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.MdaByteLength is not implemented")); }
        }

        public override uint ReleaseVersion
        { 
            // Reads the same field as DevelopmentVersion, so the two properties always agree.
            get { return _versionField.ValueAsUInt; }

        }

        public bool IsInstrumentAdjustmentCompatible(IAudiologyIdentityMda otherInstrumentMda)
        {
            throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.IsInstrumentAdjustmentCompatible is not implemented"));
        }

        protected static BitMaskField GetDevelopmentVersionField(IByteBuffer byteBuffer)
        {
            return new BitMaskField("DevelopmentVersion", 0, 0, 8, true, byteBuffer);
        }

        protected static string GetFullyQualifiedBaseTypeName()
        {
            return typeof(WirelessDiscoveryMdaBase).Namespace + "." + _classBaseName;
        }

        protected static BitMaskField GetReleaseVersionField(IByteBuffer byteBuffer)
        {
            // Release and development versions share one field definition.
            return GetDevelopmentVersionField(byteBuffer);
        }

        protected override void BindFields(uint developmentVersion)
        {
            // The developmentVersion argument is ignored, so every version binds the same field.
            _versionField = GetDevelopmentVersionField(ByteBuffer);
        }

        protected override int Checksum
        {
            get 
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.Checksum is not implemented")); 
            }
        }
        
        protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer)
        {
            // Same field definition as the static GetDevelopmentVersionField, used once an
            // instance exists.
            return new BitMaskField("DevelopmentVersion", 0, 0, 8, true, byteBuffer);
        }

        protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer)
        {
            return GetDevelopmentVersionFieldInstance(byteBuffer);
        }

        protected override void LoadDefaultValues()
        {
            base.LoadDefaultValues();
        }
        
        protected override void ReadXml(XmlElement mdaElement)
        {
            throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "WirelessDiscoveryMdaBase.ReadXml is not implemented"));
        }

        protected override void SetDevelopmentVersion(uint developmentVersion)
        {
            _versionField.ValueAsUInt = developmentVersion;
        }

        protected override void SetReleaseVersion(uint releaseVersion)
        {
            // Writing the release version also overwrites the development version, because both
            // share _versionField.
            _versionField.ValueAsUInt = releaseVersion;
        }
        
        protected override void OnChanged()
        {
            base.OnChanged();
        }
    }
}
