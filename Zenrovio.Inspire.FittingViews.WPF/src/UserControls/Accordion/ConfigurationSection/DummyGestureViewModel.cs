/*
 * Supplies an inert IGestureViewModel that holds only a gesture type, a wireless flag and an empty
 * function list, so a gesture slot can exist without showing or doing anything. IsVisible returns
 * false and every method body is empty. Properties not set in the constructor keep their defaults
 * (null, false, zero) unless a caller uses one of the public setters. Subscribing to Animate
 * throws, so code that hooks that event must not do so on this type.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;


namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    public class DummyGestureViewModel : IGestureViewModel
    {
        private UserControlGesture _gestureType;

        #region Constructor

        public DummyGestureViewModel(UserControlGesture gestureType, bool isWireless)
        {
            _gestureType = gestureType;
            IsWireless = isWireless;
            // EnabledFunctions starts as an empty list rather than null, whereas
            // EnabledFunctionWrappers, SubOptions and both commands are never assigned and stay
            // null.
            EnabledFunctions = new List<UserControlFunction>();
        }

        #endregion Constructor

        public event EventHandler Animate
        {
            // Adding a handler throws NotSupportedException while removing one does nothing, so
            // unsubscribing is harmless even though subscribing fails.
            add { throw new NotSupportedException(); }
            remove { }
        }

        public event EventHandler IsShowingSubOptionsChanged
        {
            // Handlers are neither stored nor raised, so this event never fires.
            add { }
            remove { }
        }

        public UserControlGesture GestureType
        {
            get { return _gestureType; }
        }

        public bool IsVisible
        {
            get
            {
                // Always hidden, whatever the gesture type or wireless flag.
                return false;
            }
        }

        public Side CurrentSide { get; private set; }

        public List<UserControlFunctionWrapper> EnabledFunctionWrappers { get; private set; }

        public List<UserControlFunction> EnabledFunctions { get; private set; }

        public bool IsAnyFunctionSelected { get; private set; }

        public bool IsE2EEnabled { get; private set; }

        public bool IsE2ESelected { get; set; }

        public bool IsE2ESupported { get; private set; }

        public string Name { get; private set; }

        public Side Side { get; private set; }

        public FunctionViewModel SelectedFunctionViewModel { get; set; }

        public UserControlFunction SelectedFunction { get; set; }

        public IGestureViewModel OppositeSideSameTypeGesture { get; set; }

        public IGestureViewModel SameSideOppositeTypeGesture { get; set; }

        public IGestureViewModel CurrentlyLinkedGesture { get; set; }

        public bool IsWireless { get; private set; }

        public bool HasFunction { get; private set; }

        public ICommand ClearCommand { get; private set; }

        public ICommand GestureClickCommand { get; private set; }

        public int ZIndex { get; private set; }

        public DropTargetState DropTargetState { get; private set; }

        public bool IsDragOver { get; private set; }

        public bool CanDelete { get; private set; }

        public string SelectedFunctionName { get; private set; }

        public bool IsShowingSubOptions { get; private set; }

        public ObservableCollection<UserControlFunctionWrapper> SubOptions { get; private set; }

        public bool IsSprinklerDecrease { get; private set; }

        public bool IsSprinklerIncrease { get; private set; }

        public bool SupportsEarPhoneEarFunctionality
        {
            get;
            private set;
        }

        /// <summary>
        /// These get-only properties have no initializer, so HasTextForInfoPopup is always false
        /// and InfoPopupText and ShowInfoPopupCommand are always null.
        /// </summary>
        public bool HasTextForInfoPopup { get; }

        public bool ShowInfoPopup { get; set; }

        public string InfoPopupText
        {
            get;
        }

        public ICommand ShowInfoPopupCommand
        {
            get;
        }

        /// <summary>
        /// Clear, drop-state and selection calls are accepted and ignored, so SelectedFunction
        /// changes only through its public setter.
        /// </summary>
        public void ExecuteClear() { }

        public void UpdateCurrentDropState(IEnumerable<UserControlFunctionWrapper> functionsBeingDragged, bool isSelected) { }

        public void SetSelectedFunction(UserControlFunction function, bool updateAdjustment) { }

        public void ResetCurrentDropState() { }

        public void RefreshCurrentDropTargetState() { }

        public void ClearSubOptions() { }
    }
}
