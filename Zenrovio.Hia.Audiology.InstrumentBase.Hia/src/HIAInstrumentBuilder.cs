#define DEBUG_TIME

using log4net;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Base Hia base object builder - Hia object build case with Hia specific core objects injected in
    /// </summary>
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        /// <summary>
        /// Static flag for Unit testing only
        ///     - Set by the GetInstrument to skip the AvailableFunctionalityLevelsLevelsParameters & CurveLimitParameters.
        ///     - Used to fix Unit tests after change that allowed Initialize to occur more than once.
        /// </summary>
        [Obfuscation(Exclude = true)]
        protected static bool m_skipLoadCreationParametersForUnitTests = false;

        /// <summary>
        /// WORKAROUND: Third disgusting workaround for the boondoggle known as the HIA hearing instrument.
        /// This canNOT come from the supported enum because it is instrument specific. 
        /// For now it will be an inbetween reference until the boondoggle stops or we destroy the HIA.
        /// </summary>
        protected HIAInstrument parentHiaInstrument;

        /// <summary>
        /// T.G. Parameter focused adjustment caching switch
        ///     switch to either build a dictionary of adjustments and their initialized/uses status, or use all of the adjustments regardless.
        ///     Dictionary is an 11 second hit on GetInstrument.
        ///     Once this is finished we can set it to be thread safe and use the same parameter object across several instruments.
        /// </summary>
        private bool _useParameterCaching;

        #region Abstract Methods

        /// <summary>
        /// Get channel frequencies from the definition's frequency detail files
        /// </summary>
        /// <param name="channelIndex">Channel Index</param>
        /// <param name="lowFrequency">Output - Channel low frequency limit</param>
        /// <param name="highFrequency">Output - Channel high frequency limit</param>
        protected abstract void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency);

        /// <summary>
        /// Instrument specific band construction
        /// </summary>
        /// <param name="index">Band index</param>
        /// <param name="innerBandAdjustment">Band base adjustment</param>
        /// <param name="parentMemory">Band Parent</param>
        /// <returns>IBand based on an HIA BandBase</returns>
        protected abstract Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory);

        /// <summary>
        /// Get the model adapter to go with this instrument
        ///     - Virtual break adapter for HI level and below behaviors for a model family
        /// </summary>
        /// <returns>derived instance of a model adapter</returns>
        public abstract HIAModelAdapter GetModelAdaptor(HIAInstrument hiaInstrument);

        /// <summary>
        /// Create a lookup mechanism for Taper assignment.
        /// </summary>
        /// <returns>HIATaperLookup viable for an instrument</returns>
        public abstract HIATaperLookup GetTaperLookup();

        /// <summary>
        /// Each instrument creates its own derived HIAInstrument object
        /// </summary>
        /// <param name="definition">Firmware definition to use to build the instrument</param>
        /// <returns>HIA derived instrument object</returns>
        protected abstract HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition);

        /// <summary>
        /// Instrument derived memory construction
        /// </summary>
        /// <param name="ai">source IAudioloylogyObject for Fitting &amp; Identity</param>
        /// <returns>Memory object injected with an HIA specific instrument</returns>
        protected abstract HIAMemory CreateMemory(IAudiologyInstrument ai);

        /// <summary>
        /// Instrument derived channel construction
        /// </summary>
        /// <param name="ai">source IAudioloylogyObject for Channel values</param>
        /// <returns>Channel object inject with an HIA specific instrument</returns>
        protected abstract HIAChannel CreateChannel(IAudiologyInstrument ai);

        /// <summary>
        /// Build the master list of HIA core frequencies and the instrument
        /// derived crossovers frequencies
        /// </summary>
        /// <returns></returns>
        protected abstract HIAChannelFrequency[] CrossoverFrequencies { get; }

        /// <summary>
        /// Instrument Derived SingleMicNoiseReduction adjustment construction
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected abstract HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai);

        /// <summary>
        /// Instrument Derived WhoopManagementEnabled adjustment construction
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected abstract HIAWhoopManagementEnabled CreateWhoopManagementEnabledAdjustment(IAudiologyInstrument ai);

        /// <summary>
        /// Instrument Derived DTMFRemoteProgrammingEnable adjustment construction
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected abstract HIADTMFRemoteProgrammingEnable CreateDTMFRemoteProgrammingEnableAdjustment(IAudiologyInstrument ai);

        /// <summary>
        /// Instrument Derived DTMFRemoteProgrammingStartSessionFirstKey adjustment construction
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected abstract HIADTMFRemoteProgrammingStartSessionFirstKey CreateDTMFRemoteProgrammingStartSessionFirstKeyAdjustment(IAudiologyInstrument ai);

        /// <summary>
        /// Instrument Derived DTMFRemoteProgrammingStartSessionSecondKey adjustment construction
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected abstract HIADTMFRemoteProgrammingStartSessionSecondKey CreateDTMFRemoteProgrammingStartSessionSecondKeyAdjustment(IAudiologyInstrument ai);

        /// <summary>
        /// Instrument dervied construction for an instrument level specific variation of a DirectAudioInputAdvanced Advanced Adjustment
        ///     • HIA 1 - Instance of HIADirectAudioInputAdvanceHi1Adjustment
        ///     • HIA 2 - Instance of HIADirectAudioInputAdvanceHi2Adjustment
        ///     • HIA 3 - Instance of HIADirectAudioInputAdvanceHi3Adjustment
        /// </summary>
        /// <param name="definition">Instrument definition used to create an instruemnt, may be the fitting, or identity instrument</param>
        /// <returns>Instrument level specific derivation of a HIA directaudioinputadvanced adjustment</returns>
        protected abstract HIADirectAudioInputAdvanced CreateDirectAudioInputAdvancedAdjustment(AudiologyInstrumentDefinition definition);

        /// <summary>
        /// Instrument dervied construction for an instrument level specific variation of a Dynamic Advanage For DAI Advanced Adjustment
        /// </summary>
        /// <param name="definition">Instrument definition used to create an instruemnt, may be the fitting, or identity instrument</param>
        /// <returns>Instrument level specific derivation of a HIA directaudioinputadvanced adjustment</returns>
        protected abstract HIADynamicAdvantageForDAIAdvancedAdjustment CreateDynamicAdvantageForDAIAdvAdjustment(AudiologyInstrumentDefinition definition);

        /// <summary>
        /// Instrument Derived Overall Negative Multi Memory Adjustment
        ///     All channels max output inform this adjustment
        /// </summary>
        /// <param name="parentMemory">Memory this adjustment is to be placed in</param>
        /// <returns>MultiAdjustment on success</returns>
        protected abstract MultiAdjustmentBase CreateHighFreqGainMultiAdjustment(IMemory parentMemory);

        /// <summary>
        /// Instrument Derived LowFreqGain Multi Memory Adjustment
        ///     All channels max output inform this adjustment
        /// </summary>
        /// <param name="parentMemory">Memory this adjustment is to be placed in</param>
        /// <returns>MultiAdjustment on success</returns>
        protected abstract MultiAdjustmentBase CreateLowFreqGainMultiAdjustment(IMemory parentMemory);

        /// <summary>
        /// Instrument Derived Overall Gain Multi Memory Adjustment
        ///     All channels gain channel adjustments inform this adjustment
        /// </summary>
        /// <param name="parentMemory">Memory this adjustment is to be placed in</param>
        /// <returns>MultiAdjustment on success</returns>
        protected abstract MultiAdjustmentBase CreateOverallGainMultiAdjustment(IMemory parentMemory);

        /// <summary>
        /// Instrument Derived Ultra Low Frequency Gain Multi Memory Adjustment
        /// This adjustment is used primarily for third pass curve curors at this point as its core functionality has been superceeded by
        /// hearing care intent mapping on the hearing instrument.  One possible use would be the implementation of the 
        /// infamous 20-80-8 formula in TG 2.0 plus or minus context for finding a curve to reverse engineer.
        /// </summary>
        /// <param name="parentMemory">Memory this adjustment is to be placed in</param>
        /// <returns>MultiAdjustment on success</returns>
        protected abstract MultiAdjustmentBase CreateUltraLowFreqGainMultiAdjustment(IMemory parentMemory);

        /// <summary>
        /// Instrument derived construction for an instrument level specific variation of a DynDirTransitionStep 
        /// Advanced Memory Adjustment
        ///     • HIA 1 - HIADynDirTransitionStep_HI1Adjustment
        /// </summary>
        /// <param name="ai">Hearing Instrument that this adjustment operates for</param>
        /// <returns>Instrument level specific derivation of a HIA directaudioinputadvanced adjustment</returns>
        protected abstract HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai);

        /// <summary>
        /// Create the instrument specific derived quiet gain reduction adjustment object
        /// </summary>
        /// <returns>HIAExpansionAdjustved</returns>
        protected abstract HIAExpansionAdjustment CreateQuietGainReduction();

        /// <summary>
        /// Create the instrument specific derived low threshold adjustment
        /// </summary>
        /// <param name="ai">The audiology instrument to get the instrument level from</param>
        /// <returns>HIALowThresholdAdjustment</returns>
        protected abstract HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai);

        /// <summary>
        /// Create the instrument specific derived low threshold presets for custom gap reduction adjustment
        /// </summary>
        /// <param name="definition">AudiologyInstrumentDefinition</param>
        /// <returns>HIALowThresholdPresetsAdjustment</returns>
        protected abstract HIALowThresholdPresetsAdjustment CreateLowThreshholdPresetAdjustment(AudiologyInstrumentDefinition definition);

        /// <summary>
        /// Create the instrument specific derived low threshold presets active adjustment
        /// NOTE:  Done outside of the low threshold presets to an HI2 can override this predominately due to boondoggle glitches
        /// </summary>
        /// <param name="definition">AudiologyInstrumentDefinition</param>
        /// <returns>HIALowThresholdAdjustment</returns>
        protected abstract HIALowThresholdPresetsActiveAdjustment CreateLowThreshholdPresetsActiveAdjustment(AudiologyInstrumentDefinition definition);

        /// <summary>
        /// Deserializes the firmware configuration data.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        /// <returns>Firmware configuration</returns>
        /// <exception cref="System.InvalidOperationException">
        /// If there is invalid xml data
        /// or
        /// If there is invalid xml data
        /// </exception>
        public abstract IFirmwareConfiguration DeserializeFirmwareConfig(string serializedData);

        /// <summary>
        /// Deserializes the identity MDA.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        /// <returns>Audiology Indentity MDA instance</returns>
        /// <exception cref="System.InvalidOperationException">
        /// If there is invalid xml data
        /// or
        /// If there is a product mismatch with the firmware configuration
        /// </exception>
        public abstract IAudiologyIdentityMda DeserializeIdentityMDA(string serializedData);

        /// <summary>
        /// Deserializes the fitting MDA.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        /// <returns>IFittingMda instance</returns>
        /// <exception cref="System.InvalidOperationException">
        /// If there is invalid xml data
        /// or
        /// If the mda sections are not correct
        /// </exception>
        public abstract IFittingMda DeserializeFittingMDA(string serializedData);

        /// <summary>
        /// Deserializes the instrument.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        /// <param name="firmwareDefinitionType">Definition type of the firmware.</param>
        /// <returns>
        /// Instance of IAudiologyInstrument
        /// </returns>
        /// <exception cref="System.InvalidOperationException">If there is invalid xml data</exception>
        public abstract IAudiologyInstrument DeserializeInstrument(string serializedData, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);

        /// <summary>
        /// Deserializes the instrument with given firmware config.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        /// <param name="fwConfig">Firmware configuration.</param>
        /// <param name="firmwareDefinitionType">Definition type of the firmware.</param>
        /// <returns>Instance of IAudiologyInstrument</returns>
        public abstract IAudiologyInstrument DeserializeInstrument(string serializedData, IFirmwareConfiguration fwConfig, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);

        /// <summary>
        /// Deserializes the instrument from its binary (GPB) form.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        /// <returns>Instance of IAudiologyInstrument</returns>
        public abstract IAudiologyInstrument DeserializeInstrument(byte[] serializedData);

        #endregion Abstract Methods

        #region Virtual and base methods

        #region Static methods

        /// <summary>
        /// Adds the instrument level adjustment to IAudiologyInstrument by its name
        /// </summary>
        /// <param name="adj">The adjustment object that is created</param>
        /// <param name="audInst">The instrument that the adjustment object is being added to base on the name</param>
        public static void AddInstrumentAdjustmentToInstrument(HIAInstrumentAdjustmentBase adj, IAudiologyInstrument audInst)
        {
            // Passing false means IndicatorToneAdjustments is never touched by this overload.
            AddInstrumentAdjustmentToInstrument(adj, audInst, false);
        }

        /// <summary>
        /// Adds the instrument level adjustment to AudiologyInstrument by its name
        /// </summary>
        /// <param name="adj">The adjustment object that is created</param>
        /// <param name="audInst">The instrument that the adjustment object is being added to base on the name</param>
        /// <param name="indicatorToneLevelAdjustment">
        /// If the adjustment is suppose to be added to the instrument indicator tone dictionary as well
        /// there will be repeats in the Adjustment Dictionary and this dictionary
        /// </param>
        public static void AddInstrumentAdjustmentToInstrument(HIAInstrumentAdjustmentBase adj, IAudiologyInstrument audInst, bool indicatorToneLevelAdjustment)
        {
            // A null adjustment is ignored. audInst is not checked and must be non-null.
            if (adj == null)
            {
                return;
            }

            // Names the instrument reports as unsupported are dropped. The adjustment is neither
            // added nor parented, and no error is raised.
            if (audInst.HasUnsupportedAdjustmentKey(adj.Name))
            {
                return;
            }

            // A second adjustment with the same name replaces the first, so the last call wins.
            // Removing the old entry first keeps the Add below from meeting a duplicate key.
            if (audInst.Adjustments.ContainsKey(adj.Name))
            {
                audInst.Adjustments.Remove(adj.Name);
                // The parent is cleared on the incoming adj and set again just below. The object
                // that was stored under this name before is removed from the dictionary, and no
                // call is made on it.
                adj.UnsetParentInstrumentOnBaseClass();
                if (indicatorToneLevelAdjustment)
                {
                    // The indicator-tone entry is removed only when the flag is set. An entry
                    // added by an earlier call with the flag set stays in IndicatorToneAdjustments
                    // if this call passes false.
                    audInst.IndicatorToneAdjustments.Remove(adj.Name);
                }
            }

            // The parent is set before the adjustment is added, so the adjustment already knows
            // its instrument once it can be found by name.
            adj.SetParentInstrumentOnBaseClass(audInst);
            audInst.Adjustments.Add(adj.Name, adj);
            if (indicatorToneLevelAdjustment)
            {
                // Indicator-tone adjustments are stored in both dictionaries under the same name,
                // so the same object is listed twice.
                audInst.IndicatorToneAdjustments.Add(adj.Name, adj);
            }
        }

        /// <summary>
        /// Save the instrument’s Increase and Decrease indicator user adjustment track them for position changes
        /// </summary>
        /// <param name="adj">increasePlusDecrease VC Indicator User Adjustment to save</param>
        /// <param name="audInst">Instrument to fill</param>
        protected void SaveIncreasePlusDecreaseVCIndicatorAdjustments(HIAInstrumentAdjustmentBase adj, IAudiologyInstrument audInst)
        {
            // A null adjustment is ignored. audInst is not checked and must be non-null.
            if (adj != null)
            {
                // This dictionary is separate from audInst.Adjustments and is not kept in step
                // with it. A name already present here is replaced, so the last call wins.
                if (audInst.IncreasePlusDecreaseVCIndicatorAdjustments.ContainsKey(adj.Name))
                {
                    audInst.IncreasePlusDecreaseVCIndicatorAdjustments.Remove(adj.Name);
                    adj.UnsetParentInstrumentOnBaseClass();
                }

                // The adjustment is parented to audInst even though it is not placed in
                // audInst.Adjustments.
                adj.SetParentInstrumentOnBaseClass(audInst);
                audInst.IncreasePlusDecreaseVCIndicatorAdjustments.Add(adj.Name, adj);
            }
        }

        /// <summary>
        /// Saves the volume control indicators in the VC Increase And Decrease dictionary
        /// </summary>
        /// <param name="audInst">Instrument to fill</param>
        /// <param name="indicatorID">Indicator to add</param>
        /// <param name="indicator">Indicator to add</param>
        protected void SaveVcIncreaseAndDecreaseIndicators(IAudiologyInstrument audInst, IndicatorID indicatorID, IIndicator indicator)
        {
            // A null instrument or indicator is skipped without error.
            if (audInst != null && indicator != null)
            {
                // Any indicator already stored under this ID is replaced, so the last call wins.
                if (audInst.VcIncreaseAndDecreaseIndicators.ContainsKey(indicatorID))
                {
                    audInst.VcIncreaseAndDecreaseIndicators.Remove(indicatorID);
                }

                audInst.VcIncreaseAndDecreaseIndicators.Add(indicatorID, indicator);
            }
        }

        /// <summary>
        /// Adds a HIA memory adjustment to the memory.
        /// </summary>
        /// <param name="memAdjustment">Memory adjustment</param>
        /// <param name="mem">Memory containing the adjustments.</param>
        public static void AddMemoryAdjustment(HIAMemoryAdjustmentBase memAdjustment, HIAMemory mem)
        {
            // A null memory, or a memory without an Adjustments collection, makes the call a
            // silent no-op.
            if (mem?.Adjustments == null)
            {
                return;
            }

            // A null adjustment is ignored, and mem is left unchanged.
            if (memAdjustment == null)
            {
                return;
            }

            // The parent memory is set before the add. If the add rejects the name, the adjustment
            // already points at mem anyway.
            memAdjustment.SetParentMemory(mem);
            // Unlike the instrument-level add, an existing name is not removed first. Each memory
            // adjustment name is therefore expected to be added only once per memory.
            mem.Adjustments.Add(memAdjustment.Name, memAdjustment);
        }

        /// <summary>
        /// Adds a HIA Multiadjustment to the memory
        /// </summary>
        /// <param name="adjustment">Multiadjustment to add to the memory</param>
        /// <param name="mem">Memory containing the adjustments.</param>
        /// <returns>Success want memory to ref this instead</returns>
        /// <exception cref="System.ArgumentNullException">Null memory in the arguments.</exception>
        public static MultiAdjustmentBase AddMultiMemoryAdjustment(MultiAdjustmentBase adjustment, HIAMemory mem)
        {
            if (mem == null)
            {
                // A null memory throws here, whereas AddMemoryAdjustment returns silently for a
                // null memory.
                throw new ArgumentNullException(nameof(mem));
            }

            // A null adjustment adds nothing and is returned as null. No parent is set on the
            // adjustment in either case.
            if (adjustment != null)
            {
                mem.MultiAdjustments.Add(adjustment.Name, adjustment);
            }

            // The same instance is returned, so the caller can keep a reference to it in one
            // statement.
            return adjustment;
        }

        #endregion Static methods

        /// <summary>
        /// Called to wrap up the instrument after channels memories and bands have been created.
        /// It does not have any bands or levels so they are to be associated with the memory but not both.
        /// </summary>
        /// <param name="adjOverallMaxOutput">Adjustment that will group all channel maxout in post building adjustments.</param>
        /// <param name="memory">Memory containing the adjustments to collect against.</param>
        protected virtual void OnAddOverallMaxOutputMultiAdjustments(HIAOverallMaxOutputMultiAdjustment adjOverallMaxOutput, HIAMemory memory)
        {
            // memory and adjOverallMaxOutput must be non-null. The channels must already be built,
            // because only channels present in memory.Channels at this point are grouped.
            foreach (IChannel chan in memory.Channels)
            {
                // Each channel's MaxOutput adjustment is keyed by its own Name followed by the
                // channel index. For an adjustment named MaxOutput, channel 3 gives "MaxOutput3".
                // The index suffix is what keeps the keys from different channels distinct. Every
                // channel in the memory is expected to hold an entry under "MaxOutput".
                adjOverallMaxOutput.Adjustments.Add(chan.Adjustments["MaxOutput"].Name + chan.ChannelIndex, chan.Adjustments["MaxOutput"]);
            }
        }

        /// <summary>
        /// Fill instrument specific lists with adjustment objects
        /// </summary>
        /// <param name="audiologyInstrumentConfig">Hearing instrument configuration data from the AudiologyInstrumentDefinition</param>
        /// <param name="hiaInstrument">Instrument to fill</param>
        protected virtual void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
        }

        /// <summary>
        /// Update the memory adjustment with its parameters given the instrument requirements
        /// </summary>
        /// <param name="hiaInstrument">Instrument to fill</param>
        /// <param name="trusted">If trusted call the parameter setter, if not call x.setPosition</param>
        /// <param name="reflectEnvironmentAlso">Whether to process environment transforms, or just honor Reference memory.</param>
        protected virtual void ReflectMemoryAdjustmentsForSpecificInstrument(HIAInstrument hiaInstrument, bool trusted, bool reflectEnvironmentAlso)
        {
            // Override these in derived classes as needed
        }

        /// <summary>
        /// Initializes the adjustment's parameters based on the positions.
        /// </summary>
        /// <param name="adjustmentToSync">The adjustment to sync.</param>
        /// <param name="trusted">Use the trusted parameter setter or not.</param>
        /// <param name="adjustments">The available adjustments to initialize from.</param>
        private static void AdjustmentSyncWithParameters(string adjustmentToSync, bool trusted, MemoryAdjustments adjustments)
        {
            // A null entry is skipped. Any non-null entry must derive from HIAAdjustmentBase,
            // because the direct cast throws InvalidCastException otherwise.
            if (adjustments[adjustmentToSync] != null)
            {
                ((HIAAdjustmentBase)adjustments[adjustmentToSync]).SyncPositionWithParameters(trusted);
            }
        }

        #endregion Virtual and base methods
    }
}
