using System.ComponentModel;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Represents a single filter which is analogous to the text: Dwell >= 10
    /// </summary>
    public struct SingleFilterInfo
    {
        /// <summary>
        /// Name, descriptor, value and operator together form one comparison; for the filter "Dwell
        /// &gt;= 10", CompareValue holds 10.
        /// </summary>
        internal string PropName;
        internal PropertyDescriptor PropDesc;
        internal object CompareValue;
        internal FilterOperator OperatorValue;
    }
}
