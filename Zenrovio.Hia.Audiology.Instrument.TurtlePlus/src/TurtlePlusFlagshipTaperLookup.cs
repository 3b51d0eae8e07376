/*
 * Supplies taper data for TurtlePlus flagship instruments, and both overrides pass straight to the
 * SquirrelPlus lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.SquirrelPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
namespace Zenrovio.Hia.Audiology.Instrument.TurtlePlus {
  public class TurtlePlusFlagshipTaperLookup :
    SquirrelPlusFlagshipTaperLookup {
    public override Taper GetAdjustmentTaper(string adjustmentName) {
      return base.GetAdjustmentTaper(adjustmentName);
    }
    /// <summary>
    /// Returns the base result unchanged for the same name and taper.
    /// </summary>
    public override string[] FillPerformanceStringList(string adjustmentName,
      Taper taperForThisAdjustment) {
      return base.FillPerformanceStringList(adjustmentName,
        taperForThisAdjustment);
    }
  }
}
