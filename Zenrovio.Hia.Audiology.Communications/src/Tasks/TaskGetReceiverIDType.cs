/*
 * Queries the receiver ID type of one instrument side and converts the integer code from the
 * programming service into a ReceiverIDType value. The instrument handle and the service come from
 * the communication agent rather than from parameters. The whole lookup runs under a per-task
 * lock.
 */
using System;
using System.Reflection;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    class TaskGetReceiverIDType : CommunicationAgent.Task
    {
        /// <summary>
        /// Per-instance lock object; it serialises runs of ExecuteBodyOnCommThread on this same
        /// task object only.
        /// </summary>
        private object _lock = new object();

        public TaskGetReceiverIDType(
            System.AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent,
            Side side)
            : base(userCallback, stateObject, commAgent, side)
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

        /// <summary>
        /// Gets the receiver type.
        /// </summary>
        /// <value>The indicated receiver type.</value>
        public ReceiverIDType ReceiverIDType { get; private set; }

        /// <summary>
        /// This method does the actual work of getting the receiver type
        /// on the programmer thread.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            lock (_lock)
            {
                // Binaural is rejected because the lookup reads a single instrument from the
                // agent's per-side collection.
                if (this.Side == Side.Binaural)
                    throw new ArgumentException("Invalid side argument for TaskGetReceiverIDType.");

                Instrument instrument = this.CommunicationAgent._instruments[this.Side];
                IAudiologyInstrumentHandle audiologyInstrumentHandle = instrument.HiaAudiologyInstrumentHandle;
                IProgrammingService service = this.CommunicationAgent.GetInitializedProgrammingService();

                int returnValue = service.GetReceiverIDType(audiologyInstrumentHandle);
                // Set before the switch, so a code the switch does not list still ends up as
                // Unknown.
                ReceiverIDType = Hia.Audiology.Communications.ReceiverIDType.Unknown;
                // Code mapping: 1 gives ResistiveID and 2 gives DigitalID. Code 0, or any other
                // number such as 7, gives Unknown.
                switch (returnValue)
                {
                    case 0:
                        ReceiverIDType = Hia.Audiology.Communications.ReceiverIDType.Unknown; break;
                    case 1:
                        ReceiverIDType = Hia.Audiology.Communications.ReceiverIDType.ResistiveID; break;
                    case 2:
                        ReceiverIDType = Hia.Audiology.Communications.ReceiverIDType.DigitalID; break;
                    default:
                        ReceiverIDType = Hia.Audiology.Communications.ReceiverIDType.Unknown; break;
                }
            }
        }
    }
}
