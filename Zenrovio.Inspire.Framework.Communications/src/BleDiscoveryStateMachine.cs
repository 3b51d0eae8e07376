/*
 * Drives a wireless aid discovery run as a chain of states: each state's Enter runs on its own
 * task and returns the next state, or null to finish. Start picks the discovery method. It then
 * either begins by collecting connection addresses or, for a targeted run whose instrument
 * addresses are all in the shared instrument-to-connection map, goes straight to collecting
 * discovery info. AddOrUpdateWirelessAidDiscoveryInfo and ProcessTargetAddress record found aids,
 * and snapshots and the final result reach the caller's handlers through BeginInvoke. Shutdown
 * sets the abort flag that ends the chain, and WaitForFinished blocks until the completion path
 * has run.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class BleDiscoveryStateMachine
    {
        private static int _instanceCounter = 0;
        private readonly FittingCommunicationAgent _agent;
        private readonly IBeginInvoke _beginInvoke;
        private readonly object _connectionAddrsLock = new object();
        private List<BLEConnectionAddressAndCharacteristics> _connectionAddrs;
        /// <summary>
        /// Static, so instrument-to-connection address pairs learned by one machine remain
        /// available to later instances; it is guarded by the static _addrMapLock, and nothing here
        /// removes or replaces its entries.
        /// </summary>
        private static Dictionary<string, BLEConnectionAddressAndCharacteristics> _InstrumentAddr2ConnectionAddrMap = new Dictionary<string, BLEConnectionAddressAndCharacteristics>();
        private object _wirelessAidDiscoveryInfosLock = new object();
        /// <summary>
        /// Latest discovery info per BLE connection address; Start clears it only for non-passive
        /// runs, so a passive run keeps reporting aids found earlier.
        /// </summary>
        private Dictionary<BLEInterfaces.BLEAddress, WirelessAidDiscoveryInfo> _wirelessAidDiscoveryInfos = new Dictionary<BLEInterfaces.BLEAddress, WirelessAidDiscoveryInfo>();
        /// <summary>
        /// Null means the run is untargeted; Start sets it to null when no side holds a valid
        /// address.
        /// </summary>
        private GenericPair<string> _targetedAddrs;
        private object _targetedAddrsLock = new object();
        private static object _addrMapLock = new object();
        private object _statusFlagLock = new object();
        private Action<List<WirelessAidDiscoveryInfo>> _onUpdateHandler;
        private Action<WirelessDiscoveryMethod, bool, bool, string, string> _onCompleteHandler;
        private readonly Dictionary<Type, IDiscoveryState> _states;
        private readonly object _currentStateLock = new object();
        private IDiscoveryState _currentState;
        private object _waitForCompleteLock = new object();
        /// <summary>
        /// Created lazily by whichever of WaitForFinished or the completion path takes
        /// _waitForCompleteLock first: it is created unset when a waiter comes first and already
        /// set when completion comes first.
        /// </summary>
        private ManualResetEvent _DiscoveryResetComplete;

        public FittingCommunicationAgent Agent { get { return _agent; } }

        /// <summary>
        /// Posts the action to the invoker's thread when InvokeRequired is true; otherwise it runs
        /// synchronously on the calling thread before returning.
        /// </summary>
        public void BeginInvoke(Action action)
        {
            if (_beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke(action);
                return;
            }

            action();
        }



        public void SetConnectionAddrs(List<BLEConnectionAddressAndCharacteristics> connectionAddressAndStatus)
        {
            lock (_connectionAddrsLock)
            {
                _connectionAddrs = connectionAddressAndStatus;
            }
        }

        public List<BLEConnectionAddressAndCharacteristics> GetConnectionAddrs()
        {
            lock (_connectionAddrsLock)
            {
                return _connectionAddrs;
            }
        }

        public GenericPair<string> TargetedAddrs { get { return _targetedAddrs; } }
        public bool IsTargeted { get { return _targetedAddrs != null; } }
        /// <summary>
        /// Set only by SetupTargetedDiscovery, starting as "0" on both sides; ProcessTargetAddress
        /// fills in each side as its target is seen.
        /// </summary>
        public GenericPair<string> TargetedAddrsFound { get; private set; }

        /// <summary>
        /// The first mapping for an instrument address wins, and later calls with the same key are
        /// ignored, so a changed connection address is not recorded.
        /// </summary>
        public void AddAddressMapEntry(string instAddr, BLEConnectionAddressAndCharacteristics connectionAddr)
        {
            lock (_addrMapLock)
            {
                if (!_InstrumentAddr2ConnectionAddrMap.ContainsKey(instAddr))
                {
                    _InstrumentAddr2ConnectionAddrMap.Add(instAddr, connectionAddr);
                }
            }
        }

        /// <summary>
        /// Returns a new object copied from the entry's address, validity and signal strength, or
        /// null when the instrument address has no entry.
        /// </summary>
        public BLEConnectionAddressAndCharacteristics GetConnectionAddrFromInstrumentAddr(string instAddr)
        {
            BLEConnectionAddressAndCharacteristics connectionAddr = null;

            lock (_addrMapLock)
            {
                if (_InstrumentAddr2ConnectionAddrMap.ContainsKey(instAddr))
                {
                    connectionAddr = new BLEConnectionAddressAndCharacteristics(_InstrumentAddr2ConnectionAddrMap[instAddr].BLEAddress, _InstrumentAddr2ConnectionAddrMap[instAddr].IsConnectionValid, _InstrumentAddr2ConnectionAddrMap[instAddr].SignalStrength);
                }
            }

            return connectionAddr;
        }

        public WirelessDiscoveryMethod WirelessDiscoveryMethod { get; private set; }
        public int ActiveDiscoveryLoopCtr { get; set; }

        /// <summary>
        /// Creates one instance of each of the four states, each bound to this machine, so a lookup
        /// by type returns the same instance every time a state is re-entered.
        /// </summary>
        public BleDiscoveryStateMachine(FittingCommunicationAgent agent, IBeginInvoke beginInvoke, Action<List<WirelessAidDiscoveryInfo>> onUpdateHandler, Action<WirelessDiscoveryMethod, bool, bool, string, string> onCompleteHandler)
        {
            // increment the instance meter count
            _instanceCounter++;

            _agent = agent;
            _beginInvoke = beginInvoke;

            _onUpdateHandler = onUpdateHandler;
            _onCompleteHandler = onCompleteHandler;

            _states = new Dictionary<Type, IDiscoveryState>();
            _states.Add(typeof(CollectingAddrsState), new CollectingAddrsState(this));
            _states.Add(typeof(CollectingDiscoveryInfoState), new CollectingDiscoveryInfoState(this));
            _states.Add(typeof(PauseDuringPeriodicSelfAnnounceState), new PauseDuringPeriodicSelfAnnounceState(this));
            _states.Add(typeof(PauseDuringManualDiscoveryState), new PauseDuringManualDiscoveryState(this));

            IsStarted = false;
            IsCompleted = false;
            IsAborted = false;
            IsShuttingDown = false;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type not registered in the
        /// constructor.
        /// </summary>
        public IDiscoveryState GetStateFromType(Type type)
        {
            return _states[type];
        }

        /// <summary>
        /// A machine runs only once: IsStarted is never reset, so a second Start returns without
        /// effect.
        /// </summary>
        public void Start(GenericPair<string> targetedInstrumentAddresses, bool isDiscoveryPassive, bool isOnGetStarted)
        {
            lock (_statusFlagLock)
            {
                if (IsStarted)
                {
                    Log("START ATTEMPT FAILED - Already started.");
                    return;
                }

                IsStarted = true;
            }

            if (!isDiscoveryPassive)
            {
                lock (_wirelessAidDiscoveryInfosLock)
                {
                    _wirelessAidDiscoveryInfos.Clear();
                }
            }

            // Method choice: isOnGetStarted false gives Prestart even when isDiscoveryPassive is
            // true; isOnGetStarted true with passive gives Passive, and true without passive gives
            // AutoDiscovery.
            WirelessDiscoveryMethod = WirelessDiscoveryMethod.AutoDiscovery;

            // if we're in prestart the user hasnt pressed the button
            if (!isOnGetStarted)
            {
                WirelessDiscoveryMethod = WirelessDiscoveryMethod.Prestart;
            }
            // if we're in a PASSIVE type of discovery then choose that
            else if (isDiscoveryPassive)
            {
                WirelessDiscoveryMethod = WirelessDiscoveryMethod.Passive;
            }

            // defensive code to reset the targeted addresses 
            // in case some callers are snafu

            if (targetedInstrumentAddresses != null)
            {
                // When GetTrueSide with the validity check returns Side.None, the pair is dropped
                // so that IsTargeted is false for this run.
                if (targetedInstrumentAddresses.GetTrueSide((str, side) => BleAddressHelper.IsBleAddressValid(str))
                    == Side.None)
                {
                    targetedInstrumentAddresses = null;
                }
            }


            lock (_targetedAddrsLock)
            {
                _targetedAddrs = targetedInstrumentAddresses;
            }

            // passive & prestart both dont have an iterative discovery scan - they stay in SELFANNOUNCE INT 0 mode
            ActiveDiscoveryLoopCtr = WirelessDiscoveryMethod == WirelessDiscoveryMethod.Passive ? 0 : 1;
            Log("***START  Passive:" + isDiscoveryPassive + " GetStarted:" + isOnGetStarted + " Method:" + WirelessDiscoveryMethod + " Targeted:" + IsTargeted);

            // By default the run starts by gathering connection addresses. A targeted run whose
            // valid addresses are all mapped starts at discovery-info collection, using the cached
            // connection addresses.
            var nextState = _states[typeof(CollectingAddrsState)];

            if (IsTargeted)
            {
                if (SetupTargetedDiscovery())
                {
                    nextState = _states[typeof(CollectingDiscoveryInfoState)];
                }
            }

            ManageStateTransition(nextState);
        }

        /// <summary>
        /// Publishes the state as current before its Enter runs, so Shutdown can abort it; the
        /// continuation either chains to the returned state or finishes the run.
        /// </summary>
        void ManageStateTransition(IDiscoveryState nextState)
        {
            lock (_currentStateLock)
            {
                _currentState = nextState;
            }

            var task = new Task<IDiscoveryState>(nextState.Enter);
            task.ContinueWith(completedTask =>
            {
                if (!IsAborted)
                {
                    // The status check guards Result, which would rethrow a faulted Enter's
                    // exception; a faulted or canceled Enter, a null next state or an abort all
                    // lead to completion below.
                    var nextStateAfterTask = completedTask.Status == TaskStatus.RanToCompletion ? completedTask.Result : null;
                    if (nextStateAfterTask != null)
                    {
                        ManageStateTransition(nextStateAfterTask);
                        return;
                    }
                }

                // Completion path: sets IsShuttingDown, reads the found targeted addresses, clears
                // the current state, then notifies the handler and releases waiters.
                IsShuttingDown = true;
                string rightAddr = null;
                string leftAddr = null;

                Log("***STATEMACHINE COMPLETE!  interrupted:" + IsAborted + " Targeted:" + IsTargeted);

                if (IsTargeted)
                {
                    Log("...TargetedAddrs Found: Right:" + TargetedAddrsFound.GetValue(Side.Right) + " Left:" + TargetedAddrsFound.GetValue(Side.Left));
                }

                if (IsTargeted)
                {
                    rightAddr = TargetedAddrsFound.GetValue(Side.Right);
                    leftAddr = TargetedAddrsFound.GetValue(Side.Left);
                }

                lock (_currentStateLock)
                {
                    _currentState = null;
                }
                // The flags are copied to locals so the handler, which may run later on the
                // invoker's thread, receives the values they had at completion.
                bool isAborted = IsAborted;
                bool isTargeted = IsTargeted;
                BeginInvoke(() => _onCompleteHandler(WirelessDiscoveryMethod, isAborted, isTargeted, rightAddr, leftAddr));

                // IsCompleted and the event are updated under the same lock WaitForFinished uses,
                // so a waiter either sees IsCompleted or gets an event that is set here.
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

            // launch the state!
            Log("=== ManageStateTransition: " + nextState);
            task.Start();

        }

        /// <summary>
        /// Blocks the caller until the completion path has run, and returns at once if it already
        /// has; before Start nothing sets the event.
        /// </summary>
        internal void WaitForFinished()
        {
            lock (_waitForCompleteLock)
            {
                if (IsCompleted)
                {
                    return;
                }

                if (_DiscoveryResetComplete == null)
                {
                    _DiscoveryResetComplete = new ManualResetEvent(false);
                }
            }

            _DiscoveryResetComplete?.WaitOne();
        }

        /// <summary>
        /// Only sides whose target is a valid address count: with targets Right "AB" and Left "0",
        /// only Right must be found. Unfound sides still hold "0", which NodeAddressesMatch
        /// rejects.
        /// </summary>
        bool FoundAllTargets()
        {
            bool foundAll = true;
            lock (_targetedAddrsLock)
            {
                foreach (Side side in SideHelper.GenericBinauralSingleSideIterator)
                {
                    if (BleAddressHelper.IsBleAddressValid(TargetedAddrs.GetValue(side))
                        && !NodeAddressesMatch(TargetedAddrs.GetValue(side), TargetedAddrsFound.GetValue(side)))
                    {
                        foundAll = false;
                    }
                }
            }
            return foundAll;
        }

        /// <summary>
        /// Records nodeAddress on every side whose target it matches, so both sides if both targets
        /// are equal, then reports whether all valid targets are found; requires a targeted run,
        /// since both pairs are dereferenced.
        /// </summary>
        public bool ProcessTargetAddress(string nodeAddress)
        {


            lock (_targetedAddrsLock)
            {
                foreach (Side side in SideHelper.GenericBinauralSingleSideIterator)
                {
                    if (NodeAddressesMatch(nodeAddress, TargetedAddrs.GetValue(side)))
                    {
                        TargetedAddrsFound.SetValue(side, nodeAddress);
                    }
                }
            }

            return FoundAllTargets();
        }

        /// <summary>
        /// Both addresses must be valid, and trailing NULs are then ignored, so "A1\0\0" matches
        /// "A1" while two "0" values never match.
        /// </summary>
        public static bool NodeAddressesMatch(string addr1, string addr2)
        {
            if (!BleAddressHelper.IsBleAddressValid(addr1) || !BleAddressHelper.IsBleAddressValid(addr2))
            {
                return false;
            }

            return addr1.TrimEnd('\0') == addr2.TrimEnd('\0');
        }

        /// <summary>
        /// Resets the found targets, then succeeds only if every side with a valid address also has
        /// a mapped connection address. If both sides are valid but only Right is mapped, the two
        /// side sets differ, false is returned and Start begins with address collection.
        /// </summary>
        bool SetupTargetedDiscovery()
        {
            lock (_targetedAddrsLock)
            {
                TargetedAddrsFound = new GenericPair<string>("0",
                    "0");

                // identify all ADDRESSES that EXIST
                var sidesWithBLEAddrTargets = _targetedAddrs.GetTrueSide((str, side) => BleAddressHelper.IsBleAddressValid(str));
                // identify all ADDRESSES that have a known CONNECTION ADDR and ARE THEREFORE DISCOVERABLE
                var sidesWithBLEConnectionAddrTargets = _targetedAddrs.GetTrueSide((str, side) =>
                {
                    var conAddr = GetConnectionAddrFromInstrumentAddr(str);
                    if (conAddr == null) return false;
                    var ba = conAddr.BLEAddress;
                    return true;
                });

                // if every address that exists is discoverable
                if (sidesWithBLEAddrTargets == sidesWithBLEConnectionAddrTargets)
                {
                    // Replaces the connection address list with copies of the mapped entries,
                    // skipping instrument addresses that have no entry.
                    List<BLEConnectionAddressAndCharacteristics> connectionAddrs = new List<BLEConnectionAddressAndCharacteristics>();

                    foreach (string instAddr in _targetedAddrs.Enumerate())
                    {
                        var connAddr = GetConnectionAddrFromInstrumentAddr(instAddr);
                        if (!String.IsNullOrEmpty(connAddr?.BLEAddress.ToString()))
                        {
                            connectionAddrs.Add(new BLEConnectionAddressAndCharacteristics(connAddr.BLEAddress,
                                connAddr.IsConnectionValid,
                                connAddr.SignalStrength));
                        }
                    }

                    SetConnectionAddrs(connectionAddrs);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Discovery info is keyed by connection address with the latest value winning; the
        /// instrument-to-connection mapping is then added with the first value winning, so later
        /// targeted runs can skip address collection. Every call raises an update.
        /// </summary>
        public void AddOrUpdateWirelessAidDiscoveryInfo(BLEConnectionAddressAndCharacteristics connectionAddress, WirelessAidDiscoveryInfo aidInfo)
        {
            lock (_wirelessAidDiscoveryInfosLock)
            {
                if (_wirelessAidDiscoveryInfos.ContainsKey(connectionAddress.BLEAddress))
                {
                    _wirelessAidDiscoveryInfos[connectionAddress.BLEAddress] = aidInfo;
                }
                else
                {
                    _wirelessAidDiscoveryInfos.Add(connectionAddress.BLEAddress, aidInfo);
                }
            }

            AddAddressMapEntry(aidInfo.NodeAddress, connectionAddress);
            FireUpdateEvent();
        }

        /// <summary>
        /// The handler gets a new list copied under the lock, so later dictionary changes do not
        /// alter it; when no marshaling is needed, the handler runs while the lock is held.
        /// </summary>
        void FireUpdateEvent()
        {
            if (_onUpdateHandler != null)
            {
                lock (_wirelessAidDiscoveryInfosLock)
                {
                    List<WirelessAidDiscoveryInfo> infos = _wirelessAidDiscoveryInfos.Values.ToList();
                    BeginInvoke(() => _onUpdateHandler(infos));
                }

                Log("...FIRING UPDATE");
            }
        }

        public bool IsStarted { get; private set; }
        public bool IsAborted { get; private set; }
        public bool IsCompleted { get; private set; }
        public bool IsShuttingDown { get; private set; }

        /// <summary>
        /// True from Start until the completion path runs, and false as soon as Shutdown is called.
        /// </summary>
        public bool IsExecuting()
        {
            return IsStarted && !IsCompleted && !IsAborted;
        }

        /// <summary>
        /// Setting IsAborted before aborting the current state makes a continuation that runs
        /// afterwards end the chain instead of entering the next state, and the completion handler
        /// then reports aborted.
        /// </summary>
        public void Shutdown()
        {
            IsAborted = true;
            IsShuttingDown = true;
            if (_currentState != null)
            {
                _currentState.Abort();
            }
            Log("BleDiscoveryStateMachine.Shutdown() called");
        }

        public void Log(string str)
        {
        }
    }
}
