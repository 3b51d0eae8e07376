/*
 * Declares a GSoft adjustment that adds nothing to HIAGSoftAdjustment and inherits all of its
 * behaviour.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments
{
	public class RenoRIC200GSoftAdjustment : HIAGSoftAdjustment
	{
	}
}
