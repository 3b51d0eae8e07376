namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// Defines the look of the filter sections (Technology level, family, style, etc.) displayed on the left side of the product selection page.
    /// </summary>
    public enum FilterSectionStyle
    {
        /// <summary>
        /// Use vertically stacked checkboxes.
        /// </summary>
        VerticalCheckboxes = 1,
        /// <summary>
        /// Use horizontally stacked checkboxes.
        /// </summary>
        HorizontalCheckboxes = 2,
        /// <summary>
        /// Use horizontally stacked group box buttons.
        /// </summary>
        SegmentedControl = 3,
    }
}
