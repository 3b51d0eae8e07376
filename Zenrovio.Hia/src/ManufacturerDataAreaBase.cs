using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

using Zenrovio.Framework.IO;

namespace Zenrovio.Hia
{
    /// <summary>
    /// Base for versioned MDA classes; concrete types are found by appending the release version to
    /// a base class name.
    /// </summary>
    public abstract class ManufacturerDataAreaBase : IManufacturerDataArea
    {
        #region Constructor and Initialization

        protected ManufacturerDataAreaBase()
        {
        }

        #endregion Constructor and Initialization

        #region Properties

        protected bool Suppressed
        {
            get { return _suppressed; }
            set { _suppressed = value; }
        }

        /// <summary>
        /// Implement this property in your class with an appropriate bit mask for
        /// your 'development version' field and return an unsigned integer value.
        /// </summary>
        public abstract uint DevelopmentVersion { get; }

        /// <summary>
        /// Your class must implement this property to return a unique release version
        /// for the MDA.  This value must "match" the bytes in byte index '0' of
        /// the Mda.
        /// </summary>
        public abstract uint ReleaseVersion { get; }

        public abstract uint MdaByteLength { get; }

        #endregion Properties

        #region Methods

        #region Support of IManufacturerDataArea Interface

        public event EventHandler Changed;

        public byte[] GetBuffer()
        {
            // Returns MdaByteLength bytes from offset 0 of the attached buffer, which must be
            // attached first.
            return _byteBuffer.Read(0, (int)MdaByteLength);
        }

        /// <summary>
        /// Inheritors of ManufacturerDataAreaBase must implement this method.
        /// </summary>
        /// <param name="writer"></param>
        public abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// Provded in case its desired (and it probably is desired) for the MDA to save its
        /// settings in a printable, backup-able XML document.
        /// </summary>
        /// <returns></returns>
        public string GetXml()
        {
            StringBuilder sb = new StringBuilder();
            // Invariant culture keeps number formatting the same on every machine.
            XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb, System.Globalization.CultureInfo.InvariantCulture));

            WriteXml(writer);

