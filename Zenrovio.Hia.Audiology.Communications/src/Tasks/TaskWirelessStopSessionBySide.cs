using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;


namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// This task will stop the wireless connection session to the specified side
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskWirelessStopSessionBySide : CommunicationAgent.Task
    {
        #region Constructor
        /// <summary>
        /// Create a Wireless Stop Session By Side Task
        /// </summary>
        /// <param name="userCallback">The user callback</param>
        /// <param name="stateObject">The user state object</param>
        /// <param name="commAgent">The CommunicationAgent</param>
        /// <param name="side">The side value</param>
        public TaskWirelessStopSessionBySide(AsyncCallback userCallback,
                                      object stateObject,
                                      CommunicationAgent commAgent,
                                      Side side)
            : base(userCallback, stateObject, commAgent)
        {
            if (side == Side.Right || side == Side.Left)
            {
                this.Side = side;
            }
            else
            {
                // Any Side other than Left or Right is rejected, because the address and the
                // instrument entry are looked up for a single ear.
                throw new ArgumentException("Side must be Left or Right ONLY", "side");
            }
        }
        #endregion
        /// <summary>
        /// Determines if this is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Determines whether or not to abort the task if the write fails.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Execute the body of this task on the communications thread
        /// </summary>
        /// <param name="programmingService">The programming service</param>
        /// <param name="rightInstrumentHandle">Handle to the Right instrument</param>
        /// <param name="leftInstrumentHandle">Handle to the Left instrument</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // Does nothing for a non-wireless programmer. The instrument keeps its connection
            // status in that case.
            if (this.CommunicationAgent.IsProgrammerWireless())
            {
                string address = programmingService.GetWirelessProtocolAddressFromChannel(this.Side);
                programmingService.StopOneConnection(address);

                // Local state is updated only after the connection stop returns without throwing.
                this.CommunicationAgent._instruments[this.Side].ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                this.CommunicationAgent._instruments[this.Side].InSharcSession = false;
            }
        }
    }
}
