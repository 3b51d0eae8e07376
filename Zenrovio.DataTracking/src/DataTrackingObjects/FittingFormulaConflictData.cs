/*
 * Records a fitting formula conflict as each side's value before and after resolution, with every
 * value starting empty.
 */
using System;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class FittingFormulaConflictData
    {
        public FittingFormulaConflictData()
        {
            this.LeftBefore = String.Empty;
            this.RightBefore = String.Empty;
            this.LeftAfter = String.Empty;
            this.RightAfter = String.Empty;
            // The resolution counts as manual unless the caller sets this to false.
            this.ResolutionWasManual = true;
        }
        public String LeftBefore { get; set; }
        public String RightBefore { get; set; }
        public String LeftAfter { get; set; }
        public String RightAfter { get; set; }
        public bool ResolutionWasManual { get; set; }
    }
}
