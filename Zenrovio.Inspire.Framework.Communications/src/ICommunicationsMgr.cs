using System;
using System.Collections.Generic;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Exposes properties and methods that can be used to co-ordinate communications with patient instruments
    /// at both a client and server level.
    /// </summary>
    public interface ICommunicationsMgr
    {
        #region Properties / Methods / Events

        /// <summary>
        /// <para>Indicates whether Inspire should perform automatic programming whenever a change to an instrument's parameters
        /// is detected or whether this action should be delayed until a specific action is performed by the user.</para>
        /// </summary>
        bool AutoProgram { get; set; }

        /// <summary>
        /// <para>Returns the instance of CommunicationAgent that is coordinating the communication with the patient from the current client machine.</para>
        /// </summary>
        CommunicationAgent Agent { get; }

        /// <summary>
        /// Returns True if a programmer has successfully been instantiated.
        /// Because a programmer doesn't have to be connected, we can only safely return true if the programmer object exists. 
        /// </summary>
        bool IsHIPROProgrammerConnected { get; }

        /// <summary>
        /// Returns true if the Communication Agent is currently opened and able to communicate.
        /// </summary>
        bool HasValidCommunicationAgent { get; }

        /// <summary>
        /// The member has the same name as its interface type. Inside implementers, an unqualified
        /// use of the name can refer to either the property or the type.
        /// </summary>
        ICommunicationWorkFlowModel ICommunicationWorkFlowModel { get; }

        /// <summary>
        /// Read-only here, so callers can only observe a transition and cannot start or end one
        /// through this interface.
        /// </summary>
        bool IsProgrammerTransitionInProgress { get; }

        /// <summary>
        ///  Used to determine in STARTUP file whether or not to prompt the user to check for missing shells.
        /// </summary>
        bool ShouldProceedWithDiscovery { get; set; }

        /// <summary>
        /// This takes no arguments and returns nothing. Any failure shows only through other
        /// members such as HasValidCommunicationAgent.
        /// </summary>
        void InitializeAgent();

        /// <summary>
        /// This is a query only and does not change any programmer state.
        /// </summary>
        bool IsNullProgrammer();
        /// <summary>
        /// Called on startup, to get the programmers connected and initialized
        /// </summary>
        /// <param name="beginInvoke"> beginInvoke delegate method</param>
        /// <param name="commUI">typically -- the app (implements ICommunicationsUI).</param>
        /// <param name="catalogId"> Catalog Version</param>
        /// <param name="checksumOnRead"> Flag to indicate if instrument mainMemory should be read with checksum recalculation</param>
        /// <param name="allowSharc">Allow sharc processing</param>
        /// <param name="currentWirelessRFProfile">The from eeprom location for the personal profile. Only used for personal wireless instruments.</param>
        void Startup(IBeginInvoke beginInvoke,
                    ICommunicationsUI commUI,
                    int catalogId,
                    bool checksumOnRead,
                    bool allowSharc,
                    byte currentWirelessRFProfile,
                    FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);

        /// <summary>
        /// Pairs with Startup.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Returns the connected instrument on this side if any else null.
        /// </summary>
        /// <param name="side">side to look at, Left or Right</param>
        IAudiologyInstrument GetAudiologyInstrumentConnected(Side side);

        /// <summary>
        /// This is separate from GetAudiologyInstrumentConnected, so the instrument in the session
        /// and the one currently connected on a side may differ.
        /// </summary>
        IAudiologyInstrument GetAudiologyInstrumentInSession(Side side);

        /// <summary>
        /// Returns the programming service interface if connected else null.
        /// </summary>
        IProgrammingService GetProgrammingService();

        /// <summary>
        /// Returns the FeatureCommandAgent based on which side is passed in.
        /// </summary>
        /// <param name="side">Left or Right</param>
        /// <returns>the appropriate featurecommand agent based on the instrument in the session</returns>
        FeatureCommandAgent GetFeatureCommandAgent(Side side);

        /// <summary>
        /// Provides access to audiometer functionality.
        /// </summary>
        /// <param name="isCloudFitting">Indicates whether fitting is Cloud or not.</param>
        /// <returns>Reference to audiometer manager interface.</returns>
        IAudiometerManager GetAudiometerManager(bool isCloudFitting);
        
        /// <summary>
        /// Gets the name of the active communications programmer with the active side attached
        /// or returns "No Programmer" if there is none.
        /// </summary>
        /// <param name="useInvariantName">true to return the InvariantDisplayName of the active communications programmer otherwise use the DisplayName</param>
        /// <returns>The name of the active communications programmer</returns>
        string GetCurrentDisplayableProgrammerName(bool useInvariantName = false);

        /// <summary>
        /// If there are any messages in the translated error collection, attempt to redisplay so the error collection also gets cleared.
        /// </summary>
        void RedisplayReadErrors(Side side);

        /// <summary>
        /// This function is used to start a targeted discovery to identify a pair of wireless devices as having been
        /// re-paired after a factory reset.
        /// </summary>
        /// <param name="rightTargetedAddress">The right audio accessory address</param>
        /// <param name="leftTargetedAddress">The left audio accessory address</param>
        void StartTargetedWirelessDiscovery(string rightTargetedAddress, string leftTargetedAddress);

        /// <summary>
        /// Used to start wireless discovery using this programmer.
        /// Client to server call.
        /// If both the session & selected instrument are null, start discovery for both sides.
        /// </summary>
        /// <param name="isPassive">Whether or not to look for aids passively, or using the locator antenna.</param>
        /// <param name="isOnGetStarted">Whether or not we are on the get started screen.</param>
        void StartWirelessDiscovery(bool isPassive, bool isOnGetStarted);

        /// <summary>
        /// Used to stop wireless discovery using this programmer.
        /// Client to server call.
        /// </summary>
        void StopWirelessDiscovery(bool async = false);

        /// <summary>
        /// Reads a wireless instrument.
        /// </summary>
        /// <param name="nodeAddress">The aid discovery node address</param>
        /// <param name="side">The side being read.</param>
        /// <param name="mustConnectUnsecured">Flag indicating whether the instrument must attempt to connect unsecured (e.g. SLE).</param>
        /// <param name="isPublicAddress">Flag indicates using public address to read.</param>
        void ReadWirelessInstrument(String nodeAddress, Side side, bool mustConnectUnsecured, bool isPublicAddress);

        /// <summary>
        /// Stops the asynchronous get aid connection status operation
        /// </summary>
        void StopInstrumentConnectionStatus();

        /// <summary>
        /// Stops the asynchronous get aid connection status operation
        /// </summary>
        void StopInstrumentConnectionStatus(Side side);

        /// <summary>
        /// Call synchronously before calling StopInstrumentConnectionStatus() so that we go through all of the cleanup steps
        /// in the GetInstrumentConnectionStatusWorkflow.
        /// </summary>
        void WaitForInstrumentConnectionStatusWorkflowFinished(Side side);

        /// <summary>
        /// Starts reseting a wireless aid's single side power mode.
        /// </summary>
        /// <param name="discovery">The discovery info.</param>
        /// <param name="side">The side.</param>
        /// <param name="state">The state.</param>
        /// <returns>The async result</returns>
        IAsyncResult StartResetWirelessAidSide(WirelessAidDiscoveryInfo discovery, Side side, object state);

        /// <summary>
        /// Ends the process of resetting the wireless aid's single side power mode.
        /// </summary>
        /// <param name="ar">The async result</param>
        void EndResetWirelessAidSide(IAsyncResult ar);

        /// <summary>
        /// Triggered when a wireless aid single side power reset had completed (regardless of success/failure).
        /// </summary>
        event WirelessResetAidSideCompleteEventHandler WirelessResetAidSideComplete;

        /// <summary>
        /// Powers off the wireless instrument.
        /// </summary>
        /// <param name="discovery">The discovery info.</param>
        void PowerOffWirelessAid(WirelessAidDiscoveryInfo discovery);

        /// <summary>
        /// Presents the wireless tone.
        /// </summary>
        /// <param name="aidDiscInfo">The discovery aid information</param>
        /// <param name="interval">The time interval between tones.</param>
        /// <param name="duration">The length of the tone.</param>
        /// <param name="count">The number of tones to present.</param>
        /// <param name="additionalLevel">The additional level to present (dB HL)</param>
        /// <param name="frequency">The frequency of the tone to present(in Hertz)</param>
        /// <param name="audiogram">The audiogram instance</param>
        /// <param name="stateObject">The state object.</param>
        /// <returns>An IAsyncResult instance for the present process</returns>
        IAsyncResult PresentTone(WirelessAidDiscoveryInfo aidDiscInfo, TimeSpan interval, TimeSpan duration, byte count, int additionalLevel, int frequency, Audiogram audiogram, object stateObject);

        /// <summary>
        /// Ends the wireless tone presentation.
        /// </summary>
        void EndPresentTone(IAsyncResult ar);

        /// <summary>
        /// Aborts the wireless tone presentation.
        /// </summary>
        /// <param name="result">The present tone result</param>
        void CancelPresentTone(IAsyncResult result, WirelessAidDiscoveryInfo discovery);

        /// <summary>
        /// Triggered when a wireless aid present tone communications sequence has produced a completion event.
        /// </summary>
        event WirelessPresentToneCompleteEventHandler WirelessPresentToneCompleteEvent;

        /// <summary>
        /// Starts the async workflow that will be used to determine the instrument's connection status
        /// </summary>
        /// <returns>The async result</returns>
        IAsyncResult StartBeginGetInstrumentConnectionStatus();

        /// <summary>
        /// Starts the async workflow that will be used to determine the instrument's connection status
        /// </summary>
        /// <returns>The async result</returns>
        IAsyncResult StartBeginGetInstrumentConnectionStatus(Side side);

        /// <summary>
        /// Performs the wireless environment diagnostics.
        /// </summary>
        /// <returns>The diagnostics results</returns>
        int[] PerformWirelessEnvironmentDiagnostics();

        /// <summary>
        /// Returns bool TRUE if the Programmer is BLE!
        /// </summary>
        /// <returns>true if BLE</returns>
        bool IsProgrammerWireless();

        /// <summary>
        /// Returns bool TRUE if the Programmer is a Remote!
        /// </summary>
        /// <returns>true if Remote</returns>
        bool IsProgrammerRemote();

        /// <summary>
        /// Public setter, so any caller can change this flag. Code that reads it must not assume
        /// only the manager sets it.
        /// </summary>
        bool FittingStarting { get; set; }

        /// <summary>
        /// Returns the last known status for the side, not a fresh query.
        /// </summary>
        bool GetLastInstrumentConnectionStatus(Side side);

        /// <summary>
        /// Pairs with SetForceAidDisconnect. The flag is kept per side.
        /// </summary>
        bool GetForceAidDisconnect(Side side);

        /// <summary>
        /// This sets the value read back by GetForceAidDisconnect for the same side only.
        /// </summary>
        void SetForceAidDisconnect(Side side, bool forceDisconnect);

        /// <summary>
        /// Function to handle disconnecting of an instrument
        /// </summary>
        /// <param name="side">Side being disconnected</param>
        void DisconnectAid(Side side);

        /// <summary>
        /// Get translated communications help error message of most severe condition for an side
        /// </summary>
        /// <param name="side">Side being queried</param>
        string GetTranslatedGenericCommunicationsErrorMessage(Side side);

        /// <summary>
        /// Pairs with SetVoiceLanguageInEEPROM. Both take a side and an integer position.
        /// </summary>
        int GetVoiceLanguageInEEPROM(Side side);

        /// <summary>
        /// The position is a plain int, so no range is enforced by this signature.
        /// </summary>
        void SetVoiceLanguageInEEPROM(Side side, int position);

        /// <summary>
        /// Gets the last received window status coil current state (internal use only).
        /// </summary>
        /// <returns><c>True</c> if the communications are muted on the wire; otherwise <c>false</c></returns>
        bool GetLastKnownMuteState(Side side);

        /// <summary>
        /// This is reported per side. InitialReadCompleteChanged announces changes to it.
        /// </summary>
        InstrumentContentTypes GetInitialReadComplete(Side side);

        bool IsInstrumentCurrentlyLiveOnWire(Side side);

        /// <summary>
        /// This is returned per side, so the left and right data are queried separately.
        /// </summary>
        IInstrumentConnectionData GetInstrumentConnectionData(Side side);

        /// <summary>
        /// Both session instruments are passed as object, so their types are not checked at compile
        /// time.
        /// </summary>
        void StartNewFitting(Side side, FittingType fittingType, GenericPair<IStartFittingAid> startFittingAid, Object rightSessionInstrument, Object leftSessionInstrument);

        /// <summary>
        /// When terminateCommunications is false, the fitting ends but the communication link is
        /// left to the caller.
        /// </summary>
        void TerminateFitting(Side side, bool terminateCommunications);

        /// <summary>
        /// Pairs with RestoreAidToOriginalTimeConstants for the same side.
        /// </summary>
        void SetAidToFastTimeConstants(Side side);

        /// <summary>
        /// Undoes SetAidToFastTimeConstants for the given side.
        /// </summary>
        void RestoreAidToOriginalTimeConstants(Side side);

        void Reset();

        /// <summary>
        /// Public setter, so any caller can change whether discovery after Reset is skipped.
        /// </summary>
        bool IgnoreDiscoveryAfterReset { get; set; }

        /// <summary>
        /// This is a string handle, the same kind of value that
        /// ICommunicationsController.SaveSelectedProgrammerHandle receives.
        /// </summary>
        string ProgrammerHandle { get; }

        bool AllowSharc { get; }

        bool IsProgrammerSuppressedSharc { get; }

        bool IsProgrammerZenvaTec { get; }

        /// <summary>
        /// This is reported per side. LiveDisconnectedModeChanged announces transitions.
        /// </summary>
        bool IsInLiveDisconnectedMode(Side side);

        bool IsSideInLiveFitting(Side side);

        /// <summary>
        /// HasPendingChangesToWriteChanged announces when this becomes known.
        /// </summary>
        bool HasPendingChangesToWrite(Side side);

        bool IsProgrammerConnected();

        bool IsProgrammerOpen();

        /// <summary>
        /// Determines whether the specified side instrument is connected.
        /// </summary>
        /// <param name="side">Side of the aid</param>
        /// <returns>boolean</returns>
        bool InstrumentIsConnected(Side side);

        /// <summary>
        /// Determines if audio feature interface needs to be reinitialized for the instrument on specified side
        /// </summary>
        /// <param name="side">The side</param>
        bool AFINeedsReInitialization(Side side);

        /// <summary>
        /// The name marks this as synchronous, unlike FlushPendingWriteTransactionAsync, which
        /// returns an IAsyncResult.
        /// </summary>
        void WritePendingUpdatesSynchronouslyForActiveSide(Side side);

        /// <summary>
        /// postAction is a parameterless callback, and memoryIndex is a plain int with no range
        /// enforced by the signature.
        /// </summary>
        void ActivateMemory(Side side, int memoryIndex, Action postAction);

        void ConfigureFBCInitialization(Side side);

        void FinishPendingTasks();

        bool IsLiveFittingActiveForEitherSide();

        /// <summary>
        /// This overload takes no notifyUser flag. The other overload lets the caller choose
        /// whether the user is told.
        /// </summary>
        void ForceLiveDisconnectedMode(Side side);

        void ForceLiveDisconnectedMode(Side side, bool notifyUser);

        void ForcePermanentLiveDisconnectedMode(Side side);

        void HandleExceptionIfNeeded(Side side, string errorMsg, Exception exception);

        /// <summary>
        /// This returns an IAsyncResult, so callers track completion through it rather than by
        /// blocking.
        /// </summary>
        IAsyncResult FlushPendingWriteTransactionAsync(Side side);

        /// <summary>
        /// Pairs with RestoreAidFromSubjectiveSpaceTimeConstants through
        /// SetAidToSubjectiveSpaceTimeConstants. The flag chooses whether the change reaches
        /// EEPROM.
        /// </summary>
        void InitiateSubjectiveSpaceProgramForActiveSides(bool writeToEEPROM);

        void InitiateSubjectiveSpaceTinnitusProgramForActiveSides(bool writeToEEPROM);

        void ReadRAMMemoryBlocksForSoundPoint(bool isSoundPointTinnitus);

        void ReadMemoryBlocksForBluetoothAccessoryPairing(Side side);

        /// <summary>
        /// This takes a memory index but no side, unlike most members here, so it is not per side.
        /// </summary>
        void SetAidToSubjectiveSpaceTimeConstants(int memoryIndex);

        /// <summary>
        /// This undoes SetAidToSubjectiveSpaceTimeConstants and takes no side.
        /// </summary>
        void RestoreAidFromSubjectiveSpaceTimeConstants();

        void SetRTDOn(Side side, bool rtdOn);

        /// <summary>
        /// Raises BadRemoteProgrammerPassword from outside the manager.
        /// </summary>
        void FireBadRemoteProgrammerPasswordEvent();

        /// <summary>
        /// Takes a side and returns a Side value, which may name a different side than the one
        /// passed in.
        /// </summary>
        Side GetMustUpgradeSide(Side side);

        ConnectedInstrument GetInstrument(Side side);

        void SetTinnitusStimulusForMemory(Side side, int memoryIndex, bool enable);

        /// <summary>
        /// selectedBandIndexes is enumerated by the implementation, so a lazy sequence is evaluated
        /// at that point.
        /// </summary>
        void MuteTinnitusBandsForMemory(Side side, int memoryIndex, IEnumerable<int> selectedBandIndexes);

        void SetTinnitusBandsToWizardLevels(Side side, int memoryIndex, IEnumerable<int> selectedBandIndexes, bool useMinimumDetectionLevels);

        /// <summary>
        /// Levels are keyed by band index. A band missing from the dictionary has no level
        /// supplied.
        /// </summary>
        void SetTinnitusBandsToDigitalLevels(Side side, int memoryIndex, Dictionary<int, Double> digitalLevelsPerBand);

        /// <summary>
        /// Triggered whenever a session has pending changes to be written or to indicate
        /// that when trying to read aids, we have pending writes.
        /// Typically we handle this event in the status bar in the programmer status window.
        /// </summary>
        event WritePendingChangedEventHandler WritePendingChanged;

        /// <summary>
        /// Triggered whenever a session has transitioned in our out of the live disconnected mode.
        /// The app will typically handle this event in the programmer status window but this is optional, since it also can 
        /// be handled by the ShowSessionController.
        /// </summary>
        event LiveDisconnectedModeChangedEventHandler LiveDisconnectedModeChanged;

        /// <summary>
        /// Triggered when it is known whether or not a session has pending data to be written.
        /// </summary>
        event EventHandler HasPendingChangesToWriteChanged;

        /// <summary>
        /// Triggered whenever the initial read of a set of aids is complete or only partially complete for either the left, right or both sides.
        /// For a session reader, this event will typically be fired twice - initially when the reader finishes and then again ~1/2 a second later after
        /// the virtual client has set the session up.  The app typically does handle this event in both the session reader and the session software (updating the 
        /// programmer status window and opening/closing the status window if necessary based on the initial read information).
        /// </summary>
        event InitialReadCompleteChangedEventHandler InitialReadCompleteChanged;

        /// <summary>
        /// <para> Triggered whenever there is an update of what has been read from or written to configurable parameters on the instrument.</para>
        /// </summary>
        event ReadCompleteChangedEventHandler ReadCompleteChanged;

        /// <summary>
        /// Provides notification of important changes in the communications connection status
        /// to a patient instrument.
        /// </summary>
        event InstrumentConnectionStatusChangedEventHandler InstrumentConnectionStatusChanged;

        /// <summary>
        /// Notifies the Inspire software that there is some change happening with communications or the instrument that will
        /// ultimately signal the end of the fitting.
        /// </summary>
        event InstrumentTransitionWhileInFittingEventHandler InstrumentTransitionWhileInFittingEvent;

        /// <summary>
        /// Notifies the Inspire software about the progress of the feedback cancel initialization
        /// </summary>
        event FeedbackCancelInitializationProgressEventHandler FeedbackCancelInitializationProgress;

        /// <summary>
        /// Notifies the Inspire software about the progress of the receiver gain setup.
        /// </summary>
        event ReceiverGainChangeProgressEventHandler ReceiverGainChangeProgress;

        /// <summary>
        /// Adjusting Upgrade Event to show Ship Settings progress when going from HA3 -> HA4 firmware
        /// </summary>
        event SetToShipSettingsProgressEventHandler SetToShipSettingsProgress;

        /// <summary>
        /// Notifies the Inspire software about the progress of the HA Upgrade
        /// </summary>
        event HAFirmwareUpgradeProgressEventHandler FirmwareUpgradeProgress;

        /// <summary>
        /// Notifies the Inspire software about the progress of the real ear measurement including the progress 
        /// of the PRL Diffuse field and PRL Free field calibration measurement.
        /// </summary>
        event RealEarMeasurementProgressEventHandler RealEarMeasurementProgress;

        /// <summary>
        /// Raised after a communications controller action guarantees that a session has just finished reading in updates due to communication activity.
        /// This action is triggered by a call to ApplyReadTransaction, which is called by communications controller after CommWorkFlow is
        /// guaranteed to have just finished executing ProcessWriteTransactions due to some event (database open, level change, hardware change, etc.)
        /// Think read/write synchronization events.
        /// This is a hook for subscribers to connect with that want to do somethign after communication activity has completed since internally
        /// we kick off asynchronous events only.
        /// </summary>
        event EventHandler BeforeApplyReadTransaction;

        /// <summary>
        /// Raised after a communications controller action guarantees that a session has just finished reading in updates due to communication activity.
        /// This action is triggered by a call to ApplyReadTransaction, which is called by communications controller after CommWorkFlow is
        /// guaranteed to have just finished executing ProcessWriteTransactions due to some event (database open, level change, hardware change, etc.)
        /// Think read/write synchronization events.
        /// This is a hook for subscribers to connect with that want to do somethign after communication activity has completed since internally
        /// we kick off asynchronous events only.
        /// </summary>
        event EventHandler AfterApplyReadTransaction;

        /// <summary>
        /// Raised after the instrument has entered/exited the demo mode.
        /// </summary>
        event EventHandler DemoModeChanged;

        /// <summary>
        /// Gets a value indicating whether entering demo mode is currently 'safe'.
        /// </summary>
        bool OkToEnterDemoMode { get; }

        /// <summary>
        /// Notifies the client software that an aid has been read with the repeat password LayerID and the SHARC key
        /// does not match the programmer's private key or that the programmer fails HMAC checksum validation.
        /// </summary>
        event EventHandler BadRemoteProgrammerPassword;

        /// <summary>
        /// Indicates whether or not a programmer failure should display a pop up error.
        /// If this is the case, the error will still appear in the communications error collection.
        /// </summary>
        bool SuppressProgrammerFailureEvent { get; set; }

        /// <summary>
        /// Takes no side, so it covers the fitting workflow as a whole.
        /// </summary>
        void AbortFittingWorkflow();

        /// <summary>
        /// idxMem is a plain int, and the enabled flag is paired with it.
        /// </summary>
        void SetCrosDemoModeEnabled(bool enabled, int idxMem);

        /// <summary>
        /// This sets the flag without enabling anything; SetCrosDemoModeEnabled is the member that
        /// takes a memory index.
        /// </summary>
        void SetIsCrosDemoModeFlag(bool value);

        /// <summary>
        /// Read-only here. SetIsCrosDemoModeFlag is the setter-style member for it.
        /// </summary>
        bool IsInCrosDemoMode { get; }

        bool IsExitingCrosDemoMode { get; set; }

        /// <summary>
        /// This is the only way to change OkToEnterDemoMode through this interface, since that
        /// property has no setter.
        /// </summary>
        void SetOkToEnterDemoMode(bool isOkToEnterDemoMode);
        /// <summary>
        /// Flag to indicate that FW upgrade is in progress
        /// </summary>
        bool IsUpgradingFirmware { get; }

        /// <summary>
        /// Set when we kick off a factory reset workflow so we don't consider an aborted workflow as a disconnected instrument.
        /// </summary>
        bool DontFullyProcessInstrumentDueToFactoryReset{get;set;}

        /// <summary>
        /// if true, will skip restarting discovery after the completion of stop detect aid tone.
        /// </summary>
        bool IgnoreRestartingDiscoveryAfterStopDetectAidTone { get; set; }

        /// <summary>
        /// Replaces the incomplete read on the instrument because the workflow has been finished using FFU.
        /// </summary>
        void OverrideIncompleteReadFlagDueToFFU();
        #endregion
    }
}
