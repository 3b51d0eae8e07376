/*
 * Gives the fast serializer the family's serialization helper and drives a serializer through all
 * of the instrument's sections in one fixed sequence. PopulateSerializer calls one section method
 * after another on the serializer it is given, and passes nothing back. Only the undo case changes
 * the calls made: it gates the six memory sections and passes its flag to two sections.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    public partial class TatraInstrument
    {
        /// <summary>
        /// The family's serialization helper, for the fast serializer, which the instrument does not
        /// hand one.
        /// </summary>
        internal SerializationHelper SerializationHelperForFastSerialization
        {
            // Each read calls GetSerializationHelper again; the property keeps no value of its
            // own.
            get { return GetSerializationHelper(); }
        }

        /// <summary>
        /// Has the serializer write every section of this instrument, in the order of the XML form.
        /// An undo snapshot leaves out a memory whose block cannot be serialized yet; reserializing
        /// the undo data adds it once it can be. The serializers themselves leave out the sections
        /// the instrument does not have.
        /// </summary>
        private void PopulateSerializer(ITatraInstrumentSerializer serializer, SerializationType serializationType)
        {
            // Any type other than Undo counts as a full write, so all six memory sections are then
            // written without checking their blocks.
            bool serializeForUndo = serializationType == SerializationType.Undo;

            serializer.SerializeInstrumentBuilderInputs();
            serializer.SerializeAudiologyIdentity();
            serializer.SerializeFirmwareConfig();
            serializer.SerializeFirmwareVersion();
            serializer.SerializeFirmwareFeatureVersions();
            // The fitting MDA and the model are the only sections told whether this is an undo
            // snapshot.
            serializer.SerializeFittingMda(serializeForUndo);
            serializer.SerializeMicAndRecvrCalibExtensionData();
            serializer.SerializeSurfWirelessConfiguration();
            serializer.SerializeReceiverLinearity();

            // Because of the short-circuit, IsMemoryBlockValidToSerialize is only asked during
            // undo. For example, with Undo and an invalid Memory1 block, SerializeMemory1 is
            // skipped, while Memory2 is still checked on its own.
            if (!serializeForUndo || IsMemoryBlockValidToSerialize(SerializationMemoryBlock.Memory1))
            {
                serializer.SerializeMemory1();
            }
            if (!serializeForUndo || IsMemoryBlockValidToSerialize(SerializationMemoryBlock.Memory2))
            {
                serializer.SerializeMemory2();
            }
            if (!serializeForUndo || IsMemoryBlockValidToSerialize(SerializationMemoryBlock.Memory3))
            {
                serializer.SerializeMemory3();
            }
            if (!serializeForUndo || IsMemoryBlockValidToSerialize(SerializationMemoryBlock.Memory4))
            {
                serializer.SerializeMemory4();
            }
            if (!serializeForUndo || IsMemoryBlockValidToSerialize(SerializationMemoryBlock.Memory5))
            {
                serializer.SerializeMemory5();
            }
            if (!serializeForUndo || IsMemoryBlockValidToSerialize(SerializationMemoryBlock.Memory6))
            {
                serializer.SerializeMemory6();
            }

            // The sections after the memories are called the same way for every serialization
            // type.
            serializer.SerializeSelfLearningStates();
            serializer.SerializeGlobalParameters_Digital();
            serializer.SerializeGlobalParameters_Acoustic();
            serializer.SerializeEngineeringIdentity();
            serializer.SerializeLinkedMemories();
            serializer.SerializeDataLog();
            serializer.SerializeModel(serializeForUndo);
            serializer.SerializeReminderInterval();
            serializer.SerializeSelfDiagnostics();
            serializer.SerializeBluetoothBlocks();
            serializer.SerializeAutoAcclimatizationLog();
            serializer.SerializeOCLMaxThreshold();
            serializer.SerializeIndicatorBlocks();
            serializer.SerializeBluetoothAccessoryBlocks();
            serializer.SerializeStreamSettingsPerInputTypeBlocks();
            serializer.SerializePairedDeviceTypes();
            serializer.SerializeIMUBlocks();
            serializer.SerializeFallEmergencyBlocks();
            serializer.SerializeBlocksForCloud();
            serializer.SerializeNFMIPairedDeviceBlocks();
            serializer.SerializeAutoSleepWakeBlocks();
            serializer.SerializeODATScenarioBlocks();
            serializer.SerializeCustomTinnitusDataBlocks();
            serializer.SerializeContextualUIDataBlocks();
        }
    }
}
