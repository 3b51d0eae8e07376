/*
 * Drives the upload dialog. Constructing the view model immediately starts a SyncManager sync,
 * whose progress and completion events are marshalled onto the WPF dispatcher before they touch
 * bound properties. Progress events are reduced to one UploadCompletionPercentage, taken from the
 * first Uploading item's batch and change counters. A SyncFailed item sets ErrorOccurred instead.
 * OK becomes available once the percentage reaches 100 or an error has occurred, and both OK and
 * Cancel dispose the sync manager before closing the dialog.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.ConnectToCloud;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using InspireStringEnums;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class UploadDataViewModel : PatientBaseViewModelBase
    {
        private SyncManager _syncManager = null;
        private int _uploadCompletionPercentage;
        private bool _errorOccurred;

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public UploadDataViewModel()
        {
            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            StartSync();
        }

        /// <summary>
        /// Keeps OK disabled while the upload runs. ErrorOccurred and the completion handler fire
        /// CanExecuteChanged so the button is re-evaluated.
        /// </summary>
        private bool CanExecuteOk(object parameter)
        {
            return ErrorOccurred || UploadCompletionPercentage >= 100;
        }

        private void ExecuteOk(object parameter)
        {
            _syncManager.Dispose();
            Dialog.Close();
        }

        /// <summary>
        /// Cancel has no can-execute check, so it can end the sync mid-upload by disposing the
        /// manager.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            _syncManager.Dispose();
            Dialog.Close();
        }

        public int UploadCompletionPercentage
        {
            get { return _uploadCompletionPercentage; }
            set
            {
                SetProperty(ref _uploadCompletionPercentage, value, () => UploadCompletionPercentage);
            }
        }

        public bool ErrorOccurred
        {
            get { return _errorOccurred; }
            set
            {
                SetProperty(ref _errorOccurred, value, () => ErrorOccurred);
                ((DelegateCommand) OkCommand).FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// Subscribes before starting, so events raised as soon as the sync begins already reach
        /// the handlers.
        /// </summary>
        private void StartSync()
        {
            _syncManager = new SyncManager();
            _syncManager.SyncProgressEvent += HandleSyncProgress;
            _syncManager.SyncComplete += HandleSyncProgressComplete;
            _syncManager.StartSync();
        }

        private void SyncManagerOnSyncComplete(object sender, EventArgs eventArgs)
        {
            // Always at 100 percent when complete.
            UploadCompletionPercentage = 100;

            ((DelegateCommand)OkCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Queues the handling on the UI dispatcher, so bound properties change on the UI thread
        /// whatever thread raised the event; BeginInvoke does not wait for it to run.
        /// </summary>
        private void HandleSyncProgress(object sender, SyncProgressEventArgs syncProgressEventArgs)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => SyncManagerOnSyncProgressEvent(sender, syncProgressEventArgs)));
        }

        private void HandleSyncProgressComplete(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => SyncManagerOnSyncComplete(sender, e)));
        }

        private void SyncManagerOnSyncProgressEvent(object sender, SyncProgressEventArgs syncProgressEventArgs)
        {
            // A missing or empty item list is ignored.
            if (syncProgressEventArgs.ProgressItems == null || syncProgressEventArgs.ProgressItems.Count <= 0)
                return;

            // An Uploading item takes precedence. When one is present the method returns after
            // computing progress, so a SyncFailed item in the same event is not checked.
            var syncProgressItem = syncProgressEventArgs.ProgressItems.FirstOrDefault(pi => pi.Progress == SyncProgress.Uploading);

            if (syncProgressItem != null)
            {
                this.ComputeProgress(syncProgressItem);
                return;
            }

            if (syncProgressEventArgs.ProgressItems.FirstOrDefault(pi => pi.Progress == SyncProgress.SyncFailed) != null)
            {
                ErrorOccurred = true;
            }
        }
        
        /// <summary>
        /// Maps the counters to a percentage in two phases. While batches are spooled and none has
        /// been applied remotely, it shows 2. While remote batches lag the spooled ones, it scales
        /// from 2 to 20 by their ratio: 5 of 10 applied gives 2 + 0.5 × 18 = 11. Once they match,
        /// it estimates the remote total as two thirds of the spooled count and scales from 20 to
        /// 100: 10 spooled gives 6, and 3 changes applied gives 20 + 3/6 × 80 = 60.
        /// </summary>
        private void ComputeProgress(SyncProgressItem syncProgressItem)
        {
            BasicLogManager.GetLogger(typeof(UploadDataViewModel)).Info("PB UploadDataViewModel - Progress = " + syncProgressItem.Progress + ", LocalBatchSpooledCount = " + syncProgressItem.LocalBatchSpooledCount + ", LocalBatchAppliedCount = " + syncProgressItem.LocalBatchAppliedCount + ", RemoteBatchSpooledCount = " + syncProgressItem.RemoteBatchSpooledCount + ", RemoteBatchAppliedCount = " + syncProgressItem.RemoteBatchAppliedCount + ", RemoteChangesAppliedCount = " + syncProgressItem.RemoteChangesAppliedCount);

            if ((syncProgressItem.LocalBatchSpooledCount > 0) && (syncProgressItem.RemoteBatchAppliedCount==0))
            {
                UploadCompletionPercentage = 2;
            }

            // The float results are cast to int, which truncates, so the percentage moves in whole
            // steps.
            if (syncProgressItem.RemoteBatchAppliedCount > 0 && syncProgressItem.LocalBatchSpooledCount > 0)
            {

                // only compute percentage when remote batch process is not completed (we need to show something)
                if (syncProgressItem.RemoteBatchAppliedCount != syncProgressItem.LocalBatchSpooledCount)
                {
                    // The first batch that finishes 20%
                    UploadCompletionPercentage = 2 + (int)((float)syncProgressItem.RemoteBatchAppliedCount / (float)syncProgressItem.LocalBatchSpooledCount * 18F);
                }
                else
                {
                    // Then 80% based on the remote changes applied once we have the total.
                    int remoteTotalCount = syncProgressItem.LocalBatchSpooledCount * 2 / 3;

                    // With fewer than two spooled batches the integer division gives zero, so the
                    // percentage is left unchanged and no division by zero occurs.
                    if (remoteTotalCount > 0)
                    {
                        // Nothing caps the result, so more applied changes than the estimate yield
                        // a value above 100, which CanExecuteOk still accepts.
                        UploadCompletionPercentage = 20 + (int)((float)syncProgressItem.RemoteChangesAppliedCount / (float)remoteTotalCount * 80.0F);
                    }
                }
            }
        }
    }
}
