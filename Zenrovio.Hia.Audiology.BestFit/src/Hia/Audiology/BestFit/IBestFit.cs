using System;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// One rule parsed from BestFit.config. Integer fields hold int.MinValue when absent, except
    /// MaximumLevel which holds int.MaxValue; string fields hold an empty string when absent.
    /// </summary>
    public struct RuleData
    {
        public string RuleName;
        public string RuleType;
        /// <summary>
        /// int.MinValue when the memory element carried no attribute.
        /// </summary>
        public int MemoryIndex;
        public int ChannelIndex;
        public string AdjustmentName;
        public int AdjustmentPosition;
        public string Feature;
        public int PositionIfPresent;
        public int PositionIfNotPresent;
        public string SourceAdjustmentName;
        public string TargetAdjustmentName;
        public int RelativePosition;
        public int LevelOffsetFromThreshold;
        /// <summary>
        /// Default int.MinValue and int.MaxValue leave the range unbounded on a side with no
        /// attribute.
        /// </summary>
        public int MinimumLevel;
        public int MaximumLevel;
    }

    /// <summary>
    /// Enables client application to catch the when the Reserve gain will be used.
    /// </summary>
    /// <param name="bAllow">Set to true allows the use of reserve gain (default), false doesn't allow the use of reserve gain</param>
    public delegate void ChangingReserveGain(ref bool bAllow, Instrument.IAudiologyInstrument inst);

    /// <summary>
    /// Enables client application to catch the when the optimized target curves are used.
    /// </summary>
    /// <param name="bAllow">
    /// Set to true allows the use of optimized target curves (default), false doesn't allow the use of
    /// optimized target curves. If target curves are not optimized for compression and target matching, then this may
    /// indicate unoptimized target curves should be used.
    /// </param>
    public delegate void UseOptimizedTargetCurves(ref bool bAllow, int[] eliminatedFrequencies);

    /// <summary>
    /// Use this interface to apply best fit  standards to hearing instruments.  Best fit standards take the current firmware settings of
    /// the instrument, and attempt to modify them ensure an optimal "best" fit across a wide variety of patients with varying audiogram thresholds.
    /// Best fit algorithms typically required the determination of a target; and then an attempt to match that target while attempting to 
    /// satisfy typical constraints such as attack/release times, comfort to soft and loud sounds, target insertion gain match.
    /// </summary>
    public interface IBestFit
    {
        /// <summary>
        /// Event raised when BestFIt wants to change the Reserve gain.  This allows 
        /// the client application to provide GUI feedback indicating that the Reserve Gain is 
        /// being used.
        /// </summary>
        
        event ChangingReserveGain ChangingReserveGainEvent;   

        /// <summary>
        /// Event raised when BestFIt wants to change the target curve optimization setting.  This allows
        /// the client application to provide GUI feedback indicating that the target curve is no longer matched.
        /// </summary>
        event UseOptimizedTargetCurves UseOptimizedTargetCurvesEvent;

        /// <summary>
        /// This method executes the complete set of best fit processes accross all channels to determine the best fit of the hearing
        /// aid.  It includes all steps necessary to determine the target criteria and then attempts to match it as accurately as possible.
        /// </summary>
        /// <param name="instrument">The instrument to calculate the best fit for.</param>
        /// <param name="target">Target to use for Best fitting.</param>
        /// <param name="memoryIndex">The memory index</param>
        /// <param name="otherSideACAudiogram">The AC audiogram from the other side. The audiogram is used when bilateral binaural pre-calculator parameters are included in the rules file.</param>
        /// <param name="bestFitPref">Best fit pref class containing all the necessary.</param>
        void BestFitMemory(Instrument.IAudiologyInstrument instrument, TargetGeneration.Target target, int memoryIndex, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram=null);

        /// <summary>
        /// Sets the instrument left and right memories to the same setting.
        /// </summary>
        /// <param name="sourceInstrument">The instrument with the setting being 'swapped'</param>
        /// <param name="destinationInstrument">The instrument being 'swapped' to</param>
        /// <param name="sourceMemoryIndex">The first instrument memory index.</param>
        /// <param name="destinationMemoryIndex">The second instrument memory index.</param>
        void Swapfit(Instrument.IAudiologyInstrument sourceInstrument, Instrument.IAudiologyInstrument destinationInstrument, int sourceMemoryIndex, int destinationMemoryIndex);

        /// <summary>
        /// Loads the best fit settings for the hearing aid based on the provided memory
        /// </summary>
        /// <param name="instrument">The instrument to calculate the best fit for.</param>
        /// <param name="memoryIndex">The memory index</param>
        void LoadBestFitParametersAndReflect(Instrument.IAudiologyInstrument instrument, int memoryIndex);

        /// <summary>
        /// Loads the best fit settings for the hearing aid based on the provided memory
        /// </summary>
        /// <param name="instrument">The instrument to calculate.</param>
        /// <param name="memoryIndex">The memory index</param>
        /// <param name="suppressInstrumentAdjustmentReflection">True to suppress adjustment reflection; otherwise false.</param>
        void LoadBestFitParametersAndReflect(Instrument.IAudiologyInstrument instrument, int memoryIndex, bool suppressInstrumentAdjustmentReflection);

        /// <summary>
        /// This method prepares the instrument to integrate with a Assistant environment set for its current memory position.
        /// This method should be called soon after BestFit has been applied.
        /// </summary>
        /// <param name="instrument">Instrument to prepare for EnvironmentSet usage.</param>
        /// <param name="memoryIndex">Memory index to prepare for EnvironmentSet.</param>
        /// <param name="suppressInstrumentAdjustmentReflection">Suppress instrument adjustment if true.</param>
        void PrepareMemoryForEnvironmentSet(Instrument.IAudiologyInstrument instrument, int memoryIndex, bool suppressInstrumentAdjustmentReflection);

        /// <summary>
        /// Method to execute best fit rules for generated beep tone
        /// </summary>
        /// <param name="instrument">The instrument to calculate</param>
        /// <param name="target">Target to use for Best fitting</param>
        /// <param name="pediatricGroup">Pediatric values specified</param>
        void ExecuteBeepToneLevelBestFitRules(Instrument.IAudiologyInstrument instrument, TargetGeneration.Target target, PediatricGroup pediatricGroup);

        /// <summary>
        /// Method to execute best fit rules for generated beep tone
        /// </summary>
        /// <param name="instrument">The instrument to calculate</param>
        /// <param name="memoryindex">The memory to calculate the beep tone from based on the AttenuationIndex</param>
        /// <param name="target">Target to use for Best fitting</param>
        /// <param name="pediatricGroup">Pediatric values specified</param>
        void ExecuteBeepToneLevelBestFitRules(Instrument.IAudiologyInstrument instrument, int? memoryindex, TargetGeneration.Target target, PediatricGroup pediatricGroup);

        /// <summary>
        /// This method executes a subset of the BestFit algorithm to adjust only the instrument adjustments.  Adjustments
        /// are adjusted from their default according to specified platform BestFit rules.
        /// </summary>
        /// <param name="instrument">The instrument to write best fit algorithms for.</param>
        /// <param name="pediatricGroup">The pediatric group.</param>
        /// <param name="bestFitFitting">BestFit fitting associated with the instrument adjustments.</param>
        void ExecuteInstrumentAdjustmentBestFitRules(Instrument.IAudiologyInstrument instrument, PediatricGroup pediatricGroup, BestFitFitting bestFitFitting);

        /// <summary>
        /// This method executes the the BestFit algorithm to adjust only the wireless instrument adjustments.  Wireless Adjustments
        /// are adjusted from their default according to specified platform BestFit rules.
        /// </summary>
        /// <param name="instrument">The instrument to write best fit algorithms for.</param>
        /// <param name="bestFitFitting">BestFit fitting associated with the instrument adjustments.</param>
        void ExecuteWirelessInstrumentAdjustmentBestFitRules(Instrument.IAudiologyInstrument instrument, BestFitFitting bestFitFitting);

        /// <summary>
        /// Customizes the target curves.
        /// The curves target insertion gain responses are computed from the BestFitService's target.Curves.Insertion,
        /// which is assumed to have already been calculated from the callers target.CalculateCurves(...).
        /// The Evoke specific changes uses the initial target curves and assumes that insertion gain will not be part of the 
        /// calculation. The insertion gain equals reserve gain.
        /// </summary>
        /// <param name="target">Target to use for Best fitting.</param>
        /// <param name="useOptimizedTargetCurves">if set to <c>true</c> [use optimized target curves].</param>
        /// <returns>Customized Curves</returns>
        Curve[] CustomizeTargetCurves(TargetGeneration.Target target, bool useOptimizedTargetCurves);

        /// <summary>
        /// This method returns the zero gain curve for the instrument.
        /// </summary>
        /// <param name="audiologyInstrument">The instrument.</param>
        /// <param name="Memory">The memory.</param>
        /// <returns>The Zero gain Curve for the specificed instrument</returns>
        Curve GetZeroGain70dBInputResponse(Instrument.IAudiologyInstrument audiologyInstrument, int Memory);

        /// <summary>
        /// Adjusts the named memory of the given instrument after a best fit has been applied.
        /// </summary>
        void AdjustTKSToAfterBestFit(Instrument.IAudiologyInstrument ai, int memory);

        void TakeAidOutOfManufacturingMode(Instrument.IAudiologyInstrument audiologyInstrument);

        /// <summary>
        /// Reports whether the instrument needs a best fit path that does not rely on acoustic
        /// target matching.
        /// </summary>
        bool IsNonAcousticBestFitRequired(Instrument.IAudiologyInstrument instrument);

        TargetGeneration.Target GetStarNormalTarget(Instrument.IAudiologyInstrument instrument);

        /// <summary>
        /// Builds a target for the instrument using the given fitting formula rather than the
        /// default target.
        /// </summary>
        TargetGeneration.Target GetFormulaSpecificTarget(Instrument.IAudiologyInstrument instrument, FittingFormula fittingFormula);

        /// <summary>
        /// Initialises the given memory from feature-based rules.
        /// </summary>
        void ExecuteFeatureBasedMemoryInitialization(Instrument.IAudiologyInstrument instrument, int memoryIndex);

        /// <summary>
        /// Initialises the given memory for the case of an audiogram that is not valid.
        /// </summary>
        void ExecuteInvalidAudiogramInitialization(Instrument.IAudiologyInstrument instrument, int memoryIndex);
    }
}
