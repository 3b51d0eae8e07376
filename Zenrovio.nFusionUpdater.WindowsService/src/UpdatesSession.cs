/*
 * Holds the service's persisted update session: the updater state, the list of known updates,
 * download settings, the install queue, and the Guids of the update being installed and of a
 * downloaded update. The derived flags scan the update list again on every read. Reset returns the
 * session fields to their defaults. Load and Save go through PersistedSettingsHelper, and
 * disposing the session saves it, so a using block writes it back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    public class UpdatesSession : IDisposable, IPersistedSettings
    {
        #region Private Fields

        private UpdaterState state;
        private List<Update> updates = new List<Update>();
        private bool automaticCheckForUpdates;
        private bool saveToDisk;
        private string downloadFolder;
        private SerializableGuidQueue installQueue = new SerializableGuidQueue();
        /// <summary>
        /// Reset sets this back to Guid.Empty.
        /// </summary>
        private Guid currentInstallingUpdate;
        private bool processDownloadedUpdateWhenUserLogsIn;
        private Guid downloadedUpdateId;
        private CheckForUpdatesErrorEventArgs checkForUpdatesError;

        #endregion

        #region Public Properties

        public UpdaterState State
        {
            get { return state; }
            set { state = value; }
        }

        public List<Update> Updates
        {
            get { return updates; }
            set { updates = value; }
        }

        /// <summary>
        /// True when no update has RequiresUser set; an empty list also gives true, because Exists
        /// finds no match.
        /// </summary>
        public bool AllUpdatesAreSilent
        {
            get { return !updates.Exists(update => update.RequiresUser); }
        }

        /// <summary>
        /// True if any update's DownloadError differs from None; an empty list gives false.
        /// </summary>
        public bool DownloadErrors
        {
            get { return updates.Exists(update => update.DownloadError != DownloadError.None); }
        }

        public bool Errors
        {
            get { return updates.Exists(update => update.HasError()); }
        }

        public bool AutomaticCheckForUpdates
        {
            get { return automaticCheckForUpdates; }
            set { automaticCheckForUpdates = value; }
        }

        public bool SaveToDisk
        {
            get { return saveToDisk; }
            set { saveToDisk = value; }
        }

        public string DownloadFolder
        {
            get { return downloadFolder; }
            set { downloadFolder = value; }
        }

        /// <summary>
        /// Assigning a new queue swaps the instance, so references taken earlier keep pointing at
        /// the old queue.
        /// </summary>
        public SerializableGuidQueue InstallQueue
        {
            get { return installQueue; }
            set { installQueue = value; }
        }

        public Guid CurrentInstallingUpdate
        {
            get { return currentInstallingUpdate; }
            set { currentInstallingUpdate = value; }
        }

        public bool ProcessDownloadedUpdateWhenUserLogsIn
        {
            get { return processDownloadedUpdateWhenUserLogsIn; }
            set { processDownloadedUpdateWhenUserLogsIn = value; }
        }

        public Guid DownloadedUpdateId
        {
            get { return downloadedUpdateId; }
            set { downloadedUpdateId = value; }
        }

        public CheckForUpdatesErrorEventArgs CheckForUpdatesError
        {
            get { return checkForUpdatesError; }
            set { checkForUpdatesError = value; }
        }

        #endregion

        #region Public Methods

        // reset the session
        internal void Reset()
        {
            State = UpdaterState.Ready;
            // Clears the existing list and queue in place rather than allocating new ones, so any
            // code holding those references sees them emptied.
            Updates.Clear();
            AutomaticCheckForUpdates = false;
            SaveToDisk = false;
            DownloadFolder = string.Empty;
            InstallQueue.Clear();
            CurrentInstallingUpdate = Guid.Empty;
            ProcessDownloadedUpdateWhenUserLogsIn = false;
            DownloadedUpdateId = Guid.Empty;
            CheckForUpdatesError = null;
        }

        #endregion

        #region Persistence Methods

        private PersistedSettingsHelper<UpdatesSession> helper = new PersistedSettingsHelper<UpdatesSession>();

        private string fileName;
        /// <summary>
        /// XmlIgnore keeps the storage path out of the serialized session.
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Reads and builds a session from the given file through the static helper.
        /// </summary>
        internal static UpdatesSession Load(string fileName)
        {
            return PersistedSettingsHelper<UpdatesSession>.Load(fileName);
        }

        public void Save()
        {
            // Writes the current session through the static helper.
            PersistedSettingsHelper<UpdatesSession>.Save(this);
        }

        /// <summary>
        /// Explicit implementation: disposing through an IDisposable reference, as a using block
        /// does, saves the session rather than releasing resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            Save();
        }

        #endregion
    }
}
