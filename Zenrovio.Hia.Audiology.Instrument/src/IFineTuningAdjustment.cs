/*
 * A positional fine-tuning adjustment exposing the range usable without affecting volume control,
 * forced position recalculation, and an adjacent-channel position constraint.
 */
namespace Zenrovio.Hia.Audiology.Instrument {
    public interface IFineTuningAdjustment : IMinMaxMeasurableAdjustment, IPositionAdjustment {
        int MaxPositionWithoutAffectingVolumeControl {
            get;
        }

        int MinPositionWithoutAffectingVolumeControl {
            get;
        }

        void ForcePositionRecalculation();
        void ApplyAdjacentChannelConstraint(int constrainingPosition);
    }
}
