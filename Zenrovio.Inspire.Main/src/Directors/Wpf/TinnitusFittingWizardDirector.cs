/*
 * Runs the tinnitus fitting wizard inside a fitting dialog. The constructor builds the wizard view
 * and view model, plus one tinnitus fitting graph for each side whose instrument supports the
 * tinnitus feature, and sets the left, right and binaural flags from the sides that remain. Show
 * caches each side's stimulus-enabled and mute states, opens an undo transaction, unmutes the
 * instruments and subscribes to the view model's close request. The close handler records whether
 * the wizard was canceled and force-closes the dialog. Hide restores the mute states. On cancel it
 * rolls back and clears measured levels; otherwise it replaces the transaction with a save
 * transaction holding the final levels, and may add another that sets a custom shape.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <remarks>
    /// This class has MEF imports which are satisfied via the composition container
    /// created in the constructor.
    /// <para>
    /// While nothing in this class is explicitly exported via MEF,
    /// it could and should be considered an internal part of the GlobalFittingView part through
    /// the parentDialog parameter, which is another part of GlobalFittingView, and this
    /// handles its export.
    /// </para>
    /// </remarks>
    public class TinnitusFittingWizardDirector : FittingDirector, ICurrentGraphTypeProvider
    {
        /// <summary>
        /// Set only by the close handler and reset by Hide. If the dialog closes without a close
        /// request, it stays false and Hide takes the save path.
        /// </summary>
        private bool _wasWizardCanceled;
        private FittingGraphViewModel _rightFittingGraphViewModel;
        private FittingGraphViewModel _leftFittingGraphViewModel;
        private TinnitusFittingGraph _rightTinnitusFittingGraph;
        private TinnitusFittingGraph _leftTinnitusFittingGraph;
        private IPromptForAutoSleepTinnitusConflict _promptForAutoSleepTinnitusConflict;

        private TinnitusFittingWizardView View { get; }

        private TinnitusFittingWizardViewModel ViewModel { get; }

        /// <summary>
        /// Both pairs are indexed by side and start false. A side without the tinnitus feature is
        /// never written in the enabled-state pair, so it reads false.
        /// </summary>
        private GenericPair<bool> _initialMuteState = new GenericPair<bool>(false, false);
        private GenericPair<bool> _initialTinnitusEnabledState = new GenericPair<bool>(false, false);

        public TinnitusFittingWizardDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TinnitusTitle);
            parentDialog.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "TinnitusFittingWizardDialog");
            View = new TinnitusFittingWizardView
            {
                Width = 950,
                Height = 650
            };
            // The wizard view model's container receives the service provider built from State.
            // The per-side graph containers are created without it and get the side composed in
            // instead.
            var req = new DataContextServiceProvider(State);
            Side supportedSide = State.SupportedSide;

            // The child container is disposed right after the two values are resolved; the
            // resolved objects are kept in fields and used afterwards.
            using (var fittingChildContainer = Controller.CreateFittingChildContainer(req))
            {
                ViewModel = fittingChildContainer.GetExportedValue<TinnitusFittingWizardViewModel>();

                _promptForAutoSleepTinnitusConflict =
                    fittingChildContainer.GetExportedValue<IPromptForAutoSleepTinnitusConflict>();
            }

            View.DataContext = ViewModel;
            // If a requested side's instrument lacks the tinnitus feature, the effective side
            // narrows to the opposite side. For example, a binaural state whose right instrument
            // lacks the feature ends with only Left supported.
            if (State.SupportedSide.IsSideIncluded(Side.Right))
            {
                if (Controller.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(
                    Hia.Audiology.Definition.AudiologyFeature.Tinnitus))
                {
                    using (var fittingChildContainer = Controller.CreateFittingChildContainer())
                    {
                        // Side is composed into the child container so that the resolved graph
                        // view model is built for that side.
                        AttributedModelServices.ComposeExportedValue(fittingChildContainer, Side.Right);
                        _rightFittingGraphViewModel =
                            fittingChildContainer.GetExportedValue<FittingGraphViewModel>();
                        // Setting this director as provider makes the graph report TinnitusWizard
                        // as its current type.
                        _rightFittingGraphViewModel.CurrentGraphTypeProvider = this;
                        _rightFittingGraphViewModel.ScrollOffset = 100;
                        _rightFittingGraphViewModel.TinnitusCuesMediator = TinnitusCuesMediator.Instance;
                    }

                    ViewModel.RightFittingGraphViewModel = _rightFittingGraphViewModel;
                    _rightTinnitusFittingGraph =
                        new TinnitusFittingGraph
                        {
                            Width = double.NaN,
                            Height = double.NaN,
                            DataContext = _rightFittingGraphViewModel,
                            TopMargin = 18
                        };
                    View.RightGraph = _rightTinnitusFittingGraph;
                }
                else
                {
                    supportedSide = Hia.Audiology.Side.Left;
                }
            }

            if (State.SupportedSide.IsSideIncluded(Side.Left))
            {
                if (Controller.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(
                    Hia.Audiology.Definition.AudiologyFeature.Tinnitus))
                {
                    using (var fittingChildContainer = Controller.CreateFittingChildContainer())
                    {
                        AttributedModelServices.ComposeExportedValue(fittingChildContainer, Side.Left);
                        _leftFittingGraphViewModel =
                            fittingChildContainer.GetExportedValue<FittingGraphViewModel>();
                        _leftFittingGraphViewModel.CurrentGraphTypeProvider = this;
                        _leftFittingGraphViewModel.ScrollOffset = 100;
                        _leftFittingGraphViewModel.TinnitusCuesMediator = TinnitusCuesMediator.Instance;
                    }

                    ViewModel.LeftFittingGraphViewModel = _leftFittingGraphViewModel;
                    _leftTinnitusFittingGraph =
                        new TinnitusFittingGraph
                        {
                            Width = double.NaN,
                            Height = double.NaN,
                            DataContext = _leftFittingGraphViewModel,
                            TopMargin = 18
                        };
                    View.LeftGraph = _leftTinnitusFittingGraph;
                }
                else
                {
                    supportedSide = Hia.Audiology.Side.Right;
                }
            }

            // Graphs are cross-linked only when both sides got a graph.
            if (_rightFittingGraphViewModel != null && _leftFittingGraphViewModel != null)
            {
                _rightFittingGraphViewModel.OtherGraphViewModel = _leftFittingGraphViewModel;
                _leftFittingGraphViewModel.OtherGraphViewModel = _rightFittingGraphViewModel;
            }

            // These flags come from the narrowed side, not from State.SupportedSide, so the view
            // hides a side whose instrument lacks the feature.
            ViewModel.IsLeftSupported = supportedSide.IsSideIncluded(Side.Left);
            ViewModel.IsRightSupported = supportedSide.IsSideIncluded(Side.Right);
            ViewModel.SetIsBinauralSupported(supportedSide.IsSideIncluded(Side.Binaural));
        }


        public FittingGraphType GetCurrentlyDisplayedGraphType()
        {
            return FittingGraphType.TinnitusWizard;
        }

        public override void Show()
        {
            // This early return keeps a repeated Show from opening another transaction or adding a
            // second CloseRequested handler.
            if (IsShowing)
            {
                return;
            }

            // States are cached before the transaction opens and before unmuting, so they reflect
            // the instruments as they were on entry.
            CacheInitialTinnitusEnabledState();

            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.QckFitTinnitusSetupGenerateUndoMessage),
                State.SupportedSide);

            ((Dialogs.WPFFittingDialog)Dialog).Content = View;
            ViewModel.IsActive = true;
            ViewModel.CloseRequested += ViewModel_CloseRequested;
            UnmuteHearingAids();
            base.Show();
        }

        private void CacheInitialTinnitusEnabledState()
        {
            foreach (var side in State.SupportedSide.GetSingleSideIterator())
            {
                var fi = State.GetFittingInstrument(side);
                var tf = fi.Instrument.GetFeature<Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusFeature>();
                if (tf == null) continue;
                // The enabled state is read from the memory controller of the side's current
                // memory.
                _initialTinnitusEnabledState.SetValue(side, tf.GetMemoryController(fi.CurrentMemoryIndex).StimulusEnabled);
            }
        }

        private void UnmuteHearingAids()
        {
            var supportedSide = State.SupportedSide;
            foreach (Side side in supportedSide.GetSingleSideIterator())
            {
                MuteSideManager mgr = State.FittingDataManager.GetInstrument(side).MuteSideManager;
                // The mute state is recorded before unmuting so that RestoreInitialMuteState can
                // put it back on Hide.
                _initialMuteState.SetValue(side, mgr.InstrumentMuted);
                mgr.SetMuteState(false);
            }
        }

        public override void Hide()
        {
            // Hide does nothing unless the wizard is showing, so it never rolls back or ends a
            // transaction that Show did not begin.
            if (!IsShowing)
            {
                return;
            }

            ViewModel.IsActive = false;
            // This removes the handler Show added, so handlers do not pile up across sessions.
            ViewModel.CloseRequested -= ViewModel_CloseRequested;
            RestoreInitialMuteState();

            if (_wasWizardCanceled)
            {
                _wasWizardCanceled = false;
                // The rollback discards everything done since Show opened the transaction.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                //Clear out measured ML/TLs in the instruments cus we aint gonna need those!
                if (State.LeftFittingInstrument.Instrument != null) ClearAllMeasuredLevels(State.LeftFittingInstrument.Instrument);
                if (State.RightFittingInstrument.Instrument != null) ClearAllMeasuredLevels(State.RightFittingInstrument.Instrument);
                ViewModel.RefreshStimulusShapeOptions(); //the V2/old tinnitus menu will need the stim shapeOptions in some random cases
                // Undo recording is suspended around the mic reset so that the reset is not stored
                // as an undo step.
                GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
                ViewModel.IsHearingAidMicMuted = false; //make sure to hard-reset mute at the instrument level, in case it was externally muted (Mute All)
                GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;
            }
            else
            {
                // On save close, we delete the last snapshot from the undo stack and create a new one
                // This ensures that when tests are run, the values were as expected before test was cancelled
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.QckFitTinnitusSetupSaveUndoMessage),
                    State.SupportedSide);
                // Final levels are written only after the session's transaction is rolled back, so
                // the new save transaction holds just the final values.
                ViewModel.SetFinalMDLsAndMMLs();
                ViewModel.RefreshStimulusShapeOptions(); //e.g. update "Bandwidth: OffsetFromFittingRange" option text
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();

                // The custom shape step gets its own transaction, opened only when the check
                // allows enabling the stimulus.
                if (VerifyCanSetCustomStimulusEnabled())
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.QckFitTinnitusSetupGenerateUndoMessage),
                        State.SupportedSide);
                    ViewModel.TrySetCustomShape();
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }

            base.Hide();
        }

        private bool VerifyCanSetCustomStimulusEnabled()
        {
            // This is true when auto sleep is off, or when every current side had its stimulus
            // enabled on entry; otherwise it is the result of the prompt. For example, with auto
            // sleep on, right enabled and left disabled on entry, the prompt is shown.
            return
                !_promptForAutoSleepTinnitusConflict.IsAutoSleepEnabled() ||
                !State.CurrentSide.GetSingleSideIterator().Any(side => !_initialTinnitusEnabledState.GetValue(side)) ||
                _promptForAutoSleepTinnitusConflict.ShowPromptToAcceptTinnitusEnable();
        }

        private void ClearAllMeasuredLevels(Hia.Audiology.Instrument.IAudiologyInstrument ai)
        {
            var tinnitusFeature = ai.GetFeature<Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusFeature>();
            if (tinnitusFeature == null) return;

            // Reset MDLs and MMLs to defaults
            foreach (var i in Enumerable.Range(0, tinnitusFeature.BandCount))
            {
                tinnitusFeature.SetDefaultMinimumDetectionLevel(i);
                tinnitusFeature.SetDefaultMinimumMaskingLevel(i);
            }

            // Stimulus shape options are rebuilt for each memory so they match the default levels
            // just set.
            foreach (var memIndex in ai.GetAllMemories().Select(mem => mem.MemoryIndex))
            {
                tinnitusFeature.UpdateStimulusShapeOptions(memIndex);
            }

            ((Hia.Audiology.InstrumentBase.Hia.HIAInstrument)ai).FireParameterDataChanged();
        }

        private void RestoreInitialMuteState()
        {
            var supportedSide = State.SupportedSide;
            foreach (Side side in supportedSide.GetSingleSideIterator())
            {
                MuteSideManager mgr = State.FittingDataManager.GetInstrument(side).MuteSideManager;
                // Each supported side gets back the mute state recorded when the wizard opened.
                mgr.SetMuteState(_initialMuteState.GetValue(side));
            }
        }

        private void ViewModel_CloseRequested(object sender, TinnitusFittingWizardViewModel.CloseRequestedEventArgs e)
        {
            // Hide reads this flag to choose between the cancel path and the save path.
            _wasWizardCanceled = e.WasCanceled;
            Dialog?.ForceClose();
        }
    }
}
