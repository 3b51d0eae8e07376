/*
 * Gives the designer a fixed set of three real-time capture entries to display. The constructor
 * creates one capture per data type (raw input, real-time calibration and shaped audible), each
 * with an empty Guid, the current time and its own curve colour. It marks them visible, labels
 * them through GetLabel, wraps each as both parts of a composite entry, and exposes the whole
 * collection through its default view. HasCaptures is always true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// Design time captures vm
    /// </summary>
    public class VerificationReportDesignTimeCaptures : IReportCapturesViewModel {
        private RealTimeCaptureCollection _collection;

        /// <summary>
        /// Creates a new instance of <see cref="VerificationReportDesignTimeCaptures"/>
        /// </summary>
        public VerificationReportDesignTimeCaptures() {
            _collection = new RealTimeCaptureCollection();
            RealTimeCaptureData dataRawColorRed = new RealTimeCaptureData(Guid.Empty, DateTime.Now, Color.Black, RealTimeDataType.RawInput, CaptureType.Real);
            RealTimeCaptureData dataOutputColorBlue = new RealTimeCaptureData(Guid.Empty, DateTime.Now, Color.Blue, RealTimeDataType.RealTimeCalibration, CaptureType.Real);
            RealTimeCaptureData dataAudibleColorBlack = new RealTimeCaptureData(Guid.Empty, DateTime.Now, Color.Red, RealTimeDataType.ShapedAudible, CaptureType.Real);

            dataRawColorRed.Visible = true;
            dataOutputColorBlue.Visible = true;
            dataAudibleColorBlack.Visible = true;

            dataRawColorRed.Label = GetLabel(dataRawColorRed);
            dataOutputColorBlue.Label = GetLabel(dataOutputColorBlue);
            dataAudibleColorBlack.Label = GetLabel(dataAudibleColorBlack);
            // Each composite entry receives the same capture object for both of its arguments.
            _collection.Add(new RealTimeCaptureCompositeData(dataRawColorRed, dataRawColorRed));
            _collection.Add(new RealTimeCaptureCompositeData(dataOutputColorBlue, dataOutputColorBlue));
            _collection.Add(new RealTimeCaptureCompositeData(dataAudibleColorBlack, dataAudibleColorBlack));

            // The default view covers all three entries in the collection.
            this.LastSixItemsView = CollectionViewSource.GetDefaultView(_collection);
        }

        /// <summary>
        /// <see cref="IReportCapturesViewModel.HasCaptures"/>
        /// </summary>
        public bool HasCaptures => true;

        /// <summary>
        /// <see cref="IReportCapturesViewModel.LastSixItemsView"/>
        /// </summary>
        public ICollectionView LastSixItemsView { get; }

        private string GetLabel(RealTimeCaptureData data) {
            // The label joins the colour's text, a constant 1 and the time in invariant long-time
            // format, for example Color [Black](1) 14:05:09.
            return string.Format(CultureInfo.CurrentCulture, "{0}({1}) {2}", data.CurveColor, 1, data.TimeStamp.ToString("T", DateTimeFormatInfo.InvariantInfo));
        }
    }
}
