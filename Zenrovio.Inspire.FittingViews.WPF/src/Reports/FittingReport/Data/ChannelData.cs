/*
 * Holds one row of channel-specific values as an XML-serializable list of grid vectors, created
 * empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    public class ChannelData
    {
        public ChannelData()
        {
            Values = new List<GridVector>();
        }

        [XmlArray("ChannelData.Values")]
        public List<GridVector> Values { get; set; }
    }
}
