namespace Zenrovio.Hia.Engineering.Instrument
{
	using System;
	using System.Xml;
	using Zenrovio.Framework.IO;
	using Zenrovio.Hia;
	using System.Reflection;
	
	/// <summary>
	/// Manufacturable Engineering Identity MDA v1
	/// This class encapsulates the functionality associated with the Engineering Identity MDA
	/// for HiA 1.0 hybrid instruments.
	/// 
	/// IMPORTANT: The two supported variations for the HiA 1.0 Engineering Identity MDA are
	/// very similar, but are not identical. Consequently, several very important restrictions
	/// have been placed on what will be supported in this class:
	/// 
	/// 1) The class WILL support all HiA 1.0 hybrid instruments.
	/// 2) The class WILL support the legacy binary schema.
	/// 3) The class WILL support the manufacturable binary schema.
	/// 4) The class WILL support the XML schema.
	/// 5) The class SHALL NOT support the native HiA 1.0 instrument schema.
	/// 6) If the Engineering Identity MDA being loaded is for a HiA 1.0 instrument, then it
	///    will either be in the legacy or manufacturable schema.
	/// 
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class ManufacturableEngineeringIdentityMdaV1 : EngineeringIdentityMdaBase, IManufacturableEngineeringIdentityMdaV1
	{
		// Manufacturable binary schema fields
		protected BitMaskField _manufacturerId = null;
		protected BitMaskField _shellCode = null;
		private BitMaskField _pfs32CompatibleVersion = null;
		private BitMaskField _modelRevision = null;
		protected BitMaskField _engineeringInstrumentId = null;
		protected BitMaskField _hardwareConfiguration = null;
		protected BitMaskField _hybridIdPartA = null;
		protected BitMaskField _hybridIdPartB = null;
		protected BitMaskField _hybridIdPartC = null;
		private static readonly uint _currentReleaseVersion = 1;
		private static readonly uint _currentDevelopmentVersion = 1;

		/// <summary>
		/// Default constructor
		/// </summary>
		public ManufacturableEngineeringIdentityMdaV1() : base(true)
		{
		}

		/// <summary>
		/// Create and initialize an new instance of the Manufacturable Engineering Idenity MDA v1.
		/// </summary>
		/// <param name="byteBuffer">ByteBuffer</param>
		public ManufacturableEngineeringIdentityMdaV1(IByteBuffer byteBuffer) : base(true)
		{
			// A null buffer means a fresh instance: attach an internal buffer sized for the
			// current development version, then fill defaults once the fields are bound.
			if (byteBuffer == null)
			{
				AttachToInternalBuffer(_currentDevelopmentVersion);
			}
			else
			{
				AttachToBuffer(byteBuffer);
			}

			// Fields must be bound after the buffer is attached, because each BitMaskField is
			// created over the current ByteBuffer.
			BindFields(byteBuffer == null ? _currentDevelopmentVersion : GetDevelopmentVersionFieldInstance(ByteBuffer).ValueAsUInt);

			// Full access is set before defaults load, so the property setters below accept the
			// default values instead of raising an access violation.
			AccessMode = EngineeringIdentityMdaAccessMode.FullAccess;

			// Defaults are written only for a new internal buffer; a supplied buffer keeps its
			// existing contents.
			if (byteBuffer == null)
			{
				LoadDefaultValues();
			}
		}

		/// <summary>
		/// Returns the required MDA size to represent a HiA1.0 hybrid instrument.
		/// It is important to note that this schema will *NOT* support the native HiA1.0 instrument schema.
		/// </summary>
		/// <param name="developmentVersion"></param>
		/// <returns></returns>
		public static int GetMdaSize(uint developmentVersion)
		{
			// Development versions 0 (legacy) and 1 (manufacturable) share a 32-byte area; only
			// the field offsets differ between them. Any other version throws.
			switch (developmentVersion)
			{
				case 0:
				case 1:
					return 32;
				default:
					throw new ArgumentException("The development version specified is invalid.");
			}
		}

		/// <summary>
		///  Required MDA size to represent a HiA1.0 hybrid instrument.
		/// </summary>
		public static int NewMdaSize
        {
			// With the current development version of 1, this is always 32.
			get { return GetMdaSize(_currentDevelopmentVersion); }
		}

		/// <summary>
		/// Read an engineering-identity MDA.
		/// </summary>
		/// <param name="mdaElement">MDA element.</param>
		protected override void ReadXml(XmlElement mdaElement)
		{
			base.ReadXml(mdaElement);

			// Hi 1.0 hybrid specific values
			ManufacturerId = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, "ManufacturerId"));
			// The XML holds the shell code as its integer value, and it is cast straight to the
			// enum, so an undefined number is kept as it is.
			ShellCode = (ShellCode)XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, "ShellCode"));
			PFS32CompatibleVersion = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, "PFS32CompatibleVersion"));

			// The XML element order is independent of the binary layout, which places
			// ModelRevision differently for legacy and manufacturable schemas.
			ModelRevision = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, "ModelRevision"));
			EngineeringInstrumentID = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, "EngineeringInstrumentID"));
			HardwareConfiguration = XmlConvert.ToInt32(ManufacturerDataAreaBase.GetElementText(mdaElement, "HardwareConfiguration"));
		}

		/// <summary>
		/// Write to XML.
		/// </summary>
		/// <param name="writer">XML writer.</param>
		public override void WriteXml(XmlWriter writer)
		{
			// A null writer is reported as an ArgumentException, not an ArgumentNullException.
			if (writer == null)
			{
				throw new ArgumentException("argument 'writer' cannot be null.", "writer");
			}

			// Any failure while writing, including failures in the base class, is wrapped in
			// MdaFormatException with the original as the inner exception.
			try
			{
				writer.WriteStartElement("EngineeringIdentityMDA");

				// Hi 1.0 hybrid specific values
				writer.WriteElementString("ManufacturerId", XmlConvert.ToString(ManufacturerId));
				writer.WriteElementString("ShellCode", XmlConvert.ToString((int)ShellCode));
				// Versions are written between ShellCode and PFS32CompatibleVersion; readers that
				// depend on element order expect this position.
				WriteVersions(writer);
				writer.WriteElementString("PFS32CompatibleVersion", XmlConvert.ToString(PFS32CompatibleVersion));

				writer.WriteElementString("ModelRevision", XmlConvert.ToString(ModelRevision));
				writer.WriteElementString("EngineeringInstrumentID", XmlConvert.ToString(EngineeringInstrumentID));
				writer.WriteElementString("HardwareConfiguration", XmlConvert.ToString(HardwareConfiguration));

				// write common ID stuff
				base.WriteXml(writer);

				// The base class writes its common elements inside this element, so the end tag
				// must come after base.WriteXml.
				writer.WriteEndElement();
			}
			catch (Exception ex)
			{
				throw new MdaFormatException("Unable to write the Manufacturable Engineering Identity MDA to XML.", ex);
			}
		}

		/// <summary>
		/// Manufacturer ID
		/// </summary>
		public int ManufacturerId
		{
			get
			{
				// The 16-bit field is read as an unsigned value, so the result is always between 0
				// and 65535.
				return ((int)_manufacturerId.ValueAsUInt);
			}
			set
			{
				// Writes are allowed only while initializing or with full access; every other mode
				// throws. The same rule guards each setter in this class.
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					// A negative value is cast to uint, and BitMaskField then stores it into the
					// 16-bit field.
					_manufacturerId.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
				{
					ThrowAccessViolation();
				}
			}
		}

		/// <summary>
		/// Shell code for the device.
		/// </summary>
		public ShellCode ShellCode
		{
			get
			{
				// The 8-bit field limits stored shell codes to 0 through 255.
				return (ShellCode)(int)_shellCode.ValueAsUInt;
			}
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_shellCode.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
				{
					ThrowAccessViolation();
				}
			}
		}

		/// <summary>
		/// Product code for this version.
		/// </summary>
		public int PFS32CompatibleVersion
		{
			get
			{
				// This field is 6 bits wide, so stored values range from 0 to 63.
				return ((int)_pfs32CompatibleVersion.ValueAsUInt);
			}
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_pfs32CompatibleVersion.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
				{
					ThrowAccessViolation();
				}
			}
		}

        /// <summary>
        /// Model revision
        /// </summary>
        public int ModelRevision
		{
			get
			{
				return ((int)_modelRevision.ValueAsUInt);
			}
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_modelRevision.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
				{
					ThrowAccessViolation();
				}
			}
		}

        /// <summary>
        /// Engineering instrument ID
        /// </summary>
        public int EngineeringInstrumentID
		{
			get
			{
				return ((int)_engineeringInstrumentId.ValueAsUInt);
			}
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_engineeringInstrumentId.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
				{
					ThrowAccessViolation();
				}
			}
		}

        /// <summary>
        /// Hardware Configuration
        /// </summary>
        public int HardwareConfiguration
		{
			get
			{
				return ((int)_hardwareConfiguration.ValueAsUInt);
			}
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_hardwareConfiguration.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
				{
					ThrowAccessViolation();
				}
			}
		}

		/// <summary>
		/// The Hybrid Unique ID.
		/// </summary>
		public override HybridID HybridId
        {
			get
			{
				// Part C takes only 16 bits and is narrowed to ushort; parts A and B take 32 bits
				// each.
				HybridID id = new HybridID(_hybridIdPartA.ValueAsUInt, _hybridIdPartB.ValueAsUInt, (ushort)_hybridIdPartC.ValueAsUInt);
				return id;
			}
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					// All three parts are written before OnChanged, so a handler never sees a
					// partly updated ID.
					_hybridIdPartA.ValueAsUInt = value.PartA;
					_hybridIdPartB.ValueAsUInt = value.PartB;
					_hybridIdPartC.ValueAsUInt = value.PartC;
					OnChanged();
				}
				else
				{
					ThrowAccessViolation();
				}
			}
		}

		/// <summary>
		/// Bind the fields to memory locations.
		/// </summary>
		/// <param name="developmentVersion">Development version.</param>
		protected override void BindFields(uint developmentVersion)
		{
			base.BindFields(developmentVersion);

			// Development version 0 is the legacy schema; every other supported version uses the
			// manufacturable layout.
			bool newMda = (developmentVersion != 0);

			_manufacturerId = new BitMaskField("ManufacturerId", 0, 0, 16, newMda, ByteBuffer);
			_shellCode = new BitMaskField("ShellCode", 2, 0, 8, newMda, ByteBuffer);
			// Byte offsets 3 and 4 are left free for the development and release version fields
			// from the factory methods below.
			_pfs32CompatibleVersion = new BitMaskField("PFS32CompatibleVersion", 5, 0, 6, newMda, ByteBuffer);

			// Legacy layout: EngineeringInstrumentId at byte 6, HardwareConfiguration at 8,
			// ModelRevision at 11.
			if (!newMda)
			{
				_engineeringInstrumentId = new BitMaskField("EngineeringInstrumentId", 6, 0, 16, newMda, ByteBuffer);
				_hardwareConfiguration = new BitMaskField("HardwareConfiguration", 8, 0, 16, newMda, ByteBuffer);
				_modelRevision = new BitMaskField("ModelRevision", 11, 0, 8, newMda, ByteBuffer);
			}
			else
			{
				// Manufacturable layout: ModelRevision at byte 6, EngineeringInstrumentId at 8,
				// HardwareConfiguration at 10.
				_modelRevision = new BitMaskField("ModelRevision", 6, 0, 8, newMda, ByteBuffer);
				_engineeringInstrumentId = new BitMaskField("EngineeringInstrumentId", 8, 0, 16, newMda, ByteBuffer);
				_hardwareConfiguration = new BitMaskField("HardwareConfiguration", 10, 0, 16, newMda, ByteBuffer);
			}

			// The hybrid ID fills bytes 20 to 29, both layouts alike: 4 + 4 + 2 bytes, inside the
			// 32-byte area.
			_hybridIdPartA = new BitMaskField("HybridIdPartA", 20, 0, 32, newMda, ByteBuffer);
			_hybridIdPartB = new BitMaskField("HybridIdPartB", 24, 0, 32, newMda, ByteBuffer);
			_hybridIdPartC = new BitMaskField("HybridIdPartC", 28, 0, 16, newMda, ByteBuffer);
		}

		/// <summary>
		/// Get the MDA size based on the development version.
		/// </summary>
		/// <param name="developmentVersion"></param>
		/// <returns></returns>
		protected override int GetMdaSizeInstance(uint developmentVersion)
		{
			return GetMdaSize(developmentVersion);
		}

		/// <summary>
		/// Load the default values for the Manufacturable Engineering ID MDA.
		/// </summary>
		protected override void LoadDefaultValues()
		{
			// Call the base class to get the base defaults
			base.LoadDefaultValues();

			// Set the values specific to the Manufacturable Engineering ID MDA
			ManufacturerId = 1017;
			// Versions are set here after base defaults, so they override any version value the
			// base may have written.
			SetDevelopmentVersion(_currentDevelopmentVersion);
			SetReleaseVersion(_currentReleaseVersion);
			HybridId = new HybridID(0);
		}

        /// <summary>
        /// Factory method for getting the BitMaskField object for development version
        /// </summary>
        /// <param name="byteBuffer"></param>
        /// <returns></returns>
        protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer)
        {
            // The development version is always bound with the manufacturable flag set to true,
            // whatever the schema.
            return new BitMaskField("DevelopmentVersion", 3, 0, 6, true, byteBuffer);
        }

        /// <summary>
        /// Factory method for getting the BitMaskField object for release version
        /// </summary>
        /// <param name="byteBuffer"></param>
        /// <returns></returns>
        protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer)
        {
            return new BitMaskField("ReleaseVersion", 4, 0, 6, true, byteBuffer);
        }
    }
}
