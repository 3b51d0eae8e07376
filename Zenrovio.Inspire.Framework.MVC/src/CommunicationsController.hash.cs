/*
 * Keeps a set of communications managers in step with the programmers selected in the machine
 * configuration, and starts and shuts them down. There is one manager per selected detected
 * programmer, plus a manager with an empty handle that Initialize creates. Initialize starts
 * communications, creates the empty-handle manager, syncs the collection, and then starts every
 * service. Later, UpdateManagerCollection, ReconnectSingleProgrammer and StartSingleProgrammer add
 * or replace managers and raise ProgrammerCollectionChanged. While a live fitting is active,
 * syncing is postponed through a flag and replayed by UpdateManagerCollectionOnFittingEnded. The
 * _initialized flag decides whether a newly created manager is started at once or left to
 * Initialize's loop.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Controls the communication managers used to talk to the programmers and the instruments.
    /// </summary>
    public class CommunicationsController : Controller<CommunicationsModel, ICommunicationsView, CommunicationsViewType, AppController>, ICommunicationsController
    {
        #region Ctor

        /// <summary>
        /// Initializes a new CommunicationsController instance with the specified parent.
        /// </summary>
        /// <param name="parent"></param>
        public CommunicationsController(AppController parent)
            : base(parent)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the services of the current communications manager.
        /// </summary>
        public ICommunicationsServiceProvider CommServices
        {
            get
            {
                // Resolved on every read rather than cached, so the result follows each
                // SetCurrentProgrammer call.
                return CommunicationsAdapter.FromCommMgr(CommunicationsMgr.CurrentManagerInstance);
            }
        }

        /// <summary>
        /// Gets a value indicating whether SHARC is allowed.
        /// </summary>
        public bool AllowSharc
        {
            get
            {
                // Only Initialize assigns the backing field, so this reads false until Initialize
                // has run.
                return this._allowSharc;
            }
        }

        /// <summary>
        /// Gets/sets whether programmer restarts should be suppressed.
        /// </summary>
        public bool SuppressProgrammerRestart
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The viewType argument is ignored: every call asks the application's view factory for a
        /// communications view bound to this controller.
        /// </summary>
        protected override ICommunicationsView CreateView(CommunicationsViewType viewType)
        {
            return AppController.Instance.ViewFactory.CreateCommunicationsView(this);
        }

        /// <summary>
        /// Starts communications and creates the communication managers for the selected programmers.
        /// </summary>
        /// <param name="allowSharc"></param>
        /// <param name="currentWirelessRFProfile"></param>
        public void Initialize(bool allowSharc, byte currentWirelessRFProfile)
        {
            // Communications are started before any CommunicationsMgr is constructed below.
            CommunicationsMgr.StartupCommunications();
            // Both values are stored before any manager starts, because StartupCommMgr reads them
            // for every manager, including managers created later by UpdateManagerCollection.
            this._allowSharc = allowSharc;
            this._currentWirelessRFProfile = currentWirelessRFProfile;

            // Make sure the view exists before any manager is created.
            _ = this.CurrentView;

            // The adapter is not kept in a local variable; the loop below reaches the services
            // through CommunicationsAdapter.GetAllCommServiceObjects.
            new CommunicationsAdapter(new CommunicationsMgr(string.Empty), this, this.CurrentView);
            CommunicationsMgr.SetCurrentProgrammer(string.Empty);
            // _initialized is still false here, so managers created by this sync are not started
            // inside UpdateManagerCollection; the loop below starts them, which avoids a double
            // start.
            this.UpdateManagerCollection();

            foreach (ICommunicationsServiceProvider commService in CommunicationsAdapter.GetAllCommServiceObjects())
            {
                this.StartupCommMgr(commService);
                // The agent is initialized after Startup; the other creation paths in this class
                // use the same order.
                commService.GetCommMgr().InitializeAgent();
            }

            // Set last, so that from now on UpdateManagerCollection and ReconnectSingleProgrammer
            // start each new manager immediately.
            this._initialized = true;
        }

        private void StartupCommMgr(ICommunicationsServiceProvider commService)
        {
            bool checksumOnRead;
            // A missing or unparsable setting leaves checksumOnRead false, because bool.TryParse
            // sets its out value to false on failure.
            bool.TryParse(ConfigurationManager.AppSettings["ChecksumOnRead"], out checksumOnRead);

            // The catalog ID and firmware definition type are looked up on every call, so a
            // manager started later gets the values current at that time.
            int catalogId = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);
            Zenrovio.Framework.FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionResolver.FirmwareDefinitionType;

            // AppController.Instance.BeginInvoke is passed as a delegate, together with the view
            // and the settings gathered above.
            commService.GetInterface<IStartupShutdownServices>().Startup(
                AppController.Instance.BeginInvoke,
                this.CurrentView,
                catalogId,
                checksumOnRead,
                this._allowSharc,
                this._currentWirelessRFProfile,
                firmwareDefinitionType);
        }

        /// <summary>
        /// Raises the OnSessionControllerNavigatesToFitting event.
        /// </summary>
        public void FireOnSessionControllerNavigatesToFitting()
        {
            if (OnSessionControllerNavigatesToFitting != null)
            {
                OnSessionControllerNavigatesToFitting();
            }
        }

        public void ReloadRetrievedSessionForSessionConnect()
        {
            AppController.Instance.ReloadRetrievedSessionForSessionConnect();
        }

        public bool BoundProgrammerMismatchDuringLiveSession()
        {
            return AppController.Instance.BoundProgrammerMismatchDuringLiveSession();
        }

        /// <summary>
        /// Performs a programmer collection update that was postponed while a fitting was active.
        /// </summary>
        internal void UpdateManagerCollectionOnFittingEnded()
        {
            // The method returns without clearing the pending flag, so a postponed update stays
            // pending for a later call.
            if (AppController.Instance.PreventProgrammerReactivationDuringCrosRestart)
            {
                return;
            }

            if (this._programmerCollectionNeedsUpdateWhenFittingEnds)
            {
                // The flag is cleared before the update runs; if a live fitting is found again,
                // UpdateManagerCollection sets it again.
                this._programmerCollectionNeedsUpdateWhenFittingEnds = false;
                this.UpdateManagerCollection();
            }
        }

        /// <summary>
        /// Synchronizes the communication managers with the selected detected programmers.
        /// </summary>
        public void UpdateManagerCollection()
        {
            // Don't touch the managers during a live fitting; update once the fitting has ended.
            if (CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
            {
                // Nothing is changed while the fitting runs; UpdateManagerCollectionOnFittingEnded
                // replays the sync later.
                this._programmerCollectionNeedsUpdateWhenFittingEnds = true;
                return;
            }

            // Set when any manager is removed or added; it controls whether
            // ProgrammerCollectionChanged is raised.
            bool collectionChanged = false;
            List<IDetectedProgrammer> detectedProgrammers = MachineConfigurationData.Instance.DetectedProgrammers;
            List<ICommunicationsMgr> managersToRemove = new List<ICommunicationsMgr>();

            foreach (ICommunicationsMgr commMgr in CommunicationsAdapter.GetAllCommMgrs())
            {
                // The empty-handle manager is never removed by this sync.
                if (commMgr.ProgrammerHandle == string.Empty)
                {
                    continue;
                }

                IDetectedProgrammer detectedProgrammer = detectedProgrammers.FirstOrDefault(dp => dp.Handle == commMgr.ProgrammerHandle);

                // A manager is removed when its programmer is no longer detected, is deselected or
                // has lost its connection. Example: A is selected and connected, C is detected but
                // not selected, so only C's manager is removed.
                if (detectedProgrammer == null || !detectedProgrammer.IsSelected || !commMgr.IsProgrammerConnected())
                {
                    managersToRemove.Add(commMgr);
                    collectionChanged = true;
                }
            }

            bool currentManagerRemoved = false;

            // Discovery is switched off on every manager being removed before any cleanup begins.
            foreach (ICommunicationsMgr commMgr in managersToRemove)
            {
                commMgr.ShouldProceedWithDiscovery = false;
            }

            foreach (ICommunicationsMgr commMgr in managersToRemove)
            {
                // Recorded so the current programmer can be reset after the removals.
                if (commMgr == CommunicationsMgr.CurrentManagerInstance)
                {
                    currentManagerRemoved = true;
                }

                ((CommunicationsMgr)commMgr).CleanupAfterDeselection(false, true);
                // Unmapped after cleanup, so GetAllCommMgrs and FromProgrammerHandle no longer
                // return this manager.
                CommunicationsAdapter.RemoveCommMgrFromMap(commMgr);
            }

            List<IDetectedProgrammer> selectedProgrammers = detectedProgrammers.Where(dp => dp.IsSelected).ToList();
            List<CommunicationsAdapter> newAdapters = new List<CommunicationsAdapter>();

            foreach (IDetectedProgrammer selectedProgrammer in selectedProgrammers)
            {
                // A manager is created only for a selected programmer that has none, so
                // programmers that are still present keep their existing managers.
                if (CommunicationsMgr.FromProgrammerHandle(selectedProgrammer.Handle) == null)
                {
                    CommunicationsAdapter adapter = new CommunicationsAdapter(new CommunicationsMgr(selectedProgrammer.Handle), this, this.CurrentView);
                    newAdapters.Add(adapter);
                    collectionChanged = true;
                }
            }

            if (collectionChanged)
            {
                // Null when the change consisted only of removals. Example: B and D were added in
                // that order, so B's handle is passed.
                string firstNewHandle = newAdapters.FirstOrDefault()?.CurrentProgrammerHandle;
                ProgrammerCollectionChanged?.Invoke(this, firstNewHandle);
            }

            // Before Initialize has finished, new managers are left for its own startup loop.
            if (this._initialized)
            {
                foreach (CommunicationsAdapter adapter in newAdapters)
                {
                    this.StartupCommMgr(adapter);
                    adapter.GetCommMgr().InitializeAgent();
                }
            }

            if (currentManagerRemoved)
            {
                // The current programmer is reset only after the new managers have been created
                // and started.
                CommunicationsMgr.SetCurrentProgrammer(string.Empty);
            }
        }

        /// <summary>
        /// Tears down the manager of the specified programmer and creates a new one for it.
        /// </summary>
        /// <param name="handle"></param>
        public void ReconnectSingleProgrammer(string handle)
        {
            // Finds the first manager whose handle matches; a handle with no manager makes the
            // method return before anything is created.
            ICommunicationsMgr existingMgr = CommunicationsAdapter.GetAllCommMgrs().FirstOrDefault(cm => cm.ProgrammerHandle == handle);
            // Computed before the null check; it is only used when a manager exists.
            bool wasCurrentManager = existingMgr == CommunicationsMgr.CurrentManagerInstance;

            if (existingMgr == null)
            {
                return;
            }

            ((CommunicationsMgr)existingMgr).CleanupAfterDeselection(false, true);
            // The old manager is unmapped before the replacement with the same handle is created,
            // so lookups by handle find only the new one.
            CommunicationsAdapter.RemoveCommMgrFromMap(existingMgr);

            if (wasCurrentManager)
            {
                CommunicationsMgr.SetCurrentProgrammer(string.Empty);
            }

            // The event is raised with the same handle before the new manager is started.
            CommunicationsAdapter adapter = new CommunicationsAdapter(new CommunicationsMgr(handle), this, this.CurrentView);
            ProgrammerCollectionChanged?.Invoke(this, handle);

            // Without a completed Initialize, the replacement is created and announced but not
            // started.
            if (this._initialized)
            {
                this.StartupCommMgr(adapter);
                adapter.GetCommMgr().InitializeAgent();
            }
        }

        /// <summary>
        /// Creates and starts a manager for the specified programmer.
        /// </summary>
        /// <param name="handle"></param>
        public void StartSingleProgrammer(string handle)
        {
            // Any exception from creation or startup is swallowed; if startup throws, the event is
            // not raised and the caller gets no signal.
            try
            {
                CommunicationsAdapter adapter = new CommunicationsAdapter(new CommunicationsMgr(handle), this, this.CurrentView);
                this.StartupCommMgr(adapter);
                adapter.GetCommMgr().InitializeAgent();
                ProgrammerCollectionChanged?.Invoke(this, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cleans up every programmer manager except the current one.
        /// </summary>
        public void CleanupAllNonFittingProgrammers()
        {
            // Keeps the empty-handle manager and the current manager, and selects every other
            // manager.
            List<ICommunicationsMgr> managersToCleanup = CommunicationsAdapter.GetAllCommMgrs()
                .Where(mgr => mgr.ProgrammerHandle != string.Empty && mgr != CommunicationsMgr.CurrentManagerInstance)
                .ToList();

            foreach (ICommunicationsMgr commMgr in managersToCleanup)
            {
                // Discovery is switched off on all selected managers before any of them is cleaned
                // up.
                commMgr.ShouldProceedWithDiscovery = false;
            }

            foreach (ICommunicationsMgr commMgr in managersToCleanup)
            {
                ((CommunicationsMgr)commMgr).CleanupAfterDeselection_Async();
                // Cleanup is started asynchronously, and the manager is unmapped right away
                // without waiting for it to finish.
                CommunicationsAdapter.RemoveCommMgrFromMap(commMgr);
            }

            // Only when something was removed: the event is raised with a null handle, and the
            // flag is set so the collection is rebuilt once the fitting ends.
            if (managersToCleanup.Count > 0)
            {
                ProgrammerCollectionChanged?.Invoke(this, null);
                this._programmerCollectionNeedsUpdateWhenFittingEnds = true;
            }
        }

        /// <summary>
        /// Remembers the selected programmer; local programmers are also stored in the machine configuration.
        /// </summary>
        /// <param name="programmerHandle"></param>
        public void SaveSelectedProgrammerHandle(string programmerHandle)
        {
            // Kept in memory for every handle, remote ones included.
            this._selectedProgrammerHandle = programmerHandle;

            ProgrammerHandleInfo handleInfo = ProgrammerHandleParser.ParseHandle(programmerHandle, false);

            // A handle that cannot be parsed is treated like a local one and is saved to the
            // machine configuration.
            if (handleInfo == null || !handleInfo.IsRemote)
            {
                MachineConfigurationData.Instance.ProgrammerHandle = programmerHandle;
            }
        }

        /// <summary>
        /// Makes the selected programmer the current one when a manager exists for it.
        /// </summary>
        public void StartUsingSelectedProgrammer()
        {
            // With nothing remembered in memory, the handle saved in the machine configuration is
            // used.
            if (string.IsNullOrEmpty(this._selectedProgrammerHandle))
            {
                this._selectedProgrammerHandle = MachineConfigurationData.Instance.ProgrammerHandle;
            }

            // Only a handle that already has a manager becomes current; otherwise the current
            // programmer falls back to the empty handle.
            if (CommunicationsMgr.FromProgrammerHandle(this._selectedProgrammerHandle) != null)
            {
                CommunicationsMgr.SetCurrentProgrammer(this._selectedProgrammerHandle);
                return;
            }

            CommunicationsMgr.SetCurrentProgrammer(string.Empty);
        }

        /// <summary>
        /// Terminates the fitting on both sides and raises the FittingEndedEvent.
        /// </summary>
        /// <param name="shuttingDown"></param>
        /// <param name="terminateCommunications"></param>
        internal void FittingEnded(bool shuttingDown, bool terminateCommunications)
        {
            // Each single side yielded by Side.Both is terminated in turn, and the view is told
            // about each side.
            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                // CommServices is resolved again for each side from the current manager.
                this.CommServices.GetInterface<IFittingServices>().TerminateFitting(side, terminateCommunications);
                this.CurrentView.OnFittingTerminated(side);
            }

            // During shutdown, stopping wireless discovery and finishing pending tasks are
            // skipped.
            if (!shuttingDown)
            {
                try
                {
                    this.CommServices.GetInterface<IWirelessProgrammerServices>().StopWirelessDiscovery();
                    this.CommServices.GetInterface<IFittingServices>().FinishPendingTasks();
                }
                catch (IncompleteWriteException)
                {
                    // Only IncompleteWriteException is caught and logged; any other exception
                    // propagates, and FittingEndedEvent is then not raised.
                    BasicLogManager.GetLogger(GetType()).Info("WaitForInstrumentConnectionStatusWorkflowFinished timed out. This is probably because the aid had a bad bluetooth address and we couldn't connect to it.");
                }
            }

            // Raised for both shutdown and normal endings, after both sides have been terminated.
            if (FittingEndedEvent != null)
            {
                FittingEndedEvent(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            BasicLogManager.GetLogger(GetType()).Info("Disposing CommunicationsController");

            try
            {
                BasicLogManager.GetLogger(GetType()).Info("Shutting down communications");

                // Discovery is switched off on all managers before any service is shut down.
                foreach (CommunicationsMgr commMgr in CommunicationsMgr.AllInstances)
                {
                    commMgr.ShouldProceedWithDiscovery = false;
                }

                foreach (ICommunicationsServiceProvider commService in CommunicationsAdapter.GetAllCommServiceObjects())
                {
                    // This label stays in the log when the service has no manager, no handle, or a
                    // handle that cannot be parsed.
                    string programmerName = "Null";

                    try
                    {
                        ICommunicationsMgr commMgr = commService.GetCommMgr();

                        if (commMgr != null)
                        {
                            string programmerHandle = commMgr.ProgrammerHandle;

                            if (!string.IsNullOrEmpty(programmerHandle))
                            {
                                ProgrammerHandleInfo handleInfo = ProgrammerHandleParser.ParseHandle(programmerHandle, false);

                                if (handleInfo != null)
                                {
                                    programmerName = handleInfo.DisplayName;
                                }
                            }
                        }

                        BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "Shutting down programmer ({0})", programmerName));
                        // Each shutdown runs in its own try block, so one failing programmer does
                        // not stop the others from shutting down.
                        commService.GetInterface<IStartupShutdownServices>().Shutdown();
                    }
                    catch (Exception ex)
                    {
                        BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "Error thrown shutting down communications for ({0})", programmerName), ex);
                    }
                }

                // Runs only after every service has been asked to shut down.
                CommunicationsMgr.ShutdownCommunications();
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Info("Error shutting down communications", ex);
            }

            // Reached even when shutdown throws, because the outer catch only logs the exception.
            base.Dispose();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the collection of programmer managers has changed.
        /// </summary>
        public event EventHandler<string> ProgrammerCollectionChanged;

        /// <summary>
        /// Raised when a session controller navigates to fitting.
        /// </summary>
        public event Action OnSessionControllerNavigatesToFitting;

        /// <summary>
        /// Raised when a fitting has ended.
        /// </summary>
        public event EventHandler FittingEndedEvent;

        #endregion

        #region Fields

        /// <summary>
        /// Set by SaveSelectedProgrammerHandle; when it is empty, StartUsingSelectedProgrammer
        /// fills it from the machine configuration.
        /// </summary>
        private string _selectedProgrammerHandle;
        /// <summary>
        /// False until Initialize has started all managers; it decides whether later managers start
        /// immediately.
        /// </summary>
        private bool _initialized;
        private bool _allowSharc;
        private byte _currentWirelessRFProfile;
        /// <summary>
        /// Set when a sync is postponed by a live fitting or after CleanupAllNonFittingProgrammers;
        /// it is consumed by UpdateManagerCollectionOnFittingEnded.
        /// </summary>
        private bool _programmerCollectionNeedsUpdateWhenFittingEnds;

        #endregion
    }
}
