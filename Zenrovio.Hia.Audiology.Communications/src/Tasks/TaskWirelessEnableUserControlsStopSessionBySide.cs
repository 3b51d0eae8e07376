using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Framework.Logging;


namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// This task will attempt to re-enable the user controls on the specified side and stop the session on that side
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskWirelessEnableUserControlsStopSessionBySide : CommunicationAgent.Task
    {
        /// <summary>
        /// Create a task used to re-enable user controls and stop a wireless session
        /// </summary>
        /// <param name="userCallback">User Callback</param>
        /// <param name="stateObject">User Object</param>
        /// <param name="commAgent">Communication Agent Object</param>
        /// <param name="side">Side Selector</param>
        public TaskWirelessEnableUserControlsStopSessionBySide(AsyncCallback userCallback,
                                      object stateObject,
                                      CommunicationAgent commAgent,
                                      Side side)
            : base(userCallback, stateObject, commAgent)
        {
            // Error check the side to process, must be either Right or Left
            if (side == Side.Right || side == Side.Left)
            {
                this.Side = side;
            }
            else
            {
                // Any Side other than Left or Right is rejected, because the wireless address and
                // the instrument entry below are looked up for one ear at a time.
                throw new ArgumentException("Side must be Left or Right ONLY", "side");
            }
        }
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
        }/// <summary>
        /// Execute the body of this task on the communications thread
        /// </summary>
        /// <param name="programmingService">The programming service</param>
        /// <param name="rightInstrumentHandle">Handle to the Right instrument</param>
        /// <param name="leftInstrumentHandle">Handle to the Left instrument</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // Controls are re-enabled only while that side is connected. A failure is logged at
            // Info level and swallowed, so the session is still stopped below.
            if (this.CommunicationAgent._instruments[this.Side].ConnectionStatus == InstrumentConnectionStatus.Connected)
            {
                try
                {
                    IAudiologyInstrumentHandle audiologyInstrument = leftInstrumentHandle != null ? leftInstrumentHandle : rightInstrumentHandle;
                    programmingService.EnableAidControls(audiologyInstrument, true);
                }
                catch (Exception e)
                {
                    BasicLogManager.GetLogger(this.GetType()).Info(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Unable to re-enable user controls on {0}", this.Side), e);
                }
            }

            // Only a wireless programmer has a per-side session to stop. The local status is
            // cleared only after StopOneConnection returns, so if that call throws, the status is
            // left as it was.
            if (this.CommunicationAgent.IsProgrammerWireless())
            {
                string address = programmingService.GetWirelessProtocolAddressFromChannel(this.Side);
                programmingService.StopOneConnection(address);
                this.CommunicationAgent._instruments[this.Side].ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                this.CommunicationAgent._instruments[this.Side].InSharcSession = false;
            }
        }
    }
}
