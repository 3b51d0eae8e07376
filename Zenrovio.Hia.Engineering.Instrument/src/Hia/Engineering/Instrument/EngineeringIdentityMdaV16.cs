/*
 * Reads and writes a fixed 33-byte manufacturer data area holding manufacturer ID, shell code,
 * versions, engineering instrument ID, hardware configuration and a three-part hybrid ID.
 * BindFields creates one BitMaskField per item, each laid out by a definition in
 * MdaDefinitionsEngineeringIdentityV16 over the base class's ByteBuffer, so property reads and
 * writes go to that buffer. The constructor that takes a buffer attaches it (or an internal one),
 * binds the fields, grants full access and fills defaults only for the internal buffer. ReadXml
 * and WriteXml move the same items to and from XML, using the definitions' names as element names.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    using Zenrovio.Framework.IO;
    using Zenrovio.Hia;
    using System;
    using System.Reflection;
    using System.Xml;

    [Obfuscation(ApplyToMembers=false, Exclude=true)]
    public class EngineeringIdentityMdaV16 : ManufacturableEngineeringIdentityMdaV1, IEngineeringIdentityMdaV16, IEngineeringIdentityMda, IManufacturerDataArea
    {
        private const uint CurrentDevelopmentVersion = 0;
        /// <summary>
        /// Passed as the development version when an internal buffer is created, and written into
        /// it by LoadDefaultValues.
        /// </summary>
        private static readonly uint _currentDevelopmentVersion = 1;
        /// <summary>
        /// Release version 0x10 (16), written only by LoadDefaultValues.
        /// </summary>
        private static readonly uint _currentReleaseVersion = 0x10;

        public EngineeringIdentityMdaV16()
        {
        }

        /// <summary>
        /// A null buffer means a new internal buffer. A supplied buffer keeps its contents, because
        /// defaults are loaded only in the null case and only after BindFields has pointed the
        /// fields at the buffer.
        /// </summary>
        public EngineeringIdentityMdaV16(IByteBuffer byteBuffer)
        {
            if (byteBuffer == null)
            {
                base.AttachToInternalBuffer(_currentDevelopmentVersion);
            }
            else
            {
                base.AttachToBuffer(byteBuffer);
            }
            this.BindFields(0);
            base.AccessMode = EngineeringIdentityMdaAccessMode.FullAccess;
            if (byteBuffer == null)
            {
                this.LoadDefaultValues();
            }
        }

        protected override int GetMdaSizeInstance(uint developmentVersion)
        {
            // The size is the same 0x21 bytes for every development version; the argument is not
            // consulted.
            return (int) this.MdaByteLength;
        }

        protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer)
        {
            // Unlike BindFields, this builds the field over the buffer passed in rather than over
            // base.ByteBuffer.
            return new BitMaskField(MdaDefinitionsEngineeringIdentityV16.DevelopmentVersion, byteBuffer);
        }

        protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer)
        {
            return new BitMaskField(MdaDefinitionsEngineeringIdentityV16.ReleaseVersion, byteBuffer);
        }

        protected override void LoadDefaultValues()
        {
            // Defaults: the fixed manufacturer ID below, development version 1, release version 16
            // and a hybrid ID built from 0.
            this.ManufacturerId = 0x3f9;
            base.SetDevelopmentVersion(_currentDevelopmentVersion);
            base.SetReleaseVersion(_currentReleaseVersion);
            this.HybridId = new Zenrovio.Hia.Engineering.Instrument.HybridID(0);
        }

        protected override void ReadXml(XmlElement mdaElement)
        {
            // The three hybrid ID parts are read from a nested HybridId element, while the other
            // items are direct children of mdaElement. This mirrors the layout WriteXml produces.
            XmlElement el = (XmlElement) mdaElement.SelectSingleNode("HybridId");
            uint partA = XmlConvert.ToUInt32(ManufacturerDataAreaBase.GetElementText(el, MdaDefinitionsEngineeringIdentityV16.HybridIdPartA.Name));
            uint partB = XmlConvert.ToUInt32(ManufacturerDataAreaBase.GetElementText(el, MdaDefinitionsEngineeringIdentityV16.HybridIdPartB.Name));
            ushort partC = XmlConvert.ToUInt16(ManufacturerDataAreaBase.GetElementText(el, MdaDefinitionsEngineeringIdentityV16.HybridIdPartC.Name));
            this.HybridId = new Zenrovio.Hia.Engineering.Instrument.HybridID(partA, partB, partC);
            this.ManufacturerId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsEngineeringIdentityV16.ManufacturerId.Name));
            // Any integer in the XML is cast to ShellCode; no range check is applied here.
            this.ShellCode = (ShellCode) XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsEngineeringIdentityV16.ShellCode.Name));
            base.EngineeringInstrumentID = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsEngineeringIdentityV16.EngineeringInstrumentId.Name));
            base.HardwareConfiguration = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, MdaDefinitionsEngineeringIdentityV16.HardwareConfiguration.Name));
        }

        /// <summary>
        /// Each field is bound to whatever base.ByteBuffer is at call time, so it must run after
        /// the buffer is attached; developmentVersion is not used.
        /// </summary>
        protected override void BindFields(uint developmentVersion)
        {
            this._developmentVersionField = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.DevelopmentVersion, base.ByteBuffer);
            this._releaseVersionField = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.ReleaseVersion, base.ByteBuffer);
            this._manufacturerId = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.ManufacturerId, base.ByteBuffer);
            this._shellCode = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.ShellCode, base.ByteBuffer);
            this._engineeringInstrumentId = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.EngineeringInstrumentId, base.ByteBuffer);
            this._hardwareConfiguration = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.HardwareConfiguration, base.ByteBuffer);
            this._hybridIdPartA = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.HybridIdPartA, base.ByteBuffer);
            this._hybridIdPartB = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.HybridIdPartB, base.ByteBuffer);
            this._hybridIdPartC = new BitMaskField(MdaDefinitionsEngineeringIdentityV16.HybridIdPartC, base.ByteBuffer);
        }

        public override void WriteXml(XmlWriter writer)
        {
            // A null writer raises ArgumentException naming 'writer' before anything is written.
            if (writer == null)
            {
                throw new ArgumentException("argument 'writer' cannot be null.", "writer");
            }
            // Any failure while writing, including from WriteVersions, is rethrown as
            // MdaFormatException with the original as inner exception; output may already be
            // partly written.
            try
            {
                writer.WriteStartElement("EngineeringIdentityMDA");
                writer.WriteElementString(MdaDefinitionsEngineeringIdentityV16.ManufacturerId.Name, XmlConvert.ToString(this.ManufacturerId));
                writer.WriteElementString(MdaDefinitionsEngineeringIdentityV16.ShellCode.Name, XmlConvert.ToString((int) this.ShellCode));
                base.WriteVersions(writer);
                writer.WriteElementString(MdaDefinitionsEngineeringIdentityV16.EngineeringInstrumentId.Name, XmlConvert.ToString(base.EngineeringInstrumentID));
                writer.WriteElementString(MdaDefinitionsEngineeringIdentityV16.HardwareConfiguration.Name, XmlConvert.ToString(base.HardwareConfiguration));
                // The hybrid ID parts go inside their own element, closed before the outer
                // EngineeringIdentityMDA element.
                writer.WriteStartElement("HybridId");
                writer.WriteElementString(MdaDefinitionsEngineeringIdentityV16.HybridIdPartA.Name, XmlConvert.ToString(this.HybridId.PartA));
                writer.WriteElementString(MdaDefinitionsEngineeringIdentityV16.HybridIdPartB.Name, XmlConvert.ToString(this.HybridId.PartB));
                writer.WriteElementString(MdaDefinitionsEngineeringIdentityV16.HybridIdPartC.Name, XmlConvert.ToString(this.HybridId.PartC));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            catch (Exception exception)
            {
                throw new MdaFormatException("Unable to write the Manufacturable Engineering Identity MDA to XML.", exception);
            }
        }

        public override uint MdaByteLength
        {
            get
            {
                // 0x21 = 33 bytes; GetMdaSizeInstance returns this for every version.
                return 0x21;
            }
        }
    }
}
