/*
 * Event data marked Serializable. Both values can also be replaced through their setters after
 * construction.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Carries the available updates to subscribers, and whether the notification may hide itself.
    /// </summary>
    [Serializable]
    public class UpdatesAvailableEventArgs : EventArgs
    {
        public UpdatesAvailableEventArgs(List<Update> availableUpdates, bool enableAutoHide)
        {
            // The list is stored as given, with no copy and no null check, so the caller's later
            // changes to it show through AvailableUpdates.
            AvailableUpdates = availableUpdates;
            EnableAutoHide = enableAutoHide;
        }

        public List<Update> AvailableUpdates
        {
            get => availableUpdates;
            set => availableUpdates = value;
        }

        public bool EnableAutoHide
        {
            get => enableAutoHide;
            set => enableAutoHide = value;
        }

        private List<Update> availableUpdates;

        private bool enableAutoHide;
    }
}