            return sb.ToString();
        }

        /// <summary>
        /// This method checks to see if the minimum required release and development version requirements for a method are
        /// realized in this MDA.  
        /// </summary>
        /// <param name="minReleaseVersion">Minimum release version</param>
        /// <param name="minDevelopmentVersion">Minimum developement version</param>
        /// <returns></returns>
        public bool IsMinimumVersion(int minReleaseVersion, int minDevelopmentVersion)
        {
            // Release version wins first; development version decides only on equal release
            // versions, e.g. (2,0) meets minimum (1,9), and (1,3) does not meet (1,4).
            bool result = ((this.ReleaseVersion > minReleaseVersion) || ((this.ReleaseVersion == minReleaseVersion) && (this.DevelopmentVersion >= minDevelopmentVersion)));

            return result;
        }

        /// <summary>
        /// Error could indicate an inability to find the assembly or, the class, or the class
        /// has been implemented incorrectly.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="fullyQualifiedBaseClassName"></param>
        /// <param name="mdaElement"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        protected static IManufacturerDataArea CreateFromXml(Assembly assembly, string fullyQualifiedBaseClassName, XmlElement mdaElement, IByteBuffer buffer)
        {
            uint releaseVersion = GetReleaseVersion(mdaElement);

            ManufacturerDataAreaBase oMda = null;
            // A release version of 0 in XML is treated as 1, so the class with suffix 1 is used.
            oMda = ConstructClass(assembly, fullyQualifiedBaseClassName, (releaseVersion == 0) ? 1 : releaseVersion);

            oMda.InitializeClass(mdaElement, buffer);

            return oMda;
        }

        #endregion Support of IManufacturerDataArea Interface

        /// <summary>
        /// This helper method is used to convert a requested release version into
        /// a ManufacturerDataAreaBase derived instance bound to an existing buffer.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="fullyQualifiedBaseClassName"></param>
        /// <param name="byteBuffer">The buffer to set as the backing store for the MDA being constructed.</param>
        /// <param name="releaseVersion">The release version, this is used to attempt to create the derived MDA class instance.</param>
        /// <returns></returns>
        protected static IManufacturerDataArea CreateFromBuffer(Assembly assembly, string fullyQualifiedBaseClassName, IByteBuffer byteBuffer, uint releaseVersion)
        {
            ManufacturerDataAreaBase oMda = ConstructClass(assembly, fullyQualifiedBaseClassName, releaseVersion);

            oMda.InitializeClass(byteBuffer);

            return oMda;
        }

        protected static uint GetDevelopmentVersion(XmlElement mdaElement)
        {
            // Throws NullReferenceException if the element is absent, unlike GetElementText which
            // gives MdaFormatException.
            XmlElement developmentVersionElement = (XmlElement)mdaElement.SelectSingleNode("DevelopmentVersion");
            return XmlConvert.ToUInt32(developmentVersionElement.InnerText);
        }

        protected static uint GetReleaseVersion(XmlElement mdaElement)
        {
            XmlElement releaseVersionElement = (XmlElement)mdaElement.SelectSingleNode("ReleaseVersion");
            return XmlConvert.ToUInt32(releaseVersionElement.InnerText);
        }

        protected static string GetElementText(XmlElement parentElement, string childName)
        {
            XmlElement childElement = (XmlElement)parentElement.SelectSingleNode(childName);

            if (childElement == null)
            {
                throw (new MdaFormatException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The expected element '{0}' was not found in the xml.", childName)));
            }

            return childElement.InnerText;
        }

        protected virtual void AttachToBuffer(IByteBuffer byteBuffer)
        {
            _byteBuffer = byteBuffer;
        }

        protected virtual void AttachToInternalBuffer(uint developmentVersion)
        {
            // The internal buffer size depends on the development version, as the derived class
            // reports it.
            _byteBuffer = new ByteBuffer(new byte[GetMdaSizeInstance(developmentVersion)]);
        }

        protected IByteBuffer ByteBuffer
        {
            get { return _byteBuffer; }
        }

        protected void ClearBuffer()
        {
            byte[] buffer = new byte[ByteBuffer.Length];

            // New byte arrays are already zero; the array is then written over the whole buffer.
            for (int x = 0; x < buffer.Length; x++)
            {
                buffer[x] = 0;
            }

            ByteBuffer.Write(buffer, 0);
        }

        private IByteBuffer _byteBuffer = null;

        protected IByteBuffer GetByteBuffer()
        {
            return ByteBuffer;
        }

        protected virtual void InitializeClass(IByteBuffer byteBuffer)
        {
            _initializing = true;

            AttachToBuffer(byteBuffer);
            // Binding uses the development version stored in the buffer itself, read through the
            // derived class's field.
            this.BindFields(GetDevelopmentVersionFieldInstance(byteBuffer).ValueAsUInt);

            _initializing = false;
        }

        /// <summary>
        /// This should be called by inherited types once all of the other fields for their internal buffer
        /// have been initialized...
        /// </summary>
        /// <param name="mdaElement"></param>
        /// <param name="buffer"></param>
        protected virtual void InitializeClass(XmlElement mdaElement, IByteBuffer buffer)
        {
            uint developmentVersion = GetDevelopmentVersion(mdaElement);

            // If an instantiation route happens without a buffer then this must be SDK instantation from XML
            // happening.  In this case the class manages its own internal buffer to read data from since it is
            // guaranteed whole and no writes will occur to the external IAP2 stream.
            if (buffer == null)
            {
                AttachToInternalBuffer(developmentVersion);
            }
            else
            {
                AttachToBuffer(buffer);
            }
            this.BindFields(developmentVersion);

            // Set after binding, so Changed can still fire during binding; ReadXml runs with
            // notifications held back.
            _initializing = true;

            ReadXml(mdaElement);

            _initializing = false;
        }

        protected bool Initializing
        {
            get { return _initializing; }
        }

        protected virtual void LoadDefaultValues()
        {
            ClearBuffer();
        }

        protected virtual void OnChanged()
        {
            // Changed is raised only when someone subscribed, not while initializing, and not
            // while suppressed.
            if (this.Changed != null && this.Initializing == false && this.Suppressed == false)
            {
                this.Changed(this, new EventArgs());
            }
        }

        protected virtual void UnlistenToOnChanged()
        {
            this.Suppressed = true;
        }

        protected virtual void ListenToOnChanged()
        {
            this.Suppressed = false;
        }

        protected virtual void ReadXml(XmlElement mdaElement)
        {
            this.SetDevelopmentVersion(System.Xml.XmlConvert.ToUInt32(GetElementText(mdaElement, "DevelopmentVersion")));
            this.SetReleaseVersion(System.Xml.XmlConvert.ToUInt32(GetElementText(mdaElement, "ReleaseVersion")));
        }

        protected void ThrowAccessViolation()
        {
            throw (new MdaAccessViolationException("The current access mode does not allow you to set that property."));
        }

        protected void WriteVersions(XmlWriter writer)
        {
            writer.WriteElementString("DevelopmentVersion", System.Xml.XmlConvert.ToString(this.DevelopmentVersion));
            writer.WriteElementString("ReleaseVersion", System.Xml.XmlConvert.ToString(this.ReleaseVersion));
        }

        #endregion Methods

        #region Abstract Method Definitions

        protected abstract BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer);
        protected abstract BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer);
        protected abstract void BindFields(uint developmentVersion);
        protected abstract int Checksum { get; }
        protected abstract int GetMdaSizeInstance(uint developmentVersion);
        protected abstract void SetDevelopmentVersion(uint developmentVersion);
        protected abstract void SetReleaseVersion(uint releaseVersion);

        #endregion Abstract Method Definitions

        #region Static Methods

        protected static ManufacturerDataAreaBase ConstructClass(Assembly assembly, string fullyQualifiedBaseClassName, uint version)
        {
            if (assembly == null)
            {
                throw (new MdaFormatException("Can not create an MDA Base class. No assembly provided."));
            }

            if (fullyQualifiedBaseClassName.Length == 0)
            {
                throw (new MdaFormatException("Can not create an MDA Base class. No class name provided."));
            }

            // Version is appended as decimal digits, e.g. "X.Mda" with version 3 gives type
            // "X.Mda3".
            string className = fullyQualifiedBaseClassName + version;
            Type type = assembly.GetType(className);

            if (type == null)
            {
                string s = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error reading aid.\r\r\nTry installing a newer version of Inspire or a different cable, flex strip, or boot.\r\nIf this problem persists, please call Technical Support.\r\n" +
                                                                                            "No Class found for {0}.", fullyQualifiedBaseClassName + version);
                throw (new MdaFormatException(s));
            }

            // The type must derive from this base and have a public parameterless constructor, or
            // this cast or creation throws.
            return (ManufacturerDataAreaBase)Activator.CreateInstance(type);
        }

        #endregion Static Methods

        #region Member Variables

        private bool _initializing = false;
        private bool _suppressed = false;

        #endregion Member Variables
    }
}
