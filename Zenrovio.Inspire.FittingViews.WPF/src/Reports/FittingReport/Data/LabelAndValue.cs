/*
 * A label and value pair for the report, plus a template name that defaults to "stringTemplate"
 * unless it is set.
 */
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    public class LabelAndValue
    {
        public LabelAndValue()
        {
            TemplateName = "stringTemplate";
        }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string TemplateName { get; set; }
    }
}
