/*
 * Holds an acoustic model configuration: the electrical model fields inherited from its base, plus
 * an ordered list of model part package ids and a shell code. Equality combines the shell code,
 * the id list compared position by position, and the base comparison, while hashing reuses the
 * base hash. Serialization goes through a private nested serializer created fresh on each
 * Serializer read. It writes the base fields under the same field numbers the base serializer uses
 * and adds fields 1 and 2. A nested activator factory creates empty instances only when no
 * arguments are given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Schema;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Framework.Serialization;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Class used to hold the indexes to the electrical model and shell specifications that make up an acoustic model part from a 
	/// xml file of an acoustic model.
	/// </summary>
	[Serializable()]
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class EngineeringInstrumentConfigAcousticModel : EngineeringInstrumentConfigElectricalModel
	{
		#region fields
		[Obfuscation(Exclude = true)]
		private List<int> m_ModelPartPackageIds;

		[Obfuscation(Exclude = true)]
		private ShellCode m_ShellCode;
		#endregion

		#region constructor

		public EngineeringInstrumentConfigAcousticModel()
			: base()
		{
			// The list is created here so ModelPartPackageIds is never null after construction;
			// deserialization replaces it with a new list.
			m_ModelPartPackageIds = new List<int>();
		}
		#endregion

		
		#region Properties
		public override EngineeringInstrumentConfigType Type { get { return EngineeringInstrumentConfigType.AcousticModel; } }
		/// <summary>
		/// Returns the live list, so callers add or remove ids in place; there is no setter.
		/// </summary>
		public List<int> ModelPartPackageIds { get { return m_ModelPartPackageIds; } }

		public ShellCode ShellCode { get { return m_ShellCode; } set { m_ShellCode = value;} }
		#endregion


		public override string ToString()
		{
			FirmwareConfig fc = this.FirmwareConfig;
			return string.Format(CultureInfo.InvariantCulture, "EngineeringInstrumentConfigAcousticModel:PlatformID={2}, PlatformRevision={3}, FirmwareID={0}, FirmwareRevision={1}, PlatformID={2}, PlatformRevision={3}, ModelRevisionID={4}, PartPackages={5}", fc.FirmwareID, fc.FittingBreakingVersion, fc.PlatformID, fc.PlatformVersion, this.ModelRevisionId, this.ArrayListToString( this.m_ModelPartPackageIds));
		}

		/// <summary>
		/// Builds a comma-separated list with no trailing comma, e.g. ids 3 and 8 give "3,8". An
		/// empty list gives an empty string because the trim only runs when something was appended.
		/// </summary>
		private string ArrayListToString(List<int> Values)
		{
			StringBuilder sb = new StringBuilder();

			foreach (int o in Values)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0},", o);
			}
			if (sb.Length > 0)
			{
				sb.Length -= 1;
			}
			return sb.ToString();
		}

		public override bool Equals(object obj)
		{

			if (obj is EngineeringInstrumentConfigAcousticModel)
			{
				EngineeringInstrumentConfigAcousticModel eic = (EngineeringInstrumentConfigAcousticModel)obj;

				if (this.ShellCode != eic.ShellCode)
				{
					return false;
				}

				// Lists of different length are unequal; otherwise ids are compared by position,
				// so [1,2] and [2,1] differ.
				if (this.ModelPartPackageIds.Count != eic.ModelPartPackageIds.Count)
				{
					return false;
				}

				for (int i = 0; i < this.ModelPartPackageIds.Count; i++)
				{
					if (this.ModelPartPackageIds[i] != eic.ModelPartPackageIds[i])
					{
						return false;
					}
				}
				// Only reached when the shell code and every id match; the base comparison then
				// checks the model revision id and the firmware config.
				return base.Equals(obj);
			}
			return false;
		}

		/// <summary>
		/// Equal objects share a model revision id, so the base hash, which uses only that id,
		/// stays consistent with this Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override ISerializer Serializer
		{
			get { return new InternalSerializer(this); }
		}

		private class InternalSerializer : ISerializer, IGpbSerializable
		{
			private EngineeringInstrumentConfigAcousticModel _eic;

			private const int Version = 1;

			private const int ModelPartPackageIdField = 1;

			private const int ShellCodeField = 2;

			private const int VersionField = 5;

			private const int FirmwareConfigField = 4;

			private const int ModelRevisionIdField = 3;

			internal InternalSerializer(
				 EngineeringInstrumentConfigAcousticModel eic
				)
			{
				_eic = eic;
			}

			/// <summary>
			/// Sums the same fields, in the same form, that Serialize writes, so a change to one
			/// must be mirrored in the other.
			/// </summary>
			public int ComputeSize()
			{
				int size = 0;

				size += CodedOutputStream.ComputeInt32Size(VersionField, Version);
				size += CodedOutputStream.ComputeInt32Size(ModelRevisionIdField, _eic.ModelRevisionId);
				size += CodedOutputStream.ComputeObjectSize(FirmwareConfigField, _eic.FirmwareConfig.Serializer as IGpbSerializable);

				// The package ids are stored as a count under field 1 followed by untagged values.
				// For example, ids 7 and 9 become count 2, then 7, then 9, and DeserializeField
				// reads them back the same way.
				size += CodedOutputStream.ComputeInt32Size(ModelPartPackageIdField, _eic.ModelPartPackageIds.Count);
				foreach (int id in _eic.ModelPartPackageIds)
				{
					size += CodedOutputStream.ComputeInt32SizeWithoutTag(id);
				}
				size += CodedOutputStream.ComputeInt32Size(ShellCodeField, (int)_eic.ShellCode);
				return size;
			}

			public void Serialize(CodedOutputStream stream)
			{
				stream.WriteInt32(VersionField, Version);
				stream.WriteInt32(ModelRevisionIdField, _eic.ModelRevisionId);
				stream.WriteObject(FirmwareConfigField, _eic.FirmwareConfig.Serializer as IGpbSerializable);

				stream.WriteInt32(ModelPartPackageIdField, _eic.ModelPartPackageIds.Count);

				foreach (int id in _eic.ModelPartPackageIds)
				{
					stream.WriteInt32WithoutTag(id);
				}
				stream.WriteInt32(ShellCodeField, (int)_eic.ShellCode);
			}


			/// <summary>
			/// Called through BeginDeserialize once for each field found in the stream; field
			/// numbers not listed here match no case and change nothing.
			/// </summary>
			public void DeserializeField(int fieldNumber, CodedInputStream stream)
			{
				switch (fieldNumber)
				{
					case VersionField:
						// A version other than 1 throws VersionNotFoundException.
						int version = stream.ReadInt32();
						if (version != Version)
						{
							throw new VersionNotFoundException("EngineeringInstrumentConfigElectricalModel.DeserializeField: Version Mismatch");
						}
						break;
					case FirmwareConfigField:
						FirmwareConfig firmwareConfig = new FirmwareConfig();
						// The nested config is filled through its own serializer, and only then
						// replaces the instance's FirmwareConfig.
						IGpbSerializable readFirmwareResult = stream.ReadObject<IGpbSerializable>(firmwareConfig.Serializer as IGpbSerializable);
						_eic.FirmwareConfig = firmwareConfig;
						break;
					case ModelRevisionIdField:
						_eic.ModelRevisionId = stream.ReadInt32();
						break;
					case ModelPartPackageIdField:
						// The count read first says how many untagged ids follow. A fresh list
						// replaces the old one, so a repeated field keeps only the last set.
						int count = stream.ReadInt32();
						_eic.m_ModelPartPackageIds = new List<int>();
						for (int i = 0; i < count; i++)
						{
							_eic.m_ModelPartPackageIds.Add(stream.ReadInt32());
						}
						break;
					case ShellCodeField:
						// The int is cast to ShellCode without checking that it names a defined
						// member.
						_eic.ShellCode = (ShellCode)stream.ReadInt32();
						break;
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
						return typeof(EngineeringInstrumentConfigAcousticModel);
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
					// Both a null and an empty argument array produce a default instance; any
					// argument throws TargetParameterCountException.
					if ((args == null) || (args.Length == 0))
					{
						return new EngineeringInstrumentConfigAcousticModel();
					}
					throw new TargetParameterCountException();
				}
			}
		}
	}
}
