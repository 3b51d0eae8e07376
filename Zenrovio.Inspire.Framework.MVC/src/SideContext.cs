/*
 * Binds one ear's fitting state to its connected instrument and relays that instrument's events to
 * the shared FittingModel. InitializeContext runs from the constructor and again on every rebind.
 * It takes the model's next fitting condition, binds the FittingDataManager to that side's
 * instrument at memory 0, and subscribes to audiogram, MDA, adjustment and memory events.
 * UninitializeSideContext detaches those events again. Current memory and instrument lookups go
 * through FittingDataManager by Side, which is Undefined here, so derived classes supply the ear.
 * A dirty flag collects MDA, adjustment and accepted audiogram changes until it is handed to an
 * office system item.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.OfficeSystem;

#endregion

namespace Zenrovio.Inspire.Framework.MVC
{
    public abstract class SideContext : ISideFittingContext, IFittingContext
    {
        /// <summary>
        /// Set true at the end of UninitializeSideContext and false in InitializeSideContext; while
        /// true, ProcessAudiogramEvent ignores audiogram events.
        /// </summary>
        private bool _CleanedUp;
        protected IAudiologyInstrument _AI;
        Channels _Channels;
        protected FittingModel _State;
        BinauralFittingCondition _MyFittingCondition;
        protected bool _Initializing;
        private bool _WasSideOriginallyLive;
        /// <summary>
        /// Backing stores for the three public events below; the handlers further down relay
        /// per-memory instrument events into them.
        /// </summary>
        private WeakMulticastDelegate<EventHandler> _CurrentMemoryEnabledChanged;
        private WeakMulticastDelegate<EventHandler> _AnyMemoryEnabledChanged;
        private WeakMulticastDelegate<MemoryEnvironmentChangeEventHandler> _AnyMemoryEnvironmentChanged;
        /// <summary>
        /// Set by MDA changes, adjustment sequences that really changed something, the initial
        /// dirty state and applied audiogram changes; cleared by MarkClean and
        /// SynchronizeFittingOfficeSystemItem.
        /// </summary>
        protected bool _IsDirty;

        /// <summary>
        ///     Always call this when a new the SideContext is created. New - referring to when the SideContext is added to a
        ///     PatientFittingContext.
        /// </summary>
        protected virtual void InitializeSideContext()
        {
            _CleanedUp = false;
            // These subscriptions are removed near the top of InitializeContext before this method
            // runs again, so a rebind leaves exactly one handler per event.
            AudiogramManager.Instance.AudiogramAdded += AudiogramManager_AudiogramAdded;
            AudiogramManager.Instance.AudiogramRemoved += AudiogramManager_AudiogramRemoved;
            AudiogramManager.Instance.AudiogramUpdated += AudiogramManager_AudiogramUpdated;
            AudiogramManager.Instance.UseEstimatedData += AudiogramManager_UseEstimatedData;
        }

        /// <summary>
        ///     Always call this when a SideContext is thrown away. The SideContext will be thrown away when the instrument is
        ///     disconnected from the SideContext, The instrument does not keep a reference to any SideContext after it is
        ///     disconnected. The NetLink handles rebinding a new SideContext to a connect instrument.
        /// </summary>
        public virtual void UninitializeSideContext()
        {
            // Reverses the subscriptions made in InitializeContext, plus the audiogram
            // subscriptions from InitializeSideContext.
            FittingDataManager.EnvironmentManager.ExternalMemoryEnvironmentChanged -= EnvironmentManager_ExternalMemoryEnvironmentChanged;

            // try to prevent exceptions that happen when uninitializing an out of date context.
            // for right now this is called on connect, sometimes this happens immediately after an instrument disconnect.
            UnbindFromInstrumentEvents();

            AudiogramManager.Instance.AudiogramAdded -= AudiogramManager_AudiogramAdded;
            AudiogramManager.Instance.AudiogramRemoved -= AudiogramManager_AudiogramRemoved;
            AudiogramManager.Instance.AudiogramUpdated -= AudiogramManager_AudiogramUpdated;
            AudiogramManager.Instance.UseEstimatedData -= AudiogramManager_UseEstimatedData;

            // A context whose InitializeContext returned early has no condition to clean up.
            MyFittingCondition?.Cleanup();

			// _AI is still the last bound instrument here, so the per-memory handlers attached at
			// the end of InitializeContext can be removed.
			if (_AI != null)
			{
				foreach (var memory in _AI.Memories)
				{
					memory.EnabledChanged -= AnyMemoryProxy_EnabledChanged;
					memory.MemoryEnvironmentChanged -= memory_MemoryEnvironmentChanged;
				}
			}
            
            _CleanedUp = true;
        }

        public virtual string GetInstrumentName()
        {
            // Returns an empty string when no instrument has been bound yet.
            if (this.Instrument != null)
                return Inspire.Framework.FittingLogicCore.CommonFittingDataFunctions.GetInstrumentName(this.Instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID, this.Instrument.FirmwareConfig, this.Instrument.Definition.AudiologyInstrumentConfig.Style);
            return String.Empty;
        }

        public virtual string GetInstrumentToolTipHTML()
        {
            return Inspire.Framework.FittingLogicCore.CommonFittingDataFunctions.GetInstrumentToolTipHTML(this.Side, FittingDataManager.GetInstrument(this.Side));
        }

        public IAudiologyInstrument Instrument
        {
            get { return _AI; }
        }

        public virtual Side Side
        {
            get { return Side.Undefined; }
        }

        /// <summary>
        /// Starts as Individual; CurrentMemoryMode raises the model's mode-change event only when
        /// the value actually changes.
        /// </summary>
        MemoryMode _MemoryMode = MemoryMode.Individual;

        public SideContext(FittingModel state)
        {
            _State = state;
            // InitializeContext is virtual, so a derived override, and the derived Side, run
            // before the derived constructor body does.
            InitializeContext();
        }

        /// <summary>
        ///     A Context may no longer be correct. Certian layouts allow for the removal of a Context, even if it is binded to an
        ///     attached instrument. (Example the Remote Layout may have the right Context removed)
        /// </summary>
        public Boolean IsValidContext { get; private set; }

        public bool CurrentMemoryAssigned
        {
            get { return CurrentMemory != null; }
        }

        /// <summary>
        ///     FittingInstrument for the side that represents this SideContext.
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            // Looked up afresh on each access by Side, so it follows whatever instrument
            // FittingDataManager currently holds for this ear.
            get { return FittingDataManager.GetInstrument(Side); }
        }

        public FittingFormula CurrentFittingFormula
        {
            get { return FittingInstrument.ModelAndTargetParameters.FittingFormula; }
            set { FittingInstrument.ModelAndTargetParameters.FittingFormula = value; }
        }

        public double GetCompressionRatio(int ChannelIndex)
        {
            // Any exception, for example _Channels not yet set or a channel index out of range, is
            // logged and gives 0.
            try
            {
                return _Channels[ChannelIndex].CompressionRatio;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);

                return 0;
            }
        }

        public double GetReserveGain()
        {
            // When the current memory has a VirtualVolumeControl adjustment, the memory's own
            // reserve gain is used; otherwise the instrument-wide value is used.
            if (Instrument.GetMemory(CurrentMemoryIndex).Adjustments["VirtualVolumeControl"] != null)
                return Instrument.GetMemory(CurrentMemoryIndex).VirtualVolumeControlReserveGain;
            return Instrument.InstrumentReserveGain;
        }

        public string GetCurrentSettings()
        {
            try {
                // Any failure reading the current memory's settings is logged and yields an empty
                // string.
                return CurrentMemory.CurrentSettings;
            } catch (Exception) {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                return String.Empty;
            }
        }

        void InitializeMemory(int MemoryIndex, bool fireEvents)
        {
            // _Channels is refreshed from the requested memory on every call, even when the early
            // return below skips the rest.
            _Channels = Instrument.GetMemory(MemoryIndex).Channels;

            // Re-selecting the current memory without events is a no-op; with fireEvents it still
            // runs through so the memory-changed event fires.
            if (CurrentMemory != null && CurrentMemory.MemoryIndex == MemoryIndex && !fireEvents) return;

            // event that is carried to MemoryEnabledChanged
            IMemory oldMemory = CurrentMemory;

            // The handler must come off before SetCurrentMemoryIndex, because CurrentMemory reads
            // FittingInstrument and points at the new memory afterwards.
            if (CurrentMemory != null)
                CurrentMemory.EnabledChanged -= _Memory_EnabledChanged;

            _State.FittingDataManager.SetCurrentMemoryIndex(Side, MemoryIndex);
            CurrentMemory.EnabledChanged += _Memory_EnabledChanged;

            // No Enabled change happened on either memory, so this raises the current-memory event
            // by hand. For example, moving from enabled memory 0 to disabled memory 2 notifies
            // subscribers once.
            if ((oldMemory != null) && (oldMemory.Enabled != CurrentMemory.Enabled))
                _Memory_EnabledChanged(CurrentMemory, EventArgs.Empty);

            if (fireEvents)
            {
                _State.FireMemoryChanged(CurrentMemory.MemoryIndex, Side);
            }
        }

        public void BindToConnectedInstrument(Side side)
        {
            // Rebinding reruns the full InitializeContext cycle, which first detaches everything
            // from the previously bound instrument.
            InitializeContext();
        }

        public FittingInstrumentSource ContextInitializeCondition
        {
            // Delegates to the fitting condition for this Side; OneSidePartiallyReadMediator
            // compares it with PartiallyReadInstrument.
            get { return MyFittingCondition.GetContextInitializeCondition(Side); }
        }

        public FittingDataManager FittingDataManager
        {
            get { return _State.FittingDataManager; }
        }

        internal BinauralFittingCondition MyFittingCondition
        {
            get { return _MyFittingCondition; }
        }

        internal void SetMyFittingCondition(BinauralFittingCondition fittingCondition)
        {
            _MyFittingCondition = fittingCondition;
        }
        public virtual bool InitializeContext()
        {
            // This call will fail if it is called through a late bind to the Context after it already unbinded from it's side,
            // It is fine, it was called from the previous cycle of binding a side.
            UnbindFromInstrumentEvents();

            if (_AI != null)
            {
                foreach (var memory in _AI.Memories)
                {
                    memory.EnabledChanged -= AnyMemoryProxy_EnabledChanged;
                    memory.MemoryEnvironmentChanged -= memory_MemoryEnvironmentChanged;
                }
            }
            FittingDataManager.EnvironmentManager.ExternalMemoryEnvironmentChanged -= EnvironmentManager_ExternalMemoryEnvironmentChanged;
            AudiogramManager.Instance.AudiogramAdded -= AudiogramManager_AudiogramAdded;
            AudiogramManager.Instance.AudiogramRemoved -= AudiogramManager_AudiogramRemoved;
            AudiogramManager.Instance.AudiogramUpdated -= AudiogramManager_AudiogramUpdated;
            AudiogramManager.Instance.UseEstimatedData -= AudiogramManager_UseEstimatedData;

            _Initializing = true;

            // Each bind consumes the model's pending fitting condition; with none, or with this
            // side unsupported, the method returns false before touching the instrument.
            SetMyFittingCondition(_State.NextFittingCondition);

            if (MyFittingCondition == null)
            {
                return false;
            }

            if (!MyFittingCondition.IsSideSupportedForFitting(Side))
            {
                return false;
            }

            _AI = MyFittingCondition.GetAudiologyInstrument(Side);

            _Channels = null;
            // Only reached once a condition exists and supports this side, so IsValidContext true
            // means an instrument is bound.
            IsValidContext = true;

            InitializeSideContext();

            // FittingMDA must implement IFittingMdaV1, or the cast throws InvalidCastException.
            IFittingMdaV1 mda = (IFittingMdaV1)_AI.FittingMDA;
            _State.PediatricGroup = mda.PediatricGroup;

            // FittingDataManager is bound at memory 0, matching the InitializeMemory(0, false)
            // call that follows.
            FittingDataManager.BindToInstrument(MyFittingCondition.GetAudiologyInstrument(Side), MyFittingCondition.GetContextInitializeCondition(Side), MyFittingCondition.GetDataLog(Side), Side, MyFittingCondition.AudiogramComposer, 0);

            // InitializeMemory may return early when memory 0 is already current, leaving the
            // handler unattached. The remove-then-add below guarantees exactly one subscription.
            InitializeMemory(0, false);
            CurrentMemory.EnabledChanged -= _Memory_EnabledChanged;
            CurrentMemory.EnabledChanged += _Memory_EnabledChanged;

            _WasSideOriginallyLive = MyFittingCondition.WasSideOriginallyLive(Side);

            // Tell the compensator to finish initializing
            MyFittingCondition.DoPostInitialization(CurrentFittingFormula);

            // Mark as dirty on any change to the MDA
            mda.Changed += mda_Changed;

            // Setup Edit filter to allow non existent data to be entered correctly
            _AI.AdjustmentPositionChangeSequenceFinished += _AI_AdjustmentPositionChangeSequenceFinished;

            // If any external process triggers an environment change, mark dirty for document saving purposes
            // this is for the NFZ screen, not all SideContext's are not initialized when this is executed.
            FittingDataManager.EnvironmentManager.ExternalMemoryEnvironmentChanged += EnvironmentManager_ExternalMemoryEnvironmentChanged;

            // Dirty state can be inherited from the fitting condition before any user change.
            if (MyFittingCondition.GetInitialDirtyState(Side))
                MarkDirty();

            // Cleared before the per-memory handlers attach; the early returns above skip this
            // line.
            _Initializing = false;

			if (_AI != null)
			{
				foreach (var memory in _AI.Memories)
				{
					memory.EnabledChanged += AnyMemoryProxy_EnabledChanged;
					// The three-argument memory_MemoryEnvironmentChanged overload is chosen here,
					// so every memory's environment change reaches AnyMemoryEnvironmentChanged.
					memory.MemoryEnvironmentChanged += memory_MemoryEnvironmentChanged;
				}

				_State.RefreshExitTestMode(Side, _AI);
			}

			return true;
        }

        /// <summary>
        /// Removes the MDA, adjustment and current-memory handlers attached by InitializeContext
        /// and InitializeMemory; it does nothing while no instrument is bound.
        /// </summary>
        void UnbindFromInstrumentEvents()
        {
            if (_AI != null)
            {
                ((IFittingMdaV1)_AI.FittingMDA).Changed -= mda_Changed;
                _AI.AdjustmentPositionChangeSequenceFinished -= _AI_AdjustmentPositionChangeSequenceFinished;
            }

            if (CurrentMemory != null)
                CurrentMemory.EnabledChanged -= _Memory_EnabledChanged;
        }

        /// <summary>
        /// Relays any memory's environment change; the two-argument overload further down handles
        /// only the current memory.
        /// </summary>
        private void memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            if (_AnyMemoryEnvironmentChanged != null)
                _AnyMemoryEnvironmentChanged.Invoke(memory, newEnvironment, oldEnvironment);
        }

        private void AnyMemoryProxy_EnabledChanged(object sender, EventArgs e)
        {
            if (_AnyMemoryEnabledChanged != null)
                _AnyMemoryEnabledChanged.Invoke(sender, e);
        }

        public bool WasSideOriginallyLive
        {
            get { return _WasSideOriginallyLive; }
        }

        public void SetCurrentMemory(int memoryIndex)
        {
            // Fires the model's memory-changed event; SetCurrentMemoryWithoutEvents is the silent
            // variant.
            InitializeMemory(memoryIndex, true);
        }

        /// <summary>
        /// Sets the current memory without firing any events. This method is the equivilent of the old
        /// FittingModel.ChangeCurrentMemoryWithoutEvents.  In the method old, the current memory is
        /// always set for both sides.  In this method, the memory is only set for the side the
        /// instance wraps.
        /// </summary>
        /// <param name="memoryIndex">The memory index to switch to</param>
        public void SetCurrentMemoryWithoutEvents(int memoryIndex)
        {
            InitializeMemory(memoryIndex, false);
        }

        [WeakEvent("_CurrentMemoryEnabledChanged")]
        public event EventHandler CurrentMemoryEnabledChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _CurrentMemoryEnabledChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _CurrentMemoryEnabledChanged, value); }
        }

        [WeakEvent("_AnyMemoryEnabledChanged")]
        public event EventHandler AnyMemoryEnabledChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _AnyMemoryEnabledChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _AnyMemoryEnabledChanged, value); }
        }

        [WeakEvent("_AnyMemoryEnvironmentChanged")]
        public event MemoryEnvironmentChangeEventHandler AnyMemoryEnvironmentChanged
        {
            add { WeakMulticastDelegate<MemoryEnvironmentChangeEventHandler>.Add(ref _AnyMemoryEnvironmentChanged, value); }
            remove { WeakMulticastDelegate<MemoryEnvironmentChangeEventHandler>.Remove(ref _AnyMemoryEnvironmentChanged, value); }
        }

        public bool IsCurrentMemoryEnabled
        {
            get { return CurrentMemory.Enabled; }
        }

        public Boolean IsMemoryAtIndexEnabled(int memoryIndex)
        {
            // An index with no memory throws instead of returning false; the binaural mediator's
            // downward search calls this for each index it visits.
            if (_AI.GetMemory(memoryIndex) == null)
                throw new Exception("Invalid Memory Index");

            return Instrument.GetMemory(memoryIndex).Enabled;
        }

        public MemoryMode CurrentMemoryMode
        {
            get
            {
                return _MemoryMode;
            }
            set
            {
                if (_MemoryMode != value)
                {
                    _MemoryMode = value;
                    _State.FireMemoryModeChanged(_MemoryMode, Side);
                }
            }
        }

        /// <summary>
        /// Read from FittingInstrument rather than stored, so it reflects SetCurrentMemoryIndex
        /// immediately.
        /// </summary>
        public int CurrentMemoryIndex
        {
            get { return FittingInstrument.CurrentMemoryIndex; }
        }

        IMemory CurrentMemory
        {
            get { return FittingInstrument.CurrentMemory; }
        }

        public int MemoryCount
        {
            get { return Instrument.Memories.Count; }
        }

        /// <summary>
        ///     Determines whether the instrument has a memory at the given index.
        /// </summary>
        public bool ContainsMemoryIndex(int idx)
        {
            // Checks only that a memory exists at the index; ContainsVisibleMemoryIndex below asks
            // the Memories collection about visibility instead.
            return (Instrument.GetMemory(idx) != null);
        }

        public bool ContainsVisibleMemoryIndex(int idx)
        {
            return Instrument.Memories.ContainsVisibleMemoryIndex(idx);
        }

        public IEnumerable<int> GetVisibleMemoryIndices()
        {
            // Lazily projects each memory in the Memories collection to its index, so the sequence
            // is re-read on every enumeration.
            return Instrument.Memories.Select(mem => mem.MemoryIndex);
        }

        public int ChannelCount
        {
            get
            {
                // Channel count comes from memory 0, and is 0 when no instrument is bound or it
                // has no memories.
                if (Instrument != null && Instrument.Memories.Count > 0)
                    return Instrument.GetMemory(0).Channels.Count;
                return 0;
            }
        }

        public int BandCount
        {
            get { return _AI.GetMemory(CurrentMemoryIndex).Bands.Count; }
        }

        public void DoBestFit(BestFitMode bestFitMode, bool skipExperienceLevelCheck = false, bool isBinaural = false)
        {
            // Runs only when the caller skips the experience-level check or the user prompt allows
            // it.
            if (skipExperienceLevelCheck || _State.CheckForExperienceLevelModificationWithUserPrompt(Side, bestFitMode))
            {
                // RETD-8728 once a custom memory is loaded it needs to be like a normal memory, best fit shouldn't keep it custom anymore
                if (bestFitMode == BestFitMode.BestFitAll || bestFitMode == BestFitMode.BestFitSingle ||
                    bestFitMode == BestFitMode.BestFitTinnitus || bestFitMode == BestFitMode.TargetFitAll ||
                    bestFitMode == BestFitMode.TargetFitSingle)
                {
                    // The custom memory is unloaded from this instrument and the opposite ear's
                    // instrument before fitting.
                    var otherSide = Side == Side.Left ? Side.Right : Side.Left;
                    var otherInst = FittingDataManager.GetInstrument(otherSide);
                    CloudFittingFunctions.UnloadCustomMemoryFromFittingInstruments(FittingInstrument, otherInst);
                }
                DoBestFit(bestFitMode, FittingInstrument.BestFitter, isBinaural);
            }
        }

        public static void DoBestFit(BestFitMode bestFitMode, BestFitter bestFitter, bool isBinaural = false)
        {
            // Modes without a case here throw ArgumentOutOfRangeException.
            switch (bestFitMode)
            {
                case BestFitMode.BestFitAll:
                    bestFitter.BestFitAll(isBinaural);
                    break;
                case BestFitMode.BestFitSingle:
                    bestFitter.BestFitSingle();
                    break;
                case BestFitMode.TargetFitTinnitus:
                    bestFitter.TargetMatchTinnitus();
                    break;
                case BestFitMode.TargetFitAll:
                    bestFitter.TargetMatchAll();
                    break;
                case BestFitMode.TargetFitSingle:
                    bestFitter.TargetMatchSingle();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("bestFitMode");
            }
        }

        // ReSharper disable once InconsistentNaming
        void _Memory_EnabledChanged(object sender, EventArgs e)
        {
            //Pass it on in case any EnabledChanged subscribers are around for the current memory
            if (_CurrentMemoryEnabledChanged != null)
            {
                // The relay and the FittingModel notification both happen only when this context's
                // CurrentMemoryEnabledChanged has subscribers.
                _CurrentMemoryEnabledChanged.Invoke(sender, EventArgs.Empty);

                // Fire FittingModel specific events
                _State.FireCurrentMemoryEnabledChanged(CurrentMemory, EventArgs.Empty);
            }
        }

        private void memory_MemoryEnvironmentChanged(object sender, EventArgs e)
        {
            // Environment changes on memories other than the current one are ignored here.
            if ((sender as IMemory).MemoryIndex == CurrentMemoryIndex)
            {
                _State.OnCurrentMemoryEnvironmentChanged();
            }
        }

        public void MarkClean()
        {
            _IsDirty = false;
        }

        public void MarkDirty()
        {
            _IsDirty = true;
        }

        /// <summary>
        ///     Mark context as dirty when the MDA changes
        /// </summary>
        private void mda_Changed(object sender, EventArgs e)
        {
            MarkDirty();
        }

        public void SynchronizeFittingOfficeSystemItem(IOfficeSystemItem item)
        {
            if (item != null)
            {
                // The dirty flag is handed to the item and then cleared; a null item leaves the
                // flag unchanged.
                if (_IsDirty)
                    item.SetDirty();

                MarkClean();
            }
        }

        private void AudiogramManager_AudiogramAdded(object sender, AudiogramEventArgs e)
        {
            ProcessAudiogramEvent(e);
        }

        private void AudiogramManager_AudiogramRemoved(object sender, AudiogramEventArgs e)
        {
            ProcessAudiogramEvent(e);
        }

        private void AudiogramManager_AudiogramUpdated(object sender, AudiogramEventArgs e)
        {
            ProcessAudiogramEvent(e);
        }

        private void AudiogramManager_UseEstimatedData(object sender, AudiogramEventArgs e)
        {
            ProcessAudiogramEvent(e);
        }

        /// <summary>
        /// Handles every AudiogramManager event the same way. It stops after cleanup or for in-situ
        /// audiograms. It compares the processed new audiogram with the current one and, if
        /// accepted, writes it to FittingDataManager and the MDA and marks the context dirty.
        /// </summary>
        private void ProcessAudiogramEvent(AudiogramEventArgs e)
        {
            // Block event if unit is disconnected
            if (_CleanedUp) return;

            // Block event if unit is unattached to a real instrument
            if (FittingDataManager.GetIsAudiogramInSitu(Side)) return;

            // Check against MDA Audiogram
            bool translationChanged = false;
            var mda = (IFittingMdaV1)Instrument.FittingMDA;
            // The incoming audiogram is copied before processing, so the event's own audiogram is
            // not altered.
            Audiogram originalAudiogram = e.NewAudiogram?.CopyAudiogram();
            AudiogramProcessor.DoAudiogramProcessing(originalAudiogram, Side, mda.FittingFormula);
            // If both the translated and untranslated sides match, nothing changed and the event
            // is dropped. If only the untranslated values differ, translationChanged is set, which
            // later skips the user prompt.
            if (CommonFittingDataFunctions.IsEntireTranslatedAudiogramSideEqual(FittingDataManager.Audiogram, originalAudiogram, Side, Side))
            {
                if (CommonFittingDataFunctions.IsEntireUntranslatedAudiogramSideEqual(FittingDataManager.Audiogram, originalAudiogram, Side, Side))
                    return;
                translationChanged = true;
            }

            // RETD-13440
            if (Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosMixedGain) return;

            // Block events if in IME or Swap Fit
            if (AppController.Instance.IsInSetToShipSettings || AppController.Instance.IsInSwapFit) return;

            // A change is applied when only the translation changed, when no alert dialog is
            // requested, or when an AcceptAudiogramChange handler returns true; with no handler
            // and a dialog requested, it is ignored.
            if (translationChanged || !e.ShowAlertDialog || (AcceptAudiogramChange?.Invoke(Side, e.ChangeType) ?? false))
            {
                // A null new audiogram becomes an empty Audiogram, so removals still write
                // through.
                var newAudiogram = e.NewAudiogram ?? new Audiogram();
                var isValidAudiogram = newAudiogram.Valid(Side, CurrentFittingFormula);

                var otherSideInstrument = Instrument.GetOtherSideInstrument();
                // Validity must also hold for the other ear's formula, unless that instrument is a
                // CrosMixedGain device.
                if (otherSideInstrument != null && otherSideInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.CrosMixedGain)
                {
                    isValidAudiogram &= newAudiogram.Valid(otherSideInstrument.Side, ((IFittingMdaV1) otherSideInstrument.FittingMDA).FittingFormula);
                }

                FittingDataManager.SetMainAudiogram(newAudiogram, Side, AudiogramMode.FromAudiogramGraph, false);

                mda.PutAudiogramIntoMDA(newAudiogram, Side);
                mda.AudiogramThresholdSource = AudiogramSource.Measured;
                MarkDirty();

                // For CrosExchangedGain, the other side's MDA copies this audiogram when it
                // implements IFittingMdaV6, and its main audiogram is updated too.
                if (Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosExchangedGain)
                {
                    var otherSide = Side == Side.Left ? Side.Right : Side.Left;
                    IFittingMdaV6 otherSideMda = FittingDataManager.GetInstrument(otherSide)?.Instrument?.FittingMDA as IFittingMdaV6;
                    if (otherSideMda != null)
                    {
                        otherSideMda.CopyAudiogramFrom((IFittingMdaV1)Instrument.FittingMDA);
                        FittingDataManager.SetMainAudiogram(otherSideMda.GetAudiogramCopy(), otherSide, AudiogramMode.FromAudiogramGraph, false);
                    }
                }

                // Raised after the audiogram has already been applied, so handlers see the new
                // data.
                if (!isValidAudiogram)
                {
                    InvalidAudiogramDetected?.Invoke();
                }
            }
        }

	    internal delegate bool AcceptAudiogramChangeHandler(Side side, ActionChangedType changeType);
	    /// <summary>
	    /// A subscriber returning true lets an audiogram change that needs confirmation be applied.
	    /// </summary>
	    internal event AcceptAudiogramChangeHandler AcceptAudiogramChange;

	    internal delegate void InvalidAudiogramDetectedHandler();
	    internal event InvalidAudiogramDetectedHandler InvalidAudiogramDetected;

        void _AI_AdjustmentPositionChangeSequenceFinished(object sender, AdjustmentPositionChangeSequenceFinishedEventArgs e)
        {
            // Adjustment sequences that left every position unchanged do not mark the context
            // dirty.
            if (e.AnyAdjustmentActuallyChanged)
                MarkDirty();
        }

        private void EnvironmentManager_ExternalMemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // Only memories of this context's instrument pass; they go to the two-argument
            // overload, which notifies the model only for the current memory.
            if ((memory != null) && (memory.ParentInstrument == _AI))
                memory_MemoryEnvironmentChanged(memory, null);
        }

        public bool ContextSupportsFeature(CircuitFeatures feature)
        {
            return Instrument.Definition.SupportsCircuitFeature(feature);
        }

        public IReadCompleteState ReadCompleteState
        {
            get { return FittingInstrument.ReadCompleteState; }
        }
    }
}
