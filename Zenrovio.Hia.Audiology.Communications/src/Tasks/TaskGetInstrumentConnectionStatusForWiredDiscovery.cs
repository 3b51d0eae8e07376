/*
 * Pings one side's instrument through a wired programmer and, when the instrument has just
 * appeared, runs detection to fill in its firmware definition handle. The outcome is written both
 * to the shared Instrument object's ConnectionStatus and to this task's
 * InstrumentConnectionStatus. The task's result stays Error unless the programmer reports
 * Connected. An exception from the ping or from detection is held until the instrument's status
 * has been updated, and is then rethrown.
 */
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetInstrumentConnectionStatusForWiredDiscovery : CommunicationAgent.Task
    {
        InstrumentConnectionStatus _InstrumentConnectionStatus;

        public TaskGetInstrumentConnectionStatusForWiredDiscovery(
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

        public InstrumentConnectionStatus InstrumentConnectionStatus
        {
            get { return _InstrumentConnectionStatus; }
        }

        /// <summary>
        /// This method does the actual work of detect on the programmer thread.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            // Preset to Error, so the value stays Error when the check is skipped because the
            // programmer is not connected, and also when an exception is rethrown below.
            _InstrumentConnectionStatus = InstrumentConnectionStatus.Error;

            // Ping is only valid while the programmer is connected
            if (CommunicationAgent.GetLastProgrammerStatus() == ProgrammerStatus.Connected)
            {
                IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
                Instrument instrument = CommunicationAgent.GetInstrument(Side);
                // Captured before the ping so that a change from NotConnected to Connected can be
                // recognised afterwards.
                InstrumentConnectionStatus currentConnectionStatus = instrument.ConnectionStatus;
                bool connectedFlag;
                Exception pingException = null;
                InstrumentConnectionStatus newConnectionStatus;

                // An exception from this call is stored rather than propagated, so the
                // instrument's status can still be written before the exception is rethrown.
                try
                {
                    // Do this first, to ensure that the connection handle is created
                    connectedFlag = programmingService.IsInstrumentConnected(Side);
                }
                catch (Exception e)
                {
                    BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                    pingException = e;
                    connectedFlag = false;
                }

                // Example: a throwing ping gives Error, a ping that returns true gives Connected,
                // and one that returns false gives NotConnected.
                if (pingException != null)
                    newConnectionStatus = InstrumentConnectionStatus.Error;
                else
                    newConnectionStatus = connectedFlag ? InstrumentConnectionStatus.Connected : InstrumentConnectionStatus.NotConnected;

                // If we weren't connected, and we should be connected now, check if we detect
                if (pingException == null && currentConnectionStatus == InstrumentConnectionStatus.NotConnected && newConnectionStatus == InstrumentConnectionStatus.Connected)
                {
                    // Detection runs only on a NotConnected to Connected change, so an instrument
                    // already marked Connected is not detected again on every ping.
                    try
                    {
                        HybridIdNotFoundException hybridIdNotFoundException;
                        // A HybridIdNotFoundException, whether reported through the out parameter
                        // or thrown, is stored on the instrument instead of failing the task. The
                        // firmware definition handle is assigned only on the path that does not
                        // throw.
                        instrument.FirmwareDefinitionHandle = programmingService.Detect(Side, null, out hybridIdNotFoundException);
                        BasicLogManager.GetLogger(GetType()).Info("Detect succeeded. FirwareDefinitionHandle is " + instrument.FirmwareDefinitionHandle);
                        instrument.ExceptionDuringDetect = hybridIdNotFoundException;
                    }
                    catch (HybridIdNotFoundException ex)
                    {
                        BasicLogManager.GetLogger(GetType()).Info("Detect succeeded. FirwareDefinitionHandle is " + instrument.FirmwareDefinitionHandle);
                        instrument.ExceptionDuringDetect = ex;
                    }
                    catch (Exception e)
                    {
                        // Any other detection failure marks the instrument NotConnected rather
                        // than Error, and the exception is rethrown after that status has been
                        // stored.
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                        pingException = e;
                        newConnectionStatus = InstrumentConnectionStatus.NotConnected;
                    }
                }

                BasicLogManager.GetLogger(GetType()).Info("Ping - OrigConnectionStatus = " + currentConnectionStatus + ": NewConnectionStatus = " + newConnectionStatus + ":" + Side);

                // Report the current connection state to the instrument object
                instrument.ConnectionStatus = newConnectionStatus;

                // Rethrowing here skips the assignment below, so the task's own result stays Error
                // while the instrument shows the new status.
                if (pingException != null) throw pingException;

                _InstrumentConnectionStatus = newConnectionStatus;
            }
        }
    }
}
