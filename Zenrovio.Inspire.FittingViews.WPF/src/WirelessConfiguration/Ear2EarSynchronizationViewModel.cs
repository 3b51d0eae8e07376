/*
 * Backs a WPF view of ear-to-ear synchronization settings for a left and right hearing instrument.
 * It also carries per-side indicator flags showing which related features are active on each
 * instrument. While the view is active, it listens to push-button, mute and self-check
 * adjustments, to each memory's directionality, wind and machine noise adjustments, and to memory
 * environment changes on both instruments. Any such event recomputes every indicator flag and
 * rebuilds the seven binaural boolean context view models. Properties raise change notifications
 * only when a value or reference actually changes. Aid presence and memory existence are computed
 * once, in the constructor, from the instruments available at that time.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// Exported for MEF composition with the NonShared policy, so each import gets its own
    /// instance, with its own flags and its own event subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class Ear2EarSynchronizationViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Backing store for EarToEarMemoryContext. It is replaced on each
        /// RefreshAdjustmentViewModels pass through the property's private setter.
        /// </summary>
        private BinauralBooleanAdjustmentCompositeViewModel earToEarMemoryContext;
        /// <summary>
        /// This field and the five below back the matching context properties. They are public
        /// fields, so writing one directly bypasses the change notification that the property
        /// setter raises.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel earToEarVolumeControlContext;
        public BinauralBooleanAdjustmentCompositeViewModel earToEarMuteContext;
        public BinauralBooleanAdjustmentCompositeViewModel earToEarselfCheckInitiationContext;
        public BinauralBooleanAdjustmentCompositeViewModel earToEarDynamicDirectionalityContext;
        public BinauralBooleanAdjustmentCompositeViewModel earToEarWindNoiseManagementContext;
        public BinauralBooleanAdjustmentCompositeViewModel earToEarMachineNoiseManagementContext;
        /// <summary>
        /// Starts as a tooltip with no side and empty text. RefreshTooltip replaces the whole
        /// instance rather than changing this one.
        /// </summary>
        private BinauralToolTip _Tooltip = new BinauralToolTip(Side.None, "", Side.None);

        /// <summary>
        /// Control view model constructor
        /// </summary>
        [ImportingConstructor]
        public Ear2EarSynchronizationViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // Both presence flags must be set before the GetMemoryNExists calls below. Those
            // methods test these flags first, so a side with no instrument never has its
            // Instrument read. A null _LeftFI or a null Instrument both give false.
            LeftAidExists = (_LeftFI != null && _LeftFI.Instrument != null);
            RightAidExists = (_RightFI != null && _RightFI.Instrument != null);

            // Memory existence is evaluated only here. The four flags describe the memories
            // present at construction and are not recomputed by later refreshes or change events.
            Memory1Exists = GetMemory1Exists();
            Memory2Exists = GetMemory2Exists();
            Memory3Exists = GetMemory3Exists();
            Memory4Exists = GetMemory4Exists();
        }

        /// <summary>SetActive override.</summary>
        protected override void SetActive()
        {
            // Base activation runs first. The icon flags are then computed immediately, so they
            // match the instruments before any change event has arrived.
            base.SetActive();
            RefreshAdjustmentControlIcons();
            // Each call adds one more handler per event. Every SetActive must therefore be matched
            // by one SetInactive, or a later activation would attach the handlers twice and each
            // change would refresh twice.
            SubscribeToAdjustmentChanges();
        }

        /// <summary>SetInactive override.</summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            // Detaches exactly the handlers SetActive attached, so an inactive view stops
            // recomputing flags and contexts when the instruments change.
            UnsubscribeFromAdjustmentChanges();
        }

        //** Event/Method to add and remove observers on adjustment.PerformanceStringChanged events
        private void SubscribeToAdjustmentChanges()
        {
            // The same helper serves both sides. A side whose FittingInstrument or Instrument is
            // missing is skipped inside it, so one-sided fittings need no special handling here.
            SubscribeToInstrumentAdjustmentChanges(_LeftFI, true);
            SubscribeToInstrumentAdjustmentChanges(_RightFI, true);
        }

        private void UnsubscribeFromAdjustmentChanges()
        {
            SubscribeToInstrumentAdjustmentChanges(_LeftFI, false);
            SubscribeToInstrumentAdjustmentChanges(_RightFI, false);
        }

        /// <summary>
        /// Attaches or detaches the same handlers, depending on subscribe. It covers three
        /// instrument-level adjustments, and for every memory three adjustments plus the
        /// environment event. The memory list is enumerated at the moment of the call.
        /// </summary>
        private void SubscribeToInstrumentAdjustmentChanges(FittingInstrument fi, bool subscribe)
        {
            if (fi != null && fi.Instrument != null)
            {
                // GetAdjustment may give null for an adjustment the instrument lacks.
                // SubscribeToAdjustmentChangedEvent ignores null, so the remaining adjustments are
                // still wired.
                SubscribeToAdjustmentChangedEvent(fi.GetAdjustment("PushButtonMode"), subscribe);
                SubscribeToAdjustmentChangedEvent(fi.GetAdjustment("PushAndHoldSwitchPowerOnOffEnabled"), subscribe);
                SubscribeToAdjustmentChangedEvent(fi.GetAdjustment("SelfDiagEnable"), subscribe);

                // These are the same three instrument-level adjustments the IsInstrument...
                // helpers read, so a change to any of them updates the push-button, mute and
                // self-check indicators.
                foreach (IMemory memory in fi.Instrument.Memories)
                {
                    // These are the same per-memory adjustments that IsDirectionalitySetToDynamic,
                    // IsWindNoiseManagementEnabled and IsMachineNoiseManagementEnabled read. A
                    // change in any memory therefore refreshes the matching icons.
                    SubscribeToAdjustmentChangedEvent(memory.Adjustments["Directionality"], subscribe);
                    SubscribeToAdjustmentChangedEvent(memory.Adjustments["WindNoiseGainReduction"], subscribe);
                    SubscribeToAdjustmentChangedEvent(memory.Adjustments["MachineNoiseGainReduction"], subscribe);
                    // The environment event is needed because every per-memory flag also depends
                    // on the memory environment, through the LT_SPEECH_IN_NOISE test and the
                    // NOT_APPLICABLE test.
                    SubscribeToMemoryEnvironmentChangedEvent(memory, subscribe);
                }
            }
        }

        /// <summary>
        /// The same method group is used for += and -=, so removal matches the delegate that was
        /// added. A null adjustment is ignored in both directions.
        /// </summary>
        private void SubscribeToAdjustmentChangedEvent(IAdjustment adjustment, bool subscribe)
        {
            if (adjustment != null)
            {
                // With subscribe true the handler is added, otherwise it is removed. Removing a
                // handler that was never added has no effect on a C# event.
                if (subscribe)
                    adjustment.PerformanceStringChanged += adjustmentPositionChanged;
                else
                    adjustment.PerformanceStringChanged -= adjustmentPositionChanged;
            }
        }

        /// <summary>
        /// Uses the same add/remove pattern as SubscribeToAdjustmentChangedEvent, applied to the
        /// memory's environment event. A null memory is ignored.
        /// </summary>
        private void SubscribeToMemoryEnvironmentChangedEvent(IMemory memory, bool subscribe)
        {
            if (memory != null)
            {
                if (subscribe)
                    memory.MemoryEnvironmentChanged += memoryEnvironmentChanged;
                else
                    memory.MemoryEnvironmentChanged -= memoryEnvironmentChanged;
            }
        }

        //** Event handlers
        void adjustmentPositionChanged(object sender, EventArgs e)
        {
            // Sender and arguments are ignored. Any watched change on either side recomputes all
            // indicator flags first and then rebuilds all seven context view models.
            RefreshAdjustmentControlIcons();
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// The signature matches the MemoryEnvironmentChanged event. The memory and both
        /// environments are unused; the handler runs the same full refresh as an adjustment change.
        /// </summary>
        void memoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RefreshAdjustmentControlIcons();
            RefreshAdjustmentViewModels();
        }

        /// <summary>RefreshAdjustmentViewModels override.</summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // The base refresh runs before this class rebuilds its own seven contexts.
            base.RefreshAdjustmentViewModels();
            // One SingleSideBooleanAdjustmentViewModelFactory instance is shared by the memory and
            // volume contexts. The other five contexts each get a new
            // BooleanAdjustmentViewModelFactory.
            var binModelFactory = new SingleSideBooleanAdjustmentViewModelFactory();

            // Each context is produced by the inherited RefreshAdjustmentViewModel from the
            // current context, a factory and a getter that picks the adjustment for one
            // FittingInstrument. Assigning through the property raises a change only when the
            // returned reference differs. FixupContext then post-processes the result.
            EarToEarMemoryContext = RefreshAdjustmentViewModel(
                EarToEarMemoryContext,
                binModelFactory,
                GetEarToEarMemoryContext);
            FixupContext(EarToEarMemoryContext);

            // The volume context uses the same shared single-side factory as the memory context.
            // Its getter reads E2EVolumeControlEnabled.
            EarToEarVolumeControlContext = RefreshAdjustmentViewModel(
                EarToEarVolumeControlContext,
                binModelFactory,
                GetEarToEarVolumeControlContext);
            FixupContext(EarToEarVolumeControlContext);

            // Mute, self-check, wind and machine contexts follow the same three-step pattern with
            // a fresh boolean factory. Only the getter differs between them.
            EarToEarMuteContext = RefreshAdjustmentViewModel(
                EarToEarMuteContext,
                new BooleanAdjustmentViewModelFactory(),
                GetEarToEarMuteContext);
            FixupContext(EarToEarMuteContext);

            EarToEarSelfCheckInitiationContext = RefreshAdjustmentViewModel(
                EarToEarSelfCheckInitiationContext,
                new BooleanAdjustmentViewModelFactory(),
                GetEarToEarSelfCheckInitiationContext);
            FixupContext(EarToEarSelfCheckInitiationContext);

            // The factory's Name is chosen again on each refresh by GetDirectionalityName, so it
            // follows the feature support of the instruments present at that moment.
            EarToEarDynamicDirectionalityContext = RefreshAdjustmentViewModel(
                EarToEarDynamicDirectionalityContext,
                new BooleanAdjustmentViewModelFactory(){ Name = GetDirectionalityName() },
                GetEarToEarDynamicDirectionalityContext);
            FixupContext(EarToEarDynamicDirectionalityContext);

            EarToEarWindNoiseManagementContext = RefreshAdjustmentViewModel(
                EarToEarWindNoiseManagementContext,
                new BooleanAdjustmentViewModelFactory(),
                GetEarToEarWindNoiseManagementContext);
            FixupContext(EarToEarWindNoiseManagementContext);

            EarToEarMachineNoiseManagementContext = RefreshAdjustmentViewModel(
                EarToEarMachineNoiseManagementContext,
                new BooleanAdjustmentViewModelFactory(),
                GetEarToEarMachineNoiseManagementContext);
            FixupContext(EarToEarMachineNoiseManagementContext);
        }

        /// <summary>
        /// Applied to every context after each refresh, and null contexts are skipped.
        /// NeverShowImage is always forced on. CurrentSide is reset to None only when both
        /// instruments are present and the side is not already Binaural. With a single instrument,
        /// the side chosen by the refresh is kept.
        /// </summary>
        private void FixupContext(BinauralBooleanAdjustmentCompositeViewModel context)
        {
            if (context != null)
            {
                // Set every time because the refresh may return a newly built view model that
                // carries its own default for this flag.
                context.NeverShowImage = true;
                // Example: both aids present and the refresh gives Side.Left, so the side becomes
                // None. Both aids present and Binaural, so it is left as is. Only the right aid
                // present and Right, so it is left as is.
                if (_LeftFI.Instrument != null && _RightFI.Instrument != null &&
                    context.CurrentSide != Side.Binaural)
                {
                    context.CurrentSide = Side.None;
                }
            }
        }

        private string GetDirectionalityName()
        {
            // && binds tighter than ||, so each side's feature test runs only when that side's
            // Instrument is non-null. Support on either side selects the first key. Example: the
            // right aid is missing and the left supports the feature, so the first key is
            // returned.
            if (_RightFI.Instrument != null && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SUPPORT_ADVANCED_DIRECTIONALITY) ||
                _LeftFI.Instrument != null && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SUPPORT_ADVANCED_DIRECTIONALITY))
            {
                return UITranslator.GetString(InspireStringKeys.E2E_MicDirectionality3EnabledOld);
            }
            // Reached when neither present instrument reports SUPPORT_ADVANCED_DIRECTIONALITY,
            // including when neither instrument is present.
            return UITranslator.GetString(InspireStringKeys.E2E_MicDirectionality3Enabled);
        }

        /// <summary>
        /// Recomputes every indicator flag from the instruments' current adjustment positions and
        /// memory environments. Per-memory flags use indices 0 to 3, exposed as Memory1 to Memory4.
        /// Each per-memory flag is cleared when the memory at that index is NOT_APPLICABLE on
        /// either side.
        /// </summary>
        private void RefreshAdjustmentControlIcons()
        {
            // PushButtonMode position 0 sets the memory flag for that side and position 1 sets the
            // volume flag. Any other position, or a missing adjustment, leaves both flags false.
            IsE2EMemoryControlledByLeftPushButton = IsInstrumentPushButtonSetToMemory(_LeftFI);
            IsE2EMemoryControlledByRightPushButton = IsInstrumentPushButtonSetToMemory(_RightFI);

            IsE2EVolumeControlledByLeftPushButton = IsInstrumentPushButtonSetToVolumeControl(_LeftFI);
            IsE2EVolumeControlledByRightPushButton = IsInstrumentPushButtonSetToVolumeControl(_RightFI);

            // The mute and self-check flags depend only on instrument-level adjustments, so they
            // carry no per-memory environment check.
            IsE2EMuteControlledByLeft = IsInstrumentMuteEnabled(_LeftFI);
            IsE2EMuteControlledByRight = IsInstrumentMuteEnabled(_RightFI);

            IsE2ESelfCheckControlledByLeft = IsInstrumentSelfCheckEnabled(_LeftFI);
            IsE2ESelfCheckControlledByRight = IsInstrumentSelfCheckEnabled(_RightFI);

            // A side's flag is true only when that side qualifies and the memory at that index is
            // NOT_APPLICABLE on neither side. Example: left memory at index 0 is at Directionality
            // position 2 in a usable environment, but the right memory at index 0 is
            // NOT_APPLICABLE. IsDynamicDirectionalityEnabledForMemory1OnLeft is then false.
            IsDynamicDirectionalityEnabledForMemory1OnLeft = IsDirectionalitySetToDynamic(_LeftFI, 0) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsDynamicDirectionalityEnabledForMemory1OnRight = IsDirectionalitySetToDynamic(_RightFI, 0) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsDynamicDirectionalityEnabledForMemory2OnLeft = IsDirectionalitySetToDynamic(_LeftFI, 1) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsDynamicDirectionalityEnabledForMemory2OnRight = IsDirectionalitySetToDynamic(_RightFI, 1) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsDynamicDirectionalityEnabledForMemory3OnLeft = IsDirectionalitySetToDynamic(_LeftFI, 2) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsDynamicDirectionalityEnabledForMemory3OnRight = IsDirectionalitySetToDynamic(_RightFI, 2) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsDynamicDirectionalityEnabledForMemory4OnLeft = IsDirectionalitySetToDynamic(_LeftFI, 3) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);
            IsDynamicDirectionalityEnabledForMemory4OnRight = IsDirectionalitySetToDynamic(_RightFI, 3) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);

            // Wind noise flags follow the same pattern: WindNoiseGainReduction above zero in that
            // side's memory, combined with the NOT_APPLICABLE check across both sides.
            IsWindNoiseManagementEnabledForMemory1OnLeft = IsWindNoiseManagementEnabled(_LeftFI, 0) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsWindNoiseManagementEnabledForMemory1OnRight = IsWindNoiseManagementEnabled(_RightFI, 0) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsWindNoiseManagementEnabledForMemory2OnLeft = IsWindNoiseManagementEnabled(_LeftFI, 1) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsWindNoiseManagementEnabledForMemory2OnRight = IsWindNoiseManagementEnabled(_RightFI, 1) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsWindNoiseManagementEnabledForMemory3OnLeft = IsWindNoiseManagementEnabled(_LeftFI, 2) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsWindNoiseManagementEnabledForMemory3OnRight = IsWindNoiseManagementEnabled(_RightFI, 2) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsWindNoiseManagementEnabledForMemory4OnLeft = IsWindNoiseManagementEnabled(_LeftFI, 3) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);
            IsWindNoiseManagementEnabledForMemory4OnRight = IsWindNoiseManagementEnabled(_RightFI, 3) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);

            // Machine noise flags use MachineNoiseGainReduction with the same per-side test and
            // the same cross-side NOT_APPLICABLE check.
            IsMachineNoiseManagementEnabledForMemory1OnLeft = IsMachineNoiseManagementEnabled(_LeftFI, 0) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsMachineNoiseManagementEnabledForMemory1OnRight = IsMachineNoiseManagementEnabled(_RightFI, 0) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsMachineNoiseManagementEnabledForMemory2OnLeft = IsMachineNoiseManagementEnabled(_LeftFI, 1) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsMachineNoiseManagementEnabledForMemory2OnRight = IsMachineNoiseManagementEnabled(_RightFI, 1) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsMachineNoiseManagementEnabledForMemory3OnLeft = IsMachineNoiseManagementEnabled(_LeftFI, 2) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsMachineNoiseManagementEnabledForMemory3OnRight = IsMachineNoiseManagementEnabled(_RightFI, 2) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsMachineNoiseManagementEnabledForMemory4OnLeft = IsMachineNoiseManagementEnabled(_LeftFI, 3) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);
            IsMachineNoiseManagementEnabledForMemory4OnRight = IsMachineNoiseManagementEnabled(_RightFI, 3) && !IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);

            // Each left and right pair receives the same value, because
            // IsMemoryEnvironmentNotApplicable looks at both sides at once. Example: only the
            // right memory at index 2 is NOT_APPLICABLE. IsLeftMemory3NotApplicable and
            // IsRightMemory3NotApplicable are then both true.
            IsLeftMemory1NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsRightMemory1NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 0);
            IsLeftMemory2NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsRightMemory2NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 1);
            IsLeftMemory3NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsRightMemory3NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 2);
            IsLeftMemory4NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);
            IsRightMemory4NotApplicable = IsMemoryEnvironmentNotApplicable(_LeftFI, _RightFI, 3);
        }

        /// <summary>
        /// True when every present instrument has a memory with MemoryIndex 0; an absent side
        /// imposes no requirement. Examples: left has 0 and 1 and right has 0, so true. Left has 0
        /// and right lacks 0, so false. Neither aid present, so true. The short-circuit on
        /// LeftAidExists keeps a missing left Instrument from being read.
        /// </summary>
        private bool GetMemory1Exists()
        {
            if (!LeftAidExists || _LeftFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 0))
            {
                return RightAidExists ? _RightFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 0) : true;
            }
            return false;
        }

        /// <summary>
        /// Same rule as GetMemory1Exists for MemoryIndex 1. Example: left has 0 and 1 and right has
        /// only 0, so the result is false.
        /// </summary>
        private bool GetMemory2Exists()
        {
            if (!LeftAidExists || _LeftFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 1))
            {
                return RightAidExists ? _RightFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 1) : true;
            }
            return false;
        }

        /// <summary>
        /// Same rule for MemoryIndex 2. Example: only the right aid is present and it has indices 0
        /// to 2, so the result is true.
        /// </summary>
        private bool GetMemory3Exists()
        {
            if (!LeftAidExists || _LeftFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 2))
            {
                return RightAidExists ? _RightFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 2) : true;
            }
            return false;
        }

        /// <summary>
        /// Same rule for MemoryIndex 3. Example: the left aid has indices 0 to 3 and the right aid
        /// has 0 to 2, so the result is false.
        /// </summary>
        private bool GetMemory4Exists()
        {
            if (!LeftAidExists || _LeftFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 3))
            {
                return RightAidExists ? _RightFI.Instrument.Memories.Any(mem => mem.MemoryIndex == 3) : true;
            }
            return false;
        }

        /// <summary>
        /// fi may be null, and a missing PushButtonMode adjustment also gives false. A present
        /// adjustment must implement IPositionAdjustment, because the direct cast throws
        /// InvalidCastException otherwise.
        /// </summary>
        private bool IsInstrumentPushButtonSetToMemory(FittingInstrument fi)
        {
            bool result = false;
            if (fi != null)
            {
                IAdjustment adjustment = fi.GetAdjustment("PushButtonMode");
                if (adjustment != null)
                {
                    result = ((IPositionAdjustment)adjustment).Position == 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the same PushButtonMode adjustment as IsInstrumentPushButtonSetToMemory. A single
        /// position cannot satisfy both the 0 test and the 1 test, so at most one of the two flags
        /// is set per side.
        /// </summary>
        private bool IsInstrumentPushButtonSetToVolumeControl(FittingInstrument fi)
        {
            bool result = false;
            if (fi != null)
            {
                IAdjustment adjustment = fi.GetAdjustment("PushButtonMode");
                if (adjustment != null)
                {
                    result = ((IPositionAdjustment)adjustment).Position == 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Any position above zero of PushAndHoldSwitchPowerOnOffEnabled counts as enabled.
        /// Position zero, a null fi or a missing adjustment gives false. The same cast rule as the
        /// push-button check applies.
        /// </summary>
        private bool IsInstrumentMuteEnabled(FittingInstrument fi)
        {
            bool result = false;
            if (fi != null)
            {
                IAdjustment adjustment = fi.GetAdjustment("PushAndHoldSwitchPowerOnOffEnabled");
                if (adjustment != null)
                {
                    result = ((IPositionAdjustment)adjustment).Position > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Any position above zero of SelfDiagEnable counts as enabled. A null fi or a missing
        /// adjustment gives false.
        /// </summary>
        private bool IsInstrumentSelfCheckEnabled(FittingInstrument fi)
        {
            bool result = false;
            if (fi != null)
            {
                IAdjustment adjustment = fi.GetAdjustment("SelfDiagEnable");
                if (adjustment != null)
                {
                    result = ((IPositionAdjustment)adjustment).Position > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Directionality counts as dynamic only at position 2, and only when the memory's
        /// environment is not LT_SPEECH_IN_NOISE. A missing memory at this index gives false.
        /// </summary>
        private bool IsDirectionalitySetToDynamic(FittingInstrument fi, int memoryIndex)
        {
            bool result = false;
            // A null fi or a missing Instrument also returns false here, before any memory lookup.
            if (fi != null && fi.Instrument != null && fi.Instrument.GetMemory(memoryIndex) != null)
            {
                IAdjustment adjustment = fi.Instrument.GetMemory(memoryIndex).Adjustments["Directionality"];
                if (adjustment != null)
                {
                    result = ((IPositionAdjustment)adjustment).Position == 2 &&
                             fi.Instrument.GetMemory(memoryIndex).MemoryEnvironment != MemoryEnvironment.LT_SPEECH_IN_NOISE;
                }
            }
            return result;
        }

        /// <summary>
        /// Enabled means WindNoiseGainReduction is above zero in a memory whose environment is not
        /// LT_SPEECH_IN_NOISE. A null fi, missing instrument, missing memory or missing adjustment
        /// gives false. Example: position 3 in a LT_SPEECH_IN_NOISE memory gives false.
        /// </summary>
        private bool IsWindNoiseManagementEnabled(FittingInstrument fi, int memoryIndex)
        {
            bool result = false;
            if (fi != null && fi.Instrument != null && fi.Instrument.GetMemory(memoryIndex) != null)
            {
                IAdjustment adjustment = fi.Instrument.GetMemory(memoryIndex).Adjustments["WindNoiseGainReduction"];
                if (adjustment != null)
                {
                    result = ((IPositionAdjustment)adjustment).Position > 0 &&
                             fi.Instrument.GetMemory(memoryIndex).MemoryEnvironment != MemoryEnvironment.LT_SPEECH_IN_NOISE;
                }
            }
            return result;
        }
        /// <summary>
        /// Same rule as IsWindNoiseManagementEnabled, applied to MachineNoiseGainReduction.
        /// </summary>
        private bool IsMachineNoiseManagementEnabled(FittingInstrument fi, int memoryIndex)
        {
            bool result = false;
            if (fi != null && fi.Instrument != null && fi.Instrument.GetMemory(memoryIndex) != null)
            {
                IAdjustment adjustment = fi.Instrument.GetMemory(memoryIndex).Adjustments["MachineNoiseGainReduction"];
                if (adjustment != null)
                {
                    result = ((IPositionAdjustment)adjustment).Position > 0 &&
                             fi.Instrument.GetMemory(memoryIndex).MemoryEnvironment != MemoryEnvironment.LT_SPEECH_IN_NOISE;
                }
            }
            return result;
        }

        /// <summary>
        /// Reports true if either side's memory at memoryIndex has a NOT_APPLICABLE environment. A
        /// side with no instrument, or no memory at that index, never makes it true, so with one
        /// aid only that aid decides. Example: left memory at index 1 is NOT_APPLICABLE and the
        /// right one is absent, so the result is true.
        /// </summary>
        private bool IsMemoryEnvironmentNotApplicable(FittingInstrument leftFI, FittingInstrument rightFI, int memoryIndex)
        {
            bool isMemorySetToNotApplicableOnLeft = false, isMemorySetToNotApplicableOnRight = false;
            if (leftFI != null && leftFI.Instrument != null && leftFI.Instrument.GetMemory(memoryIndex) != null)
            {
                isMemorySetToNotApplicableOnLeft = leftFI.Instrument.GetMemory(memoryIndex).MemoryEnvironment == MemoryEnvironment.NOT_APPLICABLE;
            }

            if (rightFI != null && rightFI.Instrument != null && rightFI.Instrument.GetMemory(memoryIndex) != null)
            {
                isMemorySetToNotApplicableOnRight = rightFI.Instrument.GetMemory(memoryIndex).MemoryEnvironment == MemoryEnvironment.NOT_APPLICABLE;
            }

            return isMemorySetToNotApplicableOnLeft || isMemorySetToNotApplicableOnRight;
        }

        //** Properties and fields
        #region Cro Tooltip Properties

        public BinauralToolTip Tooltip
        {
            // Holds whatever RefreshTooltip built last. Replacing it raises no property change, so
            // readers get the new instance on their next read of this property.
            get { return _Tooltip; }
        }

        /// <summary>
        /// Accepts any object and acts only on a TextBlock whose Tag is a
        /// GenericPair&lt;IMemory&gt;; any other input leaves the current tooltip unchanged. The
        /// new tooltip is built from the block's text, a side from GetTrueSide, each side's
        /// environment name, and CrosTransmitterSide.
        /// </summary>
        public void RefreshTooltip(object o)
        {
            if (o is TextBlock && (o as TextBlock).Tag as GenericPair<IMemory> != null)
            {
                var textBlock = o as TextBlock;
                GenericPair<IMemory> memoryPair = textBlock.Tag as GenericPair<IMemory>;

                // GetTrueSide receives GetExistingSides as its test, and that test accepts a side
                // only when its memory is non-null.
                var side = memoryPair.GetTrueSide(GetExistingSides);

                var left = memoryPair.GetValue(Side.Left);
                var right = memoryPair.GetValue(Side.Right);

                // A side with no memory gets an empty environment name, so the tooltip still
                // builds when only one aid holds this memory.
                _Tooltip = new BinauralToolTip(side, textBlock.Text,
                    left != null? left.CurrentEnvironmentName : "",
                    right != null? right.CurrentEnvironmentName : "",
                    CrosTransmitterSide);
            }
        }

        /// <summary>
        /// The side argument is ignored; only whether the memory is present matters.
        /// </summary>
        private bool GetExistingSides(IMemory memory, Side side)
        {
            return memory != null;
        }

        #endregion

        #region Retrieve Adjustment of Fittings for Ear2Ear Configuration
        ///
        ///-------------------------------------------
        ///Adjustment categories for Ear2Ear menu      
        ///	  Memory Setting
        ///	  Volume Control
        ///	  Mute Button
        ///	  Self-Check
        ///	  Directionality
        ///	  Wind Noise Management
        ///	  Machine Noise Management
        ///------------------------------------------- 
        ///
        private IAdjustment GetEarToEarMemoryContext(FittingInstrument fi)
        {
            // Each getter in this region maps one context to its instrument-level adjustment key.
            // fi itself must be non-null, because its Instrument is read without a check. A null
            // Instrument returns null.
            IAdjustment rtnValue = null;
            
            if (fi.Instrument != null)
            {
                rtnValue = fi.Instrument.Adjustments["E2EMemoriesEnabled"]; 
            }
            return rtnValue;
        }

        private IAdjustment GetEarToEarVolumeControlContext(FittingInstrument fi)
        {
            IAdjustment rtnValue = null;
            
            if (fi.Instrument != null)
            {
                // Same null handling as GetEarToEarMemoryContext, for the volume control key.
                rtnValue = fi.Instrument.Adjustments["E2EVolumeControlEnabled"]; 
            }
            return rtnValue;
        }

        private IAdjustment GetEarToEarMuteContext(FittingInstrument fi)
        {
            IAdjustment rtnValue = null;
            if (fi.Instrument != null)
            {
                // Looked up by key in the instrument's Adjustments, as in the other getters.
                // Whatever the indexer returns for an absent key is passed on unchanged.
                rtnValue = fi.Instrument.Adjustments["E2EMuteEnabled"];
            }
            return rtnValue;
        }

        private IAdjustment GetEarToEarSelfCheckInitiationContext(FittingInstrument fi)
        {
            IAdjustment rtnValue = null;
            if (fi.Instrument != null)
            {
                // Self-check getter; a missing Instrument gives null, as in the other getters.
                rtnValue = fi.Instrument.Adjustments["E2ESelfCheckInitializationEnabled"];
            }
            return rtnValue;
        }

        private IAdjustment GetEarToEarDynamicDirectionalityContext(FittingInstrument fi)
        {
            IAdjustment rtnValue = null;
            if (fi.Instrument != null)
            {
                // Directionality getter. The factory paired with it in RefreshAdjustmentViewModels
                // also receives the label chosen by GetDirectionalityName.
                rtnValue = fi.Instrument.Adjustments["E2EDynamicDirectionalityEnabled"];
            }
            return rtnValue;
        }

        private IAdjustment GetEarToEarWindNoiseManagementContext(FittingInstrument fi)
        {
            IAdjustment rtnValue = null;
            if (fi.Instrument != null)
            {
                // Wind noise getter; it follows the same pattern as the other context getters.
                rtnValue = fi.Instrument.Adjustments["E2EWindNoiseManagementEnabled"];
            }
            return rtnValue;
        }
        private IAdjustment GetEarToEarMachineNoiseManagementContext(FittingInstrument fi)
        {
            IAdjustment rtnValue = null;
            if (fi.Instrument != null)
            {
                // The machine noise key differs in form from the other E2E...ManagementEnabled
                // keys; the code uses it exactly as written.
                rtnValue = fi.Instrument.Adjustments["E2EMachineNoiseEnabled"];
            }
            return rtnValue;
        }
        #endregion

        #region E2E Adjustment Context Properties
        /// <summary>Gets the EarToEarMemoryContext.</summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarMemoryContext
        {
            get
            {
                return this.earToEarMemoryContext;
            }

            // The private setter compares references, so a refresh that returns the same view
            // model raises no EarToEarMemoryContext notification. Only RefreshAdjustmentViewModels
            // assigns it.
            private set
            {
                if (this.earToEarMemoryContext != value)
                {
                    this.earToEarMemoryContext = value;
                    this.OnPropertyChanged("EarToEarMemoryContext");
                }
            }
        }

        public BinauralBooleanAdjustmentCompositeViewModel EarToEarVolumeControlContext
        {
            get
            {
                return this.earToEarVolumeControlContext;
            }

            // Same compare-then-notify setter; a change is raised only when the refresh returns a
            // different instance.
            private set
            {
                if (this.earToEarVolumeControlContext != value)
                {
                    this.earToEarVolumeControlContext = value;
                    this.OnPropertyChanged("EarToEarVolumeControlContext");
                }
            }
        }

        public BinauralBooleanAdjustmentCompositeViewModel EarToEarMuteContext
        {
            get
            {
                return this.earToEarMuteContext;
            }

            // Same reference-compare setter, written only during RefreshAdjustmentViewModels.
            private set
            {
                if (this.earToEarMuteContext != value)
                {
                    this.earToEarMuteContext = value;
                    this.OnPropertyChanged("EarToEarMuteContext");
                }
            }
        }

        public BinauralBooleanAdjustmentCompositeViewModel EarToEarSelfCheckInitiationContext
        {
            get
            {
                // The backing field is earToEarselfCheckInitiationContext, spelled differently
                // from the property. The notification uses the property name.
                return this.earToEarselfCheckInitiationContext;
            }

            private set
            {
                if (this.earToEarselfCheckInitiationContext != value)
                {
                    this.earToEarselfCheckInitiationContext = value;
                    this.OnPropertyChanged("EarToEarSelfCheckInitiationContext");
                }
            }
        }
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarDynamicDirectionalityContext
        {
            get
            {
                return this.earToEarDynamicDirectionalityContext;
            }

            // Same reference-compare setter; the notification name matches the property name, as
            // bindings require.
            private set
            {
                if (this.earToEarDynamicDirectionalityContext != value)
                {
                    this.earToEarDynamicDirectionalityContext = value;
                    this.OnPropertyChanged("EarToEarDynamicDirectionalityContext");
                }
            }
        }
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarWindNoiseManagementContext
        {
            get
            {
                return this.earToEarWindNoiseManagementContext;
            }

            // Private setter, assigned only during RefreshAdjustmentViewModels.
            private set
            {
                if (this.earToEarWindNoiseManagementContext != value)
                {
                    this.earToEarWindNoiseManagementContext = value;
                    this.OnPropertyChanged("EarToEarWindNoiseManagementContext");
                }
            }
        }
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarMachineNoiseManagementContext
        {
            get
            {
                return this.earToEarMachineNoiseManagementContext;
            }

            // Private setter, assigned only during RefreshAdjustmentViewModels and followed there
            // by FixupContext.
            private set
            {
                if (this.earToEarMachineNoiseManagementContext != value)
                {
                    this.earToEarMachineNoiseManagementContext = value;
                    this.OnPropertyChanged("EarToEarMachineNoiseManagementContext");
                }
            }
        }

        #endregion

        /// <summary>
        /// Assigned only in the constructor from GetMemory1Exists. The private setter notifies on a
        /// change, but no later code assigns it again.
        /// </summary>
        private bool memory1Exists;
        public bool Memory1Exists
        {
            get { return memory1Exists; }
            private set
            {
                if (memory1Exists != value)
                {
                    memory1Exists = value;
                    OnPropertyChanged("Memory1Exists");
                }
            }
        }

        /// <summary>
        /// Constructor-only flag for memory index 1, computed by GetMemory2Exists.
        /// </summary>
        private bool memory2Exists;
        public bool Memory2Exists
        {
            get { return memory2Exists; }
            private set
            {
                if (memory2Exists != value)
                {
                    memory2Exists = value;
                    OnPropertyChanged("Memory2Exists");
                }
            }
        }

        /// <summary>
        /// Constructor-only flag for memory index 2, computed by GetMemory3Exists.
        /// </summary>
        private bool memory3Exists;
        public bool Memory3Exists
        {
            get { return memory3Exists; }
            private set
            {
                if (memory3Exists != value)
                {
                    memory3Exists = value;
                    OnPropertyChanged("Memory3Exists");
                }
            }
        }

        /// <summary>
        /// Constructor-only flag for memory index 3, computed by GetMemory4Exists.
        /// </summary>
        private bool memory4Exists;
        public bool Memory4Exists
        {
            get { return memory4Exists; }
            private set
            {
                if (memory4Exists != value)
                {
                    memory4Exists = value;
                    OnPropertyChanged("Memory4Exists");
                }
            }
        }

        /// <summary>
        /// Builds a new left/right pair on every call, so Memory1 to Memory4 reflect the
        /// instruments' memories at the time of the read. A side without an instrument gets null.
        /// </summary>
        private GenericPair<IMemory> GetMemories(int index)
        {
            var leftMemory = _LeftFI.Instrument == null ? null : _LeftFI.Instrument.GetMemory(index);
            var rightMemory = _RightFI.Instrument == null ? null : _RightFI.Instrument.GetMemory(index);

            return new GenericPair<IMemory>(leftMemory, rightMemory);
        }

        /// <summary>
        /// Index 0. The property is read-only and never raises a change notification, because each
        /// read builds a new pair.
        /// </summary>
        public GenericPair<IMemory> Memory1
        {
            get { return GetMemories(0); }
        }

        /// <summary>
        /// Index 1, built the same way as Memory1.
        /// </summary>
        public GenericPair<IMemory> Memory2
        {
            get { return GetMemories(1); }
        }

        /// <summary>
        /// Index 2, built the same way as Memory1.
        /// </summary>
        public GenericPair<IMemory> Memory3
        {
            get { return GetMemories(2); }
        }

        /// <summary>
        /// Index 3, built the same way as Memory1.
        /// </summary>
        public GenericPair<IMemory> Memory4
        {
            get { return GetMemories(3); }
        }

        /// <summary>
        /// The indicator flags from here down are written only by RefreshAdjustmentControlIcons.
        /// Their private setters raise a change only when the value flips.
        /// </summary>
        private bool isE2EMemoryControlledByLeftPushButton;
        public bool IsE2EMemoryControlledByLeftPushButton
        {
            get { return isE2EMemoryControlledByLeftPushButton; }
            private set
            {
                if (isE2EMemoryControlledByLeftPushButton != value)
                {
                    isE2EMemoryControlledByLeftPushButton = value;
                    OnPropertyChanged("IsE2EMemoryControlledByLeftPushButton");
                }
            }
        }

        private bool isE2EMemoryControlledByRightPushButton;
        public bool IsE2EMemoryControlledByRightPushButton
        {
            get { return isE2EMemoryControlledByRightPushButton; }
            private set
            {
                if (isE2EMemoryControlledByRightPushButton != value)
                {
                    isE2EMemoryControlledByRightPushButton = value;
                    OnPropertyChanged("IsE2EMemoryControlledByRightPushButton");
                }
            }
        }

        /// <summary>
        /// True when that side's PushButtonMode is at position 1. It is false whenever the memory
        /// flag for the same side is true.
        /// </summary>
        private bool isE2EVolumeControlledByLeftPushButton;
        public bool IsE2EVolumeControlledByLeftPushButton
        {
            get { return isE2EVolumeControlledByLeftPushButton; }
            private set
            {
                if (isE2EVolumeControlledByLeftPushButton != value)
                {
                    isE2EVolumeControlledByLeftPushButton = value;
                    OnPropertyChanged("IsE2EVolumeControlledByLeftPushButton");
                }
            }
        }

        private bool isE2EVolumeControlledByRightPushButton;
        public bool IsE2EVolumeControlledByRightPushButton
        {
            get { return isE2EVolumeControlledByRightPushButton; }
            private set
            {
                if (isE2EVolumeControlledByRightPushButton != value)
                {
                    isE2EVolumeControlledByRightPushButton = value;
                    OnPropertyChanged("IsE2EVolumeControlledByRightPushButton");
                }
            }
        }

        /// <summary>
        /// Mute flags come from PushAndHoldSwitchPowerOnOffEnabled being above zero on that side.
        /// </summary>
        private bool isE2EMuteControlledByLeft;
        public bool IsE2EMuteControlledByLeft
        {
            get { return isE2EMuteControlledByLeft; }
            private set
            {
                if (isE2EMuteControlledByLeft != value)
                {
                    isE2EMuteControlledByLeft = value;
                    OnPropertyChanged("IsE2EMuteControlledByLeft");
                }
            }
        }

        private bool isE2EMuteControlledByRight;
        public bool IsE2EMuteControlledByRight
        {
            get { return isE2EMuteControlledByRight; }
            private set
            {
                if (isE2EMuteControlledByRight != value)
                {
                    isE2EMuteControlledByRight = value;
                    OnPropertyChanged("IsE2EMuteControlledByRight");
                }
            }
        }

        /// <summary>
        /// Self-check flags come from SelfDiagEnable being above zero on that side.
        /// </summary>
        private bool isE2ESelfCheckControlledByLeft;
        public bool IsE2ESelfCheckControlledByLeft
        {
            get { return isE2ESelfCheckControlledByLeft; }
            private set
            {
                if (isE2ESelfCheckControlledByLeft != value)
                {
                    isE2ESelfCheckControlledByLeft = value;
                    OnPropertyChanged("IsE2ESelfCheckControlledByLeft");
                }
            }
        }

        private bool isE2ESelfCheckControlledByRight;
        public bool IsE2ESelfCheckControlledByRight
        {
            get { return isE2ESelfCheckControlledByRight; }
            private set
            {
                if (isE2ESelfCheckControlledByRight != value)
                {
                    isE2ESelfCheckControlledByRight = value;
                    OnPropertyChanged("IsE2ESelfCheckControlledByRight");
                }
            }
        }

        /// <summary>
        /// Dynamic directionality flags for memory indices 0 to 3. Each one already excludes
        /// memories that are NOT_APPLICABLE on either side and memories in LT_SPEECH_IN_NOISE.
        /// </summary>
        private bool isDynamicDirectionalityEnabledForMemory1OnLeft;
        public bool IsDynamicDirectionalityEnabledForMemory1OnLeft
        {
            get { return isDynamicDirectionalityEnabledForMemory1OnLeft; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory1OnLeft != value)
                {
                    isDynamicDirectionalityEnabledForMemory1OnLeft = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory1OnLeft");
                }
            }
        }

        private bool isDynamicDirectionalityEnabledForMemory1OnRight;
        public bool IsDynamicDirectionalityEnabledForMemory1OnRight
        {
            get { return isDynamicDirectionalityEnabledForMemory1OnRight; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory1OnRight != value)
                {
                    isDynamicDirectionalityEnabledForMemory1OnRight = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory1OnRight");
                }
            }
        }

        private bool isDynamicDirectionalityEnabledForMemory2OnLeft;
        public bool IsDynamicDirectionalityEnabledForMemory2OnLeft
        {
            get { return isDynamicDirectionalityEnabledForMemory2OnLeft; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory2OnLeft != value)
                {
                    isDynamicDirectionalityEnabledForMemory2OnLeft = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory2OnLeft");
                }
            }
        }

        private bool isDynamicDirectionalityEnabledForMemory2OnRight;
        public bool IsDynamicDirectionalityEnabledForMemory2OnRight
        {
            get { return isDynamicDirectionalityEnabledForMemory2OnRight; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory2OnRight != value)
                {
                    isDynamicDirectionalityEnabledForMemory2OnRight = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory2OnRight");
                }
            }
        }

        private bool isDynamicDirectionalityEnabledForMemory3OnLeft;
        public bool IsDynamicDirectionalityEnabledForMemory3OnLeft
        {
            get { return isDynamicDirectionalityEnabledForMemory3OnLeft; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory3OnLeft != value)
                {
                    isDynamicDirectionalityEnabledForMemory3OnLeft = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory3OnLeft");
                }
            }
        }

        private bool isDynamicDirectionalityEnabledForMemory3OnRight;
        public bool IsDynamicDirectionalityEnabledForMemory3OnRight
        {
            get { return isDynamicDirectionalityEnabledForMemory3OnRight; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory3OnRight != value)
                {
                    isDynamicDirectionalityEnabledForMemory3OnRight = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory3OnRight");
                }
            }
        }

        private bool isDynamicDirectionalityEnabledForMemory4OnLeft;
        public bool IsDynamicDirectionalityEnabledForMemory4OnLeft
        {
            get { return isDynamicDirectionalityEnabledForMemory4OnLeft; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory4OnLeft != value)
                {
                    isDynamicDirectionalityEnabledForMemory4OnLeft = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory4OnLeft");
                }
            }
        }

        private bool isDynamicDirectionalityEnabledForMemory4OnRight;
        public bool IsDynamicDirectionalityEnabledForMemory4OnRight
        {
            get { return isDynamicDirectionalityEnabledForMemory4OnRight; }
            private set
            {
                if (isDynamicDirectionalityEnabledForMemory4OnRight != value)
                {
                    isDynamicDirectionalityEnabledForMemory4OnRight = value;
                    OnPropertyChanged("IsDynamicDirectionalityEnabledForMemory4OnRight");
                }
            }
        }

        /// <summary>
        /// Wind noise flags for memory indices 0 to 3, computed by the same per-side and cross-side
        /// checks as the directionality flags.
        /// </summary>
        private bool isWindNoiseManagementEnabledForMemory1OnLeft;
        public bool IsWindNoiseManagementEnabledForMemory1OnLeft
        {
            get { return isWindNoiseManagementEnabledForMemory1OnLeft; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory1OnLeft != value)
                {
                    isWindNoiseManagementEnabledForMemory1OnLeft = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory1OnLeft");
                }
            }
        }

        private bool isWindNoiseManagementEnabledForMemory1OnRight;
        public bool IsWindNoiseManagementEnabledForMemory1OnRight
        {
            get { return isWindNoiseManagementEnabledForMemory1OnRight; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory1OnRight != value)
                {
                    isWindNoiseManagementEnabledForMemory1OnRight = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory1OnRight");
                }
            }
        }

        private bool isWindNoiseManagementEnabledForMemory2OnLeft;
        public bool IsWindNoiseManagementEnabledForMemory2OnLeft
        {
            get { return isWindNoiseManagementEnabledForMemory2OnLeft; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory2OnLeft != value)
                {
                    isWindNoiseManagementEnabledForMemory2OnLeft = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory2OnLeft");
                }
            }
        }

        private bool isWindNoiseManagementEnabledForMemory2OnRight;
        public bool IsWindNoiseManagementEnabledForMemory2OnRight
        {
            get { return isWindNoiseManagementEnabledForMemory2OnRight; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory2OnRight != value)
                {
                    isWindNoiseManagementEnabledForMemory2OnRight = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory2OnRight");
                }
            }
        }

        private bool isWindNoiseManagementEnabledForMemory3OnLeft;
        public bool IsWindNoiseManagementEnabledForMemory3OnLeft
        {
            get { return isWindNoiseManagementEnabledForMemory3OnLeft; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory3OnLeft != value)
                {
                    isWindNoiseManagementEnabledForMemory3OnLeft = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory3OnLeft");
                }
            }
        }

        private bool isWindNoiseManagementEnabledForMemory3OnRight;
        public bool IsWindNoiseManagementEnabledForMemory3OnRight
        {
            get { return isWindNoiseManagementEnabledForMemory3OnRight; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory3OnRight != value)
                {
                    isWindNoiseManagementEnabledForMemory3OnRight = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory3OnRight");
                }
            }
        }

        private bool isWindNoiseManagementEnabledForMemory4OnLeft;
        public bool IsWindNoiseManagementEnabledForMemory4OnLeft
        {
            get { return isWindNoiseManagementEnabledForMemory4OnLeft; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory4OnLeft != value)
                {
                    isWindNoiseManagementEnabledForMemory4OnLeft = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory4OnLeft");
                }
            }
        }

        private bool isWindNoiseManagementEnabledForMemory4OnRight;
        public bool IsWindNoiseManagementEnabledForMemory4OnRight
        {
            get { return isWindNoiseManagementEnabledForMemory4OnRight; }
            private set
            {
                if (isWindNoiseManagementEnabledForMemory4OnRight != value)
                {
                    isWindNoiseManagementEnabledForMemory4OnRight = value;
                    OnPropertyChanged("IsWindNoiseManagementEnabledForMemory4OnRight");
                }
            }
        }
        
        /// <summary>
        /// Machine noise flags for memory indices 0 to 3, following the same rules as the wind
        /// noise flags.
        /// </summary>
        private bool isMachineNoiseManagementEnabledForMemory1OnLeft;
        public bool IsMachineNoiseManagementEnabledForMemory1OnLeft
        {
            get { return isMachineNoiseManagementEnabledForMemory1OnLeft; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory1OnLeft != value)
                {
                    isMachineNoiseManagementEnabledForMemory1OnLeft = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory1OnLeft");
                }
            }
        }

        private bool isMachineNoiseManagementEnabledForMemory1OnRight;
        public bool IsMachineNoiseManagementEnabledForMemory1OnRight
        {
            get { return isMachineNoiseManagementEnabledForMemory1OnRight; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory1OnRight != value)
                {
                    isMachineNoiseManagementEnabledForMemory1OnRight = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory1OnRight");
                }
            }
        }

        private bool isMachineNoiseManagementEnabledForMemory2OnLeft;
        public bool IsMachineNoiseManagementEnabledForMemory2OnLeft
        {
            get { return isMachineNoiseManagementEnabledForMemory2OnLeft; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory2OnLeft != value)
                {
                    isMachineNoiseManagementEnabledForMemory2OnLeft = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory2OnLeft");
                }
            }
        }

        private bool isMachineNoiseManagementEnabledForMemory2OnRight;
        public bool IsMachineNoiseManagementEnabledForMemory2OnRight
        {
            get { return isMachineNoiseManagementEnabledForMemory2OnRight; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory2OnRight != value)
                {
                    isMachineNoiseManagementEnabledForMemory2OnRight = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory2OnRight");
                }
            }
        }

        private bool isMachineNoiseManagementEnabledForMemory3OnLeft;
        public bool IsMachineNoiseManagementEnabledForMemory3OnLeft
        {
            get { return isMachineNoiseManagementEnabledForMemory3OnLeft; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory3OnLeft != value)
                {
                    isMachineNoiseManagementEnabledForMemory3OnLeft = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory3OnLeft");
                }
            }
        }

        private bool isMachineNoiseManagementEnabledForMemory3OnRight;
        public bool IsMachineNoiseManagementEnabledForMemory3OnRight
        {
            get { return isMachineNoiseManagementEnabledForMemory3OnRight; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory3OnRight != value)
                {
                    isMachineNoiseManagementEnabledForMemory3OnRight = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory3OnRight");
                }
            }
        }

        private bool isMachineNoiseManagementEnabledForMemory4OnLeft;
        public bool IsMachineNoiseManagementEnabledForMemory4OnLeft
        {
            get { return isMachineNoiseManagementEnabledForMemory4OnLeft; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory4OnLeft != value)
                {
                    isMachineNoiseManagementEnabledForMemory4OnLeft = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory4OnLeft");
                }
            }
        }

        private bool isMachineNoiseManagementEnabledForMemory4OnRight;
        public bool IsMachineNoiseManagementEnabledForMemory4OnRight
        {
            get { return isMachineNoiseManagementEnabledForMemory4OnRight; }
            private set
            {
                if (isMachineNoiseManagementEnabledForMemory4OnRight != value)
                {
                    isMachineNoiseManagementEnabledForMemory4OnRight = value;
                    OnPropertyChanged("IsMachineNoiseManagementEnabledForMemory4OnRight");
                }
            }
        }

        /// <summary>
        /// Not-applicable flags come in left/right pairs per memory, but both flags of a pair
        /// always receive one shared value computed across both sides.
        /// </summary>
        private bool isLeftMemory1NotApplicable;
        public bool IsLeftMemory1NotApplicable
        {
            get { return isLeftMemory1NotApplicable; }
            private set
            {
                if (isLeftMemory1NotApplicable != value)
                {
                    isLeftMemory1NotApplicable = value;
                    OnPropertyChanged("IsLeftMemory1NotApplicable");
                }
            }
        }

        private bool isRightMemory1NotApplicable;
        public bool IsRightMemory1NotApplicable
        {
            get { return isRightMemory1NotApplicable; }
            private set
            {
                if (isRightMemory1NotApplicable != value)
                {
                    isRightMemory1NotApplicable = value;
                    OnPropertyChanged("IsRightMemory1NotApplicable");
                }
            }
        }

        private bool isLeftMemory2NotApplicable;
        public bool IsLeftMemory2NotApplicable
        {
            get { return isLeftMemory2NotApplicable; }
            private set
            {
                if (isLeftMemory2NotApplicable != value)
                {
                    isLeftMemory2NotApplicable = value;
                    OnPropertyChanged("IsLeftMemory2NotApplicable");
                }
            }
        }

        private bool isRightMemory2NotApplicable;
        public bool IsRightMemory2NotApplicable
        {
            get { return isRightMemory2NotApplicable; }
            private set
            {
                if (isRightMemory2NotApplicable != value)
                {
                    isRightMemory2NotApplicable = value;
                    OnPropertyChanged("IsRightMemory2NotApplicable");
                }
            }
        }

        private bool isLeftMemory3NotApplicable;
        public bool IsLeftMemory3NotApplicable
        {
            get { return isLeftMemory3NotApplicable; }
            private set
            {
                if (isLeftMemory3NotApplicable != value)
                {
                    isLeftMemory3NotApplicable = value;
                    OnPropertyChanged("IsLeftMemory3NotApplicable");
                }
            }
        }

        private bool isRightMemory3NotApplicable;
        public bool IsRightMemory3NotApplicable
        {
            get { return isRightMemory3NotApplicable; }
            private set
            {
                if (isRightMemory3NotApplicable != value)
                {
                    isRightMemory3NotApplicable = value;
                    OnPropertyChanged("IsRightMemory3NotApplicable");
                }
            }
        }

        private bool isLeftMemory4NotApplicable;
        public bool IsLeftMemory4NotApplicable
        {
            get { return isLeftMemory4NotApplicable; }
            private set
            {
                if (isLeftMemory4NotApplicable != value)
                {
                    isLeftMemory4NotApplicable = value;
                    OnPropertyChanged("IsLeftMemory4NotApplicable");
                }
            }
        }

        private bool isRightMemory4NotApplicable;
        public bool IsRightMemory4NotApplicable
        {
            get { return isRightMemory4NotApplicable; }
            private set
            {
                if (isRightMemory4NotApplicable != value)
                {
                    isRightMemory4NotApplicable = value;
                    OnPropertyChanged("IsRightMemory4NotApplicable");
                }
            }
        }

        /// <summary>
        /// Set in the constructor from whether _LeftFI and its Instrument are present, and not
        /// updated afterwards. GetMemory1Exists to GetMemory4Exists read it to decide whether the
        /// left side is checked.
        /// </summary>
        private bool leftAidExists;
        public bool LeftAidExists
        {
            get { return leftAidExists; }
            private set
            {
                if (leftAidExists != value)
                {
                    leftAidExists = value;
                    OnPropertyChanged("LeftAidExists");
                }
            }
        }

        /// <summary>
        /// The right-side counterpart of LeftAidExists, also set only in the constructor.
        /// </summary>
        private bool rightAidExists;
        public bool RightAidExists
        {
            get { return rightAidExists; }
            private set
            {
                if (rightAidExists != value)
                {
                    rightAidExists = value;
                    OnPropertyChanged("RightAidExists");
                }
            }
        }
    }
}
