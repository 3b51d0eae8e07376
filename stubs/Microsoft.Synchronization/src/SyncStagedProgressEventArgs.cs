// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization, which no registry serves: session progress of one provider in one stage.
using System;

namespace Microsoft.Synchronization
{
    public enum SyncProviderPosition
    {
        Unknown = 0,
        Local = 1,
        Remote = 2
    }

    public enum SessionProgressStage
    {
        ChangeEnumeration = 1
    }

    public class SyncStagedProgressEventArgs : EventArgs
    {
        public SyncStagedProgressEventArgs(SyncProviderPosition reportingProvider, SessionProgressStage stage, uint completedWork, uint totalWork)
        {
            ReportingProvider = reportingProvider;
            Stage = stage;
            CompletedWork = completedWork;
            TotalWork = totalWork;
        }

        public SyncProviderPosition ReportingProvider { get; }

        public SessionProgressStage Stage { get; }

        public uint CompletedWork { get; }

        public uint TotalWork { get; }
    }
}
