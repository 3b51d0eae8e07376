/*
 * Wraps one sync progress record as a bindable WPF view model, mirroring the ISyncProgressItem
 * counters and message in properties that notify on assignment. It can be built empty for a given
 * SyncProgress stage, or as a copy of another ISyncProgressItem. Update then refreshes the values
 * from a later SyncProgressItem. InProgress is only ever set from outside. Together with
 * IsComplete it drives the derived SyncProgressItemStatus, and both of their setters raise that
 * status's change notification.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class SyncProgressItemWrapper : PropertyChangedViewModel, ISyncProgressItem
    {
        private bool _inProgress;
        private SyncProgress _progress;
        private bool _isComplete;
        private string _message;
        private int _batchSize;
        private int _localBatchSpooledCount;
        private int _localBatchAppliedCount;
        private int _remoteBatchSpooledCount;
        private int _remoteBatchAppliedCount;
        private int _remoteChangesAppliedCount;
        private DateTime _lastModifiedDate;

        /// <summary>
        /// Starts a record for a stage that has not reported yet: every counter is zero, the
        /// message is empty and the date is DateTime.MinValue. InProgress keeps its field default
        /// of false, so the status reads NotStarted.
        /// </summary>
        public SyncProgressItemWrapper(SyncProgress syncProgress)
        {
            Progress = syncProgress;
            IsComplete = false;
            Message = string.Empty;
            BatchSize = 0;
            LocalBatchSpooledCount = 0;
            LocalBatchAppliedCount = 0;
            RemoteBatchSpooledCount = 0;
            RemoteBatchAppliedCount = 0;
            RemoteChangesAppliedCount = 0;
            LastModifiedDate = DateTime.MinValue;
        }

        /// <summary>
        /// Copies every interface value except InProgress, which stays false. The copy therefore
        /// reports NotStarted, even when the source is complete, until a caller sets InProgress.
        /// </summary>
        public SyncProgressItemWrapper(ISyncProgressItem syncProgressItem)
        {
            Progress = syncProgressItem.Progress;
            IsComplete = syncProgressItem.IsComplete;
            Message = syncProgressItem.Message;
            BatchSize = syncProgressItem.BatchSize;
            LocalBatchSpooledCount = syncProgressItem.LocalBatchSpooledCount;
            LocalBatchAppliedCount = syncProgressItem.LocalBatchAppliedCount;
            RemoteBatchSpooledCount = syncProgressItem.RemoteBatchSpooledCount;
            RemoteBatchAppliedCount = syncProgressItem.RemoteBatchAppliedCount;
            RemoteChangesAppliedCount = syncProgressItem.RemoteChangesAppliedCount;
            LastModifiedDate = syncProgressItem.LastModifiedDate;
        }

        /// <summary>
        /// Computed rather than stored. InProgress false gives NotStarted whatever IsComplete
        /// holds. InProgress true with IsComplete false gives InProgress. Both true give Complete.
        /// </summary>
        public SyncProgressItemStatus SyncProgressItemStatus 
        {
            get
            {
                if(!InProgress)
                    return SyncProgressItemStatus.NotStarted;
                
                if (InProgress && !IsComplete)
                    return SyncProgressItemStatus.InProgress;
                
                return SyncProgressItemStatus.Complete;
            }
        }

        public bool InProgress
        {
            get { return _inProgress; }
            set
            {
                SetProperty(ref _inProgress, value, () => InProgress);
                // SyncProgressItemStatus has no setter of its own, so this extra notification is
                // what makes bindings re-read it when InProgress changes.
                OnPropertyChanged(() => SyncProgressItemStatus);
            }
        }

        public SyncProgress Progress
        {
            get { return _progress; }
            set
            {
                SetProperty(ref _progress, value, () => Progress);
            }
        }

        public bool IsComplete
        {
            get { return _isComplete; }
            set
            {
                SetProperty(ref _isComplete, value, () => IsComplete);
                // The derived status also depends on this flag, so bindings must be told to
                // re-read it here as well.
                OnPropertyChanged(() => SyncProgressItemStatus);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                SetProperty(ref _message, value, () => Message);
            }
        }

        public int BatchSize
        {
            get { return _batchSize; }
            set
            {
                SetProperty(ref _batchSize, value, () => BatchSize);
            }
        }

        public int LocalBatchSpooledCount
        {
            get { return _localBatchSpooledCount; }
            set
            {
                SetProperty(ref _localBatchSpooledCount, value, () => LocalBatchSpooledCount);
            }
        }

        public int LocalBatchAppliedCount
        {
            get { return _localBatchAppliedCount; }
            set
            {
                SetProperty(ref _localBatchAppliedCount, value, () => LocalBatchAppliedCount);
            }
        }

        public int RemoteBatchSpooledCount
        {
            get { return _remoteBatchSpooledCount; }
            set
            {
                SetProperty(ref _remoteBatchSpooledCount, value, () => RemoteBatchSpooledCount);
            }
        }

        public int RemoteBatchAppliedCount
        {
            get { return _remoteBatchAppliedCount; }
            set
            {
                SetProperty(ref _remoteBatchAppliedCount, value, () => RemoteBatchAppliedCount);
            }
        }

        public int RemoteChangesAppliedCount
        {
            get { return _remoteChangesAppliedCount; }
            set
            {
                SetProperty(ref _remoteChangesAppliedCount, value, () => RemoteChangesAppliedCount);
            }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set
            {
                SetProperty(ref _lastModifiedDate, value, () => LastModifiedDate);
            }
        }

        /// <summary>
        /// Refreshes the values from a later report for the same item. Progress and InProgress are
        /// not touched, so the stage stays the one given at construction. The status can change
        /// here only through IsComplete.
        /// </summary>
        public void Update(SyncProgressItem syncProgressItem)
        {
            IsComplete = syncProgressItem.IsComplete;
            Message = syncProgressItem.Message;
            BatchSize = syncProgressItem.BatchSize;
            LocalBatchSpooledCount = syncProgressItem.LocalBatchSpooledCount;
            LocalBatchAppliedCount = syncProgressItem.LocalBatchAppliedCount;
            RemoteBatchSpooledCount = syncProgressItem.RemoteBatchSpooledCount;
            RemoteBatchAppliedCount = syncProgressItem.RemoteBatchAppliedCount;
            RemoteChangesAppliedCount = syncProgressItem.RemoteChangesAppliedCount;
            LastModifiedDate = syncProgressItem.LastModifiedDate;
        }
    }
}
