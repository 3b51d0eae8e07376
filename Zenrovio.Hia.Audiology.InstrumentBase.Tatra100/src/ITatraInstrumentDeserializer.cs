/*
 * Only DeserializeIdentityMDA returns a value, the identity it read, and every other member
 * returns nothing. The reader's sections differ from ITatraInstrumentSerializer's. For example, it
 * has DeserializeReminderDate where the writer has SerializeReminderInterval, and it has nothing
 * matching SerializeInstrumentBuilderInputs or SerializeFirmwareConfig.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Reads the sections of a serialized Tatra instrument back into the instrument, one call per section.
    /// </summary>
    internal interface ITatraInstrumentDeserializer
    {
        /// <summary>
        /// Takes no undo flag, unlike SerializeFittingMda and SerializeModel on the writer side.
        /// </summary>
        void DeserializeFittingMDA();
        IAudiologyIdentityMdaV1 DeserializeIdentityMDA();
        void DeserializeFirmwareVersion();
        void DeserializeMicAndRecvrCalibExtensionData();
        void DeserializeFirmwareFeatureVersions();
        void DeserializeSurfWirelessConfiguration();
        void DeserializeBluetoothMemoryBlocks();
        void DeserializeReceiverLinearity();
        void DeserializeGlobalParameters_Digital();
        /// <summary>
        /// Each of the six memories has its own call, matching SerializeMemory1 to
        /// SerializeMemory6.
        /// </summary>
        void DeserializeMemory1();
        void DeserializeMemory2();
        void DeserializeMemory3();
        void DeserializeMemory4();
        void DeserializeMemory5();
        void DeserializeMemory6();
        void DeserializeSelfLearningStates();
        void DeserializeEngineeringIdentity();
        void DeserializeDataLog();
        void DeserializeSelfDiagnostics();
        void DeserializeModel();
        void DeserializeReminderDate();
        void DeserializeAutoAcclimatizationLog();
        void DeserializeOCLMaxThreshold();
        void DeserializeIndicatorBlocks();
        void DeserializeBluetoothAccessoryMemoryBlocks();
        void DeserializePairedDeviceTypes();
        void DeserializeIMUBlocks();
        void DeserializeFallEmergencyBlocks();
        void DeserializeNFMIPairedDeviceBlocks();
        void DeserializeAutoSleepWakeBlocks();
        void DeserializeStreamSettingsPerInputTypeBlocks();
        void DeserializeODATScenarioBlocks();
        void DeserializeCustomTinnitusDataBlocks();
        void DeserializeContextualUIBlocks();
        void DeserializeLinkedMemories();
    }
}
