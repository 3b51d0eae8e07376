/*
 * Presents one hearing-instrument memory slot, chosen by its index, as a set of bindable
 * adjustment view models: the environment list, plus phone offsets, receive-stream mic gain,
 * telecoil mic attenuation, direct audio input, tinnitus masking tone and dynamic advantage.
 * RefreshItemsViewModel and RefreshAdjustmentViewModels build each composite through the base
 * RefreshAdjustmentViewModel, using a factory and a per-side getter delegate. SetActive hooks
 * adjustment, memory, linking and undo events for each supported side, and SetInactive removes the
 * same hooks and disposes the cached wrappers. The handlers either rebuild composites or re-raise
 * the derived properties. The three per-side wrapper dictionaries are the shared state: the
 * getters fill them lazily and SetInactive empties them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    /// <summary>
    /// MEF's NonShared policy gives every import its own instance, so each memory slot gets a
    /// separate view model with its own MemoryIndex and caches.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemoryEnvironmentViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Maps MemoryIndex to the name of the environment adjustment; GetEnvironmentAdjustment
        /// calls it on every lookup rather than caching the name.
        /// </summary>
        private readonly Func<int, string> _GetMemoryAdjustmentName;
        /// <summary>
        /// Source of the selected memory index; comparing its CurrentMemoryIndex with MemoryIndex
        /// yields Attributes.IsSelected in the constructor, in RefreshAdjustmentViewModels and in
        /// ExecuteSelectMemory's handler.
        /// </summary>
        private readonly ICurrentMemoryIndexProvider _CurrentMemoryIndexProvider;

        #region fields
        /// <summary>
        /// Lazily filled by the Memories property on first read and reused afterwards; it is not
        /// reset anywhere in this class.
        /// </summary>
        private GenericPair<IMemory> _Memories;
        private bool _isShowingCurrentEnvironmentOnly;

        /// <summary>
        /// Created on first read of SelectMemoryCommand so every binding shares one command
        /// instance.
        /// </summary>
        private DelegateCommand _SelectMemoryCommand;
        /// <summary>
        /// Backing fields for the composite view models; each is replaced only through its property
        /// so that PropertyChanged is raised.
        /// </summary>
        private BinauralOptionAdjustmentCompositeViewModel _ItemsViewModel;
        private BinauralOptionAdjustmentCompositeViewModel _EnvironmentOffsetsViewModel;
        private BinauralOptionAdjustmentCompositeViewModel _ReceiveStreamEnvironmentOffsetsViewModel;
        private BinauralOptionAdjustmentCompositeViewModel _telecoilMicAttenuationsViewModel;
        private BinauralOptionAdjustmentCompositeViewModel _DirectAudioInputAdvancedViewModel;
        private BinauralBooleanAdjustmentCompositeViewModel _EnabledMTViewModel;
        private BinauralBooleanAdjustmentCompositeViewModel _DynamicAdvantageViewModel;
        #endregion

        #region constructor
        /// <summary>
        /// Both services must be non-null or ArgumentNullException is thrown before any state is
        /// set; getMemoryAdjustmentName is stored without a null check and is first invoked by
        /// GetEnvironmentAdjustment.
        /// </summary>
        [ImportingConstructor]
        public MemoryEnvironmentViewModel(int memoryIndex, Func<int, string> getMemoryAdjustmentName, IDisplayServices displayServices,
            ICurrentMemoryIndexProvider currentMemoryIndexProvider, IFittingViewModelContext context) : base(context)
        {
            if (displayServices == null)
                throw new ArgumentNullException("The 'IDisplayServices' service must be implemented by the serviceProvider passed.");

            // The provider is assigned before the null test so the test can use the field; a null
            // value still throws before anything else is initialised.
            _CurrentMemoryIndexProvider = currentMemoryIndexProvider;
            if (_CurrentMemoryIndexProvider == null)
                throw new ArgumentNullException("The 'ICurrentMemoryIndexProvider' service must be implemented by the serviceProvider passed.");

            MemoryIndex = memoryIndex;
            _GetMemoryAdjustmentName = getMemoryAdjustmentName;
            // The display label is one-based and culture-invariant, so memoryIndex 0 shows "1" and
            // memoryIndex 3 shows "4"; the last argument marks the slot selected when it matches
            // the provider's current index.
            Attributes = new PropertyInfo((memoryIndex + 1).ToString(System.Globalization.CultureInfo.InvariantCulture), true, true, _CurrentMemoryIndexProvider.CurrentMemoryIndex == MemoryIndex);

            // Phone offsets start filtered out, and RelevantSide starts Binaural so
            // RelevantLinkedMemorySide's intersection initially admits both sides.
            ArePhoneOffsetsFilteredOut = true;
            RelevantSide = Side.Binaural;
        }
        #endregion

        #region ModelMembers -----------------------------
        /// <summary>
        /// Reads the base class's left and right fitting instruments; the null-conditional means a
        /// side without an instrument contributes a null memory to the pair instead of throwing.
        /// </summary>
        private GenericPair<IMemory> Memories
        {
            get { return _Memories ?? (_Memories = new GenericPair<IMemory>(_LeftFI.Instrument?.GetMemory(MemoryIndex), _RightFI.Instrument?.GetMemory(MemoryIndex))); }
        }

        public int MemoryIndex { get; private set; }
        public bool IsAutoStreamingMemory { get; set; }
        public bool IsAutoSwitchMemory { get; set; }
        /// <summary>
        /// Decides whether the memory's environment may be edited. It returns false during
        /// asynchronous remote fitting. For instruments that support CPED but not Ear2Ear, an
        /// auto-streaming memory at index 4 is editable only when the AutoStreamingEnabled
        /// adjustment exists and is enabled. Every other case returns true. Example: index 4,
        /// auto-streaming, AutoStreamingEnabled present but disabled gives false; the same memory
        /// at index 2 gives true.
        /// </summary>
        public virtual bool EnvironmentCanBeChangedFromPanel
        {
            get
            {
                // With a CROS transmitter on exactly one side, the other side's instrument is
                // checked instead of the current side's.
                Side sideToCheck = CrosTransmitterSide.IsSingleSide() ? CrosTransmitterSide.OtherSide() : CurrentSide;
                FittingInstrument fi = GetInstrument(sideToCheck);

                if (fi.CloudInformation.IsAsynchronousRemoteFitting)
                    return false;

                IAudiologyInstrument audiologyInstrument = fi.Instrument;
                if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CPED) && !audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2Ear))
                {
                    // Comparing with true lets a missing memory (null) count as not
                    // auto-streaming.
                    if (audiologyInstrument.GetMemory(MemoryIndex)?.IsAutoStreamingMemory == true)
                    {
                        if (MemoryIndex == 4)
                        {
                            IAdjustment autoStreamingAdjustment = fi.GetAdjustment("AutoStreamingEnabled");
                            return (autoStreamingAdjustment != null && autoStreamingAdjustment.Enabled);
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// If true, the option adjustment view models use the mediated option name.
        /// </summary>
        protected virtual bool IsOptionNameMediated
        {
            // Default true; subclasses can override it to make the option factories use unmediated
            // names.
            get { return true; }
        }

        /// <summary>
        /// Rebuilds the environment composite and then the three composites whose getters depend on
        /// it. It uses the phone-support factory when any supported side's environment adjustment
        /// provides child adjustments, and the plain environment factory otherwise. The offset,
        /// mic-gain and telecoil getters return null unless the environment's current position is
        /// of the matching type. Rebuilding them here therefore keeps them in step with the
        /// environment selection. Each call hands the current view model to
        /// RefreshAdjustmentViewModel and stores what it returns.
        /// </summary>
        private void RefreshItemsViewModel()
        {
            if (IsPhoneSupportEnabled)
            {
                var optionViewModelFactory = new PhoneSupportMemoryEnvironmentOptionAdjustmentViewModelFactory(CurrentSide,
                    Memories, ViewModelContext as IServiceProvider)
                {
                    ArePhoneOffsetsFilteredOut = ArePhoneOffsetsFilteredOut,
                    MemoryIndex = MemoryIndex,
                    IsNameMediated = IsOptionNameMediated,
                };

                // CROS transmitter detection runs only for binaural fittings; the right side is
                // tested first, so it wins if both report Transmitter, and neither being a
                // transmitter leaves the factory's default.
                if (SupportedSide == Side.Binaural)
                {
                    FittingInstrument rightFI = GetInstrument(Side.Right);
                    FittingInstrument leftFI = GetInstrument(Side.Left);
                    // Instrument is dereferenced without a null check here, so both sides must
                    // have an instrument when SupportedSide is Binaural.
                    if (rightFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                        optionViewModelFactory.CrosTransmitterSide = Side.Right;
                    else if (leftFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                        optionViewModelFactory.CrosTransmitterSide = Side.Left;
                }
                ItemsViewModel = RefreshAdjustmentViewModel(ItemsViewModel, optionViewModelFactory, GetEnvironmentAdjustment);
            }
            else
            {
                ItemsViewModel = RefreshAdjustmentViewModel(ItemsViewModel,
                    new MemoryEnvironmentOptionAdjustmentViewModelFactory(ViewModelContext as IServiceProvider)
                    {
                        MemoryIndex = MemoryIndex,
                        IsNameMediated = IsOptionNameMediated,
                    }, GetEnvironmentAdjustment);
            }

            // Getter returns an adjustment only for Telephone environments.
            EnvironmentOffsetsViewModel = RefreshAdjustmentViewModel(EnvironmentOffsetsViewModel,
                new PhoneOffsetMemoryEnvironmentOptionAdjustmentViewModelFactory(ViewModelContext as IServiceProvider),
                GetEnvironmentPhoneOffsetsAdjustment);
            // Getter returns an adjustment only for ReceiveStream environments, wrapped when that
            // side's memory is linked and unlinked-style.
            ReceiveStreamEnvironmentOffsetsViewModel = RefreshAdjustmentViewModel(ReceiveStreamEnvironmentOffsetsViewModel,
                new ReceiveStreamMicGainOptionAdjustmentViewModelFactory()
                {
                    MemoryIndex = MemoryIndex,
                }, GetReceiveStreamMicGainAdjustment);
            // Getter returns an adjustment only for coil or loop environments, wrapped when that
            // side's memory is linked.
            TelecoilMicAttenuationsViewModel = RefreshAdjustmentViewModel(TelecoilMicAttenuationsViewModel,
                new TelecoilMicAttenuationsOptionAdjustmentViewModelFactory()
                {
                    MemoryIndex = MemoryIndex,
                }, GetTelecoilMicAttenuationAdjustment);
        }

        /// <summary>
        /// Full rebuild: environment-related composites first, then direct audio input, dynamic
        /// advantage and masking tone, with the selection flag resynchronised from the provider in
        /// between.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            RefreshItemsViewModel();

            DirectAudioInputAdvancedViewModel = RefreshAdjustmentViewModel(DirectAudioInputAdvancedViewModel,
                new IndexedMemoryOptionAdjustmentViewModelFactory { MemoryIndex = MemoryIndex },
                GetDirectAudioInputAdvancedAdjustment);

            RefreshDynamicAdvantageViewModel();

            // Selection is re-read from the provider on every refresh, so Attributes.IsSelected
            // stays correct even if the provider changed while this view model was not listening.
            Attributes.IsSelected = _CurrentMemoryIndexProvider.CurrentMemoryIndex == MemoryIndex;

            this.RefreshEnabledMTViewModel();
        }

        /// <summary>
        /// Rebuilds the masking-tone composite with OR selection mode and a translated name. Its
        /// getter uses the FittingInstrument overload of GetMemoryAdjustment, which hides disabled
        /// adjustments. While active the single-side image is shown; while inactive the newly
        /// returned view model is passed to DisposeAdjustmentViewModel.
        /// </summary>
        private void RefreshEnabledMTViewModel()
        {
            EnabledMTViewModel = RefreshAdjustmentViewModel(EnabledMTViewModel,
                new BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode.OR) { Name = UITranslator.GetString(InspireStringKeys.TinnitusMaskingToneOnOffAdjustmentName) },
                this.GetEnableMTAdjustment);
            // The returned composite is dereferenced without a null check in both branches.
            if (IsActive)
            {
                EnabledMTViewModel.ShowImageWhenSingleSide = true;
            }
            else
            {
                DisposeAdjustmentViewModel(EnabledMTViewModel);
            }
        }

        /// <summary>
        /// Same pattern as the masking tone, with the translated Dynamic Advantage label passed as
        /// the extra argument.
        /// </summary>
        private void RefreshDynamicAdvantageViewModel()
        {
            DynamicAdvantageViewModel = RefreshAdjustmentViewModel(DynamicAdvantageViewModel, new BooleanAdjustmentViewModelFactory(), this.GetDynamicAdvantageAdjustment, UITranslator.GetString(InspireStringKeys.LabelDynamicAdvantage));
            if (IsActive)
            {
                DynamicAdvantageViewModel.ShowImageWhenSingleSide = true;
            }
            else
            {
                DisposeAdjustmentViewModel(DynamicAdvantageViewModel);
            }
        }

        /// <summary>
        /// Attaches every handler for each single side of SupportedSide, re-raises the derived
        /// properties that may have changed while inactive, then calls base.SetActive last. Every
        /// subscription added here has a matching removal in SetInactive. A handler added here
        /// without that removal keeps firing after deactivation and keeps this view model reachable
        /// from the instrument's events.
        /// </summary>
        protected override void SetActive()
        {
            foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                FittingInstrument fi = GetInstrument(side);
                // The Side overload returns the adjustment even when it is disabled, which is
                // required: EnabledChanged is how a disabled adjustment later signals it became
                // enabled.
                IAdjustment adjustment = GetMemoryAdjustment(side, "EnableMT");
                if (adjustment != null)
                {
                    adjustment.EnabledChanged += EnableMT_EnabledChanged;
                }
                adjustment = GetMemoryAdjustment(side, "DynamicAdvantage");
                if (adjustment != null)
                {
                    adjustment.EnabledChanged += DynamicAdvantage_EnabledChanged;
                }
                adjustment = GetMemoryAdjustment(side, "DirectAudioInputAdvanced");
                if (adjustment != null)
                {
                    adjustment.EnabledChanged += DirectAudioInputAdvanced_EnabledChanged;
                    adjustment.PositionChangeAttempted += DirectAudioInputAdvanced_PositionChangeAttempted;
                }
                // In current-only mode this returns the cached wrapper, so the handler attaches to
                // the wrapper rather than to the underlying adjustment.
                adjustment = this.GetEnvironmentAdjustment(side);
                if (adjustment != null)
                    adjustment.PositionChangeAttempted += MemoryEnvironmentViewModel_PositionChangeAttempted;
                // Every memory of the instrument is hooked, not only MemoryIndex, so an
                // environment change in any memory rebuilds this slot's composites.
                foreach (IMemory memory in fi.Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged += MemoryEnvironmentChanged;
                }

                // The indicator adjustments are instrument-level and looked up by names derived
                // from MemoryIndex; both feed the indicator text properties.
                adjustment = fi.Instrument.Adjustments[GetIndicatorEnabledAdjustmentName()];
                if (adjustment != null)
                {
                    adjustment.PositionChangeAttempted += this.MemoryIndicatorChanged;
                }

                adjustment = fi.Instrument.Adjustments[GetIndicatorFrequencyAdjustmentName()];
                if (adjustment != null)
                {
                    adjustment.PositionChangeAttempted += this.MemoryIndicatorChanged;
                }

                adjustment = GetMemoryAdjustment(side, "TelecoilMicAttenuation");
                if (adjustment != null)
                    adjustment.PositionChangeAttempted += TelecoilMicAttenuation_PositionChangeAttempted;

                adjustment = GetMemoryAdjustment(side, "E2EPhoneStreamingMicGain");
                if (adjustment != null)
                    adjustment.PositionChangeAttempted += ReceiveStreamMicGain_PositionChangeAttempted;

                // Linking changes alter RelevantLinkedMemorySide, which decides whether telecoil
                // and mic-gain adjustments are wrapped.
                fi.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += LinkedMemories_LinkedMemoriesChanged;
                fi.Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyleChanged += LinkedMemories_ActiveMemoryLinkingStyleChanged;

                // Raised once per side inside the loop, after that side's linking events are
                // hooked.
                this.RaisePropertyChanged(() => IsMemoryLinkable);
                this.RaisePropertyChanged(() => RelevantLinkedMemorySide);
                // Same CPED-without-Ear2Ear test as EnvironmentCanBeChangedFromPanel; the
                // streaming and CPED adjustments are hooked only on such instruments, and their
                // handlers re-raise that property.
                if (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CPED) && !fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2Ear))
                {
                    IAdjustment streamingAdjustment = fi.GetAdjustment("AudioStreamingEnabled");
                    IAdjustment cpedAdjustment = fi.GetAdjustment("CellPhoneEntertainmentDeviceEnabled");
                    if (streamingAdjustment != null)
                        streamingAdjustment.PositionChangeAttempted += StreamAdjOnPositionChangeAttempted;
                    if (cpedAdjustment != null)
                        cpedAdjustment.PositionChangeAttempted += CpedAdjOnPositionChangeAttempted;
                }
            }
            // The undo manager is a process-wide singleton, so this subscription must be removed
            // in SetInactive or the instance stays referenced by it.
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UndoMgrOnUndoStackChanged;

            RaisePropertyChanged(() => EnvironmentCanBeChangedFromPanel);

            RaisePropertyChanged(() => HasTelecoilMicAttenuationAdjustment);

            this.RefreshPatientIndicatorProperties();

            // Base activation runs after all local hooks and notifications are in place.
            base.SetActive();
        }

        /// <summary>
        /// Mirrors SetActive side by side, then removes and disposes each side's cached wrappers so
        /// the next activation builds fresh ones around the instrument's current adjustments.
        /// </summary>
        protected override void SetInactive()
        {
            foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                FittingInstrument fi = GetInstrument(side);
                IAdjustment adjustment = GetMemoryAdjustment(side, "EnableMT");
                if (adjustment != null)
                {
                    adjustment.EnabledChanged -= EnableMT_EnabledChanged;
                }
                adjustment = GetMemoryAdjustment(side, "DynamicAdvantage");
                if (adjustment != null)
                {
                    adjustment.EnabledChanged -= DynamicAdvantage_EnabledChanged;
                }
                adjustment = GetMemoryAdjustment(side, "DirectAudioInputAdvanced");
                if (adjustment != null)
                {
                    adjustment.EnabledChanged -= DirectAudioInputAdvanced_EnabledChanged;
                    adjustment.PositionChangeAttempted -= DirectAudioInputAdvanced_PositionChangeAttempted;
                }
                // The environment wrapper is fetched here, before its cache entry is removed
                // further down, so the handler is detached from the same wrapper object it was
                // attached to.
                adjustment = this.GetEnvironmentAdjustment(side);
                if (adjustment != null)
                    adjustment.PositionChangeAttempted -= MemoryEnvironmentViewModel_PositionChangeAttempted;
                foreach (IMemory memory in fi.Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged -= MemoryEnvironmentChanged;
                }

                adjustment = fi.Instrument.Adjustments[GetIndicatorEnabledAdjustmentName()];
                if (adjustment != null)
                {
                    adjustment.PositionChangeAttempted -= this.MemoryIndicatorChanged;
                }

                adjustment = fi.Instrument.Adjustments[GetIndicatorFrequencyAdjustmentName()];
                if (adjustment != null)
                {
                    adjustment.PositionChangeAttempted -= this.MemoryIndicatorChanged;
                }

                adjustment = GetMemoryAdjustment(side, "TelecoilMicAttenuation");
                if (adjustment != null)
                    adjustment.PositionChangeAttempted -= TelecoilMicAttenuation_PositionChangeAttempted;

                adjustment = GetMemoryAdjustment(side, "E2EPhoneStreamingMicGain");
                if (adjustment != null)
                    adjustment.PositionChangeAttempted -= ReceiveStreamMicGain_PositionChangeAttempted;

                fi.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= LinkedMemories_LinkedMemoriesChanged;
                fi.Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyleChanged -= LinkedMemories_ActiveMemoryLinkingStyleChanged;

                if (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CPED) && !fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2Ear))
                {
                    IAdjustment streamingAdjustment = fi.GetAdjustment("AudioStreamingEnabled");
                    IAdjustment cpedAdjustment = fi.GetAdjustment("CellPhoneEntertainmentDeviceEnabled");
                    if (streamingAdjustment != null)
                        streamingAdjustment.PositionChangeAttempted -= StreamAdjOnPositionChangeAttempted;
                    if (cpedAdjustment != null)
                        cpedAdjustment.PositionChangeAttempted -= CpedAdjOnPositionChangeAttempted;
                }

                // The entry is removed before Dispose, and null is tolerated because a side whose
                // underlying adjustment was missing caches null.
                if (_currentPositionOnlyEnvironmentAdjustments.ContainsKey(side))
                {
                    var adj = _currentPositionOnlyEnvironmentAdjustments[side];
                    _currentPositionOnlyEnvironmentAdjustments.Remove(side);
                    if (adj != null)
                    {
                        adj.Dispose();
                    }
                }

                if (_currentPositionOnlyTelecoilAdjustments.ContainsKey(side))
                {
                    var adj = _currentPositionOnlyTelecoilAdjustments[side];
                    _currentPositionOnlyTelecoilAdjustments.Remove(side);
                    if (adj != null)
                    {
                        adj.Dispose();
                    }
                }

                if (_currentPositionOnlyReceiveStreamMicGainAdjustments.ContainsKey(side))
                {
                    var adj = _currentPositionOnlyReceiveStreamMicGainAdjustments[side];
                    _currentPositionOnlyReceiveStreamMicGainAdjustments.Remove(side);
                    if (adj != null)
                    {
                        adj.Dispose();
                    }
                }
            }

            // Matches the undo-manager subscription made in SetActive.
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UndoMgrOnUndoStackChanged;

            base.SetInactive();
        }

        /// <summary>
        /// Indicator text, linkability and music detection all read CurrentSide, so a side switch
        /// only needs these notifications, not a rebuild.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            this.RefreshPatientIndicatorProperties();
            RaisePropertyChanged(() => IsMemoryLinkable);
            RaisePropertyChanged(() => IsEnvironmentDedicatedMusic);
        }

        /// <summary>
        /// Re-raises EnvironmentCanBeChangedFromPanel so the view re-reads it after a CPED enable
        /// attempt.
        /// </summary>
        private void CpedAdjOnPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs adjustmentPositionChangeAttemptedEventArgs)
        {
            RaisePropertyChanged(() => EnvironmentCanBeChangedFromPanel);
        }

        /// <summary>
        /// Same re-raise for the audio streaming enable adjustment.
        /// </summary>
        private void StreamAdjOnPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs adjustmentPositionChangeAttemptedEventArgs)
        {
            RaisePropertyChanged(() => EnvironmentCanBeChangedFromPanel);
        }

        /// <summary>
        /// Undo or redo can restore FM-related adjustments, so FMVisible is re-read.
        /// </summary>
        private void UndoMgrOnUndoStackChanged(object sender, EventArgs eventArgs)
        {
            RaisePropertyChanged(() => FMVisible);
        }

        /// <summary>
        /// Rebuilds because wrapping of telecoil and mic-gain adjustments depends on which sides
        /// are linked.
        /// </summary>
        private void LinkedMemories_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            RefreshItemsViewModel();

            RaisePropertyChanged(() => IsMemoryLinkable);
            RaisePropertyChanged(() => RelevantLinkedMemorySide);
        }

        private void LinkedMemories_ActiveMemoryLinkingStyleChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsMemoryLinkable);
            RaisePropertyChanged(() => MemoryLinkingStyle);
        }

        /// <summary>
        /// Raised for any memory of a hooked instrument, so the rebuild also runs for other
        /// memories' changes. The cloud server receives the changed memory's own index and the old
        /// and new environments, not this slot's MemoryIndex.
        /// </summary>
        protected virtual void MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RefreshItemsViewModel();

            RaisePropertyChanged(() => IsEnvironmentDedicatedMusic);
            RaisePropertyChanged(() => IsMemoryLinkable);
            this.RefreshPatientIndicatorProperties();

            InspireCloudServer.OnMemoryEnvironmentChanged(memory.MemoryIndex, oldEnvironment, newEnvironment);
        }

        protected virtual void MemoryIndicatorChanged(object sender, EventArgs args)
        {
            this.RefreshPatientIndicatorProperties();
        }

        /// <summary>
        /// Raises all four indicator properties together because IndicatorsAreMixed and
        /// PatientIndicator derive from the per-side texts.
        /// </summary>
        private void RefreshPatientIndicatorProperties()
        {
            RaisePropertyChanged(() => IndicatorsAreMixed);
            RaisePropertyChanged(() => PatientIndicator);
            RaisePropertyChanged(() => PatientIndicatorLeft);
            RaisePropertyChanged(() => PatientIndicatorRight);
        }

        /// <summary>
        /// The telecoil composite's label reads the environment composite's selected choice, so the
        /// whole environment group is rebuilt.
        /// </summary>
        private void TelecoilMicAttenuation_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshItemsViewModel();
        }

        private void ReceiveStreamMicGain_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshItemsViewModel();
        }

        /// <summary>
        /// Resolves the environment adjustment of one side by the name from the delegate. In
        /// current-only mode it returns a CurrentPositionOnlyAdjustment wrapper instead. The
        /// wrapper is named with an "SO" suffix, so Env becomes EnvSO. It is created once per side
        /// and reused until SetInactive clears it. A side whose adjustment was missing caches null
        /// and keeps returning null until then.
        /// </summary>
        protected virtual IAdjustment GetEnvironmentAdjustment(Side side)
        {
            string memoryAdjustmentName = _GetMemoryAdjustmentName(this.MemoryIndex);

            FittingInstrument fi = GetInstrument(side);
            IAdjustment environmentAdjustment = fi.GetAdjustment(memoryAdjustmentName);

            if (this.IsShowingCurrentEnvironmentOnly)
            {
                if (!_currentPositionOnlyEnvironmentAdjustments.ContainsKey(side))
                {
                    _currentPositionOnlyEnvironmentAdjustments.Add
                    (side,
                        environmentAdjustment != null
                            ? new CurrentPositionOnlyAdjustment(environmentAdjustment.Name + "SO", environmentAdjustment)
                            : null);
                }
                // Returns the cached entry even if fi.GetAdjustment now yields a different
                // adjustment than the one wrapped.
                return _currentPositionOnlyEnvironmentAdjustments[side];
            }

            return environmentAdjustment;
        }

        /// <summary>
        /// The setter rebuilds only on a real change; it raises no PropertyChanged itself, and the
        /// getters read the flag during the rebuild to switch between wrapped and raw adjustments.
        /// </summary>
        public bool IsShowingCurrentEnvironmentOnly
        {
            get { return _isShowingCurrentEnvironmentOnly; }
            set
            {
                if (_isShowingCurrentEnvironmentOnly != value)
                {
                    _isShowingCurrentEnvironmentOnly = value;
                    RefreshItemsViewModel();
                }
            }
        }

        /// <summary>
        /// Returns the phone-offsets adjustment only when the environment's current position is a
        /// Telephone environment; a null environment adjustment, or any type other than
        /// MemoryEnvironmentAdjustment, yields null.
        /// </summary>
        protected virtual IAdjustment GetEnvironmentPhoneOffsetsAdjustment(Side side)
        {
            FittingInstrument fi = GetInstrument(side);
            var environmentAdjustment = GetEnvironmentAdjustment(side) as MemoryEnvironmentAdjustment;
            if (environmentAdjustment != null && environmentAdjustment.GetEnvironmentType(environmentAdjustment.Position) == MemoryEnvironmentType.Telephone)
            {
                // The phone-offsets adjustment is found by a filtered name derived from
                // MemoryIndex, not from the environment adjustment itself.
                var adjustmentName = FittingInstrument.GetFilteredMemoryAdjustmentName(MemoryIndex, MemoryAdjustmentFilter.PhoneOffsetsOnly);
                return fi.GetAdjustment(adjustmentName);
            }
            return null;
        }

        /// <summary>
        /// Returns the mic-gain adjustment only for a ReceiveStream environment. When the side is
        /// among the linked sides and the instrument's linking style is Unlinked, it returns a
        /// cached enabled-proxy wrapper. Otherwise it returns the raw adjustment, which may be
        /// disabled or null.
        /// </summary>
        protected virtual IAdjustment GetReceiveStreamMicGainAdjustment(Side side)
        {
            MemoryEnvironmentAdjustment environmentAdjustment = this.GetEnvironmentAdjustment(side) as MemoryEnvironmentAdjustment;
            if (environmentAdjustment != null && environmentAdjustment.GetEnvironment(environmentAdjustment.Position).GetMemoryEnvironmentType() == MemoryEnvironmentType.ReceiveStream)
            {
                // Need to pass these to the option adjustment factory/binding-view-model so when currentEnvOnly is selected the control hides the right thing.
                IAdjustment adj = this.GetMemoryAdjustment(side, "E2EPhoneStreamingMicGain");
                SideHelper sideHelper = new SideHelper(RelevantLinkedMemorySide);
                if (sideHelper.IsSideIncluded(side) && this.GetInstrument(side).Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.Unlinked)
                {
                    if (!_currentPositionOnlyReceiveStreamMicGainAdjustments.ContainsKey(side))
                    {                       
                        _currentPositionOnlyReceiveStreamMicGainAdjustments.Add(side, adj != null ? new CurrentPositionOnlyEnabledAdjustmentProxy(adj) : null);
                    }
                    return _currentPositionOnlyReceiveStreamMicGainAdjustments[side];
                }
                return adj;
            }
            return null;
        }

        /// <summary>
        /// Like the receive-stream getter, but for coil or loop environments; here a side among the
        /// linked sides is wrapped regardless of linking style.
        /// </summary>
        private IAdjustment GetTelecoilMicAttenuationAdjustment(Side side)
        {
            MemoryEnvironmentAdjustment environmentAdjustment = this.GetEnvironmentAdjustment(side) as MemoryEnvironmentAdjustment;
            if (environmentAdjustment != null && environmentAdjustment.GetEnvironment(environmentAdjustment.Position).IsCoilOrLoopEnvironment())
            {
                // Need to pass these to the option adjustment factory/binding-view-model so when currentEnvOnly is selected the control hides the right thing.
                IAdjustment adj = this.GetMemoryAdjustment(side, "TelecoilMicAttenuation");
                SideHelper sideHelper = new SideHelper(RelevantLinkedMemorySide);
                if (sideHelper.IsSideIncluded(side))
                {
                    if (!_currentPositionOnlyTelecoilAdjustments.ContainsKey(side))
                    {
                        _currentPositionOnlyTelecoilAdjustments.Add(side, adj != null ? new CurrentPositionOnlyEnabledAdjustmentProxy(adj) : null);
                    }
                    return _currentPositionOnlyTelecoilAdjustments[side];
                }
                return adj;
            }

            return null;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has telecoil mic attenuation adjustment.
        /// It is true if the memory of any supported side has the adjustment.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has  telecoil mic attenuation adjustment; otherwise, <c>false</c>.
        /// </value>
        public bool HasTelecoilMicAttenuationAdjustment
        {
            get
            {
                bool hasAdjustment = false;
                foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
                {
                    if (this.GetMemoryAdjustment(side, "TelecoilMicAttenuation") != null)
                    {
                        hasAdjustment = true;
                        break;
                    }
                }
                return hasAdjustment;
            }
        }

        /// <summary>
        /// Uses the FittingInstrument overload, so a disabled direct-audio-input adjustment yields
        /// null and the composite is rebuilt through EnabledChanged.
        /// </summary>
        private IAdjustment GetDirectAudioInputAdvancedAdjustment(Side side)
        {
            return GetMemoryAdjustment(GetInstrument(side), "DirectAudioInputAdvanced");
        }

        /// <summary>
        /// Returns the adjustment only if the memory at MemoryIndex exists, contains the name, and
        /// the adjustment is enabled; otherwise null.
        /// </summary>
        private IAdjustment GetMemoryAdjustment(FittingInstrument fi, string adjName)
        {
            if (fi.Instrument.GetMemory(MemoryIndex) != null)
            {
                IMemory memory = fi.Instrument.GetMemory(MemoryIndex);
                if (memory.Adjustments.ContainsKey(adjName) && memory.Adjustments[adjName].Enabled)
                {
                    return memory.Adjustments[adjName];
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other overload, this returns the indexer's result without checking Enabled;
        /// it yields null when the side has no instrument or no memory at MemoryIndex.
        /// </summary>
        private IAdjustment GetMemoryAdjustment(Side side, string adjName)
        {
            IAudiologyInstrument instrument = GetInstrument(side).Instrument;
            IMemory memory = instrument?.GetMemory(MemoryIndex);

            if (memory != null)
            {
                IMemoryAdjustment adjustment = memory.Adjustments[adjName];
                return adjustment;
            }
            return null;
        }

        private IAdjustment GetEnableMTAdjustment(FittingInstrument fi)
        {
            return this.GetMemoryAdjustment(fi, "EnableMT");
        }

        private IAdjustment GetDynamicAdvantageAdjustment(FittingInstrument fi)
        {
            return this.GetMemoryAdjustment(fi, "DynamicAdvantage");
        }

        /// <summary>
        /// The rebuild is queued with BeginInvoke at Normal priority on the dispatcher of the
        /// raising thread, so it runs after the current event handling has returned rather than
        /// inside it.
        /// </summary>
        private void MemoryEnvironmentViewModel_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => 
            {
                RefreshItemsViewModel();
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Enabled state decides whether the filtering getter returns the adjustment, so the
        /// composite must be rebuilt.
        /// </summary>
        private void EnableMT_EnabledChanged(object sender, EventArgs e)
        {
            RefreshEnabledMTViewModel();
        }

        private void DynamicAdvantage_EnabledChanged(object sender, EventArgs e)
        {
            RefreshDynamicAdvantageViewModel();
        }

        /// <summary>
        /// Same rebuild as in RefreshAdjustmentViewModels, limited to the direct-audio-input
        /// composite.
        /// </summary>
        private void DirectAudioInputAdvanced_EnabledChanged(object sender, EventArgs e)
        {
            DirectAudioInputAdvancedViewModel = RefreshAdjustmentViewModel(DirectAudioInputAdvancedViewModel,
                new IndexedMemoryOptionAdjustmentViewModelFactory { MemoryIndex = MemoryIndex },
                GetDirectAudioInputAdvancedAdjustment);
        }

        private void DirectAudioInputAdvanced_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // When switching to/from direct audio input advanced, the GDPL layer changes FM which changes dynamic advantage  
            // and if it changed from "On" to something else then we hide the dynamic advantage control.
            RefreshDynamicAdvantageViewModel();
            // FMVisible reads DynamicAdvantageViewModel, which was just replaced.
            RaisePropertyChanged(() => FMVisible);
        }

        #region Methods---------------------
        /// <summary>
        /// Executes the select memory.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteSelectMemory(object parameter)
        {
            // The provider is written only when the index differs; the command parameter is
            // ignored.
            if (_CurrentMemoryIndexProvider.CurrentMemoryIndex != MemoryIndex)
                _CurrentMemoryIndexProvider.CurrentMemoryIndex = MemoryIndex;
        }

        /// <summary>
        /// Handles the CurrentMemoryIndexChanged event of the currentMemoryIndexProvider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            // Keeps the selection flag shown by Attributes in step with the provider.
            Attributes.IsSelected = _CurrentMemoryIndexProvider.CurrentMemoryIndex == MemoryIndex;
        }
        #endregion
        #endregion

        /// <summary>
        /// For a binaural current side, true if either side's memory is ActiveEntertainment; any
        /// single side other than Right is evaluated as Left.
        /// </summary>
        public bool IsEnvironmentDedicatedMusic
        {
            get
            {
                if (CurrentSide == Side.Binaural)
                    return IsEnvironmentDedicatedMusicForSide(Side.Right) || IsEnvironmentDedicatedMusicForSide(Side.Left);
                if (CurrentSide == Side.Right)
                    return IsEnvironmentDedicatedMusicForSide(Side.Right);
                return IsEnvironmentDedicatedMusicForSide(Side.Left);
            }
        }

        private bool IsEnvironmentDedicatedMusicForSide(Side side)
        {
            // Instrument is dereferenced without a null check; only a missing memory is tolerated.
            IMemory memory = GetInstrument(side).Instrument.GetMemory(MemoryIndex);
            return memory != null && memory.MemoryEnvironment == MemoryEnvironment.ActiveEntertainment;
        }

        /// <summary>
        /// Reads the linking style from the instrument returned for CurrentSide.
        /// </summary>
        public MemoryLinkingStyle MemoryLinkingStyle
        {
            get
            {
                IAudiologyInstrument instrument = GetInstrument(CurrentSide).Instrument;
                return instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle;
            }
        }

        /// <summary>
        /// Same side dispatch as IsEnvironmentDedicatedMusic, using the linked-memories rule for
        /// each side.
        /// </summary>
        public bool IsMemoryLinkable
        {
            get
            {
                if (CurrentSide == Side.Binaural)
                    return IsMemoryLinkableForSide(Side.Right) || IsMemoryLinkableForSide(Side.Left);
                if (CurrentSide == Side.Right)
                    return IsMemoryLinkableForSide(Side.Right);
                return IsMemoryLinkableForSide(Side.Left);
            }
        }

        /// <summary>
        /// False when the memory at MemoryIndex is missing; otherwise the instrument's
        /// linked-memory set decides.
        /// </summary>
        private bool IsMemoryLinkableForSide(Side side)
        {
            IAudiologyInstrument instrument = GetInstrument(side).Instrument;
            IMemory memory = instrument.GetMemory(MemoryIndex);
            return memory != null && instrument.Memories.LinkedMemories.MemoryIsLinkable(memory);
        }

        /// <summary>
        /// One-based form for display, so MemoryIndex 0 gives 1.
        /// </summary>
        public int MemoryIndexAsCountingNumber { get { return MemoryIndex + 1; } }

        /// <summary>
        /// Set once in the constructor; only IsSelected is updated afterwards.
        /// </summary>
        public PropertyInfo Attributes { get; private set; }

        #region IsVisible
        private bool _IsVisible = true;

        public bool IsVisible
        {
            get { return _IsVisible; }
            // Raises PropertyChanged only when the value actually changes.
            internal set
            {
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }
        #endregion

        #region other commands
        /// <summary>
        /// The same DelegateCommand is returned on every read once created.
        /// </summary>
        public ICommand SelectMemoryCommand
        {
            get
            {
                if (_SelectMemoryCommand == null)
                    _SelectMemoryCommand = new DelegateCommand(ExecuteSelectMemory);
                return _SelectMemoryCommand;
            }
        }
        #endregion

        #region ViewModel properties
        /// <summary>
        /// Reference comparison: assigning the same instance raises nothing.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel ItemsViewModel
        {
            get { return _ItemsViewModel; }
            set
            {
                if (_ItemsViewModel != value)
                {
                    _ItemsViewModel = value;
                    RaisePropertyChanged(() => ItemsViewModel);
                }
            }
        }

        /// <summary>
        /// The label and tooltip derive from whether this composite is null, so they are re-raised
        /// with it.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel EnvironmentOffsetsViewModel
        {
            get { return _EnvironmentOffsetsViewModel; }
            set
            {
                if (_EnvironmentOffsetsViewModel != value)
                {
                    _EnvironmentOffsetsViewModel = value;
                    RaisePropertyChanged(() => EnvironmentOffsetsViewModel);
                    RaisePropertyChanged(() => EnvironmentOffsetsLabel);
                    RaisePropertyChanged(() => EnvironmentOffsetsToolTip);
                }
            }
        }
        /// <summary>
        /// Empty string while EnvironmentOffsetsViewModel is null; otherwise the translated
        /// phone-offset label.
        /// </summary>
        public string EnvironmentOffsetsLabel
        {
            get
            {
                return EnvironmentOffsetsViewModel == null
                ? string.Empty
                : UITranslator.GetString(InspireStringKeys.PhoneOffLabel);
            }
        }

        public string EnvironmentOffsetsToolTip
        {
            get
            {
                return EnvironmentOffsetsViewModel == null
                ? string.Empty
                : UITranslator.GetString(InspireStringKeys.PhoneOffToolTip);
            }
        }

        public BinauralOptionAdjustmentCompositeViewModel ReceiveStreamEnvironmentOffsetsViewModel
        {
            get { return _ReceiveStreamEnvironmentOffsetsViewModel; }
            set
            {
                if (_ReceiveStreamEnvironmentOffsetsViewModel != value)
                {
                    _ReceiveStreamEnvironmentOffsetsViewModel = value;
                    RaisePropertyChanged(() => ReceiveStreamEnvironmentOffsetsViewModel);
                    RaisePropertyChanged(() => ReceiveStreamEnvironmentOffsetsLabel);
                    RaisePropertyChanged(() => ReceiveStreamEnvironmentOffsetsToolTip);
                }
            }
        }
        /// <summary>
        /// Same null-driven pattern as EnvironmentOffsetsLabel, for receive stream.
        /// </summary>
        public string ReceiveStreamEnvironmentOffsetsLabel
        {
            get
            {
                return ReceiveStreamEnvironmentOffsetsViewModel == null
                ? string.Empty
                : UITranslator.GetString(InspireStringKeys.ReceiveStreamOffLabel);
            }
        }

        public string ReceiveStreamEnvironmentOffsetsToolTip
        {
            get
            {
                return ReceiveStreamEnvironmentOffsetsViewModel == null
                ? string.Empty
                : UITranslator.GetString(InspireStringKeys.ReceiveStreamOffToolTip);
            }
        }

        /// <summary>
        /// Also re-raises the label and tooltip, which depend on this composite being present.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel TelecoilMicAttenuationsViewModel
        {
            get { return _telecoilMicAttenuationsViewModel; }
            set
            {
                if (_telecoilMicAttenuationsViewModel != value)
                {
                    _telecoilMicAttenuationsViewModel = value;
                    this.RaisePropertyChanged(() => this.TelecoilMicAttenuationsViewModel);
                    this.RaisePropertyChanged(() => this.TelecoilMicAttenuationsLabel);
                    this.RaisePropertyChanged(() => this.TelecoilMicAttenuationsToolTip);
                }
            }
        }

        /// <summary>
        /// Uses the environment composite's selected choice name. It picks the right side when the
        /// telecoil composite's CurrentSide includes Right, else the left, so Binaural shows the
        /// right name. The chosen adjustment and its selected choice are not null-checked.
        /// </summary>
        public string TelecoilMicAttenuationsLabel
        {
            get 
            {
                if (this.TelecoilMicAttenuationsViewModel != null)
                {
                    return TelecoilMicAttenuationsViewModel.CurrentSide.IsSideIncluded(Side.Right)
                        ? this.ItemsViewModel.RightAdjustment.SelectedChoice.Name
                        : this.ItemsViewModel.LeftAdjustment.SelectedChoice.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Picks the side the same way as the label, then chooses a tooltip by that memory's
        /// environment: Telecoil, WirelessTelecoil, or the default text for any other environment.
        /// The memory is not null-checked.
        /// </summary>
        public string TelecoilMicAttenuationsToolTip
        {
            get
            {
                if (TelecoilMicAttenuationsViewModel != null)
                {
                    Side side = TelecoilMicAttenuationsViewModel.CurrentSide.IsSideIncluded(Side.Right) ? Side.Right : Side.Left; 
                    IMemory memory = this.GetInstrument(side).Instrument.GetMemory(MemoryIndex);
                    MemoryEnvironment environment = memory.MemoryEnvironment;
                    string toolTip = string.Empty;
                    switch (environment)
                    {
                        case MemoryEnvironment.Telecoil:
                            toolTip = UITranslator.GetString(InspireStringKeys.LabelTelecoilMicAttenuationNoMgnSyncsFitting);
                            break;
                        case MemoryEnvironment.WirelessTelecoil:
                            toolTip = UITranslator.GetString(InspireStringKeys.LabelTelecoilMicAttenuationNoWrlsFitting);
                            break;

                        default:
                            toolTip = UITranslator.GetString(InspireStringKeys.LabelTelecoilMicAttenuationNoMagnetosFitting);
                            break;
                    }
                    return toolTip;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Prefers the phone-offsets composite's left adjustment when that composite exists and its
        /// CurrentSide is exactly Left; otherwise falls back to the environment composite,
        /// returning null if that is not built yet.
        /// </summary>
        public IOptionAdjustmentViewModel CurrentLeftAdjustment
        {
            get
            {
                if (this.EnvironmentOffsetsViewModel != null &&
                    this.EnvironmentOffsetsViewModel.CurrentSide == Side.Left)
                {
                    return this.EnvironmentOffsetsViewModel.LeftAdjustment;
                }

                return this.ItemsViewModel?.LeftAdjustment;
            }
        }

        /// <summary>
        /// Mirror of CurrentLeftAdjustment for the right side.
        /// </summary>
        public IOptionAdjustmentViewModel CurrentRightAdjustment
        {
            get
            {
                if (this.EnvironmentOffsetsViewModel != null &&
                    this.EnvironmentOffsetsViewModel.CurrentSide == Side.Right)
                {
                    return this.EnvironmentOffsetsViewModel.RightAdjustment;
                }

                return this.ItemsViewModel?.RightAdjustment;
            }
        }
        public BinauralOptionAdjustmentCompositeViewModel DirectAudioInputAdvancedViewModel
        {
            get { return _DirectAudioInputAdvancedViewModel; }
            set
            {
                if (_DirectAudioInputAdvancedViewModel != value)
                {
                    _DirectAudioInputAdvancedViewModel = value;
                    RaisePropertyChanged(() => DirectAudioInputAdvancedViewModel);
                }
            }
        }

        /// <summary>
        /// Private setter: only RefreshEnabledMTViewModel replaces it.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EnabledMTViewModel
        {
            get { return _EnabledMTViewModel; }
            private set
            {
                if (_EnabledMTViewModel != value)
                {
                    _EnabledMTViewModel = value;
                    RaisePropertyChanged(() => EnabledMTViewModel);
                }
            }
        }

        /// <summary>
        /// Private setter: only RefreshDynamicAdvantageViewModel replaces it.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel DynamicAdvantageViewModel
        {
            get { return _DynamicAdvantageViewModel; }
            private set
            {
                if (_DynamicAdvantageViewModel != value)
                {
                    _DynamicAdvantageViewModel = value;
                    RaisePropertyChanged(() => DynamicAdvantageViewModel);
                }
            }
        }

        /// <summary>
        /// True when, on either side, the environment composite has a selected choice and the
        /// dynamic advantage adjustment exists and is enabled. Both composites are dereferenced
        /// without null checks, so this must not be read before RefreshAdjustmentViewModels has
        /// assigned them.
        /// </summary>
        public bool FMVisible
        {
            get
            {
                // Two instruments are supported, so the left one could be set to direct audio input advanced while 
                // the right one retains FM.  Users may expect that setting DAI on one instrument changes the 
                // other instrument as well.
                if ((ItemsViewModel.LeftAdjustment != null &&
                    ItemsViewModel.LeftAdjustment.SelectedChoice != null &&
                    DynamicAdvantageViewModel.LeftAdjustment != null &&
                    DynamicAdvantageViewModel.LeftAdjustment.IsEnabled)
                    ||
                    (ItemsViewModel.RightAdjustment != null &&
                    ItemsViewModel.RightAdjustment.SelectedChoice != null &&
                    DynamicAdvantageViewModel.RightAdjustment != null &&
                    DynamicAdvantageViewModel.RightAdjustment.IsEnabled))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Defaults to Binaural from the constructor and acts as the mask applied in
        /// RelevantLinkedMemorySide.
        /// </summary>
        internal Side RelevantSide { get; set; }

        /// <summary>
        /// Collects each supported single side whose memory at MemoryIndex is in that instrument's
        /// linked set, then intersects the result with RelevantSide. The telecoil and mic-gain
        /// getters use it to decide which sides get wrapped adjustments.
        /// </summary>
        public Side RelevantLinkedMemorySide
        {
            get
            {
                SideHelper relevantLinkedSides = new SideHelper();
                foreach (Side side in SupportedSide.GetSingleSideIterator())
                {
                    IAudiologyInstrument ai = this.GetInstrument(side).Instrument;
                    if (ai.GetMemory(MemoryIndex) != null && ai.Memories.LinkedMemories.Contains(ai.GetMemory(MemoryIndex)))
                    {
                        relevantLinkedSides.Add(side);
                    }
                }
                return relevantLinkedSides.GetIntersection(RelevantSide);
            }
        }

        /// <summary>
        /// Only a binaural view can be mixed, and only when the left and right texts differ.
        /// </summary>
        public bool IndicatorsAreMixed
        {
            get { return this.CurrentSide == Side.Binaural && this.PatientIndicatorLeft != this.PatientIndicatorRight; }
        }

        /// <summary>
        /// A binaural view shows the left text; IndicatorsAreMixed tells the view when that hides a
        /// different right value.
        /// </summary>
        public string PatientIndicator
        {
            get { return GetIndicatorText(this.CurrentSide == Side.Binaural ? Side.Left : this.CurrentSide); }
        }

        public string PatientIndicatorLeft
        {
            get { return GetIndicatorText(Side.Left); }
        }

        public string PatientIndicatorRight
        {
            get { return GetIndicatorText(Side.Right); }
        }

        /// <summary>
        /// Returns the Off label when the enabled adjustment is missing or at position 0. Otherwise
        /// it returns the frequency adjustment's PerformanceString, or the On label when no
        /// frequency adjustment exists.
        /// </summary>
        private string GetIndicatorText(Side side)
        {
            IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;
            IInstrumentAdjustment enabledAdjustment = instrument.Adjustments[GetIndicatorEnabledAdjustmentName()];
            if (enabledAdjustment == null || enabledAdjustment.Position == 0)
            {
                return UITranslator.GetString(InspireStringKeys.LabelIndicatorOff);
            }

            IInstrumentAdjustment indicatorFrequency = instrument.Adjustments[GetIndicatorFrequencyAdjustmentName()];
            return indicatorFrequency == null ? UITranslator.GetString(InspireStringKeys.LabelIndicatorOn) : indicatorFrequency.PerformanceString;
        }

        /// <summary>
        /// Maps indices 0 to 3 to fixed adjustment names; any other index returns string.Empty.
        /// </summary>
        private string GetIndicatorEnabledAdjustmentName()
        {
            switch (this.MemoryIndex)
            {
                case 0:
                    return "Memory1IndicatorEnabled";
                case 1:
                    return "Memory2IndicatorEnabled";
                case 2:
                    return "Memory3IndicatorEnabled";
                case 3:
                    return "Memory4IndicatorEnabled";
            }

            return string.Empty;
        }

        /// <summary>
        /// Same index mapping as the enabled name, for the frequency adjustment.
        /// </summary>
        private string GetIndicatorFrequencyAdjustmentName()
        {
            switch (this.MemoryIndex)
            {
                case 0:
                    return "Memory1IndicatorFrequency";
                case 1:
                    return "Memory2IndicatorFrequency";
                case 2:
                    return "Memory3IndicatorFrequency";
                case 3:
                    return "Memory4IndicatorFrequency";
            }

            return string.Empty;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Per-side caches for current-only wrappers, filled lazily by the getters; a null value
        /// records that the underlying adjustment was missing, and SetInactive removes and disposes
        /// every entry.
        /// </summary>
        private readonly Dictionary<Side, CurrentPositionOnlyAdjustment> _currentPositionOnlyEnvironmentAdjustments = new Dictionary<Side, CurrentPositionOnlyAdjustment>();
        private readonly Dictionary<Side, CurrentPositionOnlyEnabledAdjustmentProxy> _currentPositionOnlyReceiveStreamMicGainAdjustments = new Dictionary<Side, CurrentPositionOnlyEnabledAdjustmentProxy>();
        private readonly Dictionary<Side, CurrentPositionOnlyEnabledAdjustmentProxy> _currentPositionOnlyTelecoilAdjustments = new Dictionary<Side, CurrentPositionOnlyEnabledAdjustmentProxy>();
        #endregion
        
        #region Properties
        /// <summary>
        /// Starts true and is passed only to the phone-support factory.
        /// </summary>
        internal bool ArePhoneOffsetsFilteredOut { get; set; }

        /// <summary>
        /// Whether the environment list offers phone-support sub-choices: the environment adjustment of a
        /// supported side hands out child adjustments (phone support, phone offsets), which only the
        /// phone-support factory builds.
        /// </summary>
        protected bool IsPhoneSupportEnabled
        {
            // Any single supported side suffices. The check goes through GetEnvironmentAdjustment,
            // so in current-only mode it can create that side's cached wrapper as a side effect.
            get
            {
                foreach (Side side in SupportedSide.GetSingleSideIterator())
                {
                    if (GetEnvironmentAdjustment(side) is IChildFittingAdjustmentProvider)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion
    }
}
