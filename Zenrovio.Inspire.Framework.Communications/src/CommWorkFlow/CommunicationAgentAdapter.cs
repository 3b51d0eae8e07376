using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow
{
    /// <summary>
    /// Adaptor class for IAudiologyCommunicationsAgent
    /// </summary>
    public class CommunicationAgentAdapter : ICommunicationAgentAdapter
    {
        private readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(CommunicationAgentAdapter));

        readonly FittingCommunicationAgent _agent;

        /// <summary>
        /// Gets the communication manager associated with the current flow
        /// </summary>
        public ICommunicationsMgr CommunicationsMgr { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationAgentAdapter" /> class.
        /// </summary>
        public CommunicationAgentAdapter(FittingCommunicationAgent agent, ICommunicationsMgr commMgr)
        {
            _agent = agent;
            CommunicationsMgr = commMgr;
        }

        public ICommunicationAgentAdapter CreateAdapterForSameAgent()
        {
            // The new adapter shares the same agent and communications manager, so events and
            // tasks go to the same underlying connection, while the adapter's own flags such as
            // IsWorkflowActive start fresh.
            return new CommunicationAgentAdapter(_agent, CommunicationsMgr);
        }

        public event ProgrammerStatusEventHandler ProgrammerStatusChanged
        {
            // The event accessors forward straight to the agent, so handlers are held by the agent
            // and keep firing until they are removed, even after this adapter is no longer
            // referenced.
            add { _agent.ProgrammerStatusChanged += value; }
            remove { _agent.ProgrammerStatusChanged -= value; }
        }

        public event ProgrammerFailureEventHandler ProgrammerFailureEvent
        {
            add { _agent.ProgrammerFailureEvent += value; }
            remove { _agent.ProgrammerFailureEvent -= value; }
        }

        public event InstrumentConnectionStatusEventHandler InstrumentConnectionStatusChanged
        {
            add { _agent.InstrumentConnectionStatusChanged += value; }
            remove { _agent.InstrumentConnectionStatusChanged -= value; }
        }

        public event InstrumentConnectionStatusEventHandler InstrumentConnectionStatusUpdated
        {
            add { _agent.InstrumentConnectionStatusUpdated += value; }
            remove { _agent.InstrumentConnectionStatusUpdated -= value; }
        }

        public event InstrumentEventHandler InstrumentEvent
        {
            add { _agent.InstrumentEvent += value; }
            remove { _agent.InstrumentEvent -= value; }
        }

        public event WirelessAidLevelsUpdatedEventHandler WirelessAidLevelsUpdated
        {
            add { _agent.WirelessAidLevelsUpdated += value; }
            remove { _agent.WirelessAidLevelsUpdated -= value; }
        }

		 public event ProgressEventHandler ProgressEvent
        {
            add { _agent.ProgressEvent += value; }
            remove { _agent.ProgressEvent -= value; }
        }
        public event REMProgressEventHandler REMProgressEvent
        {
            add
            {
                _agent.REMProgressEvent += value;
            }
            remove
            {
                _agent.REMProgressEvent -= value;
            }
        }
        public event FBCInitProgressEventHandler FBCInitProgressEvent
        {
            add
            {
                _agent.FBCInitProgressEvent += value;
            }
            remove
            {
                _agent.FBCInitProgressEvent -= value;
            }
        }
        public event HAFirmwareUpgradeProgressEventHandler HAFirmwareUpgradeProgressEvent
        {
            add
            {
                _agent.HAFirmwareUpgradeProgressEvent += value;
            }
            remove
            {
                _agent.HAFirmwareUpgradeProgressEvent -= value;
            }
        }

        public event BatteryLowEventHandler BatteryLow
        {
            // The wireless events are held by the agent's WirelessEvents object rather than the
            // agent itself, so subscribing here attaches to that object.
            add { _agent.WirelessEvents.BatteryLow += value; }
            remove { _agent.WirelessEvents.BatteryLow -= value; }
        }

        public event ChannelErrorEventHandler ChannelError
        {
            add { _agent.WirelessEvents.ChannelError += value; }
            remove { _agent.WirelessEvents.ChannelError -= value; }
        }

        public event PowerOffEventHandler PowerOff
        {
            add { _agent.WirelessEvents.PowerOff += value; }
            remove { _agent.WirelessEvents.PowerOff -= value; }
        }

        public event SystemErrorEventHandler SystemError
        {
            add { _agent.WirelessEvents.SystemError += value; }
            remove { _agent.WirelessEvents.SystemError -= value; }
        }

        public event EventHandler<WirelessAidsDiscoveredEventArgs> WirelessAidsDiscoveredStatusChanged
        {
            add { _agent.WirelessAidsDiscoveredStatusChanged += value; }
            remove { _agent.WirelessAidsDiscoveredStatusChanged -= value; }
        }

        /// <summary>
        /// Returns true or false if the aid supports the given feature
        /// </summary>
        /// <param name="side">the side (left/right)</param>
        /// <param name="supportedFeature">the feature we need to check support for</param>
        public bool AidSupportsFWDefinitionFeature(Side side, FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            return _agent.AidSupportsFWDefinitionFeature(side, supportedFeature);
        }

        /// <summary>
        /// Begins the asynchronous read transaction for the specified side.
        /// </summary>
        /// <param name="readInstructions">The instructions describing the blocks to read.</param>
        /// <param name="userCallback">The method to call when the task completes.</param>
        /// <param name="stateObject">The user state object to pass back.</param>
        /// <returns></returns>
        public IAsyncResult BeginReadTransaction( ReadTransactionInstructions readInstructions, System.AsyncCallback userCallback, object stateObject)
        {
            return _agent.BeginReadTransaction(readInstructions, userCallback, stateObject);
        }

        /// <summary>
        /// Applies the read transaction.
        /// </summary>
        /// <param name="readTransaction">The read transaction.</param>
        public void ApplyReadTransaction(IInstrumentReadTransaction readTransaction)
        {
            _agent.ApplyReadTransaction(readTransaction);
        }

        /// <summary>
        /// Applies the read transaction.
        /// </summary>
        /// <param name="readTransaction">The read transaction.</param>
        /// <param name="syncAdjustments">If true then adjustments will be syncronized.</param>
        public void ApplyReadTransaction(IInstrumentReadTransaction readTransaction, bool syncAdjustments)
        {
            _agent.ApplyReadTransaction(readTransaction, syncAdjustments);
        }

        /// <summary>
        /// Begins the programmer recovery.
        /// </summary>
        /// <param name="ac">The AC.</param>
        /// <param name="stateObject">The state object.</param>
        /// <returns>The <see cref="IAsyncResult"/></returns>
        public IAsyncResult BeginProgrammerRecovery(AsyncCallback ac, object stateObject)
        {
            return _agent.BeginProgrammerRecovery(ac, stateObject);
        }

        public void EndProgrammerRecovery(IAsyncResult asyncResult)
        {
            _agent.EndProgrammerRecovery(asyncResult);
        }

        /// <summary>
        /// Begins the close programming service.
        /// </summary>
        /// <param name="userCallback">The user callback.</param>
        /// <param name="stateObject">State of the object.</param>
        /// <returns>The <see cref="IAsyncResult"/></returns>
        public IAsyncResult BeginCloseProgrammingService(AsyncCallback userCallback, object stateObject)
        {
            return _agent.BeginCloseProgrammingService(userCallback, stateObject);
        }

        /// <summary>
        /// Creates the instrument.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public IAudiologyInstrument CreateInstrument(Side side)
        {
            return _agent.CreateInstrument(side);
        }

        /// <summary>
        /// Gets the instrument.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public IAudiologyInstrument GetAudiologyInstrument(Side side)
        {
            return _agent.GetAudiologyInstrument(side);
        }

        /// <summary>
        /// Gets the feature command agent.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public FeatureCommandAgent GetFeatureCommandAgent(Side side)
        {
            return _agent.GetFeatureCommandAgent(side);
        }

        /// <summary>
        /// Sets the voice language in EEPROM.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="position">The position.</param>
        public void SetVoiceLanguageInEEPROM(Side side, Int32 position)
        {
            _agent.SetVoiceLanguageInEEPROM(side, position);
        }

        /// <summary>
        /// Gets the connection status for the specified side
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>The <see cref="InstrumentConnectionStatus"/></returns>
        public InstrumentConnectionStatus GetLastInstrumentConnectionStatus(Side side)
        {
            return _agent.GetLastInstrumentConnectionStatus(side);
        }

        /// <summary>
        /// Gets the programmer connection status.
        /// </summary>
        /// <returns>The <see cref="ProgrammerStatus"/></returns>
        public ProgrammerStatus GetProgrammerConnectionStatus()
        {
            // TaskZero is passed as the timeout-like argument, so the status query is built
            // without the waits that the connection-status task below is given.
            TaskGetProgrammerStatus task = new TaskGetProgrammerStatus(null, null, _agent, TimeSpan.Zero);
            try
            {
                _agent.ExecuteTask(task);
            }
            catch (ObjectDisposedException e)
            {
                _log.Debug("Exception caught while getting programmer connection status - agent is disposed.", e);
                return ProgrammerStatus.NotConnected;
            }
            // The status is only read from the task after ExecuteTask returns; reading it before
            // would give whatever the task held before running.
            return task.ProgrammerStatus;
        }

        /// <summary>
        /// Gets the frequency band.
        /// </summary>
        public byte GetFrequencyBand()
        {
            TaskGetFrequencyBand task = new TaskGetFrequencyBand(null, null, _agent);
            _agent.ExecuteTask(task);
            return task.GetFrequencyBand();
        }

        /// <summary>
        /// Gets the temporary frequency band.
        /// </summary>
        public byte GetTemporaryFrequencyBand()
        {
            TaskGetTemporaryFrequencyBand task = new TaskGetTemporaryFrequencyBand(null, null, _agent);
            _agent.ExecuteTask(task);
            return task.GetTemporaryFrequencyBand();
        }

        /// <summary>
        /// Sets the frequency band.
        /// </summary>
        /// <param name="frequencyBand">The frequency band.</param>
        public void SetFrequencyBand(byte frequencyBand)
        {
            TaskSetFrequencyBand task = new TaskSetFrequencyBand(null, null, _agent, frequencyBand);
            _agent.ExecuteTask(task);
        }

        /// <summary>
        /// Sets the temporary frequency band.
        /// </summary>
        /// <param name="frequencyBand">The frequency band.</param>
        public void SetTemporaryFrequencyBand(byte frequencyBand)
        {
            TaskSetTemporaryFrequencyBand task = new TaskSetTemporaryFrequencyBand(null, null, _agent, frequencyBand);
            _agent.ExecuteTask(task);
        }

        /// <summary>
        /// Gets the wireless programmer channel data.
        /// </summary>
        public XmlDocument GetWirelessProgrammerChannelData()
        {
            TaskGetWirelessProgrammerChannelData task = new TaskGetWirelessProgrammerChannelData(null, null, _agent);
            _agent.ExecuteTask(task);
            return task.GetProgrammerChannelData();
        }

        /// <summary>
        /// Performs a Programmer Recovery
        /// </summary>
        public void ProgrammerRecovery()
        {
            TaskProgrammerRecovery task = new TaskProgrammerRecovery(null, null, _agent);
            _agent.ExecuteTask(task);
        }

        /// <summary>
        /// Queries the instrument connection status for the specified side.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>The <see cref="InstrumentConnectionStatus"/></returns>
        public InstrumentConnectionStatus GetInstrumentConnectionStatus(Side side)
        {
            // The polling interval comes from SDKAppSettings in milliseconds, so a setting of 500
            // gives a TimeSpan of half a second between status polls.
            CommunicationAgent.TaskGetInstrumentConnectionStatus task = new CommunicationAgent.TaskGetInstrumentConnectionStatus(null, null, _agent, side, TimeSpan.Zero, new TimeSpan(0, 0, 0, 0, SDKAppSettings.AudiologyCommunicationsPollingIntervalInMs));
            _agent.ExecuteTask(task);
            // The result is looked up by the same side that was queried, so the task is expected
            // to fill StatusDictionary with an entry for that side; a missing key throws
            // KeyNotFoundException.
            return task.StatusDictionary[side];
        }

        /// <summary>
        /// Closes the programming service.
        /// </summary>
        public void CloseProgrammingService()
        {
            try
            {
                // Cancel any (long) wireless connection tasks before we queue a request to close out the programmer
                _agent.CancelOpenProgrammingService();
                TaskCloseProgrammingService task = new TaskCloseProgrammingService(_agent, null, null, false);
                _agent.ExecuteTask(task);
            }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Gets wireless programmer's udid and channel
        /// </summary>
        public string ProgrammerHandle
        {
            get { return _agent.ProgrammerHandle; }
        }

        /// <summary>
        /// If programmer is wireless, read wireless adjustments updated flag
        /// </summary>
        /// <returns>true if wireless flag is updated, false if wired programmer</returns>
        public bool IsProgrammerWireless()
        {
            return _agent.IsProgrammerWireless();
        }

        /// <summary>
        /// Gets a value indicating whether the current flow is active.
        /// </summary>
        public bool IsWorkflowActive { get; set; }

        /// <summary>
        /// Gets a value indicating whether the current flow is forcing the aid to disconnect.
        /// </summary>
        public bool ForceAidDisconnect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether wireless discovery is passive.
        /// </summary>
        public bool IsDiscoveryPassive { get; set; }

        /// <summary>
        /// Determines if Inspire should execute a ping task.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="span">The timespan between aid interactions.</param>
        /// <returns></returns>
        public bool ShouldExecutePingTask(Side side, TimeSpan span)
        {
            return _agent.ShouldExecutePingTask(side, span);
        }

        /// <summary>
        /// Gets the wireless discovery method.
        /// </summary>
        /// <param name="isPassive">if set to <c>true</c> [is passive].</param>
        /// <param name="isOnGetStarted">if set to <c>true</c> [is on get started].</param>
        public WirelessDiscoveryMethod GetWirelessDiscoveryMethod(bool isPassive, bool isOnGetStarted)
        {
            //Are the aids in session right now? Then we don't want to mess with them.
            if (_agent.IsInSharcSession(Side.Binaural))
            {
                return WirelessDiscoveryMethod.IgnoreInSession;
            }
            // Off the get-started page the passive flag makes no difference; only on that page
            // does it choose between repeated and one-time discovery.
            if (!isOnGetStarted)
            {
                return WirelessDiscoveryMethod.DiscoverOnOtherPage;
            }
            if (isPassive)
            {
                return WirelessDiscoveryMethod.DiscoverOnGetStartedAlwaysDiscover;
            }
            else
            {
                return WirelessDiscoveryMethod.DiscoverOnGetStartedOnce;
            }
        }

        /// <summary>
        /// Set the send discovery age out command, available for Rhodium and Hermano (limited RF) Programmer firmware.
        /// </summary>
        /// <param name="enableDiscoveryAgeOut">Whether to enable or disable Discovery Age Out.</param>
        public void EnableDiscoveryAgeOut(bool enableDiscoveryAgeOut)
        {
            TaskEnableDiscoveryAgeOut task = new TaskEnableDiscoveryAgeOut(enableDiscoveryAgeOut, null, null, _agent);
            _agent.ExecuteTask(task);
        }

        /// <summary>
        /// Sets the wireless discovery mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void SetWirelessDiscoveryMode(DiscoveryMode mode)
        {
            TaskSetDiscoveryMode task = new TaskSetDiscoveryMode(mode, null, null, _agent);
            _agent.ExecuteTask(task);
        }

        /// <summary>
        /// Gets the discovery results.
        /// </summary>
        /// <param name="pollFrequency">Amount of time between wireless discovery collection calls.</param>
        /// <param name="flushDiscoveryInfoOnFirstCollection">Whether to flush all historical results or not.</param>
        /// <param name="shouldProceedWithDiscoveryPredicate">Evaluates to false if discovery should stop.</param>
        /// <returns></returns>
        public List<WirelessAidDiscoveryInfo> CollectDiscoveryResults(TimeSpan pollFrequency, bool flushDiscoveryInfoOnFirstCollection, Func<bool> shouldProceedWithDiscoveryPredicate = null)
        {
            TaskCollectDiscoveryResults task = new TaskCollectDiscoveryResults(null, null, _agent, pollFrequency, flushDiscoveryInfoOnFirstCollection, shouldProceedWithDiscoveryPredicate);
            _agent.ExecuteTask(task);
            // A null node set is turned into an empty list, so callers can always iterate the
            // result without a null check.
            if (task.Nodes == null)
                return new List<WirelessAidDiscoveryInfo>();
            // ToList copies the nodes into a fresh list, so changes the caller makes to it do not
            // reach the task's collection.
            return task.Nodes.ToList();
        }

        /// <summary>
        /// Initiates the wireless connection.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="address">The address.</param>
        /// <param name="mustConnectUnsecured">if set to <c>true</c> then connect unsecured, else secured.</param>
        /// <param name="isPublicAddress">if set to <c>true</c> if address is the public address; otherwise, false.</param>
        public void InitiateWirelessConnection(Side side, string address, bool mustConnectUnsecured, bool isPublicAddress)
        {
            TaskInitiateWirelessConnection task = new TaskInitiateWirelessConnection(null, null, _agent, side, address, mustConnectUnsecured, isPublicAddress);
            _agent.ExecuteTask(task);
        }

        /// <summary>
        /// Completes the wireless connection.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        public bool CompleteWirelessConnection(Side side, string address)
        {
            TaskCompleteWirelessConnection task = new TaskCompleteWirelessConnection(null, null, _agent, side, address);
            _agent.ExecuteTask(task);
            // The return value reports whether the connection completed; a false result comes back
            // as a value rather than as an exception.
            return task.HasConnectionBeenCompleted;
        }

        /// <summary>
        /// Closes the wireless connection on the specified side.
        /// </summary>
        /// <param name="side">The side.</param>
        public void StopWirelessSessionBySide(Side side)
        {
            TaskWirelessStopSessionBySide task = new TaskWirelessStopSessionBySide(null, null, _agent, side);
            _agent.ExecuteTask(task);
        }

        /// <summary>
        /// [BLE Only] Enables user controls and stops BLE session using Annotate command instead of Close.
        /// </summary>
        /// <param name="side">The side (Left, Right or Both) for which to stop session.</param>
        public void EnableUserControlsAndStopWirelessSessionBySide(Side side)
        {
            TaskWirelessEnableUserControlsStopSessionBySide task = new TaskWirelessEnableUserControlsStopSessionBySide(null, null, _agent, side);
            _agent.ExecuteTask(task);
        }

        public IAudiologyIdentityMda Identify(Side side)
        {
            return _agent.Identify(side);
        }

        /// <summary>
        /// Changes the Manufacturer ID in the instrument. NOTE, this will make the aid LOCKED.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="productLineID"></param>
        public void ChangeManufacturer(Side side, int productLineID)
        {
            _agent.ChangeManufacturer(side, productLineID);
        }

        /// <summary>
        /// Set user controls enabled or disabled
        /// </summary>
        /// <param name="side">Side of the aid(s) for which to set user controls</param>
        /// <param name="enabled">True to enable user controls, false to disable user controls</param>
        public void SetUserControlsEnabled(Side side, bool enabled)
        {
            // The enable and disable requests run through the agent's task queue in the same way
            // as the other task-based calls.
            _agent.ExecuteTask(new TaskEnableAidControls(null, null, _agent, side, enabled));
        }

        /// <summary>
        /// Executes the read transaction.
        /// </summary>
        /// <param name="readTransaction">The read transaction.</param>
        public void Read(IInstrumentReadTransaction readTransaction)
        {
            // The one-argument overload reads without generating read data.
            Read(readTransaction, false);
        }

        /// <summary>
        /// Executes the read transaction and generates read data.
        /// </summary>
        /// <param name="readTransaction">The read transaction.</param>
        /// <param name="generateReadData">If true, read data will be generated.</param>
        public void Read(IInstrumentReadTransaction readTransaction, bool generateReadData)
        {
            // Reads started here are marked as user-initiated.
            _agent.ExecuteTask(new TaskReadTransaction(null, generateReadData, _agent, readTransaction, InstrumentOperationInitiator.Consumer));
        }

        /// <summary>
        /// Gets the wireless aid levels.
        /// </summary>
        public WirelessAidLevels GetWirelessAidLevels(Side side)
        {
            TaskGetWirelessAidLevels task = new TaskGetWirelessAidLevels(null, null, _agent, side);
            _agent.ExecuteTask(task);
            return task.GetLevels();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the fitting side has changed.
        /// </summary>
        public bool HasFittingSideChanged { get; set; }

        /// <summary>
        /// Gets the cannot upgrade side.
        /// </summary>
        /// <param name="fittingSide">The fitting side.</param>
        /// <returns></returns>
        public Side GetCannotUpgradeSide(Side fittingSide)
        {
            // The result starts from Side.None and only gains the sides that qualify, so no
            // qualifying side yields Side.None.
            SideHelper result = new SideHelper(Side.None);

            SideHelper sides = new SideHelper(fittingSide);
            // Each single side of the fitting side is checked in turn; a fitting side of Both is
            // checked as left and right separately.
            foreach (Side side in sides.SingleSideIterator)
            {
                var info = _agent.GetFirmwareUpgradeInfo(side);
                // A side is counted here when an update is required but none is available, which
                // is the opposite case to GetMustUpgradeSide.
                if (info.UpdateRequired && !info.UpdateAvailable)
                {
                    // Adding both single sides makes the result Both, for example left and right
                    // both requiring an update that is not available.
                    result.Add(side);
                }
            }

            return result.Side;
        }

        /// <summary>
        /// Gets the must upgrade side.
        /// </summary>
        /// <param name="fittingSide">The fitting side.</param>
        /// <returns></returns>
        public Side GetMustUpgradeSide(Side fittingSide)
        {
            SideHelper result = new SideHelper(Side.None);

            SideHelper sides = new SideHelper(fittingSide);
            foreach (Side side in sides.SingleSideIterator)
            {
                var info = _agent.GetFirmwareUpgradeInfo(side);
                // A side must upgrade only when an update is both required and available; a side
                // needing an update with none available goes to GetCannotUpgradeSide instead.
                if (info.UpdateRequired && info.UpdateAvailable)
                {
                    result.Add(side);
                }
            }

            return result.Side;
        }

        /// <summary>
        /// Gets the fitting MDA which contains transactional electroacoustic data.  Most common data access methods can be found on this interface.
        /// </summary>
        /// <param name="side">Side of device to retrieve instrument interface.</param>
        /// <returns></returns>
        public IFittingMdaV1 GetFittingMda(Side side)
        {
            // This is a direct cast, so an object from FittingMda that does not implement
            // IFittingMdaV1 throws InvalidCastException instead of returning null.
            return (IFittingMdaV1)_agent.FittingMda(side);
        }

        /// <summary>
        /// Synchronizes the mute status.
        /// </summary>
        /// <param name="side">The side.</param>
        public void SynchronizeMuteStatus(Side side)
        {
            _agent.GetFeatureCommandAgent(side).SynchronizeMuteStatus();

        }

        /// <summary>
        /// Synchronizes the active memory.
        /// </summary>
        /// <param name="side">The side.</param>
        public void SynchronizeActiveMemory(Side side)
        {
            _agent.GetFeatureCommandAgent(side).SynchronizeActiveMemory();
        }

        /// <summary>
        /// Gets the reboot status of the aid.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public bool GetRebootStatus(Side side)
        {
            return _agent.GetFeatureCommandAgent(side).GetRebootStatus();
        }

        /// <summary>
        /// Writes the transaction.
        /// </summary>
        /// <param name="writeTransaction">The write transaction.</param>
        public void WriteTransaction(IInstrumentWriteTransaction writeTransaction)
        {
            _agent.WriteTransaction(writeTransaction);
        }

        /// <summary>
        /// Temporary backward compatibility method
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public InstrumentContentTypes GetBlocksRead(Side side)
        {
            return _agent.GetBlocksRead(side);
        }

        /// <summary>
        /// Creates the read transaction.
        /// </summary>
        /// <param name="instructions">The instructions for reading memory blocks.</param>
        /// <returns>The IInstrumentReadTransaction</returns>
        public IInstrumentReadTransaction CreateReadTransaction(ReadTransactionInstructions instructions)
        {
            return _agent.CreateReadTransaction(instructions);
        }

        /// <summary>
        /// Gets the last programmer status.
        /// </summary>
        /// <returns></returns>
        public ProgrammerStatus GetLastProgrammerStatus()
        {
            return _agent.GetLastProgrammerStatus();
        }

        public void ClearCurrentInstrumentState(Side side)
        {
            _agent.ClearCurrentInstrumentState(side);
        }

        public bool IsInCrosDemoMode
        {
            // The CROS demo state lives on the communications manager, so every adapter sharing
            // that manager sees the same value.
            get { return CommunicationsMgr.IsInCrosDemoMode;}
        }
        public bool IsExitingCrosDemoMode 
        { 
            get { return CommunicationsMgr.IsExitingCrosDemoMode;} 
            set { CommunicationsMgr.IsExitingCrosDemoMode = value;}
        }
        
        public ReceiverIDResults GetReceiverIDResults(Side side, Manufacturer currentManufacturer)
        {
            // Any failure while finding the catalog, the instrument or the results gives null, so
            // callers cannot tell a failure apart from an instrument that is not in fitting.
            try
            {
                ReceiverIDCatalog resistiveIDCatalog = DetermineResistiveIDCatalogForManufacturer(currentManufacturer);

                ConnectedInstrument instrument = CommunicationsMgr.GetInstrument(side);

                // Receiver ID results are only requested for an instrument currently in fitting;
                // otherwise null is returned without asking the agent.
                if (instrument.IsCurrentlyConnectedInstrumentInFitting)
                {
                   // False is passed as the third argument on every call from here.
                   return _agent.GetResistiveIDResults(side, resistiveIDCatalog, false);
                }
            }
            catch 
            {
                return null;
            }
            return null;
        }

        private ReceiverIDCatalog DetermineResistiveIDCatalogForManufacturer(Manufacturer currentManufacturer)
        {
            // Only Unitron has its own catalog; every other manufacturer, including unknown
            // values, falls back to the Zenrovio catalog.
            if (currentManufacturer == Manufacturer.Pelvitix)
            {
                return ReceiverIDCatalog.Pelvitix;
            }
            else
            {
                return ReceiverIDCatalog.Default;
            }
        }
    }
}
