/*
 * Returns a new two-point Taper for the FastOCL_FAST and FastOCL_SLOW names, and passes every
 * other name, null included, to the Roxo1TaperLookup base.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC
{
	public class RenoRIC1600TaperLookup : Roxo1TaperLookup
	{
		#region -- Overrides --

		public override Taper GetAdjustmentTaper(String adjustmentName)
		{
			switch (adjustmentName)
			{
				case "FastOCL_FAST":
					return new Taper(new double[] { 0.2, 0.05 });
				case "FastOCL_SLOW":
					return new Taper(new double[] { 0.75, 0.05 });
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}
		#endregion
	}
}
