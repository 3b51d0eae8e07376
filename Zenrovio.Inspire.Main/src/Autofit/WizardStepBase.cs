/*
 * Gives every wizard step the same base: it holds the fitting controller, exposes its model, keeps
 * a left/right pair of result texts and raises the three events a step uses to report progress.
 * Derived steps implement Run and Cancel and may override Finish, which does nothing here. They
 * record per-side text with UpdateResults, and GetCompletedSide and GetResults read it back.
 * StepViewModel must be set before ClearResults runs, because that method refreshes the UI through
 * it.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Autofit.WPF;

using ZenrovioStrings = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main.Autofit
{
    public abstract class WizardStepBase : IWizardStep
    {
        public WizardStepBase(InspireFittingController fittingController)
        {
            this.fittingController = fittingController;
        }

        /// <summary>
        /// Left null by the constructor; it must be assigned before anything uses it.
        /// </summary>
        public AutoPathStepViewModel StepViewModel { get; set; }

        public abstract void Run(Side side);

        public virtual void Finish()
        {
        }

        public abstract void Cancel();

        #region Events and Event Raisers

        public event EventHandler WaitingForInput;
        public event EventHandler<EventArgs> Completed;
        public event EventHandler BecameBusyAgain;

        #endregion Events and Event Raisers

        /// <summary>
        /// Virtual so a derived step can supply its own indicator for the side it completed.
        /// </summary>
        protected virtual WizardStepCompletionIndicator CreateWizardStepCompletionIndicator(Side completedSide)
        {
            return new WizardStepCompletionIndicator(completedSide);
        }

        protected InspireFittingController FittingController
        {
            get
            {
                return fittingController;
            }
        }

        /// <summary>
        /// Reads Model on every access instead of caching it, so a step always sees the model the
        /// controller holds at that moment.
        /// </summary>
        protected FittingModel FittingState
        {
            get
            {
                return fittingController.Model;
            }
        }

        /// <summary>
        /// Stores the text per side; an empty string means that side is not complete.
        /// </summary>
        protected void UpdateResults(Side sideToUpdate, string value)
        {
            _statusTexts.SetValue(sideToUpdate, value);
        }

        public Side GetCompletedSide()
        {
            // Complete sides are those holding a non-empty status text.
            return _statusTexts.GetTrueSide((status, side) => !string.IsNullOrEmpty(status));
        }

        /// <summary>
        /// Virtual so a step can report something other than the texts it recorded with
        /// UpdateResults.
        /// </summary>
        public virtual GenericPair<string> GetResults()
        {
            return _statusTexts;
        }

        protected void ClearResults()
        {
            // A new pair replaces the old one, so a reference taken earlier from GetResults still
            // holds the old texts.
            _statusTexts = new GenericPair<string>("", "");
            StepViewModel.UpdateUI();
        }

        /// <summary>
        /// Both sides start empty, so GetCompletedSide reports no side until a step records a
        /// result.
        /// </summary>
        internal GenericPair<string> _statusTexts = new GenericPair<string>("", "");

        protected virtual void OnCompleted(EventArgs args)
        {
            // With no subscriber the event is null, so the check lets a step raise it without a
            // handler attached; the other two raisers follow the same pattern.
            if (Completed != null)
            {
                Completed(this, args);
            }
        }

        protected virtual void OnWaitingForInput(EventArgs args)
        {
            if (WaitingForInput != null)
            {
                WaitingForInput(this, args);
            }
        }

        protected virtual void OnBecameBusyAgain(EventArgs args)
        {
            if (BecameBusyAgain != null)
            {
                BecameBusyAgain(this, args);
            }
        }

        /// <summary>
        /// An empty string is returned for any other side value, including Unknown.
        /// </summary>
        protected static string GetSideString(Side side)
        {
            // Returned unchanged when the switch matches no case.
            string result = "";
            switch (side)
            {
                case Side.Binaural:
                    result = UITranslator.GetString(ZenrovioStrings.LeftManufacturerRetails_Left_and_Right_Ears);
                    break;
                case Side.Right:
                    result = UITranslator.GetString(ZenrovioStrings.A1640381);
                    break;
                case Side.Left:
                    result = UITranslator.GetString(ZenrovioStrings.A1640380);
                    break;
            }

            return result;
        }

        protected readonly InspireFittingController fittingController;
    }

}
