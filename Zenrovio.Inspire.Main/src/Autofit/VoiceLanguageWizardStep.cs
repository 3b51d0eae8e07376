/*
 * Runs the AutoPath voice language step. It writes the user's chosen language into each
 * instrument's VoiceLanguage adjustment and starts a voice indicator download only when a position
 * actually changed. The download manager's completion and exception events set a Result, and that
 * Result decides both the results text written in Finish and the completion indicator shown by the
 * wizard. The handlers are attached in the constructor and detached in Finish, and
 * IsAutoPathActive stays set from Run until Finish.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Autofit.WPF;
using System;
using System.Linq;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class VoiceLanguageWizardStep : WizardStepBase
    {
        /// <summary>
        /// Outcome of the step. Stop is the initial value and, like Cancel, leaves results
        /// untouched and yields an Undefined completion indicator.
        /// </summary>
        private enum Result
        {
            Complete,
            Fail,
            Cancel,
            Stop
        }

        public AutoPathVoiceLanguageStepViewModel LanguageStepViewModel { get; set; }

        private VoiceIndicatorsDownloadManager _manager;
        private string _selectedChoice = string.Empty;
        private VoiceLanguageWizardStep.Result _result;

        /// <summary>
        /// The manager comes from the application-wide session controller, not from the controller
        /// argument.
        /// </summary>
        public VoiceLanguageWizardStep(InspireFittingController controller) : base(controller)
        {
            this._manager = AppController.Instance.SessionController.FittingController.Model.FittingDataManager.VoiceIndicatorsDownloadManager;
            this._manager.VoiceIndicatorsCommandManager.FeatureCommandCompleted += this.manager_FeatureCommandCompleted;
            this._manager.VoiceIndicatorsCommandManager.UnexpectedExceptionEaten += this.manager_UnexpectedExceptionEaten;
            this._result = Result.Stop;
        }

        /// <summary>
        /// Per-instrument test passed to the pair's Either helper. A null instrument, the Nucleus
        /// and Dot ProductFamilyGroup values and TopazOne families are rejected before the
        /// adjustment check, so they never throw; any other instrument without a VoiceLanguage
        /// adjustment throws. Before fitting, instruments for which IsTeslaOrNewer is true are
        /// rejected.
        /// </summary>
        public static bool IsSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting)
        {
            return fitting.GetGenericInstrumentPair().Either((ai, side) =>
            {
                if (ai == null || ai.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Nucleus || ai.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Dot
                    || ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazOneProductFamily())
                    return false;

                if (!ai.Adjustments.ContainsKey("VoiceLanguage"))
                    throw new Exception("Voice Language is in AutoPath, but adjustment is not supported!");

                if (isPreFitting && ai.IsTeslaOrNewer())
                    return false;

                return true;
            });
        }

        public override void Run(Side side)
        {
            this._manager.IsAutoPathActive = true;
            // The current choice is captured so that Finish reports the language that was actually
            // applied.
            this._selectedChoice = LanguageStepViewModel.VoiceLanguagePanelViewModel.SelectedChoice;
            bool adjustmentUpdated = this.SetVoiceLanguageAdjustment(Side.Binaural, _selectedChoice);
            if (adjustmentUpdated)
            {
                // Completion now arrives through manager_FeatureCommandCompleted or
                // manager_UnexpectedExceptionEaten.
                this._manager.VoiceIndicatorsCommandManager.Begin(this.GetConnectedSide());
            }
            else
            {
                //this step is done, the only way to get back here is to hit the "back" button 
                //on autopath and get back to this step.  The language was already downloaded
                //when the next button was clicked, and multiple downloads can cause corruption
                //in the voice language gain, so avoid doing more downloads if not necessary.
                this._result = Result.Complete;
                OnCompleted(new EventArgs());
                return;
            }
        }

        /// <summary>
        /// Only records Cancel; it neither stops the manager's command nor raises completion, so
        /// Finish later writes no result.
        /// </summary>
        public override void Cancel()
        {
            this._result = Result.Cancel;
        }

        /// <summary>
        /// Detaches the handlers attached in the constructor, so later events no longer reach this
        /// step. Complete writes the selected language as the result text for the connected side,
        /// Fail writes the error text, and Cancel or Stop leave results as they were.
        /// </summary>
        public override void Finish()
        {
            this._manager.IsAutoPathActive = false;
            this._manager.VoiceIndicatorsCommandManager.FeatureCommandCompleted -= this.manager_FeatureCommandCompleted;
            this._manager.VoiceIndicatorsCommandManager.UnexpectedExceptionEaten -= this.manager_UnexpectedExceptionEaten;

            switch (this._result)
            {
                case Result.Complete:
                    this.UpdateResults(this.GetConnectedSide(), this._selectedChoice);
                    break;
                case Result.Fail:
                    this.UpdateResults(this.GetConnectedSide(), UITranslator.GetString(InspireStringEnums.InspireStringKeys.Result_Error));
                    break;
                case Result.Cancel:
                case Result.Stop:
                default:
                    break;
            }
            base.Finish();
        }

        /// <summary>
        /// The completedSide argument is not used. The indicator's side comes from GetConnectedSide
        /// for Complete and Fail, and is Undefined otherwise.
        /// </summary>
        protected override WizardStepCompletionIndicator CreateWizardStepCompletionIndicator(Hia.Audiology.Side completedSide)
        {
            switch (this._result)
            {
                case VoiceLanguageWizardStep.Result.Complete:
                    return new WizardStepCompletionIndicator(this.GetConnectedSide()) { CompletedText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Wizard_Success) };
                case VoiceLanguageWizardStep.Result.Fail:
                    return new WizardStepCompletionIndicator(this.GetConnectedSide()) { CompletedText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Result_Failed) };
                default:
                    return new WizardStepCompletionIndicator(Side.Undefined);
            }
        }

        /// <summary>
        /// Every completion counts as Complete, because the event's status is not inspected.
        /// </summary>
        private void manager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            this._result = Result.Complete;
            this.OnCompleted(new EventArgs());

        }

        private void manager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            this._result = Result.Fail;
            this.OnCompleted(new EventArgs());
        }

        /// <summary>
        /// Sets adjustments appropriately and returns true if the step is being run for the first time.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="voiceLanguage"></param>
        /// <returns></returns>
        private bool SetVoiceLanguageAdjustment(Side side, string voiceLanguage)
        {
            if (side == Side.Binaural)
            {
                // Both sides are always evaluated, Right first, because both calls finish before
                // their results are combined.
                bool right = this.SetVoiceLanguageAdjustment(Side.Right, voiceLanguage);
                bool left = this.SetVoiceLanguageAdjustment(Side.Left, voiceLanguage);
                return left || right;
            }

            FittingInstrument fInstrument = this.fittingController.FittingModel.GetFittingInstrument(side);
            // A missing side, or a side without an instrument, counts as unchanged.
            if (fInstrument == null || fInstrument.Instrument == null)
            {
                return false;
            }

            IInstrumentAdjustment adj = fInstrument.Instrument.Adjustments["VoiceLanguage"];
            // A choice that is not in the list is only logged together with the available choices,
            // and execution continues.
            if (!adj.PerformanceStringList.Contains(voiceLanguage))
            {
                //shouldn't get here...
                string message = "Unsupported voice language: " + voiceLanguage + Environment.NewLine;
                message += "Selected language does not exactly match an available language in the instrument.  Available languages are:" + Environment.NewLine;
                foreach (string lang in adj.PerformanceStringList)
                {
                    message += lang + Environment.NewLine;
                }
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error(message);
            }
            int oldPosition = adj.Position;
            // Example: with three entries and old position 1, choosing the third entry sets 2 and
            // returns true, while choosing the second again returns false and no download runs.
            adj.Position = Array.IndexOf(adj.PerformanceStringList, voiceLanguage);// Any language string not in the preset voice language list will result in a NoVoiceLanguage position

            if (adj.Position == oldPosition)
                return false;

            //only need to run command if something changed
            return true;
        }

        /// <summary>
        /// Binaural when both instruments exist, otherwise the one that exists, otherwise
        /// Undefined. GetFittingInstrument must return an object for both sides, because its
        /// Instrument is read without a null check.
        /// </summary>
        private Hia.Audiology.Side GetConnectedSide()
        {
            IAudiologyInstrument leftInstrument = this.fittingController.FittingModel.GetFittingInstrument(Side.Left).Instrument,
                rightInstrument = this.fittingController.FittingModel.GetFittingInstrument(Side.Right).Instrument;

            if (leftInstrument != null && rightInstrument != null)
                return Side.Binaural;
            if (leftInstrument != null)
                return Side.Left;
            if (rightInstrument != null)
                return Side.Right;
            else
                return Side.Undefined;
        }
    }
}
