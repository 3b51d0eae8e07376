using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Shared.Controls.WPF;
using Complaint = Zenrovio.Hia.Fitting.ExpertAssistant.Complaint;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    /// <summary>
    /// One complaint and its actions. Expanding selects the first action; collapsing deselects all
    /// of them.
    /// </summary>
    public class ComplaintViewModel : PropertyChangedViewModel
    {
        private bool _isExpanded;
        private readonly ObservableCollection<ActionViewModel> _actions;
        private readonly ExpertAssistantManager _expertAssistant; // advanced only
        private readonly Complaint _innerComplaint;

        public event EventHandler PreviewActionSelected;

        #region Properties

        public bool IsExpanded // advanced only
        {
            get => _isExpanded;
            set
            {
                if (SetProperty(ref _isExpanded, value, () => IsExpanded))
                {
                    // Selecting through the action's setter raises the preview, so actions in
                    // other complaints are cleared first. A complaint with no actions expands with
                    // nothing selected.
                    if (IsExpanded)
                    {
                        // if an action exists, immediately select the first one
                        var firstAction = Actions.FirstOrDefault();
                        if (firstAction != null)
                        {
                            firstAction.IsSelected = true;
                        }
                    }
                    else
                    {
                        // prompt actions to forget about being selected
                        foreach (var action in Actions)
                        {
                            action.IsSelected = false;
                        }
                    }
                }
            }
        }

        public ObservableCollection<ActionViewModel> Actions => _actions;

        public string Text => _innerComplaint.Text;

        public int ID => _innerComplaint.ID;

        #endregion

        #region Constructors

        public ComplaintViewModel(ExpertAssistantManager expertAssistant, Complaint innerComplaint) // advanced only
        {
            if (expertAssistant == null)
            {
                throw new ArgumentNullException(nameof(expertAssistant));
            }
            if (innerComplaint == null)
            {
                throw new ArgumentNullException(nameof(innerComplaint));
            }

            _expertAssistant = expertAssistant;
            _innerComplaint = innerComplaint;

            _actions = new ObservableCollection<ActionViewModel>();
            foreach (var action in _innerComplaint.Actions)
            {
                Actions.Add(new ActionViewModel(_expertAssistant, action as Hia.Fitting.ExpertAssistant.Action));
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each action's events are hooked before its SetActive, because SetActive can raise
        /// ActionSelected straight away and this complaint must hear it in order to expand.
        /// </summary>
        public void SetActive()
        {
            foreach (var action in Actions)
            {
                action.PreviewActionSelected += Action_PreviewActionSelected;
                action.ActionSelected += Action_ActionSelected;
                action.SetActive();
            }
        }

        /// <summary>
        /// Reverse order: the action stops listening to the manager before its events are detached
        /// here.
        /// </summary>
        public void SetInactive()
        {
            foreach (var action in Actions)
            {
                action.SetInactive();
                action.PreviewActionSelected -= Action_PreviewActionSelected;
                action.ActionSelected -= Action_ActionSelected;
            }
        }

        // called when an action in any complaint is about to be selected
        public void DeselectActions()
        {
            foreach (var action in Actions)
            {
                action.IsSelected = false;
            }
        }

        #endregion

        #region Event handlers

        // an action in an advanced view has been selected, but has yet to set the 
        // other actions to unselected mode because it is possible that an action in 
        // this complaint is also selected, and if it is, it needs to be unselected.
        // In standard mode it is not necessary to do this since only one drill down
        // is selected at a time.
        // bubble the call up to the parent view model (I am visible, but the action 
        // is not)
        private void Action_PreviewActionSelected(object sender, EventArgs e)
        {
            // Only ActionViewModel senders are forwarded; any other sender is ignored.
            var action = sender as ActionViewModel;
            if (action != null)
            {
                OnPreviewActionSelected(action);
            }
        }

        // unconditionally expand the complaint in case the action came in a different way
        // (such as selecting the action in another complaint - when action is applied)
        private void Action_ActionSelected(object sender, EventArgs e) // advanced only
        {
            // Sets the field through SetProperty rather than the IsExpanded setter, so expanding
            // here does not select the first action in place of the one just chosen.
            SetProperty(ref _isExpanded, true, () => IsExpanded);
        }

        #endregion

        #region Helper methods

        private void OnPreviewActionSelected(ActionViewModel action)
        {
            // The action, not this complaint, is passed on as the sender.
            PreviewActionSelected?.Invoke(action, EventArgs.Empty);
        }

        #endregion
    }
}
