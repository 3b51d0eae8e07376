/*
 * Puts one side's fitting graph into verify-loudness (comfort) mode and routes audiometer tone
 * playback and tone events to that side's VerifyComfort model. Decorate registers this object with
 * VerifyComfort as both graphical-adjustment handler and audiometer manager, subscribes to the
 * audiometer's tone events, and sets arrow cursors on the response curves; UnDecorate removes the
 * registrations and subscriptions before base teardown. PrepareToPlayTones and RestoreMuteState
 * are a pair around a sweep: the first saves the instrument's mute flags into VerifyComfort and
 * forces mute on, and the second restores from those saved flags. Levels for both a sweep and a
 * single PlayTone go through ConvertLevels before playback.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main
{
    public class VerifyLoudnessGraphDecorator : WpfPanelAdjustmentDecoratorBase, IVerifyLoudnessGraphDecorator, IDecorator, Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.IAudiometerManager
    {
        /// <summary>
        /// Shared source of tone playback and tone events; Decorate and UnDecorate skip event
        /// wiring when it is null.
        /// </summary>
        private Zenrovio.Inspire.Framework.Communications.IAudiometerManager _audiometerManager;

        public VerifyLoudnessGraphDecorator(Side singleSide, Zenrovio.Inspire.Framework.Communications.IAudiometerManager audiometerManager, Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel leftVM, Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel rightVM, InspireFittingController controller, WPFMainGraphDecorator mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(leftVM, rightVM, controller, mainGraphDecorator, visualCuesMediatorManager)
        {
            // Side picks the single entry of BothSidesClients this decorator works on.
            Side = singleSide;
            _audiometerManager = audiometerManager;
        }
        public Side Side { get; private set; }

        #region Overrides
        public Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel FittingGraphViewModel
        {
            get
            {
                // After UpdateViewModels has run, only the entry for Side holds a view model; the
                // other side's entry is null.
                return BothSidesClients[Side];
            }
        }

        public override void Decorate()
        {
            base.Decorate();
            // Set on every mediator the manager holds, not just the one for this decorator's side.
            foreach (var visualCuesMediator in this.VisualCuesMediatorManager.VisualCuesMediators.Values)
            {
                visualCuesMediator.AllowInactiveAdjustments = true;
            }

            // The decorator itself is passed for both roles, which is why the class also
            // implements the FittingGraphs IAudiometerManager interface; UnDecorate clears both.
            this.FittingGraphViewModel.VerifyComfort.SetupGraphicalAdjustments(this);
            this.FittingGraphViewModel.VerifyComfort.SetupAudiometerManager(this);

            if (_audiometerManager != null)
            {
                _audiometerManager.ToneStarting += OnToneStarting;
                _audiometerManager.ToneFinished += OnToneFinished;
                _audiometerManager.TonesStarting += OnTonesStarting;
                _audiometerManager.TonesFinished += OnTonesFinished;
            }

            // Entries can be null because UpdateViewModels fills only this decorator's side.
            foreach (FittingGraphViewModel fittingGraphViewModel in BothSidesClients.Values)
            {
                if (fittingGraphViewModel != null)
                {
                    fittingGraphViewModel.ResponseCurves.ForEachCurveViewModel(curveVM => { curveVM.HoverCursor = System.Windows.Input.Cursors.Arrow; });
                }
            }
        }

        public override void UnDecorate()
        {
            // Teardown mirrors Decorate: VerifyComfort hooks and tone-event handlers go first so
            // no tone event reaches a view model during base teardown.
            this.FittingGraphViewModel.VerifyComfort.ClearGraphicalAdjustments();
            this.FittingGraphViewModel.VerifyComfort.ClearAudiometerManager();

            if (_audiometerManager != null)
            {
                _audiometerManager.ToneStarting -= OnToneStarting;
                _audiometerManager.ToneFinished -= OnToneFinished;
                _audiometerManager.TonesStarting -= OnTonesStarting;
                _audiometerManager.TonesFinished -= OnTonesFinished;
            }

            base.UnDecorate();
        }

        /// <summary>
        /// Only non-null view models are visited, so with the dictionary built by UpdateViewModels
        /// this reaches only this side's verify-comfort curves.
        /// </summary>
        protected void ForAllVerifyComfortCurvesOnAllSides(Action<CurveViewModel> action)
        {
            foreach (var fittingGraphViewModel in BothSidesClients.Values)
            {
                if (fittingGraphViewModel != null)
                {
                    fittingGraphViewModel.VerifyComfort.ForEachCurveViewModel(action);
                }
            }
        }

        public override void UpdateViewModels(FittingGraphViewModel LeftGraphViewModel, FittingGraphViewModel RightGraphViewModel)
        {
            // Captured before UnDecorate so the later Decorate call depends on the state on entry;
            // undecorating first detaches hooks from the old view model before it is replaced.
            bool isDecorated = IsDecorated;
            if (isDecorated)
            {
                UnDecorate();
            }

            // A fresh dictionary where the other side maps to null; for example with Side Right,
            // Left maps to null and Right to RightGraphViewModel, and LeftGraphViewModel is
            // ignored.
            BothSidesClients = new System.Collections.Generic.Dictionary<Side, FittingGraphViewModel>();
            BothSidesClients.Add(Side.Left, (this.Side == Side.Left ? LeftGraphViewModel : null));
            BothSidesClients.Add(Side.Right, (this.Side == Side.Right ? RightGraphViewModel : null));

            if (isDecorated)
            {
                Decorate();
            }
        }

        /// <summary>
        /// Empty override: selection-state changes are not passed on to the curves here.
        /// </summary>
        public override void OnVcmIsAdjustmentSelectedChanged_Override(object sender, System.EventArgs e)
        {
        }

        public override void OnVcmSelectedAdjustmentsChanged_Override(object sender, VisualCuesUpdatedEventArgs e)
        {
            VisualCuesMediator visualCuesMediator = GetMediatorFromCurveInputLevel(e.CurveInputLevel);
            
               if(FittingGraphViewModel != null) 
                  {
                    List<int> selectedIndices = new List<int>();
                    List<int> hoveredIndices = new List<int>();
                    List<int> weakSelectedIndices = new List<int>();

                    // Indices are taken from the event only when it came from this side; otherwise
                    // the empty lists go to the curve, so no selection, hover or weak selection is
                    // shown for events from the other side.
                    if (e.SetFromSide == Side)
                    {
                        selectedIndices = e.SelectedIndices[Side];
                        hoveredIndices = e.HoveredIndices[Side];
                        weakSelectedIndices = e.WeakSelectedIndices[Side];
                    }

                    CurveViewModel curveViewModel = FittingGraphViewModel.VerifyComfort.GetCurveViewModel(e.CurveInputLevel);
                    if (curveViewModel != null)
                    {
                        // The increase and decrease cue flags come from the mediator that matches
                        // the curve's input level.
                        curveViewModel.OnSelectedAdjustmentsChanged(true, null, selectedIndices,
                            hoveredIndices, weakSelectedIndices, visualCuesMediator.ShowDecrease, visualCuesMediator.ShowIncrease, true);
                    }
                }
        }

        public int ActiveMemoryEnteringVerifyLoudness { get; set; }
        /// <summary>
        /// The current mute flags are saved into VerifyComfort before being overwritten, so
        /// RestoreMuteState can put back exactly what was there; the frequency and level arrays are
        /// replaced through ref and then converted in place.
        /// </summary>
        public void PrepareToPlayTones(bool isPlayDirectionWest, ref int[] playFrequencies, ref double[] playLevels)
        {
            var muteSideManager = FittingGraphViewModel.ResponseCurves.FittingInstrument.MuteSideManager;
            this.FittingGraphViewModel.VerifyComfort.MuteEnabledOnSweepStart = muteSideManager.MuteEnabled;
            this.FittingGraphViewModel.VerifyComfort.MutedOnSweepStart = muteSideManager.MuteActive;
            // Mute is forced on and mute toggling is disabled for the duration of the sweep.
            muteSideManager.SetMuteState(true);
            muteSideManager.MuteEnabled = false;

            FittingGraphViewModel.VerifyComfort.GetVerifyComfortFrequenciesAndLevelsToPlay(isPlayDirectionWest, ref playFrequencies, ref playLevels);

            // With no frequencies to play, conversion is skipped and the empty arrays are returned
            // as VerifyComfort gave them.
            if (playFrequencies.Length == 0)
            {
                return;
            }

            ConvertLevels(playFrequencies, ref playLevels);
        }

        public void RestoreMuteState()
        {
            // Only what PrepareToPlayTones changed is undone: toggling is re-enabled only if it
            // was enabled at sweep start, and mute is released only if it was not active then; a
            // state that was already on stays as it is.
            if (FittingGraphViewModel.VerifyComfort.MuteEnabledOnSweepStart)
            {
                FittingGraphViewModel.ResponseCurves.FittingInstrument.MuteSideManager.MuteEnabled = true;
            }

            if (!FittingGraphViewModel.VerifyComfort.MutedOnSweepStart)
            {
                FittingGraphViewModel.ResponseCurves.FittingInstrument.MuteSideManager.SetMuteState(false);
            }
        }

        public IVerifyLoudnessGraphDecorator OtherSideDecorator { get; private set; }

        public void SetOtherSideDecorator(IVerifyLoudnessGraphDecorator otherSideDecorator)
        {
            OtherSideDecorator = otherSideDecorator;
        }

        /// <summary>
        /// The single tone is wrapped in one-element arrays so the same ConvertLevels path is used
        /// as for a sweep; tones on this side are stopped before the new one starts.
        /// </summary>
        public void PlayTone(int frequency, double level)
        {
            var playFrequencies = new[] { frequency };
            var playLevels = new[] { level };

            ConvertLevels(playFrequencies, ref playLevels);

            LevelUnit levelUnit = LevelUnit.Device;
            _audiometerManager.StopTones(Side);
               IAudiologyInstrument instrument = FittingGraphViewModel.ResponseCurves.FittingInstrument.Instrument;
            var sideContext = Controller.Model.GetSideContext(Side);
            // randomizeSignal is true when this side's context was initialized from a
            // SteppingStoneInstrument, and its negation is what StartPlayingTones receives; levels
            // are passed as device units after conversion.
            var randomizeSignal = sideContext.ContextInitializeCondition == FittingInstrumentSource.SteppingStoneInstrument;
           _audiometerManager.StartPlayingTones(instrument, !randomizeSignal, Side, playFrequencies, playLevels, _audiometerManager.SweepSpeed, levelUnit);
        }

        /// <summary>
        /// Builds a curve keyed by frequency, subtracts the currently used RECD curve and then the
        /// MLE curve only when the instrument's coupler is TwoCC, and writes the results back into
        /// the caller's arrays; for other couplers the levels come back unchanged.
        /// </summary>
        private void ConvertLevels(int[] frequencies, ref double[] levels)
        {
            var curve = new Curve(frequencies.Length);
            // Entries go in through SortedList<int, double>.Add, so a repeated frequency throws
            // ArgumentException; the two arrays must be the same length.
            for (int i = 0; i < frequencies.Length; i++)
            {
                ((SortedList<int, double>)curve).Add(frequencies[i], levels[i]);
            }

            var instrument = FittingGraphViewModel.ResponseCurves.FittingInstrument.Instrument;
            if (instrument.Model.Coupler == Coupler.TwoCC)
            {
                curve = curve.SubtractCurve(instrument.Model.GetCurrentlyUsedRecdCurve)
                             .SubtractCurve(instrument.Model.GetMLE);
            }

            curve.TransferValuesOut(frequencies, levels);
        }

        /// <summary>
        /// The audiometer manager's events cover both sides, so each handler forwards only events
        /// whose side matches this decorator's Side.
        /// </summary>
        private void OnToneStarting(object sender, SingleTonePresentationEventArgs e)
        {
            if (e.Side == Side)
            {
                FittingGraphViewModel.VerifyComfort.OnStartingTone(e.Frequency, e.Level);
            }
        }

        private void OnToneFinished(object sender, SingleTonePresentationEventArgs e)
        {
            if (e.Side == Side)
            {
                FittingGraphViewModel.VerifyComfort.OnFinishedTone(e.Frequency, e.Level);
            }
        }
        private void OnTonesStarting(object sender, TonePresentationEventArgs e)
        {
            if (e.Side == Side)
            {
                FittingGraphViewModel.VerifyComfort.OnStartingTones();
            }
        }

        private void OnTonesFinished(object sender, TonePresentationEventArgs e)
        {
            if (e.Side == this.Side)
            {
                // The finished-sweep notification also receives the side, unlike the other tone
                // callbacks.
                FittingGraphViewModel.VerifyComfort.OnFinishedTones(e.Side);
            }
        }

        /// <summary>
        /// Returning false keeps the verify curves' selection when they lose focus.
        /// </summary>
        public override bool DoesCurveClearSelectionWhenFocusLost(CurveInputLevel lvl)
        {
            return false;
        }
        #endregion
    }
}
