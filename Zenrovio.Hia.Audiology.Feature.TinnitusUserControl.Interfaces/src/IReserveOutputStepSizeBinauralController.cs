using System;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Controller for changes in reserve output.
    /// Interface between the feature controller and AB40's implementation of the controller.
    /// </summary>
    public interface IReserveOutputStepSizeBinauralController : IDisposable
    {
        /// <summary>
        /// Fires when a change to reserve output has been requested.
        /// </summary>
        event EventHandler<CancelBinauralReserveOutputArgs> CancelReserveOutputSettingChange;

        /// <summary>
        /// Will determine if a requested RO level would require a change to the curve flatten flag.
        /// </summary>
        /// <param name="initiatingUserControlFeature">The feature that is requesting the change in RO level.</param>
        /// <param name="requestedLevel">The level to be requested for RO.</param>
        /// <returns>
        /// True if the requested RO level WOULD require a change; false otherwise.
        /// </returns>
        bool ValidateReserveOutputLevelChange(ITinnitusUserControlFeature initiatingUserControlFeature, int requestedLevel);

        /// <summary>
        /// Gets or sets the left ear user control feature.
        /// </summary>
        ITinnitusUserControlFeature LeftUserControlFeature { get; set; }

        /// <summary>
        /// Gets or sets the right ear user control feature.
        /// </summary>
        ITinnitusUserControlFeature RightUserControlFeature { get; set; }

        /// <summary>
        /// Fire event to trigger the fitting to be synchronized between the E2E controls.
        /// </summary>
        void E2EBinauralSynchronize();

        /// <summary>
        /// E2E feature for the right side of the fitting.
        /// </summary>
        ITinnitusE2EFeature RightE2EFeature { get; set; }

        /// <summary>
        /// E2E feature for the left side of the fitting.
        /// </summary>
        ITinnitusE2EFeature LeftE2EFeature { get; set; }

        /// <summary>
        /// True if the two sides of the fitting are linked, false otherwise.
        /// </summary>
        bool SidesLinked { get; set; }

        /// <summary>
        /// True if either E2E is on, false otherwise.
        /// </summary>
        bool IsE2ELevelControlOn { get; }

        /// <summary>
        /// True if either E2E is on regardless of which side it is on, false otherwise.
        /// </summary>
        bool IsE2ELevelControlOnEitherSide { get; }

        /// <summary>
        /// Sets the other side of the fitting to be synchronized (if relevant).
        /// </summary>
        /// <param name="side">Current side.</param>
        void SetLevelControlsOnOtherSide(Audiology.Side side);
    }
}
