/*
 * Keeps at most one audiogram scenario per ear and answers audiogram and mode queries by passing
 * them to the scenario stored for that side. Each Start call builds a scenario subclass and
 * replaces whatever that side held before. Queries for a side with no scenario return defaults or
 * do nothing. A scenario reconciles the audiogram read from the instrument's fitting MDA with a
 * comparison audiogram taken from the session or from AudiogramManager. It writes the chosen
 * curves into its own AudiogramForThisSide and, where needed, back into the MDA. MainAudiogram
 * then merges both sides into one new Audiogram.
 */
using System;

using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Framework.Logging;
using System.Globalization;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class FittingAudiogramComposer : AudiogramComposer
    {
        /// <summary>
        /// Keyed by Side; AddOrEditScenarioList admits only Left and Right, so the dictionary never
        /// holds more than two entries.
        /// </summary>
        private Dictionary<Side, FittingAudiogramScenario> _scenarios = new Dictionary<Side, FittingAudiogramScenario>(2);

        public FittingAudiogramComposer()
            : base()
        {
        }

        public override void StartNewLiveFittingScenario(Side side, IAudiologyInstrument ai)
        {
            // The scenario's constructor writes nothing; the MDA is touched only when
            // CheckForAudiogramConflict runs for this side.
            AddOrEditScenarioList(side, new NewLiveFittingAudiogramScenario(side, ai));
        }

        public override void StartFitWithCurrentViewAudiogramScenario(Side side, IAudiologyInstrument ai, Audiogram sessionAudiogram, AudiogramMode sessionAudiogramMode)
        {
            // The session audiogram and mode are only stored here; the MDA is left alone until the
            // conflict check.
            AddOrEditScenarioList(side, new FitWithCurrentViewAudiogramScenario(side, ai, sessionAudiogram, sessionAudiogramMode));
        }

        public override void StartSimulatedFittingScenario(Side side, IAudiologyInstrument ai)
        {
            // The scenario constructor processes the manager's current audiogram and pushes it
            // into the MDA at once, and later conflict checks for this side do nothing.
            AddOrEditScenarioList(side, new SimulatedAudiogramScenario(side, ai));
        }

        /// <summary>
        /// Represents the simple case of a scenario where the device in the session has an audiogram and the app has one.  In this
        /// case the app always uses the audiogram it currently has.
        /// </summary>
        public override void StartLoadedFromOfficeSystemFittingScenario(Side side, IAudiologyInstrument ai, Audiogram deserializedAudiogram, AudiogramMode mainAudiogramMode)
        {
            // Passes false, so the deserialized audiogram becomes this side's audiogram without
            // being processed or written into the MDA.
            AddOrEditScenarioList(side, new LoadedFromOfficeSystemAudiogramScenario(side, ai, deserializedAudiogram, mainAudiogramMode, false));
        }

        public override void StartLoadedFromOfficeSystemFittingScenario(Side side, IAudiologyInstrument ai, Audiogram deserializedAudiogram, AudiogramMode mainAudiogramMode, bool comingFromChildClass)
        {
            // The flag is inverted: with comingFromChildClass false the audiogram is processed and
            // written into the MDA; with true it is only stored, as in the four-argument overload.
            AddOrEditScenarioList(side, new LoadedFromOfficeSystemAudiogramScenario(side, ai, deserializedAudiogram, mainAudiogramMode, !comingFromChildClass));
        }

        /// <summary>
        /// Does nothing when the side has no scenario. The simulated and office-system scenarios
        /// ignore the call too, so only the new-live and current-view scenarios reconcile. A null
        /// resolution lets the scenario choose automatically or prompt when both audiograms are
        /// valid and differ.
        /// </summary>
        public override void CheckForAudiogramConflict(Side side, AudiogramConflictResolution? conflictResolution)
        {
            FittingAudiogramScenario scenario = GetFittingAudiogramScenario(side);
            if (scenario != null)
            {
                scenario.CheckForAudiogramConflict(conflictResolution);
            }
        }

        /// <summary>
        /// Builds a new Audiogram on every read and fills each side from a CopyAudiogram of that
        /// side's scenario audiogram. A side with no scenario or a null audiogram keeps the values
        /// of a freshly constructed Audiogram. For example, with only a right scenario, the result
        /// carries right curves and an untouched left side.
        /// </summary>
        public override Audiogram MainAudiogram
        {
            get
            {
                //  If either left and right are null it still works here
                Audiogram main = new Audiogram();
                FittingAudiogramScenario right = GetFittingAudiogramScenario(Side.Right);
                if (right != null && right.AudiogramForThisSide != null)
                {
                    Audiogram ag = right.AudiogramForThisSide?.CopyAudiogram();
                    // Side.Right is both the target side in main and the source side in the copy.
                    main.ReplaceSide(Side.Right, ag, Side.Right);
                }
                FittingAudiogramScenario left = GetFittingAudiogramScenario(Side.Left);
                if (left != null && left.AudiogramForThisSide != null)
                {
                    Audiogram ag = left.AudiogramForThisSide?.CopyAudiogram();
                    main.ReplaceSide(Side.Left, ag, Side.Left);
                }
                return main;
            }
        }

        /// <summary>
        /// Returns the AudiogramMode for the given side.  On error it returns AudiogramMode.None.
        /// </summary>
        public override AudiogramMode GetMainAudiogramMode(Side side)
        {
            AudiogramMode mode = AudiogramMode.None;
            // Mode stays None when the side has no scenario; otherwise the scenario answers, which
            // for the new-live scenario means reading the MDA's threshold source.
            FittingAudiogramScenario scenario = GetFittingAudiogramScenario(side);
            if (scenario != null)
            {
                mode = scenario.MainAudiogramMode;
            }
            return mode;
        }

        /// <summary>
        /// For the new-live scenario this writes the threshold source into the MDA at once; the
        /// other scenarios only store the mode in a field. A side with no scenario is ignored.
        /// </summary>
        public override void SetMainAudiogramMode(Side side, AudiogramMode audiogramMode)
        {
            FittingAudiogramScenario scenario = GetFittingAudiogramScenario(side);
            if (scenario != null)
            {
                scenario.SetMainAudiogramMode(audiogramMode);
            }
        }

        public override void SetMainAudiogram(Side side, Audiogram audiogram)
        {
            FittingAudiogramScenario scenario = GetFittingAudiogramScenario(side);
            // Only edits an existing scenario audiogram: nothing happens when the side has no
            // scenario or its AudiogramForThisSide is null.
            if (scenario != null && scenario.AudiogramForThisSide != null)
            {
                Audiogram ag = audiogram?.CopyAudiogram();
                // Only the given side of the scenario's audiogram is replaced, taken from the same
                // side of the copied argument; the other side is kept.
                scenario.AudiogramForThisSide.ReplaceSide(side, ag, side);
            }
        }

        private void AddOrEditScenarioList(Side side, FittingAudiogramScenario scenario)
        {
            // Any side other than Left or Right is rejected with a plain Exception naming the
            // side, before the dictionary is touched.
            if (side != Side.Left && side != Side.Right)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "AddOrEditScenarioList -- Invalid Side: {0}", side));
            }
            FittingAudiogramScenario fitWithCurrentViewAudiogramScenario = null;
            try
            {
                // An existing entry is overwritten rather than raising a duplicate-key error, so
                // the latest Start call for a side wins.
                if (_scenarios.TryGetValue(side, out fitWithCurrentViewAudiogramScenario))
                {
                    _scenarios[side] = scenario;
                }
                else
                {
                    _scenarios.Add(side, scenario);
                }
            }
            finally
            {
                fitWithCurrentViewAudiogramScenario = null;
            }
        }

        private FittingAudiogramScenario GetFittingAudiogramScenario(Side side)
        {
            FittingAudiogramScenario ret;
            // TryGetValue leaves ret null when the side has no entry, and every caller checks for
            // that null.
            _scenarios.TryGetValue(side, out ret);
            return ret;
        }

        /// <summary>
        /// Objects of this type encapsulate the consistency and currrency of audiogram and audiogramMode objects.  Scenario objects for specific cases subclass this
        /// object.  The main audiogram and main audiogram mode are always the audiogram and audiogram mode that are used by the app, for example for displaying
        /// and programming.  The comparison audiogram and comparison audiogram mode are always "What the hearing aid contains" in the sense that those are the objects
        /// that the fitting mda currently has.  This allows the main audiogram and main audiogram mode to be updated currently.
        /// </summary>
        private abstract class FittingAudiogramScenario
        {
            /// <summary>
            /// Subclasses differ in two ways: where the comparison audiogram comes from, and where
            /// the main mode lives. The new-live scenario keeps the mode in the MDA; the others
            /// keep it in a field.
            /// </summary>
            public abstract void SetMainAudiogramMode(AudiogramMode audiogramMode);
            public abstract AudiogramMode MainAudiogramMode { get; }
            public abstract AudiogramMode ComparisonAudiogramMode { get; }
            /// <summary>
            /// Read by CheckForAudiogramConflict; subclasses return either
            /// AudiogramManager.Instance.CurrentAudiogram on every access or a session audiogram
            /// passed to their constructor.
            /// </summary>
            protected abstract Audiogram ComparisonAudiogram { get; }

            /// <summary>
            /// Starts as an empty Audiogram so the conflict branches can set curves on it directly;
            /// subclass constructors may replace it.
            /// </summary>
            private Audiogram _AudiogramForThisSide = new Audiogram();

            protected IAudiologyInstrument AudiologyInstrument { get; set; }
            protected Side Side { get; set; }
            public Audiogram AudiogramForThisSide
            {
                get { return _AudiogramForThisSide; }
                protected set { _AudiogramForThisSide = value; }
            }

            /// <summary>
            /// Returns a new curve holding every entry of the input except those whose Value is
            /// exactly 305; null or empty input yields an empty curve. Example: entries at 500,
            /// 1000 and 2000 where 1000 holds 305 come back as 500 and 2000 only.
            /// </summary>
            protected AudiogramCurve PreprocessMDAAudiogramCurve(AudiogramCurve mdaAudiogramCurve)
            {
                AudiogramCurve ret = new AudiogramCurve();
                if (mdaAudiogramCurve == null)
                {
                    return ret;
                }
                if (mdaAudiogramCurve.Count <= 0)
                {
                    return ret;
                }
                foreach (int freq in mdaAudiogramCurve.Keys)
                {
                    if (mdaAudiogramCurve[freq].Value != 305d)
                    {
                        ret.Add(freq, mdaAudiogramCurve[freq]);
                    }
                }
                return ret;
            }

            /// <summary>
            /// Writes the audiogram for side into the MDA and maps the mode onto both the threshold
            /// and UCL sources: UCL goes to Ucl, Fit goes to Fitting, and None or other values
            /// leave the sources as they were. A null audiogram clears the MDA audiogram for the
            /// MDA's own Side and resets both sources to Fitting.
            /// </summary>
            protected void PushAudiogramIntoAid(IAudiologyInstrument ai, Side side, Audiogram audiogramToUseForFitting, AudiogramMode audiogramMode)
            {
                IFittingMdaV1 mda = (IFittingMdaV1)ai.FittingMDA;
                if (audiogramToUseForFitting != null)
                {
                    mda.PutAudiogramIntoMDA(audiogramToUseForFitting, side);
                    switch (audiogramMode)
                    {
                        case AudiogramMode.None:
                            break;
                        case AudiogramMode.UCL:
                            mda.AudiogramThresholdSource = AudiogramSource.Ucl;
                            mda.AudiogramUCLSource = AudiogramSource.Ucl;
                            break;
                        case AudiogramMode.Fit:
                            mda.AudiogramThresholdSource = AudiogramSource.Fitting;
                            mda.AudiogramUCLSource = AudiogramSource.Fitting;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    mda.PutAudiogramIntoMDA(null, mda.Side);
                    mda.AudiogramThresholdSource = AudiogramSource.Fitting;
                    mda.AudiogramUCLSource = AudiogramSource.Fitting;
                }
            }

            /// <summary>
            /// Sets only the threshold source, mapping UCL mode to Ucl and every other mode to
            /// Fitting; the UCL source is left alone and a null MDA is ignored.
            /// </summary>
            protected void PutAudiogramModeIntoMDA(IFittingMdaV1 mda, AudiogramMode audiogramMode)
            {
                if (mda != null)
                {
                    mda.AudiogramThresholdSource = audiogramMode == AudiogramMode.UCL ? AudiogramSource.Ucl : AudiogramSource.Fitting;
                }
            }

            /// <summary>
            /// Null is invalid; otherwise validity is the audiogram's own check for this side under
            /// the given fitting formula.
            /// </summary>
            protected bool IsAudiogramValid(Audiogram audiogram, Side side, FittingFormula ff)
            {
                if (audiogram == null)
                {
                    return false;
                }
                return audiogram.Valid(side, ff);
            }

            /// <summary>
            /// Chooses where this side's audiogram comes from by testing two audiograms under the
            /// MDA's fitting formula: the one read out of the MDA and the comparison audiogram. If
            /// only one is valid, it is taken, and it is written into the MDA when it is the
            /// comparison. If both are valid, PromptForAudiogramConflict decides. If neither is
            /// valid, raw curve data decides instead.
            /// </summary>
            public virtual void CheckForAudiogramConflict(AudiogramConflictResolution? conflictResolution)
            {
                IFittingMdaV1 mda = (IFittingMdaV1)AudiologyInstrument.FittingMDA;
                // Captured before any branch can change the threshold source, so the prompt
                // reports the MDA state as it was read.
                bool isHAAudiogramInSitu = mda.AudiogramThresholdSource == AudiogramSource.Ucl;
                string fittingFormula = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(mda.FittingFormula);
                // The branches below read the device's curves from this snapshot rather than from
                // the MDA again.
                Audiogram hearingAidAudiogram = mda.GetAudiogramCopy(false);
                // The comparison audiogram is unprocessed for this side before any validity test
                // or comparison is made.
                AudiogramProcessor.UnprocessAudiogram(ComparisonAudiogram, Side);
                Audiogram comparisonAudiogram = ComparisonAudiogram;

                IFittingMdaV1 mdb = (IFittingMdaV1)AudiologyInstrument.FittingMDA;
                FittingFormula ff = mdb.FittingFormula;
                // CROS devices get no reconciliation, and AudiogramForThisSide stays as it was.
                if (AudiologyInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Cros)
                {
                    //  Add it if its valid and the other one isn't
                    if (IsAudiogramValid(hearingAidAudiogram, Side, ff) == true && IsAudiogramValid(comparisonAudiogram, Side, ff) == false)
                    {
                        //  Replace the side with the hearing aid
                        AudiogramForThisSide.SetATLCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetATLCurve(Side)));
                        AudiogramForThisSide.SetBoneThresholdCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetBoneThresholdCurve(Side)));
                        AudiogramForThisSide.SetInSituUCLCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetInSituUCLCurve(Side)));
                        // Only the valid device audiogram is used here, and the MDA is not
                        // rewritten.
                        AudiogramForThisSide.SetUCLCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetUCLCurve(Side)));
                    }
                    else if (IsAudiogramValid(hearingAidAudiogram, Side, ff) == false && IsAudiogramValid(comparisonAudiogram, Side, ff) == true)
                    {
                        // The comparison audiogram goes into the MDA after the unprocess step
                        // above, with no DoAudiogramProcessing call.
                        mdb.PutAudiogramIntoMDA(comparisonAudiogram, Side);
                        //  Setting main audiogram mode needs to go in here to avoid disasters
                        mda.AudiogramThresholdSource = AudiogramSource.Fitting;
                        // The threshold source of mdb ends as the main mode's mapping, so UCL mode
                        // turns the Fitting value set just above into Ucl.
                        this.PutAudiogramModeIntoMDA(mdb, this.MainAudiogramMode);
                        // The comparison is non-null here because it passed IsAudiogramValid.
                        AudiogramForThisSide = comparisonAudiogram?.CopyAudiogram();
                    }
                    else if (IsAudiogramValid(hearingAidAudiogram, Side, ff) == true && IsAudiogramValid(comparisonAudiogram, Side, ff) == true)
                    {
                        // processAudiogram is false, so whichever audiogram wins is used without
                        // DoAudiogramProcessing; equal sides skip the prompt.
                        this.PromptForAudiogramConflict(hearingAidAudiogram, comparisonAudiogram, Side, conflictResolution, fittingFormula, isHAAudiogramInSitu, mdb, AudiogramForThisSide, false);
                    }
                    else
                    {
                        //  No one has a valid audiogram
                        AudiogramCurve hadata;
                        // Picks the curve the formula fits from: air thresholds normally, bone
                        // thresholds when the formula uses bone conduction points. Both audiograms
                        // are inspected the same way, and a null audiogram gives a null curve.
                        if (mdb.FittingFormula.UsesBoneConductionAudiogramPoints() == false)
                        {
                            hadata = hearingAidAudiogram?.GetATLCurve(Side);
                        }
                        else
                        {
                            hadata = hearingAidAudiogram?.GetBoneThresholdCurve(Side);
                        }
                        AudiogramCurve ffdata;
                        if (mdb.FittingFormula.UsesBoneConductionAudiogramPoints() == false)
                        {
                            ffdata = comparisonAudiogram?.GetATLCurve(Side);
                        }
                        else
                        {
                            ffdata = comparisonAudiogram?.GetBoneThresholdCurve(Side);
                        }
                        //  Last ditch effort.  If one has bone curve data only and the other does not.  Choose the one with the bone curve data
                        if (hadata != null && hadata.Count > 0 && ffdata != null && ffdata.Count > 0)
                        {
                            //  In this case don't choose the audiogram we aren't using.
                            this.PromptForAudiogramConflict(hearingAidAudiogram, comparisonAudiogram, Side, conflictResolution, fittingFormula, isHAAudiogramInSitu, mdb, AudiogramForThisSide, true);
                        }
                        else if (ffdata?.Count > 0)
                        {
                            // Processed before it is written into the device, so the device and
                            // this side receive the same curves.
                            AudiogramProcessor.DoAudiogramProcessing(comparisonAudiogram, Side, ff);
                            // Reached only when the comparison has curve data and the device
                            // audiogram has none, or only a null curve.
                            mdb.PutAudiogramIntoMDA(comparisonAudiogram, Side);
                            AudiogramForThisSide.ReplaceSide(Side, comparisonAudiogram, Side);
                        }
                        else
                        {
                            // Fallback when the comparison has no curve data, including when
                            // neither has any. The device audiogram is processed, and its filtered
                            // curves become this side.
                            AudiogramProcessor.DoAudiogramProcessing(hearingAidAudiogram, Side, ff);
                            AudiogramForThisSide.SetATLCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetATLCurve(Side)));
                            AudiogramForThisSide.SetBoneThresholdCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetBoneThresholdCurve(Side)));
                            AudiogramForThisSide.SetInSituUCLCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetInSituUCLCurve(Side)));
                            AudiogramForThisSide.SetUCLCurve(Side, PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetUCLCurve(Side)));
                        }
                    }
                }
            }

            /// <summary>
            /// The instrument branch writes into the audiogramForThisSide argument; the typed and
            /// equal branches write the AudiogramForThisSide property. Both callers pass that
            /// property as the argument.
            /// </summary>
            private void PromptForAudiogramConflict(Audiogram hearingAidAudiogram, Audiogram comparisonAudiogram, Side side, AudiogramConflictResolution? conflictResolution, string haFittingFormula, bool isHAAudiogramInSitu, IFittingMdaV1 fittingMDA, Audiogram audiogramForThisSide, bool processAudiogram)
            {
                // When the sides are equal for the conflict check, the device curves are taken
                // with no prompt, no processing and no mode change.
                if (Audiogram.AreSidesEqualForAudiogramConflict(hearingAidAudiogram, comparisonAudiogram, side, side) == false)
                {
                    AudiogramConflictResolution resolution;
                    var logger = BasicLogManager.GetLogger(GetType());
                    if (conflictResolution == null)
                    {
                        // With no resolution given, a CROS-driven fitting start or the app's skip
                        // flag picks the device audiogram; otherwise the user is asked through
                        // AppController.
                        if (AppController.Instance.StartFittingIsInProgressDueToCrosChanges || AppController.Instance.SkipAudiogramConflict == true)
                        {
                            resolution = AudiogramConflictResolution.UseInstrumentAudiogram;
                        }
                        else
                        {
                            resolution = AppController.Instance.PromptToResolveAudiogramConflict(hearingAidAudiogram, comparisonAudiogram, haFittingFormula, isHAAudiogramInSitu, fittingMDA, side);
                        }
                    }
                    else
                    {
                        // A supplied resolution is used as it is, bypassing those flags and the
                        // prompt.
                        resolution = (AudiogramConflictResolution)conflictResolution;
                    }

                    switch (resolution)
                    {
                        case AudiogramConflictResolution.UseInstrumentAudiogram:
                            logger.Info("Using hearing aid audiogram");
                            if (processAudiogram)
                            {
                                AudiogramProcessor.DoAudiogramProcessing(hearingAidAudiogram, side, fittingMDA.FittingFormula);
                            }
                            audiogramForThisSide.SetATLCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetATLCurve(Side)));
                            audiogramForThisSide.SetBoneThresholdCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetBoneThresholdCurve(Side)));
                            audiogramForThisSide.SetInSituUCLCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetInSituUCLCurve(Side)));
                            audiogramForThisSide.SetUCLCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetUCLCurve(Side)));
                            // The main mode is derived from the MDA's current threshold source
                            // (Ucl becomes UCL, anything else Fit) and then written back into the
                            // threshold source.
                            this.SetMainAudiogramMode(fittingMDA.AudiogramThresholdSource == AudiogramSource.Ucl ? AudiogramMode.UCL : AudiogramMode.Fit);
                            this.PutAudiogramModeIntoMDA(fittingMDA, this.MainAudiogramMode);
                            break;
                        case AudiogramConflictResolution.UseTypedAudiogram:
                            logger.Info("Using office system audiogram");
                            if (processAudiogram)
                            {
                                AudiogramProcessor.DoAudiogramProcessing(comparisonAudiogram, side, fittingMDA.FittingFormula);
                            }
                            fittingMDA.PutAudiogramIntoMDA(comparisonAudiogram, Side);
                            // ComparisonAudiogramMode is always Fit in the new-live scenario and
                            // equals MainAudiogramMode in the current-view scenario, so that
                            // decides the threshold source written here.
                            this.PutAudiogramModeIntoMDA(fittingMDA, ComparisonAudiogramMode);
                            AudiogramForThisSide = comparisonAudiogram?.CopyAudiogram();
                            break;
                        default:
                            // Any other resolution value throws CancelException before this method
                            // has changed the side or the MDA.
                            throw new CancelException();
                    }
                }
                else
                {
                    BasicLogManager.GetLogger(GetType()).Info("Using hearing aid audiogram - Because both are equal");
                    AudiogramForThisSide.SetATLCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetATLCurve(Side)));
                    AudiogramForThisSide.SetBoneThresholdCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetBoneThresholdCurve(Side)));
                    AudiogramForThisSide.SetInSituUCLCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetInSituUCLCurve(Side)));
                    AudiogramForThisSide.SetUCLCurve(Side, this.PreprocessMDAAudiogramCurve(hearingAidAudiogram.GetUCLCurve(Side)));
                }
            }
        }

        /// <summary>
        /// This scenario occurs when a new device is put in the charger when a session is active.  Because there isn't an audiogram in the device yet
        /// we grab whatever we have.
        /// </summary>
        private class NewLiveFittingAudiogramScenario : FittingAudiogramScenario
        {
            /// <summary>
            /// AudiogramForThisSide stays the empty Audiogram from the base class until the
            /// conflict check fills it.
            /// </summary>
            public NewLiveFittingAudiogramScenario(Side side, IAudiologyInstrument ai)
            {
                Side = side;
                AudiologyInstrument = ai;
            }

            protected override Audiogram ComparisonAudiogram
            {
                get
                {
                    // Read live on every access, so this reflects whatever the manager holds when
                    // the conflict check runs.
                    return AudiogramManager.Instance.CurrentAudiogram;
                }
            }

            public override AudiogramMode ComparisonAudiogramMode
            {
                get
                {
                    return AudiogramMode.Fit;
                }
            }

            public override void SetMainAudiogramMode(AudiogramMode audiogramMode)
            {
                IFittingMdaV1 mda = (IFittingMdaV1)AudiologyInstrument.FittingMDA;
                // The mode lives only in the MDA: UCL maps to Ucl, and any other mode, including
                // None, maps to Fitting.
                mda.AudiogramThresholdSource = audiogramMode == AudiogramMode.UCL ? AudiogramSource.Ucl : AudiogramSource.Fitting;
            }

            public override AudiogramMode MainAudiogramMode
            {
                get
                {
                    // Reading back gives only UCL or Fit, never None, so setting None reads back
                    // as Fit.
                    if (((IFittingMdaV1)AudiologyInstrument.FittingMDA).AudiogramThresholdSource == AudiogramSource.Ucl)
                    {
                        return AudiogramMode.UCL;
                    }
                    return AudiogramMode.Fit;
                }
            }
        }

        /// <summary>
        /// This scenario occurs when you are simulating.  In simulation the
        /// audogram is AudiogramManager.Instance.CurrentAudiogram.
        /// </summary>
        private class SimulatedAudiogramScenario : FittingAudiogramScenario
        {
            private AudiogramMode _mainAudiogramMode;

            public SimulatedAudiogramScenario(Side side, IAudiologyInstrument ai)
            {
                Side = side;
                AudiologyInstrument = ai;
                // This is the manager's CurrentAudiogram object itself, so the processing below
                // changes that shared audiogram.
                AudiogramForThisSide = AudiogramManager.Instance.CurrentAudiogram;
                // The formula comes from the pediatric group and the firmware, not from the MDA's
                // current formula.
                FittingFormula ff = ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, ai.Definition.AudiologyInstrumentConfig.Firmware);
                if (AudiogramForThisSide != null)
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)AudiologyInstrument.FittingMDA;
                    AudiogramProcessor.DoAudiogramProcessing(AudiogramForThisSide, side, ff);
                    mda.PutAudiogramIntoMDA(AudiogramForThisSide, Side);
                    // Only the threshold source is forced to Fitting; the UCL source is not
                    // changed.
                    mda.AudiogramThresholdSource = AudiogramSource.Fitting;
                }
                else
                {
                    // With no current audiogram, an empty one is processed and kept only in this
                    // scenario.
                    AudiogramForThisSide = new Audiogram();
                    AudiogramProcessor.DoAudiogramProcessing(AudiogramForThisSide, side, ff);
                    //  We don't put this in the aid.
                }
                // The mode starts as Fit and lives only in this field, so SetMainAudiogramMode
                // never reaches the MDA.
                _mainAudiogramMode = AudiogramMode.Fit;
            }

            protected override Audiogram ComparisonAudiogram
            {
                get
                {
                    return AudiogramManager.Instance.CurrentAudiogram;
                }
            }

            public override AudiogramMode ComparisonAudiogramMode
            {
                get
                {
                    return AudiogramMode.Fit;
                }
            }

            public override AudiogramMode MainAudiogramMode
            {
                get { return _mainAudiogramMode; }
            }

            public override void SetMainAudiogramMode(AudiogramMode mainAudiogramMode)
            {
                _mainAudiogramMode = mainAudiogramMode;
            }

            /// <summary>
            /// Conflict checking is off in simulation, so the composer's CheckForAudiogramConflict
            /// leaves this side as the constructor built it.
            /// </summary>
            public override void CheckForAudiogramConflict(AudiogramConflictResolution? resolution)
            {
            }
        }

        /// <summary>
        /// This scenario occurs when a new hearing aid is put in the charger, a session is in progress and the session has an audiogram.  In this
        /// case the audiogram from the session is used instead of any other audiogram.
        /// </summary>
        private class FitWithCurrentViewAudiogramScenario : FittingAudiogramScenario
        {
            private Audiogram _sessionAudiogram;
            AudiogramMode _mainAudiogramMode;

            /// <summary>
            /// Stores the session audiogram as the comparison; AudiogramForThisSide starts empty
            /// and is filled by the conflict check.
            /// </summary>
            public FitWithCurrentViewAudiogramScenario(Side side, IAudiologyInstrument ai, Audiogram sessionAudiogram, AudiogramMode sessionAudiogramMode)
            {
                Side = side;
                AudiologyInstrument = ai;
                _sessionAudiogram = sessionAudiogram;
                SetMainAudiogramMode(sessionAudiogramMode);
            }

            protected override Audiogram ComparisonAudiogram
            {
                get
                {
                    return _sessionAudiogram;
                }
            }
            public override AudiogramMode ComparisonAudiogramMode
            {
                get
                {
                    // Follows the main mode, so a typed resolution writes the current main mode
                    // into the MDA.
                    return MainAudiogramMode;
                }
            }

            public override void SetMainAudiogramMode(AudiogramMode audiogramMode)
            {
                _mainAudiogramMode = audiogramMode;
            }

            public override AudiogramMode MainAudiogramMode
            {
                get { return _mainAudiogramMode; }
            }
        }

        /// <summary>
        /// This scenario occurs when an office system is launched and a new device or aid is put in the charger.  If the session has an audiogram it is transfered.
        /// Keep in mind, in this case the session that was transfered from an office system uses the audiogram object that was transfered over.  In other cases where
        /// we have two or more audiograms to choose from the user is prompted for which one they want if they conflict.
        /// </summary>
        private class LoadedFromOfficeSystemAudiogramScenario : FittingAudiogramScenario
        {
            private AudiogramMode _mainAudiogramMode;

            /// <summary>
            /// useSessionAudiogram defaults to false, and then the session audiogram is neither
            /// processed nor written into the MDA.
            /// </summary>
            public LoadedFromOfficeSystemAudiogramScenario(Side side, IAudiologyInstrument ai, Audiogram sessionAudiogram, AudiogramMode sessionAudiogramMode, bool useSessionAudiogram = false)
            {
                Side = side;
                AudiologyInstrument = ai;
                if (useSessionAudiogram)
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)ai.FittingMDA;
                    AudiogramProcessor.DoAudiogramProcessing(sessionAudiogram, side, mda.FittingFormula);
                    mda.PutAudiogramIntoMDA(sessionAudiogram, side);
                }
                // This side holds the session audiogram object itself. It must be non-null, since
                // its bone curve is read just below.
                AudiogramForThisSide = sessionAudiogram;
                SetMainAudiogramMode(sessionAudiogramMode);
                //  If there is no BCT curve and the other is present, copy the other one over
                if (AudiogramForThisSide.GetBoneThresholdCurve(Side).CountOfValid == 0)
                {
                    Audiogram currem = AudiogramManager.Instance.CurrentAudiogram;
                    // A bone curve is borrowed only when the manager's current audiogram has valid
                    // bone points for this side and identical air threshold curves. Example: if
                    // the session has air points but no valid bone points, and the current
                    // audiogram has the same air points plus bone points, its bone curve is cloned
                    // in.
                    if (currem != null && currem.GetBoneThresholdCurve(Side).CountOfValid > 0)
                    {
                        //  If the curves are equal
                        if (Audiogram.AirThresholdLevelCurvesEqual(currem, AudiogramForThisSide, Side))
                        {
                            AudiogramForThisSide.SetBoneThresholdCurve(Side, (AudiogramCurve)currem.GetBoneThresholdCurve(Side).Clone());
                        }
                    }
                }
            }

            protected override Audiogram ComparisonAudiogram
            {
                get { return AudiogramManager.Instance.CurrentAudiogram; }
            }
            public override AudiogramMode ComparisonAudiogramMode
            {
                get
                {
                    return MainAudiogramMode;
                }
            }

            /// <summary>
            /// Conflict checks are ignored, so the office-system audiogram set in the constructor
            /// stands.
            /// </summary>
            public override void CheckForAudiogramConflict(AudiogramConflictResolution? resolution)
            {
            }

            public override AudiogramMode MainAudiogramMode
            {
                get { return _mainAudiogramMode; }
            }
            public override void SetMainAudiogramMode(AudiogramMode mainAudiogramMode)
            {
                _mainAudiogramMode = mainAudiogramMode;
            }
        }

    }
}
