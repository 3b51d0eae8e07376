/*
 * Runs the updater's check, download, validate and install flow as an object that remoting clients
 * reach by reference. Interface calls from UI clients and applications, scheduler ticks and
 * download-manager events all read and change one lazily loaded UpdatesSession plus values in
 * Configuration. Results go back to clients only through events. Each raiser drops a subscriber
 * that throws RemotingException. Work that needs an attached client is handed to event
 * subscribers: server checks, hashing of protected files and running installers. When no
 * subscriber answers, flags put the work off until SendMissedEvents runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Web.Services.Protocols;
using Microsoft.Win32;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Updater2.Common;
using Convert = System.Convert;
using DirectoryNotFoundException = System.IO.DirectoryNotFoundException;
using File = System.IO.File;
using IOException = System.IO.IOException;
using Timer = System.Timers.Timer;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    /// <summary>
    /// Deriving from MarshalByRefObject makes remote callers hold a proxy to this one instance, so
    /// session state and subscriber lists are shared by every client. InitializeLifetimeService at
    /// the end keeps the object from expiring.
    /// </summary>
    public class ServiceInterface :
        MarshalByRefObject,
        IUpdaterServiceUIController,
        IApplicationHelper,
        IUpdatesServer,
        ICredentialsPrompt,
        IDisposable
    {
        /// <summary>
        /// Carries both flags into checkForUpdatesWorker_DoWork through the RunWorkerAsync
        /// argument, because DoWork receives only e.Argument.
        /// </summary>
        private class CheckForUpdatesArguments
        {
            /// <summary>
            /// True for scheduled or startup checks and stored in Session.AutomaticCheckForUpdates.
            /// That flag then decides which notifications are displayed and whether downloads and
            /// installs start without the user.
            /// </summary>
            public bool Automatic { get; set; }
            /// <summary>
            /// Chooses the application list in CheckForUpdates: true asks about every known
            /// application, false asks only about registered ones.
            /// </summary>
            public bool FromSystemTray { get; set; }
        }

        #region Private Members
        /// <summary>
        /// Lock object for the lazy load in the Session getter. The null test sits outside the
        /// lock, so the lock covers only the load and the startup state check.
        /// </summary>
        private object sessionSyncObject = new object();
        /// <summary>
        /// Backing field for the lazy UpdatesServer property. Assigning null through the setter
        /// makes the next access build a new server.
        /// </summary>
        private IUpdatesServer updatesServer;
        private ILoggingServer loggingServer;
        private UpdatesSession session;
        private IProxyCredentialsManager proxyCredentialsManager;
        /// <summary>
        /// Backing delegates for the explicit interface events below. Each matching On... method
        /// walks the invocation list and removes a subscriber whose call throws RemotingException.
        /// </summary>
        private ProxyCredentialsRequiredHandler proxyCredentialsRequired;
        private EventHandler<DownloadProgressEventArgs> downloadProgress;
        private EventHandler<InstallUpdateEventArgs> installUpdateRequired;
        private EventHandler<InstallProgressEventArgs> installProgress;
        private EventHandler<StateChangedEventArgs> stateChanged;
        private EventHandler<EventArgs> exited;
        /// <summary>
        /// A returning event: the first subscriber that answers supplies the UpdateWrapper for a
        /// server check made on the service's behalf.
        /// </summary>
        private EventHandler<CheckForUpdatesEventArgs, UpdateWrapper> checkForUpdatesRequested;
        private EventHandler<EventArgs> isServiceManagerAttached;
        private EventHandler<EventArgs> clientsTimeNotInSyncWithServer;
        /// <summary>
        /// A returning event used when the service cannot hash a downloaded file itself; the
        /// subscriber computes the FileHash.
        /// </summary>
        private EventHandler<CalculateFileHashEventArgs, FileHash> calculateFileHash;
        /// <summary>
        /// Recreated by InitializeCheckForUpdatesWorker whenever a new check must start while the
        /// current worker is still busy.
        /// </summary>
        private BackgroundWorker checkForUpdatesWorker;
        private const string inspireApplicationName = "Inspire OS";
        /// <summary>
        /// True only while ProcessDownloadedUpdate is hashing a file. ShowState then sends a
        /// validating progress event instead of asking the download manager for progress.
        /// </summary>
        private bool validatingDownloadedUpdate;
        /// <summary>
        /// Set when no client accepted an install request. It forces the downloaded-state
        /// notification to display, and SendMissedEvents clears it.
        /// </summary>
        private bool installUpdatesWhenUserLogsIn;
        private IDownloadManager downloadManager;
        private Scheduler scheduler;
        /// <summary>
        /// Set when an automatic check could not reach a client. SendMissedEvents then runs the
        /// check and clears the flag.
        /// </summary>
        private bool checkForUpdatesWhenUserLogsIn;
        /// <summary>
        /// One-shot timer that retries the startup check every minute while the installer registry
        /// flag reports an unfinished install.
        /// </summary>
        private Timer notInstalledTimer;
        private IApplicationRegistry applicationRegistry;
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor only starts a background worker. The scheduler, check worker and
        /// download manager exist only once Initialize has run on that thread.
        /// </summary>
        internal ServiceInterface()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += Initialize;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The order matters. The check worker must exist before the startup check may start it,
        /// and the download manager must exist before an interrupted download is queued on it. Any
        /// failure is logged and rethrown, and the BackgroundWorker captures the rethrown exception
        /// in its completion result.
        /// </summary>
        private void Initialize(object sender, DoWorkEventArgs e)
        {
            try
            {
                ((BackgroundWorker)sender).Dispose();

                InitializeCheckForUpdatesWorker();

                CreateDownloadManager();

                scheduler = new Scheduler();
                scheduler.TaskTimeArrived += scheduler_TaskTimeArrived;
                // Applies the stored frequency and time. TaskTimeArrived then drives
                // AutomaticCheckForUpdates on each scheduled tick.
                scheduler.SetPreferences(Configuration.SchedulerFrequency, Configuration.SchedulerTime);

                // Each of these three reads Session, so the first call loads the session file and
                // clears stale states before the downloaded and downloading checks look at it.
                CheckForUpdatesAtStartupIfAppropriate();
                CheckforDownloadedUpdatesAtStartup();
                CheckforDownloadingUpdatesAtStartup();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface initialization");
                throw;
            }
        }

        /// <summary>
        /// Shows downloaded updates again only once the date from SaveUserChoice has passed.
        /// Example: choosing Tomorrow at 15:00 on day D stores midnight of D+1, so a restart at
        /// 18:00 on D shows nothing and a restart at 08:00 on D+1 forces the display.
        /// </summary>
        private void CheckforDownloadedUpdatesAtStartup()
        {
            var postponedDateHasElapsed = (DateTime.Now >= Configuration.PostponedDate);
            var updateWasDownloaded = (Session.State == UpdaterState.UpdatesDownloaded);

            if (updateWasDownloaded && postponedDateHasElapsed)
            {
                NotifyUpdatesDownloadedState(forceDisplay: true);
            }
        }

        /// <summary>
        /// Restarts an interrupted download. Only Updates[0] is queued again, into its saved
        /// DownloadDirectory, and the call goes through the concrete DownloadManager type because
        /// DownloadNextUpdate is not on the interface.
        /// </summary>
        private void CheckforDownloadingUpdatesAtStartup()
        {
            var updateIsDownloading = (Session.State == UpdaterState.DownloadingUpdates);
            if (updateIsDownloading && Session.Updates.Count > 0)
            {
                downloadManager.QueueUpdate(Session.Updates[0], Session.Updates[0].DownloadDirectory);
                ((DownloadManager)downloadManager).DownloadNextUpdate();
            }
        }

        /// <summary>
        /// Stores the date from GetReminderDateAndEventType as PostponedDate for every choice. The
        /// re-download and delete choices are not logged here because the interface methods
        /// ReDownloadUpdates and DeleteUpdates log them.
        /// </summary>
        public void SaveUserChoice(UpdateInstallChoice choice)
        {
            var reminderDateAndAction = GetReminderDateAndEventType(choice);
            Configuration.PostponedDate = reminderDateAndAction.Item1;
            if (choice != UpdateInstallChoice.ReDownloadUpdate && choice != UpdateInstallChoice.DeleteUpdate)
            {
                LogUserChoice(reminderDateAndAction.Item2);
            }
        }

        /// <summary>
        /// Gets the commited update and passes it along to the logging server for updating
        /// </summary>
        /// <param name="updateEvent"></param>
        private void LogUserChoice(UpdateEvent updateEvent)
        {
            // Logs against the id at the head of InstallQueue. The queue is not changed, so the
            // same id is still dequeued later for install or deletion.
            var commitedUpdateId = Session.InstallQueue.Peek();
            LogUpdateDownloadedUserChoice(commitedUpdateId, updateEvent);
        }

        /// <summary>
        /// Gets the date/time that the user wants to be reminded/have the app automatically update
        /// and the event that is to be logged on the backend.
        /// Requires a user choice and returns a tuple of date and <see cref="UpdateEvent"/>
        /// </summary>
        /// <param name="choice"></param>
        /// <returns></returns>
        private Tuple<DateTime, UpdateEvent> GetReminderDateAndEventType(UpdateInstallChoice choice)
        {
            // Now, ReDownloadUpdate and DeleteUpdate take the current time. Tomorrow and NextWeek
            // take midnight of today plus one or seven days. Example: any time on day D gives D+1
            // 00:00 for Tomorrow and D+7 00:00 for NextWeek.
            switch (choice)
            {
                case UpdateInstallChoice.Now:
                    return new Tuple<DateTime, UpdateEvent>(DateTime.Now, UpdateEvent.UpdateDownloadedUserChoiceInstallNow);
                case UpdateInstallChoice.ReDownloadUpdate:
                    return new Tuple<DateTime, UpdateEvent>(DateTime.Now, UpdateEvent.UpdateDownloadedUserChoiceReDownloadUpdate);
                case UpdateInstallChoice.DeleteUpdate:
                    return new Tuple<DateTime, UpdateEvent>(DateTime.Now, UpdateEvent.UpdateDownloadedUserChoiceDeleteUpdate);
                case UpdateInstallChoice.Tomorrow:
                    return new Tuple<DateTime, UpdateEvent>(DateTime.Today + TimeSpan.FromDays(1), UpdateEvent.UpdateDownloadedUserChoiceRemindTomorrow);
                case UpdateInstallChoice.NextWeek:
                    return new Tuple<DateTime, UpdateEvent>(DateTime.Today + TimeSpan.FromDays(7), UpdateEvent.UpdateDownloadedUserChoiceRemindNextWeek);
                default:
                    // Any other enum value throws, and then SaveUserChoice neither stores a date
                    // nor logs.
                    throw new ArgumentOutOfRangeException("choice", choice, null);
            }
        }

        /// <summary>
        /// A busy BackgroundWorker cannot be restarted, so this swaps in a new worker wired to the
        /// same handlers. Cancellation support lets CancelUpdates call CancelAsync, which DoWork
        /// reads through CancellationPending.
        /// </summary>
        private void InitializeCheckForUpdatesWorker()
        {
            if (checkForUpdatesWorker != null)
            {
                checkForUpdatesWorker.Dispose();
            }

            checkForUpdatesWorker = new BackgroundWorker();
            checkForUpdatesWorker.DoWork += checkForUpdatesWorker_DoWork;
            checkForUpdatesWorker.RunWorkerCompleted += checkForUpdatesWorker_RunWorkerCompleted;
            checkForUpdatesWorker.WorkerSupportsCancellation = true;
        }

        private IUpdatesServer UpdatesServer
        {
            get
            {
                if (updatesServer == null)
                {
                    // Passes this instance and the proxy credentials manager to the factory.
                    // SetPreferences nulls the field when the update source changes, so the next
                    // check uses the new location.
                    updatesServer = UpdatesServerFactory.GetUpdatesServer(this, ProxyCredentialsManager);
                }
                return updatesServer;
            }
            set { updatesServer = value; }
        }

        private ILoggingServer LoggingServer
        {
            get
            {
                if (loggingServer == null)
                {
                    // Built on first use with the same credentials manager as the updates server.
                    // Nothing in this class resets it.
                    loggingServer = LoggingServerFactory.GetLoggingServer(ProxyCredentialsManager);
                }
                return loggingServer;
            }
            set { loggingServer = value; }
        }

        private UpdatesSession Session
        {
            get
            {
                // On first access the session is loaded from SessionFileLocation and cleaned by
                // CheckForInvalidSessionStartUpState. Later accesses return the same object.
                if (session == null)
                {
                    lock (sessionSyncObject)
                    {
                        session = UpdatesSession.Load(Configuration.SessionFileLocation);
                        // Runs after the field is assigned, so its own Session reads return the
                        // loaded object and do not load the file again.
                        CheckForInvalidSessionStartUpState();
                    }
                }
                return session;
            }
        }

        private IProxyCredentialsManager ProxyCredentialsManager
        {
            get
            {
                if (proxyCredentialsManager == null)
                {
                    // Builds the credential store from the Configuration location, key and IV.
                    // This instance is passed as the ICredentialsPrompt, so credential prompts
                    // come back through PromptForCredentials to subscribed clients.
                    proxyCredentialsManager = new CredentialsManager(
                        Configuration.CredentialsStoreLocation,
                        Configuration.RijndaelKey,
                        Configuration.RijndaelIV,
                        this,
                        "UpdaterUser");
                }
                return proxyCredentialsManager;
            }
        }
        #endregion

        #region IUpdaterServiceUIController Members
        /// <summary>
        /// A UI-requested check is manual (automatic false) and covers every known application
        /// (fromSystemTray true). The interface methods below log any exception with a context
        /// message and rethrow it so the remote caller sees it.
        /// </summary>
        void IUpdaterServiceUIController.CheckForUpdates()
        {
            try
            {
                CheckForUpdatesAndNewApplications(false, true);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface check for updates");
                throw;
            }
        }

        void IUpdaterServiceUIController.DownloadUpdates(List<Update> updates)
        {
            try
            {
                DownloadUpdates(updates);
            }
            catch (Exception ex)
            {
                // The error message lists the ids, each with a leading space. Example: ids A and B
                // give "ServiceInterface downloading updates A B".
                var stringBuilder = new StringBuilder();
                foreach (var update in updates)
                {
                    stringBuilder.Append(" ");
                    stringBuilder.Append(update.Id.ToString());
                }

                var message = String.Format(CultureInfo.InvariantCulture,
                    "ServiceInterface downloading updates{0}", stringBuilder);

                ErrorLog.LogException(ex, message);
                throw;
            }
        }

        void IUpdaterServiceUIController.SaveUpdates(List<Update> updates, string downloadDirectory)
        {
            try
            {
                // A non-empty downloadDirectory makes DownloadUpdates set SaveToDisk. The files
                // then go there and are kept after activation instead of being deleted.
                DownloadUpdates(updates, downloadDirectory);
            }
            catch (Exception ex)
            {
                var stringBuilder = new StringBuilder();
                foreach (var update in updates)
                {
                    stringBuilder.Append(" ");
                    stringBuilder.Append(update.Id.ToString());
                }

                var message = String.Format(CultureInfo.InvariantCulture,
                                            "ServiceInterface downloading updates{0} to {1}",
                                            stringBuilder,
                                            downloadDirectory);


                ErrorLog.LogException(ex, message);
                throw;
            }
        }

        void IUpdaterServiceUIController.ProcessUncheckedUpdates(List<Guid> uncheckedUpdateIds)
        {
            try
            {
                // The unchecked ids are stored in Configuration and read by DoWork, which leaves
                // such updates unselected on later checks.
                ProcessUncheckedUpdates(uncheckedUpdateIds);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface processing unchecked updates");
                throw;
            }
        }

        void IUpdaterServiceUIController.InstallUpdates()
        {
            try
            {
                InstallUpdates();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface installing updates");
                throw;
            }
        }

        /// <summary>
        /// Re-downloads the update that was commited to be installed
        /// </summary>
        void IUpdaterServiceUIController.ReDownloadUpdates()
        {
            // Logs the re-download choice for the head of the install queue, deletes every queued
            // update's files, then downloads the same list again. The list is read before
            // DeleteUpdates, from the field that the Session access just above has loaded.
            var commitedUpdateId = Session.InstallQueue.Peek();
            var updates = session.Updates;
            LogUpdateDownloadedUserChoice(commitedUpdateId, UpdateEvent.UpdateDownloadedUserChoiceReDownloadUpdate);
            DeleteUpdates();
            DownloadUpdates(updates);
        }

        void IUpdaterServiceUIController.ProcessInstalledUpdate(Update update)
        {
            try
            {
                // Called by the client once an installer has finished. It records the result and
                // moves on to the next queued install.
                ProcessInstalledUpdate(update);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface process installed update");
                throw;
            }
        }

        void IUpdaterServiceUIController.CancelUpdates(bool deleteFiles)
        {
            try
            {
                CancelUpdates(deleteFiles);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface cancel all downloads");
                throw;
            }
        }

        /// <summary>
        /// Deletes the update that was commited to be installed
        /// </summary>
        void IUpdaterServiceUIController.DeleteUpdates()
        {
            // Logs the delete choice for the queued head update, removes all queued files, resets
            // the session and sends the resulting state without forcing it to display.
            var commitedUpdateId = Session.InstallQueue.Peek();
            LogUpdateDownloadedUserChoice(commitedUpdateId, UpdateEvent.UpdateDownloadedUserChoiceDeleteUpdate);
            DeleteUpdates();
            Session.Reset();
            ShowState(false);
        }

        /// <summary>
        /// Deletes all downloaded updates that are waiting to be installed
        /// </summary>
        private void DeleteUpdates()
        {
            try
            {
                // Dequeues until the queue is empty. Each pass deletes that update's files and
                // also removes every versioned installer folder (deleteAll true), so the folder
                // sweep repeats once per id. Errors are logged with the cancel message and
                // rethrown.
                while (Session.InstallQueue.Count > 0)
                {
                    var updateId = Session.InstallQueue.Dequeue();
                    DeleteUpdateFiles(updateId);
                    DeleteInspireInstallers(true);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface cancel all downloads");
                throw;
            }
        }

        void IUpdaterServiceUIController.ShowState()
        {
            try
            {
                // A client asking for the state always gets a displayed notification (forceDisplay
                // true).
                ShowState(true);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface showing session state");
                throw;
            }
        }

        void IUpdaterServiceUIController.SendMissedEvents()
        {
            try
            {
                // Clients call this after attaching, so any state and work put off while no client
                // was present can be delivered.
                SendMissedEvents();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface sending missed events");
                throw;
            }
        }

        /// <summary>
        /// Both bit-rate calls return the same stored rate once a download has measured one; until
        /// then they return fixed defaults.
        /// </summary>
        uint IUpdaterServiceUIController.GetMaximumBitRate()
        {
            try
            {
                return GetMaximumBitRate();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface getting maximum bit rate");
                throw;
            }
        }

        uint IUpdaterServiceUIController.GetMinimumBitRate()
        {
            try
            {
                return GetMinimumBitRate();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface getting minimum bit rate");
                throw;
            }
        }

        void IUpdaterServiceUIController.SetPreferences(Preferences preferences)
        {
            try
            {
                SetPreferences(preferences);
            }
            catch (Exception ex)
            {
                // The failure log records the four scheduler and automation values that were being
                // applied.
                var message = String.Format(CultureInfo.InvariantCulture,
                                            "Setting scheduler preferences frequency={0}, time={1}, download={2}, install={3}",
                                            preferences.SchedulerFrequency, preferences.SchedulerTime,
                                            preferences.AutomaticallyDownload, preferences.AutomaticallyInstall);
                ErrorLog.LogException(ex, message);
                throw;
            }
        }

        Preferences IUpdaterServiceUIController.GetPreferences()
        {
            try
            {
                return GetPreferences();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface getting preferences");
                throw;
            }
        }

        string IUpdaterServiceUIController.GetInspireVersion()
        {

            // Not wrapped in a log-and-rethrow block: the private GetInspireVersion swallows
            // errors itself and returns an empty string.
            return GetInspireVersion();

        }

        void IUpdaterServiceUIController.HideUpdates(List<Guid> updateIds)
        {
            try
            {
                HideUpdates(updateIds);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface hiding updates");
                throw;
            }
        }

        void IUpdaterServiceUIController.RestoreHiddenUpdates()
        {
            try
            {
                RestoreHiddenUpdates();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface restoring hidden updates");
                throw;
            }
        }

        void IUpdaterServiceUIController.SetUpdateActivationProcessId(Guid updateId, int activationProcessId)
        {
            try
            {
                SetUpdateActivationProcessId(updateId, activationProcessId);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface setting update activation process Id");
                throw;
            }
        }

        void IUpdaterServiceUIController.Exit()
        {
            try
            {
                // Stops the updater's Windows service. Exit, further down, waits a bounded time
                // for it to stop.
                Exit();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface handling exit");
                throw;
            }
        }

        event ProxyCredentialsRequiredHandler IUpdaterServiceUIController.ProxyCredentialsRequired
        {
            // Explicit interface event accessors store remote subscribers in the private delegate
            // fields that the On... raisers walk.
            add { proxyCredentialsRequired += value; }
            remove { proxyCredentialsRequired -= value; }
        }

        event EventHandler<DownloadProgressEventArgs> IUpdaterServiceUIController.DownloadProgress
        {
            add { downloadProgress += value; }
            remove { downloadProgress -= value; }
        }

        event EventHandler<InstallUpdateEventArgs> IUpdaterServiceUIController.InstallUpdateRequired
        {
            add { installUpdateRequired += value; }
            remove { installUpdateRequired -= value; }
        }

        event EventHandler<InstallProgressEventArgs> IUpdaterServiceUIController.InstallProgress
        {
            add { installProgress += value; }
            remove { installProgress -= value; }
        }

        event EventHandler<StateChangedEventArgs> IUpdaterServiceUIController.StateChanged
        {
            add { stateChanged += value; }
            remove { stateChanged -= value; }
        }

        event EventHandler<EventArgs> IUpdaterServiceUIController.Exited
        {
            add { exited += value; }
            remove { exited -= value; }
        }

        event EventHandler<CheckForUpdatesEventArgs, UpdateWrapper> IUpdaterServiceUIController.CheckForUpdatesRequested
        {
            add { checkForUpdatesRequested += value; }
            remove { checkForUpdatesRequested -= value; }
        }

        event EventHandler<EventArgs> IUpdaterServiceUIController.IsServiceManagerAttached
        {
            add { isServiceManagerAttached += value; }
            remove { isServiceManagerAttached -= value; }
        }

        event EventHandler<EventArgs> IUpdaterServiceUIController.ClientsTimeNotInSyncWithServer
        {
            add { clientsTimeNotInSyncWithServer += value; }
            remove { clientsTimeNotInSyncWithServer -= value; }
        }

        event EventHandler<CalculateFileHashEventArgs, FileHash> IUpdaterServiceUIController.CalculateFileHashRequested
        {
            add { calculateFileHash += value; }
            remove { calculateFileHash -= value; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// An InstallingUpdates state with no current update id cannot be resumed by
        /// SendMissedEvents, so the session is reset. ShowState calls this before every
        /// notification.
        /// </summary>
        private void CheckForInvalidSessionState()
        {
            if (Session.State == UpdaterState.InstallingUpdates &&
                Session.CurrentInstallingUpdate == Guid.Empty)
            {
                Session.Reset();
            }
        }

        /// <summary>
        /// At startup, also discards a manual check that was checking, had failed or had listed
        /// updates. An automatic check in the same states is kept for the next notification.
        /// </summary>
        private void CheckForInvalidSessionStartUpState()
        {
            CheckForInvalidSessionState();

            if ((Session.State == UpdaterState.CheckingForUpdates ||
                Session.State == UpdaterState.CheckForUpdatesError ||
                Session.State == UpdaterState.UpdatesAvailable) &&
                !Session.AutomaticCheckForUpdates)
            {
                Session.Reset();
            }
        }

        private void CheckForUpdatesAndNewApplications(bool automatic, bool fromSystemTray = false)
        {
            // Outside Ready no new check starts, and the current state is sent with forced display
            // so the caller sees what is in progress.
            if (Session.State == UpdaterState.Ready)
            {
                try
                {
                    // While any process with this name is running, the request returns without
                    // checking and without notifying.
                    var process = System.Diagnostics.Process.GetProcessesByName("Inspire.Setup");

                    if (process.Length == 0)
                    {
                        // Calling RunWorkerAsync on a busy BackgroundWorker throws
                        // InvalidOperationException, so a fresh worker is created instead.
                        if (checkForUpdatesWorker.IsBusy)
                        {
                            InitializeCheckForUpdatesWorker();
                        }
                        checkForUpdatesWorker.RunWorkerAsync(new CheckForUpdatesArguments { Automatic = automatic, FromSystemTray = fromSystemTray});
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.LogException(ex, "CheckForUpdatesAndNewApplications handling GetProcess");
                    throw;
                }
            }
            else
            {
                ShowState(true);
            }
        }

        /// <summary>
        /// Runs on the worker thread. The state and automatic flag are stored before the first
        /// notification so that NotifyCheckingForUpdatesState can read them. Cancellation is
        /// checked before the server call and before the marking step, and e.Cancel tells the
        /// completion handler to skip processing.
        /// </summary>
        private void checkForUpdatesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var args = (CheckForUpdatesArguments)e.Argument;

            var updates = new List<Update>();
            Session.State = UpdaterState.CheckingForUpdates;
            Session.AutomaticCheckForUpdates = args.Automatic;
            NotifyCheckingForUpdatesState(forceDisplay: false);

            if (!checkForUpdatesWorker.CancellationPending)
            {
                updates.AddRange(CheckForUpdates(args.FromSystemTray));
            }

            if (!checkForUpdatesWorker.CancellationPending)
            {
                foreach (var update in updates)
                {
                    update.Hidden = Configuration.IsUpdateHidden(update.Id);
                    // Only mandatory updates the user has not unchecked start selected. Example: a
                    // mandatory update that was unchecked gives false, and an optional update
                    // always gives false.
                    update.Selected = (!Configuration.IsUpdateUnchecked(update.Id) && update.Mandatory);
                }
            }

            e.Result = updates;
            e.Cancel = checkForUpdatesWorker.CancellationPending;
        }

        /// <summary>
        /// Exceptions thrown in DoWork arrive here as e.Error and are mapped to
        /// CheckForUpdatesError codes. DirectoryNotFoundException is tested before IOException
        /// because it derives from it, though both map to DirectoryNotFound. The directory comes
        /// from the exception's Data entry, and it is null when the thrower did not set it.
        /// </summary>
        private void checkForUpdatesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (e.Error is ServiceManagerNotRunningException)
                {
                    // With no client to run the check, it is put off until SendMissedEvents and
                    // the session is reset without any error notification.
                    checkForUpdatesWhenUserLogsIn = true;
                    Session.Reset();
                }

                else if (e.Error is ProxyCredentialsCanceledException)
                {
                    // A cancelled proxy prompt is reported to clients but not written to the error
                    // log (logException false).
                    HandleCheckForUpdatesError(e.Error, false, CheckForUpdatesError.ProxyCredentialsCanceled, null);
                }

                else if (e.Error is NoInternetConnectionException)
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.NoInternetConnection, null);
                }

                else if (e.Error is System.Net.WebException)
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.NoServerResponse, null);
                }

                else if (e.Error is SoapException)
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.NoServerResponse, null);
                }

                else if (e.Error is InvalidOperationException)
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.NoServerResponse, null);
                }

                else if (e.Error is DirectoryNotFoundException)
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.DirectoryNotFound, e.Error.Data["Directory"]);
                }

                else if (e.Error is IOException)
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.DirectoryNotFound, e.Error.Data["Directory"]);
                }

                else if (e.Error is UnauthorizedAccessException)
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.UnauthorizedAccess, e.Error.Data["Directory"]);
                }

                else
                {
                    HandleCheckForUpdatesError(e.Error, CheckForUpdatesError.Unknown, null);
                }
            }
            else if (!e.Cancelled)
            {
                // Records the time of the successful check. CheckForUpdatesAtStartupIfAppropriate
                // compares it with today to skip a second startup check on the same day.
                Configuration.LastCheckForUpdatesTime = DateTime.Now;

                var availableUpdates = (List<Update>)e.Result;
                // The session gets its own copy of the list, while the original list is passed on
                // for processing.
                Session.Updates = new List<Update>(availableUpdates);
                ProcessAvailableUpdates(availableUpdates);
            }
        }

        private void HandleCheckForUpdatesError(Exception exception, CheckForUpdatesError error, object data)
        {
            // Convenience overload for the error branches that are logged.
            HandleCheckForUpdatesError(exception, true, error, data);
        }

        private void HandleCheckForUpdatesError(Exception exception, bool logException, CheckForUpdatesError error, object data)
        {
            if (logException)
            {
                ErrorLog.LogException(exception, "ServiceInterface checking for updates");
            }
            // The payload keeps whether the failed check was automatic.
            // NotifyCheckForUpdatesErrorState, reached through ShowState, always marks the
            // notification for display.
            Session.State = UpdaterState.CheckForUpdatesError;
            Session.CheckForUpdatesError = new CheckForUpdatesErrorEventArgs(error, data, Session.AutomaticCheckForUpdates);
            ShowState(false);
        }

        /// <summary>
        /// Makes one server call per application, sending its properties plus five client
        /// properties: country, machine name, OS version, bit width and the client time in
        /// invariant format. Null responses are dropped. Updates are wrapped in new Update objects
        /// and sorted, so the first list element is deterministic for ProcessAvailableUpdates.
        /// </summary>
        private List<Update> CheckForUpdates(bool fromSystemTray)
        {
            var updates = new List<Update>();

            var responses = new List<UpdateWrapper>();
            foreach (var registeredApplication in fromSystemTray ? GetAllApplications() : GetRegisteredApplications())
            {
                var applicationPropertyList = new List<ApplicationProperty>(registeredApplication.Properties);
                applicationPropertyList.Add(new ApplicationProperty("Country", "System.String", GetCountry()));
                applicationPropertyList.Add(new ApplicationProperty("MachineName", "System.String", ClientData.MachineName));
                applicationPropertyList.Add(new ApplicationProperty("OSVersion", "System.String", ClientData.OSVersionString));
                applicationPropertyList.Add(new ApplicationProperty("OSBitWidth", "System.Byte", ClientData.OSBitWidth.ToString()));
                applicationPropertyList.Add(new ApplicationProperty("Time", typeof(DateTime).FullName, ClientData.Time.ToString(CultureInfo.InvariantCulture)));

                UpdateWrapper response = UpdatesServer.CheckForUpdates2(Configuration.ClientId, Configuration.ClientId2, registeredApplication.Name, applicationPropertyList.ToArray(), Configuration.TestMode);
                if (response != null)
                {
                    responses.Add(response);
                }
            }

            // One flag-raising call covers all responses: if any response reports an incorrect
            // client time, the event fires once.
            if (responses.Any((response) => !response.IsTimecorrect))
            {
                OnClientsTimeNotInSyncWithServer();
            }

            // Responses that carry no update are skipped, so an application with nothing new adds
            // no entry.
            foreach (var update in responses.Select((response) => response.Update).Where((update) => update != null))
            {
                updates.Add(new Update(update));
            }

            // Sorts by application name ignoring case, then by version newest first. Example: b
            // 1.0, A 2.0 and a 3.0 sort as a 3.0, A 2.0, b 1.0.
            updates.Sort((update1, update2) =>
                {
                    var comparison = String.Compare(update1.Application, update2.Application, StringComparison.InvariantCultureIgnoreCase);
                    if (comparison == 0)
                    {
                        comparison = update2.Version.CompareTo(update1.Version);
                    }
                    return comparison;
                });

            return updates;

        }

        private void RemovePendingUpdates()
        {
            // Only resets the session. No files are deleted and no state notification is sent.
            Session.Reset();
        }

        /// <summary>
        /// Occurs when Inspire is closing/shutting down
        /// </summary>
        public void InspireClosing()
        {
            try
            {
                // Forces the downloaded-updates notification whenever downloaded updates are
                // waiting as the application closes.
                if (Session.State == UpdaterState.UpdatesDownloaded)
                {
                    NotifyUpdatesDownloadedState(forceDisplay: true);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceInterface showing session state");
                throw;
            }
        }

        /// <summary>
        /// An automatic check needs at least one selected, visible update. With
        /// AutomaticallyDownload set, those updates download when updates come from the internet or
        /// a client is attached; otherwise the check is put off until login. A manual check needs
        /// any visible update. It reuses an installer already on disk, else it lists the updates,
        /// and with none left it reports NoUpdatesAvailable.
        /// </summary>
        private void ProcessAvailableUpdates(List<Update> availableUpdates)
        {
            if (Session.AutomaticCheckForUpdates)
            {
                if (availableUpdates != null && availableUpdates.Exists(UpdateIsAppropriateForAutomaticCheckForUpdates))
                {
                    // When updates come from a configured network location instead of the
                    // internet, downloading additionally requires an attached client.
                    bool accessingLimitedNetwork = !Configuration.CheckForUpdatesFromInternet;
                    if (Configuration.AutomaticallyDownload)
                    {
                        if (!accessingLimitedNetwork || IsServiceManagerAvailable())
                        {
                            DownloadUpdates(availableUpdates.FindAll(UpdateIsAppropriateForAutomaticCheckForUpdates));
                        }
                        else
                        {
                            checkForUpdatesWhenUserLogsIn = true;
                            Session.Reset();
                        }
                    }
                    else
                    {
                        Session.State = UpdaterState.UpdatesAvailable;
                        NotifyUpdatesAvailableState(availableUpdates, forceDisplay: false, enableAutoHide: false);
                    }
                }
                else
                {
                    // Nothing suitable from an automatic check: the session is reset and its new
                    // state is sent without forcing a display.
                    Session.Reset();
                    ShowState(false);
                }
            }
            else if (availableUpdates != null && availableUpdates.Exists(UpdateIsAppropriateForManualCheckForUpdates))
            {              
                // Checks only the first element of the sorted list, whether hidden or not, for an
                // installer that already exists.
                var update = availableUpdates.First();
                if (InstallerExistsInCompressedFormat(update) || InstallerExistsInDeCompressedFormat(update))
                {
                    // A local installer skips the download. The update is queued as Extracted in
                    // the default folder, and ShowState reports it through the downloaded
                    // notification.
                    Session.State = UpdaterState.Extracted;
                    update.State = UpdateState.Extracted;
                    Session.InstallQueue.Enqueue(update.Id);
                    Session.DownloadFolder = Configuration.DefaultDownloadDirectory;
                    ShowState(false);
                }
                else
                {
                    Session.State = UpdaterState.UpdatesAvailable;
                    NotifyUpdatesAvailableState(availableUpdates, forceDisplay: false, enableAutoHide: false);
                }
            }
            else
            {
                Session.State = UpdaterState.CheckForUpdatesError;
                Session.CheckForUpdatesError = new CheckForUpdatesErrorEventArgs(CheckForUpdatesError.NoUpdatesAvailable, null, Session.AutomaticCheckForUpdates);
                ShowState(false);
            }
        }

        private bool IsServiceManagerAvailable()
        {
            // True when at least one client subscriber answered the attached query without a
            // remoting failure.
            return OnIsServiceManagerAttached();
        }

        private bool UpdateIsAppropriateForAutomaticCheckForUpdates(Update update)
        {
            // Automatic checks act only on updates that DoWork selected and that the user has not
            // hidden.
            return (update.Selected && !update.Hidden);
        }

        private bool UpdateIsAppropriateForManualCheckForUpdates(Update update)
        {
            return (!update.Hidden);
        }

        private string GetTargetAudience()
        {
            // Each property getter returns null on any registry failure. The bill-to and version
            // getters return an empty string instead of null.
            string targetAudience = null;
            try
            {
                targetAudience = GetApplicationProperty(inspireApplicationName, "targetAudience");
            }
            catch
            {
            }
            return targetAudience;
        }

        private string GetLocale()
        {
            string locale = null;
            try
            {
                locale = GetApplicationProperty(inspireApplicationName, "locale");
            }
            catch
            {
            }
            return locale;
        }

        private string GetManufacturer()
        {
            string manufacturer = null;
            try
            {
                manufacturer = GetApplicationProperty(inspireApplicationName, "manufacturer");
            }
            catch
            {
            }
            return manufacturer;
        }

        private string GetBillToAccountNumber()
        {
            string billToAccountNumber = null;
            try
            {
                billToAccountNumber = GetApplicationProperty(inspireApplicationName, "BillToAccountNumber");
            }
            catch
            {
            }
            return billToAccountNumber ?? string.Empty;
        }

        private string GetShipToAccountNumber()
        {
            string shipToAccountNumber = null;
            try
            {
                shipToAccountNumber = GetApplicationProperty(inspireApplicationName, "ShipToAccountNumber");
            }
            catch
            {
            }
            return shipToAccountNumber;
        }

        private string GetCountry()
        {
            string country = null;
            try
            {
                country = GetApplicationProperty(inspireApplicationName, "Country");
            }
            catch
            {
            }
            return country;
        }

        private string GetInspireVersion()
        {
            string inspireVersion = null;
            try
            {
                inspireVersion = GetApplicationProperty(inspireApplicationName, "Version");
            }
            catch
            {
            }
            return inspireVersion ?? string.Empty;
        }

        private void DownloadUpdates(List<Update> updates)
        {
            DownloadUpdates(updates, null);
        }

        private void DownloadUpdates(List<Update> updates, string destination)
        {
            // Replaces the session list with a copy of the requested updates. This drops any other
            // updates from an earlier check, which GetSessionUpdate will then not find.
            Session.Updates = new List<Update>(updates);
            Session.SaveToDisk = !string.IsNullOrEmpty(destination);
            // DownloadFolder must be set before the loop, because GetUpdateDirectory builds each
            // target from it. Example: a null destination gives the default directory plus the
            // fixed installer subfolder.
            Session.DownloadFolder = Session.SaveToDisk ? destination : Configuration.DefaultDownloadDirectory;

            // Each download batch gets a new manager. The previous one and anything queued in it
            // are disposed.
            CreateDownloadManager();
            foreach (var update in Session.Updates)
            {
                // Files saved to a user-chosen folder are kept after install; default-folder
                // downloads are deleted by ProcessInstalledUpdate.
                update.DeleteAfterActivation = !Session.SaveToDisk;
                downloadManager.QueueUpdate(update, this.GetUpdateDirectory(update));
            }
            downloadManager.StartDownload();
            Session.State = UpdaterState.DownloadingUpdates;
            ShowState(false);
            // The unchecked marks for these updates are removed from Configuration once they start
            // downloading.
            Configuration.RemoveUncheckedUpdates(updates);
        }

        private void ProcessUncheckedUpdates(List<Guid> uncheckedUpdateIds)
        {
            Configuration.UncheckUpdates(uncheckedUpdateIds);
        }

        /// <summary>
        /// The path is the session download folder, then the fixed installer subfolder, then the
        /// file name taken from the URL of the first file only. Example: a URL ending in
        /// files/pkg.zip gives DownloadFolder\subfolder\pkg.zip.
        /// </summary>
        private string GetUpdateFileName(Update update)
        {
            return Path.Combine(Session.DownloadFolder, "InspireSetup",
                Path.GetFileName(update.Files[0].Url));
        }

        private string GetUpdateDirectory(Update update)
        {
            // Every update in one download folder gets the same directory from this, which
            // DeleteUpdateFiles removes whole when SaveToDisk is false.
            return Path.GetDirectoryName(GetUpdateFileName(update));
        }

        private void ProcessDownloadedUpdate(Update update)
        {
            // Tells clients that validation has begun. ShowState repeats this event while
            // validatingDownloadedUpdate is true.
            OnDownloadProgress(new DownloadProgressEventArgs(true));

            try
            {
                validatingDownloadedUpdate = true;

                var fileName = GetUpdateFileName(update);

                // Hashing may go through a client (see CalculateFileHash). With no client,
                // ServiceManagerNotRunningException leaves the try, and the catch below defers the
                // work.
                var observed = CalculateFileHash(fileName);
                var expected = (FileHash)update.Files[0].HashValue;

                // On a mismatch the files are deleted, the update is marked with a validation
                // error and the session switches state. The early return keeps the id out of
                // InstallQueue.
                if (!observed.Equals(expected))
                {
                    DeleteUpdateFiles(update.Id);
                    try
                    {
                        // Both hashes are cast to byte arrays only for the log text. If a cast or
                        // conversion fails, a generic line is logged instead, and the error
                        // handling below still runs.
                        var base64Expected = Convert.ToBase64String((byte[])expected);
                        var base64Observed = Convert.ToBase64String((byte[])observed);
                        ErrorLog.LogMessage(String.Format(CultureInfo.InvariantCulture, "Download hash code mismatch for update {0} file {1}: expected \"{2}\", observed \"{3}\".", update.Id, fileName, base64Expected, base64Observed));
                    }
                    catch (Exception)
                    {
                        ErrorLog.LogMessage("Unable to compare hash codes. This is likely an issue with the incoming expected hash.");
                    }

                    ProcessDownloadError(update, DownloadError.ValidationError, null);
                    Session.State = UpdaterState.UpdatesDownloadedValidationError;
                    NotifyUpdatesDownloadedValidationErrorState(forceDisplay:false);
                    return;
                }

                // On success the update is marked Downloaded, the file is opened for reading and
                // running, and the id joins InstallQueue. ProcessLastDownloadComplete and
                // InstallNextUpdate use that queue.
                update.State = UpdateState.Downloaded;

                SetFilePermissions(fileName);

                ErrorLog.DebugTrace("Update \"" + update.Title + "\" downloaded.");

                // The update was downloaded OK.
                Session.InstallQueue.Enqueue(update.Id);
            }
            catch (ServiceManagerNotRunningException)
            {
                // We can't record the start of the update because we don't know the user name, so we have
                // to wait until the user logs in again before calling InstallUpdate.
                Session.ProcessDownloadedUpdateWhenUserLogsIn = true;
                // SendMissedEvents reads this id and the flag above to run validation once a
                // client attaches.
                Session.DownloadedUpdateId = update.Id;
            }
            finally
            {
                // Cleared in every outcome so later ShowState calls return to normal download
                // progress.
                validatingDownloadedUpdate = false;
            }
        }

        private void SetFilePermissions(string fileName)
        {
            try
            {
                // Builds a new security descriptor with a single allow rule giving the Everyone
                // group ReadAndExecute, and applies it to the file. An access-denied failure is
                // only logged; any other failure is logged and rethrown to the download-completed
                // handler.
                FileSecurity fs = new FileSecurity();
                fs.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName, FileSystemRights.ReadAndExecute, AccessControlType.Allow));
                File.SetAccessControl(fileName, fs);
            }
            catch (UnauthorizedAccessException e)
            {
                ErrorLog.LogException(e, "Setting file permissions for " + fileName);
            }
            catch (Exception e)
            {
                ErrorLog.LogException(e, "Setting file permissions for " + fileName);
                throw;
            }
        }

        /// <summary>
        /// Hashes locally first. Only a missing-directory or access-denied failure is handed to a
        /// client, which throws ServiceManagerNotRunningException when none answers. Other
        /// exceptions propagate unchanged.
        /// </summary>
        private FileHash CalculateFileHash(string fileName)
        {
            try
            {
                return FileHash.ComputeFileHash(fileName);
            }
            catch (DirectoryNotFoundException)
            {
                // We get this exception frequently, so we request permissions from the service manager and then try again.
                return OnCalculateFileHashRequested(fileName);
            }
            catch (UnauthorizedAccessException)
            {
                // We get this exception frequently, so we request permissions from the service manager and then try again.
                return OnCalculateFileHashRequested(fileName);
            }
        }

        private void ProcessDownloadError(Update update, DownloadError downloadError, object downloadErrorData)
        {
            // Looks up the session's own Update object by id, so the state shown to clients
            // changes even when the caller holds a different instance.
            var sessionUpdate = GetSessionUpdate(update.Id);
            // We need to check for null because an update can be deleted by the end user
            // between the time that the update's validation process begins and ends.
            if (sessionUpdate != null)
            {
                sessionUpdate.State = UpdateState.Error;
                sessionUpdate.DownloadError = downloadError;
                sessionUpdate.DownloadErrorData = downloadErrorData;
            }
        }

        private void ProcessLastDownloadComplete(uint bitRate)
        {
            // Any id in the install queue means at least one download passed validation. An empty
            // queue means every download failed, and the session is closed out as installed with
            // nothing done.
            if (Session.InstallQueue.Count > 0)
            {
                Session.State = UpdaterState.UpdatesDownloaded;
                NotifyUpdatesDownloadedState(forceDisplay: false);

                // The measured rate is stored only when the session saw no download errors.
                // GetMinimumBitRate and GetMaximumBitRate then return it.
                if (!Session.DownloadErrors)
                {
                    // We use the download bit rate for both the minimum and maximum bit rates,
                    // so that in the future we'll be able to go faster on LAN/VPN connections.
                    Configuration.CalculatedBitRate = bitRate;
                }
                // Automatic installs happen only for automatic checks when AutomaticallyInstall is
                // on. Otherwise the downloaded notification waits for the user.
                if (Session.AutomaticCheckForUpdates && Configuration.AutomaticallyInstall)
                {
                    InstallUpdates();
                }
            }
            else
            {
                // Sends the installed state, resets the session, then sends the state again so
                // clients see the post-reset state as well.
                Session.State = UpdaterState.UpdatesInstalled;
                ShowState(false);
                Session.Reset();
                ShowState(false);
            }
            // Keeps the two newest extracted installer folders after each download batch.
            DeleteInspireInstallers(false);
        }

        /// <summary>
        /// Deletes the decompressed installer folders, keeping the two newest unless all are to be deleted
        /// </summary>
        private void DeleteInspireInstallers(bool deleteAllInstallers = false)
        {
            try
            {
                var directories = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                var regexString = @"^.*InspireSetup (?<VersionNumber>\d+\.\d+\.\d+\.\d+)$";
                var installers = directories
                    .Select((directory) => Regex.Match(directory, regexString))
                    .Where((match) => match.Success)
                    .OrderByDescending((match) => new Version(match.Groups["VersionNumber"].Value))
                    .ToList();

                if (!deleteAllInstallers)
                {
                    installers = installers.Skip(2).ToList();
                }

                foreach (var installer in installers)
                {
                    // Deletes recursively. Any exception ends the whole sweep silently, leaving
                    // the remaining folders in place.
                    Directory.Delete(installer.Value, true);
                }
            }
            catch
            {
            }
        }

        private bool InstallerExistsInCompressedFormat(Update update)
        {
            try
            {
                // Uses the default download directory, not Session.DownloadFolder, so an installer
                // saved to a user-chosen folder is not found here.
                var installerPath = GetInspireCompressedSetupPath(update);
                
                // When the file is missing, FileInfo.Length throws FileNotFoundException and the
                // catch returns false. The size limit is 450 × 1024 × 1024 = 471,859,200 bytes.
                bool exists = File.Exists(installerPath);

                // Valid OS Installers must exist and be at least 450MB in size
                bool validSize = new FileInfo(installerPath).Length >= 471859200;
                return exists && validSize;       
            }
            catch
            {
                return false;
            }
        }

        private string GetInspireCompressedSetupPath(Update update)
        {           
            string file = Path.GetFileName(update.Files[0].Url);
            // Same file-name rule as GetUpdateFileName, but always under the default download
            // directory.
            return Path.Combine(Configuration.DefaultDownloadDirectory, "InspireSetup", file);          
        }

        private string GetInspireDecompressedSetupPath(Update update)
        {
            try
            {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Builds the folder name from the fixed prefix, a space and VersionAsString. This
                // is the same pattern DeleteInspireInstallers matches, so only the two newest such
                // folders survive a download batch.
                var directory = String.Format(CultureInfo.InvariantCulture, "{0} {1}", "InspireSetup", update.VersionAsString);
                var path = Path.Combine(appData, directory, "setup.exe");
                return path;
            }
            catch
            {
                // An empty string makes File.Exists return false in
                // InstallerExistsInDeCompressedFormat.
                return string.Empty;
            }
        }

        private bool InstallerExistsInDeCompressedFormat(Update update)
        {
            try
            {
                return File.Exists(GetInspireDecompressedSetupPath(update));
            }
            catch
            {
                return false;
            }

        }

        private void InstallUpdates()
        {
            // Starts only the first install. ProcessInstalledUpdate, called back by the client,
            // starts each following one.
            Session.State = UpdaterState.InstallingUpdates;
            NotifyInstallingUpdatesState(forceDisplay: false);
            InstallNextUpdate();
        }

        private void ProcessInstalledUpdate(Update update)
        {
            // Cleared first, so SendMissedEvents no longer resumes this update once its result has
            // been reported.
            Session.CurrentInstallingUpdate = Guid.Empty;
            // Logging runs before the Version property is rewritten below, so GetInspireVersion
            // reports the value stored before this update.
            LogUpdateInstalled(update);
            if (update.UpdateType == UpdateType.FullInstall)
            {
                // Only full installs write the new version into the application registry; this
                // also refreshes the cached edition values through SetApplicationProperty.
                SetApplicationProperty(update.Application, new ApplicationProperty("Version", typeof(Version).FullName, update.VersionAsString));
            }

            var sessionUpdate = GetSessionUpdate(update.Id);
            // We need to check for null because an update can be deleted by the end user
            // between the time that it is downloaded and when we're ready to process its install.
            if (sessionUpdate != null)
            {
                // None marks the session copy Installed; any other error marks it Error and copies
                // the error details.
                sessionUpdate.State = update.InstallationError == InstallationError.None ? UpdateState.Installed : UpdateState.Error;
                sessionUpdate.InstallationError = update.InstallationError;
                sessionUpdate.InstallationErrorData = update.InstallationErrorData;
            }
            // DeleteAfterActivation was set in DownloadUpdates for default-folder downloads only.
            if (update.DeleteAfterActivation)
            {
                DeleteUpdateFiles(update.Id);
            }

            InstallNextUpdate();
        }

        private void LogUpdateInstalled(Update update)
        {
            string updateEvent;
            // Only None maps to ActivationCompleted; ExitCodeError and every other value log
            // ActivationError.
            switch (update.InstallationError)
            {
                case InstallationError.None:
                    updateEvent = UpdateEvent.ActivationCompleted.ToString();
                    break;
                case InstallationError.ExitCodeError:
                    updateEvent = UpdateEvent.ActivationError.ToString();
                    break;
                default:
                    updateEvent = UpdateEvent.ActivationError.ToString();
                    break;
            }
            // Every property getter in this argument list reads the application registry again,
            // swallowing errors as null or empty.
            LoggingServer.LogEvent2(Configuration.ClientId2, update.Id, ClientData.MachineName, GetCountry(), updateEvent, inspireApplicationName, GetInspireVersion(), GetManufacturer(), GetTargetAudience(), GetLocale(), GetBillToAccountNumber(), GetShipToAccountNumber(), ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
        }

        private void LogUpdateInstalling(Update update)
        {
            LoggingServer.LogEvent2(Configuration.ClientId2, update.Id, ClientData.MachineName, GetCountry(), UpdateEvent.ActivationStarted.ToString(), inspireApplicationName, GetInspireVersion(), GetManufacturer(), GetTargetAudience(), GetLocale(), GetBillToAccountNumber(), GetShipToAccountNumber(), ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
        }

        /// <summary>
        /// Logs the update that the user committed to for installation
        /// </summary>
        /// <param name="updateID"></param>
        /// <param name="updateEvent"></param>
        private void LogUpdateDownloadedUserChoice(Guid updateID, UpdateEvent updateEvent)
        {
            LoggingServer.LogEvent2(Configuration.ClientId2, updateID, ClientData.MachineName, GetCountry(), updateEvent.ToString(), inspireApplicationName, GetInspireVersion(), GetManufacturer(), GetTargetAudience(), GetLocale(), GetBillToAccountNumber(), GetShipToAccountNumber(), ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
        }

        private void InstallNextUpdate()
        {
            if (Session.InstallQueue.Count > 0)
            {
                // Each dequeued id is logged as an install-now choice, automatic installs
                // included, before its installer request goes out.
                var updateId = Session.InstallQueue.Dequeue();

                LogUpdateDownloadedUserChoice(updateId, UpdateEvent.UpdateDownloadedUserChoiceInstallNow);
                // The update is looked up in the session list, so an id whose update is no longer
                // there yields null.
                InstallUpdate(GetSessionUpdate(updateId), false);
            }
            else
            {
                // An empty queue ends the run. Installed is sent, the session is reset, and the
                // post-reset state is sent too.
                Session.State = UpdaterState.UpdatesInstalled;
                ShowState(false);
                Session.Reset();
                ShowState(false);
            }
        }

        private Update GetSessionUpdate(Guid updateId)
        {
            return Session.Updates.Find((Update u) => u.Id == updateId);
        }

        private void InstallUpdate(Update update, bool alreadyInProgress)
        {
            // Recording the current id lets SendMissedEvents resume this install, and lets
            // ShowState report its position. Example: the second of three updates reports progress
            // 1 of 3.
            Session.CurrentInstallingUpdate = update.Id;
            OnInstallProgress(Session.Updates.IndexOf(update), Session.Updates.Count);

            // A resumed install (alreadyInProgress true) does not log ActivationStarted a second
            // time.
            if (!alreadyInProgress)
            {
                LogUpdateInstalling(update);
            }

            // Extracted updates run the setup.exe in the versioned folder; all others run the
            // downloaded file.
            var fileName = update.State == UpdateState.Extracted
                ? GetInspireDecompressedSetupPath(update)
                : GetUpdateFileName(update);

            // False means no client took the request. The id goes back to the tail of InstallQueue
            // and the session returns to the downloaded state. installUpdatesWhenUserLogsIn makes
            // the next downloaded notification display.
            if (!OnInstallUpdateRequired(update, fileName, alreadyInProgress))
            {
                // The user logged out before we handled the request, so we queue it up again.
                Session.InstallQueue.Enqueue(update.Id);
                Session.CurrentInstallingUpdate = Guid.Empty;
                Session.State = UpdaterState.UpdatesDownloaded;
                installUpdatesWhenUserLogsIn = true;
            }
        }

        private void CancelUpdates(bool deleteFiles)
        {
            // Only requests cancellation: DoWork checks CancellationPending between its steps, and
            // the completion handler skips processing when cancelled.
            checkForUpdatesWorker.CancelAsync();

            // CancelAll returns ids of updates already downloaded. Their files, and those of
            // queued installs, are removed only when deleteFiles is true.
            var downloadedUpdates = downloadManager.CancelAll();
            if (deleteFiles)
            {
                foreach (var updateId in downloadedUpdates)
                {
                    DeleteUpdateFiles(updateId);
                }
            }

            // The install queue is drained either way, so nothing remains to install after the
            // reset.
            while (Session.InstallQueue.Count > 0)
            {
                var updateId = Session.InstallQueue.Dequeue();
                if (deleteFiles)
                {
                    DeleteUpdateFiles(updateId);
                }
            }

            Session.Reset();
            ShowState(false);
        }

        private void DeleteUpdateFiles(Guid updateId)
        {
            // The lookup and path building run outside the try, so only the file-system calls are
            // logged and swallowed.
            var update = GetSessionUpdate(updateId);
            var fileName = GetUpdateFileName(update);
            try
            {
                // A user-chosen folder loses only this file. The default folder loses the whole
                // installer subdirectory, which every update downloaded there shares.
                if (Session.SaveToDisk)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                else
                {
                    var path = Path.GetDirectoryName(fileName);
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.LogException(e, "Deleting update " + updateId);
            }
        }

        private void ShowState(bool forceDisplay)
        {
            // Cleans up a stale installing state before choosing the notification, so clients are
            // not told about an install that cannot resume.
            CheckForInvalidSessionState();

            switch (Session.State)
            {
                case UpdaterState.Ready:
                    NotifyReadyState(forceDisplay);
                    break;
                case UpdaterState.CheckingForUpdates:
                    NotifyCheckingForUpdatesState(forceDisplay);
                    break;
                case UpdaterState.CheckForUpdatesError:
                    NotifyCheckForUpdatesErrorState(forceDisplay);
                    break;
                case UpdaterState.UpdatesAvailable:
                    // Re-sent lists have enableAutoHide true, unlike the first report from
                    // ProcessAvailableUpdates.
                    NotifyUpdatesAvailableState(Session.Updates, forceDisplay, enableAutoHide: true);
                    break;
                case UpdaterState.DownloadingUpdates:
                    NotifyDownloadingUpdatesState(forceDisplay);
                    // While a hash is running, clients get the validating event instead of
                    // download progress. With no download manager, only the state is sent.
                    if (validatingDownloadedUpdate)
                    {
                        OnDownloadProgress(new DownloadProgressEventArgs(true));
                    }
                    else if (downloadManager != null)
                    {
                        downloadManager.SendDownloadProgress();
                    }
                    break;
                case UpdaterState.Extracted:
                // Extracted shares the downloaded notification, which reports
                // UpdaterState.UpdatesDownloaded.
                case UpdaterState.UpdatesDownloaded:
                    NotifyUpdatesDownloadedState(forceDisplay);
                    break;
                case UpdaterState.InstallingUpdates:
                    NotifyInstallingUpdatesState(forceDisplay);
                    // IndexOf returns -1 when the current id is not in the session list, and that
                    // index is passed on unchanged.
                    var currentIndex = Session.Updates.IndexOf(GetSessionUpdate(Session.CurrentInstallingUpdate));
                    var updatesCount = Session.Updates.Count;
                    OnInstallProgress(currentIndex, updatesCount);
                    break;
                case UpdaterState.UpdatesInstalled:
                    NotifyUpdatesInstalledState(Session.Updates, forceDisplay);
                    break;
            }
        }

        private void SendMissedEvents()
        {
            ErrorLog.DebugTrace("private void SendMissedEvents()");
            
            ShowState(false);

            // Cleared before the steps below, so a resumed install starts with the flag off, and
            // InstallUpdate sets it again if no client takes the request.
            installUpdatesWhenUserLogsIn = false;
            if (Session.CurrentInstallingUpdate != Guid.Empty)
            {
                // Resumes with alreadyInProgress true so the client knows the installer may
                // already be running and no new start event is logged.
                InstallUpdate(GetSessionUpdate(Session.CurrentInstallingUpdate), true);
            }
            
            if (checkForUpdatesWhenUserLogsIn)
            {
                AutomaticCheckForUpdates();
                checkForUpdatesWhenUserLogsIn = false;
            }

            // The flag is cleared before validation, so if hashing again finds no client, the
            // ServiceManagerNotRunningException catch can set it once more.
            if (Session.ProcessDownloadedUpdateWhenUserLogsIn)
            {
                Session.ProcessDownloadedUpdateWhenUserLogsIn = false;
                ProcessDownloadedUpdate(GetSessionUpdate(Session.DownloadedUpdateId));
            }
        }

        private uint GetMinimumBitRate()
        {
            // Zero means no rate has been stored yet, so the fixed defaults are used.
            if (Configuration.CalculatedBitRate > 0)
            {
                return Configuration.CalculatedBitRate;
            }
            return 57344;
        }

        private uint GetMaximumBitRate()
        {
            if (Configuration.CalculatedBitRate > 0)
            {
                return Configuration.CalculatedBitRate;
            }
            return 2097152;
        }

        private void SetPreferences(Preferences preferences)
        {

            // Saves the values in Configuration and applies them to the running scheduler at once.
            Configuration.SchedulerFrequency = preferences.SchedulerFrequency;
            Configuration.SchedulerTime = preferences.SchedulerTime;
            Configuration.AutomaticallyDownload = preferences.AutomaticallyDownload;
            Configuration.AutomaticallyInstall = preferences.AutomaticallyInstall;
            scheduler.SetPreferences(preferences.SchedulerFrequency, preferences.SchedulerTime);

            if (preferences.ClearHiddenUpdates)
            {
                Configuration.ClearHiddenUpdates();
            }

            // If there's a change in the URI that must be handled...
            bool accessingInternetChanged = Configuration.CheckForUpdatesFromInternet != preferences.CheckForUpdatesFromInternet;
            // Both tests read the old values, so they must run before the assignments below.
            // Example: switching from the internet to a network location, or changing the location
            // while already using one, nulls UpdatesServer. Changing the location while the
            // internet is in use does not.
            bool networkLocationChanged = !Configuration.CheckForUpdatesFromInternet && (Configuration.CheckForUpdatesNetworkLocation != preferences.CheckForUpdatesNetworkLocation);
            if (accessingInternetChanged || networkLocationChanged)
            {
                UpdatesServer = null;
            }

            Configuration.CheckForUpdatesFromInternet = preferences.CheckForUpdatesFromInternet;
            Configuration.CheckForUpdatesNetworkLocation = preferences.CheckForUpdatesNetworkLocation;
        }

        private Preferences GetPreferences()
        {
            // The Uri constructor throws for a CheckForUpdatesUrl that is not an absolute URI, and
            // the interface wrapper logs and rethrows that.
            return new Preferences
            {
                SchedulerFrequency = Configuration.SchedulerFrequency,
                SchedulerTime = Configuration.SchedulerTime,
                AutomaticallyDownload = Configuration.AutomaticallyDownload,
                AutomaticallyInstall = Configuration.AutomaticallyInstall,
                TestUri = new Uri(Configuration.CheckForUpdatesUrl),
                IsAnyUpdateHidden = Configuration.IsAnyUpdateHidden(),
                CheckForUpdatesFromInternet = Configuration.CheckForUpdatesFromInternet
            };
        }

        private void HideUpdates(List<Guid> updateIds)
        {
            Configuration.HideUpdates(updateIds);
        }

        private void RestoreHiddenUpdates()
        {
            Configuration.ClearHiddenUpdates();
        }

        private void SetUpdateActivationProcessId(Guid updateId, int activationProcessId)
        {
            var update = GetSessionUpdate(updateId);
            // Unknown ids are ignored, so a client reporting on a removed update changes nothing.
            if (update != null)
            {
                update.ActivationProcessId = activationProcessId;
            }
        }

        private void Exit()
        {
            var updaterService = new ServiceController("InspireApplicationUpdater");
            // Stops the service only when it is running, then waits up to 6000 ms for Stopped. A
            // timeout or stop failure is logged and rethrown.
            if (updaterService.Status == ServiceControllerStatus.Running)
            {
                try
                {
                    updaterService.Stop();
                    updaterService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(6000));
                }
                catch (Exception e)
                {
                    ErrorLog.LogException(e, "Could not stop the InspireApplicationUpdater service.");
                    throw;
                }
            }
        }
        #endregion

        #region DownloadManager
        private void CreateDownloadManager()
        {
            // Disposes any previous manager, then wires all six events. The handlers below are the
            // only route from download activity into the session.
            DisposeDownloadManager();
            downloadManager = new DownloadManager();
            downloadManager.DownloadStarted += downloadManager_DownloadStarted;
            downloadManager.DownloadProgress += downloadManager_DownloadProgress;
            downloadManager.DownloadCompleted += downloadManager_DownloadCompleted;
            downloadManager.DownloadError += downloadManager_DownloadError;
            downloadManager.DownloadCanceled += downloadManager_DownloadCanceled;
            downloadManager.AllDownloadsComplete += downloadManager_AllDownloadsComplete;
        }

        private void downloadManager_DownloadStarted(object sender, DownloadStartedEventArgs e)
        {
            // Download events are reported to the logging server with the same client and registry
            // fields as install events.
            LogDownloadEvent(e.UpdateId, UpdateEvent.DownloadStarted);
        }

        private void downloadManager_DownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            try
            {
                OnDownloadProgress(e);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Download progress changed");
                throw;
            }
        }

        /// <summary>
        /// Every subscriber is called. One failing with RemotingException is removed and the loop
        /// continues; any other exception stops the loop and reaches the caller.
        /// </summary>
        protected void OnDownloadProgress(DownloadProgressEventArgs e)
        {
            if (downloadProgress != null)
            {
                EventHandler<DownloadProgressEventArgs> d = null;
                foreach (EventHandler<DownloadProgressEventArgs> handler in downloadProgress.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        d.Invoke(this, e);
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnDownloadProgress");
                        downloadProgress -= d;
                    }
                }
            }
        }

        private void downloadManager_DownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            try
            {
                // Validation and queueing run before the completion event is logged. A hash
                // mismatch returns normally, so it is still logged as DownloadCompleted.
                ProcessDownloadedUpdate(GetSessionUpdate(e.UpdateId));
                LogDownloadEvent(e.UpdateId, UpdateEvent.DownloadCompleted);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Download completed");
                throw;
            }
        }

        private void downloadManager_DownloadError(object sender, DownloadErrorEventArgs e)
        {
            try
            {
                // The detailed DownloadError is kept on the session update. The whole session is
                // reported as a NoServerResponse check error, whatever the download error was.
                ProcessDownloadError(GetSessionUpdate(e.UpdateId), e.DownloadError, e.DownloadErrorData);
                LogDownloadEvent(e.UpdateId, UpdateEvent.DownloadError);
                Session.State = UpdaterState.CheckForUpdatesError;
                Session.CheckForUpdatesError = new CheckForUpdatesErrorEventArgs(CheckForUpdatesError.NoServerResponse, null, Session.AutomaticCheckForUpdates);
                ShowState(false);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Download progress changed");
                throw;
            }
        }

        private void downloadManager_DownloadCanceled(object sender, DownloadCanceledEventArgs e)
        {
            LogDownloadEvent(e.UpdateId, UpdateEvent.DownloadCanceled);
        }

        private void downloadManager_AllDownloadsComplete(object sender, AllDownloadsCompleteEventArgs e)
        {
            try
            {
                // Receives the bit rate that the manager measured for the batch, which
                // ProcessLastDownloadComplete may store.
                ProcessLastDownloadComplete(e.BitRate);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Last download finished");
                throw;
            }
        }

        private void LogDownloadEvent(Guid updateId, UpdateEvent eventType)
        {
            LoggingServer.LogEvent2(Configuration.ClientId2, updateId, ClientData.MachineName, GetCountry(), eventType.ToString(), inspireApplicationName, GetInspireVersion(), GetManufacturer(), GetTargetAudience(), GetLocale(), GetBillToAccountNumber(), GetShipToAccountNumber(), ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
        }
        #endregion

        #region Scheduler
        private void scheduler_TaskTimeArrived(object sender, EventArgs e)
        {
            try
            {
                // A scheduled tick never waits for a connection. If it fails, the session is
                // reset, Ready is sent without display and the exception goes back to the
                // scheduler.
                AutomaticCheckForUpdates();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Scheduled task time arrived");
                Session.Reset();
                NotifyReadyState(false);
                throw;
            }
        }

        private void AutomaticCheckForUpdates()
        {
            AutomaticCheckForUpdates(false);
        }

        private void AutomaticCheckForUpdates(bool waitForInternetConnection)
        {
            // Polls every 5 s until a connection exists or the configured wait has passed.
            // Example: with a 30 s limit, checks at 0, 5 … 25 s each sleep, so the loop ends after
            // about 30 s at most. The check then runs either way.
            if (waitForInternetConnection)
            {
                var start = DateTime.Now;
                var time = DateTime.Now;

                while (!WebUtilities.IsConnectedToInternet()
                    &&
                       time - start < Configuration.WaitForInternetConnectionTime)
                {
                    Thread.Sleep(5000);
                    time = DateTime.Now;
                }
            }
            CheckForUpdatesAndNewApplications(true);
        }

        private void CheckForUpdatesAtStartupIfAppropriate()
        {
            // Runs only when no successful check has happened since today's midnight and the
            // scheduler is set to check at startup.
            if (Configuration.LastCheckForUpdatesTime < DateTime.Today &&
                Configuration.SchedulerTime == SchedulerTime.AtStartup)
            {
                if (InstallerIsRunning())
                {
                    var waitTime = new TimeSpan(0, 1, 0);
                    if (notInstalledTimer == null)
                    {
                        // Created once and reused. AutoReset false fires one Elapsed per Start, so
                        // each retry that still finds the installer running starts the timer
                        // again.
                        notInstalledTimer = new Timer();
                        notInstalledTimer.AutoReset = false;
                        notInstalledTimer.Interval = waitTime.TotalMilliseconds;
                        notInstalledTimer.Elapsed += InstallTimer_Elapsed;
                    }
                    notInstalledTimer.Start();
                }
                else
                {
                    // EveryDay always checks. A weekday setting checks only when today is that
                    // day; for example, EveryMonday started on a Tuesday does nothing. A frequency
                    // not listed here also does nothing.
                    switch (Configuration.SchedulerFrequency)
                    {
                        case SchedulerFrequency.EveryDay:
                            AutomaticCheckForUpdates(waitForInternetConnection: true);
                            break;
                        case SchedulerFrequency.EverySunday:
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Sunday)
                            {
                                AutomaticCheckForUpdates(waitForInternetConnection: true);
                            }
                            break;
                        case SchedulerFrequency.EveryMonday:
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Monday)
                            {
                                AutomaticCheckForUpdates(waitForInternetConnection: true);
                            }
                            break;
                        case SchedulerFrequency.EveryTuesday:
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Tuesday)
                            {
                                AutomaticCheckForUpdates(waitForInternetConnection: true);
                            }
                            break;
                        case SchedulerFrequency.EveryWednesday:
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Wednesday)
                            {
                                AutomaticCheckForUpdates(waitForInternetConnection: true);
                            }
                            break;
                        case SchedulerFrequency.EveryThursday:
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Thursday)
                            {
                                AutomaticCheckForUpdates(waitForInternetConnection: true);
                            }
                            break;
                        case SchedulerFrequency.EveryFriday:
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Friday)
                            {
                                AutomaticCheckForUpdates(waitForInternetConnection: true);
                            }
                            break;
                        case SchedulerFrequency.EverySaturday:
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Saturday)
                            {
                                AutomaticCheckForUpdates(waitForInternetConnection: true);
                            }
                            break;
                    }
                }
            }
        }

        private void InstallTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread. The startup check repeats there, including the
            // connection wait when it runs a check.
            notInstalledTimer.Stop();
            CheckForUpdatesAtStartupIfAppropriate();
        }

        private static bool InstallerIsRunning()
        {
            RegistryKey key = null;
            try
            {
                // Tries the 32-bit registry view key first, then the native one. Having neither
                // key counts as not running.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Zenrovio Laboratories\PFS.NET\");
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Zenrovio Laboratories\PFS.NET\");
                }
                if (key == null)
                {
                    return false;
                }
                var value = key.GetValue("InstallComplete");
                // Running means the value exists and converts to false. Example: "False" returns
                // true, a missing value returns false, and a non-boolean string throws
                // FormatException, which the catch turns into false.
                return value != null && !Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return false;
            }
            finally
            {
                // The key is closed on every path, including the early returns and the catch.
                if (key != null)
                {
                    key.Close();
                }
            }
        }
        #endregion // Scheduler

        #region IApplicationHelper Members
        /// <summary>
        /// The IApplicationHelper methods forward to the private registry helpers, logging any
        /// exception with the member name before rethrowing.
        /// </summary>
        Version IApplicationHelper.GetVersion()
        {
            try
            {
                return Configuration.ApplicationVersion;
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.GetVersion");
                throw;
            }
        }

        void IApplicationHelper.AddApplication(string applicationName)
        {
            try
            {
                ApplicationRegistry.Add(applicationName);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.AddApplication");
                throw;
            }
        }

        void IApplicationHelper.RegisterApplication(string applicationName)
        {
            try
            {
                // Registers with a null list, which RegisterApplication turns into an empty
                // property array.
                RegisterApplication(applicationName, null);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.RegisterApplication");
                throw;
            }
        }

        void IApplicationHelper.UnregisterApplication(string applicationName)
        {
            try
            {
                UnregisterApplication(applicationName);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.UnregisterApplication");
                throw;
            }
        }

        bool IApplicationHelper.IsApplicationRegistered(string applicationName)
        {
            try
            {
                return IsApplicationRegistered(applicationName);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.IsApplicationRegistered");
                throw;
            }
        }

        void IApplicationHelper.SetApplicationProperty(string applicationName, string propertyName, string propertyType, string propertyValue)
        {
            try
            {
                SetApplicationProperty(applicationName, new ApplicationProperty(propertyName, propertyType, propertyValue));
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.SetApplicationProperty");
                throw;
            }
        }

        string IApplicationHelper.GetApplicationPropertyValue(string applicationName, string propertyName)
        {
            try
            {
                return GetApplicationProperty(applicationName, propertyName);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.GetApplicationPropertyValue");
                throw;
            }
        }

        void IApplicationHelper.RemoveApplicationProperty(string applicationName, string propertyName)
        {
            try
            {
                RemoveApplicationProperty(applicationName, propertyName);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.RemoveApplicationProperty");
                throw;
            }
        }

        void IApplicationHelper.CheckForUpdates()
        {
            try
            {
                // An application-initiated check is manual and covers registered applications only
                // (fromSystemTray false).
                CheckForUpdatesAndNewApplications(false, false);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.CheckForUpdates");
                throw;
            }
        }

        void IApplicationHelper.RemovePendingUpdates()
        {
            try
            {
                // Resets the session without deleting downloaded files.
                RemovePendingUpdates();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "IApplicationHelper.RemovePendingUpdates");
                throw;
            }
        }
        #endregion

        #region IUpdatesServer Members
        UpdateWrapper IUpdatesServer.CheckForUpdates2(Guid clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode)
        {
            // Answers a server check by forwarding it to a client subscriber, together with the
            // configured check URL.
            return OnCheckForUpdatesRequested(clientId, clientId2, application, properties, testMode);
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Stops after the first subscriber reached without a remoting failure, so at most one
        /// client gets the clock warning.
        /// </summary>
        private void OnClientsTimeNotInSyncWithServer()
        {
            if (clientsTimeNotInSyncWithServer != null)
            {
                var args = EventArgs.Empty;
                EventHandler<EventArgs> d = null;
                foreach (EventHandler<EventArgs> handler in clientsTimeNotInSyncWithServer.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        d(this, args);
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnClientsTimeNotInSyncWithServer");
                        clientsTimeNotInSyncWithServer -= d;
                        continue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The first subscriber that answers supplies the result. Failing ones are removed, and
        /// with none left ServiceManagerNotRunningException makes the completion handler put the
        /// check off until login.
        /// </summary>
        private UpdateWrapper OnCheckForUpdatesRequested(Guid clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode)
        {
            if (checkForUpdatesRequested != null)
            {
                var args = new CheckForUpdatesEventArgs(Configuration.CheckForUpdatesUrl, clientId, clientId2, application, properties, testMode);
                EventHandler<CheckForUpdatesEventArgs, UpdateWrapper> d = null;
                foreach (EventHandler<CheckForUpdatesEventArgs, UpdateWrapper> handler in checkForUpdatesRequested.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        return d(this, args);
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnCheckForUpdatesRequested");
                        checkForUpdatesRequested -= d;
                        continue;
                    }
                }
            }
            throw new ServiceManagerNotRunningException();
        }
        #endregion

        #region ICredentialsPrompt Members
        bool ICredentialsPrompt.PromptForCredentials(ref string userName, ref string password, string hostName, bool showPasswordError)
        {
            // The credentials manager calls this when the proxy needs credentials; it forwards to
            // the subscribed client.
            return OnPromptForCredentials(ref userName, ref password, hostName, showPasswordError);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Clients are told about the exit first, while the download manager and session still
            // exist.
            OnExited();
            DisposeDownloadManager();
            if (scheduler != null) ((IDisposable)scheduler).Dispose();
            // Reading Session here loads the session file if no earlier call loaded it, so the
            // null test always passes.
            if (Session != null) ((IDisposable)Session).Dispose();
        }

        private void DisposeDownloadManager()
        {
            // The field is set to null afterwards, so ShowState skips progress and
            // CreateDownloadManager can run again.
            if (downloadManager != null) ((IDisposable)downloadManager).Dispose();
            downloadManager = null;
        }

        #endregion

        #region ApplicationRegistry
        private IApplicationRegistry ApplicationRegistry
        {
            get
            {
                // Created on first use from ApplicationRegistryLocation. The list helpers below
                // cast to the concrete ApplicationRegistry type for methods not on the interface.
                if (applicationRegistry == null)
                {
                    applicationRegistry = new ApplicationRegistry(Configuration.ApplicationRegistryLocation);
                }
                return applicationRegistry;
            }
            set { applicationRegistry = value; }
        }

        private void RegisterApplication(string applicationName, List<string[]> properties)
        {
            var propertyList = new List<ApplicationProperty>();
            if (properties != null)
            {
                // Each entry is read as name, type and value at indexes 0, 1 and 2; a shorter
                // array throws IndexOutOfRangeException.
                foreach (string[] property in properties)
                {
                    propertyList.Add(new ApplicationProperty(property[0], property[1], property[2]));
                }
            }

            ApplicationRegistry.Register(applicationName, propertyList.ToArray());
            // Refreshes the cached manufacturer and target audience after every registration.
            GetLastEditionUsed();
        }

        private void UnregisterApplication(string applicationName)
        {
            ApplicationRegistry.Unregister(applicationName);
        }

        private RegisteredApplication[] GetRegisteredApplications()
        {
            return ((ApplicationRegistry)ApplicationRegistry).GetRegisteredApplications();
        }

        private RegisteredApplication[] GetAllApplications()
        {
            return ((ApplicationRegistry)ApplicationRegistry).GetAllApplications();
        }

        private bool IsApplicationRegistered(string applicationName)
        {
            return ApplicationRegistry.IsRegistered(applicationName);
        }

        private void SetApplicationProperty(string applicationName, ApplicationProperty property)
        {
            // Wraps the single property in an array and refreshes the cached edition values
            // afterwards.
            ApplicationRegistry.SetApplicationProperties(applicationName, new ApplicationProperty[] { property });
            GetLastEditionUsed();
        }

        private string GetApplicationProperty(string applicationName, string propertyName)
        {
            return ApplicationRegistry.GetApplicationProperty(applicationName, propertyName);
        }

        private void RemoveApplicationProperty(string applicationName, string propertyName)
        {
            ApplicationRegistry.RemoveApplicationProperty(applicationName, propertyName);
        }

        private void GetLastEditionUsed()
        {
            // Copies the manufacturer and target audience into Configuration only while the
            // application named by inspireApplicationName is registered; otherwise the earlier
            // values stay.
            if (IsApplicationRegistered(inspireApplicationName))
            {
                Configuration.LastManufacturerUsed = GetManufacturer();
                Configuration.LastTargetAudienceUsed = GetTargetAudience();
            }
        }

        #endregion

        #region Event Handling
        public bool OnPromptForCredentials(ref string userName, ref string password, string hostName, bool showPasswordError)
        {
            if (proxyCredentialsRequired != null)
            {
                // Passes the current user name and password to the first reachable subscriber. Its
                // answer is written back through the ref parameters, and its Successful flag is
                // returned. With no subscriber left, ServiceManagerNotRunningException is thrown.
                var args = new ProxyCredentialsRequiredEventArgs(userName, password, hostName, showPasswordError);
                ProxyCredentialsRequiredHandler d = null;
                foreach (ProxyCredentialsRequiredHandler handler in proxyCredentialsRequired.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        args = d(this, args);
                        userName = args.UserName;
                        password = args.Password;
                        return args.Successful;
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnPromptForCredentials");
                        proxyCredentialsRequired -= d;
                        continue;
                    }
                }
            }
            throw new ServiceManagerNotRunningException();
        }
        #endregion

        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting runtime never expires this object, so clients keep
            // the same instance for the process lifetime.
            return null;
        }

        #region Event Handling
        private void OnExited()
        {

            // Every subscriber is told, and ones that fail with RemotingException are removed
            // without stopping the loop.
            if (exited != null)
            {
                EventHandler<EventArgs> d = null;
                foreach (EventHandler<EventArgs> handler in exited.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        d(this, EventArgs.Empty);
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnExited");
                        exited -= d;

                    }
                }
            }
        }

        /// <summary>
        /// Only the first reachable subscriber receives the install request. False, when no client
        /// is reachable, makes InstallUpdate queue the update again.
        /// </summary>
        private bool OnInstallUpdateRequired(Update update, string fileName, bool alreadyInProgress)
        {
            bool handled = false;
            if (installUpdateRequired != null)
            {
                var args = new InstallUpdateEventArgs(update, fileName, alreadyInProgress);
                EventHandler<InstallUpdateEventArgs> d = null;
                foreach (EventHandler<InstallUpdateEventArgs> handler in installUpdateRequired.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        d(this, args);
                        handled = true;
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnInstallUpdateRequired");
                        installUpdateRequired -= d;
                        continue;
                    }
                    break;
                }
            }
            return handled;
        }

        /// <summary>
        /// The first argument is the index of the current update in the session list, not a count
        /// of finished installs.
        /// </summary>
        private void OnInstallProgress(int installedUpdatesCount, int totalUpdatesCount)
        {
            if (installProgress != null)
            {
                var args = new InstallProgressEventArgs(installedUpdatesCount, totalUpdatesCount);
                EventHandler<InstallProgressEventArgs> d = null;
                foreach (EventHandler<InstallProgressEventArgs> handler in installProgress.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        d(this, args);
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnInstallProgress");
                        installProgress -= d;
                    }
                }
            }
        }

        /// <summary>
        /// Broadcasts the state, its display flag and its state-specific payload to every reachable
        /// subscriber.
        /// </summary>
        private void OnStateChanged(UpdaterState state, bool displayNotification, object stateData)
        {
            if (stateChanged != null)
            {
                var args = new StateChangedEventArgs(state, displayNotification, stateData);
                EventHandler<StateChangedEventArgs> d = null;
                foreach (EventHandler<StateChangedEventArgs> handler in stateChanged.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        d(this, args);
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnStateChanged");
                        stateChanged -= d;
                    }
                }
            }
        }

        private void NotifyReadyState(bool forceDisplay)
        {
            // The Ready payload carries the time of the last successful check.
            OnStateChanged(UpdaterState.Ready, forceDisplay, new ReadyStateEventArgs(Configuration.LastCheckForUpdatesTime));
        }

        private void NotifyCheckingForUpdatesState(bool forceDisplay)
        {
            // Manual checks always display the checking state; automatic ones display only when
            // forced.
            OnStateChanged(UpdaterState.CheckingForUpdates, forceDisplay || !Session.AutomaticCheckForUpdates, null);
        }

        private void NotifyCheckForUpdatesErrorState(bool forceDisplay)
        {
            // Always marks the error for display, whatever forceDisplay says.
            OnStateChanged(UpdaterState.CheckForUpdatesError, true, Session.CheckForUpdatesError);
        }

        private void NotifyUpdatesAvailableState(List<Update> availableUpdates, bool forceDisplay, bool enableAutoHide)
        {
            // Displays when an automatic check found updates without auto-download, or when
            // forced. Example: a manual check's first report passes false and is not marked for
            // display.
            OnStateChanged(UpdaterState.UpdatesAvailable, (Session.AutomaticCheckForUpdates && !Configuration.AutomaticallyDownload) || forceDisplay, new UpdatesAvailableEventArgs(availableUpdates, enableAutoHide));
        }

        private void NotifyDownloadingUpdatesState(bool forceDisplay)
        {
            // Hidden only for automatic checks with auto-download on, unless forced.
            OnStateChanged(UpdaterState.DownloadingUpdates, (!Session.AutomaticCheckForUpdates || !Configuration.AutomaticallyDownload) || forceDisplay, null);
        }

        private void NotifyUpdatesDownloadedState(bool forceDisplay)
        {
            // showGuiWhenDownloaded is a separate payload flag for the client. The display flag
            // below also turns on when an install was put off because no client took it.
            var showGuiWhenDownloaded = (Session.AutomaticCheckForUpdates && Configuration.AutomaticallyDownload) || Session.Errors;
            OnStateChanged(UpdaterState.UpdatesDownloaded, (installUpdatesWhenUserLogsIn || !Session.AutomaticCheckForUpdates || !Configuration.AutomaticallyInstall) || forceDisplay, new DownloadedStateEventArgs(Session.Updates, Session.SaveToDisk, Session.DownloadFolder, showGuiWhenDownloaded));
        }

        /// <summary>
        /// Notifies that the downloaded update failed validation.
        /// </summary>
        /// <param name="forceDisplay"></param>
        private void NotifyUpdatesDownloadedValidationErrorState(bool forceDisplay)
        {
            // Uses the same flag rules as the downloaded notification, but reports the
            // validation-error state.
            var showGuiWhenDownloaded = (Session.AutomaticCheckForUpdates && Configuration.AutomaticallyDownload) || Session.Errors;

            OnStateChanged(UpdaterState.UpdatesDownloadedValidationError, (installUpdatesWhenUserLogsIn || !Session.AutomaticCheckForUpdates || !Configuration.AutomaticallyInstall) || forceDisplay, new DownloadedStateEventArgs(Session.Updates, Session.SaveToDisk, Session.DownloadFolder, showGuiWhenDownloaded));
        }

        private void NotifyInstallingUpdatesState(bool forceDisplay)
        {
            // Hidden only for automatic checks with automatic install on, unless forced.
            OnStateChanged(UpdaterState.InstallingUpdates, (!Session.AutomaticCheckForUpdates || !Configuration.AutomaticallyInstall) || forceDisplay, null);
        }

        private void NotifyUpdatesInstalledState(List<Update> updates, bool forceDisplay)
        {
            // Displays when every update was silent, when errors occurred, or when forced.
            OnStateChanged(UpdaterState.UpdatesInstalled, (Session.AllUpdatesAreSilent || Session.Errors) || forceDisplay, new UpdatesInstalledEventArgs(updates));
        }

        /// <summary>
        /// Returns true as soon as one subscriber answers without a remoting failure; unreachable
        /// subscribers are removed along the way.
        /// </summary>
        private bool OnIsServiceManagerAttached()
        {
            bool handled = false;
            if (isServiceManagerAttached != null)
            {
                var args = EventArgs.Empty;
                EventHandler<EventArgs> d = null;
                foreach (EventHandler<EventArgs> handler in isServiceManagerAttached.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        d(this, args);
                        handled = true;
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnIsServiceManagerAttached");
                        isServiceManagerAttached -= d;
                        continue;
                    }
                    break;
                }
            }
            return handled;
        }

        /// <summary>
        /// The first reachable subscriber computes the hash. With none,
        /// ServiceManagerNotRunningException lets ProcessDownloadedUpdate put validation off until
        /// a client attaches.
        /// </summary>
        private FileHash OnCalculateFileHashRequested(string fileName)
        {
            if (calculateFileHash != null)
            {
                var args = new CalculateFileHashEventArgs(fileName);
                EventHandler<CalculateFileHashEventArgs, FileHash> d = null;
                foreach (EventHandler<CalculateFileHashEventArgs, FileHash> handler in calculateFileHash.GetInvocationList())
                {
                    try
                    {
                        d = handler;
                        return d(this, args);
                    }
                    catch (RemotingException ex)
                    {
                        ErrorLog.LogException(ex, "OnCalculateFileHashRequested");
                        calculateFileHash -= d;
                        continue;
                    }
                }
            }
            throw new ServiceManagerNotRunningException();
        }
        #endregion
    }
}
