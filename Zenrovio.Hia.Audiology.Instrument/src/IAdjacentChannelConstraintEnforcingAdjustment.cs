/*
 * An adjustment that applies an adjacent channel constraint from a given constraining position.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
   public interface IAdjacentChannelConstraintEnforcingAdjustment : IAdjustment,
      IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment, IToolTipAdjustment
    {
        void ApplyAdjacentChannelConstraint(int constrainingPosition);

    }
}
