using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Action = Zenrovio.Hia.Fitting.ExpertAssistant.Action;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    /// <summary>
    /// NonShared: every import gets its own instance, with its own complaint list and
    /// subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExpertAssistantAdvancedViewModel : ExpertAssistantViewModel
    {
        #region Local fields

        private ICommand _applyActionCommand;
        private ICommand _undoLastActionCommand;
        private Complaints _eaComplaints;
        private readonly ObservableCollection<ComplaintViewModel> _complaints;
        private bool _shouldScrollToTop;
        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;
        private IMemoryEnvironmentProvider _memoryEnvironmentProvider;

        #endregion

        #region Properties

        protected override ExpertAssistantMode Mode => ExpertAssistantMode.Advanced;

        public ObservableCollection<ComplaintViewModel> ComplaintViewModels => _complaints;

        // is there an undo item to expose?
        public bool UndoItemsExist => _expertAssistant.HistoryList.Count > 0;

        // The HintTip text, that informs the user how to use the form
        public string HintTip => _expertAssistant.HintTipText;

        // used to force the view model to switch to true and back again to false in
        // order to trigger a scroll to top in the scroll viewer
        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set => SetProperty(ref _shouldScrollToTop, value, () => ShouldScrollToTop);
        }

        /// <summary>
        /// This view is disabled when the instrument supports a dedicated music program and the memory
        /// environment of the current memory is music.
        /// </summary>
        public bool IsEnabled => !IsDedicatedMusic;
        
        /// <summary>
        /// Evaluated on every read, so IsEnabled has to be raised again whenever the memory index,
        /// memory environment or side changes. The handlers below do that.
        /// </summary>
        private bool IsDedicatedMusic => GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicProgram)
                                         && GetACurrentFittingInstrument().Instrument.GetMemory(_currentMemoryIndexProvider.CurrentMemoryIndex).MemoryEnvironment == MemoryEnvironment.Music;
        #endregion

        #region Commands

        /// <summary>
        /// Created once on first use, and the same instance is then returned to every binding.
        /// </summary>
        public ICommand ApplyActionCommand => _applyActionCommand ?? (_applyActionCommand = new DelegateCommand(parameter => ApplyAction()));

        public ICommand UndoLastActionCommand => _undoLastActionCommand ?? (_undoLastActionCommand = new DelegateCommand(parameter => UndoLastAction()));

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ExpertAssistantAdvancedViewModel(IFittingViewModelContext context, ExpertAssistantManager expertAssistant,
            IUndoService undoService, IMediaPlayerService mediaPlayerService, IFeatureCommandExecutor activeFeedbackInterceptManager,
            IAlertPostMemoryCopy postMemoryCopyAlerter, INavigateToFeedbackCanceller feedbackCancellerNavigator,
            ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemoryEnvironmentProvider memoryEnvironmentProvider)
            : base(context, expertAssistant, undoService, mediaPlayerService, activeFeedbackInterceptManager, postMemoryCopyAlerter, feedbackCancellerNavigator)
        {
            _complaints = new ObservableCollection<ComplaintViewModel>();
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            _memoryEnvironmentProvider = memoryEnvironmentProvider;
        }
        #endregion

        #region Command methods

        private void ApplyAction()
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Wait);
                // The tracking text reads both the selected complaint and the selected action, so
                // both must be set before this command runs.
                TrackData.ExpertAssistantAdvanced(string.Format(CultureInfo.InvariantCulture, "{0} - {1}",
                    _expertAssistant.SelectedComplaint.Text,
                    _expertAssistant.SelectedAction.Text));

                _expertAssistant.ApplyAction();
            }
            finally
            {
                // Runs in finally so the wait cursor is restored even if applying the action
                // throws.
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        private void UndoLastAction()
        {
            // Undo(0) is only called while the undo service reports items.
            if (_undoService.UndoItemsExist)
            {
                // undo the last transaction
                _undoService.Undo(0);
            }
        }

        #endregion

        #region ExpertAssistantManger event handling

        // raised when an Action has been selected.
        private void ExpertAssistant_SelectedActionChanged(object sender, EventArgs e)
        {
            // notify this view model's subscribers that the selected action is different.
            RaisePropertyChanged(() => SelectedAction);
        }

        private void ExpertAssistant_HintTipChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => HintTip);
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Manager events are hooked before the complaint list is built. IsEnabled is raised
        /// because the memory may have changed while this view was inactive.
        /// </summary>
        protected override void SetActive()
        {
            _expertAssistant.SelectedActionChanged += ExpertAssistant_SelectedActionChanged;
            _expertAssistant.HintTipChanged += ExpertAssistant_HintTipChanged;
            _expertAssistant.FullResetPerformed += ExpertAssistant_FullResetPerformed;

            CreateComplaintViewModels(true);
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged += _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            RaisePropertyChanged(() => IsEnabled);
            base.SetActive();
        }

        /// <summary>
        /// Removes every subscription made in SetActive. Each complaint also goes inactive, so its
        /// actions stop listening to the manager.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            _expertAssistant.SelectedActionChanged -= ExpertAssistant_SelectedActionChanged;
            _expertAssistant.HintTipChanged -= ExpertAssistant_HintTipChanged;
            _expertAssistant.FullResetPerformed -= ExpertAssistant_FullResetPerformed;
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged -= _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            foreach (var complaintViewModel in ComplaintViewModels)
            {
                complaintViewModel.SetInactive();
            }
        }

        /// <summary>
        /// The list is rebuilt before the base handler runs.
        /// </summary>
        protected override void ExpertAssistant_SelectedCategoryChangedAndComplaintListChanged(object sender, EventArgs e)
        {
            CreateComplaintViewModels();
            base.ExpertAssistant_SelectedCategoryChangedAndComplaintListChanged(sender, e);
        }

        private void _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
        }

        private void _currentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
        }

        /// <summary>
        /// A full reset changes the actions of each complaint, so the rebuild is forced. Toggling
        /// the flag changes the bound value, and the scroll helper reacts to a change in either
        /// direction.
        /// </summary>
        private void ExpertAssistant_FullResetPerformed(object sender, EventArgs e)
        {
            CreateComplaintViewModels(false, true);
            ShouldScrollToTop = !ShouldScrollToTop;
        }

        protected override void OnSideChanged(EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
            base.OnSideChanged(e);
        }

        protected override void HandleSideChanged()
        {
            base.HandleSideChanged();
            RaisePropertyChanged(() => SelectedAction);
            RaisePropertyChanged(() => HintTip);
        }

        protected override void ExpertAssistant_HistoryListChanged(object sender, EventArgs e)
        {
            base.ExpertAssistant_HistoryListChanged(sender, e);
            RaisePropertyChanged(() => UndoItemsExist);
        }

        #endregion

        #region Helper methods

        // create each of the complaint view model upon loading
        // setComplaintsActive - subscribe to events and init properties when need to immediately resubscribe
        //                       (when scrolling backward then forward)
        private void CreateComplaintViewModels(bool setComplaintsActive = false, bool forceRefresh = false)
        {
            //  forceRefresh is used when a full reset has occured. Normally if the category has not changed we do not have to recreate the complaintViewModels
            // when a full reset occurs we do have to recreate the viewmodels because the actions per complaint will change.
            if (_expertAssistant.SelectedCategory != null | forceRefresh)
            {
                // go inactive so as not to do extra work when already setting it up
                foreach (var complaintViewModel in _complaints)
                {
                    complaintViewModel.PreviewActionSelected -= Complaint_PreviewActionSelected;
                    complaintViewModel.SetInactive();
                }
                _complaints.Clear();

                // With forceRefresh and no category, the list is left empty.
                if (_expertAssistant.SelectedCategory == null)
                {
                    return;
                }

                foreach (var complaint in _expertAssistant.SelectedCategory.Complaints)
                {
                    // The as cast gives null for any other type, and the ComplaintViewModel
                    // constructor rejects null.
                    _complaints.Add(new ComplaintViewModel(_expertAssistant, complaint as Complaint));
                }

                // immediately go active for each complaint view model
                foreach (var complaintViewModel in ComplaintViewModels)
                {
                    complaintViewModel.PreviewActionSelected += Complaint_PreviewActionSelected;
                    complaintViewModel.SetActive();
                }

                _eaComplaints = _expertAssistant.SelectedCategory.Complaints;
                RaisePropertyChanged(() => ComplaintViewModels);
            }
            else // it is necessary to set event handlers back up
            {
                // With no category and no forced refresh, the existing view models are kept.
                // Coming back active resubscribes them, because SetInactive detached them from
                // their actions.
                if (setComplaintsActive)
                {
                    foreach (var complaintViewModel in ComplaintViewModels)
                    {
                        complaintViewModel.SetActive();
                    }
                }
            }
        }

        // one of the complaint view models has been selected, so tell the other 
        // complaints to unselect themselves. This happens BEFORE we have set 
        // IsSelected to true for this complaint (SelectedActionChanged is still to come, 
        // in this exact procedure)

        // In an advanced view, the user may have selected an action in any other complaint 
        // before selecting an action in their desired complaint. This is because the complaint 
        // has several actions in it, and may have already been selected again during the 
        // last selection of something else in the view model

        // The end result is that it is possible for two complaints to have selected actions. 
        // This method runs every time some selection is made - with the intent that only one action is ever selected at a time

        private void Complaint_PreviewActionSelected(object sender, EventArgs e)
        {
            // Clears every action in every complaint, including the one being selected; the setter
            // sets that one's flag right afterwards.
            foreach (var complaintViewModel in ComplaintViewModels)
            {
                complaintViewModel.DeselectActions();
            }
        }
        #endregion
    }
}
