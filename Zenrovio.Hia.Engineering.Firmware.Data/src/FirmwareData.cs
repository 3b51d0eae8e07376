/*
 * Holds the firmware data of an instrument as raw memory block bytes, read through a firmware
 * specification. Every lookup goes to FirmwareSpecification with the Mask list, which needs either
 * a specification given to the constructor or a FirmwareConfig from which the getter loads and
 * caches one. Parameter reads and writes go to FirmwareDataParameterValues, which fetches blocks
 * through MemoryBlockCollection; the nested MemoryBlocks creates those blocks lazily, parent
 * first. Serialize and DeserializeField exchange the version, the config, SyncWithMemory and each
 * stored block as a memory-type field followed directly by its data field. Bytes read back wait
 * inside MemoryBlocks until their block is first created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// The firmware data of an instrument built from a firmware specification (the "raw" kind,
    /// FirmwareDefinitionType.FirmwareData), as opposed to the monolithic FirmwareDefinition. Lookups go
    /// to the specification, limited to the definition files of the configuration; values go through
    /// ParameterValues (the specification's translators over the block bytes); the bytes of each
    /// memory block are kept in MemoryBlockBase blocks created on demand.
    /// The binary form holds the firmware config, SyncWithMemory and the bytes of every block that has
    /// its own storage; the specification is found again from the config when first needed.
    /// </summary>
    public class FirmwareData : IFirmwareData, IGpbSerializable
    {
        /// <summary>
        /// Protocol buffer field numbers of the binary form, so changing one makes data saved
        /// earlier unreadable or misread. On read, the value of VersionField is compared with
        /// Version.
        /// </summary>
        private const int VersionField = 1;
        private const int Version = 1;
        private const int FirmwareConfigField = 2;
        private const int SyncWithMemoryField = 3;
        private const int MemoryTypeField = 4;
        private const int MemoryDataField = 5;

        /// <summary>
        /// Null until it is given or until the FirmwareSpecification getter loads it;
        /// DeserializeField resets it to null when a config is read, so the next access loads the
        /// specification that matches that config.
        /// </summary>
        private IFirmwareSpecification m_FirmwareSpecification;
        /// <summary>
        /// The block store that serialization always reads and restores; MemoryBlockCollection
        /// starts out as this same object but can be replaced, and blocks reached only through a
        /// replacement are not written by Serialize.
        /// </summary>
        private readonly MemoryBlocks m_MemoryBlocks;
        private IMemoryBlockDataCollection m_MemoryBlockCollection;
        private readonly MSGDataManager m_MSGData = new MSGDataManager();
        /// <summary>
        /// Memory type read from a MemoryTypeField, held until the MemoryDataField after it
        /// supplies the bytes, and cleared after each such pair.
        /// </summary>
        private MemoryTypeID? m_PendingMemoryType;

        public FirmwareData()
        {
            // MemoryBlocks gets this owner so it can find block specifications through the masked
            // FindMemoryBlock and the current FirmwareSpecification.
            m_MemoryBlocks = new MemoryBlocks(this);
            m_MemoryBlockCollection = m_MemoryBlocks;
            ParameterValues = new FirmwareDataParameterValues(this);
        }

        public FirmwareData(IFirmwareSpecification firmwareSpecification, FirmwareConfig firmwareConfig) : this()
        {
            m_FirmwareSpecification = firmwareSpecification;
            FirmwareConfig = firmwareConfig;
        }

        /// <summary>
        /// Without one given, the specification of FirmwareConfig is looked up (and cached) the first time.
        /// </summary>
        public IFirmwareSpecification FirmwareSpecification
        {
            get
            {
                // Loaded only while nothing is cached and a config exists; with neither, null is
                // returned, and the masked lookups below then fail when they build Mask.
                if (m_FirmwareSpecification == null && FirmwareConfig != null)
                {
                    m_FirmwareSpecification = FirmwareSpecificationCollection.GetFirmwareSpecification(FirmwareSpecificationCollection.LoadConfigFileEntry(FirmwareConfig));
                }
                return m_FirmwareSpecification;
            }
            set { m_FirmwareSpecification = value; }
        }

        public FirmwareConfig FirmwareConfig { get; set; }

        public IParameterValues ParameterValues { get; set; }

        public IMemoryBlockDataCollection MemoryBlockCollection
        {
            get { return m_MemoryBlockCollection; }
            set { m_MemoryBlockCollection = value; }
        }

        public bool SyncWithMemory { get; set; }

        public MSGDataManager MSGData
        {
            get { return m_MSGData; }
        }

        public IAdvancedREMDataManager AdvancedREMDataManager { get; set; }

        public IREMDataManager REMDataManager { get; set; }

        /// <summary>
        /// The definition files of the specification that this data uses: the parameter definition
        /// file of the configuration, keyed by its file name.
        /// </summary>
        private List<string> Mask
        {
            // Rebuilt on every access from the current specification, so it follows a
            // specification that is replaced or reloaded; it holds a single key, so only
            // definitions from the configuration's parameter definition file are visible.
            get { return new List<string> { Zenrovio.Hia.Engineering.Firmware.Specification.FirmwareSpecification.FileNameToUseForKey(FirmwareSpecification.FirmwareConfigFileEntry.ParameterDefinitionFile) }; }
        }

        public double GetMinValue(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            // An unknown parameter throws FirmwareDefinitionException through FindParamDefinition
            // instead of giving back a sentinel value.
            return FindParamDefinition(memType, paramId, channel).MinValue;
        }

        public double GetMaxValue(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            return FindParamDefinition(memType, paramId, channel).MaxValue;
        }

        public double GetDefaultValue(ParamSetType paramSetType, ParamIdentifier paramId, int channel)
        {
            // Looked up by parameter set type rather than by memory type, so no memory block has
            // to be created to answer.
            IParamDefinition paramDef = FirmwareSpecification.GetParamDefinition(paramSetType, paramId, channel, Mask);
            if (paramDef == null)
            {
                throw ParamNotFound("GetDefaultValue", paramSetType.ToString(), paramId, channel);
            }
            return paramDef.Default;
        }

        public double SetParamValue(MemoryTypeID memType, ParamIdentifier paramId, int channel, double value)
        {
            // Read-only and range checks, quantisation and change notification all happen in
            // ParameterValues; the value returned is the one actually stored.
            return ParameterValues.SetParamValue(memType, paramId, channel, value);
        }

        public double GetParamValue(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            return ParameterValues.GetParamValue(memType, paramId, channel);
        }

        /// <summary>
        /// True when both the memory block and the parameter in it are in the specification.
        /// </summary>
        public bool ParamExists(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            // The block is checked first, so an unknown memory type answers false without a
            // parameter lookup.
            return MemoryBlockExists(memType) && GetParamDefinition(memType, paramId, channel) != null;
        }

        public bool MemoryBlockExists(MemoryTypeID memType)
        {
            return FindMemoryBlock(memType) != null;
        }

        public IParamDefinition GetParamDefinition(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            return FirmwareSpecification.GetParamDefinition(memType, paramId, channel, Mask);
        }

        public IParameterCollection GetParameterCollection(MemoryTypeID memType)
        {
            return FirmwareSpecification.GetParameterCollection(memType, Mask);
        }

        public IMemoryBlockSpecification FindMemoryBlock(MemoryTypeID memType)
        {
            return FirmwareSpecification.FindMemoryBlock(memType, Mask);
        }

        public List<MemoryTypeID> GetMemoryTypes()
        {
            return FirmwareSpecification.GetMemoryTypes(Mask);
        }

        public List<IParamMap> MemoryParamMap
        {
            get { return FirmwareSpecification.GetMemoryParamMap(Mask); }
        }

        private IParamDefinition FindParamDefinition(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            IParamDefinition paramDef = GetParamDefinition(memType, paramId, channel);
            if (paramDef == null)
            {
                throw ParamNotFound("GetParamDefinition", memType.ToString(), paramId, channel);
            }
            return paramDef;
        }

        private FirmwareDefinitionException ParamNotFound(string method, string memory, ParamIdentifier paramId, int channel)
        {
            // InvariantCulture keeps the message text, such as the channel number, the same
            // whatever the thread culture is.
            return new FirmwareDefinitionException(string.Format(CultureInfo.InvariantCulture,
                "FirmwareData.{0}: parameter {1} channel {2} not found in {3}.", method, paramId, channel, memory), FirmwareConfig);
        }

        #region IGpbSerializable Members

        public int ComputeSize()
        {
            // Must count exactly the fields that Serialize writes, under the same conditions: the
            // config only when it is set, and one type and data pair for each stored block;
            // otherwise the size given for the object does not match the bytes written.
            int size = CodedOutputStream.ComputeInt32Size(VersionField, Version);
            if (FirmwareConfig != null)
            {
                size += CodedOutputStream.ComputeObjectSize(FirmwareConfigField, (IGpbSerializable)FirmwareConfig.Serializer);
            }
            size += CodedOutputStream.ComputeBoolSize(SyncWithMemoryField, SyncWithMemory);
            // StoredBytes reads the bytes of each block afresh, so the blocks must not change
            // between ComputeSize and Serialize for the two to agree.
            foreach (KeyValuePair<MemoryTypeID, byte[]> block in m_MemoryBlocks.StoredBytes())
            {
                size += CodedOutputStream.ComputeInt32Size(MemoryTypeField, (int)block.Key);
                size += CodedOutputStream.ComputeBytesSize(MemoryDataField, block.Value);
            }
            return size;
        }

        public void Serialize(CodedOutputStream stream)
        {
            stream.WriteInt32(VersionField, Version);
            if (FirmwareConfig != null)
            {
                // Written only when set, so data saved without a config reads back into a new
                // instance with FirmwareConfig null and no specification to load.
                stream.WriteObject(FirmwareConfigField, (IGpbSerializable)FirmwareConfig.Serializer);
            }
            stream.WriteBool(SyncWithMemoryField, SyncWithMemory);
            // Each block is its memory type followed by its bytes.
            foreach (KeyValuePair<MemoryTypeID, byte[]> block in m_MemoryBlocks.StoredBytes())
            {
                // The type has to come before its bytes, because DeserializeField pairs each data
                // field with the type read just before it.
                stream.WriteInt32(MemoryTypeField, (int)block.Key);
                stream.WriteBytes(MemoryDataField, block.Value);
            }
        }

        public void BeginDeserialize(CodedInputStream stream)
        {
            // The stream calls DeserializeField once for each field it reads; fields may come in
            // any order, except that each memory data field needs its memory type right before it.
            stream.BeginDeserialize(DeserializeField);
        }

        public void DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            switch (fieldNumber)
            {
                case VersionField:
                    // Only data written with Version 1 is accepted; any other version throws, with
                    // no conversion.
                    if (stream.ReadInt32() != Version)
                    {
                        throw new VersionNotFoundException("FirmwareData.DeserializeField: Version Mismatch");
                    }
                    break;
                case FirmwareConfigField:
                    FirmwareConfig config = new FirmwareConfig();
                    stream.ReadObject((IGpbSerializable)config.Serializer);
                    FirmwareConfig = config;
                    // Drops a cached specification so that it is looked up again for the config
                    // just read.
                    m_FirmwareSpecification = null;
                    break;
                case SyncWithMemoryField:
                    SyncWithMemory = stream.ReadBool();
                    break;
                case MemoryTypeField:
                    m_PendingMemoryType = (MemoryTypeID)stream.ReadInt32();
                    break;
                case MemoryDataField:
                    // Data that has no memory type read before it is rejected rather than given a
                    // guessed type.
                    if (m_PendingMemoryType == null)
                    {
                        throw new FirmwareDefinitionException("FirmwareData.DeserializeField: memory data without a memory type.");
                    }
                    // Restore discards any block already created for this type, so the next access
                    // rebuilds it with these bytes.
                    m_MemoryBlocks.Restore(m_PendingMemoryType.Value, stream.ReadBytes());
                    m_PendingMemoryType = null;
                    break;
                default:
                    // Any field number not handled above fails the whole read, so data holding
                    // fields unknown to this code cannot be loaded.
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown Field value of {0} was encountered during deserialization of type {1}", fieldNumber, GetType()));
            }
        }

        /// <summary>
        /// Nothing is left to finish, because restored bytes are applied when their block is first
        /// created.
        /// </summary>
        public void EndDeserialize()
        {
        }

        #endregion

        /// <summary>
        /// The memory blocks of the firmware data, created from the specification on first use. A block
        /// whose specification names another block as parent is a view of the parent's bytes. Bytes read
        /// back from the binary form wait until their block is created.
        /// </summary>
        private sealed class MemoryBlocks : IMemoryBlockDataCollection
        {
            private readonly FirmwareData m_Owner;
            /// <summary>
            /// Blocks created so far, at most one for each memory type.
            /// </summary>
            private readonly Dictionary<MemoryTypeID, IMemoryBlockData> m_Blocks = new Dictionary<MemoryTypeID, IMemoryBlockData>();
            /// <summary>
            /// Bytes read back from the binary form whose block has not been created yet; an entry
            /// is removed once it has been written into its new block.
            /// </summary>
            private readonly Dictionary<MemoryTypeID, byte[]> m_Restored = new Dictionary<MemoryTypeID, byte[]>();

            public MemoryBlocks(FirmwareData owner)
            {
                m_Owner = owner;
            }

            /// <summary>
            /// The block of the memory type; null when the specification has no such block.
            /// </summary>
            public IMemoryBlockData CreateOrFind(MemoryTypeID memType)
            {
                IMemoryBlockData block;
                // A cached block is returned as it is, without restored bytes, which is why
                // Restore removes the cached block first.
                if (m_Blocks.TryGetValue(memType, out block))
                {
                    return block;
                }
                IMemoryBlockSpecification spec = m_Owner.FindMemoryBlock(memType);
                if (spec == null)
                {
                    return null;
                }
                IMemoryBlockData parent = null;
                // A block that names itself as parent has no parent; the parent is looked up
                // without the mask and is created first, recursively, so the child can be a view
                // over its bytes. Example: for block B with parent A, CreateOrFind(B) builds A,
                // applying any restored bytes of A, then builds B over A.
                if (spec.ParentMemoryType != memType && m_Owner.FirmwareSpecification.FindMemoryBlockNOMASK(spec.ParentMemoryType) != null)
                {
                    parent = CreateOrFind(spec.ParentMemoryType);
                }
                block = MemoryBlockBase.CreateTemporaryBlock(spec, parent);
                byte[] restored;
                // Restored bytes are written only into a block without a parent, since a child
                // only views its parent's bytes; a restored entry for a child stays in m_Restored.
                if (parent == null && m_Restored.TryGetValue(memType, out restored))
                {
                    // Writing at offset 0 puts the restored array at the start of the block.
                    block.Write(restored, 0);
                    m_Restored.Remove(memType);
                }
                m_Blocks.Add(memType, block);
                return block;
            }

            public void Copy(MemoryTypeID sourceId, MemoryTypeID destId)
            {
                IMemoryBlockData source = CreateOrFind(sourceId);
                IMemoryBlockData dest = CreateOrFind(destId);
                // Both blocks are created if needed; a missing block or differing lengths throw
                // ArgumentException, so a copy always replaces the whole destination.
                if (source == null || dest == null || source.Length != dest.Length)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        "FirmwareData: memory {0} cannot be copied to {1}.", sourceId, destId));
                }
                // The whole source is read into one array before it is written, so the destination
                // receives the source's bytes as they stood at that moment.
                dest.Write(source.Read(0, source.Length), 0);
            }

            public void Restore(MemoryTypeID memType, byte[] bytes)
            {
                // When a type is restored more than once, the later bytes replace the waiting
                // ones.
                m_Blocks.Remove(memType);
                m_Restored[memType] = bytes;
            }

            /// <summary>
            /// The bytes of every block that keeps its own (blocks with a parent only view them), and
            /// bytes read back whose block was not created yet.
            /// </summary>
            public IEnumerable<KeyValuePair<MemoryTypeID, byte[]>> StoredBytes()
            {
                foreach (KeyValuePair<MemoryTypeID, IMemoryBlockData> block in m_Blocks)
                {
                    // Blocks with a parent are skipped, because their bytes belong to the parent,
                    // which is written as a block of its own.
                    if (block.Value.ParentBlockData == null)
                    {
                        yield return new KeyValuePair<MemoryTypeID, byte[]>(block.Key, block.Value.Read(0, block.Value.Length));
                    }
                }
                // Waiting bytes are written unchanged, so saving data that was loaded but never
                // touched keeps every block it held.
                foreach (KeyValuePair<MemoryTypeID, byte[]> restored in m_Restored)
                {
                    yield return restored;
                }
            }
        }
    }
}
