/*
 * Puts a discovered wireless aid into ship mode. It assigns the aid to its side, waits up to six
 * seconds for the connection, detects the aid and powers it off. The finally block then stops the
 * connection, removes the instrument from the agent and silently cancels the task, on success and
 * on failure. With a programmer that is not wireless, the body does nothing except that cleanup.
 */
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    public class TaskPowerOffInstrument : CommunicationAgent.Task
    {
        private readonly WirelessAidDiscoveryInfo _aidDiscoveryInfo;

        public TaskPowerOffInstrument(
            System.AsyncCallback userCallback ,
            object stateObject ,
            CommunicationAgent commAgent ,
            WirelessAidDiscoveryInfo wirelessAidDiscoveryInfo )
            : base( userCallback , stateObject , commAgent )
        {
            _aidDiscoveryInfo = wirelessAidDiscoveryInfo;
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        public override bool AbortOnProgrammerFailure
        {
            get { return false; }
        }

        public override void ExecuteBodyOnCommThread()
        {
            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
            try
            {
                if (CommunicationAgent.IsProgrammerWireless())
                {
                    // Undefined here means the agent has no free side to connect on, so the
                    // power-off cannot start.
                    if (CommunicationAgent.GetUnconnectedSide() == Side.Undefined)
                    {
                        string strMessage = String.Format( "There are no open connections available to power off {0} aid (Ship Mode)" , _aidDiscoveryInfo.Side.ToString() );
                        throw new AudiologyException( strMessage );
                    }

                    // Busy-waits by polling IsInstrumentConnected until the side connects or six
                    // seconds have passed since startTime.
                    DateTime startTime = System.DateTime.Now;
                    bool first = true;
                    while (!programmingService.IsInstrumentConnected( _aidDiscoveryInfo.Side )
                        && ((System.DateTime.Now - startTime) < new System.TimeSpan( 0 , 0 , 6 )))
                    {
                        // The side assignment is requested only on the first pass of the loop;
                        // later passes only poll.
                        if (first)
                        {
                            programmingService.AssignAidToASide( _aidDiscoveryInfo.Side , _aidDiscoveryInfo.ConnectionAddress , true , true );
                            first = false;
                        }
                    }
                    if (programmingService.IsInstrumentConnected( _aidDiscoveryInfo.Side ))
                    {
                        int? optionalAppId = null;
                        // An AppId of 0 is treated as not set, and Detect receives null instead;
                        // an AppId of 5, for example, is passed as 5.
                        if (_aidDiscoveryInfo.AppId != default(int))
                            optionalAppId = _aidDiscoveryInfo.AppId;

                        IAudiologyInstrumentHandle instrumentHandle = programmingService.Detect( _aidDiscoveryInfo.Side , optionalAppId );
                        programmingService.PowerOffInstrument( instrumentHandle );
                    }
                    else
                    {
                        string strMessage = String.Format( "{0} aid failed to connect (Ship Mode)" , _aidDiscoveryInfo.Side.ToString() );
                        throw new AudiologyException( strMessage );
                    }
                }
            }
            finally
            {
                // Runs whether or not an exception was thrown above, so the connection to the
                // aid's address is stopped on both the success and failure paths.
                programmingService.StopOneConnection( _aidDiscoveryInfo.ConnectionAddress );
                try
                {
                    // Any exception from removing the instrument is swallowed so that SilentCancel
                    // still runs.
                    CommunicationAgent.RemoveInstrument( _aidDiscoveryInfo.Side );
                }
                catch
                { }
                SilentCancel();
            }
        }
    }
}
