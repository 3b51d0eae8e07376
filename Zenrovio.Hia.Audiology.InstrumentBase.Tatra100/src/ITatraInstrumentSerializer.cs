/*
 * A caller drives one serializer through whichever sections it needs. Nothing in the contract
 * fixes their order or says which sections must be written.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Writes the sections of a Tatra instrument, one call per section, into the serializer's own form
    /// (XML, protocol buffers or an in-memory snapshot).
    /// </summary>
    internal interface ITatraInstrumentSerializer
    {
        void SerializeInstrumentBuilderInputs();
        void SerializeAudiologyIdentity();
        void SerializeFirmwareConfig();
        void SerializeFirmwareVersion();
        void SerializeFirmwareFeatureVersions();
        /// <summary>
        /// Only this member and SerializeModel take a serializeForUndo flag, so every other section
        /// is written the same way for undo and for storage.
        /// </summary>
        void SerializeFittingMda(bool serializeForUndo);
        void SerializeMicAndRecvrCalibExtensionData();
        void SerializeSurfWirelessConfiguration();
        void SerializeReceiverLinearity();
        void SerializeMemory1();
        void SerializeMemory2();
        void SerializeMemory3();
        void SerializeMemory4();
        void SerializeMemory5();
        void SerializeMemory6();
        void SerializeSelfLearningStates();
        void SerializeGlobalParameters_Digital();
        /// <summary>
        /// Has no reading counterpart, since ITatraInstrumentDeserializer reads only the digital
        /// global parameters.
        /// </summary>
        void SerializeGlobalParameters_Acoustic();
        void SerializeEngineeringIdentity();
        void SerializeLinkedMemories();
        void SerializeDataLog();
        void SerializeModel(bool serializeForUndo);
        /// <summary>
        /// Writes the reminder interval, while the reader has DeserializeReminderDate.
        /// </summary>
        void SerializeReminderInterval();
        void SerializeSelfDiagnostics();
        void SerializeBluetoothBlocks();
        void SerializeAutoAcclimatizationLog();
        void SerializeOCLMaxThreshold();
        void SerializeIndicatorBlocks();
        void SerializeBluetoothAccessoryBlocks();
        void SerializeStreamSettingsPerInputTypeBlocks();
        void SerializePairedDeviceTypes();
        void SerializeIMUBlocks();
        void SerializeFallEmergencyBlocks();
        /// <summary>
        /// No Deserialize member matches the cloud blocks.
        /// </summary>
        void SerializeBlocksForCloud();
        void SerializeNFMIPairedDeviceBlocks();
        void SerializeAutoSleepWakeBlocks();
        void SerializeODATScenarioBlocks();
        void SerializeCustomTinnitusDataBlocks();
        void SerializeContextualUIDataBlocks();
    }
}
