using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Serialization
{
    /// <summary>
    /// The engineering part of a fast (protocol buffer) Tatra serialization: the parameter values of
    /// every captured memory block, keyed by block, plus the engineering identity buffer and the
    /// firmware configuration text. Its bytes are the EngineeringInstrument entry of the container.
    /// </summary>
    internal class FastTatraEngineeringData : IGpbSerializable
    {
        /// <summary>
        /// Must match on read, so bump it whenever the stored layout changes.
        /// </summary>
        private const int Version = 1;
        private const int VersionField = 1;
        /// <summary>
        /// The tagged block type is followed by the untagged parameter count and, per parameter,
        /// its id, channel and value; DeserializeField reads them in that order.
        /// </summary>
        private const int BlockField = 2;
        private const int EngineeringIdentityField = 3;
        private const int FirmwareConfigField = 4;

        /// <summary>
        /// Parameter states per memory block, in the order the blocks were captured.
        /// </summary>
        public Dictionary<MemoryTypeID, TatraSerializationObject.ParameterState[]> Blocks { get; private set; }

        public byte[] EngineeringIdentity { get; set; }

        public string FirmwareConfig { get; set; }

        public FastTatraEngineeringData()
        {
            Blocks = new Dictionary<MemoryTypeID, TatraSerializationObject.ParameterState[]>();
        }

        /// <summary>
        /// Records every parameter of one block as it is now in the instrument. A block the firmware
        /// does not hold is not recorded, so it is left alone on restore. An undo capture leaves out
        /// the active fit memory and the active wireless set, as the XML undo form does, so undo and
        /// redo never switch them. Capturing a block again replaces its earlier capture.
        /// </summary>
        public void CaptureBlock(EngineeringInstrument engineeringInstrument, MemoryTypeID memType, bool forUndo)
        {
            if (!engineeringInstrument.FirmwareData.MemoryBlockExists(memType))
            {
                return;
            }

            List<TatraSerializationObject.ParameterState> parameterStates = new List<TatraSerializationObject.ParameterState>();
            IParameterCollection collection = engineeringInstrument.FirmwareData.GetParameterCollection(memType);
            if (collection != null)
            {
                foreach (IParamDefinition def in collection.ParameterDefinitionList)
                {
                    if (forUndo && (def.ParameterIdentifier == ParamIdentifier.ActiveFitMemory || def.ParameterIdentifier == ParamIdentifier.ActiveWirelessConfigurationSet))
                    {
                        continue;
                    }

                    parameterStates.Add(new TatraSerializationObject.ParameterState
                    {
                        Channel = (int)def.Channel,
                        MemoryType = memType,
                        ParamID = def.ParameterIdentifier,
                        Value = engineeringInstrument.GetParamValue(memType, def.ParameterIdentifier, (int)def.Channel)
                    });
                }
            }

            Blocks[memType] = parameterStates.ToArray();
        }

        /// <summary>
        /// Writes the saved values of one block back into the instrument; false when the data holds
        /// no such block, which leaves the instrument's values as they are.
        /// </summary>
        public bool RestoreBlock(EngineeringInstrument engineeringInstrument, MemoryTypeID memType)
        {
            TatraSerializationObject.ParameterState[] states;
            if (!Blocks.TryGetValue(memType, out states))
            {
                return false;
            }

            foreach (TatraSerializationObject.ParameterState state in states)
            {
                engineeringInstrument.SetParamValue(memType, state.ParamID, state.Channel, state.Value);
            }
            return true;
        }

        #region IGpbSerializable Members

        public int ComputeSize()
        {
            int size = CodedOutputStream.ComputeInt32Size(VersionField, Version);
            foreach (KeyValuePair<MemoryTypeID, TatraSerializationObject.ParameterState[]> block in Blocks)
            {
                size += CodedOutputStream.ComputeInt32Size(BlockField, (int)block.Key);
                size += CodedOutputStream.ComputeInt32SizeWithoutTag(block.Value.Length);
                foreach (TatraSerializationObject.ParameterState state in block.Value)
                {
                    size += CodedOutputStream.ComputeInt32SizeWithoutTag((int)state.ParamID);
                    size += CodedOutputStream.ComputeInt32SizeWithoutTag(state.Channel);
                    size += CodedOutputStream.ComputeDoubleSizeWithoutTag(state.Value);
                }
            }
            if (EngineeringIdentity != null)
            {
                size += CodedOutputStream.ComputeBytesSize(EngineeringIdentityField, EngineeringIdentity);
            }
            if (FirmwareConfig != null)
            {
                size += CodedOutputStream.ComputeStringSize(FirmwareConfigField, FirmwareConfig);
            }
            return size;
        }

        public void Serialize(CodedOutputStream stream)
        {
            stream.WriteInt32(VersionField, Version);
            foreach (KeyValuePair<MemoryTypeID, TatraSerializationObject.ParameterState[]> block in Blocks)
            {
                stream.WriteInt32(BlockField, (int)block.Key);
                stream.WriteInt32WithoutTag(block.Value.Length);
                foreach (TatraSerializationObject.ParameterState state in block.Value)
                {
                    stream.WriteInt32WithoutTag((int)state.ParamID);
                    stream.WriteInt32WithoutTag(state.Channel);
                    stream.WriteDoubleWithoutTag(state.Value);
                }
            }
            if (EngineeringIdentity != null)
            {
                stream.WriteBytes(EngineeringIdentityField, EngineeringIdentity);
            }
            if (FirmwareConfig != null)
            {
                stream.WriteString(FirmwareConfigField, FirmwareConfig);
            }
        }

        public void BeginDeserialize(CodedInputStream stream)
        {
            stream.BeginDeserialize(DeserializeField);
        }

        public void DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            switch (fieldNumber)
            {
                case VersionField:
                    int version = stream.ReadInt32();
                    if (version != Version)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "FastTatraEngineeringData: version {0} cannot be read (expected {1}).", version, Version));
                    }
                    break;
                case BlockField:
                    MemoryTypeID memType = (MemoryTypeID)stream.ReadInt32();
                    TatraSerializationObject.ParameterState[] states = new TatraSerializationObject.ParameterState[stream.ReadInt32()];
                    for (int i = 0; i < states.Length; i++)
                    {
                        states[i].MemoryType = memType;
                        states[i].ParamID = (ParamIdentifier)stream.ReadInt32();
                        states[i].Channel = stream.ReadInt32();
                        states[i].Value = stream.ReadDouble();
                    }
                    Blocks[memType] = states;
                    break;
                case EngineeringIdentityField:
                    EngineeringIdentity = stream.ReadBytes();
                    break;
                case FirmwareConfigField:
                    FirmwareConfig = stream.ReadString();
                    break;
                // An unknown field cannot be skipped by the stream, so it stops the read.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "An unknown field {0} was met while reading {1}.", fieldNumber, GetType()));
            }
        }

        public void EndDeserialize()
        {
        }

        #endregion
    }
}
