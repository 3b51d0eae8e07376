using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// FittingReportFeatureFactory base class.
    /// </summary>
    public abstract class FittingReportFeatureFactory
    {
        /// <summary>
        /// Value set to true.
        /// </summary>
        public static readonly string TrueStringValue = "true";

        /// <summary>
        /// Value set to false.
        /// </summary>
        public static readonly string FalseStringValue = "false";

        /// <summary>
        /// The not applicable string value.
        /// </summary>
        public static readonly string NotAvailableStringValue = "n/a";

        /// <summary>
        /// Do work; to be implemented by derived class.
        /// </summary>
        /// <returns>
        /// Created FittingReportFeature.
        /// </returns>
        public abstract FittingReportFeature Create();

        /// <summary>
        /// Gets the string value for adjustment view model.
        /// </summary>
        /// <param name="viewModel">AdjustmentViewModel.</param>
        /// <param name="ignoreNotAvailableStringValue">if set to <c>true</c> [ignore not available string value].</param>
        /// <returns>
        /// String value for adjustment view model.
        /// </returns>
        protected static string GetStringValueForAdjustmentViewModel(IBooleanAdjustmentViewModel viewModel, bool ignoreNotAvailableStringValue = false)
        {
            // When the flag is true the null and IsEnabled checks are skipped, so a null view
            // model then throws instead of yielding "n/a".
            if (!ignoreNotAvailableStringValue)
            {
                if (viewModel == null || !viewModel.IsEnabled)
                {
                    return NotAvailableStringValue;
                }
            }

            return viewModel.IsSelected ? TrueStringValue : FalseStringValue;
        }

        /// <summary>
        /// Gets the string value for adjustment view model.
        /// </summary>
        /// <param name="viewModel">AdjustmentViewModel.</param>
        /// <param name="ignoreNotAvailableStringValue">if set to <c>true</c> [ignore not available string value].</param>
        /// <returns>
        /// String value for adjustment view model.
        /// </returns>
        protected static string GetStringValueForAdjustmentViewModel(IOptionAdjustmentViewModel viewModel, bool ignoreNotAvailableStringValue = false)
        {
            if (!ignoreNotAvailableStringValue)
            {
                if (viewModel == null || !viewModel.IsEnabled)
                {
                    return NotAvailableStringValue;
                }
            }

            // An option with no selected choice is reported as off; otherwise the choice name is
            // free text, which IsPredefinedStringValue tells apart from the three fixed markers.
            return viewModel.SelectedChoice == null ? FalseStringValue : viewModel.SelectedChoice.Name;
        }

        /// <summary>
        /// Determines whether the specified string is a predefined string value.
        /// </summary>
        /// <param name="s">String.</param>
        /// <returns>
        /// True or false.
        /// </returns>
        protected static bool IsPredefinedStringValue(string s)
        {
            // Exact, case-sensitive comparison against the three marker strings; a choice name
            // spelled the same as one of them would be taken as a marker.
            return s == TrueStringValue || s == FalseStringValue || s == NotAvailableStringValue;
        }
    }
}
