/*
 * Runs best-fit and target-match operations for one fitting instrument. Each public entry point
 * picks a fit routine, usually wraps it in a delegate that first writes a pediatric group into the
 * preferences, and passes it to the FittingInstrument as a BestFitOperation inside an event
 * transaction. BestFitOperation.Run, given the FittingInstrument, checks the target, refreshes the
 * shared preferences, mutes where the product family allows, raises the starting and complete
 * events and calls the delegate between them. A single BestFitPreferences object is shared and
 * changed by every operation, so flags such as TargetFit, SkipTargetMatch and
 * TinnitusTargetFitOnly stay set between runs unless something clears them. Reserve-gain
 * permission requests from the service go through a per-operation answer cache, and binding to an
 * audiology instrument keeps the single-memory availability flag current.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System;
using System.Linq;
using BestFitPreferences = Zenrovio.Hia.Audiology.BestFit.BestFitPreferences;
using IAudiologyInstrument = Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument;
using InspireStrings = InspireStringEnums.InspireStringKeys;
using ReserveGainGridManager = Zenrovio.Hia.Audiology.TargetGeneration.ReserveGainGridManager;
using Style = Zenrovio.Hia.Audiology.Definition.Style;
using Target = Zenrovio.Hia.Audiology.TargetGeneration.Target;
using TargetAccessUserPreferencesFacade = Zenrovio.Inspire.Framework.UserPreferencesLogicCore.TargetAccessUserPreferencesFacade;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// One instance serves one FittingInstrument. Its service and preferences are created with it
    /// and reused for every operation it starts.
    /// </summary>
    public class BestFitter
    {
        /// <summary>
        /// Expression-bodied, so the translated string is fetched again on every read. Run uses it
        /// as the undo text for operations that are not target-match only.
        /// </summary>
        public static string BestFitUndoText => UITranslator.GetString(InspireStrings.BestFitUndoText);
        
        private readonly FittingInstrument _FittingInstrument;
        /// <summary>
        /// Starts as Novice. InitialFitInitialize and InitialFitAll switch it only for the length
        /// of a fit and restore it in a finally block. RefreshBestFitPreferences branches on it.
        /// </summary>
        private InitialFitExperienceLevel _initialFitExperienceLevel;


        /// <summary>
        /// Null means no reserve-gain answer yet. The handler stores its first decision here and
        /// later requests reuse it. Run clears it at the start of each operation, so the user is
        /// asked at most once per operation.
        /// </summary>
        public bool? reserveGainPromptCache;
        /// <summary>
        /// Backing value for BestFitSingleAvailable. It changes only in
        /// EvaluateBestFitSingleAvailableState, which raises the changed event when the value
        /// flips.
        /// </summary>
        private bool _BestFitAvailable;

        private readonly BestFitService _BestFitService = new BestFitService();

        /// <summary>
        /// The one preferences object handed to every fit delegate. Callers and delegates write
        /// into it directly, so a field set by one operation is still set in the next unless it is
        /// refreshed or cleared.
        /// </summary>
        private readonly BestFitPreferences _BestFitPreferences = new BestFitPreferences();
        /// <summary>
        /// Null until BindToInstrument runs. It is the instrument whose memory events this object
        /// listens to and whose state the availability checks read.
        /// </summary>
        private IAudiologyInstrument _AudiologyInstrument;

        public BestFitter(FittingInstrument fi)
        {
            _FittingInstrument = fi;
            // Lets the service ask this object whether reserve gain may be changed during a fit.
            // The answer comes back through the ref parameter of the handler.
            _BestFitService.ChangingReserveGainEvent += BestFitService_ChangingReserveGainEvent;

            // Initialize the BestFit preferences
            _BestFitPreferences.LoudTargetWeight = 0;
            // Together with the loud weight above, only the average target carries weight.
            // RefreshBestFitPreferences never touches the three weights or BestFitType, so these
            // constructor values hold for the object's lifetime.
            _BestFitPreferences.AverageTargetWeight = 1;
            _BestFitPreferences.SoftTargetWeight = 0;
            _BestFitPreferences.BestFitType = BestFitType.SNPro;

            // With Novice, RefreshBestFitPreferences takes the user-preference branch rather than
            // the fixed mapping.
            _initialFitExperienceLevel = InitialFitExperienceLevel.Novice;
        }

        public static string TargetMatchUndoText => UITranslator.GetString(InspireStrings.TargetMatchUndoText);

        /// <summary>
        /// Gets our best fit preferences
        /// </summary>
        public BestFitPreferences BestFitPreferences
        {
            // Every read rebuilds the instrument- and preference-derived fields before returning
            // the shared object. Any earlier change to those particular fields is overwritten.
            // Fields outside the refresh, such as TinnitusTargetFitOnly or TargetFit, keep their
            // values.
            get
            {
                RefreshBestFitPreferences();
                return _BestFitPreferences;
            }
        }

        /// <summary>
        /// Rebuilds the per-instrument fields from the current instrument definition, fitting
        /// parameters and user preferences. It writes into the shared object rather than returning
        /// a new one.
        /// </summary>
        private void RefreshBestFitPreferences()
        {
            // True when any one of the four features is supported. It only affects the grid lookup
            // below.
            var isBFP4BBitEnabled = _FittingInstrument.Instrument.Definition.
                SupportsCircuitFeature(CircuitFeatures.BTE) ||
                _FittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Receiver) ||
                _FittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.LimaReceiver) ||
                _FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.XbitCarbon);

            // A LimaReceiver definition always gets 8. Any other definition gets the grid value
            // for its style, the flag above and the current fitting formula. For example, a BTE
            // definition without LimaReceiver looks up its style with the flag true.
            _BestFitPreferences.DesiredReserveGain = 
                _FittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.LimaReceiver)
                ? 8 : ReserveGainGridManager.Instance.GetReserveGainByDisplayStyle(
                (Style)_FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.StyleID, isBFP4BBitEnabled, _FittingInstrument.ModelAndTargetParameters.FittingFormula);

            // Created on each refresh, so changed user preferences take effect at the next read of
            // BestFitPreferences.
            var tauFacade = new TargetAccessUserPreferencesFacade();

            _BestFitPreferences.IncludeMaxOutput = true;
            _BestFitPreferences.DefaultDigitalVCRange = tauFacade.DefaultDigitalVCRange;
            // Novice: the change type follows the experience-manager preference, and the level
            // comes from the preferred default only when BirthDateManager reports support,
            // otherwise Adult. Any other level always uses VaryFrequencyResponse together with the
            // fixed mapping below.
            if (_initialFitExperienceLevel == InitialFitExperienceLevel.Novice)
            {
                _BestFitPreferences.ExperienceManagerLevelChangeType = tauFacade.IsExperienceManagerEnabled
                  ? ExperienceManagerChangeType.VaryFrequencyResponse
                  : ExperienceManagerChangeType.DisableChange;
                _BestFitPreferences.ExperienceManagerLevel = BirthDateManager.IsExperienceManagerSupported()
                    ? tauFacade.DefaultExperienceManagerLevel
                    : BestFitExperienceLevel.Adult;
            }
            else
            {
                _BestFitPreferences.ExperienceManagerLevelChangeType = ExperienceManagerChangeType.VaryFrequencyResponse;
                _BestFitPreferences.ExperienceManagerLevel = ConvertToBestFitExperienceLevel(_initialFitExperienceLevel);
            }
            // Reset to the MDA default on every refresh. The wrapping delegates write the caller's
            // group after Run has refreshed, so during a wrapped fit the caller's group is the one
            // that holds.
            _BestFitPreferences.PediatricGroup = DefaultPediatricGroup;
            // Monaural unless the instrument's supported side is Binaural.
            _BestFitPreferences.BestFitFitting = _FittingInstrument.FittingSupportedSide == Side.Binaural
                ? BestFitFitting.Binaural : BestFitFitting.Monaural;
            var genAccessUserPref = new GeneralAccessUserPreferencesFacade();
            _BestFitPreferences.ApplyAutoGainAdjust = genAccessUserPref.ApplyAutoGainAdjust;
        }

        /// <summary>
        /// Maps the initial-fit level to the best-fit level, for example FirstFewYears becomes
        /// No_improvement and Advanced becomes User5. Any value outside the four cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static BestFitExperienceLevel ConvertToBestFitExperienceLevel(InitialFitExperienceLevel level)
        {
            switch (level)
            {
                case InitialFitExperienceLevel.Novice:
                    return BestFitExperienceLevel.Inexperienced;
                case InitialFitExperienceLevel.FirstFewYears:
                    return BestFitExperienceLevel.No_improvement;
                case InitialFitExperienceLevel.OneYearPlus:
                    return BestFitExperienceLevel.Adult;
                case InitialFitExperienceLevel.Advanced:
                    return BestFitExperienceLevel.User5;
                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
        }

        /// <summary>
        /// Packages the arguments and the fit delegate into a BestFitOperation and hands it to the
        /// fitting instrument. Nothing is fitted here.
        /// </summary>
        private void RunBestFit(
            BestFitMode bestFitMode, bool targetMatchOnly, bool requiresValidTarget, 
            bool forceUseOfReserveGain, bool autoPathBestFit, BestFitOperation.BestFitDelegate bestFitImpl)
        {
            // This transaction covers only the notification. Run opens its own transaction
            // carrying the undo text.
            using (_FittingInstrument.CreateEventTransaction())
            {
                _FittingInstrument.NotifyBestFitRequested(new BestFitOperation(this, bestFitMode, targetMatchOnly, requiresValidTarget, forceUseOfReserveGain, autoPathBestFit, bestFitImpl));
            }
        }

        /// <summary>
        /// Uses the MDA's pediatric group, with the auto-path handling in Run left off.
        /// </summary>
        public void BestFitInitialize()
        {
            BestFitInitialize(DefaultPediatricGroup, false);
        }

        public void BestFitAll(bool isBinauralOperation = false)
        {
            BestFitAll(DefaultPediatricGroup, isBinauralOperation, false);
        }

        public void TargetMatchAll()
        {
            TargetMatchAll(DefaultPediatricGroup);
        }

        /// <summary>
        /// Needs a valid target and is not wrapped, so the fit uses the pediatric group from the
        /// refresh, which is the MDA default.
        /// </summary>
        public void BestFitSingle()
        {
            RunBestFit(BestFitMode.BestFitSingle, false, true, false, false, BestFitSingle_Impl);
        }

        public void Swapfit(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI, bool leftToRight)
        {
            // Goes straight to the service, outside RunBestFit. There is no transaction, no
            // events, no mute, and no refresh: the current field values of the preferences are
            // used as they stand.
            _BestFitService.BestFitFromSwapfit(leftAI, rightAI, _BestFitPreferences);
        }

        public void TargetMatchSingle()
        {
            TargetMatchSingle(DefaultPediatricGroup);
        }

        public void TargetMatchTinnitus()
        {
            TargetMatchTinnitus(DefaultPediatricGroup);
        }

        /// <summary>
        /// Fits only the current memory, then records its environment with the TargetFit flag that
        /// Run set from targetMatchOnly. Because of that flag, BestFitSingle and TargetMatchSingle
        /// record differently.
        /// </summary>
        private void BestFitSingle_Impl(IAudiologyInstrument ai, Target target, BestFitPreferences bestFitPrefs, bool isBinauralOperation, AudiogramCurve otherSideACAudiogram)
        {
            var currMemory = _FittingInstrument.CurrentMemory;

            // Workaround for issue in FL: skip TargetFit if the current memory has already been target matched in the current environment
            bestFitPrefs.SkipTargetMatch = currMemory.IsTargetMatchedOnSetEnvironment(currMemory.MemoryEnvironment);
            // The finally block clears SkipTargetMatch even when the fit throws, so the shared
            // preferences do not carry it into the next operation.
            try
            {
                _BestFitService.BestFitMemory(ai, target, currMemory.MemoryIndex, bestFitPrefs, otherSideACAudiogram);
            }
            finally
            {
                bestFitPrefs.SkipTargetMatch = false;
            }

            // Reached only when the fit returned normally. An exception from the service passes
            // through the finally block and skips this call.
            currMemory.SetEnvironment(currMemory.MemoryEnvironment, currMemory.MemoryIndex,
                                      bestFitPrefs.TargetFit, isBinauralOperation, bestFitPrefs.ApplyAutoGainAdjust);
        }

        /// <summary>
        /// Fits the current memory with the service's extra argument false. Unlike
        /// BestFitSingle_Impl, it records no memory environment afterwards.
        /// </summary>
        private void BestFitTinnitus_Impl(IAudiologyInstrument ai, Target target, BestFitPreferences bestFitPrefs,
            bool dummy_isBinauralOperation, AudiogramCurve otherSideACAudiogram)
        {
            var currMemory = _FittingInstrument.CurrentMemory;
            try
            {
                _BestFitService.BestFitMemory(ai, target, currMemory.MemoryIndex, bestFitPrefs, otherSideACAudiogram, false);
            }
            finally
            {
                // Clears the flag set by TargetMatchTinnitus, also when the fit throws.
                bestFitPrefs.TinnitusTargetFitOnly = false;
            }
        }

        public void ExitTestModeDuringRead()
        {
            // Needs no target, since the delegate handles a missing one itself.
            RunBestFit(BestFitMode.ExitTestModeDuringRead, false, false, false, false, ExitTestModeDuringRead_Impl);
        }

        /// <summary>
        /// Takes one of three paths. A target plus the Tinnitus feature starts a full initialize. A
        /// target without that feature fits memory 0. No target at all fits memory 0 against a
        /// built pseudo target and then sets memory 0 to maximum gain.
        /// </summary>
        private void ExitTestModeDuringRead_Impl(IAudiologyInstrument ai, Target target, BestFitPreferences dummy_bestFitPrefs, bool dummy_isBinauralOperation, AudiogramCurve otherSideACAudiogramCurve)
        {
            ai.ExitTestModeDuringRead();
            if (target != null)
            {
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus))
                {
                    // Starts a new, nested initialize operation through RunBestFit, which
                    // recomputes the fitting formula and forces reserve gain. The group passed is
                    // the one from Run's refresh, since this delegate is not wrapped.
                    BestFitInitialize(_BestFitPreferences.PediatricGroup,false);
                
                    return;
                }

                //If target is there but doesn't have tinnitus fly with it, run bestfit and done
                _BestFitService.BestFitMemory(ai, target, 0, _BestFitPreferences, otherSideACAudiogramCurve, false);
            }
            else
            {
                // Built only when the instrument has no target, so that memory 0 can still be
                // fitted.
                var pseudoTarget = new Target(false, false);
                var pseudoTargetCurve = new Hia.Audiology.Curve();
                pseudoTargetCurve.Add(500, 30);
                pseudoTargetCurve.Add(1000, 40);
                pseudoTargetCurve.Add(2000, 50);
                pseudoTargetCurve.Add(4000, 60);

                // Enumerating the curve yields its keys, and each key's value is copied into the
                // pseudo target's audiogram under the same key.
                foreach (int f in pseudoTargetCurve)
                    pseudoTarget.Audiogram[f] = pseudoTargetCurve[f];
                // The pseudo target always uses DSLio, whatever formula the fitting parameters
                // hold.
                pseudoTarget.FittingRule = FittingFormula.DSLio;

                _BestFitService.BestFitMemory(ai, pseudoTarget, 0, _BestFitPreferences, otherSideACAudiogramCurve, false);
                // Runs after the fit, on memory 0.
                ai.SetToMaxGain(0);
            }
        }

        /// <summary>
        /// Accepts only Left and Right. Any other value, Binaural included, throws
        /// ArgumentException. Run calls this with fi.Side, so a fitting instrument on any other
        /// side fails there.
        /// </summary>
        public static Side GetOppositeSide(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return Side.Left;
                case Side.Left:
                    return Side.Right;
                default:
                    throw new ArgumentException("Invalid Side");
            }
        }

        /// <summary>
        /// Changes the fitting formula at call time, starting from the current formula, before the
        /// operation is queued. Run's log therefore records the updated formula.
        /// </summary>
        public void BestFitInitialize(PediatricGroup pediatricGroup, bool autoPathBestFit)
        {
            _FittingInstrument.ModelAndTargetParameters.FittingFormula =
                    CommonFittingDataFunctions.DetermineFittingFormulaForInitialFitOperation(
                        _FittingInstrument, pediatricGroup, _FittingInstrument.ModelAndTargetParameters.FittingFormula);

            // Initializes the environments first, because the indicator defaults set below depend
            // on each memory's environment.
            var initFitDelegate = WrapWithPediatricGroupSetter((ai, target, bestFitPrefs, dummy_isBinauralOperation, otherSideACAudiogramCurve) =>
            {
                _BestFitService.BestFitAndInitializeEnvironmentsAfterCreation(ai, target, bestFitPrefs, otherSideACAudiogramCurve);
                //voice langauge pos is switch when init fitting from simulation
                if (ai.Adjustments.ContainsKey("VoiceLanguage") &&
                    ai.Adjustments["VoiceLanguage"].Value == 0 &&
                    _FittingInstrument.Source == FittingInstrumentSource.ChosenFromSimulation)
                {
                    ai.Adjustments["VoiceLanguage"].Position = ai.DefaultVoiceLanguagePosition;
                }

                // Applies the per-memory default indicators only after the service has assigned
                // the environments.
                SetMemoryEnvironmentDefaultIndicators(ai);

                // OfType keeps only levels that are HIAAdjustmentBase. Each one is then written
                // back to its own current position through SetPositionInternally.
                foreach (var indicator in (from v in ai.IndicatorMgr.Indicators.Values select v.Level).OfType<HIAAdjustmentBase>())
                    indicator.SetPositionInternally(indicator.Position);
            }, pediatricGroup);

            // forceUseOfReserveGain is true, so Run subscribes a handler that always allows
            // reserve-gain changes for this operation.
            RunBestFit(BestFitMode.BestFitInitialize, false, false, true, autoPathBestFit, initFitDelegate);
        }

        /// <summary>
        /// Sets the default indicator of each memory except RestaurantParty ones. The adjustment
        /// name uses the 1-based index, so MemoryIndex 0 looks up "Memory1IndicatorFrequency". A
        /// result that is null or is not an IMemoryVoicePhraseAdjustment fails the is-pattern and
        /// is skipped.
        /// </summary>
        private static void SetMemoryEnvironmentDefaultIndicators(IAudiologyInstrument instrument)
        {
            foreach (var memory in instrument.BaseMemories.Where(m => m.MemoryEnvironment != MemoryEnvironment.RestaurantParty))
            {
                if (instrument.Adjustments["Memory" + (memory.MemoryIndex + 1) + "IndicatorFrequency"]
                        is IMemoryVoicePhraseAdjustment memoryAdjustment)
                    memoryAdjustment.SetDefaultIndicatorForMemory(memory.MemoryEnvironment);
            }
        }

        /// <summary>
        /// The experience level switches here, at call time, and is restored only in the delegate's
        /// finally block. It therefore stays switched until the delegate has run, and Run's
        /// refresh, which comes before the delegate, picks it up.
        /// </summary>
        public void InitialFitInitialize(PediatricGroup pediatricGroup, InitialFitExperienceLevel initialFitExperienceLevel, bool enableWidebandOCLPlus)
        {
            var oldInitialFitExperienceLevel = _initialFitExperienceLevel;
            // value is temporary being set just for performing target fit, E.g. to turn on axon+ based on experience level
            _initialFitExperienceLevel = initialFitExperienceLevel;

            // Starts from the default formula for the group and firmware. BestFitInitialize
            // instead starts from the current formula.
            var formulaToSet = ModelAndTargetParameters.GetDefaultFittingFormula(pediatricGroup,
                _FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.Firmware);

            _FittingInstrument.ModelAndTargetParameters.FittingFormula =
                CommonFittingDataFunctions.DetermineFittingFormulaForInitialFitOperation(
                    _FittingInstrument, pediatricGroup, formulaToSet);

            var initFitDelegate = WrapWithPediatricGroupSetter((ai, target, bestFitPrefs, dummy_isBinauralOperation, otherSideACAudiogramCurve) =>
            {
                try
                {
                    _BestFitService.BestFitStarNormalAndApplyEnvironments(ai, target, bestFitPrefs, otherSideACAudiogramCurve);
                    //voice langauge pos is switch when init fitting from simulation
                    if (ai.Adjustments.ContainsKey("VoiceLanguage") &&
                        ai.Adjustments["VoiceLanguage"].Value == 0 &&
                        _FittingInstrument.Source == FittingInstrumentSource.ChosenFromSimulation)
                    {
                        ai.Adjustments["VoiceLanguage"].Position = ai.DefaultVoiceLanguagePosition;
                    }

                    // enable wideband OCL+ based on manual setting
                    if (enableWidebandOCLPlus)
                    {
                        // Touched only when the caller asked for it. A missing adjustment is
                        // skipped by the null check.
                        var wfrFlexAdj = ai.Adjustments["WidebandOCLPlusEnabled"];
                        if (wfrFlexAdj != null)
                            wfrFlexAdj.Position = 1;
                    }
                }
                finally
                {
                    // Restores the level saved when InitialFitInitialize was called, including
                    // when the fit throws.
                    _initialFitExperienceLevel = oldInitialFitExperienceLevel;
                }
            }, pediatricGroup);

            // Same mode as BestFitInitialize, with auto-path handling always off.
            RunBestFit(BestFitMode.BestFitInitialize, false, false, true, false, initFitDelegate);
        }

        public void BestFitAll(PediatricGroup pediatricGroup, bool isBinauralOperation, bool autoPathBestFit)
        {
            // The isBinauralOperation captured here replaces the false that Run passes to the
            // delegate.
            var bestFitDelegate = WrapWithPediatricGroupSetter(_BestFitService.BestFitStarNormalAndApplyEnvironments, pediatricGroup, isBinauralOperation);

            RunBestFit(BestFitMode.BestFitAll, false, true, false, autoPathBestFit, bestFitDelegate);
        }

        /// <summary>
        /// Uses two layers. The outer delegate switches the experience level and refreshes again,
        /// because Run's refresh used the old level. It then calls the wrapped delegate, which sets
        /// the pediatric group. The refresh must come first, since it resets PediatricGroup. For
        /// example, passing Advanced yields VaryFrequencyResponse and User5 for this fit only.
        /// </summary>
        public void InitialFitAll(PediatricGroup pediatricGroup, InitialFitExperienceLevel initialFitExperienceLevel, bool isBinauralOperation)
        {
            var bestFitDelegate = WrapWithPediatricGroupSetter((ai, target, bestFitPrefs, dummy_isBinauralOperation, otherSideACAudiogramIndex) =>
            {
                _BestFitService.BestFitStarNormalAndApplyEnvironments(ai, target, bestFitPrefs, otherSideACAudiogramIndex);
            }, pediatricGroup, isBinauralOperation);

            RunBestFit(BestFitMode.BestFitAll, false, true, false, false, (ai, target, bestFitPrefs, dummy_isBinauralOperation, otherSideACAudiogramIndex) =>
            {
                var oldInitialFitExperienceLevel = _initialFitExperienceLevel;
                _initialFitExperienceLevel = initialFitExperienceLevel;
                try
                {
                    RefreshBestFitPreferences();
                    bestFitDelegate(ai, target, bestFitPrefs, dummy_isBinauralOperation, otherSideACAudiogramIndex);
                }
                finally
                {
                    _initialFitExperienceLevel = oldInitialFitExperienceLevel;
                }
            });
        }

        public void TargetMatchAll(PediatricGroup pediatricGroup)
        {
            var targetFitDelegate = WrapWithPediatricGroupSetter(_BestFitService.BestFitStarNormalAndApplyEnvironments, pediatricGroup);

            // targetMatchOnly is true, so Run sets TargetFit and picks the target-match undo text.
            RunBestFit(BestFitMode.TargetFitAll, true, true, false, false, targetFitDelegate);
        }

        public void TargetMatchSingle(PediatricGroup pediatricGroup)
        {
            var targetFitDelegate = WrapWithPediatricGroupSetter(BestFitSingle_Impl, pediatricGroup);

            RunBestFit(BestFitMode.TargetFitSingle, true, true, false, false, targetFitDelegate);
        }

        /// <summary>
        /// Reading the property triggers a refresh, which leaves TinnitusTargetFitOnly alone. The
        /// flag must be set before Run, which reads it to choose the undo text. It is cleared by
        /// BestFitTinnitus_Impl or by Run's early return when no target exists.
        /// </summary>
        public void TargetMatchTinnitus(PediatricGroup pediatricGroup)
        {
            BestFitPreferences.TinnitusTargetFitOnly = true;

            var targetFitDelegate = WrapForTinnitusWithPediatricGroupSetter(BestFitTinnitus_Impl, pediatricGroup);

            RunBestFit(BestFitMode.TargetFitTinnitus, true, true, false, false, targetFitDelegate);
        }

        /// <summary>
        /// Writes the captured group into the preferences, then calls the fit with the captured
        /// binaural flag, which defaults to false, ignoring the flag it received.
        /// </summary>
        private BestFitOperation.BestFitDelegate WrapWithPediatricGroupSetter(BestFitOperation.BestFitDelegate bestFitImpl, PediatricGroup pediatricGroup, bool isBinauralOperation = false)
        {
            return (ai, target, bestFitPrefs, dummy_isBinauralOperation, otherSideACAudiogramCurve) =>
                {
                    bestFitPrefs.PediatricGroup = pediatricGroup;
                    bestFitImpl(ai, target, bestFitPrefs, isBinauralOperation, otherSideACAudiogramCurve);
                };
        }

        /// <summary>
        /// Unlike the wrapper above, passes the received binaural flag through unchanged. Run
        /// always supplies false for it.
        /// </summary>
        private BestFitOperation.BestFitDelegate WrapForTinnitusWithPediatricGroupSetter(BestFitOperation.BestFitDelegate bestFitImpl, PediatricGroup pediatricGroup)
        {
            return (ai, target, bestFitPrefs, isBinauralOperation, otherSideACAudiogramCurve) =>
            {
                bestFitPrefs.PediatricGroup = pediatricGroup;
                bestFitImpl(ai, target, bestFitPrefs, isBinauralOperation, otherSideACAudiogramCurve);
            };
        }


        /// <summary>
        /// Read again on each use. FittingMDA must implement IFittingMdaV1, since a direct cast
        /// otherwise throws InvalidCastException.
        /// </summary>
        private PediatricGroup DefaultPediatricGroup => ((IFittingMdaV1)_FittingInstrument.Instrument.FittingMDA).PediatricGroup;

        /// <summary>
        /// Raised by Run after muting, before the fit and before the tracking baselines are read.
        /// </summary>
        public event EventHandler<BestFitStartingEventArgs> BestFitStarting;
        private void FireBestFitStarting(BestFitStartingEventArgs args)
        {
            BestFitStarting?.Invoke(this, args);
        }

        /// <summary>
        /// Raised by Run after the fit and the tracking reports, and only when nothing before it
        /// threw.
        /// </summary>
        public event EventHandler<BestFitCompleteEventArgs> BestFitComplete;

        private void FireBestFitComplete(BestFitCompleteEventArgs args)
        {
            BestFitComplete?.Invoke(this, args);
        }

        /// <summary>
        /// Consulted by the reserve-gain handler only when no override handler is subscribed and no
        /// cached answer exists.
        /// </summary>
        public event BooleanUserInputEventHandler NeedsPermissionToModifyReserveGain;
        /// <summary>
        /// Run subscribes an always-allow handler here for operations that force reserve gain. This
        /// event takes precedence over NeedsPermissionToModifyReserveGain.
        /// </summary>
        public event BooleanUserInputEventHandler OperationOverrideUseOfReserveGain;

        public void ResetReserveGainPromptCache()
        {
            reserveGainPromptCache = null;
        }

        /// <summary>
        /// Decides in this order: the user preference to modify without prompting, then the cached
        /// answer, then the override event, then the permission event, and otherwise false.
        /// Example: preference off, cache empty, forced operation; the override sets true and
        /// caches it, so a second request in the same operation answers true from the cache.
        /// </summary>
        private void BestFitService_ChangingReserveGainEvent(ref bool bAllow,
            IAudiologyInstrument inst)
        {
            if (new TargetAccessUserPreferencesFacade().ModifyReserveGainWithoutPrompting)
            {
                bAllow = true;
            }
            else if (reserveGainPromptCache != null)
            {
                bAllow = reserveGainPromptCache.Value;
            }
            else if (OperationOverrideUseOfReserveGain != null)
            {
                // The answer travels back through the ref argument. If a handler leaves it
                // unassigned, the incoming value stands. With several subscribers, each one writes
                // the same variable, so the last write wins.
                OperationOverrideUseOfReserveGain(ref bAllow);
            }
            else if (NeedsPermissionToModifyReserveGain != null)
            {
                NeedsPermissionToModifyReserveGain(ref bAllow);
            }
            else
            {
                bAllow = false;
            }

            // Only the first decision of an operation is stored, including one that came from the
            // preference.
            if (reserveGainPromptCache == null)
                reserveGainPromptCache = bAllow;
        }

        /// <summary>
        /// An immutable record of one requested operation plus the logic to carry it out against a
        /// FittingInstrument.
        /// </summary>
        internal class BestFitOperation
        {
            private readonly BestFitter bestFitter;
            private readonly BestFitMode bestFitMode;
            private readonly bool targetMatchOnly;
            private readonly bool requiresValidTarget;
            private readonly bool forceUseOfReserveGain;
            private readonly bool autoPathBestFit;
            private readonly BestFitDelegate bestFitImpl;

            /// <summary>
            /// Representation of a potential BestFit operation to perform
            /// </summary>
            /// <param name="bestFitter">Parent bestfitter</param>
            /// <param name="bestFitMode">Specific Operation Type</param>
            /// <param name="targetMatchOnly">Target match only</param>
            /// <param name="requiresValidTarget">Target valid</param>
            /// <param name="forceUseOfReserveGain">Whether to override using reserve gain across multiple pertinent operations</param>
            public BestFitOperation(BestFitter bestFitter, BestFitMode bestFitMode, bool targetMatchOnly, bool requiresValidTarget, bool forceUseOfReserveGain, bool autoPathBestFit, BestFitDelegate bestFitImpl)
            {
                this.bestFitter = bestFitter;
                this.bestFitMode = bestFitMode;
                this.targetMatchOnly = targetMatchOnly;
                this.requiresValidTarget = requiresValidTarget;
                this.forceUseOfReserveGain = forceUseOfReserveGain;
                this.autoPathBestFit = autoPathBestFit;
                this.bestFitImpl = bestFitImpl;
            }

            /// <summary>
            /// Answers yes unconditionally. It is subscribed only while a forced-reserve-gain
            /// operation runs.
            /// </summary>
            private void bestFitter_OperationOverrideUseOfReserveGain(ref bool allow)
            {
                allow = true;
            }

            /// <summary>
            /// Resets the prompt cache, returns early when a required target is missing, refreshes
            /// the preferences, sets the target-fit flag and undo text, then runs events, fit and
            /// tracking inside a transaction. The mute state is restored in finally.
            /// </summary>
            public void Run(FittingInstrument fi)
            {
                // Prevents an answer given during an earlier operation from being reused here.
                bestFitter.ResetReserveGainPromptCache();

                // Exits before any transaction or event. It clears the tinnitus flag that
                // TargetMatchTinnitus set before queuing, so the flag cannot leak into a later
                // operation.
                if (requiresValidTarget && fi.Target == null)
                {
                    if (bestFitMode == BestFitMode.TargetFitTinnitus)
                        bestFitter._BestFitPreferences.TinnitusTargetFitOnly = false;
                    return;
                }

                // Removed both after the fit and in the finally block. Removing a delegate that is
                // no longer subscribed is a no-op, so the double removal does no harm.
                if (forceUseOfReserveGain)
                    bestFitter.OperationOverrideUseOfReserveGain += bestFitter_OperationOverrideUseOfReserveGain;

                LogRelevantInfo(fi, bestFitMode);

                // The refresh happens here, after the early-return check, from the instrument's
                // state at run time.
                var bestFitPrefs = bestFitter.BestFitPreferences;

                // set autopath softclipping
                if (autoPathBestFit)
                {
                    // The change type is overridden only when the adjustment exists and its
                    // position is non-zero.
                    var autoPathState = fi.Instrument.Adjustments["AutoAcclimatization"];
                    if (autoPathState != null && autoPathState.Position != 0)
                    {
                        bestFitPrefs.ExperienceManagerLevelChangeType = ExperienceManagerChangeType.UpAndDownwardSpeechSoundOmission;
                    }
                }

                // BestFitSingle_Impl reads this when it records the memory environment.
                bestFitPrefs.TargetFit = targetMatchOnly;

                // TargetMatchTinnitus gives the tinnitus text, other target-match modes give
                // TargetMatchUndoText, and every other mode gives BestFitUndoText.
                var undoText = BestFitUndoText;
                if (targetMatchOnly)
                    undoText = bestFitPrefs.TinnitusTargetFitOnly ? TargetMatchTinnitusUndoText : TargetMatchUndoText;

                // Captured before any muting so that the finally block can put the original state
                // back.
                var currentMuteSide = fi.MuteSideManager.InstrumentMuted;

                // The null-conditional plus "== true" makes a missing instrument count as false,
                // so no muting happens.
                var isPariesOrNewer = fi.Instrument?.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer() == true;
                
                using (fi.CreateEventTransaction(undoText))
                {
                    try
                    {
                        if (isPariesOrNewer)
                            fi.MuteSideManager.SetMuteState(true);

                        var startingArgs = new BestFitStartingEventArgs(fi, bestFitMode, fi.CurrentMemory.MemoryIndex);
                        bestFitter.FireBestFitStarting(startingArgs);

                        // Baselines are taken before the fit. An absent adjustment leaves its
                        // baseline at 0.
                        var dtFrequencyTrackingState = 0;
                        var dtSHATrackingState = 0;
                        if (fi.CurrentMemory.Adjustments["FrequencyTranslationEnabled"] != null)
                            dtFrequencyTrackingState = fi.CurrentMemory.Adjustments["FrequencyTranslationEnabled"].Position;
                        if (fi.CurrentMemory.Adjustments["SpatialHearingEnabled"] != null)
                            dtSHATrackingState = fi.CurrentMemory.Adjustments["SpatialHearingEnabled"].Position;
                      
                        // The binaural flag is always false here, and some wrappers substitute
                        // their own. The opposite ear's AC curve is taken from the audiogram,
                        // which requires fi.Side to be Left or Right.
                        bestFitImpl(fi.Instrument, fi.Target, bestFitPrefs, false, fi.Audiogram.GetATLCurve(GetOppositeSide(fi.Side)));
                        // Cleared only when the MDA implements IFittingMdaV1, and only after the
                        // fit returned.
                        if (fi.Instrument?.FittingMDA is IFittingMdaV1)
                        {
                            (fi.Instrument.FittingMDA as IFittingMdaV1).ChangedByBestFitPro = false;
                        }
                        
                        // The handler is removed before the completion steps; the finally block
                        // also removes it when an earlier step throws.
                        bestFitter.OperationOverrideUseOfReserveGain -= bestFitter_OperationOverrideUseOfReserveGain;

                        // Reports run after the fit, comparing each position with its baseline.
                        TrackFrequencyTranslationValue(fi, dtFrequencyTrackingState);
                        TrackSpatialHearingValue(fi, dtSHATrackingState);

                        // The memory index is read again, not reused from the starting args.
                        var completeArgs = new BestFitCompleteEventArgs(fi, bestFitMode, fi.CurrentMemory.MemoryIndex);
                        bestFitter.FireBestFitComplete(completeArgs);
                    }
                    finally
                    {
                        // Runs on success and on failure, removing the override and restoring the
                        // mute state captured earlier.
                        bestFitter.OperationOverrideUseOfReserveGain -= bestFitter_OperationOverrideUseOfReserveGain;
                        if (isPariesOrNewer)
                            fi.MuteSideManager.SetMuteState(currentMuteSide);
                    }
                }
            }

            /// <summary>
            /// Reports only a change. Example: baseline 0, position now 1, reports enabled true. If
            /// the adjustment is absent after the fit, nothing is reported. If it was absent
            /// before, the baseline of 0 is what gets compared.
            /// </summary>
            private static void TrackFrequencyTranslationValue(FittingInstrument fi, int dtFrequencyTrackingState)
            {
                if (fi.CurrentMemory.Adjustments["FrequencyTranslationEnabled"] != null)
                {
                    var currentPosition = fi.CurrentMemory.Adjustments["FrequencyTranslationEnabled"].Position;
                    if (dtFrequencyTrackingState != currentPosition)
                    {
                        bool isEnabled = (currentPosition == 1);
                        Zenrovio.DataTracking.TrackData.TrackFrequencyTranslationAutoEnabled(isEnabled);
                    }
                }
            }

            /// <summary>
            /// Follows the same compare-and-report rule as frequency translation. The first
            /// argument to the tracker is always true.
            /// </summary>
            private static void TrackSpatialHearingValue(FittingInstrument fi, int dtSHATrackingState)
            {
                if (fi.CurrentMemory.Adjustments["SpatialHearingEnabled"] != null)
                {
                    var currentPosition = fi.CurrentMemory.Adjustments["SpatialHearingEnabled"].Position;
                    if (dtSHATrackingState != currentPosition)
                    {
                        bool isEnabled = (currentPosition == 1);
                        Zenrovio.DataTracking.TrackData.TrackSpatialHearingManualChange(true, isEnabled);
                    }
                }
            }

            /// <summary>
            /// Uses the mode name as the label for both the audiogram log and the fitting-formula
            /// log.
            /// </summary>
            private static void LogRelevantInfo(FittingInstrument fi, BestFitMode bestFitMode)
            {
                CommonFittingDataFunctions.LogAudiogram(bestFitMode.ToString(), fi.Audiogram);
                CommonFittingDataFunctions.LogFittingFormula(bestFitMode.ToString(), fi.ModelAndTargetParameters.FittingFormula);
            }

            /// <summary>
            /// The shape shared by every fit routine and wrapper. Run always supplies false for
            /// isBinauralOperation.
            /// </summary>
            public delegate void BestFitDelegate(
                IAudiologyInstrument ai, Target target, BestFitPreferences bestFitPrefs,
                bool isBinauralOperation, AudiogramCurve otherSideACAudiogramCurve);
        }

        /// <summary>
        /// Its setters are private, so the values are fixed when Run constructs it.
        /// </summary>
        public class BestFitStartingEventArgs : EventArgs
        {
            public BestFitMode BestFitMode { get; private set; }
            public int TargetMemoryIndex { get; private set; }
            public FittingInstrument FittingInstrument { get; private set; }

            public BestFitStartingEventArgs(FittingInstrument fittingInstrument, BestFitMode bestFitMode, int memoryIndex)
            {
                FittingInstrument = fittingInstrument;
                BestFitMode = bestFitMode;
                TargetMemoryIndex = memoryIndex;
            }
        }

        public class BestFitCompleteEventArgs : EventArgs
        {
            public BestFitMode BestFitMode { get; private set; }
            public int TargetMemoryIndex { get; private set; }
            public FittingInstrument FittingInstrument { get; private set; }

            public BestFitCompleteEventArgs(FittingInstrument fittingInstrument, BestFitMode bestFitMode, int memoryIndex)
            {
                FittingInstrument = fittingInstrument;
                BestFitMode = bestFitMode;
                TargetMemoryIndex = memoryIndex;
            }
        }

        /// <summary>
        /// Handlers write their answer into the caller's variable through the ref parameter.
        /// </summary>
        public delegate void BooleanUserInputEventHandler(ref bool allow);

        /// <summary>
        /// Returns the value from the last evaluation. It is not recomputed when read.
        /// </summary>
        public bool BestFitSingleAvailable => _BestFitAvailable;

        /// <summary>
        /// Raised only when an evaluation changes the value.
        /// </summary>
        public event EventHandler BestFitSingleAvailableChanged;

        /// <summary>
        /// Asks the service whether the current memory can be fitted, with its last argument false.
        /// The tinnitus check passes true instead.
        /// </summary>
        internal void EvaluateBestFitSingleAvailableState()
        {
            var oldState = _BestFitAvailable;

            _BestFitAvailable = BestFitService.IsValidBestFitMemory(_AudiologyInstrument, _FittingInstrument.CurrentMemoryIndex, false);

            if (oldState != _BestFitAvailable)
                BestFitSingleAvailableChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Detaches from the old instrument's events, attaches to the new one's, pushes the desired
        /// reserve gain and re-evaluates availability. Passing null just detaches, then evaluates
        /// against null.
        /// </summary>
        internal void BindToInstrument(Hia.Audiology.Instrument.IAudiologyInstrument ai)
        {
            if (_AudiologyInstrument != null)
            {
                _AudiologyInstrument.Memories.LinkedMemories.LinkedMemoriesChanged -= LinkedMemories_LinkedMemoriesChanged;

                foreach (Hia.Audiology.Instrument.IMemory memory in _AudiologyInstrument.Memories)
                    memory.MemoryEnvironmentChanged -= memory_MemoryEnvironmentChanged;
            }

            _AudiologyInstrument = ai;

            if (_AudiologyInstrument != null)
            {
                // Reading the property refreshes the preferences from _FittingInstrument's own
                // instrument, not from ai. The value is converted to float.
                _AudiologyInstrument.DesiredReserveGain = (float)BestFitPreferences.DesiredReserveGain;
                _AudiologyInstrument.Memories.LinkedMemories.LinkedMemoriesChanged += LinkedMemories_LinkedMemoriesChanged;

                foreach (Hia.Audiology.Instrument.IMemory memory in _AudiologyInstrument.Memories)
                    memory.MemoryEnvironmentChanged += memory_MemoryEnvironmentChanged;
            }

            EvaluateBestFitSingleAvailableState();
        }

        /// <summary>
        /// Linking or unlinking memories can change whether the current memory is valid for a
        /// single fit.
        /// </summary>
        private void LinkedMemories_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            EvaluateBestFitSingleAvailableState();
        }

        /// <summary>
        /// An environment change on any bound memory triggers re-evaluation.
        /// </summary>
        private void memory_MemoryEnvironmentChanged(
            Zenrovio.Hia.Audiology.Instrument.IMemory memory,
            Zenrovio.Hia.Audiology.MemoryEnvironment newEnvironment,
            Zenrovio.Hia.Audiology.MemoryEnvironment oldEnvironment)
        {
            EvaluateBestFitSingleAvailableState();
        }

        /// <summary>
        /// Computed on every read. The &amp;&amp; short-circuits, so the tinnitus feature is
        /// queried only when the memory passes the validity check.
        /// </summary>
        public bool BestFitTinnitusAvailable
        {
            get {
                return BestFitService.IsValidBestFitMemory(_AudiologyInstrument, _FittingInstrument.CurrentMemoryIndex, true)
                    && _AudiologyInstrument.GetFeature<Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusFeature>().GetMemoryController(_FittingInstrument.CurrentMemoryIndex).StimulusEnabled;            
            }
        }
        /// <summary>
        /// Run uses this when a target-match-only operation has TinnitusTargetFitOnly set.
        /// </summary>
        public static string TargetMatchTinnitusUndoText => UITranslator.GetString(InspireStrings.TargetMatchTinnitusFlyUndoText);

    }

}
