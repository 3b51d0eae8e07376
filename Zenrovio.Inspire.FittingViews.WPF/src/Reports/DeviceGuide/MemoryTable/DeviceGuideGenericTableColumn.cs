using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable
{
    /// <summary>
    /// A model that represents a column in the Device Guide's generic memory table.
    /// </summary>
    public class DeviceGuideGenericTableColumn
    {
        /// <summary>
        /// SubColumns starts as an empty list rather than null, which gives the full-height column
        /// described below.
        /// </summary>
        public DeviceGuideGenericTableColumn()
        {
            SubColumns = new List<DeviceGuideGenericTableSubColumn>();
        }

        /// <summary>
        /// The header text that appears at the top of the column
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Items in the row for this column.
        /// Leave empty to have a column that goes the height of the table.
        /// </summary>
        public IEnumerable<DeviceGuideGenericTableSubColumn> SubColumns { get; set; }
    }
}
