/*
 * Supplies fixed sample audiogram data to the designer in place of a live audiogram. The
 * constructor builds three curves over the same six frequencies from 500 to 4000 Hz, each rising 5
 * dB per step. Air conduction runs from 35 to 60, bone conduction sits 5 dB above it, and UCL sits
 * 10 dB above bone conduction. The axis labels and side are constants.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// Design time view model for the <see cref="IVerificationReportAudiogramVM"/>
    /// </summary>
    public class VerificationReportDesignTimeAudiogramViewModel : IVerificationReportAudiogramVM {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationReportDesignTimeAudiogramViewModel"/> class.
        /// </summary>
        public VerificationReportDesignTimeAudiogramViewModel() {
            this.ACCurve = new SortedList<int, double> { { 500, 35 }, { 1000, 40 }, { 1500, 45 }, { 2000, 50 }, { 3000, 55 }, { 4000, 60 } };
            this.BCCurve = new SortedList<int, double> { { 500, 40 }, { 1000, 45 }, { 1500, 50 }, { 2000, 55 }, { 3000, 60 }, { 4000, 65 } };
            this.UCLCurve = new SortedList<int, double> { { 500, 50 }, { 1000, 55 }, { 1500, 60 }, { 2000, 65 }, { 3000, 70 }, { 4000, 75 } };
        }

        public SortedList<int, double> ACCurve { get; }

        /// <summary>
        /// Each no-response getter returns a new empty list on every access, so the designer shows
        /// no no-response points.
        /// </summary>
        public SortedList<int, double> ACCurveNoResponse => new SortedList<int, double>();

        public SortedList<int, double> BCCurve { get; }

        public SortedList<int, double> BCCurveNoResponse => new SortedList<int, double>();

        public SortedList<int, double> UCLCurve { get; }

        public SortedList<int, double> UCLCurveNoResponse => new SortedList<int, double>();

        /// <summary>
        /// Frequency (Hz)
        /// </summary>
        public string XAxis => "Frequency (Hz)";

        /// <summary>
        /// db (HL)
        /// </summary>
        public string YAxis => "db (HL)";

        /// <summary>
        /// <see cref="Side.Binaural"/>
        /// </summary>
        public Side Side => Side.Binaural;
    }
}
