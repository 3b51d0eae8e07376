namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

    /// <summary>
    /// Use this proxy to represent the sprinkler adjustment
    /// </summary>
    internal class PretendSinglePositionSprinklerAdjustmentForOldOpalFirmwareProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PretendSinglePositionSprinklerAdjustmentForOldOpalFirmwareProxy" /> class.
        /// </summary>
        /// <param name="adjustment">The real sprinkler adjustment.</param>
        public PretendSinglePositionSprinklerAdjustmentForOldOpalFirmwareProxy(PretendSinglePositionSprinklerAdjustmentForOldOpalFirmware adjustment)
            : base(adjustment)
        {
        }

        /// <summary>
        /// Clean up any managed resources for this class.
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed first, and then the wrapped pretend adjustment is disposed so
            // that it unhooks from the push button mode. A real adjustment of another type makes
            // the cast null and the call throw.
            base.Dispose();
            (_RealAdjustment as PretendSinglePositionSprinklerAdjustmentForOldOpalFirmware).Dispose();
        }
    }
}
