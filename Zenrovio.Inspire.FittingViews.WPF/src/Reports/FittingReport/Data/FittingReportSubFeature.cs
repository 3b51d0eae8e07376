/*
 * One row group of a feature: an optional name, a type tag, and one value per column, all
 * XML-serialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    public class FittingReportSubFeature
    {
        [XmlAttribute]
        public string SubFeatureName { get; set; }

        [XmlArray("FittingReportSubFeature.Values")]
        public List<StringValue> Values { get; set; }

        [XmlAttribute]
        public FittingReportSubFeatureType SubFeatureType { get; set; }
    }
}
