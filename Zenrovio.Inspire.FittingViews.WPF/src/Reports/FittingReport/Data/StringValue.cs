/*
 * Wraps one report string so it serializes as an attribute.
 */
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    public class StringValue
    {
        [XmlAttribute]
        public string Value { get; set; }
    }
}
