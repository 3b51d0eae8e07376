namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    using System.Xml;
    using Zenrovio.Hia.Audiology.Instrument;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    public class TaskCheckWirelessCommunications : CommunicationAgent.Task
    {
        private int _failedTransactions;
        private int _totalTransactions;
        private IAudiologyInstrument _instrument;

        private Side _instrumentSide = Side.None;
        private DateTime _startTime = DateTime.MinValue;
        /// <summary>
        /// Replaced by the constructor argument; the body compares elapsed time against it on every
        /// repetition.
        /// </summary>
        private TimeSpan _duration = TimeSpan.MinValue;
        private AsyncCallback _oneTimeCallback;
        private IInstrumentReadTransaction _readTransaction;

        private XmlDocument _programmerStartingStats;
        private XmlDocument _programmerEndingStats;
        private XmlDocument _aidStartingStats;
        private XmlDocument _aidEndingStats;
        private object _failurePercentageLock = new object();

        public TaskCheckWirelessCommunications(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, IAudiologyInstrument audiologyInstrument, TimeSpan interval, TimeSpan duration, AsyncCallback oneTimeCallback)
            : base(userCallback, stateObject, commAgent)
        {
            if (oneTimeCallback == null)
            {
                throw new ArgumentNullException("oneTimeCallback");
            }

            this._instrument = audiologyInstrument;
            this._duration = duration;
            this._oneTimeCallback = oneTimeCallback;
            this.UseAutoResetEvent = true;
            // Repeats every interval; each repetition counts one read transaction toward the
            // failure percentage.
            _repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds(interval.TotalMilliseconds);
        }

        // This need not be scheduleLocked since nothing mutating is happening to common structures.
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
        {
            _instrumentSide = _instrument.Side;
        }

        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            lock (this._failurePercentageLock)
            {
                try
                {
                    if (this._startTime == DateTime.MinValue)
                    {
                        this._startTime = DateTime.Now;
                    }

                    // according to QA - WCS screen should only report statistics and ones that occurred just for the WCS read
                    // session. When the WCS communications is started, those statistics should be read and saved as the
                    // starting statistics. When the WCS communications finish, the statistics should be read again and the delta
                    // between the new statistics and the starting statistics should be presented in the email    
                    if (this._programmerStartingStats == null
                        && this._aidStartingStats == null)
                    {
                        this._programmerStartingStats = programmingService.GetWirelessProgrammerStatistics();
                        this._aidStartingStats = programmingService.GetWirelessAidStatistics(CommunicationAgent.WirelessDiagnosticsInstrumentHandle, this._instrument, this._instrument.InstrumentAddress);
                    }

                    ReadTransactionInstructions readTransactionInstructions = new ReadTransactionInstructions(this._instrumentSide, _commAgent.ProgrammerHandle, InstrumentContentTypes.Memory1Parameters, false);
                    _readTransaction = programmingService.ReadAndCreateTransaction(CommunicationAgent.WirelessDiagnosticsInstrumentHandle, readTransactionInstructions);
                }
                catch (Exception ex)
                {
                    // A programmer-level failure ends the whole check, because it is not a
                    // wireless transaction failure; a ProtocolException or any other error just
                    // counts as one failed transaction.
                    if (!(ex is ProtocolException) && (ex is ProgrammerException || ex is ProgrammerNotRespondingException))
                    {
                        this._cancelled = true; // we don't care about failed transactions when the programmer throws this exception so stop now
                        throw;
                    }

                    this._failedTransactions++;
                }
                finally
                {
                    // Counted in finally, so every attempt, whether it succeeded or failed, is in
                    // the denominator.
                    this._totalTransactions++;

                    TimeSpan elapsed = DateTime.Now - this._startTime;
                    if (elapsed > this._duration || this._cancelled)
                    {
                        // signal the callback that the thread is done, plus logic to know the duration is over
                        if (this._programmerEndingStats == null && this._aidEndingStats == null 
                            && !this._cancelled) // if we finished, no need to do the queries for the ending statistics again since we already have them
                        {
                            try
                            {
                                // according to QA - WCS screen should only report statistics and ones that occurred just for the WCS read
                                // session. When the WCS communications is started, those statistics should be read and saved as the
                                // starting statistics. When the WCS communications finish, the statistics should be read again and the delta
                                // between the new statistics and the starting statistics should be presented in the email    
                                this._programmerEndingStats = programmingService.GetWirelessProgrammerStatistics();
                                this._aidEndingStats = programmingService.GetWirelessAidStatistics(CommunicationAgent.WirelessDiagnosticsInstrumentHandle, this._instrument, this._instrument.InstrumentAddress);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        this.SilentCancel();
                        // Invoked asynchronously so that the callback does not run under
                        // _failurePercentageLock on the comm thread.
                        this._oneTimeCallback.BeginInvoke(this, null, null);
                    }
                }
            }
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        public byte FailedTransactionPercentage
        {
            get
            {
                lock (this._failurePercentageLock)
                {
                    if (this._totalTransactions == 0)
                    {
                        return 0;
                    }
                    else
                    {
                        // Worked example: 3 failed out of 40 total gives 7.5, which Convert.ToByte
                        // rounds to 8; the result never exceeds 100.
                        return Convert.ToByte(((double)(this._failedTransactions) / (double)(this._totalTransactions)) * 100);
                    }
                }
            }
        }

        public XmlDocument ProgrammerStartingStats
        {
            get { return this._programmerStartingStats; }
        }

        public XmlDocument ProgrammerEndingStats
        {
            get { return this._programmerEndingStats; }
        }

        public XmlDocument AidStartingStats
        {
            get { return this._aidStartingStats; }
        }

        public XmlDocument AidEndingStats
        {
            get { return this._aidEndingStats; }
        }
    }
}
