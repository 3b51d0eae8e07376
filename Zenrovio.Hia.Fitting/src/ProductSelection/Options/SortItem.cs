using System.Data;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// An item used when sorting options.
    /// </summary>
    internal class SortItem
    {
        public int CategorySortOrder;
        public int GroupID;
        public string GroupName;
        public int OptionID;
        public string OptionName;
        public DataRow OriginalDataRow;

        /// <summary>
        /// Gets or sets the category ID.
        /// </summary>
        public int CategoryID { get; set; }

        /// <summary>
        /// -1 marks an item whose sort order has not been set.
        /// </summary>
        public int SortOrder = -1;
    }
}
