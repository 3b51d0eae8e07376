/*
 * Presents one gesture slot of an instrument's user control and keeps it in step with an
 * HIAGestureAdjustment, whose integer Position holds the assigned UserControlFunction. Functions
 * reach the gesture through a click that opens sub-options, a direct select, or a drag-and-drop.
 * Drop queues a task on the task manager, and that task calls AssignSubOptions; ExecuteSelect then
 * assigns through the UserControlSelectionManager inside an undo transaction. Adjustment events
 * flow back into SelectedFunction and on to the selection manager. With wired binaural fitting, or
 * NFMI power-off and manual-alert functions, clears and assignments are mirrored onto the other
 * side's gesture of the same type. Dispose removes every event handler that the constructor
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Inspire.Controls.General.WPF.DragAndDrop;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    public partial class GestureViewModel : PropertyChangedViewModel, IDisposable, IDropTarget, IDragSource, IGestureViewModel
    {
        #region Member Variables

        /// <summary>
        /// Model behind this gesture: Position stores the assigned function as an integer, and
        /// Taper.EnabledStates, indexed by that same integer, says which functions this gesture
        /// accepts.
        /// </summary>
        private HIAGestureAdjustment _gestureAdjustment;
        private ICurrentSideProvider _currentSideProvider;
        private IBinauralTransactionManager _transactionManager;
        private UserControlTaskManager _taskManager;
        private FunctionViewModel _selectedFunctionViewModel;
        /// <summary>
        /// Callback stored by AssignSubOptions and run by ExecuteSelect after an assignment; Drop
        /// supplies its subOptionSelect lambda here. It stays set until the next AssignSubOptions
        /// call.
        /// </summary>
        private Action<UserControlFunction> _onAssignComplete;
        /// <summary>
        /// True only while ExecuteSelect runs; its finally block resets it even when the assignment
        /// throws.
        /// </summary>
        private bool _isFunctionBeingAssigned;
        private DropTargetState _dropTargetState;
        private UserControlFunction _selectedFunction;
        private bool _isShowingSubOptions;
        private ObservableCollection<UserControlFunctionWrapper> _subOptions;
        /// <summary>
        /// True for the 0.75 second window started by PerformAnimation, during which CanDelete
        /// reports false.
        /// </summary>
        private bool _isAnimating;
        private ICommand _showInfoPopupCommand;
        private bool _showInfoPopup;
        private String _infoPopupText;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the collaborators, builds the commands and subscribes to adjustment, selection
        /// and side events; Dispose removes the same handlers.
        /// </summary>
        public GestureViewModel(
            HIAGestureAdjustment gestureAdjustment,
            UserControlSelectionManager selectionManager,
            UserControlTaskManager taskManager,
            Side side,
            bool isWireless,
            ICurrentSideProvider currentSideProvider,
            IBinauralTransactionManager transactionManager)
        {
            _gestureAdjustment = gestureAdjustment;
            SelectionManager = selectionManager;
            _taskManager = taskManager;
            _currentSideProvider = currentSideProvider;
            _transactionManager = transactionManager;
            Side = side;
            IsWireless = isWireless;

            ClearCommand = new DelegateCommand(ExecuteClearWithDataTracking);
            GestureClickCommand = new DelegateCommand(ExecuteGestureClick);
            SelectCommand = new DelegateCommand(ExecuteSelect);
            CloseSubOptionsCommand = new DelegateCommand(ExecuteCloseSubOptions);

            // A null adjustment yields function 0. The SelectedFunction setter computes
            // InfoPopupText from Side, CurrentSide and SelectionManager, so those fields must
            // already be assigned above this line.
            SelectedFunction = (UserControlFunction) (gestureAdjustment == null ? 0 : gestureAdjustment.Position);

            if (_gestureAdjustment != null)
            {
                _gestureAdjustment.PositionChangeAttempted += _gestureAdjustment_PositionChangeAttempted;
                _gestureAdjustment.TaperChanged += _gestureAdjustment_TaperChanged;
                // E2E handlers are attached only when the E2E adjustment exists; Dispose applies
                // the same check before detaching them.
                if (gestureAdjustment.E2EAdjustment != null)
                {
                    gestureAdjustment.E2EAdjustment.PositionChangeAttempted += _e2eAdjustment_PositionChangeAttempted;
                    gestureAdjustment.E2EAdjustment.EnabledChanged += _e2eAdjustment_EnabledChanged;
                }
            }

            if (SelectionManager != null)
            {
                SelectionManager.SelectionChanged += _selectionManager_SelectionChanged;
            }

            if (_currentSideProvider != null)
            {
                _currentSideProvider.CurrentSideChanged += _currentSideProvider_CurrentSideChanged;
            }
        }

        #endregion

        #region ICommand Properties

        /// <summary>
        /// ICommand to call ExecuteClear
        /// </summary>
        public ICommand ClearCommand { get; private set; }

        /// <summary>
        /// ICommand to call ExecuteGestureClick
        /// </summary>
        public ICommand GestureClickCommand { get; private set; }

        /// <summary>
        /// ICommand to call ExecuteSelect
        /// </summary>
        public ICommand SelectCommand { get; private set; }

        /// <summary>
        /// ICommand to call CloseSubOptions
        /// </summary>
        public ICommand CloseSubOptionsCommand { get; private set; }

        #endregion

        #region Command Execution Methods

        /// <summary>
        /// Execute assigning data tracking then process clear logic
        /// </summary>
        private void ExecuteClearWithDataTracking(object param)
        {
            // Tracking needs the function view model's category, so it is skipped when there is
            // none, but the clear below still runs.
            if (SelectedFunctionViewModel != null)
            {
                TrackData.TrackUserControlClear(false,
                    SelectedFunctionViewModel.Category.GetDataTrackingId(),
                    GestureType.GetDataTrackingId());
            }

            ExecuteClear();
        }

        /// <summary>
        /// Execute Clear logic
        /// </summary>
        private void ExecuteClear()
        {
            // Both sides' clears happen inside one binaural transaction that is disposed at the
            // end of the using block.
            using (_transactionManager.CreateBinauralFittingDataTransaction(UITranslator.GetString(InspireStringKeys.UserControlsUndoTransaction_EN)))
            {
                // Mirrored mode: for example, in wired binaural fitting with Volume on both sides'
                // gestures of this type, clearing one also clears the other. A differing function
                // on the other side is left alone.
                if ((IsWireless == false && CurrentSide == Side.Binaural) || DoesFunctionRequiresSyncForNFMICrosGestures())
                {
                    GestureViewModel otherSideGestureViewModel = SelectionManager.GetGesture(Side.OtherSide(), GestureType) as GestureViewModel;
                    if (otherSideGestureViewModel != null && otherSideGestureViewModel.SelectedFunction == SelectedFunction)
                    {
                        otherSideGestureViewModel.ClearSelectedFunction(true);
                    }
                }

                ClearSelectedFunction(true);
            }
        }

        /// <summary>
        /// Reads SelectedFunction, so callers must evaluate it before this gesture is cleared to
        /// Disabled. It is true only for an NFMI receiver holding a power-off or manual-alert
        /// function.
        /// </summary>
        private bool DoesFunctionRequiresSyncForNFMICrosGestures()
        {
            return IsNFMIReceiver && (SelectedFunction.IsPowerOff() || SelectedFunction.IsManualAlert());
        }

        /// <summary>
        /// Execute handling when gesture has been clicked
        /// </summary>
        private void ExecuteGestureClick(object param)
        {
            // The selection manager decides what a click on this gesture means.
            SelectionManager.SelectGesture(this);
        }

        /// <summary>
        /// Execute fuction when selection has changed
        /// </summary>
        private void ExecuteSelect(object param)
        {
            // The busy cursor and the undo transaction opened here are both closed in the finally
            // block, so they stay paired even if the assignment throws.
            ApplicationCursorManager.SetCursor(CursorType.Busy);

            _isFunctionBeingAssigned = true;
            try
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.UserControlsUndoTransaction_EN), Side);

                UserControlFunctionWrapper functionWrapper = param as UserControlFunctionWrapper;

                // Captured before ClearSubOptions sets IsShowingSubOptions to false. The animation
                // therefore plays only when the choice came from an open sub-option list.
                bool performAnimation = IsShowingSubOptions;

                ClearSubOptions();

                // The selection manager performs the assignment for this gesture and the chosen
                // function.
                SelectionManager.AssignFunctionToGesture(this, functionWrapper.Function);

                if (performAnimation)
                {
                    PerformAnimation();
                }

                // Runs inside the still-open undo transaction. Any source-gesture clearing done by
                // Drop's callback therefore falls into the same transaction as the assignment.
                _onAssignComplete?.Invoke(functionWrapper.Function);
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                ApplicationCursorManager.RestoreFromCursor(CursorType.Busy);
                _isFunctionBeingAssigned = false;
            }
        }

        /// <summary>
        /// Execute sub option close
        /// </summary>
        private void ExecuteCloseSubOptions(object param)
        {
            ClearSubOptions();
        }

        /// <summary>
        /// Will check to see if the gesture supports any of the functions
        /// </summary>
        private bool SupportsAnyFunction(IEnumerable<UserControlFunctionWrapper> wrapperFunctions)
        {
            // Looks up each wrapped function's integer value in EnabledStates. For example,
            // wrappers holding functions 2 and 5 give true if EnabledStates[5] is true; an empty
            // sequence gives false.
            return wrapperFunctions.Any(wf => _gestureAdjustment.Taper.EnabledStates[(int) wf.Function]);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines which Drop State the gesture should be in
        /// </summary>
        /// <param name="functionsBeingDragged">Functions being assigned</param>
        /// <param name="isSelected">If the current funciton is selected</param>
        public void UpdateCurrentDropState(IEnumerable<UserControlFunctionWrapper> functionsBeingDragged, bool isSelected)
        {
            // A gesture that is not selected always returns to Default. A selected one becomes
            // Allowed only if it accepts at least one dragged function and is draggable, and
            // otherwise becomes NotAllowed.
            if (!isSelected)
            {
                DropTargetState = DropTargetState.Default;
            }
            else
            {
                DropTargetState = SupportsAnyFunction(functionsBeingDragged) && IsGestureDraggable()
                    ? DropTargetState.Allowed
                    : DropTargetState.NotAllowed;
            }
            // IsAnyFunctionSelected is read from the selection manager, so it is re-raised here
            // for bindings to refresh.
            RaisePropertyChanged(() => IsAnyFunctionSelected);
        }

        public bool IsGestureDraggable()
        {
            // A gesture whose side is not included in the current side is still draggable when its
            // type is an NFMI transmitter gesture.
            return CurrentSide.IsSideIncluded(Side) || _gestureAdjustment.GestureType.IsNFMITransmitterGesture();
        }

        public void ResetCurrentDropState()
        {
            DropTargetState = DropTargetState.Default;
        }

        /// <summary>
        /// Re-raises the notification without changing the value, so bound views re-read the state
        /// after the selection manager has changed.
        /// </summary>
        public void RefreshCurrentDropTargetState()
        {
            RaisePropertyChanged(() => DropTargetState);
        }

        /// <summary>
        /// Will display the sub options for assigning functions
        /// </summary>
        public void AssignSubOptions(IEnumerable<UserControlFunctionWrapper> subOptions, Action<UserControlFunction> onAssignComplete)
        {
            // Side and GestureName are set on the wrapper type rather than on an instance, so the
            // values are shared by every wrapper. They reflect the last gesture that opened
            // sub-options.
            _onAssignComplete = onAssignComplete;
            UserControlFunctionWrapper.Side = Side;
            UserControlFunctionWrapper.GestureName = Name;
            // Keeps only the functions enabled by this gesture's taper. The filtered sequence is
            // lazy and is evaluated again by Count and First. For example, from options {A, B, C}
            // with only B enabled, B is selected at once and no popup is shown. With zero options
            // left, an empty sub-option list is shown.
            subOptions = subOptions.Where(o => _gestureAdjustment.Taper.EnabledStates[(int) o.Function]);
            if (subOptions.Count() == 1)
            {
                ExecuteSelect(subOptions.First());
                return;
            }
            IsShowingSubOptions = true;
            // Materialises the filtered options into a new collection for binding.
            SubOptions = new ObservableCollection<UserControlFunctionWrapper>(subOptions);
        }

        /// <summary>
        /// Clear out the sub options
        /// </summary>
        public void ClearSubOptions()
        {
            // Reached both from the close command and from every ExecuteSelect. The
            // PopulateGestures call at the end therefore runs after each sub-option choice or
            // cancel.
            IsShowingSubOptions = false;
            SubOptions = null;
            RaisePropertyChanged(() => CanDelete);

            // Generally gestures are repopulated whenever the sub options command is issued
            // This is problematic when user has selected Volume or Program a second time
            // because this is the same universal gesture repopulation scenario who's performance improved as a results of only
            // performing the logic on clear, which is alot more likely to be infrequent. So in order to make sure that the user's
            // frequent behavior of taking the clicking the volume or program option as a second funciton for a gesture, were going to 
            // ensure that with the cancel of that second assignment we are populating the universal gestures when we ensure in addition to the cancel command
            SelectionManager.PopulateGestures();
        }

        /// <summary>
        /// Setter for Selected Function without updating the model, 
        /// this is for when someone changes the gesture position via the HIA
        /// or loading a file with the gesture attribute
        /// </summary>
        public void SetSelectedFunction(UserControlFunction function, bool updateAdjustment)
        {
            // Goes through the SelectedFunction setter, so the sprinkler flags and popup text
            // update first.
            SelectedFunction = function;

            // Pass false when the model already holds the value, as in the adjustment event
            // handler. Pass true to push the choice into the model.
            if (updateAdjustment)
            {
                // Skips the write when Position already matches. Because SelectedFunction is set
                // before the write, any PositionChangeAttempted raised by the write sees no
                // difference and does nothing.
                if (_gestureAdjustment.Position != (int)SelectedFunction)
                {
                    _gestureAdjustment.Position = (int)SelectedFunction;
                }
            }

            RefreshFunctionProperties();
        }

        /// <summary>
        /// Removes the gesture's function: the gesture is left disabled, the state of a gesture
        /// with no function.
        /// </summary>
        public void ClearSelectedFunction(bool updateAdjustment)
        {
            SetSelectedFunction(UserControlFunction.Disabled, updateAdjustment);
        }

        /// <summary>
        /// Raises every property derived from SelectedFunction that the setter itself does not
        /// raise.
        /// </summary>
        private void RefreshFunctionProperties()
        {
            RaisePropertyChanged(() => SelectedFunction);
            RaisePropertyChanged(() => SelectedFunctionName);
            RaisePropertyChanged(() => HasFunction);
            RaisePropertyChanged(() => CanDelete);
            RaisePropertyChanged(() => IsE2EEnabled);
            RaisePropertyChanged(() => IsE2ESelected);
        }

        /// <summary>
        /// Raise the Can Delete Property changed
        /// </summary>
        public void RaiseCanDeletePropertyChanged()
        {
            RaisePropertyChanged(() => CanDelete);
        }

        /// <summary>
        /// Raises the IsShowingSubOptionsChanged event
        /// </summary>
        void RaiseIsShowingSubOptionsChanged()
        {
            // A fresh EventArgs is sent, and only when there are subscribers.
            IsShowingSubOptionsChanged?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Events

        /// <summary>
        /// Event that fires when is showing sub opiotns is changed
        /// </summary>
        public event EventHandler IsShowingSubOptionsChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Is E2E Enabled
        /// </summary>
        public bool IsE2EEnabled
        {
            get
            {
                // Needs an E2E adjustment that is enabled, plus a function whose type is neither
                // RightRaiseLeftLower nor Others. A volume-type function on an enabled E2E gesture
                // gives true.
                return _gestureAdjustment.E2EAdjustment != null && _gestureAdjustment.E2EAdjustment.Enabled &&
                       SelectedFunction.GetFunctionType() != FunctionType.RightRaiseLeftLower && SelectedFunction.GetFunctionType() != FunctionType.Others;
            }
        }

        /// <summary>
        /// Is E2E Selected
        /// </summary>
        public bool IsE2ESelected
        {
            get
            {
                // E2E position 1 means selected, and any other position means not selected; a
                // missing E2E adjustment also reads as not selected.
                return _gestureAdjustment.E2EAdjustment != null && _gestureAdjustment.E2EAdjustment.Position == 1;
            }
            set
            {
                // Maps true to 1 and false to 0. When the position already matches, nothing is
                // written and no undo transaction is opened.
                int newPosition = value ? 1 : 0;
                if (newPosition != _gestureAdjustment.E2EAdjustment.Position)
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.UserControlsUndoTransaction_EN), Side);
                    try
                    {
                        _gestureAdjustment.E2EAdjustment.Position = newPosition;
                    }
                    finally
                    {
                        // Ends the transaction and re-raises the property even if the position
                        // write throws.
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(Side, UITranslator.GetString(InspireStringKeys.UserControlsUndoTransaction_EN));
                        RaisePropertyChanged(() => IsE2ESelected);
                    }
                }
            }
        }

        /// <summary>
        /// Is E2E Supported
        /// </summary>
        public bool IsE2ESupported
        {
            get
            {
                return _gestureAdjustment.E2EAdjustment != null;
            }
        }

        /// <summary>
        /// Manages selection state of gestures and functions
        /// </summary>
        public UserControlSelectionManager SelectionManager { get; private set; }

        /// <summary>
        /// Gets if any function is selected
        /// </summary>
        public bool IsAnyFunctionSelected
        {
            get
            {
                // True when the selection manager has either a function or a gesture selected.
                return SelectionManager.IsAnyFunctionSelected || SelectionManager.IsAnyGestureSelected;
            }
        }

        /// <summary>
        /// Builds a new list on each read, turning every true index of EnabledStates into a
        /// function. For example, states [false, true, true] give functions 1 and 2.
        /// </summary>
        public List<UserControlFunction> EnabledFunctions
        {
            get
            {
                var enabledFunctions = new List<UserControlFunction>();
                for (int i = 0; i < _gestureAdjustment.Taper.EnabledStates.Count(); i++)
                {
                    if (_gestureAdjustment.Taper.EnabledStates[i])
                    {
                        enabledFunctions.Add((UserControlFunction) i);
                    }
                }
                return enabledFunctions;
            }
        }

        /// <summary>
        /// Has the gesture been assigned a function
        /// </summary>
        public bool HasFunction
        {
            // Any function other than Disabled counts as assigned.
            get { return SelectedFunction.IsDisabled() == false; }
        }

        /// <summary>
        /// The current drop target state of the gesture
        /// </summary>
        public DropTargetState DropTargetState
        {
            get { return _dropTargetState; }
            // Raises the change notification on every assignment, even when the value is
            // unchanged.
            private set
            {
                _dropTargetState = value;
                RaisePropertyChanged(() => DropTargetState);
            }
        }

        /// <summary>
        /// Gets the Name of the gesture
        /// </summary>
        public String Name
        {
            get { return _gestureAdjustment.DisplayName; }
        }

        /// <summary>
        /// Is the gesture visible in the array
        /// </summary>
        public bool IsVisible { get { return true; } }

        /// <summary>
        /// Is the gesture a wireless gesture
        /// </summary>
        public bool IsWireless { get; private set; }

        /// <summary>
        /// Gets the current side from the provider
        /// </summary>
        public Side CurrentSide
        {
            // Read live from the provider; the CurrentSideChanged handler re-raises it when the
            // provider changes.
            get { return _currentSideProvider.CurrentSide; }
        }

        /// <summary>
        /// Gets the Gesture Type of this gesture
        /// </summary>
        public UserControlGesture GestureType
        {
            get
            {
                return _gestureAdjustment.GestureType;
            }
        }

        /// <summary>
        /// Gets/Sets the Selected Function
        /// </summary>
        public UserControlFunction SelectedFunction
        {
            get
            {
                return _selectedFunction;
            }
            set
            {
                // Besides storing the value, this raises only the sprinkler flags and recomputes
                // the popup text. SetSelectedFunction also raises SelectedFunction, HasFunction,
                // CanDelete and the E2E properties.
                _selectedFunction = value;
                RaisePropertyChanged(() => IsSprinklerDecrease);
                RaisePropertyChanged(() => IsSprinklerIncrease);
                InfoPopupText = GetInfoPopupTextForSelectedFunction();
            }
        }

        /// <summary>
        /// When this is the right-side gesture and a paired other-side gesture exists in binaural
        /// or NFMI-receiver mode, no text is returned. The hint then appears only on the non-right
        /// gesture of the pair.
        /// </summary>
        private String GetInfoPopupTextForSelectedFunction()
        {
            if (Side == Side.Right &&
                (CurrentSide == Side.Binaural || IsNFMIReceiver) &&
                SelectionManager.GetGesture(Side.OtherSide(), GestureType) is GestureViewModel)
            {
                return String.Empty;
            }

            switch (SelectedFunction)
            {
                // BilateralMulti is the only function with info text; every other function gives
                // an empty string, which hides the popup button.
                case UserControlFunction.BilateralMulti:
                    return UITranslator.GetString(InspireStringKeys.TinnitusIndividualGestureBilateralPlus);
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Gets the selected function name
        /// </summary>
        public String SelectedFunctionName
        {
            get
            {
                // The display name depends on both the side and the gesture type, not on the
                // function alone.
                return SelectedFunction.GetDisplayName(Side, GestureType);
            }
        }

        /// <summary>
        /// Gets the visibility state of the delete button
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Hides the delete button while a click or drag is in progress, while animating
                // and while sub-options are open. Each of these inputs re-raises CanDelete when it
                // changes.
                return HasFunction &&
                    !SelectionManager.IsClickOrDragInProgress() &&
                    !_isAnimating &&
                    !IsShowingSubOptions;
            }
        }

        /// <summary>
        /// Gets/Sets the Selected Function ViewModel
        /// </summary>
        public FunctionViewModel SelectedFunctionViewModel
        {
            get
            {
                return _selectedFunctionViewModel;
            }
            set
            {
                // A null value is ignored and the previous view model is kept. Otherwise the Clone
                // result is stored, not the passed instance.
                if (value != null)
                {
                    _selectedFunctionViewModel = value.Clone() as FunctionViewModel;
                    RaisePropertyChanged(() => SelectedFunctionViewModel);
                    RaisePropertyChanged(() => SelectedFunctionName);
                    RaisePropertyChanged(() => HasFunction);
                    RaisePropertyChanged(() => ZIndex);
                    RaisePropertyChanged(() => CanDelete);
                }
            }
        }

        public bool IsShowingSubOptions
        {
            get { return _isShowingSubOptions; }
            // HasFunction, ZIndex and CanDelete all depend on this flag, so they are raised
            // alongside it, followed by IsShowingSubOptionsChanged.
            private set
            {
                _isShowingSubOptions = value;
                RaisePropertyChanged(() => IsShowingSubOptions);
                RaisePropertyChanged(() => HasFunction);
                RaisePropertyChanged(() => ZIndex);
                RaisePropertyChanged(() => CanDelete);
                RaiseIsShowingSubOptionsChanged();
            }
        }

        public ObservableCollection<UserControlFunctionWrapper> SubOptions
        {
            get
            {
                return _subOptions;
            }
            private set
            {
                _subOptions = value;
                RaisePropertyChanged(() => SubOptions);
            }
        }

        public int ZIndex
        {
            // Returns 1 while the sub-option list is open, so this gesture draws above neighbours
            // that sit at 0.
            get { return IsShowingSubOptions ? 1 : 0; }
        }

        public bool IsSprinklerIncrease
        {
            get
            {
                // Reads the backing field directly; both sprinkler flags are raised by the
                // SelectedFunction setter.
                return _selectedFunction.GetFunctionType() == FunctionType.SprinklerIncrease;
            }
        }

        public bool IsSprinklerDecrease
        {
            get
            {
                return _selectedFunction.GetFunctionType() == FunctionType.SprinklerDecrease;
            }
        }

        public Side Side { get; private set; }

        public bool SupportsEarPhoneEarFunctionality
        {
            get
            {
                var instrument = _gestureAdjustment.ParentInstrument;

                // False when the adjustment has no parent instrument, or when its definition lacks
                // the EarPhoneEar feature.
                return instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.EarPhoneEar);
            }
        }

        public bool IsNFMIReceiver
        {
            get { return _gestureAdjustment.ParentInstrument.IsNFMIReceiver(); }
        }
        #endregion

        #region Animate

        /// <summary>
        /// Animate the gesture cluster
        /// </summary>
        public void PerformAnimation()
        {
            // Without an Animate subscriber, nothing happens and CanDelete is not affected.
            if (this.Animate != null)
            {
                _isAnimating = true;

                RaisePropertyChanged(() => CanDelete);

                this.Animate(this, null);

                // DelayInvoke schedules the reset on the application dispatcher 0.75 seconds
                // later. Until then, CanDelete stays false.
                Application.Current.Dispatcher.DelayInvoke(TimeSpan.FromSeconds(0.75), () =>
                {
                    _isAnimating = false;
                    RaisePropertyChanged(() => CanDelete);
                });
            }
        }

        #region Events

        /// <summary>
        /// Event to fire when the Cluster needs to animate it's selected gesture
        /// </summary>
        public event EventHandler Animate;

        #endregion

        #endregion

        /// <summary>
        /// Dispose of everything
        /// </summary>
        public void Dispose()
        {
            // Detaches the same handlers the constructor attached, under the same null checks.
            if (SelectionManager != null)
            {
                SelectionManager.SelectionChanged -= _selectionManager_SelectionChanged;
            }

            if (_currentSideProvider != null)
            {
                _currentSideProvider.CurrentSideChanged -= _currentSideProvider_CurrentSideChanged;
            }

            if (_gestureAdjustment != null)
            {
                _gestureAdjustment.PositionChangeAttempted -= _gestureAdjustment_PositionChangeAttempted;
                _gestureAdjustment.TaperChanged -= _gestureAdjustment_TaperChanged;
                if (_gestureAdjustment.E2EAdjustment != null)
                {
                    _gestureAdjustment.E2EAdjustment.PositionChangeAttempted -= _e2eAdjustment_PositionChangeAttempted;
                    _gestureAdjustment.E2EAdjustment.EnabledChanged -= _e2eAdjustment_EnabledChanged;
                }
            }
        }

        /// <summary>
        /// An adjustment has been encountered where the adjustment update did not fire therefore a manual 
        /// update check is necessary to coordinate the new taper with the fact that something is selected in 
        /// the gesture control
        /// </summary>
        /// <param name="sender">instrument</param>
        private void _gestureAdjustment_TaperChanged(object sender, EventArgs e)
        {
            // Lets the selection manager reconcile the current selection with the new taper.
            SelectionManager.OnGestureTaperChanged();
        }

        private void _e2eAdjustment_EnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsE2EEnabled);
        }

        private void _e2eAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The E2E position may have changed in the model, so the bound checkbox value is
            // refreshed.
            RaisePropertyChanged(() => IsE2ESelected);
        }

        #region Selection Event Handling

        private void _selectionManager_SelectionChanged(object sender, EventArgs e)
        {
            // CanDelete depends on the manager's click-or-drag state, and the drop state display
            // follows the selection.
            RaisePropertyChanged(() => CanDelete);
            RaisePropertyChanged(() => DropTargetState);
        }

        #endregion

        #region CurrentSide Event Handling

        /// <summary>
        /// A change in the current side has occured
        /// </summary>
        /// <param name="sender">the current sider provider</param>
        /// <param name="e">why</param>
        private void _currentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => CurrentSide);
        }

        #endregion

        #region Adjustment Events

        private void _gestureAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Reads the position the model now holds. When it already equals SelectedFunction,
            // which is the case after SetSelectedFunction wrote it, nothing happens.
            UserControlFunction newSelectedFunction = _gestureAdjustment.PositionAsUserControlFunction;
            if (newSelectedFunction != SelectedFunction)
            {
                if (newSelectedFunction.IsDisabled())
                {
                    // Passing false keeps the clear from writing back to the model, which already
                    // holds Disabled.
                    this.ClearSelectedFunction(false);
                }
                else
                {
                    SelectedFunction = newSelectedFunction;
                }
                // The selection manager hears of every real model-side change, whether it cleared
                // the function or set a new one.
                SelectionManager.OnGesturePositionChanged(this, newSelectedFunction);
            }
        }

        #endregion

        #region IDragSource/ IDropTarget Implementation

        #region Drag Target

        #region IDropTarget Implementation

        #region Collapse Drop Target Logic

        /// <summary>
        /// Element whose top-left corner in scope coordinates becomes EndPoint in
        /// CalculateDragCharacteristics; it must be set before a drop.
        /// </summary>
        public FrameworkElement Button { get; set; }

        #endregion

        #region IDropTarget - Scoping

        public FrameworkElement Source { get; set; }

        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        public FrameworkElement Scope { get; set; }

        #endregion

        #region IDropTarget - Drag Events

        /// <summary>
        /// Returns Move only for a FunctionViewModel payload that this gesture accepts while it is
        /// draggable; anything else gives None.
        /// </summary>
        public DragDropEffects GetDropEffects(object dataObject)
        {
            FunctionViewModel functionVM = dataObject as FunctionViewModel;
            if (functionVM != null && SupportsAnyFunction(functionVM.Functions) && IsGestureDraggable())
            {
                return DragDropEffects.Move;
            }
            return DragDropEffects.None;
        }

        /// <summary>
        /// Validates the drop operation is OK then assigns the function to the gesture.
        /// </summary>
        /// <param name="dataObject">The object being dragged</param>
        /// <param name="source">Frameworkelement of the object being dragged</param>
        /// <param name="scope">Framework element of the scope</param>
        public void Drop(object dataObject, FrameworkElement source, FrameworkElement scope)
        {
            // Records animation geometry and clears the drag-over highlight before any early
            // return, so the highlight is reset even for ignored drops.
            CalculateDragCharacteristics(source, scope);
            IsDragOver = false;
            RaisePropertyChanged(() => IsDragOver);
            SelectionManager.SetDraggedGesture(null);

            DragDropData dragDropData = dataObject as DragDropData;

            if (dragDropData != null)
            {
                // Dropping a gesture's function back onto the same gesture does nothing.
                if (dragDropData.SourceGesture == this)
                {
                    return;
                }

                GestureViewModel otherSideGesture = SelectionManager.GetGesture(Side.OtherSide(), GestureType) as GestureViewModel;
                GestureViewModel sameSideGesture = SelectionManager.GetGesture(Side, GestureType.GetPairedGesture()) as GestureViewModel;

                if ((IsWireless == false && CurrentSide == Side.Binaural) || DoesFunctionRequiresSyncForNFMICrosGestures())
                {
                    // In mirrored mode, a drop from the other-side gesture that already holds this
                    // gesture's function is ignored, because the two are mirrors of each other.
                    if (otherSideGesture != null && dragDropData.SourceGesture == otherSideGesture && otherSideGesture.SelectedFunction == SelectedFunction)
                    {
                        return;
                    }
                }

                // The other-side gesture, its paired gesture and this gesture's same-side pair
                // also get start and end points, so any of them can animate the drop.
                if (otherSideGesture != null)
                {
                    otherSideGesture.CalculateDragCharacteristics(source, scope);

                    GestureViewModel otherSidePairedGesture = SelectionManager.GetGesture(otherSideGesture.Side, otherSideGesture.GestureType.GetPairedGesture()) as GestureViewModel;
                    if (otherSidePairedGesture != null)
                    {
                        otherSidePairedGesture.CalculateDragCharacteristics(source, scope);
                    }
                }

                if (sameSideGesture != null)
                {
                    sameSideGesture.CalculateDragCharacteristics(source, scope);
                }

                // Captured now, because the assignment changes SelectedFunction before the
                // callback below runs.
                UserControlFunction originalFunction = SelectedFunction;

                // Called after the user's choice is assigned. Choosing the function the gesture
                // already had changes nothing. A drop from the function list has no source gesture
                // and clears nothing. Otherwise the source gesture is cleared, which completes a
                // move, except in the cases that return early below.
                Action<UserControlFunction> subOptionSelect = sf =>
                {
                    if (originalFunction == sf)
                    {
                        return;
                    }

                    if (dragDropData.SourceGesture != null)
                    {
                        // Reassigns the captured locals so they are relative to the source gesture
                        // rather than to this gesture.
                        otherSideGesture = SelectionManager.GetGesture(dragDropData.SourceGesture.Side.OtherSide(), dragDropData.SourceGesture.GestureType) as GestureViewModel;
                        sameSideGesture = SelectionManager.GetGesture(dragDropData.SourceGesture.Side, dragDropData.SourceGesture.GestureType.GetPairedGesture()) as GestureViewModel;

                        FunctionType funcType = sf.GetFunctionType();
                        // For RightRaiseLeftLower and Others functions, the source is kept when
                        // this gesture is its other-side counterpart.
                        if (funcType == FunctionType.RightRaiseLeftLower || funcType == FunctionType.Others)
                        {
                            if (otherSideGesture == this)
                            {
                                return;
                            }
                        }

                        // For UpDown and DownUp functions, the source is kept when this gesture is
                        // its same-side paired gesture.
                        if (funcType == FunctionType.UpDown || funcType == FunctionType.DownUp)
                        {
                            if (sameSideGesture == this)
                            {
                                return;
                            }
                        }

                        // In mirrored mode, a source of the same gesture type is the mirror of
                        // this gesture and is kept. Otherwise the source's other-side counterpart
                        // is cleared too when it holds the same function as this gesture.
                        if ((IsWireless == false && CurrentSide == Side.Binaural) || DoesFunctionRequiresSyncForNFMICrosGestures())
                        {
                            if (dragDropData.SourceGesture.GestureType == GestureType)
                            {
                                return;
                            }
                            if (otherSideGesture != null && otherSideGesture.SelectedFunction == SelectedFunction)
                            {
                                otherSideGesture.ClearSelectedFunction(true);
                            }
                        }
                        dragDropData.SourceGesture.ClearSelectedFunction(true);
                    }
                };

                // Using a task to fire the next event because the current event that we are raising from is still not done yet, and we dont want to interrupt it
                Task taskToBeExecuted = new Task(() =>
                {
                    // The task is created unstarted and runs when the task manager dequeues it.
                    if (dragDropData.DraggedFunction == null)
                    {
                        return;
                    }

                    FunctionViewModel functionViewModel = dragDropData.DraggedFunction;
                    // Support and draggability are checked again when the task runs, because state
                    // may have changed while it waited in the queue.
                    if (functionViewModel == null || !SupportsAnyFunction(functionViewModel.Functions) || !IsGestureDraggable())
                    {
                        return;
                    }

                    SelectedFunctionViewModel = functionViewModel;

                    // In mirrored mode, the other-side gesture holding the same function receives
                    // the same function view model.
                    if ((IsWireless == false && CurrentSide == Side.Binaural) || DoesFunctionRequiresSyncForNFMICrosGestures())
                    {
                        IGestureViewModel otherSideGestureViewModel = SelectionManager.GetGesture(Side.GetOppositeSide(), GestureType);
                        if (otherSideGestureViewModel != null && otherSideGestureViewModel.SelectedFunction == SelectedFunction)
                        {
                            otherSideGestureViewModel.SelectedFunctionViewModel = functionViewModel;
                        }
                    }

                    // Opens the sub-options, or assigns directly when only one enabled option
                    // remains; subOptionSelect runs after the assignment.
                    AssignSubOptions(functionViewModel.Functions, subOptionSelect);
                });

                // Tracking runs at drop time, before the queued task. A drop from the function
                // list passes a null source-gesture id.
                TrackData.TrackUserControlAssignment(true,
                    dragDropData.DraggedFunction.Category.GetDataTrackingId(),
                    GestureType.GetDataTrackingId(),
                    dragDropData.SourceGesture?.GestureType.GetDataTrackingId());

                // Queueing tasks to make sure things are firing in correct order
                _taskManager.QueueTask(taskToBeExecuted);
            }
        }

        #endregion

        #endregion

        #region Drop Target

        /// <summary>
        /// Stores the top-left corners of the source and of Button in scope coordinates, to be used
        /// as animation start and end points.
        /// </summary>
        public void CalculateDragCharacteristics(FrameworkElement source, FrameworkElement scope)
        {
            try
            {
                // TransformToAncestor throws InvalidOperationException when scope is not an
                // ancestor of the element. The exception is swallowed and the previous points are
                // kept; if the first line throws, EndPoint is not updated either.
                StartPoint = source.TransformToAncestor(scope).Transform(new Point(0, 0));
                EndPoint = Button.TransformToAncestor(scope).Transform(new Point(0, 0));
            }
            catch (InvalidOperationException)
            {
            }

            // Source and Scope are stored even when the points could not be computed.
            Source = source;
            Scope = scope;
        }

        public void OnDragEnter(object dataObject)
        {
            DragDropData dragDropData = dataObject as DragDropData;

            // Highlights this gesture and registers it with the manager only for a payload it can
            // accept.
            if (dragDropData != null && dragDropData.DraggedFunction != null && SupportsAnyFunction(dragDropData.DraggedFunction.Functions) && IsGestureDraggable())
            {
                IsDragOver = true;
                RaisePropertyChanged(() => IsDragOver);
                SelectionManager.SetDraggedGesture(this);
            }
        }

        public void OnDragLeave(object dataObject)
        {
            // Leaving always clears the highlight and the manager's dragged gesture, whatever the
            // payload.
            IsDragOver = false;
            RaisePropertyChanged(() => IsDragOver);
            SelectionManager.SetDraggedGesture(null);
        }

        public bool IsDragOver { get; private set; }

        #endregion

        #endregion

        #region IDragSource Implementation

        public DragDropEffects GetDragEffects(object dataContext)
        {
            // There is nothing to drag without both an assigned function and its view model.
            if (HasFunction == false || SelectedFunctionViewModel == null)
            {
                return DragDropEffects.None;
            }
            return SelectedFunctionViewModel.GetDragEffects(dataContext);
        }

        public object GetData(object dataContext)
        {
            // Drop uses the source gesture in this payload to ignore self-drops and to clear the
            // source after a move.
            return new DragDropData(this, SelectedFunctionViewModel);
        }

        public void OnDragStart()
        {
            SelectedFunctionViewModel.OnDragStart();
        }

        public DropAnimation OnDragEnd(IDropTarget dropTarget)
        {
            ApplicationCursorManager.SetCursor(CursorType.Busy);

            try
            {
                // The function view model is notified before the drop animation is chosen.
                SelectedFunctionViewModel.OnDragEnd(dropTarget);

                GestureViewModel gestureVM = dropTarget as GestureViewModel;

                // A target gesture that accepts the function gets ContractToTarget. Any other
                // target, including one that is not a gesture, gets CollapseToSource.
                if (gestureVM != null && gestureVM.SupportsAnyFunction(SelectedFunctionViewModel.Functions))
                {
                    return DropAnimation.ContractToTarget;
                }

                return DropAnimation.CollapseToSource;
            }
            finally
            {
                // The busy cursor is restored even if OnDragEnd throws.
                ApplicationCursorManager.RestoreFromCursor(CursorType.Busy);
            }
        }

        public bool CompatibleWithDragSource(IDragSource dragSource)
        {
            // An undraggable gesture rejects every source. Otherwise a gesture source or a
            // function-list source is accepted when any of its functions is enabled here.
            if (IsGestureDraggable())
            {
                GestureViewModel gestureVM = dragSource as GestureViewModel;
                if (gestureVM != null)
                {
                    if (SupportsAnyFunction(gestureVM.SelectedFunctionViewModel.Functions))
                    {
                        return true;
                    }
                }

                FunctionViewModel functionVM = dragSource as FunctionViewModel;
                if (functionVM != null)
                {
                    if (SupportsAnyFunction(functionVM.Functions))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void OnDragAborted()
        {
            // A drag that ends without a drop clears this gesture's function. The clear goes
            // through ExecuteClear, so it includes the mirrored side where that applies, and the
            // true flag marks it in tracking.
            TrackData.TrackUserControlClear(true,
                SelectedFunctionViewModel.Category.GetDataTrackingId(),
                GestureType.GetDataTrackingId());

            ExecuteClear();
        }

        #endregion

        #endregion

        #region Info Popup

        /// <summary>
        /// Null or empty text hides the info popup trigger.
        /// </summary>
        public bool HasTextForInfoPopup => !string.IsNullOrEmpty(InfoPopupText);

        /// <summary>
        /// The command is created on first read and then reused; it only ever sets ShowInfoPopup to
        /// true.
        /// </summary>
        public ICommand ShowInfoPopupCommand => _showInfoPopupCommand ?? (_showInfoPopupCommand = new DelegateCommand(_ => { ShowInfoPopup = true; }));

        public bool ShowInfoPopup
        {
            get => _showInfoPopup;
            set => SetProperty(ref _showInfoPopup, value, () => ShowInfoPopup);
        }

        public String InfoPopupText
        {
            get => _infoPopupText;
            set
            {
                // HasTextForInfoPopup is derived from this text, so it is re-raised after each
                // assignment.
                SetProperty(ref _infoPopupText, value, () => InfoPopupText);
                RaisePropertyChanged(() => HasTextForInfoPopup);
            }
        }

        #endregion
    }
}
