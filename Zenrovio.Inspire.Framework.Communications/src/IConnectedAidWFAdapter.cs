using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Provides the functionality to abstract WF Foundation from the objects that manage detecting events related to reconnect.
    /// </summary>
    public interface IConnectedAidWFAdapter : IReconnectDetector
    {
        /// <summary>
        /// Gets the side for this object.
        /// </summary>
        Side Side { get; }

        /// <summary>
        /// Called by the ui layer when the instrument connection status should change.
        /// </summary>
        /// <param name="instrumentConnectionStatus">The new instrument connection status.</param>
        void UpdateInstrumentConnectionStatus(InstrumentConnectionStatus instrumentConnectionStatus);

        /// <summary>
        /// Tells this object whether it is busy performing the wireless recovery process.
        /// </summary>
        /// <param name="value">Recovery was set to true/false</param>
        void SetRecoveryInProgress(Boolean value);

        /// <summary>
        /// Handle the identify error.
        /// </summary>
        /// <param name="exception">the identify error.</param>
        void HandleIdentifyError(Exception exception);

        /// <summary>
        /// Restore the reconnect state.
        /// </summary>
        void RestoreReconnectState();

        /// <summary>
        /// Complete the reconnect.
        /// </summary>
        /// <param name="aidHasBeenRebooted">Has the hearing aid has been rebooted.</param>
        void CompleteReconnect(bool aidHasBeenRebooted);

        /// <summary>
        /// Sets read in progress.
        /// </summary>
        /// <param name="value">The read in progress.</param>
        void SetReadInProgress(bool value);

        /// <summary>
        /// Tells the side to handle the Identify Completed operations.
        /// </summary>
        /// <param name="isReconnect">Tells whether we are reconnecting or initially connecting.</param>
        void IdentifyCompleted(Boolean isReconnect);

        /// <summary>
        /// Reads wireless instrument
        /// </summary>
        /// <param name="readTransaction">An instrument read transaction.</param>
        void ReadProgress(IInstrumentReadTransaction readTransaction);

        /// <summary>
        /// Handles the aid ready to fit.
        /// </summary>
        void AidIsReadyToFit();

        /// <summary>
        /// Handles the read being finished.
        /// </summary>
        void ReadFinished();

        /// <summary>
        /// Useful to clear the current instrument state e.g., when an aid has an error during an initial read.
        /// </summary>
        void ClearCurrentInstrumentState();

        /// <summary>
        /// Terminates the fitting if it's not already terminated due to a read error.
        /// </summary>
        /// <param name="shouldDisplayTerminateFittingDialog">Whether or not to display a terminate fitting dialog to the Fitter.</param>
        void TerminateFittingDueToIncompleteRead(Boolean shouldDisplayTerminateFittingDialog);

        /// <summary>
        /// Restart fitting to recover from programmer failure.
        /// </summary>
        /// <param name="commWorkflowModel">The communications workflow model.</param>
        void RecoverWirelessInstrumentAfterProgrammerRecovery(ICommunicationWorkFlowModel commWorkflowModel);

        /// <summary>
        /// Gets known to be connected wired Piccolo device or null if not connected wired Piccolo(v7).
        /// </summary>
        Nullable<Boolean> IsKnownToBeConnectedWiredPiccoloDevice { get; }
    }
}
