using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    /// <summary>
    ///     Task to complete the wireless connection.
    /// </summary>
    public class TaskCompleteWirelessConnection : CommunicationAgent.Task {
        /// <summary>
        /// Kept so the failure path can stop exactly this connection on the programmer.
        /// </summary>
        private readonly string _Address;

        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>This is for communication diagnostic purpose only. A diag tracking system would need to know</remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }

        /// <summary>
        ///     CompleteTasks
        /// </summary>
        /// <param name="callback">A callback to be run on completion.</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">comm agent</param>
        /// <param name="side">The side of this task</param>
        /// <param name="address"> </param>
        public TaskCompleteWirelessConnection(AsyncCallback callback, object stateObject, CommunicationAgent commAgent,
            Side side, string address) : base(callback, stateObject, commAgent, side) {
            _Address = address;
        }

        /// <summary>
        ///     Completes the wireless connection if the instrument is connected.
        /// </summary>
        /// <param name="programmingService">the programming service to use</param>
        /// <param name="rightInstrumentHandle">a right instrument handle</param>
        /// <param name="leftInstrumentHandle">a left instrument handle</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            // If the instrument is not connected, no detection is attempted and
            // HasConnectionBeenCompleted is left false rather than throwing.
            if (programmingService.IsInstrumentConnected(_side)) {
                BasicLogManager.GetLogger(GetType()).Info("TaskInitiateWirelessConnection is completing wireless connection");
                CompleteWirelessConnection(programmingService);
                HasConnectionBeenCompleted = true;
            } else {
                HasConnectionBeenCompleted = false;
            }
        }

        /// <summary>
        /// Indicates whether this task actually completed the wireless connection or not.
        /// </summary>
        public bool HasConnectionBeenCompleted { get; private set; }

        /// <summary>
        ///     CompleteWirelessConnection
        /// </summary>
        /// <param name="programmingService"></param>
        private void CompleteWirelessConnection(IProgrammingService programmingService) {
            // Any failure here stops the connection on the programmer before rethrowing, so one
            // side of a paired fitting is not left connected on its own.
            try {
                #region Given the _AvailableInstruments dictionary set the FirmwareDefinitionHandle for this instrument.
                var instrument = CommunicationAgent._instruments[_side];

                var oldConnectionStatus = instrument.ConnectionStatus;
                // An AppId of 0 from discovery is treated as unknown and passed to Detect as null.
                int? appId = null;
                var wirelessAidDiscoveryInfo = CommunicationAgent.WirelessAidDiscoveryInfos.GetValue(_side);
                if (wirelessAidDiscoveryInfo != null && wirelessAidDiscoveryInfo.AppId != 0) {
                    appId = wirelessAidDiscoveryInfo.AppId;
                }
                HybridIdNotFoundException err = null;
                // Detect may report a HybridIdNotFoundException through err; it is thrown only
                // when no handle came back, otherwise it is kept on the instrument.
                var firmwareDefinitionHandle = programmingService.Detect(_side, appId, out err);
                if (firmwareDefinitionHandle == null) {
                    if (err != null) {
                        throw err;
                    }
                    throw new InstrumentHandleNullException("Detect() returned a null handle");
                }
                
                // The handle must be set before the wireless aid levels are read and before the
                // status is set to Connected, so nothing sees a connected instrument without a
                // firmware definition.
                instrument.FirmwareDefinitionHandle = firmwareDefinitionHandle;
                instrument.ExceptionDuringDetect = err;
                #endregion

                    //update BILat (bilateral linked) flags
                    CommunicationAgent.TaskImplGetWirelessAidLevels(_side);

                #region Set InstrumentConnectionStatus in CommAgent instrument
                // Marked Connected only after detection and the level read both succeeded; any
                // earlier exception leaves the previous status in place.
                instrument.ConnectionStatus = InstrumentConnectionStatus.Connected;
                #endregion

                //now that we've successfully completed a wireless connection for this instrument, force disconnect next time this instrument is connecting via wired.
                instrument.ForceDisconnectOnWirelessIfProtocolException = false;
                // hack - InSharcSession for wireless
                instrument.InSharcSession = true;

            } catch (Exception exception) {
                //When Detection times out (i.e. InvalidAddressException) in TaskDetectInstrument.cs, an exception is thrown.  
                //This exception can be caught and handled by the Modules (i.e. CreateFittingNode.cs).  However, CompleteWirelessConnection(),
                //being the last step in a three part wireless connection, should clean up after itself in the event an exception occurs.  
                //CompleteWirelessConnection() cleans up after an exception by causing Sharc to stopOneConnection if the process fails.
                //The observed problem is this: half an address is breaking a connection, however, the other half is still connected.  This results in a
                //scenario where only one side of a connection (i.e. right aid) is connected even though the workspace expects both sides to be connected.
                //This also causes compounding problems in subsequent normal communications.
                BasicLogManager.GetLogger(GetType()).Info("Failure in CompleteWirelessConnection", exception);
                
                // Clean-up failure is only logged so that the original exception is still the one
                // reported.
                try {
                    programmingService.StopOneConnection(_Address);
                } catch (Exception ee) {
                    BasicLogManager.GetLogger(GetType()).Info(
                        "Unable to StopOneConnection on Sharc after failure in CompleteWirelessConnection", ee);
                }

                //HybridIdNotFound Custom Exception Needs to be caught by upper module.
                if (exception is HybridIdNotFoundException)
                {
                    // Rethrown unchanged so upper modules can catch the HybridIdNotFoundException
                    // type itself.
                    throw;
                }
                else
                {
                    // Every other failure is wrapped, keeping the original as the inner exception.
                    throw new InitiateWirelessConnectionTimeoutException(_side, "Unable to complete wireless connection", exception);
                }
            }
        }


    }
}
