/*
 * Holds one row of the self-check table: a description and, for each ear, flags for support,
 * baseline and result, plus a score and a tooltip.
 */
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.SelfCheck
{
    public class SelfCheckResult:PropertyChangedViewModel
    {
        public string Description { get; set; } = null;

        public bool  IsLeftSupported { get; set; } = false;
        public bool IsLeftBaselineSet { get; set; } = false;
        public bool HasLeftResult { get; set; } = false;
        /// <summary>
        /// Percent score set by the view model, or -1 when HasLeftResult is false; RightResult
        /// follows the same rule.
        /// </summary>
        public int LeftResult { get; set; }
        public string LeftToolTip { get; set; } = null;

        public bool IsRightSupported { get; set; } = false;
        public bool IsRightBaselineSet { get; set; } = false;
        public bool HasRightResult { get; set; } = false;
        public int RightResult { get; set; }
        public string RightToolTip { get; set; } = null;
    }
}
