#region Usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.SynonymResolution;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Data;
#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// This is the base class for all HIA instruments.  HIA instruments share a common adapter to 
    /// allow different services to find common capabilities in this heterogeneous family of instruments.
    /// </summary>
    public abstract partial class HIAInstrument : AudiologyInstrumentBase
    {
        #region Variables

        private Zenrovio.Hia.Engineering.Instrument.HybridID _preCopyHybridID;
        private bool _preCopyHybridIDSet;
        private string _preCopySerializedFirmwareVersion;
        private bool? _AFIStateIsValid;
        private bool _demoUnitFlag;
        private int reminderDateIntervalAdjustementPosition;
        private int selfDiagnosticsEnableAdjustmentPosition;
        private IAcousticOption _originalAOV;
        /// <summary>
        /// The maximum allowed digital gain supported by this instrumentBase
        /// </summary>
        protected int m_maximumDigitalGain;

        /// <summary>
        /// The maximum number of crossover frequencies (minus baseline) supported by this instrumentBase.
        /// </summary>
        protected int m_maximumCrossoverFreqs;

        /// <summary>
        /// The engineering instrument that defines/queries the instrumentBase.
        /// </summary>
        protected EngineeringInstrument m_engineeringInstrument;

        private bool m_bPrivateFirmwareAccessEnabled = false;

        private bool _privateFirmwareLoaded;

        private SynonymLookup synonymLookup;

        /// <summary>
        /// Holds private tapering information not found in the firmware / fdsData hybrid format.
        /// </summary>
        protected HIATaperLookup m_taperLookup;

        protected HIAInstrumentBuilder m_instrumentBuilder;
        private bool? _supportsSpatialHearing;
        private double _referenceTestGain;
        private bool _fog50CalcInProgress;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the HIAInstrument class.
        /// </summary>
        /// <param name="definition">Audiology instrument definition of the instrument when constructed.</param>
        /// <remarks>
        /// Why isn't audiology instrument definition strongly typed?  Because it is made protected, thus the object must respond appropriately
        /// (must know what is allowed with HIA instruments).  Another way would be to make it public and create a strongly typed accessor.  Too much work, too little reward.
        /// </remarks>
        protected internal HIAInstrument(AudiologyInstrumentDefinition definition)
            : base(definition)
        {
            // All HIAInstruments get this set of common indicators available.
            m_indicatorMgr.InitializeCommonAdjustmentFunctions(CommonAdjustmentFunctions.UpdateStateofIndicators);
            if (this.Definition.SupportsAudiologyFeature(AudiologyFeature.AudiologyRemoteControlVolumeButton))
                this.InstrumentRemoteControlFeature = DefaultHIAInstrumentRemoteControlBehaviorForThisInstrument();
            else
                this.InstrumentRemoteControlFeature = IncapableInstrumentRemoteControlBehavior.Common;
            // Reserve gain follows volume control enable changes only while
            // _allowVolumeControlChangeHandling is true.
            if (VolumeControlManager != null)
                VolumeControlManager.IsAnyVolumeControlEnabledChanged += (s, e) => { if (_allowVolumeControlChangeHandling) CommonAdjustmentFunctions.AdjustReserveGainForVolumeControlChange(this); };
        }
        #endregion

        #region Public interface.

        public void RefreshSelfDiagnosticAdjustments(bool baselineCaptured)
        {
            // With no captured baseline, both self-check enables are forced to 0 before the
            // adjustment is disabled, so no stale enabled position stays behind.
            if (!baselineCaptured)
            {
                if (this.Adjustments["SelfDiagEnable"] != null)
                    ((IPositionAdjustment)this.Adjustments["SelfDiagEnable"]).Position = 0;
                if (this.Adjustments["E2ESelfCheckInitializationEnabled"] != null)
                    ((IPositionAdjustment)this.Adjustments["E2ESelfCheckInitializationEnabled"]).Position = 0;
            }
            // Because self diagnostics enable is an enabled/disabled type of adjustment, we need to use the "SetEnabled"
            //  method of syncronizing, which also updates the dependency caches.  
            if (this.Adjustments["SelfDiagEnable"] != null)
                ((HIAAdjustmentBase)this.Adjustments["SelfDiagEnable"]).SetEnabledInternal(baselineCaptured);
        }

        public void RefreshRemoteControlAdjustment()
        {

            if (this.Adjustments["RemoteControlEnabled"] != null)
                ((HIAAdjustmentBase)this.Adjustments["RemoteControlEnabled"]).SyncPositionWithParameters(false);

            //Refresh indicator valid based on RC on off
            CommonAdjustmentFunctions.CalculateAvailableIndicatorAndAlertState(this, true, new List<IndicatorID>() { IndicatorID.RemoteControlLEDIndicator, IndicatorID.VolumeControlMinLEDIndicator, IndicatorID.VolumeControlMaxLEDIndicator });
        }

        public void RefreshVolumeControlDirectionAdjustment()
        {
            string volumeControlDirectionAdj = "VolumeControlDirection";
            if (this.Adjustments[volumeControlDirectionAdj] != null)
                ((HIAAdjustmentBase)this.Adjustments[volumeControlDirectionAdj]).SyncPositionWithParameters(false);

        }
        public void RefreshVoiceNotificationAdjustments()
        {
            if (this.Adjustments["LowBatteryBeepTonesFrequency"] != null)
                ((HIAAdjustmentBase)this.Adjustments["LowBatteryBeepTonesFrequency"]).SyncPositionWithParameters(false);
            if (this.Adjustments["MemoryChangeBeepTonesFrequency"] != null)
                ((HIAAdjustmentBase)this.Adjustments["MemoryChangeBeepTonesFrequency"]).SyncPositionWithParameters(false);
            if (this.Adjustments["SelfDiagPassBeepToneFrequency"] != null)
                ((HIAAdjustmentBase)this.Adjustments["SelfDiagPassBeepToneFrequency"]).SyncPositionWithParameters(false);
            if (this.Adjustments["SelfDiagFailAndReminderBeepToneFrequency"] != null)
                ((HIAAdjustmentBase)this.Adjustments["SelfDiagFailAndReminderBeepToneFrequency"]).SyncPositionWithParameters(false);
            if (this.Adjustments["SelfDiagFailBeepToneFrequency"] != null)
                ((HIAAdjustmentBase)this.Adjustments["SelfDiagFailBeepToneFrequency"]).SyncPositionWithParameters(false);
        }

        /// <summary>
        /// refreshes the Memory based E2E adjs
        /// </summary>
        public void RefreshMemoryBasedE2E()
        {
            if (this.Adjustments["E2EDynamicDirectionalityEnabled"] != null)
                ((HIAAdjustmentBase)this.Adjustments["E2EDynamicDirectionalityEnabled"]).SyncPositionWithParameters(false);

            if (this.Adjustments["E2EMachineNoiseEnabled"] != null)
                ((HIAAdjustmentBase)this.Adjustments["E2EMachineNoiseEnabled"]).SyncPositionWithParameters(false);
            if (this.Adjustments["E2EWindNoiseManagementEnabled"] != null)
                ((HIAAdjustmentBase)this.Adjustments["E2EWindNoiseManagementEnabled"]).SyncPositionWithParameters(false);
        }
        /// <summary>
        /// Returns the name of the receiver.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string GetReceiverPartName()			// e.g., "DP-19"
        {
            if (null == m_engineeringInstrument)
            {
                return String.Empty;
            }

            Dictionary<string, string> dict = m_engineeringInstrument.Parts;
            // Returns empty when there is no parts table or no "Receiver" entry, so callers never
            // get null.
            if (null == dict || !dict.ContainsKey("Receiver"))
            {
                return String.Empty;
            }

            return m_engineeringInstrument.Parts["Receiver"];
        }

        internal void SetEngineeringInstrument(EngineeringInstrument engInst)
        {
            m_engineeringInstrument = engInst;
        }

        /// <summary>
        /// Sets the reminder date.
        /// </summary>
        public void SetReminderDate(DateTime reminderDate)
        {
            m_reminderDateInterval = reminderDate;
        }

        internal void SetModelAdaptor(HIAModelAdapter hiaModelAdapter)
        {
            this.Model.ModelAdapter = hiaModelAdapter;
        }

        internal void OnSetFittingMDA(IFittingMda fittingMDA)
        {
            SetFittingMDA(fittingMDA);
        }

        internal void OnSetIdentityMDA(IAudiologyIdentityMda identityMDA)
        {
            SetIdentityMDA(identityMDA);
        }

        internal void DeserializeSelfLearningWithNoMDAsInto(string dataWithNoAudMDAs)
        {
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                // The same serialized state is applied to every memory.
                foreach (IMemory memory in GetAllMemories())
                    memory.SelfLearning.DeserializeStateData(dataWithNoAudMDAs);
            }
        }

        internal void DeserializeSelfLearningWithNoMDAsInto(IContainerForFastSerialization dataWithNoAudMDAs)
        {
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                // Each saved state is applied to the memory named by its MemoryIndex. An index
                // with no matching memory is passed straight to GetMemory.
                foreach (ISelfLearning slState in dataWithNoAudMDAs.SelfLearningStates)
                {
                    IMemory memory = GetMemory(slState.MemoryIndex);
                    memory.SelfLearning.DeserializeStateData(slState);
                }
            }
        }
        public void DeserializeParametersIntoMemoryIndex(string xmlSerialization, int memoryIndex)
        {
            // The transaction wraps deserialization, the model-changed notification and adjustment
            // reflection, so the changes are grouped together.
            using (BeginAdjustmentChangeTransaction())
            {
                this.EngineeringInstrument.DeserializeParameters(xmlSerialization, false, null);
                ((HIAModelAdapter)this.Model.ModelAdapter).ManuallyFireModelChangedEvent(memoryIndex);
                // Adjustments are reflected from the parameters only after the engineering
                // parameters and the model have been updated for this memory index.
                HIAInstrumentBuilder.ReflectMemoryAdjustments(this.GetMemory(memoryIndex), false);
            }
        }

        /// <summary>
        /// Returns the Gain at Compression limit - default implementation returns the max channel gain of the first channel in the first memory in the list
        /// </summary>
        /// <returns></returns>
        public double GetGainAtCompressionThresholdLimit()
        {
            // This throws if there are no memories or channels, or if the first channel is not an
            // HIAChannel.
            return ((HIAChannel)Memories[0].Channels[0]).MaxChannelGain;
        }

        internal void DeserializeDataWithNoMDAsInto(string dataWithNoAudMDAs)
        {
            DeserializeDataWithNoMDAsInto(dataWithNoAudMDAs, false);
        }

        protected virtual void DeserializeDataWithNoMDAsInto(IContainerForFastSerialization serializedData, bool skipAidIsKingData)
        {

        }

        public virtual void DeserializeDataWithNoMDAsInto(IContainerForFastSerialization stateData)
        {
            //Deserialize the data log, if there is one
            DataLogState dataLogState = (DataLogState)stateData.DataLogState;
            IDataLog dataLog = GetDataLog();
            if (dataLog != null)
                dataLog.SetStateData(dataLogState);

            Model.DeserializeInto(stateData.ModelState);
        }
        internal void DeserializeCalReceiverLinearityData(string dataWithNoAudMDAs)
        {
            DeserializeCalReceiverLinearityData(dataWithNoAudMDAs, false);
        }

        internal void DeserializeCalReceiverLinearityData(IContainerForFastSerialization stateData)
        {
            DeserializeCalReceiverLinearityData(stateData, false);
        }

        // The fast container holds no receiver linearity section of its own; instruments whose
        // container carries the calibration blocks override this, as with DeserializeDataWithNoMDAsInto.
        protected virtual void DeserializeCalReceiverLinearityData(IContainerForFastSerialization serializedData, bool skipAidIsKingData)
        {

        }

        protected virtual void DeserializeDataWithNoMDAsInto(string dataWithNoAudMDAs, bool skipAidIsKingData)
        {


            //First we need to get the version of the serialization
            int versionNumberStartsHere = dataWithNoAudMDAs.IndexOf("[SerializedVersion]", StringComparison.InvariantCulture);
            // The version text is whatever lies between "[SerializedVersion]" and
            // "[SerializeReceiverLinearity]". If either marker is missing, the string stays empty
            // and the data is read as V1.
            int versionNumberEndsHere = dataWithNoAudMDAs.IndexOf("[SerializeReceiverLinearity]", StringComparison.InvariantCulture);
            string serializedVersionNumberString = string.Empty;
            if (versionNumberStartsHere != -1 && versionNumberEndsHere != -1)
                serializedVersionNumberString = dataWithNoAudMDAs.Substring(versionNumberStartsHere + "[SerializedVersion]".Length, versionNumberEndsHere - (versionNumberStartsHere + "[SerializedVersion]".Length));
            // Both "" and "1" take the V1 path. Any other text must parse as an integer, or
            // Convert.ToInt32 throws a FormatException. For example, "2" goes to the V2-and-later
            // reader with version 2.
            switch (serializedVersionNumberString)
            {
                case "":
                case "1":
                    DeserializeDataWithNoMDAsIntoV1(dataWithNoAudMDAs);
                    break;
                default:
                    DeserializeDataWithNoMDAsIntoV2AndLater(dataWithNoAudMDAs, Convert.ToInt32(serializedVersionNumberString, CultureInfo.InvariantCulture), skipAidIsKingData);
                    break;
            }
        }

        protected virtual void DeserializeCalReceiverLinearityData(string dataWithNoAudMDAs, bool skipAidIsKingData)
        {
            //First we need to get the version of the serialization
            int versionNumberStartsHere = dataWithNoAudMDAs.IndexOf("[SerializedVersion]", StringComparison.InvariantCulture);
            int versionNumberEndsHere = dataWithNoAudMDAs.IndexOf("[SerializeReceiverLinearity]", StringComparison.InvariantCulture);
            string serializedVersionNumberString = string.Empty;
            if (versionNumberStartsHere != -1 && versionNumberEndsHere != -1)
                serializedVersionNumberString = dataWithNoAudMDAs.Substring(versionNumberStartsHere + "[SerializedVersion]".Length, versionNumberEndsHere - (versionNumberStartsHere + "[SerializedVersion]".Length));
            // This uses the same version detection as the parameter deserializer, so the two
            // readers agree on which layout a string uses.
            switch (serializedVersionNumberString)
            {
                case "":
                case "1":
                    //Receiver linearity is only available in V2 and later serialization
                    break;
                default:
                    DeserializeCalReceiverLinearityDataV2AndLater(dataWithNoAudMDAs, Convert.ToInt32(serializedVersionNumberString, CultureInfo.InvariantCulture), skipAidIsKingData);
                    break;
            }
        }

        private void DeserializeDataWithNoMDAsIntoV1(string dataWithNoAudMDAs)
        {
            List<string> serializedMemories = new List<string>(7);
            int startingIndexMemory2 = dataWithNoAudMDAs.IndexOf("[SerializeMemory2]", StringComparison.InvariantCulture);
            int startingIndexMemory3 = dataWithNoAudMDAs.IndexOf("[SerializeMemory3]", StringComparison.InvariantCulture);
            int startingIndexMemory4 = dataWithNoAudMDAs.IndexOf("[SerializeMemory4]", StringComparison.InvariantCulture);
            int startingIndexGlobalParameters = dataWithNoAudMDAs.IndexOf("[SerializeGlobalParameters]", StringComparison.InvariantCulture);
            int startingIndexIdentity = dataWithNoAudMDAs.IndexOf("[SerializedEngineeringInstrumentIdentityMda]", StringComparison.InvariantCulture);
            int startingIndexLinked = dataWithNoAudMDAs.IndexOf("[LinkedMemories]", StringComparison.InvariantCulture);
            int startingIndexDataLog = dataWithNoAudMDAs.IndexOf("[DataLog]", StringComparison.InvariantCulture);
            int startingIndexModel = dataWithNoAudMDAs.IndexOf("[ModelConfigurationData]", StringComparison.InvariantCulture);
            int startingIndexAudConfig = dataWithNoAudMDAs.IndexOf("[FirmwareConfiguration]", StringComparison.InvariantCulture);
            // The V1 layout has no leading marker for memory 1: it runs from the start of the
            // string up to "[SerializeMemory2]". Every marker read here is required; if one is
            // missing, IndexOf returns -1 and Substring throws.
            serializedMemories.Add(dataWithNoAudMDAs.Substring(0, startingIndexMemory2)); // Memory1
            serializedMemories.Add(dataWithNoAudMDAs.Substring(startingIndexMemory2 + "[SerializeMemory2]".Length, startingIndexMemory3 - (startingIndexMemory2 + "[SerializeMemory2]".Length)));	// Memory2
            serializedMemories.Add(dataWithNoAudMDAs.Substring(startingIndexMemory3 + "[SerializeMemory3]".Length, startingIndexMemory4 - (startingIndexMemory3 + "[SerializeMemory3]".Length)));	// Memory3
            serializedMemories.Add(dataWithNoAudMDAs.Substring(startingIndexMemory4 + "[SerializeMemory4]".Length, startingIndexGlobalParameters - (startingIndexMemory4 + "[SerializeMemory4]".Length)));	// Memory4
            // Identity is optional in V1. When it is absent, the global parameters end at
            // "[LinkedMemories]", so older data without identity still splits correctly.
            int globalParameterEndsBeforeThisIndex = startingIndexIdentity == -1 ? startingIndexLinked : startingIndexIdentity;
            serializedMemories.Add(dataWithNoAudMDAs.Substring(startingIndexGlobalParameters + "[SerializeGlobalParameters]".Length, globalParameterEndsBeforeThisIndex - (startingIndexGlobalParameters + "[SerializeGlobalParameters]".Length)));	// Global parameters 
            string serializedDataLogState = dataWithNoAudMDAs.Substring(startingIndexDataLog + "[DataLog]".Length, startingIndexModel - (startingIndexDataLog + "[DataLog]".Length));
            string serializedModelState = dataWithNoAudMDAs.Substring(startingIndexModel + "[ModelConfigurationData]".Length, startingIndexAudConfig - (startingIndexModel + "[ModelConfigurationData]".Length));
            EngineeringInstrument engInstrument = this.EngineeringInstrument;
            // The four memories are applied first and the global parameters last, in the order
            // they were added to the list.
            foreach (string serializedMemory in serializedMemories)
                engInstrument.DeserializeParameters(serializedMemory, false, null);
            // The identity is read only when its marker is present. It spans from the end of its
            // marker to "[LinkedMemories]", so that marker has to follow it.
            if (startingIndexIdentity > -1)
            {
                int startIndenityAtIndex = startingIndexIdentity + "[SerializedEngineeringInstrumentIdentityMda]".Length;
                string serializedIdentity = dataWithNoAudMDAs.Substring(startIndenityAtIndex, startingIndexLinked - startIndenityAtIndex);
                engInstrument.DeserializeIdentity(serializedIdentity);
            }
            //Deserialize the data log, if there is one
            IDataLog dataLog = GetDataLog();
            if (dataLog != null)
                dataLog.DeserializeStateData(serializedDataLogState);
            Model.DeserializeInto(serializedModelState);
        }

        private void DeserializeCalReceiverLinearityDataV2AndLater(string dataWithNoAudMDAs, int version, bool skipSelfDiagnosis)
        {
            // Version 3 is rejected outright. Its message tells the user to delete the session
            // rather than attempt a partial load.
            if (version == 3) throw new AudiologyException("Invalid serialization.  Version 3 of the Instrument serialization was created temporarily during development.  It is no longer valid and never will be.  You should delete this session.");
            // Each row holds a marker's position and its length. GetSerializedSubstring is passed
            // row 0, the receiver linearity section. The {0,0} row closes the table. The null
            // check below handles a section that is not returned.
            int[,] indexIndicator = new int[,] { 
                {dataWithNoAudMDAs.IndexOf("[SerializeReceiverLinearity]", StringComparison.InvariantCulture), "[SerializeReceiverLinearity]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeMemory1]", StringComparison.InvariantCulture), "[SerializeMemory1]".Length}, 
                {dataWithNoAudMDAs.IndexOf("[FirmwareConfiguration]", StringComparison.InvariantCulture), "[FirmwareConfiguration]".Length}, 
                {0,0}  
            };

            string serializedReceiverLinearitySerialization = GetSerializedSubstring(0, indexIndicator, dataWithNoAudMDAs);
            EngineeringInstrument engInstrument = this.EngineeringInstrument;
            if (serializedReceiverLinearitySerialization != null)
                engInstrument.DeserializeParameters(serializedReceiverLinearitySerialization, false, null);

        }

        private void DeserializeDataWithNoMDAsIntoV2AndLater(string dataWithNoAudMDAs, int version, bool skipSelfDiagnosis)
        {
            // Version 3 is rejected here as well, before any parameters are written, so a rejected
            // string leaves the instrument unchanged.
            if (version == 3) throw new AudiologyException("Invalid serialization.  Version 3 of the Instrument serialization was created temporarily during development.  It is no longer valid and never will be.  You should delete this session.");
            List<string> subSerializations = new List<string>(10);
            // The row order must match the indices passed to GetSerializedSubstring below: 1–4 are
            // memories, 5 and 6 global parameters, 7 identity, 9 data log, 10 model, 11 reminder
            // date, 12 self diagnostic, 13 fitting software block. Rows 0 and 8 are not read in
            // this method. Adding or reordering a row shifts every index after it.
            int[,] indexIndicator = new int[,] { 
                {dataWithNoAudMDAs.IndexOf("[SerializeReceiverLinearity]", StringComparison.InvariantCulture), "[SerializeReceiverLinearity]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeMemory1]", StringComparison.InvariantCulture), "[SerializeMemory1]".Length}, 
                {dataWithNoAudMDAs.IndexOf("[SerializeMemory2]", StringComparison.InvariantCulture), "[SerializeMemory2]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeMemory3]", StringComparison.InvariantCulture), "[SerializeMemory3]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeMemory4]", StringComparison.InvariantCulture), "[SerializeMemory4]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeGlobalParameters]", StringComparison.InvariantCulture), "[SerializeGlobalParameters]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeGlobalACSParameters]", StringComparison.InvariantCulture), "[SerializeGlobalACSParameters]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializedEngineeringInstrumentIdentityMda]", StringComparison.InvariantCulture), "[SerializedEngineeringInstrumentIdentityMda]".Length},
                {dataWithNoAudMDAs.IndexOf("[LinkedMemories]", StringComparison.InvariantCulture), "[LinkedMemories]".Length},
                {dataWithNoAudMDAs.IndexOf("[DataLog]", StringComparison.InvariantCulture), "[DataLog]".Length},
                {dataWithNoAudMDAs.IndexOf("[ModelConfigurationData]", StringComparison.InvariantCulture), "[ModelConfigurationData]".Length},
                {dataWithNoAudMDAs.IndexOf("[ReminderDate]", StringComparison.InvariantCulture), "[ReminderDate]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeSelfDiagnostic]", StringComparison.InvariantCulture), "[SerializeSelfDiagnostic]".Length},
                {dataWithNoAudMDAs.IndexOf("[SerializeFittingSoftwareBlock]", StringComparison.InvariantCulture), "[SerializeFittingSoftwareBlock]".Length},
                {dataWithNoAudMDAs.IndexOf("[FirmwareConfiguration]", StringComparison.InvariantCulture), "[FirmwareConfiguration]".Length}, 
                {0,0}  
            };
            subSerializations.Add(GetSerializedSubstring(1, indexIndicator, dataWithNoAudMDAs)); // Memory1							
            subSerializations.Add(GetSerializedSubstring(2, indexIndicator, dataWithNoAudMDAs)); // Memory2
            subSerializations.Add(GetSerializedSubstring(3, indexIndicator, dataWithNoAudMDAs)); // Memory3
            subSerializations.Add(GetSerializedSubstring(4, indexIndicator, dataWithNoAudMDAs)); // Memory4
            subSerializations.Add(GetSerializedSubstring(5, indexIndicator, dataWithNoAudMDAs)); // Global parameters 
            subSerializations.Add(GetSerializedSubstring(6, indexIndicator, dataWithNoAudMDAs)); // Global parameters ACS 
            string serializedDataLogState = GetSerializedSubstring(9, indexIndicator, dataWithNoAudMDAs);
            string serializedModelState = GetSerializedSubstring(10, indexIndicator, dataWithNoAudMDAs);
            string serializedReminderDate = GetSerializedSubstring(11, indexIndicator, dataWithNoAudMDAs);
            //self diag serialization from V1 used share firmware, will no longer work.
            string serializedSelfDiagState = null;
            // When skipSelfDiagnosis is true, the self diagnostic section is never read, so the
            // current self diagnostics state is left as it is.
            if (!skipSelfDiagnosis)
                serializedSelfDiagState = GetSerializedSubstring(12, indexIndicator, dataWithNoAudMDAs);
            EngineeringInstrument engInstrument = this.EngineeringInstrument;
            string serializedLegacyAlgVersion = GetSerializedSubstring(13, indexIndicator, dataWithNoAudMDAs);
            // The algorithm version is restored before any parameters are deserialized.
            DeserializeAlgorithmVersionInto(engInstrument, serializedLegacyAlgVersion);
            foreach (string serializedSubstring in subSerializations)
            {
                // A memory or global section that is missing comes back as null and is skipped, so
                // only the sections present overwrite parameters.
                if (serializedSubstring != null)
                    engInstrument.DeserializeParameters(serializedSubstring, false, null);
            }
            string serializedIdentity = GetSerializedSubstring(7, indexIndicator, dataWithNoAudMDAs);
            // An identity of "0" is treated the same as no identity, and the instrument's current
            // identity is kept.
            if (serializedIdentity != null && serializedIdentity != "0")
                engInstrument.DeserializeIdentity(serializedIdentity);
            // When the data log section is missing, a default state string is passed instead, so
            // the data log still gets reset.
            if (serializedDataLogState == null)
                serializedDataLogState = "0,0,0,0|0,0,0,0";

            //Deserialize the data log, if there is one 
            IDataLog dataLog = GetDataLog();
            if (dataLog != null)
                dataLog.DeserializeStateData(serializedDataLogState);
            if (serializedSelfDiagState != null)
                this.SelfDiagnostics.DeserializeInto(serializedSelfDiagState);
            if (serializedModelState != null)
                Model.DeserializeInto(serializedModelState);
            if (serializedReminderDate != null)
            {
                DateTime length;
                // A reminder date that cannot be parsed becomes DateTime.MinValue instead of
                // throwing. TryParse uses the current culture here.
                var isLength = DateTime.TryParse(serializedReminderDate, out length);
                if (!isLength)
                    length = DateTime.MinValue;
                SetReminderDate(length);
            }
            

        }
        #endregion
        #region Abstract Members

        public abstract void GetRawPlayableRangesForInSituByInstrumentConfig(out Curve upperLimit, out Curve lowerLimit);

        protected abstract string GetFFUPostProcessingFilename();

        protected abstract string Serialize(bool serializingFromUndo);

        protected abstract string Reserialize(string serializedData);

        /// <summary>
        /// This sets the thresholds to the values that they were when the instrument was defined.  (Used by XML fitting.)
        /// </summary> 
        /// <remarks>
        /// This code was being duplicated over and over.  This method cleans that up.
        /// </remarks>
        protected abstract void SetThresholdsToDefault(int memoryIndex);

        #endregion

        protected override void DoPreCopyFitting(IAudiologyInstrument sourceInstrument)
        {
            // For NF22 instruments we need to blow away the destination HybridID while leaving
            // dual identity.  Everything else we leave alone.  Of course, we can't do that here
            // because we don't know what is going on with the source instrument.  Hence, we'll
            // make a note of it and allow derived classes to do the dirty deed.  Note that we could
            // have checked for deferral support here... but I'll save that for later and just plan
            // on abstracting that to the derived class.

            var engInstrument = this.EngineeringInstrument;

            // Also, we need to remember the HybridID so we can set it back after the copy,
            // since it would be bad form to have defined a HybridID that parties might rely
            // upon for a certain length of time and then to just change it out from under them.
            if (!_preCopyHybridIDSet)
            {
                HybridID hid = engInstrument.EngineeringInstrumentIdentity.HybridId;
                _preCopyHybridID = new HybridID(hid.PartA, hid.PartB, hid.PartC);
                _preCopyHybridIDSet = true;
            }

            // In order to support copying from I-series memories to NF22 (and then back again -- done in testbed),
            // we need to remember the current serialized algorithm version as well.
            _preCopySerializedFirmwareVersion = SerializeAlgorithmVersion(engInstrument);

            // This is a direct cast: a FittingMDA that does not implement IFittingMdaV1 throws
            // here, while a null FittingMDA gives null and is skipped. The V6 check below uses
            // "as" and so tolerates other types.
            var fittingMdaV1 = (IFittingMdaV1)this.FittingMDA;

            if (fittingMdaV1 != null)
            {
                _AFIStateIsValid = fittingMdaV1.AFIStateIsValid;
            }

            var fittingV6 = this.FittingMDA as IFittingMdaV6;
            if (fittingV6 != null)
            {
                _demoUnitFlag = fittingV6.IsDemoUnit;
            }

            //We need to track the adjOriginalPosition state of reminder date interval.  It gets altered during the copy process due to calling GetEffectiveMin and GetEffectiveMax.
            //The end appears to be that not everything gets updated correctly.  So - lets restore that adjustment when the copy is complete.
            reminderDateIntervalAdjustementPosition = 0;
            IAdjustment reminderDateIntervalAdjustment = this.Adjustments["ReminderDateInterval"];
            if (reminderDateIntervalAdjustment != null)
            {
                reminderDateIntervalAdjustementPosition = ((IPositionAdjustment)reminderDateIntervalAdjustment).Position;
            }

            //We need to track the adjOriginalPosition state of SelfDiagEnable.  It gets altered during the copy process due to calling GetEffectiveMin and GetEffectiveMax.
            //The end appears to be that not everything gets updated correctly.  So - lets restore that adjustment when the copy is complete.
            selfDiagnosticsEnableAdjustmentPosition = 0;
            IAdjustment selfDiagnosticsEnableAdjustment = this.Adjustments["SelfDiagEnable"];
            if (selfDiagnosticsEnableAdjustment != null)
            {
                selfDiagnosticsEnableAdjustmentPosition = ((IPositionAdjustment)selfDiagnosticsEnableAdjustment).Position;
            }

            //Need to save off AOV so the targeting code in the next step can get at the database
            if (IsCustomProductWithVentSupport())
            {
                _originalAOV = Model.AcousticOptionWithVent;
            }

            //Some bluetooth hearaids have certain voice languages disabled in the FDS data.  These languages are made available for Custom products of these instruments in the CW, so we need to preserve
            //these enabled languages after the copy or fitting.  Very similar to _preventPositionAdjustmentOfLanguageMaskIfCW
            HandleCertainDisabledVoiceLanguages(sourceInstrument);
            // This only runs when both source and destination belong to the NotationalFormat22
            // family group.
            HandleDRVCPlusNonDRVCFittings(sourceInstrument);
        }

        protected override void DoPostCopyFitting(IAudiologyInstrument sourceInstrument)
        {
            try
            {
                var engInstrument = this.EngineeringInstrument;

                // We need to reset the identity HybridID here.  This will only be set if pre-copied.
                if (_preCopyHybridIDSet)
                {
                    // The identity is switched to ReadWrite only long enough to write the
                    // HybridID, then its previous access mode is restored.
                    var mode = engInstrument.EngineeringInstrumentIdentity.AccessMode;
                    engInstrument.EngineeringInstrumentIdentity.AccessMode = EngineeringIdentityMdaAccessMode.ReadWrite;
                    engInstrument.EngineeringInstrumentIdentity.HybridId = new HybridID(_preCopyHybridID.PartA, _preCopyHybridID.PartB, _preCopyHybridID.PartC);
                    engInstrument.EngineeringInstrumentIdentity.AccessMode = mode;
                }

                // The algorithm version serialized in pre-copy is put back, undoing whatever the
                // copied fitting brought in.
                DeserializeAlgorithmVersionInto(engInstrument, _preCopySerializedFirmwareVersion);


                var fittingMdaV1 = (IFittingMdaV1)this.FittingMDA;

                if (fittingMdaV1 != null)
                {
                    if (_AFIStateIsValid.HasValue)
                        fittingMdaV1.AFIStateIsValid = _AFIStateIsValid.Value;
                    // After a copy these prompts are marked as already run, so they are not
                    // offered again on the destination.
                    fittingMdaV1.AutoFitHasRun = true;
                    fittingMdaV1.ReceiverChangePromptOccurred = true;
                    fittingMdaV1.TouchMemoryAndVolumeControlConfigurationPromptOccurred = true;
                }

                var fittingV6 = this.FittingMDA as IFittingMdaV6;
                if (fittingV6 != null)
                {
                    fittingV6.IsDemoUnit = _demoUnitFlag;
                }

                //We need to make sure the sefl diagnostics adjustments are in the correct positions based on the hardware state.
                if (this.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                {
                    // Self diagnostic adjustments are resynced from the hardware baseline before
                    // the saved SelfDiagEnable position is reapplied below. That saved position is
                    // the final value.
                    RefreshSelfDiagnosticAdjustments(this.SelfDiagnostics.BaselineCaptured);
                }

                IAdjustment reminderDateIntervalAdjustment = this.Adjustments["ReminderDateInterval"];
                if (reminderDateIntervalAdjustment != null)
                {
                    ((IPositionAdjustment)reminderDateIntervalAdjustment).Position = reminderDateIntervalAdjustementPosition;
                }

                IAdjustment selfDiagnosticsEnableAdjustment = this.Adjustments["SelfDiagEnable"];
                if (selfDiagnosticsEnableAdjustment != null)
                {
                    ((IPositionAdjustment)selfDiagnosticsEnableAdjustment).Position = selfDiagnosticsEnableAdjustmentPosition;
                }

                if (IsCustomProductWithVentSupport())
                {
                    Model.AcousticOptionWithVent = _originalAOV;
                }

                // The plumbing item is copied from the source only for instruments without ACS,
                // and only when the source has one. ACS custom products restore their own AOV
                // above instead.
                if (!Definition.SupportsAudiologyFeature(AudiologyFeature.ACS))
                {
                    if (sourceInstrument.Model.AcousticPlumbingItem != null)
                        Model.AcousticPlumbingItem = sourceInstrument.Model.AcousticPlumbingItem;
                }

                // The frequency translation range is copied only when both instruments support
                // adjustable translation and the memory has translation enabled on both sides.
                // This assumes both instruments expose these adjustments for every memory index.
                if (Definition.SupportsAudiologyFeature(AudiologyFeature.SBFrequencyTranslationAdjustable) && sourceInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SBFrequencyTranslationAdjustable))
                {
                    foreach (IMemory mem in GetAllMemories())
                    {
                        IMemory sourceMem = sourceInstrument.GetMemory(mem.MemoryIndex);
                        if (((IPositionAdjustment)mem.Adjustments["FrequencyTranslationEnabled"]).Position == 1 && ((IPositionAdjustment)sourceMem.Adjustments["FrequencyTranslationEnabled"]).Position == 1)
                            if (((IPositionAdjustment)mem.Adjustments["FrequencyTranslationRange"]).Position != ((IPositionAdjustment)sourceMem.Adjustments["FrequencyTranslationRange"]).Position)
                                ((IPositionAdjustment)mem.Adjustments["FrequencyTranslationRange"]).Position = ((IPositionAdjustment)sourceMem.Adjustments["FrequencyTranslationRange"]).Position;
                    }
                }
            }
            finally
            {
                // This has to be here.  We might abort this operation.
                _preCopyHybridIDSet = false;
            }
        }

        private bool IsCustomProductWithVentSupport()
        {
            // Only ACS instruments whose product type is Custom count. Every non-ACS instrument
            // returns false.
            return Definition.SupportsAudiologyFeature(AudiologyFeature.ACS) ? Definition.AudiologyInstrumentConfig.ProductType == ProductType.Custom : false;
        }

        private void HandleDRVCPlusNonDRVCFittings(IAudiologyInstrument sourceInstrument)
        {
            bool isDestNfc = Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.NotationalFormat22;
            bool isSourceNfc = sourceInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup ==
                               ProductFamilyGroup.NotationalFormat22;
            if (isDestNfc && isSourceNfc)
            {
                E2ESynchronizer.HandleDRVCPlusNonDRVCFittings(sourceInstrument, this, true);
            }
        }
        

        private bool _allowVolumeControlChangeHandling = true;
    }
}
