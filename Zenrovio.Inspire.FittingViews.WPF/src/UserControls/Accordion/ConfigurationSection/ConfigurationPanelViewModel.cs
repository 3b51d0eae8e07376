/*
 * Builds and maintains the configuration section of a fitting accordion, exported through MEF as
 * one shared instance. SetActive hooks adjustment and undo events, creates one gesture view model
 * per gesture adjustment on each supported side, and adds placeholder gestures so both sides offer
 * matching options. It then groups the functions those gestures enable into category view models.
 * RefreshAdjustmentViewModels rebuilds the composites for the extra switches and tap sensitivity,
 * and it runs again whenever a T2 or E2E adjustment reports a change. SetActive must run before
 * OnGestureTaperChanged or RefreshGesturesAfterPositionChanged, because it creates the
 * UserControlSelectionManager that the gestures and functions share. SetInactive undoes all of
 * this.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using UIStringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    // Both Zenrovio.Hia.Audiology and Zenrovio.Shared.Controls.WPF offer ForEach; this one is nearer.
    using static Zenrovio.Hia.Audiology.EnumerableExtensions;

    /// <summary>
    /// CreationPolicy.Shared makes the container hand out one instance, so the lists below must be
    /// emptied in SetInactive before the next SetActive appends to them again.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConfigurationPanelViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Holds the left instrument's own gestures, the right instrument's NFMI transmitter
        /// gestures and placeholder gestures added for symmetry, all tagged Side.Left.
        /// </summary>
        private readonly List<IGestureViewModel> _leftGestures = new List<IGestureViewModel>();
        /// <summary>
        /// Mirror of _leftGestures: the right instrument's own gestures, the left instrument's NFMI
        /// transmitter gestures and placeholder gestures, all tagged Side.Right.
        /// </summary>
        private readonly List<IGestureViewModel> _rightGestures = new List<IGestureViewModel>();
        /// <summary>
        /// One FunctionViewModel per user-control category, rebuilt from scratch by each
        /// SetupUserControlFunctions call.
        /// </summary>
        private readonly List<FunctionViewModel> _userControlFunctions = new List<FunctionViewModel>();

        /// <summary>
        /// Subscribed in SetActive so that the microphone-muted warnings are re-evaluated after
        /// every undo stack change.
        /// </summary>
        public IUndoManager UndoManager { get; private set; }

        /// <summary>
        /// The T2 and E2E composites are kept in fields so that later refreshes can pass the
        /// previous instance back to RefreshAdjustmentViewModel, and the Supported, Enabled and
        /// Checked properties read them directly.
        /// </summary>
        private BinauralBooleanAdjustmentCompositeViewModel _t2AdjustmentVM;
        private BinauralBooleanAdjustmentCompositeViewModel _atrAdjustmentVM;
        private BinauralOptionAdjustmentCompositeViewModel _tapSensitivityAdjustmentVM;

        /// <summary>
        /// These are the exact adjustment instances subscribed in SetActive, kept so SetInactive
        /// can detach the handlers from the same objects.
        /// </summary>
        private IAdjustment _leftT2Adjustment;
        private IAdjustment _rightT2Adjustment;
        private IAdjustment _leftAutophoneE2EAdjustment;
        private IAdjustment _rightAutophoneE2EAdjustment;

        /// <summary>
        /// Created anew in each SetActive, before any gesture or function view model that receives
        /// it, and null until the first activation.
        /// </summary>
        private UserControlSelectionManager _selectionManager;
        
        /// <summary>
        /// Created once per instance and shared by every GestureViewModel across all activations.
        /// </summary>
        private UserControlTaskManager _taskManager;
        
        /// <summary>
        /// MEF supplies the context and undo manager; only commands and the task manager are set up
        /// here, and instrument-dependent state waits for SetActive.
        /// </summary>
        [ImportingConstructor]
        public ConfigurationPanelViewModel(IFittingViewModelContext context, IUndoManager undoManager)
            : base(context)
        {
            this.UndoManager = undoManager;
            this.UncheckFunctionsCommand = new DelegateCommand(ExecuteUncheckFunctions);
            this.NavigateToTinnitusCommand = new DelegateCommand(ExecuteNavigateToTinnitus);
            this.NavigateToMemoriesCommand = new DelegateCommand(ExecuteNavigateToMemories);
            // The command only opens the popup; ShowInformationPopup is set back to false from the
            // binding side.
            this.ShowInformationCommand = new DelegateCommand(_ => ShowInformationPopup = true);

            _taskManager = new UserControlTaskManager();

        }
        

        public List<IGestureViewModel> LeftGestures
        {
            // Each get sorts into a new list by gesture order rank, so callers cannot alter
            // _leftGestures through it; OrderBy is stable, so gestures with equal rank keep the
            // order they were added.
            get { return _leftGestures.OrderBy(g => g.GestureType.GetOrderRank()).ToList(); }
        }

        public List<IGestureViewModel> RightGestures
        {
            get { return _rightGestures.OrderBy(g => g.GestureType.GetOrderRank()).ToList(); }
        }

        public List<FunctionViewModel> UserControlFunctions
        {
            // Each get returns a new list ordered by category rank, again leaving the backing list
            // untouched.
            get { return _userControlFunctions.OrderBy(f => f.Category.GetOrderRank()).ToList(); }
        }

        /// <summary>
        /// Needs _selectionManager from SetActive. Functions are rebuilt without animation and the
        /// selection manager repopulated, then every property derived from gestures is re-announced
        /// to bindings.
        /// </summary>
        internal void OnGestureTaperChanged()
        {
            SetupUserControlFunctions(animate: false);
            _selectionManager.PopulateGestures();

            RaisePropertyChanged(() => RightGestures);
            RaisePropertyChanged(() => LeftGestures);
            RaisePropertyChanged(() => UserControlFunctions);
            RaisePropertyChanged(() => IsE2ESupported);
            RaisePropertyChanged(() => DoesEitherInstrumentHaveAutomaticTelephoneEnvironment);
        }

        public int MaxZIndexOfLeftGestures
        {
            // Guards the empty case because Max throws on an empty sequence; with no left gestures
            // the result is 0.
            get { return LeftGestures.Any() ? LeftGestures.Max(x => x.ZIndex) : 0; }
        }

        public int MaxZIndexOfRightGestures
        {
            get { return RightGestures.Any() ? RightGestures.Max(x => x.ZIndex) : 0; }
        }

        /// <summary>
        /// Collects the distinct categories of all enabled functions except None, and for each
        /// category wraps every enabled function that category includes. Example: if A and B report
        /// category X and C reports None, one FunctionViewModel for X wrapping A and B is added,
        /// and C appears only if some listed category's IncludesFunction accepts it.
        /// </summary>
        private void SetupUserControlFunctions(bool animate)
        {
            _userControlFunctions.Clear();
            var userControlFunctions = GetUserControlFunctions();

            userControlFunctions.Select(f => f.GetCategory()).Distinct().Where(c => c != UserControlCategory.None)
                .ForEach(c =>
                {
                    var wrapperFunctions = new List<UserControlFunctionWrapper>();
                    // The enabled-function list is computed again for each category, from the
                    // current sorted gesture copies.
                    GetUserControlFunctions().Where(f => c.IncludesFunction(f)).ForEach(f => wrapperFunctions.Add(new UserControlFunctionWrapper(f)));
                    // A category taken from GetCategory can still include no function here, and
                    // empty categories get no view model.
                    if (wrapperFunctions.Count() > 0)
                    {
                        _userControlFunctions.Add(new FunctionViewModel(c, wrapperFunctions, _selectionManager, this._LeftFI, this._RightFI, animate));
                    }
                });
        }

        /// <summary>
        /// Rebuilds the switch composites in a fixed order: autophone, direct T2, cap switch, then
        /// E2E. That order becomes the order of AdditionalGestures, which is published at the end
        /// together with the tap-sensitivity composite.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            var adtHighPriorityAdditionalGestures = new List<BinauralBooleanAdjustmentCompositeViewModel>();

            // Wireless fittings use the NeverApplyChangesBinaurally factory and others the plain
            // boolean factory; each switch below makes the same choice.
            var t2BooleanAdjustmentViewModelFactory = IsWireless
                ? new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory()
                : new BooleanAdjustmentViewModelFactory();
            t2BooleanAdjustmentViewModelFactory.Name = UITranslator.GetString(UIStringKeys.ConfigurationPanelViewModel_Autophone);
            t2BooleanAdjustmentViewModelFactory.GetToolTip = (adj, side) => UITranslator.GetString(UIStringKeys.ConfigurationPanelViewModel_AutophoneTooltip);            
            // Starting from null means no earlier autophone composite is handed to
            // RefreshAdjustmentViewModel; only the T2 and E2E composites are carried over in
            // fields.
            BinauralBooleanAdjustmentCompositeViewModel autophoneAdjustmentVM = null;
            autophoneAdjustmentVM =
                RefreshAdjustmentViewModel(autophoneAdjustmentVM, t2BooleanAdjustmentViewModelFactory, f => f.GetAdjustment("SelfDiagEnable"));
            // AddAdditionalGesture skips a null composite and one with no adjustment on any side,
            // so unsupported switches do not appear.
            AddAdditionalGesture(autophoneAdjustmentVM, adtHighPriorityAdditionalGestures);

            var directT2BooleanAdjustmentViewModelFactory = IsWireless
                ? new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory()
                : new BooleanAdjustmentViewModelFactory();
            directT2BooleanAdjustmentViewModelFactory.Name = UITranslator.GetString(UIStringKeys.ConfigurationPanelViewModelDirectT2);
            directT2BooleanAdjustmentViewModelFactory.GetToolTip = (adj, side) => UITranslator.GetString(UIStringKeys.ConfigurationPanelViewModelDirectT2Tooltip);
            _t2AdjustmentVM =
                RefreshAdjustmentViewModel(_t2AdjustmentVM, directT2BooleanAdjustmentViewModelFactory, f => f.GetAdjustment("DTMFVolumeControlEnabled"));
            AddAdditionalGesture(_t2AdjustmentVM, adtHighPriorityAdditionalGestures);
            // Re-announces every T2-related property now that _t2AdjustmentVM may have been
            // replaced.
            RefreshT2();

            // Family Adjustments Team Agreement :  Give CapSwitch highest priority after Autophone & Direct T2
            var capSwitchAdjustmentViewModelFactory = IsWireless
                ? new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory()
                : new BooleanAdjustmentViewModelFactory();
            capSwitchAdjustmentViewModelFactory.Name = UITranslator.GetString(UIStringKeys.ConfigurationPanelViewModel_CapSwitchSleepMode);
            capSwitchAdjustmentViewModelFactory.GetToolTip = (adj, side) => UITranslator.GetString(UIStringKeys.ConfigurationPanelViewModel_CapSwitchSleepModeTooltip);
            BinauralBooleanAdjustmentCompositeViewModel capSwitchAdjustmentVM = null;
            capSwitchAdjustmentVM = RefreshAdjustmentViewModel(capSwitchAdjustmentVM, capSwitchAdjustmentViewModelFactory, f => f.GetAdjustment("CapSwitchSleepModeEnabled"));
            AddAdditionalGesture(capSwitchAdjustmentVM, adtHighPriorityAdditionalGestures);
            // The E2E composite is built only when both sides are supported. With one side,
            // _atrAdjustmentVM is cleared.
            if (SupportedSide == Side.Both)
            {
                var eMicrophonesAdjustmentViewModelFactory = IsWireless
                ? new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory()
                : new BooleanAdjustmentViewModelFactory();
                eMicrophonesAdjustmentViewModelFactory.Name = UITranslator.GetString(UIStringKeys.ConfigurationPanelView_EMicroPhones);
                eMicrophonesAdjustmentViewModelFactory.GetToolTip = (adj, side) => UITranslator.GetString(UIStringKeys.ConfigurationPanelView_EMicroPhonesTooltip);
                _atrAdjustmentVM = RefreshAdjustmentViewModel(_atrAdjustmentVM,
                    eMicrophonesAdjustmentViewModelFactory, f => f.GetAdjustment("GMRActiveE2E"));
                AddAdditionalGesture(_atrAdjustmentVM, adtHighPriorityAdditionalGestures);
                RefreshE2EAutophone();
            }
            else
            {
                // Disposing and nulling the composite makes every E2E Supported, Enabled and
                // Checked getter return false; RefreshE2EAutophone then tells bindings.
                DisposeAdjustmentViewModel(_atrAdjustmentVM);
                _atrAdjustmentVM = null;
                RefreshE2EAutophone();
            }

            // The collection is replaced rather than edited, so bindings need the explicit change
            // notification that follows.
            this.AdditionalGestures = adtHighPriorityAdditionalGestures;
            RaisePropertyChanged(() => this.AdditionalGestures);

            //Saftey Settings
            this.TapSensitivityAdjustmentVM = RefreshAdjustmentViewModel(this.TapSensitivityAdjustmentVM,
                new OptionAdjustmentViewModelFactory(), side => GetInstrument(side).Instrument.Adjustments["TapSensitivity"]);
            RaisePropertyChanged(nameof(IsTapSensitivityEnabled));
        }

        /// <summary>
        /// The E2E Enabled getters test CurrentSide, so a side change must re-announce them.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            RaisePropertyChanged(() => LeftE2EAutophoneEnabled);
            RaisePropertyChanged(() => RightE2EAutophoneEnabled);
            base.OnSideChanged(e);
        }

        /// <summary>
        /// Gesture view models need _selectionManager, so it is created before them. The symmetry
        /// pass reads the real gestures of both sides, so it runs after both sides are filled.
        /// Functions are set up from the finished gesture lists, and bindings are notified last.
        /// </summary>
        protected override void SetActive()
        {
            _leftAutophoneE2EAdjustment = GetInstrument(Side.Left).GetAdjustment("GMRActiveE2E");
            _rightAutophoneE2EAdjustment = GetInstrument(Side.Right).GetAdjustment("GMRActiveE2E");
            _leftT2Adjustment = GetInstrument(Side.Left).GetAdjustment("DTMFVolumeControlEnabled");
            _rightT2Adjustment = GetInstrument(Side.Right).GetAdjustment("DTMFVolumeControlEnabled");

            // An instrument may lack the adjustment, and only the adjustments found are
            // subscribed.
            if (_leftAutophoneE2EAdjustment != null)
            {
                _leftAutophoneE2EAdjustment.PositionChangeAttempted += _autophoneE2EAdjustment_PositionChangeAttempted;
                _leftAutophoneE2EAdjustment.EnabledChanged += _autophoneE2EAdjustment_EnabledChanged;
            }

            if (_rightAutophoneE2EAdjustment != null)
            {
                _rightAutophoneE2EAdjustment.PositionChangeAttempted += _autophoneE2EAdjustment_PositionChangeAttempted;
                _rightAutophoneE2EAdjustment.EnabledChanged += _autophoneE2EAdjustment_EnabledChanged;
            }

            if (_leftT2Adjustment != null)
            {
                _leftT2Adjustment.PositionChangeAttempted += _t2Adjustment_PositionChangeAttempted;
                _leftT2Adjustment.EnabledChanged += _t2Adjustment_EnabledChanged;
            }

            if (_rightT2Adjustment != null)
            {
                _rightT2Adjustment.PositionChangeAttempted += _t2Adjustment_PositionChangeAttempted;
                _rightT2Adjustment.EnabledChanged += _t2Adjustment_EnabledChanged;
            }



            // Sides with no instrument or no GestureTap adjustment are skipped; each tap position
            // attempt re-announces IsTapSensitivityEnabled.
            Instruments.Enumerate().Select(fi => fi.Instrument?.Adjustments["GestureTap"]).Where(tap => tap != null).ForEach(tap => tap.PositionChangeAttempted += TapGestureAdjustment_PositionChangeAttempted);

            this.UndoManager.UndoStackChanged += UndoManager_UndoStackChanged;

            this._selectionManager = new UserControlSelectionManager(this);

            if (SupportedSide.IsSideIncluded(Side.Right))
            {
                GetGestureAdjustments(Side.Right).ForEach(adj => _rightGestures.Add(new GestureViewModel(adj as HIAGestureAdjustment, _selectionManager, _taskManager, Side.Right, this.IsWireless, this._FittingViewModelContext.CurrentSideProvider, this.BinauralTransactionManager)));
                GetNFMITransmitterGestureAdjustments(Side.Right).ForEach(adj => _leftGestures.Add(new GestureViewModel(adj as HIAGestureAdjustment, _selectionManager, _taskManager, Side.Left, this.IsWireless, this._FittingViewModelContext.CurrentSideProvider, this.BinauralTransactionManager)));
            }

            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                GetGestureAdjustments(Side.Left).ForEach(adj => _leftGestures.Add(new GestureViewModel(adj as HIAGestureAdjustment, _selectionManager, _taskManager, Side.Left, this.IsWireless, this._FittingViewModelContext.CurrentSideProvider, this.BinauralTransactionManager)));
                GetNFMITransmitterGestureAdjustments(Side.Left).ForEach(adj => _rightGestures.Add(new GestureViewModel(adj as HIAGestureAdjustment, _selectionManager, _taskManager, Side.Right, this.IsWireless, this._FittingViewModelContext.CurrentSideProvider, this.BinauralTransactionManager)));
            }

            // Make radio button options symmetrical across instruments when both sides are supported
            // When a left gesture doesn't have an equally similar right gesture it needs to be repredented with a "Dummy" right gesture
            var leftGestureTypes = LeftGestures.Select(leftGesture =>  leftGesture.GestureType);
            var rightGestureTypes = RightGestures.Select(rightGesture => rightGesture.GestureType);

            leftGestureTypes.Where(leftGesture => !rightGestureTypes.Any(rightGesture => rightGesture.IsGestureSimilar(leftGesture))).ForEach(gestureType => _rightGestures.Add(new DummyGestureViewModel(gestureType, IsWireless)));
            rightGestureTypes.Where(rightGesture => !leftGestureTypes.Any(leftGesture => leftGesture.IsGestureSimilar(rightGesture))).ForEach(gestureType => _leftGestures.Add(new DummyGestureViewModel(gestureType, IsWireless)));

            // Animation is on here and off in OnGestureTaperChanged.
            this.SetupUserControlFunctions(animate: true);
            this._selectionManager.PopulateGestures();

            // Placeholder gestures are subscribed too; a sub-option toggle re-announces the
            // maximum Z index for that side.
            foreach (var leftGestureViewModel in _leftGestures)
            {
                leftGestureViewModel.IsShowingSubOptionsChanged += LeftGesture_IsShowingSubOptionsChanged;
            }

            foreach (var rightGestureViewModel in _rightGestures)
            {
                rightGestureViewModel.IsShowingSubOptionsChanged += RightGesture_IsShowingSubOptionsChanged;
            }

            
            RaisePropertyChanged(() => RightGestures);
            RaisePropertyChanged(() => LeftGestures);
            RaisePropertyChanged(() => UserControlFunctions);
            RaisePropertyChanged(() => IsE2ESupported);
            RaisePropertyChanged(() => DoesEitherInstrumentHaveAutomaticTelephoneEnvironment);
            base.SetActive();
        }

        /// <summary>
        /// Mirrors SetActive: handlers are detached from the captured adjustments and from every
        /// gesture, gesture view models that are disposable are disposed, and the lists are emptied
        /// so the next SetActive does not duplicate entries.
        /// </summary>
        protected override void SetInactive()
        {
            if (_leftAutophoneE2EAdjustment != null)
            {
                _leftAutophoneE2EAdjustment.PositionChangeAttempted -= _autophoneE2EAdjustment_PositionChangeAttempted;
                _leftAutophoneE2EAdjustment.EnabledChanged -= _autophoneE2EAdjustment_EnabledChanged;
            }

            if (_rightAutophoneE2EAdjustment != null)
            {
                _rightAutophoneE2EAdjustment.PositionChangeAttempted -= _autophoneE2EAdjustment_PositionChangeAttempted;
                _rightAutophoneE2EAdjustment.EnabledChanged -= _autophoneE2EAdjustment_EnabledChanged;
            }

            if (_leftT2Adjustment != null)
            {
                _leftT2Adjustment.PositionChangeAttempted -= _t2Adjustment_PositionChangeAttempted;
                _leftT2Adjustment.EnabledChanged -= _t2Adjustment_EnabledChanged;
            }

            if (_rightT2Adjustment != null)
            {
                _rightT2Adjustment.PositionChangeAttempted -= _t2Adjustment_PositionChangeAttempted;
                _rightT2Adjustment.EnabledChanged -= _t2Adjustment_EnabledChanged;
            }

            Instruments.Enumerate().Select(fi => fi.Instrument?.Adjustments["GestureTap"]).Where(tap => tap != null).ForEach(tap => tap.PositionChangeAttempted -= TapGestureAdjustment_PositionChangeAttempted);

            this.UndoManager.UndoStackChanged -= UndoManager_UndoStackChanged;

            // Iterates a sorted copy, so the later Clear calls do not interfere with this loop.
            foreach (var gestureViewModel in this.LeftGestures)
            {
                gestureViewModel.IsShowingSubOptionsChanged -= LeftGesture_IsShowingSubOptionsChanged;
                (gestureViewModel as IDisposable)?.Dispose();
            }

            foreach (var gestureViewModel in this.RightGestures)
            {
                gestureViewModel.IsShowingSubOptionsChanged -= RightGesture_IsShowingSubOptionsChanged;
                (gestureViewModel as IDisposable)?.Dispose();
            }

            _rightGestures.Clear();
            _leftGestures.Clear();
            _userControlFunctions.Clear();

            base.SetInactive();
        }

        /// <summary>
        /// A position attempt or an enable change on an E2E or T2 adjustment triggers a full
        /// rebuild of the switch composites.
        /// </summary>
        private void _autophoneE2EAdjustment_PositionChangeAttempted(object sender,
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        private void _autophoneE2EAdjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        private void _t2Adjustment_PositionChangeAttempted(object sender,
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        private void _t2Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// An undo can change the per-memory microphone state, so the muted flags and warning lists
        /// are re-announced; warnings come before navigations because the warnings getter fills the
        /// navigation list.
        /// </summary>
        private void UndoManager_UndoStackChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => RightMicrophoneMutedForAnyMemory);
            RaisePropertyChanged(() => LeftMicrophoneMutedForAnyMemory);
            RaisePropertyChanged(() => MicrophoneOffT2MemorySpecificWarnings);
            RaisePropertyChanged(() => MicrophoneOffT2Navigations);
        }

        private void TapGestureAdjustment_PositionChangeAttempted(object sender,
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsTapSensitivityEnabled));
        }

        /// <summary>
        /// Supported means the E2E composite exists and holds an adjustment for that side.
        /// </summary>
        public bool LeftE2EAutophoneSupported
        {
            get { return _atrAdjustmentVM != null && _atrAdjustmentVM.LeftAdjustment != null; }
        }

        public bool LeftE2EAutophoneEnabled
        {
            get
            {
                // Enabled also needs the adjustment to be enabled and the current side to include
                // that side.
                return _atrAdjustmentVM != null && _atrAdjustmentVM.LeftAdjustment != null &&
                       _atrAdjustmentVM.LeftAdjustment.IsEnabled &&
                       this.CurrentSide.IsSideIncluded(Side.Left);
            }
        }

        public bool LeftE2EAutophoneChecked
        {
            get
            {
                // Checked reads through to the composite and is false when there is no composite
                // or no adjustment for that side.
                return _atrAdjustmentVM != null && _atrAdjustmentVM.LeftAdjustment != null &&
                       _atrAdjustmentVM.LeftAdjustment.IsSelected;
            }
            set
            {
                // Without a composite or a side adjustment, the setter ignores the value and
                // raises nothing.
                if (_atrAdjustmentVM != null && _atrAdjustmentVM.LeftAdjustment != null)
                {
                    _atrAdjustmentVM.LeftAdjustment.IsSelected = value;
                    RaisePropertyChanged(() => LeftE2EAutophoneChecked);
                }
            }
        }

        /// <summary>
        /// True only when at least one side's E2E control is not enabled and some gesture-enabled
        /// function is a memory change. Example: with the current side set to Right,
        /// LeftE2EAutophoneEnabled is false, so the result is true exactly when a memory-change
        /// function is assigned.
        /// </summary>
        public bool E2EAutophoneControlledByMemoryFunction
        {
            get
            {
                if (!RightE2EAutophoneEnabled || !LeftE2EAutophoneEnabled)
                {
                    return this.GetUserControlFunctions().Any(x => x.IsMemoryChange());
                }
                else
                {
                    return false;
                }
            }
        }


        public bool EitherE2EAutophoneSupported
        {
            get { return RightE2EAutophoneSupported || LeftE2EAutophoneSupported; }
        }

        public bool RightE2EAutophoneSupported
        {
            get { return _atrAdjustmentVM != null && _atrAdjustmentVM.RightAdjustment != null; }
        }

        public bool RightE2EAutophoneEnabled
        {
            get
            {
                return _atrAdjustmentVM != null && _atrAdjustmentVM.RightAdjustment != null &&
                       _atrAdjustmentVM.RightAdjustment.IsEnabled &&
                       this.CurrentSide.IsSideIncluded(Side.Right);
            }
        }

        public bool RightE2EAutophoneChecked
        {
            get
            {
                return _atrAdjustmentVM != null && _atrAdjustmentVM.RightAdjustment != null &&
                       _atrAdjustmentVM.RightAdjustment.IsSelected;
            }
            set
            {
                if (_atrAdjustmentVM != null && _atrAdjustmentVM.RightAdjustment != null)
                {
                    _atrAdjustmentVM.RightAdjustment.IsSelected = value;
                    RaisePropertyChanged(() => RightE2EAutophoneChecked);
                }
            }
        }

        /// <summary>
        /// True when either side supports E2E or T2.
        /// </summary>
        public bool AdditionalUserControlsSupported
        {
            get { return this.EitherE2EAutophoneSupported || this.EitherT2Supported; }
        }

        /// <summary>
        /// The T2 properties follow the same pattern as the E2E ones, reading _t2AdjustmentVM.
        /// </summary>
        public bool LeftT2Supported
        {
            get { return _t2AdjustmentVM != null && _t2AdjustmentVM.LeftAdjustment != null; }
        }

        public bool LeftT2Enabled
        {
            get
            {
                return _t2AdjustmentVM != null && _t2AdjustmentVM.LeftAdjustment != null &&
                       _t2AdjustmentVM.LeftAdjustment.IsEnabled && this.CurrentSide.IsSideIncluded(Side.Left);
            }
        }

        public bool LeftT2Checked
        {
            get
            {
                return _t2AdjustmentVM != null && _t2AdjustmentVM.LeftAdjustment != null &&
                       _t2AdjustmentVM.LeftAdjustment.IsSelected;
            }
            set
            {
                if (_t2AdjustmentVM != null && _t2AdjustmentVM.LeftAdjustment != null)
                {
                    _t2AdjustmentVM.LeftAdjustment.IsSelected = value;
                    RaisePropertyChanged(() => LeftT2Checked);
                }
            }
        }

        public bool EitherT2Supported
        {
            get { return RightT2Supported || LeftT2Supported; }
        }

        public bool RightT2Supported
        {
            get { return _t2AdjustmentVM != null && _t2AdjustmentVM.RightAdjustment != null; }
        }

        public bool RightT2Enabled
        {
            get
            {
                return _t2AdjustmentVM != null && _t2AdjustmentVM.RightAdjustment != null &&
                       _t2AdjustmentVM.RightAdjustment.IsEnabled && this.CurrentSide.IsSideIncluded(Side.Right);
            }
        }

        public bool RightT2Checked
        {
            get
            {
                return _t2AdjustmentVM != null && _t2AdjustmentVM.RightAdjustment != null &&
                       _t2AdjustmentVM.RightAdjustment.IsSelected;
            }
            set
            {
                if (_t2AdjustmentVM != null && _t2AdjustmentVM.RightAdjustment != null)
                {
                    _t2AdjustmentVM.RightAdjustment.IsSelected = value;
                    RaisePropertyChanged(() => RightT2Checked);
                }
            }
        }

        /// <summary>
        /// Read on each get from the right instrument through InstrumentAlertWatch.
        /// </summary>
        public bool RightMicrophoneMutedForAnyMemory
        {
            get { return InstrumentAlertWatch.GetMicrophoneMutedForAnyMemory(GetInstrument(Side.Right).Instrument); }
        }

        public bool LeftMicrophoneMutedForAnyMemory
        {
            get { return InstrumentAlertWatch.GetMicrophoneMutedForAnyMemory(GetInstrument(Side.Left).Instrument); }
        }

        /// <summary>
        /// Besides returning the warnings, this getter stores the matching navigation entries in
        /// _microphoneOffT2Navigations, so MicrophoneOffT2Navigations is current only after this
        /// getter has run.
        /// </summary>
        public List<Tuple<Side, string>> MicrophoneOffT2MemorySpecificWarnings
        {
            get
            {
                bool leftT2MicsOffTinnitus;
                bool rightT2MicsOffTinnitus;
                bool leftT2MicsOffMemory;
                bool rightT2MicsOffMemory;

                var retval = InstrumentAlertWatch.GetMicrophoneOffT2Info(GetInstrument(Side.Right).Instrument, GetInstrument(Side.Left).Instrument,
                    out leftT2MicsOffTinnitus, out rightT2MicsOffTinnitus, out leftT2MicsOffMemory, out rightT2MicsOffMemory, true, false, true, true);

                var navigations = new List<Tuple<ICommand, string, bool>>();
                if (leftT2MicsOffTinnitus || rightT2MicsOffTinnitus)
                {
                    navigations.Add(new Tuple<ICommand, string, bool>(this.NavigateToTinnitusCommand, UITranslator.GetString(UIStringKeys.DPPanel_Control_TinnitusManager), true));
                }
                if (leftT2MicsOffMemory || rightT2MicsOffMemory)
                {
                    navigations.Add(new Tuple<ICommand, string, bool>(this.NavigateToMemoriesCommand, UITranslator.GetString(UIStringKeys.FittingView_Menu_MemoriesTabItemContantion_Title), true));
                }

                _microphoneOffT2Navigations = navigations;

                return retval;
            }
        }

        /// <summary>
        /// Null until MicrophoneOffT2MemorySpecificWarnings is read for the first time.
        /// </summary>
        private List<Tuple<ICommand, string, bool>> _microphoneOffT2Navigations;
        public List<Tuple<ICommand, string, bool>> MicrophoneOffT2Navigations => this._microphoneOffT2Navigations;

        private bool _showInformationPopup;

        /// <summary>
        /// Whether the information popup is open; ShowInformationCommand opens it and the popup
        /// closes it.
        /// </summary>
        public bool ShowInformationPopup
        {
            get { return _showInformationPopup; }
            set { this.SetProperty(ref _showInformationPopup, value, () => ShowInformationPopup); }
        }

        private DelegateCommand _showT2RemotePopupCommand;
        private bool _showT2RemotePopup;
        public DelegateCommand ShowT2RemotePopupCommand
        {
            // The command is created on first access and reused afterwards.
            get { return _showT2RemotePopupCommand ?? (_showT2RemotePopupCommand = new DelegateCommand(_ => ShowT2RemotePopup = true)); }
        }

        public bool ShowT2RemotePopup
        {
            get { return _showT2RemotePopup; }
            set { SetProperty(ref _showT2RemotePopup, value, () => ShowT2RemotePopup); }
        }

        public bool DoesEitherInstrumentHaveAutomaticTelephoneEnvironment
        {
            get { return Instruments.Either(DoesInstrumentHaveAutomaticTelephoneEnvironment); }
        }

        public bool DoesEitherInstrumentSupportAdjustingTapSensitivity
        {
            // The comparison with true counts a side with no instrument as not supporting tap
            // sensitivity.
            get { return Instruments.Either((fi, side) => fi.Instrument?.Has(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.TapSensitivity) == true); }
        }

        private bool DoesInstrumentHaveAutomaticTelephoneEnvironment(FittingInstrument fittingInstrument,
            Side side)
        {
            // An instrument has an automatic telephone environment when any of its memories uses
            // an automatic memory environment; a missing instrument counts as false.
            return fittingInstrument.Instrument != null && fittingInstrument.Instrument.Memories.Any(IsMemoryAutomaticTelephoneMemory);
        }

        private bool IsMemoryAutomaticTelephoneMemory(IMemory memory)
        {
            return memory.MemoryEnvironment.IsAutomaticMemoryEnvironment();
        }

        public bool IsPrintAvailable
        {
            get
            {
                // Any present instrument from the product families listed below turns printing
                // off, the third only for styles other than IC; otherwise the UI configuration
                // decides.
                foreach (var fi in Instruments.Enumerate().Where(i => i.Instrument != null))
                {
                    var family = fi.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;

                    //Note: If we ever have more than 2 printers (including the workflow printer),
                    //this would need rework.
                    if (family.IsTopazOneProductFamily()
                        || family.IsTopazTwoProductFamily()
                        || (family.IsTopazThreeProductFamily() && fi.Instrument.Definition.AudiologyInstrumentConfig.Style != Style.IC)
                        || family.IsOpalOneProductFamily())
                    {
                        return false;
                    }
                }
                return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing);
            }
        }

        public bool IsAnyDeviceTinnitus
        {
            // Checks each single side of SupportedSide for a tinnitus feature on its instrument.
            get { return EnumExtensions.GetSingleSideIterator(SupportedSide).Any(side => GetInstrument(side).Instrument.GetFeature<ITinnitusFeature>() != null); }
        }

        public bool IsE2ESupported
        {
            // True when any gesture on either side, placeholders included, reports E2E support.
            get { return RightGestures.Any(r => r.IsE2ESupported) || LeftGestures.Any(l => l.IsE2ESupported); }
        }
        public bool DoLeftGesturesExist
        {
            get { return LeftGestures.Any(); }
        }

        public BinauralOptionAdjustmentCompositeViewModel TapSensitivityAdjustmentVM
        {
            get { return _tapSensitivityAdjustmentVM; }
            set { this.SetProperty(ref _tapSensitivityAdjustmentVM, value, () => TapSensitivityAdjustmentVM); }
        }

        public bool IsTapSensitivityEnabled
        {
            // True when any present instrument's user control manager reports tap enabled; the tap
            // handler re-announces it.
            get { return Instruments.Where(fi => fi.Instrument != null).Any(fi => fi.Instrument.UserControlManager.IsTapEnabled); }
        }

        public ICommand PrintCommand { get; set; }
        public ICommand ShowInformationCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public ICommand UncheckFunctionsCommand { get; private set; }
        public ICommand NavigateToTinnitusCommand { get; private set; }
        public ICommand NavigateToMemoriesCommand { get; private set; }

        /// <summary>
        /// Clears the selection on every category view model currently built.
        /// </summary>
        private void ExecuteUncheckFunctions(object param)
        {
            _userControlFunctions.ForEach(f => f.IsSelected = false);
        }

        private void ExecuteNavigateToTinnitus(object param)
        {
            AppController.Instance.NavigateToFitting(FittingViewType.TinnitusManager);
        }

        private void ExecuteNavigateToMemories(object param)
        {
            AppController.Instance.NavigateToFitting(FittingViewType.MemoryLibrary);
        }

        private void RefreshE2EAutophone()
        {
            RaisePropertyChanged(() => LeftE2EAutophoneChecked);
            RaisePropertyChanged(() => LeftE2EAutophoneEnabled);
            RaisePropertyChanged(() => LeftE2EAutophoneSupported);
            RaisePropertyChanged(() => RightE2EAutophoneChecked);
            RaisePropertyChanged(() => RightE2EAutophoneEnabled);
            RaisePropertyChanged(() => RightE2EAutophoneSupported);
            RaisePropertyChanged(() => E2EAutophoneControlledByMemoryFunction);
        }

        private void RefreshT2()
        {
            RaisePropertyChanged(() => LeftT2Checked);
            RaisePropertyChanged(() => LeftT2Enabled);
            RaisePropertyChanged(() => LeftT2Supported);
            RaisePropertyChanged(() => LeftMicrophoneMutedForAnyMemory);
            RaisePropertyChanged(() => RightT2Checked);
            RaisePropertyChanged(() => RightT2Enabled);
            RaisePropertyChanged(() => RightT2Supported);
            RaisePropertyChanged(() => RightMicrophoneMutedForAnyMemory);
            RaisePropertyChanged(() => MicrophoneOffT2MemorySpecificWarnings);
            RaisePropertyChanged(() => MicrophoneOffT2Navigations);
        }

        /// <summary>
        /// After a gesture position changes, the selection manager repopulates, and each real
        /// GestureViewModel re-announces its delete state; placeholders fail the type test and are
        /// skipped.
        /// </summary>
        internal void RefreshGesturesAfterPositionChanged()
        {
            _selectionManager.PopulateGestures();

            LeftGestures.Concat(RightGestures).ForEach(
                g =>
                {
                    if (g is GestureViewModel)
                    {
                        (g as GestureViewModel).RaiseCanDeletePropertyChanged();
                    }
                });
        }

        public Func<bool> IsConfigurationSectionExpanded { get; set; }

        /// <summary>
        /// Null until RefreshAdjustmentViewModels first runs, then replaced as a whole on each
        /// refresh.
        /// </summary>
        public IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> AdditionalGestures { get; private set; }

        public bool CircuitsAreIncompatible { get; set; }

        private List<IGestureAdjustment> GetGestureAdjustments(Side side)
        {
            // NFMI transmitter gestures are left out here because SetActive adds them to the
            // opposite side's list.
            return this.GetUserControlManager(side).GestureAdjustments.Where(adj => !adj.IsNFMITransmitterGesture).ToList();
        }

        private List<IGestureAdjustment> GetNFMITransmitterGestureAdjustments(Side side)
        {
            return this.GetUserControlManager(side).NFMITransmitterGestureAdjustments.ToList();
        }

        private IUserControlManager GetUserControlManager(Side side)
        {
            // Any side other than Left, including Both, maps to the right instrument's manager.
            return (side != Side.Left) ? this.ViewModelContext.RightInstrument.Instrument.UserControlManager : this.ViewModelContext.LeftInstrument.Instrument.UserControlManager;
        }

        private List<UserControlFunction> GetUserControlFunctions()
        {
            // Functions enabled by any gesture on either side, placeholders included, with
            // duplicates removed by default equality.
            return LeftGestures.Concat(RightGestures).SelectMany(g => g.EnabledFunctions).Distinct().ToList();
        }

        private static void AddAdditionalGesture(BinauralBooleanAdjustmentCompositeViewModel adjustmentCompositeViewModel,
            ICollection<BinauralBooleanAdjustmentCompositeViewModel> collection)
        {
            if (adjustmentCompositeViewModel == null)
                return;

            // Added only when the composite has an adjustment on at least one side, so a switch
            // missing on both instruments stays hidden.
            if (SideHelper.GenericBinauralSingleSideIterator.Any(side => adjustmentCompositeViewModel.GetAdjustment(side) != null))
                collection.Add(adjustmentCompositeViewModel);
        }

        internal FunctionViewModel GetFunctionViewModel(UserControlFunction function)
        {
            // Returns the first category view model wrapping the function, or null when none does,
            // for example before SetActive.
            return _userControlFunctions.FirstOrDefault(f => f.Functions.Any(c => c.Function == function));
        }
        /// <summary>
        /// Sub-option visibility changes the highest Z index on that side, which the view reads to
        /// layer gestures.
        /// </summary>
        private void RightGesture_IsShowingSubOptionsChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => MaxZIndexOfRightGestures);
        }

        private void LeftGesture_IsShowingSubOptionsChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => MaxZIndexOfLeftGestures);
        }
    }
}
