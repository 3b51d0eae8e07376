using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology
{
    namespace Communications.Tasks
    {
#if !NON_INJECTED
        [Obfuscation(Exclude = true)]
#endif
        internal class TaskGetReceiverID : CommunicationAgent.Task
        {
            private static readonly ILog _log = LogManager.GetLogger(typeof(TaskGetReceiverID));

            private static readonly StringBuilder _loggingStringBuilder = new StringBuilder();
            private static int _attemptsSinceLastLog = 0;

            private ReceiverIDCatalog _ridCatalog;

            private bool _ignoreReadyCheck;

            private object _lock = new object();

            private const int ATTEMPTS_BETWEEN_LOGS = 10;

            public TaskGetReceiverID(AsyncCallback userCallback, Object stateObject, CommunicationAgent commAgent, Side side, ReceiverIDCatalog ridCatalog, bool ignoreReadyCheck)
                : base(userCallback, stateObject, commAgent, side)
            {
                _ridCatalog = ridCatalog;
                _ignoreReadyCheck = ignoreReadyCheck;
            }


            public override bool IsWriteTask => false;

            public override bool AbortOnWriteFailure => false;

            public ReceiverIDResults ReceiverDataResults { get; private set; }

            public override void ExecuteBodyOnCommThread()
            {
                lock (_lock)
                {
                    if (Side == Side.Binaural)
                    {
                        throw new ArgumentException("Invalid side argument for TaskGetReceiverID.");
                    }

                    var instrument = CommunicationAgent._instruments[Side];
                    var handle = instrument.HiaAudiologyInstrumentHandle;
                    var service = CommunicationAgent.GetInitializedProgrammingService();

                    var data = service.GetReceiverData(handle, _ignoreReadyCheck);
                    ReceiverDataResults = new ReceiverIDResults(ReceiverIDStatus.DataNotReady, 0, 0);
                    if (data != null)
                    {
                        ReceiverDataResults = data.Count() > 3
                            ? ReceiverIDResults.ParseFromDigitalReceiverData(data, instrument.Side)
                            : ReceiverIDResults.ParseFromResistiveReceiverData(data, _ridCatalog);
                    }

                    this.LogResultsAndCounts(ReceiverDataResults, new int[] { ReceiverDataResults.Count1, ReceiverDataResults.Count2 });
                }
            }

            private void LogResultsAndCounts(ReceiverIDResults resistiveIdResults, int[] ridCounts)
            {
                if(_log.IsDebugEnabled)
                {
                    if (_loggingStringBuilder.Length == 0)
                    {
                        _loggingStringBuilder.Append("TaskGetResistiveID Results :: ");
                    }

                    _loggingStringBuilder.Append(this.Side.ToString() + ": ");
                    if (ridCounts != null)
                    {
                        _loggingStringBuilder.Append("(");
                        foreach (int count in ridCounts)
                        {
                            _loggingStringBuilder.Append(" " + count);
                        }

                        _loggingStringBuilder.Append(" ) - ");
                    }

                    if (resistiveIdResults.Status != ReceiverIDStatus.Successful)
                    {
                        _loggingStringBuilder.Append(resistiveIdResults.Status + " | ");
                    }
                    else
                    {
                        _loggingStringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}/{3} | ",
                                                            resistiveIdResults.Side != Side.Undefined ? resistiveIdResults.Side.ToString() : string.Empty,
                                                            resistiveIdResults.ReceiverType,
                                                            resistiveIdResults.Output,
                                                            resistiveIdResults.Gain));
                    }

                    _attemptsSinceLastLog++;
                    if (_attemptsSinceLastLog % ATTEMPTS_BETWEEN_LOGS == 0)
                    {
                        _log.Debug(_loggingStringBuilder);
                        _attemptsSinceLastLog = 0;
                        _loggingStringBuilder.Clear();
                    }
                }
            }
        }
    }
}
