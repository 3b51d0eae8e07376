using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The user-conflict step of joining the cloud: for each local user whose username the cloud
    /// already holds with another password, the user keeps the cloud account or keeps the local one
    /// under a new, available username. OK is accepted once every kept local user has a valid name.
    /// </summary>
    public class UserConflictViewModel : PatientBaseViewModelBase
    {
        public UserConflictViewModel(List<IUserConflictData> userConflicts)
        {
            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            UserConflictList = new ObservableCollection<UserConflictDataViewWrapper>(
                (userConflicts ?? new List<IUserConflictData>())
                    .Where(conflict => conflict.ConflictType == ConflictType.Password || conflict.ConflictType == ConflictType.PasswordAdmin)
                    .Select(conflict => new UserConflictDataViewWrapper(conflict)));
        }

        public ObservableCollection<UserConflictDataViewWrapper> UserConflictList { get; private set; }

        /// <summary>
        /// True once OK closed the dialog.
        /// </summary>
        public bool Result { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private void ExecuteOk(object parameter)
        {
            // Every kept local user is checked, so each invalid name is marked at once.
            var allValid = UserConflictList.Where(conflict => conflict.UserSource == UserSource.Local)
                                           .Select(conflict => conflict.CheckUsernameValidity())
                                           .ToList()
                                           .All(valid => valid);
            if (allValid)
            {
                Result = true;
                Dialog?.Close();
            }
        }

        private void ExecuteCancel(object parameter)
        {
            Result = false;
            Dialog?.Close();
        }
    }
}
