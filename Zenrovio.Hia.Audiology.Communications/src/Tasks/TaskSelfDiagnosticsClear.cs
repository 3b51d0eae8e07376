/*
 * Clears self-diagnosis data on one instrument side in three steps. First, on the main thread,
 * ClearSelfDiagnosisData runs against the audiology instrument model. Next, on the communication
 * thread, the self-diagnosis content is captured from the model and written to volatile and
 * non-volatile memory. Finally, back on the main thread, the adjustments are brought in line with
 * the cleared values.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    class TaskSelfDiagnosticsClear : CommunicationAgent.Task
    {
        public TaskSelfDiagnosticsClear(
            System.AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent ,
            Side side )
            : base(userCallback, stateObject, commAgent , side )
        {
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        public override void PreProcessOnMainThread()
        {
            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
            Instrument instrument = CommunicationAgent._instruments[Side];
            Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument = instrument.AudiologyInstrument;

            // Clear the persistent flags in the baseline and the persist stats structures when we initiate clear
            programmingService.ClearSelfDiagnosisData(Side, audiologyInstrument);
            // Base pre-processing runs only after the model has been cleared.
            base.PreProcessOnMainThread();
        }

        public override void ExecuteBodyOnCommThread()
        {
            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
            Instrument instrument = CommunicationAgent._instruments[Side];
            Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument = instrument.AudiologyInstrument;
            IAudiologyInstrumentHandle handle = instrument.HiaAudiologyInstrumentHandle;

            // Either SelfDiagnostics2 or SelfDiagnostics3 selects SelfDiagnosis2Data. Example: an
            // instrument with only SelfDiagnostics3 gets SelfDiagnosis2Data plus
            // SelfDiagnosis3Data, while one with neither gets SelfDiagnosisData alone.
            InstrumentContentTypes returnTypes = audiologyInstrument.HasAny(new[] { Audiology.Definition.AudiologyFeature.SelfDiagnostics2, Audiology.Definition.AudiologyFeature.SelfDiagnostics3 })
                                                     ? InstrumentContentTypes.SelfDiagnosis2Data
                                                     : InstrumentContentTypes.SelfDiagnosisData;

            if (audiologyInstrument.Has(Audiology.Definition.AudiologyFeature.SelfDiagnostics3))
                returnTypes = returnTypes | InstrumentContentTypes.SelfDiagnosis3Data;
            
            WriteTransactionInstructions instructions = new WriteTransactionInstructions(Side, returnTypes, InstrumentWriteOptions.VolatileAndNonVolatile);
            // Captured from the model after the pre-processing step, so the data written reflects
            // ClearSelfDiagnosisData having run; the instrument is not read first.
            IInstrumentWriteTransaction writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction( handle, instructions);

            // Write back to the instrument
            programmingService.WriteTransaction(handle, writeTransaction, false);
        }

        /// <summary>
        /// Runs after the write, so the adjustments are updated only once the cleared data has been
        /// sent to the instrument.
        /// </summary>
        public override void PostProcessOnMainThread()
        {
            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
            Instrument instrument = CommunicationAgent._instruments[Side];

            // Now update the values in the adjustments
            programmingService.SyncAdjustmentsAfterSelfDiagnosticsClear( instrument.AudiologyInstrument );
        }
    }
}
