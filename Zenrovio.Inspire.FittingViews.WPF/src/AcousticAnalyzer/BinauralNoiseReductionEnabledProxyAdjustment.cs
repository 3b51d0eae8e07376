using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// Adjustment proxy for the binaural noise reduction enabled adjustment.
    /// </summary>
    public class BinauralNoiseReductionEnabledProxyAdjustment : FittingAdjustmentProxy
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="adjustment">Adjustment to be represented by this proxy.</param>
        /// <param name="currentSide">Current side for which this proxy is being displayed.</param>
        public BinauralNoiseReductionEnabledProxyAdjustment(IAdjustment adjustment, Side currentSide)
            : base(adjustment)
        {
        }

        /// <summary>
        /// Gets the real adjustment used to back this proxy adjustment.
        /// </summary>
        public IAdjustment RealAdjustment
        {
            // Gives access to the wrapped adjustment, so callers can reach interfaces the proxy
            // does not expose, such as IBinauralNoiseReductionAdjustment.
            get { return _RealAdjustment; }
        }

        /// <summary>
        /// Increments to the next enabled position.
        /// </summary>
        public override void IncrementToNextEnabled()
        {
            // This override only delegates to the base, and currentSide is not stored. It is a
            // single place for BNR-specific stepping rules.
            base.IncrementToNextEnabled();
        }

        /// <summary>
        /// Decrements to the next enabled position.
        /// </summary>
        public override void DecrementToNextEnabled()
        {
            base.DecrementToNextEnabled();
        }

        /// <summary>
        /// Gets or sets the position for the binaural noise reduction enabled adjustment.
        /// </summary>
        public override int Position
        {
            get
            {
                // Reads and writes pass straight through to FittingAdjustmentProxy, which holds
                // the position-change events the view model listens to.
                return base.Position;
            }

            set
            {
                base.Position = value;
            }
        }
    }
}
