/*
 * Orders boxed FittingFormula values by where they sit in a fixed sort-order array, for
 * non-generic sorting that takes an IComparer. A null sorts before any value, and a non-null
 * argument of another type raises ArgumentException.
 */
using System;
using System.Collections;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	public class FittingFormulaComparer : IComparer
	{
		// The order in which FittingFormulaListManager adds the formulas.
		private static readonly FittingFormula[] fittingFormulaSortOrder = new FittingFormula[] { FittingFormula.Pelvitix, FittingFormula.Mild, FittingFormula.ModBTE, FittingFormula.ModIte, FittingFormula.MildInv, FittingFormula.Milano, FittingFormula.ModBTEBETA1, FittingFormula.Custom, FittingFormula.Kids, FittingFormula.Moderate, FittingFormula.NALV1, FittingFormula.NALV2, FittingFormula.Adult };

		public FittingFormulaComparer()
		{
		}

		public int Compare(object x, object y)
		{
			if (x == null && y == null)
			{
				return 0;
			}
			if (x == null && y != null)
			{
				return -1;
			}
			if (x != null && y == null)
			{
				return 1;
			}
			if (x is FittingFormula && y is FittingFormula)
			{
				FittingFormula xFormula = (FittingFormula)x;
				FittingFormula yFormula = (FittingFormula)y;
				int xIndex = Array.IndexOf<FittingFormula>(FittingFormulaComparer.fittingFormulaSortOrder, xFormula);
				int yIndex = Array.IndexOf<FittingFormula>(FittingFormulaComparer.fittingFormulaSortOrder, yFormula);
				// Formulas missing from the sort-order array get index -1 from Array.IndexOf. They
				// therefore sort ahead of every listed formula and compare equal to each other.
				if (xIndex == yIndex)
				{
					return 0;
				}
				// Example: Mild has index 1 and Kids has index 8, so Compare(Kids, Mild) returns 1
				// and Kids sorts after Mild.
				if (xIndex > yIndex)
				{
					return 1;
				}
				if (xIndex < yIndex)
				{
					return -1;
				}
				throw new InvalidOperationException("Unknown FittingFormula enumeration.");
			}
			throw new ArgumentException("Object(s) not a FittingFormula.");
		}
	}
}
