/*
 * Each firmware family's support object implements this contract, and the communications layer
 * calls it rather than the family's own types. A read is built in two steps: CreateReadTransaction
 * turns instructions into a transaction, and ApplyReadTransaction then moves the result into an
 * instrument. A write is captured from instructions, and the same transaction is handed back to
 * RestoreInstrumentStateGivenFailedTransaction when it fails. The restore-factory-settings steps
 * share one RestoreFactorySettingsStateObject. The Pre, ReadInExecute, Execute and Post steps
 * receive it by ref, so each step sees what the earlier steps stored in it.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// What one firmware family does for the communications layer: it creates instruments, turns
    /// reads and writes of instrument content into transactions and back, and runs the
    /// family's own steps of restoring factory settings, data logging and measurements.
    /// </summary>
    public interface IFirmwareDefinitionSupport
    {
        /// <summary>
        /// The instrument the family works on when a method takes no instrument or handle, such as
        /// the data logging and measurement calls.
        /// </summary>
        IAudiologyInstrument AudiologyInstrument { get; set; }

        IAudiologyInstrument CreateInstrument(IAudiologyInstrumentHandle audiologyHandle, IAudiologyIdentityMda audiologyInstrumentIdentity);

        /// <summary>
        /// Both overloads take the same instructions; this one has no handle, so the handle is not
        /// a required input for building a read.
        /// </summary>
        IInstrumentReadTransaction CreateReadTransaction(ReadTransactionInstructions readInstructions);

        IInstrumentReadTransaction CreateReadTransaction(IAudiologyInstrumentHandle instrumentHandle, ReadTransactionInstructions readInstructions);

        /// <summary>
        /// The SyncAdjustments flag decides whether adjustments are synchronized during the apply;
        /// SyncAdjustmentsSeparateFromApplyReadTransaction takes the content types for a sync done
        /// as a separate call.
        /// </summary>
        void ApplyReadTransaction(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument instrument, IInstrumentReadTransaction instrumentTransaction, bool SyncAdjustments);

        void SyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes);

        bool IsBlockStateKnown(IAudiologyInstrumentHandle instrumentHandle, IMemoryBlockData memoryBlock);

        IInstrumentWriteTransaction CaptureInstrumentWriteTransaction(WriteTransactionInstructions transactionInstructions);

        IInstrumentWriteTransaction CaptureInstrumentWriteTransaction(IAudiologyInstrumentHandle instrumentHandle, WriteTransactionInstructions transactionInstructions);

        /// <summary>
        /// Takes the write transaction that failed, as CaptureInstrumentWriteTransaction returned
        /// it, so the state can be put back for exactly that write.
        /// </summary>
        void RestoreInstrumentStateGivenFailedTransaction(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction);

        bool MuteBeforeWrite(int memoryIndex);

        /// <summary>
        /// The handle defaults to null, so callers may leave it out; the clear is returned as a
        /// write transaction for the caller to run.
        /// </summary>
        IInstrumentWriteTransaction ClearSelfLearning(Side side, IAudiologyInstrumentHandle audiologyInstrumentHandle = null);

        void ClearSelfCheck(IAudiologyInstrument ai);

        InstrumentContentTypes ClearFBC(IAudiologyInstrument ai);

        /// <summary>
        /// Unlike the RAM variant, this one returns content types, which the caller receives back
        /// from the call.
        /// </summary>
        InstrumentContentTypes EnableDataLogInEEPROM(double DataLoggingValueToSet);

        void EnableDataLogInRAM(double DataLoggingValueToSet);

        bool IsFBCInitializationConfigurationNeeded();

        void SetFrequencyAndLevel(int Frequency, double Level);

        void PopulateAdvancedREMDataManager(AREInputStimulusCurveTrackers curveTrackers);

        void TrackAdvancedREMInputStimulus(AREInputStimulusCurveTrackers curveTrackers);

        bool TestAdvancedREMResponseQuality(bool softLevelEnable, bool averageLevelEnable, bool loudLevelEnable);

        /// <summary>
        /// The state object is passed by ref so this step can fill it in, for example with the
        /// voice language position that RestoreFactorySettingsPost later puts back.
        /// </summary>
        void RestoreFactorySettingsPre(CommunicationAgent agent, Side side, ref RestoreFactorySettingsStateObject state, IAudiologyInstrument originalInstrument);

        void RestoreFactorySettingsReadInExecute(CommunicationAgent agent, Side side, ref RestoreFactorySettingsStateObject state, Instrument instrument);

        void RestoreFactorySettingsExecute(IAudiologyInstrument instrument, ref RestoreFactorySettingsStateObject state);

        void RestoreFactorySettingsPost(IAudiologyInstrument instrument, ref RestoreFactorySettingsStateObject state);

        /// <summary>
        /// Receives the state by value after the ref steps have finished filling it.
        /// </summary>
        void WriteRestoreFactorySettingsExecute(CommunicationAgent agent, Side side, RestoreFactorySettingsStateObject state, Instrument instrument);

        void WriteRestoreFactorySettingsPost(CommunicationAgent agent, Side side, int defaultVoiceLanguagePosition, Instrument instrument, bool bExecuteOnCommThread);
    }
}
