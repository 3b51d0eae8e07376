/*
 * Builds flagship instruments like the SquirrelPlus builder, but hands out the TurtlePlus taper
 * lookup instead.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.SquirrelPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
namespace Zenrovio.Hia.Audiology.Instrument.TurtlePlus {
  [Obfuscation(Exclude = true,
     ApplyToMembers = false)]
  public class TurtlePlusFlagshipInstrumentBuilder :
    SquirrelPlusFlagshipInstrumentBuilder {
    public override HIATaperLookup GetTaperLookup() {
      // A new lookup is created on each call rather than shared.
      return new TurtlePlusFlagshipTaperLookup();
    }
  }
}
