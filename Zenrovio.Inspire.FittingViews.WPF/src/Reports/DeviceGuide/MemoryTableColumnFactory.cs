namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Collections.Generic;

    /// <summary>
    /// A data model to store the title and fields to feed to a column
    /// </summary>
    public class MemoryColumnData
    {
        /// <summary>
        /// Column title
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// One field per row of the column.
        /// </summary>
        public IEnumerable<MemoryField> Fields { get; set; }      
    }

    /// <summary>
    /// One cell of a memory column, with an optional template name to use in place of the default.
    /// </summary>
    public class MemoryField
    {
        public string Value { get; set; }
        public string TemplateNameOverride { get; set; }
    }
}
