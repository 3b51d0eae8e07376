using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public interface IProgressBarViewModel
    {
        /// <summary>
        /// Provides the minimum average step value for the progress bar graph.
        /// </summary>
        int AverageStep
        {
            // Used where step marks are drawn on the progress bar graph.
            get;
        }

        /// <summary>
        /// Provides the formated selected range string.
        /// </summary>
        string FormattedSelectionRange
        {
            get;
            set;
        }

        /// <summary>
        /// Provides the maximum setting for the progress bar.
        /// </summary>
        int MaximumSetting
        {
            // Values are expected between MinimumSetting and MaximumSetting.
            get;
            set;
        }

        /// <summary>
        /// Provides the minimum setting for the progress bar.
        /// </summary>
        int MinimumSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Provides the programmed setting which shows the red line on the progress bar.
        /// </summary>
        int ProgrammedSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Provides the selection range.
        /// </summary>
        int SelectionRange
        {
            // The selection lies between SelectionRangeMinimum and SelectionRangeMaximum.
            get;
        }

        /// <summary>
        /// Provides the maximum selection range value.
        /// </summary>
        int SelectionRangeMaximum
        {
            get;
        }

        /// <summary>
        /// Provides the minimum selection range value.
        /// </summary>
        int SelectionRangeMinimum
        {
            get;
        }

        /// <summary>
        /// Provides the side, left or right.
        /// </summary>
        Side Side
        {
            get;
        }

        /// <summary>
        /// Provides a list of values indicating where step marks will be drawn onto the progress bar graph.
        /// </summary>
        IEnumerable<int> Steps
        {
            get;
            set;
        }

        /// <summary>
        /// Provides the tooltip string for the progress bar.
        /// </summary>
        string ToolTip
        {
            get;
        }
    }
}
