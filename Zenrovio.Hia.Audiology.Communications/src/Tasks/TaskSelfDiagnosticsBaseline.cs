/*
 * Runs a self-diagnostics baseline on one instrument side and brings the result back into the
 * instrument model. On the communication thread it starts the baseline and waits for the returned
 * interval unless cancelled. It then waits for the instrument not to be busy, reads the
 * self-diagnosis data, writes that data back for Apex2 firmware or later, and validates
 * consistency. On the main thread it syncs adjustments, may reset SelfDiagEnable, and passes the
 * model to VerifyBaseLineResult. SelfDiagnosticsBaselineCancel may come from another thread and
 * coordinates with the start through lock(this).
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Threading;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation( Exclude = true )]
    class TaskSelfDiagnosticsBaseline : CommunicationAgent.Task
    {
        /// <summary>
        /// Set by ExecuteBodyOnCommThread and read in PostProcessOnMainThread, so post-processing
        /// depends on the body having completed its read.
        /// </summary>
        private IInstrumentReadTransaction m_readTransaction;
        /// <summary>
        /// Together with the cancelled flag, this decides whether a cancel request is remembered
        /// for later or signalled to a running wait; both flags are read and written only under
        /// lock(this).
        /// </summary>
        private bool m_SelfDiagnosticsBaselineStarted = false;
        private bool m_SelfDiagnosticsBaselineCancelled = false;
        /// <summary>
        /// A manual-reset event, so once set it stays signalled for the rest of the task's life.
        /// </summary>
        private ManualResetEvent m_SelfDiagnosticsBaselineCancelEvent = new ManualResetEvent( false );

        public TaskSelfDiagnosticsBaseline(
            System.AsyncCallback userCallback ,
            object stateObject ,
            CommunicationAgent commAgent ,
            Side side )
            : base( userCallback , stateObject , commAgent , side )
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

        public void SelfDiagnosticsBaselineCancel()
        {
            lock ( this )
            {
                // Once the baseline has started, cancelling wakes the wait in WaitForADuration
                // instead of setting the flag.
                if ( m_SelfDiagnosticsBaselineStarted )
                {
                    m_SelfDiagnosticsBaselineCancelEvent.Set();
                    return;
                }

                // A cancel that arrives before the start sets this flag, and
                // ExecuteBodyOnCommThread then throws before anything is sent to the instrument.
                m_SelfDiagnosticsBaselineCancelled = true;
            }
        }

        /// <summary>
        /// This method does the actual work of executing self diagnostics from the programmer thread.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            TimeSpan currentInterval;
            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
            Instrument instrument = CommunicationAgent._instruments[Side];
            Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument = instrument.AudiologyInstrument;
            IAudiologyInstrumentHandle handle = instrument.HiaAudiologyInstrumentHandle;

            // The cancel check and the baseline start happen under the same lock, so a cancel
            // lands either before the start, through the flag, or after it, through the event, and
            // never between the two.
            lock ( this )
            {
                if ( m_SelfDiagnosticsBaselineCancelled )
                    throw new SelfDiagnosticsCancelException( Side , "Self Diagnostics Baseline cancelled before starting execution.", null);

                // The returned interval bounds the wait below; for example, 30 seconds makes
                // WaitForADuration block for up to 30 seconds unless it is cancelled.
                currentInterval = programmingService.InitiateSelfDiagnosticsBaseline( Side , handle );
                m_SelfDiagnosticsBaselineStarted = true;
            }

            WaitForADuration( currentInterval );
            // The read below happens only after this call returns, and not just after the interval
            // has elapsed.
            programmingService.WaitForInstrumentNotBusy( handle );

            // Only SelfDiagnostics2 selects SelfDiagnosis2Data here, whereas the test and clear
            // tasks also accept SelfDiagnostics3.
            InstrumentContentTypes returnTypes = audiologyInstrument.Has(Audiology.Definition.AudiologyFeature.SelfDiagnostics2 )
                                                     ? InstrumentContentTypes.SelfDiagnosis2Data
                                                     : InstrumentContentTypes.SelfDiagnosisData;

            ReadTransactionInstructions instructions = new ReadTransactionInstructions( Side, _commAgent.ProgrammerHandle , returnTypes , false );

            m_readTransaction = programmingService.ReadAndCreateTransaction( handle , instructions );
            // Applies the read data to the model with false as the last argument; adjustments are
            // synced separately in PostProcessOnMainThread.
            instrument.FirmwareDefinitionSupport.ApplyReadTransaction( handle , audiologyInstrument , m_readTransaction , false );

                Audiology.InstrumentBase.Hia.HIAInstrument hiaInstrument = (Hia.Audiology.InstrumentBase.Hia.HIAInstrument)audiologyInstrument;
            // Only firmware at Apex2 or later gets the read data written back, with volatile,
            // non-volatile and ForceAll options combined.
            if (Audiology.Definition.FirmwareEnumExtensions.IsGreaterThanOrEqualTo(((Hia.Audiology.Instrument.AudiologyInstrumentBase)hiaInstrument).Definition.AudiologyInstrumentConfig.Firmware, Audiology.Definition.Firmware.Apex2))
            {
                           WriteTransactionInstructions instructions2 = new WriteTransactionInstructions( Side, returnTypes, InstrumentWriteOptions.Volatile | InstrumentWriteOptions.NonVolatile|InstrumentWriteOptions.ForceAll);
                    IInstrumentWriteTransaction writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction( handle , instructions2 );
                    programmingService.WriteTransaction(handle, writeTransaction);
            }
            // Consistency is validated for every firmware level, whether or not the write-back
            // above ran.
            programmingService.ValidateSelfCheckIsConsistent( Side, handle );
        }

        public override void PostProcessOnMainThread()
        {
            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
            Instrument instrument = CommunicationAgent._instruments[Side];
            Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument = instrument.AudiologyInstrument;

            // The flag is set only while the sync and the SelfDiagEnable reset run, and the
            // finally block clears it even if either step throws.
            audiologyInstrument.SelfDiagnostics.RunningBaselineTaskFlag = true;
            try
            {
                instrument.FirmwareDefinitionSupport.SyncAdjustmentsSeparateFromApplyReadTransaction( audiologyInstrument, m_readTransaction.Instructions.ContentTypes );

                // SelfDiagEnable is moved to position 0 only when a baseline was captured and the
                // instrument has the SelfDiagnostics feature.
                if (audiologyInstrument.SelfDiagnostics.BaselineCaptured && audiologyInstrument.Has(Audiology.Definition.AudiologyFeature.SelfDiagnostics))
                    ((Hia.Audiology.Instrument.IPositionAdjustment)audiologyInstrument.Adjustments["SelfDiagEnable"]).Position = 0;
            }
            finally
            {
                audiologyInstrument.SelfDiagnostics.RunningBaselineTaskFlag = false;
            }

            // Notify programmer of new baseline
            programmingService.VerifyBaseLineResult(this.Side, audiologyInstrument);
        }

        private void WaitForADuration( TimeSpan timeInterval )
        {
            WaitHandle[] handles = new WaitHandle[] { m_SelfDiagnosticsBaselineCancelEvent };
            // Waits on the cancel event alone for up to the interval; WaitTimeout means the
            // interval elapsed without a cancel, and the method then returns normally.
            int indexOfWaitHandle = WaitHandle.WaitAny( handles , timeInterval , false );

            if ( indexOfWaitHandle != System.Threading.WaitHandle.WaitTimeout )
            {
                // The cancel operation completed so we need to make sure that the 
                // instrument itself is cancelled.
                if (handles[indexOfWaitHandle] == this.m_SelfDiagnosticsBaselineCancelEvent)
                {
                    // Get the instrument's instrument handle
                    IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
                    Instrument currentInstrument = CommunicationAgent._instruments[Side];
                    IAudiologyInstrumentHandle instrumentHandle = currentInstrument.HiaAudiologyInstrumentHandle;

                    // The instrument is told to cancel before the exception ends the task body, so
                    // none of the later read or write steps run.
                    programmingService.CancelSelfDiagnostics( instrumentHandle );
                    throw new SelfDiagnosticsCancelException( Side, "Self Diagnostics Baseline process was cancelled", null);
                }
            }
        }
    }
}
