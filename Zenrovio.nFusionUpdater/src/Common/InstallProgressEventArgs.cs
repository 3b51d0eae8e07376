using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// How many of the updates of the session are installed.
    /// </summary>
    [Serializable]
    public class InstallProgressEventArgs : EventArgs
    {
        public InstallProgressEventArgs(int installedUpdatesCount, int totalUpdatesCount)
        {
            InstalledUpdatesCount = installedUpdatesCount;
            TotalUpdatesCount = totalUpdatesCount;
        }

        public int InstalledUpdatesCount { get; }

        public int TotalUpdatesCount { get; }
    }
}
