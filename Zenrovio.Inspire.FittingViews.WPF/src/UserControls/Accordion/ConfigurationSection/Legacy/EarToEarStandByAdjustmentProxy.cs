namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using System.Collections.Generic;
    using System.Linq;
    using Hia.Audiology.Instrument;

    /// <summary>
    /// A proxy class for the ear to ear standby adjustment.
    /// </summary>
    /// <inheritdoc />
    public class EarToEarStandByAdjustmentProxy
        : EarToEarAdjustmentProxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EarToEarStandByAdjustmentProxy"/> class.
        /// </summary>
        /// <param name="gestures">The gesture adjustments.</param>
        public EarToEarStandByAdjustmentProxy(IEnumerable<IGestureAdjustment> gestures)
            : base(gestures)
        {
        }

        /// <inheritdoc />
        public override int Position
        {
            // No mute-toggle gesture reads as 0, unlinked, rather than throwing.
            get => _gestures
                .FirstOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle())
                ?.E2EAdjustment
                .Position ?? 0;

            set
            {
                // SingleOrDefault throws if more than one gesture holds the mute toggle, unlike
                // the getter's FirstOrDefault.
                var standByGesture = _gestures
                    .SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle());

                // Writing when no mute-toggle gesture exists does nothing, so reading back still
                // gives 0.
                if (standByGesture != null)
                {
                    standByGesture.E2EAdjustment.Position = value;
                }
            }
        }

        /// <inheritdoc />
        public override bool Enabled => _gestures
            .Any(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle());
    }
}
