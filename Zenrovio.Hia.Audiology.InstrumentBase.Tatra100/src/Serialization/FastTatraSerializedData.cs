/*
 * Holds the parts of one Tatra instrument and turns them into protocol-buffer bytes and back.
 * ToSerializedInstrumentContainer serializes this object and wraps the result, together with the
 * product family id, in a container that is serialized again. FromSerializedInstrumentContainer
 * undoes both layers in the reverse order. The engineering part is kept as a read object, and
 * EngineeringInstrument converts it to or from bytes on each access. ComputeSize and Serialize
 * walk the fields in the same order with the same null checks, while DeserializeField handles one
 * field per call and throws on a foreign version or an unknown field number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Serialization
{
    /// <summary>
    /// One Tatra instrument in fast (protocol buffer) form: the parts of
    /// <see cref="IContainerForFastSerialization"/> and their wire layout. These bytes are the
    /// InstrumentData of a <see cref="SerializedInstrumentContainer"/>, which also carries the
    /// product family id so that a builder can be chosen before they are read.
    /// </summary>
    internal class FastTatraSerializedData : IContainerForFastSerialization, IGpbSerializable
    {
        /// <summary>
        /// Must match on read, so bump it whenever the stored layout changes.
        /// </summary>
        private const int Version = 1;
        /// <summary>
        /// These numbers are the wire tags. Bytes stored under a different numbering reach the
        /// default case of DeserializeField and stop the read.
        /// </summary>
        private const int VersionField = 1;
        private const int ProductFamilyIdField = 2;
        private const int EngineeringInstrumentField = 3;
        private const int FittingMdaField = 4;
        private const int AudiologyIdentityField = 5;
        /// <summary>
        /// Written once per self-learning state.
        /// </summary>
        private const int SelfLearningStateField = 6;
        /// <summary>
        /// The tagged count is followed by the untagged memory indexes.
        /// </summary>
        private const int LinkedMemoriesField = 7;
        private const int DataLogStateField = 8;
        private const int ModelStateField = 9;
        private const int DateTimeStringField = 10;
        private const int SelfDiagnosticsField = 11;
        /// <summary>
        /// The tagged count is followed by one untagged flag per memory.
        /// </summary>
        private const int MemorySerializedField = 12;

        /// <summary>
        /// Engineering, SelfLearningStates and MemorySerialized start non-null, and field 6 appends
        /// to SelfLearningStates without a check. LinkedMemories starts null, so bytes without
        /// field 7 leave it null, while bytes without field 12 leave MemorySerialized as an empty
        /// array.
        /// </summary>
        public FastTatraSerializedData()
        {
            Engineering = new FastTatraEngineeringData();
            SelfLearningStates = new List<IGpbSerializable>();
            MemorySerialized = new bool[0];
        }

        /// <summary>
        /// Reads the bytes of a <see cref="SerializedInstrumentContainer"/> that
        /// <see cref="ToSerializedInstrumentContainer"/> wrote.
        /// </summary>
        public static FastTatraSerializedData FromSerializedInstrumentContainer(byte[] serializedData)
        {
            // The outer layer is read first. The container's own ProductFamilyId is not used here,
            // because the inner bytes carry field 2 themselves.
            SerializedInstrumentContainer container = new SerializedInstrumentContainer();
            GpbSerializer.Deserialize(serializedData, container);

            FastTatraSerializedData data = new FastTatraSerializedData();
            // Throws InvalidOperationException when the inner bytes hold another version or an
            // unknown field number.
            GpbSerializer.Deserialize(container.InstrumentData, data);
            return data;
        }

        /// <summary>
        /// These parts wrapped in a <see cref="SerializedInstrumentContainer"/>, as bytes.
        /// </summary>
        public byte[] ToSerializedInstrumentContainer()
        {
            // The product family id ends up twice in the output: once in the container and once as
            // field 2 inside InstrumentData.
            SerializedInstrumentContainer container = new SerializedInstrumentContainer
            {
                ProductFamilyId = ProductFamilyId,
                InstrumentData = GpbSerializer.Serialize(this)
            };
            return GpbSerializer.Serialize(container);
        }

        /// <summary>
        /// The engineering part in its read form; <see cref="EngineeringInstrument"/> is its bytes.
        /// </summary>
        public FastTatraEngineeringData Engineering { get; private set; }

        #region IContainerForFastSerialization Members

        public int ProductFamilyId { get; set; }

        public byte[] EngineeringInstrument
        {
            get
            {
                // Serializes Engineering anew on every read. ComputeSize and Serialize each read
                // this property, so one write produces the engineering bytes twice.
                return GpbSerializer.Serialize(Engineering);
            }
            set
            {
                // A fresh object is filled on every set, and null input yields empty engineering
                // data rather than null. This keeps Engineering non-null for the getter.
                FastTatraEngineeringData engineering = new FastTatraEngineeringData();
                if (value != null)
                {
                    GpbSerializer.Deserialize(value, engineering);
                }
                Engineering = engineering;
            }
        }

        public byte[] FittingMda { get; set; }

        public byte[] AudiologyIdentity { get; set; }

        /// <summary>
        /// Self-learning objects (<see cref="ISelfLearning"/>), each holding its own memory index.
        /// </summary>
        public List<IGpbSerializable> SelfLearningStates { get; set; }

        public List<int> LinkedMemories { get; set; }

        public IGpbSerializable DataLogState { get; set; }

        public IGpbSerializable ModelState { get; set; }

        /// <summary>
        /// No Tatra section fills this (the model state carries the AutoREM REUG curve), so it is
        /// not written.
        /// </summary>
        public IGpbSerializable REUGForAutoREM { get; set; }

        public string DateTimeString { get; set; }

        public byte[] SelfDiagnostics { get; set; }

        public bool[] MemorySerialized { get; set; }

        #endregion

        #region IGpbSerializable Members

        /// <summary>
        /// Must add up exactly what Serialize writes, field for field.
        /// </summary>
        public int ComputeSize()
        {
            // The version is the first field written, so a reader that gets a mismatch stops
            // before reading any other part.
            int size = CodedOutputStream.ComputeInt32Size(VersionField, Version);
            size += CodedOutputStream.ComputeInt32Size(ProductFamilyIdField, ProductFamilyId);
            // Counted without a null check because Engineering is never null, unlike the optional
            // parts below.
            size += CodedOutputStream.ComputeBytesSize(EngineeringInstrumentField, EngineeringInstrument);
            if (FittingMda != null)
            {
                size += CodedOutputStream.ComputeBytesSize(FittingMdaField, FittingMda);
            }
            if (AudiologyIdentity != null)
            {
                size += CodedOutputStream.ComputeBytesSize(AudiologyIdentityField, AudiologyIdentity);
            }
            if (SelfLearningStates != null)
            {
                foreach (IGpbSerializable state in SelfLearningStates)
                {
                    // Each state is its own field-6 entry, so an empty list adds nothing, the same
                    // as a null list.
                    size += CodedOutputStream.ComputeObjectSize(SelfLearningStateField, state);
                }
            }
            if (LinkedMemories != null)
            {
                // The count carries the tag and the indexes follow without tags. For {0, 2}, that
                // is a tagged 2 followed by one varint byte for 0 and one for 2.
                size += CodedOutputStream.ComputeInt32Size(LinkedMemoriesField, LinkedMemories.Count);
                foreach (int memoryIndex in LinkedMemories)
                {
                    size += CodedOutputStream.ComputeInt32SizeWithoutTag(memoryIndex);
                }
            }
            if (DataLogState != null)
            {
                size += CodedOutputStream.ComputeObjectSize(DataLogStateField, DataLogState);
            }
            if (ModelState != null)
            {
                size += CodedOutputStream.ComputeObjectSize(ModelStateField, ModelState);
            }
            if (DateTimeString != null)
            {
                size += CodedOutputStream.ComputeStringSize(DateTimeStringField, DateTimeString);
            }
            if (SelfDiagnostics != null)
            {
                size += CodedOutputStream.ComputeBytesSize(SelfDiagnosticsField, SelfDiagnostics);
            }
            if (MemorySerialized != null)
            {
                // For {true, false, true}, a tagged 3 is followed by three untagged bools, each
                // one byte.
                size += CodedOutputStream.ComputeInt32Size(MemorySerializedField, MemorySerialized.Length);
                foreach (bool serialized in MemorySerialized)
                {
                    size += CodedOutputStream.ComputeBoolSizeWithoutTag(serialized);
                }
            }
            return size;
        }

        /// <summary>
        /// Must write exactly what ComputeSize counted, in the same order and under the same null
        /// checks. A field added to one method but not the other makes the sizes disagree.
        /// </summary>
        public void Serialize(CodedOutputStream stream)
        {
            stream.WriteInt32(VersionField, Version);
            stream.WriteInt32(ProductFamilyIdField, ProductFamilyId);
            stream.WriteBytes(EngineeringInstrumentField, EngineeringInstrument);
            if (FittingMda != null)
            {
                stream.WriteBytes(FittingMdaField, FittingMda);
            }
            if (AudiologyIdentity != null)
            {
                stream.WriteBytes(AudiologyIdentityField, AudiologyIdentity);
            }
            if (SelfLearningStates != null)
            {
                foreach (IGpbSerializable state in SelfLearningStates)
                {
                    stream.WriteObject(SelfLearningStateField, state);
                }
            }
            if (LinkedMemories != null)
            {
                stream.WriteInt32(LinkedMemoriesField, LinkedMemories.Count);
                foreach (int memoryIndex in LinkedMemories)
                {
                    // These untagged values are read back only by the count loop in
                    // DeserializeField. Without that loop, the reader would take them for tags.
                    stream.WriteInt32WithoutTag(memoryIndex);
                }
            }
            if (DataLogState != null)
            {
                stream.WriteObject(DataLogStateField, DataLogState);
            }
            if (ModelState != null)
            {
                stream.WriteObject(ModelStateField, ModelState);
            }
            if (DateTimeString != null)
            {
                stream.WriteString(DateTimeStringField, DateTimeString);
            }
            if (SelfDiagnostics != null)
            {
                stream.WriteBytes(SelfDiagnosticsField, SelfDiagnostics);
            }
            if (MemorySerialized != null)
            {
                stream.WriteInt32(MemorySerializedField, MemorySerialized.Length);
                foreach (bool serialized in MemorySerialized)
                {
                    stream.WriteBoolWithoutTag(serialized);
                }
            }
        }

        public void BeginDeserialize(CodedInputStream stream)
        {
            // The stream calls DeserializeField once for each tag it meets, in the order the
            // fields were written.
            stream.BeginDeserialize(DeserializeField);
        }

        public void DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            switch (fieldNumber)
            {
                case VersionField:
                    // Any version other than the constant stops the whole read, including older or
                    // newer layouts.
                    int version = stream.ReadInt32();
                    if (version != Version)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "FastTatraSerializedData: version {0} cannot be read (expected {1}).", version, Version));
                    }
                    break;
                case ProductFamilyIdField:
                    ProductFamilyId = stream.ReadInt32();
                    break;
                case EngineeringInstrumentField:
                    EngineeringInstrument = stream.ReadBytes();
                    break;
                case FittingMdaField:
                    FittingMda = stream.ReadBytes();
                    break;
                case AudiologyIdentityField:
                    AudiologyIdentity = stream.ReadBytes();
                    break;
                case SelfLearningStateField:
                    // Each entry is read into a new SelfLearningBase and appended, so the list
                    // keeps the write order. Reading into an object that already holds states adds
                    // to them.
                    SelfLearningStates.Add(stream.ReadObject(new SelfLearningBase()));
                    break;
                case LinkedMemoriesField:
                    // The list is replaced rather than extended, with exactly count ints read
                    // after it. A negative count makes the List constructor throw
                    // ArgumentOutOfRangeException.
                    int linkedCount = stream.ReadInt32();
                    LinkedMemories = new List<int>(linkedCount);
                    for (int i = 0; i < linkedCount; i++)
                    {
                        LinkedMemories.Add(stream.ReadInt32());
                    }
                    break;
                case DataLogStateField:
                    // Read as the Instrument namespace type, whatever IGpbSerializable was
                    // written.
                    DataLogState = stream.ReadObject(new Zenrovio.Hia.Audiology.Instrument.DataLogState());
                    break;
                case ModelStateField:
                    // Always read into a ModelStateForGPBSerialization, whatever type wrote the
                    // model state.
                    ModelState = stream.ReadObject(new ModelStateForGPBSerialization());
                    break;
                case DateTimeStringField:
                    DateTimeString = stream.ReadString();
                    break;
                case SelfDiagnosticsField:
                    SelfDiagnostics = stream.ReadBytes();
                    break;
                case MemorySerializedField:
                    // The array is sized from the stored count, and a negative count throws
                    // OverflowException. Exactly that many untagged bools are read next.
                    MemorySerialized = new bool[stream.ReadInt32()];
                    for (int i = 0; i < MemorySerialized.Length; i++)
                    {
                        MemorySerialized[i] = stream.ReadBool();
                    }
                    break;
                // An unknown field cannot be skipped by the stream, so it stops the read.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "An unknown field {0} was met while reading {1}.", fieldNumber, GetType()));
            }
        }

        /// <summary>
        /// No checks run after the read, so parts missing from the bytes keep the values the
        /// constructor gave them.
        /// </summary>
        public void EndDeserialize()
        {
        }

        #endregion
    }
}
