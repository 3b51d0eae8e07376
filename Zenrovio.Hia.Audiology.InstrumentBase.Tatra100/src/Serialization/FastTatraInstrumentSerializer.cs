using System.Globalization;
using System.Linq;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Serialization
{
    /// <summary>
    /// Collects one Tatra instrument into the fast (protocol buffer) form used for undo and cloning.
    /// Each Serialize method captures the same blocks as the XML serializer's section of that name,
    /// as parameter values; optional blocks are captured when the firmware holds them, and
    /// <see cref="FastTatraInstrumentDeserializer"/> restores whatever was captured.
    /// </summary>
    internal class FastTatraInstrumentSerializer : ITatraInstrumentSerializer
    {
        /// <summary>
        /// The blocks of memories 1 to 6, in memory order.
        /// </summary>
        internal static readonly MemoryTypeID[] MemoryBlocks =
        {
            MemoryTypeID.MemBlock1ID,
            MemoryTypeID.MemBlock2ID,
            MemoryTypeID.MemBlock3ID,
            MemoryTypeID.MemBlock4ID,
            MemoryTypeID.MemBlock5ID,
            MemoryTypeID.MemBlock6ID
        };

        /// <summary>
        /// The serialization block that says whether memory 1 to 6 may be serialized yet.
        /// </summary>
        internal static readonly SerializationMemoryBlock[] SerializationMemoryBlocks =
        {
            SerializationMemoryBlock.Memory1,
            SerializationMemoryBlock.Memory2,
            SerializationMemoryBlock.Memory3,
            SerializationMemoryBlock.Memory4,
            SerializationMemoryBlock.Memory5,
            SerializationMemoryBlock.Memory6
        };

        /// <summary>
        /// The accessory blocks of the XML form's Bluetooth accessory sections.
        /// </summary>
        internal static readonly MemoryTypeID[] BluetoothAccessoryBlocks =
        {
            MemoryTypeID.BluetoothDeviceRegistryTable_ADAPTIVE_CONTROL,
            MemoryTypeID.BluetoothDeviceRegistryTable_VOLUME_CONTROL,
            MemoryTypeID.BluetoothDeviceRegistryTable_ADAPTIVE_DEVICE,
            MemoryTypeID.BluetoothDeviceRegistryTable_Q_LINK,
            MemoryTypeID.BluetoothDeviceRegistryTable_EXT_CONTROL
        };

        /// <summary>
        /// The streaming blocks of the XML form's per-input-type stream settings sections.
        /// </summary>
        internal static readonly MemoryTypeID[] StreamSettingsPerInputTypeBlocks =
        {
            MemoryTypeID.AsbSettingsForPhone,
            MemoryTypeID.AsbSettingsForTablet,
            MemoryTypeID.AsbSettingsForTVCore,
            MemoryTypeID.AsbSettingsForTVNear,
            MemoryTypeID.ControlAudioSettingsCore,
            MemoryTypeID.ControlAudioSettingsIr,
            MemoryTypeID.ControlAudioSettingsNear,
            MemoryTypeID.ControlAudioSettingsRC,
            MemoryTypeID.SettingsAudioCore,
            MemoryTypeID.SettingsAudioIr,
            MemoryTypeID.SettingsAudioNear,
            MemoryTypeID.SettingsAudioRC,
            MemoryTypeID.ControlAudioSettingsNFMI,
            MemoryTypeID.AsbSettingsForNFMI,
            MemoryTypeID.SettingsAudioNFMI,
            MemoryTypeID.AsbSettingsFallbackNFMI
        };

        private readonly TatraInstrument m_tatraInstrument;
        private readonly EngineeringInstrument m_engineeringInstrument;
        private readonly SerializationType m_serializationType;
        private readonly SerializationHelper _serializationHelper;
        private readonly FastTatraSerializedData m_data;

        public FastTatraInstrumentSerializer(TatraInstrument tatraInstrument, SerializationType serializationType)
        {
            m_tatraInstrument = tatraInstrument;
            m_engineeringInstrument = tatraInstrument.EngineeringInstrument;
            m_serializationType = serializationType;
            _serializationHelper = tatraInstrument.SerializationHelperForFastSerialization;
            m_data = new FastTatraSerializedData();
            // No memory counts as serialized until its section is written.
            m_data.MemorySerialized = new bool[MemoryBlocks.Length];
        }

        /// <summary>
        /// The sections written so far, as the bytes of a <see cref="SerializedInstrumentContainer"/>.
        /// </summary>
        public byte[] SerializePopulatedData()
        {
            return m_data.ToSerializedInstrumentContainer();
        }

        private bool ForUndo
        {
            get { return m_serializationType == SerializationType.Undo; }
        }

        private void SerializeBlock(MemoryTypeID memType)
        {
            m_data.Engineering.CaptureBlock(m_engineeringInstrument, memType, ForUndo);
        }

        private void SerializeMemory(int memoryIndex)
        {
            SerializeBlock(MemoryBlocks[memoryIndex]);
            m_data.MemorySerialized[memoryIndex] = true;
        }

        public void SerializeInstrumentBuilderInputs()
        {
            m_data.ProductFamilyId = m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
        }

        public void SerializeAudiologyIdentity()
        {
            m_data.AudiologyIdentity = (byte[])m_tatraInstrument.IdentityMDA.GetBuffer().Clone();
        }

        public void SerializeFirmwareConfig()
        {
            m_data.Engineering.FirmwareConfig = m_tatraInstrument.FirmwareConfig.Serialize();
        }

        public void SerializeFirmwareVersion()
        {
            SerializeBlock(MemoryTypeID.AlgorithmVerID);
        }

        public void SerializeFirmwareFeatureVersions()
        {
            SerializeBlock(MemoryTypeID.FirmwareFeatureVersionID);
        }

        /// <summary>
        /// The buffer is the same for undo and for saving; reading it back for undo is what differs.
        /// </summary>
        public void SerializeFittingMda(bool serializeForUndo)
        {
            m_data.FittingMda = (byte[])m_tatraInstrument.FittingMDA.GetBuffer().Clone();
        }

        public void SerializeMicAndRecvrCalibExtensionData()
        {
            SerializeBlock(MemoryTypeID.MicAndRecvrCalibExtensionDataID);
        }

        public void SerializeSurfWirelessConfiguration()
        {
            SerializeBlock(MemoryTypeID.WirelessSyncConfiguration);
        }

        public void SerializeReceiverLinearity()
        {
            SerializeBlock(MemoryTypeID.ReceiverLinID);
        }

        public void SerializeMemory1()
        {
            SerializeMemory(0);
        }

        public void SerializeMemory2()
        {
            SerializeMemory(1);
        }

        public void SerializeMemory3()
        {
            SerializeMemory(2);
        }

        public void SerializeMemory4()
        {
            SerializeMemory(3);
        }

        public void SerializeMemory5()
        {
            SerializeMemory(4);
        }

        public void SerializeMemory6()
        {
            SerializeMemory(5);
        }

        public void SerializeSelfLearningStates()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                // Each state carries its own memory index, so memories without self-learning are
                // simply absent.
                m_data.SelfLearningStates = m_tatraInstrument.GetAllMemories()
                    .Where(memory => memory.SelfLearning != null)
                    .Select(memory => (IGpbSerializable)memory.SelfLearning)
                    .ToList();
            }
        }

        public void SerializeGlobalParameters_Digital()
        {
            SerializeBlock(MemoryTypeID.GlobalParams);
        }

        /// <summary>
        /// The acoustic form is a second view of the digital global block, which the digital
        /// section already carries; nothing more is captured.
        /// </summary>
        public void SerializeGlobalParameters_Acoustic()
        {
        }

        public void SerializeEngineeringIdentity()
        {
            IEngineeringIdentityMda identity = m_engineeringInstrument.EngineeringInstrumentIdentity;
            if (identity != null)
            {
                m_data.Engineering.EngineeringIdentity = (byte[])identity.GetBuffer().Clone();
            }
        }

        public void SerializeLinkedMemories()
        {
            m_data.LinkedMemories = m_tatraInstrument.Memories.LinkedMemories.GetStateForFastSerialization();
        }

        public void SerializeDataLog()
        {
            IDataLog dataLog = m_tatraInstrument.GetDataLog();
            if (dataLog != null)
            {
                m_data.DataLogState = dataLog.GetStateData();
            }
        }

        public void SerializeModel(bool serializeForUndo)
        {
            m_data.ModelState = new ModelStateForGPBSerialization(m_tatraInstrument, serializeForUndo);
        }

        /// <summary>
        /// Written in the round-trip form, which keeps the kind (local or UTC) of the date.
        /// </summary>
        public void SerializeReminderInterval()
        {
            m_data.DateTimeString = m_tatraInstrument.ReminderDateInterval.ToString("o", CultureInfo.InvariantCulture);
        }

        public void SerializeSelfDiagnostics()
        {
            ISelfDiagnostics selfDiagnostics = m_tatraInstrument.SelfDiagnostics;
            if (selfDiagnostics != null)
            {
                m_data.SelfDiagnostics = GpbSerializer.Serialize(selfDiagnostics);
            }
        }

        /// <summary>
        /// Both wireless-information blocks and the CM3 block that says which one is active: the
        /// blocks the deserializer restores. The XML form's other wireless blocks are not read back
        /// by either form, so they are not captured.
        /// </summary>
        public void SerializeBluetoothBlocks()
        {
            SerializeBlock(_serializationHelper.GetCM3Block());
            SerializeBlock(_serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(1));
            SerializeBlock(_serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(2));
        }

        public void SerializeAutoAcclimatizationLog()
        {
            SerializeBlock(MemoryTypeID.AutoAcclimatizationLogID);
        }

        public void SerializeOCLMaxThreshold()
        {
            SerializeBlock(MemoryTypeID.MaxOclThresholdID);
        }

        public void SerializeIndicatorBlocks()
        {
            foreach (MemoryTypeID indicatorBlock in CommonAdjustmentFunctions.Tesla.GetGen3IndicatorBlocks())
            {
                SerializeBlock(indicatorBlock);
            }
        }

        public void SerializeBluetoothAccessoryBlocks()
        {
            foreach (MemoryTypeID accessoryBlock in BluetoothAccessoryBlocks)
            {
                SerializeBlock(accessoryBlock);
            }
        }

        public void SerializeStreamSettingsPerInputTypeBlocks()
        {
            foreach (MemoryTypeID streamingBlock in StreamSettingsPerInputTypeBlocks)
            {
                SerializeBlock(streamingBlock);
            }
        }

        public void SerializePairedDeviceTypes()
        {
            SerializeBlock(MemoryTypeID.PairedDeviceTypes);
        }

        public void SerializeIMUBlocks()
        {
            SerializeBlock(MemoryTypeID.IMU_CONFIGURATION);
            SerializeBlock(MemoryTypeID.ASBSettingsDoubleTap);
        }

        public void SerializeFallEmergencyBlocks()
        {
            SerializeBlock(MemoryTypeID.FALL_EMERGENCY);
        }

        /// <summary>
        /// The cloud blocks belong to the XML form sent to the cloud; undo and cloning do not need
        /// them.
        /// </summary>
        public void SerializeBlocksForCloud()
        {
        }

        public void SerializeNFMIPairedDeviceBlocks()
        {
            SerializeBlock(MemoryTypeID.NFMIPairedDeviceConfiguration);
        }

        public void SerializeAutoSleepWakeBlocks()
        {
            SerializeBlock(MemoryTypeID.IMUSleepWakeConfiguration);
        }

        public void SerializeODATScenarioBlocks()
        {
            foreach (MemoryTypeID scenarioBlock in CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
            {
                SerializeBlock(scenarioBlock);
            }
        }

        public void SerializeCustomTinnitusDataBlocks()
        {
            SerializeBlock(MemoryTypeID.TinnitusCustomData);
        }

        public void SerializeContextualUIDataBlocks()
        {
            foreach (MemoryTypeID contextualUIBlock in CommonAdjustmentFunctions.GetContextualUIBlocks())
            {
                SerializeBlock(contextualUIBlock);
            }
        }
    }
}
