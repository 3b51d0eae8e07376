/*
 * Coordinates real-time data (RTD) streaming from the right and left fitting instruments. Callers
 * start and stop named request types per side, and the manager merges them into one flag set per
 * side, which it sends to the provider only when that set changes or a restart is forced. Once a
 * side is requested and live, a polling task is begun through the current sync context. Its
 * completion arrives on a background thread and is posted to the UI thread through the
 * begin-invoker, where the result is stored, RealTimeDataAvailable is raised and the next poll is
 * begun. Sync contexts form a stack, so restore points can park the current requests and later
 * reinstate them, and callbacks from a context no longer on top are discarded. Initialize must run
 * before any start or stop, because those paths use the stored instruments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Framework;
using Zenrovio.Framework.Collections;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework.Logging;

using Zenrovio.Hia.Fitting;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Apart from the two ...OnBackgroundThread callbacks, which pass their work on through the
    /// begin-invoker, members here read and write the manager's fields without locks. The only
    /// locking is inside RealTimeSyncContext.
    /// </summary>
    public class RealTimeManager
    {
        /// <summary>
        /// Shared by all instances; used only for the warnings about dropped or unexpected polling
        /// results.
        /// </summary>
        private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(RealTimeManager));

        #region Fields
        /// <summary>
        /// All device work goes through this provider: live checks, command-support queries,
        /// start/stop of data flags, begin/end of polling and exception handling.
        /// </summary>
        private IRealTimeDataProvider _RTDProvider;
        private readonly ICommunicationsServiceProvider _CommServices;
        /// <summary>
        /// Backing stores for the events below; they start null and are changed only through
        /// WeakMulticastDelegate.Add/Remove by reference. The Fire methods check them for null
        /// before invoking.
        /// </summary>
        private WeakMulticastDelegate<EventHandler> _RealTimeForFittingRequestChanged;
        private WeakMulticastDelegate<EventHandler> _RealTimeCurrentPollingChanged;
        private int _realTimeDataAvailableEventCount = 0;
        private WeakMulticastDelegate<RealTimeDataAvailableHandler> _RealTimeDataAvailable;
        /// <summary>
        /// Per-side cache of the last detection result for each RealTimeSupport value, filled by
        /// the private IsRealTimeSupported and emptied by Initialize.
        /// </summary>
        private Dictionary<Side, Dictionary<RealTimeSupport, bool>> _CachedRealTimeSupport = new Dictionary<Side, Dictionary<RealTimeSupport, bool>>();
        /// <summary>
        /// Records whether OnBestFitCompleteWithTinnitusDisabled is subscribed to that side's
        /// BestFitter. StartRealTime therefore subscribes it once, however many request types
        /// start, and StopRealTime unsubscribes it once.
        /// </summary>
        private Dictionary<Side, bool> _bestFitCompletedEventHooked = new Dictionary<Side, bool>
        {
            { Side.Right, false },
            { Side.Left, false }
        };
        /// <summary>
        /// Milliseconds from the last UI-thread restart of _CommThreadStopwatch to the next
        /// background data callback. It is 0 before the first UI pass, since the stopwatch has not
        /// been started yet.
        /// </summary>
        public long CommThreadRTDDelay;
        /// <summary>
        /// Milliseconds between consecutive iterations of the UI-thread processing loop, measured
        /// with _UIThreadStopwatch.
        /// </summary>
        public long UIThreadRTDDelay;
        private Stopwatch _CommThreadStopwatch = new Stopwatch();
        private Stopwatch _UIThreadStopwatch = new Stopwatch();
        /// <summary>
        /// The top entry is the current context. The constructor pushes one, CreateRestorePoint
        /// pushes, and Restore pops. Polling tasks and pending-data marks live in a context, so
        /// switching contexts orphans the tasks begun in the old one.
        /// </summary>
        private Stack<RealTimeSyncContext> _RealTimeSyncContexts = new Stack<RealTimeSyncContext>();
        /// <summary>
        /// One wrapper per single side, holding the active request types. Its
        /// RealTimeDataFlagsRequest is the merged flag set that is sent to the device.
        /// </summary>
        private Dictionary<Side, RealTimeRequestWrapper> _RealTimeRequestWrappers = new Dictionary<Side, RealTimeRequestWrapper>();
        /// <summary>
        /// Sides with at least one active request. StartRealTime adds a side, and StopRealTime
        /// removes it once that side's wrapper is empty.
        /// </summary>
        private SideHelper _RealTimeRequestedSide = new SideHelper();
        /// <summary>
        /// Set by the UI-thread loop for each accepted result and returned by
        /// GetLastReadDataPoints; null until the first result for that side.
        /// </summary>
        private IRealTimeData _leftLastReadData = null;
        private IRealTimeData _rightLastReadData = null;
        /// <summary>
        /// Set by UserForceRTDSuspend and cleared by UserForceRTDResume. While it is set,
        /// StartRealTime and StopRealTime throw.
        /// </summary>
        private bool _isRTDSuspended = false;
        /// <summary>
        /// Sides whose instrument the provider reported as live, kept up to date by Initialize and
        /// FittingInstrument_SameInstrumentConnectedChanged. StartRealTime sends flags only to
        /// these sides.
        /// </summary>
        private SideHelper _CachedLiveSide = new SideHelper();
        private FittingInstrument _rightFittingInstrument;
        private FittingInstrument _leftFittingInstrument;
        /// <summary>
        /// Maps a request type to the method that raises its change event; types not in the map
        /// change sides without raising anything.
        /// </summary>
        private Dictionary<RealTimeRequestType, FireEventMethod> _RequestChangeEventMap = new Dictionary<RealTimeRequestType, FireEventMethod>();
        private IBeginInvoke _beginInvoker;

        private bool _isDisposed;
        #endregion

        #region Constructors
        /// <summary>
        /// Each single side gets an empty wrapper and an empty support cache before any request
        /// arrives. The base sync context is pushed, so CurrentRealTimeSynchronizer has something
        /// to peek from the start.
        /// </summary>
        public RealTimeManager(IRealTimeDataProvider rtdProvider, IBeginInvoke beginInvoker, ICommunicationsServiceProvider commServices)
        {
            _RTDProvider = rtdProvider;
            _CommServices = commServices;
            _beginInvoker = beginInvoker;

            foreach (Side side in new SideHelper(Side.Both).SingleSideIterator)
            {
                _RealTimeRequestWrappers.Add(side, new RealTimeRequestWrapper());
                _CachedRealTimeSupport.Add(side, new Dictionary<RealTimeSupport, bool>());
            }

            // Only fitting requests are registered, so only they raise a request-changed event
            // from StartRealTime and StopRealTime.
            _RequestChangeEventMap.Add(RealTimeRequestType.Fitting, FireRealTimeForFittingRequestChanged);

            // Initial sync context
            _RealTimeSyncContexts.Push(new RealTimeSyncContext());
        }
        #endregion

        #region Events
        #region RealTimeForFittingRequestChanged
        [WeakEvent("_RealTimeForFittingRequestChanged")]
        public event EventHandler RealTimeForFittingRequestChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _RealTimeForFittingRequestChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _RealTimeForFittingRequestChanged, value);
            }
        }

        /// <summary>
        /// Each fitting-request change also raises RealTimeCurrentPollingChanged, so listeners of
        /// that event alone still learn that the requested sides moved.
        /// </summary>
        private void FireRealTimeForFittingRequestChanged()
        {
            if (_RealTimeForFittingRequestChanged != null) _RealTimeForFittingRequestChanged.Invoke(this, EventArgs.Empty);

            FireRealTimeCurrentPollingChanged();
        }
        #endregion

        #region RealTimeCurrentPollingChanged
        [WeakEvent("_RealTimeCurrentPollingChanged")]
        public event EventHandler RealTimeCurrentPollingChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _RealTimeCurrentPollingChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _RealTimeCurrentPollingChanged, value);
            }
        }

        private void FireRealTimeCurrentPollingChanged()
        {
            if (_RealTimeCurrentPollingChanged != null) _RealTimeCurrentPollingChanged.Invoke(this, EventArgs.Empty);
        }
        #endregion

        public delegate void RealTimeDataAvailableHandler(object sender, RealTimeDataAvailableEventArgs e);

        #region RealTimeDataAvailable
        [WeakEvent("_RealTimeDataAvailable")]
        public event RealTimeDataAvailableHandler RealTimeDataAvailable
        {
            add
            {
                _realTimeDataAvailableEventCount++;
                WeakMulticastDelegate<RealTimeDataAvailableHandler>.Add(ref _RealTimeDataAvailable, value);
            }
            remove
            {
                _realTimeDataAvailableEventCount--;
                WeakMulticastDelegate<RealTimeDataAvailableHandler>.Remove(ref _RealTimeDataAvailable, value);
            }
        }
        #endregion
        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// Both old instruments are unhooked before the new ones are stored, so calling this again
        /// leaves no handler on a replaced instrument. The support cache is emptied because its
        /// results belonged to the old instruments. Sides are only ever added to _CachedLiveSide
        /// here; removal happens in FittingInstrument_SameInstrumentConnectedChanged.
        /// </summary>
        public void Initialize(FittingInstrument rightInstrument, FittingInstrument leftInstrument)
        {
            if (_rightFittingInstrument != null)
                _rightFittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            if (_leftFittingInstrument != null)
                _leftFittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;

            _rightFittingInstrument = rightInstrument;
            _leftFittingInstrument = leftInstrument;

            // Clear real-time command caches
            foreach (var sideRTSupport in _CachedRealTimeSupport.Values)
                sideRTSupport.Clear();

            // Determine what sides are currently active on the instrument
            foreach (Side cachedSide in new SideHelper(Side.Both).SingleSideIterator)
            {
                FittingInstrument fi = GetInstrument(cachedSide);
                if (fi != null)
                {
                    fi.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;

                    if (_RTDProvider.CanGetRTDFrom(fi))
                        _CachedLiveSide.Add(cachedSide);
                }
            }
        }

        /// <summary>
        /// Stops every request, which sends stop flags and ends polling, before setting
        /// _isDisposed. UI-thread callbacks that are already queued then return at their disposed
        /// check.
        /// </summary>
        public void Dispose()
        {
            foreach (Side side in new SideHelper(Side.Both).SingleSideIterator)
            {
                FittingInstrument fittingInstrument = GetInstrument(side);

                if (fittingInstrument != null)
                    fittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            }

            StopAllRealTimeRequests();

            _isDisposed = true;
        }

        /// <summary>
        /// Iterates a clone of each wrapper, because StopRealTime removes types from the original
        /// wrapper while the loop runs.
        /// </summary>
        public void StopAllRealTimeRequests()
        {
            foreach (KeyValuePair<Side, RealTimeRequestWrapper> kvp in _RealTimeRequestWrappers)
            {
                RealTimeRequestWrapper clonedRealTimeRequestWrapper = kvp.Value.Clone();
                foreach (RealTimeRequestType realTimeRequestType in clonedRealTimeRequestWrapper)
                    StopRealTime(kvp.Key, realTimeRequestType);
            }
        }

        public bool IsInstrumentSourceValidForRealTime(Side side)
        {
            return _RTDProvider.IsInstrumentSourceValidForRealTime(GetInstrument(side));
        }

        /// <summary>
        /// Asks the provider exactly the same question as CanGetRealTimeDataFromInstrument below.
        /// </summary>
        public bool IsInstrumentConnectedWithLiveInstrument(Side side)
        {
            return _RTDProvider.CanGetRTDFrom(GetInstrument(side));
        }

        public bool CanGetRealTimeDataFromInstrument(Side side)
        {
            return _RTDProvider.CanGetRTDFrom(GetInstrument(side));
        }
        #endregion

        /// <summary>
        /// Asks the provider only when detection is forced or nothing is cached, and only while it
        /// reports the instrument live. A result counts as supported only if the command is
        /// supported and the definition has FullSpeedRealTime. A null answer returns false without
        /// caching, so the next call asks again. Otherwise the cached value is returned, else
        /// false. Example: BaseRealTime was cached true and the instrument then goes offline, so
        /// CanGetRTDFrom is false and the cached true is returned.
        /// </summary>
        private bool IsRealTimeSupported(FittingInstrument fittingInstrument, RealTimeSupport realTimeSupport, bool forceDetection)
        {
            if (fittingInstrument != null &&
                (forceDetection || !_CachedRealTimeSupport[fittingInstrument.Side].ContainsKey(realTimeSupport)) &&
                _RTDProvider.CanGetRTDFrom(fittingInstrument))
            {
                bool? isSupported = _RTDProvider.IsCommandSupported(fittingInstrument, realTimeSupport);
                if (isSupported == null)
                    return false;

                bool isRealTimeSupported = isSupported.Value && fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FullSpeedRealTime);

                Dictionary<RealTimeSupport, bool> cachedFeatures = _CachedRealTimeSupport[fittingInstrument.Side];
                cachedFeatures[realTimeSupport] = isRealTimeSupported;
                return isRealTimeSupported;
            }
            if (fittingInstrument != null && _CachedRealTimeSupport[fittingInstrument.Side].ContainsKey(realTimeSupport))
                return _CachedRealTimeSupport[fittingInstrument.Side][realTimeSupport];
            return false;
        }

        /// <summary>
        /// Instruments without tinnitus support always count as available. For tinnitus
        /// instruments, real time is available only while the current memory's tinnitus microphone
        /// mute is off. The public callers reach this only after the private IsRealTimeSupported
        /// returned true, which needs a non-null instrument.
        /// </summary>
        private bool IsRealTimeAvailableInCurrentState(FittingInstrument fittingInstrument)
        {
            IAudiologyInstrument instrument = fittingInstrument.Instrument;
            if (instrument == null)
                return false;

            if (instrument.SupportsTinnitusFeature())
            {
                ITinnitusFeature tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();

                var tinnitusMemoryController = tinnitusFeature.GetMemoryController(fittingInstrument.CurrentMemoryIndex);
                return !tinnitusMemoryController.MicrophoneMuteEnabled;
            }
            return true;
        }

        /// <summary>
        /// For Both, &amp;&amp; binds tighter than ||, so either side qualifying is enough. When
        /// the right side qualifies, the left side is never checked, so its support cache is not
        /// filled by this call. Any other side value yields false.
        /// </summary>
        public bool IsRealTimeSupported(Side side, RealTimeSupport realTimeSupport, bool forceDetection)
        {
            bool isSupported = false;

            switch (side)
            {
                case Side.Right:
                    isSupported = IsRealTimeSupported(_rightFittingInstrument, realTimeSupport, forceDetection)
                               && IsRealTimeAvailableInCurrentState(_rightFittingInstrument);
                    break;
                case Side.Left:
                    isSupported = IsRealTimeSupported(_leftFittingInstrument, realTimeSupport, forceDetection)
                               && IsRealTimeAvailableInCurrentState(_leftFittingInstrument);
                    break;
                case Side.Both:
                    isSupported = IsRealTimeSupported(_rightFittingInstrument, realTimeSupport, forceDetection)
                                && IsRealTimeAvailableInCurrentState(_rightFittingInstrument)
                               || IsRealTimeSupported(_leftFittingInstrument, realTimeSupport, forceDetection)
                                && IsRealTimeAvailableInCurrentState(_leftFittingInstrument);
                    break;
            }

            return isSupported;
        }

        /// <summary>
        /// Same as IsRealTimeSupported, except that Both needs every check on both sides to pass;
        /// evaluation stops at the first false.
        /// </summary>
        public bool IsRealTimeSupportedOnAllSides(Side side, RealTimeSupport realTimeSupport, bool forceDetection)
        {
            bool isSupported = false;

            switch (side)
            {
                case Side.Right:
                    isSupported = IsRealTimeSupported(_rightFittingInstrument, realTimeSupport, forceDetection)
                               && IsRealTimeAvailableInCurrentState(_rightFittingInstrument);
                    break;
                case Side.Left:
                    isSupported = IsRealTimeSupported(_leftFittingInstrument, realTimeSupport, forceDetection)
                               && IsRealTimeAvailableInCurrentState(_leftFittingInstrument);
                    break;
                case Side.Both:
                    isSupported = IsRealTimeSupported(_rightFittingInstrument, realTimeSupport, forceDetection)
                                && IsRealTimeAvailableInCurrentState(_rightFittingInstrument)
                               && IsRealTimeSupported(_leftFittingInstrument, realTimeSupport, forceDetection)
                                && IsRealTimeAvailableInCurrentState(_leftFittingInstrument);
                    break;
            }

            return isSupported;
        }
        
        /// <summary>
        /// Checks base real time using the cache where possible.
        /// </summary>
        public bool IsRealTimeSupported(Side side)
        {
            return IsRealTimeSupported(side, RealTimeSupport.BaseRealTime, false);
        }

        /// <summary>
        /// Only Left or Right is accepted. The result is the last data stored by the UI-thread
        /// loop, or null before any arrived.
        /// </summary>
        public IRealTimeData GetLastReadDataPoints(Side side)
        {
            if (side != Side.Left && side != Side.Right)
                throw new ArgumentException("Invalid side specified", "side");
            if (side == Side.Left)
                return _leftLastReadData;
            return _rightLastReadData;
        }

        /// <summary>
        /// The three start/stop pairs differ only in request type; each start passes
        /// forceRequestUpdate false.
        /// </summary>
        public void StartRealTimeForFitting(Side side)
        {
            StartRealTime(side, RealTimeRequestType.Fitting, false);
        }
        public void StopRealTimeForFitting(Side side)
        {
            StopRealTime(side, RealTimeRequestType.Fitting);
        }

        public void StartRealTimeForDemoRoom(Side side)
        {
            StartRealTime(side, RealTimeRequestType.DemoRoom, false);
        }
        public void StopRealTimeForDemoRoom(Side side)
        {
            StopRealTime(side, RealTimeRequestType.DemoRoom);
        }

        public void StartRealTimeForSoundCalibration(Side side)
        {
            StartRealTime(side, RealTimeRequestType.SoundCalibration, false);
        }
        public void StopRealTimeForSoundCalibration(Side side)
        {
            StopRealTime(side, RealTimeRequestType.SoundCalibration);
        }

        private void StartRealTime(Side side, RealTimeRequestType realTimeRequestType, bool forceRequestUpdate)
        {
            if (side != Side.Left && side != Side.Right)
                throw new ArgumentException("Invalid side specified", "side");

            // Sound calibration leaves the tinnitus stimulus alone. These tinnitus steps run
            // before the suspension and support checks, so they take effect even when the method
            // then throws or returns early.
            if (realTimeRequestType != RealTimeRequestType.SoundCalibration)
            {
                FittingInstrument fittingInstrument = GetInstrument(side);
                fittingInstrument.TinnitusManager.DisableTinnitusStimulus(false);

                if (!_bestFitCompletedEventHooked[side])
                {
                    //Hook the events that check if we should enable tinnitus again after a BestFit
                    fittingInstrument.BestFitter.BestFitComplete += OnBestFitCompleteWithTinnitusDisabled;
                    _bestFitCompletedEventHooked[side] = true;
                }
            }

            if (_isRTDSuspended)
                throw new Exception("Cannot start or stop Real TIme when RTD is suspended");

            // Proceeds if either the cached check or a direct provider query answers exactly true.
            // The direct query skips the tinnitus mute check, so a muted tinnitus memory on a
            // capable device still continues past here.
            if (!IsRealTimeSupported(side) && (_RTDProvider.IsCommandSupported(GetInstrument(side), RealTimeSupport.BaseRealTime) != true))
                return;  // no support - license, tech, or not connected

            // This call is floating here and must be in effect for any instrument requesting realTime
            CommunicationsMgr.CurrentManagerInstance.SetRTDOn(side, true);

            // Captured before the wrapper changes, so the final comparison can tell whether this
            // call changed which sides hold this type.
            Side prevRequest = this.GetRealTimeRequestSide(realTimeRequestType).Side;
            RealTimeDataFlags priorFlags = _RealTimeRequestWrappers[side].RealTimeDataFlagsRequest;
            // When the added type brings no new flag bits, priorFlags equals newFlags and nothing
            // is sent unless forceRequestUpdate is set.
            _RealTimeRequestWrappers[side].Add(realTimeRequestType);
            RealTimeDataFlags newFlags = _RealTimeRequestWrappers[side].RealTimeDataFlagsRequest;

            _RealTimeRequestedSide.Add(side);

            // Only send new request if changed
            if (((priorFlags != newFlags) || forceRequestUpdate) && this._CachedLiveSide.IsSideIncluded(side))
            {
                try
                {
                    // Send updated flags even if starting (new flags but no change) 
                    // to reset state for device.
                    if (side == Side.Left || side == Side.Right)
                    {
                        _RTDProvider.RealtimeDataStartStop(GetInstrument(side), true, newFlags);
                        // Polling begins right after the start flags are sent.
                        // StartRealTimeDataPolling does nothing if this side already has a task in
                        // the current context.
                        StartRealTimeDataPolling(side);
                    }
                }
                catch (Exception e)
                {
                    // Provider failures are handed to its own handler and not rethrown; the type
                    // stays recorded in the wrapper.
                    _RTDProvider.HandleException(GetInstrument(side), e);
                }
            }

            // Example: Fitting is active on Left only and is now started on Right. The request
            // side goes from Left to Both, so the fitting event (and with it the polling event)
            // fires.
            if (GetRealTimeRequestSide(realTimeRequestType).Side != prevRequest)
                if (_RequestChangeEventMap.ContainsKey(realTimeRequestType))
                    _RequestChangeEventMap[realTimeRequestType]();
        }

        private void StopRealTime(Side side, RealTimeRequestType realTimeRequestType)
        {
            if (side != Side.Left && side != Side.Right)
                throw new ArgumentException("Invalid side specified", "side");

            // Sound calibration leaves the tinnitus stimulus and best-fit hook alone; other types
            // restore the stimulus and drop the hook for this side.
            if (realTimeRequestType != RealTimeRequestType.SoundCalibration)
            {
                FittingInstrument fittingInstrument = GetInstrument(side);
                fittingInstrument.TinnitusManager.RestoreTinnitusStimulus();

                if (_bestFitCompletedEventHooked[side])
                {
                    fittingInstrument.BestFitter.BestFitComplete -= OnBestFitCompleteWithTinnitusDisabled;
                    _bestFitCompletedEventHooked[side] = false;
                }
            }

            if (_isRTDSuspended)
                throw new Exception("Cannot start or stop Real TIme when RTD is suspended");

            // Remove floating suspension flag.
            CommunicationsMgr.CurrentManagerInstance.SetRTDOn(side, false);

            Side prevRequest = this.GetRealTimeRequestSide(realTimeRequestType).Side;

            RealTimeDataFlags priorFlags = _RealTimeRequestWrappers[side].RealTimeDataFlagsRequest;
            _RealTimeRequestWrappers[side].Remove(realTimeRequestType);
            RealTimeDataFlags newFlags = _RealTimeRequestWrappers[side].RealTimeDataFlagsRequest;

            // Only send new request if changed
            if (priorFlags != newFlags)
                if (_RTDProvider.CanGetRTDFrom(GetInstrument(side)))
                {
                    // Example: Fitting and DemoRoom are active and DemoRoom stops. The remaining
                    // Fitting flags are sent with start true; only when no flags remain is start
                    // false.
                    bool start = newFlags != RealTimeDataFlags.None;
                    try
                    {
                        // Send updated flags even if starting (new flags but no change) 
                        // to reset state for device.
                        _RTDProvider.RealtimeDataStartStop(GetInstrument(side), start, newFlags);
                    }
                    catch (Exception e)
                    {
                        _RTDProvider.HandleException(GetInstrument(side), e);
                    }
                }

            // The polling task is ended only once no flags remain. ClearPollingTask runs in
            // finally, so the task slot is emptied even if ending throws, and a later
            // StartRealTimeDataPolling can begin a fresh task.
            IAsyncResult pollingTask = CurrentRealTimeSynchronizer.GetPollingTask(side);
            if (pollingTask != null)
                if (_RealTimeRequestWrappers[side].RealTimeDataFlagsRequest == RealTimeDataFlags.None)
                    try
                    {
                        _RTDProvider.EndRealtimeDataPolling(GetInstrument(side), pollingTask);
                    }
                    catch (Exception e)
                    {
                        _RTDProvider.HandleException(GetInstrument(side), e);
                    }
                    finally
                    {
                        CurrentRealTimeSynchronizer.ClearPollingTask(side);
                    }

            // The side leaves the requested set only when its last request type is gone.
            if (_RealTimeRequestWrappers[side].Count == 0)
                _RealTimeRequestedSide.Remove(side);

            if (GetRealTimeRequestSide(realTimeRequestType).Side != prevRequest)
                if (_RequestChangeEventMap.ContainsKey(realTimeRequestType))
                    _RequestChangeEventMap[realTimeRequestType]();
        }

        /// <summary>
        /// Method Hooked to the BestFitComplete event in order to properly enable or disable the 
        /// TinnitusStimulus if a Tinnitus Real-Time data session is ongoing and BestFit data has just
        /// been modified. (HA-202494)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void OnBestFitCompleteWithTinnitusDisabled(object sender, BestFitter.BestFitCompleteEventArgs eventArgs)
        {
            if (eventArgs.FittingInstrument != null && eventArgs.FittingInstrument.TinnitusManager != null)
            {
                // BestFitThisProgram refreshes the stimulus state for the target memory only.
                // BestFitAll disables it with true. Any other mode changes nothing.
                switch(eventArgs.BestFitMode)
                {
                    case BestFitMode.BestFitThisProgram:
                        eventArgs.FittingInstrument.TinnitusManager.RefreshDisableOnTinnitusStimulusSingleMemory(eventArgs.TargetMemoryIndex);
                        break;
                    case BestFitMode.BestFitAll:
                        eventArgs.FittingInstrument.TinnitusManager.DisableTinnitusStimulus(true);
                        break;
                }
            }
        }

        private void StartRealTimeDataPolling(Side side)
        {
            if (side != Side.Left && side != Side.Right)
                throw new ArgumentException("Invalid side specified", "side");

            // Together with the checks below, a task is begun only for a side that is requested,
            // live and has no task yet in the current context. A side that is neither requested
            // nor live passes this line but fails the live check below.
            if (!_RealTimeRequestedSide.IsSideIncluded(side) && _RTDProvider.CanGetRTDFrom(GetInstrument(side)))
                return;

            // One task per side per context: while a task is outstanding, later calls here are
            // no-ops until it is cleared.
            if (CurrentRealTimeSynchronizer.GetPollingTask(side) == null)
                if (_RTDProvider.CanGetRTDFrom(GetInstrument(side)))
                {
                    try
                    {
                        // Both callbacks first run on the provider's thread. The state object
                        // records the side and this context so the callbacks can spot stale tasks.
                        CurrentRealTimeSynchronizer.InitiatePollingTask(
                            _RTDProvider,
                            GetInstrument(side),
                            RealTimeDataAvailableCallbackOnBackgroundThread,
                            RealTimeDataErrorCallbackOnBackgroundThread);
                    }
                    catch (Exception e)
                    {
                        _RTDProvider.HandleException(GetInstrument(side), e);
                    }
                }
        }

        /// <summary>
        /// When this is null, both callback paths return without posting. Results then never reach
        /// the UI thread and polling is not restarted.
        /// </summary>
        private IBeginInvoke BeginInvoker
        {
            get
            {
                return _beginInvoker;
            }
        }

        /// <summary>
        /// The error is only forwarded; ending the task and the disconnect handling happen on the
        /// UI thread.
        /// </summary>
        private void RealTimeDataErrorCallbackOnBackgroundThread(IAsyncResult ar)
        {
            if (BeginInvoker == null)
                return;

            BeginInvoker.BeginInvoke<IAsyncResult>(RealTimeDataErrorCallbackOnUIThread, ar);
        }

        /// <summary>
        /// Unlike the success path, this neither clears the side's polling task nor begins a new
        /// poll.
        /// </summary>
        private void RealTimeDataErrorCallbackOnUIThread(IAsyncResult ar)
        {
            if (_isDisposed)
                return;

            // AsyncState is the RealTimePollingTaskState that InitiatePollingTask passed when the
            // poll began.
            RealTimePollingTaskState state = (RealTimePollingTaskState)ar.AsyncState;
            Side side = state.side;

            if (BeginInvoker == null)
                return;

            EndCurrentPollingTask(ar, side);
        }

        /// <summary>
        /// On failure, the connection-status query is started and the calling thread blocks until
        /// it completes. The exception then goes to the provider's handler and the aid is
        /// disconnected. The empty array returned makes callers see zero results instead of an
        /// exception.
        /// </summary>
        private IRealTimeData[] EndCurrentPollingTask(IAsyncResult ar, Side side)
        {
            try
            {
                return _RTDProvider.EndRealtimeDataPolling(GetInstrument(side), ar);
            }
            catch (Exception e)
            {
                IAsyncResult asyncResult = _CommServices.GetCommMgr().StartBeginGetInstrumentConnectionStatus(side);
                asyncResult.AsyncWaitHandle.WaitOne();
                _RTDProvider.HandleException(GetInstrument(side), e);

                _CommServices.GetSideInterface<ISideConnectionStatusServices>(side).DisconnectAid();
                return new IRealTimeData[0];
            }
        }

        /// <summary>
        /// Stack.Peek throws InvalidOperationException if Restore has popped every context,
        /// including the base one.
        /// </summary>
        private RealTimeSyncContext CurrentRealTimeSynchronizer
        {
            get
            {
                return _RealTimeSyncContexts.Peek();
            }
        }

        private void RealTimeDataAvailableCallbackOnBackgroundThread(IAsyncResult ar)
        {
            CommThreadRTDDelay = _CommThreadStopwatch.ElapsedMilliseconds;

            if (BeginInvoker == null)
                return;

            RealTimePollingTaskState state = (RealTimePollingTaskState)ar.AsyncState;
            Side side = state.side;
            RealTimeSyncContext rtSync = state.rtSync;

            // Drops a result whose task is no longer the one stored for its side in its own
            // context, for example after StopRealTime, SuspendPollingTask or a connection change
            // cleared it.
            if (rtSync.GetPollingTask(side) != ar)
            {
                _log.Warn("Dropping RTD value!");
                return;
            }

            bool uiNotificationNeeded;
            // Only the first arrival while the UI thread is idle posts a callback. Example: Right
            // arrives and posts; Left arrives before the UI loop ends and is only marked, and the
            // running loop handles both.
            rtSync.DataAvailableFromCommThread(side, out uiNotificationNeeded);

            if (uiNotificationNeeded)
                BeginInvoker.BeginInvoke<IAsyncResult>(RealTimeDataAvailableCallbackOnUIThread, ar);
        }

        private void RealTimeDataAvailableCallbackOnUIThread(IAsyncResult ar)
        {
            if (_isDisposed)
                return;

            RealTimePollingTaskState state = (RealTimePollingTaskState)ar.AsyncState;

            Side side = state.side;
            RealTimeSyncContext rtSync = state.rtSync;

            if (BeginInvoker == null)
                return;

            // A restore point was created or restored since this poll began. The old context's
            // busy flag and task are reset, and no event is raised.
            if (CurrentRealTimeSynchronizer != rtSync)
            {
                // clean up
                rtSync.EarlyReturnFromUIThread();
                rtSync.ClearPollingTask(side);
                return;
            }

            // Each pass handles one side with pending data that is still requested. The loop ends
            // when none is left, and GetSideToProcessOnUIThread then also resets the busy flag so
            // the next arrival posts again.
            while (true)
            {
                // Example: pending Both, requested Both, preferred Right gives Right. The
                // alternation at the end of the pass then prefers Left, so neither side is
                // starved.
                side = rtSync.GetSideToProcessOnUIThread(side, _RealTimeRequestedSide.Side);
                if (side == Side.None)
                    break;

                UIThreadRTDDelay = _UIThreadStopwatch.ElapsedMilliseconds;
                _UIThreadStopwatch.Reset();
                _UIThreadStopwatch.Start();

                // Re-read because the chosen side may not be the one whose completion triggered
                // this callback.
                ar = rtSync.GetPollingTask(side);

                IRealTimeData[] newRTDResults = EndCurrentPollingTask(ar, side);
                // The empty array from the failure path also triggers this warning. Processing
                // still goes on and uses the first element when there is one.
                if (newRTDResults.Length != 1)
                    _log.Warn("Expected one set of realtime results, got " + newRTDResults.Length.ToString());

                if (newRTDResults.Length >= 1 && newRTDResults[0] != null)
                {
                    // Store last read data
                    if (side == Side.Left)
                        _leftLastReadData = newRTDResults[0];
                    else
                        _rightLastReadData = newRTDResults[0];

                    if (_RealTimeDataAvailable != null)
                        _RealTimeDataAvailable.Invoke(this, new RealTimeDataAvailableEventArgs(side, newRTDResults[0]));
                }

                _CommThreadStopwatch.Reset();
                _CommThreadStopwatch.Start();

                // The order matters: the slot must be cleared before StartRealTimeDataPolling,
                // which only begins a task when GetPollingTask returns null.
                rtSync.UpdateSideProcessedOnUIThread(side);

                rtSync.ClearPollingTask(side);

                // now start the polling again
                this.StartRealTimeDataPolling(side);

                // With one side requested, the preference stays, and the next pass asks the
                // context again.
                if (_RealTimeRequestedSide.Side == Side.Both)
                    side = GetOppositeSide(side);
            }
        }

        /// <summary>
        /// Only Right maps to Left; Left, Both and None all map to Right.
        /// </summary>
        private Side GetOppositeSide(Side side)
        {
            return side == Side.Right ? Side.Left : Side.Right;
        }

        /// <summary>
        /// Ends and clears the outstanding task but sends no flags, so the device keeps its
        /// requested data set.
        /// </summary>
        private void SuspendPollingTask(FittingInstrument fittingInstrument)
        {
            IAsyncResult pollingTask = CurrentRealTimeSynchronizer.GetPollingTask(fittingInstrument.Side);
            if (pollingTask != null)
                try
                {
                    _RTDProvider.EndRealtimeDataPolling(fittingInstrument, pollingTask);
                }
                catch (Exception e)
                {
                    _RTDProvider.HandleException(fittingInstrument, e);
                }
                finally
                {
                    CurrentRealTimeSynchronizer.ClearPollingTask(fittingInstrument.Side);
                }
        }

        /// <summary>
        /// Requests stay recorded in the wrappers, so UserForceRTDResume can begin polling again
        /// for the same sides.
        /// </summary>
        public void UserForceRTDSuspend()
        {
            foreach (Side activeSide in _RealTimeRequestedSide.SingleSideIterator)
                SuspendPollingTask(GetInstrument(activeSide));

            _isRTDSuspended = true;
        }

        /// <summary>
        /// Polling restarts before the flag clears; StartRealTimeDataPolling does not look at
        /// _isRTDSuspended.
        /// </summary>
        public void UserForceRTDResume()
        {
            foreach (Side activeSide in _RealTimeRequestedSide.SingleSideIterator)
                StartRealTimeDataPolling(activeSide);

            _isRTDSuspended = false;
        }

        /// <summary>
        /// The snapshot is taken before stopping, so it keeps every request. Pushing a fresh
        /// context means callbacks from polls begun earlier are discarded on the UI thread. When
        /// stopRealTime is false, requests stay recorded, but the new context holds no tasks and
        /// nothing here begins one.
        /// </summary>
        public RealTimeRestorePoint CreateRestorePoint(bool stopRealTime)
        {
            SideHelper activeSides = new SideHelper(_RealTimeRequestedSide.Side);
            RealTimeRestorePoint rtRestorePoint = new RealTimeRestorePoint(_RealTimeRequestWrappers, activeSides.Side);

            if (stopRealTime)
                foreach (Side side in activeSides.SingleSideIterator)
                    foreach (RealTimeRequestType rt in rtRestorePoint.GetRealTimeRequestWrapper(side))
                        StopRealTime(side, rt);

            _RealTimeSyncContexts.Push(new RealTimeSyncContext());

            return rtRestorePoint;
        }

        /// <summary>
        /// Must pair with a preceding CreateRestorePoint, since it pops whatever context is on top.
        /// Only sides in RequestedSide are touched: their current requests are stopped, then the
        /// snapshot's types are started again.
        /// </summary>
        public void Restore(RealTimeRestorePoint restorePoint)
        {
            _RealTimeSyncContexts.Pop();

            SideHelper activeSides = new SideHelper(restorePoint.RequestedSide);

            foreach (Side side in activeSides.SingleSideIterator)
            {
                RealTimeRequestWrapper clonedRealTimeRequestWrapper = _RealTimeRequestWrappers[side].Clone();
                foreach (RealTimeRequestType realTimeRequestType in clonedRealTimeRequestWrapper)
                    StopRealTime(side, realTimeRequestType);

                foreach (RealTimeRequestType realTimeRequestType in restorePoint.GetRealTimeRequestWrapper(side))
                    this.StartRealTime(side, realTimeRequestType, false);
            }
        }

        /// <summary>
        /// A live instrument re-enters _CachedLiveSide. Its first recorded type is restarted with
        /// force, because the flags did not change while the side was offline, and the send resends
        /// the side's whole merged flag set. An instrument that is not live only loses its cached
        /// live mark and its polling slot; no stop is sent.
        /// </summary>
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            FittingInstrument fittingInstrument = sender as FittingInstrument;
            Side side = fittingInstrument.Side;

            if (_RTDProvider.CanGetRTDFrom(fittingInstrument))   // live site
            {
                _CachedLiveSide.Add(side);

                if (_RealTimeRequestedSide.IsSideIncluded(side))
                    if(_RealTimeRequestWrappers[side].Count > 0)
                        // Allow startRealTime to restart realTimeRequest if valid to get going...
                        this.StartRealTime(side, this._RealTimeRequestWrappers[side][0], true);
            }
            else
            {
                _CachedLiveSide.Remove(side);
                CurrentRealTimeSynchronizer.ClearPollingTask(side);
            }

            FireRealTimeCurrentPollingChanged();
        }

        /// <summary>
        /// Example: Fitting recorded on both wrappers gives Both; on none gives an empty helper.
        /// </summary>
        private SideHelper GetRealTimeRequestSide(RealTimeRequestType realTimeRequestType)
        {
            SideHelper sideHelper = new SideHelper();

            foreach (KeyValuePair<Side, RealTimeRequestWrapper> kvp in _RealTimeRequestWrappers)
                if (kvp.Value.Contains(realTimeRequestType))
                    sideHelper.Add(kvp.Key);

            return sideHelper;
        }

        public bool IsRealTimeForFittingRequested(Side side)
        {
            return this.GetRealTimeRequestSide(RealTimeRequestType.Fitting).DoesSideIntersect(side);
        }

        /// <summary>
        /// Counts a side as polling when it is both requested and live; whether a task is actually
        /// outstanding is not checked.
        /// </summary>
        public bool IsRealTimeCurrentlyPolling(Side side)
        {
            SideHelper intersectedSide = new SideHelper(_RealTimeRequestedSide.GetIntersection(_CachedLiveSide.Side));
            return intersectedSide.DoesSideIntersect(side);
        }

        /// <summary>
        /// Any value other than Right, including Both or None, returns the left instrument.
        /// </summary>
        private FittingInstrument GetInstrument(Side side)
        {
            return side == Side.Right ? _rightFittingInstrument : _leftFittingInstrument;
        }

        /// <summary>
        /// Fixing the context when the poll begins lets the callbacks compare it with the current
        /// top and discard stale results.
        /// </summary>
        private class RealTimePollingTaskState
        {
            public readonly Side side;
            public readonly RealTimeSyncContext rtSync;
            public RealTimePollingTaskState(Side side, RealTimeSyncContext rtSync)
            {
                this.side = side;
                this.rtSync = rtSync;
            }
        }

        /// <summary>
        /// Two locks split the state. _PollingLock guards the pending-data marks and the busy flag
        /// shared by the comm and UI threads; _taskDictionaryLock guards the task table.
        /// </summary>
        private class RealTimeSyncContext
        {
            /// <summary>
            /// True from the first comm-thread arrival until the UI loop finds nothing left or
            /// returns early. It limits posting to one UI callback at a time.
            /// </summary>
            private bool _ProcessingRealTimeDataOnUIThread;
            private SideHelper _NewRealTimeDataAvailable = new SideHelper(Side.None);
            private object _PollingLock = new object();
            private ArrayDictionary _pollingTask = new ArrayDictionary(typeof(Side));
            private object _taskDictionaryLock = new object();

            public RealTimeSyncContext()
            {
            }

            public void DataAvailableFromCommThread(Side side, out bool uiNeedsNotification)
            {
                lock (_PollingLock)
                {
                    _NewRealTimeDataAvailable.Add(side);

                    uiNeedsNotification = _ProcessingRealTimeDataOnUIThread == false;
                    _ProcessingRealTimeDataOnUIThread = true;  
                }
            }

            /// <summary>
            /// Only pending sides that are still requested count. The busy flag is reset in the
            /// same lock that finds nothing left, so a new arrival cannot slip between the check
            /// and the reset.
            /// </summary>
            public Side GetSideToProcessOnUIThread(Side preferredSide, Side rtdActiveSide)
            {
                lock (_PollingLock)
                {
                    Side retVal = _NewRealTimeDataAvailable.GetIntersection(rtdActiveSide);
                    if (retVal == Side.None)
                    {
                        _ProcessingRealTimeDataOnUIThread = false;
                        return Side.None;
                    }

                    if (retVal == Side.Both)
                        return preferredSide;
                    return retVal;
                }
            }

            internal void EarlyReturnFromUIThread()
            {
                lock (_PollingLock)
                {
                    _ProcessingRealTimeDataOnUIThread = false;
                }
            }

            public void UpdateSideProcessedOnUIThread(Side side)
            {
                lock (_PollingLock)
                    _NewRealTimeDataAvailable.Remove(side);
            }

            public IAsyncResult GetPollingTask(Side side)
            {
                lock (_taskDictionaryLock)
                    return _pollingTask[side] as IAsyncResult;
            }

            /// <summary>
            /// The provider call runs inside the lock, so a background callback on another thread
            /// that checks GetPollingTask waits until the new task is stored.
            /// </summary>
            public void InitiatePollingTask(IRealTimeDataProvider rtdProvider, FittingInstrument fittingInstrument, AsyncCallback successCallback, AsyncCallback errorCallback)
            {
                lock (_taskDictionaryLock)
                    _pollingTask[fittingInstrument.Side] = rtdProvider.BeginRealtimeDataPolling(
                        fittingInstrument,
                        TimeSpan.Zero,
                        successCallback,
                        errorCallback,
                        new RealTimePollingTaskState(fittingInstrument.Side, this));
            }

            /// <summary>
            /// The pending mark is removed along with the task, so data that arrived for a cleared
            /// task is not processed later.
            /// </summary>
            public void ClearPollingTask(Side side)
            {
                lock (_taskDictionaryLock)
                {
                    _NewRealTimeDataAvailable.Remove(side);
                    _pollingTask[side] = null;
                }
            }
        }

        private delegate void FireEventMethod();

        /// <summary>
        /// Holds clones of every wrapper, so requests started or stopped after the snapshot do not
        /// change what Restore brings back.
        /// </summary>
        public class RealTimeRestorePoint
        {
            private Side _RequestedSide;
            private Dictionary<Side, RealTimeRequestWrapper> _RealTimeRequestWrappers = new Dictionary<Side, RealTimeRequestWrapper>();

            internal RealTimeRestorePoint(
                Dictionary<Side, RealTimeRequestWrapper> realTimeRequestWrappers,
                Side requestedSide)
            {
                foreach (KeyValuePair<Side, RealTimeRequestWrapper> kvp in realTimeRequestWrappers)
                    _RealTimeRequestWrappers[kvp.Key] = kvp.Value.Clone();
                _RequestedSide = requestedSide;
            }

            /// <summary>
            /// Returns null for a side that was not captured.
            /// </summary>
            internal RealTimeRequestWrapper GetRealTimeRequestWrapper(Side side)
            {
                if (_RealTimeRequestWrappers.ContainsKey(side))
                    return _RealTimeRequestWrappers[side];
                return null;
            }
            public Side RequestedSide { get { return _RequestedSide; } }

            /// <summary>
            /// Changes which sides Restore stops and restarts; the stored wrappers stay as they
            /// are.
            /// </summary>
            public void OverrideRequestedSide(Side side)
            {
                _RequestedSide = side;
            }
        }
        #endregion
    }
}
