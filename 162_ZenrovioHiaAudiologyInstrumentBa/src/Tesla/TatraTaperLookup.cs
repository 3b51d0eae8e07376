using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Taper lookup of the Tatra-based families. No file holds this family's own tapers; it takes
	/// the HIA base's.
	/// </summary>
	public class TatraTaperLookup : HIATaperLookup
	{
	}
}
