/*
 * Identifies what started an operation: Consumer is zero, Managed is one.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
	public enum InstrumentOperationInitiator
	{
		Consumer = 0,
		Managed
	}
}
