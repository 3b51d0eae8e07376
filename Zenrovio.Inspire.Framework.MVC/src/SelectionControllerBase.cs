using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Framework.Logging;
using System.Collections;
using Zenrovio.Hia.Audiology.TargetGeneration;
using InspireStringEnums;
using Zenrovio.Inspire.OfficeSystem;
using System.ComponentModel;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Base for product-selection controllers. It guards selection changes with a prompt, tracks
    /// product change since the last save and saves the current selections.
    /// </summary>
    public abstract class SelectionControllerBase<TModel, TView, TViewType, TOfficeSystemType> : Controller<TModel, TView, TViewType, SelectProductsSessionController>, ISaveable
            where TModel : class, ISelectionModel<TOfficeSystemType>
            where TView : class, IView, ISelectionViewBase
            where TOfficeSystemType : class, IOfficeSystemSidedSelection
    {
        #region Fields (private)

        //this is used to bypass the state changing prompt in the slide selection controller when via configurative the direct model manipulation is taking place
        bool forcePromptToChangeSelectionResponse = false;
        //The value to return to the slide selection if we are forcing the result
        PromptToChangeSelectionResult promptToChangeSelectionForcedResponse;

        #endregion

        #region Fields (public)

        public bool LeftValid;
        public bool RightValid;

        #endregion

        #region Fields (private)
        //Used to determine save state
        private bool _productChangedSinceLastSave = false;
        //Used to determine save state
        private bool _saved = false;

        private bool _showInvalidSelectionAlert = true;
        #endregion

        public SelectionControllerBase(SelectProductsSessionController parent) : base(parent)
        {
            // Both sides share one handler, so it reads the current side from the model rather
            // than the sender.
            Model.GetSelectionManagerSide(Hia.Audiology.Side.Right).StateChanging += new CancelEventHandler(SelectionManagerSide_StateChanging);
            Model.GetSelectionManagerSide(Hia.Audiology.Side.Left).StateChanging += new CancelEventHandler(SelectionManagerSide_StateChanging);
        }

        public override void Dispose()
        {
            // Removing a new delegate works because delegate equality compares target and method.
            Model.GetSelectionManagerSide(Hia.Audiology.Side.Right).StateChanging -= new CancelEventHandler(SelectionManagerSide_StateChanging);
            Model.GetSelectionManagerSide(Hia.Audiology.Side.Left).StateChanging -= new CancelEventHandler(SelectionManagerSide_StateChanging);
            base.Dispose();
        }

        private void SelectionManagerSide_StateChanging(object sender, CancelEventArgs e)
        {
            var ss = (Zenrovio.Hia.Fitting.ProductSelection.ISelectionSide)sender;

            // Changes to a side whose last deserialization failed go through without a prompt.
            if (!ss.AttemptedDeserializationSuccessful)
                return; //If we just attempted a selection, allow it.

            //Check to see if the change is allowed
            if (!StateChangeAllowed(Model.CurrentSide))
            {
                e.Cancel = true;
                CurrentView.CancelCurrentInteraction();
                return;
            }

            // A product change is recorded only after at least one save, so an unsaved selection
            // never reports a change since last save.
            if (_saved)
                _productChangedSinceLastSave = true;
        }

        public void ForceStateChangeAllowed(PromptToChangeSelectionResult forcedResponse)
        {
            forcePromptToChangeSelectionResponse = true;
            promptToChangeSelectionForcedResponse = forcedResponse;
        }

        public void StopForcingStateChangeAllowed()
        {
            forcePromptToChangeSelectionResponse = false;
        }

        /// <summary>
        /// Checks to see if a state change is allowed.  If not, then an abandoned data alert is shown.
        /// </summary>
        protected virtual bool StateChangeAllowed(Side changedSide)
        {
            // No prompt is needed when the model says so, and then the change is always allowed.
            if (Model.PromptToChangeSelectionRequired(changedSide))
            {
                PromptToChangeSelectionResult result;
                                                                                                                                                     
                if (forcePromptToChangeSelectionResponse)
                {
                    result = promptToChangeSelectionForcedResponse;
                }
                else
                {
                    result = CurrentView.PromptToChangeSelection();
                }

                switch (result)
                {
                    case PromptToChangeSelectionResult.OK:
                        ClearAssociatedData(changedSide);
                        return true;

                    case PromptToChangeSelectionResult.Cancel:
                        return false;

                    // Detaching happens first so that clearing the data cannot fire state-change
                    // events back into this controller.
                    case PromptToChangeSelectionResult.CreateNewSelection:
                        //Disassociate from the Selection Manager and continue;
                        Model.DisassociateFromSelectionManager();   //Detach from all side change events
                        ClearAssociatedData(changedSide);           //Clear the data that pertains to the last selection
                        return true;
                }
            }

            // Any result not handled above also allows the change.
            return true;
        }

        /// <summary>
        /// This should be overloaded so that we can determine the existance of any stored data
        /// associated with the view.  This includes slide selection, fitting data or Inspire selection options
        /// </summary>
        protected virtual bool AssociatedDataExists(Side side)
        {
            return false; //Must overload
        }

        /// <summary>
        /// Clears the data that is associated with the selection.  
        /// ie. if there is a slide selection, it clears the json, if there is a new product selected it clears the options... etc
        /// </summary>
        protected virtual void ClearAssociatedData(Side side)
        {
            //Because this class contains no "selection data" whatsoever, the derived class must
            //Overload this so it can determine the data that is associated with the model
        }

        public void DisableInvalidSelectionAlerts()
        {
            _showInvalidSelectionAlert = false;
        }

        public void EnableInvalidSelectionAlerts()
        {
            _showInvalidSelectionAlert = true;
        }

        #region ISaveable

        public bool SidesValid
        {
            get { return LeftValid && RightValid; }
        }

        internal void SetCurrentSelection(TOfficeSystemType selection)
        {
            if (IsCurrentSelection(selection))
                return;

            Model.DisassociateFromSelectionManager();

            // Views are disposed from a copy of the list, because DisposeView changes Views while
            // it is being iterated.
            _currentView = null;
            foreach (var view in new List<TView>(Views))
                DisposeView(view);

            if (selection == null)
            {
                ClearAssociatedData(Side.Both);

                Model.GetSelectionManagerSide(Hia.Audiology.Side.Right).ClearSelection();
                Model.GetSelectionManagerSide(Hia.Audiology.Side.Left).ClearSelection();
            }
            else
            {
                try
                {
                    // Fills LeftValid and RightValid, which the alerts and side clearing below
                    // depend on.
                    Model.SetCurrentSelection(selection, out LeftValid, out RightValid);

                    if (_showInvalidSelectionAlert)
                    {
                        // Selections that carry a fitting get the proceed-anyway alert; all others
                        // get the plain invalid alert.
                        if ((selection is IOfficeSystemSelectionWithFitting) && ((selection as IOfficeSystemSelectionWithFitting).Fitting != null))
                            Parent.CurrentView.AlertToInvalidSelectionsButWillProceed(LeftValid, RightValid);
                        else
                            Parent.CurrentView.AlertToInvalidSelections(LeftValid, RightValid);
                    }

                    // Invalid sides are cleared without a prompt, so a bad side never stays
                    // selected.
                    if (!RightValid)
                    {
                        ClearSelectionWithoutPrompt(Side.Right);
                    }
                    if (!LeftValid)
                    {
                        ClearSelectionWithoutPrompt(Side.Left);
                    }
                }
                catch (NotSupportedException)
                {
                    throw;
                }
                catch (AudiologyException)
                {
                    throw;
                }
                catch (InvalidOrderException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(GetType()).Error("An error has occurred setting an initial item - TokenID = " +
                                                                  selection.Token.TokenID, ex);
                    Parent.CurrentView.AlertToErrorWithInitialItem();
                }

            }
        }

        private void ClearSelectionWithoutPrompt(Side side)
        {
            ClearAssociatedData(side);
            // The handler is removed around ClearSelection so clearing does not prompt or mark a
            // product change, then it is attached again.
            Model.GetSelectionManagerSide(side).StateChanging -= new CancelEventHandler(SelectionManagerSide_StateChanging);
            Model.GetSelectionManagerSide(side).ClearSelection();
            Model.GetSelectionManagerSide(side).StateChanging += new CancelEventHandler(SelectionManagerSide_StateChanging);
        }


        internal void SynchronizeSelection()
        {
            Model.SynchronizeWithSelectionManager();
        }

        internal IEnumerable<IOfficeSystemSelection> GetCurrentSelections()
        {
            return Model.GetOfficeSystemSelections();
        }

        internal bool IsCurrentSelection(IOfficeSystemSelection value)
        {
            // A null value can match an empty side in the list, and a non-null value must be
            // present.
            var values = new List<IOfficeSystemSelection>(GetCurrentSelections());
            if (!values.Contains(value))
                return false;

            //Null value is used to unset current value which might be contained as "second" value when one side is empty
            if (value != null)
            {
                //Set selection to one side (eg, left hearing aid) only even though two aids have current values. Don't consider this
                //equal to a selection without parameter which sets values for both sides.
                if (value is IOfficeSystemSidedSelection && OfficeSystemUtil.GetSibling(value as IOfficeSystemSidedSelection) == null && values.Count > 1)
                    return false;
            }

            return true;
        }

        public bool HasItemsToSave
        {
            // Something can be saved whenever the model supports any side, whether or not it is
            // dirty.
            get { return Model.SupportedSide != Side.None; }
        }

        public bool IsDirty
        {
            get { return Model.IsDirty; }
        }

        public SaveType SaveType
        {
            get { return SaveType.Selection; }
        }

        public void DetermineSaveParameters(bool clone, out string customDescription, out int descriptionLength, out ActionType actionType, out bool productChangeSinceLastSave)
        {
            descriptionLength = 0;
            customDescription = null;
            productChangeSinceLastSave = _productChangedSinceLastSave;

            OfficeSystemUtil.GetSaveDescriptionParameters(clone, GetCurrentSelections(), ref customDescription, ref descriptionLength);
            actionType = OfficeSystemUtil.DetermineSaveActionType(clone, GetCurrentSelections());
        }

        /// <summary>
        /// Saves the currents selection(s)
        /// </summary>
        public void PerformSave(bool clone, string customDescription)
        {
            //If we are cloning, create clone selections
            if (clone)
            {
                foreach (var selection in GetCurrentSelections())
                {
                    OfficeSystemUtil.CloneItems(selection);
                }
            }

            // The selections are read once after cloning, so the saves below act on the clones.
            var selections = GetCurrentSelections().ToArray();

            OfficeSystemUtil.SerializeFittingReportForFastData(selections);

            DateTime serverTime = DateTime.Now;

            foreach (var selection in selections)
            {
                try
                {
                    OfficeSystemUtil.SaveItems(customDescription, serverTime, selection);
                    // The flags are reset per selection; if a later selection fails, the earlier
                    // ones stay saved.
                    _productChangedSinceLastSave = false;
                    _saved = true;
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(GetType()).Error("An error has occurred during the Save operation.", ex);
                    // A failed selection is marked dirty again before the exception is passed on,
                    // so the next save retries it.
                    selection.SetDirty();
                    throw;
                }
            }
        }

        public bool ProductChanged
        {
            get { return _productChangedSinceLastSave; }
        }

        public void SetSelectionAsPreviouslySaved()
        {
            _saved = true;
        }

        #endregion ISaveable
    }
}
