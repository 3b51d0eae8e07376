using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// SharcCommWorkFlow.SharcDiscoveryStateContext
    /// </summary>
    public class SharcDiscoveryStateContext
    {
        /// <summary>
        /// Gets or sets the targeted addrs.
        /// </summary>
        /// <value>The targeted addrs.</value>
        public GenericPair<string> TargetedAddrs { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is targeted.
        /// </summary>
        /// <value><c>true</c> if this instance is targeted; otherwise, <c>false</c>.</value>
        public bool IsTargeted
        {
            // Targeting is on whenever a pair was set, including after Start keeps a pair that has
            // at least one usable address.
            get { return TargetedAddrs != null; }
        }

        /// <summary>
        /// Gets the targeted addrs found.
        /// </summary>
        /// <value>The targeted addrs found.</value>
        public GenericPair<string> TargetedAddrsFound { get; private set; }

        /// <summary>
        /// Gets the wireless discovery method.
        /// </summary>
        /// <value>The wireless discovery method.</value>
        public WirelessDiscoveryMethod WirelessDiscoveryMethod { get; private set; }

        /// <summary>
        /// Gets the agent.
        /// </summary>
        /// <value>The agent.</value>
        public FittingCommunicationAgent Agent
        {
            get { return _agent; }
        }

        /// <summary>
        /// Guards _wirelessAidDiscoveryInfos, which is filled from task callbacks and read when
        /// building update snapshots.
        /// </summary>
        private readonly object _wirelessAidDiscoveryInfosLock = new object();
        private Dictionary<string, WirelessAidDiscoveryInfo> _wirelessAidDiscoveryInfos = new Dictionary<string, WirelessAidDiscoveryInfo>();
        internal CommunicationsMgr CommMgr { get; private set; }

        /// <summary>
        /// Gets the communication agent adapter.
        /// </summary>
        /// <value>The communication agent adapter.</value>
        internal ICommunicationAgentAdapter AgentAdapter { get; private set; }

        private readonly FittingCommunicationAgent _agent;
        private readonly IBeginInvoke _beginInvoke;
        private Action<List<WirelessAidDiscoveryInfo>> _onUpdateHandler;
        private Action<WirelessDiscoveryMethod, bool, bool, string, string> _onCompleteHandler;
        /// <summary>
        /// Guards TargetedAddrs and TargetedAddrsFound, which Start writes and the shutdown
        /// continuation reads from another thread.
        /// </summary>
        internal object _targetedAddrsLock = new object();

        private readonly Dictionary<Type, IDiscoveryState> _states;
        private IDiscoveryState _currentState;
        private object _startLock = new object();
        private readonly object _currentStateLock = new object();
        /// <summary>
        /// Created lazily by whichever comes first, WaitForFinished (unsignalled) or completion
        /// (signalled), always under _waitForCompleteLock.
        /// </summary>
        private ManualResetEvent _DiscoveryResetComplete;
        private object _waitForCompleteLock = new object();

        /// <summary>
        /// Frequency band values that switch on super profile handling in Start.
        /// </summary>
        private const byte SUPER_PROFILE_A = 18;
        private const byte SUPER_PROFILE_B = 19;

        /// <summary>
        /// Initializes a new instance of the <see cref="SharcDiscoveryStateContext"/> class.
        /// </summary>
        /// <param name="discoveryMethod">The discovery method.</param>
        /// <param name="agentAdapter">The agent adapter.</param>
        /// <param name="agent">The agent.</param>
        /// <param name="commMgr">The comm MGR.</param>
        /// <param name="beginInvoke">The begin invoke.</param>
        /// <param name="onUpdateHandler">The on update handler.</param>
        /// <param name="onCompleteHandler">The on complete handler.</param>
        public SharcDiscoveryStateContext(WirelessDiscoveryMethod discoveryMethod, ICommunicationAgentAdapter agentAdapter, FittingCommunicationAgent agent, CommunicationsMgr commMgr, IBeginInvoke beginInvoke, Action<List<WirelessAidDiscoveryInfo>> onUpdateHandler, Action<WirelessDiscoveryMethod, bool, bool, string, string> onCompleteHandler)
        {
            WirelessDiscoveryMethod = discoveryMethod;
            AgentAdapter = agentAdapter;
            _agent = agent;
            CommMgr = commMgr;
            _beginInvoke = beginInvoke;
            _onUpdateHandler = onUpdateHandler;
            _onCompleteHandler = onCompleteHandler;

            _states = new Dictionary<Type, IDiscoveryState>();
            // Only these two states are registered, so GetStateFromType throws
            // KeyNotFoundException for any other type.
            _states.Add(typeof(SharcCollectDiscoveryResultsState), new SharcCollectDiscoveryResultsState(this));
            _states.Add(typeof(SharcPauseBetweenCollectionsState), new SharcPauseBetweenCollectionsState(this));

            IsStarted = false;
            IsCompleted = false;
            IsAborted = false;
            IsShuttingDown = false;
        }

        /// <summary>
        /// Gets the state from type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>IDiscoveryState.</returns>
        public IDiscoveryState GetStateFromType(Type type)
        {
            return _states[type];
        }

        /// <summary>
        /// Starts the specified targeted instrument addresses.
        /// </summary>
        /// <param name="targetedInstrumentAddresses">The targeted instrument addresses.</param>
        /// <param name="isDiscoveryPassive">if set to <c>true</c> [is discovery passive].</param>
        /// <param name="isOnGetStarted">if set to <c>true</c> [is on get started].</param>
        public void Start(GenericPair<string> targetedInstrumentAddresses, bool isDiscoveryPassive, bool isOnGetStarted)
        {
            lock (_startLock)
            {
                // One run per instance, since IsStarted is never reset here; a second call only
                // logs and returns.
                if (IsStarted)
                {
                    Log("SharcDiscoveryStateContext.Start() FAILED - Already started.");
                    return;
                }
                IsStarted = true;

                // Passive discovery keeps results from earlier runs; active discovery starts from
                // an empty list.
                if (!isDiscoveryPassive)
                {
                    lock (_wirelessAidDiscoveryInfosLock)
                    {
                        _wirelessAidDiscoveryInfos.Clear();
                    }
                }

                if (targetedInstrumentAddresses != null)
                {
                    // A side counts as usable only when its address is neither null, empty nor
                    // "0".
                    var truthPair = targetedInstrumentAddresses.GetTrueSide((string str, Side side) =>
                    {
                        return str != "0" && !string.IsNullOrEmpty(str);
                    });
                    // This nulls the pair when no side is usable, which turns targeting off through
                    // IsTargeted.
                    if (truthPair == Side.None)
                    {
                        targetedInstrumentAddresses = null;
                    }
                }

                lock (_targetedAddrsLock)
                {
                    TargetedAddrs = targetedInstrumentAddresses;
                    // "0" on both sides means no target found yet, matching the placeholder rule
                    // above.
                    TargetedAddrsFound = new GenericPair<string>("0", "0");
                }

                Log("SharcDiscoveryStateContext.Start() " +
                    "Passive:" + isDiscoveryPassive + " GetStarted:" + isOnGetStarted + " " +
                    "Method:" + WirelessDiscoveryMethod + " Targeted:" + IsTargeted);
                // AnnounceSurvey is the default for any method not listed in the switch.
                var wdm = DiscoveryMode.CallForAllAidsPeriodic;
                switch (WirelessDiscoveryMethod)
                {
                    case WirelessDiscoveryMethod.SelfAnnouncePeriodic:
                        wdm = DiscoveryMode.ListenForSelfAnnouncePeriodic;
                        break;
                    case WirelessDiscoveryMethod.AnnounceOnlyHighDuty:
                        // Disable age out
                        try
                        {
                            AgentAdapter.EnableDiscoveryAgeOut(false);
                        }
                        catch (Exception ex)
                        {
                            var aa = BasicLogManager.GetLogger(GetType());
                            aa.Debug("ProgrammerException for EnableDiscoveryAgeOut is being handled by SharcDiscoveryStateMachine", ex);
                        }
                        wdm = DiscoveryMode.CallForAllAidsPeriodic;
                        break;
                    case WirelessDiscoveryMethod.AnnounceAutoOffHighDuty:
                        wdm = DiscoveryMode.CallForAllAids;
                        break;
                }

                // Programmer failures here are logged and do not stop start-up, so discovery still
                // runs in the mode already set.
                try
                {
                    AgentAdapter.SetWirelessDiscoveryMode(wdm);
                }
                catch (Exception ex)
                {
                    var aa = BasicLogManager.GetLogger(GetType());
                    aa.Debug("ProgrammerException for SetWirelessDiscoveryMode is being handled by SharcDiscoveryStateMachine", ex);
                }

                try
                {
                    var fb = AgentAdapter.GetFrequencyBand();
                    IsUsingSuperProfile = fb == SUPER_PROFILE_A || fb == SUPER_PROFILE_B;
                    if (IsUsingSuperProfile)
                    {
                        // discover super profile devices regardless of targeting
                        AgentAdapter.CollectDiscoveryResults(TimeSpan.FromMilliseconds(0), true, null);
                    }
                }
                catch (Exception ex)
                {
                    var aa = BasicLogManager.GetLogger(GetType());
                    aa.Debug("ProgrammerException for handling SuperProfile.  This may get corrected on next discovery attempt.", ex);
                }

                // Targeted, super profile or AnnounceOnlyHighDuty runs get 4 loop passes, all
                // others 1; the states count this down.
                ActiveDiscoveryLoopCtr = WirelessDiscoveryMethod == WirelessDiscoveryMethod.AnnounceOnlyHighDuty || IsTargeted || IsUsingSuperProfile ? 4 : 1;

                // must be this state to start
                var initialState = _states[typeof(SharcCollectDiscoveryResultsState)];
                // This returns at once because the state runs on a task, so Start does not block
                // on discovery.
                ManageStateTransition(initialState);
            }
        }

        /// <summary>
        /// Manages the state transition.
        /// </summary>
        /// <param name="nextState">The next state.</param>
        private void ManageStateTransition(IDiscoveryState nextState)
        {
            lock (_currentStateLock)
            {
                _currentState = nextState;
            }
            // Each state's Enter runs on its own task, and the continuation chains the next state
            // recursively.
            var task = new Task<IDiscoveryState>(nextState.Enter);
            task.ContinueWith((Task<IDiscoveryState> completedTask) =>
            {
                // A state that returns null or an abort, even mid-state, ends the run and drops
                // into the shutdown path below.
                if (!IsAborted)
                {
                    var nextState2 = completedTask.Result;
                    if (nextState2 != null)
                    {
                        ManageStateTransition(nextState2);
                        return;
                    }
                }

                // we are shutting down
                IsShuttingDown = true;

                try
                {
                    // Always put the programmer back to AnnounceSurvey at the end; errors are
                    // ignored so completion still gets signalled.
                    AgentAdapter.SetWirelessDiscoveryMode(DiscoveryMode.CallForAllAidsPeriodic);
                }
                catch
                {
                }

                string addrRight = null;
                string addrLeft = null;

                Log("Sharc discovery state machine ends. Aborted:" + IsAborted + " Targeted:" + IsTargeted);
                if (IsTargeted)
                {
                    lock (_targetedAddrsLock)
                    {
                        addrRight = TargetedAddrsFound.GetValue(Side.Right);
                        addrLeft = TargetedAddrsFound.GetValue(Side.Left);
                    }
                }

                lock (_currentStateLock)
                {
                    _currentState = null;
                }

                // Values are captured now so the marshalled handler sees this run's result even if
                // flags change before it runs.
                var isAborted = IsAborted;
                var isTargeted = IsTargeted;

                BeginInvoke(() =>
                {
                    _onCompleteHandler(WirelessDiscoveryMethod, isAborted, isTargeted, addrRight, addrLeft);
                });

                // The completion flag and event are set under the lock WaitForFinished checks, so
                // a waiter cannot miss the signal.
                lock (_waitForCompleteLock)
                {
                    IsCompleted = true;
                    if (_DiscoveryResetComplete == null)
                    {
                        _DiscoveryResetComplete = new ManualResetEvent(true);
                    }
                    _DiscoveryResetComplete.Set();
                }
            });
            Log("Sharc discovery state machine: ManageStateTransition: " + nextState);
            task.Start();
        }

        internal void WaitForFinished()
        {
            lock (_waitForCompleteLock)
            {
                if (IsCompleted)
                {
                    return;
                }
                // If completion has not yet run, an unsignalled event is made here, and the
                // completion path sets this same instance.
                if (_DiscoveryResetComplete == null)
                {
                    _DiscoveryResetComplete = new ManualResetEvent(false);
                }
            }
            // Waits outside the lock so completion can take it; this blocks for good if the run
            // was never started.
            _DiscoveryResetComplete?.WaitOne();
        }

        /// <summary>
        /// Adds the or update wireless aid discovery infos.
        /// </summary>
        /// <param name="wadiList">The wadi list.</param>
        public void AddOrUpdateWirelessAidDiscoveryInfos(List<WirelessAidDiscoveryInfo> wadiList)
        {
            lock (_wirelessAidDiscoveryInfosLock)
            {
                // Periodic self-announce replaces the list each cycle; other methods collect
                // results over time.
                if (WirelessDiscoveryMethod == WirelessDiscoveryMethod.SelfAnnouncePeriodic)
                {
                    _wirelessAidDiscoveryInfos.Clear();
                }

                // Keyed by serial number, so a repeated device replaces its entry instead of
                // adding a duplicate.
                foreach (var wadi in wadiList)
                {
                    var sn = wadi.SerialNumber;
                    if (_wirelessAidDiscoveryInfos.ContainsKey(sn))
                    {
                        _wirelessAidDiscoveryInfos[sn] = wadi;
                    }
                    else
                    {
                        _wirelessAidDiscoveryInfos.Add(sn, wadi);
                    }
                }
            }

            FireUpdateEvent();
        }

        /// <summary>
        /// Fires the update event.
        /// </summary>
        public void FireUpdateEvent()
        {
            if (_onUpdateHandler != null)
            {
                lock (_wirelessAidDiscoveryInfosLock)
                {
                    // A copy is passed so the handler can enumerate it while discovery keeps
                    // changing the dictionary.
                    var wadiList = _wirelessAidDiscoveryInfos.Values.ToList();
                    BeginInvoke(() =>
                    {
                        _onUpdateHandler(wadiList);
                    });
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is started.
        /// </summary>
        /// <value><c>true</c> if this instance is started; otherwise, <c>false</c>.</value>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is aborted.
        /// </summary>
        /// <value><c>true</c> if this instance is aborted; otherwise, <c>false</c>.</value>
        public bool IsAborted { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is completed.
        /// </summary>
        /// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
        public bool IsCompleted { get; private set; }
        public bool IsShuttingDown { get; private set; }
        public bool IsUsingSuperProfile { get; private set; }

        /// <summary>
        /// /Determines whether this instance is executing.
        /// </summary>
        /// <returns>Is executing.</returns>
        public bool IsExecuting()
        {
            return IsStarted && !IsCompleted && !IsAborted;
        }

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public void Shutdown()
        {
            // Flags are set before aborting the state so the continuation sees IsAborted and ends
            // instead of chaining.
            IsAborted = true;
            IsShuttingDown = true;
            if (_currentState != null)
            {
                _currentState.Abort();
            }

            Log("SharcDiscoveryStateContext.Shutdown() called");
        }

        /// <summary>
        /// Gets or sets the active discovery loop ctr.
        /// </summary>
        /// <value>The active discovery loop ctr.</value>
        public int ActiveDiscoveryLoopCtr { get; set; }

        /// <summary>
        /// Begins the invoke.
        /// </summary>
        /// <param name="action">The action.</param>
        public void BeginInvoke(Action action)
        {
            // Runs the action through _beginInvoke when it requires marshalling, otherwise on the
            // calling thread at once.
            if (_beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
        
        /// <summary>
        /// Logs the specified string.
        /// </summary>
        /// <param name="str">The string.</param>
        public void Log(string str)
        {
        }
    }
}
