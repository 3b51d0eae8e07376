/*
 * Holds an electrical model configuration made of a firmware config and a model revision id, and
 * serves as the base class of the acoustic model. Two instances are equal when their revision ids
 * match and their firmware configs report equal; the hash uses the revision id alone.
 * Serialization runs through a nested serializer that writes a version, the revision id and the
 * nested firmware config as fields 5, 3 and 4. On reading it rejects other versions and unknown
 * field numbers. Serializer is virtual so a subclass can return its own layout.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using System.Globalization;
using Zenrovio.Framework.Serialization;

namespace Zenrovio.Hia.Engineering.Instrument
{
	[Serializable()]
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class EngineeringInstrumentConfigElectricalModel : IEngineeringInstrumentConfig, ISerializerProvider
	{
		#region fields
		[Obfuscation(Exclude = true)]
		private FirmwareConfig m_firmwareConfig;

		/// <summary>
		/// Stays -1 until a revision id is assigned or deserialized.
		/// </summary>
		[Obfuscation(Exclude = true)]
		private  int m_modelRevisionId = -1;

		#endregion

		#region constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public EngineeringInstrumentConfigElectricalModel()
		{
			// A fresh FirmwareConfig is created so the property is set on a new instance, until
			// the setter or deserialization replaces it.
			m_firmwareConfig = new FirmwareConfig();
		}
		#endregion

		#region properties
		/// <summary>
		/// Virtual so the acoustic subclass reports its own type.
		/// </summary>
		public virtual EngineeringInstrumentConfigType Type { get { return EngineeringInstrumentConfigType.ElectricalModel; } }
		public FirmwareConfig FirmwareConfig
		{ 
			get
			{
				return m_firmwareConfig;
			}
			set
			{
				m_firmwareConfig = value;
			}
		}

		public int ModelRevisionId
		{
			get
			{
				return m_modelRevisionId;
			}
			set
			{
				m_modelRevisionId = value;
			}
		}
		#endregion

		/// <summary>
		/// Auto generated ToString method
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "EngineeringInstrumentConfigElectricalModel: ModelRevisionID={0}, FirmwareConfig: {1}", m_modelRevisionId, this.m_firmwareConfig.ToString());
		}

		#region Equals Override
		/// <summary>
		/// Overrides the Object Equals method.  This is used to compare EngineeringInstrumentConfigElectricalModel objects.
		/// Two objects are considered equal if the FirmwareConfig, ModelRevision are equal
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Subclass instances pass this test too, since only the electrical fields are compared
			// here.
			if (!(obj is EngineeringInstrumentConfigElectricalModel))
			{
				return false;
			}

			EngineeringInstrumentConfigElectricalModel eic = (EngineeringInstrumentConfigElectricalModel)obj;

			if (!(ModelRevisionId == eic.ModelRevisionId))
			{
				return false;
			}

			// Firmware equality is left entirely to FirmwareConfig.Equals.
			if(!this.FirmwareConfig.Equals(eic.FirmwareConfig))
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			// Uses only the revision id, which Equals also requires to match, so equal instances
			// hash alike.
			return m_modelRevisionId.GetHashCode();
		}
		#endregion

		/// <summary>
		/// Each read returns a new serializer bound to this instance; the acoustic subclass
		/// overrides it with its own.
		/// </summary>
		public virtual ISerializer Serializer
		{
			get { return new InternalSerializer(this); }
		}

		private class InternalSerializer : ISerializer, IGpbSerializable
		{
			private EngineeringInstrumentConfigElectricalModel _eic;

			private const int VersionField = 5;

			private const int Version = 1;

			private const int FirmwareConfigField = 4;

			private const int ModelRevisionIdField = 3;

			internal InternalSerializer(
				 EngineeringInstrumentConfigElectricalModel eic
				)
			{
				_eic = eic;
			}

			/// <summary>
			/// Mirrors Serialize field by field; the nested firmware config is sized through its
			/// own serializer.
			/// </summary>
			public virtual int ComputeSize()
			{
				int size = 0;
				size += CodedOutputStream.ComputeInt32Size(VersionField, Version);

				size += CodedOutputStream.ComputeInt32Size(ModelRevisionIdField, _eic.ModelRevisionId);

				size += CodedOutputStream.ComputeObjectSize(FirmwareConfigField, _eic.FirmwareConfig.Serializer as IGpbSerializable);

				return size;
			}

			public virtual void Serialize(CodedOutputStream stream)
			{
				// Written in the order version, revision id, firmware config; reading dispatches
				// by field number, not by position.
				stream.WriteInt32(VersionField, Version);
				stream.WriteInt32(ModelRevisionIdField, _eic.ModelRevisionId);
				stream.WriteObject(FirmwareConfigField, _eic.FirmwareConfig.Serializer as IGpbSerializable);
			}

			public virtual void DeserializeField(int fieldNumber, CodedInputStream stream)
			{
				switch (fieldNumber)
				{
					case VersionField:
						// Any version other than 1 stops deserialization with
						// VersionNotFoundException.
						int version = stream.ReadInt32();
						if (version != Version)
						{
							throw new VersionNotFoundException("EngineeringInstrumentConfigElectricalModel.DeserializeField: Version Mismatch");
						}
						break;
					case FirmwareConfigField:
						FirmwareConfig firmwareConfig = new FirmwareConfig();
						// The firmware config's serializer reads into the new FirmwareConfig,
						// which then replaces the current one.
						IGpbSerializable readFirmwareResult = stream.ReadObject<IGpbSerializable>(firmwareConfig.Serializer as IGpbSerializable);
						_eic.FirmwareConfig = firmwareConfig;
						break;
					case ModelRevisionIdField:
						_eic.ModelRevisionId = stream.ReadInt32();
						break;
					default:
						// Unknown field numbers throw rather than being skipped, so a stream
						// carrying extra fields cannot be read as this type.
						throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown Field value of {0} was encountered during deserialization of type {1}", fieldNumber, GetType()));
				}
			}

			public virtual void BeginDeserialize(CodedInputStream stream)
			{
				stream.BeginDeserialize(DeserializeField);
			}

			public virtual void EndDeserialize()
			{
			}

			[ActivatorFactory(true)]
			private class ActivatorFactory : IActivatorFactory
			{
				/// <summary>
				/// Gets the instance type.
				/// </summary>
				/// <value>
				/// The type.
				/// </value>
				public Type TargetType
				{
					get
					{
						return typeof(EngineeringInstrumentConfigElectricalModel);
					}
				}

				/// <summary>
				/// Creates an instance.
				/// </summary>
				/// <param name="args">The args.</param>
				/// <returns></returns>
				/// <exception cref="System.Reflection.TargetParameterCountException"></exception>
				public object CreateInstance(params object[] args)
				{
					// Null or empty args give a default instance; any argument throws
					// TargetParameterCountException.
					if ((args == null) || (args.Length == 0))
					{
						return new EngineeringInstrumentConfigElectricalModel();
					}
					throw new TargetParameterCountException();
				}
			}
		}
	}
}
