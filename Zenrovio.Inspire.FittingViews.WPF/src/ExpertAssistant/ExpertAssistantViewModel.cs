#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Action = Zenrovio.Hia.Fitting.ExpertAssistant.Action;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    /// <summary>
    /// Provides basic structure for pages in the Experience Manager, and what to do with said pages
    /// Handles all connections with the Expert Assistant receiving commands, and taking commands from the EA Manager and Fitting Model
    /// </summary>
    public abstract class ExpertAssistantViewModel : BinauralFittingViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes all private variables and attachments
        /// </summary>
        /// <param name="context">Holds all the contexts, namely the Fitting Model and the LaunchAccessControl </param>
        /// <param name="expertAssistant">Holds the information about the experience manager</param>
        public ExpertAssistantViewModel(IFittingViewModelContext context, ExpertAssistantManager expertAssistant, IUndoService undoService, IMediaPlayerService mediaPlayerService, IFeatureCommandExecutor activeFeedbackInterceptManager, IAlertPostMemoryCopy postMemoryCopyAlerter, INavigateToFeedbackCanceller feedbackCancellerNavigator) : base(context)
        {
            _expertAssistant = expertAssistant;

            _undoService = undoService;
            _mediaPlayerService = mediaPlayerService;

            _activeFeedbackInterceptManager = activeFeedbackInterceptManager;
            _postMemoryCopyAlerter = postMemoryCopyAlerter;
            _feedbackCancellerNavigator = feedbackCancellerNavigator;

            _userPreferencesGeneral = new GeneralTabUserPreferencesFacade();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Indicates if circuits are compatible
        /// </summary>
        private bool _isCircuitsCompatible;

        /// <summary>
        /// The interface for the UserPreferences for accessing the Experience Manager settings
        /// </summary>
        private readonly GeneralTabUserPreferencesFacade _userPreferencesGeneral;

        /// <summary>
        /// The backing command to use when selecting the launch media player automatically setting
        /// </summary>
        private ICommand _setLaunchMediaPlayerAutomaticallyCommand;

        #endregion

        #region Definition Support Properties

        /// <summary>
        /// value returned reflects the current mode that Inspire is in
        /// </summary>
        public bool InspireIsInFullMode
        {
            get
            {
                // Reads the application-wide mode on every get; nothing here raises a change
                // notification when that mode changes.
                return AppController.Instance.InspireIsInFullMode;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Protected variable needed to communicate with the ExpertAssistantManagerObject
        /// </summary>
        protected ExpertAssistantManager _expertAssistant;

        protected readonly IUndoService _undoService;
        protected readonly IMediaPlayerService _mediaPlayerService;

        protected readonly IFeatureCommandExecutor _activeFeedbackInterceptManager;
        protected readonly IAlertPostMemoryCopy _postMemoryCopyAlerter;
        protected readonly INavigateToFeedbackCanceller _feedbackCancellerNavigator;

        /// <summary>
        /// Public variables needed by the experience manager to understand whether circuits are compatible
        /// </summary>
        public bool IsCircuitsCompatible
        {
            get { return _isCircuitsCompatible; }
            private set
            {
                SetProperty(ref _isCircuitsCompatible, value, () => IsCircuitsCompatible);
            }
        }

        /// <summary>
        /// Indicates whether the Media Player should launch automatically
        /// </summary>
        public bool LaunchMediaPlayerAutomatically
        {
            get
            {
                return _userPreferencesGeneral.LaunchMediaPlayerAutomatically;
            }
            private set
            {
                // Returning early on an unchanged value avoids committing preferences and raising
                // a notification that would re-enter the binding.
                if (_userPreferencesGeneral.LaunchMediaPlayerAutomatically == value)
                {
                    return;
                }

                _userPreferencesGeneral.LaunchMediaPlayerAutomatically = value;
                // Commits right away so the choice persists even if the page is left before any
                // later save.
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
                RaisePropertyChanged(() => LaunchMediaPlayerAutomatically);
            }
        }

        /// <summary>
        /// Instantiates the command to set the launch media player automatically
        /// </summary>
        public ICommand SetLaunchMediaPlayerAutomaticallyCommand
        {
            get
            {
                if (_setLaunchMediaPlayerAutomaticallyCommand == null)
                {
                    // The command parameter must be a bool, so the view has to bind a checked
                    // state rather than pass a string.
                    _setLaunchMediaPlayerAutomaticallyCommand = new DelegateCommand<bool>(parameter => LaunchMediaPlayerAutomatically = parameter);
                }

                return _setLaunchMediaPlayerAutomaticallyCommand;
            }
        }

        /// <summary>
        /// Array of categories used to populate view
        /// </summary>
        public IEnumerable<Category> Categories => _expertAssistant.Categories.Cast<Category>();

        /// <summary>
        /// The category currently selected in the view.
        /// </summary>
        public Category SelectedCategory
        {
            get { return _expertAssistant.SelectedCategory; }
            set
            {
                // A null from the view is ignored, so clearing a list selection never clears the
                // manager's selection.
                if (_expertAssistant.SelectedCategory != value && value != null)
                {
                    _expertAssistant.SelectedCategory = value;
                    RaisePropertyChanged(() => SelectedCategory);
                }
            }
        }

        /// <summary>
        /// Array of complaints used to populate view
        /// </summary>
        public IEnumerable<Complaint> Complaints => (_expertAssistant.SelectedCategory != null)
                                             ? _expertAssistant.SelectedCategory.Complaints.Cast<Complaint>()
                                             : null;

        /// <summary>
        /// Used by the view to indicate the seleced complaint.
        /// </summary>
        public Complaint SelectedComplaint
        {
            get { return _expertAssistant.SelectedComplaint; }
            set
            {
                // Null is ignored here too, so the manager always keeps the last real complaint
                // the view chose.
                if (_expertAssistant.SelectedComplaint != value && value != null)
                {
                    _expertAssistant.SelectedComplaint = value;
                    RaisePropertyChanged(() => SelectedComplaint);
                }
            }
        }

        /// <summary>
        /// Read-only property that indicates the selected action.
        /// </summary>
        public Action SelectedAction
        {
            get { return _expertAssistant.SelectedAction; }
        }

        /// <summary>
        /// History list.
        /// </summary>
        public IEnumerable<HistoryListItem> HistoryItems => _expertAssistant.HistoryList.Cast<HistoryListItem>().Reverse();

        /// <summary>
        /// Whether active memory for either side are valid.
        /// </summary>
        public bool IsValidMemorySelected
        {
            get
            {
                // Any side value other than Right, Left or Both gives false.
                bool validMemoryForSides = false;

                switch (CurrentSide)
                {
                    case Side.Right:
                        validMemoryForSides = _RightFI.CurrentMemory.Enabled;
                        break;

                    case Side.Left:
                        validMemoryForSides = _LeftFI.CurrentMemory.Enabled;
                        break;

                    case Side.Both:
                        // In binaural mode both current memories must be enabled; one disabled
                        // side makes the whole selection invalid.
                        validMemoryForSides = _RightFI.CurrentMemory.Enabled && _LeftFI.CurrentMemory.Enabled;
                        break;
                }

                return validMemoryForSides;
            }
        }

        /// <summary>
        /// Indicates the page being used by the Experience Manager
        /// </summary>
        protected abstract ExpertAssistantMode Mode { get; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Grab new category list when it's been changed.
        /// </summary>
        private void ExpertAssistant_CategoryListChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Categories);
        }

        /// <summary>
        /// The category or complaint list has changed.  Set changed properties in the view.
        /// </summary>
        protected virtual void ExpertAssistant_SelectedCategoryChangedAndComplaintListChanged(object sender, EventArgs e)
        {
            // Nothing is raised while no category is selected, so the complaint list keeps its
            // previous binding until one is chosen.
            if (SelectedCategory != null)
            {
                RaisePropertyChanged(() => SelectedCategory);
                RaisePropertyChanged(() => Complaints);
                RaisePropertyChanged(() => SelectedComplaint);
            }
        }

        private void ExpertAssistant_SelectedComplaintChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => SelectedComplaint);
        }

        private void ExpertAssistant_SelectedActionChanged(object sender, EventArgs e)
        {
            // Audio only plays once an action exists; a cleared action must not start playback
            // with no complaint audio.
            if (SelectedAction != null)
            {
                RunMediaPlayer();
            }
        }

        /// <summary>
        /// Executes when the history list is changed in the Experience Manager and is telling this page to change what's
        /// in the History items list
        /// </summary>
        protected virtual void ExpertAssistant_HistoryListChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => HistoryItems);
        }

        /// <summary>
        /// True when no loaded instrument supports the adaptive feedback canceller.
        /// </summary>
        private bool IsRoxo
        {
            get
            {
                // Starts true so that with no loaded instruments, as in emulation before loading,
                // the check reports no canceller support.
                bool isRoxo = true;

                foreach (var side in SupportedSide.GetSingleSideIterator())
                {
                    var fi = GetInstrument(side);
                    var audInst = fi.Instrument;
                    //audInst can be null when in emulation mode and they haven't loaded an instrument yet 
                    //and this event was throw as a result of an audiogram, etc change
                    if (audInst != null && audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveFeedbackCanceller))
                    {
                        isRoxo = false;
                        break;
                    }
                }

                return isRoxo;
            }
        }

        private void ExpertAssistant_ExecuteCustomFunction(object sender, ExecuteCustomFunctionEventArgs e)
        {
            // Only this one custom function id is handled; every other id is ignored and
            // FunctionSucceeded is left untouched.
            if (e.FunctionID == (int)Zenrovio.Hia.Fitting.ExpertAssistant.Functions.Custom_InitializeFeedbackCancellation)
            {
                if (IsRoxo)
                {
                    // The handler has to be attached before Navigate is called, because the result
                    // is read straight after Navigate returns; a completion raised later will not
                    // be seen.
                    bool afiCompleted = false;

                    EventHandler<FeatureCommandCompletedEventArgs> handler = (s, args) =>
                    {
                        afiCompleted = args.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Completed;
                    };

                    try
                    {
                        _activeFeedbackInterceptManager.FeatureCommandCompleted += handler;

                        _feedbackCancellerNavigator.Navigate();

                        e.FunctionSucceeded = afiCompleted;
                    }
                    finally
                    {
                        // Detaching in finally stops a throwing Navigate from leaving a handler
                        // that holds this page alive.
                        _activeFeedbackInterceptManager.FeatureCommandCompleted -= handler;
                    }
                }
                else
                {
                    // Instruments that do support the canceller navigate later on the dispatcher,
                    // so the custom function returns without waiting; FunctionSucceeded is not set
                    // on this path.
                    Dispatcher.CurrentDispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                    // ReSharper disable once RedundantAnonymousMethodParameterList
                        (System.Action)delegate()
                        {
                            _feedbackCancellerNavigator.Navigate();
                        });
                }
            }
        }


        /// <summary>
        /// Launch media player setting changed in Preferences
        /// </summary>
        private void UserPreferencesGeneral_LaunchMediaPlayerAutomaticallyChanged()
        {
            RaisePropertyChanged(() => LaunchMediaPlayerAutomatically);
        }

        private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Here we detect any changed memories so we can enable/disable media player actions accordingly.
            if (e.currentMemoryChanged)
            {
                Reset(Mode);
            }

            RaisePropertyChanged(() => IsValidMemorySelected);
        }


        #endregion

        #region Methods

        /// <summary>
        /// Runs the video
        /// </summary>
        protected void RunMediaPlayer()
        {
            // Undo or redo can replay a timed-out complaint, and playing demo audio then would be
            // unexpected.
            if (_undoService.IsUndoInProcess || _undoService.IsRedoInProcess)
            {
                // Don't run during Undo/Redo.  Can occur when timeout complaint is executed.
                return;
            }

            // Audio is handed to the player as ready when the player is already open or the user
            // chose automatic launch.
            bool isMediaPlayerInCorrectState = _mediaPlayerService.MediaPlayerShowing ||
                                               _userPreferencesGeneral.LaunchMediaPlayerAutomatically;

            // Callers must make sure SelectedAction is not null first; both call sites check it.
            _mediaPlayerService.DoPlayFromExpertAssistant(SelectedAction.ParentComplaint.AudioFileName, isMediaPlayerInCorrectState);
        }

        /// <summary>
        /// Used to Reset the Experience Manager and all the pending data within the page and the page itself
        /// </summary>
        protected void Reset(ExpertAssistantMode mode)
        {
            // Starts as compatible; only the binaural path can turn it false.
            bool circuitsCompatible = true;
            switch (CurrentSide)
            {
                case Side.Left:
                    // The side that is not in use is passed as a null instrument with memory index
                    // 0.
                    _expertAssistant.Reset(null, _LeftFI.Instrument, 0, _LeftFI.CurrentMemoryIndex, mode);
                    break;

                case Side.Right:
                    _expertAssistant.Reset(_RightFI.Instrument, null, _RightFI.CurrentMemoryIndex, 0, mode);
                    break;

                case Side.Both:
                    try
                    {
                        _expertAssistant.Reset(_RightFI.Instrument,
                            _LeftFI.Instrument,
                            _RightFI.CurrentMemoryIndex,
                            _LeftFI.CurrentMemoryIndex,
                            mode);
                    }
                    catch (AidsDoNotSupportBinauralExpertAssistantException)
                    {
                        // Aids that cannot share one binaural assistant are flagged as
                        // incompatible circuits rather than failing the page.
                        circuitsCompatible = false;
                    }
                    break;

            }

            // Single-side resets always mark the circuits as compatible.
            IsCircuitsCompatible = circuitsCompatible;

            RaisePropertyChanged(() => IsValidMemorySelected);
        }

        /// <summary>
        /// Should be called by derived classes when the HEARING SYSTEM SIDE setting has been changed.
        /// </summary>
        protected virtual void HandleSideChanged()
        {
            RaisePropertyChanged(() => Categories);

            if (SelectedCategory != null)
            {
                RaisePropertyChanged(() => SelectedCategory);
                RaisePropertyChanged(() => Complaints);
                RaisePropertyChanged(() => SelectedComplaint);
            }

            // A change of side can bring a different action, so its audio is played again.
            if (SelectedAction != null) { RunMediaPlayer(); }

            RaisePropertyChanged(() => HistoryItems);
        }

        /// <summary>
        /// Sets the page to be the active page
        /// </summary>
        protected override void SetActive()
        {
            _undoService.UndoStackChanged += UndoService_UndoStackChanged;

            _expertAssistant.CategoryListChanged += ExpertAssistant_CategoryListChanged;
            _expertAssistant.SelectedCategoryChangedAndComplaintListChanged += ExpertAssistant_SelectedCategoryChangedAndComplaintListChanged;
            _expertAssistant.SelectedComplaintChanged += this.ExpertAssistant_SelectedComplaintChanged;
            _expertAssistant.HistoryListChanged += ExpertAssistant_HistoryListChanged;
            _expertAssistant.ExecuteCustomFunction += ExpertAssistant_ExecuteCustomFunction;
            _expertAssistant.SelectedActionChanged += ExpertAssistant_SelectedActionChanged;

            // The assistant events are attached before base activation, so changes raised during
            // activation reach this page.
            base.SetActive();

            _userPreferencesGeneral.LaunchMediaPlayerAutomaticallyChanged += UserPreferencesGeneral_LaunchMediaPlayerAutomaticallyChanged;

            _LeftFI.FittingDataChanged += FittingInstrument_FittingDataChanged;
            _RightFI.FittingDataChanged += FittingInstrument_FittingDataChanged;

            _LeftFI.BestFitter.BestFitComplete += FittingInstrument_BestFitComplete;
            _RightFI.BestFitter.BestFitComplete += FittingInstrument_BestFitComplete;

            _postMemoryCopyAlerter.PostCopyLtoR += FittingModel_PostMemoryCopy;
            _postMemoryCopyAlerter.PostCopyRtoL += FittingModel_PostMemoryCopy;

            // Called directly to push the current selection to a page that may have missed earlier
            // events while inactive.
            ExpertAssistant_SelectedCategoryChangedAndComplaintListChanged(null, EventArgs.Empty);

            // Only the active page's manager is tracked for undo; other pages' managers are
            // removed first so none is tracked twice.
            StopTrackingAllExpertAssistantManagers();
            GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Add(_expertAssistant);
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            // Tracking is dropped before the handlers are detached, so an inactive page's manager
            // takes no part in undo.
            StopTrackingAllExpertAssistantManagers();

            _undoService.UndoStackChanged -= UndoService_UndoStackChanged;

            _LeftFI.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            _RightFI.FittingDataChanged -= FittingInstrument_FittingDataChanged;

            _LeftFI.BestFitter.BestFitComplete -= FittingInstrument_BestFitComplete;
            _RightFI.BestFitter.BestFitComplete -= FittingInstrument_BestFitComplete;

            _postMemoryCopyAlerter.PostCopyLtoR -= FittingModel_PostMemoryCopy;
            _postMemoryCopyAlerter.PostCopyRtoL -= FittingModel_PostMemoryCopy;

            _userPreferencesGeneral.LaunchMediaPlayerAutomaticallyChanged -= UserPreferencesGeneral_LaunchMediaPlayerAutomaticallyChanged;

            _expertAssistant.CategoryListChanged -= ExpertAssistant_CategoryListChanged;
            _expertAssistant.SelectedCategoryChangedAndComplaintListChanged -= ExpertAssistant_SelectedCategoryChangedAndComplaintListChanged;
            _expertAssistant.SelectedComplaintChanged -= ExpertAssistant_SelectedComplaintChanged;
            _expertAssistant.HistoryListChanged -= ExpertAssistant_HistoryListChanged;
            _expertAssistant.ExecuteCustomFunction -= ExpertAssistant_ExecuteCustomFunction;
            _expertAssistant.SelectedActionChanged -= ExpertAssistant_SelectedActionChanged;
        }



        private static void StopTrackingAllExpertAssistantManagers()
        {
            var removeTheseItems =
                from item in GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack
                where item.UndoItem is ExpertAssistantManager
                select item;

            // Copied with ToList because the tracking list is changed while the items are removed.
            foreach (var item in removeTheseItems.ToList())
            {
                GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Remove(item);
            }
        }

        private void FittingInstrument_BestFitComplete(object sender, EventArgs e)
        {
            Reset(this.Mode);
        }

        private void UndoService_UndoStackChanged(object sender, EventArgs e)
        {
            // An empty undo stack means the best fits were undone, so the suggestions are rebuilt
            // from scratch.
            if (!_undoService.UndoItemsExist) // In this case the best fits were undone so we need to redraw
            {
                Reset(this.Mode);
            }
        }

        private void FittingModel_PostMemoryCopy(object sender, EventArgs e)
        {
            Reset(this.Mode);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // Reset runs before the side refresh so the refreshed lists show the new side's
            // instruments.
            if (propertyName == "CurrentSide")
            {
                // The current side always changes in the user control
                Reset(this.Mode);
                HandleSideChanged();
            }

            // The base notification still runs for every property, including CurrentSide.
            base.OnPropertyChanged(propertyName);
        }


        #endregion
    }
}
