/*
 * Drives a dialog for configuring how hearing instruments respond to their physical and wireless
 * user controls: push button, cap switch, rotary and rocker volume control, sprinkler, ear-to-ear
 * linking, gestures, T2 remote, standby, self check and tinnitus level. SetActive walks each
 * fitted ear, wraps that ear's raw adjustments in proxy objects kept in left/right pairs, and
 * hooks their change events; SetInactive disposes those proxies and unhooks the same events. Every
 * hooked event lands in the position-change handler, which calls RefreshAdjustmentViewModels to
 * rebuild the composite view models from the proxy pairs through small lookup closures. That
 * refresh then groups the composites into the UserControls list with separators between filled
 * groups, and only disposes the composites when the view is inactive.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
    using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
    using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
    using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
    using Zenrovio.Inspire.FittingViews.WPF.SelfLearning;
    using Zenrovio.Inspire.FittingViews.WPF.Tinnitus.LevelControl;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using InspireStringKeys = InspireStringEnums.InspireStringKeys;

    /// <summary>
    /// View model for the additional settings user control
    /// </summary>
    [Export(typeof(UserControlConfigurationViewModel))]
    public class UserControlConfigurationViewModel : UserControlViewModelBase
    {
        #region FineTuningCommand

        /// <summary>
        /// The volume control view model
        /// </summary>
        private readonly VolumeControlViewModel _volumeControlViewModel;

        /// <summary>
        /// The tinnitus level view model
        /// </summary>
        private readonly TinnitusLevelViewModel _tinnitusLevelViewModel;

        /// <summary>
        /// The user control provider
        /// </summary>
        private readonly IUserControlProvider _ucProvider;

        /// <summary>
        /// The is volume control reserve gain expanded
        /// </summary>
        private bool _isVolumeControlReserveGainExpanded;

        /// <summary>
        /// The is tinnitus reserve gain expanded
        /// </summary>
        private bool _isTinnitusReserveGainExpanded;

        #endregion FineTuningCommand

        /// <summary>
        /// The push button memory proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _pushButtonMemoryProxies;

        /// <summary>
        /// The push button volume control proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _pushButtonVolumeControlProxies;

        /// <summary>
        /// The fixed push button proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _fixedPushButtonProxies;

        /// <summary>
        /// The cap switch memory proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _capSwitchMemoryProxies;

        /// <summary>
        /// The cap switch volume control proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _capSwitchVolumeControlProxies;

        /// <summary>
        /// The sprinkler proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _sprinklerProxies;

        /// <summary>
        /// The ear to ear memory proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _memoryE2EProxies;

        /// <summary>
        /// The ear to ear volume control proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _volumeControlE2EProxies;

        /// <summary>
        /// The ear to ear tinnitus control proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _tinnitusControlE2EProxies;

        /// <summary>
        /// The ear to ear stand by proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _standByE2EProxies;

        /// <summary>
        /// The push button tinnitus proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _pushButtonTinnitusProxies;

        /// <summary>
        /// The push and hold mute proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _pushAndHoldMuteProxies;

        /// <summary>
        /// The rotate proxies
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _rotateProxies;

        /// <summary>
        /// The tinnitus user control features
        /// </summary>
        private readonly GenericPair<ITinnitusUserControlFeature> _tinnitusUserControlFeatures;

        /// <summary>
        /// The memory gesture proxies
        /// </summary>
        private readonly GenericPair<IGesture> _memoryGestureProxies;

        /// <summary>
        /// The volume control gesture proxies
        /// </summary>
        private readonly GenericPair<IGesture> _volumeControlGestureProxies;

        /// <summary>
        /// The tinnitus level gesture proxies
        /// </summary>
        private readonly GenericPair<IGesture> _tinnitusLevelGestureProxies;

        /// <summary>
        /// The stand by gesture proxies
        /// </summary>
        private readonly GenericPair<IGesture> _standByGestureProxies;

        /// <summary>
        /// The self check gesture proxies
        /// </summary>
        private readonly GenericPair<IGesture> _selfCheckGestureProxies;

        /// <summary>
        /// Composite view models exposed to the view; each is replaced on every
        /// RefreshAdjustmentViewModels pass while active, and the volume control and memory setters
        /// also raise the derived left/right enabled flags that depend on them.
        /// </summary>
        private BinauralBooleanAdjustmentCompositeViewModel _digitalRotaryVolumeControl;

        private BinauralBooleanAdjustmentCompositeViewModel _pushButtonVolumeControl;

        private BinauralBooleanAdjustmentCompositeViewModel _capSwitchVolumeControl;

        private BinauralBooleanAdjustmentCompositeViewModel _pushButtonMemory;

        private BinauralBooleanAdjustmentCompositeViewModel _capSwitchMemory;

        private BinauralBooleanAdjustmentCompositeViewModel _fixedPushButton;

        private BinauralBooleanAdjustmentCompositeViewModel _t2;

        private BinauralBooleanAdjustmentCompositeViewModel _surfaceControlSleep;

        private BinauralBooleanAdjustmentCompositeViewModel _selfCheck;

        private BinauralBooleanAdjustmentCompositeViewModel _standby;

        private BinauralBooleanAdjustmentCompositeViewModel _tinnitusLevelControl;

        private BinauralOptionAdjustmentCompositeViewModel _sprinkler;

        private BinauralBooleanAdjustmentCompositeViewModel _earToEarMemory;

        private BinauralBooleanAdjustmentCompositeViewModel _earToEarVolumeControl;

        private BinauralBooleanAdjustmentCompositeViewModel _earToEarMute;

        private BinauralBooleanAdjustmentCompositeViewModel _earToEarSelfCheck;

        private BinauralBooleanAdjustmentCompositeViewModel _earToEarTinnitus;

        private BinauralGestureAdjustmentCompositeViewModel _memoryGestures;

        private BinauralGestureAdjustmentCompositeViewModel _volumeControlGestures;

        private BinauralGestureAdjustmentCompositeViewModel _tinnitusLevelGestures;

        private BinauralGestureAdjustmentCompositeViewModel _standByGestures;

        private BinauralGestureAdjustmentCompositeViewModel _selfCheckGestures;

        /// <summary>
        /// Grouped control sections built at the end of a refresh while active; it holds its
        /// default null until the first such refresh.
        /// </summary>
        private IEnumerable<UserControlCompositeViewModel> _userControls;

        /// <summary>
        /// Backing value for CircuitsAreIncompatible; the override stores it without comparing to
        /// the old value, so every assignment raises both notifications.
        /// </summary>
        private bool _circuitsAreIncompatible;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlConfigurationViewModel" /> class.
        /// </summary>
        /// <param name="context">The context.</param>
        [ImportingConstructor]
        public UserControlConfigurationViewModel(IFittingViewModelContext context, DualMonauralVolumeControlViewModel volumeControlViewModel, TinnitusLevelViewModel tinnitusLevelViewModel, IUserControlProvider ucProvider)
            : base(context)
        {
            // Hands the base class a predicate that treats a side as supported when GetInstrument
            // returns something for it; the per-side loops below iterate FeatureSupportedSide.
            SetFeatureSupportedSide(side => GetInstrument(side) != null);
            _volumeControlViewModel = volumeControlViewModel;
            _tinnitusLevelViewModel = tinnitusLevelViewModel;
            _ucProvider = ucProvider;
            // Every adjustment proxy pair starts with null on both ears; SetActive fills only the
            // slots an instrument's features call for, so the lookup closures built by
            // CreateProxyGetAdjustment can hand null to the composites for a side.
            _pushButtonMemoryProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _pushButtonVolumeControlProxies =new GenericPair<FittingAdjustmentProxy>(null, null);
            _pushButtonTinnitusProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _fixedPushButtonProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _memoryE2EProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _volumeControlE2EProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _tinnitusControlE2EProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _standByE2EProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _capSwitchVolumeControlProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _capSwitchMemoryProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _sprinklerProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _rotateProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _pushAndHoldMuteProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
            _tinnitusUserControlFeatures = new GenericPair<ITinnitusUserControlFeature>(null, null);
            // The gesture pairs instead start with each gesture proxy type's Empty value rather
            // than null; the gesture refresh methods later overwrite only the slots of fitted
            // ears.
            _memoryGestureProxies = new GenericPair<IGesture>(MemoryGestureAdjustmentProxy.Empty, MemoryGestureAdjustmentProxy.Empty);
            _volumeControlGestureProxies = new GenericPair<IGesture>(VolumeControlGestureAdjustmentProxy.Empty, VolumeControlGestureAdjustmentProxy.Empty);
            _tinnitusLevelGestureProxies = new GenericPair<IGesture>(TinnitusLevelGestureAdjustmentProxy.Empty, TinnitusLevelGestureAdjustmentProxy.Empty);
            _standByGestureProxies = new GenericPair<IGesture>(StandByGestureAdjustmentProxy.Empty, StandByGestureAdjustmentProxy.Empty);
            _selfCheckGestureProxies = new GenericPair<IGesture>(SelfCheckGestureAdjustmentProxy.Empty, SelfCheckGestureAdjustmentProxy.Empty);
            // The view model is shown as a dialog and defaults to the additional-stimulus fitting
            // view; DefaultView stays settable afterwards.
            ShowingAsDialog = true;
            DefaultView = FittingViewType.AdditionalStimulus;
        }

        /// <summary>
        /// Creates the binaural adjustment view model.
        /// </summary>
        /// <param name="viewModelFactory">The view model factory.</param>
        /// <param name="getAdjustment">The get adjustment.</param>
        /// <returns>A <see cref="BinauralBooleanAdjustmentCompositeViewModel"/></returns>
        protected override BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment)
        {
            // Routes the base class's boolean factory call to the overload that also takes
            // SupportedSide, so composites are built only for the sides the fitting supports.
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, SupportedSide);
        }

        /// <summary>
        /// Creates the binaural adjustment view model.
        /// </summary>
        /// <param name="viewModelFactory">The view model factory.</param>
        /// <param name="getFittingAdjustment">The get adjustment.</param>
        /// <returns>A <see cref="BinauralOptionAdjustmentCompositeViewModel"/></returns>
        protected override BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IOptionAdjustmentViewModelFactory viewModelFactory, GetFittingAdjustment getFittingAdjustment)
        {
            // Same narrowing to SupportedSide for option adjustments, which here means the
            // sprinkler composite.
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, SupportedSide);
        }

        /// <summary>
        /// Gets or sets the default view.
        /// </summary>
        /// <value>The default view.</value>
        public FittingViewType DefaultView { get; set; }

        /// <summary>
        /// Gets a value indicating whether [allow side change].
        /// </summary>
        /// <value><c>true</c> if [allow side change]; otherwise, <c>false</c>.</value>
        public override bool AllowSideChange { get { return !IsWireless || CircuitsAreIncompatible; } }

        /// <summary>
        /// Gets the provider for the self-learning launch viewmodel.
        /// </summary>
        [Import]
        public LaunchSelfLearningViewModel LaunchSelfLearningViewModel { 
            // Filled by MEF through a property import, which happens after the importing
            // constructor has run, so it cannot be used inside the constructor.
            get; 
            private set; 
        }

        /// <summary>
        /// Gets the volume control view model.
        /// </summary>
        public VolumeControlViewModel VolumeControlViewModel
        {
            get
            {
                return _volumeControlViewModel;
            }
        }

        /// <summary>
        /// Gets the tinnitus level view model.
        /// </summary>
        public TinnitusLevelViewModel TinnitusLevelViewModel
        {
            get
            {
                return _tinnitusLevelViewModel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is ear to ear configuration supported.
        /// </summary>
        public bool IsEarToEarConfigurationSupported
        {
            get
            {
                // C# binds && tighter than ||, so this reads as two alternatives. First: both
                // sides valid, neither instrument supports tinnitus control, and both support
                // push-button or both support momentary-switch control. Second: paired wireless
                // fitting is supported and the two instruments do not both support wireless
                // telephone control. Example: a paired wireless fitting whose instruments both
                // have wireless telephone control fails the second branch and passes only if the
                // first branch holds.
                return _ucProvider.IsSideValid(Side.Right)
                      && _ucProvider.IsSideValid(Side.Left)
                       && !_ucProvider.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.TinnitusControl)
                      && (_ucProvider.BothInstrumentsSupportAudiologyFeature(AudiologyFeature.PushButtonControl)
                          || _ucProvider.BothInstrumentsSupportAudiologyFeature(AudiologyFeature.MomentarySwitchControl))
                      || (_ucProvider.SupportsPairedWirelessFittingFeature()
                            && !_ucProvider.BothInstrumentsSupportAudiologyFeature(AudiologyFeature.WirelessTelephoneControl));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instrument supports wireless through phone
        /// </summary>
        public bool IsWirelessThroughPhoneSupported
        {
            get
            {
                // Side validity is read once and reused as a guard, so the per-instrument checks
                // below only call GetInstrument for a valid side.
                var supportsLeft = _ucProvider.IsSideValid(Side.Left);
                var supportsRight = _ucProvider.IsSideValid(Side.Right);
                // Fast path: with both ears valid and both supporting wireless telephone control
                // the answer is true without looking at pairing at all.
                if (supportsLeft && supportsRight &&
                    _ucProvider.BothInstrumentsSupportAudiologyFeature(AudiologyFeature.WirelessTelephoneControl))
                {
                    return true;
                }

                // Otherwise a single ear is enough when it both supports the feature and carries a
                // pair address; left is tried before right, but either match returns true.
                if (supportsLeft && DoesInstrumentSupportWirelessThroughPhoneAndIsPaired(GetInstrument(Side.Left).Instrument))
                {
                    return true;
                }

                if (supportsRight && DoesInstrumentSupportWirelessThroughPhoneAndIsPaired(GetInstrument(Side.Right).Instrument))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Method to determine if the provided instrument supports wireless through phone
        /// </summary>
        /// <param name="instrument">instrument to be determined on</param>
        /// <returns>returns true if the instrument supports wireless telephony support</returns>
        public bool DoesInstrumentSupportWirelessThroughPhoneAndIsPaired(IAudiologyInstrument instrument)
        {
            // Both conditions are required: feature support in the instrument's definition, and a
            // PairAddress that is not string.Empty.
            return instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessTelephoneControl) && instrument.PairAddress != string.Empty;
        }

        /// <summary>
        /// Gets a value indicating whether one of the instruments has automatic telephone environment.
        /// </summary>
        public bool DoesEitherInstrumentHaveAutomaticTelephoneEnvironment
        {
            get
            {
                // Applies DoesInstrumentHaveAutomaticTelephoneEnvironment through the Instruments
                // pair's Either helper; the predicate itself returns false for a slot whose
                // Instrument is null.
                return Instruments.Either(DoesInstrumentHaveAutomaticTelephoneEnvironment);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the left instrument has automatic telephone environment.
        /// </summary>
        public bool DoesLeftInstrumentHaveAutomaticTelephoneEnvironment
        {
            get
            {
                // The pair entry is null-checked here first because the predicate dereferences the
                // FittingInstrument itself and checks only its Instrument property.
                return Instruments.GetValue(Side.Left) != null && DoesInstrumentHaveAutomaticTelephoneEnvironment(Instruments.GetValue(Side.Left), Side.Left);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the right instrument has automatic telephone environment.
        /// </summary>
        public bool DoesRightInstrumentHaveAutomaticTelephoneEnvironment
        {
            get
            {
                return Instruments.GetValue(Side.Right) != null && DoesInstrumentHaveAutomaticTelephoneEnvironment(Instruments.GetValue(Side.Right), Side.Right);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [right instrument is without baseline].
        /// </summary>
        public bool RightInstrumentIsWithoutBaseline
        {
            get
            {
                // A new pair of the two fitting instruments is built on each read;
                // InstrumentIsWithoutBaseline is evaluated through GetTrueSide, and the resulting
                // side is asked whether it includes the right ear.
                var sidedInstrument = new GenericPair<FittingInstrument>(_LeftFI, _RightFI);
                return sidedInstrument.GetTrueSide(InstrumentIsWithoutBaseline).IsSideIncluded(Side.Right);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [left instrument is without baseline].
        /// </summary>
        public bool LeftInstrumentIsWithoutBaseline
        {
            get
            {
                // Mirror of the right-side check: same pair and predicate, asking about the left
                // ear instead.
                var sidedInstrument = new GenericPair<FittingInstrument>(_LeftFI, _RightFI);
                return sidedInstrument.GetTrueSide(InstrumentIsWithoutBaseline).IsSideIncluded(Side.Left);
            }
        }

        #region FineTuningCommandProperties

        /// <summary>
        /// Gets a value indicating whether this instance is volume control reserve gain expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is volume control reserve gain expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsVolumeControlReserveGainExpanded
        {
            get { return _isVolumeControlReserveGainExpanded; }

            set
            {
                // The follow-up runs only when SetProperty reports success and the new value is
                // true, so expanding this section collapses the tinnitus reserve gain section and
                // at most one stays open. The other setter only acts on true, so its false
                // assignment does not bounce back. Example: tinnitus open, user opens volume
                // control; this becomes true, tinnitus is set to false, and its setter stops
                // there.
                if (SetProperty(ref _isVolumeControlReserveGainExpanded, value, () => IsVolumeControlReserveGainExpanded) &&
                    IsVolumeControlReserveGainExpanded)
                {
                    IsTinnitusReserveGainExpanded = false;
                }
                
            }
        }

        /// <summary>
        /// Gets the name of the volume control reserve gain header.
        /// </summary>
        /// <value>
        /// The name of the volume control reserve gain header.
        /// </value>
        public string VolumeControlReserveGainHeader
        {
            get
            {
                // Header text has three cases checked in order: step size unavailable gives the
                // disabled text, otherwise range unavailable gives the range-unavailable text,
                // otherwise the normal reserve gain header. Step size wins when both are
                // unavailable.
                if (!VolumeControlViewModel.VCStepSizeAvailable)
                {
                    return UITranslator.GetString(InspireStringKeys.VolumeControlTXRDIsDisabled);
                }
                return !VolumeControlViewModel.VCRangeAvailable ? UITranslator.GetString(InspireStringKeys.VCTXRDRangeUnavailable) : UITranslator.GetString(InspireStringKeys.VolumeControlTXRDReserveGainheader);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is tinnitus reserve gain expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is tinnitus reserve gain expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsTinnitusReserveGainExpanded
        {
            get { return _isTinnitusReserveGainExpanded; }

            set
            {
                // Mirror of the volume control setter: opening the tinnitus reserve gain section
                // closes the volume control one, and that false assignment does not recurse
                // further.
                if (SetProperty(ref _isTinnitusReserveGainExpanded, value, () => IsTinnitusReserveGainExpanded) &&
                    IsTinnitusReserveGainExpanded)
                {
                    IsVolumeControlReserveGainExpanded = false;
                }
            }
        }

        #endregion FineTuningCommandProperties

        /// <summary>
        /// Gets the digital rotary volume control.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel DigitalRotaryVolumeControl
        {
            get
            {
                return _digitalRotaryVolumeControl;
            }

            private set
            {
                // IsLeftVolumeControlEnabled and IsRightVolumeControlEnabled are computed from
                // this composite and the push-button and cap-switch volume composites, so
                // replacing any of the three announces both flags.
                if (SetProperty(ref _digitalRotaryVolumeControl, value, () => DigitalRotaryVolumeControl))
                {
                    RaisePropertyChanged(() => IsLeftVolumeControlEnabled);
                    RaisePropertyChanged(() => IsRightVolumeControlEnabled);
                }
            }
        }

        /// <summary>
        /// Gets the push button volume control.
        /// </summary>
        /// <value>The push button volume control.</value>
        public BinauralBooleanAdjustmentCompositeViewModel PushButtonVolumeControl
        {
            get
            {
                return _pushButtonVolumeControl;
            }

            private set
            {
                if (SetProperty(ref _pushButtonVolumeControl, value, () => PushButtonVolumeControl))
                {
                    RaisePropertyChanged(() => IsLeftVolumeControlEnabled);
                    RaisePropertyChanged(() => IsRightVolumeControlEnabled);
                }
            }
        }

        /// <summary>
        /// Gets the cap switch volume control.
        /// </summary>
        /// <value>The cap switch volume control.</value>
        public BinauralBooleanAdjustmentCompositeViewModel CapSwitchVolumeControl
        {
            get
            {
                return _capSwitchVolumeControl;
            }

            private set
            {
                if (SetProperty(ref _capSwitchVolumeControl, value, () => CapSwitchVolumeControl))
                {
                    RaisePropertyChanged(() => IsLeftVolumeControlEnabled);
                    RaisePropertyChanged(() => IsRightVolumeControlEnabled);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is left volume control enabled].
        /// </summary>
        public bool IsLeftVolumeControlEnabled
        {
            get
            {
                // Enabled on the left when any of the three volume control composites has a left
                // adjustment that is selected; a composite whose LeftAdjustment is null
                // contributes false.
                return GetBooleanVolumeControlAdjustments().Any(adjustment => adjustment.LeftAdjustment != null && adjustment.LeftAdjustment.IsSelected);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is right volume control enabled].
        /// </summary>
        public bool IsRightVolumeControlEnabled
        {
            get
            {
                return GetBooleanVolumeControlAdjustments().Any(adjustment => adjustment.RightAdjustment != null && adjustment.RightAdjustment.IsSelected);
            }
        }

        /// <summary>
        /// Gets the push button memory.
        /// </summary>
        /// <value>The push button memory.</value>
        public BinauralBooleanAdjustmentCompositeViewModel PushButtonMemory
        {
            get
            {
                return _pushButtonMemory;
            }

            private set
            {
                // The memory enabled flags depend on push-button memory, fixed push button and
                // cap-switch memory, the same three that GetBooleanMemoryAdjustments yields, so
                // each of their setters raises both flags.
                if (SetProperty(ref _pushButtonMemory, value, () => PushButtonMemory))
                {
                    RaisePropertyChanged(() => IsLeftMemoryEnabled);
                    RaisePropertyChanged(() => IsRightMemoryEnabled);
                }
            }
        }

        /// <summary>
        /// Gets the cap switch memory.
        /// </summary>
        /// <value>The cap switch memory.</value>
        public BinauralBooleanAdjustmentCompositeViewModel CapSwitchMemory
        {
            get
            {
                return _capSwitchMemory;
            }

            private set
            {
                if (SetProperty(ref _capSwitchMemory, value, () => CapSwitchMemory))
                {
                    RaisePropertyChanged(() => IsLeftMemoryEnabled);
                    RaisePropertyChanged(() => IsRightMemoryEnabled);
                }
            }
        }

        /// <summary>
        /// Gets the fixed push button.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel FixedPushButton
        {
            get
            {
                return _fixedPushButton;
            }

            private set
            {
                if (SetProperty(ref _fixedPushButton, value, () => FixedPushButton))
                {
                    RaisePropertyChanged(() => IsLeftMemoryEnabled);
                    RaisePropertyChanged(() => IsRightMemoryEnabled);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is left memory enabled].
        /// </summary>
        public bool IsLeftMemoryEnabled
        {
            get
            {
                // Same rule as the volume control flag, applied to the three memory composites.
                return GetBooleanMemoryAdjustments().Any(adjustment => adjustment.LeftAdjustment != null && adjustment.LeftAdjustment.IsSelected);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is right memory enabled].
        /// </summary>
        public bool IsRightMemoryEnabled
        {
            get
            {
                return GetBooleanMemoryAdjustments().Any(adjustment => adjustment.RightAdjustment != null && adjustment.RightAdjustment.IsSelected);
            }
        }

        /// <summary>
        /// Gets the T2 adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel T2
        {
            get
            {
                return _t2;
            }

            private set
            {
                // T2 and the composites below it have no derived flags, so their setters only
                // store the value and raise their own change.
                SetProperty(ref _t2, value, () => T2);
            }
        }

        /// <summary>
        /// Gets the surface control sleep adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel SurfaceControlSleep
        {
            get
            {
                return _surfaceControlSleep;
            }

            private set
            {
                SetProperty(ref _surfaceControlSleep, value, () => SurfaceControlSleep);
            }
        }

        /// <summary>
        /// Gets the self check adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel SelfCheck
        {
            get
            {
                return _selfCheck;
            }

            private set
            {
                SetProperty(ref _selfCheck, value, () => SelfCheck);
            }
        }

        /// <summary>
        /// Gets the standby adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel Standby
        {
            get
            {
                return _standby;
            }

            private set
            {
                SetProperty(ref _standby, value, () => Standby);
            }
        }

        /// <summary>
        /// Gets the tinnitus level control.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel TinnitusLevelControl
        {
            get
            {
                return _tinnitusLevelControl;
            }

            private set
            {
                SetProperty(ref _tinnitusLevelControl, value, () => TinnitusLevelControl);
            }
        }

        /// <summary>
        /// Gets the sprinkler.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel Sprinkler
        {
            get
            {
                return _sprinkler;
            }

            private set
            {
                SetProperty(ref _sprinkler, value, () => Sprinkler);
            }
        }

        /// <summary>
        /// Gets the ear to ear memory adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarMemory
        {
            get
            {
                return _earToEarMemory;
            }

            private set
            {
                SetProperty(ref _earToEarMemory, value, () => EarToEarMemory);
            }
        }

        /// <summary>
        /// Gets the ear to ear volume control adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarVolumeControl
        {
            get
            {
                return _earToEarVolumeControl;
            }

            private set
            {
                SetProperty(ref _earToEarVolumeControl, value, () => EarToEarVolumeControl);
            }
        }

        /// <summary>
        /// Gets the ear to ear mute adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarMute
        {
            get
            {
                return _earToEarMute;
            }

            private set
            {
                SetProperty(ref _earToEarMute, value, () => EarToEarMute);
            }
        }

        /// <summary>
        /// Gets the ear to ear self check adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarSelfCheck
        {
            get
            {
                return _earToEarSelfCheck;
            }

            private set
            {
                SetProperty(ref _earToEarSelfCheck, value, () => EarToEarSelfCheck);
            }
        }

        /// <summary>
        /// Gets the ear to ear tinnitus adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarTinnitus
        {
            get
            {
                return _earToEarTinnitus;
            }

            private set
            {
                SetProperty(ref _earToEarTinnitus, value, () => EarToEarTinnitus);
            }
        }

        /// <summary>
        /// Gets the user controls.
        /// </summary>
        /// <value>The user controls.</value>
        public IEnumerable<UserControlCompositeViewModel> UserControls
        {
            get { return _userControls; }

            private set
            {
                SetProperty(ref _userControls, value, () => UserControls);
            }
        }

        /// <summary>
        /// Gets the memory gestures.
        /// </summary>
        public BinauralGestureAdjustmentCompositeViewModel MemoryGestures
        {
            get
            {
                return _memoryGestures;
            }

            private set
            {
                // Gesture composite setters raise only their own change; the separator properties
                // that read these composites are computed on every read.
                SetProperty(ref _memoryGestures, value, () => MemoryGestures);
            }
        }

        /// <summary>
        /// Gets the volume control gestures.
        /// </summary>
        public BinauralGestureAdjustmentCompositeViewModel VolumeControlGestures
        {
            get
            {
                return _volumeControlGestures;
            }

            private set
            {
                SetProperty(ref _volumeControlGestures, value, () => VolumeControlGestures);
            }
        }

        /// <summary>
        /// Gets the tinnitus level gestures.
        /// </summary>
        public BinauralGestureAdjustmentCompositeViewModel TinnitusLevelGestures
        {
            get
            {
                return _tinnitusLevelGestures;
            }

            private set
            {
                SetProperty(ref _tinnitusLevelGestures, value, () => TinnitusLevelGestures);
            }
        }

        /// <summary>
        /// Gets the stand by gestures.
        /// </summary>
        public BinauralGestureAdjustmentCompositeViewModel StandByGestures
        {
            get
            {
                return _standByGestures;
            }

            private set
            {
                SetProperty(ref _standByGestures, value, () => StandByGestures);
            }
        }

        /// <summary>
        /// Gets the self check gestures.
        /// </summary>
        public BinauralGestureAdjustmentCompositeViewModel SelfCheckGestures
        {
            get
            {
                return _selfCheckGestures;
            }

            private set
            {
                SetProperty(ref _selfCheckGestures, value, () => SelfCheckGestures);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the first right view separator should be shown.
        /// </summary>
        public bool ShowFirstRightSeparator
        {
            get
            {
                // Separators sit between the five gesture groups, ordered memory, volume control,
                // tinnitus level, standby, self check. The one after memory shows when the right
                // side is included and, on the right ear's gestures or on the left ear's, memory
                // has a gesture and at least one later group does too. Example: right included,
                // right ear has memory and standby gestures: true.
                return FeatureSupportedSide.IsSideIncluded(Side.Right)
                            && MemoryGestures.RightGesture.HasGesture
                            && (VolumeControlGestures.RightGesture.HasGesture || TinnitusLevelGestures.RightGesture.HasGesture || StandByGestures.RightGesture.HasGesture || SelfCheckGestures.RightGesture.HasGesture)
                       || FeatureSupportedSide.IsSideIncluded(Side.Right)
                            && MemoryGestures.LeftGesture.HasGesture
                            && (VolumeControlGestures.LeftGesture.HasGesture || TinnitusLevelGestures.LeftGesture.HasGesture || StandByGestures.LeftGesture.HasGesture || SelfCheckGestures.LeftGesture.HasGesture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the first left view separator should be shown.
        /// </summary>
        public bool ShowFirstLeftSeparator
        {
            get
            {
                // Left counterpart: the left side must be included, and the
                // memory-plus-later-group test passes on the left ear's gestures or on the right
                // ear's.
                return FeatureSupportedSide.IsSideIncluded(Side.Left)
                            && MemoryGestures.LeftGesture.HasGesture
                            && (VolumeControlGestures.LeftGesture.HasGesture || TinnitusLevelGestures.LeftGesture.HasGesture || StandByGestures.LeftGesture.HasGesture || SelfCheckGestures.LeftGesture.HasGesture)
                       || FeatureSupportedSide.IsSideIncluded(Side.Left)
                            && MemoryGestures.RightGesture.HasGesture
                            && (VolumeControlGestures.RightGesture.HasGesture || TinnitusLevelGestures.RightGesture.HasGesture || StandByGestures.RightGesture.HasGesture || SelfCheckGestures.RightGesture.HasGesture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the second right view separator should be shown.
        /// </summary>
        public bool ShowSecondRightSeparator
        {
            get
            {
                // Second separator, after volume control: that group must have a gesture and one
                // of tinnitus level, standby or self check must have one on the same ear.
                return FeatureSupportedSide.IsSideIncluded(Side.Right)
                                && VolumeControlGestures.RightGesture.HasGesture
                                && (TinnitusLevelGestures.RightGesture.HasGesture || StandByGestures.RightGesture.HasGesture || SelfCheckGestures.RightGesture.HasGesture)
                        || FeatureSupportedSide.IsSideIncluded(Side.Right)
                                && VolumeControlGestures.LeftGesture.HasGesture
                                && (TinnitusLevelGestures.LeftGesture.HasGesture || StandByGestures.LeftGesture.HasGesture || SelfCheckGestures.LeftGesture.HasGesture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the second left view separator should be shown.
        /// </summary>
        public bool ShowSecondLeftSeparator
        {
            get
            {
                return FeatureSupportedSide.IsSideIncluded(Side.Left)
                            && VolumeControlGestures.LeftGesture.HasGesture
                            && (TinnitusLevelGestures.LeftGesture.HasGesture || StandByGestures.LeftGesture.HasGesture || SelfCheckGestures.LeftGesture.HasGesture)
                       || FeatureSupportedSide.IsSideIncluded(Side.Left)
                            && VolumeControlGestures.RightGesture.HasGesture
                            && (TinnitusLevelGestures.RightGesture.HasGesture || StandByGestures.RightGesture.HasGesture || SelfCheckGestures.RightGesture.HasGesture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the third right view separator should be shown.
        /// </summary>
        public bool ShowThirdRightSeparator
        {
            get
            {
                // Third separator, after tinnitus level: it needs a standby or self-check gesture
                // on the same ear as the tinnitus level gesture.
                return FeatureSupportedSide.IsSideIncluded(Side.Right)
                            && TinnitusLevelGestures.RightGesture.HasGesture
                            && (StandByGestures.RightGesture.HasGesture || SelfCheckGestures.RightGesture.HasGesture)
                    || FeatureSupportedSide.IsSideIncluded(Side.Right)
                            && TinnitusLevelGestures.LeftGesture.HasGesture
                            && (StandByGestures.LeftGesture.HasGesture || SelfCheckGestures.LeftGesture.HasGesture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the third left view separator should be shown.
        /// </summary>
        public bool ShowThirdLeftSeparator
        {
            get
            {
                return FeatureSupportedSide.IsSideIncluded(Side.Left)
                            && TinnitusLevelGestures.LeftGesture.HasGesture
                            && (StandByGestures.LeftGesture.HasGesture || SelfCheckGestures.LeftGesture.HasGesture)
                    || FeatureSupportedSide.IsSideIncluded(Side.Left)
                            && TinnitusLevelGestures.RightGesture.HasGesture
                            && (StandByGestures.RightGesture.HasGesture || SelfCheckGestures.RightGesture.HasGesture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the fourth right view separator should be shown.
        /// </summary>
        public bool ShowFourthRightSeparator
        {
            get
            {
                // Fourth separator sits between standby and self check, so both must have a
                // gesture on the same ear; no later group exists to consider.
                return FeatureSupportedSide.IsSideIncluded(Side.Right) && StandByGestures.RightGesture.HasGesture && SelfCheckGestures.RightGesture.HasGesture ||
                       FeatureSupportedSide.IsSideIncluded(Side.Right) && StandByGestures.LeftGesture.HasGesture && SelfCheckGestures.LeftGesture.HasGesture;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the fourth left view separator should be shown.
        /// </summary>
        public bool ShowFourthLeftSeparator
        {
            get
            {
                return FeatureSupportedSide.IsSideIncluded(Side.Left) && StandByGestures.LeftGesture.HasGesture && SelfCheckGestures.LeftGesture.HasGesture ||
                       FeatureSupportedSide.IsSideIncluded(Side.Left) && StandByGestures.RightGesture.HasGesture && SelfCheckGestures.RightGesture.HasGesture;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is right tinnitus stimulus enabled].
        /// </summary>
        public bool IsRightTinnitusStimulusEnabled
        {
            // Written by SetUpTinnitusStimulusEnabled during SetActive: true when any memory of
            // the right instrument has its tinnitus stimulus on.
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether [is left tinnitus stimulus enabled].
        /// </summary>
        public bool IsLeftTinnitusStimulusEnabled
        {
            // Written by SetUpTinnitusStimulusEnabled for any side other than Right.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [circuits are incompatible].
        /// </summary>
        public override bool CircuitsAreIncompatible
        {
            get
            {
                return _circuitsAreIncompatible;
            }

            set
            {
                // BinauralAndCircuitsAreIncompatible is derived from this value and CurrentSide,
                // so it is raised together with it.
                _circuitsAreIncompatible = value;
                RaisePropertyChanged(() => CircuitsAreIncompatible);
                RaisePropertyChanged(() => BinauralAndCircuitsAreIncompatible);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [binaural and circuits are incompatible].  Used for Ciq+ instruments.
        /// </summary>
        public bool BinauralAndCircuitsAreIncompatible
        {
            get
            {
                // True only for a binaural current side; a single-ear view never reports this
                // combined state even when the circuits are incompatible.
                return CurrentSide == Side.Both && CircuitsAreIncompatible;
            }
        }

        /// <summary>
        /// Gets the left user control string.
        /// </summary>
        public string LeftUserControlString
        {
            get
            {
                // Recomputed from the instrument definition on every read; a missing instrument
                // gives an empty string.
                return GetUserControlString(Side.Left);
            }
        }

        /// <summary>
        /// Gets the right user control string.
        /// </summary>
        public string RightUserControlString
        {
            get
            {
                return GetUserControlString(Side.Right);
            }
        }

        /// <summary>
        /// Subscribes to the instruments' adjustments when the view becomes active.
        /// </summary>
        protected override void SetActive()
        {
            // Runs once per fitted ear in a fixed sequence; each step reads that instrument's
            // adjustments by name and either stores proxies in the side's slot of a pair, attaches
            // refresh handlers, or both.
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = GetInstrument(side);
                // SetUpPushButton and SetUpCapSwitch never both act on one instrument: the first
                // returns early for cap-switch circuits and the second returns early for all
                // others.
                SetUpPushButton(fittingInstrument);
                SetUpSprinkler(fittingInstrument);
                SetUpE2E(fittingInstrument);
                SetUpCapSwitch(fittingInstrument);
                SetUpRotary(fittingInstrument);
                SetUpT2(fittingInstrument);
                SetUpSelfCheck(fittingInstrument);
                SetUpStandBy(fittingInstrument);
                SetUpEarToEar(fittingInstrument);
                // This step only records a per-side flag and attaches nothing, which is why
                // SetInactive has no matching teardown.
                SetUpTinnitusStimulusEnabled(fittingInstrument);
            }

            // The derived incompatibility flag is re-announced on each activation, before the base
            // class runs its own activation.
            RaisePropertyChanged(() => BinauralAndCircuitsAreIncompatible);
            // Base activation runs last, after every proxy pair for the fitted ears has been
            // filled.
            base.SetActive();
        }

        /// <summary>
        /// Unsubscribes from the instruments' adjustments when the view becomes inactive.
        /// </summary>
        protected override void SetInactive()
        {
            // Teardown walks the same sides as SetActive, disposing the proxies set-up stored and
            // removing the handlers it added, so adjustments stop triggering refreshes while the
            // view is inactive.
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = GetInstrument(side);
                TearDownPushButton(fittingInstrument);
                TearDownSprinkler(fittingInstrument);
                TearDownE2E(fittingInstrument);
                TearDownCapSwitch(fittingInstrument);
                TearDownRotary(fittingInstrument);
                TearDownT2(fittingInstrument);
                TearDownSelfCheck(fittingInstrument);
                TearDownStandBy(fittingInstrument);
                TearDownEarToEar(fittingInstrument);
            }

            base.SetInactive();
        }

        /// <summary>
        /// Refreshes the adjustment view models.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // Proxies exist only between SetActive and SetInactive, so rebuilding happens only
            // while active; otherwise the method falls through to disposing the composites.
            if (IsActive)
            {
                // A wireless fitting uses
                // NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory, any other the
                // default factory. The one instance is shared by all eleven boolean refreshes
                // below, and each of them sets its GetToolTip before building.
                BooleanAdjustmentViewModelFactory factory = IsWireless ? new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory() : new BooleanAdjustmentViewModelFactory();
                RefreshDigitalRotaryVolumeControlViewModel(factory);
                RefreshPushButtonVolumeControlViewModel(factory);
                RefreshCapSwitchVolumeControlViewModel(factory);
                RefreshPushButtonMemoryViewModel(factory);
                RefreshCapSwitchMemoryViewModel(factory);
                RefreshFixedPushButtonViewModel(factory);
                RefreshT2ViewModel(factory);
                RefreshSurfaceControlSleepViewModel(factory);
                RefreshSelfCheckViewModel(factory);
                RefreshStandbyViewModel(factory);
                // Tinnitus level control is refreshed before the ear-to-ear composites because
                // RefreshEarToEarTinnitusViewModel reads it to decide whether to clear its own
                // active adjustment.
                RefreshTinnitusViewModel(factory);

                // The sprinkler proxy is torn down and set up again on each refresh, so the choice
                // among touch-sweep, push-button sprinkler and PushButtonMode-based proxy follows
                // the current taper enabled states; tearing down first removes the taper handlers
                // before set-up may add them again.
                if (_LeftFI.Instrument != null)
                {
                    TearDownSprinkler(_LeftFI);
                    SetUpSprinkler(_LeftFI);
                }

                if (_RightFI.Instrument != null)
                {
                    TearDownSprinkler(_RightFI);
                    SetUpSprinkler(_RightFI);
                }

                // Sprinkler is an option adjustment rather than a boolean one, so it gets its own
                // factory and a by-side lookup into the sprinkler pair.
                var optionFactory = new VisibilityEnabledOptionAdjustmentViewModelFactory();
                RefreshSprinklesViewModel(optionFactory);

                // The ear-to-ear memory, volume control, mute and tinnitus composites share a
                // factory created with BinauralIsSelectedMode.OR; ear-to-ear self check gets a new
                // default factory instead.
                var earToEarFactory = new BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode.OR);
                RefreshEarToEarMemoryViewModel(earToEarFactory);
                RefreshEarToEarVolumeControlViewModel(earToEarFactory);
                RefreshEarToEarMuteViewModel(earToEarFactory);
                RefreshEarToEarTinnitusViewModel(earToEarFactory);
                earToEarFactory = new BooleanAdjustmentViewModelFactory();
                RefreshEarToEarSelfCheckViewModel(earToEarFactory);

                // Gesture composites read each instrument's gesture adjustments directly when
                // rebuilt, not the proxy pairs filled in SetActive.
                RefreshMemoryGestures();
                RefreshVolumeControlGestures();
                RefreshTinnitusLevelGestures();
                RefreshStandByGestures();
                RefreshSelfCheckGestures();

                // The automatic-telephone flags are computed on read from the instruments'
                // memories, so they are announced on every refresh along with the incompatibility
                // flag.
                RaisePropertyChanged(() => BinauralAndCircuitsAreIncompatible);
                RaisePropertyChanged(() => DoesRightInstrumentHaveAutomaticTelephoneEnvironment);
                RaisePropertyChanged(() => DoesLeftInstrumentHaveAutomaticTelephoneEnvironment);

                // A side counts as having both a volume control and a push button when its
                // definition has a digital or rotary volume control plus a push button; a missing
                // instrument gives false.
                var leftHasVolumeControlAndPushButton = _LeftFI.Instrument != null
                    && (_LeftFI.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) || _LeftFI.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.RotaryVolumeControl))
                    && _LeftFI.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PushButton);
                var rightHasVolumeControlAndPushButton = _RightFI.Instrument != null
                    && (_RightFI.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) || _RightFI.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.RotaryVolumeControl))
                    && _RightFI.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PushButton);
                // True when at least one side of SupportedSide yields an ITinnitusFeature; the
                // result is handed to the T2 section.
                var supportsTinnitus = new SideHelper(SupportedSide).SingleSideIterator.Any(side => GetInstrument(side).Instrument.GetFeature<ITinnitusFeature>() != null);

                // Sections in display order: memory, volume control, standby, surface control
                // sleep, T2, then optionally self check; each gets a fixed identifier such as
                // "Memory" and a translated header. VolumeControlCompositeViewModel takes the
                // right-side push-button flag before the left one.
                var userControls = new List<UserControlCompositeViewModel>
                {
                    new MemoryCompositeViewModel(GetBooleanMemoryAdjustments(), GetOptionMemoryAdjustment(), EarToEarMemory, IsEarToEarConfigurationSupported, "Memory", UITranslator.GetString(InspireStringKeys.MemoryChange), DoesEitherInstrumentHaveAutomaticTelephoneEnvironment, IsWirelessThroughPhoneSupported),
                    new VolumeControlCompositeViewModel(GetBooleanVolumeControlAdjustments(), GetOptionVolumeControlAdjustment(), EarToEarVolumeControl, TinnitusLevelControl, EarToEarTinnitus, IsEarToEarConfigurationSupported, "VolumeControl", UITranslator.GetString(InspireStringKeys.VolumeControl), rightHasVolumeControlAndPushButton, leftHasVolumeControlAndPushButton),
                    new UserControlCompositeViewModel(GetBooleanStandbyAdjustments(), GetOptionStandbyAdjustment(), EarToEarMute, IsEarToEarConfigurationSupported, "StandBy", UITranslator.GetString(InspireStringKeys.StandbyMute)),
                    new UserControlCompositeViewModel(GetBooleanSurfaceControlSleepAdjustments(), GetOptionSurfaceControlSleepAdjustment(), null, IsEarToEarConfigurationSupported, "SurfaceControlSleep", UITranslator.GetString(InspireStringKeys.SurfaceControlSleep)),
                    new T2RemoteCompositeViewModel(GetBooleanT2Adjustments(), GetOptionT2Adjustment(), null, IsEarToEarConfigurationSupported, supportsTinnitus, "T2", UITranslator.GetString(InspireStringKeys.T2Remote))
                };

                // Self check is left out entirely for pediatric patients, in line with
                // RefreshSelfCheckGestures, which passes a null adjustment in that case.
                if (IsSelfCheckAllowed)
                {
                    var selfCheck = new SelfCheckCompositeViewModel(GetBooleanSelfCheckAdjustments(), GetOptionSelfCheckAdjustment(), EarToEarSelfCheck, IsEarToEarConfigurationSupported, "SelfCheck", UITranslator.GetString(InspireStringKeys.SelfCheck));
                    userControls.Add(selfCheck);
                }

                // Separators start at index 1: a section shows one when the section before it has
                // adjustments and it or a later section has some. Example with memory filled,
                // volume control empty, standby filled: volume control gets a separator because
                // memory has content and standby follows; standby does not, since volume control
                // is empty.
                for (var index = 1; index < userControls.Count; index++)
                {
                    userControls[index].ShowSeparator = userControls[index - 1].HasAdjustments && userControls.Skip(index).Any(userControl => userControl.HasAdjustments);
                }

                // The list is published only after every separator has been set, so the view
                // receives a complete grouping in one change.
                UserControls = userControls;
                RaisePropertyChanged(() => DoesEitherInstrumentHaveAutomaticTelephoneEnvironment);
                return;
            }

            // Reached only while inactive; releases the boolean, option and ear-to-ear composites
            // held in the properties.
            DisposeAdjustmentViewModels();
        }

        /// <summary>
        /// Handles a change attempt on one of the user control adjustments.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void UserControlSettingsViewModel_PositionChangeAttempted(object sender, EventArgs e)
        {
            // Every adjustment event hooked in this class routes here, so any position, taper,
            // enabled-state or linked-sides change rebuilds all composites before the base handler
            // runs.
            RefreshAdjustmentViewModels();
            base.UserControlSettingsViewModel_PositionChangeAttempted(sender, e);
        }

        /// <summary>
        /// Raises the side changed event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnSideChanged(EventArgs e)
        {
            // BinauralAndCircuitsAreIncompatible depends on CurrentSide, so a side change
            // re-announces it before the base handling.
            RaisePropertyChanged(() => BinauralAndCircuitsAreIncompatible);
            base.OnSideChanged(e);
        }

        /// <summary>
        /// Gets a value indicating whether self check is allowed for the current patient.
        /// </summary>
        private bool IsSelfCheckAllowed
        {
            get
            {
                // Reads the patient's pediatric group through the application-wide controller
                // instance; any group other than Pediatric allows self check.
                return AppController.Instance.SessionController.FittingController.Model.PediatricGroup != PediatricGroup.Pediatric;
            }
        }

        /// <summary>
        /// Refreshes the memory gestures.
        /// </summary>
        private void RefreshMemoryGestures()
        {
            // For each fitted ear a new gesture proxy replaces that ear's slot, then a new
            // composite wraps the whole pair; a side not iterated keeps its previous entry, which
            // starts as Empty.
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = GetInstrument(side);
                // The memory gesture proxy gets the instrument's gesture adjustments, the
                // DTMFVolumeControlEnabled adjustment, which the T2 composite also uses, and
                // whether the circuit has a cap switch.
                var gesture = new MemoryGestureAdjustmentProxy(UITranslator.GetString(InspireStringKeys.MemoryGesture), fittingInstrument.Instrument.UserControlManager.GestureAdjustments, fittingInstrument.GetAdjustment("DTMFVolumeControlEnabled"), fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch));
                _memoryGestureProxies.SetValue(fittingInstrument.Side, gesture);
            }

            MemoryGestures = new BinauralGestureAdjustmentCompositeViewModel(_memoryGestureProxies);
        }

        /// <summary>
        /// Refreshes the volume control gestures.
        /// </summary>
        private void RefreshVolumeControlGestures()
        {
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = GetInstrument(side);
                // The volume control gesture proxy also receives the user control manager's
                // CouldVolumeControlBeEnabledOnEar value.
                var gesture = new VolumeControlGestureAdjustmentProxy(UITranslator.GetString(InspireStringKeys.VolumeControlGesture), fittingInstrument.Instrument.UserControlManager.GestureAdjustments, fittingInstrument.GetAdjustment("DTMFVolumeControlEnabled"), fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch), fittingInstrument.Instrument.UserControlManager.CouldVolumeControlBeEnabledOnEar);
                _volumeControlGestureProxies.SetValue(fittingInstrument.Side, gesture);
            }

            VolumeControlGestures = new BinauralGestureAdjustmentCompositeViewModel(_volumeControlGestureProxies);
        }

        /// <summary>
        /// Refreshes the tinnitus level gestures.
        /// </summary>
        private void RefreshTinnitusLevelGestures()
        {
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = GetInstrument(side);
                // The tinnitus level gesture proxy additionally gets this instrument's tinnitus
                // support and push-button support.
                var gesture = new TinnitusLevelGestureAdjustmentProxy(UITranslator.GetString(InspireStringKeys.TinnitusLevel), fittingInstrument.Instrument.UserControlManager.GestureAdjustments, fittingInstrument.GetAdjustment("DTMFVolumeControlEnabled"), fittingInstrument.Instrument.SupportsTinnitusFeature(), fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PushButton));
                _tinnitusLevelGestureProxies.SetValue(fittingInstrument.Side, gesture);
            }

            TinnitusLevelGestures = new BinauralGestureAdjustmentCompositeViewModel(_tinnitusLevelGestureProxies);
        }

        /// <summary>
        /// Refreshes the stand by gestures.
        /// </summary>
        private void RefreshStandByGestures()
        {
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = GetInstrument(side);
                // Standby gestures need only the gesture adjustments and the DTMF adjustment; the
                // slot here is keyed by the loop side rather than the instrument's Side.
                var gesture = new StandByGestureAdjustmentProxy(UITranslator.GetString(InspireStringKeys.StandbyGesture), fittingInstrument.Instrument.UserControlManager.GestureAdjustments, fittingInstrument.GetAdjustment("DTMFVolumeControlEnabled"));
                _standByGestureProxies.SetValue(side, gesture);
            }

            StandByGestures = new BinauralGestureAdjustmentCompositeViewModel(_standByGestureProxies);
        }

        /// <summary>
        /// Refreshes the self check gestures.
        /// </summary>
        private void RefreshSelfCheckGestures()
        {
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = GetInstrument(side);
                // For pediatric patients the self-check gesture proxy gets a null adjustment
                // instead of SelfDiagEnable, matching the self-check section being omitted from
                // UserControls.
                IAdjustment selfCheckAdjustment = IsSelfCheckAllowed ? fittingInstrument.GetAdjustment("SelfDiagEnable") : null;
                var gesture = new SelfCheckGestureAdjustmentProxy(UITranslator.GetString(InspireStringKeys.SelfCheckGesture), selfCheckAdjustment);
                _selfCheckGestureProxies.SetValue(side, gesture);
            }

            SelfCheckGestures = new BinauralGestureAdjustmentCompositeViewModel(_selfCheckGestureProxies);
        }

        /// <summary>
        /// Sets up the push button proxies.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpPushButton(FittingInstrument fittingInstrument)
        {
            // Cap-switch instruments are handled by SetUpCapSwitch instead; without a short-press
            // gesture adjustment nothing is proxied and no handlers are attached.
            if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch))
            {
                return;
            }

            var shortPress = fittingInstrument.GetAdjustment("GestureShortPress");
            var extendedPress = fittingInstrument.GetAdjustment("GestureExtendedPress");
            if (shortPress == null)
            {
                return;
            }

            // A push-button volume control proxy is created only when there is no GestureRotate
            // adjustment and the volume control type is neither Rotary nor NoVolumeControl;
            // instruments with GestureRotate get their proxy from SetUpRotary. Example: a rocker
            // switch without GestureRotate gets one here.
            var volumeControlType = fittingInstrument.Instrument.VolumeControlManager.VolumeControlType;
            if (fittingInstrument.GetAdjustment("GestureRotate") == null && volumeControlType != PhysicalVolumeControlType.Rotary && volumeControlType != PhysicalVolumeControlType.NoVolumeControl)
            {
                var volumeControlProxy = CreatePushButtonVolumeControlProxy(fittingInstrument, shortPress, extendedPress);
                _pushButtonVolumeControlProxies.SetValue(fittingInstrument.Side, volumeControlProxy);
            }

            // The memory proxy is created whenever the short press exists, so set-up for a
            // non-cap-switch instrument with a short press always leaves one in the slot.
            var memoryProxy = CreatePushButtonMemoryProxy(fittingInstrument, shortPress, extendedPress);
            _pushButtonMemoryProxies.SetValue(fittingInstrument.Side, memoryProxy);

            // Tinnitus-capable instruments also get a push-button tinnitus level proxy built on
            // the same short and extended press adjustments.
            if (fittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                var tinnitusProxy = new PushButtonModeTinnitusLevelControlProxy(shortPress, extendedPress, BinauralTransactionManager);
                _pushButtonTinnitusProxies.SetValue(fittingInstrument.Side, tinnitusProxy);
            }

            // Both position change attempts and taper changes trigger a full refresh; the extended
            // press is optional and is hooked only if present.
            shortPress.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            shortPress.TaperChanged += UserControlSettingsViewModel_PositionChangeAttempted;
            if (extendedPress != null)
            {
                extendedPress.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
                extendedPress.TaperChanged += UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Tears down the push button proxies.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownPushButton(FittingInstrument fittingInstrument)
        {
            // These guards repeat those of SetUpPushButton, so teardown acts on the same
            // instruments set-up handled.
            if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch))
            {
                return;
            }

            var shortPress = fittingInstrument.GetAdjustment("GestureShortPress");
            var extendedPress = fittingInstrument.GetAdjustment("GestureExtendedPress");
            if (shortPress == null)
            {
                return;
            }

            // Volume control and tinnitus proxies are optional in set-up, hence the null checks.
            if (_pushButtonVolumeControlProxies.GetValue(fittingInstrument.Side) != null)
            {
                _pushButtonVolumeControlProxies.GetValue(fittingInstrument.Side).Dispose();
            }

            // No null check: SetUpPushButton stores a memory proxy under the same two guards that
            // passed above.
            _pushButtonMemoryProxies.GetValue(fittingInstrument.Side).Dispose();

            if (_pushButtonTinnitusProxies.GetValue(fittingInstrument.Side) != null)
            {
                _pushButtonTinnitusProxies.GetValue(fittingInstrument.Side).Dispose();
            }

            // Handlers are removed in the same shape they were added, including the optional
            // extended press.
            shortPress.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
            shortPress.TaperChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            if (extendedPress != null)
            {
                extendedPress.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
                extendedPress.TaperChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Sets up the sprinkler proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpSprinkler(FittingInstrument fittingInstrument)
        {
            // Read up front: whether the physical volume control is a rocker switch, plus the
            // push-button mode, short-press, extended-press and capacitive-sweep adjustments; the
            // gesture ones are cast with as, giving null for an adjustment of another type.
            var isRockerSwitch = fittingInstrument.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RockerSwitch;
            var pushButtonMode = fittingInstrument.GetAdjustment("PushButtonMode");
            var shortPress = fittingInstrument.GetAdjustment("GestureShortPress") as IGestureAdjustment;
            var extendedPress = fittingInstrument.GetAdjustment("GestureExtendedPress") as IGestureAdjustment;
            var capacitiveSweep = fittingInstrument.GetAdjustment("GestureCapacativeSweep") as IGestureAdjustment;

            // Priority order starts here: a capacitive-sweep gesture wins and yields the
            // touch-sweep proxy, skipping the other two cases.
            if (capacitiveSweep != null)
            {
                _sprinklerProxies.SetValue(fittingInstrument.Side, new CapSwitchCmbBoxTouchSweepProxy(shortPress, capacitiveSweep, BinauralTransactionManager));
                return;
            }

            // Next, instruments with the push-button sprinkler feature get the
            // sprinkler-and-direction proxy, and changes to the short and extended press tapers'
            // enabled states trigger a refresh.
            if (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PushButtonSprinkler))
            {
                shortPress.Taper.EnabledStateChanged += UserControlSettingsViewModel_PositionChangeAttempted;
                if (extendedPress != null)
                {
                    extendedPress.Taper.EnabledStateChanged += UserControlSettingsViewModel_PositionChangeAttempted;
                }

                _sprinklerProxies.SetValue(fittingInstrument.Side, new PushButtonModeSprinklerAndDirectionProxy(shortPress, extendedPress, fittingInstrument.Side));
                return;
            }

            // Last case: a PushButtonMode adjustment on a non-rocker instrument whose second taper
            // position is enabled is wrapped as a single-position sprinkler. When no case applies,
            // nothing is stored for this side.
            if (pushButtonMode != null && !isRockerSwitch && HasVolumeControlAvailable(pushButtonMode))
            {
                var sprinklerAdjustment = new PretendSinglePositionSprinklerAdjustmentForOldOpalFirmware(pushButtonMode);
                _sprinklerProxies.SetValue(fittingInstrument.Side, new PretendSinglePositionSprinklerAdjustmentForOldOpalFirmwareProxy(sprinklerAdjustment));
            }
        }

        /// <summary>
        /// Determines whether the push button mode offers a volume control position.
        /// </summary>
        /// <param name="pushButtonMode">The push button mode adjustment.</param>
        /// <returns><c>true</c> if a volume control position is available; otherwise, <c>false</c>.</returns>
        private bool HasVolumeControlAvailable(IAdjustment pushButtonMode)
        {
            // Count is checked first, so a taper with fewer than two positions returns false
            // before index 1 is read. Example: Count 3 with EnabledStates[1] true gives true;
            // Count 1 gives false at once.
            return pushButtonMode.Taper.Count >= 2 && pushButtonMode.Taper.EnabledStates[1];
        }

        /// <summary>
        /// Tears down the sprinkler proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownSprinkler(FittingInstrument fittingInstrument)
        {
            // Removes handlers from VolumeControlDirection when present, then the taper
            // enabled-state handlers that SetUpSprinkler may have added to the short and extended
            // press.
            var volumeControlDirection = fittingInstrument.GetAdjustment("VolumeControlDirection");
            if (volumeControlDirection != null)
            {
                volumeControlDirection.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
                volumeControlDirection.Taper.EnabledStateChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            var shortPress = fittingInstrument.GetAdjustment("GestureShortPress") as IGestureAdjustment;
            var extendedPress = fittingInstrument.GetAdjustment("GestureExtendedPress") as IGestureAdjustment;
            if (shortPress != null)
            {
                shortPress.Taper.EnabledStateChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            if (extendedPress != null)
            {
                extendedPress.Taper.EnabledStateChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            // The side's sprinkler proxy is disposed only if one was stored.
            var sprinklerProxy = _sprinklerProxies.GetValue(fittingInstrument.Side);
            if (sprinklerProxy != null)
            {
                sprinklerProxy.Dispose();
            }
        }

        /// <summary>
        /// Sets up the fixed push button proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpFixedPushButton(FittingInstrument fittingInstrument)
        {
            var memoryOnly = fittingInstrument.GetAdjustment("PushButtonMemoryOnly");
            var pushButtonMode = fittingInstrument.GetAdjustment("PushButtonMode");
            if (memoryOnly == null
                && (!fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PushButton)
                    || fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch)
                    || pushButtonMode != null))
            {
                return;
            }

            IAdjustment adjustment = memoryOnly ?? new FittingAdjustment("FakeAdjustment", new[] { "On", "Off" });
            adjustment.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            _fixedPushButtonProxies.SetValue(fittingInstrument.Side, new PushButtonFixedMemoryModeProxy(adjustment));
        }

        /// <summary>
        /// Tears down the fixed push button proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownFixedPushButton(FittingInstrument fittingInstrument)
        {
            var memoryOnly = fittingInstrument.GetAdjustment("PushButtonMemoryOnly");
            var proxy = _fixedPushButtonProxies.GetValue(fittingInstrument.Side);
            if (memoryOnly != null && proxy != null)
            {
                memoryOnly.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
                proxy.Dispose();
            }
        }

        /// <summary>
        /// Sets up the ear to ear proxies.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpE2E(FittingInstrument fittingInstrument)
        {
            var userControlManager = fittingInstrument.Instrument.UserControlManager;
            var gestureAdjustments = userControlManager.GestureAdjustments;
            // Ear-to-ear set-up applies only to instruments supporting push-button, wireless
            // telephone or momentary-switch control; others get no E2E proxies and no handlers.
            if (!fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PushButtonControl)
                && !fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessTelephoneControl)
                && !fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MomentarySwitchControl))
            {
                return;
            }

            // Position changes on the gesture adjustments and on each gesture's own E2E adjustment
            // trigger a refresh; null gestures and gestures without an E2E adjustment are skipped.
            userControlManager.GestureAdjustmentPositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            foreach (var gestureAdjustment in gestureAdjustments)
            {
                if (gestureAdjustment != null && gestureAdjustment.E2EAdjustment != null)
                {
                    gestureAdjustment.E2EAdjustment.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
                }
            }

            // GMRActiveE2E is optional and hooked only when present; the memory proxy below is
            // built even when it is null.
            var memoryE2E = fittingInstrument.GetAdjustment("GMRActiveE2E");
            if (memoryE2E != null)
            {
                memoryE2E.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            }

            // Memory and volume control E2E proxies are created for every instrument that passed
            // the feature guard, and changes to which sides are linked for those controls also
            // trigger a refresh.
            _memoryE2EProxies.SetValue(fittingInstrument.Side, new EarToEarMemoryAdjustmentProxy(gestureAdjustments, memoryE2E, userControlManager));
            userControlManager.SidesLinkedForE2EMemoryControlChanged += UserControlSettingsViewModel_PositionChangeAttempted;

            _volumeControlE2EProxies.SetValue(fittingInstrument.Side, new EarToEarVolumeControlAdjustmentProxy(userControlManager));
            userControlManager.SidesLinkedForE2EVolumeControlChanged += UserControlSettingsViewModel_PositionChangeAttempted;

            // The tinnitus E2E proxy and its linked-sides handler exist only for tinnitus-capable
            // instruments.
            if (fittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                _tinnitusControlE2EProxies.SetValue(fittingInstrument.Side, new EarToEarTinnitusAdjustmentProxy(userControlManager));
                userControlManager.SidesLinkedForE2ETinnitusControlChanged += UserControlSettingsViewModel_PositionChangeAttempted;
            }

            // A standby E2E proxy is created when this instrument or the other-side instrument has
            // GestureLongPressE2E, so an ear lacking the adjustment still gets a proxy when its
            // partner has it.
            var longPressE2E = fittingInstrument.GetAdjustment("GestureLongPressE2E");
            var otherSideInstrument = fittingInstrument.Instrument.GetOtherSideInstrument();
            if (longPressE2E != null || (otherSideInstrument != null && otherSideInstrument.Adjustments["GestureLongPressE2E"] != null))
            {
                _standByE2EProxies.SetValue(fittingInstrument.Side, new EarToEarStandByAdjustmentProxy(gestureAdjustments));
            }
        }

        /// <summary>
        /// Tears down the ear to ear proxies.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownE2E(FittingInstrument fittingInstrument)
        {
            // Teardown has no feature guard; it unhooks the handlers set-up could have added and
            // disposes only proxies present in the pairs.
            var userControlManager = fittingInstrument.Instrument.UserControlManager;
            foreach (var gestureAdjustment in userControlManager.GestureAdjustments)
            {
                if (gestureAdjustment.E2EAdjustment != null)
                {
                    gestureAdjustment.E2EAdjustment.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
                }
            }

            userControlManager.GestureAdjustmentPositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;

            var memoryE2E = fittingInstrument.GetAdjustment("GMRActiveE2E");
            if (memoryE2E != null)
            {
                memoryE2E.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            // Each linked-sides handler is removed alongside disposing its proxy, since set-up
            // attached the two together.
            if (_memoryE2EProxies.GetValue(fittingInstrument.Side) != null)
            {
                _memoryE2EProxies.GetValue(fittingInstrument.Side).Dispose();
                userControlManager.SidesLinkedForE2EMemoryControlChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            if (_volumeControlE2EProxies.GetValue(fittingInstrument.Side) != null)
            {
                _volumeControlE2EProxies.GetValue(fittingInstrument.Side).Dispose();
                userControlManager.SidesLinkedForE2EVolumeControlChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            if (_tinnitusControlE2EProxies.GetValue(fittingInstrument.Side) != null)
            {
                _tinnitusControlE2EProxies.GetValue(fittingInstrument.Side).Dispose();
                userControlManager.SidesLinkedForE2ETinnitusControlChanged -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            if (_standByE2EProxies.GetValue(fittingInstrument.Side) != null)
            {
                _standByE2EProxies.GetValue(fittingInstrument.Side).Dispose();
            }
        }

        /// <summary>
        /// Sets up the cap switch proxies.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpCapSwitch(FittingInstrument fittingInstrument)
        {
            // Only cap-switch instruments are handled; the short press is used without a null
            // check, so such an instrument must provide GestureShortPress.
            if (!fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch))
            {
                return;
            }

            var shortPress = fittingInstrument.GetAdjustment("GestureShortPress");
            var capacitiveSweep = fittingInstrument.GetAdjustment("GestureCapacativeSweep");
            shortPress.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            if (capacitiveSweep != null)
            {
                capacitiveSweep.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            }

            // The cap-switch memory and volume control proxies share the same short press and
            // optional capacitive sweep, and both receive the binaural transaction manager.
            _capSwitchMemoryProxies.SetValue(fittingInstrument.Side, new CapSwitchMemoryAdjustmentProxy(shortPress, capacitiveSweep, BinauralTransactionManager));
            _capSwitchVolumeControlProxies.SetValue(fittingInstrument.Side, new CapSwitchVolumeControlAdjustmentProxy(shortPress, capacitiveSweep, BinauralTransactionManager));
        }

        /// <summary>
        /// Tears down the cap switch proxies.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownCapSwitch(FittingInstrument fittingInstrument)
        {
            if (!fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch))
            {
                return;
            }

            var shortPress = fittingInstrument.GetAdjustment("GestureShortPress");
            var capacitiveSweep = fittingInstrument.GetAdjustment("GestureCapacativeSweep");
            shortPress.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
            if (capacitiveSweep != null)
            {
                capacitiveSweep.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
            }

            // Both proxies are disposed without null checks because SetUpCapSwitch stores them
            // under the same guard.
            _capSwitchMemoryProxies.GetValue(fittingInstrument.Side).Dispose();
            _capSwitchVolumeControlProxies.GetValue(fittingInstrument.Side).Dispose();
        }

        /// <summary>
        /// Sets up the tinnitus user control feature.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpTinnitus(FittingInstrument fittingInstrument)
        {
            var tinnitusUserControlFeature = fittingInstrument.Instrument.GetFeature<ITinnitusUserControlFeature>();
            _tinnitusUserControlFeatures.SetValue(fittingInstrument.Side, tinnitusUserControlFeature);
        }

        /// <summary>
        /// Tears down the tinnitus user control feature.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownTinnitus(FittingInstrument fittingInstrument)
        {
            _tinnitusUserControlFeatures.GetValue(fittingInstrument.Side);
        }

        /// <summary>
        /// Sets up the rotary proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpRotary(FittingInstrument fittingInstrument)
        {
            // A GestureRotate adjustment gets a rotary proxy, which feeds
            // DigitalRotaryVolumeControl through CreateRotateProxyGetAdjustment.
            var rotate = fittingInstrument.GetAdjustment("GestureRotate");
            if (rotate != null)
            {
                rotate.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
                _rotateProxies.SetValue(fittingInstrument.Side, new RotaryAdjustmentProxy(rotate));
            }
        }

        /// <summary>
        /// Tears down the rotary proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownRotary(FittingInstrument fittingInstrument)
        {
            var rotate = fittingInstrument.GetAdjustment("GestureRotate");
            if (rotate != null)
            {
                rotate.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
                // Disposal needs no null check: the same non-null GestureRotate condition created
                // the proxy.
                _rotateProxies.GetValue(fittingInstrument.Side).Dispose();
            }
        }

        /// <summary>
        /// Sets up the T2 adjustment.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpT2(FittingInstrument fittingInstrument)
        {
            // T2 has no proxy; its composite reads DTMFVolumeControlEnabled directly, so only the
            // change handler is attached.
            var t2 = fittingInstrument.GetAdjustment("DTMFVolumeControlEnabled");
            if (t2 != null)
            {
                t2.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Tears down the T2 adjustment.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownT2(FittingInstrument fittingInstrument)
        {
            var t2 = fittingInstrument.GetAdjustment("DTMFVolumeControlEnabled");
            if (t2 != null)
            {
                t2.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Sets up the self check adjustment.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpSelfCheck(FittingInstrument fittingInstrument)
        {
            // Self check also reads its adjustment directly by name, so only the change handler is
            // attached.
            var selfCheck = fittingInstrument.GetAdjustment("SelfDiagEnable");
            if (selfCheck != null)
            {
                selfCheck.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Tears down the self check adjustment.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownSelfCheck(FittingInstrument fittingInstrument)
        {
            var selfCheck = fittingInstrument.GetAdjustment("SelfDiagEnable");
            if (selfCheck != null)
            {
                selfCheck.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Sets up the stand by proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpStandBy(FittingInstrument fittingInstrument)
        {
            // The long press gesture feeds the standby composite through a push-and-hold proxy.
            var longPress = fittingInstrument.GetAdjustment("GestureLongPress");
            if (longPress != null)
            {
                longPress.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
                _pushAndHoldMuteProxies.SetValue(fittingInstrument.Side, new PushButtonLongPressProxy(longPress));
            }
        }

        /// <summary>
        /// Tears down the stand by proxy.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownStandBy(FittingInstrument fittingInstrument)
        {
            var longPress = fittingInstrument.GetAdjustment("GestureLongPress");
            if (longPress != null)
            {
                longPress.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
                // Disposed without a null check because the proxy was stored under the same
                // non-null long press condition.
                _pushAndHoldMuteProxies.GetValue(fittingInstrument.Side).Dispose();
            }
        }

        /// <summary>
        /// Subscribes to the ear to ear adjustments.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpEarToEar(FittingInstrument fittingInstrument)
        {
            // Hooks whichever of the five E2E enable adjustments exist; GetEarToEarAdjustments
            // yields null for missing ones, which are filtered out.
            foreach (var adjustment in GetEarToEarAdjustments(fittingInstrument).Where(adj => adj != null))
            {
                adjustment.PositionChangeAttempted += UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Unsubscribes from the ear to ear adjustments.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void TearDownEarToEar(FittingInstrument fittingInstrument)
        {
            foreach (var adjustment in GetEarToEarAdjustments(fittingInstrument).Where(adj => adj != null))
            {
                adjustment.PositionChangeAttempted -= UserControlSettingsViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Determines whether any memory of the instrument has the tinnitus stimulus enabled.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        private void SetUpTinnitusStimulusEnabled(FittingInstrument fittingInstrument)
        {
            // Defaults to false, so an ear without tinnitus support records false.
            var stimulusEnabled = false;
            if (fittingInstrument != null && fittingInstrument.Instrument != null && fittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                var tinnitusFeature = fittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
                // True when any memory's tinnitus controller, looked up by memory index, has its
                // stimulus enabled; an instrument with no memories gives false.
                stimulusEnabled = fittingInstrument.Instrument.Memories.Any(memory => tinnitusFeature.GetMemoryController(memory.MemoryIndex).StimulusEnabled);
            }

            // The value goes to the property for the instrument's side; any side other than Right
            // is stored as left.
            if (fittingInstrument.Side == Side.Right)
            {
                IsRightTinnitusStimulusEnabled = stimulusEnabled;
                return;
            }

            IsLeftTinnitusStimulusEnabled = stimulusEnabled;
        }

        /// <summary>
        /// Disposes the adjustment view models.
        /// </summary>
        private void DisposeAdjustmentViewModels()
        {
            // Releases the composites held in the properties through the base
            // DisposeAdjustmentViewModel helper.
            this.DisposeAdjustmentViewModel(DigitalRotaryVolumeControl);
            this.DisposeAdjustmentViewModel(PushButtonVolumeControl);
            this.DisposeAdjustmentViewModel(CapSwitchVolumeControl);
            this.DisposeAdjustmentViewModel(PushButtonMemory);
            this.DisposeAdjustmentViewModel(CapSwitchMemory);
            this.DisposeAdjustmentViewModel(FixedPushButton);
            this.DisposeAdjustmentViewModel(T2);
            this.DisposeAdjustmentViewModel(SurfaceControlSleep);
            this.DisposeAdjustmentViewModel(SelfCheck);
            this.DisposeAdjustmentViewModel(Standby);
            this.DisposeAdjustmentViewModel(Sprinkler);
            this.DisposeAdjustmentViewModel(EarToEarMemory);
            this.DisposeAdjustmentViewModel(EarToEarVolumeControl);
            this.DisposeAdjustmentViewModel(EarToEarMute);
            this.DisposeAdjustmentViewModel(EarToEarSelfCheck);
            this.DisposeAdjustmentViewModel(EarToEarTinnitus);
        }

        private void RefreshDigitalRotaryVolumeControlViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            // Each boolean refresh points the shared factory at the custom sided tooltip, then
            // asks the base to refresh the existing composite with this lookup and a translated
            // header.
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreateRotateProxyGetAdjustment();
            DigitalRotaryVolumeControl = RefreshAdjustmentViewModel(DigitalRotaryVolumeControl, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.VolumeControl));
            // The binaural tooltip is set after the refresh because it applies to the composite's
            // new active adjustment.
            SetBinauralToolTip(DigitalRotaryVolumeControl, getAdjustment);
        }

        private void RefreshPushButtonVolumeControlViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreatePushButtonVolumeControlProxyGetAdjustment();
            PushButtonVolumeControl = RefreshAdjustmentViewModel(PushButtonVolumeControl, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.PushButtonVolumeControl));
            SetBinauralToolTip(PushButtonVolumeControl, getAdjustment);
        }

        private void RefreshCapSwitchVolumeControlViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreateCapSwitchVolumeControlProxyGetAdjustment();
            // The cap-switch volume control uses the same translated header as the push-button
            // volume control.
            CapSwitchVolumeControl = RefreshAdjustmentViewModel(CapSwitchVolumeControl, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.PushButtonVolumeControl));
            SetBinauralToolTip(CapSwitchVolumeControl, getAdjustment);
        }

        private void RefreshPushButtonMemoryViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreatePushButtonMemoryProxyGetAdjustment();
            PushButtonMemory = RefreshAdjustmentViewModel(PushButtonMemory, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.MemoryChange));
            SetBinauralToolTip(PushButtonMemory, getAdjustment);
        }

        private void RefreshCapSwitchMemoryViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreateCapSwitchMemoryProxyGetAdjustment();
            // Both memory variants and the fixed push button share the memory-change header; they
            // differ only in which proxy pair their lookup reads.
            CapSwitchMemory = RefreshAdjustmentViewModel(CapSwitchMemory, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.MemoryChange));
            SetBinauralToolTip(CapSwitchMemory, getAdjustment);
        }

        private void RefreshFixedPushButtonViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreateFixedPushButtonProxyGetAdjustment();
            FixedPushButton = RefreshAdjustmentViewModel(FixedPushButton, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.MemoryChange));
            SetBinauralToolTip(FixedPushButton, getAdjustment);
        }

        private void RefreshT2ViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            // The lookup fetches DTMFVolumeControlEnabled by name from each instrument rather than
            // from a proxy pair.
            var getAdjustment = CreateGetAdjustment("DTMFVolumeControlEnabled");
            T2 = RefreshAdjustmentViewModel(T2, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.T2Remote));
            SetBinauralToolTip(T2, getAdjustment);
        }

        private void RefreshSurfaceControlSleepViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            // Surface control sleep uses the CapSwitchSleepModeEnabled adjustment directly by
            // name.
            var getAdjustment = CreateGetAdjustment("CapSwitchSleepModeEnabled");
            SurfaceControlSleep = RefreshAdjustmentViewModel(SurfaceControlSleep, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.SurfaceControlSleep));
            SetBinauralToolTip(SurfaceControlSleep, getAdjustment);
        }

        private void RefreshSelfCheckViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreateGetAdjustment("SelfDiagEnable");
            SelfCheck = RefreshAdjustmentViewModel(SelfCheck, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.SelfCheck));
            SetBinauralToolTip(SelfCheck, getAdjustment);
        }

        private void RefreshStandbyViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            // Standby reads the push-and-hold proxies that SetUpStandBy stores from the long press
            // gesture.
            var getAdjustment = CreateLongPressGetAdjustment();
            Standby = RefreshAdjustmentViewModel(Standby, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.StandbyMute));
            SetBinauralToolTip(Standby, getAdjustment);
        }

        private void RefreshTinnitusViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            factory.GetToolTip = GetCustomSidedToolTip;
            var getAdjustment = CreatePushButtonTinnitusProxyGetAdjustment();
            TinnitusLevelControl = RefreshAdjustmentViewModel(TinnitusLevelControl, factory, getAdjustment, UITranslator.GetString(InspireStringKeys.TinnitusLevel));
        }

        private void RefreshSprinklesViewModel(OptionAdjustmentViewModelFactory factory)
        {
            // The sprinkler composite is built from the option factory and a by-side lookup into
            // the sprinkler pair.
            Sprinkler = RefreshAdjustmentViewModel(Sprinkler, factory, CreateSprinklesProxyGetFittingAdjustment());
        }

        private void RefreshEarToEarMemoryViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            // Each ear-to-ear composite is built and then checked, so an E2E setting that cannot
            // apply across both ears is blanked.
            EarToEarMemory = RefreshAdjustmentViewModel(EarToEarMemory, factory, CreateMemoryE2EProxyGetAdjustment(), "Memory");
            DisableEarToEarAdjustmentIfNotSupportedOnBothSides(EarToEarMemory);
        }

        private void RefreshEarToEarVolumeControlViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            EarToEarVolumeControl = RefreshAdjustmentViewModel(EarToEarVolumeControl, factory, CreateVolumeControlE2EProxyGetAdjustment(), "VolumeControl");
            DisableEarToEarAdjustmentIfNotSupportedOnBothSides(EarToEarVolumeControl);
        }

        private void RefreshEarToEarMuteViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            EarToEarMute = RefreshAdjustmentViewModel(EarToEarMute, factory, CreateStandByE2EProxyGetAdjustment(), "StandbyMute");
            DisableEarToEarAdjustmentIfNotSupportedOnBothSides(EarToEarMute);
        }

        private void RefreshEarToEarSelfCheckViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            // Ear-to-ear self check reads E2ESelfCheckInitializationEnabled directly by name
            // rather than through a proxy.
            EarToEarSelfCheck = RefreshAdjustmentViewModel(EarToEarSelfCheck, factory, CreateGetAdjustment("E2ESelfCheckInitializationEnabled"), "SelfCheck");
            DisableEarToEarAdjustmentIfNotSupportedOnBothSides(EarToEarSelfCheck);
        }

        private void RefreshEarToEarTinnitusViewModel(BooleanAdjustmentViewModelFactory factory)
        {
            EarToEarTinnitus = RefreshAdjustmentViewModel(EarToEarTinnitus, factory, CreateTinnitusControlE2EProxyGetAdjustment(), "Tinnitus");
            DisableEarToEarAdjustmentIfNotSupportedOnBothSides(EarToEarTinnitus);
            // After the both-sides check, E2E tinnitus is also cleared when the tinnitus level
            // composite has no adjustment on the supported sides.
            DisableEarToEarAdjustmentIfOtherAdjustmentNotSupported(EarToEarTinnitus, TinnitusLevelControl);
        }

        /// <summary>
        /// Disables an ear to ear adjustment that can't be used on both sides.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        private void DisableEarToEarAdjustmentIfNotSupportedOnBothSides(BinauralBooleanAdjustmentCompositeViewModel viewModel)
        {
            // A null composite has nothing to disable.
            if (viewModel == null)
            {
                return;
            }

            // Disables when E2E configuration is unsupported, or when both ears are fitted but the
            // composite's own current side is not Both. Example: both instruments present,
            // composite at Left only: side becomes None and the active adjustment null. A
            // single-ear fitting with E2E supported is left alone.
            if (!IsEarToEarConfigurationSupported || (_LeftFI.Instrument != null && _RightFI.Instrument != null && viewModel.CurrentSide != Side.Both))
            {
                viewModel.CurrentSide = Side.None;
                viewModel.ActiveAdjustment = null;
            }
        }

        /// <summary>
        /// Disables an ear to ear adjustment when the adjustment it links is not available.
        /// </summary>
        /// <param name="earToEarViewModel">The ear to ear view model.</param>
        /// <param name="otherViewModel">The linked view model.</param>
        private void DisableEarToEarAdjustmentIfOtherAdjustmentNotSupported(BinauralBooleanAdjustmentCompositeViewModel earToEarViewModel, BinauralBooleanAdjustmentCompositeViewModel otherViewModel)
        {
            // The side tested follows FeatureSupportedSide: with Both, the E2E composite is
            // cleared only when the other has neither adjustment; with Right or Left, when that
            // side's adjustment is missing. Example: Both supported, tinnitus level present on the
            // left only: nothing is cleared.
            if (earToEarViewModel != null && otherViewModel != null
                && (FeatureSupportedSide == Side.Both && otherViewModel.LeftAdjustment == null && otherViewModel.RightAdjustment == null
                    || FeatureSupportedSide == Side.Right && otherViewModel.RightAdjustment == null
                    || FeatureSupportedSide == Side.Left && otherViewModel.LeftAdjustment == null))
            {
                earToEarViewModel.ActiveAdjustment = null;
            }
        }

        private GetAdjustment CreateGetAdjustment(string adjustmentName)
        {
            // The lookup closes over the name, so each call fetches the adjustment from whichever
            // instrument it is given at that moment.
            return fittingInstrument => fittingInstrument.GetAdjustment(adjustmentName);
        }

        private GetAdjustment CreateRotateProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_rotateProxies);
        }

        private GetAdjustment CreatePushButtonVolumeControlProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_pushButtonVolumeControlProxies);
        }

        private GetAdjustment CreatePushButtonMemoryProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_pushButtonMemoryProxies);
        }

        private GetAdjustment CreatePushButtonTinnitusProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_pushButtonTinnitusProxies);
        }

        private GetAdjustment CreateFixedPushButtonProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_fixedPushButtonProxies);
        }

        private GetAdjustment CreateCapSwitchVolumeControlProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_capSwitchVolumeControlProxies);
        }

        private GetAdjustment CreateCapSwitchMemoryProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_capSwitchMemoryProxies);
        }

        private GetAdjustment CreateLongPressGetAdjustment()
        {
            return CreateProxyGetAdjustment(_pushAndHoldMuteProxies);
        }

        private GetFittingAdjustment CreateSprinklesProxyGetFittingAdjustment()
        {
            // Looks up the sprinkler proxy by side when invoked, so proxies replaced by a later
            // SetUpSprinkler are picked up.
            return side => _sprinklerProxies.GetValue(side);
        }

        private GetAdjustment CreateMemoryE2EProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_memoryE2EProxies);
        }

        private GetAdjustment CreateVolumeControlE2EProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_volumeControlE2EProxies);
        }

        private GetAdjustment CreateTinnitusControlE2EProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_tinnitusControlE2EProxies);
        }

        private GetAdjustment CreateStandByE2EProxyGetAdjustment()
        {
            return CreateProxyGetAdjustment(_standByE2EProxies);
        }

        private GetAdjustment CreateProxyGetAdjustment(GenericPair<FittingAdjustmentProxy> proxies)
        {
            // Closes over the pair object itself, not its current contents, so SetValue calls made
            // in SetActive are seen whenever the lookup runs.
            return fittingInstrument => proxies.GetValue(fittingInstrument.Side);
        }

        private GetFittingAdjustment CreateProxyGetFittingAdjustment(GenericPair<FittingAdjustmentProxy> proxies)
        {
            return side => proxies.GetValue(side);
        }

        /// <summary>
        /// Creates the push button volume control proxy.
        /// </summary>
        private FittingAdjustmentProxy CreatePushButtonVolumeControlProxy(FittingInstrument fittingInstrument, IAdjustment shortPress, IAdjustment extendedPress)
        {
            // Tinnitus-capable instruments get the tinnitus-aware volume control proxy; others get
            // the plain one, told whether the volume control is a rocker switch.
            if (fittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return new PushButtonModeVolumeControlWithTinnitusProxy(shortPress, extendedPress, BinauralTransactionManager);
            }

            return new PushButtonModeVolumeControlProxy(shortPress, extendedPress, fittingInstrument.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RockerSwitch, BinauralTransactionManager);
        }

        /// <summary>
        /// Creates the push button memory proxy.
        /// </summary>
        private FittingAdjustmentProxy CreatePushButtonMemoryProxy(FittingInstrument fittingInstrument, IAdjustment shortPress, IAdjustment extendedPress)
        {
            // Memory proxy choice, first match wins: a tinnitus-capable instrument; a short-press
            // taper with position 1 enabled and position 0 disabled gives the memory-only proxy;
            // anything else gives the general proxy with the rocker flag. Example: EnabledStates
            // false, true without tinnitus gives memory-only; true, true gives the general one.
            if (fittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return new PushButtonModeMemoryWithTinnitusProxy(shortPress, extendedPress, BinauralTransactionManager);
            }

            if (shortPress.Taper.EnabledStates[1] && !shortPress.Taper.EnabledStates[0])
            {
                return new PushButtonModeMemoryOnlyProxy(shortPress, extendedPress, BinauralTransactionManager);
            }

            return new PushButtonModeMemoryProxy(shortPress, extendedPress, fittingInstrument.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RockerSwitch, BinauralTransactionManager);
        }

        /// <summary>
        /// Yield-based iterator: the adjustments are looked up on each enumeration and may be null,
        /// which both callers filter out.
        /// </summary>
        private IEnumerable<IAdjustment> GetEarToEarAdjustments(FittingInstrument fittingInstrument)
        {
            yield return fittingInstrument.GetAdjustment("E2EMemoriesEnabled");
            yield return fittingInstrument.GetAdjustment("E2EVolumeControlEnabled");
            yield return fittingInstrument.GetAdjustment("E2ESelfCheckInitializationEnabled");
            yield return fittingInstrument.GetAdjustment("E2EMuteEnabled");
            yield return fittingInstrument.GetAdjustment("E2ETinnitusVolumeControlEnabled");
        }

        /// <summary>
        /// Sets the binaural tool tip of the view model.
        /// </summary>
        private void SetBinauralToolTip(BinauralBooleanAdjustmentCompositeViewModel viewModel, GetAdjustment getAdjustment)
        {
            // Applies only in binaural view when the active adjustment is a
            // BinauralBooleanAdjustmentViewModel; the tooltip text comes from the right
            // instrument's adjustment.
            if (CurrentSide == Side.Both && viewModel != null && viewModel.ActiveAdjustment is BinauralBooleanAdjustmentViewModel)
            {
                ((BinauralBooleanAdjustmentViewModel)viewModel.ActiveAdjustment).BinauralToolTip = getAdjustment(ViewModelContext.RightInstrument).ToolTipTextBase;
            }
        }

        /// <summary>
        /// Lazy iterators over the properties: each enumeration yields their values at that time,
        /// so a consumer that enumerates later sees the composites of later refreshes.
        /// </summary>
        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> GetBooleanMemoryAdjustments()
        {
            yield return PushButtonMemory;
            yield return FixedPushButton;
            yield return CapSwitchMemory;
        }

        /// <summary>
        /// Memory has no option adjustment, so the memory section is given null for it.
        /// </summary>
        private BinauralOptionAdjustmentCompositeViewModel GetOptionMemoryAdjustment()
        {
            return null;
        }

        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> GetBooleanVolumeControlAdjustments()
        {
            yield return DigitalRotaryVolumeControl;
            yield return PushButtonVolumeControl;
            yield return CapSwitchVolumeControl;
        }

        /// <summary>
        /// Volume control is the only section whose option adjustment is set, and it is the
        /// sprinkler.
        /// </summary>
        private BinauralOptionAdjustmentCompositeViewModel GetOptionVolumeControlAdjustment()
        {
            return Sprinkler;
        }

        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> GetBooleanSurfaceControlSleepAdjustments()
        {
            yield return SurfaceControlSleep;
        }

        private BinauralOptionAdjustmentCompositeViewModel GetOptionSurfaceControlSleepAdjustment()
        {
            return null;
        }

        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> GetBooleanT2Adjustments()
        {
            yield return T2;
        }

        private BinauralOptionAdjustmentCompositeViewModel GetOptionT2Adjustment()
        {
            return null;
        }

        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> GetBooleanSelfCheckAdjustments()
        {
            yield return SelfCheck;
        }

        private BinauralOptionAdjustmentCompositeViewModel GetOptionSelfCheckAdjustment()
        {
            return null;
        }

        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> GetBooleanStandbyAdjustments()
        {
            yield return Standby;
        }

        private BinauralOptionAdjustmentCompositeViewModel GetOptionStandbyAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Determines whether the instrument has no self diagnostics baseline captured.
        /// </summary>
        private bool InstrumentIsWithoutBaseline(FittingInstrument fittingInstrument, Side side)
        {
            // Side is not used; the two-argument shape serves as the per-side predicate given to
            // GetTrueSide. A missing instrument or missing self diagnostics gives false, so only
            // present diagnostics without a captured baseline count.
            return fittingInstrument.Instrument != null
                && fittingInstrument.Instrument.SelfDiagnostics != null
                && !fittingInstrument.Instrument.SelfDiagnostics.BaselineCaptured;
        }

        /// <summary>
        /// Determines whether the instrument has a memory with an automatic telephone environment.
        /// </summary>
        private bool DoesInstrumentHaveAutomaticTelephoneEnvironment(FittingInstrument fittingInstrument, Side side)
        {
            // Side is unused here too; a missing instrument gives false, otherwise any memory with
            // an automatic telephone environment gives true.
            return fittingInstrument.Instrument != null && fittingInstrument.Instrument.Memories.Any(IsMemoryAutomaticTelephoneMemory);
        }

        private bool IsMemoryAutomaticTelephoneMemory(IMemory memory)
        {
            // Both the AutomaticTelephone and the AutoTelephoneAcoustic environments count.
            return memory.MemoryEnvironment == MemoryEnvironment.AutomaticTelephone || memory.MemoryEnvironment == MemoryEnvironment.AutoTelephoneAcoustic;
        }

        /// <summary>
        /// Gets the description of the user controls of the instrument on the given side.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>The user control description.</returns>
        private string GetUserControlString(Side side)
        {
            // Builds the label in steps: starts empty, then takes the first match among rotary
            // volume control, digital volume control, surface-type controls (cap switch, surface
            // control, touch control) and toggle switch.
            var userControlString = string.Empty;
            var fittingInstrument = GetInstrument(side);
            if (fittingInstrument != null && fittingInstrument.Instrument != null)
            {
                var definition = fittingInstrument.Instrument.Definition;
                if (definition.SupportsCircuitFeature(CircuitFeatures.RotaryVolumeControl))
                {
                    userControlString = UITranslator.GetString(InspireStringKeys.UserControlRotaryVolumeControl);
                }
                else if (definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl))
                {
                    userControlString = UITranslator.GetString(InspireStringKeys.UserControlDigitalVolumeControl);
                }
                else if (definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch) || definition.SupportsCircuitFeature(CircuitFeatures.SurfaceControl) || definition.SupportsCircuitFeature(CircuitFeatures.TouchControl))
                {
                    userControlString = UITranslator.GetString(InspireStringKeys.UserControlSurfaceControl);
                }
                else if (definition.SupportsCircuitFeature(CircuitFeatures.ToggleSwitch))
                {
                    userControlString = UITranslator.GetString(InspireStringKeys.UserControlToggleSwitch);
                }

                // No physical user control overrides whatever the first step chose.
                if (definition.SupportsAudiologyFeature(AudiologyFeature.NoPhysicalUserControl))
                {
                    userControlString = UITranslator.GetString(InspireStringKeys.UserControlNoPhysicalControl);
                }

                // A momentary switch or push button is appended after " + ", except when the label
                // is the surface control text. Example: rotary plus push button gives the rotary
                // text, " + ", then the push-button text; cap switch plus push button keeps the
                // surface control text alone.
                if ((definition.SupportsCircuitFeature(CircuitFeatures.MomentarySwitch) || definition.SupportsCircuitFeature(CircuitFeatures.PushButton))
                    && userControlString != UITranslator.GetString(InspireStringKeys.UserControlSurfaceControl))
                {
                    if (userControlString.Length > 0)
                    {
                        userControlString += " + ";
                    }

                    userControlString += UITranslator.GetString(InspireStringKeys.UserControlPushButton);
                }

                // If nothing matched, the label falls back to the none text; a missing instrument
                // returns the empty string instead.
                if (userControlString.Length == 0)
                {
                    userControlString = UITranslator.GetString(InspireStringKeys.UserControlNone);
                }
            }

            return userControlString;
        }

        /// <summary>
        /// Gets or sets the accordion view model.
        /// </summary>
        public AccordionViewModel AccordionViewModel { get; set; }

        /// <summary>
        /// Currents the configuration supports user control settings accordion.
        /// </summary>
        /// <returns>A <see cref="bool"/></returns>
        private bool CurrentConfigurationSupportsUserControlSettingsAccordion()
        {
            return DoesEitherSideSupportFeature(AudiologyFeature.TinnitusUserControl) && (SupportedSide == Side.Both || GetInstrument(SupportedSide).Instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.NoVolumeControl);
        }

        /// <summary>
        /// Determine whether either side supports the provided feature
        /// </summary>
        /// <param name="audiologyFeature">audiology feature in question</param>
        /// <returns>returns whether either side supports the feature</returns>
        private bool DoesEitherSideSupportFeature(AudiologyFeature audiologyFeature)
        {
            return (_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature)) ||
                   (_RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature));
        }

        /// <summary>
        /// Determine whether either side supports the provided circuit feature
        /// </summary>
        /// <param name="circuitFeature">circuitFeature feature in question</param>
        /// <returns>returns whether either side supports the feature</returns>
        private bool DoesEitherSideSupportFeature(CircuitFeatures circuitFeature)
        {
            return (_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.Definition.SupportsCircuitFeature(circuitFeature)) ||
                   (_RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.Definition.SupportsCircuitFeature(circuitFeature));
        }

        /// <summary>
        /// Determine whether either side supports the specified firmware version
        /// </summary>
        /// <param name="firmware">firmware version the check</param>
        /// <returns>returns whether either side supports the firmware version</returns>
        private bool IsEitherSideFirmwareGreaterThanOrEqualTo(Firmware firmware)
        {
            return (_RightFI.Instrument != null && _RightFI.Instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(firmware)) ||
                   (_LeftFI.Instrument != null && _LeftFI.Instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(firmware));
        }

        /// <summary>
        /// Gets a value indicating whether this fitting is a crossfit session
        /// </summary>
        public bool IsCrosFitting
        {
            get
            {
                // Looks only at the left instrument: true when it exists and its
                // CrosBiCrosDeviceType is anything other than Normal.
                return _LeftFI != null &&
                    _LeftFI.Instrument != null &&
                    _LeftFI.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Normal;
            }
        }

        /// <summary>
        /// Maps the push button position to activation style.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>A <see cref="PushButtonActivationStyle"/></returns>
        private PushButtonActivationStyle MapPushButtonPositionToActivationStyle(TinnitusPushButtonMode position)
        {
            switch (position)
            {
                case TinnitusPushButtonMode.ExtendedPressControlsLevelImmediatelyOtherwiseTinnitusStimulus:
                case TinnitusPushButtonMode.TinnitusStimulusOrMemoryModeControl:
                case TinnitusPushButtonMode.TinnitusStimulusAndMemoryModeTap:
                    return PushButtonActivationStyle.Tap;

                case TinnitusPushButtonMode.PushToActivateStimulusAndLevelControl:
                case TinnitusPushButtonMode.PushToActivateStimulusAndMemoryModeControl:
                    return PushButtonActivationStyle.TapAndPush;

                default:
                    return PushButtonActivationStyle.None;
            }
        }

        /// <summary>
        /// View states for the user control view.
        /// </summary>
        private enum PushButtonActivationStyle
        {
            /// <summary>
            /// Volume control, memory and tinnitus are tap
            /// </summary>
            Tap,

            /// <summary>
            /// volume control, memory and tinnitus are tap and push
            /// </summary>
            TapAndPush,

            /// <summary>
            /// All push unsupported
            /// </summary>
            Push,

            /// <summary>
            /// Tinnitus advanced user controls not supported
            /// </summary>
            None
        }
    }
}
