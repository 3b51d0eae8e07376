using System;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// NonManufacturable Engineering Identity Memory Data Area (MDA) description, release version 1, development version 1.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class NonManufacturableEngineeringIdentityMdaV1 : EngineeringIdentityMdaBase, INonManufacturableEngineeringIdentityMdaV1
	{
		static readonly uint _currentReleaseVersion = 1;
		static readonly uint _currentDevelopmentVersion = 1;
		BitMaskField _shellCode;
		BitMaskField _pfs32CompatibleVersion;
		BitMaskField _modelRevision;
		BitMaskField _modelPartPackageId1;
		BitMaskField _modelPartPackageId2;
		BitMaskField _modelPartPackageId3;
		BitMaskField _modelPartPackageId4;
		BitMaskField _modelPartPackageId5;
		BitMaskField _hybridIdPartA;
		BitMaskField _hybridIdPartB;
		BitMaskField _hybridIdPartC;

		/// <summary>
		/// Initializes a new instance of the <see cref="NonManufacturableEngineeringIdentityMdaV1" /> class with defaults.
		/// </summary>
		public NonManufacturableEngineeringIdentityMdaV1()
			: base( false )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NonManufacturableEngineeringIdentityMdaV1" /> class attached to the specified byte buffer.
		/// </summary>
		/// <param name="byteBuffer">The buffer the MDA is attached to, if any.</param>
		public NonManufacturableEngineeringIdentityMdaV1(IByteBuffer byteBuffer)
			: base( false )
		{
			// A null buffer makes the MDA use an internal buffer for the current development
			// version; otherwise the fields map onto the caller's bytes.
			if (byteBuffer == null)
				AttachToInternalBuffer( _currentDevelopmentVersion );
			else
				AttachToBuffer( byteBuffer );

			// Fields are bound only after a buffer is attached, since each BitMaskField is built
			// on ByteBuffer. Full access is set before LoadDefaultValues so the HybridId setter
			// there cannot throw.
			BindFields( _currentDevelopmentVersion );
			AccessMode = EngineeringIdentityMdaAccessMode.FullAccess;
			LoadDefaultValues();
		}

		/// <summary>
		/// Gets the total size of the given MDA (release version of 1) for the specified development version.
		/// </summary>
		/// <param name="developmentVersion">The specific development version to query the size of.</param>
		/// <returns>The total size of the MDA with the specified development version.</returns>
		public static int GetMdaSize(uint developmentVersion)
		{
			// Development versions 0 and 1 share the same 32-byte size, though BindFields still
			// rejects 0 for this MDA.
			switch (developmentVersion)
			{
				case 0:
					return 32;

				case 1:
					return 32;

				default:
					throw new ArgumentException("The development version specified is invalid.");
			}
		}

		/// <summary>
		/// Gets the total size of this Engineering Identity MDA (release version of 1).
		/// for the current development version.
		/// </summary>
		/// <returns>The total size of this MDA's development version.</returns>
		public static int NewMdaSize
		{
			get { return GetMdaSize( _currentDevelopmentVersion ); }
		}

		/// <summary>
		/// Reads the mda xml.
		/// </summary>
		/// <param name="mdaElement">The mda element.</param>
		protected override void ReadXml(XmlElement mdaElement)
		{
			base.ReadXml( mdaElement );
			// Every element is parsed with XmlConvert, so a missing or non-integer value throws
			// here. The ShellCode cast does not check that the number is a defined member.
			this.ShellCode = (ShellCode) XmlConvert.ToInt32( GetElementText( mdaElement, "ShellCode" ) );
			PFS32CompatibleVersion = XmlConvert.ToInt32( GetElementText( mdaElement, "PFS32CompatibleVersion" ) );
			ModelRevision = XmlConvert.ToInt32( GetElementText( mdaElement, "ModelRevision" ) );
			ModelPartPackageId1 = XmlConvert.ToInt32( GetElementText( mdaElement, "ModelPartPackageId1" ) );
			ModelPartPackageId2 = XmlConvert.ToInt32( GetElementText( mdaElement, "ModelPartPackageId2" ) );
			ModelPartPackageId3 = XmlConvert.ToInt32( GetElementText( mdaElement, "ModelPartPackageId3" ) );
			ModelPartPackageId4 = XmlConvert.ToInt32( GetElementText( mdaElement, "ModelPartPackageId4" ) );
			ModelPartPackageId5 = XmlConvert.ToInt32( GetElementText( mdaElement, "ModelPartPackageId5" ) );
		}

		/// <summary>
		/// Writes the xml.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <exception cref="System.ArgumentException">argument 'writer' cannot be null.</exception>
		public override void WriteXml(XmlWriter writer)
		{
			// This check sits outside the try, so a null writer is not wrapped in
			// MdaFormatException.
			if (writer == null)
				throw new ArgumentException( "argument 'writer' cannot be null.", "writer" );

			try
			{
				writer.WriteStartElement( "EngineeringIdentityMDA" );
				writer.WriteElementString( "ShellCode", XmlConvert.ToString( (int)ShellCode ) );
				WriteVersions( writer );
				writer.WriteElementString( "PFS32CompatibleVersion", XmlConvert.ToString( PFS32CompatibleVersion ) );
				writer.WriteElementString( "ModelRevision", XmlConvert.ToString( ModelRevision ) );
				writer.WriteElementString( "ModelPartPackageId1", XmlConvert.ToString( ModelPartPackageId1 ) );
				writer.WriteElementString( "ModelPartPackageId2", XmlConvert.ToString( ModelPartPackageId2 ) );
				writer.WriteElementString( "ModelPartPackageId3", XmlConvert.ToString( ModelPartPackageId3 ) );
				writer.WriteElementString( "ModelPartPackageId4", XmlConvert.ToString( ModelPartPackageId4 ) );
				writer.WriteElementString( "ModelPartPackageId5", XmlConvert.ToString( ModelPartPackageId5 ) );
				// Base content is written inside the same EngineeringIdentityMDA element, after
				// this MDA's own fields.
				base.WriteXml( writer );
				writer.WriteEndElement();
			}
			catch (Exception e)
			{
				// Any failure, including one from base.WriteXml, surfaces as MdaFormatException
				// with the original as the inner exception.
				throw new MdaFormatException( "Unable to write the NonManufacturable Engineering Identityy MDA to XML.", e );
			}
		}
		#region Properties

		/// <summary>
		/// Gets or sets the shell code.
		///   Shell code in the PFS/MPFS.
		/// </summary>
		/// <value>The shell code.</value>
		/// <remarks>When read from an MDA, the only valid values
		/// are Full, ITC, and BTE.</remarks>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public ShellCode ShellCode
		{
			// The 8-bit field gives 0..255, and the cast does not check whether the value is a
			// defined ShellCode.
			get { return (ShellCode)_shellCode.ValueAsUInt; }
			set
			{
				// Writes are accepted while initializing or with full access. Any other mode goes
				// to ThrowAccessViolation before the buffer is touched.
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_shellCode.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		/// <summary>
		/// Gets or sets the PFS32 compatible version.
		///   A value which indicates the lowest PFS version compatiable with the instrument.
		/// </summary>
		/// <value>The PFS32 compatible version.</value>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public int PFS32CompatibleVersion
		{
			// Six bits starting at bit 2 of byte 5, so the value read back is 0..63.
			get { return (int)_pfs32CompatibleVersion.ValueAsUInt; }
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					// The uint cast wraps negatives, so -1 becomes 0xFFFFFFFF before reaching the
					// 6-bit field.
					_pfs32CompatibleVersion.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		/// <summary>
		/// Gets or sets the model revision.
		///   Numerically equal to the development OTIP package release version.
		///   This byte is also burned into the data memory by the standard OTIP package during integration testing.
		/// </summary>
		/// <value>The model revision.</value>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public int ModelRevision
		{
			get { return (int)_modelRevision.ValueAsUInt; }
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_modelRevision.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		/// <summary>
		/// Gets or sets the model part package id1.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 0x8000 <= 015 and >= o.
		/// </summary>
		/// <value>The model part package id1.</value>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public int ModelPartPackageId1
		{
			// Each package id is a 16-bit field, so reads return 0..65535 and are never negative.
			get { return (int)_modelPartPackageId1.ValueAsUInt; }
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_modelPartPackageId1.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		/// <summary>
		/// Gets or sets the model part package id2.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 0x8000 <= 015 and >= o.
		/// </summary>
		/// <value>The model part package id2.</value>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public int ModelPartPackageId2
		{
			get { return (int)_modelPartPackageId2.ValueAsUInt; }
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_modelPartPackageId2.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		/// <summary>
		/// Gets or sets the model part package id3.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 0x8000 <= 015 and >= o.
		/// </summary>
		/// <value>The model part package id3.</value>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public int ModelPartPackageId3
		{
			get { return (int)_modelPartPackageId3.ValueAsUInt; }
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_modelPartPackageId3.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		/// <summary>
		/// Gets or sets the model part package id4.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 0x8000 <= 015 and >= o.
		/// </summary>
		/// <value>The model part package id4.</value>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public int ModelPartPackageId4
		{
			get { return (int)_modelPartPackageId4.ValueAsUInt; }
			set
			{
				if (Initializing ||AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_modelPartPackageId4.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		/// <summary>
		/// Gets or sets the model part package id5.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 0x8000 <= 015 and >= o.
		/// </summary>
		/// <value>The model part package id5.</value>
		/// <exception cref="Zenrovio.Hia.DataAccessException">An exception is throw when attempting to set the value when the AccessMode does not allow it
		/// and not initializing.</exception>
		public int ModelPartPackageId5
		{
			get { return (int)_modelPartPackageId5.ValueAsUInt; }
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					_modelPartPackageId5.ValueAsUInt = (uint)value;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}

		public override HybridID HybridId
		{
			get
			{
				// The id is assembled from 32 bits at byte 20, 32 bits at byte 24, and 16 bits at
				// byte 28. Part C is narrowed to ushort.
				HybridID id = new HybridID( _hybridIdPartA.ValueAsUInt,
                                            _hybridIdPartB.ValueAsUInt,
                                            (ushort)_hybridIdPartC.ValueAsUInt);
				return id;
			}
			set
			{
				if (Initializing || AccessMode == EngineeringIdentityMdaAccessMode.FullAccess)
				{
					// All three parts are written before OnChanged, so listeners never see a
					// partly updated id.
					_hybridIdPartA.ValueAsUInt = value.PartA;
					_hybridIdPartB.ValueAsUInt = value.PartB;
					_hybridIdPartC.ValueAsUInt = value.PartC;
					OnChanged();
				}
				else
					ThrowAccessViolation();
			}
		}
		#endregion

		protected override void BindFields(uint developmentVersion)
		{
			// Version 0 is rejected here even though GetMdaSize(0) returns a size.
			if (developmentVersion == 0)
				throw new InvalidOperationException( "The development version of 0 is not supported for a non-manufacturable MDA." );

			base.BindFields( developmentVersion );
			// Byte layout: shell code 2, development version 3, release version 4, PFS32 version
			// 5, revision 6, package ids 8 to 17 at two bytes each, and hybrid id 20 to 29. Bytes
			// 0 to 1, 7, 18 to 19, and 30 to 31 are not bound here.
			_shellCode = new BitMaskField( "ShellCode", 2, 0, 8, true, ByteBuffer );
			_pfs32CompatibleVersion = new BitMaskField( "PFS32CompatibleVersion", 5, 2, 6, true, ByteBuffer );
			_modelRevision = new BitMaskField( "ModelRevision", 6, 0, 8, true, ByteBuffer );
			_modelPartPackageId1 = new BitMaskField( "ModelPartPackageId1", 8, 0, 16, true, ByteBuffer );
			_modelPartPackageId2 = new BitMaskField( "ModelPartPackageId2", 10, 0, 16, true, ByteBuffer );
			_modelPartPackageId3 = new BitMaskField( "ModelPartPackageId3", 12, 0, 16, true, ByteBuffer );
			_modelPartPackageId4 = new BitMaskField( "ModelPartPackageId4", 14, 0, 16, true, ByteBuffer );
			_modelPartPackageId5 = new BitMaskField( "ModelPartPackageId5", 16, 0, 16, true, ByteBuffer );
			_hybridIdPartA = new BitMaskField( "HybridIdPartA", 20, 0, 32, true, ByteBuffer );
			_hybridIdPartB = new BitMaskField( "HybridIdPartB", 24, 0, 32, true, ByteBuffer );
			_hybridIdPartC = new BitMaskField( "HybridIdPartC", 28, 0, 16, true, ByteBuffer );
		}

		/// <summary>
		/// Gets the total size of this Engineering Identity MDA (release version of 1) for the specified development version.
		/// </summary>
		/// <param name="developmentVersion">The specified development version to query the size of.</param>
		/// <returns>
		/// The total size in bytes of this Engineering Identity MDA (release version of 1) for the specified development version.
		/// </returns>
		protected override int GetMdaSizeInstance(uint developmentVersion)
		{
			return GetMdaSize( developmentVersion );
		}

		protected override void LoadDefaultValues()
		{
			base.LoadDefaultValues();
			// Versions are stamped after the base defaults so they replace whatever the base
			// wrote.
			SetDevelopmentVersion( _currentDevelopmentVersion );
			SetReleaseVersion( _currentReleaseVersion );
			// HybridId goes through its setter, so the access check and OnChanged apply here too.
			HybridId = new HybridID(6); // 6 is default value for hybrid identity
		}

		protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer)
		{
			// Both version fields are 6 bits wide, at bytes 3 and 4, so each holds 0..63.
			return new BitMaskField( "DevelopmentVersion", 3, 0, 6, true, byteBuffer );
		}

		protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer)
		{
			return new BitMaskField( "ReleaseVersion", 4, 0, 6, true, byteBuffer );
		}
	}
}
