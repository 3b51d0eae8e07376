using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Why a check for updates failed, with its extra data, and whether the check was a
    /// scheduled (automatic) one.
    /// </summary>
    [Serializable]
    public class CheckForUpdatesErrorEventArgs : EventArgs
    {
        public CheckForUpdatesErrorEventArgs(CheckForUpdatesError error, object data, bool automaticCheckForUpdates)
        {
            Error = error;
            Data = data;
            AutomaticCheckForUpdates = automaticCheckForUpdates;
        }

        public CheckForUpdatesError Error { get; }

        public object Data { get; }

        public bool AutomaticCheckForUpdates { get; }
    }
}
