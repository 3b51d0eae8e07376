/*
 * Runs speech-mapping captures as a chain of steps. Each step sets up real-time measurement and a
 * test sound, waits two seconds, then asks the real-time capture manager for a capture. It reports
 * completion when a capture composite arrives. CaptureProcessStepSequence runs the steps one at a
 * time by listening to each step's Completed event, and after the last one it raises
 * AllStepsCompleted through a queued call. The per-side step drives one ear and ignores captures
 * for the other, while the all-at-once step handles left, right or binaural in one pass and
 * accepts any capture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Hia.Audiology;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Base for one capture step. Run starts a one-shot delay, subclasses act in OnDelayTimerTick,
    /// and they call OnCompleted when their capture is done. Dispose releases the timer and clears
    /// the director, so nothing that reads the director may run after it.
    /// </summary>
    internal abstract class SpeechMappingCaptureProcessStep : IDisposable
    {
        protected SpeechMappingWizardDirector _WizardDirector;
        protected Timer _DelayTimer;

        public SpeechMappingCaptureProcessStep(SpeechMappingWizardDirector wizardDirector)
        {
            _WizardDirector = wizardDirector;
        }

        /// <summary>
        /// Read through the director on every access, so it fails once Dispose has cleared
        /// _WizardDirector; for that reason the subclasses unsubscribe through it before calling
        /// base.Dispose.
        /// </summary>
        protected RealTimeCaptureManager RealTimeCaptureManager
        {
            get
            {
                return _WizardDirector.State.FittingDataManager.RealTimeCaptureManager;
            }
        }

        public event EventHandler Completed;
        /// <summary>
        /// Raises Completed with a null sender, so listeners such as the sequence must know which
        /// step finished from their own state.
        /// </summary>
        protected void OnCompleted()
        {
            if (Completed != null)
                Completed(null, EventArgs.Empty);
        }

        /// <summary>
        /// Starts a WinForms timer that ticks on the UI thread 2000 ms after Run; the first tick
        /// disposes it, so it fires once per Run. Subclasses call this last, after their own setup
        /// and subscriptions.
        /// </summary>
        public virtual void Run()
        {
            _DelayTimer = new Timer();
            _DelayTimer.Tick += DelayTimer_Tick;
            _DelayTimer.Interval = 2000;
            _DelayTimer.Start();
        }

        /// <summary>
        /// The null check makes repeated calls harmless: after the first call the field is null and
        /// later calls do nothing.
        /// </summary>
        void DisposeDelayTimer()
        {
            if (_DelayTimer != null)
            {
                _DelayTimer.Stop();
                _DelayTimer.Tick -= DelayTimer_Tick;
                _DelayTimer.Dispose();
                _DelayTimer = null;
            }
        }

        void DelayTimer_Tick(object sender, EventArgs e)
        {
            OnDelayTimerTick();
        }

        /// <summary>
        /// Overrides call this first, so the timer is stopped before a capture is requested and a
        /// second tick cannot request another.
        /// </summary>
        protected virtual void OnDelayTimerTick()
        {
            DisposeDelayTimer();
        }

        public virtual void Dispose()
        {
            DisposeDelayTimer();
            _DelayTimer = null;
            _WizardDirector = null;
        }

        /// <summary>
        /// Does nothing here, and neither subclass below overrides it.
        /// </summary>
        public virtual void Cancel()
        {
            // Empty Method
        }
    }

    internal class PerSideSpeechMappingCaptureProcessStep : SpeechMappingCaptureProcessStep
    {
        private Side _side;

        public PerSideSpeechMappingCaptureProcessStep(Side side, SpeechMappingWizardDirector wizardDirector) : base(wizardDirector)
        {
            // Only Right or Left is accepted; Binaural or None throws at construction, because
            // this step drives a single ear.
            if (side != Side.Right && side != Side.Left)
                throw new Exception("PerSideSpeechMappingCaptureStep can only handle right or left sides");

            _side = side;
        }

        public override void Run()
        {
            // Restarts real-time measurement for this side alone, stopping whatever was running
            // before.
            _WizardDirector.StopRealTime();
            _WizardDirector.StartRealTime(_side);
            _WizardDirector.SpeechMappingSoundMediator.PlayTestSound(_side);
            _WizardDirector.IManipulateWizardControls.InstructionsText = String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SpeechMapping____Instructions______2), CommonFittingDataFunctions.GetSideText(_side));
            // Subscribed before base.Run starts the delay, so the capture requested on the tick
            // cannot arrive unobserved.
            RealTimeCaptureManager.CaptureCompositeAdded += RealTimeCaptureManager_CaptureCompositeAdded;
            base.Run();
        }

        public override void Dispose()
        {
            // Unsubscribes before base.Dispose clears the director, which the
            // RealTimeCaptureManager property needs.
            RealTimeCaptureManager.CaptureCompositeAdded -= RealTimeCaptureManager_CaptureCompositeAdded;
            base.Dispose();
        }

        void RealTimeCaptureManager_CaptureCompositeAdded(object sender, CaptureCompositeTransactionEventArgs e)
        {
            // Captures for the other ear are ignored: for a Left step, a Right composite neither
            // stops the sound nor completes the step.
            if (e.RealTimeCaptureCompositeData.CaptureSide == _side)
            {
                _WizardDirector.SpeechMappingSoundMediator.StopTestSound(_side);
                OnCompleted();
            }
        }

        protected override void OnDelayTimerTick()
        {
            // Make sure we call the base first to remove the timer and get new values
            // so the decorators will have values to use in the even handlers.
            base.OnDelayTimerTick();
            // The capture side is set just before the request, so the resulting composite carries
            // this step's side and passes the filter in the CaptureCompositeAdded handler.
            RealTimeCaptureManager.CaptureSide = _side;
            RealTimeCaptureManager.SpeechMappingCapture();
        }
    }

    internal class AllAtOnceSpeechMappingCaptureProcessStep : SpeechMappingCaptureProcessStep
    {
        Side _sideToRunAllAtOnce = Side.None;
        public AllAtOnceSpeechMappingCaptureProcessStep(Side sideToRunAllAtOnce, SpeechMappingWizardDirector director)
            : base(director)
        {
            // Accepts Left, Right or Binaural; None throws, and the message includes the rejected
            // value.
            if (sideToRunAllAtOnce != Side.Left && sideToRunAllAtOnce != Side.Right && sideToRunAllAtOnce != Side.Binaural)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "AllAtOnceSpeechMappingCaptureProcessStep fed invalid side: {0}", sideToRunAllAtOnce);
                throw new Exception(message);
            }

            _sideToRunAllAtOnce = sideToRunAllAtOnce;
        }

        public override void Dispose()
        {
            RealTimeCaptureManager.CaptureCompositeAdded -= RealTimeCaptureManager_CaptureCompositeAdded;
            base.Dispose();
        }

        public override void Run()
        {
            // Starts real time without a side and without stopping first, unlike the per-side
            // step.
            _WizardDirector.StartRealTime();

            Side calibrationDataSide = _sideToRunAllAtOnce;
            // For Binaural, the sound's calibration side is chosen as Right if it has calibration
            // data, otherwise Left. If neither has data, Run throws after real time has started
            // but before any sound plays or any event is subscribed.
            if (_sideToRunAllAtOnce == Side.Binaural)
            {
                // in a binaural for all atonce we need a side with a calibration level and we can't use binaural itself
                if (_WizardDirector.State.GetSpeechMappingSoundCalibrationData(Side.Right) != null)
                    calibrationDataSide = Side.Right;
                else if (_WizardDirector.State.GetSpeechMappingSoundCalibrationData(Side.Left) != null)
                    calibrationDataSide = Side.Left;
                else
                    throw new Exception("No valid calibration data in an all at once binaural capture scenario");
            }

            // The instructions name the requested side (for example the binaural text), while the
            // test sound plays on the calibration side chosen above.
            _WizardDirector.IManipulateWizardControls.InstructionsText = String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SpeechMapping____Instructions______2), CommonFittingDataFunctions.GetSideText(_sideToRunAllAtOnce));
            _WizardDirector.SpeechMappingSoundMediator.PlayTestSound(calibrationDataSide);

            RealTimeCaptureManager.CaptureCompositeAdded += RealTimeCaptureManager_CaptureCompositeAdded;
            base.Run();
        }

        /// <summary>
        /// Unlike the per-side step, this completes on the first capture composite of any side.
        /// </summary>
        void RealTimeCaptureManager_CaptureCompositeAdded(object sender, CaptureCompositeTransactionEventArgs e)
        {
            _WizardDirector.SpeechMappingSoundMediator.StopTestSound(_sideToRunAllAtOnce);
            OnCompleted();
        }

        protected override void OnDelayTimerTick()   
        {
            // Make sure we call the base first to remove the timer and get new values
            // so the decorators will have values to use in the even handlers.
            base.OnDelayTimerTick();

            // CaptureSide is not set by this step, so it keeps whatever value it already holds. If
            // it is None, no capture is requested; the step stops the sound and completes at once,
            // so the sequence still advances.
            if(RealTimeCaptureManager.CaptureSide != Side.None)
                RealTimeCaptureManager.SpeechMappingCapture();
            else
            {
                _WizardDirector.SpeechMappingSoundMediator.StopTestSound(_sideToRunAllAtOnce);
                OnCompleted();
            }
        }
    }

    /// <summary>
    /// Runs its steps one after another, with each step's completion starting the next. Add every
    /// step before RunInOrder, because changing the list invalidates the enumerator and its
    /// MoveNext would then throw. The sequence disposes the steps it holds.
    /// </summary>
    internal class CaptureProcessStepSequence : IDisposable
    {
        private bool _disposed = false;
        private List<SpeechMappingCaptureProcessStep> _captureSteps;
        /// <summary>
        /// Kept in a field because List enumerators are structs: MoveNext must act on this stored
        /// value, or progress would be lost between steps.
        /// </summary>
        private List<SpeechMappingCaptureProcessStep>.Enumerator _stepEnumerator;

        private WeakMulticastDelegate<EventHandler> _AllStepsCompleted;
        [WeakEvent("_AllStepsCompleted")]
        public event EventHandler AllStepsCompleted
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _AllStepsCompleted, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _AllStepsCompleted, value); }
        }

        public CaptureProcessStepSequence()
        {
            // The capacity is only an initial size; any number of steps can be added.
            _captureSteps = new List<SpeechMappingCaptureProcessStep>(3);
        }

        public void Add(SpeechMappingCaptureProcessStep captureStep)
        {
            _captureSteps.Add(captureStep);
        }

        /// <summary>
        /// Each call starts again from the first step. With steps A and B: A runs; when A
        /// completes, B runs; when B completes, MoveNext returns false and AllStepsCompleted is
        /// posted.
        /// </summary>
        public void RunInOrder()
        {
            _stepEnumerator = _captureSteps.GetEnumerator();
            RunNextStep();
        }

        void RunNextStep()
        {
            // After Dispose, late completions stop here instead of running steps that have already
            // been disposed.
            if (_disposed)
                return;

            if (_stepEnumerator.MoveNext())
            {
                // Completed is attached before Run, so a step that finishes inside Run is still
                // observed.
                _stepEnumerator.Current.Completed += captureStep_Completed;
                _stepEnumerator.Current.Run();
            }
            else
            {
                // Queued through AppController instead of raised inline, so listeners run after
                // the last step's Completed call has returned. An empty sequence reaches this
                // branch on the first call.
                AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                {
                    if (_AllStepsCompleted != null)
                        _AllStepsCompleted.Invoke(this, EventArgs.Empty);
                }));
                
                
            }
        }

        public void Cancel()
        {
            if (_disposed)
                return;

            // Forwards only to the step that is current at this point.
            if (_stepEnumerator.Current != null)
                _stepEnumerator.Current.Cancel();
        }

        void captureStep_Completed(object sender, EventArgs e)
        {
            // Detaches before advancing, so a step that raises Completed again cannot move the
            // sequence on a second time.
            _stepEnumerator.Current.Completed -= captureStep_Completed;
            RunNextStep();
        }

        #region Dispose
        public void Dispose()
        {
            // Set first so that RunNextStep and Cancel return early from now on.
            _disposed = true;

            _stepEnumerator.Dispose();

            // Every added step is disposed, including steps that never ran; each step's Dispose
            // unsubscribes it from the capture manager.
            foreach (SpeechMappingCaptureProcessStep capture in _captureSteps)
            {
                capture.Dispose();
            }
            _captureSteps.Clear();
        }
        #endregion
    }
}
