using System;
using System.Collections.Generic;

namespace DSLIOWrapper
{
    public partial class DslioMain
    {
        /// <summary>
        /// The hearing-aid style by the library's style name (as Corrections.GetDSLHearingAidStyle
        /// gives it); a name the library does not know leaves the style as it was.
        /// </summary>
        public void SetHearinAidStyle(string style)
        {
            SetStyle(style);
        }

        /// <summary>
        /// The thresholds as SPL in the coupler, for a style given by name.
        /// </summary>
        public SortedList<int, double> ReportThresholdSPL(SortedList<int, double> thresholdCurve, Int32 coupler, string style)
        {
            SetThresholdCurve(thresholdCurve);
            SetHearinAidStyle(style);
            return ReportThresholdSPL(coupler);
        }
    }
}
