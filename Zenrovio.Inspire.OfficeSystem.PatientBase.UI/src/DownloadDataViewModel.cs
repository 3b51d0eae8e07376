using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The download step of joining the cloud: starts the cloud database's creation and initial
    /// sync, and the merge of the local data into it, as soon as it is built, and shows the step the
    /// sync service reports. OK is offered once the merge has completed; the work goes on in the
    /// background while the dialog is closed, and showing it again re-attaches to its progress.
    /// </summary>
    public class DownloadDataViewModel : PatientBaseViewModelBase
    {
        private readonly SqlDatabaseManager _sqlDbManager;
        private SyncProgress _currentProgress = SyncProgress.Initializing;
        private bool _isDownloadComplete;

        public DownloadDataViewModel(ValidationData keyValidationData, List<IUserConflictData> userConflicts, SqlDatabaseManager sqlDbManager, Action<AggregateException> errorCallback)
        {
            _sqlDbManager = sqlDbManager;
            OkCommand = new DelegateCommand(ExecuteOk, parameter => IsDownloadComplete);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            RegisterSyncEvents();
            // The error arrives on a worker thread; the callback shows dialogs, so it runs on the UI thread.
            _sqlDbManager.ConnectToCloud(keyValidationData.MachineId, keyValidationData.CompanyId, keyValidationData.EncryptionKey, userConflicts,
                exception => Application.Current.Dispatcher.BeginInvoke(new Action(() => errorCallback(exception))));
        }

        public SyncProgress CurrentProgress
        {
            get { return _currentProgress; }
            private set { SetProperty(ref _currentProgress, value, () => CurrentProgress); }
        }

        public bool IsDownloadComplete
        {
            get { return _isDownloadComplete; }
            private set
            {
                SetProperty(ref _isDownloadComplete, value, () => IsDownloadComplete);
                ((DelegateCommand)OkCommand).FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// True once OK closed the dialog after the download.
        /// </summary>
        public bool Result { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public void RegisterSyncEvents()
        {
            _sqlDbManager.InitialSyncProgress -= OnInitialSyncProgress;
            _sqlDbManager.InitialSyncProgress += OnInitialSyncProgress;
        }

        private void OnInitialSyncProgress(object sender, SyncProgressEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => UpdateProgress(e.ProgressItems)));
        }

        private void UpdateProgress(List<SyncProgressItem> progressItems)
        {
            if (progressItems == null || progressItems.Count == 0)
            {
                return;
            }

            CurrentProgress = progressItems.OrderBy(item => item.LastModifiedDate).Last().Progress;
            if (progressItems.Any(item => item.Progress == SyncProgress.MergingLocalData && item.IsComplete))
            {
                IsDownloadComplete = true;
            }
        }

        private void ExecuteOk(object parameter)
        {
            Result = true;
            CloseDialog();
        }

        private void ExecuteCancel(object parameter)
        {
            Result = false;
            CloseDialog();
        }

        private void CloseDialog()
        {
            _sqlDbManager.InitialSyncProgress -= OnInitialSyncProgress;
            Dialog?.Close();
        }
    }
}
