/*
 * Gives the Lite entry-level builder its own taper lookup type, with every lookup inherited
 * unchanged from the Queen entry-level one.
 */
using Zenrovio.Hia.Audiology.Instrument.Queen;

namespace Zenrovio.Hia.Audiology.Instrument.QueenLite
{
	/// <summary>
	/// Adds no members, so lookups behave exactly as in the base.
	/// </summary>
	public class QueenLiteEntryLevelTaperLookup : QueenEntryLevelTaperLookup
	{
	}
}
