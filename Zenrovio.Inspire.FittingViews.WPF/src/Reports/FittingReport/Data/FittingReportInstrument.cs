/*
 * Carries everything the fitting report shows for one instrument as an XML-serializable object.
 * Lists of grids, label/value pairs, features and channel rows are written as elements named
 * Type.Property. Scalar facts such as model, serial number, side and note flags become attributes.
 * The clr-namespace root namespace and ContentProperty attribute give the output a XAML-like
 * shape.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Markup;
using System.Xml.Serialization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.UserControls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    [XmlRoot(Namespace = "clr-namespace:Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;assembly=Zenrovio.Inspire.FittingViews.WPF")]
    [ContentProperty("UserControls")]
    public class FittingReportInstrument
    {
        [XmlArray("FittingReportInstrument.Audiograms")]
        public List<GridVector> Audiograms { get; set; }

        [XmlArray("FittingReportInstrument.Configurations")]
        public List<LabelAndValue> Configurations { get; set; }

        [XmlArray("FittingReportInstrument.Indicators")]
        public List<LabelAndValue> Indicators { get; set; }

        [XmlArray("FittingReportInstrument.Accessories")]
        public List<LabelAndValue> Accessories { get; set; }

        /// <summary>
        /// The user-controls model is written as one element in its own clr-namespace, not as an
        /// array, and it is also the XAML content property.
        /// </summary>
        [XmlElement("UserControlsReportControlModel",
            Namespace = "clr-namespace:Zenrovio.Inspire.FittingViews.WPF.UserControls;assembly=Zenrovio.Inspire.FittingViews.WPF")]
        public UserControlsReportControlModel UserControls { get; set; }

        [XmlArray("FittingReportInstrument.AdaptiveFeatures")]
        public List<FittingReportFeature> AdaptiveFeatures { get; set; }

        [XmlArray("FittingReportInstrument.StreamingFeatures")]
        public List<FittingReportFeature> StreamingFeatures { get; set; }

        [XmlArray("FittingReportInstrument.ChannelSpecificValues")]
        public List<ChannelData> ChannelSpecificValues { get; set; }

        [XmlAttribute] public string Model { get; set; }

        [XmlAttribute] public string SerialNumber { get; set; }

        /// <summary>
        /// The image is never serialized, so it must be set again after deserializing.
        /// </summary>
        [XmlIgnore] public Image InstrumentImage { get; set; }

        [XmlAttribute] public Side Side { get; set; }

        [XmlAttribute] public string SideName { get; set; }

        [XmlAttribute] public string Firmware { get; set; }

        [XmlAttribute] public string ChannelSpecificValuesDisplayValuesText { get; set; }
        [XmlAttribute] public bool ShowAudiogramNote { get; set; }

        [XmlAttribute] public bool ShowNaturalEarNote { get; set; }

        [XmlAttribute] public bool SupportsParisBluetoothAccessories { get; set; }

        /// <summary>
        /// The constructor creates no lists, so every list property is null until it is assigned.
        /// </summary>
        public FittingReportInstrument()
        {
        }
    }
}
