/*
 * Serves as the common base for best-fit implementations that set hearing-instrument adjustments
 * after a fitting. The constructor creates a target match service and an empty adjustment
 * collection, which derived classes share through protected fields. Derived classes raise the
 * reserve-gain and optimized-curve events through helpers whose ref flag lets subscribers change
 * the caller's decision, and they report recommended gains through the diagnostic event. Most
 * public hooks are empty or return null or false here and become active only when overridden.
 * Protected routines set memory-level and instrument-level adjustment positions from the pediatric
 * group, and Dispose detaches all handlers and clears the adjustment collection.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.TargetMatch;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using System.Linq;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// The base class for best fit
    /// </summary>
    public abstract class BestFitBase : IBestFit, IDisposable
    {
        /// <summary>
        /// The target match service used by the best fit
        /// </summary>
        protected TargetMatchService m_TargetMatchService;
        /// <summary>
        /// The adjustments collected by the best fit
        /// </summary>
        protected BestFitAdjustments m_BestFitAdjustments;

        #region Event Firer Method
        /// <summary>
        /// Occurs when [diagnostic event].
        /// </summary>
        public event BestFitDiagnosticEvent DiagnosticEvent;
        /// <summary>
        /// Occurs when the reserve gain is about to change.
        /// </summary>
        public event ChangingReserveGain ChangingReserveGainEvent;
        /// <summary>
        /// Occurs when deciding whether to use optimized target curves.
        /// </summary>
        public event UseOptimizedTargetCurves UseOptimizedTargetCurvesEvent;
        /// <summary>
        /// Raise event for changing reserve gain
        /// </summary>
        /// <param name="bAllow"></param>
        /// <param name="instrument"></param>
        protected void OnChangingReserveGainEvent(ref bool bAllow, IAudiologyInstrument instrument)
        {
            // With no subscribers the call is skipped and bAllow keeps the caller's value. Because
            // the flag is passed by ref, every handler in the invocation list writes to the same
            // variable, so each handler sees the value left by the one before it, and the caller
            // reads the last value written.
            if (this.ChangingReserveGainEvent != null)
            {
                this.ChangingReserveGainEvent(ref bAllow, instrument);
            }
        }
        /// <summary>
        /// Raise event for changing deciding whether to use optimized target in consideration of unreachable frequencies
        /// </summary>
        /// <param name="bAllow"></param>
        /// <param name="eliminatedFrequencies"></param>
        protected void OnUseOptimizedTargetCurvesEvent(ref bool bAllow, int[] eliminatedFrequencies)
        {
            // Follows the same ref-flag pattern as the reserve-gain helper, so handlers can turn
            // the optimized-curve decision on or off for the frequencies passed in. Without
            // subscribers the caller's value stands unchanged.
            if (this.UseOptimizedTargetCurvesEvent != null)
            {
                this.UseOptimizedTargetCurvesEvent(ref bAllow, eliminatedFrequencies);
            }
        }
        #endregion Event Firer Method

        /// <summary>
        /// The BestFit base class
        /// </summary>
        protected BestFitBase()
        {
            // Both objects exist from construction onward, so derived classes can use them without
            // a null check. After Dispose, however, m_BestFitAdjustments is null.
            m_TargetMatchService = new TargetMatchService();
            m_BestFitAdjustments = new BestFitAdjustments();
        }
        /// <summary>
        /// Raises the diagnostic event with the recommended gains
        /// </summary>
        /// <param name="BandGain"></param>
        /// <param name="ChannelGainSoft"></param>
        /// <param name="ChannelGainAverage"></param>
        /// <param name="ChannelGainLoud"></param>
        /// <param name="targetMatchService"></param>
        protected void RaiseDiagnosticEventForRecommendedGains(
            double[] BandGain,
            double[] ChannelGainSoft,
            double[] ChannelGainAverage,
            double[] ChannelGainLoud,
            TargetMatchService targetMatchService)
        {
            // Returns before building the event arguments when nobody listens, so the arrays and
            // service are only wrapped when a handler will receive them.
            if (DiagnosticEvent == null)
                return;
            EventArgs e;
            e = new RaiseDiagnosticEventForRecommendedGains(BandGain, ChannelGainSoft, ChannelGainAverage, ChannelGainLoud, targetMatchService);
            if (DiagnosticEvent != null)
            {
               
                DiagnosticEvent(this, e);
            }
        }
        /// <summary>
        /// Gets the channels cutoffs for the specified product. The results array will always
        /// have the size of total number of channels - 1.
        /// </summary>
        /// <param name="instrument">the instrument containing the CC metadata</param>
        /// <returns>array of cutoffs</returns>
        protected virtual int[] GetChannelCrossovers(IAudiologyInstrument instrument, int memoryIndex)
        {
            // The memory is fetched by index from the instrument and cast to IMemory; only its
            // channel list is read.
            IMemory memory = (IMemory)instrument.GetMemory(memoryIndex);

            int channelCount = memory.Channels.Count;
            // Crossovers sit between adjacent channels, so the array has one entry fewer than the
            // channel count. For example, four channels with high edges of 500, 1000, 2000 and
            // 8000 yield [500, 1000, 2000]. The last channel's upper edge is not a crossover. One
            // channel yields an empty array, and zero channels gives a negative size, which throws
            // OverflowException.
            int[] channelCrossovers = new int[channelCount - 1];

            for (int i = 0; i < channelCount - 1; i++)
                channelCrossovers[i] = memory.Channels[i].HighFrequency;

            return channelCrossovers;

        }
        /// <summary>
        /// Copies BestFit properties that are based on the target curve
        /// from one memory to another 
        /// </summary>
        public virtual void Swapfit(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, int sourceMemoryIndex, int destinationMemoryIndex)
        { }
        /// <summary>
        /// The hooks that follow have empty bodies or return null or false, so they change nothing
        /// until a derived class overrides them.
        /// </summary>
        public virtual void SyncSelfLearningWithMemory(IAudiologyInstrument instrument, int memoryIndex)
        { }
        public virtual void LoadBestFitParametersAndReflect(IAudiologyInstrument instrument, int memoryIndex)
        { }
        public virtual void LoadBestFitParametersAndReflect(IAudiologyInstrument instrument, int memoryIndex, bool suppressInstrumentAdjustmentReflection)
        { }
        /// <summary>
        /// Every concrete best fit must supply this. The opposite-side air-conduction audiogram is
        /// optional and defaults to null.
        /// </summary>
        public abstract void BestFitMemory(IAudiologyInstrument instrument, Target target, int memoryIndex, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram = null);
        /// <summary>
        /// Forwards to the nullable-index overload with no memory index. That overload is empty
        /// here, so unless it is overridden, calls through either overload have no effect.
        /// </summary>
        public virtual void ExecuteBeepToneLevelBestFitRules(IAudiologyInstrument instrument, Target target, PediatricGroup pediatricGroup)
        { ExecuteBeepToneLevelBestFitRules(instrument, null, target, pediatricGroup); }
        public virtual void ExecuteBeepToneLevelBestFitRules(IAudiologyInstrument instrument, int? memoryIndex, Target target, PediatricGroup pediatricGroup)
        { }
        public abstract void ExecuteInstrumentAdjustmentBestFitRules(IAudiologyInstrument instrument, PediatricGroup pediatricGroup, BestFitFitting bestFitFitting);
        public virtual void ExecuteWirelessInstrumentAdjustmentBestFitRules(IAudiologyInstrument instrument, BestFitFitting bestFitFitting)
        { }
        /// <summary>
        /// Callers receive null rather than customized curves unless a derived class provides them.
        /// </summary>
        public virtual Curve[] CustomizeTargetCurves(Zenrovio.Hia.Audiology.TargetGeneration.Target target, bool useOptimizedTargetCurves)
        { return null; }
        public virtual Curve GetZeroGain70dBInputResponse(IAudiologyInstrument audiologyInstrument, int Memory)
        { return null; }
        public virtual void TakeAidOutOfManufacturingMode(IAudiologyInstrument audiologyInstrument)
        { }
        public virtual void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
        { }
        public virtual void PrepareMemoryForEnvironmentSet(IAudiologyInstrument instrument, int memoryIndex, bool suppressInstrumentAdjustmentReflection)
        { }
        /// <summary>
        /// Defaults to false, so the non-acoustic path is never requested unless a derived class
        /// says otherwise.
        /// </summary>
        public virtual bool IsNonAcousticBestFitRequired(IAudiologyInstrument instrument)
        { return false; }

        public virtual Target GetStarNormalTarget(IAudiologyInstrument instrument)
        { return null; }
        public virtual  Target GetFormulaSpecificTarget(IAudiologyInstrument instrument, FittingFormula fittingFormula)
        { return null; }
        public virtual void ExecuteFeatureBasedMemoryInitialization(IAudiologyInstrument instrument, int memoryIndex)
        { }
        public virtual void ExecuteInvalidAudiogramInitialization(IAudiologyInstrument instrument, int memoryIndex)
        { }
        public virtual void ExecuteCrosBiCrosAdjustmentBestFitRules(IAudiologyInstrument instrument, int memoryIndex)
        { }

        /// <summary>
        /// Applies the best fit rules for the memory adjustments of the given memory
        /// </summary>
        /// <param name="instrument">the instrument</param>
        /// <param name="memoryIndex">the memory to adjust</param>
        /// <param name="pediatricGroup">the pediatric group</param>
        protected void ExecuteMemoryAdjustmentBestFitRules(IAudiologyInstrument instrument, int memoryIndex, PediatricGroup pediatricGroup)
        {
            // Adjustments are looked up by name, and every result is null-checked before use,
            // either directly or inside SetAdjustmentToPosition. A memory that lacks some of these
            // adjustments is therefore handled without error.
            IMemory memory = instrument.GetMemory(memoryIndex);
            IAdjustment directionality = memory.Adjustments["Directionality"];
            IAdjustment lowFrequencyRollOff = memory.Adjustments["DirectionalLowFrequencyRollOff"];
            IAdjustment feedbackCancellation = memory.Adjustments["FeedbackCancellation"];
            IAdjustment quietGainReduction = memory.Adjustments["QuietGainReduction"];
            IAdjustment windNoiseGainReduction = memory.Adjustments["WindNoiseGainReduction"];
            IAdjustment noiseOnlyGainReduction = memory.Adjustments["NoiseOnlyGainReduction"];
            IAdjustment machineNoiseGainReduction = memory.Adjustments["MachineNoiseGainReduction"];
            IAdjustment otherSpeechGainReduction = memory.Adjustments["OtherSpeechGainReduction"];
            IAdjustment singleMicNoiseReduction = memory.Adjustments["SingleMicNoiseReduction"];
            IAdjustment musicAdaptation = memory.Adjustments["MusicAdaptation"];

            // Each pediatric group has its own table of positions. Any value outside the four
            // known groups throws before any later step runs.
            switch (pediatricGroup)
            {
                case PediatricGroup.None:
                    if (directionality != null && directionality.Enabled)
                    {
                        // The directionality position is chosen by the first test that holds. If
                        // the product family maps to unknown firmware, it is set to 2. If the
                        // omni-directional-default feature is supported, or the memory is a music
                        // memory, it is set to 0. Otherwise it is 3 when the taper has more than
                        // three positions and 2 when it does not. For example, a taper of 4
                        // positions gives 3, and a taper of 3 gives 2.
                        if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToFirmware() == Firmware.Unknown)
                            ((IPositionAdjustment)directionality).Position = 2;
                        else if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OmniDirectionalDefault))
                            ((IPositionAdjustment)directionality).Position = 0;
                        else if (memory.IsMusicMECOMemory())
                            ((IPositionAdjustment)directionality).Position = 0;
                        else
                            ((IPositionAdjustment)directionality).Position = directionality.Taper.Count > 3 ? 3 : 2;
                    }
                    // Feedback cancellation is moved to position 1 only when it exists and is
                    // enabled. A disabled adjustment keeps its current position.
                    if (feedbackCancellation != null && feedbackCancellation.Enabled)
                        ((IPositionAdjustment)feedbackCancellation).Position = 1;
                    // This firmware test reads the config's Firmware property, whereas the
                    // directionality test above converts the product family. The two checks can
                    // therefore differ for the same instrument.
                    if (instrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Unknown)
                        SetAdjustmentToPosition(lowFrequencyRollOff, 0);
                    if (instrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Unknown)
                    {
                        // The helper applies the second number only when the taper has more than
                        // two positions. Families matching this test get 3 if the taper has more
                        // than two positions, otherwise 1. Other families get 2 if the taper has
                        // more than two positions, otherwise 1.
                        if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazBased16NXInstrumentOrNewer16())
                            SetAdjustmentToPosition(quietGainReduction, 1, 3);
                        else
                            SetAdjustmentToPosition(quietGainReduction, 1, 2);
                    }
                    // The music position follows the taper size: 4 or more positions give 3,
                    // exactly 3 give 2, and anything smaller gives 1. Unlike directionality, this
                    // adjustment is set without checking Enabled.
                    if (musicAdaptation != null)
                        SetAdjustmentToPosition(musicAdaptation, musicAdaptation.Taper.Count > 3 ? 3 : musicAdaptation.Taper.Count > 2 ? 2 : 1);
                    break;
                // For infants, every noise and gain-reduction feature and the low-frequency
                // roll-off go to position 0, regardless of taper size.
                case PediatricGroup.Infant:
                    if (directionality != null && directionality.Enabled)
                        ((IPositionAdjustment)directionality).Position = 0;
                    if (feedbackCancellation != null && feedbackCancellation.Enabled)
                        ((IPositionAdjustment)feedbackCancellation).Position = 1;
                    SetAdjustmentToPosition(quietGainReduction, 0);
                    SetAdjustmentToPosition(windNoiseGainReduction, 0);
                    SetAdjustmentToPosition(machineNoiseGainReduction, 0);
                    SetAdjustmentToPosition(otherSpeechGainReduction, 0);
                    SetAdjustmentToPosition(noiseOnlyGainReduction, 0);
                    SetAdjustmentToPosition(singleMicNoiseReduction, 0);
                    SetAdjustmentToPosition(lowFrequencyRollOff, 0);
                    break;
                // For three-to-five-year-olds, the noise features move to position 1 only when
                // their taper has more than two positions. Single-mic noise reduction is fixed at
                // 1, and quiet gain reduction stays at 0.
                case PediatricGroup.ThreeToFive:
                    if (directionality != null && directionality.Enabled)
                        ((IPositionAdjustment)directionality).Position = 0;
                    if (feedbackCancellation != null && feedbackCancellation.Enabled)
                        ((IPositionAdjustment)feedbackCancellation).Position = 1;
                    SetAdjustmentToPosition(quietGainReduction, 0);
                    SetAdjustmentToPosition(windNoiseGainReduction, 0, 1);
                    SetAdjustmentToPosition(machineNoiseGainReduction, 0, 1);
                    SetAdjustmentToPosition(otherSpeechGainReduction, 0, 1);
                    SetAdjustmentToPosition(noiseOnlyGainReduction, 0, 1);
                    SetAdjustmentToPosition(singleMicNoiseReduction, 1);
                    SetAdjustmentToPosition(lowFrequencyRollOff, 0);
                    break;
                // Matches the three-to-five table except that quiet gain reduction goes to 1
                // instead of 0.
                case PediatricGroup.SchoolAged:
                    if (directionality != null && directionality.Enabled)
                        ((IPositionAdjustment)directionality).Position = 0;
                    if (feedbackCancellation != null && feedbackCancellation.Enabled)
                        ((IPositionAdjustment)feedbackCancellation).Position = 1;
                    SetAdjustmentToPosition(quietGainReduction, 1);
                    SetAdjustmentToPosition(windNoiseGainReduction, 0, 1);
                    SetAdjustmentToPosition(machineNoiseGainReduction, 0, 1);
                    SetAdjustmentToPosition(otherSpeechGainReduction, 0, 1);
                    SetAdjustmentToPosition(noiseOnlyGainReduction, 0, 1);
                    SetAdjustmentToPosition(singleMicNoiseReduction, 1);
                    SetAdjustmentToPosition(lowFrequencyRollOff, 0);
                    break;
                default:
                    throw new AudiologyException("Unknown pediatric group for Best fit rules: " + pediatricGroup.ToString());
            }

            // Runs after the group tables, so an adjustment that also implements
            // IBestFitHandlingAdjustment ends up with its own best-fit setting for the group,
            // replacing any position assigned above.
            foreach (IMemoryAdjustment adjustment in memory.Adjustments.Values.Where(adj => adj is IBestFitHandlingAdjustment))
            {
                IBestFitHandlingAdjustment bestFitHandlingAdjustment = (IBestFitHandlingAdjustment)adjustment;
                bestFitHandlingAdjustment.SetToBestFitSetting(pediatricGroup);
            }

            // Applied last and for every group, including None, so the natural-ear adjustment
            // always finishes at 0 when present.
            IMemoryAdjustment naturalEar = memory.Adjustments["NaturalEarEnabled"];
            if (naturalEar != null)
                ((IPositionAdjustment)naturalEar).Position = 0;
        }

        /// <summary>
        /// Applies the pediatric best fit rules for the instrument adjustments
        /// </summary>
        /// <param name="instrument">the instrument</param>
        /// <param name="pediatricGroup">the pediatric group</param>
        /// <param name="includeBeepToneEnableLogic">whether beep tones are enabled as well</param>
        protected void ExecutePediatricInstrumentAdjustmentBestFitRules(IAudiologyInstrument instrument, PediatricGroup pediatricGroup, bool includeBeepToneEnableLogic)
        {
            // These are instrument-wide adjustments, not per-memory ones. Like the memory lookups,
            // each may be null and is only touched through null-checked paths.
            IAdjustment includeLastMemoryInRotation = instrument.Adjustments["IncludeLastMemoryInRotation"];
            IAdjustment dtmfVolumeControlEnabled = instrument.Adjustments["DTMFVolumeControlEnabled"];
            IAdjustment lowBatteryBeepTonesEnabled = instrument.Adjustments["LowBatteryBeepTonesEnabled"];
            IAdjustment shutdownToneEnabled = instrument.Adjustments["ShutdownToneEnabled"];
            IAdjustment memoryChangeBeepTonesEnabled = instrument.Adjustments["MemoryChangeBeepTonesEnabled"];
            IAdjustment telephoneBeepTonesEnabled = instrument.Adjustments["TelephoneBeepTonesEnabled"];
            IAdjustment selfDiagEnable = instrument.Adjustments["SelfDiagEnable"];

            switch (pediatricGroup)
            {
                // An adult fitting leaves every instrument adjustment and user control as it is.
                case PediatricGroup.None:
                    break;
                // Infants lose the last memory from rotation and both rotary volume controls, and
                // DTMF and self-diagnostics are set to 0. Beep tones are not touched in this
                // group, even when includeBeepToneEnableLogic is true.
                case PediatricGroup.Infant:
                    SetAdjustmentToPosition(includeLastMemoryInRotation, 0);
                    SetCapSwitchToMemoryTouchOnly(instrument);
                    instrument.UserControlManager.EnableAnalogRotaryVolumeControl(false);
                    SetAdjustmentToPosition(dtmfVolumeControlEnabled, 0);
                    instrument.UserControlManager.EnableDigitalRotaryVolumeControl(false);
                    SetAdjustmentToPosition(selfDiagEnable, 0);
                    break;
                case PediatricGroup.ThreeToFive:
                    SetAdjustmentToPosition(includeLastMemoryInRotation, 0);
                    // Beep tones change only when the caller asks for them, so the same routine
                    // can run without altering tone settings.
                    if (includeBeepToneEnableLogic)
                    {
                        SetAdjustmentToPosition(lowBatteryBeepTonesEnabled, 1);
                        SetAdjustmentToPosition(shutdownToneEnabled, 1);
                    }
                    SetCapSwitchToMemoryTouchOnly(instrument);
                    instrument.UserControlManager.EnableAnalogRotaryVolumeControl(false);
                    SetAdjustmentToPosition(dtmfVolumeControlEnabled, 0);
                    instrument.UserControlManager.EnableDigitalRotaryVolumeControl(false);
                    break;
                // School-aged children keep the last memory in rotation (position 1). When the
                // flag is set, they also get memory-change and telephone beeps in addition to the
                // low-battery and shutdown tones.
                case PediatricGroup.SchoolAged:
                    SetAdjustmentToPosition(includeLastMemoryInRotation, 1);
                    instrument.UserControlManager.EnableDigitalRotaryVolumeControl(false);
                    if (includeBeepToneEnableLogic)
                    {
                        SetAdjustmentToPosition(lowBatteryBeepTonesEnabled, 1);
                        SetAdjustmentToPosition(shutdownToneEnabled, 1);
                        SetAdjustmentToPosition(memoryChangeBeepTonesEnabled, 1);
                        SetAdjustmentToPosition(telephoneBeepTonesEnabled, 1);
                    }
                    SetCapSwitchToMemoryTouchOnly(instrument);
                    instrument.UserControlManager.EnableAnalogRotaryVolumeControl(false);
                    SetAdjustmentToPosition(dtmfVolumeControlEnabled, 0);
                    break;
                default:
                    throw new AudiologyException("Unknown pediatric group for Pediatric Best fit rules: " + pediatricGroup.ToString());
            }
        }

        /// <summary>
        /// Does nothing on circuits without capacitive gesture control. Otherwise it sets the sweep
        /// gesture to 0 and the short press to 1.
        /// </summary>
        private void SetCapSwitchToMemoryTouchOnly(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.CapacitiveGestureControl))
            {
                SetAdjustmentToPosition(ai.Adjustments["GestureCapacativeSweep"], 0);
                SetAdjustmentToPosition(ai.Adjustments["GestureShortPress"], 1);
            }
        }

        /// <summary>
        /// A null adjustment is ignored. A non-null adjustment that does not implement
        /// IPositionAdjustment makes the cast throw InvalidCastException.
        /// </summary>
        private void SetAdjustmentToPosition(IAdjustment adjustment, int position)
        {
            if (adjustment != null)
                ((IPositionAdjustment)adjustment).Position = position;
        }

        /// <summary>
        /// The taper size decides between the two positions: the desired position applies only
        /// above two taper positions. For example, (adjustment, 0, 1) sets 0 on a two-position
        /// taper and 1 on a three-position taper. A null adjustment is ignored.
        /// </summary>
        private void SetAdjustmentToPosition(IAdjustment adjustment, int defaultPosition, int desiredPosition)
        {
            if (adjustment != null)
            {
                int position = defaultPosition;
                if (adjustment.Taper.Count > 2)
                    position = desiredPosition;
                ((IPositionAdjustment)adjustment).Position = position;
            }
        }

        #region IDisposable Implementation

        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            // Setting the events to null releases references to subscribers, so handlers are no
            // longer invoked and the subscribers are no longer held by this object.
            this.ChangingReserveGainEvent = null;
            this.DiagnosticEvent = null;
            this.UseOptimizedTargetCurvesEvent = null;
            // The null check means a second Dispose call skips this block. Afterwards
            // m_BestFitAdjustments is null for any later use by derived code.
            if (m_BestFitAdjustments != null)
            {
                m_BestFitAdjustments.Clear();
                m_BestFitAdjustments = null;
            }
            
        }

        #endregion
    }
}
