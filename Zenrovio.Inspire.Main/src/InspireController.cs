/*
 * Top-level application controller built on AppController. The constructor records itself as the
 * static Instance. CreateUI attaches the view, exception handling and event subscriptions, and
 * Dispose later reports usage data and detaches those subscriptions before calling the base. Most
 * public members are overrides the base controller calls to show modal prompts: each builds a
 * WPFDialog around a view model, waits in ShowDialog, then reads the view model's Result. Wait
 * dialogs are shared through a static name-keyed dictionary, and fitting-related dialogs are
 * listed in OpenFittingDialogs so CancelAllFittingDialogs can close them together. Receiver ID
 * polling, the CROS disconnected and demo modes, and the receiver change flows share per-side
 * caches and mode flags, and some of them unbind fitting instruments, navigate, then rebind in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Threading;
using InspireStringEnums;
using System.ComponentModel;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.WPFMessageBox;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.GlobalViews.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using System.Threading.Tasks;
using Zenrovio.Inspire.Framework.SoundEnvironments.FMOD;
using Zenrovio.Inspire.Main.Dialogs.SaveSession;
using Zenrovio.Inspire.OfficeSystem;
using System.Reflection;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.GlobalViews.WPF.TopLevelView;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System.Xml.Linq;
using Side = Zenrovio.Hia.Audiology.Side;
using EnumExtensions = Zenrovio.Hia.Audiology.EnumExtensions;

namespace Zenrovio.Inspire.Main
{
    public class InspireController : AppController
    {
		/// <summary>
		/// Stateless handler used in two places. CreateUI hands it to the unhandled exception
		/// manager, and AlertToUnableToSave asks it first before falling back to a generic message.
		/// </summary>
		private readonly InspireController.InspireExceptionHandler _ExceptionHandler = new InspireController.InspireExceptionHandler();

        /// <summary>
        /// Static so that the static background-tracking methods, which have no instance, can log
        /// through it too.
        /// </summary>
        private static readonly Zenrovio.Framework.Logging.IBasicLog _log = Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(InspireController));
        
        /// <summary>
        /// Refers to the most recently constructed controller and is null until the constructor
        /// runs. Members such as OnViewChanging reach the controller through this property rather
        /// than through this.
        /// </summary>
        public static InspireController Instance
        {
            get { return _Instance; }
        }
        
        private static InspireController _Instance;
        
        /// <summary>
        /// Created in the constructor, but only given its window content when CreateUI runs, so
        /// view members should not be relied on before then.
        /// </summary>
        private readonly InspireView _InspireView;

        public InspireView View
        {
            get { return _InspireView; }
        }

        /// <summary>
        /// Returns the concrete video chat controller built in the constructor, exposed through the
        /// base class's wider type.
        /// </summary>
        public override Zenrovio.Inspire.Framework.MVC.VideoChatController VideoChatController
        {
            get { return _VideoChatController; }
        }
        
		/// <summary>
		/// When set, PromptForSave returns this value without showing the save dialog, though it
		/// still clears the estimated-audiogram flag first. Leaving it null restores the normal
		/// prompt.
		/// </summary>
		public PromptForSaveResult OverrideSavePromptResult;
		private readonly RemoteProgrammingVideoChatController _VideoChatController;

        /// <summary>
        /// Static registry of open wait dialogs keyed by wait name. ShowWaitDialog adds an entry
        /// before showing and HideWaitDialog closes and removes it. A name already present makes a
        /// second ShowWaitDialog call do nothing until that name is hidden.
        /// </summary>
        private static readonly Dictionary<string, WPFDialog> _WaitDialogs = new Dictionary<string, WPFDialog>();

        /// <summary>
        /// Dialogs shown during fitting workflows. Each is added before ShowDialog,
        /// CloseFittingDialog removes one, and CancelAllFittingDialogs closes and clears them all.
        /// The Update methods use membership in this list to decide whether their dialog is still
        /// showing.
        /// </summary>
        public List<WPFDialog> OpenFittingDialogs = new List<WPFDialog>();

        /// <summary>
        /// Usage label describing how the application was launched. CreateUI sets it only for the
        /// three office system names it recognises, and Dispose may rewrite it and reports it only
        /// when it is non-empty. Dispose compares against the same literals by string equality, so
        /// the strings in both places must match exactly.
        /// </summary>
        private string _dataTrackingOfficeConnection;
		/// <summary>
		/// Guard that makes InitializeDataTracking do its work once. It is set only after every
		/// earlier step of that method has completed.
		/// </summary>
		private bool _dataTrackingStarted;
		private WPFDialog _ResolveAudiogramConflictPrompt;
		/// <summary>
		/// True only while the audiogram conflict dialog exists and is visible; a null field reads
		/// as false.
		/// </summary>
		public bool IsResolveAudiogramVisible => _ResolveAudiogramConflictPrompt != null && _ResolveAudiogramConflictPrompt.IsVisible;
		/// <summary>
		/// True only while the pediatric auto-path prompt is up, so that
		/// CanAutoLaunchRemoteProgrammingSession refuses during that prompt.
		/// </summary>
		private bool IsPromptToLaunchAutoPathForNewPediatricGroupVisible;
		/// <summary>
		/// Holds the pairing conflict dialog while PromptToResolveWirelessPairingConflicts waits on
		/// it. This lets UpdateWirelessPairingConflictDialog and ForceClosePairingConflictDialog
		/// reach it. The prompt sets the field back to null once the dialog returns.
		/// </summary>
		private WPFDialog pairingConflictDialog;
		/// <summary>
		/// Keeps the latest cannot-upgrade dialog so that its close handler and
		/// UpdateCannotPerformUpgrade can reach it after DisplayCannotPerformUpgrade creates it.
		/// </summary>
		private WPFDialog _DisplayCannotPerformUpgradeDialog;
		/// <summary>
		/// Each of these two fields holds the latest dialog of its kind, so the close handler wired
		/// to it closes that same instance through CloseFittingDialog.
		/// </summary>
		private WPFDialog _DisplayFirmwareUpgradeRequireDialog;
		private WPFDialog _DisplayCriticalFirmwareUpdateAvailableDialog;

		/// <summary>
		/// Per-side cache of a successful receiver ID read that CheckReceiverID could not act on
		/// because a dialog or the null view was on top. A later StillInitializing read on the same
		/// side replays the cached read once and clears it. Both sides start empty.
		/// </summary>
		private Zenrovio.Hia.Audiology.GenericPair<Zenrovio.Hia.Audiology.Communications.ReceiverIDResults> _cachedRidResults = new Zenrovio.Hia.Audiology.GenericPair<Zenrovio.Hia.Audiology.Communications.ReceiverIDResults>(null, null);
        
        /// <summary>
        /// Records this object as the static Instance before creating the view and the video chat
        /// controller, and passes a new view factory to the base controller.
        /// </summary>
        public InspireController(IBeginInvoke beginInvoke) : base(beginInvoke, new InspireViewFactory())
        {
            _Instance = this;
            _InspireView = new InspireView();
			_VideoChatController = new RemoteProgrammingVideoChatController();
        }
        
        public void CreateUI(TopLevelView topLevelView, ITopLevelWindow topLevelWindow)
        {
            // Subscribed before the view builds its content, so the handler is already attached
            // whenever Loaded is raised.
            topLevelView.Loaded += topLevelView_Loaded;
            _InspireView.CreateUI(topLevelView, topLevelWindow);
            // The exception manager receives the shared handler plus the BeginInvoke abstraction.
            // Dispose later calls Shutdown on the same manager.
            UnhandledExceptionManager.Instance.Startup(_ExceptionHandler, BeginInvoke);

            // When the sound environment falls back to a null driver, the handler shows the sound
            // card warning, which a setting read by ShowSoundCardErrorDialog can suppress.
            SoundEnvironmentManagerBase.Instance.FMODEventSystem_UsingNullDriver += Instance_FMODEventSystem_UsingNullDriver;

            // Picks the launch label from the office system name. For the first two names, a
            // standalone launch gets the shared standalone label, which Dispose later upgrades if
            // a connection happened. For an unrecognised name the field stays null and Dispose
            // reports nothing.
            if (OfficeSystemRoot.Instance.OfficeSystemName == "Noah4")
            {
                _dataTrackingOfficeConnection =
                    OfficeSystemRoot.Instance.IsLaunchedAsStandalone
                    ? "Inspire launched - Standalone only"
                    : "Inspire Launched - Noah4";
            }
            else if (OfficeSystemRoot.Instance.OfficeSystemName == "NoahES")
            {
                _dataTrackingOfficeConnection =
                    OfficeSystemRoot.Instance.IsLaunchedAsStandalone
                    ? "Inspire launched - Standalone only"
                    : "Inspire Launched - NoahES";
            }
            else if (OfficeSystemRoot.Instance.OfficeSystemName == "PatientBase")
            {
                // This office system has no standalone variant; Dispose instead marks it
                // disconnected if no connection occurred during the run.
                _dataTrackingOfficeConnection = "Inspire Launched - PatientBase";
            }

            // Base-controller event raised when ordering is attempted outside a fitting; the
            // handler only shows an information message.
            NavigateToOrderNotSupported += InspireController_NavigateToOrderNotSupported;
            // Keyboard shortcuts from the top-level view are routed to undo and redo through this
            // handler.
            topLevelView.ShortcutInvoked += this.topLevelView_ShortcutInvoked;

			// The cloud launch handlers are attached only when this feature is enabled. Dispose
			// checks the same feature before detaching, so both checks must keep agreeing or a
			// handler would stay attached.
			if (UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RemoteCloudProgramming))
			{
				InspireCloudServer.LaunchRemoteProgrammingRequestRequested += OnLaunchRemoteProgrammingRequestRequested;
				InspireCloudServer.LaunchLiveRemoteFittingRequested += OnLaunchLiveRemoteFittingRequested;
			}

			// Updater settings are written out once, after all UI wiring above is complete.
			UpdaterSettingsFiles.UpdaterSettings.Save();
		}

		/// <summary>
		/// Decides whether usage tracking is on, configures the tracking library, and starts it
		/// once. Tracking is on only when the DisallowDataTracking setting is not true and the user
		/// preference is both available and enabled. For example, a missing setting with the
		/// preference available but switched off gives false. StartTracking runs in both cases with
		/// that flag, but only a true flag launches the background worker that gathers stats and
		/// firmware logs.
		/// </summary>
		public void InitializeDataTracking()
		{
			if (!_dataTrackingStarted)
			{
				// GetAppSettingBool returns a nullable value, and a missing setting is treated as
				// false, so an absent setting allows tracking.
				bool isTrackUsageDataUserPrefAvailable = !(SDKAppSettings.GetAppSettingBool("DisallowDataTracking") ?? false);
				bool isTrackUsageDataOn = isTrackUsageDataUserPrefAvailable;

				TrackUsageDataUserPreferencesFacade preferencesFacade = new TrackUsageDataUserPreferencesFacade();
				if (isTrackUsageDataOn)
				{
					// The preference is consulted only when the setting allows tracking, so a
					// disallowing setting wins whatever the user chose.
					isTrackUsageDataOn = preferencesFacade.IsTrackUsageDataUserPrefAvailable && preferencesFacade.TrackUsageData;
				}

				_log.Info("Tracking Usage Data = " + isTrackUsageDataOn);

				// Set before any tracking call, so the library writes its files under the common
				// application data directory.
				Zenrovio.DataTracking.DataTrackingFileOperations.LocalApplicationDataDirectory = AppSettings.CommonApplicationDataDirectory;
			
				// Each of these diagnostic switches defaults to false when its setting is absent.
				Zenrovio.DataTracking.TrackData.WriteToConsole = SDKAppSettings.GetAppSettingBool("ShowDataTrackingConsole") ?? false;
				Zenrovio.DataTracking.TrackData.DecryptOutput = SDKAppSettings.GetAppSettingBool("DataTrackingLogUnencrypted") ?? false;
				Zenrovio.DataTracking.TrackData.OutputInstrument = SDKAppSettings.GetAppSettingBool("OutputInstrumentBlob") ?? false;

				Zenrovio.DataTracking.TrackData.ApplicationName = "Inspire";
				VersionNumberProvider versionNumberProvider = new VersionNumberProvider();
				Zenrovio.DataTracking.TrackData.ApplicationVersion = versionNumberProvider.PFSVersionDisplay;
				Zenrovio.DataTracking.TrackData.UpdaterGUID = Directors.UpdaterDirector.UpdaterClientID;
				// The locale is looked up for the currently selected target audience, so the two
				// values below describe the same selection.
				Zenrovio.DataTracking.TrackData.Locale = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetSelectedLocale(UserPreferencesManagerProxy.TargetAudienceLocalePrefs.SelectedTargetAudience);
				Zenrovio.DataTracking.TrackData.TargetAudience = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.SelectedTargetAudience;

				// Called whether tracking is on or off, so the library always receives the final
				// decision.
				Zenrovio.DataTracking.TrackData.StartTracking(isTrackUsageDataOn);
				if (isTrackUsageDataOn)
				{
					// Gathering runs on a thread-pool worker, and its completion handler disposes
					// the worker.
					BackgroundWorker initializationWorker = new BackgroundWorker();
					initializationWorker.DoWork += initializationWorker_DoWork;
					initializationWorker.RunWorkerCompleted += initializationWorker_RunWorkerCompleted;

					initializationWorker.RunWorkerAsync();
				}

				// A second facade pushes the preference state into the property store; this runs
				// whatever the tracking decision was.
				TrackUsageDataUserPreferencesFacade pf = new TrackUsageDataUserPreferencesFacade();
				pf.UpdateInspirePropertyStore();

				// The cloud server is told the same state the tracking library received.
				InspireCloudServer.SetDataTrackingState(isTrackUsageDataOn);

				// Set last, so if any earlier step throws, the flag stays false and a later call
				// repeats the whole setup.
				_dataTrackingStarted = true;
			}
		}

		/// <summary>
		/// Redo and Undo are tested separately, and any other shortcut is ignored here.
		/// </summary>
		private void topLevelView_ShortcutInvoked(InspireShortcut s)
		{
			if (s == InspireShortcut.Redo)
			{
				UndoRedoManager.Redo(0);
			}
			if (s == InspireShortcut.Undo)
			{
				UndoRedoManager.Undo(0);
			}
		}

		/// <summary>
		/// Static because it uses no controller state; the message is shown with an empty caption.
		/// </summary>
		private static void InspireController_NavigateToOrderNotSupported(object sender, EventArgs e)
		{
			SimpleCustomWpfMessageBox.Show(UITranslator.GetString(
				InspireStringKeys.DialogWording_YouCanOnlyOrderWithinFitting), string.Empty,
				System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
		}

		/// <summary>
		/// Switches low-capability machines to software rendering. A rendering tier of 1 or below
		/// disables hardware acceleration for the main UI, and higher tiers keep it. The sender is
		/// cast with as, so a sender that is not a Visual passes null to
		/// DisableHardwareAcceleration.
		/// </summary>
		private void topLevelView_Loaded(object sender, RoutedEventArgs e)
		{
            var pLog = Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType());
            
            //Disable Hardware Acceleration based on the WPF rendering tier
            int renderingTier = WPFUtilities.GetRenderingTier();
            pLog.Info("WPF Rendering Tier = " + renderingTier);
			// The tier is logged before the decision, so the log records it whichever branch is
			// taken.
			if(renderingTier <= 1)
            {
                pLog.Info("Disabling HW Acceleration for the Main UI");
				WPFUtilities.DisableHardwareAcceleration(sender as System.Windows.Media.Visual);
            }

        }
        
        #region EmailViewLogging

        /// <summary>
        /// Worker body, run off the UI thread. It waits 30 seconds, gathers general stats and logs
        /// their duration, captures firmware log files, waits another 240 seconds, then deletes old
        /// tracking logs. Cleanup therefore starts about four and a half minutes after the worker
        /// begins, plus the time the gathering steps take.
        /// </summary>
        private static void initializationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Wait so main thread is not stalled
            Thread.Sleep(TimeSpan.FromSeconds(30));

            // Timestamp for the duration log below, which reports the difference in milliseconds
            // with invariant formatting.
            var dtStart = DateTime.Now;

            _log.Info("General stats started");
            TrackGeneralStats();

            _log.Info(string.Format(CultureInfo.InvariantCulture, "General stats finished - duration = {0} milliseconds ", DateTime.Now.Subtract(dtStart).TotalMilliseconds));

            TrackSharcFirmwareLogFiles();

            Thread.Sleep(TimeSpan.FromSeconds(240));

            DeleteOldLogFiles();
        }

        /// <summary>
        /// Asks the tracking library to clean up its log files using a 60-day span; the TimeSpan
        /// arguments are days, hours, minutes and seconds.
        /// </summary>
        private static void DeleteOldLogFiles()
        {
            _log.Info("Checking for old data tracking log files");

            Zenrovio.DataTracking.DataTrackingFileOperations.CleanUpLogFiles(new TimeSpan(60, 0, 0, 0));

            _log.Info("Done Checking for and deleting old data tracking log files");
        }
        
        /// <summary>
        /// Fills a general stats record from version, updater, preference, office system and
        /// hardware information and hands it to the tracking library. Lists are built as
        /// comma-space separated strings, so programmers named A and B become "A, B".
        /// </summary>
        private static void TrackGeneralStats()
        {
            _log.Info("Gathering General Stats");

            Zenrovio.DataTracking.DataTrackingObjects.GeneralStatsData generalStats = new Zenrovio.DataTracking.DataTrackingObjects.GeneralStatsData();
            VersionNumberProvider versionNumberProvider = new VersionNumberProvider();
            generalStats.InspireVersion = versionNumberProvider.PFSVersionDisplay;
            generalStats.IsUpdaterInstalled = Directors.UpdaterDirector.CanUninstallUpdater();
            generalStats.IsUpdaterOn = Directors.UpdaterDirector.IsUpdaterRunning();
            generalStats.UpdaterGUID = Directors.UpdaterDirector.UpdaterClientID;
            generalStats.UserPreferences = UserPreferencesManagerProxy.Manager.GetUserPreferencesContent();
            generalStats.SetActiveOfficeSystem(OfficeSystemRoot.Instance.OfficeSystemName, OfficeSystemRoot.Instance.IsLaunchedAsStandalone);

            // Each detected programmer is cast to the concrete DetectedProgrammer type, so every
            // entry must be of that type or the cast throws inside the worker.
            foreach (IDetectedProgrammer detectedProgrammer in MachineConfigurationData.Instance.DetectedProgrammers)
            {
                DetectedProgrammer pc = (DetectedProgrammer)detectedProgrammer;

                // The separator is added only when the string already has content, which keeps a
                // leading comma off the first name. This requires ProgrammerNames to start as a
                // non-null string.
                if (generalStats.ProgrammerNames.Length > 0)
                {
                    generalStats.ProgrammerNames += ", ";
                }
                generalStats.ProgrammerNames += pc.Name;
            }

            string installedModules = string.Empty;
            VersionNumberProvider vnp = new VersionNumberProvider();
            // Each installed manufacturer entry is reduced to its file name without extension, so
            // a path ending in Alpha.dll becomes Alpha. The first reduction sits inside an empty
            // catch. The second reduction, applied when appending, leaves an already-stripped name
            // unchanged.
            foreach (string programmerTempManufacturer in vnp.InstalledManufacturers)
            {
                string programmerManufacturer = programmerTempManufacturer;
                try
                {
                    programmerManufacturer = Path.GetFileNameWithoutExtension(programmerManufacturer);
                }
                catch
                {
                }

                if (installedModules.Length > 0)
                {
                    installedModules += ", ";
                }
                installedModules += Path.GetFileNameWithoutExtension(programmerManufacturer);
            }
            // An empty manufacturer list leaves this as the empty string rather than null.
            generalStats.ModulesInstalled = installedModules;

            Zenrovio.DataTracking.TrackData.TrackGeneralStats(generalStats);

            _log.Info("Done Gathering General Stats");
        }

        private static void TrackSharcFirmwareLogFiles()
        {
            _log.Info("Checking for any Sharc Firmware Log Files");

            // Only the top folder is searched, using the pattern of the log-file prefix followed
            // by anything and ending in .bin.
            foreach (string logFile in Directory.GetFiles(AppSettings.LocalApplicationDataDirectory, string.Format(CultureInfo.InvariantCulture, "{0}*.bin", "SharcFirmwareLogFile"), SearchOption.TopDirectoryOnly))
            {
                try
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(logFile);
                    // If reading or capturing fails, the outer catch logs it and the file is not
                    // renamed, so the next run tries that file again.
                    byte[] file = File.ReadAllBytes(logFile);
                    Zenrovio.DataTracking.TrackData.SharcFirmwareLogFileCaptured(fi.Name, Convert.ToBase64String(file));

                    try
                    {
                        // The archive name is the original name with a leading z, in the same
                        // folder. Because the capture pattern starts with the prefix itself,
                        // renamed files are not captured again. If the rename fails, the file
                        // keeps its name and is captured again next run.
                        File.Move(logFile, string.Format(CultureInfo.InvariantCulture, @"{0}\z{1}", fi.DirectoryName, fi.Name));
                    }
                    catch (Exception ex)
                    {
                        _log.Info(string.Format(CultureInfo.InvariantCulture, "Unable to rename {0}.", "SharcFirmwareLogFile"), ex);
                    }
                }
                catch (Exception ex)
                {
                    _log.Info(string.Format(CultureInfo.InvariantCulture, "Unable to read {0}.", "SharcFirmwareLogFile"), ex);
                }
            }

            // Archived files are those whose names start with the z prefix added above.
            string[] filesFound = Directory.GetFiles(AppSettings.LocalApplicationDataDirectory, string.Format(CultureInfo.InvariantCulture, "z{0}*.bin", "SharcFirmwareLogFile"), SearchOption.TopDirectoryOnly);
            if (filesFound.Length > 20)
            {
                int index = 1;
                // Sorting uses the default string comparison of full paths; ToString on a string
                // returns the string itself. With 23 archived files, indices 21 to 23 are deleted,
                // which leaves 20.
                foreach (string logFile in filesFound.OrderBy(item => item.ToString(CultureInfo.InvariantCulture)))
                {
                    if (index > 20)
                    {
                        try
                        {
                            // A failed deletion is logged and skipped, so the remaining files are
                            // still processed.
                            File.Delete(logFile);
                        }
                        catch (Exception ex)
                        {
                            _log.Info(string.Format(CultureInfo.InvariantCulture, "Unable to delete {0}.", "SharcFirmwareLogFile"), ex);
                        }
                    }
                    index++;
                }
            }

            _log.Info("Done Checking for any Sharc Firmware Log Files");
        }
        
        /// <summary>
        /// Disposes the worker that raised completion; the as cast means a sender of any other type
        /// is ignored.
        /// </summary>
        private static void initializationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            if (bw != null)
            {
                bw.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Handler for the null-driver event attached in CreateUI.
        /// </summary>
        private static void Instance_FMODEventSystem_UsingNullDriver(object sender, EventArgs e)
        {
            ShowSoundCardErrorDialog();
        }

		/// <summary>
		/// Shows the unknown sound card warning unless the IgnoreSoundCardErrors setting is true,
		/// compared case-insensitively, so TRUE also suppresses it. A missing setting shows the
		/// warning.
		/// </summary>
		public static void ShowSoundCardErrorDialog()
		{
			string overridePair = SDKAppSettings.GetAppSettingFromAnywhere("IgnoreSoundCardErrors");

			if (overridePair != null && overridePair.ToLowerInvariant() == "true")
			{
				return;
			}

			// The message box is queued through BeginInvoke rather than shown inline, so this
			// method returns before the user sees it.
			AppController.Instance.BeginInvoke.BeginInvoke(new Action(() => SimpleCustomWpfMessageBox.Show(
				UITranslator.GetString(InspireStringKeys.SessionSelectionview_UnknownSoundCard_NoSoundSent), UITranslator.GetString(InspireStringKeys.MainWord_Warning),
				System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation)));
		}

		/// <summary>
		/// Shutdown runs in this order: report the launch label, detach the cloud handlers, record
		/// application close, run ForceShutDownIfNecessary, then shut down the exception manager,
		/// media player, volume controller and undo manager. Those last four share one try block. A
		/// failure in one skips the ones after it, but the failure is logged and base.Dispose still
		/// runs.
		/// </summary>
		public override void Dispose()
		{
			// DataTracking start
			if (!string.IsNullOrEmpty(_dataTrackingOfficeConnection))
			{
				// Update stored connexion mode info if application lasted enough to
				// attempt a connexion to Noah4 or NoahES.
				if (_dataTrackingOfficeConnection == "Inspire launched - Standalone only")
				{
					// Example: after a standalone launch and a later connection, the label becomes
					// the standalone-then-connected text. A standalone run with no connection is
					// reported unchanged.
					if (OfficeSystemRoot.Instance.ConnectionOccured)
					{
						_dataTrackingOfficeConnection = "Inspire launched - Standalone then connected to Noah4";
					}
				}
				else if (OfficeSystemRoot.Instance.OfficeSystemName == "PatientBase"
					&& !OfficeSystemRoot.Instance.ConnectionOccured)
				{
					// For the third office system name, a run with no connection is reported with
					// the disconnected label. Other labels are reported exactly as CreateUI set
					// them.
					_dataTrackingOfficeConnection = "Inspire Launched - PatientBase, disconnected";
				}

				Zenrovio.DataTracking.TrackData.TrackInspireOfficeConnection(_dataTrackingOfficeConnection);
			}

			// Same feature test as in CreateUI, so the handlers are detached only if they were
			// attached.
			if (UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RemoteCloudProgramming))
			{
				InspireCloudServer.LaunchRemoteProgrammingRequestRequested -= OnLaunchRemoteProgrammingRequestRequested;
				InspireCloudServer.LaunchLiveRemoteFittingRequested -= OnLaunchLiveRemoteFittingRequested;
			}

			Zenrovio.DataTracking.TrackData.TrackApplicationClosed();

			ForceShutDownIfNecessary();

			try
			{
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Unbinding UnhandledExceptionManager");
				UnhandledExceptionManager.Instance.Shutdown();

				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Shutting down media player");
				MediaPlayerManager.Instance.ForceShutdownMediaPlayerDialog();

				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Shutting down volume controller");
				MediaPlayer.VolumeController.DisposeInstanceIfNecessary();

				// The undo manager is disposed through IDisposable; the log line above describes
				// this step as deleting undo files.
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Deleting undo files");
				((IDisposable)GlobalFittingData.Instance.UndoMgr).Dispose();
			}
			catch (Exception ex)
			{
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Error disposing Inspire", ex);
			}
			base.Dispose();
		}

		/// <summary>
		/// Supplies region, country, target audience and locale when user preferences lack a target
		/// audience. If the office system provided both a first-run target audience and locale, the
		/// four first-run values are copied. Otherwise a matching preselected configuration is
		/// used, and only if none matches is the setup dialog shown. Ship-to and bill-to numbers
		/// are set only on the dialog path.
		/// </summary>
		public override void OnTargetAudiencePreferenceMissing(Zenrovio.Inspire.Framework.UserPreferences.UserPreferencesManager.MissingTargetAudienceEventArgs e)
		{
			if (string.IsNullOrEmpty(OfficeSystemRoot.Instance.FirstRunTargetAudience) || string.IsNullOrEmpty(OfficeSystemRoot.Instance.FirstRunLocale))
			{
				if (!ConfigurationIsPreSelected(e))
				{
					// The setup dialog has no system menu and requires a forced close. Its view
					// model receives the dialog's ForceClose as its close action, so closing is
					// driven from the view model.
					TopMostDialog dlg = new TopMostDialog()
					{
						Title = "Inspire Setup",
						ShowSystemMenu = false,
						RequiresForceClose = true,
						Icon = IconLoader.IconImageSource,
						ShowInTaskbar = true
					};


					// The view model gets the close callback at construction, before the view is
					// bound to it.
					TargetAudienceAndLocaleViewModel vm = new TargetAudienceAndLocaleViewModel(dlg.ForceClose);

					TargetAudienceAndLocaleView dialogView = new TargetAudienceAndLocaleView
					{
						DataContext = vm
					};
					dlg.Content = dialogView;
					dlg.ShowDialog();

					// Read after ShowDialog returns. SelectedTargetAudience and SelectedLocale are
					// dereferenced, so both must be set by the time the dialog closes.
					e.Region = vm.SelectedRegion;
					e.Country = vm.SelectedCountry;
					e.TargetAudience = vm.SelectedTargetAudience.Name;
					e.Locale = vm.SelectedLocale.Name;
					e.ShipToNumber = vm.ShipToNumber;
					e.BillToNumber = vm.BillToNumber;
				}
			}
			else
			{
				// Region and country also come from the office system, even though only audience
				// and locale were tested for emptiness above.
				e.Region = OfficeSystemRoot.Instance.FirstRunRegion;
				e.Country = OfficeSystemRoot.Instance.FirstRunCountry;
				e.TargetAudience = OfficeSystemRoot.Instance.FirstRunTargetAudience;
				e.Locale = OfficeSystemRoot.Instance.FirstRunLocale;
			}
		}

		/// <summary>
		/// Looks for PreSelectedConfigurations.xml beside the executing assembly. If the file
		/// exists, it takes the first Manufacturer element at any depth whose Name attribute equals
		/// the current manufacturer. A match copies Region, Country, TargetAudience and Locale into
		/// the event args and returns true. A missing file returns false silently. A parse failure
		/// or missing attribute shows an error box and returns false, possibly after some fields
		/// were already written.
		/// </summary>
		private bool ConfigurationIsPreSelected(Zenrovio.Inspire.Framework.UserPreferences.UserPreferencesManager.MissingTargetAudienceEventArgs e)
		{
			string pslConfigPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string configFile = System.IO.Path.Combine(pslConfigPath, "PreSelectedConfigurations.xml");
			if (!File.Exists(configFile))
				return false;

			UserPreferenceServices ups = new UserPreferenceServices();
			// The manufacturer name read from user preference services is the key matched against
			// each element's Name attribute.
			string manufacturer = ups.Manufacturer;

			try
            {
                XDocument pslConfigDocument = XDocument.Load(configFile);
                // Descendants searches the whole document, and Attribute(...).Value throws
                // NullReferenceException when an element lacks that attribute; the exception lands
                // in the catch below.
                XElement match = pslConfigDocument
                    .Descendants("Manufacturer")
                    .FirstOrDefault(m => m.Attribute("Name").Value == manufacturer);
				if (match != null)
				{
					e.Region = match.Attribute("Region").Value;
					e.Country = match.Attribute("Country").Value;
					e.TargetAudience = match.Attribute("TargetAudience").Value;
					e.Locale = match.Attribute("Locale").Value;
					return true;
				}
            }
            catch (Exception ex)
            {
				// The error box includes the exception message, and the method continues to the
				// false return below.
				SimpleCustomWpfMessageBox.Show("Error parsing PreSelectedConfigurations.xml file: " + ex.Message, "Configuration Error",
					System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
			}
      
			return false;
		}

		/// <summary>
		/// Blocks leaving the feedback intercept or self-diagnosis views while their work is still
		/// running. It blocks by throwing CancelException after queuing a warning through
		/// BeginInvoke, so the warning appears after the cancellation has unwound. With no fitting
		/// controller, model or data manager, the null-conditional chain yields null and the change
		/// goes ahead.
		/// </summary>
		protected override bool OnViewChanging(IView oldView, IView newView)
		{
            if(oldView.IsViewType(FittingViewType.FeedbackIntercept))
            {
                FittingDataManager fittingDataManager = SessionController?.FittingController?.Model?.FittingDataManager;
                if (fittingDataManager != null && fittingDataManager.ActiveFeedbackInterceptManager.InProgress)
                {
                    InspireController.Instance.BeginInvoke.BeginInvoke(
                        new Action(() => SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.FeedbackInterceptView_CancelNotAllowed), UITranslator.GetString(InspireStringKeys.MainWord_Warning),
                        System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation)));
                    throw new CancelException();
                }
            }

			if (oldView.IsViewType(FittingViewType.SelfDiagnosis))
			{
				FittingDataManager fittingDataManager = SessionController?.FittingController?.Model?.FittingDataManager;
				if (fittingDataManager != null)
				{
					// Either the baseline command or the test command being in progress is enough
					// to cancel the change.
					if (fittingDataManager.SelfDiagnosisManager.BaselineCommandManager.InProgress || fittingDataManager.SelfDiagnosisManager.TestCommandManager.InProgress)
					{
						InspireController.Instance.BeginInvoke.BeginInvoke(
							new Action(() => SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.SelfDiagnosisView_CancelNotAllowed), UITranslator.GetString(InspireStringKeys.MainWord_Warning),
							System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation)));

						throw new CancelException();
					}
				}
			}
			// Reached only when neither check cancelled; the base implementation may still veto.
			return base.OnViewChanging(oldView, newView);
		}

		/// <summary>
		/// Records the screen visit, then under a busy cursor hides the old view if it is a
		/// director, updates the main view for the transition, and shows the new view if it is a
		/// director. Each director receives the other view as its argument. The cursor is restored
		/// in finally even on failure, but base.OnViewChanged runs only when no exception escaped.
		/// </summary>
		protected override void OnViewChanged(IView oldView, IView newView)
		{
			DataTracking.TrackData.ScreenVisited(newView.GetViewDescription());
            View.SetCursor(CursorType.Busy);
            try
            {
                if (oldView is Zenrovio.Inspire.Main.Directors.IDirector)
                {
                    _log.Info("Hiding " + oldView.GetViewDescription());
                    ((Zenrovio.Inspire.Main.Directors.IDirector)oldView).Hide(newView);
                }

                _InspireView.UpdateWithViewTransition(oldView, newView);
                
                if (newView is Zenrovio.Inspire.Main.Directors.IDirector)
				{
                    _log.Info("Showing " + newView.GetViewDescription());
					((Zenrovio.Inspire.Main.Directors.IDirector)newView).Show(oldView);
				} 
                
            }
            finally
            {
                View.RestoreCursor(CursorType.Busy);
            }
            
            base.OnViewChanged(oldView, newView);
		}

		/// <summary>
		/// Decides whether and how to save. It clears the estimated-audiogram flag, returns the
		/// preset override if any, and returns an empty-description result when the office system
		/// cannot save; otherwise it shows the save dialog. From the dialog, No returns null and
		/// Cancel throws CancelException. Any other result builds a return value from the view
		/// model's description, patient message and save targets.
		/// </summary>
		public override PromptForSaveResult PromptForSave(SaveParameters saveParams)
		{
			AudiogramManager.Instance.IsUsingEstimatedData = false;
            
            if (OverrideSavePromptResult != null)
            {
                return OverrideSavePromptResult;
            }

			if (!OfficeSystemRoot.Instance.CanSave)
			{
				// A non-null result with an empty description is returned here, not null, so
				// callers can tell it apart from the No answer.
				return new PromptForSaveResult() { CustomDescription = string.Empty};
			}

			WPFDialog dialog = new WPFDialog();

			dialog.RequiresForceClose = true;
			dialog.ShowSystemMenu = false;
			dialog.Uid = "Dialog_SaveSession";

			SaveSessionView view = new SaveSessionView();
			// The view model closes the dialog through PerformClose, since the dialog requires a
			// forced close and has no system menu.
			SaveSessionViewModel vm = new SaveSessionViewModel(() => dialog.PerformClose(), saveParams);
			view.DataContext = vm;
			dialog.Content = view;
			dialog.Title = vm.GetTitle();

			dialog.ShowDialog();

			if (vm.DialogResult == System.Windows.Forms.DialogResult.No)
			{
				return null;
			}

			if (vm.DialogResult == System.Windows.Forms.DialogResult.Cancel)
			{
				throw new CancelException();
			}

			// refresh message pump such that the window is not frozen
			System.Windows.Forms.Application.DoEvents();

			PromptForSaveResult result = new PromptForSaveResult();

			result.CustomDescription = vm.CustomDescription;
			result.CustomMessageToPatient = vm.CustomMessageToPatient;
			result.SaveToDatabase = vm.SaveToDatabase;
			result.SaveToCloud = vm.SaveToCloud;

			return result;
		}

		/// <summary>
		/// With an error message, shows it with Retry and Cancel under the given or default title,
		/// and returns true only for Retry. Without a message, the dialogTitle argument is not
		/// used: a fixed load-failure text and title are shown with OK only, and the method returns
		/// false.
		/// </summary>
		public override bool PromptForCloudSaveErrorRetry(string dialogTitle, string errorMessage)
		{
			string title = string.IsNullOrEmpty(dialogTitle) ? UITranslator.GetString(InspireStringKeys.CloudErrors_UnableToSaveToCloudTitle) : dialogTitle;

			if (!String.IsNullOrEmpty(errorMessage))
			{
				string retry = SimpleCustomWpfMessageBox.Show(errorMessage, title, System.Windows.Forms.MessageBoxButtons.RetryCancel, CustomMessageBoxIcon.Exclamation);
				return retry.Equals(CustomMessageBoxResult.Retry);
			}
			else
			{
				string retry = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.CloudErrors_UnableToLoadCloudRequest), UITranslator.GetString(InspireStringKeys.CloudErrors_SessionReloadFailedTitle),
					System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
				return false;
			}
		}

		public override void PromptForCloudRequestAlreadyViewedByPatient()
		{
			SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.CloudErrors_SessionSaveFailedAlreadyViewed), UITranslator.GetString(InspireStringKeys.CloudErrors_UnableToSaveToCloudTitle),
					System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);

		}

		/// <summary>
		/// Returns true only when the user picks Retry.
		/// </summary>
		public override bool PromptForCloudRequestUnauthorized()
		{
			string retry = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.CloudErrors_UnableToViewRequestUnauthorized), UITranslator.GetString(InspireStringKeys.CloudErrors_UnableToSaveToCloudTitle),
				System.Windows.Forms.MessageBoxButtons.RetryCancel, CustomMessageBoxIcon.Exclamation);
			return retry.Equals(CustomMessageBoxResult.Retry);
		}

		/// <summary>
		/// The shared exception handler gets the first chance. Only if it does not recognise the
		/// exception is the generic warning shown, formatted with the office system name.
		/// </summary>
		public override void AlertToUnableToSave(Exception ex)
		{
			// If the appropriate handler didn't know how to handle this exception, recover to the best of our ability
			if (!_ExceptionHandler.TryHandleException(ex))
			{
				string message = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.UnsavedSession_SaveSessionUnableToPerform), OfficeSystemRoot.Instance.OfficeSystemName);
				SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringKeys.MainWord_Warning), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
			}
		}

		public override void AlertToUnableToSaveToInternet()
		{
			SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogWording_UnableToSaveOrOpenWebpages), UITranslator.GetString(InspireStringKeys.MainWord_Warning), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
		}

		/// <summary>
		/// Shown within this call under its own name. This name is not among those
		/// CancelAllFittingDialogs hides, so the caller must hide it explicitly.
		/// </summary>
		public override void ShowRFProfileWaitDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.SettingProfileView_SettingProfile), "RFProfileWaitDialogName");
		}

		/// <summary>
		/// Queued through BeginInvoke with its arguments, so this returns before the wait dialog
		/// exists. A HideWaitDialog call that runs before the queued show finds no entry and does
		/// nothing.
		/// </summary>
		public override void ShowGettingRemoteProgrammersWaitDialog()
		{
			AppController.Instance.BeginInvoke.BeginInvoke(new Action<string, string>(ShowWaitDialog), UITranslator.GetString(InspireStringKeys.RemoteProgrammerListView_GettingProgrammerListMessage), "RemoteProgrammerListWaitDialogName");
		}

		/// <summary>
		/// This name is one of those CancelAllFittingDialogs hides.
		/// </summary>
		public override void ShowWaitingToCheckE2EConflicts()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.WaitOnE2EView_WaitingForSyncText), "CheckE2EConflictsWaitDialogName");
		}

		public override void ShowInitiatingProgrammingSessionWaitDialog()
		{
			// Queued like the programmer-list dialog; it is the only wait dialog here that shows
			// the cancel button, which routes to OnDialogCancel.
			AppController.Instance.BeginInvoke.BeginInvoke(new Action<string, string, bool>(ShowWaitDialog), UITranslator.GetString(InspireStringKeys.RemoteProgrammerListView_GeneratingProgrammingSessionMessage), "InitiatingProgrammingSessionWaitDialogName", true);
		}

		/// <summary>
		/// Several wait dialogs share this text but use distinct names, so each workflow can hide
		/// its own without closing another's.
		/// </summary>
		public void ShowInHATWaitDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.FittingSessionViewModel_WaitDialogContent), "InHATWaitDialogName");
		}

        /// <summary>
        /// Not among the names CancelAllFittingDialogs hides, so the CROS workflow must hide it by
        /// name.
        /// </summary>
        public void ShowCrosSyncWaitDialog()
        {
            ShowWaitDialog(UITranslator.GetString(InspireStringKeys.DialogCrossLinkDevicesView_CheckingConditionMessage), "CrosSyncWaitDialogName");
        }

        public void ShowCrosUnpairWaitDialog()
        {
            ShowWaitDialog(UITranslator.GetString(InspireStringKeys.FittingSessionViewModel_CrosUnpairWaitDialogContent), "CrosUnpairWaitDialogName");
        }

        public void ShowFittingWaitDialog()
        {
            ShowWaitDialog(UITranslator.GetString(InspireStringKeys.FittingSessionViewModel_WaitDialogContent), "FittingWaitDialogName");
        }

		/// <summary>
		/// Not among the names hidden by CancelAllFittingDialogs.
		/// </summary>
		public void ShowCommBusyWaitDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.DialogHeadings_PleaseWait), "CommBusyWaitDialogName");
		}

		public void ShowCreateFittingConditionWaitDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.FittingSessionViewModel_WaitDialogContent), "CreateFittingConditionWaitDialogName");
		}

		public void ShowExitTestModeWaitDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.FittingSessionViewModel_WaitDialogContent), "ExitTestModeWaitDialogName");
		}

		/// <summary>
		/// This and the following remote programming Show methods each pair with a Hide override
		/// that uses the same name string, so both literals must stay identical.
		/// </summary>
		public override void ShowRemoteProgrammingSessionLoadingDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.DialogRemoteProgramming_CancelSwitching), "RemoteProgrammingSessionLoadingDialogName");
		}

		public override void HideRemoteProgrammingSessionLoadingDialog()
		{
			HideWaitDialog("RemoteProgrammingSessionLoadingDialogName");
		}

		public override void ShowWaitingForRemoteProgrammingPatientToJoinDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.DialogRemoteProgramming_WaitingForPatientToConnect), "RemoteProgrammingSessionWaitingForPatientDialogName");
		}

		public override void HideWaitingForRemoteProgrammingPatientToJoinDialog()
		{
			HideWaitDialog("RemoteProgrammingSessionWaitingForPatientDialogName");
		}

		public override void ShowWaitingForRemoteProgrammingPatientSerializationDialog()
		{
			ShowWaitDialog(UITranslator.GetString(InspireStringKeys.DialogRemoteProgramming_WaitingForPatientToSave), "RemoteProgrammingSessionWaitingForSerializationDialogName");
		}

		public override void HideWaitingForRemoteProgrammingPatientSerializationDialog()
		{
			HideWaitDialog("RemoteProgrammingSessionWaitingForSerializationDialogName");
		}

		protected override void ShowOldSessionError()
		{
			SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogMessages_SessionSourceIs2xOrEalier),
				UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToLoadSessionTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
		}

		protected override void ShowInvalidSessionError()
		{
			SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.SessionSelectionView_InvalidSessionData), UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToLoadSessionTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Overload without a cancel button.
		/// </summary>
		private void ShowWaitDialog(string waitText, string waitName)
		{
			ShowWaitDialog(waitText, waitName, false);
		}

		/// <summary>
		/// Creates, registers and shows a wait dialog for a name not already registered; a name
		/// already present is ignored. The dialog has no system menu and requires a forced close,
		/// and HideWaitDialog closes it by name. Because registration happens before ShowDialog, a
		/// hide for this name can find it while it is showing.
		/// </summary>
		private void ShowWaitDialog(string waitText, string waitName, bool showCancel)
		{
			if (!_WaitDialogs.ContainsKey(waitName))
			{
				WaitControl waitControl = new WaitControl { WaitText = waitText, ShowCancelButton = showCancel };
				// Every wait dialog's cancel button forwards to OnDialogCancel with no indication
				// of which dialog was cancelled.
				waitControl.CancelButtonClicked += new EventHandler(waitControl_CancelButtonClicked);

				WPFDialog dlg = new WPFDialog
				{
					Content = waitControl,
					SizeToContent = SizeToContent.WidthAndHeight,
					ResizeMode = ResizeMode.NoResize,
					RequiresForceClose = true,
					ShowSystemMenu = false,
					WindowStartupLocation = WindowStartupLocation.CenterOwner,
					Uid = "WaitDialog"
				};

				// Use the dialog name as a key - looks like we never use more than one instance of each dialog type at a time, now that we removed CuttingBoardView.
				// This way we avoid having to pass down a handle to the dialog.
				_WaitDialogs.Add(waitName, dlg);

				// Unfortunately, there are times when ShowDialog can fail with an UntrustedSubWindowException.
				// If we allow this to cross the WPF message pump, we crash Inspire.
				// For now, I'm instituting the policy that if you need a wait dialog's Show call to NOT fail,
				// always call it using HWND mechanics, or via BeginInvoke. This will put the message pump out
				// of the call chain.(See cr 11889).
				// If your situation does not allow for this safety measure, you may have to live with a known possibility
				// of failure. Try not to push new instances of this kind of use case. But we're not going to sweat it too much.
				// There are other factors we've addressed, which probably help to reduce the frequency of such exceptions inspite
				// of the call point being within the message pump.
				dlg.ShowDialog();
			}
		}

		/// <summary>
		/// Forwards the cancel click to the base controller's OnDialogCancel.
		/// </summary>
		void waitControl_CancelButtonClicked(object seder, EventArgs e)
		{
			OnDialogCancel(e);
		}

		/// <summary>
		/// Closes and unregisters the named wait dialog. An unknown name is a no-op, so hiding the
		/// same name twice is harmless.
		/// </summary>
		public override void HideWaitDialog(string waitName)
		{
			if (_WaitDialogs.ContainsKey(waitName))
			{
				_WaitDialogs[waitName].PerformClose();
				_WaitDialogs.Remove(waitName);
			}
		}

		
		/// <summary>
		/// Set to a new message box at the start of each prompt loop iteration and cleared after
		/// the user answers. NotifyThatSaveSucceededAfterReconnect force-closes it when non-null
		/// and otherwise shows its own message.
		/// </summary>
		private CustomMessageBox _ReconnectAidsToSaveMessage;

		
		/// <summary>
		/// Set by NotifyThatSaveSucceededAfterReconnect and read by PromptToReconnectAidsToSave to
		/// stop its loop.
		/// </summary>
		private bool _NotifiedThatSaveSucceededAfterReconnect;
		/// <summary>
		/// Loops on a prompt offering to save to the local file system or to try reconnecting. The
		/// loop ends when a reconnect notification has arrived, which shows the reconnected message
		/// and clears the flag. It also ends when the user picks local save, or when a retry is
		/// followed by that notification; otherwise it re-shows the prompt. Answers are compared
		/// with freshly translated button text, so the lookups must return the same strings shown
		/// on the buttons.
		/// </summary>
		public override void PromptToReconnectAidsToSave()
		{
			while (true)
			{
				_ReconnectAidsToSaveMessage = new CustomMessageBox(UITranslator.GetString(InspireStringKeys.DialogWording_UnableToSendToHAT),
					UITranslator.GetString(InspireStringKeys.MainWord_Warning), new[] { new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.DialogWording_SaveToLocalFileSystem),
					CustomMessageBoxResult.Continue), new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.WirelessConnect_TryButton), CustomMessageBoxResult.Retry) });

				var result = SimpleCustomWpfMessageBox.ShowWithCustomButtons(UITranslator.GetString(InspireStringKeys.DialogWording_UnableToSendToHAT),
					UITranslator.GetString(InspireStringKeys.MainWord_Warning), UITranslator.GetString(InspireStringKeys.DialogWording_SaveToLocalFileSystem), false,
					UITranslator.GetString(InspireStringKeys.WirelessConnect_TryButton), true, CustomMessageBoxIcon.Information, automationID: "Dialog_SaveSessionForLiveDisconnectedMode");

				_ReconnectAidsToSaveMessage = null;

				// Checked before the answer, so a notification that arrived while the prompt was
				// open ends the loop whichever button was pressed.
				if (_NotifiedThatSaveSucceededAfterReconnect)
				{
					_NotifiedThatSaveSucceededAfterReconnect = false;
					SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogWording_WirelessReconnected),
						UITranslator.GetString(InspireStringKeys.MainWord_Warning), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
					break;
				}
				else if (result == UITranslator.GetString(InspireStringKeys.DialogWording_SaveToLocalFileSystem))
				{
					break;
				}
				else if (result == UITranslator.GetString(InspireStringKeys.WirelessConnect_TryButton))
				{
					// The current communications view must be a CommunicationsView or this cast
					// throws.
					var view = (CommunicationsView)this.CommunicationsController.CurrentView;

					view.AttemptWirelessRecovery();

					// Pumping messages lets a queued reconnect notification run and set the flag
					// before it is checked.
					this.View.PumpMessages();

					if (_NotifiedThatSaveSucceededAfterReconnect)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Marks the save as done. If a reconnect prompt is up it is force-closed so the prompt
		/// loop sees the flag; otherwise the reconnected message is shown here.
		/// </summary>
		public override void NotifyThatSaveSucceededAfterReconnect()
		{
			_NotifiedThatSaveSucceededAfterReconnect = true;
			if (_ReconnectAidsToSaveMessage != null)
				_ReconnectAidsToSaveMessage.ForceClose();
			else
			{
				SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogWording_WirelessReconnected), UITranslator.GetString(InspireStringKeys.MainWord_Warning),
					System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Resolves a mismatch between the instrument's audiogram and a comparison audiogram. The
		/// DefaultAudiogramConflict app setting chooses the path: absent, empty or None shows the
		/// dialog, Instrument answers UseInstrumentAudiogram, OfficeSystem answers
		/// UseTypedAudiogram, and any other value answers Cancel. From the dialog, Yes maps to the
		/// instrument audiogram, No to the typed one, and anything else to Cancel.
		/// </summary>
		public override AudiogramConflictResolution PromptToResolveAudiogramConflict(Zenrovio.Hia.Audiology.Audiogram hearingAidAudiogram, Zenrovio.Hia.Audiology.Audiogram comparisonAudiogram, string haFittingFormula, bool bIsHAAudiogramInSitu, Zenrovio.Hia.Audiology.Instrument.IFittingMdaV1 fittingMDA, Zenrovio.Hia.Audiology.Side side)
		{
			_log.Info("Audiogram conflict detected - ACL");
			//a hook for automated testing
			string OverrideAudiogramConflictDialog = System.Configuration.ConfigurationManager.AppSettings["DefaultAudiogramConflict"];
			if (OverrideAudiogramConflictDialog == null || OverrideAudiogramConflictDialog == "None" || OverrideAudiogramConflictDialog == String.Empty )
			{
				AudiogramConflictViewModel vm = new AudiogramConflictViewModel { MessageText = "Testing Conflict Dialog" };
				Zenrovio.Inspire.Main.Dialogs.AudiogramConflictPanel p = new Zenrovio.Inspire.Main.Dialogs.AudiogramConflictPanel(side, hearingAidAudiogram,
					bIsHAAudiogramInSitu, haFittingFormula, comparisonAudiogram);
				// Stored in a field so that IsResolveAudiogramVisible,
				// CanAutoLaunchRemoteProgrammingSession and HideAudiogramConflictDialog can see
				// it. The window is sized from the panel plus 100 in height and 20 in width.
				_ResolveAudiogramConflictPrompt = new WPFDialog
				{
					Name = "AudiogramConflictDialog",
					Title = UITranslator.GetString(InspireStringKeys.Audiogram_Conflict_Detected),
					ResizeMode = ResizeMode.NoResize,
					SizeToContent = SizeToContent.WidthAndHeight,
					RequiresForceClose = true,
					ShowSystemMenu = false,
					Content = new AudiogramConflictView(p),
					DataContext = vm,
					Height = p.Height + 100,
					Width = p.Width + 20
				};
				vm.CloseCommandExecuted += (s, a) => _ResolveAudiogramConflictPrompt.PerformClose();
				
				_ResolveAudiogramConflictPrompt.ShowDialog();
				// The result is read from the view model after ShowDialog returns.
				// HideAudiogramConflictDialog presets it to Yes, so a forced hide resolves to the
				// instrument audiogram.
				var retry = (_ResolveAudiogramConflictPrompt.DataContext as AudiogramConflictViewModel).Result;
				if (retry == System.Windows.Forms.DialogResult.Yes)
				{
					return AudiogramConflictResolution.UseInstrumentAudiogram;
				}
				else if (retry == System.Windows.Forms.DialogResult.No)
				{
					return AudiogramConflictResolution.UseTypedAudiogram;
				}
				else
				{
					return AudiogramConflictResolution.Cancel;
				}
			}
			else
			{
				switch (OverrideAudiogramConflictDialog)
				{
					case "Instrument":
						return AudiogramConflictResolution.UseInstrumentAudiogram;
					case "OfficeSystem":
						return AudiogramConflictResolution.UseTypedAudiogram;
					default:
						return AudiogramConflictResolution.Cancel;
				}
			}
		}

		/// <summary>
		/// Called by CancelAllFittingDialogs. Sets the view model result to Yes before closing, so
		/// the waiting prompt returns UseInstrumentAudiogram. It closes with Close rather than
		/// PerformClose.
		/// </summary>
		internal void HideAudiogramConflictDialog()
		{
			if (_ResolveAudiogramConflictPrompt != null)
			{
				(_ResolveAudiogramConflictPrompt.DataContext as AudiogramConflictViewModel).Result = System.Windows.Forms.DialogResult.Yes;
				_ResolveAudiogramConflictPrompt.Close();
			}
		}

		/// <summary>
		/// Asks whether to launch the auto path for a new pediatric group. Adult gets its own text;
		/// for any other group, its integer value is formatted into the default-values text. The
		/// visibility flag is set around the modal box so remote auto-launch is refused meanwhile.
		/// Returns true only when the answer equals the translated AutoFit button text.
		/// </summary>
		public override bool PromptToLaunchAutoPathForNewPediatricGroup(PediatricGroup officeSystemGroup)
		{
			string questionText;
			if (officeSystemGroup == PediatricGroup.Adult)
			{
				questionText = UITranslator.GetString(InspireStringKeys.PediatricPrompts_AdultTestPrompt);
			}
			else
			{
				questionText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(
				InspireStringKeys.PediatricPrompts_DefaultValuesPrompt), (int)officeSystemGroup);
			}
			IsPromptToLaunchAutoPathForNewPediatricGroupVisible = true;
			var result = SimpleCustomWpfMessageBox.ShowWithCustomButtons(questionText, UITranslator.GetString(InspireStringKeys.DialogButtons_Cancel),
				UITranslator.GetString(InspireStringKeys.DialogWording_Yes),
				false, UITranslator.GetString(InspireStringKeys.PediatricPrompts_AutoFit), false, CustomMessageBoxIcon.Question, automationID: "PediatricFittingDialog");
			IsPromptToLaunchAutoPathForNewPediatricGroupVisible = false;
			return result == UITranslator.GetString(InspireStringKeys.PediatricPrompts_AutoFit);
		}

		/// <summary>
		/// Maps the side to ear wording through a dictionary indexer, so only Right, Left and
		/// Binaural are accepted; any other side throws KeyNotFoundException. Returns true only
		/// when the answer equals the translated Yes text.
		/// </summary>
		public override bool PromptToClearPediatricGroup(Side currentPediatricSide)
		{
			var ear = new Dictionary<Side, string>
			{
				{Side.Right, UITranslator.GetString(InspireStringKeys.PediatricPrompts_RightEarDialogWording)},
				{Side.Left, UITranslator.GetString(InspireStringKeys.PediatricPrompts_LeftEarDialogWording)},
				{Side.Binaural, UITranslator.GetString(InspireStringKeys.PediatricPrompts_BothEarsDialogWording)}
			}[currentPediatricSide];
			var questionText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.PediatricPrompts_ClearDialogWording), ear,
				UITranslator.GetString(InspireStringKeys.DialogWording_Cancel), UITranslator.GetString(InspireStringKeys.DialogWording_Yes));
			var result = SimpleCustomWpfMessageBox.ShowWithCustomButtons(questionText, UITranslator.GetString(InspireStringKeys.DialogButtons_Cancel),
				UITranslator.GetString(InspireStringKeys.DialogWording_Yes), 
				true, UITranslator.GetString(InspireStringKeys.DialogWording_Cancel), false, CustomMessageBoxIcon.Information);

			return result == UITranslator.GetString(InspireStringKeys.DialogWording_Yes);
		}

		/// <summary>
		/// Refuses auto-launch while the audiogram conflict dialog is visible or the pediatric
		/// prompt is up, then defers to the base class.
		/// </summary>
		public override bool CanAutoLaunchRemoteProgrammingSession()
		{
            if (_ResolveAudiogramConflictPrompt != null && _ResolveAudiogramConflictPrompt.IsVisible)
            {
                return false;
            }

            if (this.IsPromptToLaunchAutoPathForNewPediatricGroupVisible)
            {
                return false;
            }

            return base.CanAutoLaunchRemoteProgrammingSession();
		}

        #region CrossLink members

        /// <summary>
        /// Recomputes the message with Side.None as the side and pushes it into the open pairing
        /// dialog. If that dialog is no longer in OpenFittingDialogs, nothing happens.
        /// </summary>
        public override void UpdateWirelessPairingConflictDialog(E2EPairingResult pairingResult, bool addToFitting)
        {
            var message = GetPairingConflictMessage(pairingResult, addToFitting, Side.None);

            if (OpenFittingDialogs.Contains(pairingConflictDialog))
            {
                (this.pairingConflictDialog.DataContext as WPFMessageBoxViewModel).MessageText = message;
                (this.pairingConflictDialog.DataContext as WPFMessageBoxViewModel).RefreshBindings();
            }
        }

        /// <summary>
        /// Maps a pairing result to its message. Every entry is translated on each call before one
        /// is looked up, so a result with no entry throws KeyNotFoundException. With addToFitting
        /// true the dialog-style wording is used; otherwise plain wording is used, and two results
        /// combine two texts. The fittingSide value is inserted as a lower-case translated side
        /// name.
        /// </summary>
        private static string GetPairingConflictMessage(E2EPairingResult pairingResult, bool addToFitting, Side fittingSide)
        {
            var messages = new Dictionary<E2EPairingResult, string>
                {
                    {
                        E2EPairingResult.CrosslinkHearingAidMismatch,
                        UITranslator.GetString(
                            InspireStringKeys.CrossLink_MismatchedPairingsDialog)
                    },
                    {
                        E2EPairingResult.NoMatchingPairIsAvailable,
                        UITranslator.GetString(
                            InspireStringKeys.CrossLink_NoMatchingPairAvailableDialog)
                    },
                    {
                        E2EPairingResult.E2EPairingFailure,
                        UITranslator.GetString(
                            InspireStringKeys.CrossLink_UnableToSyncConditionDialog)
                    },
                    {
                        E2EPairingResult.ReceiverChangeOnCrosTransmitterNeeded,
                        UITranslator.GetString(
                            InspireStringKeys.CrossLink_ReceiverUpdateNeededDialog)
                    },
                    {
                        E2EPairingResult.ExternalConflict,
                        String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(
                            InspireStringKeys.ConflictResolutionTypes_ExternalConflict), SideEnumTranslator.GetTranslatedAudiologySideToLower(fittingSide))
                    },
                    {
                        E2EPairingResult.TransmitterIncompatibleWithHearingAids,
                        String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(
                            InspireStringKeys.CrossLink_IncompatibleTransmitterMessage), SideEnumTranslator.GetTranslatedAudiologySideToLower(fittingSide))
                    }
                };

            if (!addToFitting)
            {
                // The format {1}{0}{0}{2} with NewLine as {0} yields the first text, two line
                // breaks, then the second. For example, texts A and B give A, a blank line, then
                // B.
                messages = new Dictionary<E2EPairingResult, string>
                {
                    {
                        E2EPairingResult.CrosslinkHearingAidMismatch,
                        UITranslator.GetString(
                            InspireStringKeys.CrossLink_MismatchedPairings)
                    },
                    {
                        E2EPairingResult.NoMatchingPairIsAvailable,
                        UITranslator.GetString(
                            InspireStringKeys.CrossLink_NoMatchingPairAvailable)
                    },
                    {
                        E2EPairingResult.E2EPairingFailure,
                        UITranslator.GetString(
                            InspireStringKeys.CrossLink_UnableToSyncCondition)
                    },
                    {
                        E2EPairingResult.ReceiverChangeOnCrosTransmitterNeeded,
                        String.Format(CultureInfo.InvariantCulture, "{1}{0}{0}{2}", System.Environment.NewLine,
                        String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(
                            InspireStringKeys.CrossLink_IncompatibleTransmitterMessage), SideEnumTranslator.GetTranslatedAudiologySideToLower(fittingSide)),
                        UITranslator.GetString(InspireStringKeys.CrossLink_ReceiverUpdateNeeded2))
                    },
                    {
                        E2EPairingResult.ExternalConflict,
                        String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(
                            InspireStringKeys.ConflictResolutionTypes_ExternalConflict), SideEnumTranslator.GetTranslatedAudiologySideToLower(fittingSide))
                    },
                    {
                        E2EPairingResult.TransmitterIncompatibleWithHearingAids,
                        String.Format(CultureInfo.InvariantCulture, "{1}{0}{0}{2}", System.Environment.NewLine,
                        String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(
                            InspireStringKeys.CrossLink_IncompatibleTransmitterMessage), SideEnumTranslator.GetTranslatedAudiologySideToLower(fittingSide)),
                        UITranslator.GetString(InspireStringKeys.CrossLink_ReceiverUpdateNeeded2))
                    }
                };
            }

            return messages[pairingResult];
        }

        /// <summary>
        /// Shows a blocking pairing conflict dialog and returns the user's choice as a bool. A
        /// non-None unpaired receiver side replaces the computed message with fixed text: as
        /// written, Right selects the unpaired-left wording and Left the unpaired-right wording.
        /// When adding to a fitting, the buttons are Sync (true) and Continue (false). Otherwise
        /// they are OK or Yes (true) and Cancel (false), with Yes used for an unpaired receiver.
        /// </summary>
        public override bool PromptToResolveWirelessPairingConflicts(string bookmarkName, E2EPairingResult pairingResult, bool addToFitting, Side fittingSide, Side unpairedCrosReceiverSide = Side.None)
        {
            string message = null;
            bool unpairedReceiver = false;
            // A side value not listed in these cases leaves the message null.
            switch (unpairedCrosReceiverSide)
            {
                case Side.None:
                    message = GetPairingConflictMessage(pairingResult, addToFitting, fittingSide);
                    break;
                case Side.Right:
                    unpairedReceiver = true;
                    message = UITranslator.GetString(InspireStringKeys.CrossLink_UnpairedLeftDevice);
                    break;
                case Side.Left:
                    unpairedReceiver = true;
                    message = UITranslator.GetString(InspireStringKeys.CrossLink_UnpairedRightDevice);
                    break;
                case Side.Binaural:
                    unpairedReceiver = true;
                    message = UITranslator.GetString(InspireStringKeys.CrossLink_Unpaired_Left_And_Right_Device);
                    break;
            }

            if (addToFitting)
            {
                this.pairingConflictDialog = new WPFDialog
                {
                    Name = bookmarkName,
                    Title = UITranslator.GetString(InspireStringKeys.DialogCrossLinkDevices_CrossLinkConflictDetected),
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    RequiresForceClose = true,
                    ShowSystemMenu = false,
                    Content = new WPFMessageBoxView { },
                    Uid = "WirelessDevicePairingDialog"
                };

                var wPFMessageBoxViewModel = new WPFMessageBoxViewModel
                {
                    MessageText = message,
                    Result = bool.FalseString,
                    ButtonList = new List<WPFMessageBoxButton>
                    {
                        new WPFMessageBoxButton
                        {
                            ButtonText = UITranslator.GetString(InspireStringKeys.DialogButtons_Sync),
                            ButtonReturnValue = bool.TrueString,
                            ButtonAutomationId = "SyncButton"
                        },
                        new WPFMessageBoxButton
                        {
                            ButtonText = UITranslator.GetString(InspireStringKeys.DialogButtons_Continue),
                            ButtonReturnValue = bool.FalseString,
                            ButtonAutomationId = "ContinueButton"
                        }
                    }
                };

                // In this branch the close handler calls PerformClose directly. The other branch
                // uses CloseFittingDialog, which also removes the dialog from OpenFittingDialogs.
                wPFMessageBoxViewModel.CloseCommandExecuted += (s, e) => this.pairingConflictDialog.PerformClose();

                this.pairingConflictDialog.DataContext = wPFMessageBoxViewModel;
            }
            else
            {
                this.pairingConflictDialog = new WPFDialog
                {
                    Name = bookmarkName,
                    Title = UITranslator.GetString(InspireStringKeys.DialogCrossLinkDevices_CrossLinkConflictDetected),
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    RequiresForceClose = true,
                    ShowSystemMenu = false,
                    Content = new WPFMessageBoxView { },
                    Uid = "WirelessDevicePairingDialog"
                };

                var wPFMessageBoxViewModel = new WPFMessageBoxViewModel
                {
                    MessageText = message,
                    Result = bool.FalseString,
                    ButtonList = new List<WPFMessageBoxButton>
                    {
                        new WPFMessageBoxButton
                        {
                            ButtonText = UITranslator.GetString(
                                unpairedReceiver
									                        ? InspireStringKeys.DialogWording_Yes
									                        : InspireStringKeys.DialogWording_Ok),
                            ButtonReturnValue = bool.TrueString,
                            IsDefault = true,
                            ButtonAutomationId = "OkContinueButton"
                        },
                        new WPFMessageBoxButton
                        {
                            ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Cancel),
                            ButtonReturnValue = bool.FalseString,
                            ButtonAutomationId = "CancelButton"
                        }
                    }
                };

                wPFMessageBoxViewModel.CloseCommandExecuted += (s, e) => CloseFittingDialog(this.pairingConflictDialog);

                this.pairingConflictDialog.DataContext = wPFMessageBoxViewModel;
            }

            // Added before ShowDialog, so UpdateWirelessPairingConflictDialog can find it while it
            // is showing.
            this.OpenFittingDialogs.Add(this.pairingConflictDialog);
			
            this.pairingConflictDialog.ShowDialog();

            // RUNS ON USER INPUT ARRIVED
            var result = (this.pairingConflictDialog.DataContext as WPFMessageBoxViewModel).Result == null ? bool.TrueString : (this.pairingConflictDialog.DataContext as WPFMessageBoxViewModel).Result.ToString();
            // The result was read just above. A null Result counts as true; otherwise its string
            // form is compared with bool.TrueString. Both the string "True" from a button and the
            // bool true set by ForceClosePairingConflictDialog therefore yield true. The field is
            // cleared before returning.
            this.pairingConflictDialog = null;
            return result == bool.TrueString;
        }

        /// <summary>
        /// Sets the result to the bool true, whose string form is "True", so the waiting prompt
        /// returns true, then closes the dialog through CloseFittingDialog.
        /// </summary>
        public override void ForceClosePairingConflictDialog()
        {
            if (this.pairingConflictDialog != null)
            {
                (this.pairingConflictDialog.DataContext as WPFMessageBoxViewModel).Result = true;
                CloseFittingDialog(this.pairingConflictDialog);
            }
        }
		#endregion

        #region Data Tracking

        /// <summary>
        /// Asks whether to load settings retrieved on the given day, showing the date part as a
        /// short date in the current culture. Returns Yes or No from the buttons, or None if the
        /// dialog closes without one, since None is the initial result.
        /// </summary>
        public System.Windows.Forms.DialogResult PromptToLoadRetrievedSettings(DateTime dateTime)
        {
            WPFDialog dlg = new WPFDialog
            {
                Title = UITranslator.GetString(InspireStringKeys.DialogSessionFileLoad_FreshnessCheck),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                RequiresForceClose = true,
                ShowSystemMenu = false,
                Content = new WPFMessageBoxView { }
            };
            // The automation ID is set through the attached property instead of Uid.
            dlg.SetValue(AutomationProperties.AutomationIdProperty, "LoadSessionDialog");

            string sMessage = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DialogSessionFileLoad_DatePrompt), dateTime.Date.ToShortDateString());

            WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
            {
                Result = System.Windows.Forms.DialogResult.None,
                MessageText = sMessage,
                ButtonList = GetYesNoButtons(),
                WPFMessageBoxIcon = MessageBoxImage.None
            };
            vm.CloseCommandExecuted += (s, e) => dlg.PerformClose();

            dlg.DataContext = vm;

            dlg.ShowDialog();

            System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)dlg.DataContext).Result;

            return result;
        }

        /// <summary>
        /// Same Yes/No dialog as above; the binaural flag only swaps the message text.
        /// </summary>
        public System.Windows.Forms.DialogResult IncompatibleSessionPrompt(bool isBinaural)
        {
            WPFDialog dlg = new WPFDialog
            {
                Title = UITranslator.GetString(InspireStringKeys.DialogSessionFileLoad_IncompatibleSessionTitle),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                RequiresForceClose = true,
                ShowSystemMenu = false,
                Content = new WPFMessageBoxView { }
            };

            string sMessage = UITranslator.GetString(InspireStringKeys.DialogSessionFileLoad_IncompatibleSession);
            if (isBinaural)
            {
                sMessage = UITranslator.GetString(InspireStringKeys.DialogSessionFileLoad_IncompatibleSessionBinaural);
            }

            WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
            {
                Result = System.Windows.Forms.DialogResult.None,
                MessageText = sMessage,
                ButtonList = GetYesNoButtons(),
                WPFMessageBoxIcon = MessageBoxImage.None
            };
            vm.CloseCommandExecuted += (s, e) => dlg.PerformClose();

            dlg.DataContext = vm;

            dlg.ShowDialog();

            System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)dlg.DataContext).Result;

            return result;
        }

        /// <summary>
        /// Defers the session-loaded message twice: first through BeginInvoke, then onto the
        /// dispatcher of whichever thread runs that first action, at Loaded priority. Loaded
        /// priority runs after higher-priority work such as layout already queued there. The
        /// pairing-address flag chooses the message variant and is reset right after, so only one
        /// message mentions the pairing address.
        /// </summary>
        public void DisplaySessionConnectCompletionMsg(DateTime dateTime)
        {
            BeginInvoke.BeginInvoke(new Action(() =>
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    WPFDialog dlg = new WPFDialog
                    {
                        Title = UITranslator.GetString(InspireStringKeys.DialogSessionFileLoad_SessionLoadedTitle),
                        ResizeMode = ResizeMode.NoResize,
                        SizeToContent = SizeToContent.WidthAndHeight,
                        RequiresForceClose = true,
                        ShowSystemMenu = false,
                        Content = new WPFMessageBoxView { },
                        Uid = "SessionSuccessfullyLoadedDialog"
                    };

                    string sMessage = string.Format(CultureInfo.CurrentCulture,
                        UITranslator.GetString(PairingAddressWasSetDuringSessionConnect
                            ? InspireStringKeys.DialogSessionFileLoad_SessionLoadedWithPairingAddress
                            : InspireStringKeys.DialogSessionFileLoad_SessionLoaded),
                        dateTime.Date.ToShortDateString());
                    PairingAddressWasSetDuringSessionConnect = false;

                    WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
                    {
                        Result = System.Windows.Forms.DialogResult.None,
                        MessageText = sMessage,
                        ButtonList = GetOkButton(),
                        WPFMessageBoxIcon = MessageBoxImage.None
                    };
                    vm.CloseCommandExecuted += (s, e) => dlg.PerformClose();

                    dlg.DataContext = vm;

                    dlg.ShowDialog();
                }), DispatcherPriority.Loaded);
            }));
        }

        /// <summary>
        /// Queued, so this returns before the warning appears.
        /// </summary>
        public void DisplayInvalidSessionWarning()
        {
            BeginInvoke.BeginInvoke(new Action(() => SimpleCustomWpfMessageBox.Show(
                UITranslator.GetString(InspireStringKeys.SessionSelectionView_InvalidSessionData), UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToLoadSessionTitle),
                System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation)));
        }

        /// <summary>
        /// Maps the message box's string answer: Yes and No map directly, and anything else maps to
        /// Cancel.
        /// </summary>
        public override System.Windows.Forms.DialogResult PromptToExitSessionForWirelessDiagnostics()
        {
            string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogWording_ExitSessionForWirelessDiagnostics),
                UITranslator.GetString(InspireStringKeys.DialogHeadings_WirelessDiagnostics), System.Windows.Forms.MessageBoxButtons.YesNoCancel, CustomMessageBoxIcon.Question);

            switch (result)
            {
                case "Yes":
                    return System.Windows.Forms.DialogResult.Yes;
                case "No":
                    return System.Windows.Forms.DialogResult.No;
                default:
                    return System.Windows.Forms.DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Ends the current session and starts a receiver-update fitting for the pending
        /// receiver-change side. While it runs, the save prompt uses receiver-change wording, and
        /// the finally block clears that override even on cancellation. Instruments no longer
        /// connected are dropped and their side's pending receiver change removed. A
        /// CancelException, such as PromptForSave throws when the user cancels, is swallowed and
        /// the new fitting is not started.
        /// </summary>
        public void ExitSessionForReceiverChange()
        {
            try
            {
                SaveSessionViewModel.ExitingSessionPromptOverride = UITranslator.GetString(InspireStringKeys.ReceiverChange_ExitSessionPrompt);

                // The cast requires the session's fitting controller to be a FittingController.
                FittingModel model = ((FittingController)AppController.Instance.SessionController.FittingController).Model;
                IAudiologyInstrument rightAI = model.GetHostInstrument(Side.Right);
                IAudiologyInstrument leftAI = model.GetHostInstrument(Side.Left);

                // Only restart the devices that are still connected
                if (rightAI != null && !CommunicationsController.CommServices.GetSideInterface<ISideConnectionStatusServices>(Side.Right).InstrumentIsConnected)
                {
                    rightAI = null;
                }

                if (leftAI != null && !CommunicationsController.CommServices.GetSideInterface<ISideConnectionStatusServices>(Side.Left).InstrumentIsConnected)
                {
                    leftAI = null;
                }

                // A side without a connected instrument has its pending receiver change removed,
                // so the new fitting does not expect one there.
                if (rightAI == null)
                {
                    AcousticPlumbing.ReceiverUpdateDialog.RemoveReceiverChange(Side.Right);
                }

                if (leftAI == null)
                {
                    AcousticPlumbing.ReceiverUpdateDialog.RemoveReceiverChange(Side.Left);
                }

                AppController.Instance.ExitSession(false, false);

                // The start-fitting aids are built only from the instruments still connected; a
                // dropped side passes null.
                CommunicationsController.CommServices.GetInterface<IFittingServices>().StartNewFitting(
                    AcousticPlumbing.ReceiverUpdateDialog.PendingReceiverChangeSide, FittingType.ReceiverUpdate,
                    CreateStartFittingAidFromAudiologyInstrument(rightAI, leftAI), null, null);
            }
            catch (CancelException)
            {
            }
            finally
            {
                SaveSessionViewModel.ExitingSessionPromptOverride = null;
            }
        }

        /// <summary>
        /// The disconnected-mode dialog currently showing, or null; SetCrosDisconnectedMode clears
        /// it when it leaves the mode.
        /// </summary>
        public WPFDialog CrosDisconnectedDialog { get; private set; }

        /// <summary>
        /// Enters, refreshes or leaves CROS disconnected mode. Side.None means the connection is
        /// back: if the mode is active, its dialog is closed with the exit request cleared, and the
        /// method returns true. Any other side returns false when recovery dialogs are suppressed
        /// or demo mode has set _disableCDM. If the mode is already active, only the disconnected
        /// text is refreshed. Otherwise the method loops while a side is invalid, then leaves the
        /// mode.
        /// </summary>
        public bool SetCrosDisconnectedMode(Side side)
        {
            if (this.SuppressRecoveryDialog && side != Side.None)
            {
                return false;
            }

            if (_disableCDM && side != Side.None)
            {
                return false;
            }

            if (side == Side.None)
            {
                if (_isInCDM && this.CrosDisconnectedDialog != null)
                {
                    GetCrosDisconnectedModeViewModel().UserWantsToExitSession = false;
                    this.CrosDisconnectedDialog.PerformClose();
                }
                return true;
            }

            CrosDisconnectedModeViewModel vm = GetCrosDisconnectedModeViewModel();
            if (_isInCDM)
            {
                vm.FirePropertyChanged_DisconnectedText();
                return true;
            }
            _isInCDM = true;

            CrosDisconnectedModeView view = new CrosDisconnectedModeView { Width = 500, DataContext = vm };

            bool exitSession = false;
            // The loop repeats only when navigating to the welcome view was cancelled; the
            // connection status is then queried and the dialog shown again.
            do
            {
                exitSession = false;
                vm.UserWantsToExitSession = false;
                // Connection status is refreshed before checking which side is invalid, so each
                // pass works from current data.
                this.CommunicationsController.CommServices.GetCommMgr().Agent.GetInstrumentConnectionStatus();
                if (vm.GetInvalidSideForThisFitting() != Side.None)
                {
                    // We just found that a device is disconnected, which needs to be reported to the user so the SOC can shut down.
                    ShowCrosDisconnectedDialog(view, vm);
                    if (vm.UserWantsToExitSession)
                    {
                        // Demo mode is permitted before the session is left.
                        CommunicationsController.CommServices.GetCommMgr().SetOkToEnterDemoMode(true);

                        if (this.TopMostView is IDialogView)
                        {
                            // TR-18057: when a dialog view is on top while the device is disconnected, we just reset, so the
                            // user won't be prompted to save.
							this.ForceTerminateFittingWithoutSave();
                        }
                        else
                        {
                            try
                            {
                                this.NavigateToWelcome();
                            }
                            catch (CancelException)
                            {
                                exitSession = true;
                            }
                        }
                    }
                }
            } while (exitSession);

			// Reached on every path out of the loop, including when no side was invalid, so the
			// mode is always left with both fields reset.
			this.CrosDisconnectedDialog = null;
            _isInCDM = false;
            return true;
        }

        /// <summary>
        /// Builds the dialog around the shared view and model and waits on it. The close handler is
        /// attached just for this showing and detached afterwards. SetActive and SetInactive
        /// bracket the show, so the model only acts while the dialog is up.
        /// </summary>
        void ShowCrosDisconnectedDialog(CrosDisconnectedModeView view, CrosDisconnectedModeViewModel vm)
        {
            this.CrosDisconnectedDialog = new WPFDialog
            {
                Title = UITranslator.GetString(InspireStringKeys.DialogWording_Warning),
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = view,
                RequiresForceClose = true,
                ShowSystemMenu = false
            };

            EventHandler onClose = (o, e) => this.CrosDisconnectedDialog.PerformClose();
            vm.OnCloseWindow += onClose;
            vm.SetActive();
            this.CrosDisconnectedDialog.ShowDialog();
            vm.SetInactive();
            vm.OnCloseWindow -= onClose;
        }

        public bool IsInCrosDisconnectedMode()
        {
            return _isInCDM;
        }

        /// <summary>
        /// Returns the one view model held by the communications view, so every disconnected-mode
        /// dialog reuses it. The current communications view must be a CommunicationsView.
        /// </summary>
        private CrosDisconnectedModeViewModel GetCrosDisconnectedModeViewModel()
        {
            CommunicationsView communicationsView = (CommunicationsView)this.CommunicationsController.CurrentView;
            return communicationsView.CommunicationsViewModel.CrosDisconnectedModeViewModel;
        }        

        #endregion

        #region Crossly concrete calls

        /// <summary>
        /// Factory overrides the base controller calls to get the concrete fitting and counseling
        /// controllers.
        /// </summary>
        public override FittingController CreateFittingController(SessionControllerBase parent, ICommunicationsServiceProvider commServices)
        {
            return new InspireFittingController(parent, commServices);
        }

        public override CounselingToolsController CreateCounselingToolsController()
        {
            return new InspireCounselingToolsController();
        }

        /// <summary>
        /// Decides whether a cloud remote programming request can be launched and, if so, navigates
        /// to it. The result is InspireIsBusy when auto-launch is refused, RequestAlreadyModified
        /// when the request ID equals that of the current cloud request, and Success otherwise. The
        /// result is posted to the cloud service with any failure ignored. A non-success result is
        /// logged and the method stops.
        /// </summary>
        private void OnLaunchRemoteProgrammingRequestRequested(object sender, LaunchRemoteProgrammingRequestEventArgs args)
        {
            var result = InspireLaunchResult.Success;

            if (!CanAutoLaunchRemoteProgrammingSession())
            {
                result = InspireLaunchResult.InspireIsBusy;
            }
            else if (args.Request.Request.RequestID == AppController.Instance.GetCloudRemoteProgrammingRequest()?.RequestID)
            {
                result = InspireLaunchResult.RequestAlreadyModified;
            }
			else
			{
				result = InspireLaunchResult.Success;
			}
            

            try
            {
                // Any exception while publishing the status is swallowed, so the launch decision
                // still proceeds.
                Zenrovio.Inspire.Cloud.CloudService.Instance.LaunchFittingStatus = result;
            }
            catch { }

            if (result != InspireLaunchResult.Success)
            {
                _log.Info(FormattableString.Invariant($"{"CLOUD AUTOLAUNCH"} - Unable to respond to auto-launch request - {result}"));
                return;
            }


            // Navigation is deferred twice, through BeginInvoke and then the current dispatcher,
            // so the handler returns before navigation starts. If a modal dialog is open, the
            // fitting is force-terminated with navigation as its continuation; otherwise
            // navigation happens directly.
            BeginInvoke.BeginInvoke(new Action(() =>
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    //if you open the remote session request dialog while modal then switching to another fitting is issue
                    if (this.View.IsModalDialogOpen)
                    {
                        _log.Info("CLOUD AUTOLAUNCH - Modal dialog is open");
                        AppController.Instance.ForceTerminateFitting(
                            () => { AppController.Instance.NavigateToCloudFittingForRequest(args.Request); });
                        
                    }
                    else
                    {
                        AppController.Instance.NavigateToCloudFittingForRequest(args.Request);
                    }
                }));
            }));
        }

		/// <summary>
		/// Live-fitting variant: only the busy check applies, and the status is published through
		/// the cloud server's service rather than the cloud service singleton. The deferred
		/// navigation follows the same modal-dialog rule.
		/// </summary>
		private void OnLaunchLiveRemoteFittingRequested(object sender, LaunchLiveRemoteFittingEventArgs args)
		{

			var result = InspireLaunchResult.Success;

			if (!CanAutoLaunchRemoteProgrammingSession())
			{
				result = InspireLaunchResult.InspireIsBusy;
			}
			else
			{
				result = InspireLaunchResult.Success;
			}

			try
			{
				InspireCloudServer.CloudService.LaunchFittingStatus = result;
			}
			catch { }

			if (result != InspireLaunchResult.Success)
			{
				_log.Info(FormattableString.Invariant($"{"CLOUD AUTOLAUNCH"} - Unable to respond to auto-launch request - {result}"));
				return;
			}


			BeginInvoke.BeginInvoke(new Action(() =>
			{
				Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
				{
					//if you open the remote session request dialog while modal then switching to another fitting is issue
					if (this.View.IsModalDialogOpen)
					{
						_log.Info("CLOUD AUTOLAUNCH - Modal dialog is open");
						AppController.Instance.ForceTerminateFitting(
							() => { AppController.Instance.NavigateToCloudFittingForPatient(args.Patient); });

					}
					else
					{
						AppController.Instance.NavigateToCloudFittingForPatient(args.Patient);
					}
				}));
			}));
		}

		/// <summary>
		/// Set by the Check methods below, according to whether any conflict category was returned.
		/// </summary>
		public override bool HasE2EConflicts { get; set; }
        public override bool HasBinauralConflicts { get; set; }

        /// <summary>
        /// The synchronizer takes the right instrument first, so the arguments are swapped relative
        /// to this method's left, right order.
        /// </summary>
        public override void CheckForE2EConflicts(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI)
        {
            System.Collections.Generic.Dictionary<Zenrovio.Hia.Audiology.Instrument.PairingConflictCategories, System.Collections.Generic.List<string>> pairingConflictListDictionary =
                E2ESynchronizer.GetPairingConflicts(rightAI, leftAI);

            HasE2EConflicts = pairingConflictListDictionary.Count > 0;
        }

        public override void ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI)
        {
            E2ESynchronizer.ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(rightAI, leftAI);
        }

        /// <summary>
        /// Unlike the other synchronizer calls here, this one passes left before right, matching
        /// its parameter names.
        /// </summary>
        public override void ResolveBinauralConflictsAutomatically(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument)
        {
            BinauralSynchronizer.ResolveConflictsAutomatically(leftAudiologyInstrument, rightAudiologyInstrument);
        }

        /// <summary>
        /// Passes right before left, as the E2E check does.
        /// </summary>
        public override void CheckForBinauralConflicts(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI)
        {
            System.Collections.Generic.Dictionary<Zenrovio.Hia.Audiology.Instrument.BinauralSynchronizer.BinauralConflicts, System.Collections.Generic.List<string>>
                binauralConflictListDictionary = BinauralSynchronizer.GetBinauralConflicts(rightAI, leftAI);

            this.HasBinauralConflicts = binauralConflictListDictionary.Count > 0;
        }

        #endregion

        /// <summary>
        /// Reads false when the view does not exist yet.
        /// </summary>
        public override bool IsModalDialogOpen
        {
            get
            {
                return this.View?.IsModalDialogOpen ?? false;
            }
        }

        /// <summary>
        /// Processes one receiver ID reading for a side and navigates to the receiver change view
        /// when it disagrees with the fitted receiver. It returns early without a fitting, model or
        /// supported side, or when the side is a CROS transmitter. A non-successful read clears
        /// stored data, except that a StillInitializing read replays a cached successful one.
        /// Successful data is copied into the stored receiver record, whose Processed flag lets a
        /// given mismatch trigger navigation at most once.
        /// </summary>
        public void CheckReceiverID(Side side, ReceiverIDResults results)
        {
            if (AppController.Instance.SessionController?.FittingController == null)
            {
                return;
            }

            FittingModel model = AppController.Instance.SessionController.FittingController.Model;

            // make sure data is valid for processing
            if (model == null)
            {
                return;
            }

            if (!EnumExtensions.IsSideIncluded(model.SupportedSide, side))
            {
                return;
            }

            ReceiverChangeSideManager instrumentReceiverChangeManager = model.FittingDataManager.GetInstrument(side).ReceiverChangeSideManager;
			if (model.FittingDataManager.GetInstrument(side).Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.NFMITransmitter)
			{
                //This is a cros transmitter so get out of here.
                return;
			}

			bool modified;
            ResistiveIDReceiver currentReceiverInfo;

            if (results.Status == ReceiverIDStatus.MissingReceiver && results.NonDefaultCountsSuccessfullyMeasured)
            {
                // When the receiver has a non-0 gain or fitting range of 41 or higher, we miss reading one read.
                // We want to know how often this happens.
                string counts = string.Format(CultureInfo.InvariantCulture, "{0},{1}", results.Count1, results.Count2);
                Zenrovio.DataTracking.TrackData.TrackGenericDictionarySingleEntry("Resistive ID Missed Read", "Resistive ID Missed Read", counts);
            }

            // clear the status if we had gone to missing receiver, as this a case where we should recover
            if (results.Status == ReceiverIDStatus.MissingReceiver && instrumentReceiverChangeManager.ResistiveIDReceiver != null)
            {
                instrumentReceiverChangeManager.ResistiveIDReceiver = null;
                instrumentReceiverChangeManager.ResistiveIDReceiverInfoChanged();
            }

            // ignore certain results as they are not good enough for use
            if (results.Status != ReceiverIDStatus.Success)
            {
                // Example: a success cached while a dialog was on top, followed by a
                // StillInitializing read, replays the cached success once. Any other failure
                // discards the cache and only reports that polling occurred.
                if (results.Status == ReceiverIDStatus.StillInitializing && _cachedRidResults.GetValue(side) != null)
                {
                    // A read that is still initializing falls back to the cached successful read,
                    // so we do not lose our chance to process it.
                    results = _cachedRidResults.GetValue(side);
                    _cachedRidResults.SetValue(side, null);
                }
                else
                {
                    _cachedRidResults.SetValue(side, null);
                    instrumentReceiverChangeManager.OnRIDPollingHasOccurred();
                    return;
                }
            }

            // When we can patch certain custom receivers, the ID module still works with AVW and CIC modules.
            // However, with standard fitting ranges (those less than 40), we can still work the receivers.
            // For SSE, the custom receiver type maps to having a custom receiver selected, so we need
            // to treat it as a missing receiver.
            if (results.ReceiverType == RICReceiverTypeEnum.AVW_Type_3 && instrumentReceiverChangeManager.SupportsCustomHRReceiver == false)
            {
                // This early return skips the polling notification given on every other path.
                return;
            }

            modified = false;

            // call and translate
            currentReceiverInfo = instrumentReceiverChangeManager.ResistiveIDReceiver;

            // On the first successful read for this side, an empty record is created, marked
            // unprocessed and counted as a change.
            if (currentReceiverInfo == null)
            {
                instrumentReceiverChangeManager.ResistiveIDReceiver = new ResistiveIDReceiver()
                {
                    Matrix = new Hia.Audiology.Definition.Matrix()
                };
                currentReceiverInfo = instrumentReceiverChangeManager.ResistiveIDReceiver;
                currentReceiverInfo.Processed = false;
                modified = true;
            }

            // We in first pass of UI, so process what we have
            instrumentReceiverChangeManager.OnRIDPollingHasOccurred();

            // Each field copy marks the record modified. Example: stored gain 2 and output 3 with
            // a read of gain 2 and output 4 changes only Output, so ResistiveIDReceiverInfoChanged
            // is raised rather than ResistiveIDInfoSuccessfullyRead.
            if (currentReceiverInfo.Matrix.Gain != results.Gain)
            {
                currentReceiverInfo.Matrix.Gain = results.Gain;
                modified = true;
            }

            if (currentReceiverInfo.Matrix.Output != results.Output)
            {
                currentReceiverInfo.Matrix.Output = results.Output;
                modified = true;
            }

            if (currentReceiverInfo.ReceiverType != results.ReceiverType)
            {
                currentReceiverInfo.ReceiverType = results.ReceiverType;
                modified = true;
            }

            if (modified)
            {
                instrumentReceiverChangeManager.ResistiveIDReceiverInfoChanged();
            }
            else
            {
                instrumentReceiverChangeManager.ResistiveIDInfoSuccessfullyRead();
            }

            // The comparison below is against the receiver currently fitted, not against the
            // stored read record.
            Matrix currentMatrix = instrumentReceiverChangeManager.CurrentMatrix;

            // if the values are different and this is the first time reading for either day or night
            if (results.Gain != currentMatrix.Gain || results.Output != currentMatrix.Output || results.ReceiverType != instrumentReceiverChangeManager.CurrentReceiverType)
            {
                // A mismatch already acted on is not acted on again until a new record is created.
                if (currentReceiverInfo.Processed)
                {
                    return;
                }

                IView currentview = AppController.Instance.ActiveView;
                //if the top view is a dialog then we need to create the dialog data and pass it to directly to the dialog controller
                IView topview = this.TopMostView;

                // While a fitting dialog or the null view is on top, navigation is deferred. A
                // receiver-change dialog already on top marks the read processed; otherwise a
                // successful read is cached so a later StillInitializing read can replay it.
                if (topview is FittingDialogView | this.IsNullView)
                {
                    if (topview is FittingDialogView)
                    {
                        FittingDialogView topviewdialog = topview as FittingDialogView;
                        if (topviewdialog.ViewType == FittingViewType.ReceiverChangeRequired || topviewdialog.ViewType == FittingViewType.ReceiverIDNotPerformed)
                        {
                            _cachedRidResults.SetValue(side, null);
                            currentReceiverInfo.Processed = true;
                            return;
                        }
                    }

                    if (results.Status == ReceiverIDStatus.Success)
                    {
                        _cachedRidResults.SetValue(side, results);
                    }
                    return;
                }
                // The record is marked processed right after navigation, so the next polling cycle
                // with the same mismatch returns early.
                AppController.Instance.NavigateToFitting(FittingViewType.ReceiverChangeRequired);
                currentReceiverInfo.Processed = true;

                IFittingView fittingView = AppController.Instance.ActiveView as IFittingView;

                // When the view reached returns to the initial receiver change check, the full
                // receiver change flow is started.
                if (fittingView != null && fittingView.Model != null && fittingView.Model.ReturnFittingViewType == FittingViewType.ReceiverChangeInitialCheck)
                {
                    AppController.Instance.NavigateToReceiverChange();
                }
            }
            else
            {
                // A reading that matches the fitted receiver marks the record processed.
                currentReceiverInfo.Processed = true;
            }

            return;
        }

		/// <summary>
		/// Builds a message from five translated parts in a stack panel 500 wide: an intro, three
		/// bulleted items and a closing paragraph. It is shown with the panel overload of the
		/// message box.
		/// </summary>
		public void ShowUnableToStartFittingDueToBadDevice(Side side)
		{
			StackPanel panel = new StackPanel
			{
				MaxWidth = 500,
				Margin = new Thickness(11, 0, 11, 0)
			};

			AddTextToPanel(panel, UITranslator.GetString(InspireStringKeys.UnableToStartFittingFF_SideEarDeviceInfoMessage_Part1));
			AddBulletTextToPanel(panel, UITranslator.GetString(InspireStringKeys.UnableToStartFittingFF_SideEarDeviceInfoMessage_Part2));
			AddBulletTextToPanel(panel, UITranslator.GetString(InspireStringKeys.UnableToStartFittingFF_SideEarDeviceInfoMessage_Part3));
			AddBulletTextToPanel(panel, UITranslator.GetString(InspireStringKeys.UnableToStartFittingFF_SideEarDeviceInfoMessage_Part4));
			AddTextToPanel(panel, UITranslator.GetString(InspireStringKeys.UnableToStartFittingFF_SideEarDeviceInfoMessage_Part5));

			SimpleCustomWpfMessageBox.Show(panel, UITranslator.GetString(InspireStringKeys.UnableToStartFittingFF_Title), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
		}

		/// <summary>
		/// Appends a wrapped paragraph with fixed spacing above and below. The brush is read from
		/// the current skin with an as cast, so a resource of another type leaves the foreground
		/// null.
		/// </summary>
		private void AddTextToPanel(StackPanel panel, string text)
		{
			var uiCollection = panel.Children;
			TextBlock textBlock = new TextBlock();
			textBlock.Text = text;
			textBlock.TextWrapping = TextWrapping.Wrap;
			textBlock.FontSize = 13;
			textBlock.Margin = new Thickness(0, 17, 0, 21);
			textBlock.Foreground = SkinResources.CurrentSkinResources["defaultFontBrush"] as System.Windows.Media.Brush;
			uiCollection.Add(textBlock);
		}

		/// <summary>
		/// Appends a bullet line: a 6 by 6 ellipse in the skin's font brush beside wrapped text,
		/// indented 21 from the left.
		/// </summary>
		private void AddBulletTextToPanel(StackPanel panel, string text)
		{
			var bullet = new System.Windows.Shapes.Ellipse
			{
				Height = 6,
				Width = 6,
				Fill = SkinResources.CurrentSkinResources["defaultFontBrush"] as System.Windows.Media.Brush
			};

			var uiCollection = panel.Children;
			var bulletItem = new System.Windows.Controls.Primitives.BulletDecorator();
			var bulletText = new TextBlock();
			bulletItem.Bullet = bullet;
			bulletText.Text = text;
			bulletText.TextWrapping = TextWrapping.Wrap;
			bulletText.FontSize = 13;
			bulletText.Margin = new Thickness(6, 0, 0, 0);
			bulletText.Foreground = SkinResources.CurrentSkinResources["defaultFontBrush"] as System.Windows.Media.Brush;
			bulletItem.Child = bulletText;
			bulletItem.Margin = new Thickness(21, 0, 0, 4);
			uiCollection.Add(bulletItem);
		}

		/// <summary>
		/// Delegates to the communications view model; the current communications view must be a
		/// CommunicationsView.
		/// </summary>
		public void CheckAndPromptForProgrammerOnFirstRun()
		{
			CommunicationsView view = (CommunicationsView)CommunicationsController.CurrentView;
			view.CommunicationsViewModel.CheckFirstTimeCharlestonOrAbove();
		}

		/// <summary>
		/// Checks whether the user has a valid Evaluation Mode renewal code if they are
		/// in an evaluation license and prompts for the code if needed
		/// </summary>
		/// <returns>True, if Inspire may open. False, if there is a licensing issue that prevents Inspire from opening.</returns>
		public bool CheckAndPromptForRenewalCode()
		{
			// The evaluation monitor is initialised with the feature flag before the flag is
			// checked, so it runs in both cases.
			bool supportsRenewalCodes = UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RenewalCode);
			GlobalViews.WPF.RenewalCode.RenewalCodeManager.Instance.InitializeEvaluationMonitor(supportsRenewalCodes);

			if (!supportsRenewalCodes)
				return true;

			if (GlobalViews.WPF.RenewalCode.RenewalCodeManager.Instance.ShouldPromptForRenewalCode)
			{
				var viewModel = new GlobalViews.WPF.RenewalCode.RenewalCodePromptViewModel();
				var promptUI = new GlobalViews.WPF.RenewalCode.RenewalCodePrompt { DataContext = viewModel };
				WPFDialog dialog = new WPFDialog
				{
					Uid = "Dialog_RenewalCodePrompt",
					RequiresForceClose = true,
					ShowSystemMenu = false,
					Content = promptUI,
					Title = viewModel.Title
				};
				viewModel.PerformClose = () => dialog.PerformClose();

				// the dialog will handle updating the viewModel.DialogResult based on what occured
				dialog.ShowDialog();

				// we used a custom codes and need to prompt for a new one, but did not obtain one during the dialog for some reason so close out
				if (viewModel.DialogResult != System.Windows.Forms.DialogResult.OK && viewModel.DialogResult != System.Windows.Forms.DialogResult.Ignore)
				{
					// Abort and None refuse startup. OK and Ignore allow it, and any other result,
					// such as Cancel, also falls through to true.
					if (viewModel.DialogResult == System.Windows.Forms.DialogResult.Abort)
					{
						return false;
					}
					else if (viewModel.DialogResult == System.Windows.Forms.DialogResult.None)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Each account number is assigned to itself, and the pending updates are then committed,
		/// so both values end up in the stored preferences.
		/// </summary>
		public void PersistAccountNumbers()
		{
			ShippingTabUserPreferencesFacade shippingFacade = new ShippingTabUserPreferencesFacade();
			shippingFacade.BillToAccountNumber = shippingFacade.BillToAccountNumber;  //Have to do this to make them persist in userprefs.xml (see MR 14822)
			shippingFacade.ShipToAccountNumber = shippingFacade.ShipToAccountNumber;

			UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);
		}

		public void AlertToDiscontinuedManufacturer()
		{
			Win32.CloseSplashScreen();
            SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogWording_ManufacturerModuleHasBeenDiscontinued), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
		}

		/// <summary>
		/// Shows a single OK error dialog named by the bookmark. Returns OK when clicked, or None
		/// if the dialog closes another way.
		/// </summary>
		public override System.Windows.Forms.DialogResult DisplaySetRFProfileException(string bookmarkName)
		{
			WPFDialog RFProfileFailedDialog = new WPFDialog
			{
				Name = bookmarkName,
				Title = UITranslator.GetString(
					InspireStringKeys.DialogMessages_UnsuccessfulRFProfileUpdateTitle),
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				MessageText = UITranslator.GetString(
					InspireStringKeys.DialogMessages_UnsuccessfulRFProfileUpdate),
				Result = System.Windows.Forms.DialogResult.None,
				ButtonList = new List<WPFMessageBoxButton>
				{
					new WPFMessageBoxButton
					{
						ButtonText = UITranslator.GetString(
							InspireStringKeys.DialogWording_Ok),
						ButtonReturnValue = System.Windows.Forms.DialogResult.OK,
						IsDefault = true,
						ButtonAutomationId = "OkButton"
					}
				},
				WPFMessageBoxIcon = MessageBoxImage.Error

			};
			vm.CloseCommandExecuted += (s, e) => RFProfileFailedDialog.PerformClose();

			RFProfileFailedDialog.DataContext = vm;

			RFProfileFailedDialog.ShowDialog();

			System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)RFProfileFailedDialog.DataContext).Result;

			return result;
		}

		#region Private methods used for new dialog messages
		/// <summary>
		/// These helpers build a new button list on each call, so dialogs never share button
		/// objects; Yes is the default in this pair.
		/// </summary>
		private static List<WPFMessageBoxButton> GetYesNoButtons()
		{
			return new List<WPFMessageBoxButton>
			{
				new WPFMessageBoxButton
				{
					ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Yes),
					ButtonReturnValue = System.Windows.Forms.DialogResult.Yes,
					IsDefault = true,
					ButtonAutomationId = "YesButton"
				},
				new WPFMessageBoxButton
				{
					ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_No),
					ButtonReturnValue = System.Windows.Forms.DialogResult.No,
					ButtonAutomationId = "NoButton"
				}
			};
		}

		private static List<WPFMessageBoxButton> GetOkButton()
		{
			return new List<WPFMessageBoxButton>
			{
				new WPFMessageBoxButton
				{
					ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Ok),
					ButtonReturnValue = System.Windows.Forms.DialogResult.OK,
					IsDefault = true,
					ButtonAutomationId = "OkButton"
				}
			};
		}

		/// <summary>
		/// OK is the default, and Cancel returns DialogResult.Cancel.
		/// </summary>
		private static List<WPFMessageBoxButton> GetOkCancelButtons()
		{
			return new List<WPFMessageBoxButton>
			{
				new WPFMessageBoxButton
				{
					ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Ok),
					ButtonReturnValue = System.Windows.Forms.DialogResult.OK,
					IsDefault = true,
					ButtonAutomationId = "OkButton"
				},
				new WPFMessageBoxButton
				{
					ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Cancel),
					ButtonReturnValue = System.Windows.Forms.DialogResult.Cancel,
					ButtonAutomationId = "CancelButton"
				}
			};
		}

		/// <summary>
		/// The retry button uses the try-again wording, and neither button is the default.
		/// </summary>
		private static List<WPFMessageBoxButton> GetRetryCancelButton()
		{
			return new List<WPFMessageBoxButton>
			{
				new WPFMessageBoxButton
				{
					ButtonText = UITranslator.GetString(InspireStringKeys.WirelessConnect_TryButton),
					ButtonReturnValue = System.Windows.Forms.DialogResult.Retry,
					ButtonAutomationId = "RetryButton"
				},
				new WPFMessageBoxButton
				{
					ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Cancel),
					ButtonReturnValue = System.Windows.Forms.DialogResult.Cancel,
					ButtonAutomationId = "CancelButton"
				}
			};
		}
		#endregion

		/// <summary>
		/// Shows the failure dialog for a programmer and returns the chosen DialogResult. A
		/// communication failure with no communication services, or no live fitting on either side,
		/// returns No at once without a dialog; otherwise it asks Yes or No. An unsupported find-ID
		/// feature shows OK. A remote programmer error takes its text, title and buttons from the
		/// error value, and unlisted errors ask Yes or No.
		/// </summary>
		public override System.Windows.Forms.DialogResult DisplayProgrammerFailure(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType, RemoteProgrammerError remoteError)
		{
			_log.Info("InspireController.DisplayProgrammerFailure: programmerHandle=" + programmerHandle);

			// The device name shown in the messages is the tooltip of the parsed handle.
			string devicename = ProgrammerHandleParser.ParseHandle(programmerHandle, false).ToolTip;

			string questionTitle = string.Empty;
			string questionText = string.Empty;

			List<WPFMessageBoxButton> dialogButtonList = new List<WPFMessageBoxButton>();

			if (failureType == ProgrammerFailureType.CommunicationFailure)
			{
				// If the session is active for at least one aid, then we ask the user if they want to continue
				// Otherwise end
				if (CommunicationsController.CommServices == null || !CommunicationsController.CommServices.GetCommMgr().IsLiveFittingActiveForEitherSide())
				{
					return System.Windows.Forms.DialogResult.No;
				}

				questionTitle = UITranslator.GetString(InspireStringKeys.DialogWording_UnableToFitWithThisDevice);
				dialogButtonList = GetYesNoButtons();
				questionText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.LauncherDialogWording_Message1_OnlyNotConfigured5Series), devicename);
			}
			else if (failureType == ProgrammerFailureType.FindIdNotSupported)
			{
				questionTitle = UITranslator.GetString(InspireStringKeys.DialogWording_UnableToFitWithThisDevice);
				dialogButtonList = GetOkButton();
				questionText = UITranslator.GetString(InspireStringKeys.LauncherDialogWording_Message4_DeviceIdFeatureNotSupported);
			}
			else if (failureType == ProgrammerFailureType.RemoteProgrammer)

			{
				switch (remoteError)
				{
					case RemoteProgrammerError.PackageNotAvailable:
						questionText = string.Format(
							CultureInfo.CurrentCulture,
							UITranslator.GetString(InspireStringKeys.DialogWording_ProgrammerPackageNotAvailable),
							devicename);
						questionTitle = UITranslator.GetString(
							InspireStringKeys.DialogHeadings_UnableToProceed);
						dialogButtonList = GetYesNoButtons();
						break;
					case RemoteProgrammerError.AccessIsForbidden:
						questionText = UITranslator.GetString(InspireStringKeys.DialogWording_AccessIsForbidden);
						questionTitle = UITranslator.GetString(InspireStringKeys.DialogWording_ProgrammerForbidden);
						dialogButtonList = GetOkButton();
						break;
					case RemoteProgrammerError.ProgrammerBeingUsed:
						questionText = UITranslator.GetString(InspireStringKeys.DialogWording_RemoteProgrammerInUse);
						questionTitle = UITranslator.GetString(InspireStringKeys.DialogWording_ProgrammerForbidden);
						dialogButtonList = GetOkButton();
						break;
					case RemoteProgrammerError.DeviceUnsupported:
						questionText = UITranslator.GetString(InspireStringKeys.DialogWording_DeviceUnsupported);
						questionTitle = UITranslator.GetString(InspireStringKeys.DialogWording_ProgrammerForbidden);
						dialogButtonList = GetOkButton();
						break;
					case RemoteProgrammerError.BadPassword:
						questionText = UITranslator.GetString(InspireStringKeys.DialogWording_RemoteProgrammerBadPassword);
						questionTitle = UITranslator.GetString(InspireStringKeys.DialogWording_ProgrammerForbidden);
						dialogButtonList = GetRetryCancelButton();
						break;
					default:
						questionText = UITranslator.GetString(InspireStringKeys.DialogWording_ErrorHasOccurredWithRemoteProgramming);
						questionTitle = UITranslator.GetString(InspireStringKeys.DialogHeadings_UnableToProceed);
						dialogButtonList = GetYesNoButtons();
						break;
				}
			}

			WPFDialog ProgrammerFailureDialog = new WPFDialog
			{
				Name = bookmarkName,
				Title = questionTitle,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = questionText,
				ButtonList = dialogButtonList,
				WPFMessageBoxIcon = MessageBoxImage.Error
			};
			vm.CloseCommandExecuted += (s, e) => ProgrammerFailureDialog.PerformClose();
			ProgrammerFailureDialog.DataContext = vm;

			ProgrammerFailureDialog.ShowDialog();

			System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)ProgrammerFailureDialog.DataContext).Result;

			// For a bad password, choosing Retry queues the bad-password event, so the caller
			// receives Retry before the event runs.
			if (failureType == ProgrammerFailureType.RemoteProgrammer && remoteError == RemoteProgrammerError.BadPassword)
			{
				if (result == System.Windows.Forms.DialogResult.Retry)
				{
					BeginInvoke.BeginInvoke(new Action(() =>
					{
                        CommunicationsController.CommServices.GetInterface<Zenrovio.Inspire.Framework.FittingLogicCore.IRemoteProgrammerServices>().FireBadRemoteProgrammerPasswordEvent();
						
					}));
				}
			}

			return result;
		}

		public override System.Windows.Forms.DialogResult DisplayProgrammerRecoveryFailed(string bookmarkName)
		{
			//this message is only displayed if the fisrt message appears as warning and if programmer attempts recovery and fails
			//this aslo only happens when attempting to resume an attached session
			//This also appears on powersharc when we detect using the database find id that one sharc is not connected 
			WPFDialog ProgrammerRecoveryFailedDialog = new WPFDialog
			{
				Name = bookmarkName,
				Title = UITranslator.GetString(InspireStringKeys.DialogWording_UnableToFitWithThisDevice),
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			// The message is fixed; the method returns OK, or the initial None if the dialog
			// closes without the button.
			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = UITranslator.GetString(InspireStringKeys.DialogWording_AtLeastOneAidNotConnectedAnymore2),
				ButtonList = new List<WPFMessageBoxButton>
				{
					new WPFMessageBoxButton
					{
						ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Ok),
						ButtonReturnValue = System.Windows.Forms.DialogResult.OK,
						IsDefault = true,
						ButtonAutomationId = "OkButton"
					}
				},
				WPFMessageBoxIcon = MessageBoxImage.Error
			};
			vm.CloseCommandExecuted += (s, e) => ProgrammerRecoveryFailedDialog.PerformClose();

			ProgrammerRecoveryFailedDialog.DataContext = vm;

			ProgrammerRecoveryFailedDialog.ShowDialog();

			System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)ProgrammerRecoveryFailedDialog.DataContext).Result;

			return result;
		}

		/// <summary>
		/// Marks the side as having an invalid wireless address while the dialog is shown; the
		/// finally block removes it even if showing throws. The dialog name is the bookmark with
		/// the side appended, so bookmark X and Side.Left give XLeft. The side name is lower-cased
		/// into the message, so Left becomes left.
		/// </summary>
		public override System.Windows.Forms.DialogResult DisplayInitiateWirelessConnectionAddressException(string bookmarkName, Side side)
		{
			try
			{
				// add the aid(s) to our 'side' to all the wireless retry
				this.SideWithInvalidWirelessAddress = this.SideWithInvalidWirelessAddress.AddSide(side);

				WPFDialog InitiateWirelessConnectionAddressExceptionDialog = new WPFDialog
				{
					Name = bookmarkName + side,
					ResizeMode = ResizeMode.NoResize,
					SizeToContent = SizeToContent.WidthAndHeight,
					RequiresForceClose = true,
					ShowSystemMenu = false,
					Content = new WPFMessageBoxView { }
				};

				string orginal = UITranslator.GetString(InspireStringKeys.DialogWording_UnableToConnectWithWirelessReceiver);

				WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
				{
					Result = System.Windows.Forms.DialogResult.None,
					MessageText = string.Format(CultureInfo.CurrentCulture, orginal, side.ToString().ToLower(CultureInfo.CurrentCulture)),
					ButtonList = new List<WPFMessageBoxButton>
						{
							new WPFMessageBoxButton
							{
								ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Ok),
								ButtonReturnValue = System.Windows.Forms.DialogResult.OK,
								IsDefault = true,
								ButtonAutomationId = "OkButton"
							}
						},
					WPFMessageBoxIcon = MessageBoxImage.Error
				};
				vm.CloseCommandExecuted += (s, e) => InitiateWirelessConnectionAddressExceptionDialog.PerformClose();

				InitiateWirelessConnectionAddressExceptionDialog.DataContext = vm;

				InitiateWirelessConnectionAddressExceptionDialog.ShowDialog();

				System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)InitiateWirelessConnectionAddressExceptionDialog.DataContext).Result;

				return result;
			}
			finally
			{
				// remove the aid(s) from our 'side' to all the wireless retry
				this.SideWithInvalidWirelessAddress = this.SideWithInvalidWirelessAddress.RemoveSide(side);
			}
		}

		/// <summary>
		/// Shows the cannot-upgrade dialog for one side or both; any other side gets empty text. It
		/// is kept in a field and listed in OpenFittingDialogs so UpdateCannotPerformUpgrade can
		/// change its text, and its close goes through CloseFittingDialog.
		/// </summary>
		public override System.Windows.Forms.DialogResult DisplayCannotPerformUpgrade(string bookmarkName, Side cannotPerformUpgradeSide)
		{
			string cannotPerformUpgradeText;

			switch (cannotPerformUpgradeSide)
			{
				case Side.Binaural:
					cannotPerformUpgradeText = UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToUpgradeEitherProduct);
					break;
				case Side.Left:
					cannotPerformUpgradeText = UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToUpgradeLeftProduct);
					break;
				case Side.Right:
					cannotPerformUpgradeText = UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToUpgradeRightProduct);
					break;
				default:
					cannotPerformUpgradeText = string.Empty;
					break;
			}

			this._DisplayCannotPerformUpgradeDialog = new WPFDialog
			{
				Title = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_UpdatesAvailable),
				Name = bookmarkName,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = cannotPerformUpgradeText,
				ButtonList = new List<WPFMessageBoxButton>
               {
                  new WPFMessageBoxButton
                  {
                     ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Ok),
                     ButtonReturnValue = System.Windows.Forms.DialogResult.OK,
                     IsDefault = true,
                     ButtonAutomationId = "OkButton"
                  }
               },
				WPFMessageBoxIcon = MessageBoxImage.Error
			};
			vm.CloseCommandExecuted += (s, e) => CloseFittingDialog(this._DisplayCannotPerformUpgradeDialog);
			this._DisplayCannotPerformUpgradeDialog.DataContext = vm;

			this.OpenFittingDialogs.Add(this._DisplayCannotPerformUpgradeDialog);

			this._DisplayCannotPerformUpgradeDialog.ShowDialog();

			System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)this._DisplayCannotPerformUpgradeDialog.DataContext).Result;

			return result;
		}

		/// <summary>
		/// Whatever side is passed, switches the open dialog to the both-products wording. Does
		/// nothing if the dialog is no longer listed as open.
		/// </summary>
		public override void UpdateCannotPerformUpgrade(string bookmarkName, Side cannotPerformUpgradeSide)
		{
			string cannotPerformUpgradeText = UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToUpgradeEitherProduct);

			if (OpenFittingDialogs.Contains(_DisplayCannotPerformUpgradeDialog))
			{
				(this._DisplayCannotPerformUpgradeDialog.DataContext as WPFMessageBoxViewModel).MessageText = cannotPerformUpgradeText;
				(this._DisplayCannotPerformUpgradeDialog.DataContext as WPFMessageBoxViewModel).RefreshBindings();
			}
		}

		/// <summary>
		/// Clears the communication manager's FittingStarting flag before asking. Update now
		/// returns Yes and No returns No.
		/// </summary>
		public override System.Windows.Forms.DialogResult DisplayFirmwareUpgradeRequired(string bookmarkName, Side firmwareUpgradeRequireSide)
		{
			this.CommunicationsController.CommServices.GetCommMgr().FittingStarting = false;

			this._DisplayFirmwareUpgradeRequireDialog = new WPFDialog
			{
				Title = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_UpdatesAvailable),
				Name = bookmarkName,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_FileAvailable),
				ButtonList = new List<WPFMessageBoxButton>
               {
                  new WPFMessageBoxButton
                  {
                     ButtonText = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_UpdateNow),
                     ButtonReturnValue = System.Windows.Forms.DialogResult.Yes,
                     IsDefault = true,
                     ButtonAutomationId = "YesButton"
                  },
                  new WPFMessageBoxButton
                  {
                     ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_No),
                     ButtonReturnValue = System.Windows.Forms.DialogResult.No,
                     ButtonAutomationId = "NoButton"
                  }
               },
				WPFMessageBoxIcon = MessageBoxImage.Error
			};

			vm.CloseCommandExecuted += (s, e) => CloseFittingDialog(this._DisplayFirmwareUpgradeRequireDialog);
			this._DisplayFirmwareUpgradeRequireDialog.DataContext = vm;

			this.OpenFittingDialogs.Add(this._DisplayFirmwareUpgradeRequireDialog);

			this._DisplayFirmwareUpgradeRequireDialog.ShowDialog();

			System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)this._DisplayFirmwareUpgradeRequireDialog.DataContext).Result;

			return result;
		}

		/// <summary>
		/// Critical variant. Each {0} in the supplied message becomes a line break, so A{0}B shows
		/// A and B on separate lines. Its No button returns Ignore rather than No.
		/// </summary>
		public override System.Windows.Forms.DialogResult DisplayCriticalFirmwareUpdateAvailable(string bookmarkName, Side firmwareUpgradeRequireSide, string message)
		{
			this.CommunicationsController.CommServices.GetCommMgr().FittingStarting = false;

			this._DisplayCriticalFirmwareUpdateAvailableDialog = new WPFDialog
			{
				Title = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_CriticalUpdateAvailable),
				Name = bookmarkName,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new GlobalViews.WPF.Dialogs.CriticalFFUDialog()
			};

			GlobalViews.WPF.WPFMessageBox.WPFMessageBoxViewModel vm = new GlobalViews.WPF.WPFMessageBox.WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = message.Replace("{0}", Environment.NewLine),
				ButtonList = new List<WPFMessageBoxButton>
					{
						new WPFMessageBoxButton
						{
							ButtonText = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_UpdateNow),
							ButtonReturnValue = System.Windows.Forms.DialogResult.Yes,
							IsDefault = true,
							ButtonAutomationId = "YesButton"
						},
						new WPFMessageBoxButton
						{
							ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_No),
							ButtonReturnValue = System.Windows.Forms.DialogResult.Ignore,
							ButtonAutomationId = "NoButton"
						}
					},

			};

			vm.CloseCommandExecuted += (s, e) => CloseFittingDialog(this._DisplayCriticalFirmwareUpdateAvailableDialog);
			this._DisplayCriticalFirmwareUpdateAvailableDialog.DataContext = vm;

			this.OpenFittingDialogs.Add(this._DisplayCriticalFirmwareUpdateAvailableDialog);

			this._DisplayCriticalFirmwareUpdateAvailableDialog.ShowDialog();

			System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)this._DisplayCriticalFirmwareUpdateAvailableDialog.DataContext).Result;

			return result;
		}

		/// <summary>
		/// The side string is formatted into the message, and the Cancel button returns No.
		/// </summary>
		public override System.Windows.Forms.DialogResult DisplayFirmwareUpgradeRequiredIncompatible(string bookmarkName, Side firmwareUpgradeRequiredSide)
		{
			this.CommunicationsController.CommServices.GetCommMgr().FittingStarting = false;

			WPFDialog DisplayFirmwareUpgradeRequiredDialog = new WPFDialog
			{
				Title = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_UpdatesAvailable),
				Name = bookmarkName,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DialogMessages_FirmwareUpgradeRequired), firmwareUpgradeRequiredSide.GetSideString(/*foreLeft=*/true)),
				ButtonList = new List<WPFMessageBoxButton>
               {
                  new WPFMessageBoxButton
                  {
                     ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Yes),
                     ButtonReturnValue = System.Windows.Forms.DialogResult.Yes,
                     IsDefault = true,
                     ButtonAutomationId = "YesButton"
                  },
                  new WPFMessageBoxButton
                  {
                     ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Cancel),
                     ButtonReturnValue = System.Windows.Forms.DialogResult.No,
                     ButtonAutomationId = "NoButton"
                  }
               },
				WPFMessageBoxIcon = MessageBoxImage.Error
			};
			vm.CloseCommandExecuted += (s, e) => CloseFittingDialog(DisplayFirmwareUpgradeRequiredDialog);
			DisplayFirmwareUpgradeRequiredDialog.DataContext = vm;

			this.OpenFittingDialogs.Add(DisplayFirmwareUpgradeRequiredDialog);

			DisplayFirmwareUpgradeRequiredDialog.ShowDialog();

			System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)DisplayFirmwareUpgradeRequiredDialog.DataContext).Result;

			return result;
		}

        /// <summary>
        /// Informational variant with a single OK button and no return value; like the others, it
        /// clears FittingStarting first.
        /// </summary>
        internal void DisplayFirmwareUpgradeRequiredIncompatibleButNotAvailable(string bookmarkName, Side firmwareUpgradeRequiredSide)
        {
            this.CommunicationsController.CommServices.GetCommMgr().FittingStarting = false;

			WPFDialog DisplayFirmwareUpgradeRequiredDialog = new WPFDialog
			{
				Title = UITranslator.GetString(InspireStringKeys.FirmwareUpdates_UpdatesAvailable),
				Name = bookmarkName,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			string message = UITranslator.GetString(InspireStringKeys.DialogMessages_FirmwareUpgradeRequired);

			// Provide replacement message if translations do not exist yet
			if (string.Equals(message, "A firmware update for the {0} device is required to perform a binaural fitting session with these devices."))
			{
				// string.Equals on two strings compares ordinally, so text differing from this
				// source wording by even one character keeps the translated message.
				message = "A firmware update for the {0} device is required to perform a binaural fitting session with these devices; however, " +
					"none is available in the current version of Inspire.  To fit these devices binaurally, please install the latest Inspire updates " +
					"or contact customer support.";
			}

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = string.Format(CultureInfo.CurrentCulture, message, firmwareUpgradeRequiredSide.GetSideString(/*foreLeft=*/true)),
				ButtonList = new List<WPFMessageBoxButton>
				{
					new WPFMessageBoxButton
					{
						ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Ok),
						IsDefault = true,
						ButtonAutomationId = "OkButton"
					},
				},
				WPFMessageBoxIcon = MessageBoxImage.Error
			};
			vm.CloseCommandExecuted += (s, e) => CloseFittingDialog(DisplayFirmwareUpgradeRequiredDialog);
			DisplayFirmwareUpgradeRequiredDialog.DataContext = vm;

			this.OpenFittingDialogs.Add(DisplayFirmwareUpgradeRequiredDialog);

			DisplayFirmwareUpgradeRequiredDialog.ShowDialog();
		}

		/// <summary>
		/// Warns about a rechargeable device and returns true only when the user picks OK. The side
		/// text is both sides for Binaural, right side for Right, and left side for any other
		/// value. The battery-type line follows after a blank line, and the prompt is recorded in
		/// tracking before the dialog shows.
		/// </summary>
		public override bool RechargeableBatteryDetectedPrompt(Side side, double voltageRight, double voltageLeft)
		{
			// Adding the user defined battery voltage to the "Sides" wording
			var wording = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DialogWording_RechargeableDeviceConnectedWithUserDefinedBatteryVoltage),
				side == Side.Binaural ? UITranslator.GetString(InspireStringKeys.DialogWording_BothSides) : side == Side.Right ? UITranslator.GetString(InspireStringKeys.DialogWording_RightSide) : UITranslator.GetString(InspireStringKeys.DialogWording_LeftSide));
			// Add the new Battery used Voltage wording
			wording += "\n\n" + UITranslator.GetString(InspireStringKeys.DialogWording_BatteryType);

			// Display the new Battery details
			WPFDialog dlg = new WPFDialog
			{
				Title = UITranslator.GetString(InspireStringKeys.DialogWording_NhsVoltageTitle),
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView()
			};

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = wording,
				ButtonList = GetOkCancelButtons(),
				WPFMessageBoxIcon = MessageBoxImage.Warning
			};

			// This dialog is not added to OpenFittingDialogs. List.Remove on a missing item
			// returns false without error, so closing through CloseFittingDialog still works.
			vm.CloseCommandExecuted += (s, e) => CloseFittingDialog(dlg);
			dlg.DataContext = vm;
			DataTracking.TrackData.TrackRechargeableBatteryPrompt();
			dlg.ShowDialog();

			return (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)dlg.DataContext).Result == System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// Blocking OK warning, listed in OpenFittingDialogs so that CancelAllFittingDialogs can
		/// close it.
		/// </summary>
		public override void DisplayAidInTestModeWarning(string bookmarkName)
		{
			WPFDialog DisplayAidInTestModeDialog = new WPFDialog
			{
				Title = UITranslator.GetString(InspireStringKeys.DialogWording_AidInTestMode),
				Name = bookmarkName,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				RequiresForceClose = true,
				ShowSystemMenu = false,
				Content = new WPFMessageBoxView { }
			};

			WPFMessageBoxViewModel vm = new WPFMessageBoxViewModel
			{
				Result = System.Windows.Forms.DialogResult.None,
				MessageText = UITranslator.GetString(InspireStringKeys.DialogMessages_WirelessReceiverConnectedWrong),
				ButtonList = new List<WPFMessageBoxButton>
               {
                  new WPFMessageBoxButton
                  { 
                     ButtonAutomationId = "AidInTestModeOKButton",
                     ButtonText = UITranslator.GetString(InspireStringKeys.DialogWording_Ok),
                     ButtonReturnValue = System.Windows.Forms.DialogResult.OK,
                     IsDefault = true
                  }
               },
				WPFMessageBoxIcon = MessageBoxImage.Exclamation
			};

			vm.CloseCommandExecuted += (s, e) => CloseFittingDialog(DisplayAidInTestModeDialog);
			DisplayAidInTestModeDialog.DataContext = vm;

			this.OpenFittingDialogs.Add(DisplayAidInTestModeDialog);

			DisplayAidInTestModeDialog.ShowDialog();
		}

		/// <summary>
		/// Removes the dialog from the tracked list before closing it; a dialog not in the list is
		/// simply closed.
		/// </summary>
		public void CloseFittingDialog(WPFDialog dialog)
		{
			this.OpenFittingDialogs.Remove(dialog);
			dialog.PerformClose();
		}

		/// <summary>
		/// Closes every tracked fitting dialog, clears the list, hides five named wait dialogs and
		/// forces the audiogram conflict dialog closed. The list is enumerated with foreach, so a
		/// PerformClose that changed OpenFittingDialogs synchronously would make the enumeration
		/// throw.
		/// </summary>
		public override void CancelAllFittingDialogs()
		{
			foreach (WPFDialog dialog in this.OpenFittingDialogs)
			{
				dialog.PerformClose();
			}

			this.OpenFittingDialogs.Clear();

			this.HideWaitDialog("CheckE2EConflictsWaitDialogName");
			this.HideWaitDialog("FittingWaitDialogName");
			this.HideWaitDialog("CreateFittingConditionWaitDialogName");
			this.HideWaitDialog("ExitTestModeWaitDialogName");
			this.HideWaitDialog("InHATWaitDialogName");
			HideAudiogramConflictDialog();
		}

		/// <summary>
		/// Shows the lock code entry dialog and returns where to go next. The close callback maps
		/// PatientSelection to PatientView, WirelessConnection to Starting and BinauralFitting to
		/// FittingView. Any other choice, or closing without the callback, leaves Starting.
		/// </summary>
		public Framework.Communications.CommWorkFlow.Workflows.NavigateViewType ShowHearingAidLockCodeEntry(Dictionary<Side, string> lockedSide)
		{
			Framework.Communications.CommWorkFlow.Workflows.NavigateViewType returnValue = Framework.Communications.CommWorkFlow.Workflows.NavigateViewType.Starting;

			WPFDialog parentDialog = new WPFDialog { Title = UITranslator.GetString(InspireStringKeys.Ttl_HearingAidLockCode), WindowStartupLocation = WindowStartupLocation.CenterScreen };
			Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode.HearingAidLockCodeEntryView view = new Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode.HearingAidLockCodeEntryView { Width = 600 };
			Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode.HearingAidLockCodeEntryViewModel vm = new Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode.HearingAidLockCodeEntryViewModel(lockedSide);

			vm.CloseCommandExecuted += (s, e) =>
			{
				parentDialog.PerformClose();

				if (e.NavigateTo == NavigateTo.PatientSelection)
				{
					returnValue = Framework.Communications.CommWorkFlow.Workflows.NavigateViewType.PatientView;
				}
				if (e.NavigateTo == NavigateTo.WirelessConnection)
				{
					returnValue = Framework.Communications.CommWorkFlow.Workflows.NavigateViewType.Starting;
				}
				if (e.NavigateTo == NavigateTo.BinauralFitting)
				{
					returnValue = Framework.Communications.CommWorkFlow.Workflows.NavigateViewType.FittingView;
				}
			};

			view.DataContext = vm;
			parentDialog.Content = view;

			parentDialog.ShowDialog();

			return returnValue;
		}

		/// <summary>
		/// Shows the audiogram view as an alert unless the audiogram dialog is already showing. The
		/// current communications view is cast with as and then dereferenced, so it must be a
		/// CommunicationsView. The graph controls are handed to the view model before it loads the
		/// detected instrument configurations.
		/// </summary>
		public void AlertToInvalidAudiogram()
		{
			if (Zenrovio.Inspire.Framework.FittingLogicCore.AudiogramManager.Instance.IsShowingAudiogramDialog)
			{
				return;
			}

			GlobalViews.WPF.Toast.CommunicationsViewModel communicationsViewModel = (CommunicationsController.CurrentView as CommunicationsView).CommunicationsViewModel;
			ViewAudiogramView view = new ViewAudiogramView();

			IWPFDialog dialog = communicationsViewModel.FittingProxy.CreateWPFDialog(UITranslator.GetString(InspireStringKeys.FeatureFmView_FeatureMenuName), false, view, "ViewAudiogramDialog");

			ViewAudiogramViewModel vm = new ViewAudiogramViewModel(communicationsViewModel, dialog);
			vm.RightGraph = view.RightGraphControl;
			vm.LeftGraph = view.LeftGraphControl;
			vm.UpdateDetectedInstrumentConfigurations();
			vm.IsAlertDialogDueToInvalidAudiogram = true;

			view.DataContext = vm;

			dialog.ShowDialog();
		}

		/// <summary>
		/// After a receiver change, the wired instruments shown in the communications panel show their connection's
		/// new configuration (receiver matrix).
		/// </summary>
		public void RefreshWiredMatrix(Side side)
		{
			// Returns quietly when the communications view is not a CommunicationsView. Only wired
			// aids are updated: other selected device types fail the as cast and are skipped, as
			// are sides without a connection or without connection data.
			CommunicationsView communicationsView = CommunicationsController.CurrentView as CommunicationsView;
			if (communicationsView == null)
			{
				return;
			}
			foreach (Side singleSide in side.GetSingleSideIterator())
			{
				WiredDetectedAid aid = communicationsView.CommunicationsViewModel.DetectedDevicesViewModel.GetSelectedForSide(singleSide) as WiredDetectedAid;
				ISideConnectionServices connection = CommunicationsController.CommServices.GetSideInterface<ISideConnectionServices>(singleSide);
				if (aid != null && connection != null && connection.InstrumentConnectionData != null)
				{
					aid.ConnectionData = connection.InstrumentConnectionData;
				}
			}
		}

		/// <summary>
		/// For each single side of the affected side, shows a voice indicator download dialog if
		/// the fitted instrument has a VoiceLanguage adjustment, passing its current performance
		/// string. When several sides qualify, the dialogs appear one after another.
		/// </summary>
		public void AlertToVoiceIndicatorUpdateNeeded(Side affectedSide)
		{
			FittingModel model = ((FittingController)SessionController.FittingController).Model;
			
			foreach(var side in affectedSide.GetSingleSideIterator())
			{
				Hia.Audiology.Instrument.IAudiologyInstrument currentInstrument = model.GetFittingInstrument(side)?.Instrument;
				Hia.Audiology.Instrument.IAdjustment currentVocabularyAdjustment = currentInstrument?.Adjustments["VoiceLanguage"];
				if (currentVocabularyAdjustment != null)
				{
					string currentVocabulary = currentVocabularyAdjustment.PerformanceString;

					WPFDialog dialog = new WPFDialog { ShowSystemMenu = false, Title = UITranslator.GetString(InspireStringKeys.DialogWording_VoiceIndicator_VoicePromptWithDescriptionDownload) };

					Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadView view = new Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadView { Width = 400 };

					Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadViewModel vm = new Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadViewModel(currentInstrument.Side, currentVocabulary, true, true);

					vm.CloseCommandExecuted += (sender, args) => dialog.PerformClose();

					view.DataContext = vm;
					dialog.Content = view;

					dialog.ShowDialog();
				}
			}
		}

        /// <summary>
        /// There can only ever be 1 CDM View model
        /// </summary>
        public Zenrovio.Inspire.FittingViews.WPF.CrosDemoMode.CrosDemoModeViewModel CrosDemoModeViewModel { get; private set; }

        /// <summary>
        /// Opens the CROS demo mode dialog for a live binaural CROS fitting and waits until it
        /// closes. _disableCDM is held true throughout and reset in finally, so
        /// SetCrosDisconnectedMode ignores disconnection reports meanwhile. Returns false when demo
        /// mode is already open or the fitting does not qualify, and true after the dialog closes.
        /// </summary>
        public bool EnterCrosDemoMode(Zenrovio.Inspire.Framework.FittingLogicCore.ICommunicationsServiceProvider commServices)
        {
            // get out of here if we have already done this

            try
            {
                _disableCDM = true;

                if (this.CrosDemoModeViewModel != null)
                {
                    return false;
                }

                var model = AppController.Instance.SessionController.FittingController.Model;

                // Only launch this dialog for binaural Cros sessions
                if (!model.IsThereALiveFitting || !model.BothInstrumentsSupportAudiologyFeature(AudiologyFeature.BinauralCros))
                {
                    return false;
                }

                // With a non-wireless programmer and an unknown product type on either side, the
                // user is told demo mode cannot be performed, but the dialog is still opened
                // afterwards.
                if (!commServices.GetCommMgr().IsProgrammerWireless()) // only POWERSHARC or SHARC S63 or Charleston
                {
                    if (model.LeftFittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductType == Hia.Audiology.Definition.ProductType.Unknown ||
                        model.RightFittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductType == Hia.Audiology.Definition.ProductType.Unknown)
                    {
                        // Let the user know that they can't accomplish demo mode with this programmer
                        SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.CrosDemoModeMessage_UnableToPerformDemoMode), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
                    }
                }


                // The view model exists only while the dialog is open and is cleared afterwards;
                // the null check above relies on that.
                this.CrosDemoModeViewModel = new Zenrovio.Inspire.FittingViews.WPF.CrosDemoMode.CrosDemoModeViewModel(commServices, model.CurrentMemoryIndex);

                Zenrovio.Inspire.FittingViews.WPF.CrosDemoMode.CrosDemoModeView view = new Zenrovio.Inspire.FittingViews.WPF.CrosDemoMode.CrosDemoModeView { Width = 500, DataContext = this.CrosDemoModeViewModel };

                WPFDialog parentDialog = new WPFDialog { Title = UITranslator.GetString(InspireStringKeys.DialogWording_CrosDemoModeDialogTitle), WindowStartupLocation = WindowStartupLocation.CenterScreen, Content = view, RequiresForceClose = true, ShowSystemMenu = false };

                this.CrosDemoModeViewModel.CloseCommandExecuted += (o, e) => parentDialog.PerformClose();

                // This dialog is shared by all CrosDemoMode views, and will look after subscribing and unsubscribing to IConvertible hear requests
                this.CrosDemoModeViewModel.SetActive();

                parentDialog.ShowDialog();
                this.CrosDemoModeViewModel.SetInactive();
                this.CrosDemoModeViewModel = null;
                return true;
            }
            finally
            {
                _disableCDM = false;
            }
        }

        /// <summary>
        /// Does nothing unless demo mode is open.
        /// </summary>
        public void AbortDemoMode(bool isProgrammerFailure)
        {
            if (this.CrosDemoModeViewModel != null)
            {
                this.CrosDemoModeViewModel.AbortDemoMode(isProgrammerFailure);
            }
        }

		/// <summary>
		/// The About dialog closes through its view model's close command.
		/// </summary>
		public void ShowAboutBox()
		{
			WPFDialog parentDialog = new WPFDialog { Title = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.DialogWording_ToolStripMenuItem_About), WindowStartupLocation = WindowStartupLocation.CenterScreen };
			GlobalViews.WPF.Dialogs.AboutView view = new GlobalViews.WPF.Dialogs.AboutView();

			GlobalViews.WPF.Dialogs.AboutViewModel vm = new GlobalViews.WPF.Dialogs.AboutViewModel();

			vm.CloseCommandExecuted += (s, e) => parentDialog.PerformClose();

			view.DataContext = vm;
			parentDialog.Content = view;

			parentDialog.ShowDialog();
		}

		/// <summary>
		/// Prepares both fitted instruments for a receiver change and navigates to its initial
		/// check. If either instrument lacks the prepare-for-pending-change feature, the session is
		/// exited instead. Otherwise mute states are captured, assertions suppressed, both
		/// instruments unbound and the check view entered; then assertions are re-enabled, mute
		/// restored and both rebound. Both FittingInstrument objects are dereferenced, so
		/// GetFittingInstrument must return one for each side.
		/// </summary>
		public override void NavigateToReceiverChange()
		{
			FittingModel model = ((FittingController)SessionController.FittingController).Model;

			FittingInstrument leftFitting = model.GetFittingInstrument(Side.Left);
			FittingInstrument rightFitting = model.GetFittingInstrument(Side.Right);

			// TR18060: If either is NOT a CAPI aid and NOT in test mode, we can't prepare it for receiver change.
			//       So we need to cancel, so restore the fitting, and launch it.
			//       This wasn't being caught before, so trying to send/recall and receiver change crashed.
			//       We had perception there could be an NPE, but it was actually not a CAPI-aid that was by accident in test mode.
			if ((leftFitting.Instrument != null && !leftFitting.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AcousticPlumbingPrepareForPendingChange))
				|| (rightFitting.Instrument != null && !rightFitting.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AcousticPlumbingPrepareForPendingChange)))
			{
				this.ExitSessionForReceiverChange();
				return;
			}

			// This needs to happen before unbinding, as we check to see that they match.
			bool muteMatchLeft = leftFitting.MuteSideManager.InstrumentMuted;
			bool muteMatchRight = rightFitting.MuteSideManager.InstrumentMuted;

            leftFitting.SuppressPendingChangeAssertions = true;
            rightFitting.SuppressPendingChangeAssertions = true;

            leftFitting.UnbindFromInstrumentForReceiverChange();
			rightFitting.UnbindFromInstrumentForReceiverChange();

			// Pass our current fitting type, so we save and restore correctly while we process the receiver change
			Zenrovio.Inspire.Framework.MVC.AppController.Instance.NavigateToFitting(Framework.MVC.FittingViewType.ReceiverChangeInitialCheck);

			// In general we don't need to worry about hanging out in a test mode, but for mono, we may have AR running first
			// even though we're really fit both,  so we need to restore this just once we've launched.  For consistency, we leave the
			// other side alone as well.
            bool needToRefitting = false;

            // Any current side that can no longer talk to its live instrument marks the fitting as
            // needing a restart.
            foreach(Side side in model.CurrentSide.GetSingleSideIterator())
            {
                FittingInstrument fi = model.GetFittingInstrument(side);
                
                if(!fi.CanCommunicateWithLiveInstrument)
                {
                    needToRefitting = true;
                }
            }
			
            leftFitting.SuppressPendingChangeAssertions = false;
            rightFitting.SuppressPendingChangeAssertions = false;

            leftFitting.MuteSideManager.SetMuteState(muteMatchLeft);
			rightFitting.MuteSideManager.SetMuteState(muteMatchRight);

            // Both sides are rebound with the same flag, even if only one side failed.
            leftFitting.RebindToInstrumentForReceiverChange(needToRefitting);
			rightFitting.RebindToInstrumentForReceiverChange(needToRefitting);

            // On failure, the session is exited without saving and the welcome view shown; on
            // success, pending undo stacks are cleared.
            if (needToRefitting)
            {
                //An incomplete receiver change occurred
                System.Windows.MessageBox.Show("An incomplete receiver change has occurred affecting the fitting session. In order to resolve you must start a new session.", "Exit Fitting", MessageBoxButton.OK);
                AppController.Instance.ExitSession(false, true, /* Save changes = */ false);
                AppController.Instance.NavigateToWelcome();
            }
            else
            {
                // Kill any tasks that did not complete.
                GlobalFittingData.Instance.UndoMgr.ClearStacks();
            }

            return;
		}

        #region Crossly support - on requirements basis

        /// <summary>
        /// Finds which of the two instruments is the NFMI receiver and which is the transmitter.
        /// Both instruments must be non-null; the first of each type in left, right order is
        /// chosen, and both must be found. Example: a left transmitter and a right receiver return
        /// true, while two receivers return false.
        /// </summary>
        private bool TryGetTransmitterReceiver(
      IAudiologyInstrument leftAudiologyInstrument,
      IAudiologyInstrument rightAudiologyInstrument,
      out IAudiologyInstrument transmitter,
      out IAudiologyInstrument receiver)
        {
            transmitter = null;
            receiver = null;

            List<IAudiologyInstrument> instrumentList = new List<IAudiologyInstrument> { leftAudiologyInstrument, rightAudiologyInstrument };
            if (!instrumentList.All(ai => ai != null))
            {
                // this should never happen in testing. If it does, the test case is improper because there have
                // to be at least 2 devices at all times at this point in the workflow.
                // If this happens in production we won't attempt recovery.
                return false;
            }

            receiver = instrumentList.FirstOrDefault(ai => ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.NFMIReceiver);
            transmitter = instrumentList.FirstOrDefault(ai => ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.NFMITransmitter);

            return receiver != null && transmitter != null;
        }

        /// <summary>
        /// Returns false without acting unless a transmitter and receiver pair is found.
        /// </summary>
        public bool CrosUpgradeDowngrade(
            IAudiologyInstrument leftAudiologyInstrument,
            IAudiologyInstrument rightAudiologyInstrument,
            CommunicationAgent agent)
        {
            IAudiologyInstrument transmitter;
            IAudiologyInstrument receiver;
            if (!TryGetTransmitterReceiver(leftAudiologyInstrument, rightAudiologyInstrument, out transmitter, out receiver))
            {
                return false;
            }

            return CommonFittingDataFunctions.DoCrosUpgradeDowngrade(receiver, transmitter, agent);
        }

        /// <summary>
        /// Makes a transmitter and receiver agree. If their matrix gain or output differs, or the
        /// transmitter has a receiver change in progress, a receiver change runs on the transmitter
        /// in a task while a wait dialog is shown. That path returns true with voiceLanguageChanged
        /// left false. Otherwise normal synchronization runs and its result is returned.
        /// </summary>
        public bool SynchronizeCrosDevices(
            IAudiologyInstrument leftAudiologyInstrument,
            IAudiologyInstrument rightAudiologyInstrument,
            CommunicationAgent agent,
            out bool xmitterNeedsRcvrChange,
            out bool voiceLanguageChanged)
        {
            IAudiologyInstrument transmitter;
            IAudiologyInstrument receiver;
            xmitterNeedsRcvrChange = false;
            voiceLanguageChanged = false;

            if (!TryGetTransmitterReceiver(leftAudiologyInstrument, rightAudiologyInstrument, out transmitter, out receiver))
            {
                return false;
            }

            if (transmitter.Definition.AudiologyInstrumentConfig.Matrix.Gain != receiver.Definition.AudiologyInstrumentConfig.Matrix.Gain ||
                transmitter.Definition.AudiologyInstrumentConfig.Matrix.Output != receiver.Definition.AudiologyInstrumentConfig.Matrix.Output ||
                ((IFittingMdaV1)transmitter.FittingMDA).ReceiverChangeInProgress)
            {
                xmitterNeedsRcvrChange = true;
                // The task's finally queues HideWaitDialog for the same name shown below, which is
                // how that dialog gets closed.
                var task = new Task(() => this.DoCrosReceiverChangeOnTransmitterAsync(agent, receiver, transmitter));
                task.Start();

                ShowWaitDialog(UITranslator.GetString(InspireStringKeys.WaitOnE2EView_WaitingForSyncText), "CrosRestartNeededWaitDialogName");
              try
              {
                // Wait rethrows a task failure wrapped in AggregateException; the error box is
                // shown and the exception is thrown on to the caller.
                task.Wait();

              }
              catch (Exception ex)
              {
                SimpleCustomWpfMessageBox.Show(
                  UITranslator.GetString(InspireStringKeys.CrossLink_CommuincationFailure),
                  UITranslator.GetString(InspireStringKeys.DialogButtons_Error),
                  System.Windows.Forms.MessageBoxButtons.OK,
                  CustomMessageBoxIcon.Exclamation);

                throw ex;
              }

                return true;
            }

            return CommonFittingDataFunctions.DoWiCrosSynchronization(receiver, transmitter, out voiceLanguageChanged);
        }

        /// <summary>
        /// Runs on the task's thread. Only the transmitter side's fitting instrument is unbound and
        /// rebound around the receiver change. Hiding the wait dialog is queued through BeginInvoke
        /// in finally, so it happens whether or not the change succeeds.
        /// </summary>
        void DoCrosReceiverChangeOnTransmitterAsync(CommunicationAgent agent, IAudiologyInstrument receiver, IAudiologyInstrument transmitter)
        {
            try
            {
                FittingModel model = ((FittingController)SessionController.FittingController).Model;
                Side side = transmitter.Side;
                FittingInstrument fittingInstrument = model.GetFittingInstrument(side);
                fittingInstrument.SuppressPendingChangeAssertions = true;

                // Sever FittingInstrument from FittingModel
                fittingInstrument.UnbindFromInstrumentForReceiverChange();

                // Do receiver change on Transmitter
                CommonFittingDataFunctions.DoReceiverChangeOnTransmitter(agent, receiver, transmitter);

                // Rebind FittingInstrument back to FittingModel
                fittingInstrument.SuppressPendingChangeAssertions = false;
                fittingInstrument.RebindToInstrumentForReceiverChange(false);
            }
            finally
            {
                // Kill busy wait dialog
                BeginInvoke.BeginInvoke(new Action(() =>
                    {
                        HideWaitDialog("CrosRestartNeededWaitDialogName");
                    }));
            }
        }

        /// <summary>
        /// Restarts the fitting so that CROS settings needing a reboot take effect. Each side's
        /// pickup address is its own instrument address only when the instrument exists, is not an
        /// NFMI transmitter and supports either CROS bridge feature; otherwise it is 0.
        /// Experience-manager fit times are reset, the reactivation-prevention flag is set, and the
        /// restart is queued through BeginInvoke.
        /// </summary>
        public void StartNewFittingToRealizeCrosSettings(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI, CommunicationAgent agent)
        {
            // Cros transmitter always uses 0 for pick up address
            string rightAddress = null != rightAI &&
                                  !rightAI.IsNFMITransmitter() &&
                                  (rightAI.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBrg) ||
                                   rightAI.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBrgNfmi))
                                      ? rightAI.InstrumentAddress
                                      : "0";
            string leftAddress = (null != leftAI &&
                                  !leftAI.IsNFMITransmitter() &&
                                  (leftAI.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBrg) ||
                                   leftAI.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBrgNfmi))
                                      ? leftAI.InstrumentAddress
                                      : "0");

            // A side's fit time is set to a fixed past value only when its MDA says the experience
            // manager dialog should show.
            IFittingMdaV1 lfmda = leftAI?.FittingMDA as IFittingMdaV1;
            if (null != lfmda && lfmda.ShouldShowExperienceManagerDialog)
            {
                // On 5415 this plays "Your hearing aids are ready" voice cue; it's undesireable to hear that after every
                // receiver change. This voice cue already played during receiver change on the transmitter only; there's 
                // no need to report it again with 5415 since it's the 5415 and not 5454 that is restarted here, AND this application
                // does not activate experience  manager in firmware with XP or any other product that it (I think) so 
                // let's just not have this cue during receiver change to avoid confusing word for it
                lfmda.FitTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            }
            IFittingMdaV1 rfmda = rightAI?.FittingMDA as IFittingMdaV1;
            if (null != rfmda && rfmda.ShouldShowExperienceManagerDialog)
            {
                // On 5415 this plays "Your hearing aids are ready" voice cue; it's undesireable to hear that after every
                // receiver change. This voice cue already played during receiver change on the transmitter only; there's 
                // no need to report it again with 5415 since it's the 5415 and not 5454 that is restarted here, AND this application
                // does not activate experience  manager in firmware with XP or any other product that it (I think) so 
                // let's just not have this cue during receiver change to avoid confusing word for it
                rfmda.FitTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            }

            // This flag blocks transient dialogs opening during transition
            AppController.Instance.PreventProgrammerReactivationDuringCrosRestart = true;

            // The queued action force-terminates the fitting without saving, with session exit as
            // continuation, then resets to the null-view state. A wireless programmer then runs
            // targeted discovery, right address first; otherwise a read-and-fit session starts for
            // the non-null sides. The prevention flag is cleared in finally even if a step throws,
            // while StartFittingIsInProgressDueToCrosChanges is set only when all steps succeed.
            AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Cross link fix: Exit and start new fitting (even from OpenBook) in order to implement Cros
                        // settings that required rebooting both transmitter and hearing aids.

                        // We might be busy fitting so apply force to terminate we reset back to iwh when we force close a view
                        AppController.Instance.ForceTerminateFittingWithoutSave(
                            () => { AppController.Instance.ExitSession(false, false, false); });

                        // It's important to get back to the Starting state if we come here after a WL failure during comm recovery
                        // If the next line wasn't here the state at this point would be WirelessConnecting, and the connections
                        // established after we start the new fitting would be mishandled (incorrectly) as the result of recovery.
                        // TR15234
                        AppController.Instance.ResetAfterIdentityChangeNullView();

                        if (CommunicationsController.CommServices.GetInterface<Zenrovio.Inspire.Framework.FittingLogicCore.IProgrammerServices>().IsProgrammerWireless())
                        {
                            CommunicationsController.CommServices.GetInterface<Zenrovio.Inspire.Framework.FittingLogicCore.IWirelessProgrammerServices>().DoTargetedDiscovery(rightAddress, leftAddress);
                            // The discovery success or error causes a state machine activation which should prompt user to connect.
                        }
                        else
                        {
                            GenericPair<IStartFittingAid> aids = AppController.Instance.CreateStartFittingAidFromAudiologyInstrument(
                                rightAI, leftAI);
                            Side side = aids.GetTrueSide((aid, s) => aid != null);
                            CommunicationsController.CommServices.GetInterface<Zenrovio.Inspire.Framework.FittingLogicCore.IFittingServices>().StartNewFitting(side, FittingType.ReadAndFit, aids, null, null);
                        }

                        this.StartFittingIsInProgressDueToCrosChanges = true;
                    }
                    finally
                    {
                        AppController.Instance.PreventProgrammerReactivationDuringCrosRestart = false;
                    }
                }));
        }

        /// <summary>
        /// Adapter that presents an instrument already held in memory as a start-fitting aid. It
        /// reports no firmware updates, no discovery info, always compatible and not already in a
        /// fitting. Address, MDA, family, config and firmware values are read from the wrapped
        /// instrument on each access.
        /// </summary>
        private class StartFittingAid : IStartFittingAid
        {
            private readonly IAudiologyInstrument _AI;

            public StartFittingAid(IAudiologyInstrument audiologyInstrument)
            {
                this._AI = audiologyInstrument;
            }

            public bool IsFirmwareUpdateAvailable
            {
                get { return false; }
            }

            public bool IsFirmwareUpdateRequired
            {
                get { return false; }
            }

            public bool IsCriticalFirmwareUpdateAvailable
            {
                get { return false; }
            }

            public string CriticalFirmwareUpdateMessage
            {
                get { return string.Empty; }
            }

            public Version FirmwareUpgradeTargetVersion
            {
                get { return null; }
            }

            public Hia.Audiology.Communications.WirelessAidDiscoveryInfo WirelessAidDiscoveryInfo
            {
                get { return null; }
            }

            public string InstrumentAddress
            {
                get { return this._AI.InstrumentAddress; }
            }

            public Hia.Audiology.Instrument.IFittingMdaV1 FittingMda
            {
                // The instrument's MDA must implement IFittingMdaV1 or this cast throws.
                get { return (IFittingMdaV1)this._AI.FittingMDA; }
            }

            public bool CanFitWithCurrentView
            {
                get { return true; }
            }

            public bool IsAlreadyInFitting
            {
                get { return false; }
            }

            public int ProductFamilyID
            {
                get { return this._AI.Definition.AudiologyInstrumentConfig.ProductFamilyID; }
            }

            public Hia.Audiology.Definition.AudiologyInstrumentConfig InstrumentConfig
            {
                get { return this._AI.Definition.AudiologyInstrumentConfig; }
            }

            public Version FWVersion
            {
                get { return this._AI.GetFirmwareVersion(); }
            }

            public Hia.Audiology.Definition.IFirmwareConfiguration FWConfig
            {
                get { return this._AI.FirmwareConfig; }
            }

            public Hia.Audiology.Definition.CrosBiCrosDeviceType CrosType
            {
                get { return this._AI.CrosBiCrosDeviceType; }
            }

            public bool IsCompatibleWith(Hia.Audiology.Instrument.IAudiologyIdentityMda identity, Hia.Audiology.Definition.IFirmwareConfiguration firmwareConfig)
            {
                // with CrosLink, any lock state is supported - during fitting we will disconnect and lock purpose if we encounter those devices
                return true;
            }

            public bool MustConnectUnsecured
            {
                get { return false; }
            }

            public bool IsPublicAddress
            {
                get { return false; }
            }
        }

        #endregion

		/// <summary>
		/// Builds a pair of start-fitting aids where a null instrument leaves its side null, so a
		/// single-sided call yields one populated side.
		/// </summary>
		public override Zenrovio.Hia.Audiology.GenericPair<IStartFittingAid> CreateStartFittingAidFromAudiologyInstrument(Hia.Audiology.Instrument.IAudiologyInstrument rightAI, Hia.Audiology.Instrument.IAudiologyInstrument leftAI)
		{
		   GenericPair<IStartFittingAid> startFittingAids = new GenericPair<IStartFittingAid>(null, null);
			if (rightAI != null)
			{
				startFittingAids.SetValue(Side.Right, new StartFittingAid(rightAI));
			}

			if (leftAI != null)
			{
				startFittingAids.SetValue(Side.Left, new StartFittingAid(leftAI));
			}

			return startFittingAids;
		}

		/// <summary>
		/// Tells the unhandled exception manager and AlertToUnableToSave whether an exception was
		/// handled. Checks run in a fixed order and the first match wins: thread aborts and
		/// communication exceptions are absorbed silently. Serialization errors, and exceptions
		/// whose direct inner exception is an undo permission or data reader error, show a message.
		/// Otherwise the whole inner-exception chain is searched, outermost first, for an office
		/// system cause, which is logged and shown; with no match the result is false.
		/// </summary>
		private class InspireExceptionHandler : IExceptionHandler
		{
			public bool TryHandleException(Exception ex)
			{
				if (ex is ThreadAbortException)
				{
					return true;
				}

				if (ex is System.Runtime.Serialization.SerializationException)
				{
					SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogMessages_SessionSourceIs2xOrEalier),
						UITranslator.GetString(InspireStringKeys.DialogMessages_UnableToLoadSessionTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
					return true;
				}

				// Only the immediate inner exception is inspected here, not deeper ones.
				if (ex.InnerException is Zenrovio.Hia.Fitting.Undo.UndoFilePermissionException)
				{
					SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogMessages_UndoFilePermissionError),
						UITranslator.GetString(InspireStringKeys.DialogMessages_UndoFilePermissionErrorTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
					return true;
				}

				if (ex.InnerException is Zenrovio.Framework.DataReaderException)
				{
					SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.DialogMessages_DataReaderError),
						UITranslator.GetString(InspireStringKeys.DialogMessages_DataReaderErrorTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
					return true;
				}

				if (ex is CommunicationsException)
				{
					return true;
				}

				string cause = null;
				// The loop stops at the first exception in the chain for which the office system
				// reports a cause.
				for (Exception current = ex; current != null; current = current.InnerException)
				{
					if (OfficeSystemRoot.Instance.TryGetExceptionCause(current, out cause))
					{
						string title = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DialogMessages_OfficeSystemErrorTitle), OfficeSystemRoot.Instance.OfficeSystemName);
						string message = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DialogMessages_OfficeSystemErrorCause), cause);
						Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).Info(message, ex);
						SimpleCustomWpfMessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
						return true;
					}
				}

				return false;
			}
		}

		#region Crosslink Power CrosDemoMode to InspireController

        /// <summary>
        /// Raised by EnterCrosDemoMode for the whole demo-mode dialog; while it is true,
        /// SetCrosDisconnectedMode ignores non-None sides.
        /// </summary>
        private bool _disableCDM;
        /// <summary>
        /// True while SetCrosDisconnectedMode is inside its dialog loop; calls made meanwhile
        /// refresh the text or close the dialog instead of opening another.
        /// </summary>
        private bool _isInCDM;

        #endregion
	}
}
