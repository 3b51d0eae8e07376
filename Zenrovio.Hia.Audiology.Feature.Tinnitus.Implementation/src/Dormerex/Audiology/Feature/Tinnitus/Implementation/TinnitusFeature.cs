/*
 * Exposes the tinnitus feature of a fitting session as one MEF export that builds and caches
 * per-memory controllers (memory, band, fluctuation and stimulus shape) and forwards
 * hearing-instrument notifications to them. Controllers are created lazily by private dictionary
 * properties that compare the cached count with the instrument's available memories and add only
 * the memories still missing. Construction only stores the imported notification centers and
 * observers and resolves three providers from the factory. Initialize must then subscribe the
 * instance to the ten notification centers, after which each Signal overload routes its
 * notification to the matching controller or to the tinnitus provider. Wizard-level, mute and copy
 * operations mostly pass straight through to the tinnitus provider.
 */
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    /// <summary>
    /// Exported only under ITinnitusFeature, so MEF consumers see that contract while the
    /// notification interfaces are reached through the subscriptions made in Initialize.
    /// </summary>
    [Export(typeof(ITinnitusFeature))]
    internal sealed class TinnitusFeature : ITinnitusFeature,
        IFeature,
        IFeatureNotification<IMemoryEnvironmentUpdateNotification>,
        IFeatureNotification<IMemoryEnvironmentChangeNotification>,
        IFeatureNotification<IMuteNotification>,
        IFeatureNotification<IBestFitChangeNotification>,
        IFeatureNotification<IBestFitRuleToBeRunNotification>,
        IFeatureNotification<ITestModeNotification>,
        IFeatureNotification<ISyncMemoryAdjustmentsNotification>,
        IFeatureNotification<IMemoryInitializationNotification>,
        IFeatureNotification<ISyncMemoriesNotification>,
        IFeatureNotification<IMatchTinnitusStimulusLevelNotification>,
        IFeatureNotification<IInstrumentMatrixChangedNotification>
    {
        /// <summary>
        /// Kept so every controller created later can resolve its own providers from the same
        /// factory.
        /// </summary>
        private IAudiologyProviderFactory _providerFactory;

        /// <summary>
        /// Keyed first by memory index and then by band index; filled only through
        /// InitializeBandControllers and read through the _bandControllers property, which tops it
        /// up when memories are added.
        /// </summary>
        private readonly IDictionary<int, Dictionary<int, TinnitusBandController>> _backingBandControllers = new Dictionary<int, Dictionary<int, TinnitusBandController>>();

        #region Controllers

        private readonly IDictionary<int, TinnitusStimulusShapeController> _backingStimulusShapeControllers = new Dictionary<int, TinnitusStimulusShapeController>(); // Note: Do not use this member directly. Please use "_stimulusShapeControllers" instead.
        private readonly IDictionary<int, TinnitusFluctuationController> _backingFluctuationControllers = new Dictionary<int, TinnitusFluctuationController>(); // Note: Do not use this member directly. Please use "_fluctuationControllers" instead.
        /// <summary>
        /// Read through _memoryControllers, which adds missing memories before returning it, in the
        /// same way as the two dictionaries above.
        /// </summary>
        private readonly IDictionary<int, TinnitusMemoryController> _backingMemoryControllers = new Dictionary<int, TinnitusMemoryController>();

        #endregion Controllers

        #region Constructor

        /// <summary>
        /// Private constructor used by MEF through ImportingConstructor; it does no subscription,
        /// so no notification reaches this instance until Initialize is called.
        /// </summary>
        [ImportingConstructor]
        private TinnitusFeature([Import] IFeatureNotificationCenter<IMemoryEnvironmentUpdateNotification> memoryEnvironmentNotificationCenter,
            [Import] IFeatureNotificationCenter<IMemoryEnvironmentChangeNotification> memoryChangeEnvironmentNotificationCenter,
            [Import] IFeatureNotificationCenter<IMuteNotification> muteNotificationCenter,
            [Import] IFeatureNotificationCenter<IBestFitRuleToBeRunNotification> bestFitRuleToBeRunNotificationCenter,
            [Import] IFeatureNotificationCenter<IMemoryInitializationNotification> memoryInitializationNotificationCenter,
            [Import] IFeatureNotificationCenter<ITestModeNotification> testModeNotificationCenter,
            [Import] IFeatureNotificationCenter<ISyncMemoryAdjustmentsNotification> syncMemoryAdjustmentNotificationCenter,
            [Import] IFeatureNotificationCenter<ISyncMemoriesNotification> syncMemoriesNotificationCenter,
            [Import] IFeatureNotificationCenter<IMatchTinnitusStimulusLevelNotification> matchStimulusLevelNotificationCenter,
            [Import] IFeatureNotificationCenter<IInstrumentMatrixChangedNotification> matrixChangedNotificationCenter,
            [Import] IFeatureEventBusObserver<TinnitusStateChange> tinnitusStateChangeObserver,
            [Import] IFeatureEventBusObserver<FluctuationStateChange> fluctuationStateChangeObserver,
            [Import] IFeatureEventBusObserver<TinnitusStimulusShapeStateChange> stimulusShapeStateChangeObserver,
            [Import] IAudiologyProviderFactory providerFactory,
            [Import] ITinnitusUserControlReserveOutputCalculator reserveOutputCalculator)
        {
            // Stored for later controller creation; the three providers below are resolved from it
            // once here and reused for the object's lifetime.
            _providerFactory = providerFactory;

            MemoryEnvironmentNotificationCenter = memoryEnvironmentNotificationCenter;
            MemoryChangeEnvironmentNotificationCenter = memoryChangeEnvironmentNotificationCenter;
            MuteNotificationCenter = muteNotificationCenter;
            BestFitRuleToBeRunNotificationCenter = bestFitRuleToBeRunNotificationCenter;
            TestModeNotificationCenter = testModeNotificationCenter;
            SyncMemoryAdjustmentNotificationCenter = syncMemoryAdjustmentNotificationCenter;
            MemoryInitializationNotificationCenter = memoryInitializationNotificationCenter;
            SyncMemoriesNotificationCenter = syncMemoriesNotificationCenter;
            MatchStimulusLevelNotificationCenter = matchStimulusLevelNotificationCenter;
            MatrixChangedNotificationCenter = matrixChangedNotificationCenter;

            TinnitusStateChangeObserver = tinnitusStateChangeObserver;
            FluctuationStateChangeObserver = fluctuationStateChangeObserver;
            StimulusShapeStateChangeObserver = stimulusShapeStateChangeObserver;

            // The three providers are cached once, so GetAudiologyProvider and every lookup below
            // return these same instances rather than asking the factory again.
            InstrumentStateProvider = providerFactory.GetAudiologyProvider<IInstrumentStateProvider>();
            TinnitusProvider = providerFactory.GetAudiologyProvider<IInstrumentTinnitusProvider>();
            MemoryEnvironmentProvider = providerFactory.GetAudiologyProvider<IMemoryEnvironmentProvider>();

            ReserveOutputCalculator = reserveOutputCalculator;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// These properties are assigned only in the constructor in this code and act as read-only
        /// dependencies afterwards.
        /// </summary>
        private ITinnitusUserControlReserveOutputCalculator ReserveOutputCalculator { get; set; }

        private IFeatureNotificationCenter<IMemoryEnvironmentUpdateNotification> MemoryEnvironmentNotificationCenter { get; set; }

        private IFeatureNotificationCenter<IMemoryEnvironmentChangeNotification> MemoryChangeEnvironmentNotificationCenter { get; set; }

        private IFeatureNotificationCenter<IMuteNotification> MuteNotificationCenter { get; set; }

        private IFeatureNotificationCenter<IBestFitRuleToBeRunNotification> BestFitRuleToBeRunNotificationCenter { get; set; }

        private IFeatureNotificationCenter<ITestModeNotification> TestModeNotificationCenter { get; set; }

        private IFeatureNotificationCenter<ISyncMemoryAdjustmentsNotification> SyncMemoryAdjustmentNotificationCenter { get; set; }

        private IFeatureNotificationCenter<IMemoryInitializationNotification> MemoryInitializationNotificationCenter { get; set; }

        private IFeatureNotificationCenter<ISyncMemoriesNotification> SyncMemoriesNotificationCenter { get; set; }

        private IFeatureNotificationCenter<IMatchTinnitusStimulusLevelNotification> MatchStimulusLevelNotificationCenter { get; set; }

        private IFeatureNotificationCenter<IInstrumentMatrixChangedNotification> MatrixChangedNotificationCenter { get; set; }

        private IInstrumentStateProvider InstrumentStateProvider { get; set; }

        private IInstrumentTinnitusProvider TinnitusProvider { get; set; }

        private IMemoryEnvironmentProvider MemoryEnvironmentProvider { get; set; }

        private IFeatureEventBusObserver<TinnitusStateChange> TinnitusStateChangeObserver { get; set; }

        private IFeatureEventBusObserver<FluctuationStateChange> FluctuationStateChangeObserver { get; set; }

        private IFeatureEventBusObserver<TinnitusStimulusShapeStateChange> StimulusShapeStateChangeObserver { get; set; }

        #endregion Properties

        #region Methods

        #region Feature methods

        #region Memory environment notification

        /// <summary>
        /// Respond to a Memory Environment Update Notification.
        /// </summary>
        /// <param name="memoryEnvironmentUpdateNotification"></param>
        private void RespondToMemoryEnvironmentUpdate(IMemoryEnvironmentUpdateNotification memoryEnvironmentUpdateNotification)
        {
            // The dictionary indexer throws KeyNotFoundException when the notification names a
            // memory not in the instrument's available memories; the fixed true is passed through
            // to the memory controller with the target-match flag.
            _memoryControllers[memoryEnvironmentUpdateNotification.MemoryIndex].RespondToMemoryEnvironmentUpdate(memoryEnvironmentUpdateNotification.IsTargetMatch, true);
        }

        /// <summary>
        /// Respond to a Memory Environment Change notification.
        /// </summary>
        /// <param name="memoryEnvironmentChangeNotification"></param>
        private void RespondToMemoryEnvironmentChange(IMemoryEnvironmentChangeNotification memoryEnvironmentChangeNotification)
        {
            // Same lookup rule as the update case: an unknown memory index throws rather than
            // being ignored.
            _memoryControllers[memoryEnvironmentChangeNotification.MemoryIndex].RespondToMemoryEnvironmentChange(memoryEnvironmentChangeNotification.OldEnvironmentID,
                                                                                                                  memoryEnvironmentChangeNotification.NewEnvironmentID);
        }

        #endregion Memory environment notification

        /// <summary>
        /// Gets an ITinnitusBandController for the memory/band combination.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="bandIndex"></param>
        /// <returns></returns>
        public ITinnitusBandController GetBandController(int memoryIndex, int bandIndex)
        {
            // Membership is checked against the instrument's current available memories, not
            // against the cached dictionary, so a memory the instrument no longer reports yields
            // null here.
            var availableMemories = InstrumentStateProvider.AvailableMemories;
            // Example: with BandCount 4, bandIndex 3 passes and bandIndex 4 returns null; reading
            // _bandControllers in the true branch creates the memory's band controllers on first
            // use.
            if (availableMemories.Contains(memoryIndex) && (bandIndex < TinnitusProvider.BandCount))
            {
                return _bandControllers[memoryIndex][bandIndex];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Lazily tops up the band cache whenever its memory count differs from the instrument's;
        /// e.g. available memories {0,1,2} with cached {0,1} gives 2 != 3, so memory 2 gets
        /// BandCount new controllers while 0 and 1 keep theirs.
        /// </summary>
        private IDictionary<int, Dictionary<int, TinnitusBandController>> _bandControllers
        {
            get
            {
                // Only the count is compared, so the check is cheap but relies on
                // InitializeBandControllers adding each missing memory exactly once.
                if (_backingBandControllers.Count != InstrumentStateProvider.AvailableMemories.Count())
                {
                    InitializeBandControllers();
                }
                return _backingBandControllers;
            }
        }

        /// <summary>
        /// Iterator: the filter runs anew on each enumeration, so the result follows the current
        /// StimulusEnabled state and may trigger memory-controller creation when first enumerated.
        /// </summary>
        internal IEnumerable<TinnitusMemoryController> MemoriesWithStimulusEnabled
        {
            get
            {
                foreach (var controller in _memoryControllers.Values)
                {
                    if (controller.StimulusEnabled)
                    {
                        yield return controller;
                    }
                }
            }
        }

        /// <summary>
        /// Also deferred; enumerating it can create missing memory controllers through
        /// _memoryControllers.
        /// </summary>
        internal IEnumerable<TinnitusMemoryController> AllMemoryControllers
        {
            get
            {
                foreach (var controller in _memoryControllers.Values)
                {
                    yield return controller;
                }
            }
        }

        /// <summary>
        /// Because this is an iterator, the lookup of memoryIndex only runs on the first MoveNext,
        /// so an unknown memory throws KeyNotFoundException at enumeration time rather than at the
        /// call.
        /// </summary>
        internal IEnumerable<TinnitusBandController> AllBandControllersForMemoryIndex(int memoryIndex)
        {
            foreach (var controller in _bandControllers[memoryIndex].Values)
            {
                yield return controller;
            }
        }

        /// <summary>
        /// Adds entries only for memories not yet present, so existing band controllers and their
        /// state survive repeated calls.
        /// </summary>
        private void InitializeBandControllers()
        {
            foreach (int memoryIndex in InstrumentStateProvider.AvailableMemories)
            {
                if (!_backingBandControllers.ContainsKey(memoryIndex))
                {
                    _backingBandControllers.Add(memoryIndex, new Dictionary<int, TinnitusBandController>());
                    // One controller per band from 0 up to BandCount minus 1, all sharing the
                    // provider factory and the reserve output calculator.
                    for (int bandIndex = 0; bandIndex < TinnitusProvider.BandCount; bandIndex++)
                    {
                        _backingBandControllers[memoryIndex].Add(bandIndex, new TinnitusBandController(_providerFactory, memoryIndex, bandIndex, ReserveOutputCalculator));
                    }
                }
            }
        }

        /// <summary>
        /// Same add-only pattern as the band cache; each fluctuation controller gets the tinnitus
        /// and fluctuation state-change observers.
        /// </summary>
        private void InitializeFluctuationControllers()
        {
            foreach (int memoryIndex in InstrumentStateProvider.AvailableMemories)
            {
                if (!_backingFluctuationControllers.ContainsKey(memoryIndex))
                {
                    _backingFluctuationControllers.Add(memoryIndex, new TinnitusFluctuationController(memoryIndex, _providerFactory, TinnitusStateChangeObserver, FluctuationStateChangeObserver));
                }
            }
        }

        /// <summary>
        /// Reached only when the provider supports stimulus shapes, because the
        /// _stimulusShapeControllers getter guards the call.
        /// </summary>
        private void InitializeStimulusShapeControllers()
        {
            foreach (int memoryIndex in InstrumentStateProvider.AvailableMemories)
            {
                if (!_backingStimulusShapeControllers.ContainsKey(memoryIndex))
                {
                    _backingStimulusShapeControllers.Add(memoryIndex, new TinnitusStimulusShapeController(memoryIndex, _providerFactory, TinnitusStateChangeObserver, StimulusShapeStateChangeObserver));
                }
            }
        }

        /// <summary>
        /// Gets an ITinnitusFluctuationController for the memory index.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        public ITinnitusFluctuationController GetFluctuationController(int memoryIndex)
        {
            // Reading _fluctuationControllers first tops up the cache, so a newly available memory
            // gets its controller here; an index not in the cache returns null instead of
            // throwing.
            if (_fluctuationControllers.ContainsKey(memoryIndex))
            {
                return _fluctuationControllers[memoryIndex];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets an <see cref="ITinnitusStimulusShapeController"/> for the memory index.
        /// </summary>
        /// <param name="memoryIndex">A memory index</param>
        /// <returns>An <see cref="ITinnitusStimulusShapeController"/> for the given memory index</returns>
        public ITinnitusStimulusShapeController GetStimulusShapeController(int memoryIndex)
        {
            // When the instrument does not support stimulus shapes the cache stays empty, so this
            // returns null for every memory index.
            if (_stimulusShapeControllers.ContainsKey(memoryIndex))
            {
                return _stimulusShapeControllers[memoryIndex];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets all the TinnitusStimulusShapeControllers
        /// </summary>
        private IDictionary<int, TinnitusStimulusShapeController> _stimulusShapeControllers
        {
            get
            {
                // Both conditions are needed: a count mismatch alone does not create shape
                // controllers unless the tinnitus provider reports stimulus shape support.
                if ((_backingStimulusShapeControllers.Count != InstrumentStateProvider.AvailableMemories.Count())
                    && TinnitusProvider.IsTinnitusStimulusShapeSupported)
                {
                    InitializeStimulusShapeControllers();
                }
                return _backingStimulusShapeControllers;
            }
        }

        /// <summary>
        /// Tops up the fluctuation cache on a count mismatch with the available memories, like the
        /// other controller dictionaries.
        /// </summary>
        private IDictionary<int, TinnitusFluctuationController> _fluctuationControllers
        {
            get
            {
                if (_backingFluctuationControllers.Count != InstrumentStateProvider.AvailableMemories.Count())
                {
                    InitializeFluctuationControllers();
                }
                return _backingFluctuationControllers;
            }
        }

        /// <summary>
        /// Each memory controller receives this feature instance, so it can reach the feature's
        /// members, together with the tinnitus and stimulus shape observers.
        /// </summary>
        private void InitializeMemoryControllers()
        {
            foreach (int memoryIndex in InstrumentStateProvider.AvailableMemories)
            {
                if (!_backingMemoryControllers.ContainsKey(memoryIndex))
                {
                    // Created once per memory index; later calls keep the existing controller
                    // because of the ContainsKey guard.
                    var controller = new TinnitusMemoryController(this, memoryIndex, _providerFactory, TinnitusStateChangeObserver, StimulusShapeStateChangeObserver);
                    _backingMemoryControllers.Add(memoryIndex, controller);
                }
            }
        }

        /// <summary>
        /// Gets an ITinnitusMemoryController for the memory index.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        public ITinnitusMemoryController GetMemoryController(int memoryIndex)
        {
            // Unlike the Signal handlers, which index directly and throw, this lookup returns null
            // for a memory index not in the cache.
            if (_memoryControllers.ContainsKey(memoryIndex))
            {
                return _memoryControllers[memoryIndex];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Central access point for memory controllers: every Signal handler and copy operation
        /// goes through it, so each of them may create controllers for newly available memories.
        /// </summary>
        private IDictionary<int, TinnitusMemoryController> _memoryControllers
        {
            get
            {
                if (_backingMemoryControllers.Count != InstrumentStateProvider.AvailableMemories.Count())
                {
                    InitializeMemoryControllers();
                }
                return _backingMemoryControllers;
            }
        }

        public ITinnitusUserLevelControl GetUserLevelController()
        {
            throw new NotImplementedException();
        }

        public ITinnitusT2OnDemandControl GetT2OnDemandController()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Mute the Tinnitus stimulus at the instrument level.
        /// </summary>
        public void Mute()
        {
            // Mutes at the instrument level through the provider; per-memory stimulus settings are
            // not touched here.
            TinnitusProvider.MuteTinnitusStimulus();
        }

        /// <summary>
        /// Unmute the Tinnitus stimulus at the instrument level.
        /// </summary>
        public void Unmute()
        {
            // Counterpart of Mute, again applied only through the tinnitus provider.
            TinnitusProvider.UnmuteTinnitusStimulus();
        }

        /// <summary>
        /// 318540, 318511 - Need to not show configuration page once a nonSpecialStimulation
        /// tonal tinnitus is active in the fit, and allow the mute to do its thing
        /// </summary>
        public bool IsMuted
        {
            // Read live from the provider on each access, so it reflects mute changes made through
            // Mute, Unmute or the mute notification.
            get { return TinnitusProvider.IsTinnitusMuted; }
        }

        /// <summary>
        /// Will force turn off the stimulus while running a DAT.
        /// Don't want to use the Mute notification since it is too difficult to tell the difference
        /// between Mute and ForceOff, and don't want Mute settings to be affected by running a DAT.
        /// </summary>
        public void TurnOffForHearingAidTest()
        {
            // Iterates the cached controllers, after the getter has added any missing memories,
            // and passes each controller its own memory index.
            foreach (var memoryController in _memoryControllers.Values)
            {
                memoryController.ForceOffDueToHearingAidTest(memoryController.MemoryIndex);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the feature is allowed for pediatric patients.
        /// </summary>
        public bool IsAllowedForPediatric
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Disables the feature while the Feedback Canceller is being initialized.
        /// </summary>
        public void DisableForFeedbackCancellerInit()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Enables the feature after the Feedback Canceller is done initializing.
        /// </summary>
        public void EnableAfterFeedbackCancellerInit()
        {
            throw new NotImplementedException();
        }

        #region Best Fit notification

        /// <summary>
        /// Respond to a Best Fit Change notification.
        /// </summary>
        /// <param name="memoryIndex"></param>
        private void RespondToBestFit(int memoryIndex)
        {}

        #endregion Best Fit notification

        #endregion Feature methods

        #region Notification methods

        #region Memory environment notification

        /// <summary>
        /// Entry point used by the memory environment update notification center once Initialize
        /// has subscribed this instance.
        /// </summary>
        public void Signal(IMemoryEnvironmentUpdateNotification notification)
        {
            RespondToMemoryEnvironmentUpdate(notification);
        }

        /// <summary>
        /// Entry point for memory environment change notifications, forwarded with the old and new
        /// environment IDs.
        /// </summary>
        public void Signal(IMemoryEnvironmentChangeNotification notification)
        {
            RespondToMemoryEnvironmentChange(notification);
        }

        #endregion Memory environment notification

        #region TinnitusMute notification

        /// <summary>
        /// Gets a collection of all the linked memories
        /// </summary>
        public IEnumerable<int> TinnitusLinkedMemories
        {
            get
            {
                // Starts from the instrument's linked memories rather than all available memories,
                // then keeps only those whose memory controller has the stimulus enabled.
                var fittedMemories = InstrumentStateProvider.LinkedMemories;

                foreach (var memoryIndex in fittedMemories)
                {
                    // Deferred like the other iterators: the StimulusEnabled check runs on
                    // enumeration, and a linked memory with no cached controller makes
                    // GetMemoryController return null here.
                    if (this.GetMemoryController(memoryIndex).StimulusEnabled)
                    {
                        yield return memoryIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the notification's single MuteState flag onto Mute when true and Unmute when false.
        /// </summary>
        public void Signal(IMuteNotification notification)
        {
            if (notification.MuteState)
            {
                Mute();
            }
            else
            {
                Unmute();
            }
        }

        /// <summary>
        /// Creation is refused with an exception while either pending flag below is true; otherwise
        /// a new transaction object wrapping this feature is returned for the caller to dispose.
        /// </summary>
        public IDisposable CreateDisableForAdvancedRealEarTransaction()
        {
            CheckPendingTransactions();
            return new TinnitusAdvancedRealEarTransaction(this);
        }

        /// <summary>
        /// Publicly settable flag that CheckPendingTransactions reads to block creation of both
        /// transaction kinds.
        /// </summary>
        public bool DisabledPendingAdvancedRealEarTransactionComplete { get; set; }

        /// <summary>
        /// Same guard as the real-ear transaction: a pending flag of either kind blocks this one
        /// too.
        /// </summary>
        public IDisposable CreateDisableForFeedbackCancellerInitTransaction()
        {
            CheckPendingTransactions();
            return new TinnitusFeedbackCancellerInitTransaction(this);
        }

        public bool DisabledPendingFeedbackCancellerInitTransactionComplete { get; set; }

        /// <summary>
        /// Throws a plain Exception instead of returning a result, so callers creating transactions
        /// must expect it whenever either flag is set.
        /// </summary>
        private void CheckPendingTransactions()
        {
            if (DisabledPendingAdvancedRealEarTransactionComplete
                || DisabledPendingFeedbackCancellerInitTransactionComplete)
            {
                throw new Exception("Not allowed to create transactions when other transactions are pending");
            }
        }

        /// <summary>
        /// Provides number of bands for this feature.
        /// </summary>
        public int BandCount
        {
            // Read from the provider on each access; GetBandController and the copy loop use the
            // same value as their upper band bound.
            get { return TinnitusProvider.BandCount; }
        }

        /// <summary>
        /// Get a list of channels per frequency group.
        /// </summary>
        public List<int> ChannelsPerGroup
        {
            // Passed through from the provider; the returned list comes straight from it.
            get { return TinnitusProvider.ChannelsPerGroup; }
        }

        #endregion TinnitusMute notification

        #region IAudiologyProviderConsumer methods

        /// <summary>
        /// Gets a known provider.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public T GetAudiologyProvider<T>() where T : IAudiologyProvider
        {
            // Matches on the exact requested interface type; the double cast through object is
            // needed because T is generic and cannot be cast directly from the property types.
            if (typeof(T) == typeof(IInstrumentStateProvider)) { return (T)(object)InstrumentStateProvider; }
            if (typeof(T) == typeof(IInstrumentTinnitusProvider)) { return (T)(object)TinnitusProvider; }
            if (typeof(T) == typeof(IMemoryEnvironmentProvider)) { return (T)(object)MemoryEnvironmentProvider; }
            // Any other provider type yields default(T), which is null for interface types, so
            // callers must handle a missing provider.
            return default(T);
        }

        #endregion IAudiologyProviderConsumer methods

        #region Common methods

        /// <summary>
        /// Performs any logic necessary just after the feature is created but
        /// prior to becoming available for use.
        /// </summary>
        public void Initialize()
        {
            // Subscribes this one instance to all ten notification centers passed to the
            // constructor; until this runs none of the Signal overloads is called by those
            // centers.
            MemoryEnvironmentNotificationCenter.SubscribeToNotification(this);
            MemoryChangeEnvironmentNotificationCenter.SubscribeToNotification(this);
            MuteNotificationCenter.SubscribeToNotification(this);
            BestFitRuleToBeRunNotificationCenter.SubscribeToNotification(this);
            TestModeNotificationCenter.SubscribeToNotification(this);
            SyncMemoryAdjustmentNotificationCenter.SubscribeToNotification(this);
            MemoryInitializationNotificationCenter.SubscribeToNotification(this);
            SyncMemoriesNotificationCenter.SubscribeToNotification(this);
            MatchStimulusLevelNotificationCenter.SubscribeToNotification(this);
            MatrixChangedNotificationCenter.SubscribeToNotification(this);
        }

        #endregion Common methods

        /// <summary>
        /// Forwards the memory index from the notification to the memory-initialization rules
        /// handler.
        /// </summary>
        public void Signal(IMemoryInitializationNotification notification)
        {
            RespondToMemoryInitializationRules(notification.MemoryIndex);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the memory is not among the cached controllers after
        /// top-up.
        /// </summary>
        private void RespondToMemoryInitializationRules(int memoryIndex)
        {
            _memoryControllers[memoryIndex].RespondToMemoryInitializationRules();
        }

        /// <summary>
        /// Forwards only the memory index to RespondToBestFit.
        /// </summary>
        public void Signal(IBestFitChangeNotification notification)
        {
            RespondToBestFit(notification.MemoryIndex);
        }

        /// <summary>
        /// Passes the adult flag and tinnitus target-match flag unchanged to the memory controller.
        /// </summary>
        public void Signal(IBestFitRuleToBeRunNotification notification)
        {
            RespondToBestFitRules(notification.MemoryIndex, notification.Adult, notification.TinnitusTargetMatch);
        }

        private void RespondToBestFitRules(int memoryIndex, bool isAdult, bool tinnitusTargetMatch)
        {
            // Direct indexing: a memory index outside the available memories throws instead of
            // being skipped.
            _memoryControllers[memoryIndex].RespondToBestFitRules(isAdult, tinnitusTargetMatch);
        }

        public void Signal(ITestModeNotification notification)
        {
            // The notification's content is not read; any test mode notification forces the
            // stimulus off.
            RespondToTestModeNotification();
        }

        private void RespondToTestModeNotification()
        {
            // Iterates the instrument's available memories instead of the cached controller
            // values; each index is present after the first indexer read tops up the cache.
            foreach (var memoryIndex in InstrumentStateProvider.AvailableMemories)
            {
                _memoryControllers[memoryIndex].ForceOffDueToHearingAidTest(memoryIndex);
            }
        }

        /// <summary>
        /// Carries the notification's Trusted flag through as isTrusted.
        /// </summary>
        public void Signal(ISyncMemoryAdjustmentsNotification notification)
        {
            RespondToSyncMemoryAdjustmentNotification(notification.MemoryIndex, notification.Trusted);
        }

        /// <summary>
        /// Order matters: the provider syncs the memory's adjustments first, the memory controller
        /// then runs its post-sync logic on the synced state, and stimulus shape options are
        /// refreshed last.
        /// </summary>
        private void RespondToSyncMemoryAdjustmentNotification(int memoryIndex, bool isTrusted)
        {
            TinnitusProvider.SyncMemoryAdjustments(memoryIndex, isTrusted);

            _memoryControllers[memoryIndex].RespondToRunBusinessLogicPostSync();

            // The shape options are refreshed only when the provider supports stimulus shapes,
            // matching the guard used for shape controllers.
            if (TinnitusProvider.IsTinnitusStimulusShapeSupported)
            {
                TinnitusProvider.UpdateStimulusShapeOptions(memoryIndex);
            }
        }

        public void Signal(ISyncMemoriesNotification notification)
        {
            RespondToSyncMemories(notification.MemoryIndex);
        }

        /// <summary>
        /// Delegates entirely to the memory controller for the given index; an unknown index throws
        /// KeyNotFoundException.
        /// </summary>
        private void RespondToSyncMemories(int memoryIndex)
        {
            _memoryControllers[memoryIndex].RespondToSyncMemories();
        }

        public void Signal(IMatchTinnitusStimulusLevelNotification notification)
        {
            RespondToMatchStimulusLevel(notification.MemoryIndex, notification.BandIndex, notification.TargetStimulusLevel);
        }

        /// <summary>
        /// Both indexers throw for an unknown memory or a band index outside 0 to BandCount minus
        /// 1, unlike GetBandController, which returns null.
        /// </summary>
        private void RespondToMatchStimulusLevel(int memoryIndex, int bandIndex, double targetStimulusLevel)
        {
            _bandControllers[memoryIndex][bandIndex].MatchStimulusLevel(targetStimulusLevel);
        }

        /// <summary>
        /// Gets a value indicating whether any memory is set to tinnitus.
        /// </summary>
        public bool IsAnyMemorySetToTinnitus
        {
            // Read live from the provider, not computed from the cached memory controllers.
            get { return TinnitusProvider.IsAnyMemorySetToTinnitus; }
        }

        /// <summary>
        /// The matrix change is handled entirely by the provider; the notification's content is not
        /// read here.
        /// </summary>
        public void Signal(IInstrumentMatrixChangedNotification notification)
        {
            TinnitusProvider.RespondToInstrumentMatrixChange();
        }

        /// <summary>
        /// To be used from the copy memory function
        /// </summary>
        /// <param name="sourceIndex"></param>
        /// <param name="destinationIndex"></param>
        /// <returns></returns>
        public bool CopyTinnitusSettingsFromMemoryToMemory(int sourceIndex, int destinationIndex)
        {
            // Returns false without changing anything when either memory has no controller after
            // the cache top-up.
            if (!_memoryControllers.ContainsKey(sourceIndex) || !_memoryControllers.ContainsKey(destinationIndex))
            {
                return false;
            }

            var sourceMemory = _memoryControllers[sourceIndex];
            var destinationMemory = _memoryControllers[destinationIndex];
            
            // A second early exit: both memories must report the stimulus as available before
            // anything is copied, so a partial copy is not started.
            if (!sourceMemory.StimulusAvailable || !destinationMemory.StimulusAvailable)
            {
                return false;
            }

            // Copying runs in a fixed order: enabled flag, fluctuation option, mic mute state,
            // stimulus shape when supported, and finally per-band stimulus level positions.
            destinationMemory.StimulusEnabled = sourceMemory.StimulusEnabled;

            var selectedFluctuationLevel = TinnitusProvider.GetSelectedFluctuationOption(sourceIndex);
            TinnitusProvider.SetSelectedFluctuationOption(destinationIndex, selectedFluctuationLevel);

            // The mic state is set explicitly in both branches so the destination ends up matching
            // the source whatever its previous state was.
            if (TinnitusProvider.IsTinnitusMicMuted(sourceIndex))
            {
                TinnitusProvider.MuteTinnitusMic(destinationIndex);
            }
            else
            {
                TinnitusProvider.UnmuteTinnitusMic(destinationIndex);
            }

            // Skipped when stimulus shapes are unsupported, leaving the destination's shape
            // selection unchanged.
            if (TinnitusProvider.IsTinnitusStimulusShapeSupported)
            {
                // Copy tinnitus stimulus shape settings
                var selectedTinnitusStimulusShape = TinnitusProvider.GetSelectedStimulusShapeOption(sourceIndex);
                TinnitusProvider.SetSelectedStimulusShapeOption(destinationIndex, selectedTinnitusStimulusShape);
            }


            // Example: with BandCount 3, positions for bands 0, 1 and 2 are copied; both memories
            // already passed the controller checks above, so GetBandController is expected to
            // return controllers for each band.
            for (int i = 0; i < BandCount; i++)
            {
                var sourceBand = GetBandController(sourceIndex, i);
                var destinationBand = GetBandController(destinationIndex, i);

                destinationBand.StimulusLevelPosition = sourceBand.StimulusLevelPosition;
            }

            // True means every step above ran; the method never returns true after copying only
            // part of the settings.
            return true;
        }

        #endregion Notification methods

        #endregion Methods

        #region Tinnitus Wizard methods

        /// <summary>
        /// Pass-through flag from the provider that tells wizard callers whether mic mute is
        /// available.
        /// </summary>
        public bool IsTinnitusMicMuteSupported
        {
            get { return TinnitusProvider.IsTinnitusMicMuteSupported; }
        }

        public IEnumerable<double> GetMinimumDetectionLevels()
        {
            // Returns the provider's levels, called with a fixed false argument.
            return TinnitusProvider.GetMinimumDetectionLevels(false);
        }

        /// <summary>
        /// The provider stores the level first and only then is MinimumDetectionLevelChanged raised
        /// with the band index, so handlers read the updated value.
        /// </summary>
        public void SetMinimumDetectionLevel(int bandIndex, double acousticLevelAs2cc)
        {
            TinnitusProvider.SetMinimumDetectionLevel(bandIndex, acousticLevelAs2cc);
            MinimumDetectionLevelChanged?.Invoke(this, new TinnitusWizardLevelChangedArgs(bandIndex));
        }

        /// <summary>
        /// Raises the same event as SetMinimumDetectionLevel, so subscribers cannot tell which
        /// setter changed the band.
        /// </summary>
        public void SetActualMinimumDetectionLevel(int bandIndex, double acousticLevel)
        {
            TinnitusProvider.SetActualMinimumDetectionLevel(bandIndex, acousticLevel);
            MinimumDetectionLevelChanged?.Invoke(this, new TinnitusWizardLevelChangedArgs(bandIndex));
        }

        /// <summary>
        /// Unlike the two setters above, resetting to the default raises no
        /// MinimumDetectionLevelChanged event.
        /// </summary>
        public void SetDefaultMinimumDetectionLevel(int bandIndex)
        {
            TinnitusProvider.SetDefaultMinimumDetectionLevel(bandIndex);
        }

        /// <summary>
        /// Masking counterpart of GetMinimumDetectionLevels, also called with a fixed false
        /// argument.
        /// </summary>
        public IEnumerable<double> GetMinimumMaskingLevels()
        {
            return TinnitusProvider.GetMinimumMaskingLevels(false);
        }

        /// <summary>
        /// Stores the level through the provider and then raises MinimumMaskingLevelChanged for the
        /// band.
        /// </summary>
        public void SetMinimumMaskingLevel(int bandIndex, double acousticLevelAs2cc)
        {
            TinnitusProvider.SetMinimumMaskingLevel(bandIndex, acousticLevelAs2cc);
            MinimumMaskingLevelChanged?.Invoke(this, new TinnitusWizardLevelChangedArgs(bandIndex));
        }

        /// <summary>
        /// Raises the same masking event after the provider update, as SetMinimumMaskingLevel does.
        /// </summary>
        public void SetActualMinimumMaskingLevel(int bandIndex, double acousticLevel)
        {
            TinnitusProvider.SetActualMinimumMaskingLevel(bandIndex, acousticLevel);
            MinimumMaskingLevelChanged?.Invoke(this, new TinnitusWizardLevelChangedArgs(bandIndex));
        }

        /// <summary>
        /// Resets the band's masking level without raising MinimumMaskingLevelChanged.
        /// </summary>
        public void SetDefaultMinimumMaskingLevel(int bandIndex)
        {
            TinnitusProvider.SetDefaultMinimumMaskingLevel(bandIndex);
        }

        /// <summary>
        /// Raised only by the two detection-level setters, carrying the changed band index.
        /// </summary>
        public event EventHandler<TinnitusWizardLevelChangedArgs> MinimumDetectionLevelChanged;

        /// <summary>
        /// Raised only by the two masking-level setters, carrying the changed band index.
        /// </summary>
        public event EventHandler<TinnitusWizardLevelChangedArgs> MinimumMaskingLevelChanged;

        /// <summary>
        /// Read from the provider on each access; the feature keeps no wizard state of its own.
        /// </summary>
        public bool HasTinnitusWizardBeenRun
        {
            get { return TinnitusProvider.HasTinnitusWizardBeenRun; }
        }

        /// <summary>
        /// Public form of the refresh that RespondToSyncMemoryAdjustmentNotification runs after a
        /// sync, but here without the stimulus shape support check.
        /// </summary>
        public void UpdateStimulusShapeOptions(int memoryIndex)
        {
            TinnitusProvider.UpdateStimulusShapeOptions(memoryIndex);
        }

        /// <summary>
        /// In case of Audiogram shaped, the band adjustments should always match the audiogram levels minus correction at formula level.
        /// When tinnitus is turned On after sync (in SyncRule), but instrument side is tinnitus wizard run successfully then iterations are parked at MDL values.
        /// But in PC side it must be at target match (fmt2target match/ audiogram levels minus correction at formula level).
        /// </summary>        
        public void ForceBandAdjustmentsToAudiogramShapedLevels(int memoryIndex, bool applyCorrectionToAudiogramShaped)
        {
            // Band levels are reset first with a forced position refresh, so the stimulus shape
            // selected below is set against the refreshed levels.
            TinnitusProvider.SetDefaultBandLevels(memoryIndex, TinnitusStimulusShape.AudiogramShaped, forceAdjustmentPositionRefresh: true, applyCorrectionToAudiogramShaped);

            // Picks the first option whose Position equals the integer value of AudiogramShaped;
            // if no option matches, the band levels are still reset but the selected shape is left
            // unchanged.
            foreach (var tinnitusStimulusShape in TinnitusProvider.GetStimulusShapeOptions(memoryIndex))
            {
                if (tinnitusStimulusShape.Position == (int)TinnitusStimulusShape.AudiogramShaped)
                {
                    TinnitusProvider.SetSelectedStimulusShapeOption(memoryIndex, tinnitusStimulusShape);
                    return;
                }
            }
        }

        /// <summary>
        /// Same two-step pattern as the audiogram-shaped case, without the correction flag.
        /// </summary>
        public void ForceBandAdjustmentsToCustomShapedLevels(int memoryIndex)
        {
            TinnitusProvider.SetDefaultBandLevels(memoryIndex, TinnitusStimulusShape.Custom, forceAdjustmentPositionRefresh: true);

            // Selects the first option whose Position equals the integer value of Custom and
            // returns at once; with no match the selection stays as it was.
            foreach (var tinnitusStimulusShape in TinnitusProvider.GetStimulusShapeOptions(memoryIndex))
            {
                if (tinnitusStimulusShape.Position == (int)TinnitusStimulusShape.Custom)
                {
                    TinnitusProvider.SetSelectedStimulusShapeOption(memoryIndex, tinnitusStimulusShape);
                    return;
                }
            }
        }

        /// <summary>
        /// Handled entirely by the provider for the given memory.
        /// </summary>
        public void ForceBandAdjustmentsToMinimumDetectionLevels(int memoryIndex)
        {
            TinnitusProvider.ForceBandAdjustmentsToMinimumDetectionLevels(memoryIndex);
        }

        /// <summary>
        /// Passes the active band indexes to the provider, which decides how they apply to the
        /// memory's band adjustments.
        /// </summary>
        public void MuteSelectedBandAdjustments(int memoryIndex, IEnumerable<int> activeBandIndexes)
        {
            TinnitusProvider.MuteSelectedBandAdjustments(memoryIndex, activeBandIndexes);
        }

        /// <summary>
        /// Read live from the provider on each access.
        /// </summary>
        public bool CanSetCustomShapedStimulus
        {
            get
            {
                return TinnitusProvider.CanSetCustomShapedStimulus;
            }
        }

        /// <summary>
        /// One flag per band, as reported by the provider.
        /// </summary>
        public IEnumerable<bool> GetCouldNotTestMaskingLevelPerBand()
        {
            return TinnitusProvider.GetCouldNotTestMaskingLevelPerBand();
        }

        /// <summary>
        /// Marks the given band through the provider; no wizard event is raised.
        /// </summary>
        public void SetCouldNotTestMaskingLevelForBand(int bandIndex)
        {
            TinnitusProvider.SetCouldNotTestMaskingLevelForBand(bandIndex);
        }

        /// <summary>
        /// Maps each frequency group to its band indexes, straight from the provider.
        /// </summary>
        public Dictionary<int, List<int>> GetBandIndexesPerGroup()
        {
            return TinnitusProvider.GetBandIndexesPerGroup();
        }

        /// <summary>
        /// Passed through unchanged from the provider.
        /// </summary>
        public IEnumerable<int> GetFrequencyGroupsWithAcceptableCustomMeasurements()
        {
            return TinnitusProvider.GetFrequencyGroupsWithAcceptableCustomMeasurements();
        }

        #endregion Tinnitus Wizard methods
    }
}
