using System.ComponentModel;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// This enumeration contains all possible filter operators for our filter expressions
    /// </summary>
    public enum FilterOperator
    {
        /// <summary>
        /// Equal to expression
        /// </summary>
        EqualTo,
        
        /// <summary>
        /// Less than expression
        /// </summary>
        LessThan,

        /// <summary>
        /// Less than or equal to expression
        /// </summary>
        LessThanOrEqualTo,
        
        /// <summary>
        /// Greater than expression
        /// </summary>
        GreaterThan,
        
        /// <summary>
        /// Greater than or equal to expression
        /// </summary>
        GreaterThanOrEqualTo,
        
        /// <summary>
        /// Contains expression
        /// </summary>
        Contains,
        
        /// <summary>
        /// No operator set
        /// </summary>
        None,

        /// <summary>
        /// Starts with expression
        /// </summary>
        StartsWith
    }

    /// <summary>
    /// This structure is used to store the filter information for SingleFilterPredicate
    /// </summary>
    public struct SingleFilterInfo
    {
        /// <summary>
        /// The name of the property that should be filtered
        /// </summary>
        internal string PropName;
        
        /// <summary>
        /// The property descriptor
        /// </summary>
        internal PropertyDescriptor PropDesc;
        
        /// <summary>
        /// The object value to filter on
        /// </summary>
        internal object CompareValue;
        
        /// <summary>
        /// The operator to use for filtering
        /// </summary>
        internal FilterOperator OperatorValue;
    }
}
