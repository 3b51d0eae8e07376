/*
 * Implements the HIA-specific behaviour of an instrument memory on top of MemoryBase: loading
 * parameters, copying, serializing and moving memory contents between firmware memory slots, and
 * reporting a gain summary. Most operations turn a memory index into a firmware memory type with
 * CommonAdjustmentFunctions.GetFirmwareMemory and the parent HIAInstrument. They then move
 * parameter data through the EngineeringInstrument's serialize, convert and deserialize calls.
 * Afterwards they fire a model-changed event and re-reflect adjustments so that adjustment
 * positions match the new parameters. Fitting MDA memory-specific fields travel alongside the
 * parameters. The parent instrument given to SetParentInstrument must be set first, because most
 * members cast it to HIAInstrument.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Data;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Abstract HIA memory; subclasses supply the DSP channel count, directivity recalculation and
    /// the switching of telecoil and telephone parameters, which the move and copy logic below
    /// calls by memory index.
    /// </summary>
    [System.Diagnostics.DebuggerDisplayAttribute("[{m_memoryIndex}], Enabled:{m_enabled}, {MemoryEnvironment}, {MemoryEnvironmentType}")]
    public abstract class HIAMemory : MemoryBase
    {
        #region Constants and Fields

        /// <summary>
        /// Token placed between the '^'-terminated fitting MDA field list and the parameter
        /// serialization in the copy string; it must not occur inside the MDA part, because parsing
        /// splits at its first occurrence.
        /// </summary>
        private const string MDA_SEPARATOR = "~MDA_SEPARATOR~";
        #endregion

        #region Public Abstract Methods and Properties

        /// <summary>
        /// Recomputes directivity indexes for the given index; the meaning of the index is defined
        /// by subclasses.
        /// </summary>
        protected internal abstract void RecalculateDirectivityIndexes(int index);
        public abstract int DSPChannelCount
        {
            get;
        }

        /// <summary>
        /// Subclasses align telecoil and directional adjustments with parameters; the flag is
        /// passed through to their sync logic.
        /// </summary>
        protected internal abstract void SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters(Boolean trusted);

        protected internal abstract void TurnCoilParametersOnOrOff(Boolean turnCoilOn);

        protected internal abstract void TurnTelephoneSwitchParametersOnOrOff(Boolean turnSwitchOn);

        /// <summary>
        /// Called by OnMoveTo for each impacted memory according to its shifted environment, and by
        /// SetTelephoneBeepToneParametersOnOrOff.
        /// </summary>
        protected internal abstract void TurnTelephoneBeepToneParametersOnOrOff(Boolean turnSwitchOn);

        #endregion

        #region Internal Methods and Properties
        /// <summary>
        /// The previous parent is captured before the field is replaced, so OnParentSet receives
        /// both the new and the old instrument.
        /// </summary>
        internal void SetParentInstrument(IAudiologyInstrument parentInstrument)
        {
            IAudiologyInstrument oldParentInstrument = m_parentInstrument;
            m_parentInstrument = parentInstrument;
            OnParentSet(parentInstrument, oldParentInstrument);
        }

        /// <summary>
        /// Hook for subclasses; the base implementation does nothing, and m_parentInstrument
        /// already holds the new value when it runs.
        /// </summary>
        protected virtual void OnParentSet(IAudiologyInstrument newParentInstrument, IAudiologyInstrument oldParentInstrument)
        {
        }
        internal void SetMemoryIndex(Int32 memoryIndex)
        {
            m_memoryIndex = memoryIndex;
        }

        internal void SetIsCustomMemory(Boolean isCustom)
        {
            _isCustomMemory = isCustom;
        }

        internal void SetIsAutoStreamingMemory(Boolean isAutoStreaming)
        {
            _isAutoStreamingMemory = isAutoStreaming;
        }

        internal void SetVisibility(Boolean visibility)
        {
            base.Visible = visibility;
        }

        internal void OnSetFrequencyTranslation(FrequencyTranslation frequencyTranslation)
        {
            base.SetFrequencyTranslation(frequencyTranslation);
        }

        internal void SyncMemoryEnvironment()
        {
            base.SyncMemoryEnvironment();
        }
        /// <summary>
        /// SyncAllMemoryEnvironemntsAtOnce
        /// </summary>
        public void SyncAllMemoryEnvironmentsAtOnce()
        {
            base.SyncAllMemoryEnvironmentsAtOnce();

        }
        /// <summary>
        /// Sets the environment through the base method that skips the offsetting code, so no gain
        /// offsets are recalculated here.
        /// </summary>
        internal void SetMemoryEnvironment(MemoryEnvironment environment)
        {
            base.SetMemoryEnvironmentWithoutFiringOffsettingCode_ForSubclassesOnly(environment);
        }

        internal void SetFeedbackCancellationState(FeedbackCancellationState fbcState)
        {
            base.SetFeedbackCancellationStateAndFireEvent(fbcState);
        }

        #endregion
        #region Protected Methods and Properties

        /// <summary>
        /// Refreshes the ear-to-ear memories-enable and GMR active-enabled adjustments on the given
        /// instrument whenever the base class asks for an ear-to-ear update.
        /// </summary>
        protected override void UpdateEarToEarEnableAdjustments(IAudiologyInstrument inst)
        {
            CommonAdjustmentFunctions.UpdateEarToEarMemoriesEnableAdjustment(inst);
            CommonAdjustmentFunctions.UpdateEarToEarGMRActiveEnabledAdjustment(inst);
        }

        #endregion

        /// <summary>
        /// Writes caller-supplied parameter states into this memory's firmware memory type and then
        /// resynchronizes the adjustments. Non-acoustic values go through
        /// HIAInstrument.SetParamValue, and acoustic values go through the engineering instrument
        /// by string names. The music and tinnitus positions are applied only if the fitting MDA
        /// implements V5 or V6 respectively. Null collections or null positions are simply skipped.
        /// </summary>
        public override void LoadParameters(IEnumerable<ParameterState> nonAcousticParametersToLoad, IEnumerable<ParameterState> acousticParametersToLoad, int? musicPosition, int? tinnitusShapePosition)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)m_parentInstrument;

            // The firmware memory type is resolved once and reused for every parameter written
            // below.
            MemoryTypeID memoryType = hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(this.MemoryIndex));

            if (nonAcousticParametersToLoad != null)
            {
                foreach (ParameterState parameterState in nonAcousticParametersToLoad)
                {
                    // Purposefully skip this read-only parameter
                    if (parameterState.ParameterName == "BNR_ActiveTime")
                    {
                        continue;
                    }

                    // The final false argument is passed for every non-acoustic write; the model
                    // is notified once at the end rather than per parameter.
                    hiaInstrument.SetParamValue(memoryType, parameterState.ParamIdentifier, parameterState.ChannelIndex, parameterState.Value, false);
                }
            }

            if (acousticParametersToLoad != null)
            {
                foreach (ParameterState parameterState in acousticParametersToLoad)
                {
                    hiaInstrument.EngineeringInstrument.SetAcousticParamValue(memoryType.ToString(), parameterState.ParamIdentifier.ToString(), parameterState.ChannelIndex, parameterState.Value);
                }
            }

            if (musicPosition != null)
            {
                IFittingMdaV5 fittingMDAV5 = hiaInstrument.FittingMDA as IFittingMdaV5;

                if (fittingMDAV5 != null)
                {
                    fittingMDAV5.SetMusicAdaptationLevel(this.MemoryIndex, musicPosition.Value);
                }
            }

            if (tinnitusShapePosition != null)
            {
                IFittingMdaV6 fittingMDAV6 = hiaInstrument.FittingMDA as IFittingMdaV6;

                if (fittingMDAV6 != null)
                {
                    // The integer position is cast directly to TinnitusStimulusShape, so it must
                    // be a valid value of that enum.
                    fittingMDAV6.SetTinnitusStimulusShape(this.MemoryIndex, (TinnitusStimulusShape)tinnitusShapePosition.Value);
                }
            }

            // ensure all param-to-adjust sync points match the new values being provided by the caller
            (m_parentInstrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(this.MemoryIndex);

            // Adjustments are reflected only after the model-changed event, so they read the
            // freshly loaded parameter values.
            HIAInstrumentBuilder.ReflectMemoryAdjustments(this, false);


        }

        /// <summary>
        /// Copies this memory's parameters into the destination slot. It serializes the source
        /// memory type, rewrites the serialization for the destination memory type, and
        /// deserializes it. Any additional parameters are then applied on top of the copied values.
        /// If the destination was the tinnitus memory, the tinnitus assignment is cleared.
        /// </summary>
        protected override void OnCopyParametersToMemoryIndex(Int32 destMemoryIndex, IEnumerable<ParameterState> additionalParameters)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)m_parentInstrument;
            string serializedData = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(this.m_memoryIndex)));
            MemoryTypeID destFirmwareMemory = hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(destMemoryIndex));
            // The conversion retargets the serialized data to the destination memory type; without
            // it, deserialization would write back into the source memory.
            String convertedSerializedData = EngineeringInstrument.ConvertSerializationToMemoryType(destFirmwareMemory, serializedData);

            hiaInstrument.EngineeringInstrument.DeserializeParameters(convertedSerializedData, false);

            if (additionalParameters != null)
            {
                foreach (ParameterState parameter in additionalParameters)
                {
                    // Extra parameters are applied after deserialization so they override the
                    // copied values for the same identifiers.
                    hiaInstrument.SetParamValue(destFirmwareMemory, parameter.ParamIdentifier, parameter.ChannelIndex, parameter.Value);
                }
            }

            (m_parentInstrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(destMemoryIndex);

            // Reads which memory index is registered as the tinnitus memory, as a double.
            double tinnitusMemoryIndex = hiaInstrument.GetParamValue(MemoryTypeID.ACO_Tinnitus, ParamIdentifier.ACO_TinnitusMemory);
            // Example: if ACO_TinnitusMemory holds 2 and memory 2 is overwritten by a copy, the
            // parameter is reset to 0 and GMRActiveInactive moves to position 0. A destination of
            // 0 never triggers the reset.
            if (destMemoryIndex != 0 && tinnitusMemoryIndex == (double)destMemoryIndex)
            {
                hiaInstrument.SetParamValue(MemoryTypeID.ACO_Tinnitus, ParamIdentifier.ACO_TinnitusMemory, 0);
                IInstrumentAdjustment tinnitusAdjustment = hiaInstrument.Adjustments["GMRActiveInactive"];
                if (tinnitusAdjustment != null)
                {
                    ((IPositionAdjustment)tinnitusAdjustment).Position = 0;
                }
            }

            // Reflects the destination memory's adjustments, not this memory's, because only the
            // destination changed.
            HIAInstrumentBuilder.ReflectMemoryAdjustments(m_parentInstrument.GetMemory(destMemoryIndex), false);
        }

        /// <summary>
        /// Copy order: MDA memory fields first, then parameters, which reflects the destination
        /// adjustments. Then the explicitly copied adjustments are set by position so they override
        /// the reflected values. Finally indicators and memory names are refreshed.
        /// </summary>
        protected override void OnCopyTo(Int32 destMemoryIndex)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)m_parentInstrument;

            // Reads the fitting MDA fields for this memory so they can be written to the
            // destination before the parameter copy.
            IList<Int32> fittingMDAMemorySpecificFields = this.GetFittingMDAMemorySpecificFields(m_memoryIndex);

            this.SetFittingMDAMemorySpecificFields(destMemoryIndex, fittingMDAMemorySpecificFields);

            this.OnCopyParametersToMemoryIndex(destMemoryIndex, null);

            CopyMemoryFinalActions(destMemoryIndex);
            this.UpdateIndicatorsFromCopy(hiaInstrument, destMemoryIndex);
            RefreshAllMemoryNames();
        }

        /// <summary>
        /// Recalculates the ouch-warning and low-battery indicators, when present, for the fitting
        /// MDA's pediatric group; the destination index is not used here.
        /// </summary>
        protected virtual void UpdateIndicatorsFromCopy(HIAInstrument hiaInstrument, Int32 destMemoryIndex)
        {
            if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.OuchWarning))
            {
                ((IndicatorBase)hiaInstrument.IndicatorMgr.Indicators[IndicatorID.OuchWarning]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)base.ParentInstrument.FittingMDA).PediatricGroup);
            }

            if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.LowBattery))
            {
                ((IndicatorBase)hiaInstrument.IndicatorMgr.Indicators[IndicatorID.LowBattery]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)base.ParentInstrument.FittingMDA).PediatricGroup);
            }
        }

        /// <summary>
        /// For each key in AdjustmentsToExplicitlyCopy, sets the destination adjustment's position
        /// to this memory's position. Keys missing in either memory are skipped.
        /// </summary>
        protected virtual void CopyMemoryFinalActions(Int32 destMemoryIndex)
        {
            IAudiologyInstrument instrument = this.ParentInstrument;
            IMemory destinationMemory = instrument.GetMemory(destMemoryIndex);
            foreach(string key in AdjustmentsToExplicitlyCopy)
            {
                if (Adjustments[key] != null && destinationMemory.Adjustments[key] != null)
                {
                    ((IPositionAdjustment)destinationMemory.Adjustments[key]).Position = ((IPositionAdjustment)Adjustments[key]).Position;
                }
            }
        }

        /// <summary>
        /// Builds the copy string as the MDA fields, each followed by '^', then MDA_SEPARATOR, then
        /// the parameter serialization of this memory's firmware type. Example: fields 3 and 7 give
        /// "3^7^~MDA_SEPARATOR~" followed by the parameters.
        /// </summary>
        protected override String GetSerializedMemoryDataForCopyFrom()
        {
            if (m_parentInstrument == null)
            {
                throw new AudiologyException("Parent instrument must not be null during a memory copy");
            }

            StringBuilder stringBuilder = new StringBuilder();

            IList<Int32> fittingMDAMemorySpecificFields = this.GetFittingMDAMemorySpecificFields(this.m_memoryIndex);

            foreach (Int32 fittingMDAMemorySpecificField in fittingMDAMemorySpecificFields)
            {
                // Invariant culture keeps the numbers parseable by
                // SetSerializedMemoryDataForCopyTo regardless of the current locale.
                stringBuilder.Append(fittingMDAMemorySpecificField.ToString(CultureInfo.InvariantCulture));
                stringBuilder.Append("^");
            }

            stringBuilder.Append(MDA_SEPARATOR);

            HIAInstrument hiaInstrument = (HIAInstrument)m_parentInstrument;
            EngineeringInstrument engineeringInstrument = hiaInstrument.EngineeringInstrument;
            MemoryTypeID memoryType = hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(this.m_memoryIndex));
            
            stringBuilder.Append(engineeringInstrument.SerializeParametersByMemoryType(memoryType));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reverses GetSerializedMemoryDataForCopyFrom into this memory. It throws if there is no
        /// parent, if the data is null, or if the separator is missing. It then restores the MDA
        /// fields and deserializes the parameters retargeted to this memory's firmware type.
        /// Finally it reflects all memory and instrument adjustments inside one model change
        /// sequence.
        /// </summary>
        protected override void SetSerializedMemoryDataForCopyTo(String serializationData)
        {
            if (m_parentInstrument == null)
            {
                throw new AudiologyException("Parent instrument must not be null during a memory copy");
            }

            if (serializationData == null)
            {
                throw new ArgumentNullException("serializationData");
            }

            // Ordinal search locates the separator token by exact characters, independent of
            // culture.
            int positionOfSeparator = serializationData.IndexOf(MDA_SEPARATOR, StringComparison.Ordinal);

            if (positionOfSeparator == -1)
            {
                throw new AudiologyException("Could not find the MDA SEPARATOR token when copying memories.");
            }

            string fittingMDASerialization = serializationData.Substring(0, positionOfSeparator);
            string parameterSerialization = serializationData.Substring(positionOfSeparator + MDA_SEPARATOR.Length);

            // Because every field ends with '^', the split leaves an empty last element: "3^7^"
            // gives "3", "7" and "", so the loops below use Length - 1. With no fields, "" splits
            // into one empty element and zero fields are read.
            string[] fittingMDASerializationStrings = fittingMDASerialization.Split('^');

            Int32[] fittingMDAMemorySpecificFields = new Int32[fittingMDASerializationStrings.Length - 1];

            for (int i = 0; i < fittingMDASerializationStrings.Length - 1; i++)
            {
                // A non-numeric field makes Convert.ToInt32 throw before any parameters are
                // changed.
                fittingMDAMemorySpecificFields[i] = Convert.ToInt32(fittingMDASerializationStrings[i], CultureInfo.InvariantCulture);
            }

            this.SetFittingMDAMemorySpecificFields(m_memoryIndex, fittingMDAMemorySpecificFields);

            HIAInstrument hiaInstrument = (HIAInstrument)m_parentInstrument;
            EngineeringInstrument engineeringInstrument = hiaInstrument.EngineeringInstrument;
            MemoryTypeID memoryType = hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(this.m_memoryIndex));

            // The parameter text is retargeted to this memory's type, so data serialized from
            // another memory lands here.
            engineeringInstrument.DeserializeParameters(EngineeringInstrument.ConvertSerializationToMemoryType(memoryType, parameterSerialization), false);

            (m_parentInstrument.Model.ModelAdapter as HIAModelAdapter).ModelChangeSequenceStarting();

            // The finally block closes the model change sequence even if reflecting adjustments
            // throws.
            try
            {
                HIAInstrumentBuilder.ReflectAllMemoryAdjustments((m_parentInstrument as HIAInstrument), true, false);
                HIAInstrumentBuilder.ReflectInstrumentAdjustments((m_parentInstrument as HIAInstrument), true);
            }
            finally
            {
                (m_parentInstrument.Model.ModelAdapter as HIAModelAdapter).ModelChangeSequenceFinished(true, false);
            }

        }

        /// <summary>
        /// Shifts one memory during a move: it serializes the source slot's parameters and MDA
        /// fields and writes them into the destination slot.
        /// </summary>
        private void MoveMemory(HIAInstrument hiaInstrument, Int32 sourceMemoryIndex, Int32 destMemoryIndex)
        {
            String serialization = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(sourceMemoryIndex)));
            IList<Int32> fittingMDAData = GetFittingMDAMemorySpecificFields(sourceMemoryIndex);

            WriteMemory(hiaInstrument, serialization, fittingMDAData, destMemoryIndex);
        }

        /// <summary>
        /// Writes MDA fields, then parameters converted to the destination memory type, then fires
        /// the model-changed event for the destination index only; no adjustments are reflected
        /// here.
        /// </summary>
        private void WriteMemory(HIAInstrument hiaInstrument, String serializedMemory, IList<Int32> fittingMDAData, Int32 destMemoryIndex)
        {
            SetFittingMDAMemorySpecificFields(destMemoryIndex, fittingMDAData);
            hiaInstrument.EngineeringInstrument.DeserializeParameters(EngineeringInstrument.ConvertSerializationToMemoryType(hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(destMemoryIndex)), serializedMemory), false);

            (m_parentInstrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(destMemoryIndex);
        }

        /// <summary>
        /// Moves this memory to destMemoryIndex and shifts every memory in between by one slot
        /// toward the vacated source. This memory's parameters and MDA fields are captured first,
        /// because the shifting overwrites its slot. Afterwards telephone parameters, adjustments,
        /// explicitly copied adjustment positions and indicators are re-applied to every impacted
        /// index.
        /// </summary>
        protected override void OnMoveTo(Int32 destMemoryIndex)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)(this.ParentInstrument);

            String serialization = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(this.m_memoryIndex)));
            IList<Int32> fittingMDAData = GetFittingMDAMemorySpecificFields(this.m_memoryIndex);

            // Found before anything moves, so it is the star memory's index prior to the move.
            Int32 starNormalMemoryIndex = m_parentInstrument.FindStarNormalMemoryIndex();

            int min = Math.Min(m_memoryIndex, destMemoryIndex);
            int max = Math.Max(m_memoryIndex, destMemoryIndex);
            // Example: moving 3 to 1 gives min 1 and max 3, so a star memory at 1, 2 or 3 counts
            // as impacted and is reflected again at the end.
            bool starMemoryWasImpactedByMove = (starNormalMemoryIndex >= min && starNormalMemoryIndex <= max);

            // Environments are read from the fitting MDA before the move; the arrays are indexed
            // by memory index, which assumes indexes run from 0 to Count - 1.
            var staticMemoryEnvironments = new MemoryEnvironment[base.ParentInstrument.BaseMemories.Count()];
            // setup a starting environment to use during the move
            // this will be shifted to match the memory movement
            var updatedMemoryEnvironments = new MemoryEnvironment[base.ParentInstrument.BaseMemories.Count()];

            foreach (IMemory memory in base.ParentInstrument.BaseMemories)
            {
                staticMemoryEnvironments[memory.MemoryIndex] = ((IFittingMdaV1)base.ParentInstrument.FittingMDA).GetMemoryEnvironment(memory.MemoryIndex);
            }
            // our destination memory should have the current source memory's environment
            updatedMemoryEnvironments[destMemoryIndex] = staticMemoryEnvironments[base.MemoryIndex];

            // True when moving to a lower index. The memories in between then shift up by one;
            // otherwise they shift down by one.
            bool incrementMemories = this.m_memoryIndex > destMemoryIndex;

            // capture a list of the memory indices that will be impacted in their new order, used to sync star, telefon, and t-coil
            List<Int32> memoryIndicesImpacted = GetMoveMemoryEnumerator(destMemoryIndex, incrementMemories).ToList();
            // also need to track the original source memory index
            List<Int32> allImpactedMemoryIndices = new List<Int32>(new Int32[] { m_memoryIndex }.Union(memoryIndicesImpacted));

            #region capture sharable adjustments before move
            // Each tuple is (original memory index, adjustment key, position), recorded before any
            // slot is overwritten.
            List<Tuple<int, String, int>> preMoveAdjustments = new List<Tuple<int, string, int>>();
            foreach (int index in allImpactedMemoryIndices)
            {
                foreach (string key in AdjustmentsToExplicitlyCopy)
                {
                    if (m_parentInstrument.GetMemory(index).Adjustments[key] != null)
                    {
                        preMoveAdjustments.Add(new Tuple<int, string, int>(index, key, ((IPositionAdjustment)m_parentInstrument.GetMemory(index).Adjustments[key]).Position));
                    }
                }
            }

            #endregion

            // Each memory moves one step toward the source, and its old environment follows it
            // into updatedMemoryEnvironments.
            foreach (Int32 memoryIndexToMove in memoryIndicesImpacted)
            {
                Int32 nextMemoryIndex = GetNextMemoryIndexForMoveMemoryOperation(memoryIndexToMove, incrementMemories);

                MoveMemory(hiaInstrument, memoryIndexToMove, nextMemoryIndex);
                updatedMemoryEnvironments[nextMemoryIndex] = staticMemoryEnvironments[memoryIndexToMove];
            }

            // Finally the captured source content goes into the destination slot, which the loop
            // has already vacated.
            WriteMemory(hiaInstrument, serialization, fittingMDAData, destMemoryIndex);

            #region telefon updates
            // Uses the shifted environments: TelephoneProgram and TelephonePlus enable both
            // beep-tone and switch parameters; Telephone, TelephoneSpeech and TelephoneNoise
            // enable only beep tones; every other environment disables beep tones.
            foreach (int index in allImpactedMemoryIndices)
            {
                if (updatedMemoryEnvironments[index] == MemoryEnvironment.TelephoneProgram || updatedMemoryEnvironments[index] == MemoryEnvironment.TelephonePlus)
                {
                    ((HIAMemory)hiaInstrument.GetMemory(index)).TurnTelephoneBeepToneParametersOnOrOff(true);
                    ((HIAMemory)hiaInstrument.GetMemory(index)).TurnTelephoneSwitchParametersOnOrOff(true);
                }
                else if (updatedMemoryEnvironments[index] == MemoryEnvironment.Telephone || updatedMemoryEnvironments[index] == MemoryEnvironment.TelephoneSpeech || updatedMemoryEnvironments[index] == MemoryEnvironment.TelephoneNoise)
                {
                    ((HIAMemory)hiaInstrument.GetMemory(index)).TurnTelephoneBeepToneParametersOnOrOff(true);
                }
                else
                {
                    ((HIAMemory)hiaInstrument.GetMemory(index)).TurnTelephoneBeepToneParametersOnOrOff(false);
                }
            }
            #endregion
            #region refresh all of the impacted memories

            // The star memory is skipped here and reflected separately afterwards, and only if it
            // lies within the moved range.
            foreach (int index in allImpactedMemoryIndices)
            {
                if (starNormalMemoryIndex != index)
                {
                    HIAInstrumentBuilder.ReflectMemoryAdjustments(m_parentInstrument.GetMemory(index), false);
                }
            }

            if (starMemoryWasImpactedByMove) // if the star memory moved
            {
                HIAInstrumentBuilder.ReflectMemoryAdjustments(m_parentInstrument.GetMemory(starNormalMemoryIndex), false);
            }
            #endregion

            // Restores the positions recorded before the move, taken from the memory whose content
            // now sits at each index. Memories whose new environment is TelephoneNoise are left
            // unchanged.
            foreach (int index in allImpactedMemoryIndices)
            {
                if (updatedMemoryEnvironments[index] != MemoryEnvironment.TelephoneNoise)
                {
                    // With incrementMemories the content came from index - 1, otherwise from index
                    // + 1. Example: moving 3 to 1, index 3 received memory 2's content.
                    int intendedMemorySourceIndex = GetNextMemoryIndexForMoveMemoryOperation(index, !incrementMemories);
                    if (index == destMemoryIndex)
                    {
                        // The destination received this memory's content, so it uses the original
                        // source index instead of a neighbour.
                        intendedMemorySourceIndex = m_memoryIndex;
                    }

                    var postMoveAdjustments = preMoveAdjustments.Where(sAdj => sAdj.Item1 == intendedMemorySourceIndex).Select(sAdj => new Tuple<String, int>(sAdj.Item2, sAdj.Item3));
                    foreach (string adjToSave in AdjustmentsToExplicitlyCopy)
                    {
                        if (m_parentInstrument.GetMemory(index).Adjustments[adjToSave] != null && postMoveAdjustments.Any(adj => adj.Item1 == adjToSave))
                        {
                            var adjToUpdate = postMoveAdjustments.Where(adj => adj.Item1 == adjToSave).First();
                            ((IPositionAdjustment)m_parentInstrument.GetMemory(index).Adjustments[adjToSave]).Position = adjToUpdate.Item2;
                        }
                    }
                }
            }

            // update the Indicator's UsageAdjustment
            if (base.ParentInstrument.Has(AudiologyFeature.MemoryIndicators))
            {
                // Captures the moving memory's indicator settings before the pairwise swaps below
                // overwrite them.
                IIndicator indicator = base.ParentInstrument.IndicatorMgr.Indicators[IndicatorIDExtensions.FromMemoryIndex(base.MemoryIndex)];

                int frequencyPosition = indicator.Frequency.Position;
                int levelPosition = indicator.Level.Position;
                bool alertEnabled = indicator.Alert.Enabled;
                int alertPosition = indicator.Alert.Position;

                // Swaps indicators along the same chain as the memory shift; the captured settings
                // are then written to the destination indicator.
                foreach (int memoryIndex in memoryIndicesImpacted)
                {
                    SwapMemoryIndicator(memoryIndex, GetNextMemoryIndexForMoveMemoryOperation(memoryIndex, incrementMemories));
                }

                IIndicator destinationIndicator = base.ParentInstrument.IndicatorMgr.Indicators[IndicatorIDExtensions.FromMemoryIndex(destMemoryIndex)];
                ((HIABeepTonesFrequencyAdjustmentBase)destinationIndicator.Frequency).SetPositionInternally(frequencyPosition);
                ((HIABeepTonesLevelAdjustmentBase)destinationIndicator.Level).CalculateToneLevels(indicator.ID);
                ((HIABeepTonesLevelAdjustmentBase)destinationIndicator.Level).SetPositionInternally(levelPosition);
                ((HIABeepTonesAlertAdjustmentBase)destinationIndicator.Alert).SetEnabledInternal(alertEnabled);
                ((HIABeepTonesAlertAdjustmentBase)destinationIndicator.Alert).SetPositionInternally(alertPosition);
            }

            // Music memories get their adjustments synced against the parameters again after the
            // move.
            foreach (IMemory memory in base.ParentInstrument.BaseMemories.Where(memory => memory.IsMusicMECOMemory()))
            {
                hiaInstrument.SyncAdjustmentsWithUntrustedParametersPerMemory(memory.MemoryIndex);
            }
            RefreshAllMemoryNames();
        }

        /// <summary>
        /// Lazily yields the indexes between the source and the destination, excluding the source
        /// and including the destination, in the order nearest to the source first.
        /// </summary>
        private IEnumerable<int> GetMoveMemoryEnumerator(int destMemoryIndex, bool incrementMemories)
        {
            if (incrementMemories)
            {
                for (int memoryIndex = this.m_memoryIndex - 1; memoryIndex >= destMemoryIndex; memoryIndex--)
                {
                    yield return memoryIndex;
                }
            }
            else
            {
                for (int memoryIndex = this.m_memoryIndex + 1; memoryIndex <= destMemoryIndex; memoryIndex++)
                {
                    yield return memoryIndex;
                }
            }
        }

        /// <summary>
        /// Returns the neighbouring slot a memory shifts into: index + 1 when moving up, index - 1
        /// when moving down. Called with the flag negated, it gives the slot a memory's content
        /// came from.
        /// </summary>
        private int GetNextMemoryIndexForMoveMemoryOperation(int memoryIndex, bool incrementMemories)
        {
            return incrementMemories ? memoryIndex + 1 : memoryIndex - 1;
        }

        /// <summary>
        /// Exchanges the frequency, level and alert settings of two memory indicators. The
        /// destination's values are saved first, then the source values are written to the
        /// destination, then the saved values are written to the source. Before anything changes,
        /// it records which indicators had an enable position of 0. Those positions are set back to
        /// 0 after the enable state is recalculated.
        /// </summary>
        private void SwapMemoryIndicator(int sourceIndex, int destinationIndex)
        {
            if (base.ParentInstrument.Has(AudiologyFeature.MemoryIndicators))
            {
                Dictionary<IndicatorID, IIndicator> indicators = base.ParentInstrument.IndicatorMgr.Indicators;

                IndicatorID sourceIndicatorID = IndicatorIDExtensions.FromMemoryIndex(sourceIndex);
                IndicatorID destinationIndicatorID = IndicatorIDExtensions.FromMemoryIndex(destinationIndex);

                bool makeDestinationIndicatorEnabledOnExit = false;
                bool makeSourceIndicatorEnabledOnExit = false;

                // The three branches set a flag for each indicator whose enable position was 0
                // before the swap; when both are non-zero, no flag is set.
                if (((IPositionAdjustment)((IndicatorBase)indicators[sourceIndicatorID]).Enable).Position == 0 && ((IPositionAdjustment)((IndicatorBase)indicators[destinationIndicatorID]).Enable).Position == 0)
                {
                    makeSourceIndicatorEnabledOnExit = true;
                    makeDestinationIndicatorEnabledOnExit = true;
                }
                else if (((IPositionAdjustment)((IndicatorBase)indicators[sourceIndicatorID]).Enable).Position == 0 && ((IPositionAdjustment)((IndicatorBase)indicators[destinationIndicatorID]).Enable).Position != 0)
                {
                    makeDestinationIndicatorEnabledOnExit = true;
                }
                else if (((IPositionAdjustment)((IndicatorBase)indicators[sourceIndicatorID]).Enable).Position != 0 && ((IPositionAdjustment)((IndicatorBase)indicators[destinationIndicatorID]).Enable).Position == 0)
                {
                    makeSourceIndicatorEnabledOnExit = true;
                }

                ((IndicatorBase)indicators[sourceIndicatorID]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)base.ParentInstrument.FittingMDA).PediatricGroup);
                ((IndicatorBase)indicators[destinationIndicatorID]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)base.ParentInstrument.FittingMDA).PediatricGroup);


                // The locals named source hold the destination indicator's current values, saved
                // before the destination is overwritten.
                int sourceFrequencyPosition = indicators[destinationIndicatorID].Frequency.Position;
                int sourceLevelPosition = indicators[destinationIndicatorID].Level.Position;
                bool sourceAlertEnabled = (bool)indicators[destinationIndicatorID].Alert.Enabled;
                int sourceAlertPosition = indicators[destinationIndicatorID].Alert.Position;

                // Update available frequency variants from new language
                ((IMemoryVoicePhraseAdjustment)indicators[destinationIndicatorID].Frequency).RefreshAvailableIndicators();

                ((HIABeepTonesFrequencyAdjustmentBase)indicators[destinationIndicatorID].Frequency).SetPositionInternally(indicators[sourceIndicatorID].Frequency.Position);
                ((HIABeepTonesLevelAdjustmentBase)indicators[destinationIndicatorID].Level).CalculateToneLevels(sourceIndicatorID);
                ((HIABeepTonesLevelAdjustmentBase)indicators[destinationIndicatorID].Level).SetPositionInternally(indicators[sourceIndicatorID].Level.Position);
                ((HIABeepTonesAlertAdjustmentBase)indicators[destinationIndicatorID].Alert).SetEnabledInternal(indicators[sourceIndicatorID].Alert.Enabled);
                ((HIABeepTonesAlertAdjustmentBase)indicators[destinationIndicatorID].Alert).SetPositionInternally(indicators[sourceIndicatorID].Alert.Position);

                // Update available frequency variants from new language
                ((IMemoryVoicePhraseAdjustment)indicators[sourceIndicatorID].Frequency).RefreshAvailableIndicators();

                ((HIABeepTonesFrequencyAdjustmentBase)indicators[sourceIndicatorID].Frequency).SetPositionInternally(sourceFrequencyPosition);
                ((HIABeepTonesLevelAdjustmentBase)indicators[sourceIndicatorID].Level).CalculateToneLevels(destinationIndicatorID);
                ((HIABeepTonesLevelAdjustmentBase)indicators[sourceIndicatorID].Level).SetPositionInternally(sourceLevelPosition);
                ((HIABeepTonesAlertAdjustmentBase)indicators[sourceIndicatorID].Alert).SetEnabledInternal((bool)sourceAlertEnabled);
                ((HIABeepTonesAlertAdjustmentBase)indicators[sourceIndicatorID].Alert).SetPositionInternally(sourceAlertPosition);

                // now restore beep tone enabled states
                if (makeSourceIndicatorEnabledOnExit)
                {
                    ((IPositionAdjustment)((IndicatorBase)indicators[sourceIndicatorID]).Enable).Position = 0;
                }

                // A destination enable position that was 0 before the swap is set back to 0.
                if (makeDestinationIndicatorEnabledOnExit)
                {
                    ((IPositionAdjustment)((IndicatorBase)indicators[destinationIndicatorID]).Enable).Position = 0;
                }
            }
        }

        #region IMemory Members

        /// <summary>
        /// Builds a "output/gain/difference" summary for this memory. It uses the maximum output at
        /// input 200, the maximum gain at full MPL input in Lab view, and that maximum gain minus
        /// the gain at 500 Hz. Example: output peak 120, gain peak 40 and 25 at 500 Hz give
        /// "120/40/15". The int casts truncate any fraction.
        /// </summary>
        public override string CurrentSettings
        {
            get
            {
                if (m_parentInstrument == null) throw new AudiologyException("Instrument for this memory is null!");

                Curve inputResolutionCurve = m_parentInstrument.Model.GetInputResolutionCurve();

                double gainAt500Hz = 0;
                double maxInputResp = 0;

                ViewMode saveViewMode = m_parentInstrument.Model.ViewMode;
                // Lab view is set without events only around the gain query, and the saved view
                // mode is restored right after it.
                m_parentInstrument.Model.SetViewModeWithNoEvents(ViewMode.Lab);

                m_parentInstrument.Model.GetAcousticGain(m_memoryIndex, ModelConsumerType.MainInputPath, InputLevel.MPLFull, inputResolutionCurve);
                m_parentInstrument.Model.SetViewModeWithNoEvents(saveViewMode);

                // Both gain values are read out before GetAcousticOutput reuses the same curve
                // object and overwrites it.
                gainAt500Hz = inputResolutionCurve[500];
                maxInputResp = Corrections.SmartRound(inputResolutionCurve.GetMaxValue());

                m_parentInstrument.Model.GetAcousticOutput(m_memoryIndex, ModelConsumerType.MainInputPath, 200, inputResolutionCurve);
                double maxOutputHz = Corrections.SmartRound(inputResolutionCurve.GetMaxValue());
                double maxGainHz = Corrections.SmartRound(maxInputResp - gainAt500Hz);

                return ((int)maxOutputHz) + "/" +
                       ((int)maxInputResp) + "/" +
                       ((int)maxGainHz);

            }
        }

        #endregion

        /// <summary>
        /// Left empty, so no adjacent-channel constraint is applied to HIA memories.
        /// </summary>
        public override void ApplyAdjacentChannelConstraint()
        {
        }

        public override IGainControlConstraintSuppressor GetGainControlConstraintSuppressor()
        {
            return HIAGainControlConstraintSuppressor.Default;
        }

        
        public override void SetFeedbackCancellationSensitivityAdjustment(MemoryEnvironment memoryEnvironment)
        {
           CommonAdjustmentFunctions.SetFeedbackCancellationSensitivityAdjustment(this, memoryEnvironment);            
        }
        
        internal void SetEnabledProperty(bool newValue)
        {
            SetEnabled(newValue);
        }

        /// <summary>
        /// For each HIAChannel, copies the OCL offsets of the same-index channel's MaxOutput
        /// adjustment from the source memory; the environment and the target-match flag are not
        /// used.
        /// </summary>
        protected override void SetEnviromentFinalActions(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool isTargetMatchInProgress)
        {
          foreach (HIAChannel  currentChannel in base.Channels.OfType<HIAChannel>())
            {
              HIAMaxOutputAdjustment  sourceMaxOutputAdjustment = base.ParentInstrument.GetMemory(sourceMemoryIndex).Channels[currentChannel.ChannelIndex].Adjustments["MaxOutput"] as HIAMaxOutputAdjustment;
              ((HIAMaxOutputAdjustment)currentChannel.Adjustments["MaxOutput"]).CopyOCLOffSetsFromExternalMemory(sourceMaxOutputAdjustment);
            }
        }

        protected override void SetTelephoneBeepToneParametersOnOrOff(Boolean turnSwitchOn)
        {
            TurnTelephoneBeepToneParametersOnOrOff(turnSwitchOn);
        }

        /// <summary>
        /// Null adjustments are ignored, so subclasses can pass adjustments that a product may not
        /// have.
        /// </summary>
        protected static void SetAdjustmentEnabledStateOnBehalfOfSubclasses(HIAAdjustmentBase adjustment, Boolean newEnabledState)
        {
            if (adjustment != null)
            {
                adjustment.SetEnabledInternal(newEnabledState);
            }
        }

        protected void SyncAdjustmentOnBehalfOfSubclasses(HIAAdjustmentBase adjustment, Boolean trusted)
        {
            if (adjustment != null)
            {
                adjustment.SyncPositionWithParameters(trusted);
            }
        }
        /// <summary>
        /// Memory names are refreshed only when the instrument's external services provide a naming
        /// service; otherwise nothing happens.
        /// </summary>
        protected void RefreshAllMemoryNames()
        {
            IMemoryEnvironmentNamingService service = base.ParentInstrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>();
            if (service != null)
            {
                service.RefreshMemoryNames();
            }
        }

        /// <summary>
        /// Derives the mic mode from channel 0 of this memory: front and rear both at 1 mean Omni,
        /// front 0 with rear 1 means Directional, and any other combination gives Unknown.
        /// </summary>
        protected override MicMode ReflectMicMode()
        {
            HIAInstrument hiaInstrument = this.Instrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(this.MemoryIndex);
            double frontInput = hiaInstrument.GetParamValue(memory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ACO_FrontInputActive, 0);
            double rearInput = hiaInstrument.GetParamValue(memory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ACO_RearInputActive, 0);

            MicMode micMode = MicMode.Unknown;
            if (frontInput == 1f && rearInput == 1f)
            {
                micMode = MicMode.Omni;
            }
            else if (frontInput == 0f && rearInput == 1f)
            {
                micMode = MicMode.Directional;
            }

            return micMode;
        }

        /// <summary>
        /// Writes the inverse of ReflectMicMode: Omni sets front and rear to 1, and Directional
        /// sets front to 0 and rear to 1. Unknown leaves the parameters unchanged, and any other
        /// value throws.
        /// </summary>
        protected override void DoMicModeChanged(MicMode micMode)
        {
            HIAInstrument hiaInstrument = this.Instrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(this.MemoryIndex);

            switch (micMode)
            {
                case MicMode.Omni:
                    hiaInstrument.SetParamValue(memory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ACO_FrontInputActive, 0, 1f);
                    hiaInstrument.SetParamValue(memory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ACO_RearInputActive, 0, 1f);
                    break;

                case MicMode.Directional:
                    hiaInstrument.SetParamValue(memory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ACO_FrontInputActive, 0, 0f);
                    hiaInstrument.SetParamValue(memory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ACO_RearInputActive, 0, 1f);
                    break;

                // The default case is placed before the Unknown case; Unknown still matches its
                // own label, so only other values reach the exception.
                default:
                    string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Value of {0} ({1}) is not handled.", micMode, (int)micMode);
                    throw new ArgumentOutOfRangeException("micMode", message);

                case MicMode.Unknown:
                    // nothing to do here
                    break;
            }
        }

        private HIAInstrument Instrument
        {
            get
            {
                return (HIAInstrument)(this.ParentInstrument);
            }
        }

        /// <summary>
        /// Adjustments whose positions are carried over by value during copies and moves.
        /// CopyMemoryFinalActions and OnMoveTo skip any key a memory does not have.
        /// </summary>
        private String[] AdjustmentsToExplicitlyCopy = new String[] { "MusicAdaptation",
                                                                      "FeedbackCancellation", 
                                                                      "DirectionalLowFrequencyRollOff", 
                                                                      "QuietGainReduction" };
    }
}
