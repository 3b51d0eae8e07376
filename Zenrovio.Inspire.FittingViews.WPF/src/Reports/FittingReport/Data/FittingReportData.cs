/*
 * Root of the fitting report XML, holding the list of per-instrument report sections under an
 * XAML-style CLR namespace.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    [XmlRoot(Namespace = "clr-namespace:Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;assembly=Zenrovio.Inspire.FittingViews.WPF")]
    public class FittingReportData
    {
        [XmlArray("FittingReportData.Instruments")]
        public List<FittingReportInstrument> Instruments { get; set; }
    }
}
