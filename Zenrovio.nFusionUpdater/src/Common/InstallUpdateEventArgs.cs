using System;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Asks the user side to install a downloaded update from its file.
    /// </summary>
    [Serializable]
    public class InstallUpdateEventArgs : EventArgs
    {
        public InstallUpdateEventArgs(Update update, string fileName, bool alreadyInProgress)
        {
            Update = update;
            FileName = fileName;
            AlreadyInProgress = alreadyInProgress;
        }

        public Update Update { get; }

        public string FileName { get; }

        /// <summary>
        /// The installation had been started before (e.g. before a restart of the service).
        /// </summary>
        public bool AlreadyInProgress { get; }
    }
}
