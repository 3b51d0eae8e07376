using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    /// <summary>
    /// This class coordinates a selection between a specific function and gesture.
    /// </summary>
    public class UserControlSelectionManager
    {
        private ConfigurationPanelViewModel _panelVM;

        private GestureViewModel _draggedGesture;

        /// <summary>
        /// The manager holds no gesture or function lists of its own; every list is read live from
        /// the panel view model.
        /// </summary>
        public UserControlSelectionManager(ConfigurationPanelViewModel panelVM)
        {
            this._panelVM = panelVM;
        }

        public event EventHandler SelectionChanged;
        
        /// <summary>
        /// Returns true if one of the functions is selected.  We check all functions so in the event 
        /// selection drag gets left in bad position by a bug, the gestures will still refresh and 
        /// everything will recover.
        /// </summary>
        public bool IsAnyFunctionSelected
        {
            get { return this.Functions.Any(f => f.IsSelected); }
        }

        /// <summary>
        /// Returns true if one of the gestures is selected.  We check all gestures so in the event
        /// selection drag gets left in bad position by a bug, the gestures will still refresh and 
        /// everything will recover.
        /// </summary>
        public bool IsAnyGestureSelected
        {
            get { return this.AllGestures.Any(g => g.SelectedFunctionViewModel != null && g.SelectedFunctionViewModel.IsSelected); }
        }

        /// <summary>
        /// Builds a new list on each access, left gestures first, so callers may filter it freely
        /// without touching the panel's lists.
        /// </summary>
        private List<IGestureViewModel> AllGestures
        {
            get { return this.LeftGestures.Concat(this.RightGestures).ToList(); } 
        }

        public List<FunctionViewModel> Functions
        {
            get { return this._panelVM.UserControlFunctions; }
        }

        public List<IGestureViewModel> RightGestures
        {
            get { return this._panelVM.RightGestures; }
        }

        public List<IGestureViewModel> LeftGestures
        {
            get { return this._panelVM.LeftGestures; }
        }

        /// <summary>
        /// Matches by similarity rather than equality, and returns null when the side has no such
        /// gesture.
        /// </summary>
        public IGestureViewModel GetGesture(Side side, UserControlGesture gestureType)
        {
            var gestures = side == Side.Left ? this.LeftGestures : this.RightGestures;

            return gestures.FirstOrDefault(g => g.GestureType.IsGestureSimilar(gestureType));
        }

        /// <summary>
        /// Rebuilds each gesture's function view model from its selected function without recording
        /// undo steps.
        /// </summary>
        public void PopulateGestures()
        {
            try
            {
                // The flag is reset in the finally block so a failure here cannot leave undo
                // recording switched off.
                GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
                
                // For every gesture in the list
                this.LeftGestures.Concat( this.RightGestures ).ToList().ForEach(g =>
                {
                    // Look through all of the feature categories
                    foreach( var category in this.Functions )
                    {
                        // And through all of the instrument features available in each category
                        foreach( var instrumentFeature in category.Functions )
                        {
                            // If the instrumentFeature matches the gestures' selected feature
                            if( instrumentFeature.Function == g.SelectedFunction )
                            {
                                // The feature list is bound to the selected accordion item, which may be a different gesture.
                                // Changing the SelectedFunctionViewModel without changing the selection keeps the UI stable.
                                g.SelectedFunctionViewModel = category;
                                // Passing false here, where user assignments pass true, keeps this
                                // refresh from acting as a new assignment.
                                g.SetSelectedFunction(instrumentFeature.Function, false);
                            }
                        }
                    }
                });
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;
            }
        }

        /// <summary>
        /// Only one function can be selected at a time: all others are cleared before the chosen
        /// one is set.
        /// </summary>
        internal void SelectFunction(FunctionViewModel function, bool isSelected)
        {
            var otherFunctions = this.Functions.Where( x => x != function );
            foreach( var other in otherFunctions )
            {
                other.SetSelected(false);
            }

            function.SetSelected(isSelected);
            this.Functions.ForEach(f => f.RefreshIsAnyFunctionSelected());
            // Both ears' gestures get the new drop state so they can show whether they accept the
            // selected function.
            this.LeftGestures.ForEach(lg => lg.UpdateCurrentDropState(function.Functions, isSelected));
            this.RightGestures.ForEach(rg => rg.UpdateCurrentDropState(function.Functions, isSelected));
            this.RaiseSelectionChangedEvent();
        }

        /// <summary>
        /// Does nothing but raise the event when no function is selected; after assignment every
        /// function is deselected, ending the click selection.
        /// </summary>
        internal void SelectGesture(GestureViewModel gesture)
        {
            var function = this.Functions.FirstOrDefault(f => f.IsSelected);
            if (function != null)
            {
                gesture.AssignSubOptions(function.Functions, null);
                gesture.SelectedFunctionViewModel = function;
                this.Functions.ForEach(f => f.SetSelected(false));

                // The first argument is false here, which separates a click assignment from other
                // tracked assignments.
                TrackData.TrackUserControlAssignment(false,
                    function.Category.GetDataTrackingId(),
                    gesture.GestureType.GetDataTrackingId(),
                    null);
            }
            this.RaiseSelectionChangedEvent();
        }

        internal bool IsClickOrDragInProgress()
        {
            return this.Functions.Any(f => f.IsSelected);
        }

        internal void RaiseSelectionChangedEvent()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            var evt = this.SelectionChanged;
            if (evt != null)
                evt(this, null);
        }

        internal GestureViewModel GetDraggedGesture()
        {
            return this._draggedGesture;
        }

        /// <summary>
        /// Every gesture except the dragged one refreshes, so the source never shows itself as a
        /// drop target.
        /// </summary>
        internal void SetDraggedGesture(GestureViewModel gesture)
        {
            this._draggedGesture = gesture;
            this.AllGestures.Where(g => g != gesture).ToList().ForEach(g => g.RefreshCurrentDropTargetState());
        }

        internal void OnFunctionDragStart()
        {
            this.Functions.ForEach(f => f.IsDragInProgress = true);
        }

        internal void OnFunctionDragEnd()
        {
            this.Functions.ForEach(f => f.IsDragInProgress = false);
        }

        /// <summary>
        /// Propagates the gesture taper change event to the containing ConfigurationPanelViewModel.
        /// </summary>
        internal void OnGestureTaperChanged()
        {
            this._panelVM.OnGestureTaperChanged();
        }

        /// <summary>
        /// Linked sides are updated first, the target gesture last, and then every drop state is
        /// reset and the gestures repopulated.
        /// </summary>
        internal void AssignFunctionToGesture(IGestureViewModel gesture, UserControlFunction selectedFunction)
        {
            //if the gesture that is being dragged into matches the gesture dragging sides then
            //we will link the other side to this function.  
            if( !gesture.IsWireless && gesture.CurrentSide == Side.Both )
            {
                GestureViewModel model = this.GetGesture(gesture.Side.OtherSide(), gesture.GestureType) as GestureViewModel;
                if (model != null)
                    model.SetSelectedFunction( selectedFunction, true );
            }

            // With any NFMI transmitter gesture present, power-off and manual alert are mirrored
            // to the other ear; if the other ear has one of them and this ear gets something else,
            // it is cleared to Undefined.
            if (this.AllGestures.Any(x => x.GestureType.IsNFMITransmitterGesture()))
            {
                //use the manual alert gesture instead of the off gesture if both gesture are there 
                GestureViewModel model = this.GetGesture(gesture.Side.OtherSide(), gesture.GestureType) as GestureViewModel;
                if(selectedFunction.IsPowerOff() || selectedFunction.IsManualAlert())
                {
                    if (model != null)
                        model.SetSelectedFunction(selectedFunction, true);
                }
                else if (model != null && (model.SelectedFunction.IsPowerOff() || model.SelectedFunction.IsManualAlert()))
                {
                    model.SetSelectedFunction(UserControlFunction.Disabled, true);
                }
            }

            gesture.SetSelectedFunction(selectedFunction, true);
            foreach (var g in this.AllGestures)
            {
                g.ResetCurrentDropState();
            }

            this.PopulateGestures();

            this.RaiseSelectionChangedEvent();
        }

        /// <summary>
        /// Propagates the gesture position change event to the UserControlPanel to enable updating of the
        /// configuration label and the UserControl benefit chart.
        /// </summary>
        internal void OnGesturePositionChanged(GestureViewModel gesture, UserControlFunction function)
        {
            FunctionViewModel function1 = this._panelVM.GetFunctionViewModel(function);
            gesture.SelectedFunctionViewModel = function1;
            this._panelVM.RefreshGesturesAfterPositionChanged();
            this.RaiseSelectionChangedEvent();
        }
    }
}
