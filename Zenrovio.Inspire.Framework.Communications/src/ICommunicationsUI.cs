using System;
using System.Collections.Generic;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// ICommunicationsUI interface is used to implement events that interface with UI code.  It (in essence) allows
    ///   a type substitution.  This interface is required to be implemented in the UI space in order for the
    ///   communications layer to update the UI as required.
    /// </summary>
    public interface ICommunicationsUI
    {
        /// <summary>
        /// Gets the MessageUIProvider instance.
        /// </summary>
        IMessageUIProvider MessageProvider { get; }

        /// <summary>
        /// Creates an instance of a Workflow Fitting Services class for use with Workflows.
        /// </summary>
        /// <returns>A new instance of a Workflow Fitting Services interface.</returns>
        IWorkflowFittingServices CreateWorkflowFittingServices(ICommunicationsMgr commMgr);

        /// <summary>
        /// Requests that the UI update the detected devices listbox with the collection of discovered BTEs.
        /// </summary>
        /// <param name="discoveryResults">The list of all instruments found by discovery</param>
        /// <param name="commMgr">The object raising the event</param>
        void UpdateDetectedDevices(List<WirelessAidDiscoveryInfo> discoveryResults, ICommunicationsMgr commMgr);

        /// <summary>
        /// Requests that the UI update based on a ManualDiscoveryCompleted event.
        /// </summary>
        /// <param name="discoveryWasInterrupted">Whether the discovery was interrupted.</param>
        /// <param name="commMgr">The object raising the event</param>
        void UpdateManualDiscoveryComplete(Boolean discoveryWasInterrupted, ICommunicationsMgr commMgr);

        /// <summary>
        /// Requests that the UI update based on a CallForAllDiscoveryCompleted event.
        /// </summary>
        /// <param name="discoveryWasInterrupted">Whether the discovery was interrupted.</param>
        /// <param name="commMgr">The object raising the event</param>
        void UpdateCallForAllAidsDiscoveryComplete(Boolean discoveryWasInterrupted, ICommunicationsMgr commMgr);

        /// <summary>
        /// Requests that the UI update based on a TargetedDiscoveryCompleted event.
        /// </summary>
        /// <param name="rightTargetedAddress">The targeted discovery address in Right ear.</param>
        /// <param name="leftTargetedAddress">The targeted discovery address in Left ear.</param>
        /// <param name="commMgr">The object raising the event</param>
        void UpdateTargetedDiscoveryComplete(String rightTargetedAddress, String leftTargetedAddress, ICommunicationsMgr commMgr);

        /// <summary>
        /// Requests that the UI update based on a DiscoveryOff event.
        /// </summary>
        /// <param name="discoveryWasInterrupted">Whether the discovery was interrupted.</param>
        /// <param name="commMgr">The object raising the event</param>
        void UpdateDiscoveryOff(Boolean discoveryWasInterrupted, ICommunicationsMgr commMgr);

        /// <summary>
        /// Displays the WirelessRecoverySucceeded message.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="side">The side that experienced the recovery.</param>
        void DisplayWirelessRecoverySucceeded(String bookmarkName, Side side);

        /// <summary>
        /// Displays the WirelessRecoveryPopup message.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="side">The side that experienced the recovery.</param>
        /// <param name="isInitialRecovery">True if in the middle of an initial read, false if already in fitting.</param>
        /// <param name="resume">Action to resume recovery (one per side).
        ///                      Parameters: 1)side : side being resumed.</param>
        void DisplayWirelessRecoveryPopup(String bookmarkName, Side side, Boolean isInitialRecovery, Action<Side, DialogResult> resume);

        /// <summary>
        /// Tells the UI to display the updated audio levels of the connected wireless instrument on a particular side.
        /// </summary>
        /// <param name="side">The side that reported output data.</param>
        /// <param name="wirelessAidLevels">The audio levels of the connected wireless instrument.</param>
        void UpdateWirelessAidLevels(Side side, WirelessAidLevels wirelessAidLevels);

        /// <summary>
        /// Displays the message that appears when an InitiateWirelessConnectionAddressException is caught.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="side">The side for which the exception was raised.</param>
        DialogResult DisplayInitiateWirelessConnectionAddressException(String bookmarkName, Side side);

        /// <summary>
        /// Tells the UI to display the updated InstrumentConnectionStatus for a given side.
        /// </summary>
        /// <param name="side">The side for the update.</param>
        /// <param name="instrumentConnectionStatus">The InstrumentConnectionStatus for the side.</param>
        /// <param name="serialNumber">The serial number of the instrument.</param>
        /// <param name="commMgr">The Communication Manager that owns the given side.</param>
        void UpdateInstrumentConnectionStatus(Side side, InstrumentConnectionStatus instrumentConnectionStatus, String serialNumber, ICommunicationsMgr commMgr);

        /// <summary>
        /// Tells the ui to update a given sides instrument icon.
        /// </summary>
        /// <param name="side">The side for the update.</param>
        /// <param name="instrumentIconState">The instrument icon state to change to.</param>
        /// <param name="commMgr">The Communication Manager that owns the given side.</param>
        void UpdateInstrumentStatusIcon(Side side, InstrumentIconState instrumentIconState, ICommunicationsMgr commMgr);

        /// <summary>
        /// Tells the ui to update Hearing Aid Connected Controls after a instrument is removed from a given side.
        /// </summary>
        /// <param name="side">The side for the update.</param>
        /// <param name="mgr">The Communication Manager that owns the given side.</param>
        void RefreshConnectedInstrumentData(Side side, ICommunicationsMgr mgr);

        /// <summary>
        /// Tells the UI to remove the instrument connected to the given side.
        /// </summary>
        /// <param name="Side">The side to remove the aid manager from conncted aid manager collection..</param>
        /// <param name="mgr">The Communication Manager that owns the given side.</param>
        void RemoveAidConnectedToSide(Side Side, ICommunicationsMgr mgr);

        /// <summary>
        /// Displays the message that appears when the programmer fails.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="programmerHandle">The programmer handle.</param>
        /// <param name="failureType">The type of the programmer failure.</param>
        /// <param name="remoteError">The remote programmer error.</param>
        /// <returns>The dialog result.</returns>
        DialogResult DisplayProgrammerFailure(String bookmarkName, String programmerHandle, ProgrammerFailureType failureType, RemoteProgrammerError remoteError);

        /// <summary>
        /// Displays the message that appears when the programmer could not be recovered.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <returns>The dialog result.</returns>
        DialogResult DisplayProgrammerRecoveryFailed(String bookmarkName);

        /// <summary>
        /// Tells the UI to update the programmer connection status and to update the instrument icons if necessary.
        /// </summary>
        /// <param name="status">The InspireProgrammerStatus status.</param>
        /// <param name="programmerHandle">The programmer handle.</param>
        /// <param name="commMgr">The object raising the event</param>
        void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status, String programmerHandle, ICommunicationsMgr commMgr);

        /// <summary>
        /// Tells the UI to update the programmer connection status and to update the instrument icons if necessary.
        /// </summary>
        /// <param name="status">The InspireProgrammerStatus status.</param>
        /// <param name="commMgr">The object raising the event</param>
        void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status, ICommunicationsMgr commMgr);

        /// <summary>
        /// Gets or sets the detected programmer list.
        /// </summary>
        List<IDetectedProgrammer> DetectedProgrammers { get; set; }

        /// <summary>
        /// Saves the user's saved programmer selection.
        /// </summary>
        /// <param name="programmerHandle">The programmer handle.</param>
        void SaveSelectedProgrammerHandle(String programmerHandle);

        /// <summary>
        /// Verify that a programmer has been selected and notifies the user if no programmer is selected.
        /// </summary>
        void StartUsingSelectedProgrammer();

        /// <summary>
        /// Updates the UI with the latest list of communications managers and then resets GlobalResources.ConanMgr accordingly.
        /// </summary>
        void UpdateManagerCollection();

        /// <summary>
        /// Tells the UI the SetDownloadAutoRFProfile failed to complete.
        /// </summary>
        void ShowUnableToSetRFProfile();

        /// <summary>
        /// Tells the UI to show the set download RF profile wait dialog.
        /// </summary>
        void ShowRFProfileWaitDialog();

        /// <summary>
        /// Tells the UI to hide the set download RF profile wait dialog.
        /// </summary>
        void HideRFProfileWaitDialog();

        /// <summary>
        /// Tells the UI to display the message that appears when a SetDownloadAutoRFProfileException is caught.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        DialogResult DisplaySetRFProfileException(String bookmarkName);

        /// <summary>
        /// Tells the UI to close all open fitting dialogs so that RVA is restored.
        /// </summary>
        void CloseAllOpenFittingDialogs();

        /// <summary>
        /// Tells the UI to show a message indicating that a partial-battery-blinky condition was found and auto-resolved during identify.
        /// </summary>
        /// <param name="sideString">Left, right, or...
        /// Localized by caller</param>
        void ShowAutoResolved(String sideString);

        /// <summary>
        /// Returns true if we got the patient birthdate info back or a user skip, but false if the user aborted the session.
        /// </summary>
        Boolean PromptForCurrentPatientIfNecessary();

        /// <summary>
        /// Tells the UI to show a message indicating that it cannot perform a firmware upgrade on the instrument.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="cannotPerformUpgradeSide">The side/sides that cannot be upgraded.</param>
        void ShowCannotPerformUpgrade(String bookmarkName, Side cannotPerformUpgradeSide);

        /// <summary>
        /// Tells the UI that an upgrade cannot be performed for the instrument on the given side.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="fittingSide">The side/sides that cannot be upgraded.</param>
        void UpdateCannotPerformUpgrade(String bookmarkName, Side fittingSide);

        /// <summary>
        /// Show a message indicating that a firmware upgrade is required by the hearing aid.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="firmwareUpgradRequiredSide">Side/sides that need firmware upgrades</param>
        /// <returns>Result indicating whether the user chose to start the firmware upgrade</returns>
        DialogResult ShowFirmwareUpgradeRequired(String bookmarkName, Side firmwareUpgradRequiredSide);

        /// <summary>
        /// Show a message indicating that a firmware update is required by the hearing aid for a critical Serviceability fix.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="firmwareUpgradRequiredSide">Side/sides that need firmware upgrades</param>
        /// <param name="message">The message to use with the dialog.</param>
        /// <returns>Result indicating whether the user chose to start the firmware upgrade</returns>
        DialogResult ShowCriticalFirmwareUpdateAvailable(String bookmarkName, Side firmwareUpgradRequiredSide, String message);

        /// <summary>
        /// Check if the firmware is compatible for the audiology settings.
        /// </summary>
        /// <param name="leftFWConfig">Left FW configuration</param>
        /// <param name="rightFWConfig">Right FW configuration</param>
        /// <param name="leftFWInfo">Left FW compatibility info</param>
        /// <param name="rightFWInfo">Right FW compatibility info</param>
        /// <param name="leftAIC">Left audiology instrument configuration</param>
        /// <param name="rightAIC">Right audiology instrument configuration</param>
        /// <returns>IUpgradeRequiredInfo</returns>
        IUpgradeRequiredInfo CheckForFirmwareCompatiblity(IFirmwareConfiguration leftFWConfig, IFirmwareConfiguration rightFWConfig, IFirmwareCompatibilityInfo leftFWInfo, IFirmwareCompatibilityInfo rightFWInfo, AudiologyInstrumentConfig leftAIC, AudiologyInstrumentConfig rightAIC);

        /// <summary>
        /// Displays the firmware upgrade required incompatible.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="upgradeSide">The side that needs to be upgraded.</param>
        /// <returns>Dialog result.</returns>
        DialogResult ShowFirmwareUpgradeRequiredIncompatible(String bookmarkName, Side upgradeSide);

        /// <summary>
        /// Displays the firmware upgrade required incompatible but not available.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="upgradeSide">The side that needs to be upgraded.</param>
        void ShowFirmwareUpgradeRequiredIncompatibleButNotAvailable(String bookmarkName, Side upgradeSide);

        /// <summary>
        /// Gets the firmware compatibility information.
        /// </summary>
        /// <param name="currentFirmwareVersion">The current firmware version.</param>
        /// <param name="isUpgradeAvailable">Whether upgrade is available.</param>
        /// <param name="postUpgradeFirmwareVersion">The firmware version post upgrade.</param>
        /// <returns>The firmware compatibility information.</returns>
        IFirmwareCompatibilityInfo GetFirmwareCompatibilityInfo(Version currentFirmwareVersion, bool isUpgradeAvailable, Version postUpgradeFirmwareVersion);

        /// <summary>
        /// gets the HAF information for the given side's host instrument.
        /// </summary>
        /// <param name="side">the side in question.</param>
        /// <returns>the upgrade info for the given side's host instrument</returns>
        HAFirmwareFieldUpgradeInfo GetUpgradeInfo(Side side);

        /// <summary>
        /// Tells the UI to take the pertinent steps necessary to terminate a fitting due to an incomplete read occurring.
        /// </summary>
        /// <param name="messageText">The message to potentially show in the terminating fitting dialog.</param>
        /// <param name="shouldDisplayTerminateFittingDialog">Whether or not to display a terminate fitting dialog to the Fitter.</param>
        /// <param name="wasFittingAlreadyTerminated">Whether the fitting was already terminated.</param>
        void TerminateFittingDueToIncompleteRead(String messageText, Boolean shouldDisplayTerminateFittingDialog, Boolean wasFittingAlreadyTerminated);

        /// <summary>
        /// Sets the prompt override when exiting a fitting session.
        /// </summary>
        string ExitingSessionPromptOverride { set; }

        /// <summary>
        /// Gets whether a session is active.
        /// </summary>
        bool IsSessionActive { get; }

        /// <summary>
        /// Puts the Inspire app in the continue session view or the First Fit menu view depending on whether a fitting session is active. 
        /// </summary>
        /// <param name="shuttingDown">Whether or not Inspire is shutting down.</param>
        /// <param name="terminateCommunications">Whether or not to also terminate communications while exiting</param>
        /// <param name="allowSaveSessionPrompt">determines whether or not a SaveSession prompt is shown while exiting.</param>
        /// <returns>whether or not the exit was successful.</returns>
        Boolean ExitSession(Boolean shuttingDown, Boolean terminateCommunications, Boolean allowSaveSessionPrompt);

        /// <summary>
        /// Tells the UI to update the status of CanStartFitting for the instrument connected to the given side.
        /// </summary>
        /// <param name="side">The side for the update.</param>
        /// <param name="commMgr">The Communication Manager that owns the given side.</param>
        void UpdateCanStartFittingStatus(Side side, ICommunicationsMgr commMgr);
       
        /// <summary>
        /// Write accessor that tells the UI that a toast popup is being shown or not being shown (isShowing=True or False).
        /// </summary>
        Boolean IsShowingToastPopup { set; }

        /// <summary>
        /// Tells the UI to hide the fitting thread wait dialog.
        /// </summary>
        void HideFittingWaitDialog();

        /// <summary>
        /// Tells the UI to display the fitting thread wait dialog.
        /// </summary>
        void ShowFittingWaitDialog();

        /// <summary>
        /// Show the createfittingcondition thread wait dialog.
        /// </summary>
        void ShowCreateFittingConditionWaitDialog();

        /// <summary>
        /// Hide the createfittingcondition thread wait dialog.
        /// </summary>
        void HideCreateFittingConditionWaitDialog();

        /// <summary>
        /// Show the exittestmode thread wait dialog.
        /// </summary>
        void ShowExitTestModeWaitDialog();

        /// <summary>
        /// Hide the exittestmode thread wait dialog.
        /// </summary>
        void HideExitTestModeWaitDialog();

        /// <summary>
        /// Called when the final WF action in OnFittingInstrumentsReady happens. 
        /// </summary>
        /// <param name="startFittingAids">The start fitting aids information. Can be null/empty.</param>
        /// <param name="fittingSide">The fitting side.</param>
        void OnFittingStarted(GenericPair<IStartFittingAid> startFittingAids, Side fittingSide);

        /// <summary>
        /// Called when the app has not been able to recover the aid connection. Used to notify the UI to take any final actions.
        /// </summary>
        /// <param name="side">The side the recovery failed on.</param>
        void OnFittingPermanentlyDisconnected(Side side);

        /// <summary>
        /// Gets the side that this comm UI is dedicated to.
        /// </summary>
        Side SupportedSide { get; }

        /// <summary>
        /// Prompts the user to resolve E2E pairing conflicts.
        /// </summary>
        /// <param name="bookmarkName">The bookmark name of the prompt string to retrieve the localized string for</param>
        /// <param name="pairingResult">The pairing result.</param>
        /// <param name="addingNewInstrument">Whether or not a new instrument is being connected.</param>
        /// <param name="side">The side</param>
        /// <param name="unpairedCrosReceiverSide">For CROS, show the side of the unpaired CROS receiver.</param>
        /// <returns>Whether or not it's okay to continue with the connection/fitting.</returns>
        Boolean PromptToResolveWirelessPairingConflicts(String bookmarkName, E2EPairingResult pairingResult, Boolean addingNewInstrument, Side side,
            Side unpairedCrosReceiverSide = Side.Right);

        /// <summary>
        /// Calls the UI layer to force-close the pairing conflict dialog.
        /// </summary>
        void ForceClosePairingConflictDialog();

        /// <summary>
        /// Updates the wireless pairing conflict dialog.
        /// </summary>
        /// <param name="pairingResult">The e2e pairing result so we can determine if there are discrete conflicts.</param>
        /// <param name="addToFitting">Whether or not the Fitter chose to add the instrument.</param>
        void UpdateWirelessPairingConflictDialog(E2EPairingResult pairingResult, Boolean addToFitting);

        /// <summary>
        /// Gets a value indicating whether birthdate is set to default.
        /// </summary>
        Boolean IsUsingDefaultBirthdate { get; }

        /// <summary>
        /// Prompts the UI to clear the pediatric group.
        /// </summary>
        /// <param name="side">The side with the change.</param>
        /// <returns>Whether the group was cleared.</returns>
        bool PromptToClearPediatricGroup(Side side);

        /// <summary>
        /// Gets the Pediatric age group.
        /// </summary>
        PediatricGroup OfficeSystemPediatricGroup { get; }

        /// <summary>
        /// Prompts to restart the app to launch the autopath for a new pediatric group.
        /// </summary>
        /// <param name="officeSystemGroup">The new group.</param>
        /// <returns>Whether or not to restart.</returns>
        bool PromptToLaunchAutoPathForNewPediatricGroup(PediatricGroup officeSystemGroup);

        /// <summary>
        /// Determines if the UI can start a fitting with the side's instrument.
        /// </summary>
        /// <param name="side">The side to fit.</param>
        /// <returns>Whether or not the source instrument is known to not be a dead fitting source.</returns>
        bool IsFittingInstrumentSourceLive(Side side);

        /// <summary>
        /// Gets the person's name whose fitting is in progress.
        /// </summary>
        string PatientName { get; }

        /// <summary>
        /// Gets if we are currently in a fitting session
        /// </summary>
        bool IsInFittingSession { get; }

        /// <summary>
        /// Navigate to fitting if we are not currently in a fitting view.
        /// </summary>
        /// <param name="navigateViewType">viewType to navigate to.</param>
        /// <returns>Whether we successfully navigate to a fitting view.</returns>
        bool NavigateToFitting(NavigateViewType navigateViewType);

        /// <summary>
        /// Get the navigation directive for the previously viewed controller.
        /// </summary>
        /// <returns>the view navigation to use</returns>
        NavigateViewType GetReturnNavigateViewType();

        /// <summary>
        /// Get the host instrument for the UI managed by the call back target.
        /// </summary>
        /// <returns>The render host instrument.</returns>
        IAudiologyInstrument GetHostInstrument(Side side);

        /// <summary>
        /// Get the current side in fitting
        /// </summary>
        /// <returns>The side in fitting</returns>
        Side GetCurrentSide();

        /// <summary>
        /// Shows the check E2E conflicts wait dialog.
        /// </summary>
        void ShowCheckE2EConflictsWaitDialog();

        /// <summary>
        /// Hides the check E2E conflicts wait dialog.
        /// </summary>
        void HideCheckE2EConflictsWaitDialog();

        /// <summary>
        /// Shows the in hat wait dialog.
        /// </summary>
        void ShowInHATWaitDialog();

        /// <summary>
        /// Hides the in hat wait dialog.
        /// </summary>
        void HideInHATWaitDialog();

        /// <summary>
        /// Shows the CROS sync wait dialog.
        /// </summary>
        void ShowCrosSyncWaitDialog();

        /// <summary>
        /// Hides the CROS sync wait dialog.
        /// </summary>
        void HideCrosSyncWaitDialog();

        /// <summary>
        /// Shows the CROS unpair wait dialog.
        /// </summary>
        void ShowCrosUnpairWaitDialog();

        /// <summary>
        /// Hides the CROS unpair wait dialog.
        /// </summary>
        void HideCrosUnpairWaitDialog();

        /// <summary>
        /// Shows the remote programming session wait dialog.
        /// </summary>
        void ShowRemoteProgrammingSessionWaitDialog();

        /// <summary>
        /// Hides the remote programming session wait dialog.
        /// </summary>
        void HideRemoteProgrammingSessionWaitDialog();

        /// <summary>
        /// Keeps the e2e in sync.
        /// </summary>
        void KeepE2EInSync();

        /// <summary>
        /// Returns if automatic first fit mode is currently being used or not.
        /// </summary>
        bool AutomaticFirstFit { get; }

        /// <summary>
        /// Gets or sets if has e2e conflicts
        /// </summary>
        bool HasE2EConflicts { get; set; }

        /// <summary>
        /// Gets or sets if has binaural conflicts
        /// </summary>
        bool HasBinauralConflicts { get; set; }

        /// <summary>
        /// Check for e2e conflicts
        /// </summary>
        ///<param name="leftAudiologyInstrument">AudiologyInstrumentTwo for Left channel</param>
        ///<param name="rightAudiologyInstrument">AudiologyInstrumentTwo for Right channel</param>
        void CheckForE2EConflicts(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument);

        /// <summary>
        /// Check for discrete conflicts and resolve E2E Conflict automatically.
        /// </summary>
        /// <param name="leftAudiologyInstrument">left IAudiologyInstrumentTwo instrument to check</param>
        /// <param name="rightAudiologyInstrument">right IAudiologyInstrumentTwo instrument to check</param>
        void ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument);

        /// <summary>
        /// Check for binaural conflicts
        /// </summary>
        ///<param name="leftAudiologyInstrument">IAudiologyInstrumentTwo for Left channel</param>
        ///<param name="rightAudiologyInstrument">IAudiologyInstrumentTwo for Right channel</param>
        void CheckForBinauralConflicts(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument);

        /// <summary>
        /// Resolve the binaural conflicts automatically
        /// </summary>
        /// <param name="leftAudiologyInstrument">The instrument for the left channel.</param>
        /// <param name="rightAudiologyInstrument">The instrument for the right channel.</param>
        void ResolveBinauralConflictsAutomatically(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument);

        /// <summary>
        /// Checks to see if we have Medium in Push and Hold mode, and notify the user that it must be exited.
        /// </summary>
        /// <param name="desiredNavigation">The calling controller's desired navigation.</param>
        /// <returns>The new desired navigation.</returns>
        NavigateViewType TurnOffMediumPushAndHoldWithNotification(NavigateViewType desiredNavigation);

        /// <summary>
        /// Navigate to a view
        /// </summary>
        /// <param name="viewType">The view to navigate to.</param>
        void NavigateToView(NavigateViewType viewType);

        /// <summary>
        /// Tells the UI to exit the current session when receiver change is done
        /// </summary>
        void ReceiverUpdateExitSession();

        /// <summary>
        /// Tells the UI to prompt us to continue an existing fitting or start a new one if the side that has
        /// connected aids is neither the left nor right side.
        /// </summary>
        /// <param name="fittingSide">Contains which side we have connected aids.</param>
        /// <param name="showSwapFitSessions">Contains whether or not to show swap fittable sessions</param>
        /// <param name="resumeAction">The action to resume with the selected session.</param>
        void ShowCompatibleAndSwapFittableSessions(Side fittingSide, Boolean showSwapFitSessions, Action<Object> resumeAction);

        /// <summary>
        /// Check if the controller is the counseling tools controller.
        /// </summary>
        bool IsCounselingToolsController { get; }

        /// <summary>
        /// Check if the specified fitting model has valid values.
        /// </summary>
        /// <param name="side">The side of the fitting model.</param>
        /// <returns>True if the fitting model is valid, false otherwise.</returns>
        bool FittingModelSideValid(Side side);

        /// <summary>
        /// Tells the UI whether the active view is the fitting view (rendered or not).
        /// </summary>
        bool IsActiveViewFittingView { get; }

        /// <summary>
        /// Tells the UI to show an error when an aids with the FTM up does not allow selections.
        /// </summary>
        void ShowAidInTestModeWarning(String bookmarkName);

        /// <summary>
        /// Tells the UI whether the current workflow is selecting products.
        /// </summary>
        Boolean IsSelectProductsSession { get; }

        /// <summary>
        /// Determine if one configuration can be binaurally fitted with another configuration.
        /// </summary>
        /// <param name="config1">First AudiologyInstrument configuration</param>
        /// <param name="config2">Second AudiologyInstrument configuration</param>
        /// <returns>True if the configurations are able to binaurally fit, false otherwise</returns>
        bool CheckBinauralFittingCompatibility(AudiologyInstrumentConfig config1, AudiologyInstrumentConfig config2);

        /// <summary>
        /// Determine whether the user is allowed to swap fit the specified side.
        /// </summary>
        /// <param name="side">the side in question.</param>
        /// <returns>true if swap setting is available</returns>
        bool CanSwapFitSide(Side side);

        /// <summary>
        /// Determine whether or not to swap fit based on user's selected session. 
        /// </summary>
        /// <param name="selectedSession">Contains the user's selected session</param>
        /// <returns>True if user wants to swap fit, false otherwise.</returns>
        bool ShouldSwapFit(Object selectedSession);

        /// <summary>
        /// Determines the swap fit side or the actual fitting side.
        /// </summary>
        /// <param name="side">Contains the side of the instrument that is connected</param>
        /// <param name="selectedSession">Contains the user selected session.</param>
        /// <returns>Returns the appropriate side based on user preferences.</returns>
        Side GetSwapFitSide(Side side, IActionViewModel selectedSession);

        /// <summary>
        /// Creates a new instance of the ActionViewModel.
        /// </summary>
        /// <returns>An instance of ActionViewModel.</returns>
        IActionViewModel CreateNewActionViewModel();

        /// <summary>
        /// Gets Receiver update side
        /// </summary>
        Side GetReceiverUpdateSide();

        /// <summary>
        /// Updates the application busy cursor.
        /// </summary>
        /// <param name="setCursor"><c>true</c> if the cursor should be set; <c>false</c> otherwise.</param>
        /// <param name="cursorType">Type of the cursor.</param>
        void UpdateCursor(bool setCursor, CursorType cursorType);

        /// <summary>
        /// Show lock code dialog
        /// </summary>
        /// <param name="lockedSide">the side(s) that are locked and their corresponding serial number</param>
        /// <returns>Workflow result</returns>
        NavigateViewType ShowHearingAidLockCodeEntry(Dictionary<Side, string> lockedSide);

        /// <summary>
        /// Alerts the fitter that an invalid audiogram is in use.
        /// </summary>
        void AlertToInvalidAudiogram();

        /// <summary>
        /// Displays the rechargeable battery detected.
        /// </summary>
        /// <param name="side">The receiver side</param>
        /// <param name="voltageRight">The right instrument's voltage</param>
        /// <param name="voltageLeft">The left instrument's voltage</param>
        /// <returns>Whether or not we continue.</returns>
        bool DisplayRechargeableBatteryDetectedPrompt(Side side, Double voltageRight, Double voltageLeft);

        /// <summary>
        /// Displays the dialog for the session connect progress
        /// </summary>
        /// <param name="sessionConnectDlgSessionDate">contains session date string.</param>
        void DisplaySessionConnectCompletionMsg(DateTime sessionConnectDlgSessionDate);
        
        /// <summary>
        /// Handles an invalid session instrument.
        /// </summary>
        void HandleInvalidSessionInstrument();

        /// <summary>
        /// Called to indicate whether a upload/download of voice indicator settings is in progress.
        /// </summary>
        /// <returns>true if an download/upload operation is in progress, otherwise false</returns>
        Boolean VoiceIndicatorDownloadIsInProgress();

        /// <summary>
        /// Determine whether the fitting formula conflict exists.
        /// If the hearing aid is a DSL CI v4 and above device.
        /// Otherwise always return False.
        /// </summary>
        /// <param name="fittingMda">The fitting data.</param>
        /// <returns>True if exists, otherwise False.</returns>
        Boolean FittingFormulaConflictExists(IFittingMdaV1 fittingMda);

        /// <summary>
        /// Preprocesses the fitting formula conflict for the specified fitting side.
        /// </summary>
        /// <param name="fittingSide">the role side.</param>
        /// <returns>The actual fitting side.</returns>
        Side PreprocessFittingFormulaConflict(Side fittingSide);

        /// <summary>
        /// Resolves the CROS up/down grade.
        /// </summary>
        /// <param name="leftAudiologyInstrument">IAudiologyInstrumentTwo for Left channel</param>
        /// <param name="rightAudiologyInstrument">IAudiologyInstrumentTwo for Right channel</param>
        /// <param name="agent">The communication agent.</param>
        /// <returns>True to continue, false to cancel.</returns>
        Boolean CrosUpgradeDowngrade(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument, CommunicationAgent agent);

        /// <summary>
        /// Synchronizes CROS devices.
        /// </summary>
        /// <param name="leftAudiologyInstrument">AudiologyInstrumentTwo for Left channel</param>
        /// <param name="rightAudiologyInstrument">AudiologyInstrumentTwo for Right channel</param>
        /// <param name="agent">The communication agent.</param>
        /// <param name="xmitterNeedsRcvrChange">out flag to tell whether the receiver of the xmitter needs updating.</param>
        /// <param name="voiceLanguageChanged">out flag to state whether voice language changed as part of the CROS sync.</param>
        /// <returns>True to continue, false to cancel.</returns>
        Boolean SynchronizeCrosDevices(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument, CommunicationAgent agent,
            out bool xmitterNeedsRcvrChange, out bool voiceLanguageChanged);

        /// <summary>
        /// Starts a new fitting to realize CROS device type/code changes.
        /// </summary>
        /// <param name="leftAudiologyInstrument">AudiologyInstrumentTwo for left channel</param>
        /// <param name="rightAudiologyInstrument">AudiologyInstrumentTwo for right channel</param>
        /// <param name="agent">The communication agent.</param>
        void StartNewFittingToRealizeCrosSettings(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument, CommunicationAgent agent);

        /// <summary>
        /// Translates left or right CROS side to use digital CROS device types.
        /// </summary>
        /// <param name="side">Side of CROS device pair to translate.</param>
        /// <param name="agent">The communication agent.</param>
        /// <returns>True to continue, false to cancel.</returns>
        Boolean DoCrosDeviceConversion(Side side, CommunicationAgent agent);

        /// <summary>
        /// Updates the cros fitting audiogram.
        /// </summary>
        /// <param name="leftAudiologyInstrument">AudiologyInstrumentTwo for Left channel</param>
        /// <param name="rightAudiologyInstrument">AudiologyInstrumentTwo for Right channel</param>
        void UpdateCrosFittingAudiogram(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument);

        /// <summary>
        ///  Sets CROS device(s) into a disconnected mode.
        /// </summary>
        /// <param name="side">Side of CROS devices to disconnected.</param>
        /// <returns>True to continue, false to cancel.</returns>
        Boolean SetCrosDisconnectedMode(Side side);

        /// <summary>
        /// Gets or sets a value indicating whether [start fitting is in progress due to cros changes].
        /// </summary>
        Boolean StartFittingIsInProgressDueToCrosChanges { get; set; }

        /// <summary>
        /// Processes the skip audiogram conflict flags.
        /// </summary>
        void ProcessSkipAudiogramConflictFlags(Boolean forceReset);

        /// <summary>
        /// Provides Abort Demo Mode functionality for consistency.
        /// </summary>
        /// <param name="isProgrammerFailure">Whether or not the failure is a programmer failure.</param>
        void AbortDemoMode(Boolean isProgrammerFailure);

        /// <summary>
        /// Alerts the Fitter that a voice indicator update is needed.
        /// </summary>
        /// <param name="side">The side to check for voice indicator update warning</param>
        void AlertToVoiceIndicatorUpdateNeeded(Side side);

        /// <summary>
        /// Gets a value indicating whether or not receiver change is in progress.
        /// </summary>
        bool IsReceiverChangeInProgress { get; }

        /// <summary>
        /// Tells the UI to display the busy wait dialog.
        /// </summary>
        void ShowCommBusyWaitDialog();

        /// <summary>
        /// Tells the UI to hide the busy wait dialog.
        /// </summary>
        void HideCommBusyWaitDialog();

        /// <summary>
        /// Called when the communications abstraction has started the wireless recovery process.
        /// Tells the ui to show UI indicators that the recovery process is happening.
        /// </summary>
        void AttemptWirelessRecovery();

        /// <summary>
        /// Called when all recovery attempts were unsuccessful.  
        ///  Tells the ui to remove UI indicators that the recovery process is happening.
        /// </summary>
        void CancelWirelessRecovery();

        /// <summary>
        /// Determines the programmer status for the conan manager.
        /// </summary>
        /// <param name="commMgr">The comm manager instance which owns the programmer status.</param>
        /// <returns>The programmer status for the conan manager.</returns>
        InspireProgrammerStatus GetCurrentProgrammerStatus(ICommunicationsMgr commMgr);

        /// <summary>
        /// Tells whether fitting is starting.
        /// </summary>
        bool FittingStarting { get; set; }

        /// <summary>
        /// Gets the maximum allowable ear-recovery attempts.  This value would be used by the CheckRecovery workflow action.
        /// </summary>
        /// <returns>An Int32 specifying the # of attempts that the CheckRecover workflow action should tell the UI needs to check for recovery.</returns>
        Int32 GetMaxRecoveryAttempts();

        /// <summary>
        /// Gets or sets whether the experience manager dialog has been seen.
        /// </summary>
        bool HasSeenExperienceManagerDialog { get; set; }

        /// <summary>
        /// Check receiver ID matches list of ReceiverIds from OfficeOptions, throws an error if wrong or missing ReceiverId
        /// </summary>
        /// <param name="side">the side to check receiver ID</param>
        /// <param name="results">receiver ID results from the instrument</param>
        void CheckReceiverID(Side side, ReceiverIDResults results);

        /// <summary>
        /// Displays that the app cannot fit this ME because its serial number is invalid in context of other aid.
        /// </summary>
        /// <param name="side">The side of the invalid device.</param>
        void ShowUnableToStartFittingDueToBadDevice(Side side);

        /// <summary>
        /// Gets or sets the side that has an invalid wireless address.
        /// If someone attempts to initiate a connection to an aid with a bad wireless address.
        /// </summary>
        Side SideWithInvalidWirelessAddress { get; set; }
    }
}
