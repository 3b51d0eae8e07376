using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Controller for level control settings.
    /// Interface between the feature controller and AB40's implementation of the controller.
    /// </summary>
    public interface ITinnitusLevelController
    {
        /// <summary>
        /// Gets the level control step size position.
        /// </summary>
        int LevelControlStepSizePosition { get; }

        /// <summary>
        /// Gets the level control step size in dB SPL.
        /// </summary>
        double LevelControlStepSizeIndB { get; }

        /// <summary>
        /// Gets the number of steps the user can go up from use output.
        /// </summary>
        int NumberOfStepsUpFromUseOutput { get; }

        /// <summary>
        /// Gets the number of steps the user can go down from use output.
        /// </summary>
        int NumberOfStepsDownFromUseOutput { get; }

        /// <summary>
        /// True if the step size is enabled, false otherwise.
        /// </summary>
        bool IsLevelControlStepSizeEnabled { get; }

        /// <summary>
        /// Gets the reserve output position.
        /// </summary>
        int LevelControlReserveOuputPosition { get; }

        /// <summary>
        /// Gets the reserve output value in dB SPL.
        /// </summary>
        double LevelControlReserveOutputIndB { get; }

        /// <summary>
        /// True if the reserve output is enabled, false otherwise.
        /// </summary>
        bool IsLevelControlReserveOutputEnabled { get; }

        /// <summary>
        /// Sets the step size to 4 dB.
        /// </summary>
        void SetStepSizeTo4dB();

        /// <summary>
        /// Sets the step size to 2 dB
        /// </summary>
        void SetStepSizeTo2dB();

        /// <summary>
        /// Sets the reserve output to 0 dB
        /// </summary>
        void SetReserveOutputTo0dB();

        /// <summary>
        /// Sets the reserve output to 2 dB
        /// </summary>
        void SetReserveOutputTo2dB();

        /// <summary>
        /// Sets the reserve output to 4 dB
        /// </summary>
        void SetReserveOutputTo4dB();

        /// <summary>
        /// Sets the reserve output to 6 dB
        /// </summary>
        void SetReserveOutputTo6dB();

        /// <summary>
        /// Sets the reserve output to 8 dB
        /// </summary>
        void SetReserveOutputTo8dB();

        /// <summary>
        /// Sets the reserve output to 12 dB
        /// </summary>
        void SetReserveOutputTo12dB();

        /// <summary>
        /// Will set the RO level control. If the parameter passed in matches the current RO level, no change will occur.
        /// </summary>
        /// <param name="position">The RO level control. If the parameter passed in matches the current RO level, no change will occur.</param>
        void SetLevelControlReserveOutputToPosition(int position);

        /// <summary>
        /// Converts an arbitrary level to a reserve output value and sets the reserve output to the closest allowed level.
        /// </summary>
        /// <param name="arbitraryLevel">An arbitrary level that will be converted to a valid reserve output level.</param>
        void SetReserveOutputToClosestAllowedLevel(double arbitraryLevel);

        /// <summary>
        /// Will set the step size level control. If the parameter passed in matches the current SS level, no change will occur.
        /// </summary>
        /// <param name="position">The SS level control. If the parameter passed in matches the current SS level, no change will occur.</param>
        void SetLevelControlStepSizeToPosition(int position);

        /// <summary>
        /// Sets the binaural controller for step size, reserve output and attentuation limit.
        /// Any binaural controller will also listen to changes to the setting from the user control and will update the other side of the visible fitting (if relevant). 
        /// </summary>
        /// <param name="controller">The binaural controller.</param>
        void SetBinauralController(IReserveOutputStepSizeBinauralController controller);

        /// <summary>
        /// Causes the object to listen to level control responsivity events.
        /// </summary>
        void RespondToUserControlChanges();

        /// <summary>
        /// Causes the object to listen to level control responsivity synchronization events (for binaural production).
        /// </summary>
        void RespondToUserControlSynch();

        /// <summary>
        /// Cause the object to respond to DTMF old level control design change events. 
        /// </summary>
        void RespondToDTMFNewPosition();

        /// <summary>
        /// Cause the object to respond to DTMF old level control design change events (for binaural production).
        /// </summary>
        void RespondToDTMFSynch();

        /// <summary>
        /// Cause the object to respond to tinnitus stimulus new night therapy level control design events.
        /// </summary>
        void RespondToTinnitusStimulusNewPosition();

        /// <summary>
        /// Cause the object to respond to E2E level control position change events.
        /// </summary>
        void RespondToE2ENewPosition();

        /// <summary>
        /// True if the requested RO will cause a curve flatten, false otherwise.
        /// </summary>
        /// <param name="requestedLevel">The level requested. The level should be a valid RO level. </param>
        /// <returns>True if the requested RO will cause a curve flatten, false otherwise.</returns>
        bool DoesReserveOutputSettingRequireCurveFlatten(int requestedLevel);

        /// <summary>
        /// True if the requested RO will cause a curve flatten, false otherwise.
        /// Also passes out any memories that would change because of the change to RO, if applicable.
        /// </summary>
        /// <param name="requestedLevel">The level requested. The level should be a valid RO level. </param>
        /// <param name="affectedMemories">The memories that would change because of the change, if applicable.</param>
        /// <returns>True if the requested RO will cause a curve flatten, false otherwise.</returns>
        bool DoesReserveOutputSettingRequireCurveFlatten(int requestedLevel, out IEnumerable<int> affectedMemories);

        /// <summary>
        /// Interface to the bindable reserve output for this feauture.
        /// </summary>
        IBindableTinnitusReserveOutput BindableReserveOutput { get; }

        /// <summary>
        /// Interface to the bindable step size for this feauture.
        /// </summary>
        IBindableTinnitusStepSize BindableStepSize { get; }

        /// <summary>
        /// Fires when a change to reserve output has been requested.
        /// </summary>
        event EventHandler<CancelReserveOutputArgs> CancelReserveOutputSettingChange;

        /// <summary> The binaural controller will subscribe to this event and update
        /// the other side of the fitting synchonously.</summary>
        event System.EventHandler ReserveOutputBinauralSyncRequired;

        /// <summary> The binaural controller will subscribe to this event and update
        /// the other side of the fitting synchonously.</summary>
        event System.EventHandler StepSizeBinauralSyncRequired;

        /// <summary>
        /// Refreshes UI elements that _could_ have changed based on what the other side was changed to.
        /// </summary>
        void RefreshSelectedReserveOutputItem();
    }
}
