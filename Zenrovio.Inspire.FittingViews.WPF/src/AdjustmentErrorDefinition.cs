using System.Collections.Generic;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// Holds the error message for set adjustment failure
    /// </summary>
    public class AdjustmentErrorDefinition
    {
        public AdjustmentErrorDefinition(string errorTitle)
        {
            ErrorTitle = errorTitle;
            // The dictionary starts empty; callers add one message per failing side, and a side
            // with no entry had no error.
            SideError = new Dictionary<Side, string>();
        }

        /// <summary>
        /// Gets the title of the error
        /// </summary>
        public string ErrorTitle { get; private set; }

        /// <summary>
        /// Contains the body of the error message
        /// </summary>
        public Dictionary<Side, string> SideError { get; private set; }
    }
}
