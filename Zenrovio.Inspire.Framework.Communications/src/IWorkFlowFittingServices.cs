using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Interface to the implementation of Workflow Communications
    /// </summary>
    public interface IWorkflowFittingServices
    {
        /// <summary>
        /// Tells the workflow to put a side into a disconnected mode.
        /// </summary>
        /// <param name="side">The side that needs to go into a live disconnect mode.</param>
        /// <param name="notifyUser">Whether or not to notify the user with a messagebox.</param>
        void ForceLiveDisconnectedMode(Side side, Boolean notifyUser);

        /// <summary>
        /// Gets the translated generic communications error message.
        /// </summary>
        /// <param name="errorSide">The side.</param>
        /// <returns>translated generic communications error message</returns>
        String GetTranslatedGenericCommunicationsErrorMessage(Side errorSide);

        /// <summary>
        /// Handle exception and show to user, if an exception if passed in.
        /// </summary>
        /// <param name="errorSide">error side</param>
        /// <param name="erorMsg">error message</param>
        /// <param name="exception">exception to interpret and show.</param>
        void HandleExceptionIfNeeded(Side errorSide, String erorMsg, Exception exception);

        /// <summary>
        /// Starts a new fitting
        /// </summary>   
        /// <param name="side">The fitting side.</param>
        /// <param name="type">fitting type</param>
        /// <param name="startFittingAids">The start fitting aids information. Can be null/empty.</param>
        /// <param name="rightSessionInstrument">The right session instrument to use. Can be null if type isn't PerformanceUpdate.</param>
        /// <param name="leftSessionInstrument">The left session instrument to use. Can be null if type isn't PerformanceUpdate.</param>
        void StartNewFitting(Side side, FittingType type, GenericPair<IStartFittingAid> startFittingAids, Object rightSessionInstrument, Object leftSessionInstrument);

        /// <summary>
        /// Abort the fitting workflow
        /// </summary>
        void AbortFittingWorkflow();

        /// <summary>
        /// Determines if the programmer is wireless.
        /// </summary>
        /// <returns>Returns whether the programmer is wireless.</returns>
        Boolean IsProgrammerWireless();

        /// <summary>
        /// Returns the AI from a CEI, for the given side.
        /// </summary>
        /// <param name="side">The side to return the AI for</param>
        /// <returns>Returns the AI, if in session. Otherwise - null.</returns>
        IAudiologyInstrument GetAudiologyInstrumentInSession(Side side);

        /// <summary>
        /// Terminates an active fitting by synthesizing a read error. This will trigger
        /// closing down the dialog and subsequent disconneting from the instrument (if terminateCommunications is true).
        /// </summary>
        /// <param name="side">The side of the instrument to terminate.</param>
        /// <param name="terminateCommunications">Whether or not to also terminate communications while exiting</param>
        void TerminateFitting(Side side, Boolean terminateCommunications);

        /// <summary>
        /// Gets instrument connection data for a given side.
        /// </summary>
        /// <param name="side">The requested side.</param>
        /// <returns>The instrument connection data for the given side.</returns>
        IInstrumentConnectionData GetInstrumentConnectionData(Side side);

        /// <summary>
        /// Stops wireless discovery.
        /// </summary>
        void StopWirelessDiscovery();

        /// <summary>
        /// Reads a wireless instrument.
        /// </summary>
        /// <param name="nodeAddress">The address of the wireless instrument to read.</param>
        /// <param name="side">The side that the instrument is connected to.</param>
        /// <param name="mustConnectUnsecured">Indicates whether the instrument must connect in an unsecured manner</param>
        /// <param name="isPublicAddress">Determines if nodeAddress is a public or private bluetooth address</param>
        void ReadWirelessInstrument(String nodeAddress, Side side, Boolean mustConnectUnsecured, Boolean isPublicAddress);

        /// <summary>
        /// Stops instrument connection status.
        /// </summary>
        /// <param name="side">The side to stop reporting instrument connection status.</param>
        void StopInstrumentConnectionStatus(Side side);

        /// <summary>
        /// Gets the selected Session actionViewModel.
        /// </summary>
        /// <param name="selectedSession">Records the selected session.</param>
        /// <param name="side">the fitting side</param>
        /// <returns>The office fitting of the selected session.</returns>
        Object GetSelectedSessionOfficeFitting(Object selectedSession, Side side);

        /// <summary>
        /// Gets CROS device types of the office system fitting.
        /// </summary>
        /// <param name="selectedSession">The selected session action view model</param>
        /// <param name="leftCrosType">The left CROS device type of the office system fitting.</param>
        /// <param name="rightCrosType">The right CROS device type of the office system fitting.</param>
        void GetCrosDeviceTypesOfOfficeSystemFitting(Object selectedSession, out CrosBiCrosDeviceType? leftCrosType, out CrosBiCrosDeviceType? rightCrosType);

        /// <summary>
        /// Gets the audiogram composer.
        /// </summary>
        /// <param name="addingNewInstrument">If adding new Instrument or not.</param>
        /// <returns>The audiogram composer for the user specified side.</returns>
        Object GetAudiogramComposer(Boolean addingNewInstrument);

        /// <summary>
        /// Tells whether the Audiogram is Estimated Audiogram or Unmodified Real Ear Audiogram.
        /// </summary>
        /// <returns>Whether the Audiogram is Estimated </returns>
        bool GetIsUsingEstimatedAudiogramData();

        /// <summary>
        /// Creates a fitting condition object.
        /// </summary>
        /// <param name="selectedSession">The selected session.</param>
        /// <param name="objComposer">The audiogram composer.</param>
        /// <param name="ai">The AudiologyInstrument object that we need the Model IDs from.</param>
        /// <param name="type">The FittingType to send.</param>
        /// <param name="side">the active side in the Fitting UI.</param>
        /// <param name="addingNewInstrument">whether or not adding a new instrument</param>
        /// <param name="skipAudiogramConflict">if audiogram conflict should be skipped</param>
        /// <param name="isInFittingSession">is the fitting UI open or not.</param>
        /// <returns>fitting condition object.</returns>
        Object CreateLiveFittingWithCompatibleSessionCondition(Object selectedSession, Object objComposer, IAudiologyInstrument ai, FittingType type,
            Side side, Boolean addingNewInstrument, Boolean skipAudiogramConflict, bool isInFittingSession);

        /// <summary>
        /// Creates a FittingDataViewModel to use when we are starting a fitting session 
        /// while also trying to swap fit or use the current view. 
        /// Scenario: We are starting a session with a live aid on the left and right. but we are only trying to
        /// swapfit one side.
        /// i.e starting a session on the left aid but we want to swap fit to the left aid.
        /// </summary>
        /// <param name="selectedSession">Session that contains the base Fitting.</param>
        /// <param name="objComposer">The audiogram composer.</param>
        /// <param name="ai">The AudiologyInstrument object that we need the Model IDs from.</param>
        /// <param name="type">The FittingType to send.</param>
        /// <param name="side">the active side in the Fitting UI.</param>
        /// <param name="addingNewInstrument">whether or not adding a new instrument</param>
        /// <param name="skipAudiogramConflict">if audiogram conflict should be skipped</param>
        /// <param name="isInFittingSession">is the fitting UI open or not.</param>
        /// <returns>fitting condition object.</returns>
        Object CreateNewLiveFittingCondition(Object selectedSession, Object objComposer, IAudiologyInstrument ai, FittingType type, Side side, Boolean addingNewInstrument,
            Boolean skipAudiogramConflict, Boolean isInFittingSession);

        /// <summary>
        /// Creates a Fitting Data View Model to use when starting a fitting with an Live instrument
        /// but using the Current View.
        /// </summary>
        /// <param name="selectedSession">the selected view model.</param>
        /// <param name="ai">The AudiologyInstrument object that we need the Model IDs from.</param>
        /// <param name="type">The FittingType to send.</param>
        /// <param name="side">the active side in the Fitting UI.</param>
        /// <param name="addingNewInstrument">whether or not adding a new instrument</param>
        /// <param name="skipAudiogramConflict">if audiogram conflict should be skipped</param>
        /// <param name="isInFittingSession">is the fitting UI open or not.</param>
        /// <returns>fitting condition object.</returns>
        Object CreateFitWithCurrentViewFittingCondition(Object selectedSession, IAudiologyInstrument ai, FittingType type, Side side, Boolean addingNewInstrument,
            Boolean skipAudiogramConflict, Boolean isInFittingSession);

        /// <summary>
        /// Creates a fitting condition to be used when you are trying to do a swap fitting.
        /// </summary>
        /// <param name="selectedSession">the selected view model.</param>
        /// <param name="objComposer">The audiogram composer.</param>
        /// <param name="ai">The AudiologyInstrument object that we need the Model IDs from.</param>
        /// <param name="type">The FittingType to send.</param>
        /// <param name="side">the active side in the Fitting UI.</param>
        /// <param name="addingNewInstrument">whether or not adding a new instrument</param>
        /// <param name="skipAudiogramConflict">if audiogram conflict should be skipped</param>
        /// <param name="isInFittingSession">is the fitting UI open or not.</param>
        /// <param name="rightSessionInstrument">The right session instrument to use. Can be null if type isn't PerformanceUpdate.</param>
        /// <param name="leftSessionInstrument">The left session instrument to use. Can be null if type isn't PerformanceUpdate.</param>
        /// <returns>fitting condition object.</returns>
        Object CreateSwapFitFittingCondition(Object selectedSession, Object objComposer, IAudiologyInstrument ai, FittingType type, Side side, Boolean addingNewInstrument,
            Boolean skipAudiogramConflict, Boolean isInFittingSession, IAudiologyInstrument rightSessionInstrument, IAudiologyInstrument leftSessionInstrument);

        /// <summary>
        /// Creates a performance update fitting condition object.
        /// </summary>
        /// <param name="selectedSession">The selected session.</param>
        /// <param name="objComposer">The audiogram composer.</param>
        /// <param name="ai">The AudiologyInstrument object that we need the Model IDs from.</param>
        /// <param name="type">The FittingType to send.</param>
        /// <param name="side">the active side in the Fitting UI.</param>
        /// <param name="addingNewInstrument">whether or not adding a new instrument</param>
        /// <param name="skipAudiogramConflict">if audiogram conflict should be skipped</param>
        /// <param name="isInFittingSession">is the fitting UI open or not.</param>
        /// <returns>fitting condition object.</returns>
        Object CreatePerformanceUpdateFittingCondition(Object selectedSession, Object objComposer, IAudiologyInstrument ai, FittingType type, Side side,
            Boolean addingNewInstrument, Boolean skipAudiogramConflict, bool isInFittingSession);

        /// <summary>
        /// Create the UI Controllers
        /// </summary>
        /// <param name="fittingSide">The side to create fitting controller for</param>
        /// <param name="type">The type of fitting we are starting.</param>
        /// <param name="addingNewInstrument">whether or not we are adding a new instrument.</param>
        /// <param name="objFittingCondition">The fitting condition object.</param>
        void CreateControllers(Side fittingSide, FittingType type, Boolean addingNewInstrument, Object objFittingCondition);

        /// <summary>
        /// Creates fitting condition for Binaural Fittings.
        /// </summary>
        /// <param name="rightCondition">the right condition.</param>
        /// <param name="leftCondition">The left condition.</param>
        /// <returns>the left right Combined condition.</returns>
        Object CreateBinauralFittingCondition(Object rightCondition, Object leftCondition);

        /// <summary>
        /// Gets whether the instrument is ready for fitting.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="ai">The audiology instrument.</param>
        /// <returns>True if ready for fitting, otherwise false.</returns>
        Boolean IsInstrumentReady(Side side, IAudiologyInstrument ai);

        /// <summary>
        /// Gets whether the instruments are ready for fitting.
        /// </summary>
        /// <returns>True if ready for fitting, otherwise false.</returns>
        Boolean AreInstrumentsReady();

        /// <summary>
        /// Gets whether the instruments are ready for HAT transition.
        /// </summary>
        /// <param name="sideInSession">The side that we are in session with.</param>
        /// <returns>Whether we are ready for HAT transition or not.</returns>
        Boolean AreInstrumentsReadyHAT(Side sideInSession);

        /// <summary>
        /// Attach to the IsInitalReadComplete event for the given side.
        /// </summary>
        /// <param name="handler">event handler.</param>
        /// <param name="side">the side to attach/detach to.</param>
        void AttachReadCompleteStateChangedForSide(EventHandler handler, Side side);
        
        /// <summary>
        /// Detach to the IsInitalReadComplete event for the given side.
        /// </summary>
        /// <param name="handler">event handler.</param>
        /// <param name="side">the side to attach/detach to.</param>
        void DetachReadCompleteStateChangedForSide(EventHandler handler, Side side);

        /// <summary>
        /// Attach to the IsReadComplete event for the given side.
        /// </summary>
        /// <param name="handler">event handler.</param>
        /// <param name="side">the side to attach/detach to.</param>
        void AttachReadCompleteChangedForSide(EventHandler handler, Side side);

        /// <summary>
        /// Detach to the IsReadComplete event for the given side.
        /// </summary>
        /// <param name="handler">event handler.</param>
        /// <param name="side">the side to attach/detach to.</param>
        void DetachReadCompleteChangedForSide(EventHandler handler, Side side);

        /// <summary>
        /// Sets the mute state for both sides depending on which channel is active in the UI.
        /// </summary>
        /// <param name="value">mute this side?</param>
        void SetMuteStateForBothSides(Boolean value);

        /// <summary>
        /// Exits test mode during a read.
        /// </summary>
        /// <param name="side">The side.</param>
        void ExitTestModeDuringRead(Side side);

        /// <summary>
        /// Determines whether the session has a sibling / opposite side session.
        /// </summary>
        /// <param name="savedSessionViewModel">The action view model selected by the user.</param>
        /// <returns>
        ///    <c>true</c> if the session has a sibling; otherwise, <c>false</c>.
        /// </returns>
        Boolean HasSibling(IActionViewModel savedSessionViewModel);

        /// <summary>
        /// Gets the sibling / opposite side.
        /// </summary>
        /// <param name="savedSessionViewModel">The action view model selected by the user.</param>
        /// <returns>The opposite side to the sesion.</returns>
        Side GetSiblingSide(IActionViewModel savedSessionViewModel);

        /// <summary>
        /// Determines whether for a given side the live and session-stored (compatibility data) instruments are compatible.
        /// </summary>
        /// <param name="detectedAid">The hearing aid detected.</param>
        /// <param name="savedSessionViewModel">The action view model selected by the user.</param>
        /// <returns>true if the fittings are compatible</returns>
        Boolean AreLiveAndSerializedFittingsCompatible(IStartFittingAid detectedAid, IActionViewModel savedSessionViewModel);

        /// <summary>
        /// Gets a session side's instrument to use with the live instrument.
        /// </summary>
        /// <param name="side">Side to get the instrument on.</param>
        /// <param name="selectedSession">The user selected session.</param>
        /// <returns>The session's instrument the same side as live</returns>
        Object GetSessionInstrument(Side side, IActionViewModel selectedSession);

        /// <summary>
        /// Creates the session instrument from the compatible side (and sets the other side as the revieiver update instrument).
        /// </summary>
        /// <param name="compatibleSide">The compatible side.</param>
        /// <param name="actionViewModel">The saved session <see cref="IActionViewModel"/>.</param>
        /// <returns>The session hearing aid</returns>
        Object CreateSessionFromCompatibleSide(Side compatibleSide, IActionViewModel actionViewModel);

        /// <summary>
        /// Syncs the e2e during pairing.
        /// </summary>
        /// <param name="rightAudiologyInstrument">IAudiologyInstrumentTwo for right channel</param>
        /// <param name="leftAudiologyInstrument">IAudiologyInstrumentTwo for left channel</param>
        Side SyncE2EDuringPairing(IAudiologyInstrument rightAudiologyInstrument, IAudiologyInstrument leftAudiologyInstrument);

        /// <summary>
        /// Turns HAT on/off.
        /// </summary>
        /// <param name="exitHAT">if set to <c>true</c>, turn off HAT, otherwise <c>false</c>.</param>
        void ChangeHAT(Boolean exitHAT);

        /// <summary>
        /// Returns whether or not we are in HAT.
        /// </summary>
        bool IsInHAT { get; }

        /// <summary>
        /// Gets hearing Aid lock code from user preference.
        /// </summary>
        /// <returns>Hearing aid lock code</returns>
        string GetUserPreferenceHearingAidLockCode();

        /// <summary>
        /// Gets a Boolean value that determines whether the hearing aid side is subscription enabled.
        /// </summary>
        /// <param name="side">the hearing aid side</param>
        /// <returns>True if is subscription enabled, otherwise false.</returns>
        bool GetSubscriptionEnabled(Side side);

        /// <summary>
        /// Gets connected hearing Aid lock code
        /// </summary>
        /// <param name="side">the hearing aid side</param>
        /// <returns>Hearing aid lock code</returns>
        string GetConnectedHearingAidLockCode(Side side);

        /// <summary>
        /// Gets the serial number of the connected hearing aid.
        /// </summary>
        /// <param name="side">the hearing aid side</param>
        /// <returns>The serial number</returns>
        string GetConnectedSerialNumber(Side side);

        /// <summary>
        /// Determines if the connected hearing aid is branded by the suite.
        /// </summary>
        /// <param name="side">the hearing aid side</param>
        /// <returns>True if is compatible, otherwise false.</returns>
        bool IsConnectedAidBrandedBySuite(Side side);

        /// <summary>
        /// Gets default fitting formula, indication the last fitting formula used by the user.
        /// </summary>
        /// <returns>the default fitting formula</returns>
        FittingFormula GetDefaultFittingFormula();
    }
}
