/*
 * Drives the tinnitus table view. For the left and right instruments it looks up the tinnitus
 * feature, and for the current memory it looks up the memory, fluctuation and stimulus-shape
 * controllers, then exposes their settings as bindable properties. Most setters wrap a change in
 * an undo transaction and copy it to the other ear in binaural mode. SetActive builds a selection
 * manager, subscribes to memory, controller, band, side and selection events, and forces an
 * initial refresh; SetInactive removes those handlers and disposes the selection manager and
 * TinnitusFittingViewModel. Features must be resolved before controllers, and controllers before
 * RefreshAdjustmentViewModels rebuilds TinnitusFittingViewModel. Memory and side changes re-fetch
 * the controllers and call RefreshEverything, which notifies every binding and the shared
 * TinnitusCuesMediator.
 */
using System;
using InspireStringEnums;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;
using Zenrovio.Inspire.FittingViews.WPF.UpperGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.DataTracking;
using System.Collections;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Globalization;
using Zenrovio.Hia.Audiology.Feature.Tinnitus;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using static Zenrovio.Hia.Audiology.SDKAppSettings;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    // Both Zenrovio.Hia.Audiology and Zenrovio.Shared.Controls.WPF offer ForEach; this one is nearer.
    using static Zenrovio.Hia.Audiology.EnumerableExtensions;

    /// <summary>
    /// MEF exports this view model under its own type, and CreationPolicy.NonShared gives each
    /// importer a fresh instance, so state such as the selection manager and GogsCollapsed belongs
    /// to that one instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TinnitusTablesViewModel : AdjustmentFittingViewModel
    {
        private IMemoryEnvironmentProvider _memoryEnvironmentProvider;
        private INavigationCommands _NavigationCommands;
        //Tinnitus Feature and controllers
        private bool _t2RemoteControlTinnitusMicOff;
        /// <summary>
        /// Only the TinnitusMicrophoneOffT2MemorySpecificWarnings getter sets this flag and the one
        /// above it, as out values. They cache which T2 alerts apply; the warning text and the two
        /// alert properties read them, so they stay as they were until that getter runs again.
        /// </summary>
        private bool _t2OnDemandTinnitusMicOff;

        /// <summary>
        /// Backs CopyTinnitusMemoryPopupIsOpen; ExecuteShowCopyTinnitusSettingsToMemoryPopup sets
        /// it to true only after filling the dropdown and choosing the default indices.
        /// </summary>
        private bool _copyTinnitusMemoryPopupIsOpen;
        private DelegateCommand _showCopyTinnitusSettingsToMemoryPopupCommand;
        private DelegateCommand _copyTinnitusSettingsToMemoryCommand;
        /// <summary>
        /// Set after a copy succeeds on at least one side, and cleared whenever the destination
        /// index changes, so the mark always refers to the latest copy target.
        /// </summary>
        private bool _showCopyTinnitusSuccessCheckmark;

        /// <summary>
        /// Created by StartTinnitusFittingWizardCommand on its first read and reused afterwards.
        /// </summary>
        private DelegateCommand _startTinnitusFittingWizardCommand;

        /// <summary>
        /// Holds one entry per gog, where true means that gog is collapsed. SetupSelectionManager
        /// creates it once and keeps it across activations, so expand and collapse choices survive
        /// leaving the view and coming back. AllGroupsCollapsed, ExpandChannelGroup and
        /// ExpandCollapseAllCommand read it and need it to exist.
        /// </summary>
        internal List<bool> GogsCollapsed;

        private TargetTabUserPreferencesFacade _targetUserPrefs = new TargetTabUserPreferencesFacade();

        /// <summary>
        /// These six controllers come from the per-side tinnitus features for the current memory
        /// index, and the Update*Controllers methods fetch them again. A side whose feature is null
        /// keeps whatever controller it held before.
        /// </summary>
        private ITinnitusMemoryController _leftMemoryController;
        private ITinnitusMemoryController _rightMemoryController;
        private ITinnitusFluctuationController _leftFluctuationController;
        private ITinnitusFluctuationController _rightFluctuationController;
        private ITinnitusStimulusShapeController _leftStimulusShapeController;
        private ITinnitusStimulusShapeController _rightStimulusShapeController;
        /// <summary>
        /// UpdateTinnitusFeatures assigns this only for an instrument that reports
        /// SupportsTinnitusFeature; otherwise the field keeps its earlier value, which is null at
        /// construction.
        /// </summary>
        private ITinnitusFeature _leftTinnitusFeature;
        private ITinnitusFeature _rightTinnitusFeature;
        /// <summary>
        /// RefreshAdjustmentViewModels rebuilds this while the view is active, and SetInactive
        /// disposes and clears it. Many members check it for null first; RefreshEverything and the
        /// stimulus-enabled setters expect it to be set.
        /// </summary>
        private TinnitusFittingViewModel _tinnitusFittingViewModel;
        private UpDownBinauralAdjustmentViewModel _upDownBinauralVM;
        /// <summary>
        /// These are zero-based memory indices for the copy popup. Both stay -1 until the popup
        /// first opens, and CopyTinnitusFromSelectedMemoryIndexUserText adds one for display.
        /// </summary>
        private int _copyTinnitusFromSelectedMemoryIndex = -1;
        private int _copyTinnitusToSelectedMemoryIndex = -1;
        private DelegateCommand _navigateToUserControlsCommand;
        private DelegateCommand _navigateToFittingSummaryCommand;
        /// <summary>
        /// Holds the up/down adjustment that GetUpDownAdjustment built last for each side. Each one
        /// is disposed when GetUpDownAdjustment replaces it and when RefreshAdjustmentViewModels
        /// starts, so this pair holds at most one live instance per side.
        /// </summary>
        private TableMultiUpDownAdjustment _mostRecentUpDownAdjustment_Left;
        private TableMultiUpDownAdjustment _mostRecentUpDownAdjustment_Right;

        /// <summary>
        /// SetActive sets its IsCollapsible to true and SetInactive sets it back to false.
        /// </summary>
        public ILeftPaneController LeftPaneController { get; private set; }

        [ImportingConstructor]
        public TinnitusTablesViewModel(IFittingViewModelContext context,
            ICurrentMemoryIndexProvider currentMemoryIndexProvider,
            IMemoryEnvironmentProvider memoryEnvironmentProvider,
            ILeftPaneController leftPaneController,
            Zenrovio.Inspire.Controls.General.WPF.INavigationCommands navigationCommands) : base(context)
        {
            _memoryEnvironmentProvider = memoryEnvironmentProvider;
            CurrentMemoryIndexProvider = currentMemoryIndexProvider;
            LeftPaneController = leftPaneController;

            // Features must be resolved first, because the three controller updates below read
            // _leftTinnitusFeature and _rightTinnitusFeature and skip a side whose feature is
            // still null.
            UpdateTinnitusFeatures();
            UpdateMemoryControllers();
            UpdateFluctuationControllers();
            UpdateStimulusShapeControllers();

            // The property is get-only, so this one collection serves the view model's whole
            // lifetime. PopulateCopyTinnitusSettingsToMemoryDropdowns clears and refills it in
            // place, so existing bindings keep working.
            CopyTinnitusMemorySelectionDataSource = new ObservableCollection<string>();
            // The copy command is enabled only when the source and destination indices differ.
            // Both index setters call FireCanExecuteChanged so the command's state follows the
            // dropdowns.
            _copyTinnitusSettingsToMemoryCommand = new DelegateCommand(ExecuteCopyTinnitusSettingsToMemoryCommand, CanExecuteCopyTinnitusSettingsToMemory);
            _showCopyTinnitusSettingsToMemoryPopupCommand = new DelegateCommand(ExecuteShowCopyTinnitusSettingsToMemoryPopup, CanExecuteShowCopyTinnitusSettingsToMemoryPopup);
            _navigateToUserControlsCommand = new DelegateCommand(ExecuteNavigateToUserControlsCommand);
            _navigateToFittingSummaryCommand = new DelegateCommand(ExecuteNavigateToFittingSummaryCommand);
            _NavigationCommands = navigationCommands;
        }

        /// <summary>
        /// MEF fills this by property injection after construction, so the constructor cannot use
        /// it. Only the stimulus-enabled and stimulus-shape setters use it, to ask before turning
        /// on a stimulus while auto sleep is enabled.
        /// </summary>
        [Import]
        private IPromptForAutoSleepTinnitusConflict PromptForAutoSleepTinnitusConflict
        {
            get;
            set;
        }

        /// <summary>
        /// Activation ties this instance to the current instruments. It builds the selection
        /// manager and subscribes to memory, memory-controller, band-controller, side and selection
        /// events. It then runs the memory-change and controller-change handlers once by hand, so
        /// everything reflects the model without waiting for an event. SetInactive removes the same
        /// subscriptions.
        /// </summary>
        protected override void SetActive()
        {
            // Runs before base.SetActive so that TinnitusSelectionManager is already in place if
            // the base activation reaches RefreshAdjustmentViewModels, which hands it to
            // TinnitusFittingViewModel and TableMultiUpDownAdjustment.
            SetupSelectionManager();

            // re-run on active, since model data may have changed slightly.
            base.SetActive();

            // Resolves the features again after the base activation; the subscription loop below
            // reads them through GetTinnitusFeature.
            UpdateTinnitusFeatures();
            // Listen for change of memory to fire updates for matching and stimulus levels?
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            // For each single side whose instrument supports tinnitus, every memory gets a
            // MemoryEnvironmentChanged handler and a handler on that memory's tinnitus memory
            // controller. Every band of every memory also gets a band-controller handler.
            // SetInactive walks the same loops with -= so additions and removals pair up.
            foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                FittingInstrument fi = this.GetInstrument(side);
                if (fi != null && fi.Instrument != null && fi.Instrument.SupportsTinnitusFeature())
                {
                    // Listen for memory environment changes to enable/disable adjustment (18692).
                    fi.Instrument.GetAllMemories().ForEach(mem => mem.MemoryEnvironmentChanged += mem_MemoryEnvironmentChanged);
                    // Listen for tinnitus memory feature change events.
                    fi.Instrument.GetAllMemories().ForEach(mem => this.GetTinnitusFeature(side).GetMemoryController(mem.MemoryIndex).PropertyChanged += MemoryController_PropertyChanged);

                    // The side decides which handler the band controllers get, so each handler
                    // already knows which table to update without inspecting the sender. For a
                    // single side from the iterator, at most one of the two branches applies.
                    for (int i = 0; i < this.GetTinnitusFeature(side).BandCount; i++)
                    {
                        // Listen for tinnitus level feature change events.
                        if (side.IsSideIncluded(Side.Left))
                        {
                            fi.Instrument.GetAllMemories().ForEach(mem => this.GetTinnitusFeature(side).GetBandController(mem.MemoryIndex, i).PropertyChanged += BandControllerLeft_PropertyChanged);
                        }
                        if (side.IsSideIncluded(Side.Right))
                        {
                            fi.Instrument.GetAllMemories().ForEach(mem => this.GetTinnitusFeature(side).GetBandController(mem.MemoryIndex, i).PropertyChanged += BandControllerRight_PropertyChanged);
                        }
                    }
                }
            }
            // This second pass hooks EnabledChanged on every memory of each present instrument,
            // whether or not it supports tinnitus, so OnMemoryEnabledChanged can refresh the
            // tables' enabled flags.
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(side);
                if (fi.Instrument != null)
                {
                    fi.Instrument.GetAllMemories().ForEach(mem => mem.EnabledChanged += OnMemoryEnabledChanged);
                }
            }
            ViewModelContext.CurrentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;

            if (TinnitusSelectionManager != null)
            {
                TinnitusSelectionManager.SelectedChanged += TinnitusSelectionManager_SelectedChanged;
                // When the two sides are binaurally incompatible, activation starts with no cells
                // selected.
                if (this.ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible)
                    TinnitusSelectionManager.DeselectAllCells();
            }
            LeftPaneController.IsCollapsible = true;
            // Trigger some updates for just-changed memories, sides, etc.
            CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(this, null);
            // Called by hand with null arguments, which MemoryController_PropertyChanged ignores.
            // It ends in RefreshAdjustmentViewModels, and because IsActive is now true,
            // TinnitusFittingViewModel gets rebuilt.
            MemoryController_PropertyChanged(this, null);
            // Runs after RefreshAdjustmentViewModels has replaced UpDownBinauralVM, so the
            // DisabledExternally flags land on the current increment and decrement commands.
            UpdateAdjustmentEnabledBasedOnMemory();
            // The show-copy command's CanExecute reads the memory controllers, so it is queried
            // again now that they have been fetched.
            _showCopyTinnitusSettingsToMemoryPopupCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// Reverses SetActive. It drops every handler SetActive added, disposes and clears the
        /// selection manager and TinnitusFittingViewModel, and clears the shared mediator's
        /// selections. base.SetInactive runs last, after this view's own state is released.
        /// </summary>
        protected override void SetInactive()
        {
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            if (TinnitusSelectionManager != null)
            {
                // After this, TinnitusSelectionManager stays null until the next
                // SetupSelectionManager. Members such as updownTooltipProvider and
                // GetGogIndexFromChannelIndex read it directly, so they assume an active view.
                TinnitusSelectionManager.Dispose();
                TinnitusSelectionManager.SelectedChanged -= TinnitusSelectionManager_SelectedChanged;
                TinnitusSelectionManager = null;
            }
            // Removes the handler SetupSelectionManager added to the singleton mediator. The
            // singleton outlives this view, and while subscribed it would keep calling this
            // instance and keep it reachable.
            TinnitusCuesMediator.Instance.SelectedIndexesChanged -= TinnitusCuesSelectedIndexesChanged;
            ViewModelContext.CurrentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(side);
                if (fi.Instrument != null)
                {
                    fi.Instrument.GetAllMemories().ForEach(mem => mem.EnabledChanged -= OnMemoryEnabledChanged);
                }
            }
            foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                FittingInstrument fi = this.GetInstrument(side);
                if (fi != null && fi.Instrument != null && fi.Instrument.SupportsTinnitusFeature())
                {
                    // Stop listening for memory environment changes.
                    fi.Instrument.GetAllMemories().ForEach(mem => mem.MemoryEnvironmentChanged -= mem_MemoryEnvironmentChanged);
                    // Stop listening for tinnitus memory feature change events.
                    fi.Instrument.GetAllMemories().ForEach(mem => this.GetTinnitusFeature(side).GetMemoryController(mem.MemoryIndex).PropertyChanged -= MemoryController_PropertyChanged);

                    for (int i = 0; i < this.GetTinnitusFeature(side).BandCount; i++)
                    {
                        // Stop listening for tinnitus level feature change events.
                        if (side.IsSideIncluded(Side.Left))
                        {
                            fi.Instrument.GetAllMemories().ForEach(mem => this.GetTinnitusFeature(side).GetBandController(mem.MemoryIndex, i).PropertyChanged -= BandControllerLeft_PropertyChanged);
                        }
                        if (side.IsSideIncluded(Side.Right))
                        {
                            fi.Instrument.GetAllMemories().ForEach(mem => this.GetTinnitusFeature(side).GetBandController(mem.MemoryIndex, i).PropertyChanged -= BandControllerRight_PropertyChanged);
                        }
                    }
                }
            }
            // Clears the selections held by the shared singleton mediator, which outlives this
            // view.
            TinnitusCuesMediator.Instance.ClearSelections();

            if (TinnitusFittingViewModel != null)
            {
                TinnitusFittingViewModel.Dispose();
                TinnitusFittingViewModel = null;
            }
            LeftPaneController.IsCollapsible = false;
            base.SetInactive();
        }

        /// <summary>
        /// Rebuilds the per-side adjustment objects. It disposes the last up/down adjustments, has
        /// the base helper rebuild UpDownBinauralVM, and fetches the controllers again for the
        /// current memory. Only while active, it then replaces TinnitusFittingViewModel with one
        /// built from the new UpDownBinauralVM and the selection manager.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            if (_mostRecentUpDownAdjustment_Left != null)
            {
                _mostRecentUpDownAdjustment_Left.Dispose();
                _mostRecentUpDownAdjustment_Left = null;
            }
            if (_mostRecentUpDownAdjustment_Right != null)
            {
                _mostRecentUpDownAdjustment_Right.Dispose();
                _mostRecentUpDownAdjustment_Right = null;
            }
            // GetUpDownAdjustment is passed as the factory and updownTooltipProvider as the
            // tooltip source. Any adjustment the factory creates is recorded in
            // _mostRecentUpDownAdjustment_Left or _Right, ready to be disposed on the next
            // refresh.
            UpDownBinauralVM = RefreshAdjustmentViewModel(UpDownBinauralVM, GetUpDownAdjustment, updownTooltipProvider, true);

            // Controllers are refreshed before the new TinnitusFittingViewModel is built, because
            // its enabled flags come from LeftStimulusEnabled and RightStimulusEnabled, which read
            // the memory controllers.
            UpdateMemoryControllers();
            UpdateFluctuationControllers();
            UpdateStimulusShapeControllers();

            // The old view model is disposed even when the view is inactive, so no
            // TinnitusFittingViewModel survives a refresh after deactivation.
            if (TinnitusFittingViewModel != null)
            {
                TinnitusFittingViewModel.Dispose();
                TinnitusFittingViewModel = null;
            }
            if (IsActive)
            {
                UpdateTinnitusFeatures();
                // Built in a local variable and fully set up before assignment: tables filled,
                // enabled flags set and collapse state applied. The PropertyChanged raised by the
                // setter therefore exposes a ready object to bindings.
                var tinnitusFittingViewModel = new TinnitusFittingViewModel(this, UpDownBinauralVM, TinnitusSelectionManager);
                // Fills only the sides that the new view model itself reports as both supported
                // and compatible with the current side.
                tinnitusFittingViewModel.UpdateTablesWithModelData(tinnitusFittingViewModel.GetSupportedAndCompatibleSideFromCurrentSide());
                tinnitusFittingViewModel.RightSideIsEnabled = RightStimulusEnabled;
                tinnitusFittingViewModel.LeftSideIsEnabled = LeftStimulusEnabled;

                tinnitusFittingViewModel.UpdateChannelGroupsCollapsedState();
                TinnitusFittingViewModel = tinnitusFittingViewModel;
                // Runs after the assignment, once the new object is the current
                // TinnitusFittingViewModel.
                TinnitusFittingViewModel.RecalcSelectedCellsForUpDownButton();
            }
        }

        /// <summary>
        /// Decided by the firmware of the instrument that GetACurrentFittingInstrument returns:
        /// STAR1 or Faraday give true, and any other value gives false. The chain is read directly,
        /// so a current fitting instrument with a loaded Instrument must be present.
        /// </summary>
        internal bool IsPreKievInstrument()
        {
            var firmWare = GetACurrentFittingInstrument().Instrument.Definition.AudiologyInstrumentConfig.Firmware;
            bool isPreKiev = firmWare == Firmware.STAR1 || firmWare == Firmware.Faraday;
            return isPreKiev;
        }

        #region Tinnitus Feature Changes

        /// <summary>
        /// True when at least one side has a memory controller whose StimulusAvailable is set; a
        /// missing controller counts as unavailable.
        /// </summary>
        public bool StimulusAvailableOnEitherSide
        {
            get
            {
                return (LeftMemoryController != null && LeftMemoryController.StimulusAvailable) ||
                       (RightMemoryController != null && RightMemoryController.StimulusAvailable);
            }
        }

        public bool LeftStimulusAvailable
        {
            get { return LeftMemoryController != null && LeftMemoryController.StimulusAvailable; }
        }

        public bool RightStimulusAvailable
        {
            get { return RightMemoryController != null && RightMemoryController.StimulusAvailable; }
        }

        /// <summary>
        /// Callers here pass single sides from the side iterators. Any side for which
        /// IsSideIncluded(Side.Left) holds gets the left feature, and every other side gets the
        /// right one. Either result can be null when that side lacks tinnitus support.
        /// </summary>
        public ITinnitusFeature GetTinnitusFeature(Side side)
        {
            return side.IsSideIncluded(Side.Left) ? _leftTinnitusFeature : _rightTinnitusFeature;
        }

        /// <summary>
        /// Only assigns. A side whose instrument is missing or lacks support keeps its earlier
        /// feature rather than being reset to null.
        /// </summary>
        private void UpdateTinnitusFeatures()
        {
            FittingInstrument fiLeft = GetInstrument(Side.Left);
            FittingInstrument fiRight = GetInstrument(Side.Right);

            if (fiLeft != null && fiLeft.Instrument != null && fiLeft.Instrument.SupportsTinnitusFeature() == true)
            {
                _leftTinnitusFeature = fiLeft.Instrument.GetFeature<ITinnitusFeature>();
            }
            if (fiRight != null && fiRight.Instrument != null && fiRight.Instrument.SupportsTinnitusFeature() == true)
            {
                _rightTinnitusFeature = fiRight.Instrument.GetFeature<ITinnitusFeature>();
            }
        }

        /// <summary>
        /// Returns the index inside of the channels list that this frequency is, else -1 if it is not found.
        /// </summary>
        private int GetBarIndexFromFrequency(int freq, Side side)
        {
            if (TinnitusFittingViewModel == null) // nothing to do since it's not hooked up to graph yet.
                return -1;
            // Returns a position in this side's channel list, matched on exact frequency. For
            // example, channels at 500, 1000 and 2000 with freq 1000 give 1, while 1500 matches
            // nothing and gives -1.
            List<Channel> channels = side.IsSideIncluded(Side.Left) ? TinnitusFittingViewModel.LeftChannels : TinnitusFittingViewModel.RightChannels;

            if (channels != null)
            {
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i].Frequency == freq)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The three Update*Controllers methods read CurrentMemoryIndexProvider.CurrentMemoryIndex,
        /// so they must run after a memory change and after the features are resolved. They write
        /// backing fields directly and raise no PropertyChanged; RefreshElementsForMemoryChange
        /// follows them with RefreshEverything, which announces all properties.
        /// </summary>
        private void UpdateMemoryControllers()
        {
            if (_leftTinnitusFeature != null)
            {
                _leftMemoryController = _leftTinnitusFeature.GetMemoryController(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
            if (_rightTinnitusFeature != null)
            {
                _rightMemoryController = _rightTinnitusFeature.GetMemoryController(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
        }

        private void UpdateFluctuationControllers()
        {
            if (_leftTinnitusFeature != null)
            {
                _leftFluctuationController = _leftTinnitusFeature.GetFluctuationController(CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
            if (_rightTinnitusFeature != null)
            {
                _rightFluctuationController = _rightTinnitusFeature.GetFluctuationController(CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
        }

        private void UpdateStimulusShapeControllers()
        {
            if (_leftTinnitusFeature != null)
            {
                _leftStimulusShapeController = _leftTinnitusFeature.GetStimulusShapeController(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
            if (_rightTinnitusFeature != null)
            {
                _rightStimulusShapeController = _rightTinnitusFeature.GetStimulusShapeController(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
        }

        /// <summary>
        /// Reads the current memory of the current fitting instrument; a null anywhere along that
        /// chain gives false.
        /// </summary>
        public bool IsCustomMemorySelected
        {
            get { return GetACurrentFittingInstrument()?.CurrentMemory?.IsCustomMemory ?? false; }
        }


        /// <summary>
        /// The setter wraps the change in one undo transaction and shows a wait cursor. In binaural
        /// mode it copies the value to the right controller and widens the undo sides to Binaural
        /// only when that controller exists, so the transaction names exactly the sides that
        /// changed. The finally block ends the transaction and restores the cursor even when a
        /// controller throws.
        /// </summary>
        public bool LeftMicrophoneMuted
        {
            get
            {
                return LeftMemoryController != null && LeftMemoryController.MicrophoneMuteEnabled;
            }
            set
            {
                if (LeftMemoryController != null)
                {
                    Side sides = Side.Left;
                    // The undo label follows the new value: the enable text for true, the disable
                    // text for false.
                    string undoReason = value ? UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Enable_Tinnitus_Mic_Mute_Text) : UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Disable_Tinnitus_Mic_Mute_Text);
                    try
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);
                        ApplicationCursorManager.SetCursor(CursorType.Wait);

                        LeftMemoryController.MicrophoneMuteEnabled = value;
                        if (CurrentSide == Side.Binaural)
                        {
                            if (RightMemoryController != null)
                            {
                                sides = Side.Binaural;
                                RightMemoryController.MicrophoneMuteEnabled = value;
                                RaisePropertyChanged(() => RightMicrophoneMuted);
                            }
                        }
                    }
                    finally
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, undoReason);
                        ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    }
                }
            }
        }

        /// <summary>
        /// Same as LeftMicrophoneMuted with left and right swapped.
        /// </summary>
        public bool RightMicrophoneMuted
        {
            get
            {
                return RightMemoryController != null && RightMemoryController.MicrophoneMuteEnabled;
            }
            set
            {
                if (RightMemoryController != null)
                {
                    Side sides = Side.Right;
                    string undoReason = value ? UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Enable_Tinnitus_Mic_Mute_Text) : UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Disable_Tinnitus_Mic_Mute_Text);
                    try
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);
                        ApplicationCursorManager.SetCursor(CursorType.Wait);

                        RightMemoryController.MicrophoneMuteEnabled = value;
                        if (CurrentSide == Side.Binaural)
                        {
                            if (LeftMemoryController != null)
                            {
                                sides = Side.Binaural;
                                LeftMemoryController.MicrophoneMuteEnabled = value;
                                RaisePropertyChanged(() => LeftMicrophoneMuted);
                            }
                        }
                    }
                    finally
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, undoReason);
                        ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    }
                }
            }
        }

        /// <summary>
        /// Asks InstrumentAlertWatch about the left instrument. GetInstrument(Side.Left) is
        /// dereferenced directly, so a left fitting instrument must exist; the other three T2
        /// properties follow the same pattern.
        /// </summary>
        public bool LeftT2RemoteControlEnabled
        {
            get
            {
                var leftInstrument = GetInstrument(Side.Left).Instrument;
                return InstrumentAlertWatch.IsT2RemoteControlEnabled(leftInstrument);
            }
        }

        public bool RightT2RemoteControlEnabled
        {
            get
            {
                var rightInstrument = GetInstrument(Side.Right).Instrument;
                return InstrumentAlertWatch.IsT2RemoteControlEnabled(rightInstrument);
            }
        }

        /// <summary>
        /// Same as LeftT2RemoteControlEnabled, but asks about the T2 on-demand setting.
        /// </summary>
        public bool LeftT2OnDemandEnabled
        {
            get
            {
                var leftInstrument = GetInstrument(Side.Left).Instrument;
                return InstrumentAlertWatch.IsT2OnDemandEnabled(leftInstrument);
            }
        }

        public bool RightT2OnDemandEnabled
        {
            get
            {
                var rightInstrument = GetInstrument(Side.Right).Instrument;
                return InstrumentAlertWatch.IsT2OnDemandEnabled(rightInstrument);
            }
        }

        /// <summary>
        /// Chooses the text from the two cached flags. Both set gives the _All warning, remote
        /// control alone gives the plain one, and otherwise (on demand alone, or neither) the
        /// _Alert text. The flags change only when TinnitusMicrophoneOffT2MemorySpecificWarnings is
        /// read.
        /// </summary>
        public string TinnitusMicrophoneOffT2Warning
        {
            get
            {
                if (_t2RemoteControlTinnitusMicOff && _t2OnDemandTinnitusMicOff)
                    return UITranslator.GetString(InspireStringKeys.Tinnitus_MicrophoneOff_TinnitusStimulusIsOn_Warning_ControlsAreDisabled_All);
                else if (_t2RemoteControlTinnitusMicOff)
                    return UITranslator.GetString(InspireStringKeys.Tinnitus_MicrophoneOff_TinnitusStimulusIsOn_Warning_ControlsAreDisabled);
                else
                    return UITranslator.GetString(InspireStringKeys.Tinnitus_MicrophoneOff_TinnitusStimulusIsOn_Warning_ControlsAreDisabled_Alert);
            }
        }


        /// <summary>
        /// Returns the cached flag without computing it again.
        /// </summary>
        public bool TinnitusMicrophoneOffHasRemoteControlAlert
        {
            get
            {
                return _t2RemoteControlTinnitusMicOff;
            }
        }

        public bool TinnitusMicrophoneOffHasOnDemandAlert
        {
            get
            {
                return _t2OnDemandTinnitusMicOff;
            }
        }

        /// <summary>
        /// Reading this computes the T2 microphone-off information for both instruments, with the
        /// coil excluded, and stores the remote-control and on-demand flags through out parameters.
        /// It then raises change notifications for the three properties built on those flags, so
        /// bindings read them again after this getter runs.
        /// </summary>
        public List<Tuple<Side, string>> TinnitusMicrophoneOffT2MemorySpecificWarnings
        {
            get
            {
                bool isTelephone, isStreaming;
                var instLeft = GetInstrument(Side.Left).Instrument;
                var instRight = GetInstrument(Side.Right).Instrument;
                var linq = InstrumentAlertWatch.GetMicrophoneOffT2Info(instLeft, instRight, out _t2RemoteControlTinnitusMicOff, out _t2OnDemandTinnitusMicOff, out isTelephone, out isStreaming, includeCoil: false);
                RaisePropertyChanged(() => TinnitusMicrophoneOffT2Warning);
                RaisePropertyChanged(() => TinnitusMicrophoneOffHasRemoteControlAlert);
                RaisePropertyChanged(() => TinnitusMicrophoneOffHasOnDemandAlert);

                return linq;
            }
        }


        /// <summary>
        /// Works like the microphone setters, except that enabling first goes through the
        /// auto-sleep prompt. If auto sleep is on and the prompt is declined, both controllers stay
        /// unchanged, yet the undo transaction still begins and ends. When the change goes ahead,
        /// TinnitusFittingViewModel.LeftSideIsEnabled is updated too, so that view model must
        /// exist.
        /// </summary>
        public bool LeftStimulusEnabled
        {
            get
            {
                return LeftMemoryController != null && LeftMemoryController.StimulusEnabled;
            }
            set
            {
                if (LeftMemoryController != null)
                {
                    Side sides = Side.Left;
                    string undoReason = value ? UITranslator.GetString(InspireStringKeys.Tinnitus_Target_Match1_Heading) : UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Disable_Tinnitus_Stimulus_Text);
                    try
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);
                        ApplicationCursorManager.SetCursor(CursorType.Wait);

                        bool enableAllowed = true;
                        // The prompt appears only when turning the stimulus on; turning it off
                        // never asks.
                        if (value && PromptForAutoSleepTinnitusConflict.IsAutoSleepEnabled())
                        {
                            enableAllowed = PromptForAutoSleepTinnitusConflict.ShowPromptToAcceptTinnitusEnable();
                        }
                        if (enableAllowed)
                        {
                            LeftMemoryController.StimulusEnabled = value;
                            TinnitusFittingViewModel.LeftSideIsEnabled = value;
                            // The right side is written only in binaural mode and only when its
                            // controller exists, which is also the only case where the undo sides
                            // widen to Binaural.
                            if (CurrentSide == Side.Binaural)
                            {
                                if (RightMemoryController != null)
                                {
                                    sides = Side.Binaural;
                                    RightMemoryController.StimulusEnabled = value;
                                }
                            }
                        }
                    }
                    finally
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, undoReason);
                        ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    }
                }
            }
        }

        /// <summary>
        /// Same as LeftStimulusEnabled with left and right swapped, including the auto-sleep
        /// prompt.
        /// </summary>
        public bool RightStimulusEnabled
        {
            get
            {
                return RightMemoryController != null && RightMemoryController.StimulusEnabled;
            }
            set
            {
                if (RightMemoryController != null)
                {
                    Side sides = Side.Right;
                    string undoReason = value ? UITranslator.GetString(InspireStringKeys.Tinnitus_Target_Match1_Heading) : UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Disable_Tinnitus_Stimulus_Text);
                    try
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);
                        ApplicationCursorManager.SetCursor(CursorType.Wait);

                        bool enableAllowed = true;
                        if (value && PromptForAutoSleepTinnitusConflict.IsAutoSleepEnabled())
                        {
                            enableAllowed = PromptForAutoSleepTinnitusConflict.ShowPromptToAcceptTinnitusEnable();
                        }
                        if (enableAllowed)
                        {
                            RightMemoryController.StimulusEnabled = value;
                            TinnitusFittingViewModel.RightSideIsEnabled = value;
                            if (CurrentSide == Side.Binaural)
                            {
                                if (LeftMemoryController != null)
                                {
                                    sides = Side.Binaural;
                                    LeftMemoryController.StimulusEnabled = value;
                                }
                            }
                        }
                    }
                    finally
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, undoReason);
                        ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    }
                }
            }
        }

        /// <summary>
        /// Null when the left fluctuation controller is missing, unlike the stimulus-shape options,
        /// which fall back to an empty sequence.
        /// </summary>
        public IEnumerable<AudiologyAdjustmentOption> LeftFluctuationOptions
        {
            get { return LeftFluctuationController?.FluctuationOptions; }
        }
        public IEnumerable<AudiologyAdjustmentOption> RightFluctuationOptions
        {
            get { return RightFluctuationController?.FluctuationOptions; }
        }
        /// <summary>
        /// With no controller, the getter returns the default option value and the setter does
        /// nothing.
        /// </summary>
        public AudiologyAdjustmentOption LeftSelectedFluctuationOption
        {
            get
            {
                if (LeftFluctuationController != null)
                {
                    return LeftFluctuationController.SelectedFluctuationOption;
                }

                return default(AudiologyAdjustmentOption);
            }

            // In binaural mode the same option goes to the right side only when
            // RightStimulusEnabled is true, and only then do the undo sides become Binaural.
            set
            {
                if (LeftFluctuationController != null)
                {
                    Side sides = Side.Left;
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);

                    LeftFluctuationController.SelectedFluctuationOption = value;
                    if (CurrentSide == Side.Binaural)
                    {
                        if (RightStimulusEnabled)
                        {
                            sides = Side.Binaural;
                            RightFluctuationController.SelectedFluctuationOption = value;
                            RaisePropertyChanged(() => RightSelectedFluctuationOption);
                        }
                    }
                    // The transaction ends with the fluctuation label whether or not the other
                    // side changed.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Change_Tinnitus_Fluctuation_Text));
                }
            }
        }

        /// <summary>
        /// Same as LeftSelectedFluctuationOption with left and right swapped, gated on
        /// LeftStimulusEnabled.
        /// </summary>
        public AudiologyAdjustmentOption RightSelectedFluctuationOption
        {
            get
            {
                if (RightFluctuationController != null)
                {
                    return RightFluctuationController.SelectedFluctuationOption;
                }

                return default(AudiologyAdjustmentOption);
            }

            set
            {
                if (RightFluctuationController != null)
                {
                    Side sides = Side.Right;
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);

                    RightFluctuationController.SelectedFluctuationOption = value;
                    if (CurrentSide == Side.Binaural)
                    {
                        if (LeftStimulusEnabled)
                        {
                            sides = Side.Binaural;
                            LeftFluctuationController.SelectedFluctuationOption = value;
                            RaisePropertyChanged(() => LeftSelectedFluctuationOption);
                        }
                    }
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Change_Tinnitus_Fluctuation_Text));
                }
            }
        }

        /// <summary>
        /// Falls back to an empty sequence so a bound list never receives null.
        /// </summary>
        public IEnumerable<AudiologyAdjustmentOption> LeftStimulusShapeOptions
        {
            get { return LeftStimulusShapeController?.StimulusShapeOptions ?? Enumerable.Empty<AudiologyAdjustmentOption>(); }
        }
        public IEnumerable<AudiologyAdjustmentOption> RightStimulusShapeOptions
        {
            get { return RightStimulusShapeController?.StimulusShapeOptions ?? Enumerable.Empty<AudiologyAdjustmentOption>(); }
        }
        public AudiologyAdjustmentOption LeftSelectedStimulusShapeOption
        {
            get
            {
                if (LeftStimulusShapeController != null)
                {
                    return LeftStimulusShapeController.SelectedStimulusShapeOption;
                }

                return default(AudiologyAdjustmentOption);
            }

            // The new option is applied first, and the auto-sleep prompt may then roll it back.
            // finalNewValue ends up as the option actually kept, and in binaural mode the other
            // side gets that same value, so both ears agree even after a refusal. Data tracking
            // runs only for a kept change.
            set
            {
                if (LeftStimulusShapeController != null)
                {
                    Side sides = Side.Left;
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);

                    // The previous Position is captured before the assignment below; the prompt
                    // check depends on this old value, not on the new one.
                    int selectedPosition = LeftStimulusShapeController.SelectedStimulusShapeOption.Position;
                    AudiologyAdjustmentOption oldStimulusShape = LeftStimulusShapeController.SelectedStimulusShapeOption;
                    // The option's Position is cast straight to TinnitusStimulusShape, so Position
                    // doubles as the enum value.
                    TinnitusStimulusShape newStimulusShape = (TinnitusStimulusShape)value.Position;

                    LeftStimulusShapeController.SelectedStimulusShapeOption = value;
                    bool promptAccept = true;

                    // The prompt appears only when the previous Position is 0, the new shape is
                    // not None and auto sleep is enabled. Every other transition is accepted
                    // without asking.
                    if (selectedPosition == 0 && newStimulusShape != TinnitusStimulusShape.None && PromptForAutoSleepTinnitusConflict.IsAutoSleepEnabled())
                    {
                        promptAccept = PromptForAutoSleepTinnitusConflict.ShowPromptToAcceptTinnitusEnable();
                    }
                    var finalNewValue = value;
                    if (!promptAccept)
                    {
                        LeftStimulusShapeController.SelectedStimulusShapeOption = oldStimulusShape;
                        finalNewValue = oldStimulusShape;
                    }
                    else
                    {
                        DataTrackDefaultLevelsForSelectedShape(GetInstrument(Side.Left).Instrument, newStimulusShape, CurrentMemoryIndexProvider.CurrentMemoryIndex);
                    }

                    // The other side is written only in binaural mode and when
                    // RightStimulusAvailable is true. That side is tracked only if the prompt was
                    // accepted or never shown.
                    if (CurrentSide == Side.Binaural)
                    {
                        if (RightStimulusAvailable)
                        {
                            sides = Side.Binaural;
                            RightStimulusShapeController.SelectedStimulusShapeOption = finalNewValue;
                            RaisePropertyChanged(() => RightSelectedStimulusShapeOption);
                            if (promptAccept)
                            {
                                DataTrackDefaultLevelsForSelectedShape(GetInstrument(Side.Right).Instrument, newStimulusShape, CurrentMemoryIndexProvider.CurrentMemoryIndex);
                            }
                        }
                    }
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, UITranslator.GetString(InspireStringKeys.Undo_String_TinnitusStimulusSelect));
                }
            }
        }

        /// <summary>
        /// Same as LeftSelectedStimulusShapeOption with left and right swapped, gated on
        /// LeftStimulusAvailable.
        /// </summary>
        public AudiologyAdjustmentOption RightSelectedStimulusShapeOption
        {
            get
            {
                if (RightStimulusShapeController != null)
                {
                    return RightStimulusShapeController.SelectedStimulusShapeOption;
                }

                return default(AudiologyAdjustmentOption);
            }

            set
            {
                if (RightStimulusShapeController != null)
                {
                    Side sides = Side.Right;
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sides);

                    int selectedPosition = RightStimulusShapeController.SelectedStimulusShapeOption.Position;
                    AudiologyAdjustmentOption oldStimulusShape = RightStimulusShapeController.SelectedStimulusShapeOption;
                    TinnitusStimulusShape newStimulusShape = (TinnitusStimulusShape)value.Position;

                    RightStimulusShapeController.SelectedStimulusShapeOption = value;
                    bool promptAccept = true;

                    if (selectedPosition == 0 && newStimulusShape != TinnitusStimulusShape.None && PromptForAutoSleepTinnitusConflict.IsAutoSleepEnabled())
                    {
                        promptAccept = PromptForAutoSleepTinnitusConflict.ShowPromptToAcceptTinnitusEnable();
                    }
                    var finalNewValue = value;
                    if (!promptAccept)
                    {
                        RightStimulusShapeController.SelectedStimulusShapeOption = oldStimulusShape;
                        finalNewValue = oldStimulusShape;
                    }
                    else
                    {
                        DataTrackDefaultLevelsForSelectedShape(GetInstrument(Side.Right).Instrument, newStimulusShape, CurrentMemoryIndexProvider.CurrentMemoryIndex);
                    }
                    if (CurrentSide == Side.Binaural)
                    {
                        if (LeftStimulusAvailable)
                        {
                            sides = Side.Binaural;
                            LeftStimulusShapeController.SelectedStimulusShapeOption = finalNewValue;
                            RaisePropertyChanged(() => LeftSelectedStimulusShapeOption);
                            if (promptAccept)
                            {
                                DataTrackDefaultLevelsForSelectedShape(GetInstrument(Side.Left).Instrument, newStimulusShape, CurrentMemoryIndexProvider.CurrentMemoryIndex);
                            }
                        }
                    }
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sides, UITranslator.GetString(InspireStringKeys.Undo_String_TinnitusStimulusSelect));
                }
            }
        }

        /// <summary>
        /// Sends data-tracking events for a shape choice: a labelled shape event and a target-match
        /// event for the instrument's side, plus the current band levels of that memory unless the
        /// shape is None. Any side other than Left is reported as Right.
        /// </summary>
        public static void DataTrackDefaultLevelsForSelectedShape(IAudiologyInstrument ai, TinnitusStimulusShape selectedShape, int memoryIndex)
        {
            if (ai.Side == Side.Left)
            {
                // memoryIndex goes into the label as given, without the +1 that display code
                // elsewhere in this class adds.
                TrackData.TinnitusStimulusShapeSelected("Left Tinnitus Stimulus Shape Selected Memory " + memoryIndex, selectedShape.ToString());
                TrackData.TinnitusTargetMatchCalledLeft(selectedShape.ToString(), memoryIndex);
            }
            else
            {
                TrackData.TinnitusStimulusShapeSelected("Right Tinnitus Stimulus Shape Selected Memory " + memoryIndex, selectedShape.ToString());
                TrackData.TinnitusTargetMatchCalledRight(selectedShape.ToString(), memoryIndex);
            }
            if (selectedShape != TinnitusStimulusShape.None)
            {
                TrackData.TrackCurrentTinnitusLevels(ai.Side == Side.Left ? "Left Tinnitus Target Match - Default Band Levels (in 2cc Coupler dB SPL)" : "Right Tinnitus Target Match - Default Band Levels (in 2cc Coupler dB SPL)",
                     CommonFittingDataFunctions.GetTinnitusBandLevelsForDataTracking(ai, memoryIndex), memoryIndex);
            }
        }

        /// <summary>
        /// Sets DisabledExternally on each side's increment and decrement commands. Both are
        /// disabled when the current memory's environment does not support tinnitus or the side's
        /// memory controller reports no available or no enabled stimulus. A side is skipped,
        /// keeping its old flags, when its fitting instrument, current memory or adjustment is
        /// missing.
        /// </summary>
        private void UpdateAdjustmentEnabledBasedOnMemory()
        {
            if (UpDownBinauralVM != null)
            {
                if (_RightFI != null && _RightFI.CurrentMemory != null && UpDownBinauralVM.RightAdjustment != null)
                {
                    // For example, a memory whose environment is outside the five that
                    // IsTinnitusSupportedInMemory accepts disables both buttons even when the
                    // stimulus is enabled. BasicCommand is cast with 'as' and used at once, so it
                    // has to be a CompositeCommand.
                    if (!IsTinnitusSupportedInMemory(_RightFI.CurrentMemory.MemoryEnvironment) || !_rightMemoryController.StimulusAvailable || !_rightMemoryController.StimulusEnabled)
                    {
                        ((UpDownBinauralVM.RightAdjustment.DecrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = true;
                        ((UpDownBinauralVM.RightAdjustment.IncrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = true;
                    }
                    else
                    {
                        ((UpDownBinauralVM.RightAdjustment.DecrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = false;
                        ((UpDownBinauralVM.RightAdjustment.IncrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = false;
                    }
                }
                if (_LeftFI != null && _LeftFI.CurrentMemory != null && UpDownBinauralVM.LeftAdjustment != null)
                {
                    if (!IsTinnitusSupportedInMemory(_LeftFI.CurrentMemory.MemoryEnvironment) || !_leftMemoryController.StimulusAvailable || !_leftMemoryController.StimulusEnabled)
                    {
                        ((UpDownBinauralVM.LeftAdjustment.DecrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = true;
                        ((UpDownBinauralVM.LeftAdjustment.IncrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = true;
                    }
                    else
                    {
                        ((UpDownBinauralVM.LeftAdjustment.DecrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = false;
                        ((UpDownBinauralVM.LeftAdjustment.IncrementCommand.BasicCommand as CompositeCommand)).DisabledExternally = false;
                    }
                }
            }
        }

        /// <summary>
        /// Tinnitus is allowed only in the Quiet, Normal, Noisy, AT2 and AT3 environments; every
        /// other MemoryEnvironment value returns false.
        /// </summary>
        private static bool IsTinnitusSupportedInMemory(MemoryEnvironment memoryEnvironment)
        {
            return (memoryEnvironment == MemoryEnvironment.Quiet ||
                    memoryEnvironment == MemoryEnvironment.Normal ||
                    memoryEnvironment == MemoryEnvironment.Noisy ||
                    memoryEnvironment == MemoryEnvironment.AT2 ||
                    memoryEnvironment == MemoryEnvironment.AT3) ? true : false;
        }
        #endregion

        #region Copy Tinnitus Settings
        /// <summary>
        /// Enables the show-popup button when at least one single side of the current side has its
        /// stimulus enabled and an instrument that supports TinnitusIntensityLevelToPatientMemory.
        /// Each side iterated must have both a memory controller and an instrument.
        /// </summary>
        private bool CanExecuteShowCopyTinnitusSettingsToMemoryPopup(object sender)
        {
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                var stimulusController = (side == Side.Left) ? LeftMemoryController : RightMemoryController;
                FittingInstrument fi = GetInstrument(side);
                if (stimulusController.StimulusEnabled && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusIntensityLevelToPatientMemory))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fills the dropdown before setting the indices, so the bound selections point into the
        /// new entries. The source defaults to the current memory and the destination to index 1.
        /// When the current memory is index 1, source equals destination and the copy command
        /// starts disabled.
        /// </summary>
        private void ExecuteShowCopyTinnitusSettingsToMemoryPopup(object obj)
        {
            TrackData.TrackCopyTinnitusButtonClicked();
            PopulateCopyTinnitusSettingsToMemoryDropdowns();
            CopyTinnitusFromSelectedMemoryIndex = CurrentMemoryIndexProvider.CurrentMemoryIndex;
            CopyTinnitusToSelectedMemoryIndex = 1;
            CopyTinnitusMemoryPopupIsOpen = true;
        }

        /// <summary>
        /// A change is raised only when the value actually differs.
        /// </summary>
        public bool CopyTinnitusMemoryPopupIsOpen
        {
            get
            {
                return _copyTinnitusMemoryPopupIsOpen;
            }
            set
            {
                if (_copyTinnitusMemoryPopupIsOpen != value)
                {
                    SetProperty(ref _copyTinnitusMemoryPopupIsOpen, value, () => CopyTinnitusMemoryPopupIsOpen);
                }
            }
        }

        public ICommand ShowCopyTinnitusSettingsToMemoryPopupCommand
        {
            get
            {
                return _showCopyTinnitusSettingsToMemoryPopupCommand;
            }
        }

        public ICommand CopyTinnitusSettingsToMemoryCommand
        {
            get
            {
                return _copyTinnitusSettingsToMemoryCommand;
            }
        }

        /// <summary>
        /// Holds the display strings "1" to "4", with "*" on the last two when a device lacks the
        /// copy feature. Their positions match the zero-based memory indices the copy code uses.
        /// </summary>
        public ObservableCollection<string> CopyTinnitusMemorySelectionDataSource
        {
            get;
        }

        public bool ShowCopyTinnitusSuccessCheckmark
        {
            get { return _showCopyTinnitusSuccessCheckmark; }
            set
            {
                if (_showCopyTinnitusSuccessCheckmark != value)
                {
                    _showCopyTinnitusSuccessCheckmark = value;
                    this.RaisePropertyChanged(() => ShowCopyTinnitusSuccessCheckmark);
                }
            }
        }

        /// <summary>
        /// Changing the source also raises its display twin and queries the copy command's
        /// CanExecute again.
        /// </summary>
        public int CopyTinnitusFromSelectedMemoryIndex
        {
            get { return _copyTinnitusFromSelectedMemoryIndex; }
            set
            {
                if (_copyTinnitusFromSelectedMemoryIndex != value)
                {
                    _copyTinnitusFromSelectedMemoryIndex = value;
                    RaisePropertyChanged(() => CopyTinnitusFromSelectedMemoryIndex);
                    RaisePropertyChanged(() => CopyTinnitusFromSelectedMemoryIndexUserText);

                    _copyTinnitusSettingsToMemoryCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// One-based number for display: index 0 shows 1 and index 3 shows 4, while the initial -1
        /// shows 0.
        /// </summary>
        public int CopyTinnitusFromSelectedMemoryIndexUserText
        {
            get
            {
                return CopyTinnitusFromSelectedMemoryIndex + 1;
            }
        }

        /// <summary>
        /// Unlike the source setter, this one also hides the success checkmark, since the mark
        /// refers to the previous target.
        /// </summary>
        public int CopyTinnitusToSelectedMemoryIndex
        {
            get { return _copyTinnitusToSelectedMemoryIndex; }
            set
            {
                if (_copyTinnitusToSelectedMemoryIndex != value)
                {
                    _copyTinnitusToSelectedMemoryIndex = value;
                    RaisePropertyChanged(() => CopyTinnitusToSelectedMemoryIndex);

                    _copyTinnitusSettingsToMemoryCommand.FireCanExecuteChanged();
                    ShowCopyTinnitusSuccessCheckmark = false;
                }
            }
        }

        /// <summary>
        /// Looks at every supported side, not just the current one, so the button stays visible
        /// when any fitted instrument supports copying tinnitus levels to patient memories. A null
        /// fitting instrument is skipped, but a present one must have an Instrument.
        /// </summary>
        public bool TinnitusMemoryPopupShowCommandVisible
        {
            get { return SupportedSide.GetSingleSideIterator().Any(x => 
            {
                var fi = GetInstrument(x); 
                return fi != null && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusIntensityLevelToPatientMemory); 
            }); }
        }

        /// <summary>
        /// Checks only the current side: true when any of its single sides has an instrument
        /// without TinnitusIntensityLevelToPatientMemory. This decides the "*" marks in the
        /// dropdown.
        /// </summary>
        public bool UnsupportedCopyTinnitusSettingsDevicePresent
        {
            get { return CurrentSide.GetSingleSideIterator().Any(x => 
                        {
                        var fi = GetInstrument(x); 
                        return fi != null && !fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusIntensityLevelToPatientMemory); 
                        }); }
        }
               
        /// <summary>
        /// The only rule here is that source and destination differ, so copying from 0 to 0 is
        /// refused and from 0 to 2 is allowed. Feature support is settled later by
        /// RemoveSidesToIgnoreForCopyTinnitusSettingsToMemory.
        /// </summary>
        private bool CanExecuteCopyTinnitusSettingsToMemory(object sender)
        {
            return !(CopyTinnitusFromSelectedMemoryIndex == CopyTinnitusToSelectedMemoryIndex);
        }

        private void PopulateCopyTinnitusSettingsToMemoryDropdowns()
        {
            // The "*" goes on entries 3 and 4, which are indices 2 and 3: the same indices that
            // RemoveSidesToIgnoreForCopyTinnitusSettingsToMemory refuses for instruments without
            // the copy feature.
            string postfix = UnsupportedCopyTinnitusSettingsDevicePresent ? "*" : string.Empty;
            CopyTinnitusMemorySelectionDataSource.Clear();
            CopyTinnitusMemorySelectionDataSource.Add("1");
            CopyTinnitusMemorySelectionDataSource.Add("2");
            CopyTinnitusMemorySelectionDataSource.Add("3" + postfix);
            CopyTinnitusMemorySelectionDataSource.Add("4" + postfix);
        }

        /// <summary>
        /// Records a tracking event with one-based memory numbers, trims the current side down to
        /// the sides allowed to take part, and copies on whatever remains.
        /// </summary>
        private void ExecuteCopyTinnitusSettingsToMemoryCommand(object sender)
        {
            int sourceIndex = CopyTinnitusFromSelectedMemoryIndex;
            int destinationIndex = CopyTinnitusToSelectedMemoryIndex;

            TrackData.TrackTinnitusMemoryCopy(sourceIndex + 1, destinationIndex + 1);

            //Check for instances of not being compatible and remove paired devices until we find the offending device
            Side sidesToCopy = RemoveSidesToIgnoreForCopyTinnitusSettingsToMemory(CurrentSide, sourceIndex, destinationIndex);

            CopyTinnitusSettingsOnSideFromMemoryToMemory(sidesToCopy, sourceIndex, destinationIndex);
        }

        /// <summary>
        /// sidesFailed starts as every attempted side and loses each side whose copy reports
        /// success, so it ends up holding exactly the failures. Example: with sidesToCopy Binaural,
        /// left succeeding and right returning false, sidesFailed becomes Right; the checkmark
        /// shows because Right differs from Binaural, and the error names Right. Sides trimmed
        /// beforehand are neither attempted nor reported. When nothing remains, no transaction,
        /// refresh or error happens.
        /// </summary>
        private void CopyTinnitusSettingsOnSideFromMemoryToMemory(Side sidesToCopy, int sourceIndex, int destinationIndex)
        {
            //track sidesFailed for displaying error messages
            Side sidesFailed = sidesToCopy;

            if (sidesToCopy != Side.None)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, sidesToCopy);
                ApplicationCursorManager.SetCursor(CursorType.Wait);
                try
                {
                    foreach (var singleSide in sidesToCopy.GetSingleSideIterator())
                    {
                        // Support is checked again for each side, so an instrument without the
                        // feature counts as failed, as does a side with no tinnitus feature.
                        bool supportsTinnitusMemoryCopy = GetInstrument(singleSide).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusIntensityLevelToPatientMemory);
                        var fi = singleSide == Side.Left ? LeftTinnitusFeature : RightTinnitusFeature;
                        // With &&, the copy is attempted only after both checks pass.
                        if (supportsTinnitusMemoryCopy && fi != null && fi.CopyTinnitusSettingsFromMemoryToMemory(sourceIndex, destinationIndex))
                        {
                            sidesFailed = sidesFailed.RemoveSide(singleSide);
                        }
                    }
                }
                finally
                {
                    // Ends the undo transaction under all attempted sides and restores the cursor,
                    // even when a copy throws.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sidesToCopy, UITranslator.GetString(InspireStringKeys.Undo_Registered_String_Tinnitus_Memory_Copy));
                    ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                }

                if (sidesFailed != sidesToCopy)
                {
                    ShowCopyTinnitusSuccessCheckmark = true;
                }

                // Everything is refreshed because the copy may have changed the memory on screen.
                RefreshEverything();
            }

            //create an error message to show to the user if needed
            if (sidesFailed != Side.None)
            {
                DisplayErrorsForCopyTinnitusSettings(sidesFailed, sidesToCopy);
            }
        }

        /// <summary>
        /// When every attempted side failed, the general no-source message is used. Otherwise the
        /// partial-failure text is formatted with the failed Side value in the current culture. The
        /// box offers OK only and shows a warning icon.
        /// </summary>
        private void DisplayErrorsForCopyTinnitusSettings(Side invalidSides, Side attemptedSides)
        {
            string errorMessage;
            if (attemptedSides == invalidSides)
            {
                errorMessage = UITranslator.GetString(InspireStringKeys.Tinnitus_No_Source_Dialog_Message);
            }
            else
            {
                errorMessage = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Tinnitus_Some_Source_Dialog_Message), invalidSides);
            }
            SimpleCustomWpfMessageBox MsgBox = new SimpleCustomWpfMessageBox(errorMessage, UITranslator.GetString(InspireStringKeys.TinnitusTable_CopyTinnitusSettings_NotSupported_Title),
                System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
            MsgBox.Show();
        }

        /// <summary>
        /// Removes each single side that cannot take part: an instrument without
        /// TinnitusIntensityLevelToPatientMemory whenever either index is 2 or 3, and any
        /// instrument whose CrosBiCrosDeviceType is Incompatible. Example: for Binaural, copying 0
        /// to 3 while the left instrument lacks the feature gives Right. Copying 0 to 1 with the
        /// same instruments keeps both sides unless one is Incompatible.
        /// </summary>
        private Side RemoveSidesToIgnoreForCopyTinnitusSettingsToMemory(Side sidesToCopy, int sourceIndex, int destinationIndex)
        {
            foreach (var singleSide in sidesToCopy.GetSingleSideIterator())
            {
                var fi = GetInstrument(singleSide);
                if (!fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusIntensityLevelToPatientMemory))
                {
                    if ((sourceIndex == 2) || (sourceIndex == 3) ||
                        (destinationIndex == 2) || (destinationIndex == 3))
                    {
                        sidesToCopy = sidesToCopy.RemoveSide(singleSide);
                        // continue skips the CROS check for a side that was just removed.
                        continue;
                    }
                }
                if (fi.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Incompatible)
                {
                    sidesToCopy = sidesToCopy.RemoveSide(singleSide);
                }
            }
            return sidesToCopy;
        }

        /// <summary>
        /// Raises a change for every property, since a null name means all properties under
        /// INotifyPropertyChanged. It then refreshes both tables and queries the target-match and
        /// show-copy commands again. Finally it broadcasts a stimulus update for all supported
        /// sides and a selection change from the Table source. TinnitusFittingViewModel must be
        /// set.
        /// </summary>
        private void RefreshEverything()
        {
            this.OnPropertyChanged(null);
            TinnitusFittingViewModel.UpdateEnabledState();
            TinnitusFittingViewModel.UpdateTablesWithModelData(Side.Binaural);
            TargetMatchTinnitusButtonViewModel.TargetFitTinnitusCommand.FireCanExecuteChanged();
            _showCopyTinnitusSettingsToMemoryPopupCommand.FireCanExecuteChanged();
            // Passes -1 in place of a bar index, for all supported sides at once, whereas the band
            // handlers pass the index of the bar that changed.
            FireTinnitusAdjustmentChanged(SupportedSide, -1);
            // Fired with the Table source, so this view's own TinnitusCuesSelectedIndexesChanged
            // handler ignores it.
            FireTinnitusSelectionChanged();
        }
        #endregion
        #region start wizard button
        public DelegateCommand StartTinnitusFittingWizardCommand
        {
            get
            {
                if (_startTinnitusFittingWizardCommand == null)
                {
                    _startTinnitusFittingWizardCommand = new DelegateCommand(ExecuteStartTinnitusFittingWizard, CanExecuteStartTinnitusFittingWizard);
                }
                return _startTinnitusFittingWizardCommand;
            }
        }

        private bool CanExecuteStartTinnitusFittingWizard(object param)
        {
            bool isSimulated = false;
            bool isPhysical = false;
            // Collects over every supported side whether any instrument is simulated and whether
            // any is physical; a single physical instrument is enough to allow the wizard.
            foreach (Side s in new SideHelper(SupportedSide).SingleSideIterator)
            {
                FittingInstrument fi = GetInstrument(s);
                isSimulated = isSimulated || fi.Source == FittingInstrumentSource.ChosenFromSimulation;
                isPhysical = isPhysical || fi.Source == FittingInstrumentSource.Physical;
            }
            bool showTinnitusWizardInSimulate = SDKAppSettings.GetAppSettingBool("ShowTinnitusWizardInSimulate") ?? false;
            // Physical instruments always allow the wizard. Simulated ones allow it only when the
            // ShowTinnitusWizardInSimulate app setting is true, and a missing setting counts as
            // false.
            return isPhysical || (isSimulated && showTinnitusWizardInSimulate);
        }

        /// <summary>
        /// Records the click for data tracking, then passes param on to the injected navigation
        /// command.
        /// </summary>
        private void ExecuteStartTinnitusFittingWizard(object param)
        {
            TrackData.TrackLaunchTinnitusWizardButtonClicked();
            _NavigationCommands.NavigateToTinnitusFittingWizard.Execute(param);
        }
        #endregion

        #region to see if an instrument supports the wizard or not (for the Start Tinnitus Fitting Wizard button)

        /// <summary>
        /// returns true if any of the fitting instruments support the feature
        /// </summary>
        public bool IsTinnitusWizardSupported
        {
            // Checks only the current side, while IsAudiogramShapedStimulusSupported checks every
            // supported side.
            get
            {
                return CurrentSide.GetSingleSideIterator().Any(x => { FittingInstrument fi = GetInstrument(x); return (null != fi) && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusFittingWizard); });
            }
        }
        #endregion
        /// <summary>
        /// returns true if any of the fitting instruments support the feature
        /// </summary>
        public bool IsAudiogramShapedStimulusSupported
        {
            // This result also picks the heading text that TinnitusStimulusLabel and
            // TinnitusModulationRateLabel return.
            get
            {
                return SupportedSide.GetSingleSideIterator().Any(x => { FittingInstrument fi = GetInstrument(x); return (null != fi) && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AudiogramShapedTinnitusStimulus); });
            }
        }
        /// <summary>
        /// Replaces TinnitusSelectionManager with one built for the current instrument and the
        /// feature's band layout, then hooks the new manager and the shared mediator to this view
        /// model. The left feature is used only when the current side is Left; Right and Binaural
        /// both use the right feature. When that feature is null, the method returns before
        /// building anything, after the old manager has already been unhooked.
        /// </summary>
        private void SetupSelectionManager()
        {
            if (TinnitusSelectionManager != null)
                TinnitusSelectionManager.SelectedChanged -= TinnitusSelectionManager_SelectedChanged;

            var fi = GetACurrentFittingInstrument();
            var feature = CurrentSide == Side.Left ? _leftTinnitusFeature : _rightTinnitusFeature;
            if (feature == null) return;
            var bandCount = feature.BandCount;
            var channelsPerGroup = feature.ChannelsPerGroup;

            // Both the labels and the groups-per-gog list depend on the band count, and both
            // helpers throw for a count they do not list.
            var gogLabels = GetGogLabels(bandCount);
            var groupsPerGog = GetGroupsPerGOG(bandCount);
            TinnitusSelectionManager = new TinnitusSelectionManager(fi, channelsPerGroup, gogLabels, groupsPerGog, TinnitusCuesMediator.Instance);
            // Built only once, with one collapsed flag per entry of the manager's GroupsPerGog;
            // later calls keep the existing list and its flags.
            if (GogsCollapsed == null)
            {
                GogsCollapsed = new List<bool>();
                for (int i = 0; i < TinnitusSelectionManager.GroupsPerGog.Count; i++)
                {
                    GogsCollapsed.Add(true);
                }
            }

            TinnitusSelectionManager.SelectedChanged += TinnitusSelectionManager_SelectedChanged;
            // SetInactive removes this subscription. The manager's own SelectedChanged handler is
            // removed at the top of the next call or in SetInactive.
            TinnitusCuesMediator.Instance.SelectedIndexesChanged += TinnitusCuesSelectedIndexesChanged;
        }


        /// <summary>
        /// Maps a band count to the number of groups in each gog. Counts 4 and 6 give two gogs,
        /// while 8, 10, 12, 13 and 16 give three; any other count throws. Every entry is 1, so each
        /// gog holds exactly one group.
        /// </summary>
        internal static List<int> GetGroupsPerGOG(int qtyChannels)
        {
            switch (qtyChannels)
            {
                case 4:
                    return new List<int> { 1, 1 };
                case 6:
                    return new List<int> { 1, 1 };
                case 8:
                    return new List<int> { 1, 1, 1 };
                case 10:
                    return new List<int> { 1, 1, 1 };
                case 12:
                    return new List<int> { 1, 1, 1 };
                case 13:
                    return new List<int> { 1, 1, 1 };
                case 16:
                    return new List<int> { 1, 1, 1 };
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Returns one label per gog, in the same order as GetGroupsPerGOG: low and high for 4 or 6
        /// bands, and low, mid and high for 8, 10, 12, 13 or 16. Any other count throws. The two
        /// methods must change together so labels and gogs stay paired.
        /// </summary>
        internal static List<string> GetGogLabels(int qtyChannels)
        {
            switch (qtyChannels)
            {
                case 4:
                    return new List<string>() { UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogLowFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogHighFrequenciesText) };
                case 6:
                    return new List<string> { UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogLowFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogHighFrequenciesText) };
                case 8:
                    return new List<string> { UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogLowFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogMidFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogHighFrequenciesText) };
                case 10:
                    return new List<string> { UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogLowFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogMidFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogHighFrequenciesText) };
                case 12:
                    return new List<string> { UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogLowFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogMidFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogHighFrequenciesText) };
                case 13:
                    return new List<string> { UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogLowFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogMidFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogHighFrequenciesText) };
                case 16:
                    return new List<string> { UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogLowFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogMidFrequenciesText), UITranslator.GetString(InspireStringKeys.TinnitusAdjustTableGogHighFrequenciesText) };
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Expands only the gog that holds the channel, and only if that gog is collapsed; an
        /// already expanded gog raises nothing. Without a TinnitusFittingViewModel the flag is
        /// still cleared, but no update or notification follows.
        /// </summary>
        private void ExpandChannelGroup(int idxChannel)
        {
            var gogIndex = GetGogIndexFromChannelIndex(idxChannel);
            if (GogsCollapsed[gogIndex])
            {
                GogsCollapsed[gogIndex] = false;
                if (TinnitusFittingViewModel != null)
                {
                    TinnitusFittingViewModel.UpdateChannelGroupsCollapsedState();
                    RaisePropertyChanged(() => AllGroupsCollapsed);
                }
            }
        }

        /// <summary>
        /// Returns a new command on every read. When all gogs are collapsed it expands them all;
        /// otherwise it collapses them all. Example: [true, false, true] is not all collapsed, so
        /// every flag becomes true.
        /// </summary>
        public DelegateCommand ExpandCollapseAllCommand
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // 'any' holds AllGroupsCollapsed, and each flag is set to its negation.
                    var any = AllGroupsCollapsed;
                    for (int i = 0; i < GogsCollapsed.Count; i++)
                    {
                        GogsCollapsed[i] = !any;
                    }
                    TinnitusFittingViewModel.UpdateChannelGroupsCollapsedState();
                    RaisePropertyChanged(() => AllGroupsCollapsed);
                });
            }
        }

        /// <summary>
        /// All returns true for an empty list, so having no gogs counts as all collapsed.
        /// GogsCollapsed must already exist.
        /// </summary>
        public bool AllGroupsCollapsed
        {
            get
            {
                return GogsCollapsed.All(b => b);
            }
        }

        /// <summary>
        /// In the case where we aren't doing a sends when the collapsed state changes we need
        /// to call this after we have the results.
        /// </summary>
        internal void FireAllGroupsCollapsedEvent()
        {
            RaisePropertyChanged(() => AllGroupsCollapsed);
        }


        /// <summary>
        /// Find the index of the clicked channel, after it adds up the columns per group counts and the group's perGog counts.
        /// </summary>
        private int GetGogIndexFromChannelIndex(int idxChannel)
        {
            // Adds up ColumnsPerGroup until the running total passes idxChannel, which gives the
            // group i holding the channel. It then adds up GroupsPerGog the same way to find the
            // gog that holds group i. Example: ColumnsPerGroup [2, 3, 3] and GroupsPerGog [1, 1,
            // 1] with channel 3 give totals 2 then 5, so group 1; the gog totals are 1 then 2, and
            // 1 < 2 gives gog 1.
            int gCountTotal = 0;
            for (int i = 0; i < TinnitusSelectionManager.ColumnsPerGroup.Count; i++)
            {
                gCountTotal += TinnitusSelectionManager.ColumnsPerGroup[i];
                if (idxChannel < gCountTotal)
                {
                    int chCountTotal = 0;
                    for (int j = 0; j < TinnitusSelectionManager.GroupsPerGog.Count; j++)
                    {
                        // once we arrive at the index where the channel resides, return the index of the gog.
                        chCountTotal += TinnitusSelectionManager.GroupsPerGog[j];
                        if (i < chCountTotal)
                            return j;
                    }
                    break;
                }
            }
            // Reached when the channel index lies past the last group, or when GroupsPerGog does
            // not cover the group found.
            throw new Exception();
        }

        #region Export Imports
        /// <summary>
        /// MEF fills this by property injection. RefreshEverything uses its
        /// TargetFitTinnitusCommand, so it must be set before the first refresh.
        /// </summary>
        [Import]
        public Inspire.FittingViews.WPF.UpperGraphs.BestFitControlViewModel TargetMatchTinnitusButtonViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Injected by MEF; MemoryController_PropertyChanged calls Refresh on it.
        /// </summary>
        [Import]
        public TinnitusSubjectiveSpaceLaunchButtonViewModel SubjectiveSpaceLaunchButtonViewModel
        {
            get;
            private set;
        }
        #endregion

        #region public properties!

        /// <summary>
        /// Each of these six setters raises only its own property name. The Update*Controllers
        /// methods do not go through them, because they write the fields directly.
        /// </summary>
        public ITinnitusMemoryController LeftMemoryController
        {
            get { return _leftMemoryController; }
            set
            {
                _leftMemoryController = value;
                RaisePropertyChanged(() => LeftMemoryController);
            }
        }

        public ITinnitusMemoryController RightMemoryController
        {
            get { return _rightMemoryController; }
            set
            {
                _rightMemoryController = value;
                RaisePropertyChanged(() => RightMemoryController);
            }
        }

        public ITinnitusFluctuationController LeftFluctuationController
        {
            get { return _leftFluctuationController; }
            set
            {
                _leftFluctuationController = value;
                RaisePropertyChanged(() => LeftFluctuationController);
            }
        }

        public ITinnitusFluctuationController RightFluctuationController
        {
            get { return _rightFluctuationController; }
            set
            {
                _rightFluctuationController = value;
                RaisePropertyChanged(() => RightFluctuationController);
            }
        }

        public ITinnitusStimulusShapeController LeftStimulusShapeController
        {
            get { return _leftStimulusShapeController; }
            set
            {
                _leftStimulusShapeController = value;
                RaisePropertyChanged(() => LeftStimulusShapeController);
            }
        }

        public ITinnitusStimulusShapeController RightStimulusShapeController
        {
            get { return _rightStimulusShapeController; }
            set
            {
                _rightStimulusShapeController = value;
                RaisePropertyChanged(() => RightStimulusShapeController);
            }
        }

        /// <summary>
        /// The setter also raises LeftTinnitusMicMuteSupported, which reads this feature.
        /// UpdateTinnitusFeatures writes the field directly and raises neither.
        /// </summary>
        public ITinnitusFeature LeftTinnitusFeature
        {
            get { return _leftTinnitusFeature; }
            set
            {
                _leftTinnitusFeature = value;
                RaisePropertyChanged(() => LeftTinnitusFeature);
                RaisePropertyChanged(() => LeftTinnitusMicMuteSupported);
            }
        }

        public ITinnitusFeature RightTinnitusFeature
        {
            get { return _rightTinnitusFeature; }
            set
            {
                _rightTinnitusFeature = value;
                RaisePropertyChanged(() => RightTinnitusFeature);
                RaisePropertyChanged(() => RightTinnitusMicMuteSupported);
            }
        }

        public bool LeftTinnitusMicMuteSupported
        {
            get { return LeftTinnitusFeature != null && LeftTinnitusFeature.IsTinnitusMicMuteSupported; }
        }

        public bool RightTinnitusMicMuteSupported
        {
            get { return RightTinnitusFeature != null && RightTinnitusFeature.IsTinnitusMicMuteSupported; }
        }

        /// <summary>
        /// Picks the heading according to audiogram-shaped stimulus support across all supported
        /// sides.
        /// </summary>
        public string TinnitusStimulusLabel
        {
            get
            {
                if (!IsAudiogramShapedStimulusSupported)
                {
                    return UITranslator.GetString(InspireStringKeys.Tinnitus_Target_Match1_Heading);
                }
                else
                {
                    return UITranslator.GetString(InspireStringKeys.Tinnitus_Target_MatchNew_Heading);
                }
            }
        }

        public string TinnitusModulationRateLabel
        {
            get
            {
                if (!IsAudiogramShapedStimulusSupported)
                {
                    return UITranslator.GetString(InspireStringKeys.Tinnitus_TargetMatch_Fluctuantion_Heading);
                }
                else
                {
                    return UITranslator.GetString(InspireStringKeys.Tinnitus_TargetMatch_Narrow_Band_Modulation_Heading);
                }
            }
        }

        /// <summary>
        /// A reason for a disabled stimulus, when there is one, replaces the default left-side
        /// tooltip; all four tooltip properties follow this pattern.
        /// </summary>
        public string LeftTinnitusEnabledToolTip
        {
            get
            {
                return GetStimulusDisabledMessage(LeftMemoryController)
                    ?? UITranslator.GetString(InspireStringKeys.Adjust_Tinnitus_Enabled_UpDown_ToolTip_LeftSide);
            }
        }

        public string RightTinnitusEnabledToolTip
        {
            get
            {
                return GetStimulusDisabledMessage(RightMemoryController)
                    ?? UITranslator.GetString(InspireStringKeys.Adjust_Tinnitus_Enabled_UpDown_ToolTip_RightSide);
            }
        }

        public string LeftTinnitusStimulusShapeToolTip
        {
            get
            {
                return GetStimulusDisabledMessage(LeftMemoryController)
                    ?? UITranslator.GetString(InspireStringKeys.TinnitusTable_TargetMatch_StimulusShape_LeftSide_ToolTip);
            }
        }

        public string RightTinnitusStimulusShapeToolTip
        {
            get
            {
                return GetStimulusDisabledMessage(RightMemoryController)
                    ?? UITranslator.GetString(InspireStringKeys.TinnitusTable_TargetMatch_StimulusShape_RightSide_ToolTip);
            }
        }

        /// <summary>
        /// Returns null when there is no controller or the stimulus is enabled, so callers fall
        /// back to their default tooltip. Otherwise it tries the reasons in a fixed order, and the
        /// first match wins: disabled environment, telephone offset, telephone or receive-streaming
        /// offset, then stream boost. A disabled stimulus with none of these flags also returns
        /// null.
        /// </summary>
        private string GetStimulusDisabledMessage(ITinnitusMemoryController memoryController)
        {
            if (memoryController == null || memoryController.StimulusEnabled)
            {
                return null;
            }
            else if (memoryController.DisabledDueToDisabledEnvironment)
            {
                return UITranslator.GetString(InspireStringKeys.Tinnitus_Error_Code_Disable_Env);
            }
            else if (memoryController.DisabledDueToTelephoneOffsetEnvironment)
            {
                return UITranslator.GetString(InspireStringKeys.Tinnitus_Error_Code_Disable_Telephone_Memory_Offset);
            }
            else if (memoryController.DisabledDueToTelephoneEnvironment ||
                     memoryController.DisabledDueToReceiveStreamingOffsetEnvironment)
            {
                return UITranslator.GetString(InspireStringKeys.Tinnitus_Error_Code_Disable_Telephone_Memory);
            }
            else if (memoryController.DisabledDueToStreamBoostEnvironment)
            {
                return UITranslator.GetString(InspireStringKeys.Tinnitus_Error_Code_Disable_Stream_Memory);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// SetupSelectionManager creates it, and it is null after SetInactive.
        /// </summary>
        public TinnitusSelectionManager TinnitusSelectionManager { get; private set; }

        /// <summary>
        /// The setter raises its change on every assignment, including the null set by SetInactive
        /// and RefreshAdjustmentViewModels.
        /// </summary>
        public TinnitusFittingViewModel TinnitusFittingViewModel
        {
            get { return _tinnitusFittingViewModel; }
            set
            {
                _tinnitusFittingViewModel = value;
                RaisePropertyChanged(() => TinnitusFittingViewModel);
            }
        }

        /// <summary>
        /// RefreshAdjustmentViewModels replaces this through the base helper.
        /// UpdateAdjustmentEnabledBasedOnMemory and the selection handler read its per-side
        /// adjustments.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel UpDownBinauralVM
        {
            get { return _upDownBinauralVM; }
            set
            {
                _upDownBinauralVM = value; RaisePropertyChanged(() => UpDownBinauralVM);
            }
        }
        #endregion

        #region Import Export Stuff
        /// <summary>
        /// Set by the constructor. SetActive and SetInactive add and remove its
        /// CurrentMemoryIndexChanged handler, and every controller lookup uses its
        /// CurrentMemoryIndex.
        /// </summary>
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        public ICommand NavigateToUserControlsCommand
        {
            get
            {
                return _navigateToUserControlsCommand;
            }
        }

        public ICommand NavigateToFittingSummaryCommand
        {
            get
            {
                return _navigateToFittingSummaryCommand;
            }
        }

        /// <summary>
        /// Navigates through the AppController singleton, not through the injected navigation
        /// commands.
        /// </summary>
        private void ExecuteNavigateToUserControlsCommand(object sender)
        {
            AppController.Instance.NavigateToFitting(FittingViewType.Tinnitus_UserControlsReskin);
        }

        private void ExecuteNavigateToFittingSummaryCommand(object sender)
        {
            AppController.Instance.NavigateToFitting(FittingViewType.FittingSummary);
        }
        #endregion
        #region Invalidation
        /// <summary>
        /// Invalidates the current view if the current patient is not cloud based (sufficient clinic level rights)
        /// or if a cloud member is selected from the memory tab.
        /// </summary>
        public bool IsCloudFittingOrCloudMemorySelected
        {
            // True for a cloud fitting limited to memory changes, or when a custom memory is
            // selected.
            get { return IsCloudFittingThatAllowsOnlyMemoryChanges || IsCustomMemorySelected; }
        }

        /// <summary>
        /// Sender and arguments are ignored, which is why SetActive can call this with null.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RefreshElementsForMemoryChange();
        }

        /// <summary>
        /// Row selection events are fired again before the refresh, so the tables reflect the newly
        /// chosen side.
        /// </summary>
        private void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            if (TinnitusFittingViewModel != null)
                TinnitusFittingViewModel.FireEventsForRowsSelectedProperties();
            // no need to repeat this if the memory didn't change.
            RefreshElementsForMemoryChange();
        }

        /// <summary>
        /// The order matters. Controllers are fetched for the new memory first, then the up/down
        /// enabled state is worked out from those controllers, and RefreshEverything announces all
        /// properties last.
        /// </summary>
        private void RefreshElementsForMemoryChange()
        {
            UpdateMemoryControllers();
            UpdateFluctuationControllers();
            UpdateStimulusShapeControllers();
            UpdateAdjustmentEnabledBasedOnMemory();
            // Definitely want to trigger updating these if logic changes under the hood!
            RefreshEverything();
        }

        /// <summary>
        /// Only events from other sources trigger a new calculation of the cells behind the up/down
        /// button; TinnitusFittingViewModel must be set when one arrives.
        /// </summary>
        private void TinnitusCuesSelectedIndexesChanged(object sender, TinnitusSelectionChangedEventArgs tinnitusSelectionChangedEventArgs)
        {
            if (tinnitusSelectionChangedEventArgs.Source == TinnitusSelectionChangedSource.Table)
                return; // Ignore events that we fired.
            TinnitusFittingViewModel.RecalcSelectedCellsForUpDownButton();
        }

        /// <summary>
        /// Any selection change fires the row selection properties again. Tooltips of the left,
        /// right and binaural adjustments are refreshed only when the change is more than a hover.
        /// Nothing happens while no TinnitusFittingViewModel exists.
        /// </summary>
        private void TinnitusSelectionManager_SelectedChanged()
        {
            var hoverOnlyFlag = TinnitusSelectionManager.HoverSelectionChangesOnlyFlag;
            if (TinnitusFittingViewModel == null) return;
            TinnitusFittingViewModel.FireEventsForRowsSelectedProperties();
            // Each adjustment is cast with 'as' and skipped when it is not the expected type.
            if (!TinnitusSelectionManager.HoverSelectionChangesOnlyFlag)
            {
                // update the ToolTips
                UpDownAdjustmentViewModel adjudstmentLeft = UpDownBinauralVM.LeftAdjustment as UpDownAdjustmentViewModel;
                if (adjudstmentLeft != null)
                {
                    adjudstmentLeft.UpdateTooltips();
                }
                UpDownAdjustmentViewModel adjudstmentRight = UpDownBinauralVM.RightAdjustment as UpDownAdjustmentViewModel;
                if (adjudstmentRight != null)
                {
                    adjudstmentRight.UpdateTooltips();
                }
                LeftRightCombinedUpDownAdjustmentViewModel adjustmentBinaural = UpDownBinauralVM.BinauralAdjustment as LeftRightCombinedUpDownAdjustmentViewModel;
                if (adjustmentBinaural != null)
                {
                    adjustmentBinaural.UpdateTooltips();
                }
            }
        }

        private void mediator_SelectedAdjustmentsChanged(object sender, VisualCuesUpdatedEventArgs e)
        {
            if (ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible)
            {
                if (e.SetFromSide != CurrentSide)
                    return;
            }
            // If these guys update, we may need to update others.
            var inputLevel = e.CurveInputLevel;

            Side leftOrRightSide = CurrentSide == Side.Binaural ? Side.Right : CurrentSide;
            var indices = e.SelectedIndices[leftOrRightSide];

            foreach (var idxChannel in indices)
            {
                ExpandChannelGroup(idxChannel);
            }

            TinnitusSelectionManager.SuppressSelectedChangedEvent();

            var cellSelectionInfos = TinnitusSelectionManager.GetAllCellSelectionInfosForInputLevel();
            int cnt = 0;
            foreach (var csi in cellSelectionInfos)
            {
                csi.Selected = indices.Contains(cnt);
                cnt++;
            }
            TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
            TinnitusFittingViewModel.RecalcSelectedCellsForUpDownButton();
        }
        /// <summary>
        /// Whenever any memory's enabled state changes, both stimulus-enabled values are read again
        /// through the current memory controllers.
        /// </summary>
        private void OnMemoryEnabledChanged(object sender, EventArgs e)
        {
            if (TinnitusFittingViewModel != null)
            {
                TinnitusFittingViewModel.LeftSideIsEnabled = LeftStimulusEnabled;
                TinnitusFittingViewModel.RightSideIsEnabled = RightStimulusEnabled;
            }
        }

        /// <summary>
        /// Changes flagged currentMemoryChanged are skipped here. Other data changes refill only
        /// the left table, and only while active with a view model present and the left side
        /// included in the current side.
        /// </summary>
        protected override void leftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.leftFI_FittingDataChanged(sender, e);
            if (!e.currentMemoryChanged && TinnitusFittingViewModel != null && IsActive)
            {
                if (CurrentSide.IsSideIncluded(Side.Left))
                {
                    TinnitusFittingViewModel.UpdateTablesWithModelData(Side.Left);
                }
            }
        }

        /// <summary>
        /// Same as leftFI_FittingDataChanged, but for the right side and the right table.
        /// </summary>
        protected override void rightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.rightFI_FittingDataChanged(sender, e);
            if (!e.currentMemoryChanged && TinnitusFittingViewModel != null && IsActive)
            {
                if (CurrentSide.IsSideIncluded(Side.Right))
                {
                    TinnitusFittingViewModel.UpdateTablesWithModelData(Side.Right);
                }
            }
        }

        /// <summary>
        /// An environment change can move a memory into or out of the set that
        /// IsTinnitusSupportedInMemory accepts, so the up/down buttons are checked again before a
        /// full refresh.
        /// </summary>
        private void mem_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            UpdateAdjustmentEnabledBasedOnMemory();
            RefreshEverything();
        }

        /// <summary>
        /// The heaviest handler. Besides the refresh and the up/down state, it rebuilds the
        /// adjustment view models and TinnitusFittingViewModel, since a memory controller's
        /// StimulusEnabled decides whether GetUpDownAdjustment returns an adjustment at all. Sender
        /// and arguments are ignored.
        /// </summary>
        private void MemoryController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SubjectiveSpaceLaunchButtonViewModel.Refresh();
            UpdateAdjustmentEnabledBasedOnMemory();
            RefreshEverything();
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Maps the changed band controller to a table bar by its display frequency, updates just
        /// that bar, then broadcasts a stimulus update for that index. A change whose frequency
        /// matches no bar, or that arrives before TinnitusFittingViewModel exists, is dropped. The
        /// sender must be an ITinnitusBandController.
        /// </summary>
        private void BandControllerLeft_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var controller = sender as ITinnitusBandController;
            int barIndex = GetBarIndexFromFrequency(controller.StimulusDisplayFrequency, Side.Left);
            if (barIndex < 0)
                return;
            TinnitusFittingViewModel.UpdateSpecificBandWithModelData(Side.Left, barIndex);
            FireTinnitusAdjustmentChanged(Side.Left, barIndex);
        }
        /// <summary>
        /// Same as BandControllerLeft_PropertyChanged for the right table.
        /// </summary>
        private void BandControllerRight_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var controller = sender as ITinnitusBandController;
            int barIndex = GetBarIndexFromFrequency(controller.StimulusDisplayFrequency, Side.Right);
            if (barIndex < 0)
                return;
            TinnitusFittingViewModel.UpdateSpecificBandWithModelData(Side.Right, barIndex);
            FireTinnitusAdjustmentChanged(Side.Right, barIndex);
        }

        /// <summary>
        /// Returns the all-channels tooltip when any channel or stimulus cell is hard-selected, and
        /// an empty string otherwise. Because anyCellsSelected already includes
        /// anyCandidatesSelected, the second test alone decides the result.
        /// </summary>
        private string updownTooltipProvider()
        {
            bool anyCandidatesSelected = TinnitusSelectionManager.AllChannelSelectionInfos.Any(csi => csi.IsHardSelected());
            bool anyCellsSelected = anyCandidatesSelected || TinnitusSelectionManager.StimulusCellSelectionInfoList.Any(csi => csi.IsHardSelected());

            return anyCandidatesSelected || anyCellsSelected
                ? UITranslator.GetString(InspireStringKeys.Adjust_All_Channels_UpDown_ToolTip)
                : "";
        }

        /// <summary>
        /// Factory for the base helper. It returns a TableMultiUpDownAdjustment for a memory that
        /// belongs to a side whose stimulus is enabled in that memory, and null otherwise,
        /// disposing and replacing that side's previous adjustment. MemBelongsToSide is checked
        /// first, so a side's feature is used only for memories on that side's instrument.
        /// </summary>
        private IUpDownAdjustment GetUpDownAdjustment(IMemory mem)
        {
            TableMultiUpDownAdjustment upDownAdjustment = null;
            if (MemBelongsToSide(mem, Side.Left) && _leftTinnitusFeature.GetMemoryController(mem.MemoryIndex).StimulusEnabled)
            {
                upDownAdjustment = new TableMultiUpDownAdjustment(TinnitusSelectionManager, mem, _leftTinnitusFeature);
                if (_mostRecentUpDownAdjustment_Left != null)
                {
                    _mostRecentUpDownAdjustment_Left.Dispose();
                }
                _mostRecentUpDownAdjustment_Left = upDownAdjustment;
            }
            if (MemBelongsToSide(mem, Side.Right) && _rightTinnitusFeature.GetMemoryController(mem.MemoryIndex).StimulusEnabled)
            {
                upDownAdjustment = new TableMultiUpDownAdjustment(TinnitusSelectionManager, mem, _rightTinnitusFeature);
                if (_mostRecentUpDownAdjustment_Right != null)
                {
                    _mostRecentUpDownAdjustment_Right.Dispose();
                }
                _mostRecentUpDownAdjustment_Right = upDownAdjustment;
            }
            return upDownAdjustment;
        }

        /// <summary>
        /// Tests membership with Contains on the instrument's memories; a missing fitting
        /// instrument or instrument means the memory does not belong.
        /// </summary>
        private bool MemBelongsToSide(IMemory memory, Side side)
        {
            var fi = GetInstrument(side);
            return fi != null && fi.Instrument != null && fi.Instrument.GetAllMemories().Contains(memory);
        }

        /// <summary>
        /// Sends the side and bar index to the singleton mediator; RefreshEverything passes all
        /// supported sides with -1.
        /// </summary>
        private void FireTinnitusAdjustmentChanged(Side side, int index)
        {
            TinnitusCuesMediator.Instance.FireStimulusUpdated(side, index);
        }

        /// <summary>
        /// Fires the hover change first, then the selected change tagged with the Table source.
        /// </summary>
        private void FireTinnitusSelectionChanged()
        {
            TinnitusCuesMediator.Instance.FireHoveredIndexesChanged();
            TinnitusCuesMediator.Instance.FireSelectedIndexesChanged(TinnitusSelectionChangedSource.Table);
        }

        #endregion
    }
}
