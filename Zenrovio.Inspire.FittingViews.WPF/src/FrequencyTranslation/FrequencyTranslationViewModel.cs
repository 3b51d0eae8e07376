/*
 * A WPF view model, exported through MEF as a non-shared part, drives the frequency translation
 * fitting screen for the left side, the right side or both. When the base class asks for a
 * refresh, RefreshAdjustmentViewModels picks which message or main panel to show from whether each
 * side's instrument supports frequency translation. It then rebuilds the enable and spatial
 * hearing option view models and creates new gain and translated range view models. The enable
 * option wraps each side's "FrequencyTranslationEnabled" adjustment in a proxy whose Position
 * setter checks the audiograms and records, through data tracking, when translation is switched on
 * for an audiogram that does not qualify. SetActive and SetInactive hook and unhook the memory
 * index and environment events. The boolean properties such as FTEnabled are recomputed on every
 * read, so the code raises change notifications for them after each event that can alter them.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using FittingAdjustmentProxy = Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments.FittingAdjustmentProxy;

// ReSharper disable ExplicitCallerInfoArgument
// ReSharper disable UnusedMember.Global

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{

    /// <summary>
    /// The view model for the Frequency Translation Fitting View
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FrequencyTranslationViewModel : AdjustmentFittingViewModel
    {
        private readonly IFittingViewModelContext _fittingViewModelContext;

        /// <summary>
        /// Backing fields for the four visibility flags. Every branch of
        /// RefreshAdjustmentViewModels sets all four, with exactly one of them true, so after a
        /// refresh the view shows either the main panel or a single message.
        /// </summary>
        private bool _mainPanelVisible;
        private bool _circuitsIncompatibleMsgVisible;
        private bool _leftAidNotAvailableMsgVisible;
        private bool _rightAidNotAvailableMsgVisible;

        /// <summary>
        /// Adjustment positions for off and on. The proxy's Position setter compares against FT_ON,
        /// and both factories receive them as DesiredPositions through _StandardPositions.
        /// </summary>
        public const int FT_OFF = 0;
        public const int FT_ON = 1;

        /// <summary>
        /// Position list in off-then-on order, given as DesiredPositions to both the frequency
        /// translation and the spatial hearing factories.
        /// </summary>
        private readonly int[] _StandardPositions = { FT_OFF, FT_ON };

        private FrequencyTranslationEnabledProxyAdjustment _ftEnabledAdjustmentProxy;

        private BinauralOptionAdjustmentCompositeViewModel _fTEnabledAdjustment;
        private BinauralOptionAdjustmentCompositeViewModel _spatialHearingEnabledAdjustment;

        private FTGainAdjustmentViewModel _gainAdjustmentViewModel;
        private TranslatedRangeViewModel _translatedRangeViewModel;

        private FittingGraphViewModel _ftLeftGraphViewModel;
        private FittingGraphViewModel _ftRightGraphViewModel;

        /// <summary>
        /// Holds at most one live enable proxy per side and starts with both empty.
        /// GetEnabledAdjustment replaces a side's entry, and DisposeProxies clears both entries
        /// back to null.
        /// </summary>
        private readonly GenericPair<FrequencyTranslationEnabledProxyAdjustment> _FTEnabledProxies =
            new GenericPair<FrequencyTranslationEnabledProxyAdjustment>(null, null);

        /// <summary>
        /// MEF builds the part through this constructor and passes the context to the base class,
        /// which also keeps a reference to it.
        /// </summary>
        [ImportingConstructor]
        public FrequencyTranslationViewModel(IFittingViewModelContext context)
            : base(context)
        {
            _fittingViewModelContext = context;
        }

        /// <summary>
        /// These four setters raise the change notification on every assignment, even when the
        /// value does not change, unlike the adjustment setters further down.
        /// </summary>
        public bool MainPanelVisible
        {
            get { return _mainPanelVisible; }
            set
            {
                _mainPanelVisible = value;
                RaisePropertyChanged(() => MainPanelVisible);
            }
        }

        public bool CircuitsIncompatibleMsgVisible
        {
            get { return _circuitsIncompatibleMsgVisible; }
            set
            {
                _circuitsIncompatibleMsgVisible = value;
                RaisePropertyChanged(() => CircuitsIncompatibleMsgVisible);
            }
        }

        public bool LeftAidNotAvailableMsgVisible
        {
            get { return _leftAidNotAvailableMsgVisible; }
            set
            {
                _leftAidNotAvailableMsgVisible = value;
                RaisePropertyChanged(() => LeftAidNotAvailableMsgVisible);
            }
        }

        public bool RightAidNotAvailableMsgVisible
        {
            get { return _rightAidNotAvailableMsgVisible; }
            set
            {
                _rightAidNotAvailableMsgVisible = value;
                RaisePropertyChanged(() => RightAidNotAvailableMsgVisible);
            }
        }

        /// <summary>
        /// MEF fills these imported properties after the constructor has run, so they are unset
        /// while the constructor runs. SetActive subscribes to their events.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        [Import]
        public IMemoryEnvironmentProvider MemoryEnvironmentProvider { get; set; }

        /// <summary>
        /// Handed to each enable option factory that the two refresh methods create.
        /// </summary>
        [Import]
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict { get; set; }

        /// <summary>
        /// Determines whether the main fitting UI is enabled, based upon the currently selected instruments
        /// </summary>
        /// <returns>True if all currently selected instruments are eligible for frequency translation fitting,
        /// else false</returns>
        public bool IsEnabled
        {
            // The result is true only if every side yielded by the single-side iterator has an
            // instrument that passes IsEnabledForInstrument. A missing instrument makes it false,
            // and an empty iterator makes it true.
            get { return SupportedSide.GetSingleSideIterator().All(side => IsEnabledForInstrument(GetInstrument(side))); }
        }

        /// <summary>
        /// Determines whether any of the available/selected instruments support Spatial Hearing
        /// </summary>
        /// <returns>True if Spatial Hearing is supported on at least one instrument, else false</returns>
        public bool IsSpatialHearingSupportedForEitherSide
        {
            // Becomes true as soon as one yielded side's instrument definition reports the
            // SpatialHearing feature, and is false for an empty iterator.
            get { return SupportedSide.GetSingleSideIterator().Any(side => InstrumentSupportsSpatialHearing(GetInstrument(side))); }
        }

        /// <summary>
        /// Determines whether the main fitting UI is enabled for the provided instrument and memory
        /// </summary>
        /// <param name="memory">The memory to check, or null to check the current memory of the provided instrument</param>
        /// <returns>True if the instrument is eligible for frequency translation fitting, else false</returns>
        public bool IsEnabledForInstrument(FittingInstrument instrument, IMemory memory = null)
        {
            // A null fitting instrument, or one without an audiology instrument, counts as not
            // eligible.
            if (instrument == null) { return false; }
            IAudiologyInstrument audiologyInstrument = instrument.Instrument;
            if (audiologyInstrument == null) { return false; }
            // A null memory falls back to the instrument's memory at the provider's current index.
            // For example, with no memory argument, if the current memory is DedicatedMusic on a
            // definition with AdjustmentListeningProgram, the method returns false.
            memory = memory ?? audiologyInstrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex);
            return !IsMemoryDedicatedMusic(audiologyInstrument, memory);
        }

        /// <summary>
        /// A memory counts as dedicated music only when the definition supports
        /// AdjustmentListeningProgram and the memory's environment is DedicatedMusic. A null
        /// instrument or memory gives false, so IsEnabledForInstrument then reports the instrument
        /// as eligible.
        /// </summary>
        private static bool IsMemoryDedicatedMusic(IAudiologyInstrument instrument, IMemory memory)
        {
            if (instrument == null || memory == null) { return false; }
            return instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdjustmentListeningProgram) &&
                   memory.MemoryEnvironment == MemoryEnvironment.DedicatedMusic;
        }

        /// <summary>
        /// Only IsEnabled depends on which memory is current, so only IsEnabled is re-notified
        /// here.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
        }

        /// <summary>
        /// An environment change can turn the current memory into dedicated music. It can also
        /// change adjustment enablement, so the three derived flags are re-notified.
        /// </summary>
        private void MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
            RaisePropertyChanged(() => FTEnabled);
            RaisePropertyChanged(() => SpatialHearingEnabled);
        }

        /// <summary>
        /// Returns the enabled adjustment for the given instrument
        /// </summary>
        private IAdjustment GetEnabledAdjustment(Side side)
        {
            // Serves as the default per-side lookup for RefreshFTEnabledAdjustment. It returns
            // null when the side has no instrument, no current memory or no frequency translation
            // support. Otherwise each call builds a new proxy.
            FittingInstrument fi = GetInstrument(side);
            if (fi != null && fi.CurrentMemory != null && InstrumentSupportsFT(fi))
            {
                //Create a new proxy on the memory we were passed
                //if we've already created a proxy, disposing of the proxy
                //does not unhook the proxied adjustment from the proxy's PositionChangeAttempted
                //so we do it manually first.
                if (_FTEnabledProxies.GetValue(side) != null)
                {
                    FrequencyTranslationEnabledProxyAdjustment proxy = _FTEnabledProxies.GetValue(side);
                    DetachFromProxyEvents(proxy);
                    proxy.Dispose();
                }

                // The proxy wraps only this side's "FrequencyTranslationEnabled" adjustment, but
                // it also receives both instruments and the current side so that its qualification
                // check can read both ears' audiograms.
                FrequencyTranslationEnabledProxyAdjustment newProxy = new FrequencyTranslationEnabledProxyAdjustment(
                    fi.CurrentMemory.Adjustments["FrequencyTranslationEnabled"],
                    _LeftFI, _RightFI, CurrentSide);
                // Handlers are attached before the proxy is stored, so its position attempts and
                // enablement changes reach this view model as soon as the factory uses it.
                AttachToProxyEvents(newProxy);
                    
                _FTEnabledProxies.SetValue(side, newProxy);

                // Returns the proxy that was just stored, the same object as newProxy.
                return _FTEnabledProxies.GetValue(side);
            }
            return null;
        }

        /// <summary>
        /// Returns the Spatial Hearing adjustment for the given instrument
        /// </summary>
        private IAdjustment GetSpatialHearingEnabledAdjustment(Side side)
        {
            // Spatial hearing uses the memory's adjustment directly, with no proxy, so it gets no
            // tracking and no event hooks.
            FittingInstrument fi = GetInstrument(side);
            if (fi != null && fi.CurrentMemory != null && InstrumentSupportsSpatialHearing(fi))
            {
                return fi.CurrentMemory.Adjustments["SpatialHearingEnabled"];
            }
            return null;
        }

        /// <summary>
        /// AttachToProxyEvents and DetachFromProxyEvents must name the same two handlers, so that a
        /// replaced or disposed proxy stops calling back into this view model.
        /// </summary>
        private void AttachToProxyEvents(FrequencyTranslationEnabledProxyAdjustment proxy)
        {
            proxy.PositionChangeAttempted += Proxy_PositionChangeAttempted;
            proxy.EnabledChanged += newProxy_EnabledChanged;
        }

        private void DetachFromProxyEvents(FrequencyTranslationEnabledProxyAdjustment proxy)
        {
            proxy.PositionChangeAttempted -= Proxy_PositionChangeAttempted;
            proxy.EnabledChanged -= newProxy_EnabledChanged;
        }

        /// <summary>
        /// When a proxy's enablement changes, FTEnabledAdjustment is re-notified so that bindings
        /// re-read its per-side state.
        /// </summary>
        private void newProxy_EnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.FTEnabledAdjustment);
        }

        /// <summary>
        /// An attempt to move the enable switch can change whether the gain and translated range
        /// controls apply, so their derived flags are re-notified here. Those getters recompute the
        /// values when read.
        /// </summary>
        private void Proxy_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RaisePropertyChanged(() => FTGainEnabled);
            RaisePropertyChanged(() => TranslatedRangeEnabled);
        }

        /// <summary>
        /// Detaches, disposes and clears each side's proxy. Clearing the slots keeps a later
        /// GetEnabledAdjustment from disposing the same proxy a second time. SetInactive calls
        /// this.
        /// </summary>
        private void DisposeProxies()
        {
            FrequencyTranslationEnabledProxyAdjustment leftProxy = _FTEnabledProxies.GetValue(Side.Left);
            if (_FTEnabledProxies.GetValue(Side.Left) != null)
            {
                DetachFromProxyEvents(leftProxy);
                leftProxy.Dispose();

                _FTEnabledProxies.SetValue(Side.Left, null);
            }

            var rightProxy = _FTEnabledProxies.GetValue(Side.Right);
            if (_FTEnabledProxies.GetValue(Side.Right) != null)
            {
                DetachFromProxyEvents(rightProxy);
                rightProxy.Dispose();
                _FTEnabledProxies.SetValue(Side.Right, null);
            }
        }

        /// <summary>
        /// Assigned by RefreshFTEnabledAdjustment. The setter notifies only when the reference
        /// actually changes.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel FTEnabledAdjustment
        {
            get { return _fTEnabledAdjustment; }
            set
            {
                if (_fTEnabledAdjustment != value)
                {
                    _fTEnabledAdjustment = value;
                    OnPropertyChanged("FTEnabledAdjustment");
                }
            }
        }

        public BinauralOptionAdjustmentCompositeViewModel SpatialHearingEnabledAdjustment
        {
            get { return _spatialHearingEnabledAdjustment; }
            set
            {
                if (_spatialHearingEnabledAdjustment != value)
                {
                    _spatialHearingEnabledAdjustment = value;
                    OnPropertyChanged("SpatialHearingEnabledAdjustment");
                }
            }
        }

        /// <summary>
        /// Determines whether the frequency translation selector (FT enabled/disabled) option is enabled and available
        /// for the fitting currently being edited.
        /// </summary>
        /// <returns>True if the frequency translation selector is enabled and available, else false</returns>
        public bool FTEnabled
        {
            get
            {
                // The result is true if any side included by CurrentSide has an enabled
                // adjustment. For example, with Both selected, a disabled left side and an enabled
                // right side give true. A side that is not included is never read, because of
                // short-circuiting.
                return ((CurrentSide.IsSideIncluded(Side.Left) && FTEnabledAdjustment.LeftAdjustment.IsEnabled) ||
                        (CurrentSide.IsSideIncluded(Side.Right) && FTEnabledAdjustment.RightAdjustment.IsEnabled));
            }
        }

        public bool SpatialHearingEnabled
        {
            get
            {
                // The support check comes first and short-circuits, so the spatial hearing view
                // model is read only when spatial hearing is supported. That matches the refresh,
                // which builds this view model only in that case.
                return IsSpatialHearingSupportedForEitherSide
                    && ((CurrentSide.IsSideIncluded(Side.Left) && SpatialHearingEnabledAdjustment.LeftAdjustment.IsEnabled) ||
                    (CurrentSide.IsSideIncluded(Side.Right) && SpatialHearingEnabledAdjustment.RightAdjustment.IsEnabled));
            }
        }

        /// <summary>
        /// Replaced on every refresh: the old instance is disposed and set to null, and a new one
        /// is created while the view is active.
        /// </summary>
        public FTGainAdjustmentViewModel GainAdjustmentViewModel
        {
            get { return _gainAdjustmentViewModel; }
            set
            {
                _gainAdjustmentViewModel = value;
                RaisePropertyChanged(() => this.GainAdjustmentViewModel);
            }
        }

        public bool FTGainEnabled
        {
            get
            {
                // Uses the same included-side rule as FTEnabled, applied to the gain view model's
                // per-side adjustments.
                return ((CurrentSide.IsSideIncluded(Side.Left) &&
                         (GainAdjustmentViewModel.LeftAdjustment.IsEnabled)) ||
                        (CurrentSide.IsSideIncluded(Side.Right) && GainAdjustmentViewModel.RightAdjustment.IsEnabled));
            }
        }

        public TranslatedRangeViewModel TranslatedRangeViewModel
        {
            get { return _translatedRangeViewModel; }
            set
            {
                _translatedRangeViewModel = value;
                RaisePropertyChanged(() => this.TranslatedRangeViewModel);
            }
        }

        public bool TranslatedRangeEnabled
        {
            get
            {
                // Uses the same included-side rule, applied to the translated range view model.
                return ((CurrentSide.IsSideIncluded(Side.Left) &&
                         (TranslatedRangeViewModel.LeftAdjustment.IsEnabled)) ||
                        (CurrentSide.IsSideIncluded(Side.Right) && TranslatedRangeViewModel.RightAdjustment.IsEnabled));
            }
        }


        /// <summary>
        /// Subscribes to the provider events before activating the base, and raises IsEnabled so
        /// that bindings reflect the memory that is current at activation.
        /// </summary>
        protected override void SetActive()
        {
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            RaisePropertyChanged(() => IsEnabled);
            base.SetActive();
        }

        /// <summary>
        /// Removes the same handlers that SetActive added, drops the graph references, and disposes
        /// the enable proxies before deactivating the base.
        /// </summary>
        protected override void SetInactive()
        {
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            _ftRightGraphViewModel = null;
            _ftLeftGraphViewModel = null;
            DisposeProxies();
            base.SetInactive();
        }

        /// <summary>
        /// Assigning a graph pushes the current S-input flag to it, so a graph attached after the
        /// flag was set still matches it.
        /// </summary>
        public FittingGraphViewModel FtLeftGraphViewModel
        {
            get { return _ftLeftGraphViewModel; }
            set
            {
                _ftLeftGraphViewModel = value;
                UpdateSInputOnGraphs();
            }
        }

        public FittingGraphViewModel FtRightGraphViewModel
        {
            get { return _ftRightGraphViewModel; }
            set
            {
                _ftRightGraphViewModel = value;
                UpdateSInputOnGraphs();
            }
        }

        private bool _sInputIsShowing;

        /// <summary>
        /// The setter pushes the value to whichever graphs are present. It raises no change
        /// notification.
        /// </summary>
        public bool SInputIsShowing
        {
            get { return _sInputIsShowing; }
            set
            {
                _sInputIsShowing = value;
                UpdateSInputOnGraphs();
            }
        }
        /// <summary>
        /// Skips a side whose graph has not been set, or was cleared by SetInactive.
        /// </summary>
        private void UpdateSInputOnGraphs()
        {
            if (FtRightGraphViewModel != null)
            {
                FtRightGraphViewModel.FrequencyTranslationCurves.IsInputSCurveVisible = SInputIsShowing;
            }
            if (FtLeftGraphViewModel != null)
            {
                FtLeftGraphViewModel.FrequencyTranslationCurves.IsInputSCurveVisible = SInputIsShowing;
            }
        }

        /// <summary>
        /// fi must not be null because it is dereferenced. A fitting instrument with no audiology
        /// instrument counts as unsupported.
        /// </summary>
        internal static bool InstrumentSupportsFT(FittingInstrument fi)
        {
            if (fi.Instrument == null)
            {
                return false;
            }
            else
            {
                return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation);
            }
        }

        /// <summary>
        /// Follows the same pattern as InstrumentSupportsFT, checking the SpatialHearing feature
        /// instead.
        /// </summary>
        internal static bool InstrumentSupportsSpatialHearing(FittingInstrument fi)
        {
            if (fi.Instrument == null)
            {
                return false;
            }
            else
            {
                return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpatialHearing);
            }
        }

        /// <summary>
        /// Recalculates all the rendering parameters and graph information for the available view options
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // fi1 refers to the right instrument and fi2 to the left instrument.
            bool fi1SupportsFT = InstrumentSupportsFT(_RightFI);
            bool fi2SupportsFT = InstrumentSupportsFT(_LeftFI);

            // Support differs between the two sides. With Both selected, the incompatibility
            // message is shown. With one side selected, that side's message is shown only if that
            // side lacks support. For example, selecting Left when only the right side lacks
            // support falls through to the main panel.
            if (fi1SupportsFT != fi2SupportsFT)
            {
                if (CurrentSide == Side.Both)
                {
                    CircuitsIncompatibleMsgVisible = true;
                    RightAidNotAvailableMsgVisible = false;
                    LeftAidNotAvailableMsgVisible = false;
                    MainPanelVisible = false;
                }
                else if (CurrentSide == Side.Left && !fi2SupportsFT)
                {
                    LeftAidNotAvailableMsgVisible = true;
                    RightAidNotAvailableMsgVisible = false;
                    CircuitsIncompatibleMsgVisible = false;
                    MainPanelVisible = false;
                }
                else if (CurrentSide == Side.Right && !fi1SupportsFT)
                {
                    RightAidNotAvailableMsgVisible = true;
                    LeftAidNotAvailableMsgVisible = false;
                    CircuitsIncompatibleMsgVisible = false;
                    MainPanelVisible = false;
                }
                else
                {
                    RightAidNotAvailableMsgVisible = false;
                    LeftAidNotAvailableMsgVisible = false;
                    CircuitsIncompatibleMsgVisible = false;
                    MainPanelVisible = true;
                }
            }
            else
            {
                // Both sides agree, either both supported or both unsupported, so the main panel
                // is shown and all messages are hidden.
                RightAidNotAvailableMsgVisible = false;
                LeftAidNotAvailableMsgVisible = false;
                CircuitsIncompatibleMsgVisible = false;
                MainPanelVisible = true;
            }


            // The enable option is rebuilt on every refresh. Spatial hearing is rebuilt only when
            // some side supports it; otherwise SpatialHearingEnabledAdjustment keeps its previous
            // value.
            RefreshFTEnabledAdjustment();
            if (IsSpatialHearingSupportedForEitherSide)
            {
                RefreshSpatialHearingEnabledAdjustment();
            }


            // The old gain and translated range view models are disposed and cleared, so an
            // inactive view holds neither of them.
            if (GainAdjustmentViewModel != null)
            {
                GainAdjustmentViewModel.Dispose();
                GainAdjustmentViewModel = null;
            }

            if (TranslatedRangeViewModel != null)
            {
                TranslatedRangeViewModel.Dispose();
                TranslatedRangeViewModel = null;
            }

            // New view models are built only while the view is active, so both properties stay
            // null after a refresh made while inactive.
            if (IsActive)
            {
                GainAdjustmentViewModel = FTGainAdjustmentViewModel.CreateVM(
                    _LeftFI,
                    _RightFI,
                    CurrentSide,
                    BinauralTransactionManager);

                //So the state of the overall control reflects the VM creation
                RaisePropertyChanged(() => FTGainEnabled);

                // Unlike the gain view model, this one is constructed directly and receives null
                // as its last argument.
                TranslatedRangeViewModel = new TranslatedRangeViewModel(
                    _LeftFI,
                    _RightFI,
                    CurrentSide,
                    null);

                RaisePropertyChanged(() => TranslatedRangeEnabled);

                // The derived enable flags are re-notified last, after all view models they read
                // have been rebuilt.
                RaisePropertyChanged(() => FTEnabled);
                RaisePropertyChanged(() => SpatialHearingEnabled);
            }
            // The base refresh runs after this view model's own state is complete.
            base.RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// A caller may pass its own per-side lookup; a null lookup falls back to
        /// GetEnabledAdjustment. The current view model and a new factory go to
        /// RefreshAdjustmentViewModel, and the result is stored through the setter, which notifies
        /// only if the reference changed.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel RefreshFTEnabledAdjustment(
            GetFittingAdjustment getEnabledAdjustment = null)
        {
            getEnabledAdjustment = getEnabledAdjustment ?? GetEnabledAdjustment;
            
            FTEnabledAdjustment = RefreshAdjustmentViewModel(
                FTEnabledAdjustment,
                new FrequencyTranslationEnableOptionAdjustmentViewModelFactory
                {
                    DesiredPositions = _StandardPositions,
                    PromptForFrequencyLoweringBnrConflict = this.PromptForFrequencyLoweringBnrConflict
                },
                getEnabledAdjustment);
            return FTEnabledAdjustment;
        }

        /// <summary>
        /// Uses the same factory type, positions and prompt as the frequency translation option,
        /// but with the spatial hearing lookup by default.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel RefreshSpatialHearingEnabledAdjustment(
            GetFittingAdjustment getSpatialHearingEnabledAdjustment = null)
        {
            getSpatialHearingEnabledAdjustment = getSpatialHearingEnabledAdjustment ?? GetSpatialHearingEnabledAdjustment;

            SpatialHearingEnabledAdjustment = RefreshAdjustmentViewModel(
                SpatialHearingEnabledAdjustment,
                new FrequencyTranslationEnableOptionAdjustmentViewModelFactory
                {
                    DesiredPositions = _StandardPositions,
                    PromptForFrequencyLoweringBnrConflict = this.PromptForFrequencyLoweringBnrConflict
                },
                getSpatialHearingEnabledAdjustment);
            return SpatialHearingEnabledAdjustment;
        }

        /// <summary>
        /// A proxy class for the frequency translation enabled adjustment which records when frequency
        /// translation is turned on for an audiogram that does not qualify
        /// </summary>
        public class FrequencyTranslationEnabledProxyAdjustment : FittingAdjustmentProxy
        {
            /// <summary>
            /// These fields capture the instruments and side at construction time. A later side or
            /// instrument change needs a new proxy, which GetEnabledAdjustment builds on each
            /// refresh.
            /// </summary>
            private FittingInstrument _leftFi;
            private FittingInstrument _rightFi;
            private Side _currentSide;
            private SideHelper _sideHelper;

            public FrequencyTranslationEnabledProxyAdjustment(IAdjustment adjustment, FittingInstrument leftFI,
                FittingInstrument rightFI, Side currentSide)
                : base(adjustment)
            {
                _leftFi = leftFI;
                _rightFi = rightFI;
                _currentSide = currentSide;               
                _sideHelper = new SideHelper(_currentSide);

            }
            public override int Position
            {
                get { return base.Position; }
                set
                {
                    // The wrapped position is written first, so the qualification check that
                    // follows only records data and never blocks the change.
                    base.Position = value;
                    //If we're turning on, check if we should log that we did not meet frequency translation criteria
                    if (value == FrequencyTranslationViewModel.FT_ON)
                    {
                        // qualifies starts as true, so when neither side has an instrument nothing
                        // is tracked.
                        bool qualifies = true;                        
                        Curve leftATL = null;
                        AudiogramCurve rightATL = null;

                        // The left instrument is checked first when it is present. Its
                        // air-conduction threshold curve goes through Audiogram.TranslateATLCurve,
                        // while the other side's curve is passed as GetATLCurve returns it.
                        if((_leftFi != null) && (_leftFi.Instrument != null))
                        {
                            IAudiologyInstrument leftInstrument = _leftFi.Instrument;
                            IFittingMdaV1 leftFittingMda = (IFittingMdaV1)leftInstrument.FittingMDA;
                            FittingFormula leftFormula = leftFittingMda.FittingFormula;

                            // The other side's formula comes from the left instrument through
                            // CommonFittingDataFunctions, not from _rightFi.
                            FittingFormula rightFormula = CommonFittingDataFunctions.GetOtherSideFittingFormula(leftInstrument);

                            // A null audiogram leaves leftATL null, and that null is still passed
                            // to IsBestFitCandidate.
                            Audiogram myAudiogram = leftFittingMda.GetAudiogramCopy(true);
                            if (myAudiogram != null)
                            {
                                leftATL = Audiogram.TranslateATLCurve(myAudiogram.GetATLCurve(leftFittingMda.Side));
                            }

                            // The other side's curve is read only when a right instrument exists;
                            // otherwise rightATL stays null.
                            if((_rightFi != null) && (_rightFi.Instrument != null)) {

                                IAudiologyInstrument otherSideInstrument = _rightFi.Instrument;
                                IFittingMdaV1 otherSideFittingMda = (IFittingMdaV1)otherSideInstrument.FittingMDA;

                                Audiogram yourAudiogram = otherSideFittingMda.GetAudiogramCopy(true);
                                if (yourAudiogram != null)
                                {
                                    rightATL = yourAudiogram.GetATLCurve(otherSideFittingMda.Side);
                                }
                            }

                            // Arguments go in the order: this side's translated curve, this side's
                            // pediatric group, the other side's curve, this side's formula, the
                            // other side's formula.
                            qualifies = Zenrovio.Hia.Audiology.Instrument.FrequencyTranslation.IsBestFitCandidate(leftATL, leftFittingMda.PediatricGroup, rightATL, leftFormula, rightFormula);
                        }
                        else if ((_rightFi != null) && (_rightFi.Instrument != null))
                        {
                            // This branch runs only when there is no left instrument. The right
                            // instrument's translated curve fills the first slot, rightATL stays
                            // null, and the formulas are swapped so that this instrument's own
                            // formula comes first.
                            IAudiologyInstrument rightInstrument = _rightFi.Instrument;
                            IFittingMdaV1 rightFittingMda = (IFittingMdaV1)rightInstrument.FittingMDA;
                            FittingFormula rightFormula = rightFittingMda.FittingFormula;

                            FittingFormula leftFormula = CommonFittingDataFunctions.GetOtherSideFittingFormula(rightInstrument);
                            Audiogram myAudiogram = rightFittingMda.GetAudiogramCopy(true);
                            if (myAudiogram != null)
                            {
                                leftATL = Audiogram.TranslateATLCurve(myAudiogram.GetATLCurve(rightFittingMda.Side));
                            }

                            qualifies = Zenrovio.Hia.Audiology.Instrument.FrequencyTranslation.IsBestFitCandidate(leftATL, rightFittingMda.PediatricGroup, rightATL, rightFormula, leftFormula);
                        }

                        // Only activations that do not qualify are sent to data tracking;
                        // qualifying activations are not recorded.
                        if (!qualifies) {
                            Zenrovio.DataTracking.TrackData.TrackFrequencyTranslationEnabledForUnqualifiedAudiogram(qualifies);
                        }
                    }
                }
            }
        }
    }
}
