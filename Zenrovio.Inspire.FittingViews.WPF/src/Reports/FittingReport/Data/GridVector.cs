/*
 * Grids of report cells, where each row is an XML-serialized list of items that can be flagged as
 * headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    public class GridVector
    {
        public GridVector()
        {
            Values = new List<GridVectorItem>();
        }

        [XmlArray("GridVector.Values")]
        public List<GridVectorItem> Values { get; set; }

        [XmlIgnore]
        public bool ContainsValidItem
        {
            get
            {
                // The first item is skipped, and the row counts as valid if any later item differs
                // from "-". For example, ["Gain","-","5"] gives true, ["Gain","-","-"] gives
                // false, and a single-item row gives false.
                return Values.Count > 1 && Values.Skip(1).Any(item => !string.Equals("-", item.Value, StringComparison.InvariantCulture));
            }
        }
    }

    public class GridVectorItem
    {
        public GridVectorItem()
        {
            IsHeader = false;
        }

        [XmlAttribute]
        public bool IsHeader { get; set; }

        [XmlAttribute]
        public string Value { get; set; }        
    }
}
