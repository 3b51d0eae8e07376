/*
 * A channel adding an average fine-tuning adjustment, a compression threshold, and a transition
 * ratio.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
	public interface IDualCompressionChannel : IChannel
	{
		IFineTuningAdjustment AverageFineTuningAdjustment { get; }
		double TransitionCompressionRatio { get; }
		double CompressionThreshold { get; }
	}
}
