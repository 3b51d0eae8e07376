// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization, which no registry serves: the change counts of a finished session (filled only by a session that ran).
using System;

namespace Microsoft.Synchronization
{
    public class SyncOperationStatistics
    {
        public DateTime SyncStartTime { get; internal set; }

        public DateTime SyncEndTime { get; internal set; }

        public int UploadChangesApplied { get; internal set; }

        public int UploadChangesFailed { get; internal set; }

        public int UploadChangesTotal { get; internal set; }

        public int DownloadChangesApplied { get; internal set; }

        public int DownloadChangesFailed { get; internal set; }

        public int DownloadChangesTotal { get; internal set; }
    }
}
