namespace Zenrovio.Hia.Fitting.ComponentModel
{
    /// <summary>
    /// An enumeration containing a list of property types.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// The property can have exactly one value selected.
        /// </summary>
        SingleSelect = 0,

        /// <summary>
        /// The property can have more than one value selected.
        /// </summary>
        MultiSelect,

        /// <summary>
        /// The property's value's are a boolean.
        /// e.g. The property Induction Coil has a value that is true/false.
        /// </summary>
        Boolean
    }

    /// <summary>
    /// An interface containing information about a property.
    /// </summary>
    public interface IProperty
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the type of selection allowed.
        /// </summary>
        PropertyType PropertyType { get; }

        /// <summary>
        /// Gets whether the property is required.
        /// </summary>
        bool Required { get; }

        /// <summary>
        /// Gets a property's category name.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets a property's category's sort order.
        /// </summary>
        int CategorySortOrder { get; }

        /// <summary>
        /// Gets the sort order of the property within the category.
        /// </summary>
        int SortOrder { get; }

        /// <summary>
        /// Gets the IPropertyValues object containing the list of available values.
        /// </summary>
        IPropertyValues PropertyValues { get; }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        string ToolTipText { get; }

        /// <summary>
        /// Resets the property's values to the defaults.
        /// </summary>
        void Reset();

        /// <summary>
        /// Updates the values GrayedOut state.
        /// </summary>
        void UpdateValuesGrayedOutState();
    }
}
