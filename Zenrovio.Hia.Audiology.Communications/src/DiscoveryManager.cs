/*
 * Runs wireless hearing-aid discovery as a state machine of nested state objects, one per
 * discovery method, which ChangeState swaps under _stateLock. A public start or end call picks a
 * state from the configured method. That state's StartState begins asynchronous agent calls for
 * age-out, discovery mode and result collection, and each completion callback goes to the state
 * that was current when its call began. Results arrive through the agent's event, lose their null
 * nodes, pass to the running state and are then re-raised to subscribers. One batch is skipped
 * after leaving the idle state for any method other than a single call.
 */
#region -- Using --

using System;
using System.Collections.Generic;
using System.Globalization;

#endregion

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Provides mechanisms for collecting data from any wireless-enabled hearing aids that exist on the wireless network and can be 'heard' by this program.
    /// </summary>
    /// <remarks>
    /// <para>Uses own state machine architecture.</para>
    /// </remarks>
    public sealed class DiscoveryManager : IDisposable
    {
        /// <summary>
        /// Last mode requested from the agent. The states' completion hooks read it to decide
        /// whether to begin collecting results, so it must already hold the new value when the
        /// begin call's callback runs.
        /// </summary>
        DiscoveryMode _discoveryMode;
        /// <summary>
        /// Chosen by the host and read under _stateLock; it selects both the start path and the end
        /// path, and EndWirelessDiscovery resets it to Off.
        /// </summary>
        WirelessDiscoveryMethod _discoveryMethod;
        /// <summary>
        /// Set only when the outgoing state is IdleState. For example, Idle to AutoDiscoveryState
        /// sets it true, so the first results batch is dropped, while Idle to
        /// OneCallForAllAidsState sets it false, so that call's batch is reported. Leaving
        /// StartupState leaves it as it was, which is false on a new manager.
        /// </summary>
        Boolean _ignoreFirstDiscoveryCollection;

        #region -- LogEntry Helper Methods --

        /// <summary>
        /// Constant prefix put in front of every message this class logs, so its entries can be
        /// told apart from those of the nested states.
        /// </summary>
        string getPreamble()
        {
            const string preamble = "DiscoveryManager:";

            return preamble;
        }

        /// <summary>
        /// Each helper checks whether its level is enabled before concatenating, so no string is
        /// built when that level is off.
        /// </summary>
        void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }

        #endregion

        #region -- Public Events --

        /// <summary>
        /// Event to notify listeners when discovered aid(s) occurred during the DiscoveryState.
        /// </summary>
        public event EventHandler<WirelessAidsDiscoveredEventArgs> WirelessAidsDiscovered;

        /// <summary>
        /// Event to notify subscribers when a discovery method is started.
        /// </summary>
        public event EventHandler WirelessAidsDiscoveryStarted;

        /// <summary>
        /// Event to notify subscribers when a discovery method is stopped.
        /// </summary>
        public event EventHandler WirelessAidsDiscoveryStopped;

        /// <summary>
        /// Event to notify subscribers when a manual solicited discovery is complete.
        /// </summary>
        public event EventHandler ManualSolicitedDiscoveryComplete;

        #endregion

        #region -- Public Properties --

        /// <summary>
        /// Gets/sets the wireless discovery method for the hearing instrument interface.
        /// </summary>
        /// <remarks>
        /// Allows the host software to toggle between accessing the wireless network to discover aids and paying attention to unsolicited announcements from aids.  The mode of discovery that is defined will determine how long it takes for this program to be aware of the existance of an aid.
        /// </remarks>
        public WirelessDiscoveryMethod DiscoveryMethod
        {
            // Read under the same lock the setter and the start and end methods use, so a reader
            // never sees a value that is in the middle of a transition.
            get { lock (_stateLock) { return _discoveryMethod; } }
            set
            {
                lock (_stateLock)
                {
                    // The method may only change while no state is running; for example, setting
                    // it during AutoDiscovery throws, and callers must call EndWirelessDiscovery
                    // first.
                    if (State.IsRunning)
                        throw new ApplicationException("The discovery method can not be changed while running!");
                    LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "DiscoveryMethod set to {0}", value.ToString()));
                    _discoveryMethod = value;
                }
            }
        }

        /// <summary>
        /// Determines whether the DiscoveryManager is actively discovering aids.
        /// </summary>
        public bool IsRunning
        {
            // Taken under _stateLock, so the answer reflects a completed state change rather than
            // one half applied.
            get { lock (_stateLock) { return State.IsRunning; } }
        }
        #endregion

        #region -- Internal Properties --

        /// <summary>
        /// Unlike DiscoveryMethod, the getter takes no lock, because the state completion hooks
        /// read it from agent callbacks.
        /// </summary>
        internal DiscoveryMode DiscoveryMode
        {
            get
            { return _discoveryMode; }

            set
            {
                LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "DiscoveryMode set to {0}", value.ToString()));
                // The callback is bound to the state current now; if the state changes before the
                // agent answers, the old state handles the reply.
                // The field is set before the begin call, because the callback reads this property.
                _discoveryMode = value;
                // Requires State to be a non-null DiscoveryState; the agent later calls
                // SetWirelessDiscoveryModeCallback, which runs that state's
                // HandleDiscoveryModeChangeComplete.
                CommunicationAgent.BeginSetWirelessDiscoveryMode(((DiscoveryState)State).SetWirelessDiscoveryModeCallback, null, value);
            }
        }

        /// <summary>
        /// Cached age-out flag, true on a new manager. Each set also starts an asynchronous agent
        /// call whose completion reaches the current state's HandleEnableDiscoveryAgeOutComplete.
        /// </summary>
        internal bool EnableDiscoveryAgeOut
        {
            get
            { return _enableAgeOut; }

            set
            {
                LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "EnableDiscoveryAgeOut set to {0}", value.ToString()));
                // Stored before the begin call because SelfAnnouncePeriodicState's completion hook
                // reads this property to decide whether to switch to listening.
                _enableAgeOut = value;
                CommunicationAgent.BeginEnableDiscoveryAgeOut(((DiscoveryState)State).EnableDiscoveryAgeOutCallback, null, false, value);
            }
        } bool _enableAgeOut = true;

        #endregion

        #region --Public Methods --

        /// <summary>
        /// Starts the DiscoveryManager based on the set discovery method.
        /// </summary>
        public void StartWirelessDiscovery()
        {
            LogDebugEntry("Entering DiscoveryManager.StartWirelessDiscovery().");
            // The finally block makes the exit log line appear even when a start is rejected with
            // an exception.
            try
            {
                // The lock is held across the whole transition; because monitor locks are
                // reentrant, the nested lock in ChangeState on the same thread does not block.
                lock (_stateLock)
                {
                    // Maps each method to its start routine, and every routine refuses to start
                    // while a state is running. Off, or any value not listed, throws
                    // ArgumentException.
                    switch (_discoveryMethod)
                    {
                        case WirelessDiscoveryMethod.CallForAllAids:
                            OneCallForAllAids();
                            break;
                        case WirelessDiscoveryMethod.AutoDiscovery:
                            StartAutoDisocovery();
                            break;
                        case WirelessDiscoveryMethod.ManualDiscovery:
                            StartManualDiscovery();
                            break;
                        case WirelessDiscoveryMethod.SelfAnnouncePeriodic:
                            StartSelfAnnouncePeriodic();
                            break;
                        default:
                            throw new ArgumentException("Invalid Wireless Discovery Method to Start Discovery");
                    }
                }
            }
            finally
            {
                LogDebugEntry("Exiting DiscoveryManager.StartWirelessDiscovery().");
            }
        }

        /// <summary>
        /// Ends the DiscoveryManager.
        /// </summary>
        public void EndWirelessDiscovery()
        {
            LogDebugEntry("Entering DiscoveryManager.EndWirelessDiscovery().");
            try
            {
                lock (_stateLock)
                {
                    // Each end routine checks that the current state matches the method, so a
                    // mismatch throws before any transition happens.
                    switch (_discoveryMethod)
                    {
                        case WirelessDiscoveryMethod.AutoDiscovery:
                            EndAutoDiscovery();
                            break;
                        case WirelessDiscoveryMethod.ManualDiscovery:
                            EndManualDiscovery();
                            break;
                        case WirelessDiscoveryMethod.SelfAnnouncePeriodic:
                            EndSelfAnnouncePeriodic();
                            break;
                        default:
                            // CallForAllAids, Off and any other value go straight to Idle with no
                            // type check, so a single call can be cut short here before its
                            // results arrive.
                            ChangeState(new IdleState(this));
                            break;
                    }
                    // Reached only when the transition succeeded; if an end routine throws, the
                    // method keeps its value.
                    _discoveryMethod = WirelessDiscoveryMethod.Off;
                }
            }
            finally
            {
                LogDebugEntry("Exiting DiscoveryManager.EndWirelessDiscovery().");
            }
        }
        #endregion

        #region --Private Methods--

        /// <summary>
        /// Any running state blocks a new start, whichever method began it; StartupState and
        /// IdleState never run, so starting from them is allowed.
        /// </summary>
        void StartAutoDisocovery()
        {
            if (State.IsRunning)
                throw new AudiologyException(
                    "The discovery manager must not be asked to start new discovery until it is finished or stopped from finishing the previous discovery state.");

            ChangeState(new AutoDiscoveryState(this));
        }

        /// <summary>
        /// Requires the current state to be AutoDiscoveryState, even if that state has already
        /// stopped running.
        /// </summary>
        void EndAutoDiscovery()
        {
            if (!(State is AutoDiscoveryState))
                throw new AudiologyException(
                    "The discovery manager must not be asked to stop a discovery task via an end method different than the start method that started it.");

            ChangeState(new IdleState(this));
        }

        void StartManualDiscovery()
        {
            if (State.IsRunning)
                throw new AudiologyException(
                    "The discovery manager must not be asked to start new discovery until it is finished or stopped from finishing the previous discovery state.");

            ChangeState(new ManualDiscoveryState(this));
        }

        void EndManualDiscovery()
        {
            if (!(State is ManualDiscoveryState))
                throw new AudiologyException(
                    "The discovery manager must not be asked to stop a discovery task via an end method different than the start method that started it.");

            ChangeState(new IdleState(this));
        }

        void StartSelfAnnouncePeriodic()
        {
            if (State.IsRunning)
                throw new AudiologyException(
                    "The discovery manager must not be asked to start new discovery until it is finished or stopped from finishing the previous discovery state.");

            ChangeState(new SelfAnnouncePeriodicState(this));
        }

        void EndSelfAnnouncePeriodic()
        {
            if (!(State is SelfAnnouncePeriodicState))
                throw new AudiologyException(
                    "The discovery manager must not be asked to stop a discovery task via an end method different than the start method that started it.");

            ChangeState(new IdleState(this));
        }

        /// <summary>
        /// The single-call state returns itself to Idle once its results arrive, so no matching end
        /// routine exists for it.
        /// </summary>
        void OneCallForAllAids()
        {
            if (State.IsRunning)
                throw new AudiologyException(
                    "The discovery manager must not be asked to start new discovery until it is finished or stopped from finishing the previous discovery state.");

            ChangeState(new OneCallForAllAidsState(this));
        }

        #endregion

        #region -- Internal Members --

        /// <summary>
        /// Current state. It is null only before the constructor assigns StartupState and after
        /// Dispose, and the discovery handler checks for null for that reason.
        /// </summary>
        internal IDiscoveryState State { get; set; }

        /// <summary>
        /// Agent that discovery calls go through; Dispose sets it to null, and that null marks the
        /// manager as disposed.
        /// </summary>
        internal CommunicationAgent CommunicationAgent { get; private set; }

        /// <summary>
        /// Always ends the old state before starting the new one. StartState and EndState of the
        /// states may call back into the manager's properties while the lock is held.
        /// </summary>
        internal void ChangeState(IDiscoveryState state)
        {
            LogDebugEntry("Entering DiscoveryManager.ChangeState().");
            try
            {
                // Rejected before the lock is taken, so a null state leaves the current state
                // untouched.
                if (state == null)
                {
                    throw new ArgumentNullException("state");
                }

                lock (_stateLock)
                {
                    // The old state ends while it is still State, so any begin call it makes, such
                    // as ManualDiscoveryState's age-out reset, sends its callback to the old
                    // state.
                    State.EndState();
                    if (State is IdleState)
                    {
                        // Example: from Idle, a switch to ManualDiscoveryState gives true and a
                        // switch to OneCallForAllAidsState gives false.
                        _ignoreFirstDiscoveryCollection = !(state is OneCallForAllAidsState);
                    }
                    // The new state is assigned before it starts, so the begin calls in its
                    // StartState send their callbacks to the new state.
                    State = state;
                    State.StartState();
                }
            }
            finally
            {
                LogDebugEntry("Exiting DiscoveryManager.ChangeState().");
            }
        }

        /// <summary>
        /// Raised synchronously on the calling thread; when a state start triggers it, handlers run
        /// while _stateLock is held.
        /// </summary>
        internal void OnWirelessDiscoveryStarted()
        {
            LogDebugEntry("Firing the WirelessAidsDiscoveryStarted event.");
            if (WirelessAidsDiscoveryStarted != null)
            {
                WirelessAidsDiscoveryStarted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised from the base EndState only when the ending state was running, so leaving Idle or
        /// Startup raises nothing.
        /// </summary>
        internal void OnWirelessDiscoveryStopped()
        {
            LogDebugEntry("Firing the OnWirelessDiscoveryStopped event.");
            if (WirelessAidsDiscoveryStopped != null)
            {
                WirelessAidsDiscoveryStopped(this, new EventArgs());
            }
        }

        /// <summary>
        /// Null arguments are rejected before subscribers are checked, so the exception is thrown
        /// even when nobody is subscribed.
        /// </summary>
        internal void OnWirelessAidsDiscovered(WirelessAidsDiscoveredEventArgs args)
        {
            LogDebugEntry("Firing the OnWirelessAidsDiscovered event.");
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            if (WirelessAidsDiscovered != null)
            {
                WirelessAidsDiscovered(this, args);
            }
        }

        /// <summary>
        /// Raised once per ManualDiscoveryState, when its solicited-batch count reaches the limit.
        /// </summary>
        internal void OnManualSolicitedDiscoveryComplete()
        {
            LogDebugEntry("Firing the OnManualSolicitedDiscoveryComplete event.");
            if (ManualSolicitedDiscoveryComplete != null)
            {
                ManualSolicitedDiscoveryComplete(this, new EventArgs());
            }
        }
        #endregion

        #region -- Private Members --

        /// <summary>
        /// Handles the agent's discovery event. It filters the nodes, lets the running state react,
        /// and then re-raises the event unless the skip flag is set.
        /// </summary>
        void HandleWirelessAidsDiscoveredStatusChanged(object sender, WirelessAidsDiscoveredEventArgs e)
        {
            LogDebugEntry("Entering DiscoveryManager.HandleWirelessAidsDiscoveredStatusChanged().");
            try
            {
                // This takes _stateLock, so the state cannot change between the running check
                // and the dispatch.
                lock (_stateLock)
                {
                    // The nodes are copied and the nulls dropped; for example, nodes [a, null, b]
                    // give arguments with two nodes and the same Error.
                    List<WirelessAidDiscoveryInfo> nodesToReport = new List<WirelessAidDiscoveryInfo>(e.Nodes);

                    WirelessAidsDiscoveredEventArgs filteredArgs = new WirelessAidsDiscoveredEventArgs(
                        nodesToReport.FindAll(node => node != null).ToArray(), e.Error);

                    // When there is no state, or the state is not running, the batch is dropped
                    // unseen; this covers a new manager, Idle, and any time after Dispose.
                    if (State != null && State.IsRunning)
                    {
                        (State as DiscoveryState).HandleWirelessAidsDiscoveredStatusChanged(sender, filteredArgs);

                        LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "{0} valid nodes discovered.", filteredArgs.Nodes.Length));
                        // Clearing the flag here means only one batch is ever skipped per
                        // transition out of Idle.
                        if (_ignoreFirstDiscoveryCollection)
                        {
                            // Ignore the first discovery results, this is probably from an old sweep 
                            _ignoreFirstDiscoveryCollection = false;
                        }
                        else
                        {
                            // For a single call, the state's handler has already moved to Idle, so
                            // subscribers get WirelessAidsDiscoveryStopped before this batch.
                            OnWirelessAidsDiscovered(filteredArgs);
                        }
                    }
                }
            }
            finally
            {
                LogDebugEntry("Exiting DiscoveryManager.HandleWirelessAidsDiscoveredStatusChanged().");
            }
        }

        #endregion

        #region -- DiscoveryState Class --

        /// <summary>
        /// Base for every state. It tracks IsRunning, holds the pending collection handle, turns
        /// agent completion callbacks into virtual hooks, and raises the stop event on ending.
        /// </summary>
        internal abstract class DiscoveryState : IDiscoveryState
        {
            bool _isRunning;

            /// <summary>
            /// The agent held when the state was made, so pending callbacks can still end their calls.
            /// </summary>
            protected readonly CommunicationAgent _communicationAgent;

            /// <summary>
            /// Logger shared by all state types, with its own prefix, kept apart from the manager's
            /// logger.
            /// </summary>
            static readonly log4net.ILog m_log =
                log4net.LogManager.GetLogger(typeof(DiscoveryState));

            /// <summary>
            /// Runs after the agent confirms a discovery-mode change; subclasses read
            /// DiscoveryManager.DiscoveryMode to decide what to begin next.
            /// </summary>
            protected abstract void HandleDiscoveryModeChangeComplete();

            #region -- LogEntry Helper Methods --

            string getPreamble()
            {
                const string preamble = "DiscoveryState:";

                return preamble;
            }

            protected void LogInfoEntry(string message)
            {
                if (m_log.IsInfoEnabled)
                {
                    m_log.Info(getPreamble() + message);
                }
            }

            protected void LogInfoEntry(string message, Exception e)
            {
                if (m_log.IsInfoEnabled)
                {
                    m_log.Info(getPreamble() + message, e);
                }
            }

            protected void LogDebugEntry(string message)
            {
                if (m_log.IsDebugEnabled)
                {
                    m_log.Debug(getPreamble() + message);
                }
            }

            protected void LogDebugEntry(string message, Exception e)
            {
                if (m_log.IsDebugEnabled)
                {
                    m_log.Debug(getPreamble() + message, e);
                }
            }

            protected void LogErrorEntry(string message)
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error(getPreamble() + message);
                }
            }

            protected void LogErrorEntry(string message, Exception e)
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error(getPreamble() + message, e);
                }
            }

            #endregion

            #region -- Construction --

            /// <summary>
            /// A state never runs when it is built; it starts only through ChangeState or the
            /// manager constructor.
            /// </summary>
            public DiscoveryState(DiscoveryManager discoveryManager)
            {
                if (discoveryManager == null)
                {
                    throw new ArgumentNullException("discoveryManager");
                }

                DiscoveryManager = discoveryManager;
                // Read once here, so callbacks that arrive after Dispose clears the manager's
                // agent still have an agent to end their calls with.
                _communicationAgent = discoveryManager.CommunicationAgent;
                
                IsRunning = false;
                AsyncResult = null;
            }

            #endregion

            #region -- Public Properties --

            public bool IsRunning
            {
                get { return _isRunning; }

                protected set { _isRunning = value; }
            }

            /// <summary>
            /// Handle of the pending result collection; it stays null until a mode-change callback
            /// begins collecting.
            /// </summary>
            public IAsyncResult AsyncResult { get; set; }

            public DiscoveryManager DiscoveryManager { get; private set; }
            #endregion

            #region -- Public Methods  --

            /// <summary>
            /// Default start only marks the state as running; the discovery states call it after or
            /// before their own agent calls, as each requires.
            /// </summary>
            public virtual void StartState()
            {
                IsRunning = true;
            }

            /// <summary>
            /// The stop event is tied to the running flag, so ending a state twice raises it at
            /// most once.
            /// </summary>
            public virtual void EndState()
            {
                if (IsRunning)
                {
                    DiscoveryManager.OnWirelessDiscoveryStopped();
                }

                IsRunning = false;
            }

            /// <summary>
            /// Completes the mode call on the captured agent before running the hook, so the hook
            /// sees a finished change.
            /// </summary>
            internal void SetWirelessDiscoveryModeCallback(IAsyncResult iar)
            {
                _communicationAgent.EndSetWirelessDiscoveryMode(iar);
                HandleDiscoveryModeChangeComplete();
            }

            /// <summary>
            /// Completes the age-out call on the captured agent, then lets the subclass choose its
            /// next step.
            /// </summary>
            internal void EnableDiscoveryAgeOutCallback(IAsyncResult iar)
            {
                _communicationAgent.EndEnableDiscoveryAgeOut(iar);
                HandleEnableDiscoveryAgeOutComplete();
            }

            /// <summary>
            /// Default ignores batches; only ManualDiscoveryState and OneCallForAllAidsState react
            /// to them.
            /// </summary>
            internal virtual void HandleWirelessAidsDiscoveredStatusChanged(object sender, WirelessAidsDiscoveredEventArgs e)
            {
            }
            #endregion

            #region -- Protected/Virtual Methods --

            /// <summary>
            /// Default does nothing; only ManualDiscoveryState and SelfAnnouncePeriodicState
            /// continue their start sequence from here.
            /// </summary>
            protected virtual void HandleEnableDiscoveryAgeOutComplete()
            {
            }

            #endregion


        }

        /// <summary>
        /// Initial state set by the manager constructor; it makes no agent calls and never runs.
        /// </summary>
        internal class StartupState : DiscoveryState
        {
            #region -- Constructors --

            public StartupState(DiscoveryManager discoveryManager)
                : base(discoveryManager)
            {
            }

            #endregion

            #region -- Public Methods --

            /// <summary>
            /// Does not call the base, so IsRunning stays false and the manager's running checks
            /// let any start method proceed.
            /// </summary>
            public override void StartState()
            {
                IsRunning = false;
            }

            /// <summary>
            /// The manager's handler skips states that are not running, so it never dispatches
            /// here.
            /// </summary>
            internal override void HandleWirelessAidsDiscoveredStatusChanged(object sender, WirelessAidsDiscoveredEventArgs e)
            {
                LogErrorEntry(
                    "Entering StartupState.HandleWirelessAidsDiscoveredStatusChanged which is not valid; exception to be thrown!");
                throw new InvalidOperationException(
                    "This should NEVER be called when the DiscoveryManager is in an Startup state.");
            }

            #endregion

            #region -- Protected Methods --

            protected override void HandleDiscoveryModeChangeComplete()
            {
                IsRunning = false;
            }

            #endregion
        }

        /// <summary>
        /// Resting state between discoveries; it turns the agent's discovery mode off and never
        /// runs.
        /// </summary>
        internal class IdleState : DiscoveryState
        {
            #region -- Constructors --

            public IdleState(DiscoveryManager discoveryManager)
                : base(discoveryManager)
            {
            }

            #endregion

            #region -- Public Methods --

            /// <summary>
            /// Skips the base start, so IsRunning stays false; the mode change to Off sends its
            /// callback to this state.
            /// </summary>
            public override void StartState()
            {
                LogDebugEntry("Entering IdleState.StartState().");

                //Make sure we are set to idle
                DiscoveryManager.DiscoveryMode = DiscoveryMode.Off;

                LogDebugEntry("Exiting IdleState.StartState().");
            }

            /// <summary>
            /// Not reached through the manager's handler, because this state never runs.
            /// </summary>
            internal override void HandleWirelessAidsDiscoveredStatusChanged(object sender, WirelessAidsDiscoveredEventArgs e)
            {
                LogErrorEntry(
                    "Entering IdleState.HandleWirelessAidsDiscoveredStatusChanged which is not valid; exception to be thrown!");
                throw new InvalidOperationException(
                    "This should NEVER be called when the DiscoveryManager is in an Idle state.");
            }

            #endregion

            #region -- Protected Methods --

            /// <summary>
            /// Confirmation of the Off mode only reasserts that this state is not running; no
            /// collection begins.
            /// </summary>
            protected override void HandleDiscoveryModeChangeComplete()
            {
                IsRunning = false;
            }

            #endregion

        }

        /// <summary>
        /// Continuous periodic calling for all aids until EndWirelessDiscovery ends it.
        /// </summary>
        internal class AutoDiscoveryState : DiscoveryState
        {
            #region -- Constructors --

            public AutoDiscoveryState(DiscoveryManager discoveryManager)
                : base(discoveryManager)
            {
            }
            #endregion

            #region -- Public Methods --

            /// <summary>
            /// Sequence: the start event fires, the state is marked running, and the mode is set;
            /// the agent's confirmation then reaches HandleDiscoveryModeChangeComplete, which
            /// begins collecting.
            /// </summary>
            public override void StartState()
            {
                LogDebugEntry("Entering AutoDiscoveryState.StartState().");
                DiscoveryManager.OnWirelessDiscoveryStarted();

                base.StartState();

                DiscoveryManager.DiscoveryMode = DiscoveryMode.CallForAllAidsPeriodic;

                LogDebugEntry("Exiting AutoDiscoveryState.StartState().");
            }

            public override void EndState()
            {
                LogDebugEntry("Entering AutoDiscoveryState.EndState().");

                // If the state ends before the mode callback has begun a collection, there is
                // nothing to end and this step is skipped.
                if (AsyncResult != null)
                {
                    DiscoveryManager.CommunicationAgent.EndCollectDiscoveryResults(AsyncResult);
                    AsyncResult = null;
                }

                base.EndState();

                LogDebugEntry("Exiting AutoDiscoveryState.EndState().");
            }
            #endregion

            #region -- Protected Methods --

            /// <summary>
            /// Begins collecting only for the periodic call-for-all mode; any other confirmed mode
            /// starts nothing.
            /// </summary>
            protected override void HandleDiscoveryModeChangeComplete()
            {
                switch (DiscoveryManager.DiscoveryMode)
                {
                    case DiscoveryMode.CallForAllAidsPeriodic:
                        // Collection uses a one-second span, and the handle is kept so EndState
                        // can finish it.
                        AsyncResult = DiscoveryManager.CommunicationAgent.BeginCollectDiscoveryResults(new TimeSpan(0, 0, 1), true);
                        break;
                }
            }

            #endregion

        }

        /// <summary>
        /// Disables age-out, calls periodically for all aids, counts the solicited batches, and
        /// after enough of them switches the agent to listening for self-announcements.
        /// </summary>
        internal class ManualDiscoveryState : DiscoveryState
        {
            #region -- Private Members --

            /// <summary>
            /// Example: batches 1 to 3 raise the count from 0 to 3, and batch 4 fires the
            /// completion event and changes the mode, moving the count to 4; later batches change
            /// nothing.
            /// </summary>
            private const int MAX_SOLICITED_DISCOVERY_COUNT = 3;
            int _solicitedDiscoveryCount;
            /// <summary>
            /// Chooses the branch of the age-out completion hook: true during start leads on to
            /// setting the mode, and false during end leads to finishing the collection.
            /// </summary>
            bool _ageOutEnabled = true;

            #endregion

            #region -- Constructors --

            public ManualDiscoveryState(DiscoveryManager discoveryManager)
                : base(discoveryManager)
            {
            }
            #endregion

            #region -- IDiscoveryState Properties/Methods --

            /// <summary>
            /// Chain: the age-out call is begun with false, its callback sees the flag true and
            /// sets CallForAllAidsPeriodic, and that confirmation begins collecting.
            /// </summary>
            public override void StartState()
            {
                LogDebugEntry("Entering ManualDiscoveryState.StartState().");

                DiscoveryManager.OnWirelessDiscoveryStarted();

                base.StartState();

                _ageOutEnabled = true;
                DiscoveryManager.EnableDiscoveryAgeOut = false;

                LogDebugEntry("Exiting ManualDiscoveryState.StartState().");
            }

            /// <summary>
            /// Ending turns age-out back on. Because ChangeState has not yet replaced State, the
            /// callback returns to this state.
            /// </summary>
            public override void EndState()
            {
                LogDebugEntry("Entering ManualDiscoveryState.EndState().");

                _ageOutEnabled = false;
                // The completion hook now sees the flag false and ends any pending collection,
                // asynchronously after this state has stopped.
                DiscoveryManager.EnableDiscoveryAgeOut = true;

                base.EndState();

                LogDebugEntry("Exiting ManualDiscoveryState.EndState().");
            }
            #endregion

            #region -- DiscoveryState Methods --

            /// <summary>
            /// Each batch dispatched while running advances the count, as traced at
            /// MAX_SOLICITED_DISCOVERY_COUNT.
            /// </summary>
            internal override void HandleWirelessAidsDiscoveredStatusChanged(object sender, WirelessAidsDiscoveredEventArgs e)
            {
                LogDebugEntry("Entering ManualDiscoveryState.HandleWirelessAidsDiscoveredStatusChanged().");

                base.HandleWirelessAidsDiscoveredStatusChanged(sender, e);

                if (_solicitedDiscoveryCount == MAX_SOLICITED_DISCOVERY_COUNT)
                {
                    DiscoveryManager.OnManualSolicitedDiscoveryComplete();
                    _solicitedDiscoveryCount++;

                    // This state's mode hook handles only CallForAllAidsPeriodic, so confirming
                    // this mode begins no new collection here.
                    DiscoveryManager.DiscoveryMode = DiscoveryMode.ListenForSelfAnnouncePeriodic;
                }
                else if (_solicitedDiscoveryCount < MAX_SOLICITED_DISCOVERY_COUNT)
                {
                    _solicitedDiscoveryCount++;
                }

                LogDebugEntry("Exiting ManualDiscoveryState.HandleWirelessAidsDiscoveredStatusChanged().");
            }
            #endregion

            #region -- Protected Methods --

            /// <summary>
            /// Begins a one-second collection once the periodic call-for-all mode is confirmed.
            /// </summary>
            protected override void HandleDiscoveryModeChangeComplete()
            {
                switch (DiscoveryManager.DiscoveryMode)
                {
                    case DiscoveryMode.CallForAllAidsPeriodic:
                        AsyncResult = DiscoveryManager.CommunicationAgent.BeginCollectDiscoveryResults(new TimeSpan(0, 0, 1), true);
                        break;
                }
            }

            /// <summary>
            /// Runs after both the start and the end age-out calls; the flag tells them apart.
            /// </summary>
            protected override void HandleEnableDiscoveryAgeOutComplete()
            {
                if (_ageOutEnabled)
                {
                    DiscoveryManager.DiscoveryMode = DiscoveryMode.CallForAllAidsPeriodic;
                }
                else
                {
                    if (AsyncResult != null)
                    {
                        _communicationAgent.EndCollectDiscoveryResults(AsyncResult);
                        AsyncResult = null;
                    }
                }
            }

            #endregion

        }

        /// <summary>
        /// Disables age-out and then listens for aids announcing themselves, collecting results
        /// until EndWirelessDiscovery ends it.
        /// </summary>
        internal class SelfAnnouncePeriodicState : DiscoveryState
        {
            #region -- Constructors --

            public SelfAnnouncePeriodicState(DiscoveryManager discoveryManager)
                : base(discoveryManager)
            {
            }
            #endregion

            #region -- Public Methods --

            /// <summary>
            /// Chain: the age-out call is begun with false, its hook sees the manager flag false
            /// and sets ListenForSelfAnnouncePeriodic, and that confirmation begins collecting.
            /// </summary>
            public override void StartState()
            {
                LogDebugEntry("Entering SelfAnnouncePeriodicState.StartState().");

                DiscoveryManager.OnWirelessDiscoveryStarted();

                base.StartState();

                DiscoveryManager.EnableDiscoveryAgeOut = false;

                LogDebugEntry("Exiting SelfAnnouncePeriodicState.StartState().");
            }

            public override void EndState()
            {
                LogDebugEntry("Entering SelfAnnouncePeriodicState.EndState().");

                if (AsyncResult != null)
                {
                    DiscoveryManager.CommunicationAgent.EndCollectDiscoveryResults(AsyncResult);
                    AsyncResult = null;
                }

                // Calls the agent directly, not through the manager property, so no completion
                // hook runs and the manager's cached flag keeps its value.
                DiscoveryManager.CommunicationAgent.EnableDiscoveryAgeOut(true);

                base.EndState();

                LogDebugEntry("Exiting SelfAnnouncePeriodicState.EndState().");
            }
            #endregion

            #region -- Protected Methods --

            protected override void HandleDiscoveryModeChangeComplete()
            {
                switch (DiscoveryManager.DiscoveryMode)
                {
                    case DiscoveryMode.ListenForSelfAnnouncePeriodic:
                        AsyncResult = DiscoveryManager.CommunicationAgent.BeginCollectDiscoveryResults(new TimeSpan(0, 0, 1), true);
                        break;
                }
            }

            /// <summary>
            /// Reads the cached flag set just before the begin call; listening starts only after
            /// age-out has been turned off.
            /// </summary>
            protected override void HandleEnableDiscoveryAgeOutComplete()
            {
                if (!DiscoveryManager.EnableDiscoveryAgeOut)
                {
                    DiscoveryManager.DiscoveryMode = DiscoveryMode.ListenForSelfAnnouncePeriodic;
                }
            }

            #endregion

        }

        /// <summary>
        /// Single call for all aids. It reports the first batch and then returns itself to Idle.
        /// </summary>
        internal class OneCallForAllAidsState : DiscoveryState
        {
            #region -- Constructors --

            public OneCallForAllAidsState(DiscoveryManager discoveryManager)
                : base(discoveryManager)
            {
            }

            #endregion

            #region -- Public Methods --

            /// <summary>
            /// The mode is requested before IsRunning is set; the confirmation begins a one-second
            /// collection.
            /// </summary>
            public override void StartState()
            {
                LogDebugEntry("Entering OneCallForAllAidsState.StartState().");

                DiscoveryManager.OnWirelessDiscoveryStarted();

                DiscoveryManager.DiscoveryMode = DiscoveryMode.CallForAllAids;

                base.StartState();

                LogDebugEntry("Exiting OneCallForAllAidsState.StartState().");
            }

            /// <summary>
            /// Reached when the batch handler moves to Idle, or when EndWirelessDiscovery or
            /// Dispose switches to Idle.
            /// </summary>
            public override void EndState()
            {
                LogDebugEntry("Entering OneCallForAllAidsState.EndState().");

                DiscoveryManager.CommunicationAgent.EndCollectDiscoveryResults(AsyncResult);

                base.EndState();

                LogDebugEntry("Exiting OneCallForAllAidsState.EndState().");
            }

            /// <summary>
            /// Moving to Idle inside the manager's handler runs this state's EndState and then
            /// Idle's start; the manager then reports the batch because the skip flag was cleared
            /// on entry.
            /// </summary>
            internal override void HandleWirelessAidsDiscoveredStatusChanged(object sender, WirelessAidsDiscoveredEventArgs e)
            {
                LogDebugEntry("Entering OneCallForAllAidsState.HandleWirelessAidsDiscoveredStatusChanged().");

                DiscoveryManager.ChangeState(new IdleState(DiscoveryManager));

                LogDebugEntry("Exiting OneCallForAllAidsState.HandleWirelessAidsDiscoveredStatusChanged().");
            }
            #endregion

            #region -- Protected Methods --

            protected override void HandleDiscoveryModeChangeComplete()
            {
                switch (DiscoveryManager.DiscoveryMode)
                {
                    case DiscoveryMode.CallForAllAids:
                        AsyncResult = DiscoveryManager.CommunicationAgent.BeginCollectDiscoveryResults(new TimeSpan(0, 0, 1), true);
                        break;
                }
            }

            #endregion

        }

        /// <summary>
        /// Minimal contract ChangeState relies on; the agent callbacks and batch handling go
        /// through the concrete DiscoveryState.
        /// </summary>
        internal interface IDiscoveryState
        {
            DiscoveryManager DiscoveryManager { get; }
            bool IsRunning { get; }
            void StartState();
            void EndState();
        }

        #endregion

        #region -- Private Members --

        /// <summary>
        /// Logger for the manager's own messages, all prefixed with "DiscoveryManager:".
        /// </summary>
        static readonly log4net.ILog m_log =
            log4net.LogManager.GetLogger(typeof(DiscoveryManager));

        /// <summary>
        /// Guards State, the discovery method and the skip flag against public callers and agent
        /// events running at once.
        /// </summary>
        readonly object _stateLock = new object();
        #endregion

        #region -- Construction --

        /// <summary>
        /// The agent is required; every state captures it, and the manager's handler is attached to
        /// its discovery event.
        /// </summary>
        internal DiscoveryManager(CommunicationAgent agent)
        {
            if (agent == null)
            {
                throw new ArgumentNullException("agent");
            }

            CommunicationAgent = agent;

            // Subscribing before State is assigned is allowed because the handler ignores events
            // while State is null.
            CommunicationAgent.WirelessAidsDiscoveredStatusChanged += HandleWirelessAidsDiscoveredStatusChanged;

            // StartupState is not running, so no discovery begins and incoming batches are dropped
            // until a start method is called.
            State = new StartupState(this);
            State.StartState();
        }
        #endregion

        #region -- IDisposable Methods --

        /// <summary>
        /// Disposes of the DiscoveryManager and releases any object it is still holding onto.
        /// </summary>
        /// <remarks>
        /// This is necessary to prevent the DiscoveryManager from holding object references to other
        /// objects which will prevent them from being finalized.
        /// </remarks>
        public void Dispose()
        {
            // A null agent marks the manager as disposed, so a second call does nothing.
            if (CommunicationAgent != null)
            {
                // Ends any running discovery, which raises the stop event, and asks the agent to
                // set the mode to Off.
                ChangeState(new IdleState(this));

                lock (_stateLock)
                {
                    // With State null, the discovery handler drops any batch that is still in
                    // flight.
                    State = null;
                }

                // Detaching from the agent's event releases the agent's reference to this manager.
                CommunicationAgent.WirelessAidsDiscoveredStatusChanged -= HandleWirelessAidsDiscoveredStatusChanged;
                CommunicationAgent = null;
            }
        }

        #endregion
    }
}
