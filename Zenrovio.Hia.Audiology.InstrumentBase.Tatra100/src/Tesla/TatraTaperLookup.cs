using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Taper lookup of the Tatra-based families. It takes the HIA base's
	/// tapers.
	/// </summary>
	public class TatraTaperLookup : HIATaperLookup
	{
	}
}
