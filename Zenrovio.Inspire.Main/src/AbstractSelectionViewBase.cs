using System;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors;
using System.Windows.Forms;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Implements the generic ISelectionViewBase functionality.
    /// </summary>
    /// <remarks>
    /// Due the layout of the WPF windows, we will no longer be able to confirm that 
    /// we can switch views from a WPF window.  When we enter a view, regardless of
    /// any changes, the Show method will be called.  This method will work closely 
    /// with the Hide method as we enter and leave the view as well as track the 
    /// ConfirmPromptToChangeSelection state.
    /// </remarks>
    public abstract class AbstractSelectionViewBase<TModel, TController, TViewType> : AbstractView<TModel, TController, TViewType>, ISelectionViewBase, IDirector
        where TModel : class
        where TController : Controller<TModel>
    {
        /// <summary>
        /// Will only be used in UI-Automation.
        /// If UI-Automated forms don't work, then this code will never require a change.
        /// </summary>
        public static PromptToChangeSelectionResult? OverridePromptToChangeSelectionResult;

        /// <summary>
        /// Set once the user confirms a switch with OK, so a second prompt is not shown before the
        /// view is left; cleared again in Hide.
        /// </summary>
        private bool _SuppressChangeSelectionPrompt;

        protected AbstractSelectionViewBase(TController controller, TViewType viewType)
            : base(controller, viewType)
        {
        }

        public virtual void Show(IView oldView)
        {
        }

        /// <summary>
        /// Leaving the view resets the confirmation, so the next switch after coming back asks
        /// again.
        /// </summary>
        public virtual void Hide(IView newView)
        {
            _SuppressChangeSelectionPrompt = false;
        }

        public abstract void CancelCurrentInteraction();

        public abstract string SelectionChangePromptString { get; }

        /// <summary>
        /// Checks run in a fixed order: outside a fitting there is nothing to lose, so OK is
        /// returned even when an override is set; the automation override comes before the
        /// remembered confirmation.
        /// </summary>
        public PromptToChangeSelectionResult PromptToChangeSelection()
        {
            if (!AppController.Instance.SessionController.FittingController.IsInFitting)
                return PromptToChangeSelectionResult.OKButton;
            if (OverridePromptToChangeSelectionResult != null)
                return OverridePromptToChangeSelectionResult.Value;
            if (_SuppressChangeSelectionPrompt)
                return PromptToChangeSelectionResult.OKButton;

            string prompt = SelectionChangePromptString;

            // The box returns a string rather than a DialogResult, so each result the box can give
            // has to be matched below by string.
            string result = SimpleCustomWpfMessageBox.Show(
                prompt,
                UITranslator.GetString(InspireStringKeys.OkOrCancelMessageBoxTitle),
                MessageBoxButtons.OKCancel,
                CustomMessageBoxIcon.Question,
                "Dialog_ConfirmChange");
            
            if (result == CustomMessageBoxResult.OK)
            {
                // Remember the OK so another switch request while still on this view returns OK
                // without showing the box again.
                _SuppressChangeSelectionPrompt = true;
                return PromptToChangeSelectionResult.OKButton;
            }

            if (result == CustomMessageBoxResult.Cancel)
                return PromptToChangeSelectionResult.CancelButton;
            
            // "AddNewButton" is matched as a plain string, unlike the OK and Cancel constants
            // above.
            if (result == "AddNewButton")
                return PromptToChangeSelectionResult.AddNewButton;

            // Any other string, including null, is not mapped to a result and stops the switch
            // with an exception.
            throw new Exception("Unknown result: " + result);
        }

        /// <summary>
        /// Allows the referenced view to prompt the user if they would like to start over and start simulating the fitting 
        /// from the beginning when the .deserializing file fails to deserialize.
        /// </summary>
        /// <returns>true should the user confirm that they would like to restart.</returns>
        public bool PromptToSimulateNewFittingAfterFailedDeserialization()
        {
            // An empty string is passed where the prompt above passes "Dialog_ConfirmChange".
            string result = SimpleCustomWpfMessageBox.Show(
                UITranslator.GetString(InspireStringKeys.ThisSimulatedFittingContainsDirectionalMicSetting),
                UITranslator.GetString(InspireStringKeys.ThisSimulatedFittingContainsDirectionalMicSetting_Caption),
                MessageBoxButtons.OKCancel,
                CustomMessageBoxIcon.Warning,
                "");

            // Only OK counts as consent; Cancel or any other result means the user does not want
            // to restart.
            return result == CustomMessageBoxResult.OK;
        }
    }
}
