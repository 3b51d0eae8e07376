/*
 * Runs an in-situ audiometer screen for a binaural fitting. It holds one audiometer manager per
 * ear and sends commands, arrow keys and tone presentation to the manager for the current side,
 * repeating navigation on the opposite ear when a CROS transmitter side is set. SetActive wires up
 * manager, communication and side-change events, and SetInactive must remove exactly the same set,
 * otherwise handlers pile up across activations. Almost every event ends in RefreshControls, which
 * asks the commands to re-check whether they can run and re-raises the bound properties. Tone
 * presentation is a small state machine over _toneIsPlaying, _userStoppedTone and two dispatcher
 * timers that blink or hold the presentation border until the tone is stopped.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF.BinauralConfirmationDialog;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.Audiometer
{
    /// <summary>
    /// Provides the data/logic for the Audiometer
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AudiometerViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Decides which ear is "current". CurrentInSituAudiometerManager and
        /// OppositeInSituAudiometerManager read it on every access, so a side change redirects all
        /// later commands without any extra wiring.
        /// </summary>
        private ICurrentSideProvider _currentSideProvider;
        /// <summary>
        /// Backing field for TalkToPatientChecked. While true, every CanExecute, CanPresentTone and
        /// KeyPressed refuses to act.
        /// </summary>
        private bool _talkToPatientChecked;
        /// <summary>
        /// Set by StartPresentTone and cleared only by the manager's ToneFinished event or a
        /// live-disconnected mode change. While it is true, further StartPresentTone calls return
        /// immediately.
        /// </summary>
        private bool _toneIsPlaying;
        /// <summary>
        /// Initial instance only. StartPresentTone replaces it with a new timer of the same 0.2
        /// second interval on every presentation, so the Tick handler is attached to the fresh
        /// instance.
        /// </summary>
        private DispatcherTimer pulseTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(0.2) };
        /// <summary>
        /// Start of the current pulsed presentation. PulseTimer_Tick compares against it so a
        /// pulsed tone lasts more than 0.9 seconds even if it is stopped sooner.
        /// </summary>
        private DateTime _timerStartTime;
        /// <summary>
        /// Used for non-pulsed presentations. It ticks every 0.5 seconds and only checks whether
        /// the tone has been stopped, without blinking the border.
        /// </summary>
        private DispatcherTimer nonPulseTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(0.5) };
        /// <summary>
        /// Raised by StopPresentTone and reset by StartPresentTone. The timer tick handlers poll
        /// it, so stopping a tone takes effect on the next tick rather than at once.
        /// </summary>
        private bool _userStoppedTone;
        private AudiometerViewType _viewType;
        /// <summary>
        /// Pulse mode per ear. Both are fixed in the constructor from capability and firmware
        /// checks, and later changed through IsCurrentSidePulsed.
        /// </summary>
        private bool _isLeftPulsed;
        private bool _isRightPulsed;

        /// <summary>
        /// This MVVM View-Model's ImportingConstructor.
        /// This is called to construct an instance of this view-model.
        /// </summary>
        /// <param name="context">
        /// This is required to pass down to the base class.
        /// It contains the fitting view model context instance that is created
        /// in the single AppController instance of the
        /// system and passed through the MVVM controllers and views.
        /// </param>
        /// <param name="currentSideProvider"/>
        /// <param name="leftAudiometerManager"/>
        /// <param name="rightAudiometerManager"/>
        [ImportingConstructor]
        public AudiometerViewModel(IFittingViewModelContext context, ICurrentSideProvider currentSideProvider, InSituAudiometerManager leftAudiometerManager, InSituAudiometerManager rightAudiometerManager, LaunchAcousticOptionsViewModel launchAcousticOptionsViewModel)
            : base(context)
        {
            // Must be set before anything reads CurrentInSituAudiometerManager, because that
            // property switches on this provider.
            _currentSideProvider = currentSideProvider;

            //Set up the audiometer managers
            InSituAudiometerLeftManager = leftAudiometerManager;
            // Either manager may be null. Later code that touches both ears uses ?. or null
            // checks, while the SetActive and SetInactive blocks rely on SupportedSide to skip an
            // absent side.
            InSituAudiometerRightManager = rightAudiometerManager;
            // SetActive and SetInactive toggle CurrentScreenSupportsAcousticOptions on this
            // instance.
            LaunchAcousticOptionsViewModel = launchAcousticOptionsViewModel;

            //Create logic for commands
            IncreaseFrequencyCommand = new DelegateCommand((p) => ExecuteIncreaseFrequency(p), (p) => CanExecuteIncreaseFrequency(p));
            DecreaseFrequencyCommand = new DelegateCommand((p) => ExecuteDecreaseFrequency(p), (p) => CanExecuteDecreaseFrequency(p));
            IncreaseLevelCommand = new DelegateCommand((p) => ExecuteIncreaseLevel(p), (p) => CanExecuteIncreaseLevel(p));
            DecreaseLevelCommand = new DelegateCommand((p) => ExecuteDecreaseLevel(p), (p) => CanExecuteDecreaseLevel(p));
            BestFitCommand = new DelegateCommand((p) => ExecuteBestFit(p), (p) => CanExecuteBestFit(p));
            UpdateTargetsCommand = new DelegateCommand((p) => ExecuteUpdateTargets(p), (p) => CanExecuteUpdateTargets(p));
            ResetCommand = new DelegateCommand((p) => ExecuteReset(p), (p) => CanExecuteReset(p));
            // Has no CanExecute delegate, so it stays usable regardless of talk-to-patient or
            // connection state.
            InformationCommand = new DelegateCommand(ExecuteInformation);

            // Pulsing needs both manager support and a firmware version outside the blocked list.
            // If the manager is null, ?? gives false and && short-circuits, so the left
            // instrument's firmware version is not read.
            _isLeftPulsed = (InSituAudiometerLeftManager?.IsPulsedToneGenerationSupported() ?? false) && !IsFirmwareIncapableOfPulsedTones(context.LeftInstrument.Instrument.GetFirmwareVersion());
            // Pushes the initial pulse mode into the manager so it starts out matching
            // _isLeftPulsed.
            InSituAudiometerLeftManager?.HandleChangedPulseMode(_isLeftPulsed);

            _isRightPulsed = (InSituAudiometerRightManager?.IsPulsedToneGenerationSupported() ?? false) && !IsFirmwareIncapableOfPulsedTones(context.RightInstrument.Instrument.GetFirmwareVersion());
            InSituAudiometerRightManager?.HandleChangedPulseMode(_isRightPulsed);
        }

        /// <summary>
        /// Put whatever needs to be done when this view/view-model is set as the active child of the parent view-model here.
        /// </summary>
        protected override void SetActive()
        {
            //We start off in threshold view
            ViewType = AudiometerViewType.Threshold;

            // Each handler attached here has a matching removal in SetInactive under the same
            // SupportedSide test. Keep the two lists identical.
            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                InSituAudiometerLeftManager.EvaluateRangeAndCurveExtentReached += _inSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                InSituAudiometerLeftManager.BestFitEnabledChanged += _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerLeftManager.ChangeTargetsEnabledChanged += _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerLeftManager.TonePresented += InSituAudiometerManager_TonePresented;
                // ToneFinished comes from the underlying audiometer manager, not the in-situ
                // wrapper. It is the normal path that clears _toneIsPlaying.
                InSituAudiometerLeftManager.GetAudiometerManager().ToneFinished += AudiometerViewModel_ToneFinished;
                InSituAudiometerLeftManager.RefreshAudiogram += InSituAudiometerManager_RefreshAudiogram;
            }
            if (SupportedSide.IsSideIncluded(Side.Right))
            {
                InSituAudiometerRightManager.EvaluateRangeAndCurveExtentReached += _inSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                InSituAudiometerRightManager.BestFitEnabledChanged += _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerRightManager.ChangeTargetsEnabledChanged += _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerRightManager.TonePresented += InSituAudiometerManager_TonePresented;
                InSituAudiometerRightManager.GetAudiometerManager().ToneFinished += AudiometerViewModel_ToneFinished;
                InSituAudiometerRightManager.RefreshAudiogram += InSituAudiometerManager_RefreshAudiogram;
            }

            // Connection state changes can disable tone presentation and navigation, so the
            // handler stops any running tone and refreshes the controls.
            CommunicationsMgr.CurrentManagerInstance.LiveDisconnectedModeChanged += CurrentManagerInstance_LiveDisconnectedModeChanged;
            // Each activation starts with talk-to-patient off. The setter also pushes that state
            // to both managers and refreshes the commands.
            TalkToPatientChecked = false;
            _currentSideProvider.CurrentSideChanged += _currentSideProvider_CurrentSideChanged;

            // Arrow and Delete key handling is hooked up only when the session is not a cloud
            // fitting restricted to memory changes. SetInactive uses the same test so the
            // subscribe and unsubscribe calls stay paired.
            if (!IsCloudFittingThatAllowsOnlyMemoryChanges)
            {
                InSituAudiometerManager.SubscribeToKeyDownEvent(KeyPressed);
            }

            // Goes through the property setter, so the speech spectrum is hidden on both managers
            // at every activation.
            DisplaySpeechSpectrum = false;

            // Acoustic options are switched off while this screen is active. SetInactive sets the
            // flag back to true unconditionally.
            LaunchAcousticOptionsViewModel.CurrentScreenSupportsAcousticOptions = false;

            // The base activation runs last, after all handlers and initial states are in place.
            base.SetActive();
        }

        /// <summary>
        /// Put whatever needs to be done when this view/view-model is set as the inactive child of the parent view-model here.
        /// </summary>
        protected override void SetInactive()
        {
            // Restores acoustic options support to true, whatever its value was before activation.
            LaunchAcousticOptionsViewModel.CurrentScreenSupportsAcousticOptions = true;

            if (!IsCloudFittingThatAllowsOnlyMemoryChanges)
            {
                // Uses the same condition as SetActive so the key handler is removed only if it
                // was added.
                InSituAudiometerManager.UnsubscribeFromKeyDownEvent(KeyPressed);
            }

            // Handlers are removed in an order that mirrors SetActive. Removing a handler that is
            // not attached has no effect on a C# event.
            _currentSideProvider.CurrentSideChanged -= _currentSideProvider_CurrentSideChanged;
            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                InSituAudiometerLeftManager.EvaluateRangeAndCurveExtentReached -= _inSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                InSituAudiometerLeftManager.BestFitEnabledChanged -= _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerLeftManager.ChangeTargetsEnabledChanged -= _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerLeftManager.TonePresented -= InSituAudiometerManager_TonePresented;
                InSituAudiometerLeftManager.GetAudiometerManager().ToneFinished -= AudiometerViewModel_ToneFinished;
                InSituAudiometerLeftManager.RefreshAudiogram -= InSituAudiometerManager_RefreshAudiogram;
            }

            if (SupportedSide.IsSideIncluded(Side.Right))
            {
                InSituAudiometerRightManager.EvaluateRangeAndCurveExtentReached -= _inSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                InSituAudiometerRightManager.BestFitEnabledChanged -= _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerRightManager.ChangeTargetsEnabledChanged -= _inSituAudiometerManager_SomethingChanged;
                InSituAudiometerRightManager.TonePresented -= InSituAudiometerManager_TonePresented;
                InSituAudiometerRightManager.GetAudiometerManager().ToneFinished -= AudiometerViewModel_ToneFinished;
                InSituAudiometerRightManager.RefreshAudiogram -= InSituAudiometerManager_RefreshAudiogram;
            }

            // Removal comes before base.SetInactive, which mirrors SetActive, where the base call
            // comes last.
            CommunicationsMgr.CurrentManagerInstance.LiveDisconnectedModeChanged -= CurrentManagerInstance_LiveDisconnectedModeChanged;
            base.SetInactive();
        }

        /// <summary>
        /// A view-model representing the Launch Acoustic Options dialog.
        /// </summary>
        public LaunchAcousticOptionsViewModel LaunchAcousticOptionsViewModel { get; private set; }

        /// <summary>
        /// Handler for InformationCommand. It shows a message box whose body text depends on the UI
        /// translator's target audience.
        /// </summary>
        private void ExecuteInformation(object parameter)
        {
	        StringBuilder message = new StringBuilder("");
						
	        string target = UITranslator.Context.targetAudience;
	        // Exact string comparison: only this one audience value gets the alternative text, and
	        // every other value, including null, gets the default.
	        if (target == "Pelvitix")
	        {
		        message.Append(UITranslator.GetString(InspireStringKeys.AudioscanRevealInformation1_Pelvitix));
	        }
	        else
	        {
		        message.Append(UITranslator.GetString(InspireStringKeys.AudioscanRevealInformation1));
	        }

	        // The StringBuilder holds just one appended string, so the message is exactly that
	        // translated text.
	        SimpleCustomWpfMessageBox.Show(message.ToString(), UITranslator.GetString(InspireStringKeys.InformationTitle));
		}

        #region Commands

        public ICommand IncreaseFrequencyCommand { get; private set; }
        public ICommand DecreaseFrequencyCommand { get; private set; }
        public ICommand IncreaseLevelCommand { get; private set; }
        public ICommand DecreaseLevelCommand { get; private set; }
        public ICommand BestFitCommand { get; private set; }
        public ICommand UpdateTargetsCommand { get; private set; }
        public ICommand ResetCommand { get; private set; }
        public ICommand InformationCommand { get; private set; }

        /// <summary>
        /// Moves the highlight one frequency step to the right on the current ear and, with a CROS
        /// transmitter side set, on the opposite ear too, so both curves stay aligned.
        /// </summary>
        private void ExecuteIncreaseFrequency(object o)
        {
            CurrentInSituAudiometerManager.HandleRightArrow();

            if (CrosTransmitterSide != Side.None)
            {
                OppositeInSituAudiometerManager?.HandleRightArrow();
            }
        }

        /// <summary>
        /// Disabled when the current side is not live and connected, when the curve is already at
        /// its right-most frequency, or while talking to the patient.
        /// </summary>
        private bool CanExecuteIncreaseFrequency(object o)
        {
            if (!IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting)
            {
                return false;
            }

            // CurveExtent is tested as bit flags. The MostRight bit alone blocks this command even
            // if other extent bits are also set.
            if (((int)CurrentInSituAudiometerManager.GetCurveExtent() & (int)InSituAudiometerManager.CurveExtent.MostRight) == (int)InSituAudiometerManager.CurveExtent.MostRight)
            {
                return false;
            }
            return !_talkToPatientChecked;
        }

        /// <summary>
        /// Mirror of ExecuteIncreaseFrequency, using the manager's left-arrow handler.
        /// </summary>
        private void ExecuteDecreaseFrequency(object o)
        {
            CurrentInSituAudiometerManager.HandleLeftArrow();

            if (CrosTransmitterSide != Side.None)
            {
                OppositeInSituAudiometerManager?.HandleLeftArrow();
            }
        }

        private bool CanExecuteDecreaseFrequency(object o)
        {
            if (!IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting)
            {
                return false;
            }

            // Uses the MostLeft bit in the same way as the MostRight check above.
            if (((int)CurrentInSituAudiometerManager.GetCurveExtent() & (int)InSituAudiometerManager.CurveExtent.MostLeft) == (int)InSituAudiometerManager.CurveExtent.MostLeft)
            {
                return false;
            }
            return !_talkToPatientChecked;
        }

        /// <summary>
        /// Increasing the level goes through the manager's down-arrow handler, the same call the
        /// Down key makes in KeyPressed.
        /// </summary>
        private void ExecuteIncreaseLevel(object o)
        {
            CurrentInSituAudiometerManager.HandleDownArrow();

            if (CrosTransmitterSide != Side.None)
            {
                OppositeInSituAudiometerManager?.HandleDownArrow();
            }
        }

        /// <summary>
        /// Blocked at the bottom border of the tone presentation range, or when the highlight lies
        /// below, left of or right of that range. Being above the range does not block it.
        /// </summary>
        private bool CanExecuteIncreaseLevel(object o)
        {
            if (!IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting)
            {
                return false;
            }

            // These flags are read again on every CanExecute query, so they reflect the manager
            // state at the time RefreshControls last asked.
            InSituAudiometerManager.TonePresentationRangeExtent rangeExtent = CurrentInSituAudiometerManager.GetTonePresentationRangeExtent();
            InSituAudiometerManager.OutsideTonePresentationRange outsideRange = CurrentInSituAudiometerManager.GetOutsideTonePresentationRange();
            InSituAudiometerManager.CurveExtent curveExtent = CurrentInSituAudiometerManager.GetCurveExtent();

            if (((int)rangeExtent & (int)InSituAudiometerManager.TonePresentationRangeExtent.BottomBorder) == (int)InSituAudiometerManager.TonePresentationRangeExtent.BottomBorder
                || ((int)outsideRange & (int)InSituAudiometerManager.OutsideTonePresentationRange.BelowRange) == (int)InSituAudiometerManager.OutsideTonePresentationRange.BelowRange
                || ((int)outsideRange & (int)InSituAudiometerManager.OutsideTonePresentationRange.LeftOfRange) == (int)InSituAudiometerManager.OutsideTonePresentationRange.LeftOfRange
                || ((int)outsideRange & (int)InSituAudiometerManager.OutsideTonePresentationRange.RightOfRange) == (int)InSituAudiometerManager.OutsideTonePresentationRange.RightOfRange)
            {
                return false;
            }
            return !_talkToPatientChecked;
        }

        /// <summary>
        /// Decreasing the level goes through the manager's up-arrow handler, matching the Up key in
        /// KeyPressed.
        /// </summary>
        private void ExecuteDecreaseLevel(object o)
        {
            CurrentInSituAudiometerManager.HandleUpArrow();

            if (CrosTransmitterSide != Side.None)
            {
                OppositeInSituAudiometerManager?.HandleUpArrow();
            }
        }

        /// <summary>
        /// Mirror of CanExecuteIncreaseLevel, with the top border and the above-range flag in place
        /// of the bottom ones.
        /// </summary>
        private bool CanExecuteDecreaseLevel(object o)
        {
            if (!IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting)
            {
                return false;
            }

            InSituAudiometerManager.TonePresentationRangeExtent rangeExtent = CurrentInSituAudiometerManager.GetTonePresentationRangeExtent();
            InSituAudiometerManager.OutsideTonePresentationRange outsideRange = CurrentInSituAudiometerManager.GetOutsideTonePresentationRange();
            InSituAudiometerManager.CurveExtent curveExtent = CurrentInSituAudiometerManager.GetCurveExtent();

            if (((int)rangeExtent & (int)InSituAudiometerManager.TonePresentationRangeExtent.TopBorder) == (int)InSituAudiometerManager.TonePresentationRangeExtent.TopBorder
                || ((int)outsideRange & (int)InSituAudiometerManager.OutsideTonePresentationRange.AboveRange) == (int)InSituAudiometerManager.OutsideTonePresentationRange.AboveRange
                || ((int)outsideRange & (int)InSituAudiometerManager.OutsideTonePresentationRange.LeftOfRange) == (int)InSituAudiometerManager.OutsideTonePresentationRange.LeftOfRange
                || ((int)outsideRange & (int)InSituAudiometerManager.OutsideTonePresentationRange.RightOfRange) == (int)InSituAudiometerManager.OutsideTonePresentationRange.RightOfRange)
            {
                return false;
            }
            return !_talkToPatientChecked;
        }

        /// <summary>
        /// When both ears can best-fit, the user picks ears in a binaural confirmation dialog.
        /// Otherwise the current side is used, plus the opposite side when a CROS transmitter side
        /// is set and that side has an instrument.
        /// </summary>
        private void ExecuteBestFit(object o)
        {
            InSituAudiogramManager InSituAudiogramManager = FittingDataManager.InSituAudiogramManager;
            // Both ears must report that they can best-fit before the dialog is offered. If only
            // one can, the code goes straight to the else branch for the current side.
            if (InSituAudiogramManager.GetCanBestFit(Side.Right) && InSituAudiogramManager.GetCanBestFit(Side.Left))
            {
                BinauralConfirmationViewModel vm = new BinauralConfirmationViewModel(UITranslator.GetString(InspireStringKeys.Confirm), UITranslator.GetString(InspireStringKeys.BestFitDialogUseBinauralMessagePrefix), UITranslator.GetString(InspireStringKeys.BestFitDialogUseBinauralMessageSuffix), true, true);
                BinauralConfirmationView.Show(UITranslator.GetString(InspireStringKeys.BestFitTitle), vm, "InSituConfirmationBestFit");
                // Any result other than OK, or OK with neither box checked, leaves the fitting
                // unchanged.
                if (vm.Result == CustomMessageBoxResult.OK)
                {
                    // Both boxes checked gives a single Side.Both call instead of two single-side
                    // calls.
                    if (vm.IsLeftChecked && vm.IsRightChecked)
                    {
                        FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Both);
                    }
                    else if (vm.IsLeftChecked)
                    {
                        FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Left);
                    }
                    else if (vm.IsRightChecked)
                    {
                        FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Right);
                    }
                }
            }
            else
            {
                FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(CurrentSide);
                // The opposite instrument is checked at both levels with ?. so a missing opposite
                // side is skipped instead of fitted.
                if (CrosTransmitterSide != Side.None && GetInstrument(CurrentSide.GetOppositeSide())?.Instrument != null)
                {
                    FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(CurrentSide.GetOppositeSide());
                }
            }
        }

        private bool CanExecuteBestFit(object o)
        {
            // Availability comes from the current manager's BestFitEnabled, which the
            // BestFitEnabledChanged event refreshes through RefreshControls.
            return CurrentInSituAudiometerManager.BestFitEnabled && !_talkToPatientChecked;
        }

        /// <summary>
        /// Same ear selection as ExecuteBestFit, but it only applies the in-situ audiogram to the
        /// fitting without best-fitting.
        /// </summary>
        private void ExecuteUpdateTargets(object o)
        {
            InSituAudiogramManager InSituAudiogramManager = FittingDataManager.InSituAudiogramManager;
            if (InSituAudiogramManager.GetCanBestFit(Side.Right) && InSituAudiogramManager.GetCanBestFit(Side.Left))
            {
                BinauralConfirmationViewModel vm = new BinauralConfirmationViewModel(UITranslator.GetString(InspireStringKeys.InSituUpdateTargetsCaption), UITranslator.GetString(InspireStringKeys.BestFitDialogUseBinauralMessagePrefix), UITranslator.GetString(InspireStringKeys.BestFitDialogUseBinauralMessageSuffix), true, true);
                BinauralConfirmationView.Show(UITranslator.GetString(InspireStringKeys.BestFitTitle), vm, "InSituConfirmationUpdateTargets");
                if (vm.Result == CustomMessageBoxResult.OK)
                {
                    // Unlike ExecuteBestFit, each checked ear gets its own call. With both
                    // checked, the left call runs first, then the right.
                    if (vm.IsLeftChecked)
                    {
                        FittingDataManager.UsePrimaryInSituAudiogramInFitting(Side.Left);
                    }

                    if (vm.IsRightChecked)
                    {
                        FittingDataManager.UsePrimaryInSituAudiogramInFitting(Side.Right);
                    }
                }
            }
            else
            {
                FittingDataManager.UsePrimaryInSituAudiogramInFitting(CurrentSide);
                if (CrosTransmitterSide != Side.None && GetInstrument(CurrentSide.GetOppositeSide())?.Instrument != null)
                {
                    FittingDataManager.UsePrimaryInSituAudiogramInFitting(CurrentSide.GetOppositeSide());
                }
            }
        }

        private bool CanExecuteUpdateTargets(object o)
        {
            // Follows the current manager's ChangeTargetsEnabled flag, refreshed through its
            // ChangeTargetsEnabledChanged event.
            return CurrentInSituAudiometerManager.ChangeTargetsEnabled && !_talkToPatientChecked;
        }

        private void ExecuteReset(object o)
        {
            // Resets the current ear and, with a CROS transmitter side set, the opposite ear as
            // well.
            CurrentInSituAudiometerManager.HandleReset();

            if (CrosTransmitterSide != Side.None)
            {
                OppositeInSituAudiometerManager?.HandleReset();
            }
        }

        private bool CanExecuteReset(object o)
        {
            // Reset does not depend on connection state; only talk-to-patient disables it.
            return !_talkToPatientChecked;
        }

        #endregion

        #region Properties

        /// <summary>
        /// IsChecked binding for Talk To Patient button
        /// </summary>
        public bool TalkToPatientChecked
        {
            get
            {
                return _talkToPatientChecked;
            }
            set
            {
                // The code after SetProperty runs on every set, even if the value did not change,
                // so managers and commands are always brought up to date.
                SetProperty(ref _talkToPatientChecked, value, () => TalkToPatientChecked);

                // Both ears receive the counsel toggle regardless of which side is current.
                InSituAudiometerLeftManager?.HandleCounselToggleButton(_talkToPatientChecked);
                InSituAudiometerRightManager?.HandleCounselToggleButton(_talkToPatientChecked);

                // Every command and CanPresentTone depend on _talkToPatientChecked, so they must
                // be re-checked right after it changes.
                RefreshControls();
            }
        }

        /// <summary>
        /// Enabled binding for Talk to Patient Button
        /// </summary>
        public bool TalkToPatientEnabled
        {
            get
            {
                return IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting;
            }
        }

        /// <summary>
        /// Main gate for navigation, talk-to-patient and tone presentation. It is not cached, and
        /// RefreshControls re-raises it when connection or side state may have changed.
        /// </summary>
        public bool IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting
        {
            get
            {
                FittingInstrument instrument = FittingDataManager.GetInstrument(CurrentSide);
                // Read before the cloud branch, so this query runs even when its result is not
                // used.
                bool isLiveDisconnectedMode = CommunicationsMgr.CurrentManagerInstance.IsInLiveDisconnectedMode(CurrentSide);

                // In cloud fittings allowing instrument-wide changes, the only requirement is that
                // the current instrument has the Live feature. A null instrument yields false
                // through GetValueOrDefault.
                if (IsCloudFittingThatAllowsInstrumentWideChanges)
                {
                   return ((instrument?.Instrument)?.Has(AudiologyFeature.Live)).GetValueOrDefault(false);
                }

                // Otherwise all four must hold: the instrument exists, comes from a live source,
                // can communicate, and its side is not in live-disconnected mode.
                return instrument != null
                    && instrument.Source == FittingInstrumentSource.Live
                    && instrument.CanCommunicateWithLiveInstrument
                    && !isLiveDisconnectedMode;
            }
        }

        /// <summary>
        /// IsChecked binding for View Type button
        /// </summary>
        public AudiometerViewType ViewType
        {
            get { return _viewType; }
            set
            {
                // As in TalkToPatientChecked, the code after SetProperty runs on every set.
                SetProperty(ref _viewType, value, () => ViewType);

                // Throws if either side's fitting instrument or its model parameters are missing,
                // since both are read unconditionally.
                var hasBoneConduction = new List<FittingFormula>()
                        {
                            _RightFI.ModelAndTargetParameters.FittingFormula,
                            _LeftFI.ModelAndTargetParameters.FittingFormula,
                        }.Any(ff => ff.UsesBoneConductionAudiogramPoints());

                // Bone conduction on either ear is enough to switch both ears' threshold curve to
                // BCL; otherwise both use ATL.
                var curveMode = hasBoneConduction
                            ? InSituAudiometerManager.PrimaryInSituCurveMode.BCLCurve
                            : InSituAudiometerManager.PrimaryInSituCurveMode.ATLCurve;

                // Threshold view uses the BCL or ATL curve chosen above. Any other view type uses
                // UCL on both ears.
                InSituAudiometerLeftManager?.HandleChangedInSituCurveMode(value == AudiometerViewType.Threshold ? curveMode : InSituAudiometerManager.PrimaryInSituCurveMode.UCLCurve);
                InSituAudiometerRightManager?.HandleChangedInSituCurveMode(value == AudiometerViewType.Threshold ? curveMode : InSituAudiometerManager.PrimaryInSituCurveMode.UCLCurve);
            }
        }

        /// <summary>
        /// Not included in RefreshControls, so the view reads it without being told when it
        /// changes.
        /// </summary>
        public bool ShowInfoIcon
        {
            get
            {
	            IAudiologyInstrument instrument = FittingDataManager.GetInstrument(CurrentSide)?.Instrument;
	            // Strict comparison: a noise floor of exactly 30 hides the icon. The cast assumes
	            // the instrument derives from AudiologyInstrumentBase and throws otherwise.
	            return (instrument != null && ((AudiologyInstrumentBase)instrument).AudiometerNoiseFloor < 30);
            }
        }
        
        /// <summary>
        /// Forces tone to be presented
        /// </summary>
        internal void StartPresentTone()
        {
            // Stops a second presentation from starting while one is playing. The flag is cleared
            // by ToneFinished or a live-disconnected change, not by the timers.
            if (_toneIsPlaying)
            {
                return;
            }
            _toneIsPlaying = true;
            // Cleared so that ticks from the new timer keep the tone running until StopPresentTone
            // is called.
            _userStoppedTone = false;
            CurrentInSituAudiometerManager.StartPlayingTone();
            CurrentInSituAudiometerManager.DisplayPresentationBorder = true;

            // A running timer has its handler removed and is stopped before being replaced, so a
            // stale tick cannot act on the new presentation.
            if (pulseTimer.IsEnabled)
            {
                pulseTimer.Tick -= PulseTimer_Tick;
                pulseTimer.Stop();
            }
            // A new timer starts with no Tick handlers, so exactly one handler is attached below.
            pulseTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(0.2) };
            if (nonPulseTimer.IsEnabled)
            {
                nonPulseTimer.Tick -= NonPulseTimer_Tick;
                nonPulseTimer.Stop();
            }
            nonPulseTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(0.5) };

            //Display the presentation border for pulse time
            if (IsCurrentSidePulsed)
            {
                _timerStartTime = DateTime.Now;
                pulseTimer.Tick += PulseTimer_Tick;
                pulseTimer.Start();

                // track this event for success reporting
                DataTracking.TrackData.AudiometerPresentationStarted("Pulsed");
            }
            else
            {
                // Non-pulsed mode keeps the border on and checks every 0.5 seconds. A stop
                // requested at 0.5 seconds ends the tone on the tick near 0.5 or, if the stop
                // arrives just after that tick, on the one near 1.0.
                nonPulseTimer.Tick += NonPulseTimer_Tick;
                nonPulseTimer.Start();

                // track this event for success reporting
                DataTracking.TrackData.AudiometerPresentationStarted("NonPulsed");
            }
        }

        /// <summary>
        /// The border is toggled before the stop check, so the final tick may briefly flip it
        /// before it is forced to false.
        /// </summary>
        private void PulseTimer_Tick(object sender, EventArgs e)
        {
            CurrentInSituAudiometerManager.DisplayPresentationBorder = !CurrentInSituAudiometerManager.DisplayPresentationBorder;
            // Both conditions are required: stopping early still runs the tone past 0.9 seconds,
            // and passing 0.9 seconds without a stop keeps blinking.
            if (DateTime.Now.Subtract(_timerStartTime).TotalSeconds > 0.9 && _userStoppedTone)
            {
                CurrentInSituAudiometerManager.DisplayPresentationBorder = false;
                pulseTimer.Tick -= PulseTimer_Tick;
                pulseTimer.Stop();
                CurrentInSituAudiometerManager.StopPlayingTone();
            }
        }

        /// <summary>
        /// The border is left as StartPresentTone set it until the stop flag is seen.
        /// </summary>
        private void NonPulseTimer_Tick(object sender, EventArgs e)
        {
            if (_userStoppedTone)
            {
                CurrentInSituAudiometerManager.DisplayPresentationBorder = false;
                nonPulseTimer.Tick -= NonPulseTimer_Tick;
                nonPulseTimer.Stop();
                // StopPlayingTone is called only from the timer ticks. StopPresentTone merely
                // raises the flag they poll.
                CurrentInSituAudiometerManager.StopPlayingTone();
            }
        }

        /// <summary>
        /// Does not stop playback directly. The active timer notices the flag on its next tick, and
        /// _toneIsPlaying stays true until ToneFinished.
        /// </summary>
        internal void StopPresentTone()
        {
            _userStoppedTone = true;
        }

        /// <summary>
        /// Whether we can actually present a tone
        /// </summary>
        public bool CanPresentTone
        {
            get
            {
                // Requires talk-to-patient off, the current manager's permission and a live,
                // connected current side. Re-raised by RefreshControls.
                return !_talkToPatientChecked
                    && CurrentInSituAudiometerManager.AllowedToPresentTone()
                    && IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting;
            }
        }

        /// <summary>
        /// Whether we display the speech spectrum
        /// </summary>
        public bool DisplaySpeechSpectrum
        {
            get
            {
                // Reads only the current ear's manager. The setter writes both ears, so the two
                // normally agree.
                return CurrentInSituAudiometerManager.DisplaySpeechSpectrum;
            }
            set
            {
                if (InSituAudiometerLeftManager != null)
                {
                    InSituAudiometerLeftManager.DisplaySpeechSpectrum = value;
                }
                if (InSituAudiometerRightManager != null)
                {
                    InSituAudiometerRightManager.DisplaySpeechSpectrum = value;
                }
                // Raised after both managers are updated, so bindings read the new value back from
                // the current manager.
                RaisePropertyChanged(() => DisplaySpeechSpectrum);
            }
        }

        public string LevelText
        {
            get
            {
                // Item2 of the highlighted symbol position is the level. It is formatted in the
                // current culture and followed by the translated decibel abbreviation.
                return CurrentInSituAudiometerManager.GetHighLightSymbolPosition().Item2.ToString(CultureInfo.CurrentCulture) + UITranslator.GetString(InspireStringKeys.DecibelAbbreviation);
            }
        }

        public string FrequencyText
        {
            get
            {
                // Item1 of the highlighted symbol position is the frequency in hertz.
                int hz = CurrentInSituAudiometerManager.GetHighLightSymbolPosition().Item1;
                // Values of 1000 and up are shown in kilohertz: 1500 becomes "1.5" (or "1,5" in a
                // comma-decimal culture) plus the kHz abbreviation, and 750 becomes "750" plus the
                // Hz abbreviation.
                return hz >= 1000 ? ((double)hz / 1000).ToString(CultureInfo.CurrentCulture) + UITranslator.GetString(InspireStringKeys.AudiometerKhzAbbreviation)
                    : hz.ToString(CultureInfo.CurrentCulture) + UITranslator.GetString(InspireStringKeys.AudiometerHzAbbreviation);
            }
        }

        public bool IsCurrentSidePulsed
        {
            // Any current side other than Left reads the right-ear flag.
            get => CurrentSide == Side.Left ? _isLeftPulsed : _isRightPulsed;
            set
            {
                if (CurrentSide == Side.Left)
                {
                    // Raises the change for IsCurrentSidePulsed, because the view binds only to
                    // that property, not to the per-ear fields.
                    SetProperty(ref _isLeftPulsed, value, () => IsCurrentSidePulsed);
                }
                else
                {
                    SetProperty(ref _isRightPulsed, value, () => IsCurrentSidePulsed);
                }

                // Pushed to the current manager even when SetProperty saw no change.
                CurrentInSituAudiometerManager.HandleChangedPulseMode(value);
            }
        }

        /// <summary>
        /// Not re-raised by RefreshControls, so a binding to it picks up a side change only when
        /// the view reads it again.
        /// </summary>
        public bool IsPulsedSupported => CurrentInSituAudiometerManager.IsPulsedToneGenerationSupported();

        public bool IsLiveOrCloudFitting
        {
            // Asks the current manager about its own Side, not about CurrentSide.
            get => CurrentInSituAudiometerManager.IsLiveOrCloudInstrument(CurrentInSituAudiometerManager.Side);
        }

        private InSituAudiometerManager CurrentInSituAudiometerManager
        {
            get
            {
                // Switches on the provider's CurrentSide directly. Values other than Right and
                // Left return null.
                switch (_currentSideProvider.CurrentSide)
                {
                    case Side.Right:
                        return InSituAudiometerRightManager;
                    case Side.Left:
                        return InSituAudiometerLeftManager;
                    default:
                        return null;
                }
            }
        }

        private InSituAudiometerManager OppositeInSituAudiometerManager
        {
            get
            {
                // Uses the opposite of the provider's current side. Callers reach it with ?. and
                // only when a CROS transmitter side is set.
                switch (_currentSideProvider.CurrentSide.GetOppositeSide())
                {
                    case Side.Right:
                        return InSituAudiometerRightManager;
                    case Side.Left:
                        return InSituAudiometerLeftManager;
                    default:
                        return null;
                }
            }
        }

        public InSituAudiometerManager InSituAudiometerLeftManager { get; private set; }
        public InSituAudiometerManager InSituAudiometerRightManager { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// An audiogram refresh on either ear may change the highlight position and the range
        /// extents, so the commands and texts are refreshed.
        /// </summary>
        private void InSituAudiometerManager_RefreshAudiogram(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void AudiometerViewModel_ToneFinished(object sender, Zenrovio.Hia.Fitting.Communications.SingleTonePresentationEventArgs e)
        {
            // The only normal reset of _toneIsPlaying. Until this event arrives, TonePresented
            // cannot start another presentation.
            _toneIsPlaying = false;
        }

        /// <summary>
        /// Reacts to a change on either side without checking which one. A running tone gets its
        /// stop flag raised and the playing flag cleared at once, so a later TonePresented can
        /// start a new one.
        /// </summary>
        private void CurrentManagerInstance_LiveDisconnectedModeChanged(Side side, bool inLiveDisconnectedMode)
        {
            if (_toneIsPlaying)
            {
                StopPresentTone();
                _toneIsPlaying = false;
            }
            RefreshControls();
        }

        /// <summary>
        /// Shared by both the BestFitEnabledChanged and ChangeTargetsEnabledChanged events of each
        /// manager.
        /// </summary>
        private void _inSituAudiometerManager_SomethingChanged(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void _inSituAudiometerManager_EvaluateRangeAndCurveExtentReached(object sender, InSituAudiometerManager.EvaluateRangeAndCurveExtentReachedEventArgs e)
        {
            RefreshControls();
        }

        /// <summary>
        /// Everything side-dependent reads the current side on demand, so a refresh is enough to
        /// re-point the bindings.
        /// </summary>
        private void _currentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RefreshControls();
        }

        /// <summary>
        /// Each presentation is scheduled to stop 0.5 seconds later. The timers then decide when it
        /// actually ends: the first tick past 0.9 seconds in pulsed mode, or the next 0.5-second
        /// tick otherwise.
        /// </summary>
        private void InSituAudiometerManager_TonePresented(object sender, EventArgs e)
        {
            StartPresentTone();
            Dispatcher.CurrentDispatcher.DelayInvoke(TimeSpan.FromSeconds(0.5), () => StopPresentTone());
        }

        /// <summary>
        /// Keys act only on the current ear, never on the CROS opposite side, and are not filtered
        /// by the commands' CanExecute checks beyond the talk-to-patient test.
        /// </summary>
        private void KeyPressed(object sender, KeyEventArgs e)
        {
            // While talking to the patient the key is left unhandled, so it passes on to other
            // handlers.
            if (TalkToPatientChecked)
            {
                return;
            }

            // The key mapping matches the commands: Down runs the same handler as
            // IncreaseLevelCommand, and Up the same as DecreaseLevelCommand.
            if (e.Key == Key.Down)
            {
                e.Handled = true;
                CurrentInSituAudiometerManager.HandleDownArrow();
            }
            if (e.Key == Key.Up)
            {
                e.Handled = true;
                CurrentInSituAudiometerManager.HandleUpArrow();
            }
            if (e.Key == Key.Right)
            {
                e.Handled = true;
                CurrentInSituAudiometerManager.HandleRightArrow();
            }
            if (e.Key == Key.Left)
            {
                e.Handled = true;
                CurrentInSituAudiometerManager.HandleLeftArrow();
            }
            // Delete removes the primary curve point at the highlighted frequency, then refreshes
            // because range and extent flags may have changed.
            if (e.Key == Key.Delete)
            {
                e.Handled = true;
                CurrentInSituAudiometerManager.DeletePointOnPrimaryInSituCurve(CurrentInSituAudiometerManager.GetHighLightSymbolPosition().Item1);
                RefreshControls();
            }
        }

        private void RefreshControls()
        {
            ((DelegateCommand)DecreaseFrequencyCommand).FireCanExecuteChanged();
            ((DelegateCommand)IncreaseFrequencyCommand).FireCanExecuteChanged();

            ((DelegateCommand)DecreaseLevelCommand).FireCanExecuteChanged();
            ((DelegateCommand)IncreaseLevelCommand).FireCanExecuteChanged();

            ((DelegateCommand)BestFitCommand).FireCanExecuteChanged();
            ((DelegateCommand)UpdateTargetsCommand).FireCanExecuteChanged();

            ((DelegateCommand)ResetCommand).FireCanExecuteChanged();
            // Each property the view derives from side, connection or manager state is re-raised
            // here, after every command has been told to re-check whether it can run.
            RaisePropertyChanged(() => IsCurrentSidePulsed);
            RaisePropertyChanged(() => CanPresentTone);
            RaisePropertyChanged(() => TalkToPatientEnabled);
            RaisePropertyChanged(() => TalkToPatientChecked);
            RaisePropertyChanged(() => LevelText);
            RaisePropertyChanged(() => FrequencyText);
            RaisePropertyChanged(() => IsCurrentSideLiveAndConnectedOrSynchronousCloudFitting);
        }

        /// <summary>
        /// This is used to determine unsupported pulsed tone firmware
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private bool IsFirmwareIncapableOfPulsedTones(Version version)
        {
            var badVersions = new List<Version>()
            {
                new Version(6, 11, 0, 8),
                new Version(6, 11, 1, 0),
                new Version(7, 5, 0, 8),
                new Version(7, 5, 1, 0),
            };

            return badVersions.Contains(version);
        }
        #endregion
    }
}
