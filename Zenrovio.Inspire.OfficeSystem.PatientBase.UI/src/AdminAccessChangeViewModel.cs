using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Dialog that lists the practitioners about to lose admin access. Result tells the caller
    /// whether the user confirmed (true) or cancelled (false).
    /// </summary>
    public class AdminAccessChangeViewModel : PatientBaseViewModelBase
    {

        #region Constructor

        /// <summary>
        /// A null list gives an empty collection instead of an exception. Only entries that have
        /// RemoveAdmin set and the Practitioner role are wrapped and shown. All other entries are
        /// dropped.
        /// </summary>
        public AdminAccessChangeViewModel(List<IUserConflictData> userConflict)
        {
            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);

            AdminAccessChangeList = new ObservableCollection<UserConflictDataViewWrapper>();
            
            if (userConflict != null)
            {
                foreach (IUserConflictData userConflictData in userConflict)
                {
                    //If there is a conflict on the practitioners
                    if (userConflictData.RemoveAdmin && userConflictData.Role == PatientBaseRole.Practitioner)
                    {
                        var adminLogin = new UserConflictDataViewWrapper(userConflictData);
                        AdminAccessChangeList.Add(adminLogin);
                    }
                }
            }
        }

        #endregion        

        #region ICommands
        /// <summary>
        /// OkCommand performs an action when OK button is clicked.
        /// </summary>
        /// <value>The ok command.</value>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Executes the ok.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteOk(object parameter)
        {
            // Result is set before Close so the value is already in place when the dialog closes.
            this.Result = true;
            this.Dialog.Close();
        }

        /// <summary>
        /// Cancel command performs an action when Cancel button is clicked.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Executes the cancel.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteCancel(object parameter)
        {
            this.Result = false;
            this.Dialog.Close();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get the practicioners list
        /// </summary>
        public ObservableCollection<UserConflictDataViewWrapper> AdminAccessChangeList { get; private set; }

        /// <summary>
        /// User action Yes - true or No - false
        /// </summary>
        public bool Result { get; set; }
        #endregion        
    }
}
