/*
 * Restores a Tatra instrument and its engineering instrument from fast-serialized data, one
 * section per call. Every constructor ends with one FastTatraSerializedData in m_data, which all
 * other members read or change. Most Deserialize methods hand a memory type to RestoreBlock, which
 * passes it to the engineering part of m_data. The Bluetooth, self-learning and reminder sections
 * decide block by block or value by value what to write. For undo, ReplaceMemorysOrModelIfValid
 * changes m_data itself, so a later Reserialize writes the filled-in data, while the container
 * properties read and write m_data directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Framework.IO;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Serialization
{
    /// <summary>
    /// Reads the fast (protocol buffer) form that <see cref="FastTatraInstrumentSerializer"/> writes
    /// back into a Tatra instrument, one section per call; a section the data does not hold leaves
    /// the instrument's values as they are. It also holds that data as an
    /// <see cref="IContainerForFastSerialization"/>, can fill in the memories and model an undo
    /// snapshot could not take yet, and write the data out again.
    /// </summary>
    internal class FastTatraInstrumentDeserializer : ITatraInstrumentDeserializer, IContainerForFastSerialization
    {
        private readonly TatraInstrument m_tatraInstrument;
        /// <summary>
        /// Taken once in the constructor; every block restore and every CM3 wireless write goes to
        /// this instance.
        /// </summary>
        private readonly Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument m_engineeringInstrument;
        private readonly SerializationHelper _serializationHelper;
        private readonly SerializationType m_serializationType;
        /// <summary>
        /// May be the same object a caller or another deserializer holds, so changes made here show
        /// up there too.
        /// </summary>
        private readonly FastTatraSerializedData m_data;

        /// <summary>
        /// Reads the bytes of a <see cref="SerializedInstrumentContainer"/> that
        /// <see cref="FastTatraInstrumentSerializer.SerializePopulatedData"/> produced.
        /// </summary>
        public FastTatraInstrumentDeserializer(TatraInstrument tatraInstrument, SerializationHelper serializationHelper,
            byte[] serializedData, SerializationType serializationType)
            : this(tatraInstrument, serializationHelper, FastTatraSerializedData.FromSerializedInstrumentContainer(serializedData), serializationType)
        {
        }

        /// <summary>
        /// Accepts any container; AsSerializedData decides whether its data is shared or rebuilt.
        /// </summary>
        public FastTatraInstrumentDeserializer(TatraInstrument tatraInstrument, SerializationHelper serializationHelper,
            IContainerForFastSerialization serializedData, SerializationType serializationType)
            : this(tatraInstrument, serializationHelper, AsSerializedData(serializedData), serializationType)
        {
        }

        /// <summary>
        /// Both public constructors end here; nothing is read from the data until a Deserialize
        /// method runs.
        /// </summary>
        private FastTatraInstrumentDeserializer(TatraInstrument tatraInstrument, SerializationHelper serializationHelper,
            FastTatraSerializedData serializedData, SerializationType serializationType)
        {
            m_tatraInstrument = tatraInstrument;
            m_engineeringInstrument = tatraInstrument.EngineeringInstrument;
            _serializationHelper = serializationHelper;
            m_serializationType = serializationType;
            m_data = serializedData;
        }

        /// <summary>
        /// Another container's parts are copied (its engineering bytes read), so this data can be
        /// changed and written out without touching that container.
        /// </summary>
        private static FastTatraSerializedData AsSerializedData(IContainerForFastSerialization container)
        {
            // A FastTatraSerializedData is used as it is, with no copy, so this deserializer and
            // its caller share one object.
            FastTatraSerializedData data = container as FastTatraSerializedData;
            if (data != null)
            {
                return data;
            }

            // Another deserializer shares its m_data, so calling ReplaceMemorysOrModelIfValid on
            // either changes what both reserialize.
            FastTatraInstrumentDeserializer deserializer = container as FastTatraInstrumentDeserializer;
            if (deserializer != null)
            {
                return deserializer.m_data;
            }

            // Any other container is rebuilt property by property; a null self-learning list
            // becomes an empty one.
            return new FastTatraSerializedData
            {
                ProductFamilyId = container.ProductFamilyId,
                EngineeringInstrument = container.EngineeringInstrument,
                FittingMda = container.FittingMda,
                AudiologyIdentity = container.AudiologyIdentity,
                SelfLearningStates = container.SelfLearningStates ?? new List<IGpbSerializable>(),
                LinkedMemories = container.LinkedMemories,
                DataLogState = container.DataLogState,
                ModelState = container.ModelState,
                REUGForAutoREM = container.REUGForAutoREM,
                DateTimeString = container.DateTimeString,
                SelfDiagnostics = container.SelfDiagnostics,
                MemorySerialized = container.MemorySerialized
            };
        }

        /// <summary>
        /// True only for SerializationType.Undo; it is passed to CaptureBlock when a memory is
        /// filled in after the snapshot.
        /// </summary>
        private bool ForUndo
        {
            get { return m_serializationType == SerializationType.Undo; }
        }

        /// <summary>
        /// Every fixed-block section goes through here; what is written when the data lacks the
        /// block is up to the engineering part of m_data.
        /// </summary>
        private void RestoreBlock(MemoryTypeID memType)
        {
            m_data.Engineering.RestoreBlock(m_engineeringInstrument, memType);
        }

        #region Undo support

        /// <summary>
        /// A memory whose block could not be serialized when the snapshot was taken is taken from
        /// the instrument now, once its block is valid; likewise the model, when its real-ear part
        /// was not ready then and is now.
        /// </summary>
        public void ReplaceMemorysOrModelIfValid()
        {
            // A container may hold no flags or fewer than six. Example: null becomes an empty
            // array and is resized to six entries, all false, so every memory whose block is now
            // valid is captured.
            bool[] memorySerialized = m_data.MemorySerialized ?? new bool[0];
            if (memorySerialized.Length < FastTatraInstrumentSerializer.MemoryBlocks.Length)
            {
                Array.Resize(ref memorySerialized, FastTatraInstrumentSerializer.MemoryBlocks.Length);
            }

            // Indexes MemoryBlocks and SerializationMemoryBlocks together, so both arrays must
            // keep the same memory order and length.
            for (int memoryIndex = 0; memoryIndex < FastTatraInstrumentSerializer.MemoryBlocks.Length; memoryIndex++)
            {
                // A memory already captured keeps its snapshot values; only one still unflagged
                // and now valid is read from the instrument.
                if (!memorySerialized[memoryIndex] && m_tatraInstrument.IsMemoryBlockValidToSerialize(FastTatraInstrumentSerializer.SerializationMemoryBlocks[memoryIndex]))
                {
                    // Captures the instrument's current values into m_data, not into the
                    // instrument.
                    m_data.Engineering.CaptureBlock(m_engineeringInstrument, FastTatraInstrumentSerializer.MemoryBlocks[memoryIndex], ForUndo);
                    memorySerialized[memoryIndex] = true;
                }
            }
            // Stored back because Array.Resize and the null case give a new array, and Reserialize
            // must see the new flags.
            m_data.MemorySerialized = memorySerialized;

            // The model is replaced only when the saved state is a ModelStateForGPBSerialization
            // marked not ready, the definition supports advanced real-ear measurement, and that
            // block is now valid; any other or null state stays.
            ModelStateForGPBSerialization modelState = m_data.ModelState as ModelStateForGPBSerialization;
            if (modelState != null && !modelState.AREReadyToSerialize
                && m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement)
                && m_tatraInstrument.IsMemoryBlockValidToSerialize(SerializationMemoryBlock.RealEarMeasurement))
            {
                m_data.ModelState = new ModelStateForGPBSerialization(m_tatraInstrument, ForUndo);
            }
        }

        /// <summary>
        /// The data as it is now, as the bytes of a <see cref="SerializedInstrumentContainer"/>.
        /// </summary>
        public byte[] Reserialize()
        {
            // Includes whatever ReplaceMemorysOrModelIfValid has filled in, so that call must come
            // first when the fill-in is wanted.
            return m_data.ToSerializedInstrumentContainer();
        }

        #endregion

        #region ITatraInstrumentDeserializer Members

        public void DeserializeFittingMDA()
        {
            if (m_data.FittingMda != null)
            {
                // The buffer is cloned, so the instrument never holds the array in m_data and the
                // same data can be read again.
                m_tatraInstrument.FittingMDA.DeserializeIntoForUndo((byte[])m_data.FittingMda.Clone());
                // Syncs the vent and acoustic plumbing item without level updates, as the XML form does.
                m_tatraInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);
            }
        }

        /// <summary>
        /// The saved identity on a buffer of its own; the instrument's own identity when none was saved.
        /// </summary>
        public IAudiologyIdentityMdaV1 DeserializeIdentityMDA()
        {
            // The `as` casts give null when the identity is not an IAudiologyIdentityMdaV1.
            if (m_data.AudiologyIdentity == null)
            {
                return m_tatraInstrument.IdentityMDA as IAudiologyIdentityMdaV1;
            }
            // Built on a clone, so the returned identity shares no buffer with m_data.
            return AudiologyIdentityMdaBase.CreateFromBuffer(new ByteBuffer((byte[])m_data.AudiologyIdentity.Clone())) as IAudiologyIdentityMdaV1;
        }

        public void DeserializeFirmwareVersion()
        {
            RestoreBlock(MemoryTypeID.AlgorithmVerID);
        }

        public void DeserializeMicAndRecvrCalibExtensionData()
        {
            RestoreBlock(MemoryTypeID.MicAndRecvrCalibExtensionDataID);
        }

        public void DeserializeFirmwareFeatureVersions()
        {
            RestoreBlock(MemoryTypeID.FirmwareFeatureVersionID);
        }

        public void DeserializeSurfWirelessConfiguration()
        {
            RestoreBlock(MemoryTypeID.WirelessSyncConfiguration);
        }

        /// <summary>
        /// As the XML form: the saved CM3 block is taken only when the helper says it is needed, and
        /// the saved wireless information goes into the block of the index now active. A saved
        /// index of 0 reads the first wireless-information block.
        /// </summary>
        public void DeserializeBluetoothMemoryBlocks()
        {
            // Wraps the saved blocks so the helper can read the saved CM3 index the same way it
            // reads the instrument's.
            TatraSerializationObject savedState = new TatraSerializationObject { DigitalParameterStates = m_data.Engineering.Blocks };

            if (_serializationHelper.IsDeserializationOfActiveCM3MemoryIndexNeeded(savedState, m_engineeringInstrument))
            {
                RestoreBlock(_serializationHelper.GetCM3Block());
            }

            // Example: saved index 2, device index 1 gives different saved and device blocks, so
            // the values of the block for index 2 go into the block for index 1; saved 1 and
            // device 1 give source and target both the block for index 1.
            double savedIndex = _serializationHelper.GetActiveCM3MemoryIndexFromInstrument(savedState);
            // Read after the CM3 block may have been restored.
            double deviceIndex = _serializationHelper.GetActiveCM3MemoryIndexFromInstrument(m_engineeringInstrument);
            MemoryTypeID savedBlock = _serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(savedIndex);
            MemoryTypeID deviceBlock = _serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(deviceIndex);
            MemoryTypeID sourceBlock = _serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(savedIndex == 0 ? 1 : savedIndex);
            MemoryTypeID targetBlock = savedBlock == deviceBlock ? sourceBlock : deviceBlock;

            TatraSerializationObject.ParameterState[] states;
            // Nothing is written when the target is Invalid or the saved data lacks the source
            // block. Values are set one parameter at a time, since the target can differ from the
            // block they were saved from.
            if (targetBlock != MemoryTypeID.Invalid && m_data.Engineering.Blocks.TryGetValue(sourceBlock, out states))
            {
                foreach (TatraSerializationObject.ParameterState state in states)
                {
                    m_engineeringInstrument.SetParamValue(targetBlock, state.ParamID, state.Channel, state.Value);
                }
            }
        }

        public void DeserializeReceiverLinearity()
        {
            RestoreBlock(MemoryTypeID.ReceiverLinID);
        }

        public void DeserializeGlobalParameters_Digital()
        {
            RestoreBlock(MemoryTypeID.GlobalParams);
        }

        public void DeserializeMemory1()
        {
            RestoreBlock(FastTatraInstrumentSerializer.MemoryBlocks[0]);
        }

        public void DeserializeMemory2()
        {
            RestoreBlock(FastTatraInstrumentSerializer.MemoryBlocks[1]);
        }

        public void DeserializeMemory3()
        {
            RestoreBlock(FastTatraInstrumentSerializer.MemoryBlocks[2]);
        }

        public void DeserializeMemory4()
        {
            RestoreBlock(FastTatraInstrumentSerializer.MemoryBlocks[3]);
        }

        public void DeserializeMemory5()
        {
            RestoreBlock(FastTatraInstrumentSerializer.MemoryBlocks[4]);
        }

        public void DeserializeMemory6()
        {
            RestoreBlock(FastTatraInstrumentSerializer.MemoryBlocks[5]);
        }

        /// <summary>
        /// Each state goes to the memory its index names; a memory without self-learning gets one first.
        /// </summary>
        public void DeserializeSelfLearningStates()
        {
            // With no saved states, or a definition without self-learning, no memory is touched.
            if (m_data.SelfLearningStates != null && m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                // Each saved element must implement ISelfLearning, or the foreach cast throws
                // InvalidCastException.
                foreach (ISelfLearning state in m_data.SelfLearningStates)
                {
                    // The memory is chosen by the index saved in the state, not by the state's
                    // position in the list.
                    IMemory memory = m_tatraInstrument.GetMemory(state.MemoryIndex);
                    if (memory.SelfLearning == null)
                    {
                        // Created before the state is read into it, so a memory that had no
                        // self-learning when restored still receives its saved state.
                        memory.SelfLearning = new SelfLearningBase(m_tatraInstrument, state.MemoryIndex);
                    }
                    memory.SelfLearning.DeserializeStateData(state);
                }
            }
        }

        public void DeserializeEngineeringIdentity()
        {
            // The saved buffer is passed without a clone here, unlike the fitting and identity
            // sections.
            m_engineeringInstrument.SetEngineeringInstrumentIdentityFromDeserializedBuffer(m_data.Engineering.EngineeringIdentity);
        }

        public void DeserializeDataLog()
        {
            // Applied only when the saved state is the audiology DataLogState type and the
            // instrument has a data log; otherwise the log is left alone.
            Zenrovio.Hia.Audiology.Instrument.DataLogState dataLogState = m_data.DataLogState as Zenrovio.Hia.Audiology.Instrument.DataLogState;
            IDataLog dataLog = m_tatraInstrument.GetDataLog();
            if (dataLogState != null && dataLog != null)
            {
                dataLog.SetStateData(dataLogState);
            }
        }

        public void DeserializeSelfDiagnostics()
        {
            ISelfDiagnostics selfDiagnostics = m_tatraInstrument.SelfDiagnostics;
            if (m_data.SelfDiagnostics != null && selfDiagnostics != null)
            {
                // Reads into the existing self-diagnostics object rather than replacing it.
                GpbSerializer.Deserialize(m_data.SelfDiagnostics, selfDiagnostics);
            }
        }

        public void DeserializeModel()
        {
            if (m_data.ModelState != null)
            {
                // Called only when a model state was saved; a null state leaves the model as it
                // is.
                m_tatraInstrument.Model.DeserializeInto(m_data.ModelState);
            }
        }

        /// <summary>
        /// A date that cannot be read clears the reminder, as in the XML form.
        /// </summary>
        public void DeserializeReminderDate()
        {
            // A null or empty string leaves the reminder date untouched; only a non-empty string
            // that cannot be read clears it.
            if (!string.IsNullOrEmpty(m_data.DateTimeString))
            {
                DateTime reminderDate;
                // Invariant culture with RoundtripKind reads the "o" form the serializer writes
                // and keeps its kind, so a string ending in Z comes back as UTC.
                if (!DateTime.TryParse(m_data.DateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out reminderDate))
                {
                    reminderDate = DateTime.MinValue;
                }
                m_tatraInstrument.SetReminderDate(reminderDate);
            }
        }

        public void DeserializeAutoAcclimatizationLog()
        {
            RestoreBlock(MemoryTypeID.AutoAcclimatizationLogID);
        }

        public void DeserializeOCLMaxThreshold()
        {
            RestoreBlock(MemoryTypeID.MaxOclThresholdID);
        }

        public void DeserializeIndicatorBlocks()
        {
            // Uses the same block list as SerializeIndicatorBlocks, so both sides handle the same
            // blocks.
            foreach (MemoryTypeID indicatorBlock in CommonAdjustmentFunctions.Tesla.GetGen3IndicatorBlocks())
            {
                RestoreBlock(indicatorBlock);
            }
        }

        public void DeserializeBluetoothAccessoryMemoryBlocks()
        {
            // Shares the array with the serializer, so a block added there is restored here too.
            foreach (MemoryTypeID accessoryBlock in FastTatraInstrumentSerializer.BluetoothAccessoryBlocks)
            {
                RestoreBlock(accessoryBlock);
            }
        }

        public void DeserializePairedDeviceTypes()
        {
            RestoreBlock(MemoryTypeID.PairedDeviceTypes);
        }

        public void DeserializeIMUBlocks()
        {
            RestoreBlock(MemoryTypeID.IMU_CONFIGURATION);
            RestoreBlock(MemoryTypeID.ASBSettingsDoubleTap);
        }

        public void DeserializeFallEmergencyBlocks()
        {
            RestoreBlock(MemoryTypeID.FALL_EMERGENCY);
        }

        public void DeserializeNFMIPairedDeviceBlocks()
        {
            RestoreBlock(MemoryTypeID.NFMIPairedDeviceConfiguration);
        }

        public void DeserializeAutoSleepWakeBlocks()
        {
            RestoreBlock(MemoryTypeID.IMUSleepWakeConfiguration);
        }

        public void DeserializeStreamSettingsPerInputTypeBlocks()
        {
            // The same list the serializer captures; the order of restores follows the array.
            foreach (MemoryTypeID streamingBlock in FastTatraInstrumentSerializer.StreamSettingsPerInputTypeBlocks)
            {
                RestoreBlock(streamingBlock);
            }
        }

        public void DeserializeODATScenarioBlocks()
        {
            // The blocks depend on the product family of the instrument's definition at the time
            // of this call.
            foreach (MemoryTypeID scenarioBlock in CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
            {
                RestoreBlock(scenarioBlock);
            }
        }

        public void DeserializeCustomTinnitusDataBlocks()
        {
            RestoreBlock(MemoryTypeID.TinnitusCustomData);
        }

        public void DeserializeContextualUIBlocks()
        {
            foreach (MemoryTypeID contextualUIBlock in CommonAdjustmentFunctions.GetContextualUIBlocks())
            {
                RestoreBlock(contextualUIBlock);
            }
        }

        public void DeserializeLinkedMemories()
        {
            if (m_data.LinkedMemories != null)
            {
                // A null list leaves the links as they are.
                m_tatraInstrument.Memories.LinkedMemories.SetStateFromFastSerialization(m_data.LinkedMemories);
            }
        }

        #endregion

        #region IContainerForFastSerialization Members

        /// <summary>
        /// Every container property reads or writes m_data directly, so a value set here changes
        /// what later Deserialize calls and Reserialize use.
        /// </summary>
        public int ProductFamilyId
        {
            get { return m_data.ProductFamilyId; }
            set { m_data.ProductFamilyId = value; }
        }

        public byte[] EngineeringInstrument
        {
            get { return m_data.EngineeringInstrument; }
            set { m_data.EngineeringInstrument = value; }
        }

        public byte[] FittingMda
        {
            get { return m_data.FittingMda; }
            set { m_data.FittingMda = value; }
        }

        public byte[] AudiologyIdentity
        {
            get { return m_data.AudiologyIdentity; }
            set { m_data.AudiologyIdentity = value; }
        }

        public List<IGpbSerializable> SelfLearningStates
        {
            get { return m_data.SelfLearningStates; }
            set { m_data.SelfLearningStates = value; }
        }

        public List<int> LinkedMemories
        {
            get { return m_data.LinkedMemories; }
            set { m_data.LinkedMemories = value; }
        }

        public IGpbSerializable DataLogState
        {
            get { return m_data.DataLogState; }
            set { m_data.DataLogState = value; }
        }

        public IGpbSerializable ModelState
        {
            get { return m_data.ModelState; }
            set { m_data.ModelState = value; }
        }

        public IGpbSerializable REUGForAutoREM
        {
            get { return m_data.REUGForAutoREM; }
            set { m_data.REUGForAutoREM = value; }
        }

        public string DateTimeString
        {
            get { return m_data.DateTimeString; }
            set { m_data.DateTimeString = value; }
        }

        public byte[] SelfDiagnostics
        {
            get { return m_data.SelfDiagnostics; }
            set { m_data.SelfDiagnostics = value; }
        }

        /// <summary>
        /// One flag per memory, in MemoryBlocks order; ReplaceMemorysOrModelIfValid may lengthen
        /// and replace this array.
        /// </summary>
        public bool[] MemorySerialized
        {
            get { return m_data.MemorySerialized; }
            set { m_data.MemorySerialized = value; }
        }

        #endregion
    }
}
