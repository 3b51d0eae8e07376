/*
 * Declares a builder type that adds no members, so all its behavior comes from
 * LionFlagshipInstrumentBuilder.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Lion;

namespace Zenrovio.Dormerex.Audiology.Instrument.Pelvitix
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class PelvitixMedBoneInstrumentBuilder : LionFlagshipInstrumentBuilder
	{
	}
}
