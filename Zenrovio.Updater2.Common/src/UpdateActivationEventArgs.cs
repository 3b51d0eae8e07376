using System;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Event arguments returned in events from UpdateActivator
    /// </summary>
    public class UpdateActivationEventArgs : EventArgs {
        private Update update;

        /// <summary>
        /// No null check. The setter is public, so a handler can replace the update, and later
        /// handlers then see the replaced value.
        /// </summary>
        public UpdateActivationEventArgs(Update update) {
            Update = update;
        }

        /// <summary>
        /// Sets and retrieves the update that is being installed.
        /// </summary>
        public Update Update {
            get { return update; }
            set { update = value; }
        }
    }
}
