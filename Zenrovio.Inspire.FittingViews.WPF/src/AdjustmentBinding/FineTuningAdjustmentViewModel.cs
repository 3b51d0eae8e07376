/*
 * Extends the position adjustment view model for adjustments that also implement
 * IFineTuningAdjustment, exposing the range the position can move within without affecting volume
 * control. After each attempted position change it re-raises change notifications for those bounds
 * and for Maximum. When the interface is absent, the bounds fall back to the plain Minimum and
 * Maximum.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class FineTuningAdjustmentViewModel: PositionAdjustmentViewModel
    {
        private readonly IFineTuningAdjustment FineTuningAdjustment;

        public FineTuningAdjustmentViewModel(FittingInstrument fi, IPositionAdjustment adjustment, string toolTipText)
            : base(fi, adjustment, toolTipText)
        {
            // The `as` cast yields null for adjustments without the fine-tuning interface, and
            // each member below checks for that null.
            FineTuningAdjustment = adjustment as IFineTuningAdjustment;
        }

        protected override void OnAdjustmentPositionChangeAttempted()
        {
            base.OnAdjustmentPositionChangeAttempted();
            // Only fine-tuning adjustments raise these extra notifications, so bound controls
            // re-read the limits.
            if (FineTuningAdjustment != null)
            {
                OnPropertyChanged(nameof(Maximum));
                OnPropertyChanged(nameof(MinimumWithoutAffectingVC));
                OnPropertyChanged(nameof(MaximumWithoutAffectingVC));
            }
        }

        /// <summary>
        /// Returns the maximum position this adjustment can go to without affecting VC Saturation
        /// </summary>
        public int MaximumWithoutAffectingVC
        {
            get
            {
                // Without the interface, the range that leaves volume control unaffected is the
                // full range.
                return (FineTuningAdjustment != null)?
                    FineTuningAdjustment.MaxPositionWithoutAffectingVolumeControl
                    : this.Maximum;
            }
        }
        /// <summary>
        /// Returns the minimum position this adjustment can go to without affecting VC Saturation
        /// </summary>
        public int MinimumWithoutAffectingVC
        {
            get
            {
                return (FineTuningAdjustment != null)?
                    FineTuningAdjustment.MinPositionWithoutAffectingVolumeControl
                    : this.Minimum;
            }
        }
    }
}
