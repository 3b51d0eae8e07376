using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Base of every audiology instrument. It holds the definition, the identity and fitting data
    /// areas, the memories and the external services of the instrument, and runs the nested
    /// transactions (adjustment change, memory environment change, stream-boost memory updates,
    /// excluded parameters) and the undo notifications that memories, indicators and adjustments
    /// open around their changes. What only a product family knows is left to the derived
    /// instrument.
    /// </summary>
    public abstract partial class AudiologyInstrumentBase : IAudiologyInstrument
    {
        #region Fields

        private readonly AudiologyInstrumentDefinition m_definition;
        private readonly ServiceBroker m_externalServices;
        private readonly InstrumentSuppressor m_synchronizeIndicatorsForMemoryChangedSuppressor = new InstrumentSuppressor();
        private IAudiologyIdentityMda m_identityMDA;
        private IFittingMda m_fittingMDA;
        private int m_adjustmentChangeTransactionDepth;
        private int m_memoryEnvironmentChangeDepth;
        private int m_suppressUpdatesToStreamBoostMemoryDepth;
        private int m_ignoreUpdatesToStreamBoostMemoryDepth;

        /// <summary>
        /// The memories of the instrument; the derived instrument builds them.
        /// </summary>
        protected Memories m_memories;

        /// <summary>
        /// The instrument whose parameters are copied while an exclude-parameters transaction is
        /// open, and the parameters that deserialization then leaves as they are.
        /// </summary>
        protected IAudiologyInstrument m_excludeParametersSourceInstrument;
        protected IList<ParamIdentifier> m_paramsExcludedFromDeserialization;

        /// <summary>
        /// The indicators of the instrument; made with the instrument so a derived constructor
        /// can set it up.
        /// </summary>
        protected IndicatorManager m_indicatorMgr = new IndicatorManager();

        /// <summary>
        /// True when the instrument's microphones work only in directional mode.
        /// </summary>
        protected bool m_isFixedDirectional;

        /// <summary>
        /// The date the patient is reminded of a visit.
        /// </summary>
        protected DateTime m_reminderDateInterval;

        #endregion

        #region Construction

        protected AudiologyInstrumentBase(AudiologyInstrumentDefinition definition)
        {
            m_definition = definition;
            m_externalServices = new ServiceBroker(this);
            if (definition != null)
            {
                // The instrument answers for the features that depend on its own state; every
                // other feature is answered by the definition.
                definition.ExceptionalAudiologyFeatureHook = SupportsExceptionalAudiologyFeature;
            }
        }

        /// <summary>
        /// The features the instrument decides itself: null leaves the answer to the definition.
        /// </summary>
        private bool? SupportsExceptionalAudiologyFeature(AudiologyFeature feature)
        {
            switch (feature)
            {
                case AudiologyFeature.FullSpeedRealTime:
                    return SupportsFullSpeedRealTime();
                case AudiologyFeature.WidebandOCLPlus:
                    return SupportsWidebandOCLPLus();
                case AudiologyFeature.SpatialHearing:
                    return SupportsSpatialHearing();
                case AudiologyFeature.WidebandOCL:
                    return SupportsWidebandOCL();
                case AudiologyFeature.DynamicVolumeControl:
                    return SupportsDynamicReserveGain();
                default:
                    return null;
            }
        }

        protected abstract bool SupportsFullSpeedRealTime();
        protected abstract bool SupportsWidebandOCLPLus();
        protected abstract bool SupportsSpatialHearing();

        /// <summary>
        /// Null when the definition decides.
        /// </summary>
        protected virtual bool? SupportsWidebandOCL()
        {
            return null;
        }

        /// <summary>
        /// Null when the definition decides.
        /// </summary>
        protected virtual bool? SupportsDynamicReserveGain()
        {
            return null;
        }

        #endregion

        #region Definition, data areas, memories, services

        public AudiologyInstrumentDefinition Definition
        {
            get { return m_definition; }
        }

        public ServiceBroker ExternalServices
        {
            get { return m_externalServices; }
        }

        public virtual Memories Memories
        {
            get { return m_memories; }
        }

        public IAudiologyIdentityMda IdentityMDA
        {
            get { return m_identityMDA; }
        }

        public IFittingMda FittingMDA
        {
            get { return m_fittingMDA; }
        }

        /// <summary>
        /// Takes a new identity data area; its changes are written into the inner instrument.
        /// </summary>
        protected internal void SetIdentityMDA(IAudiologyIdentityMda identityMDA)
        {
            if (m_identityMDA != null)
            {
                m_identityMDA.Changed -= IdentityMDA_Changed;
            }
            m_identityMDA = identityMDA;
            if (m_identityMDA != null)
            {
                m_identityMDA.Changed += IdentityMDA_Changed;
            }
        }

        /// <summary>
        /// Takes a new fitting data area; its changes are written into the inner instrument, and
        /// an audiogram change or a two-state output mode request reaches the instrument.
        /// </summary>
        protected void SetFittingMDA(IFittingMda fittingMDA)
        {
            if (m_fittingMDA != null)
            {
                m_fittingMDA.Changed -= FittingMDA_Changed;
                var oldFittingMdaV1 = m_fittingMDA as IFittingMdaV1;
                if (oldFittingMdaV1 != null)
                {
                    oldFittingMdaV1.AudiogramChanged -= FittingMDAAudiogramChanged;
                    oldFittingMdaV1.TwoStateOutputModeUpdateNeeded -= FittingMDA_TwoStateOutputModeUpdateNeeded;
                }
            }
            m_fittingMDA = fittingMDA;
            if (m_fittingMDA != null)
            {
                m_fittingMDA.Changed += FittingMDA_Changed;
                var fittingMdaV1 = m_fittingMDA as IFittingMdaV1;
                if (fittingMdaV1 != null)
                {
                    fittingMdaV1.AudiogramChanged += FittingMDAAudiogramChanged;
                    fittingMdaV1.TwoStateOutputModeUpdateNeeded += FittingMDA_TwoStateOutputModeUpdateNeeded;
                }
            }
        }

        private void IdentityMDA_Changed(object sender, EventArgs e)
        {
            WriteIdentityMDAIntoInnerInstrument();
        }

        private void FittingMDA_Changed(object sender, EventArgs e)
        {
            WriteFittingMDAIntoInnerInstrument();
        }

        private void FittingMDA_TwoStateOutputModeUpdateNeeded(object sender, EventArgs e)
        {
            UpdateTwoStateOutputMode();
        }

        /// <summary>
        /// Writes the identity data area into the memory of the inner (engineering) instrument.
        /// </summary>
        protected abstract void WriteIdentityMDAIntoInnerInstrument();

        /// <summary>
        /// Writes the fitting data area into the memory of the inner (engineering) instrument.
        /// </summary>
        protected abstract void WriteFittingMDAIntoInnerInstrument();

        /// <summary>
        /// Derived classes override this when instrument state follows the audiogram.
        /// </summary>
        protected virtual void FittingMDAAudiogramChanged(object sender, ACAudiogramChangedEventArgs e)
        {
        }

        /// <summary>
        /// Writes the two-state output mode that the audiogram calls for; an instrument without
        /// such a mode has nothing to write.
        /// </summary>
        public virtual void UpdateTwoStateOutputMode()
        {
        }

        /// <summary>
        /// The part name of the receiver (e.g. "DP-19"); empty when the instrument has no part list.
        /// </summary>
        public virtual string GetReceiverPartName()
        {
            return string.Empty;
        }

        /// <summary>
        /// An instrument holds every memory block it serializes; an instrument read from a device
        /// narrows this to the blocks that were read.
        /// </summary>
        public virtual bool IsMemoryBlockValidToSerialize(SerializationMemoryBlock memoryBlock)
        {
            return true;
        }

        /// <summary>
        /// True when the voice language adjustment exists and is off its first (no voice) position.
        /// </summary>
        public bool IsVoiceLanguageSelected
        {
            get
            {
                IAdjustment voiceLanguage = Adjustments == null ? null : Adjustments[AdjustmentNames.VoiceLanguage];
                return voiceLanguage != null && voiceLanguage.Position != 0;
            }
        }

        #endregion

        #region Undo notifications

        public event UndoTransationEventHandler UndoTransationBegin;
        public event UndoTransationEventHandler UndoTransactionEnd;
        public event EventHandler UndoTransactionRollBack;
        public event EventHandler UndoTransactionAbort;

        public Guid UniqueObjectInstanceID { get; } = Guid.NewGuid();

        protected internal virtual void FireUndoTransactionBegin(string undoRedoText)
        {
            UndoTransationBegin?.Invoke(this, new UndoTransactionEventArgs(undoRedoText, Side));
        }

        protected internal virtual void FireUndoTransactionEnd()
        {
            UndoTransactionEnd?.Invoke(this, new UndoTransactionEventArgs(string.Empty, Side));
        }

        protected internal virtual void FireUndoTransactionAbort()
        {
            UndoTransactionAbort?.Invoke(this, EventArgs.Empty);
        }

        protected internal virtual void FireUndoTransactionRollBack()
        {
            UndoTransactionRollBack?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Adjustment change transactions and position change sequences

        public event EventHandler AdjustmentPositionChangeSequenceStarted;
        public event EventHandler<AdjustmentPositionChangeSequenceFinishedEventArgs> AdjustmentPositionChangeSequenceFinished;

        public bool SuppressBinauralSyncOnAdjustmentPositionChangeSequenceFinished { get; set; }

        /// <summary>
        /// True while at least one adjustment change transaction is open.
        /// </summary>
        public bool CurrentlyInAdjustmentChangeTransaction
        {
            get { return m_adjustmentChangeTransactionDepth > 0; }
        }

        /// <summary>
        /// Opens a transaction; the outermost one starts a position change sequence, which ends
        /// when that transaction is disposed.
        /// </summary>
        public AdjustmentChangeTransaction BeginAdjustmentChangeTransaction()
        {
            return BeginAdjustmentChangeTransaction(false);
        }

        private bool m_suppressBinauralSyncForCurrentSequence;

        /// <summary>
        /// As BeginAdjustmentChangeTransaction; with suppressBinauralSync an outermost transaction
        /// ends its sequence without a binaural sync (e.g. for changes that are rolled back or
        /// only prepare playback).
        /// </summary>
        public AdjustmentChangeTransaction BeginAdjustmentChangeTransaction(bool suppressBinauralSync)
        {
            if (m_adjustmentChangeTransactionDepth++ == 0)
            {
                m_suppressBinauralSyncForCurrentSequence = suppressBinauralSync;
                OnBeginAdjustmentChangeTransaction();
                OnAdjustmentPositionChangeSequenceStarted();
            }

            return new AdjustmentChangeTransaction(this);
        }

        internal void EndAdjustmentChangeTransaction()
        {
            if (m_adjustmentChangeTransactionDepth == 0)
            {
                return;
            }

            if (--m_adjustmentChangeTransactionDepth == 0)
            {
                OnEndAdjustmentChangeTransaction(true);
                OnAdjustmentPositionChangeSequenceFinished();
                m_suppressBinauralSyncForCurrentSequence = false;
            }
        }

        /// <summary>
        /// Called when the outermost adjustment change transaction opens.
        /// </summary>
        protected virtual void OnBeginAdjustmentChangeTransaction()
        {
        }

        /// <summary>
        /// Called when the outermost adjustment change transaction closes, before the sequence
        /// finished event.
        /// </summary>
        protected virtual void OnEndAdjustmentChangeTransaction(bool anyAdjustmentActuallyChangedThisSequence)
        {
        }

        protected internal void OnAdjustmentPositionChangeSequenceStarted()
        {
            AdjustmentPositionChangeSequenceStarted?.Invoke(this, EventArgs.Empty);
        }

        protected internal void OnAdjustmentPositionChangeSequenceFinished()
        {
            if (m_suppressFiringAdjustmentPositionChangeSequenceFinished)
            {
                return;
            }
            AdjustmentPositionChangeSequenceFinished?.Invoke(this, new AdjustmentPositionChangeSequenceFinishedEventArgs(true, SuppressBinauralSyncOnAdjustmentPositionChangeSequenceFinished || m_suppressBinauralSyncForCurrentSequence));
        }

        private bool m_suppressFiringAdjustmentPositionChangeSequenceFinished;

        /// <summary>
        /// Holds back (or lets through again) the sequence finished event, e.g. while changes made
        /// on the other side are copied in. False when the state was already the requested one.
        /// </summary>
        protected bool TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(bool suppress)
        {
            if (m_suppressFiringAdjustmentPositionChangeSequenceFinished == suppress)
            {
                return false;
            }
            m_suppressFiringAdjustmentPositionChangeSequenceFinished = suppress;
            return true;
        }

        #endregion

        #region Memory environment change

        /// <summary>
        /// Marks the fitting data area while a memory environment change runs, so an interrupted
        /// change can be seen when the instrument is read again.
        /// </summary>
        internal void BeginMemoryEnvironmentChange()
        {
            if (m_memoryEnvironmentChangeDepth++ == 0)
            {
                SetEnvironmentChangeInProgress(true);
            }
        }

        protected internal virtual void EndMemoryEnvironmentChange(int memoryIndex)
        {
            if (m_memoryEnvironmentChangeDepth == 0)
            {
                return;
            }

            if (--m_memoryEnvironmentChangeDepth == 0)
            {
                SetEnvironmentChangeInProgress(false);
            }
        }

        private void SetEnvironmentChangeInProgress(bool inProgress)
        {
            var fittingMdaV6 = m_fittingMDA as IFittingMdaV6;
            if (fittingMdaV6 != null)
            {
                fittingMdaV6.IsEnvironmentChangeInProgress = inProgress;
            }
        }

        #endregion

        #region Stream boost memory and deserialization transactions

        public SuppressUpdatesToStreamBoostMemoryTransaction BeginSuppressUpdatesToStreamBoostMemoryTransaction()
        {
            m_suppressUpdatesToStreamBoostMemoryDepth++;
            return new SuppressUpdatesToStreamBoostMemoryTransaction(this);
        }

        internal void EndSuppressUpdatesToStreamBoostMemoryTransaction()
        {
            if (m_suppressUpdatesToStreamBoostMemoryDepth > 0)
            {
                m_suppressUpdatesToStreamBoostMemoryDepth--;
            }
        }

        /// <summary>
        /// True while updates to the stream-boost memory are held back.
        /// </summary>
        protected bool UpdatesToStreamBoostMemorySuppressed
        {
            get { return m_suppressUpdatesToStreamBoostMemoryDepth > 0; }
        }

        public IgnoreUpdatesToStreamBoostMemoryTransaction BeginIgnoreUpdatesToStreamBoostMemoryTransaction()
        {
            m_ignoreUpdatesToStreamBoostMemoryDepth++;
            return new IgnoreUpdatesToStreamBoostMemoryTransaction(this);
        }

        internal void EndIgnoreUpdatesToStreamBoostMemoryTransaction()
        {
            if (m_ignoreUpdatesToStreamBoostMemoryDepth > 0)
            {
                m_ignoreUpdatesToStreamBoostMemoryDepth--;
            }
        }

        /// <summary>
        /// True while updates to the stream-boost memory are ignored.
        /// </summary>
        protected bool UpdatesToStreamBoostMemoryIgnored
        {
            get { return m_ignoreUpdatesToStreamBoostMemoryDepth > 0; }
        }

        public ExcludeParametersFromDeserializationTransaction BeginExcludeParametersFromDeserializationTransaction(IAudiologyInstrument sourceInstrument)
        {
            return BeginExcludeParametersFromDeserializationTransaction(sourceInstrument, null);
        }

        public ExcludeParametersFromDeserializationTransaction BeginExcludeParametersFromDeserializationTransaction(IAudiologyInstrument sourceInstrument, IList<ParamIdentifier> paramsToExclude)
        {
            m_excludeParametersSourceInstrument = sourceInstrument;
            m_paramsExcludedFromDeserialization = paramsToExclude;
            return new ExcludeParametersFromDeserializationTransaction(this, sourceInstrument, paramsToExclude);
        }

        internal void EndExcludeParametersFromDeserializationTransaction()
        {
            m_excludeParametersSourceInstrument = null;
            m_paramsExcludedFromDeserialization = null;
        }

        #endregion

        #region Indicator synchronization suppression

        public ISuppressor SynchronizeIndicatorsForMemoryChangedSuppressor
        {
            get { return m_synchronizeIndicatorsForMemoryChangedSuppressor; }
        }

        public bool SynchronizeIndicatorsForMemoryChangedSuppressed
        {
            get { return m_synchronizeIndicatorsForMemoryChangedSuppressor.IsSuppressed; }
        }

        /// <summary>
        /// Runs an action with suppression on; nested calls stay suppressed until the outermost ends.
        /// </summary>
        private sealed class InstrumentSuppressor : ISuppressor
        {
            private int m_depth;

            public bool IsSuppressed
            {
                get { return m_depth > 0; }
            }

            public void Suppress(Action action)
            {
                m_depth++;
                try
                {
                    action();
                }
                finally
                {
                    m_depth--;
                }
            }
        }

        #endregion

        #region Left to the derived instrument

        public abstract event EventHandler RequestReserializeForUndo;
        public abstract byte[] ReserializeForUndo(byte[] serializedData);
        public abstract byte[] SerializeForUndo();
        public virtual void DeserializeIntoForUndo(byte[] serializedData)
        {
            DeserializeIntoForUndo(serializedData, false);
        }

        /// <summary>
        /// Reads serialized instrument data back into this instrument as one adjustment change
        /// sequence; with skipAidIsKingData the data that the aid owns (its identity) is kept.
        /// </summary>
        public virtual void DeserializeIntoForUndo(byte[] serializedData, bool skipAidIsKingData)
        {
            using (BeginAdjustmentChangeTransaction())
            {
                OnDeserializeInto(serializedData, skipAidIsKingData);
            }
        }

        protected abstract void OnDeserializeInto(byte[] serializedData, bool skipAidIsKingData);
        public abstract object Clone();
        public abstract void Dispose();

        public void RegisterExternalService<T>(T service)
        {
            ExternalServices.RegisterService(service);
        }
        public void UnregisterExternalService<T>()
        {
            ExternalServices.UnregisterService<T>();
        }
        public abstract T GetInstrumentService<T>() where T : class, IInstrumentService;
        public virtual DateTime ReminderDateInterval
        {
            get { return m_reminderDateInterval; }
        }
        public abstract bool RechargeableBatteryInserted { get; }
        public abstract bool HighVoltageDetect(out double BatteryVoltage);
        public abstract bool RechargeableBatteryHasBeenUsed { get; set; }
        public abstract Model Model { get; }
        public abstract Memories NonVisibleMemories { get; }
        public IEnumerable<IMemory> BaseMemories
        {
            get { return Memories; }
        }
        public int CountOfAllMemories
        {
            get { return GetAllMemories().Count(); }
        }
        /// <summary>
        /// The visible memories followed by the memories the user does not see.
        /// </summary>
        public virtual IEnumerable<IMemory> GetAllMemories()
        {
            IEnumerable<IMemory> visible = Memories ?? Enumerable.Empty<IMemory>();
            IEnumerable<IMemory> nonVisible = NonVisibleMemories ?? Enumerable.Empty<IMemory>();
            return visible.Concat(nonVisible);
        }
        public abstract IEnumerable<IMemory> GetAllMemoriesWithStarNormalFirst();
        public virtual IMemory GetMemory(int memoryIndex)
        {
            return GetAllMemories().FirstOrDefault(m => m.MemoryIndex == memoryIndex);
        }
        public abstract IMemory GetCustomMemory();
        private readonly InstrumentAdjustments m_adjustments = new InstrumentAdjustments();
        private readonly InstrumentAdjustments m_increasePlusDecreaseVCIndicatorAdjustments = new InstrumentAdjustments();
        private readonly Dictionary<IndicatorID, IIndicator> m_vcIncreaseAndDecreaseIndicators = new Dictionary<IndicatorID, IIndicator>();
        private readonly InstrumentAdjustments m_indicatorToneAdjustments = new InstrumentAdjustments();

        /// <summary>
        /// The instrument-level adjustments by name; the builder fills them.
        /// </summary>
        public virtual InstrumentAdjustments Adjustments
        {
            get { return m_adjustments; }
        }

        public virtual InstrumentAdjustments IncreasePlusDecreaseVCIndicatorAdjustments
        {
            get { return m_increasePlusDecreaseVCIndicatorAdjustments; }
        }

        public virtual Dictionary<IndicatorID, IIndicator> VcIncreaseAndDecreaseIndicators
        {
            get { return m_vcIncreaseAndDecreaseIndicators; }
        }

        /// <summary>
        /// The indicator tone level adjustments, which also stand in Adjustments.
        /// </summary>
        public virtual InstrumentAdjustments IndicatorToneAdjustments
        {
            get { return m_indicatorToneAdjustments; }
        }
        public abstract float InstrumentReserveGain { get; }
        public abstract float InstrumentStaticReserveGain { get; }
        public abstract float InstrumentDynamicReserveGain { get; }
        public AudiologyInstrumentConfig AudiologyInstrumentConfig
        {
            get { return Definition.AudiologyInstrumentConfig; }
        }
        public abstract void SetFitDepth(FitDepth fitDepth);
        public abstract string InstrumentAddress { get; }
        public abstract string NFMIInstrumentAddress { get; }
        public abstract string PairedNFMIInstrumentAddress { get; set; }
        /// <summary>
        /// True when the address this instrument keeps for its partner (simple or ear-to-ear
        /// pairing) is the other instrument's address.
        /// </summary>
        public virtual bool IsPairedWith(IAudiologyInstrument otherInstrument)
        {
            if (otherInstrument == null)
            {
                return false;
            }
            string[] otherAddresses = { otherInstrument.InstrumentAddress, otherInstrument.NFMIInstrumentAddress };
            return otherAddresses.Any(address => !string.IsNullOrEmpty(address)
                                                 && (address == GetAddressToCompareForPairing(false) || address == GetAddressToCompareForPairing(true)));
        }

        /// <summary>
        /// The partner address kept for simple pairing, or for ear-to-ear pairing with useE2E.
        /// </summary>
        protected abstract string GetAddressToCompareForPairing(bool useE2E);

        /// <summary>
        /// The address that stands for "no partner": a zero address, written as the address
        /// getters write it ("0").
        /// </summary>
        protected virtual string GetInvalidAddress(bool useE2E)
        {
            return "0";
        }
        public abstract bool IsPairAddressValid();
        public abstract bool IsE2EPairAddressValid();
        public abstract bool IsAddressValid(string address);
        public abstract void SaveFullAutoAccState();
        public abstract void RestoreFullAutoAccState();
        public abstract IFirmwareConfiguration FirmwareConfig { get; }
        public bool SupportsInSitu
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.InSitu); }
        }
        public bool SupportsVerifyLoudness
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.VerifyLoudness); }
        }
        public bool SupportsSoundView
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.SoundView); }
        }
        public bool SupportsAutoPath
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.AutoPath); }
        }
        public abstract bool SupportedAutoPathBeforeInspire30 { get; }
        public abstract int FindStarNormalMemoryIndex();
        public abstract IAdjustment VolumeControlEnabledAdjustment { get; }
        public virtual IndicatorManager IndicatorMgr
        {
            get { return m_indicatorMgr; }
        }
        public abstract void SetDigitalVC2GToneIndex(bool vcIncreaseAndDecreaseEnable);
        public abstract void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, InputLevel inputLevel, Curve maxCurve, Curve minCurve);
        public abstract void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, double level, Curve maxCurve, Curve minCurve);
        public abstract void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, bool[] allowPositionUpPerAdjustment, bool[] allowPositionDownPerAdjustment, double level, Curve maxCurve, Curve minCurve);
        public abstract void GetPushableAdjustmentMinMaxRangeOutput(int memoryIndex, int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud, Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud);
        public abstract void GetPushableAdjustmentMinMaxRangeOutput(int memoryIndex, int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud, Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud, bool useMaxOutputAdjustment);
        public abstract void GetAdjustmentMinMaxRangeGain(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, InputLevel inputLevel, Curve maxCurve, Curve minCurve);
        public abstract void GetAdjustmentMinMaxRangeGain(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, double level, Curve maxCurve, Curve minCurve);
        public abstract void GetAdjustmentMinMaxRangeGain(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, bool[] allowPositionUpPerAdjustment, bool[] allowPositionDownPerAdjustment, double level, Curve maxCurve, Curve minCurve);
        public abstract void GetPushableAdjustmentMinMaxRangeGain(int memoryIndex, int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud, Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud);
        public abstract void ChangeMultipleAdjustments(IAdjustment[] adjustmentsToChange, int[] newPositions);
        public abstract string Serialize();
        public abstract string Serialize(SerializationType serializationType);
        public abstract object SerializeAsObject();
        public abstract void DeserializeObject(object serializedObject);
        public bool IsFeatureSupported(CircuitFeatures circuitFeature)
        {
            return Definition.SupportsCircuitFeature(circuitFeature);
        }
        public abstract string GetTranslatedSynonym(Synonyms synonym);
        public bool SupportsSpeechInNoise()
        {
            return Definition.SupportsAudiologyFeature(AudiologyFeature.SpeechInNoise);
        }
        public abstract bool HasSameHybridId(IAudiologyInstrument otherInstrument);
        public abstract void SetToFullOnGain();
        public abstract bool EnterTestMode(TestMode testMode);
        public abstract void ExitTestMode();
        public abstract void ExitTestModeDuringRead();
        public abstract void SetToMaxGain();
        public abstract void SetToMaxGain(int memoryIndex);
        public abstract bool IsCompatible(IAudiologyInstrument instrument);
        /// <summary>
        /// Takes the fitting of the source instrument: its serialized fitting is read into this
        /// instrument, keeping this instrument's identity, between the pre- and post-copy steps
        /// of the derived instrument.
        /// </summary>
        public virtual void CopyFitting(IAudiologyInstrument instrument)
        {
            DoPreCopyFitting(instrument);
            DeserializeIntoForUndo(instrument.SerializeForUndo(), true);
            DoPostCopyFitting(instrument);
        }

        /// <summary>
        /// Keeps what the copy must not change.
        /// </summary>
        protected virtual void DoPreCopyFitting(IAudiologyInstrument sourceInstrument)
        {
        }

        /// <summary>
        /// Puts back what DoPreCopyFitting kept.
        /// </summary>
        protected virtual void DoPostCopyFitting(IAudiologyInstrument sourceInstrument)
        {
        }
        public abstract void CopyRealEarMeasurementDataInto(IAudiologyInstrument sourceInstrument);
        public abstract IByteBuffer GetByteBufferForMda(AudiologyIdentityMdaType mdaType);
        public abstract IDataLog ConstructDataLog(bool useSampleLogData);

        /// <summary>
        /// The data log attached to the instrument; none unless the derived instrument keeps one.
        /// </summary>
        public virtual IDataLog GetDataLog()
        {
            return null;
        }
        public abstract IDataLog AttachDataLogToInstrument(IDataLog dataLog);
        public bool DataLoggingOffered
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.DataLogging); }
        }
        public bool SelfDiagnosticsOffered
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics); }
        }
        public virtual bool DigitalDampingOffered
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalDamping); }
        }
        public abstract bool BaselineSucceededAndSelfDiagnosticFailed { get; }
        private ISelfDiagnostics m_selfDiagnostics;

        /// <summary>
        /// Made on first use.
        /// </summary>
        public virtual ISelfDiagnostics SelfDiagnostics
        {
            get { return m_selfDiagnostics ?? (m_selfDiagnostics = CreateSelfDiagnostics()); }
        }

        public abstract ISelfDiagnostics CreateSelfDiagnostics();
        public abstract IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog);
        public abstract IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog, MemoryType memoryType);
        public CalibrationType SupportedCalibration()
        {
            return Definition.CalibrationsSupported;
        }
        public abstract YesNoUnknown IsInstrumentCalibrated(CalibrationType calibrationType);
        public bool CompensationSupported()
        {
            return Definition.SupportsAudiologyFeature(AudiologyFeature.Compensation);
        }
        public abstract YesNoUnknown IsCompensated();
        public abstract void SetToMfgSettings();
        public abstract void SetToShipSettings();
        public abstract bool PrivateFirmwareAccessEnabled { get; set; }
        public abstract FirmwareInfo[] GetAvailableFirmwarePrograms();
        public abstract Version GetFirmwareVersion();
        public virtual bool IsFixedDirectional
        {
            get { return m_isFixedDirectional; }
        }
        public abstract bool IsFrequencyTranslationCandidate { get; }
        public abstract bool IsFrequencyTranslationBestFitCandidate(bool borderline);
        public abstract bool FixAid();
        public abstract ForcedChangeType FixAidWhenBroughtIntoFitting();
        public abstract SortedList<int, int[]> VerifyComfortFrequencyChannelIndexMap { get; }
        public abstract float DesiredReserveGain { get; set; }
        public abstract int DefaultVoiceLanguagePosition { get; }
        public abstract VolumeControlManager VolumeControlManager { get; }
        public abstract IUserControlManager UserControlManager { get; }
        public abstract IAccessoryPairingManager AccessoryPairingManager { get; }
        public abstract IMaxStableGainCurveHandler MaxStableGainCurveHandler { get; }
        public abstract string GetRFRegionUsingDiscoveryChannels();
        public abstract Side Side { get; set; }
        public abstract bool IsCloudFitting { get; set; }
        public abstract event EventHandler<RemoteFittingVoiceIndicatorDownloadEventArgs> RemoteFittingVoiceIndicatorDownloadRequested;
        public abstract void OnRemoteFittingVoiceIndicatorDownloadRequested(string side, int indexInMemoryBlock, byte[] voiceBytes);
        public abstract string PatientName { get; set; }
        public abstract string PairAddress { get; set; }
        public abstract string PairedBluetoothAddress { get; protected set; }
        public abstract void SetBluetoothPairingInfo(string pairedBluetoothAddress, string pairedSerialNumber);
        public abstract CrosBiCrosDeviceType CrosBiCrosDeviceType { get; set; }
        public abstract EarpieceType EarpieceType { get; set; }
        public abstract EarbudType EarbudType { get; set; }
        public abstract double BulkDelay { get; }
        /// <summary>
        /// How the instrument works with a remote control; the derived instrument chooses it.
        /// </summary>
        public virtual InstrumentRemoteControlBehavior InstrumentRemoteControlFeature { get; protected set; }
        public abstract int RemoteControlAddress { get; }
        public abstract void PairWithRemoteControl(int multicastRemoteControlAddress);
        public abstract void UnpairFromRemoteControl();
        public abstract bool IsPairedWithRemoteControl { get; }
        public abstract void EnableRemoteControl(bool enable);
        public abstract void InvalidatePairAddress();
        public abstract void InvalidateE2EPairAddress();
        public abstract void InvalidateNFMIPairAddress();
        public abstract void ClearRechargeableBattHasBeenUsedFlag();
        public abstract IAdjacentChannelConstraintEnforcer GetAdjacentChannelConstraintEnforcer();
        public abstract void ServiceRegistered(object service);
        public virtual void AddUnsupportedAdjustmentKey(string adjustmentKey)
        {
            Adjustments.AddUnsupportedAdjustmentKey(adjustmentKey);
        }
        public virtual bool HasUnsupportedAdjustmentKey(string adjustmentKey)
        {
            return Adjustments.HasUnsupportedAdjustmentKey(adjustmentKey);
        }
        public abstract IDictionary<string, double[]> GetMax2ccGainWithoutEnteringOCL(int memoryIndex);
        public abstract void ClearMax2ccGainWithoutEnteringOCLCache();
        public abstract bool NotProcessedDueToFactoryReset { get; set; }
        public abstract void PairSimulatedInstrument(IAudiologyInstrument other);
        public abstract void OnFittingFormulaChanged(FittingFormula previousFittingFormula, FittingFormula newFittingFormula);
        public abstract void ClearDataCache();
        public abstract Zenrovio.Hia.Audiology.TargetGeneration.Target GetMusicTarget(int memoryIndex);
        public abstract uint VoiceIndicatorVersion { get; }
        public abstract IEnumerable<BestFitGroup> GetBestFitGroups(bool isTargetMatch);
        public abstract void ConfigureForIndicatorPlaybackIfNecessary();
        public abstract bool FunctionsLikeDRVC { get; }
        public abstract bool DoesCurrentFFUStateInclude(HAFirmwareUpgradeState checkState);
        public abstract void RefreshMicrophoneFrequencyShapingCurve();
        public abstract void RestoreNFMIInstrumentAddress(string cachedNFMIInstrumentAddress);
        public abstract Dictionary<IndicatorID, int> GetIndicatorVoicePhrasePointers();
        public abstract void RestoreDisabledIndicatorVoicePhrasePointers(Dictionary<IndicatorID, int> savedVoicePhrasePointers);
        public abstract void SetiOSAutoStreamMemoryName();
        public abstract void ResolveASHAAndLEAStreamingMismatch(IAudiologyInstrument otherSideAudiologyInstrument);
        public event EventHandler<TinnitusEnableParameterChangedEventArgs> TinnitusEnableParameterChanged;

        protected void OnTinnitusEnableParameterChanged(object sender, TinnitusEnableParameterChangedEventArgs e)
        {
            TinnitusEnableParameterChanged?.Invoke(sender, e);
        }
        public abstract void LoadSelfCheckBaselineBrandingParameters();
        public abstract void SetDtcSpecificParameters_Streaming();
        public abstract void SetDtcSpecificParameters_BestFit();
        public abstract void SetSoundGearSpecificParameters_BestFit(Matrix matrix);

        /// <summary>
        /// After a matrix change the instrument adjustments and every memory (its adjustments,
        /// channels and bands) work out their limits again.
        /// </summary>
        public virtual void MatrixChangeRefresh()
        {
            foreach (IInstrumentAdjustment adjustment in Adjustments.Values.ToList())
            {
                adjustment.MatrixChangeRefresh();
            }
            foreach (IMemory memory in GetAllMemories().ToList())
            {
                memory.MatrixChangeRefresh();
            }
        }

        /// <summary>
        /// The DSP channel that processes the frequency.
        /// </summary>
        public abstract int GetDSPChannelFromFrequency(int freq);

        public abstract IModeledGainResponseProvider GetModeledGainResponseProvider();

        /// <summary>
        /// Takes out of the compound adjustments the parts that best fit must leave alone.
        /// </summary>
        public virtual void UnQualifyAdjustments(BestFitQualificationProviders qualificationFittingProviders)
        {
        }

        #endregion
    }
}
