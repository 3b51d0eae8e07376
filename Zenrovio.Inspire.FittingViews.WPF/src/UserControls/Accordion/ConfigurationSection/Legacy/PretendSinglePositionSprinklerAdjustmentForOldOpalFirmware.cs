namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// We are implementing the sprinkler as a single position sprinkler instead of the normal multi-position sprinkler,
    /// like previously done for Faraday. It is different from the Faraday implementation since we need ever single position sprinkler
    /// adjustment property to function. We do not want to create a long term work-around for the current Opal implementation who will
    /// likely not longer be updated, so we will restrict our changes to try and limit any further residual work-arounds.
    /// </summary>
    internal class PretendSinglePositionSprinklerAdjustmentForOldOpalFirmware : FittingAdjustment
    {
        /// <summary>
        /// The push button mode is watched to decide whether the sprinkler is usable.
        /// </summary>
        private readonly IAdjustment _pushButtonMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="PretendSinglePositionSprinklerAdjustmentForOldOpalFirmware" /> class.
        /// </summary>
        /// <param name="pushButtonMode">The push button mode.</param>
        public PretendSinglePositionSprinklerAdjustmentForOldOpalFirmware(IAdjustment pushButtonMode)
            : base("PretendSprinklerAdjustment", new List<string> { UITranslator.GetString(InspireStringEnums.InspireStringKeys.Configuration_Sprinkler_Title_Text) }.ToArray())
        {
            _pushButtonMode = pushButtonMode;
            // This subscription keeps the instance alive as long as the push button mode lives, so
            // Dispose must remove it.
            _pushButtonMode.PositionChangeAttempted += this.PushButtonMode_PositionChangeAttempted;
            // The initial state is set here because no event fires until the first position change
            // attempt.
            this.RefreshEnabled();
        }

        /// <summary>
        /// Clean up any managed resources for this class.
        /// </summary>
        public override void Dispose()
        {
            _pushButtonMode.PositionChangeAttempted -= this.PushButtonMode_PositionChangeAttempted;
            base.Dispose();
        }

        /// <summary>
        /// Handles the PositionChangeAttempted event of the push button mode.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        private void PushButtonMode_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This refreshes on every attempted change, whether or not it succeeds.
            this.RefreshEnabled();
        }

        /// <summary>
        /// Refreshes the enabled.
        /// </summary>
        private void RefreshEnabled()
        {
            // Enabled only at push button position 1. With the direction proxy's mapping, this is
            // the second of its four positions.
            this.Enabled = _pushButtonMode.Position == 1;
        }
    }
}
