/*
 * Supplies a progress bar view model for designer previews, with plain settable values that stay
 * at zero or null until assigned.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    internal class DesignTimeStimulusData : IProgressBarViewModel
    {
        public int AverageStep
        {
            get;
            set;
        }

        public int SelectionRangeMaximum
        {
            get;
            set;
        }

        public int SelectionRangeMinimum
        {
            get;
            set;
        }
        public Side Side
        {
            get;
            set;
        }
        public int MaximumSetting
        {
            get;
            set;
        }
        public int MinimumSetting
        {
            get;
            set;
        }
        public int ProgrammedSetting
        {
            get;
            set;
        }
        /// <summary>
        /// Stays null unless assigned, so a preview that enumerates it needs it set first.
        /// </summary>
        public IEnumerable<int> Steps
        {
            get;
            set;
        }
        public string FormattedSelectionRange
        {
            get;
            set;
        }
        /// <summary>
        /// Returns 16 whatever the minimum and maximum are, so it does not follow
        /// SelectionRangeMinimum or SelectionRangeMaximum.
        /// </summary>
        public int SelectionRange
        {
            get
            {
                return 16;
            }
        }
        /// <summary>
        /// Fixed value; no tooltip text is built from the other properties.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return "";
            }
        }
    }
}
