/*
 * One named report feature holding its sub-features, with the name serialized as an XML attribute
 * and the list as a property element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    public class FittingReportFeature
    {
        public FittingReportFeature()
        {
            SubFeatures = new List<FittingReportSubFeature>();
        }

        [XmlAttribute]
        public string FeatureName { get; set; }

        [XmlArray("FittingReportFeature.SubFeatures")]
        public List<FittingReportSubFeature> SubFeatures { get; set; }
    }
}
