namespace Zenrovio.Hia.Fitting.ComponentModel
{
    /// <summary>
    /// An interface containing information about a property value.
    /// </summary>
    public interface IPropertyValue
    {
        /// <summary>
        /// Gets the ID of the property.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Gets or sets whether the value is selected.
        /// </summary>
        bool Value { get; set; }

        /// <summary>
        /// Gets the description of the property.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the abbreviation of the property.
        /// </summary>
        string Abbreviation { get; }

        /// <summary>
        /// Gets whether the value is grayed out.
        /// </summary>
        bool GrayedOut { get; }

        /// <summary>
        /// Gets whether the property value is the Default.
        /// </summary>
        bool DefaultValue { get; }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        string ToolTipText { get; }

        /// <summary>
        /// Resets the values back to Defaults.
        /// </summary>
        void Reset();
    }
}
