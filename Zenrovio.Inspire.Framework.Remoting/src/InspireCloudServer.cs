/*
 * Connects this process to a separate cloud tray application over .NET Remoting IPC and
 * republishes that application's callbacks as static events. The CloudService getter lazily
 * registers a per-process IPC channel and a well-known client proxy, and the status properties
 * wrap each remote call so that any failure reads as false. Subscriptions to the seven cloud
 * events go through custom accessors that count subscribers. The first subscriber starts a
 * five-second polling timer and hooks the remote events, and removing the last one reverses both.
 * Each tick looks for the tray process and checks its heartbeat, raises a running-changed event
 * when the reachable PID changes, and clears a launch-in-progress flag. A second group of plain
 * static events is raised synchronously by the On methods that other code calls.
 */
using Zenrovio.Framework.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.Remoting
{
    /// <summary>
    /// Has only static members, so all state is per-process, and every event is raised with a null
    /// sender.
    /// </summary>
    public static class InspireCloudServer
    {
        #region Private Variable

        /// <summary>
        /// Backing value for IsLaunching; it is written only through the property setter, which
        /// raises IsLaunchingChanged.
        /// </summary>
        private static bool _isLaunching;
        /// <summary>
        /// Number of polling ticks seen while IsLaunching is true; when it reaches 2 the tick
        /// clears the flag, and it is reset to 0 on every clear.
        /// </summary>
        static int IsLaunchTimerTickCount;
        /// <summary>
        /// Its LocalWrapper methods are subscribed to the remote service's events, and its own
        /// events are forwarded to this class's private events by the handlers below.
        /// </summary>
        private static EventProxy _eventProxy;
        /// <summary>
        /// Cached remoting proxy; it stays null until the CloudService getter manages to register
        /// the client type.
        /// </summary>
        private static ICloudService cloudService;
        /// <summary>
        /// Running total of add minus remove calls across the seven counted cloud events; only the
        /// 0 to 1 and 1 to 0 transitions have side effects.
        /// </summary>
        private static int _numberOfCloudEventSubscribers = 0;
        /// <summary>
        /// PID of the tray process as of the last tick where it was also answering heartbeats, or
        /// -1 if none was. Starting at -1 means the first tick raises
        /// IsCloudServiceRunningChanged(true) only if the service is already reachable.
        /// </summary>
        private static int _lastKnownReachableCloudPID = -1;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the tick handler and
        /// every event it raises run off the caller's thread.
        /// </summary>
        private static System.Timers.Timer _cloudServicePollingTimer = new System.Timers.Timer();
        private const int CLOUD_SERVICE_POLLING_TIME_IN_MILLISECONDS = 5000;

        #endregion Private Variable

        #region Constructor

        /// <summary>
        /// Runs once before the class is first used; it configures the timer without starting it
        /// and creates the event proxy.
        /// </summary>
        static InspireCloudServer()
        {
            // completely inelegant because the timer ticks once while the login window is starting
            // and we auto-toggle IsLaunching far earlier than when the pid is actually known

            _cloudServicePollingTimer.Interval = CLOUD_SERVICE_POLLING_TIME_IN_MILLISECONDS;
            // Only attaches the handler; the timer starts when the subscriber count goes from 0 to
            // 1.
            _cloudServicePollingTimer.Elapsed += _cloudServicePollingTimer_Elapsed;

            // setup event proxy
            PrepareEventProxy();

            // init other vars
            IsLaunching = false;
            // The preceding IsLaunching assignment is a no-op because the field already defaults
            // to false, so no IsLaunchingChanged is raised during static construction.
            IsLaunchTimerTickCount = 0;
        }

        /// <summary>
        /// Creates the single EventProxy instance and routes each of its events to a local handler
        /// that re-raises it; called once from the static constructor.
        /// </summary>
        private static void PrepareEventProxy()
        {
            _eventProxy = new EventProxy();

            _eventProxy.CanLaunchLoginChanged += _eventProxy_CanLaunchLoginChanged;
            _eventProxy.LoginStatusChanged += _eventProxy_LoginStatusChanged;
            _eventProxy.LaunchRemoteProgrammingRequestRequested += _eventProxy_LaunchRemoteProgrammingRequestRequested;
            _eventProxy.LaunchLiveRemoteFittingRequested += _eventProxy_LaunchLiveRemoteFittingRequested;
            _eventProxy.SelectedRemoteProgrammingItemChanged += _eventProxy_SelectedRemoteProgrammingRequestChanged;
            _eventProxy.SelectedConnectedPatientChanged += _eventProxy_SelectedConnectedPatientChanged;
        }

        #endregion Constructor

        #region EventProxyHandlers

        /// <summary>
        /// Each handler in this region re-raises a proxy event through the matching private event
        /// with a null sender, and the ?. skips the call when nobody subscribed.
        /// </summary>
        private static void _eventProxy_CanLaunchLoginChanged()
        {
            _canLaunchLoginChanged?.Invoke(null, new EventArgs());
        }

        /// <summary>
        /// The args object from the proxy is passed through unchanged rather than copied.
        /// </summary>
        private static void _eventProxy_LoginStatusChanged(LoginStatusChangedEventArgs args)
        {
            _loginStatusChanged?.Invoke(null, args);
        }

        private static void _eventProxy_LaunchRemoteProgrammingRequestRequested(LaunchRemoteProgrammingRequestEventArgs args)
        {
            _launchRemoteProgrammingRequestRequested?.Invoke(null, args);
        }

        private static void _eventProxy_LaunchLiveRemoteFittingRequested(LaunchLiveRemoteFittingEventArgs args)
        {
            _launchLiveRemoteFittingRequested?.Invoke(null, args);
        }

        private static void _eventProxy_SelectedRemoteProgrammingRequestChanged()
        {
            _selectedRemoteProgrammingRequestChanged?.Invoke(null, new EventArgs());
        }

        private static void _eventProxy_SelectedConnectedPatientChanged()
        {
            _selectedConnectedPatientChanged?.Invoke(null, new EventArgs());
        }

        #endregion EventProxyHandlers

        #region Launch Loop

        /// <summary>
        /// True from the moment LaunchStandaloneCloudApp decides to start a process until a tick
        /// sees the process reachable, until a second tick while it is still true, or until the
        /// subscriber count goes from 0 to 1.
        /// </summary>
        public static bool IsLaunching
        {
            get => _isLaunching;
            private set
            {
                // The check means IsLaunchingChanged fires only on a real transition, so repeated
                // clears from several paths do not raise duplicate events.
                if (_isLaunching != value)
                {
                    _isLaunching = value;
                    OnIsLaunchingChanged();
                }
            }
        }

        /// <summary>
        /// Raised on whatever thread changed the flag: the launching caller, a subscribing caller,
        /// or the timer thread.
        /// </summary>
        public static event EventHandler IsLaunchingChanged;

        static void OnIsLaunchingChanged() => IsLaunchingChanged?.Invoke(null, new EventArgs());

        #endregion

        #region Standalone App Control

        /// <summary>
        /// Subscribes the proxy's wrapper methods to the remote service's events. Reading
        /// CloudService here may register the channel first. Any exception is swallowed, which can
        /// leave some events hooked and the rest not. When the service later becomes reachable,
        /// OnIsCloudServiceRunningChanged calls unhook and then hook, which repairs this.
        /// </summary>
        private static void HookStandAloneAppEvents()
        {
            try
            {
                CloudService.CanLaunchLoginChanged += _eventProxy.LocalWrapperForCanLaunchLoginChanged;
                CloudService.LoginStatusChanged += _eventProxy.LocalWrapperForLoginStatusChanged;
                CloudService.LaunchRemoteProgrammingRequestRequested += _eventProxy.LocalWrapperForLaunchRemoteProgrammingRequest;
                CloudService.LaunchLiveRemoteFittingRequested += _eventProxy.LocalWrapperForLaunchLiveRemoteFitting;

                CloudService.SelectedRemoteProgrammingItemChanged += _eventProxy.LocalWrapperForSelectedRemoteProgrammingItemChanged;
                CloudService.SelectedConnectedPatientChanged += _eventProxy.LocalWrapperForSelectedConnectedPatientChanged;
            }
            catch { }
        }

        /// <summary>
        /// Mirror of HookStandAloneAppEvents with failures swallowed. It runs before each re-hook
        /// so that the wrappers are not subscribed twice on the same service instance.
        /// </summary>
        private static void UnhookStandAloneAppEvents()
        {
            try
            {
                CloudService.CanLaunchLoginChanged -= _eventProxy.LocalWrapperForCanLaunchLoginChanged;
                CloudService.LoginStatusChanged -= _eventProxy.LocalWrapperForLoginStatusChanged;
                CloudService.LaunchRemoteProgrammingRequestRequested -= _eventProxy.LocalWrapperForLaunchRemoteProgrammingRequest;
                CloudService.LaunchLiveRemoteFittingRequested -= _eventProxy.LocalWrapperForLaunchLiveRemoteFitting;

                CloudService.SelectedRemoteProgrammingItemChanged -= _eventProxy.LocalWrapperForSelectedRemoteProgrammingItemChanged;
                CloudService.SelectedConnectedPatientChanged -= _eventProxy.LocalWrapperForSelectedConnectedPatientChanged;
            }
            catch { }
        }

        /// <summary>
        /// Three outcomes follow. If a launch is already in progress, it logs and returns. If the
        /// service answers heartbeats but is not logged in, it asks the running instance to show
        /// its login. Otherwise it marks the launch and starts the tray executable from this
        /// assembly's folder.
        /// </summary>
        public static void LaunchStandaloneCloudApp()
        {
            if (IsLaunching)
            {
                BasicLogManager.GetLogger("InspireCloudServer").Info("Aborting standalone app launch attempt because app is already launching");
                return;
            }
            // Both properties make remote calls and map failures to false. When the service is
            // running and already logged in, this test fails and execution continues to the
            // process start below.
            if (IsCloudServiceRunning && !IsCloudServiceLoggedIn)
            {
                BasicLogManager.GetLogger("InspireCloudServer").Info("Standalone app is already running, launching login screen");
                // The remote LaunchLogin call runs on a task so the caller is not blocked by the
                // IPC round-trip.
                Task.Factory.StartNew(() => CloudService.LaunchLogin());
                return;
            }
            
            // Set before the process is started, so any call made before a tick clears the flag
            // takes the early return above.
            IsLaunching = true;


            // CodeBase is a file URI; LocalPath turns it into a file system path, and
            // GetDirectoryName reduces it to the folder that holds this assembly.
            var path = new Uri(Assembly.GetExecutingAssembly().CodeBase);
            var inspireLocation = Path.GetDirectoryName(path.LocalPath);
            BasicLogManager.GetLogger("InspireCloudServer").Info($"Attempting to launch standalone app in {inspireLocation}");

            // If no folder can be derived, nothing is started, but IsLaunching stays true until
            // the polling timer clears it.
            if (!string.IsNullOrEmpty(inspireLocation))
            {
                var cloudExeLocation = Path.Combine(inspireLocation, "Zenrovio.Inspire.Cloud.SystemTray.exe");
                BasicLogManager.GetLogger("InspireCloudServer").Info($"Attempting to start process {cloudExeLocation}");

                // Process.Start throws if the executable cannot be started; the exception reaches
                // the caller while IsLaunching is already true.
                Process.Start(cloudExeLocation);
            }
        }

        /// <summary>
        /// Checks whether the tray application's named global mutex exists, without any remoting
        /// call. An UnauthorizedAccessException, which occurs when the mutex exists but cannot be
        /// opened by this user, is reported as false.
        /// </summary>
        public static bool IsStandaloneCloudAppRunning
        {
            get
            {
                try
                {
                    Mutex standaloneCloudAppMutex = null;
                    return Mutex.TryOpenExisting("Global\\483EC1FE-4BD1-4FFD-A4B8-65DDB3C0149B", out standaloneCloudAppMutex);
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
            }
        }

        #endregion Standalone App Control

        #region Specialized Proxies

        /// <summary>
        /// Builds the proxy on the first access that finds the cache empty. If a client type with
        /// the same object URL is already registered, no proxy is created and null is returned.
        /// Callers that wrap the access in try/catch then see a failure and report false, and the
        /// next access runs this block again.
        /// </summary>
        public static ICloudService CloudService
        {
            get
            {
                if (cloudService == null)
                {
                    // The channel name includes this process's ID, so that several client
                    // processes on one machine register distinct IPC port names.
                    var processId = Process.GetCurrentProcess().Id;
                    BasicLogManager.GetLogger("InspireCloudServer").Info($"Registering IPC channel using PID {processId}");

                    RemotingHelper.CreateAndRegisterIpcChannel($"CloudClientPort{processId}", SidTranslator.EveryoneGroupName, "CloudClientChannel");

                    // Guards against registering the same object URL a second time in this
                    // application domain.
                    if (RemotingConfiguration.GetRegisteredWellKnownClientTypes().All(x => x.ObjectUrl != @"ipc://InspireCloudServer/CloudService"))
                    {
                        RemotingConfiguration.RegisterWellKnownClientType(typeof(ICloudService), @"ipc://InspireCloudServer/CloudService");
                        cloudService = (ICloudService)RemotingHelper.GetObject(typeof(ICloudService));
                    }
                }

                return cloudService;
            }
        }

        /// <summary>
        /// Returns true as soon as the task is queued; a failure inside the remote OpenDashboard
        /// call happens on the task and does not change the result. Only a failure to start the
        /// task returns false.
        /// </summary>
        public static bool CloudServiceOpenDashboard()
        {
            try
            {
                Task.Factory.StartNew(() => CloudService.OpenDashboard());
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The cloud is logged in.
        /// </summary>
        public static bool IsCloudServiceLoggedIn
        {
            // Any failure, including a null proxy or an unreachable server, is reported as not
            // logged in.
            get
            {
                try { return CloudService.IsLoggedIn; } catch { return false; }
            }
        }

        /// <summary>
        /// The cloud is not logged in, and no patients are open.
        /// </summary>
        public static bool CanCloudServiceLaunchLogin
        {
            // Failures are reported as false, so an unreachable service never appears able to
            // launch its login.
            get
            {
                try { return CloudService.CanLaunchLogin; } catch { return false; }
            }
        }

        /// <summary>
        /// Quick check if standalone cloud app is listening and reachable.
        /// </summary>
        public static bool IsCloudServiceRunning
        {
            // Each read makes a remote Heartbeat call; a return means reachable and any exception
            // means not. The polling tick reads this on every interval while the tray process
            // exists.
            get
            {
                try
                {
                    CloudService.Heartbeat();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Private backing event; subscribers attach through the public event below, which also
        /// updates the subscriber count.
        /// </summary>
        private static event EventHandler<IsCloudServiceRunningChangedEventArgs> _isCloudServiceRunningChanged;

        /// <summary>
        /// Signalled when IsCloudServiceRunning changes
        /// </summary>
        public static event EventHandler<IsCloudServiceRunningChangedEventArgs> IsCloudServiceRunningChanged
        {
            // The count changes on every add and remove call, whether or not the handler was
            // really added or removed, so subscribers must pair each add with one remove to keep
            // the timer and hook state in step.
            add { NumberOfCloudEventSubscribers++; _isCloudServiceRunningChanged += value; }
            remove { NumberOfCloudEventSubscribers--; _isCloudServiceRunningChanged -= value; }
        }

        private static event EventHandler _canLaunchLoginChanged;

        /// <summary>
        /// Signalled when CanCloudServiceLaunchLogin changes
        /// </summary>
        public static event EventHandler CanLaunchLoginChanged
        {
            // Counted like IsCloudServiceRunningChanged. It is raised from the proxy's
            // CanLaunchLoginChanged callback, not by polling CanCloudServiceLaunchLogin.
            add { NumberOfCloudEventSubscribers++; _canLaunchLoginChanged += value; }
            remove { NumberOfCloudEventSubscribers--; _canLaunchLoginChanged -= value; }
        }

        private static event EventHandler _selectedRemoteProgrammingRequestChanged;

        /// <summary>
        /// Signalled when SelectedRemoteProgrammingItem changes
        /// </summary>
        public static event EventHandler SelectedRemoteProgrammingRequestChanged
        {
            // Counted the same way, and fed from the proxy's SelectedRemoteProgrammingItemChanged
            // event.
            add { NumberOfCloudEventSubscribers++; _selectedRemoteProgrammingRequestChanged += value; }
            remove { NumberOfCloudEventSubscribers--; _selectedRemoteProgrammingRequestChanged -= value; }
        }

        private static event EventHandler _selectedConnectedPatientChanged;

        /// <summary>
        /// Signalled when SelectedConnectedPatient changes
        /// </summary>
        public static event EventHandler SelectedConnectedPatientChanged
        {
            // Counted the same way; the proxy callback carries no data, so listeners read the new
            // selection from the service themselves.
            add { NumberOfCloudEventSubscribers++; _selectedConnectedPatientChanged += value; }
            remove { NumberOfCloudEventSubscribers--; _selectedConnectedPatientChanged -= value; }
        }

        private static event EventHandler<LoginStatusChangedEventArgs> _loginStatusChanged;

        public static event EventHandler<LoginStatusChangedEventArgs> LoginStatusChanged
        {
            // Counted the same way, and forwards the proxy's LoginStatusChangedEventArgs
            // unchanged.
            add { NumberOfCloudEventSubscribers++; _loginStatusChanged += value; }
            remove { NumberOfCloudEventSubscribers--; _loginStatusChanged -= value; }
        }

        private static event EventHandler<LaunchRemoteProgrammingRequestEventArgs> _launchRemoteProgrammingRequestRequested;

        public static event EventHandler<LaunchRemoteProgrammingRequestEventArgs> LaunchRemoteProgrammingRequestRequested
        {
            // Counted the same way; subscribing here alone is enough to start polling and hook the
            // remote events.
            add { NumberOfCloudEventSubscribers++; _launchRemoteProgrammingRequestRequested += value; }
            remove { NumberOfCloudEventSubscribers--; _launchRemoteProgrammingRequestRequested -= value; }
        }

        private static event EventHandler<LaunchLiveRemoteFittingEventArgs> _launchLiveRemoteFittingRequested;

        public static event EventHandler<LaunchLiveRemoteFittingEventArgs> LaunchLiveRemoteFittingRequested
        {
            // Counted the same way; the last of the seven counted events.
            add { NumberOfCloudEventSubscribers++; _launchLiveRemoteFittingRequested += value; }
            remove { NumberOfCloudEventSubscribers--; _launchLiveRemoteFittingRequested -= value; }
        }

        #endregion Specialized Proxies

        #region Polling Timer Code

        /// <summary>
        /// Drives the polling lifecycle. For example, the first subscriber to any counted event
        /// moves 0 to 1, which starts the timer, hooks the remote events and clears IsLaunching.
        /// Further subscribers only raise the number. When the last subscriber leaves, 1 to 0
        /// unhooks and stops the timer. Since add uses ++, each change is a read through this
        /// getter followed by a set of the old value plus one.
        /// </summary>
        private static int NumberOfCloudEventSubscribers
        {
            get
            {
                return _numberOfCloudEventSubscribers;
            }
            set
            {
                if (_numberOfCloudEventSubscribers == 0 && value == 1)
                {
                    // The first tick comes one interval, 5000 ms, after this start; nothing polls
                    // immediately.
                    _cloudServicePollingTimer.Start();
                    HookStandAloneAppEvents();

                    // otherwise repeatedly switching page would keep using laststate
                    IsLaunching = false;
                    IsLaunchTimerTickCount = 0;

                }
                else if (_numberOfCloudEventSubscribers == 1 && value == 0)
                {
                    // Unhooks before stopping; a tick already running on the thread pool can still
                    // finish after Stop.
                    UnhookStandAloneAppEvents();
                    _cloudServicePollingTimer.Stop();
                }

                // Stored only after the checks above, so they compare against the previous count.
                _numberOfCloudEventSubscribers = value;
            }
        }

        /// <summary>
        /// One polling step. If the tray process is found and a heartbeat succeeds, the process's
        /// PID is taken as current, and otherwise -1. Take the case where PID 4312 is reachable and
        /// the last known value was -1: the PIDs differ, so any launch flag is cleared,
        /// running-changed(true) is raised and 4312 is stored. A later tick that sees no process
        /// raises running-changed(false). A restart under a new PID raises running-changed(true)
        /// again, which also re-hooks the remote events.
        /// </summary>
        private static void _cloudServicePollingTimer_Elapsed(object sender, EventArgs e)
        {
            // first, we need to find the PID to determine if there's been a change
            var possiblySharedCloudProcesses = Process.GetProcessesByName("Zenrovio.Inspire.Cloud.SystemTray");

            // A value of -1 stands for both no process found and a process found that is not
            // answering.
            int currentCloudClientPID = -1;
            if (possiblySharedCloudProcesses.Length > 0)
            {
                // for now - I think cloud PID will be the last launched process, so take the first LL process to avoid false changes on the pid
                var pid = possiblySharedCloudProcesses.First().Id;
                // The heartbeat goes to the fixed IPC URL rather than to a particular process, so
                // the PID serves only to notice that the reachable instance changed.
                if (IsCloudServiceRunning)
                    currentCloudClientPID = pid;
            }

            if (currentCloudClientPID != _lastKnownReachableCloudPID)
            {
                // The launch flag is cleared only when the service has become reachable, not when
                // it disappears.
                if (IsLaunching == true && currentCloudClientPID != -1)
                {
                    // reset it now that we know for sure
                    IsLaunching = false;
                    IsLaunchTimerTickCount = 0;
                }

                // Raised on the timer thread; the args are true exactly when a reachable PID was
                // found on this tick.
                OnIsCloudServiceRunningChanged(null, new IsCloudServiceRunningChangedEventArgs(currentCloudClientPID != -1));
            }

            // Updated on every tick, so an unchanged PID raises nothing next time.
            _lastKnownReachableCloudPID = currentCloudClientPID;

            // begin completely unelegant code to prevent hung IsLaunching
            if (IsLaunching)
            {
                // Pre-increment, so the flag survives one tick and is cleared on the second. A
                // launch that never becomes reachable is therefore reset after roughly one to two
                // intervals, but only while the timer is running, which needs at least one counted
                // subscriber.
                if (++IsLaunchTimerTickCount == 2)
                {
                    IsLaunching = false;
                    IsLaunchTimerTickCount = 0;
                }

            }
        }

        /// <summary>
        /// When the service has become reachable and someone is subscribed, it unhooks and
        /// re-hooks, so the wrappers are attached to the new server instance without duplicates. It
        /// then notifies subscribers, and a change to not-running is only forwarded.
        /// </summary>
        private static void OnIsCloudServiceRunningChanged(object sender, IsCloudServiceRunningChangedEventArgs args)
        {
            if (args.IsCloudServiceRunning && NumberOfCloudEventSubscribers > 0)
            {
                UnhookStandAloneAppEvents();
                HookStandAloneAppEvents();
            }

            _isCloudServiceRunningChanged?.Invoke(sender, args);
        }

        #endregion Polling Timer Code

        #region Service Events

        /// <summary>
        /// The events from here on are not counted and do not affect polling. Their On methods
        /// raise them synchronously on the caller's thread with a null sender, and do nothing when
        /// there are no handlers.
        /// </summary>
        public static event EventHandler CloudDataPullAttemptedForCurrentSession;

        public static void OnCloudDataPullAttemptedForCurrentSession()
        {
            CloudDataPullAttemptedForCurrentSession?.Invoke(null, EventArgs.Empty);
        }

        public static event EventHandler<CustomMemoryLoadedIntoCurrentInstrumentEventArgs> CustomMemoryLoadedIntoCurrentInstrument;

        /// <summary>
        /// The args are built by the caller and forwarded unchanged.
        /// </summary>
        public static void OnCustomMemoryLoadedIntoCurrentInstrument(CustomMemoryLoadedIntoCurrentInstrumentEventArgs eventArgs)
        {
            CustomMemoryLoadedIntoCurrentInstrument?.Invoke(null, eventArgs);
        }

        public static event EventHandler CustomMemoryUnloadedFromCurrentInstrument;

        public static void OnCustomMemoryUnloadedFromCurrentInstrument()
        {
            CustomMemoryUnloadedFromCurrentInstrument?.Invoke(null, EventArgs.Empty);
        }

        public static event EventHandler<CurrentMemoryIndexChangedEventArgs> CurrentMemoryIndexChanged;

        /// <summary>
        /// Wraps the bare index in new event args on each call.
        /// </summary>
        public static void OnCurrentMemoryIndexChanged(int newMemoryIndex)
        {
            CurrentMemoryIndexChanged?.Invoke(null, new CurrentMemoryIndexChangedEventArgs(newMemoryIndex));
        }

        public static event EventHandler<MemoryEnvironmentChangedEventArgs> MemoryEnvironmentChanged;

        /// <summary>
        /// Carries both the previous and the new environment, so handlers can react to the change
        /// without tracking state of their own.
        /// </summary>
        public static void OnMemoryEnvironmentChanged(int memoryIndex, MemoryEnvironment oldEnvironment, MemoryEnvironment newEnvironment)
        {
            MemoryEnvironmentChanged?.Invoke(null, new MemoryEnvironmentChangedEventArgs(memoryIndex, oldEnvironment, newEnvironment));
        }

        public static event EventHandler<MuteRequestEventArgs> MuteChangeRequested;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="side"></param>
        /// <param name="enableMute"></param>
        public static void OnMuteChangeRequested(string side, bool enableMute)
        {
            // Side is passed through as an untyped string; no validation happens here.
            MuteChangeRequested?.Invoke(null, new MuteRequestEventArgs(side, enableMute));
        }

        public static event EventHandler<RemoteFittingVoiceIndicatorDownloadEventArgs> RemoteFittingVoiceIndicatorDownloadRequested;
        /// <summary>
        /// The byte array is handed to handlers as the same reference, so any change a handler
        /// makes is visible to the caller.
        /// </summary>
        public static void OnRemoteFittingVoiceIndicatorDownloadRequested(string side, int indexInMemoryBlock, byte[] voiceBytes)
        {
            RemoteFittingVoiceIndicatorDownloadRequested?.Invoke(null, new RemoteFittingVoiceIndicatorDownloadEventArgs(side, indexInMemoryBlock, voiceBytes));
        }

        public static event EventHandler<ToneWithFrequencyAndLevelEventArgs> GenerateContinuousToneRequested;

        public static void OnGenerateContinuousToneRequested(string side, int frequency, double acousticLevel)
        {
            // The other tone request methods below follow the same pattern, each packing its
            // parameters into its own args type.
            GenerateContinuousToneRequested?.Invoke(null, new ToneWithFrequencyAndLevelEventArgs(side, frequency, acousticLevel));
        }

        public static event EventHandler<GenerateIndividualToneEventArgs> GenerateIndividualToneRequested;

        public static void OnGenerateIndividualToneRequested(string side, int frequency, double acousticLevel, double duration)
        {
            GenerateIndividualToneRequested?.Invoke(null, new GenerateIndividualToneEventArgs(side, frequency, acousticLevel, duration));
        }


        public static event EventHandler<GenerateIndividualToneWithResponseEventArgs> GenerateIndividualToneWithResponseRequested;

        /// <summary>
        /// Same as OnGenerateIndividualToneRequested but without a duration, and it raises the
        /// with-response event.
        /// </summary>
        public static void OnGenerateIndivudualToneWithResponseRequested(string side, int frequency, double acousticLevel)
        {
            GenerateIndividualToneWithResponseRequested?.Invoke(null, new GenerateIndividualToneWithResponseEventArgs(side, frequency, acousticLevel));
        }

        public static event EventHandler<GenerateToneSequenceEventArgs> GenerateToneSequenceRequested;

        public static void OnGenerateToneSequenceRequested(string side, int frequency, double acousticLevel, double toneDuration, double silenceDuration, int repeatCount)
        {
            // Durations and repeat count are forwarded without range checks.
            GenerateToneSequenceRequested?.Invoke(null, new GenerateToneSequenceEventArgs(side, frequency, acousticLevel, toneDuration, silenceDuration, repeatCount));
        }

        public static event EventHandler<ToneGenerationEventArgs> StopToneRequested;

        public static void OnStopToneRequested(string side)
        {
            // Carries only the side; the completion is reported separately through
            // OnStopToneGenerationComplete.
            StopToneRequested?.Invoke(null, new ToneGenerationEventArgs(side));
        }

        public static event EventHandler<RemoteFeedbackCancellerEventArgs> InitializeFeedbackCanceller;

        public static void OnInitializeFeedbackCanceller(string side)
        {
            InitializeFeedbackCanceller?.Invoke(null, new RemoteFeedbackCancellerEventArgs(side));
        }

        public static event EventHandler<RemoteFeedbackCancellerEventArgs> ResetFeedbackCanceller;

        public static void OnResetFeedbackCanceller(string side)
        {
            ResetFeedbackCanceller?.Invoke(null, new RemoteFeedbackCancellerEventArgs(side));
        }

        public static event EventHandler<RemoteFeedbackCancellerCompleteEventArgs> FeedbackCancellerCompleted;

        /// <summary>
        /// Splits the combined result into its left and right parts. The result must not be null,
        /// because its properties are read before the handler check.
        /// </summary>
        public static void OnFeedbackCancellerCompleted(Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller.CombinedFeedbackCancellationResultEntity result)
        {
            FeedbackCancellerCompleted?.Invoke(null, new RemoteFeedbackCancellerCompleteEventArgs(result.LeftFeedbackCancellationResult, result.RightFeedbackCancellationResult));
        }

        public static event EventHandler<EventArgs> FeedbackCancellerPostProcessingCompleted;

        public static void OnFeedbackCancellerPostProcessingCompleted()
        {
            FeedbackCancellerPostProcessingCompleted?.Invoke(null, new EventArgs());
        }

        public static event EventHandler RealTimeRemoteSessionNewChangesetNumberProcessedByMobile;

        /// <summary>
        /// This notifies that the most recent changeset we have sent to the mobile has been processed by the mobile.
        /// The listener can evaluate the new changeset number by using the currentChangesetNumberProcessedByMobile
        /// property in the cloud service.
        /// </summary>
        public static void OnRealTimeRemoteSessionNewChangesetNumberProcessedByMobile()
        {
            // The event carries no data; as the summary says, listeners query the service for the
            // number.
            RealTimeRemoteSessionNewChangesetNumberProcessedByMobile?.Invoke(null, new EventArgs());
        }

        public static event EventHandler RealTimeRemoteSessionAidConnectionStatusChanged;

        public static void OnRealTimeRemoteSessionAidConnectionStatusChanged()
        {
            RealTimeRemoteSessionAidConnectionStatusChanged?.Invoke(null, new EventArgs());
        }

        public static event EventHandler RealTimeRemoteSessionNewChangesetNumberProcessedByInspire;

        /// <summary>
        /// This notifies that the most recent changeset we have received from the mobile has been processed by Inspire.
        /// The listener can evaluate the new changeset number by using the currentChangesetNumberProcessedByInspire
        /// property in the cloud service.
        /// </summary>
        public static void OnRealTimeRemoteSessionNewChangesetNumberProcessedByInspire()
        {
            RealTimeRemoteSessionNewChangesetNumberProcessedByInspire?.Invoke(null, new EventArgs());
        }

        public static event EventHandler RealTimeRemoteSessionActionQueueErrorStateChanged;

        public static void OnRealTimeRemoteSessionActionQueueErrorStateChanged()
        {
            RealTimeRemoteSessionActionQueueErrorStateChanged?.Invoke(null, new EventArgs());
        }

        public static event EventHandler<RealTimeRemoteSessionSerializationsReadyEventArgs> RealTimeRemoteSessionSerializationsReady;

        /// <summary>
        /// This provides updated serial numbers for each of the RIC aids.
        /// </summary>
        /// <param name="eventArgs"></param>
        public static void OnRealTimeRemoteSessionSerializationsReady(RealTimeRemoteSessionSerializationsReadyEventArgs eventArgs)
        {
            // The args are forwarded as supplied by the caller, which chooses what goes in each
            // serial number slot.
            RealTimeRemoteSessionSerializationsReady?.Invoke(null, eventArgs);
        }

        public static event EventHandler<VoiceIndicatorBlockChecksumReadyEventArgs> VoiceIndicatorBlockChecksumReady;

        /// <summary>
        /// This provides updated crc checksums for voice indicator blocks
        /// </summary>
        /// <param name="eventArgs"></param>
        public static void OnVoiceIndicatorBlockChecksumReady(VoiceIndicatorBlockChecksumReadyEventArgs eventArgs)
        {
            // Forwards nullable per-side checksums unchanged.
            VoiceIndicatorBlockChecksumReady?.Invoke(null, eventArgs);
        }


        public static event EventHandler<ToneWithFrequencyAndLevelEventArgs> ToneGenerationComplete;

        /// <summary>
        /// This provides notifies that the first tone attempted for frequnecy and level has compeleted. It includes the error code
        /// Strong enough for OutputClippedInRemoteFitting to estimate the monaural limit, if possible.
        /// </summary>
        /// <param name="eventArgs"></param>
        public static void OnToneGenerationComplete(ToneWithFrequencyAndLevelEventArgs eventArgs)
        {
            // The args instance comes from the caller and is the same type used for the continuous
            // tone request.
            ToneGenerationComplete?.Invoke(null, eventArgs);
        }

        public static event EventHandler<ToneGenerationEventArgs> StopToneGenerationComplete;

        public static void OnStopToneGenerationComplete(ToneGenerationEventArgs eventArgs)
        {
            StopToneGenerationComplete?.Invoke(null, eventArgs);
        }


        public static event EventHandler RealTimeRemoteSessionDisconnected;

        /// <summary>
        /// This event is fired when the connection to any of the RIC aids is broken.
        /// </summary>
        public static void OnRealTimeRemoteSessionDisconnected()
        {
            // Carries no data; handlers must query elsewhere for which connection dropped.
            RealTimeRemoteSessionDisconnected?.Invoke(null, new EventArgs());
        }

        public static event EventHandler RealTimeRemoteSessionError;

        /// <summary>
        /// This event is fired if an error occurs in the RealTme Remote Session.
        /// </summary>
        public static void OnRealTimeRemoteSessionError()
        {
            RealTimeRemoteSessionError?.Invoke(null, new EventArgs());
        }


        public static event EventHandler<RealTimeRemoteSessionCallCloseRequestedEventArgs> RealTimeRemoteSessionCallCloseRequested;

        /// <summary>
        /// The flag passes through to handlers, which can tell an exit from fitting apart from a
        /// plain call close.
        /// </summary>
        public static void OnRealTimeRemoteSessionCallCloseRequested(bool isExitingFitting)
        {
            RealTimeRemoteSessionCallCloseRequested?.Invoke(null, new RealTimeRemoteSessionCallCloseRequestedEventArgs(isExitingFitting));
        }

        public static event EventHandler<RealTimeRemoteSessionOtherUsersCountChangedEventArgs> RealTimeRemoteSessionOtherUsersCountChanged;
        public static void OnRealTimeRemoteSessionOtherUsersCountChanged(RealTimeRemoteSessionOtherUsersCountChangedEventArgs eventArgs)
        {
            // Unlike most methods here, the caller supplies ready-made args.
            RealTimeRemoteSessionOtherUsersCountChanged?.Invoke(null, eventArgs);
        }

        public static event EventHandler RealTimeFittingStarted;
        public static void OnRealTimeFittingStarted()
        {
            RealTimeFittingStarted?.Invoke(null, new EventArgs());
        }

        // These events are for any handlers to respond to attempts to change custom memory or exit fittingand have the
        // chance to abort the action.
        public static event EventHandler<AttemptingToChangeCustomMemoryEventArgs> AttemptingToChangeCustomMemory;
        /// <summary>
        /// Veto pattern. Every handler receives the same args object in subscription order and may
        /// set AllowedToChangeMemory, so the last handler to write wins. The caller reads the
        /// returned object. For example, moving from memory 1 to 3 with one handler that sets false
        /// returns false, and with no handlers it returns the default, true.
        /// </summary>
        public static AttemptingToChangeCustomMemoryEventArgs OnAttemptingToChangeCustomMemory(int oldCustomMemory, int newCustomMemory)
        {
            var eventData = new AttemptingToChangeCustomMemoryEventArgs(oldCustomMemory, newCustomMemory);
            AttemptingToChangeCustomMemory?.Invoke(null, eventData);
            return eventData;
        }

        public static event EventHandler<AttemptingToExitFittingEventArgs> AttemptingToExitFitting;
        /// <summary>
        /// Same pattern as OnAttemptingToChangeCustomMemory; AbortExitFitting starts false, and the
        /// caller reads the returned object after all handlers have run.
        /// </summary>
        public static AttemptingToExitFittingEventArgs OnAttemptingToExitFitting()
        {
            var eventData = new AttemptingToExitFittingEventArgs();
            AttemptingToExitFitting?.Invoke(null, eventData);
            return eventData;
        }

        public static event EventHandler RealTimeRemoteSessionActionQueueRunningStateChanged;
        public static void OnRealTimeRemoteSessionActionQueueRunningStateChanged()
        {
            RealTimeRemoteSessionActionQueueRunningStateChanged?.Invoke(null, new EventArgs());
        }

        /// <summary>
        /// The ?. covers only a null proxy; remote failures are swallowed, so callers get no
        /// indication that the state was not applied. Reading CloudService here can register the
        /// IPC channel as a side effect.
        /// </summary>
        public static void SetDataTrackingState(bool state)
        {
            try
            {
                CloudService?.SetDataTrackingState(state);
            }
            catch
            {
                // ignored
            }
        }
        #endregion
    }

    /// <summary>
    /// Immutable carrier for the new count of other session users, set once in the constructor.
    /// </summary>
    public class RealTimeRemoteSessionOtherUsersCountChangedEventArgs : EventArgs
    {
        public RealTimeRemoteSessionOtherUsersCountChangedEventArgs(int newOtherUsersCount)
        {
            NewOtherUsersCount = newOtherUsersCount;
        }

        public int NewOtherUsersCount { get; }
    }

    /// <summary>
    /// Mutable args for the custom memory veto; the old and new indexes are read-only and only the
    /// allow flag is meant to change.
    /// </summary>
    public class AttemptingToChangeCustomMemoryEventArgs : EventArgs
    {
        public AttemptingToChangeCustomMemoryEventArgs(int oldCustomMemory, int newCustomMemory)
        {
            OldCustomMemory = oldCustomMemory;
            NewCustomMemory = newCustomMemory;

            // default to allowing the change
            AllowedToChangeMemory = true;
        }
        // Parameter to indicate if we will go ahead and attempt the change. Listeners can set to switch.
        // Each handler will have the parameter passed to it so set the end result to determine final proceed/cancel choice.
        public bool AllowedToChangeMemory { get; set; }

        public int OldCustomMemory { get; }
        public int NewCustomMemory { get; }
    }


    /// <summary>
    /// No constructor sets the field, so it starts at the bool default, false, meaning the exit
    /// goes ahead unless a handler sets it.
    /// </summary>
    public class AttemptingToExitFittingEventArgs : EventArgs
    {
        /// <summary>
        /// A public field rather than a property; handlers set it directly, and
        /// OnAttemptingToExitFitting returns the same instance.
        /// </summary>
        public bool AbortExitFitting;
    }


    public class RealTimeRemoteSessionCallCloseRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so it is fixed at construction.
        /// </summary>
        public readonly bool IsExitingFitting;

        public RealTimeRemoteSessionCallCloseRequestedEventArgs(bool exitingFitting)
        {
            IsExitingFitting = exitingFitting;
        }

    }

    /// <summary>
    /// Built by the polling tick with true when a reachable PID was found and false otherwise.
    /// </summary>
    public class IsCloudServiceRunningChangedEventArgs : EventArgs
    {
        public IsCloudServiceRunningChangedEventArgs(bool isCloudServiceRunning)
        {
            IsCloudServiceRunning = isCloudServiceRunning;
        }

        public bool IsCloudServiceRunning { get; private set; }
    }

    /// <summary>
    /// Holds both the index that was current before the load and the new index.
    /// </summary>
    public class CustomMemoryLoadedIntoCurrentInstrumentEventArgs : EventArgs
    {
        public CustomMemoryLoadedIntoCurrentInstrumentEventArgs(int oldIndex, int newIndex)
        {
            OldMemoryIndex = oldIndex;
            NewMemoryIndex = newIndex;
        }

        public int OldMemoryIndex { get; private set; }

        public int NewMemoryIndex { get; private set; }
    }


    /// <summary>
    /// Data to identify changed device data, so that diagnostics updates can be provided.
    /// Intended for objects which have sleeping caches i.e. controllinkactions
    /// </summary>
    public class RealTimeRemoteSessionSerializationsReadyEventArgs : EventArgs
    {
        /// <summary>
        /// Stores two serial number strings exactly as passed; null values are not checked.
        /// </summary>
        public RealTimeRemoteSessionSerializationsReadyEventArgs(string aidOneSerialNumber, string aidTwoSerialNumber)
        {
            AidOneSerialNumber = aidOneSerialNumber;
            AidTwoSerialNumber = aidTwoSerialNumber;
        }

        public string AidOneSerialNumber { get; }

        public string AidTwoSerialNumber { get; }
    }


    public class VoiceIndicatorBlockChecksumReadyEventArgs : EventArgs
    {
        /// <summary>
        /// Each side is nullable, so one side can be reported without the other.
        /// </summary>
        public VoiceIndicatorBlockChecksumReadyEventArgs(int? leftAidChecksum, int? rightAidChecksum)
        {
            LeftAidChecksum = leftAidChecksum;
            RightAidChecksum = rightAidChecksum;
        }

        public int? LeftAidChecksum { get; }

        public int? RightAidChecksum { get; }
    }

    /// <summary>
    /// Only the new index is carried; handlers that need the previous index must track it
    /// themselves.
    /// </summary>
    public class CurrentMemoryIndexChangedEventArgs : EventArgs
    {
        public CurrentMemoryIndexChangedEventArgs(int memoryIndex)
        {
            NewMemoryIndex = memoryIndex;
        }

        public int NewMemoryIndex { get; }
    }

    /// <summary>
    /// Groups the memory slot index with its old and new environments.
    /// </summary>
    public class MemoryEnvironmentChangedEventArgs : EventArgs
    {
        public MemoryEnvironmentChangedEventArgs(int memoryIndex, MemoryEnvironment oldMemoryEnvironment, MemoryEnvironment newMemoryEnvironment)
        {
            MemoryIndex = memoryIndex;
            OldMemoryEnvironment = oldMemoryEnvironment;
            NewMemoryEnvironment = newMemoryEnvironment;
        }

        public int MemoryIndex { get; }
        public MemoryEnvironment OldMemoryEnvironment { get; }
        public MemoryEnvironment NewMemoryEnvironment { get; }
    }

    /// <summary>
    /// Side is kept as the string passed to OnMuteChangeRequested, and EnableMute is true to mute
    /// and false to unmute.
    /// </summary>
    public class MuteRequestEventArgs : EventArgs
    {
        public MuteRequestEventArgs(string side, bool enableMute)
        {
            Side = side;
            EnableMute = enableMute;
        }

        public string Side { get; }
        public bool EnableMute { get; }
    }
}
