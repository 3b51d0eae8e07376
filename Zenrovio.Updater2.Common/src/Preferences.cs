using System;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Commonly used preferences shared between Updater2Server and Updater2.
    /// </summary>
    [Serializable]
    public class Preferences {
        #region Properties - Serialization/Deserialization
        /// <summary>
        /// Scheduler frequency that determines whether to check for updates once, daily, or weekly.
        /// </summary>
        public SchedulerFrequency SchedulerFrequency {
            // No initializer, so a new instance starts at the enum member whose value is 0.
            get;
            set;
        }

        /// <summary>
        /// The time of day to check if the SchedulerFrequency is Daily or Weekly.
        /// </summary>
        public SchedulerTime SchedulerTime {
            get;
            set;
        }

        /// <summary>
        /// True to automatically download updates that are found.
        /// </summary>
        public bool AutomaticallyDownload {
            // Like the other properties without an initializer, this starts false. Only
            // CheckForUpdatesFromInternet starts true.
            get;
            set;
        }

        /// <summary>
        /// True to automatically install updates that are found.
        /// </summary>
        public bool AutomaticallyInstall {
            get;
            set;
        }

        /// <summary>
        /// The URL to check if an Internet connection is available.
        /// </summary>
        public Uri TestUri {
            // Starts null until assigned, so readers must handle a missing test address.
            get;
            set;
        }

        /// <summary>
        /// True if any update has been hidden by the user.
        /// </summary>
        public bool IsAnyUpdateHidden {
            get;
            set;
        }

        /// <summary>
        /// True to clear the list of hidden updates on the next check for updates.
        /// </summary>
        public bool ClearHiddenUpdates {
            get;
            set;
        }

        /// <summary>
        /// Sets a network location for the InternalServer Machine to check for updates. Syntax is UNC style for the share \\servername\sharename\. If this is an empty string or null, use the default InternalServer location instead.
        /// </summary>
        public string CheckForUpdatesNetworkLocation {
            // Null and empty both mean "use the default location", so check both, e.g. with
            // string.IsNullOrEmpty, not just one.
            get;
            set;
        }

        /// <summary>
        /// Check for updates from the internet via HTTP. Set this to false to look at a network location instead. Should not apply to an InternalServerMachine.
        /// </summary>
        public bool CheckForUpdatesFromInternet { get; set; } = true;

        #endregion
    }
}
