/*
 * Event data for a fitting-formula change on one side. The constructor stores the side, the
 * previous formula and the new formula in get-only properties, so handlers always see the values
 * given at construction.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class FittingFormulaChangedEventArgs : EventArgs
    {
        public FittingFormulaChangedEventArgs(Side side, FittingFormula previousFittingFormula, FittingFormula newFittingFormula)
        {
            Side                   = side;
            PreviousFittingFormula = previousFittingFormula;
            NewFittingFormula      = newFittingFormula;
        }

        public Side           Side                   { get; }
        public FittingFormula PreviousFittingFormula { get; }
        public FittingFormula NewFittingFormula      { get; }
    }
}
