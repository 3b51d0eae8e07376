/*
 * Hosts the Experience Manager option view model in a dialog that groups its changes into one undo
 * transaction. SetActive opens the transaction and sets a flag. OK ends the transaction and Cancel
 * rolls it back; each clears the flag and then raises CloseCommandExecuted so the owner can close
 * the view. The flag ensures the open transaction is ended or rolled back at most once.
 */
using System;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    /// <summary>
    /// The ViewModel for the ExperienceManagerView.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExperienceManagerViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// True from the moment SetActive begins the undo transaction until OK ends it or Cancel
        /// rolls it back.
        /// </summary>
        bool _TransactionStillActive = false;

        [ImportingConstructor]
        public ExperienceManagerViewModel(ExperienceManagerOptionRadioButtonViewModel experienceManagerOptionRadioButtonViewModel, IFittingViewModelContext context)
            : base(context)
        {
            _experienceManagerOptionRadioButtonViewModel = experienceManagerOptionRadioButtonViewModel;
            // The embedded option view model hides its title row and is marked active at once,
            // independent of this view model's own activation.
            _experienceManagerOptionRadioButtonViewModel.ShowTitleRow = false;
            _experienceManagerOptionRadioButtonViewModel.IsActive = true;
        }

        #region Properties
        private ExperienceManagerOptionRadioButtonViewModel _experienceManagerOptionRadioButtonViewModel;
        public ExperienceManagerOptionRadioButtonViewModel ExperienceManagerOptionRadioButtonViewModel
        {
            get { return _experienceManagerOptionRadioButtonViewModel; }
            set
            {
                if (_experienceManagerOptionRadioButtonViewModel != value)
                {
                    _experienceManagerOptionRadioButtonViewModel = value;
                    OnPropertyChanged("ExperienceManagerOptionRadioButtonViewModel");
                }
            }
        }

        #region OkCommand

        private DelegateCommand _okCommand;

        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    // Created on first read and reused afterwards.
                    _okCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
                }
                return _okCommand;
            }
        }

        protected virtual void ExecuteOk(object parameter)
        {
            // The transaction is ended only if SetActive opened it and it is still open.
            if (_TransactionStillActive)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                // Clearing the flag stops a repeated OK or a later Cancel from touching a
                // transaction that is already closed.
                _TransactionStillActive = false;
            }

            FireCloseCommandExecuted();
        }
 
        private bool CanExecuteOk(object parameter)
        {
            // OK is always available.
            return true;
        }

        #endregion

        #region CancelCommand

        private DelegateCommand _cancelCommand;

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    // Created without a can-execute delegate.
                    _cancelCommand = new DelegateCommand(ExecuteCancel);
                }
                return _cancelCommand;
            }
        }

        private void ExecuteCancel(object parameter)
        {
            if (_TransactionStillActive)
            {
                // Rolls back the transaction that SetActive began, then clears the flag so it is
                // not rolled back or ended again.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                _TransactionStillActive = false;
            }
            FireCloseCommandExecuted();
        }
        #endregion

        #region Events
        /// <summary>
        /// Cancel or OK command was executed.
        /// </summary>
        public event EventHandler CloseCommandExecuted;

        private void FireCloseCommandExecuted()
        {
            // Nothing happens when there are no subscribers; both OK and Cancel end here.
            if(CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, EventArgs.Empty);
            }
        }
        #endregion Events

        #endregion Properties

        #region Methods
        protected override void SetActive()
        {
            base.SetActive();

            // The transaction begins after the base activation, labeled with the translated menu
            // item text and scoped to FeatureSupportedSide.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys._T_ExperienceManagerMenuItem), FeatureSupportedSide);
            _TransactionStillActive = true;
        }
        #endregion Methods
    }
}
