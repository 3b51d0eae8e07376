/*
 * Presents several adjustments as one. Reads come from the first adjustment through the base
 * proxy, except Enabled, which is true if any adjustment is enabled. Every setter and step command
 * is sent to each adjustment in turn. The sequence must not be empty, since First() throws on an
 * empty one. Each adjustment must also implement the interface that each command casts to.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class MultiToneLevelAdjustmentProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// Enumerated again on every command, so a lazy sequence is re-evaluated each time.
        /// </summary>
        private readonly IEnumerable<IAdjustment> _adjustments;

        public MultiToneLevelAdjustmentProxy(IEnumerable<IAdjustment> adjustments) : base(adjustments.First()) { _adjustments = adjustments; }
        
        public override bool Enabled
        {
            get { return _adjustments.Any(adjustment => adjustment.Enabled); }
        }

        public override int Position
        {
            // Only the first adjustment's position is reported, even though the setter writes to
            // all of them.
            get { return base.Position; }
            set { _adjustments.ForEach(adjustment => ((IPositionAdjustment)adjustment).Position = value); }
        }

        public override void Increment() { _adjustments.ForEach(adjustment => ((IUpDownAdjustment) adjustment).Increment()); }

        public override void Decrement() { _adjustments.ForEach(adjustment => ((IUpDownAdjustment) adjustment).Decrement()); }

        public override void IncrementToNextEnabled() { _adjustments.ForEach(adjustment => adjustment.IncrementToNextEnabled()); }

        public override void DecrementToNextEnabled() { _adjustments.ForEach(adjustment => adjustment.DecrementToNextEnabled()); }

        public override void BeginMinMaxMeasurement() { _adjustments.ForEach(adjustment => ((IMinMaxMeasurableAdjustment) adjustment).BeginMinMaxMeasurement()); }

        public override void EndMinMaxMeasurement() { _adjustments.ForEach(adjustment => ((IMinMaxMeasurableAdjustment)adjustment).EndMinMaxMeasurement()); }

        public override void SetToMax() { _adjustments.ForEach(adjustment => ((IMinMaxMeasurableAdjustment)adjustment).SetToMax()); }

        public override void SetToMin() { _adjustments.ForEach(adjustment => ((IMinMaxMeasurableAdjustment)adjustment).SetToMin()); }
    }
}
