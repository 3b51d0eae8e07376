/*
 * Holds a manufacturable acoustic model configuration, made only of an engineering instrument id
 * and a shell code, with no firmware or revision data. Two instances are equal only when both
 * values match, and the hash combines the same two values. A nested serializer writes a version,
 * the id and the shell code as fields 1, 2 and 3. On reading it rejects other versions and unknown
 * field numbers. A nested activator factory creates default instances when given no arguments.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Schema;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Framework.Serialization;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Class used to hold the indexes to the electrical model and shell specifications that make up a 
	/// manufacturable acoustic model part.
	/// </summary>
	[Serializable()]
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class EngineeringInstrumentConfigManufacturableAcousticModel : IEngineeringInstrumentConfig, ISerializerProvider
	{
		#region fields
		[Obfuscation(Exclude = true)]
		private int m_EngineeringInstrumentId;

		[Obfuscation(Exclude = true)]
		private ShellCode m_ShellCode;
		#endregion

		#region constructor
		/// <summary>
		/// Leaves the id at 0 and the shell code at its zero default until they are set or
		/// deserialized.
		/// </summary>
		public EngineeringInstrumentConfigManufacturableAcousticModel()
		{
		}
		#endregion

		
		#region Properties
		public EngineeringInstrumentConfigType Type { get { return EngineeringInstrumentConfigType.ManufacturableAcousticModel; } }
		public int EngineeringInstrumentId { get { return m_EngineeringInstrumentId; } set { m_EngineeringInstrumentId = value; } }

		public ShellCode ShellCode { get { return m_ShellCode; } set { m_ShellCode = value; } }
		#endregion

		/// <summary>
		/// Overrides the ToString method of the Object class.
		/// </summary>
		public override string ToString()
		{
			// Only the id is printed, so two configs that differ only in shell code print the same
			// text.
			return string.Format(CultureInfo.InvariantCulture, "EngineeringInstrumentConfigManufacturableAcousticModel:EngineeringInstrumentID={0}", m_EngineeringInstrumentId);
		}

		/// <summary>
		/// Overrides the equals method of the Object class.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{

			if (obj is EngineeringInstrumentConfigManufacturableAcousticModel)
			{
				EngineeringInstrumentConfigManufacturableAcousticModel eic = (EngineeringInstrumentConfigManufacturableAcousticModel)obj;

				// The shell code and the id must both match; any other type, including null, gives
				// false.
				if (this.ShellCode != eic.ShellCode)
				{
					return false;
				}
				
				if (this.EngineeringInstrumentId != eic.EngineeringInstrumentId)
				{
					return false;
				}

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Multiplying by 397 spreads the id before the XOR with the shell code hash. For
			// example, id 2 gives 794, and a shell code hash of 1 then gives 795. Equal instances
			// share both inputs, so they hash alike.
			return (m_EngineeringInstrumentId * 397) ^ m_ShellCode.GetHashCode();
		}

		public ISerializer Serializer
		{
			get { return new InternalSerializer(this); }
		}

		#region internal serializer
		private class InternalSerializer : ISerializer, IGpbSerializable
		{
			private EngineeringInstrumentConfigManufacturableAcousticModel _eic;

			/// <summary>
			/// These field numbers belong to this type's own layout; the version travels in field 1
			/// here, not in field 5 as in the electrical model serializer.
			/// </summary>
			private const int VersionField = 1;
			private const int Version = 1;
			private const int EngineeringInstrumentIdField = 2;
			private const int ShellCodeField = 3;

			internal InternalSerializer(
				 EngineeringInstrumentConfigManufacturableAcousticModel eic
				)
			{
				_eic = eic;
			}

			/// <summary>
			/// Sums the same three fields Serialize writes, so the two must change together.
			/// </summary>
			public int ComputeSize()
			{
				int size = 0;

				size += CodedOutputStream.ComputeInt32Size(VersionField, Version);

				size += CodedOutputStream.ComputeInt32Size(EngineeringInstrumentIdField, _eic.EngineeringInstrumentId);

				size += CodedOutputStream.ComputeInt32Size(ShellCodeField, (int)_eic.ShellCode);
				return size;
			}

			public void Serialize(CodedOutputStream stream)
			{
				// The shell code is written as its int value and cast back on reading.
				stream.WriteInt32(VersionField, Version);
				stream.WriteInt32(EngineeringInstrumentIdField, _eic.EngineeringInstrumentId);
				stream.WriteInt32(ShellCodeField, (int)_eic.ShellCode);
			}


			public void DeserializeField(int fieldNumber, CodedInputStream stream)
			{
				switch (fieldNumber)
				{
					case VersionField:
						int version = stream.ReadInt32();
						// Any version other than 1 throws VersionNotFoundException.
						if (version != Version)
						{
							throw new VersionNotFoundException("EngineeringInstrumentConfigManufacturableAcousticModel.DeserializeField: Version Mismatch");
						}
						break;
					case EngineeringInstrumentIdField:
						_eic.EngineeringInstrumentId = stream.ReadInt32();
						break;
					case ShellCodeField:
						// The cast does not check that the int names a defined ShellCode member.
						_eic.ShellCode = (ShellCode) stream.ReadInt32();
						break;
					default:
						// Unknown field numbers throw, naming the number and the serializer type.
						throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown Field value of {0} was encountered during deserialization of type {1}", fieldNumber, this.GetType()));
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
						return typeof(EngineeringInstrumentConfigManufacturableAcousticModel);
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
					// Null or empty args give a default instance; otherwise
					// TargetParameterCountException is thrown.
					if ((args == null) || (args.Length == 0))
					{
						return new EngineeringInstrumentConfigManufacturableAcousticModel();
					}
					throw new TargetParameterCountException();
				}
			}
		}

		#endregion
	}

}
