/*
 * Runs the tinnitus user-control feature, reacting to DTMF notifications through a T2 controller
 * and to gesture-adjustment and post-sync events through a level controller. The constructor
 * resolves the providers, creates the T2 controller and subscribes to DTMF notifications.
 * Initialize then hooks the provider events, creates the level controller and initializes the
 * reserve-output calculator, so it must run before gesture events are expected. Each controller is
 * created once and then reused. The gesture, post-sync and DTMF paths all end up calling Refresh,
 * which re-announces IsUserControlSetToAnyTinnitus.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    /// <summary>
    /// Exported under its concrete type rather than its interface, and the discovery class imports
    /// it by that same type.
    /// </summary>
    [Export(typeof(TinnitusUserControlFeature))]
    internal class TinnitusUserControlFeature : PropertyChangedHelper, ITinnitusUserControlFeature, IFeatureNotification<IDTMFChangeNotification>
    {
        protected ITinnitusUserControlReserveOutputCalculator ReserveOutputCalculator { get; set; }

        protected IAudiologyProviderFactory _providerFactory;

        private IInstrumentTinnitusProvider TinnitusProvider { get; set; }

        protected IUserControlTinnitusProvider TinnitusLevelControlProvider { get; set; }

        private ITinnitusUserControlReserveOutputFunctions TinnitusUserControlReserveOutputFunctions { get; set; }

        private ITinnitusBandReserveOutputFunctions TinnitusReserveOutputFunctions { get; set; }

        protected ITinnitusLevelController LevelController = null;

        private ITinnitusT2Controller T2Controller = null;

        private IFeatureNotificationCenter<IDTMFChangeNotification> DTMFChangeNotificationCenter { get; set; }


        [ImportingConstructor]
        protected TinnitusUserControlFeature(
            [Import]IAudiologyProviderFactory providerFactory,
            [Import]ITinnitusUserControlReserveOutputCalculator reserveOutputCalculator,
            [Import]IFeatureNotificationCenter<IDTMFChangeNotification> dtmfChangeNotificationCenter)
        {
            _providerFactory = providerFactory;
            TinnitusProvider = providerFactory.GetAudiologyProvider<IInstrumentTinnitusProvider>();
            TinnitusLevelControlProvider = providerFactory.GetAudiologyProvider<IUserControlTinnitusProvider>();
            TinnitusUserControlReserveOutputFunctions = providerFactory.GetAudiologyProvider<ITinnitusUserControlReserveOutputFunctions>();
            TinnitusReserveOutputFunctions = providerFactory.GetAudiologyProvider<ITinnitusBandReserveOutputFunctions>();
            ReserveOutputCalculator = reserveOutputCalculator;
            // The T2 controller is built before subscribing, so it is already set whenever Signal,
            // which uses it without a null check, is called.
            InitializeT2Controller();
            DTMFChangeNotificationCenter = dtmfChangeNotificationCenter;
            DTMFChangeNotificationCenter.SubscribeToNotification(this);
        }

        public void Initialize()
        {
            TinnitusProvider
                .StimulusEnabledChanged += new EventHandler<HearingAidMemoryEventArgs>(RespondToStimulusEnabledChanged);
            TinnitusLevelControlProvider.GestureAdjustmentPositionChanged +=
                new EventHandler(RespondToGestureAdjustmentPositionChanged);
            TinnitusLevelControlProvider.RunPostSyncBusinessLogic +=
                new EventHandler(RespondToRunBusinessLogicPostSync);
            // Creating the level controller here means RespondToGestureAdjustmentPositionChanged,
            // which reads the field directly, finds it set once Initialize has run.
            InitializeLevelController();
            ReserveOutputCalculator.Initialize();
        }

        public void Refresh()
        {
            // The property getter reads the provider on each access, so this only tells bound
            // listeners to read it again; no value is cached here.
            RaisePropertyChanged(() => IsUserControlSetToAnyTinnitus);
        }

        void RespondToRunBusinessLogicPostSync(object sender, EventArgs e)
        {
            Refresh();
            // Goes through GetLevelController, so this works even if Initialize has not yet
            // created the controller.
            GetLevelController().RespondToUserControlSynch();
        }

        #region Events
        public void RespondToStimulusEnabledChanged(object sender, HearingAidMemoryEventArgs e)
        {
        }
        #endregion events

        protected bool IsUserControlSetToAnyTinnitus
        {
            get { return TinnitusLevelControlProvider.IsUserControlSetToAnyTinnitus; }
        }

        #region UserControl
        protected void RespondToGestureAdjustmentPositionChanged(object sender, EventArgs eventArgs)
        {
            // Uses the field directly rather than GetLevelController, so it relies on Initialize
            // having created the controller; the level controller handles the change before
            // Refresh notifies listeners.
            LevelController.RespondToUserControlChanges();
            Refresh();
        }
        #endregion


        #region ReserveOutputAccess
        public int GetTinnitusBandMinHeadroom()
        {
            return TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom();
        }
        #endregion

        #region Controller
        public ITinnitusLevelController GetLevelController()
        {
            // Creates the controller on the first call; later calls return the same instance.
            InitializeLevelController();
            return LevelController;
        }

        /// <summary>
        /// Virtual so a derived feature can supply its own level controller; a field that is
        /// already non-null is left alone, so an instance set beforehand is kept.
        /// </summary>
        protected virtual void InitializeLevelController()
        {
            if (LevelController == null)
            {
                var controller = new TinnitusLevelController(_providerFactory, this, ReserveOutputCalculator);
                LevelController = controller;
            }
        }
        #endregion

        public ITinnitusT2Controller GetT2Controller()
        {
            InitializeT2Controller();
            return T2Controller;
        }

        private void InitializeT2Controller()
        {
            if (T2Controller == null)
            {
                T2Controller = new TinnitusT2Controller(this);
            }
        }

        public void Signal(IDTMFChangeNotification notification)
        {
            // Unpacks the notification and forwards it; the T2 controller stores the position,
            // updates the level controller and calls Refresh.
            T2Controller.RespondToDTMFChange(notification.Synch, notification.DTMFCurrentPosition);
        }

        /// <summary>
        /// Returns a new controller on every call; nothing is cached.
        /// </summary>
        public virtual IReserveOutputStepSizeBinauralController CreateNewReserveOutputStepSizeBinauralController()
        {
            return new ReserveOutputStepSizeBinauralController();
        }
    }
}
