/*
 * Lets an adjustment check whether a CROS/BiCROS mode is allowed and set its state from that mode.
 */
namespace Zenrovio.Hia.Audiology.Instrument {
	public interface ICrosBiCrosModeDependentAdjustment {
		bool IsAnAllowedCrosBiCrosMode(CrosBiCrosMode crosBiCrosMode);
		void SetStateBasedOnCrosBiCrosMode(CrosBiCrosMode crosBiCrosMode);
	}
}
