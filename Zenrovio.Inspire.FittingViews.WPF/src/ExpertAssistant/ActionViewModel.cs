/*
 * Wraps one expert-assistant action for display and keeps its selection in step with the shared
 * ExpertAssistantManager. Setting IsSelected writes the manager's SelectedAction. Manager change
 * events are copied back through SetIsSelectedWithoutPreview. PreviewActionSelected fires before a
 * selection is stored, so listeners can clear other selections first. ActionSelected fires once
 * the action is selected. SetActive and SetInactive must be paired, because each SetActive adds
 * another handler to the manager.
 */
using System;
using System.Linq.Expressions;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    public class ActionViewModel : PropertyChangedViewModel
    {
        private bool _isSelected;
        private readonly ExpertAssistantManager _expertAssistant;
        private readonly Hia.Fitting.ExpertAssistant.Action _innerAction;

        public event EventHandler PreviewActionSelected;

        public event EventHandler ActionSelected;

        #region Properties

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Assigning the current value does nothing, so neither event nor a manager write
                // happens.
                if (_isSelected != value)
                {
                    if (value)
                    {
                        // Raised before the field changes, so a listener that deselects every
                        // action also clears this one safely while it is still false.
                        OnPreviewActionSelected();
                    }

                    _isSelected = value;
                    // Deselecting writes null to the manager rather than restoring any other
                    // action.
                    _expertAssistant.SelectedAction = IsSelected ? _innerAction : null;

                    RaisePropertyChanged(() => IsSelected);

                    if (IsSelected)
                    {
                        OnActionSelected();
                    }
                }
            }
        }

        public string Text => _innerAction.Text;

        public int ID => _innerAction.ID;

        public int ParentComplaintID => _innerAction.ParentComplaint.ID;

        #endregion

        #region Constructors

        public ActionViewModel(ExpertAssistantManager expertAssistant, Hia.Fitting.ExpertAssistant.Action innerAction)
        {
            if (expertAssistant == null)
            {
                throw new ArgumentNullException(nameof(expertAssistant));
            }

            if (innerAction == null)
            {
                throw new ArgumentNullException(nameof(innerAction));
            }

            _expertAssistant = expertAssistant;
            _innerAction = innerAction;
        }

        #endregion

        #region Public methods

        public void SetActive()
        {
            _expertAssistant.SelectedActionChanged += ExpertAssistant_SelectedActionChanged;
            // Syncs at once, so an action made active while already chosen in the manager shows as
            // selected and raises ActionSelected.
            SetIsSelectedWithoutPreview();
        }

        public void SetInactive()
        {
            _expertAssistant.SelectedActionChanged -= ExpertAssistant_SelectedActionChanged;
        }

        #endregion

        #region Event handlers

        private void ExpertAssistant_SelectedActionChanged(object sender, EventArgs e)
        {
            SetIsSelectedWithoutPreview();
        }

        #endregion

        #region Helper methods

        private void SetIsSelectedWithoutPreview()
        {
            // Compares by reference to the manager's selection and raises PropertyChanged even
            // when the value did not change.
            _isSelected = _innerAction == _expertAssistant.SelectedAction;
            RaisePropertyChanged(() => IsSelected);

            if (IsSelected)
            {
                OnActionSelected();
            }
        }

        private void OnPreviewActionSelected()
        {
            PreviewActionSelected?.Invoke(this, EventArgs.Empty);
        }

        private void OnActionSelected()
        {
            ActionSelected?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
