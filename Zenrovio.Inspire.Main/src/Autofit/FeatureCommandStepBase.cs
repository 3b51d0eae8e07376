/*
 * Base for wizard steps that drive a feature command through an IFeatureCommandExecutor and turn
 * its completion into wizard events. Run narrows the side to one the executor accepts and begins
 * the command. The initiated event then attaches the progress, completed and exception handlers,
 * and the completed handler detaches them again before deciding the step's outcome. Subclasses
 * decide completion in ProcessFeatureCommandResults, and Finish detaches the initiated handler.
 */
using System;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.Main.Autofit
{
    public abstract class FeatureCommandStepBase : WizardStepBase
    {
        protected readonly IFeatureCommandExecutor commandManager;
        /// <summary>
        /// The side the executor accepted in the last Run; it is passed to
        /// ProcessFeatureCommandResults in place of the side the wizard asked for.
        /// </summary>
        protected Side runningSide;

        public FeatureCommandStepBase(InspireFittingController controller, IFeatureCommandExecutor commandManager)
            : base(controller)
        {
            this.commandManager = commandManager;
        }

        public override void Run(Side side)
        {
            runningSide = commandManager.DetermineValidSideForFeature(side);
            // Removing before adding keeps a single initiated subscription when Run is called
            // again, e.g. after a cancel.
            commandManager.FeatureCommandInitiated -= this.commandManager_FeatureCommandInitiated;
            commandManager.FeatureCommandInitiated += this.commandManager_FeatureCommandInitiated;
            commandManager.Begin(runningSide);
        }

        /// <summary>
        /// Only forwards to the executor; if it then reports a cancelled completion, the completed
        /// handler puts the step back to waiting for input.
        /// </summary>
        public override void Cancel()
        {
            commandManager.Cancel();
        }

        public override void Finish()
        {
            commandManager.FeatureCommandInitiated -= this.commandManager_FeatureCommandInitiated;
            base.Finish();
        }

        /// <summary>
        /// Implementers set stepComplete to true to complete the step, or false to keep it waiting
        /// for input; side is the side the command ran on.
        /// </summary>
        protected abstract void ProcessFeatureCommandResults(Side side, FeatureCommandCompletedEventArgs featureCommandStatus, out bool stepComplete);


        /// <summary>
        /// Completion handlers are attached only once a command has actually started and are
        /// removed in the completed handler, so they live for one command.
        /// </summary>
        protected virtual void commandManager_FeatureCommandInitiated(object sender, EventArgs e)
        {
            commandManager.FeatureCommandProgress += this.commandManager_FeatureCommandProgress;
            commandManager.FeatureCommandCompleted += this.commandManager_FeatureCommandCompleted;
            commandManager.UnexpectedExceptionEaten += this.commandManager_UnexpectedExceptionEaten;
        }

        protected virtual void commandManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
        }

        protected virtual void commandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // Detached first so that the next command gets a fresh set from the initiated handler.
            commandManager.FeatureCommandProgress -= this.commandManager_FeatureCommandProgress;
            commandManager.FeatureCommandCompleted -= this.commandManager_FeatureCommandCompleted;
            commandManager.UnexpectedExceptionEaten -= this.commandManager_UnexpectedExceptionEaten;

            // A cancelled command never reaches the subclass; the step just waits for input again.
            if (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Cancelled)
            {
                OnWaitingForInput(new EventArgs());
                return;
            }

            bool complete;
            ProcessFeatureCommandResults(runningSide, e, out complete);
            if (complete)
            {
                OnCompleted(new EventArgs());
            }
            else
            {
                OnWaitingForInput(new EventArgs());
            }
        }

        /// <summary>
        /// Shows the executor's error message as a warning box titled with the main form title; the
        /// step's state is not changed here.
        /// </summary>
        protected virtual void commandManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            string message = e.ErrorMessage;
            SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringKeys.MainForm_Title), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "", null, false);
        }
    }
}
